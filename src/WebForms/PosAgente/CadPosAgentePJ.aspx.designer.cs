namespace RedeVendaPos.WebForms.PosAgente
{
    public partial class CadPosAgentePJ
    {
        protected global::DevExpress.Web.ASPxPageControl ASPxPageControl1;
        protected global::DevExpress.Web.ContentControl ContentControl1;
        protected global::System.Web.UI.WebControls.Label lbNomeRSocial;
        protected global::Utils.Controls.TextBoxUtils txtNomeRSocial;
        protected global::System.Web.UI.WebControls.Label Label19;
        protected global::Utils.Controls.TextBoxUtils txtNomeFantasia;
        protected global::System.Web.UI.WebControls.Label Label21;
        protected global::Utils.Controls.TextBoxUtils txtCNPJ;
        protected global::System.Web.UI.WebControls.Label Label26;
        protected global::Utils.Controls.TextBoxUtils txtInscEstadual;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Utils.Controls.TextBoxUtils txtInscMunicipal;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Utils.Controls.DropDownListUtils ddlAgenteTipo;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender2;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::Utils.Controls.TextBoxUtils txtCodIntLoja;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::Utils.Controls.DropDownListUtils ddlAgenteVendaTipo;
        protected global::AjaxControlToolkit.ListSearchExtender ListSearchExtender1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Utils.Controls.TextBoxUtils txtObservacao;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::Utils.Controls.RadioButtonListUtils rbSituacao;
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
