// Stand-in (substituto) for DevExpress.Web.ASPxFormLayout: a plain container (a div) rendering its
// child controls as they are, without the layout items of DevExpress.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class ASPxFormLayout : WebControl
    {
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }
    }
}
