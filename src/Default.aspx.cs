/*
 * Home page of the module: on first load it stores the module code "POS" in session if none is
 * set, then sends the user to login when the authentication cookie check fails, or to password
 * maintenance when the session flag is "S". Otherwise it shows an optional message from the query
 * string, enables the module buttons from the user's access menu, and checks for messages. Session
 * is the shared state: the menu and message tables are loaded once and cached there. Each module
 * button writes an authentication cookie from session values and redirects to that module's root.
 * A client callback clicks a hidden button, and its handler reloads the cached messages.
 */
using System;
using System.Data;
using System.Text;
using Lib;
using Utils.Classes;
using ControleAcesso.Classes.Menu;
using RedeVendaPos.Library.UserControls;
using Configuracoes.Classes.Mensagem;
using RedeVendaPos.Classes;

namespace RedeVendaPos
{
    public partial class Default : System.Web.UI.Page
    {
        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect(url) ends the request, so the module buttons and messages below
            // are only processed when no redirect happened.
            if (!IsPostBack)
            {
                if (SessionsRep.GetSession(Page, Sessoes.Sigla_Modulo) == null)
                {
                    SessionsRep.AddSession(Page, Sessoes.Sigla_Modulo, "POS");
                }
                if (!Utils.Classes.Seguranca.ObterCookieAutenticacao(Page))
                {
                    Response.Redirect("/ControleAcesso/Login/Login.aspx");
                }
                else if (SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login).ToString() == "S")
                {
                    Response.Redirect("/ControleAcesso/WebForms/Senha/ManutencaoSenha.aspx");
                }
                else if (Request.QueryString["msg"] != null)
                {
                    Utilitarios.Alerta(Page, Request.QueryString["msg"]);
                }

                HabilitaBotoesModulos();


                // The user id is stored as text in session and parsed here; if it is not numeric,
                // decimal.Parse throws before the page finishes loading.
                VerificarMensagem(decimal.Parse(SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString()),
                    SessionsRep.GetSession(Page, Sessoes.Sigla_Modulo).ToString());

            }
            // Runs on every request, postbacks included. It needs the user name to be in session,
            // or ToString throws.
            lblInfLogin.Text = "Usuário Logado: " + SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado).ToString();
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Builds CallBackAtualizaForm, a client function that other pages can call to force a
            // server postback through the hidden btnGeraPostBack.
            StringBuilder callbackScript = new StringBuilder();
            callbackScript.Append("<script language='javascript'>");
            callbackScript.Append("function CallBackAtualizaForm(sender) {");
            // ClientID is used because the id rendered in the browser can differ from the
            // server-side control id.
            callbackScript.Append("document.getElementById('" + btnGeraPostBack.ClientID + "').click();");
            callbackScript.Append("};");
            callbackScript.Append("</script>");
            // The last argument is false because the string already has its own script tags. The
            // type plus the "CallBack" key stops the block from being added twice.
            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), "CallBack", callbackScript.ToString(), false);
            base.OnPreRender(e);
        }

        /// <summary>
        /// Typed view of the session's message table. It is null until VerificarMensagem loads it,
        /// and again after btnGeraPostBack_Click clears it.
        /// </summary>
        private Configuracoes.Classes.Mensagem.DsMENSAGEM.MENSAGEMDataTable mensagemUsuario
        {
            get { return (DsMENSAGEM.MENSAGEMDataTable)SessionsRep.GetSession(Page, Sessoes.Mensagem_Usuario); }
            set { SessionsRep.AddSession(Page, Sessoes.Mensagem_Usuario, value); }
        }

        #endregion

        #region Métodos

        private void HabilitaBotoesModulos()
        {
            // The access menu is fetched once per session for the logged user and company, with
            // null as the third argument. Later loads reuse the cached table.
            if (SessionsRep.GetSession(Page, Sessoes.Menu) == null)
            {
                ControleAcesso.Classes.Usuario.USUARIO _usuario = new ControleAcesso.Classes.Usuario.USUARIO();

                SessionsRep.AddSession(Page, Sessoes.Menu, _usuario.GetItemAcessoByUsuario(Convert.ToDecimal(SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado)),
                    SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString(), null));
            }

            DataTable dt = (DsMENU.CarregaMenuDataTable)SessionsRep.GetSession(Page, Sessoes.Menu);


            // Each button is enabled only if at least one menu row has its module code. For
            // example, a menu with rows for CA and VT enables Controle de Acesso and PDV and
            // disables Configurações and Integrador.
            btnModuloControleAcesso.Enabled = dt.Select("SIGLAMODULO = 'CA'").Length > 0;
            btnModuloConfig.Enabled = dt.Select("SIGLAMODULO = 'CF'").Length > 0;
            btnModuloPdv.Enabled = dt.Select("SIGLAMODULO = 'VT'").Length > 0;
            btnModuloIntegrador.Enabled = dt.Select("SIGLAMODULO = 'IT'").Length > 0;

            // An enabled button keeps its tooltip. A disabled one gets a text saying access to
            // that module is denied.
            btnModuloControleAcesso.ToolTip = btnModuloControleAcesso.Enabled ? btnModuloControleAcesso.ToolTip : "Acesso Negado ao Módulo Controle de Acesso";
            btnModuloConfig.ToolTip = btnModuloConfig.Enabled ? btnModuloConfig.ToolTip : "Acesso Negado ao Módulo Configurações";
            btnModuloPdv.ToolTip = btnModuloPdv.Enabled ? btnModuloPdv.ToolTip : "Acesso Negado ao Módulo PDV";
            btnModuloIntegrador.ToolTip = btnModuloIntegrador.Enabled ? btnModuloIntegrador.ToolTip : "Acesso Negado ao Módulo Integrador";

        }
        #endregion

        protected void btnModuloControleAcesso_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The cookie data is a query-string-like text built from session values, so every one
            // of those entries must be present or ToString throws before the redirect.
            Utils.Classes.Seguranca.CriarCookieAutenticacao
                (Page,
                    SessionsRep.GetSession(Page, Sessoes.LoginUsuario_Logado).ToString(),
                    80,
                    "idModulo=ControleAcesso&idUsuario=" +
                    SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString() +
                    "&NomeCompleto=" + SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado).ToString() +
                    "&AlteraSenha=" + SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login).ToString() +
                    "&idEmpresa=" + SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString() +
                    "&nomeEmpresa=" + SessionsRep.GetSession(Page, Sessoes.NomeEmpresa_Logado).ToString() +
                    "&dataHoraLogon=" + SessionsRep.GetSession(Page, Sessoes.DataHora_Logon).ToString());
            Response.Redirect("/ControleAcesso/");
        }

        protected void btnModuloConfig_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Utils.Classes.Seguranca.CriarCookieAutenticacao
                (Page,
                    SessionsRep.GetSession(Page, Sessoes.LoginUsuario_Logado).ToString(),
                    80,
                    "idModulo=ControleAcesso&idUsuario=" +
                    SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString() +
                    "&NomeCompleto=" + SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado).ToString() +
                    "&AlteraSenha=" + SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login).ToString() +
                    "&idEmpresa=" + SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString() +
                    "&nomeEmpresa=" + SessionsRep.GetSession(Page, Sessoes.NomeEmpresa_Logado).ToString() +
                    "&dataHoraLogon=" + SessionsRep.GetSession(Page, Sessoes.DataHora_Logon).ToString());
            Response.Redirect("/Configuracoes/");

        }

        protected void btnModuloPdv_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Utils.Classes.Seguranca.CriarCookieAutenticacao
                    (Page,
                    SessionsRep.GetSession(Page, Sessoes.LoginUsuario_Logado).ToString(),
                    80,
                    "idModulo=ControleAcesso&idUsuario=" +
                    SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString() +
                    "&NomeCompleto=" + SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado).ToString() +
                    "&AlteraSenha=" + SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login).ToString() +
                    "&idEmpresa=" + SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString() +
                    "&nomeEmpresa=" + SessionsRep.GetSession(Page, Sessoes.NomeEmpresa_Logado).ToString() +
                    "&dataHoraLogon=" + SessionsRep.GetSession(Page, Sessoes.DataHora_Logon).ToString());

            Response.Redirect("/VTManager/");
        }
        protected void btnModuloIntegrador_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Utils.Classes.Seguranca.CriarCookieAutenticacao
                    (Page,
                    SessionsRep.GetSession(Page, Sessoes.LoginUsuario_Logado).ToString(),
                    80,
                    "idModulo=ControleAcesso&idUsuario=" +
                    SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString() +
                    "&NomeCompleto=" + SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado).ToString() +
                    "&AlteraSenha=" + SessionsRep.GetSession(Page, Sessoes.AlteraSenha_Login).ToString() +
                    "&idEmpresa=" + SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado).ToString() +
                    "&nomeEmpresa=" + SessionsRep.GetSession(Page, Sessoes.NomeEmpresa_Logado).ToString() +
                    "&dataHoraLogon=" + SessionsRep.GetSession(Page, Sessoes.DataHora_Logon).ToString());

            Response.Redirect("/Integrador/");
        }

        protected void btnMensagem_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Opens the inbox consultation page in a modal popup, using the same popup control as
            // the automatic message popup.
            PopUpModalDX.CriarPopupModal(popUp, 650, 850, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Caixa de Entrada", Utilitarios.Redirecionar(
               "/CCT/WebForms/MensagemUsuario/ConsMensagemUsuario.aspx", AcoesPagina.Consultar, null));
          
        }

        /// <summary>
        /// Shows the inbox button only when the user has messages for this module. The messages are
        /// loaded once and cached in the session, so later calls reuse that table until the hidden
        /// refresh (btnGeraPostBack) drops it. Any exception, including a failed load, is
        /// shown as an alert instead of breaking the home page.
        /// </summary>
        private void VerificarMensagem(decimal idUsuarioLogado, string siglaModulo)
        {
            try
            {
                // The MENSAGEM instance is created on every call, but it is only used when the
                // session has no cached table.
                MENSAGEM _mensagem = new MENSAGEM();
                if (mensagemUsuario == null)
                {
                    // The table is loaded from the user id and module code and stored in session
                    // through the property setter.
                    mensagemUsuario = _mensagem.GetMensagemDestUsuario(idUsuarioLogado, siglaModulo);
                }

                if (mensagemUsuario != null && mensagemUsuario.Rows.Count > 0)
                {
                    btnMensagem.Visible = true;

                    // When several rows have EXIBIRPOPUP = 1, only the first row returned by
                    // Select opens a popup, so one message is shown per check.
                    if (mensagemUsuario.Select("EXIBIRPOPUP = 1").Length > 0)
                    {
                        ChamaPopupMensagem(mensagemUsuario.Select("EXIBIRPOPUP = 1")[0]["IDMENSAGEM"].ToString());
                    }
                }
                else
                {
                    btnMensagem.Visible = false;
                }
            }
            catch (Exception erro)
            {
                // The alert is attached to btnMensagem, so errors from the load or the popup show
                // without stopping the rest of Page_Load.
                Utilitarios.Alerta(btnMensagem, Utilitarios.MensagemErro(erro));
            }
        }

        private void ChamaPopupMensagem(string idMensagem)
        {
            try
            {
                PopUpModalDX.CriarPopupModal(popUp, 600, 800, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Visualizar Mensagem", Utilitarios.Redirecionar(
                   "/CCT/WebForms/PopUp/PopUpVisualizaMensagem.aspx", AcoesPagina.Consultar, "idMensagem", idMensagem));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(btnMensagem, Utilitarios.MensagemErro(ex));
            }
        }

        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
            // Clearing the cached table first makes VerificarMensagem reload the messages, not
            // reuse the old ones.
            mensagemUsuario = null;
            VerificarMensagem(decimal.Parse(SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado).ToString()),
                SessionsRep.GetSession(Page, Sessoes.Sigla_Modulo).ToString());
        }
    }
}
