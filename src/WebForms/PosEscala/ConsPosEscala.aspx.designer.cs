namespace RedeVendaPos.WebForms.PosEscala
{
    public partial class ConsPosEscala
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtDescricao;

        protected global::DevExpress.Web.ASPxButton btnPesquisar;

        protected global::DevExpress.Web.ASPxGridView grdEscala;

        protected global::DevExpress.Web.ASPxButton btnImprimir;
    }
}
