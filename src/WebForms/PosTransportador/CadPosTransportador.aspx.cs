/*
 * Web Forms page for creating, editing or viewing one transporter record, built on CadastroBase.
 * On first load, the page action chooses the mode. Edit and view read Id from the query string,
 * find the row by IDTRANSPORTADOR in the base class's DadosPesquisa table, and fill the form.
 * Saving upper-cases the name and calls POSTRANSPORTADOR.Gravar. A non-empty returned message
 * stops the flow. After a save, the page either goes back to the consultation page or reloads
 * itself in Incluir mode. The history button opens an audit popup from the ControleAcesso module.
 */
using System;
using System.Collections;
using Lib;
using Utils.Classes;
using Utils.Enumerators;
using ControleAcesso.Classes.DominioCA;
using RedeVendaPos.Library.MasterPages;
using RedeVendaPos.Classes.PosTransportador;

namespace RedeVendaPos.WebForms.PosTransportador
{
    public partial class CadPosTransportador : CadastroBase
    {
        #region Const's

        /// <summary>
        /// Consultation page that both close paths return to.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/PosTransportador/ConsPosTransportador.aspx";

        /// <summary>
        /// Record id parsed from the query string in edit and view modes.
        /// </summary>
        private decimal codigo;

        #endregion

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Any action other than Alterar or Visualizar, including a missing one, falls
                // through to inclusion.
                if (Utilitarios.GetAcao().Equals(AcoesPagina.Alterar))
                {
                    PreparaAlteracao();
                }

                else if (Utilitarios.GetAcao().Equals(AcoesPagina.Visualizar))
                {
                    PreparaVisualizacao();
                }

                else
                {
                    PreparaInclusao();
                }

                System.Web.UI.ScriptManager.GetCurrent(this.Page).SetFocus(txtNome);
            }
        }

        protected void btnSalvarNovo_Click(object sender, EventArgs e)
        {
            Salvar(false);
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            Salvar(true);
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            // Passing the Id back lets the consultation page know which record was open.
            if (Request.QueryString["Id"] != null)
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar,
                  "Id", Request.QueryString["Id"]));
            }
            else
            {
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
            }
        }

        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            //Chama PopUp de Auditoria
            ChamaPopupHistorico(DomFuncionalidadeModuloPOS.Transportador, "Transportadores");
        }

        #endregion

        #region Métodos

        private void PreparaAlteracao()
        {
            try
            {
                ((Cadastro)Master).Titulo = "Alterar Transportador";

                // A missing Id converts to 0. A non-numeric Id throws FormatException, which the
                // catch below shows as an alert.
                codigo = Convert.ToDecimal(Request.QueryString["Id"]);

                //Retorna o Transportador posicionado no registro
                DsPOSTRANSPORTADOR.POSTRANSPORTADORRow rowTrans = ((DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable)DadosPesquisa).FindByIDTRANSPORTADOR(codigo);
                // The row comes from the cached search results, not from a new query, so a record
                // is only found if it was in the last consultation.
                Utilitarios.PreparaAlteracao(Page, rowTrans);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaInclusao()
        {
            try
            {
                ((Cadastro)Master).Titulo = "Incluir Transportador";

                Utilitarios.PreparaInclusao(Page);

                // A new record has no Id yet, and ChamaPopupHistorico filters on the query-string
                // Id.
                btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreparaVisualizacao()
        {
            try
            {
                ((Cadastro)Master).Titulo = "Visualizar Transportador";

                codigo = Convert.ToDecimal(Request.QueryString["Id"]);

                //Retorna o Transportador posicionado no registro
                DsPOSTRANSPORTADOR.POSTRANSPORTADORRow rowTrans = ((DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable)DadosPesquisa).FindByIDTRANSPORTADOR(codigo);
                Utilitarios.PreparaVisualizacao(Page, rowTrans);

                // View mode fills the form through Utilitarios.PreparaVisualizacao and then
                // disables both save buttons.
                btnSalvarFechar.Enabled = false;
                btnSalvarNovo.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        private void Salvar(Boolean fechar)
        {
            try
            {
                //Converte o Campo Descrição para Maiúsculo.
                txtNome.Text = txtNome.Text.ToUpper();

                // Gravar reports errors through retorno by ref, so an empty string after the call
                // means success.
                string retorno = string.Empty;
                POSTRANSPORTADOR transportador = new POSTRANSPORTADOR();
                // Gravar receives the Page and the current action, so the same call serves
                // inclusion and edit.
                transportador.Gravar(Page, IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Utilitarios.GetAcao(), ref retorno);

                //trata retorno
                if (retorno != string.Empty)
                {
                    Utilitarios.Alerta(txtCodigo, retorno);
                    // Returning here keeps the user on the form with the typed data, so no
                    // redirect happens after a failed save.
                    return;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
                // An exception also skips the navigation below.
                return;
            }

            //Tratar o posicionamento após salvar
            if (fechar)
            {
                //Salvar e Fechar
                ((Cadastro)Master).Salvo = null;

                // Keeps the Id on return, as btnFechar_Click does.
                if (Request.QueryString["Id"] != null)
                {
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar,
                       "Id", Request.QueryString["Id"]));
                }
                else
                {
                    Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
                }
            }
            else
            {
                //Salvar e Novo
                ((Cadastro)Master).Salvo = true;

                // Salvo is set to true just before this, and the same path is reloaded in Incluir
                // mode for a blank form.
                Response.Redirect(Utilitarios.Redirecionar(Page.Request.Path, AcoesPagina.Incluir, null));
            }
        }

        private void ChamaPopupHistorico(DomFuncionalidadeModuloPOS funcionalidade, string tituloPopup)
        {
            try
            {
                Hashtable param = new Hashtable();
                param.Add("Sigla", SiglaModulo);
                // The functionality is sent as the text of the enum value's hash code, together
                // with the module code, Id and title.
                param.Add("Func", funcionalidade.GetHashCode().ToString());
                param.Add("Id1", Request.QueryString["Id"]);
                param.Add("Titulo", tituloPopup);
                param.Add("GeraPostBackVolta", "n");

                PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, DevExpress.Web.PopupVerticalAlign.WindowCenter, "Histórico",
                  Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, param));
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCodigo, Utilitarios.MensagemErro(ex));
            }
        }

        #endregion
    }
}
