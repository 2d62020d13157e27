using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI;
using Configuracoes.Classes.Pessoa;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using Utils.Classes;

namespace RedeVendaPos.WebForms.PopUp
{
    /// <summary>
    /// Popup de endereço eletrônico (e-mail / home page) da pessoa: inclui (acao=2) ou altera (acao=3,
    /// IdPessoaEnderecoEletronico) uma linha da tabela da sessão "pessoaEnderecoEletronico" da página
    /// que o abriu. Nada vai ao banco daqui.
    /// </summary>
    public partial class PopUpCadEnderecoEletronico : ConsultaBase
    {
        // Valor do tipo "E-MAIL" no domínio TIPOENDERECOELETRONICO
        private const string TipoEmail = "1";

        #region Declarações

        private DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable pessoaEnderecoEletronico
        {
            set { Session.Add("pessoaEnderecoEletronico", value); }
            get { return (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable)Session["pessoaEnderecoEletronico"]; }
        }

        private decimal idPessoa
        {
            get { return String.IsNullOrEmpty(Request.QueryString["IdPessoa"]) ? 0 : Convert.ToDecimal(Request.QueryString["IdPessoa"]); }
        }

        private decimal idPessoaEnderecoEletronico
        {
            get { return String.IsNullOrEmpty(Request.QueryString["IdPessoaEnderecoEletronico"]) ? 0 : Convert.ToDecimal(Request.QueryString["IdPessoaEnderecoEletronico"]); }
        }

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                try
                {
                    ddlTipo.Items.Clear();
                    ddlTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.TipoEnderecoEletronico));

                    if (Utilitarios.GetAcao() == AcoesPagina.Alteracao)
                    {
                        DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow row = LinhaAlterada();
                        if (row == null)
                        {
                            Utilitarios.Alerta(this, "Endereço eletrônico não encontrado!");
                            btnSalvar.Enabled = false;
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
                string msgErro = Utilitarios.ValidaPreenchimento(Page);

                // E-mail precisa ao menos de algo@algo
                if (ddlTipo.SelectedValue == TipoEmail && txtEndereco.Text.Trim() != String.Empty
                    && !Regex.IsMatch(txtEndereco.Text.Trim(), @"^[^@\s]+@[^@\s]+$"))
                {
                    msgErro = msgErro.Equals(String.Empty) ? " - O E-mail Informado é Inválido!" : msgErro + "\\n - O E-mail Informado é Inválido!";
                }

                if (msgErro != String.Empty)
                {
                    Utilitarios.Alerta(this, msgErro);
                    return;
                }

                if (pessoaEnderecoEletronico == null)
                    pessoaEnderecoEletronico = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable();

                DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow row;
                if (Utilitarios.GetAcao() == AcoesPagina.Alteracao)
                {
                    row = LinhaAlterada();
                    if (row == null)
                    {
                        Utilitarios.Alerta(this, "Endereço eletrônico não encontrado!");
                        return;
                    }
                    Utilitarios.ValidaPreenchimento(Page, row);
                    PreencherDescricoes(row);
                }
                else
                {
                    // Chave provisória negativa; o banco gera a definitiva no Salvar da página
                    row = pessoaEnderecoEletronico.NewPESSOAENDERECOELETRONICO_CONSULTARow();
                    row.IDPESSOA = idPessoa;
                    row.IDPESSOAENDERECOELETRONICO = NovaChave();
                    Utilitarios.ValidaPreenchimento(Page, row);
                    PreencherDescricoes(row);
                    pessoaEnderecoEletronico.AddPESSOAENDERECOELETRONICO_CONSULTARow(row);
                }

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

        #region Métodos

        private DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow LinhaAlterada()
        {
            if (pessoaEnderecoEletronico == null)
                return null;
            return pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(idPessoa, idPessoaEnderecoEletronico);
        }

        /// <summary>
        /// Menor chave da tabela (excluídas incluídas) menos 1, sempre negativa: -1, -2, ...
        /// </summary>
        private decimal NovaChave()
        {
            decimal menor = 0;
            foreach (DataRow dr in pessoaEnderecoEletronico.Rows)
            {
                DataRowVersion versao = dr.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                object valor = dr[pessoaEnderecoEletronico.IDPESSOAENDERECOELETRONICOColumn, versao];
                if (valor != DBNull.Value)
                    menor = Math.Min(menor, Convert.ToDecimal(valor));
            }
            return menor - 1;
        }

        /// <summary>
        /// Colunas só de exibição da grade (tipo, situação e principal).
        /// </summary>
        private void PreencherDescricoes(DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow row)
        {
            row.NMTIPO = ddlTipo.SelectedItem.Text;
            row.DSSITUACAO = rbSituacao.SelectedValue == "1" ? "ATIVO" : "INATIVO";
            row.DSPRINCIPAL = rbPrincipal.SelectedValue == "1" ? "SIM" : "NÃO";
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
