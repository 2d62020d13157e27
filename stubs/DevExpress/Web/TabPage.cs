// Stand-in (substituto) for DevExpress.Web.TabPage: one tab of the ASPxPageControl stand-in; holds
// its content as child controls, its header text and its position among the tabs.
using System.Web.UI;

namespace DevExpress.Web
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabPage : Control
    {
        /// <summary>Texto do cabeçalho da aba.</summary>
        public string Text { get; set; }

        /// <summary>Posição da aba entre as abas do ASPxPageControl (-1 fora de um).</summary>
        public int Index
        {
            get
            {
                ASPxPageControl pai = Parent as ASPxPageControl;
                return pai == null ? -1 : pai.TabPages.IndexOf(this);
            }
        }
    }
}
