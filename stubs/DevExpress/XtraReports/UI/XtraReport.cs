// Stand-in (substituto) for DevExpress.XtraReports.UI.XtraReport: a plain class (no bands, designer
// or layout engine); ExportToHtml writes a small HTML fragment, a heading with DisplayName and a
// table of the DataSource rows (header = column names), values html-encoded.
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        public string DisplayName { get; set; }

        /// <summary>DataTable (ou DataView) com as linhas do relatório.</summary>
        public object DataSource { get; set; }

        /// <summary>Escreve o fragmento HTML (UTF-8) no stream, sem fechá-lo.</summary>
        public void ExportToHtml(Stream stream)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<div class=\"xtrareport\">");
            html.Append("<h2>").Append(HttpUtility.HtmlEncode(DisplayName ?? "")).Append("</h2>");

            DataTable tabela = null;
            DataView visao = DataSource as DataView;
            if (visao != null)
                tabela = visao.Table;
            else
                tabela = DataSource as DataTable;

            if (tabela != null)
            {
                html.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\"><thead><tr>");
                foreach (DataColumn col in tabela.Columns)
                    html.Append("<th>").Append(HttpUtility.HtmlEncode(col.ColumnName)).Append("</th>");
                html.Append("</tr></thead><tbody>");

                if (visao != null)
                {
                    foreach (DataRowView drv in visao)
                        Linha(html, drv.Row);
                }
                else
                {
                    foreach (DataRow dr in tabela.Rows)
                    {
                        if (dr.RowState != DataRowState.Deleted)
                            Linha(html, dr);
                    }
                }
                html.Append("</tbody></table>");
            }
            html.Append("</div>");

            byte[] bytes = new UTF8Encoding(false).GetBytes(html.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static void Linha(StringBuilder html, DataRow dr)
        {
            html.Append("<tr>");
            foreach (object valor in dr.ItemArray)
                html.Append("<td>").Append(HttpUtility.HtmlEncode(valor == null || valor == DBNull.Value ? "" : Convert.ToString(valor))).Append("</td>");
            html.Append("</tr>");
        }
    }
}
