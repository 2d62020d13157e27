// Stand-in (substituto) for DevExpress.Web.ContentControl: a plain container for the content of a
// TabPage; renders its child controls and nothing else.
using System.Web.UI;

namespace DevExpress.Web
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class ContentControl : Control
    {
    }
}
