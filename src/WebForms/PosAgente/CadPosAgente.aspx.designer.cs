namespace RedeVendaPos.WebForms.PosAgente
{
    public partial class CadPosAgentePF
    {
        protected global::DevExpress.Web.ASPxPageControl ASPxPageControl1;
        protected global::DevExpress.Web.ContentControl ContentControl1;
        protected global::System.Web.UI.WebControls.Label lbNomeRSocial;
        protected global::Utils.Controls.TextBoxUtils txtNomeRSocial;
        protected global::System.Web.UI.WebControls.Label Label21;
        protected global::Utils.Controls.TextBoxUtils txtCPF;
        protected global::System.Web.UI.WebControls.Label Label26;
        protected global::Utils.Controls.TextBoxUtils txtDataNascimento;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Utils.Controls.RadioButtonListUtils rbSexo;
        protected global::System.Web.UI.WebControls.Label Label28;
        protected global::Utils.Controls.TextBoxUtils txtRGNumero;
        protected global::System.Web.UI.WebControls.Label Label29;
        protected global::Utils.Controls.DropDownListUtils ddlRGOrgao;
        protected global::System.Web.UI.WebControls.Label Label30;
        protected global::Utils.Controls.DropDownListUtils ddlRGUF;
        protected global::System.Web.UI.WebControls.Label Label27;
        protected global::Utils.Controls.TextBoxUtils txtNomeMae;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Utils.Controls.TextBoxUtils txtNomePai;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.DropDownListUtils ddlAgenteTipo;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::Utils.Controls.TextBoxUtils txtCodIntLoja;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::Utils.Controls.DropDownListUtils ddlAgenteVendaTipo;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Utils.Controls.TextBoxUtils txtObservacao;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::Utils.Controls.DropDownListUtils ddlUsuario;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender3;
        protected global::DevExpress.Web.ContentControl ContentControl2;
        protected global::DevExpress.Web.ASPxGridView grdEndereco;
        protected global::DevExpress.Web.ASPxButton btnIncluirEnd;
        protected global::DevExpress.Web.ASPxButton btnAlterarEnd;
        protected global::DevExpress.Web.ASPxButton btnExcluirEnd;
        protected global::DevExpress.Web.ContentControl ContentControl3;
        protected global::DevExpress.Web.ASPxGridView grdTelefone;
        protected global::DevExpress.Web.ASPxButton btnIncluirTel;
        protected global::DevExpress.Web.ASPxButton btnAlterarTel;
        protected global::DevExpress.Web.ASPxButton btnExcluirTel;
        protected global::DevExpress.Web.ContentControl ContentControl4;
        protected global::DevExpress.Web.ASPxGridView grdEnderecoEletronico;
        protected global::DevExpress.Web.ASPxButton btnIncluirEndElet;
        protected global::DevExpress.Web.ASPxButton btnAlterarEndElet;
        protected global::DevExpress.Web.ASPxButton btnExcluirEndElet;
        protected global::System.Web.UI.WebControls.Button btnGeraPostBack;
        protected global::DevExpress.Web.ASPxPopupControl popUp;
        protected global::DevExpress.Web.ASPxButton btnSalvarNovo;
        protected global::DevExpress.Web.ASPxButton btnSalvarFechar;
        protected global::DevExpress.Web.ASPxButton btnHistorico;
        protected global::DevExpress.Web.ASPxButton btnFechar;
    }
}
