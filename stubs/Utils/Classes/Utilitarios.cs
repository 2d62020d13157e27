// Stand-in (substituto) for the maker's Utils library: Utils.Classes.Utilitarios, page layer
// (page action, redirects, client alert, ViewState/Session helpers, filling and validating the
// Utils.Controls of a page). The data layer part (Gravar, MontaListaDropDown) is the other part
// of this partial class, in Utilitarios.Gravar.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Controls;

namespace Utils.Classes
{
    public static partial class Utilitarios
    {
        #region Ação da página e redirecionamento

        /// <summary>
        /// Ação da página, lida de acao=&lt;número&gt; na query string; sem ela (ou inválida), Consultar.
        /// </summary>
        public static AcoesPagina GetAcao()
        {
            HttpContext contexto = HttpContext.Current;
            string acao = contexto != null ? contexto.Request.QueryString["acao"] : null;

            int numero;
            if (!String.IsNullOrEmpty(acao) && Int32.TryParse(acao.Trim(), out numero)
                && Enum.IsDefined(typeof(AcoesPagina), numero))
            {
                return (AcoesPagina)numero;
            }
            return AcoesPagina.Consultar;
        }

        /// <summary>
        /// Monta "url?acao=N&amp;chave=valor" (valor url-encoded).
        /// </summary>
        public static string Redirecionar(string url, AcoesPagina acao, string chave, string valor)
        {
            StringBuilder sb = new StringBuilder(MontaUrlAcao(url, acao));
            AdicionaParametro(sb, chave, valor);
            return sb.ToString();
        }

        /// <summary>
        /// Monta "url?acao=N&amp;k1=v1&amp;k2=v2..." com os pares da Hashtable (pode ser null).
        /// </summary>
        public static string Redirecionar(string url, AcoesPagina acao, Hashtable parametros)
        {
            StringBuilder sb = new StringBuilder(MontaUrlAcao(url, acao));
            if (parametros != null)
            {
                foreach (DictionaryEntry par in parametros)
                {
                    AdicionaParametro(sb, Convert.ToString(par.Key), par.Value == null ? null : Convert.ToString(par.Value));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Mesmo formato de Redirecionar; a url é o caminho absoluto de outro módulo
        /// (ex.: /ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx).
        /// </summary>
        public static string RedirecionarOutroModulo(string url, AcoesPagina acao, Hashtable parametros)
        {
            if (!String.IsNullOrEmpty(url) && !url.StartsWith("/") && !url.Contains("://"))
            {
                url = "/" + url;
            }
            return Redirecionar(url, acao, parametros);
        }

        private static string MontaUrlAcao(string url, AcoesPagina acao)
        {
            url = url ?? String.Empty;
            return url + (url.Contains("?") ? "&" : "?") + "acao=" + ((int)acao).ToString(CultureInfo.InvariantCulture);
        }

        private static void AdicionaParametro(StringBuilder sb, string chave, string valor)
        {
            if (String.IsNullOrEmpty(chave))
                return;
            sb.Append('&').Append(HttpUtility.UrlEncode(chave)).Append('=').Append(HttpUtility.UrlEncode(valor ?? String.Empty));
        }

        #endregion

        #region Mensagens

        /// <summary>
        /// Registra o script de início "alert('msg');" (aspas simples escapadas) na página do controle,
        /// pelo ScriptManager da página (ou pelo ClientScript, se a página não tiver ScriptManager).
        /// </summary>
        public static void Alerta(Control controle, string mensagem)
        {
            Page pagina = controle as Page;
            if (pagina == null && controle != null)
                pagina = controle.Page;
            if (pagina == null && HttpContext.Current != null)
                pagina = HttpContext.Current.Handler as Page;
            if (pagina == null)
                return;

            string script = "alert('" + EscapaJs(mensagem) + "');";

            // uma chave por chamada, para que dois alertas na mesma requisição apareçam ambos
            string chave = "Alerta_" + Guid.NewGuid().ToString("N");
            if (ScriptManager.GetCurrent(pagina) != null)
            {
                ScriptManager.RegisterStartupScript(pagina, typeof(Utilitarios), chave, script, true);
            }
            else
            {
                // sem ScriptManager na página o do Mono não registra nada: vai direto pelo ClientScript
                pagina.ClientScript.RegisterStartupScript(typeof(Utilitarios), chave, script, true);
            }
        }

        /// <summary>
        /// Texto de uma exceção para mostrar ao usuário (a mensagem dela).
        /// </summary>
        public static string MensagemErro(Exception ex)
        {
            if (ex == null)
                return String.Empty;
            return ex.Message;
        }

        // Escapa o texto para dentro de '...' em JavaScript. A sequência \n (barra + n) que as
        // mensagens de validação usam é mantida, pois é a quebra de linha do alert.
        private static string EscapaJs(string texto)
        {
            if (String.IsNullOrEmpty(texto))
                return String.Empty;
            return texto
                .Replace("'", "\\'")
                .Replace("\r\n", "\\n")
                .Replace("\r", "\\n")
                .Replace("\n", "\\n")
                .Replace("</", "<\\/");
        }

        #endregion

        #region ViewState e Session

        public static void AddViewState(StateBag viewState, string chave, object valor)
        {
            viewState[chave] = valor;
        }

        /// <summary>
        /// Valor guardado no ViewState, ou null se não houver.
        /// </summary>
        public static object GetViewState(StateBag viewState, string chave)
        {
            return viewState[chave];
        }

        /// <summary>
        /// Valor guardado no ViewState. Sem ele: obrigatorio -> exceção; senão valorPadrao.
        /// </summary>
        public static object GetViewState(StateBag viewState, string chave, bool obrigatorio, object valorPadrao)
        {
            object valor = viewState[chave];
            if (valor == null)
            {
                if (obrigatorio)
                    throw new Exception("O valor '" + chave + "' não foi encontrado no ViewState.");
                return valorPadrao;
            }
            return valor;
        }

        public static void AddSession(Page pagina, string chave, object valor)
        {
            pagina.Session[chave] = valor;
        }

        public static void AddSession<T>(Page pagina, string chave, T valor)
        {
            pagina.Session[chave] = valor;
        }

        /// <summary>
        /// Valor guardado na Session, ou default(T) se não houver.
        /// </summary>
        public static T GetSession<T>(Page pagina, string chave)
        {
            return GetSession<T>(pagina, chave, false);
        }

        /// <summary>
        /// Valor guardado na Session. Sem ele: obrigatorio -> exceção; senão default(T).
        /// </summary>
        public static T GetSession<T>(Page pagina, string chave, bool obrigatorio)
        {
            object valor = pagina.Session[chave];
            if (valor == null)
            {
                if (obrigatorio)
                    throw new Exception("O valor '" + chave + "' não foi encontrado na sessão.");
                return default(T);
            }
            return (T)valor;
        }

        #endregion

        #region Controles da página (Utils.Controls)

        /// <summary>
        /// Confere os campos obrigatórios da página. Retorna "" ou uma linha por campo faltante,
        /// linhas separadas por \n (barra + n, para o alert).
        /// </summary>
        public static string ValidaPreenchimento(Page pagina)
        {
            return ValidaPreenchimento(pagina, null);
        }

        /// <summary>
        /// Confere os campos obrigatórios e preenche a linha: cada controle cujo NomeCampo é coluna
        /// da tabela da linha (vazio -> DBNull; texto convertido ao tipo da coluna na cultura atual).
        /// Valor que não converte gera a linha " - O campo X é inválido!".
        /// </summary>
        public static string ValidaPreenchimento(Page pagina, DataRow dr)
        {
            List<string> mensagens = new List<string>();

            foreach (Control controle in ControlesUtils(pagina))
            {
                string nomeCampo, descricao;
                bool obrigatorio;
                LePropriedades(controle, out nomeCampo, out obrigatorio, out descricao);

                string valor = ValorControle(controle);
                bool vazio = String.IsNullOrEmpty(valor);

                if (vazio && obrigatorio && controle.Visible)
                {
                    mensagens.Add(" - O campo " + descricao + " é obrigatório!");
                    continue;
                }

                if (dr == null || String.IsNullOrEmpty(nomeCampo) || !dr.Table.Columns.Contains(nomeCampo))
                    continue;

                DataColumn coluna = dr.Table.Columns[nomeCampo];
                if (coluna.ReadOnly || !String.IsNullOrEmpty(coluna.Expression))
                    continue;

                try
                {
                    if (vazio)
                    {
                        // coluna que não aceita nulo (chave) fica com o valor que já tem
                        if (coluna.AllowDBNull)
                            dr[coluna] = DBNull.Value;
                    }
                    else
                    {
                        dr[coluna] = ConverteValor(valor, coluna.DataType);
                    }
                }
                catch (Exception)
                {
                    mensagens.Add(" - O campo " + descricao + " é inválido!");
                }
            }

            return String.Join("\\n", mensagens.ToArray());
        }

        /// <summary>
        /// Limpa as caixas de texto e põe listas e opções no primeiro item.
        /// </summary>
        public static void PreparaInclusao(Page pagina)
        {
            foreach (Control controle in ControlesUtils(pagina))
            {
                if (controle is TextBoxUtils)
                {
                    ((TextBoxUtils)controle).Text = String.Empty;
                }
                else if (controle is ListControl)
                {
                    ListControl lista = (ListControl)controle;
                    lista.ClearSelection();
                    if (lista.Items.Count > 0)
                        lista.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Preenche cada controle cujo NomeCampo é coluna da linha.
        /// </summary>
        public static void PreparaAlteracao(Page pagina, DataRow dr)
        {
            Preenche(pagina, dr, false);
        }

        /// <summary>
        /// Preenche como PreparaAlteracao e desabilita os controles.
        /// </summary>
        public static void PreparaVisualizacao(Page pagina, DataRow dr)
        {
            Preenche(pagina, dr, true);
        }

        private static void Preenche(Page pagina, DataRow dr, bool bloquear)
        {
            foreach (Control controle in ControlesUtils(pagina))
            {
                string nomeCampo, descricao;
                bool obrigatorio;
                LePropriedades(controle, out nomeCampo, out obrigatorio, out descricao);

                if (dr != null && !String.IsNullOrEmpty(nomeCampo) && dr.Table.Columns.Contains(nomeCampo))
                {
                    object valor = dr[nomeCampo];

                    if (controle is TextBoxUtils)
                    {
                        ((TextBoxUtils)controle).Text = FormataValor(valor);
                    }
                    else if (controle is ListControl)
                    {
                        SelecionaItem((ListControl)controle, valor);
                    }
                }

                if (bloquear)
                    ((WebControl)controle).Enabled = false;
            }
        }

        // Seleciona o item cujo valor é o da coluna (comparando também como número, pois
        // 1 e "1,00" são o mesmo valor); nulo ou ausente -> item de valor "" se houver.
        private static void SelecionaItem(ListControl lista, object valor)
        {
            lista.ClearSelection();
            string texto = FormataValor(valor);

            ListItem item = lista.Items.FindByValue(texto);
            if (item == null && !String.IsNullOrEmpty(texto))
            {
                decimal numero;
                if (Decimal.TryParse(texto, NumberStyles.Number, CultureInfo.CurrentCulture, out numero))
                {
                    foreach (ListItem candidato in lista.Items)
                    {
                        decimal outro;
                        if (Decimal.TryParse(candidato.Value, NumberStyles.Number, CultureInfo.CurrentCulture, out outro)
                            || Decimal.TryParse(candidato.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out outro))
                        {
                            if (outro == numero)
                            {
                                item = candidato;
                                break;
                            }
                        }
                    }
                }
            }
            if (item == null)
                item = lista.Items.FindByValue(String.Empty);

            if (item != null)
                item.Selected = true;
        }

        // Valor da coluna como texto da página: data dd/MM/yyyy (com a hora, se houver),
        // números na cultura atual.
        private static string FormataValor(object valor)
        {
            if (valor == null || valor == DBNull.Value)
                return String.Empty;
            if (valor is DateTime)
            {
                DateTime data = (DateTime)valor;
                return data.TimeOfDay == TimeSpan.Zero ? data.ToString("dd/MM/yyyy") : data.ToString("dd/MM/yyyy HH:mm:ss");
            }
            if (valor is IFormattable)
                return ((IFormattable)valor).ToString(null, CultureInfo.CurrentCulture);
            return valor.ToString();
        }

        // Texto da página convertido ao tipo da coluna, na cultura atual (pt-BR no site).
        private static object ConverteValor(string texto, Type tipo)
        {
            CultureInfo cultura = CultureInfo.CurrentCulture;

            if (tipo == typeof(string))
                return texto;
            if (tipo == typeof(DateTime))
                return DateTime.Parse(texto, cultura, DateTimeStyles.AllowWhiteSpaces);
            if (tipo == typeof(decimal))
                return Decimal.Parse(texto, NumberStyles.Number, cultura);
            return Convert.ChangeType(texto, tipo, cultura);
        }

        // Valor digitado/selecionado no controle (texto aparado; "" se nada).
        private static string ValorControle(Control controle)
        {
            if (controle is TextBoxUtils)
                return (((TextBoxUtils)controle).Text ?? String.Empty).Trim();
            if (controle is ListControl)
                return ((ListControl)controle).SelectedValue ?? String.Empty;
            return String.Empty;
        }

        private static void LePropriedades(Control controle, out string nomeCampo, out bool obrigatorio, out string descricao)
        {
            nomeCampo = null;
            obrigatorio = false;
            descricao = null;

            if (controle is TextBoxUtils)
            {
                TextBoxUtils c = (TextBoxUtils)controle;
                nomeCampo = c.NomeCampo; obrigatorio = c.Obrigatorio; descricao = c.Descricao;
            }
            else if (controle is DropDownListUtils)
            {
                DropDownListUtils c = (DropDownListUtils)controle;
                nomeCampo = c.NomeCampo; obrigatorio = c.Obrigatorio; descricao = c.Descricao;
            }
            else if (controle is RadioButtonListUtils)
            {
                RadioButtonListUtils c = (RadioButtonListUtils)controle;
                nomeCampo = c.NomeCampo; obrigatorio = c.Obrigatorio; descricao = c.Descricao;
            }

            // sem Descricao a mensagem usa o nome do campo ou o ID
            if (String.IsNullOrEmpty(descricao))
                descricao = !String.IsNullOrEmpty(nomeCampo) ? nomeCampo : controle.ID;
        }

        // Todos os TextBoxUtils/DropDownListUtils/RadioButtonListUtils da página, em ordem,
        // descendo por todos os controles (conteúdo da master page incluído).
        private static IEnumerable<Control> ControlesUtils(Control raiz)
        {
            if (raiz == null)
                yield break;

            Stack<Control> pilha = new Stack<Control>();
            pilha.Push(raiz);
            while (pilha.Count > 0)
            {
                Control atual = pilha.Pop();
                if (atual is TextBoxUtils || atual is DropDownListUtils || atual is RadioButtonListUtils)
                    yield return atual;

                // empilha do último para o primeiro, para visitar na ordem da página
                for (int i = atual.Controls.Count - 1; i >= 0; i--)
                    pilha.Push(atual.Controls[i]);
            }
        }

        #endregion
    }
}
