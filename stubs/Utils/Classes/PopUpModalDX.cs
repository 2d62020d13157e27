// Stand-in (substituto) for the maker's Utils library: Utils.Classes.PopUpModalDX, opens a
// DevExpress ASPxPopupControl (stand-in) on a url.
using System.Web.UI.WebControls;
using DevExpress.Web;

namespace Utils.Classes
{
    public static class PopUpModalDX
    {
        /// <summary>
        /// Configura o popup (tamanho em pixels, modal, botão fechar, alinhamento, título) e o
        /// mostra com a url no conteúdo.
        /// </summary>
        public static void CriarPopupModal(ASPxPopupControl popup, int altura, int largura, bool modal, bool botaoFechar,
            PopupVerticalAlign alinhamento, string titulo, string url)
        {
            popup.ContentUrl = url;
            popup.HeaderText = titulo;
            popup.Height = Unit.Pixel(altura);
            popup.Width = Unit.Pixel(largura);
            popup.Modal = modal;
            popup.ShowCloseButton = botaoFechar;
            popup.PopupVerticalAlign = alinhamento;
            popup.ShowOnPageLoad = true;
        }
    }
}
