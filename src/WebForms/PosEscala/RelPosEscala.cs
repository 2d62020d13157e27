using DevExpress.XtraReports.UI;
using RedeVendaPos.Classes.PosEscala;

namespace RedeVendaPos.WebForms.PosEscala
{
    /// <summary>
    /// Relatório de escalas: uma linha por agente escalado (POSESCALA.GetPOSEscalaRel), com o nome do
    /// usuário que o emitiu no cabeçalho.
    /// </summary>
    public class RelPosEscala : XtraReport
    {
        public RelPosEscala(DsPOSESCALA.POSESCALARELDataTable dados, string nomeUsuario)
        {
            DisplayName = "Escalas - Emitido por: " + nomeUsuario;
            DataSource = dados;
        }
    }
}
