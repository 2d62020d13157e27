namespace RedeVendaPos.WebForms.PosAgente
{
    public partial class ConsPosAgente
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtNome;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtCPF;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.TextBox txtCNPJ;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxGridView grdAgente;

        protected global::DevExpress.Web.ASPxButton btnIncluir;

        protected global::DevExpress.Web.ASPxButton btnAlterar;

        protected global::DevExpress.Web.ASPxButton btnVisualizar;

        protected global::DevExpress.Web.ASPxButton btnExcluir;
    }
}
