/*
 * Shows a DevExpress report in the document viewer. It builds the report named in session from a
 * data table and the logged user's name, both also taken from session. Only "POS_ESCALA" is
 * handled. A missing name alerts the user to contact the administrator.
 */
using RedeVendaPos.Classes.PosEscala;
using DevExpress.XtraReports.Web;
using RedeVendaPos.WebForms.PosEscala;
using System;
using System.Web.UI;
using Utils.Classes;
using RedeVendaPos.Classes;

namespace RedeVendaPos.WebForms.Relatorio
{
  public partial class VisualizaRelatorioWeb : ConsultaBase
  {

    #region Métodos

    private void CreateReportByName(string reportName)
    {
      if (reportName == "POS_ESCALA")
      {
        RelPosEscala report = new RelPosEscala((DsPOSESCALA.POSESCALARELDataTable)Session["XTRAREPORTS_DT"], NomeUsuarioLogado);
        DV.OpenReport(report);
      }
    }

    #endregion

    # region Eventos

    protected void Page_Load(object sender, EventArgs e)
    {
      if (Session["XTRAREPORTS_CLASSE"] != null)
      {
        string reportName = (string)Session["XTRAREPORTS_CLASSE"];
        // An empty name, or one other than "POS_ESCALA", leaves the viewer with no report and
        // shows no alert.
        if (!String.IsNullOrEmpty(reportName))
        {
          CreateReportByName(reportName);
          return;
        }
      }
      else
      {
        Utilitarios.Alerta(this.Page, "A Variavel de Sessão XTRAREPORTS_CLASSE não foi criada ! . Informe ao Administrador do Sistema.");
      }

    }
    #endregion
  }
}
