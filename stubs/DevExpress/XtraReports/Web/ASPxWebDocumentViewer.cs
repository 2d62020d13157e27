// Stand-in (substituto) for DevExpress.XtraReports.Web.ASPxWebDocumentViewer: no document viewer
// (toolbar, pages, export); OpenReport keeps the report for this request and the control renders
// the report's HTML (XtraReport.ExportToHtml) inside a div, or nothing when no report was opened.
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Web
{
    public class ASPxWebDocumentViewer : WebControl
    {
        private XtraReport relatorio;

        public void OpenReport(XtraReport report)
        {
            relatorio = report;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Sem relatório: nada
            if (relatorio == null)
                return;
            base.Render(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                relatorio.ExportToHtml(ms);
                writer.Write(Encoding.UTF8.GetString(ms.ToArray()));
            }
        }
    }
}
