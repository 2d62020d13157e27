using System;
using System.Configuration;
using System.Data;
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
    public partial class PopUpCadEndereco : PopUpBase
    {
        public PopUpCadEndereco() : base("pessoaEndereco", "IdPessoaEndereco", "Endereço não encontrado!") { }

        protected override Button BotaoSalvar { get { return btnSalvar; } }

        #region Eventos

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

        #endregion

        #region Métodos

        protected override DataTable NovaTabela()
        {
            return new DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable();
        }

        protected override void PreencherListas()
        {
            PreencherPais();
            PreencherUF();

            // A lista de municípios é a da UF do endereço alterado, antes de posicionar os controles
            DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow row = null;
            if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                row = (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow)LinhaAlterada();
            PreencherMunicipio(row == null || row.IsUFNull() ? null : row.UF);
        }

        /// <summary>
        /// Colunas só de exibição da grade (nomes de país, município e tipo, situação e principal).
        /// </summary>
        protected override void PreencherDescricoes(DataRow linha)
        {
            DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow row = (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow)linha;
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

        #endregion
    }
}
