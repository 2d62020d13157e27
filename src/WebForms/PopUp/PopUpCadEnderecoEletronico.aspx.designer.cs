namespace RedeVendaPos.WebForms.PopUp
{
    public partial class PopUpCadEnderecoEletronico
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Utils.Controls.DropDownListUtils ddlTipo;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Utils.Controls.TextBoxUtils txtEndereco;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Utils.Controls.RadioButtonListUtils rbPrincipal;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;

        protected global::DevExpress.Web.ASPxButton btnSalvar;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
