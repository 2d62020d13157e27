// Stand-in (substituto) for the maker's Utils library: Utils.Controls.HoverImageButton, an
// ImageButton that shows HoverImageUrl while the mouse is over it.
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Utils.Controls
{
    [ToolboxData("<{0}:HoverImageButton runat=\"server\"></{0}:HoverImageButton>")]
    public class HoverImageButton : ImageButton
    {
        /// <summary>
        /// Imagem mostrada com o mouse sobre o botão.
        /// </summary>
        [DefaultValue("")]
        [UrlProperty]
        public string HoverImageUrl
        {
            get { return (string)ViewState["HoverImageUrl"] ?? string.Empty; }
            set { ViewState["HoverImageUrl"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // troca a imagem no onmouseover e volta a original no onmouseout
            if (HoverImageUrl.Length > 0 && Enabled)
            {
                string hover = ResolveClientUrl(HoverImageUrl).Replace("'", "\\'");
                string normal = ResolveClientUrl(ImageUrl).Replace("'", "\\'");
                writer.AddAttribute("onmouseover", "this.src='" + hover + "';");
                writer.AddAttribute("onmouseout", "this.src='" + normal + "';");
            }
            base.AddAttributesToRender(writer);
        }
    }
}
