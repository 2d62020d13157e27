namespace RedeVendaPos.WebForms.PopUp
{
    public partial class PopUpCadTelefone
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Utils.Controls.DropDownListUtils ddlTipo;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Utils.Controls.TextBoxUtils txtDDD;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Utils.Controls.TextBoxUtils txtNumero;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.TextBoxUtils txtRamal;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::Utils.Controls.DropDownListUtils ddlEndereco;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::Utils.Controls.RadioButtonListUtils rbPrincipal;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;

        protected global::DevExpress.Web.ASPxButton btnSalvar;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
