// Stand-in (substituto) for AjaxControlToolkit.ListSearchExtender: keeps TargetControlID and renders
// nothing (no type-to-search on the target list; the list works as a plain select).
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ListSearchExtender : Control
    {
        public string TargetControlID { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
