namespace RedeVendaPos.WebForms.PopUp
{
    public partial class PopUpCadEndereco
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::Utils.Controls.DropDownListUtils ddlPais;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::Utils.Controls.DropDownListUtils ddlUF;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Utils.Controls.DropDownListUtils ddlMunicipio;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::Utils.Controls.TextBoxUtils txtLogradouro;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::Utils.Controls.TextBoxUtils txtNumero;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::Utils.Controls.TextBoxUtils txtComplemento;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::Utils.Controls.TextBoxUtils txtBairro;

        protected global::System.Web.UI.WebControls.Label Label8;

        protected global::Utils.Controls.TextBoxUtils txtCEP;

        protected global::System.Web.UI.WebControls.Label Label9;

        protected global::Utils.Controls.DropDownListUtils ddlTipo;

        protected global::System.Web.UI.WebControls.Label Label10;

        protected global::Utils.Controls.RadioButtonListUtils rbPrincipal;

        protected global::System.Web.UI.WebControls.Label Label11;

        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;

        protected global::DevExpress.Web.ASPxButton btnSalvar;

        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
