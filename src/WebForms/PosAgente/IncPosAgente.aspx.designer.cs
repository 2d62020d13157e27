namespace RedeVendaPos.WebForms.PosAgente
{
    public partial class IncPosAgente
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.RadioButtonList rbNatureza;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtCPFCNPJ;

        protected global::DevExpress.Web.ASPxButton btnContinuar;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
