namespace RedeVendaPos.WebForms.Relatorio
{
  public partial class VisualizaRelatorioWeb
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayoutCad;

    protected global::DevExpress.XtraReports.Web.ASPxWebDocumentViewer DV;
  }
}
