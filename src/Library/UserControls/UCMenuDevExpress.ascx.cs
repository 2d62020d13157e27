using System.Web.UI;

namespace RedeVendaPos.Library.UserControls
{
    /// <summary>
    /// Menu do módulo: as telas de consulta.
    /// </summary>
    public partial class UCMenuDevExpress : UserControl
    {
    }
}
