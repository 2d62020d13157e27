// Stand-in (substituto) for DevExpress.Web.ASPxPopupControl: when ShowOnPageLoad is set in a request
// it renders, in that response only, a div with the header text and an
// `<iframe src="ContentUrl">` of Width x Height (plus a close link if ShowCloseButton, which just
// hides the div on the client); otherwise it renders nothing. ShowOnPageLoad is not kept in view
// state, so a popup opened by one postback does not reopen on the next. No DevExpress client API.
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public enum PopupVerticalAlign
    {
        NotSet,
        Above,
        TopSides,
        Middle,
        BottomSides,
        Below,
        WindowCenter
    }

    public class ASPxPopupControl : WebControl
    {
        // Nada disto vai para o ViewState: vale só para a requisição que o define
        public string ContentUrl { get; set; }
        public string HeaderText { get; set; }
        public bool Modal { get; set; }
        public bool ShowCloseButton { get; set; }
        public PopupVerticalAlign PopupVerticalAlign { get; set; }
        public bool ShowOnPageLoad { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            // Fechado: não renderiza nada
            if (!ShowOnPageLoad)
                return;

            string id = ClientID;

            // Posição vertical da caixa
            string posicao;
            switch (PopupVerticalAlign)
            {
                case PopupVerticalAlign.Above:
                case PopupVerticalAlign.TopSides:
                    posicao = "top:0;left:50%;transform:translate(-50%,0);";
                    break;
                case PopupVerticalAlign.Below:
                case PopupVerticalAlign.BottomSides:
                    posicao = "bottom:0;left:50%;transform:translate(-50%,0);";
                    break;
                default:
                    posicao = "top:50%;left:50%;transform:translate(-50%,-50%);";
                    break;
            }

            // Modal: uma camada sobre a página inteira
            writer.Write("<div id=\"" + id + "\" class=\"dxpc-popup\" style=\""
                + (Modal ? "position:fixed;top:0;left:0;right:0;bottom:0;background:rgba(0,0,0,0.3);z-index:10000;" : "")
                + "\">");
            writer.Write("<div class=\"dxpc-mainDiv\" style=\"position:fixed;" + posicao
                + "background:#fff;border:1px solid #888;z-index:10001;\">");

            #region Cabeçalho
            writer.Write("<div class=\"dxpc-header\">");
            writer.Write("<span class=\"dxpc-headerText\">" + HttpUtility.HtmlEncode(HeaderText ?? "") + "</span>");
            if (ShowCloseButton)
            {
                writer.Write(" <a href=\"#\" class=\"dxpc-closeBtn\" onclick=\"document.getElementById('" + id
                    + "').style.display='none';return false;\">Fechar</a>");
            }
            writer.Write("</div>");
            #endregion

            // Conteúdo: a url num iframe do tamanho do popup
            string estilo = "";
            if (!Width.IsEmpty)
                estilo += "width:" + Width.ToString(CultureInfo.InvariantCulture) + ";";
            if (!Height.IsEmpty)
                estilo += "height:" + Height.ToString(CultureInfo.InvariantCulture) + ";";
            writer.Write("<iframe src=\"" + HttpUtility.HtmlAttributeEncode(Url(ContentUrl)) + "\" id=\"" + id
                + "_CIF\" frameborder=\"0\" style=\"" + estilo + "border:0;\"></iframe>");

            writer.Write("</div></div>");
        }

        // Urls "~/..." resolvidas para o cliente; as relativas ficam como estão
        private string Url(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "";
            return url.StartsWith("~") ? ResolveClientUrl(url) : url;
        }
    }
}
