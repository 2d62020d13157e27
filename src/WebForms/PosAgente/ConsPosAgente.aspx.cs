/*
 * Each request sets the master page title; the first load runs a search, and later postbacks only
 * rebind the grid to the stored result. Every row action reads the first selected grid row through
 * LinhaSelecionada and stops with an alert when none is selected. Exclusion runs the search again
 * afterwards, while include, alter and view leave the page by redirect.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Utils.Classes;
using RedeVendaPos.Library.MasterPages;
using RedeVendaPos.Classes.PosAgente;

namespace RedeVendaPos.WebForms.PosAgente
{
    /// <summary>
    /// Consulta de agentes: pesquisa por nome, C.P.F. ou C.N.P.J.; a partir da linha selecionada abre
    /// o cadastro da pessoa física (NATUREZA 1) ou jurídica, ou exclui o agente. A inclusão começa
    /// por IncPosAgente, que identifica a pessoa pelo documento. O resultado fica em DadosPesquisa.
    /// </summary>
    public partial class ConsPosAgente : ConsultaBase
    {
        public const string PaginaCadastroPF = "/WebForms/PosAgente/CadPosAgente.aspx";
        public const string PaginaCadastroPJ = "/WebForms/PosAgente/CadPosAgentePJ.aspx";
        public const string PaginaInclusao = "/WebForms/PosAgente/IncPosAgente.aspx";

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = "Agentes";
            if (!IsPostBack)
            {
                Pesquisar();
            }
            else
            {
                // Postbacks rebind to the stored result instead of searching, so the rows the
                // buttons read are those of the last search, not of the filter fields as edited
                // since.
                LigarGrade(grdAgente, "IDAGENTE");
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Pesquisar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            Response.Redirect(Utilitarios.Redirecionar(PaginaInclusao, AcoesPagina.Incluir, null));
        }

        protected void btnAlterar_Click(object sender, EventArgs e)
        {
            AbrirCadastro(AcoesPagina.Alterar);
        }

        protected void btnVisualizar_Click(object sender, EventArgs e)
        {
            AbrirCadastro(AcoesPagina.Visualizar);
        }

        protected void btnExcluir_Click(object sender, EventArgs e)
        {
            int linha = LinhaSelecionada(grdAgente);
            if (linha < 0)
            {
                Utilitarios.Alerta(grdAgente, "Selecione na lista o registro que deseja excluir!");
                return;
            }
            try
            {
                decimal idAgente = Convert.ToDecimal(grdAgente.GetRowValues(linha, "IDAGENTE"));
                // The company and user ids go as text, together with the caller's host name and
                // the full request URL.
                new POSAGENTE().ExcluirPosAgente(idAgente, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Request.UserHostName, Request.Url.ToString());
                // Searching again with the current filter fields drops the deleted agent from the
                // stored result and the grid.
                Pesquisar();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(grdAgente, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion

        #region Métodos

        private void Pesquisar()
        {
            try
            {
                // Non-digits are stripped from the documents, so "123.456.789-09" is sent as
                // "12345678909" and an empty field as an empty string.
                DadosPesquisa = new POSAGENTE().GetPosAgente(null, null, txtNome.Text.Trim(), null, Regex.Replace(txtCNPJ.Text, "[^0-9]", ""), Regex.Replace(txtCPF.Text, "[^0-9]", ""),
                                                             null, null, null, null, null, null);
                LigarGrade(grdAgente, "IDAGENTE");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(grdAgente, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// NATUREZA 1 (pessoa física) abre CadPosAgente; as demais, CadPosAgentePJ.
        /// </summary>
        private void AbrirCadastro(AcoesPagina acao)
        {
            int linha = LinhaSelecionada(grdAgente);
            if (linha < 0)
            {
                Utilitarios.Alerta(grdAgente, "Selecione na lista o registro que deseja abrir!");
                return;
            }

            object natureza = grdAgente.GetRowValues(linha, "NATUREZA");
            // A NATUREZA of 1 opens the individual page; 2, a null cell or a missing value open
            // the company page.
            string pagina = natureza != null && natureza != DBNull.Value && Convert.ToDecimal(natureza) == 1 ? PaginaCadastroPF : PaginaCadastroPJ;

            Hashtable parametros = new Hashtable();
            // Convert.ToString turns a null or DBNull cell into an empty string, so the parameter
            // is still added.
            parametros.Add("IdAgente", Convert.ToString(grdAgente.GetRowValues(linha, "IDAGENTE")));
            parametros.Add("IdPessoa", Convert.ToString(grdAgente.GetRowValues(linha, "IDPESSOA")));

            Response.Redirect(Utilitarios.Redirecionar(pagina, acao, parametros));
        }

        #endregion
    }
}
