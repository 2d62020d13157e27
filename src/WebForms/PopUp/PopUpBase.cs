using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace RedeVendaPos.WebForms.PopUp
{
    /// <summary>
    /// Base dos popups de contato da pessoa (endereço, telefone, endereço eletrônico): inclui (acao=2)
    /// ou altera (acao=3, chave no parâmetro do popup) uma linha da tabela da sessão da página que o
    /// abriu, de chave (IDPESSOA, id). Nada vai ao banco daqui: a página grava tudo no seu Salvar.
    /// Ao salvar ou fechar chama a função CallBack da página (window.parent).
    /// </summary>
    public abstract class PopUpBase : ConsultaBase
    {
        #region Declarações

        private readonly string nomeSessao;
        private readonly string parametroChave;
        private readonly string msgNaoEncontrado;

        /// <param name="nomeSessao">Chave da sessão com a tabela em edição.</param>
        /// <param name="parametroChave">Parâmetro da query string com o id da linha alterada.</param>
        /// <param name="msgNaoEncontrado">Alerta quando a linha alterada não está na tabela.</param>
        protected PopUpBase(string nomeSessao, string parametroChave, string msgNaoEncontrado)
        {
            this.nomeSessao = nomeSessao;
            this.parametroChave = parametroChave;
            this.msgNaoEncontrado = msgNaoEncontrado;
        }

        /// <summary>
        /// Linhas em edição, compartilhadas com a página que abriu o popup pela sessão.
        /// </summary>
        private DataTable tabela
        {
            set { Session.Add(nomeSessao, value); }
            get { return (DataTable)Session[nomeSessao]; }
        }

        /// <summary>
        /// Pessoa dona da linha (0 para a pessoa ainda não gravada).
        /// </summary>
        private decimal idPessoa
        {
            get { return ValorParametro("IdPessoa"); }
        }

        // Botão Salvar do popup, desabilitado quando a linha a alterar não existe
        protected abstract Button BotaoSalvar { get; }

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                try
                {
                    PreencherListas();

                    if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                    {
                        DataRow row = LinhaAlterada();
                        if (row == null)
                        {
                            Utilitarios.Alerta(this, msgNaoEncontrado);
                            BotaoSalvar.Enabled = false;
                            return;
                        }
                        Utilitarios.PreparaAlteracao(Page, row);
                    }
                }
                catch (Exception ex)
                {
                    Utilitarios.Alerta(this, Utilitarios.MensagemErro(ex));
                }
            }
        }

        protected void btnSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                string msgErro = ValidarCampos();
                if (msgErro != String.Empty)
                {
                    Utilitarios.Alerta(this, msgErro);
                    return;
                }

                if (tabela == null)
                    tabela = NovaTabela();

                DataRow row = Utilitarios.GetAcao() == AcoesPagina.Alterar ? LinhaAlterada() : NovaLinha();
                if (row == null)
                {
                    Utilitarios.Alerta(this, msgNaoEncontrado);
                    return;
                }
                Utilitarios.ValidaPreenchimento(Page, row);
                PreencherDescricoes(row);

                // Linha nova entra na tabela já preenchida
                if (row.RowState == DataRowState.Detached)
                    tabela.Rows.Add(row);

                ChamarCallBack();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this, Utilitarios.MensagemErro(ex));
            }
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            ChamarCallBack();
        }

        #endregion

        #region Métodos de cada popup

        /// <summary>
        /// Tabela tipada vazia, quando a página ainda não pôs nenhuma na sessão.
        /// </summary>
        protected abstract DataTable NovaTabela();

        /// <summary>
        /// Listas do popup, na primeira carga (antes de posicionar os controles na linha alterada).
        /// </summary>
        protected abstract void PreencherListas();

        /// <summary>
        /// Colunas só de exibição da grade da página.
        /// </summary>
        protected abstract void PreencherDescricoes(DataRow row);

        /// <summary>
        /// Mensagem dos campos a corrigir ("" quando está tudo certo).
        /// </summary>
        protected virtual string ValidarCampos()
        {
            return Utilitarios.ValidaPreenchimento(Page);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Linha (idPessoa, id do parâmetro) da tabela da sessão; null se não houver.
        /// </summary>
        protected DataRow LinhaAlterada()
        {
            if (tabela == null)
                return null;
            return tabela.Rows.Find(new object[] { idPessoa, ValorParametro(parametroChave) });
        }

        /// <summary>
        /// Linha nova, fora da tabela, com chave provisória negativa; o Salvar da página a troca pela
        /// gerada no banco.
        /// </summary>
        private DataRow NovaLinha()
        {
            DataRow row = tabela.NewRow();
            row["IDPESSOA"] = idPessoa;
            row[tabela.PrimaryKey[1]] = NovaChave(tabela.PrimaryKey[1]);
            return row;
        }

        /// <summary>
        /// Menor chave da tabela (excluídas incluídas) menos 1, sempre negativa: -1, -2, ...
        /// </summary>
        private static decimal NovaChave(DataColumn chave)
        {
            decimal menor = 0;
            foreach (DataRow dr in chave.Table.Rows)
            {
                DataRowVersion versao = dr.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                object valor = dr[chave, versao];
                if (valor != DBNull.Value)
                    menor = Math.Min(menor, Convert.ToDecimal(valor));
            }
            return menor - 1;
        }

        private decimal ValorParametro(string nome)
        {
            return String.IsNullOrEmpty(Request.QueryString[nome]) ? 0 : Convert.ToDecimal(Request.QueryString[nome]);
        }

        /// <summary>
        /// Chama a função da página que abriu o popup (parâmetro CallBack), que religa as grades.
        /// </summary>
        private void ChamarCallBack()
        {
            string callBack = Request.QueryString["CallBack"];
            if (String.IsNullOrEmpty(callBack) || !Regex.IsMatch(callBack, @"^[A-Za-z_$][A-Za-z0-9_$]*$"))
                return;

            string script = "if (window.parent && window.parent != window && window.parent." + callBack + ") { window.parent." + callBack + "(window); }";
            ScriptManager.RegisterStartupScript(this, GetType(), "CallBack", script, true);
        }

        #endregion
    }
}
