using System;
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
        /// de registro gravado; null: sem aviso. Fica na sessão por causa do redirecionamento.
        /// </summary>
        public bool? Salvo
        {
            get { return (bool?)Session["Salvo"]; }
            set { Session["Salvo"] = value; }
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
