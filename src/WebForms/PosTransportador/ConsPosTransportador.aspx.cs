/*
 * Lists transportadores and sends the selected row to the cadastro page, or deletes it. The first
 * request queries with the name text and the situation dropdown, stores the table in DadosPesquisa
 * and binds the grid keyed by IDTRANSPORTADOR. Later postbacks only rebind. Alterar, Visualizar
 * and Excluir all take the row from LinhaSelecionada, and a negative row raises an alert and
 * stops.
 */
using System;
using Utils.Classes;
using RedeVendaPos.Library.MasterPages;
using RedeVendaPos.Classes.PosTransportador;

namespace RedeVendaPos.WebForms.PosTransportador
{
    /// <summary>
    /// Consulta de transportadores: pesquisa por nome e situação, e a partir da linha selecionada
    /// abre a alteração ou a visualização, ou exclui. O resultado fica em DadosPesquisa, onde o
    /// cadastro posiciona o registro.
    /// </summary>
    public partial class ConsPosTransportador : ConsultaBase
    {
        public const string PaginaCadastro = "/WebForms/PosTransportador/CadPosTransportador.aspx";

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = "Transportadores";
            if (!IsPostBack)
            {
                Pesquisar();
            }
            else
            {
                LigarGrade(grdTransportador, "IDTRANSPORTADOR");
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Pesquisar();
        }

        protected void btnIncluir_Click(object sender, EventArgs e)
        {
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, AcoesPagina.Incluir, null));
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
            int linha = LinhaSelecionada(grdTransportador);
            if (linha < 0)
            {
                Utilitarios.Alerta(grdTransportador, "Selecione na lista o registro que deseja excluir!");
                return;
            }
            try
            {
                // The row is looked up in DadosPesquisa by the key shown in the grid. The cast
                // holds only while DadosPesquisa has the table Pesquisar stored.
                DsPOSTRANSPORTADOR.POSTRANSPORTADORRow rowTrans = ((DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable)DadosPesquisa).FindByIDTRANSPORTADOR(Convert.ToDecimal(grdTransportador.GetRowValues(linha, "IDTRANSPORTADOR")));
                new POSTRANSPORTADOR().Excluir(rowTrans, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Request.UserHostName, Request.Url.ToString());
                // Searching again after the delete refreshes DadosPesquisa and the grid with the
                // current filters. If Excluir throws, this is skipped and the old rows stay.
                Pesquisar();
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(grdTransportador, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion

        #region Métodos

        private void Pesquisar()
        {
            try
            {
                DadosPesquisa = new POSTRANSPORTADOR().GetPOSTransportador(null, txtNome.Text, ddlSituacao.SelectedValue);
                LigarGrade(grdTransportador, "IDTRANSPORTADOR");
            }
            catch (Exception ex)
            {
                // If the query throws, DadosPesquisa keeps the previous result because the
                // assignment never ran.
                Utilitarios.Alerta(grdTransportador, Utilitarios.MensagemErro(ex));
            }
        }

        private void AbrirCadastro(AcoesPagina acao)
        {
            int linha = LinhaSelecionada(grdTransportador);
            if (linha < 0)
            {
                Utilitarios.Alerta(grdTransportador, "Selecione na lista o registro que deseja abrir!");
                return;
            }
            // The key is read from the grid row, not from DadosPesquisa, and sent as parameter Id
            // with the chosen action.
            Response.Redirect(Utilitarios.Redirecionar(PaginaCadastro, acao, "Id", grdTransportador.GetRowValues(linha, "IDTRANSPORTADOR").ToString()));
        }

        #endregion
    }
}
