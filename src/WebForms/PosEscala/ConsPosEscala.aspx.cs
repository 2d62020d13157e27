using System;
using Utils.Classes;
using RedeVendaPos.Library.MasterPages;
using RedeVendaPos.Classes.PosEscala;

namespace RedeVendaPos.WebForms.PosEscala
{
    /// <summary>
    /// Consulta de escalas. Imprimir põe o relatório da escala selecionada na sessão
    /// (XTRAREPORTS_CLASSE e XTRAREPORTS_DT) e abre o visualizador de relatórios.
    /// </summary>
    public partial class ConsPosEscala : ConsultaBase
    {
        public const string PaginaRelatorio = "/WebForms/Relatorio/VisualizaRelatorioWeb.aspx";

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = "Escalas";
            if (!IsPostBack)
            {
                Pesquisar();
            }
            else
            {
                LigarGrade(grdEscala, "IDESCALA");
            }
        }

        protected void btnPesquisar_Click(object sender, EventArgs e)
        {
            Pesquisar();
        }

        protected void btnImprimir_Click(object sender, EventArgs e)
        {
            int linha = LinhaSelecionada(grdEscala);
            if (linha < 0)
            {
                Utilitarios.Alerta(grdEscala, "Selecione na lista a escala que deseja imprimir!");
                return;
            }
            try
            {
                Session["XTRAREPORTS_CLASSE"] = "POS_ESCALA";
                Session["XTRAREPORTS_DT"] = new POSESCALA().GetPOSEscalaRel(grdEscala.GetRowValues(linha, "IDESCALA").ToString());
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(grdEscala, Utilitarios.MensagemErro(ex));
                return;
            }
            // Sem encerrar a resposta aqui: o redirecionamento só sai depois que a sessão com o
            // relatório foi gravada, e o visualizador a encontra.
            Response.Redirect(PaginaRelatorio, false);
        }

        #endregion

        #region Métodos

        private void Pesquisar()
        {
            try
            {
                DadosPesquisa = new POSESCALA().GetPOSEscala(null, txtDescricao.Text, null, null, null);
                LigarGrade(grdEscala, "IDESCALA");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(grdEscala, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
    }
}
