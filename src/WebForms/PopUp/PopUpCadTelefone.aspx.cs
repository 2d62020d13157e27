using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Configuracoes.Classes.Pessoa;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.PessoaTelefone;
using Utils.Classes;

namespace RedeVendaPos.WebForms.PopUp
{
    /// <summary>
    /// Popup de telefone da pessoa: inclui (acao=2) ou altera (acao=3, IdPessoaTelefone) uma linha da
    /// tabela da sessão "pessoaTelefone" da página que o abriu. O telefone pode apontar um dos
    /// endereços em edição (sessão "pessoaEndereco"), inclusive um ainda não gravado (chave negativa,
    /// que o Salvar da página troca pela gravada). Nada vai ao banco daqui.
    /// </summary>
    public partial class PopUpCadTelefone : ConsultaBase
    {
        #region Declarações

        private DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable pessoaTelefone
        {
            set { Session.Add("pessoaTelefone", value); }
            get { return (DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable)Session["pessoaTelefone"]; }
        }

        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
        }

        private decimal idPessoa
        {
            get { return String.IsNullOrEmpty(Request.QueryString["IdPessoa"]) ? 0 : Convert.ToDecimal(Request.QueryString["IdPessoa"]); }
        }

        private decimal idPessoaTelefone
        {
            get { return String.IsNullOrEmpty(Request.QueryString["IdPessoaTelefone"]) ? 0 : Convert.ToDecimal(Request.QueryString["IdPessoaTelefone"]); }
        }

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                try
                {
                    PreencherTipo();
                    PreencherEndereco();

                    if (Utilitarios.GetAcao() == AcoesPagina.Alteracao)
                    {
                        DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow row = LinhaAlterada();
                        if (row == null)
                        {
                            Utilitarios.Alerta(this, "Telefone não encontrado!");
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
                if (msgErro != String.Empty)
                {
                    Utilitarios.Alerta(this, msgErro);
                    return;
                }

                if (pessoaTelefone == null)
                    pessoaTelefone = new DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable();

                DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow row;
                if (Utilitarios.GetAcao() == AcoesPagina.Alteracao)
                {
                    row = LinhaAlterada();
                    if (row == null)
                    {
                        Utilitarios.Alerta(this, "Telefone não encontrado!");
                        return;
                    }
                    Utilitarios.ValidaPreenchimento(Page, row);
                    PreencherDescricoes(row);
                }
                else
                {
                    // Chave provisória negativa; o banco gera a definitiva no Salvar da página
                    row = pessoaTelefone.NewPESSOATELEFONE_CONSULTARow();
                    row.IDPESSOA = idPessoa;
                    row.IDPESSOATELEFONE = NovaChave();
                    Utilitarios.ValidaPreenchimento(Page, row);
                    PreencherDescricoes(row);
                    pessoaTelefone.AddPESSOATELEFONE_CONSULTARow(row);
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

        private DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow LinhaAlterada()
        {
            if (pessoaTelefone == null)
                return null;
            return pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(idPessoa, idPessoaTelefone);
        }

        /// <summary>
        /// Menor chave da tabela (excluídas incluídas) menos 1, sempre negativa: -1, -2, ...
        /// </summary>
        private decimal NovaChave()
        {
            decimal menor = 0;
            foreach (DataRow dr in pessoaTelefone.Rows)
            {
                DataRowVersion versao = dr.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                object valor = dr[pessoaTelefone.IDPESSOATELEFONEColumn, versao];
                if (valor != DBNull.Value)
                    menor = Math.Min(menor, Convert.ToDecimal(valor));
            }
            return menor - 1;
        }

        /// <summary>
        /// Colunas só de exibição da grade (endereço, tipo, situação e principal).
        /// </summary>
        private void PreencherDescricoes(DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow row)
        {
            row.NMTIPO = ddlTipo.SelectedItem.Text;
            row.DSSITUACAO = rbSituacao.SelectedValue == "1" ? "ATIVO" : "INATIVO";
            row.DSPRINCIPAL = rbPrincipal.SelectedValue == "1" ? "SIM" : "NÃO";

            DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow endereco = null;
            if (!row.IsIDPESSOAENDERECONull() && pessoaEndereco != null)
                endereco = pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(row.IDPESSOA, row.IDPESSOAENDERECO);

            if (endereco == null)
                row.SetDSENDERECONull();
            else
                row.DSENDERECO = DescricaoEndereco(endereco);
        }

        private void PreencherTipo()
        {
            ddlTipo.Items.Clear();
            ddlTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.TipoTelefone));
        }

        /// <summary>
        /// Endereços da pessoa em edição (não excluídos); o primeiro item, vazio, é "nenhum".
        /// </summary>
        private void PreencherEndereco()
        {
            ddlEndereco.Items.Clear();
            ddlEndereco.Items.Add(new ListItem("", ""));

            if (pessoaEndereco == null)
                return;

            foreach (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow endereco in pessoaEndereco.Rows)
            {
                if (endereco.RowState == DataRowState.Deleted)
                    continue;

                string texto = DescricaoEndereco(endereco);
                if (!endereco.IsNMMUNICIPIONull())
                    texto += " - " + endereco.NMMUNICIPIO;

                ddlEndereco.Items.Add(new ListItem(texto, endereco.IDPESSOAENDERECO.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// "Logradouro, número", como a consulta dos telefones monta DSENDERECO.
        /// </summary>
        private static string DescricaoEndereco(DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow endereco)
        {
            string texto = endereco.IsLOGRADOURONull() ? "" : endereco.LOGRADOURO;
            if (!endereco.IsNUMERONull())
                texto += ", " + endereco.NUMERO;
            return texto;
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
