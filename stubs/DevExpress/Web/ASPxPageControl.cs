// Stand-in (substituto) for DevExpress.Web.ASPxPageControl: holds TabPage children (markup
// `<dx:TabPage runat="server" Text="...">`), renders their headers as links that switch the shown
// tab on the client and write its index into the hidden input `<UniqueID>$tab`, which is read back
// on postback so ActiveTabIndex is the tab the user was on. Not a naming container (the controls
// inside keep the names they would have without it). No DevExpress look, callbacks or tab events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class ASPxPageControl : WebControl
    {
        // Índice definido pelo código nesta requisição (prevalece sobre o postado)
        private int? indiceDefinido;

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>Nome do input hidden que leva o índice da aba ativa no postback.</summary>
        private string NomeCampoAba
        {
            get { return UniqueID + "$tab"; }
        }

        /// <summary>As abas (filhos TabPage, na ordem da marcação).</summary>
        internal List<TabPage> TabPages
        {
            get
            {
                List<TabPage> abas = new List<TabPage>();
                foreach (Control c in Controls)
                {
                    TabPage aba = c as TabPage;
                    if (aba != null)
                        abas.Add(aba);
                }
                return abas;
            }
        }

        /// <summary>
        /// Aba ativa: a definida pelo código nesta requisição; senão, num postback, a que veio no
        /// input hidden; senão 0.
        /// </summary>
        public int ActiveTabIndex
        {
            get
            {
                int indice = 0;
                if (indiceDefinido.HasValue)
                {
                    indice = indiceDefinido.Value;
                }
                else if (Page != null && Page.IsPostBack && Context != null)
                {
                    int postado;
                    string valor = Context.Request.Form[NomeCampoAba];
                    if (valor != null && Int32.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out postado))
                        indice = postado;
                }

                int total = TabPages.Count;
                if (indice < 0 || (total > 0 && indice >= total))
                    indice = 0;
                return indice;
            }
            set { indiceDefinido = value; }
        }

        /// <summary>A TabPage ativa (null se não houver abas).</summary>
        public TabPage ActiveTabPage
        {
            get
            {
                List<TabPage> abas = TabPages;
                int indice = ActiveTabIndex;
                return indice >= 0 && indice < abas.Count ? abas[indice] : null;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<TabPage> abas = TabPages;
            int ativa = ActiveTabIndex;
            string id = ClientID;

            // Índice da aba ativa, lido de volta no postback
            writer.Write("<input type=\"hidden\" name=\"" + HttpUtility.HtmlAttributeEncode(NomeCampoAba)
                + "\" id=\"" + id + "_tab\" value=\"" + ativa.ToString(CultureInfo.InvariantCulture) + "\" />");

            #region Cabeçalhos
            writer.Write("<div class=\"dxtc-strip\">");
            for (int i = 0; i < abas.Count; i++)
            {
                // Mostra a aba i, esconde as outras e grava i no hidden
                string script = "var c='" + id + "',n=" + abas.Count + ",i=" + i + ";"
                    + "for(var k=0;k<n;k++){document.getElementById(c+'_C'+k).style.display=(k==i?'':'none');"
                    + "document.getElementById(c+'_T'+k).className=(k==i?'dxtc-tab dxtc-activeTab':'dxtc-tab');}"
                    + "document.getElementById(c+'_tab').value=i;return false;";
                writer.Write("<a href=\"#\" id=\"" + id + "_T" + i + "\" class=\""
                    + (i == ativa ? "dxtc-tab dxtc-activeTab" : "dxtc-tab") + "\" onclick=\""
                    + HttpUtility.HtmlAttributeEncode(script) + "\">"
                    + HttpUtility.HtmlEncode(abas[i].Text ?? "") + "</a> ");
            }
            writer.Write("</div>");
            #endregion

            #region Conteúdo
            for (int i = 0; i < abas.Count; i++)
            {
                writer.Write("<div id=\"" + id + "_C" + i + "\" class=\"dxtc-content\""
                    + (i == ativa ? "" : " style=\"display:none\"") + ">");
                abas[i].RenderControl(writer);
                writer.Write("</div>");
            }
            #endregion
        }
    }
}
