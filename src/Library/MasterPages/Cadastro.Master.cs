using System;
using System.Web;
using System.Web.UI;

namespace RedeVendaPos.Library.MasterPages
{
    /// <summary>
    /// Página mestra dos cadastros: título da tela e aviso de registro gravado.
    /// </summary>
    public partial class Cadastro : MasterPage
    {
        /// <summary>
        /// Título mostrado no topo da tela.
        /// </summary>
        public string Titulo
        {
            get { return lblTitulo.Text; }
            set { lblTitulo.Text = value; }
        }

        /// <summary>
        /// true: a tela seguinte (para a qual a página redireciona depois de gravar) mostra o aviso
        /// de registro gravado; null: sem aviso. Vai num cookie, que acompanha o redirecionamento.
        /// </summary>
        public bool? Salvo
        {
            get
            {
                HttpCookie cookie = Request.Cookies["Salvo"];
                return cookie != null && cookie.Value == "1" ? true : (bool?)null;
            }
            set
            {
                HttpCookie cookie = new HttpCookie("Salvo", value == true ? "1" : "");
                if (value != true)
                    cookie.Expires = DateTime.Now.AddDays(-1);
                Response.Cookies.Set(cookie);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (Salvo == true)
            {
                lblSalvo.Visible = true;
                Salvo = null;
            }
            base.OnPreRender(e);
        }
    }
}
