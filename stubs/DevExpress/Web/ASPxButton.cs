// Stand-in (substituto) for DevExpress.Web.ASPxButton: a plain asp:Button (same Text, OnClick,
// Enabled), without the DevExpress rendering and client side.
namespace DevExpress.Web
{
    public class ASPxButton : System.Web.UI.WebControls.Button
    {
    }
}
