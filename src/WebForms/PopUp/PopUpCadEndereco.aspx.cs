using System;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Configuracoes.Classes.Pessoa;
using Configuracoes.Classes.PessoaEndereco;
using Utils.Classes;
using static Utils.Classes.READ;

namespace RedeVendaPos.WebForms.PopUp
{
    /// <summary>
    /// Popup de endereço da pessoa: inclui (acao=2) ou altera (acao=3, IdPessoaEndereco) uma linha da
    /// tabela da sessão "pessoaEndereco" da página que o abriu. Nada vai ao banco daqui: a página
    /// grava tudo no seu Salvar. Ao salvar ou fechar chama a função CallBack da página (window.parent).
    /// </summary>
    public partial class PopUpCadEndereco : ConsultaBase
    {
        #region Declarações

        /// <summary>
        /// Endereços em edição, compartilhados com a página do agente pela sessão.
        /// </summary>
        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            set { Session.Add("pessoaEndereco", value); }
            get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
        }

        /// <summary>
        /// Pessoa dona do endereço (0 para a pessoa ainda não gravada).
        /// </summary>
        private decimal idPessoa
        {
            get { return String.IsNullOrEmpty(Request.QueryString["IdPessoa"]) ? 0 : Convert.ToDecimal(Request.QueryString["IdPessoa"]); }
        }

        private decimal idPessoaEndereco
        {
            get { return String.IsNullOrEmpty(Request.QueryString["IdPessoaEndereco"]) ? 0 : Convert.ToDecimal(Request.QueryString["IdPessoaEndereco"]); }
        }

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                try
                {
                    PreencherPais();
                    PreencherUF();

                    if (Utilitarios.GetAcao() == AcoesPagina.Alteracao)
                    {
                        DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow row = LinhaAlterada();
                        if (row == null)
                        {
                            PreencherMunicipio(null);
                            Utilitarios.Alerta(this, "Endereço não encontrado!");
                            btnSalvar.Enabled = false;
                            return;
                        }

                        // A lista de municípios é a da UF do endereço, antes de posicionar os controles
                        PreencherMunicipio(row.IsUFNull() ? null : row.UF);
                        Utilitarios.PreparaAlteracao(Page, row);
                    }
                    else
                    {
                        PreencherMunicipio(null);
                    }
                }
                catch (Exception ex)
                {
                    Utilitarios.Alerta(this, Utilitarios.MensagemErro(ex));
                }
            }
        }

        /// <summary>
        /// Troca da UF: refaz a lista de municípios, mantendo o escolhido se ele for da nova UF.
        /// </summary>
        protected void ddlUF_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string municipio = ddlMunicipio.SelectedValue;
                PreencherMunicipio(ddlUF.SelectedValue);
                if (ddlMunicipio.Items.FindByValue(municipio) != null)
                {
                    ddlMunicipio.ClearSelection();
                    ddlMunicipio.Items.FindByValue(municipio).Selected = true;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(this, Utilitarios.MensagemErro(ex));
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

                if (pessoaEndereco == null)
                    pessoaEndereco = new DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable();

                DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow row;
                if (Utilitarios.GetAcao() == AcoesPagina.Alteracao)
                {
                    row = LinhaAlterada();
                    if (row == null)
                    {
                        Utilitarios.Alerta(this, "Endereço não encontrado!");
                        return;
                    }
                    Utilitarios.ValidaPreenchimento(Page, row);
                    PreencherDescricoes(row);
                }
                else
                {
                    // Chave provisória negativa; o Salvar da página a troca pela gerada no banco
                    row = pessoaEndereco.NewPESSOAENDERECO_CONSULTARow();
                    row.IDPESSOA = idPessoa;
                    row.IDPESSOAENDERECO = NovaChave();
                    Utilitarios.ValidaPreenchimento(Page, row);
                    PreencherDescricoes(row);
                    pessoaEndereco.AddPESSOAENDERECO_CONSULTARow(row);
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

        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow LinhaAlterada()
        {
            if (pessoaEndereco == null)
                return null;
            return pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco);
        }

        /// <summary>
        /// Menor chave da tabela (excluídas incluídas) menos 1, sempre negativa: -1, -2, ...
        /// </summary>
        private decimal NovaChave()
        {
            decimal menor = 0;
            foreach (DataRow dr in pessoaEndereco.Rows)
            {
                DataRowVersion versao = dr.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                object valor = dr[pessoaEndereco.IDPESSOAENDERECOColumn, versao];
                if (valor != DBNull.Value)
                    menor = Math.Min(menor, Convert.ToDecimal(valor));
            }
            return menor - 1;
        }

        /// <summary>
        /// Colunas só de exibição da grade (nomes de país, município e tipo, situação e principal).
        /// </summary>
        private void PreencherDescricoes(DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow row)
        {
            row.NMPAIS = ddlPais.SelectedItem.Text;
            row.NMMUNICIPIO = ddlMunicipio.SelectedItem.Text;
            row.NMTIPO = ddlTipo.SelectedItem.Text;
            row.DSSITUACAO = rbSituacao.SelectedValue == "1" ? "ATIVO" : "INATIVO";
            row.DSPRINCIPAL = rbPrincipal.SelectedValue == "1" ? "SIM" : "NÃO";
        }

        private void PreencherPais()
        {
            DataTable dt = new DataTable("PAIS");
            dt.Columns.Add("IDPAIS", typeof(decimal));
            dt.Columns.Add("NOME", typeof(string));

            READ.Pesquisar(dt, "PAIS P", new CamposPesq2(0), "P.IDPAIS, P.NOME", "P.NOME", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

            ddlPais.Items.Clear();
            ddlPais.Items.AddRange(Utilitarios.MontaListaDropDown(dt, "IDPAIS", "NOME"));
        }

        private void PreencherUF()
        {
            ddlUF.Items.Clear();
            ddlUF.Items.Add("");
            ddlUF.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.UF));

            ddlTipo.Items.Clear();
            ddlTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.TipoEndereco));
        }

        /// <summary>
        /// Municípios da UF (todos quando a UF é vazia), da tabela MUNICIPIO.
        /// </summary>
        private void PreencherMunicipio(string uf)
        {
            DataTable dt = new DataTable("MUNICIPIO");
            dt.Columns.Add("IDMUNICIPIO", typeof(decimal));
            dt.Columns.Add("NOME", typeof(string));

            CamposPesq2 myCampoPesq = new CamposPesq2(1);
            myCampoPesq.ListaCampos[0].NomeCampo = "M.UF";
            myCampoPesq.ListaCampos[0].NomeParametro = "uf";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.stringCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = uf;

            READ.Pesquisar(dt, "MUNICIPIO M", myCampoPesq, "M.IDMUNICIPIO, M.NOME", "M.NOME", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

            ddlMunicipio.Items.Clear();
            ddlMunicipio.Items.AddRange(Utilitarios.MontaListaDropDown(dt, "IDMUNICIPIO", "NOME"));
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
