namespace RedeVendaPos.Library.MasterPages
{
    public partial class Cadastro
    {
        protected global::System.Web.UI.WebControls.Label lblTitulo;

        protected global::System.Web.UI.WebControls.Label lblSalvo;
    }
}
