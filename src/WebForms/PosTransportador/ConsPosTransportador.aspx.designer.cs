namespace RedeVendaPos.WebForms.PosTransportador
{
    public partial class ConsPosTransportador
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtNome;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.DropDownList ddlSituacao;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxGridView grdTransportador;

        protected global::DevExpress.Web.ASPxButton btnIncluir;

        protected global::DevExpress.Web.ASPxButton btnAlterar;

        protected global::DevExpress.Web.ASPxButton btnVisualizar;

        protected global::DevExpress.Web.ASPxButton btnExcluir;
    }
}
