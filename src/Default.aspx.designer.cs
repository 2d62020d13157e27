namespace RedeVendaPos
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.ImageButton btnMensagem;

        protected global::RedeVendaPos.Library.UserControls.UCMenuDevExpress UCMenuDevExpress1;

        protected global::Utils.Controls.HoverImageButton btnModuloControleAcesso;

        protected global::Utils.Controls.HoverImageButton btnModuloConfig;

        protected global::Utils.Controls.HoverImageButton btnModuloPdv;

        protected global::Utils.Controls.HoverImageButton btnModuloIntegrador;

        protected global::System.Web.UI.WebControls.Label lblInfLogin;

        protected global::DevExpress.Web.ASPxPopupControl popUp;

        protected global::System.Web.UI.WebControls.Button btnGeraPostBack;
    }
}
