/*
 * Drives a form that includes, alters or shows a sales agent whose person record is of juridical
 * nature, with tabs for addresses, phones and electronic addresses. The agent and person keys live
 * in ViewState, while the three child lists are typed DataTables kept in Session, so edits survive
 * postbacks and are written only on save. Child popups get the callback name CallBackAtualizaForm,
 * which forces a postback that rebinds every grid from Session. Salvar writes the agent and all
 * pending child changes in one Oracle transaction, then clears the Session lists and redirects.
 */
using System;
using System.Web.UI;
using Utils.Classes;
using RedeVendaPos.Library.MasterPages;
using System.Collections;
using System.Data;
using RedeVendaPos.Classes.PosAgente;
using RedeVendaPos.Classes.PosAgenteTipo;
using RedeVendaPos.Classes.PosAgenteVendaTipo;
using Configuracoes.Classes.Pessoa;
using AjaxControlToolkit;
using DevExpress.Web;
using DevExpress.Utils;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.PessoaTelefone;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using OracleConnection = System.Data.OracleClient.OracleConnection;
using DevExpress.Data.Filtering;
using DevExpress.Data;
using Configuracoes.Classes.Dominio;
using DevExpress.Web.Rendering;
using System.Web.UI.WebControls;
using System.Configuration;
using ControleAcesso.Classes.DominioCA;
using ControleAcesso.Classes.Auditoria;
using OracleTransaction = System.Data.OracleClient.OracleTransaction;
using Lib;

namespace RedeVendaPos.WebForms.PosAgente
{
    public partial class CadPosAgentePJ : CadastroBase
    {
        #region "Propriedades da Classe"
        /// <summary>
        /// Target of Fechar and of save-and-close; the redirect carries the current idAgente so the
        /// list page can return to that agent.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/PosAgente/ConsPosAgente.aspx";
        /// <summary>
        /// Target of save-and-new: the redirect opens this form again in inclusion mode with no
        /// keys, so the next record starts blank.
        /// </summary>
        public const string PaginaInclusao = "/WebForms/PosAgente/IncPosAgente.aspx";

        /// <summary>
        /// Agent key kept in ViewState so it survives postbacks. Page_Load sets it on the first
        /// request before anything reads it: the query-string value, or 0 when the query has none.
        /// </summary>
        private decimal idAgente
        {
            get
            {
                return (decimal)Utilitarios.GetViewState(ViewState, "idAgente", false, null);
            }
            set
            {
                Utilitarios.AddViewState(ViewState, "idAgente", value);
            }
        }

        /// <summary>
        /// Person key, also in ViewState. It is 0 for a brand-new person. After a successful
        /// inclusion it becomes the id the database returned, and it is put back to its earlier
        /// value if the save fails.
        /// </summary>
        private decimal idPessoa
        {
            get
            {
                return (decimal)Utilitarios.GetViewState(ViewState, "idPessoa", false, null);
            }
            set
            {
                Utilitarios.AddViewState(ViewState, "idPessoa", value);
            }
        }

        /// <summary>
        /// Address rows for the person, kept in Session under a fixed key rather than ViewState.
        /// The table therefore holds Added, Modified and Deleted row states across requests until
        /// Salvar writes them. Two copies of this page open in the same session share the same
        /// table.
        /// </summary>
        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            get
            {
                return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"];
            }
            set
            {
                Session.Add("pessoaEndereco", value);
            }
        }

        /// <summary>
        /// Electronic-address rows, kept in Session the same way as the address table. Salvar sends
        /// all their pending changes in a single call.
        /// </summary>
        private DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable pessoaEnderecoEletronico
        {
            get
            {
                return (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable)Session["pessoaEnderecoEletronico"];
            }
            set
            {
                Session.Add("pessoaEnderecoEletronico", value);
            }
        }

        /// <summary>
        /// Phone rows, kept in Session. Phone rows can carry an IDPESSOAENDERECO, so Salvar writes
        /// them after the addresses so that those address ids can be remapped first.
        /// </summary>
        private DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable pessoaTelefone
        {
            get
            {
                return (DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable)Session["pessoaTelefone"];
            }
            set
            {
                Session.Add("pessoaTelefone", value);
            }
        }

        /// <summary>
        /// Pairs each in-memory address id (IDMEMORIA) with the id returned when that address was
        /// inserted (IDRETORNOSP). Salvar fills it while inserting addresses and reads it when
        /// writing phones.
        /// </summary>
        private DsPESSOAENDERECO.CorrelacaoDataTable correlacao
        {
            get { return Utilitarios.GetSession<DsPESSOAENDERECO.CorrelacaoDataTable>(Page, "correlacao", false); }
            set { Utilitarios.AddSession<DsPESSOAENDERECO.CorrelacaoDataTable>(Page, "correlacao", value); }
        }

        private string chamadaPopUp
        {
            get
            {
                return (string)Utilitarios.GetViewState(ViewState, "chamadaPopUp", false, null);
            }

            set
            {
                Utilitarios.AddViewState(ViewState, "chamadaPopUp", value);
            }
        }
        #endregion

        #region "Eventos"

        /// <summary>
        /// Runs on every request, partial ones included, because it registers the script through
        /// ScriptManager. It defines CallBackAtualizaForm, which clicks the hidden btnGeraPostBack.
        /// ClientID is used because the rendered id of a control inside a master page differs from
        /// its server id.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            var str = new System.Text.StringBuilder();
            str.Append("<script language='javascript'>function CallBackAtualizaForm(sender) {");
            str.Append("document.getElementById('" + btnGeraPostBack.ClientID + "').click();};");
            str.Append("</script>");

            ScriptManager.RegisterClientScriptBlock(this, GetType(), "CallBack", str.ToString(), false);
            base.OnPreRender(e);
        }

        /// <summary>
        /// The master's title follows the page action: Incluir, Alterar, and any other action shows
        /// the Detalhar title.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)this.Master).Titulo = Utilitarios.GetAcao() == AcoesPagina.Incluir ? "Incluir Agente" : Utilitarios.GetAcao() == AcoesPagina.Alterar ? "Alterar Agente" : "Detalhar Agente";

            // First request only: read the keys, load the three child lists from the database into
            // Session, then prepare the controls for the current action.
            if (!IsPostBack)
            {
                if (Request.QueryString["IdAgente"] != null)
                {
                    // Convert.ToDecimal throws on a non-numeric query value, and Page_Load does
                    // not catch it.
                    idAgente = Convert.ToDecimal(Request.QueryString["IdAgente"]);
                }
                else
                {
                    idAgente = 0;
                }

                if (Request.QueryString["IdPessoa"] != null)
                {
                    idPessoa = Convert.ToDecimal(Request.QueryString["IdPessoa"]);
                }
                else
                {
                    idPessoa = 0;
                }

                // Each loader fetches by the current idPessoa and overwrites whatever the Session
                // already held. Any unsaved child edits from an earlier visit are lost here.
                AtualizaEndereco();

                AtualizaEnderecoEletronico();

                AtualizaTelefone();

                if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                {
                    PreparaAlteracao();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Visualizar)
                {
                    PreparaVisualizacao();
                }
                else if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                {
                    PreparaInclusao();
                }

                // Always open on the first tab, which holds the agent's general data.
                ASPxPageControl1.ActiveTabIndex = 0;

                ScriptManager.GetCurrent(Page).SetFocus(txtInscEstadual);
            }
            else
            {
                // Grid data sources are not kept between requests, so every postback rebinds all
                // three grids from the Session tables. This also makes the callback postback show
                // what changed in those tables.
                BindItens(1);
                BindItens(2);
                BindItens(3);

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

        /// <summary>
        /// Clearing the Session lists discards every unsaved child change, so the next visit
        /// reloads them from the database.
        /// </summary>
        protected void btnFechar_Click(object sender, EventArgs e)
        {
            LimpaSessoes();

            Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "IdAgente", idAgente.ToString()));
        }

        /// <summary>
        /// Deletion only marks rows in the Session table. Nothing reaches the database until a
        /// save.
        /// </summary>
        protected void btnExcluirEnd_Click(object sender, EventArgs e)
        {
            if (grdEndereco.Selection.Count > 0)
            {
                ExcluiEndereco();
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
            }
        }

        protected void btnExcluirEndElet_Click(object sender, EventArgs e)
        {
            if (grdEnderecoEletronico.Selection.Count > 0)
            {
                ExcluiEnderecoEletronico();
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
            }
        }

        /// <summary>
        /// Only the first selected visible row is edited (the loop breaks), even if several are
        /// selected. acao=3 and both row keys go to the popup, along with the callback name.
        /// </summary>
        protected void btnAlterarEnd_Click(object sender, EventArgs e)
        {
            if (grdEndereco.Selection.Count > 0)
            {
                for (int i = 0; i < grdEndereco.VisibleRowCount; i++)
                {
                    if (grdEndereco.Selection.IsRowSelected(i))
                    {
                        PopUpModalDX.CriarPopupModal(popUp, 450, 1000, true, true, PopupVerticalAlign.WindowCenter, "Alterar Endereço", "../PopUp/PopUpCadEndereco.aspx?acao=3&CallBack=CallBackAtualizaForm&IdPessoa=" + grdEndereco.GetRowValues(i, "IDPESSOA").ToString() + "&IdPessoaEndereco=" + grdEndereco.GetRowValues(i, "IDPESSOAENDERECO").ToString());
                        break;
                    }
                }
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
            }
        }

        /// <summary>
        /// Opens the popup in inclusion mode (acao=2) with the current idPessoa, which is 0 while
        /// the person is new.
        /// </summary>
        protected void btnIncluirEnd_Click(object sender, EventArgs e)
        {
            PopUpModalDX.CriarPopupModal(popUp, 450, 1000, true, true, PopupVerticalAlign.WindowCenter, "Incluir Endereço", "../PopUp/PopUpCadEndereco.aspx?acao=2&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa.ToString());
        }

        protected void btnAltEndElet_Click(object sender, EventArgs e)
        {
            if (grdEnderecoEletronico.Selection.Count > 0)
            {
                for (int i = 0; i < grdEnderecoEletronico.VisibleRowCount; i++)
                {
                    if (grdEnderecoEletronico.Selection.IsRowSelected(i))
                    {
                        PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Alterar Endereço Eletrônico", "../PopUp/PopUpCadEnderecoEletronico.aspx?acao=3&CallBack=CallBackAtualizaForm&IdPessoa=" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOA").ToString() + "&IdPessoaEnderecoEletronico=" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOAENDERECOELETRONICO").ToString());
                        break;
                    }
                }
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnIncluirEndElet_Click(object sender, EventArgs e)
        {
            PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Incluir Endereço Eletrônico", "../PopUp/PopUpCadEnderecoEletronico.aspx?acao=2&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa.ToString());
        }

        protected void btnIncluirTel_Click(object sender, EventArgs e)
        {
            PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Incluir Telefone", "../PopUp/PopUpCadTelefone.aspx?acao=2&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa.ToString());
        }

        protected void btnAlterarTel_Click(object sender, EventArgs e)
        {
            if (grdTelefone.Selection.Count > 0)
            {
                for (int i = 0; i < grdTelefone.VisibleRowCount; i++)
                {
                    if (grdTelefone.Selection.IsRowSelected(i))
                    {
                        PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Alterar Telefone", "../PopUp/PopUpCadTelefone.aspx?acao=3&CallBack=CallBackAtualizaForm&IdPessoa=" + grdTelefone.GetRowValues(i, "IDPESSOA").ToString() + "&IdPessoaTelefone=" + grdTelefone.GetRowValues(i, "IDPESSOATELEFONE").ToString());
                        break;
                    }
                }
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnExcluirTel_Click(object sender, EventArgs e)
        {
            if (grdTelefone.Selection.Count > 0)
            {
                ExcluiTelefone();
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
            }
        }

        /// <summary>
        /// Left empty on purpose: the client callback clicks this button only to cause a postback,
        /// and the rebinding happens in Page_Load.
        /// </summary>
        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The active tab index selects which audit history is shown.
        /// </summary>
        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            ChamaPopupHistorico(ASPxPageControl1.ActiveTabPage.Index);
        }

        #endregion

        #region "Metodos da Classe"
        /// <summary>
        /// Fills the type lists with a null situation filter, unlike inclusion, which passes "1".
        /// If GetPosAgente returns no row, dt[0] throws and the catch shows the message as an
        /// alert.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                PreencheAgenteTipo(null);
                PreencheAgenteVendaTipo(null);

                POSAGENTE objAgente = new POSAGENTE();

                DsPOSAGENTE.POSAGENTEDataTable dt = objAgente.GetPosAgente(idAgente.ToString(), idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null);

                Utilitarios.PreparaAlteracao(Page, dt[0]);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Two cases. With no person key, the form starts empty and may take CNPJ from the query
        /// string. With a key, the existing juridical person fills the fields, and the nullable
        /// ones are copied only when set.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                PreencheAgenteTipo("1");
                PreencheAgenteVendaTipo("1");

                if (idPessoa == 0)
                {
                    Utilitarios.PreparaInclusao(Page);

                    if (Request.QueryString["CPFCNPJ"] != null)
                    {
                        txtCNPJ.Text = Request.QueryString["CPFCNPJ"];
                    }
                }
                else
                {
                    DsPESSOA.PessoaDataTable dtPessoa = new PESSOA().GetPessoaJuridicaByIdPessoa(idPessoa.ToString());

                    if (dtPessoa != null && dtPessoa.Rows.Count > 0)
                    {
                        txtNomeRSocial.Text = dtPessoa[0].NOMEPESSOA;
                        if (!dtPessoa[0].IsNOMEFANTASIANull())
                        {
                            txtNomeFantasia.Text = dtPessoa[0].NOMEFANTASIA;
                        }
                        txtCNPJ.Text = dtPessoa[0].CNPJ;

                        if (!dtPessoa[0].IsIESTADUALNull())
                        {
                            txtInscEstadual.Text = dtPessoa[0].IESTADUAL;
                        }

                        if (!dtPessoa[0].IsIMUNICIPALNull())
                        {
                            txtInscMunicipal.Text = dtPessoa[0].IMUNICIPAL;
                        }
                    }
                }

                // History is disabled because there is no saved record to audit yet.
                btnHistorico.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Read-only mode: the record is loaded like in alteration, and every include, alter,
        /// delete and save button is turned off. Later postbacks in this mode keep alter and delete
        /// off through BindItens.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {
                PreencheAgenteTipo(null);
                PreencheAgenteVendaTipo(null);

                POSAGENTE objAgente = new POSAGENTE();

                DsPOSAGENTE.POSAGENTEDataTable dt = objAgente.GetPosAgente(idAgente.ToString(), idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null);

                Utilitarios.PreparaVisualizacao(Page, dt[0]);

                btnIncluirEnd.Enabled = false;
                btnAlterarEnd.Enabled = false;
                btnExcluirEnd.Enabled = false;

                btnIncluirEndElet.Enabled = false;
                btnAlterarEndElet.Enabled = false;
                btnExcluirEndElet.Enabled = false;

                btnIncluirTel.Enabled = false;
                btnAlterarTel.Enabled = false;
                btnExcluirTel.Enabled = false;

                btnSalvarNovo.Enabled = false;
                btnSalvarFechar.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Exceptions are rethrown with only their message. The caller's catch turns that message
        /// into an alert.
        /// </summary>
        private void PreencheAgenteTipo(string situacao)
        {
            try
            {
                POSAGENTETIPO objNegocio = new POSAGENTETIPO();

                ddlAgenteTipo.Items.Clear();
                ddlAgenteTipo.Items.AddRange(objNegocio.GetListaPOSAgenteTipo(null, null, situacao));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// An empty item is appended at the end. Salvar turns an empty selection into a null sale
        /// type.
        /// </summary>
        private void PreencheAgenteVendaTipo(string situacao)
        {
            try
            {
                POSAGENTEVENDATIPO objNegocio = new POSAGENTEVENDATIPO();

                ddlAgenteVendaTipo.Items.Clear();
                ddlAgenteVendaTipo.Items.AddRange(objNegocio.GetListaPOSAgenteVendaTipo(null, null, situacao));
                ddlAgenteVendaTipo.Items.Add("");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the Session address table with database rows for idPessoa, then binds grid 1.
        /// Any failure is shown as an alert, so the page still loads.
        /// </summary>
        private void AtualizaEndereco()
        {
            try
            {
                PESSOAENDERECO pessoaEnderecoNegocio = new PESSOAENDERECO();
                pessoaEndereco = pessoaEnderecoNegocio.getPessoaEnderecoByIdPessoa(idPessoa);
                BindItens(1);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        private void AtualizaEnderecoEletronico()
        {
            try
            {
                PESSOAENDERECOELETRONICO pessoaEnderecoEletronicoNegocio = new PESSOAENDERECOELETRONICO();
                pessoaEnderecoEletronico = pessoaEnderecoEletronicoNegocio.getPessoaEnderecoEletronicoByIdPessoa(idPessoa.ToString());
                BindItens(2);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        private void AtualizaTelefone()
        {
            try
            {
                PESSOATELEFONE pessoaTelefoneNegocio = new PESSOATELEFONE();
                pessoaTelefone = pessoaTelefoneNegocio.getPessoaTelefoneByIDPessoa(idPessoa.ToString());
                BindItens(3);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// tipo 1 is addresses, 2 is electronic addresses and 3 is phones; any other value binds
        /// nothing. KeyFieldName must be set so that grid selection and GetRowValues work per row.
        /// </summary>
        private void BindItens(short tipo)
        {
            try
            {
                // In view mode alter and delete stay disabled even when rows exist. In other modes
                // they turn on only if the table is non-null and has rows; for example, 0 phones
                // disables both phone buttons.
                Boolean desativa = Utilitarios.GetAcao() == AcoesPagina.Visualizar ? true : false;

                if (tipo == 1)
                {
                    grdEndereco.KeyFieldName = "IDPESSOAENDERECO";
                    grdEndereco.DataSource = pessoaEndereco;
                    grdEndereco.DataBind();

                    btnAlterarEnd.Enabled = ((pessoaEndereco != null) && (pessoaEndereco.Rows.Count > 0) && !desativa) ? true : false;
                    btnExcluirEnd.Enabled = ((pessoaEndereco != null) && (pessoaEndereco.Rows.Count > 0) && !desativa) ? true : false;

                }
                else if (tipo == 2)
                {
                    grdEnderecoEletronico.KeyFieldName = "IDPESSOAENDERECOELETRONICO";
                    grdEnderecoEletronico.DataSource = pessoaEnderecoEletronico;
                    grdEnderecoEletronico.DataBind();

                    btnAlterarEndElet.Enabled = ((pessoaEnderecoEletronico != null) && (pessoaEnderecoEletronico.Rows.Count > 0) && !desativa) ? true : false;
                    btnExcluirEndElet.Enabled = ((pessoaEnderecoEletronico != null) && (pessoaEnderecoEletronico.Rows.Count > 0) && !desativa) ? true : false;

                }
                else if (tipo == 3)
                {
                    grdTelefone.KeyFieldName = "IDPESSOATELEFONE";
                    grdTelefone.DataSource = pessoaTelefone;
                    grdTelefone.DataBind();

                    btnAlterarTel.Enabled = ((pessoaTelefone != null) && (pessoaTelefone.Rows.Count > 0) && !desativa) ? true : false;
                    btnExcluirTel.Enabled = ((pessoaTelefone != null) && (pessoaTelefone.Rows.Count > 0) && !desativa) ? true : false;
                }

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Collects the selected keys into a string such as ";12;15". Splitting it gives "", "12"
        /// and "15", and the blank part is skipped.
        /// </summary>
        private void ExcluiEndereco()
        {
            try
            {
                string linhas = null;
                for (int i = 0; i < grdEndereco.VisibleRowCount; i++)
                {
                    if (grdEndereco.Selection.IsRowSelected(i))
                    {
                        linhas = linhas + ";" + grdEndereco.GetRowValues(i, "IDPESSOAENDERECO").ToString();
                    }
                }
                if (linhas != null)
                {
                    foreach (string linha in linhas.Split(';'))
                    {
                        if (linha.Trim() != "")
                        {
                            decimal idPessoaEndereco = Convert.ToDecimal(linha);
                            // Delete marks a database-loaded row as Deleted, which stays in the
                            // table for Salvar. A row added since the last load is removed
                            // outright, so it is never sent. The grid binds through the default
                            // view, which leaves Deleted rows out.
                            pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, idPessoaEndereco).Delete();
                        }
                    }
                }
                BindItens(1);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Same selection-to-deletion steps as ExcluiEndereco, using the electronic-address key.
        /// </summary>
        private void ExcluiEnderecoEletronico()
        {
            try
            {
                string linhas = null;
                for (int i = 0; i < grdEnderecoEletronico.VisibleRowCount; i++)
                {
                    if (grdEnderecoEletronico.Selection.IsRowSelected(i))
                    {
                        linhas = linhas + ";" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOAENDERECOELETRONICO").ToString();
                    }
                }
                if (linhas != null)
                {
                    foreach (string linha in linhas.Split(';'))
                    {
                        if (linha.Trim() != "")
                        {
                            decimal idPessoaEnderecoEletronico = Convert.ToDecimal(linha);
                            pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(idPessoa, idPessoaEnderecoEletronico).Delete();
                        }
                    }
                }
                BindItens(2);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Same steps for phones. Their Deleted rows are sent in Salvar before any address change.
        /// </summary>
        private void ExcluiTelefone()
        {
            try
            {
                string linhas = null;
                for (int i = 0; i < grdTelefone.VisibleRowCount; i++)
                {
                    if (grdTelefone.Selection.IsRowSelected(i))
                    {
                        linhas = linhas + ";" + grdTelefone.GetRowValues(i, "IDPESSOATELEFONE").ToString();
                    }
                }
                if (linhas != null)
                {
                    foreach (string linha in linhas.Split(';'))
                    {
                        if (linha.Trim() != "")
                        {
                            decimal idPessoaTelefone = Convert.ToDecimal(linha);
                            pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(idPessoa, idPessoaTelefone).Delete();
                        }
                    }
                }
                BindItens(3);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Runs only when required-field validation and the CNPJ check pass. An empty CNPJ skips
        /// the CNPJ check.
        /// </summary>
        private void Salvar(bool fechar)
        {
            try
            {
                String mensagemErro = Utilitarios.ValidaPreenchimento(Page);

                //Validando o CNPJ informado
                if (!txtCNPJ.Text.Equals(String.Empty) && !Validacoes.ValidarCnpj(txtCNPJ.Text))
                {
                    // "\\n" puts a literal backslash-n into the message, which becomes a line
                    // break when the alert is shown from script.
                    mensagemErro = mensagemErro.Equals(string.Empty) ? " - O C.N.P.J. Informado é Inválido!" : mensagemErro + "\\n - O C.N.P.J. Informado é Inválido!";
                }

                if (mensagemErro.Equals(string.Empty))
                {
                    // Every write below shares this connection and one transaction, so a failure
                    // anywhere leaves the database unchanged.
                    using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                    {
                        // Stays null if Open or BeginTransaction fails. The Rollback in the catch
                        // then throws, and that error is swallowed.
                        OracleTransaction trans = null;
                        // Chaves antes da gravação: se ela falhar, voltam, para que o usuário corrija e grave de novo.
                        decimal idAgenteAnterior = idAgente, idPessoaAnterior = idPessoa;
                        try
                        {
                            conn.Open();
                            trans = conn.BeginTransaction();

                            // Passed to the audit setup so that the logged changes belong to the
                            // agent feature.
                            int idFuncionalidade = (int)DomFuncionalidadeModuloPOS.PosAgente;

                            //Seta informações de Auditoria
                            new AUDITORIA().SetarParametrosAuditoriaOracle(IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString(), "s", conn, idFuncionalidade, trans);

                            // Order matters: the agent and person come first so that the person
                            // key exists, then the child tables.
                            POSAGENTE objAgente = new POSAGENTE();

                            if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                            {
                                // Returns "idAgente;idPessoa". For example, "35;812" sets idAgente
                                // to 35 and idPessoa to 812. Empty optional fields are sent as
                                // null.
                                string[] ids = objAgente.IncluirPosAgente(Convert.ToDecimal(ddlAgenteTipo.SelectedValue),
                                                                          null,
                                                                          (!String.IsNullOrEmpty(txtCodIntLoja.Text)) ? Convert.ToDecimal(txtCodIntLoja.Text) : (decimal?)null,
                                                                          (!String.IsNullOrEmpty(ddlAgenteVendaTipo.SelectedValue)) ? Convert.ToDecimal(ddlAgenteVendaTipo.SelectedValue) : (decimal?)null,
                                                                          idPessoa,
                                                                          txtNomeRSocial.Text.Trim(),
                                                                          DomNaturezaPessoa.Juridica,
                                                                          txtNomeFantasia.Text.Trim(),
                                                                          txtCNPJ.Text,
                                                                          (!String.IsNullOrEmpty(txtInscEstadual.Text)) ? txtInscEstadual.Text : null,
                                                                          (!String.IsNullOrEmpty(txtInscMunicipal.Text)) ? txtInscMunicipal.Text : null,
                                                                          null, null, null, null, null, null, null, null,
                                                                          txtObservacao.Text,
                                                                          IdEmpresaLogada,
                                                                          IdUsuarioLogado,
                                                                          SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString(), conn, trans).Split(';');

                                idAgente = decimal.Parse(ids[0]);

                                idPessoa = decimal.Parse(ids[1]);

                                // Stamps the new idPessoa onto every pending child row before they
                                // are written; otherwise they would keep the old key, 0 for a new
                                // person.
                                InsereChavePaiFilhos();
                            }
                            else if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                            {
                                // Alteration also sends the situation radio value. The agent keeps
                                // its existing keys.
                                objAgente.AlterarPosAgente(idAgente,                                                                          
                                                           Convert.ToDecimal(ddlAgenteTipo.SelectedValue),
                                                           Convert.ToDecimal(rbSituacao.SelectedValue),
                                                           null,
                                                           (!String.IsNullOrEmpty(txtCodIntLoja.Text)) ? Convert.ToDecimal(txtCodIntLoja.Text) : (decimal?)null,
                                                           (!String.IsNullOrEmpty(ddlAgenteVendaTipo.SelectedValue)) ? Convert.ToDecimal(ddlAgenteVendaTipo.SelectedValue) : (decimal?)null,
                                                           idPessoa,
                                                           txtNomeRSocial.Text.Trim(),
                                                           DomNaturezaPessoa.Juridica,
                                                           txtNomeFantasia.Text.Trim(),
                                                           txtCNPJ.Text,
                                                           (!String.IsNullOrEmpty(txtInscEstadual.Text)) ? txtInscEstadual.Text : null,
                                                           (!String.IsNullOrEmpty(txtInscMunicipal.Text)) ? txtInscMunicipal.Text : null,
                                                           null, null, null, null, null, null, null, null,
                                                           txtObservacao.Text,
                                                           IdEmpresaLogada,
                                                           IdUsuarioLogado,
                                                           SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString(), conn, trans);
                            }

                            //Atualizando Dados de Endereco Eletronico
                            if ((pessoaEnderecoEletronico != null) && (pessoaEnderecoEletronico.GetChanges() != null))
                            {
                                // Copies only changed rows into the base table type.
                                // MissingSchemaAction.Ignore drops the query-only columns, and the
                                // copied rows keep their row states for the update call.
                                DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable dtEnderecoEletronico = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable();
                                dtEnderecoEletronico.Merge(pessoaEnderecoEletronico.GetChanges(), true, MissingSchemaAction.Ignore);

                                PESSOAENDERECOELETRONICO objEnderecoEletronico = new PESSOAENDERECOELETRONICO();
                                objEnderecoEletronico.AtualizarPessoaEnderecoEletronico(dtEnderecoEletronico, conn, trans);
                            }

                            //Excluindo Dados de telefone
                            if ((pessoaTelefone != null) && (pessoaTelefone.GetChanges(DataRowState.Deleted) != null))
                            {
                                // Phone deletions run here, before addresses change, so phones
                                // pointing at an address are gone before that address is removed.
                                // Phone updates and inserts wait until after address inserts.
                                DsPESSOATELEFONE.PESSOATELEFONEDataTable dtTelefone = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                                dtTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Deleted), true, MissingSchemaAction.Ignore);

                                PESSOATELEFONE objPessoaTelefone = new PESSOATELEFONE();
                                objPessoaTelefone.AtualizarPessoaTelefone(dtTelefone, conn, trans);
                            }

                            //Atualizando Dados de Endereco
                            if ((pessoaEndereco != null))
                            {
                                PESSOAENDERECO objPessoaendereco = new PESSOAENDERECO();

                                // Addresses go in three passes, deletions, then changes, then
                                // additions, each through its own merged table.
                                if (pessoaEndereco.GetChanges(DataRowState.Deleted) != null)
                                {
                                    DsPESSOAENDERECO.PESSOAENDERECODataTable dtEndereco = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                                    dtEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Deleted), true, MissingSchemaAction.Ignore);

                                    objPessoaendereco.AtualizarPessoaEndereco(dtEndereco, conn, trans);
                                }

                                if (pessoaEndereco.GetChanges(DataRowState.Modified) != null)
                                {
                                    DsPESSOAENDERECO.PESSOAENDERECODataTable dtEndereco = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                                    dtEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Modified), true, MissingSchemaAction.Ignore);

                                    objPessoaendereco.AtualizarPessoaEndereco(dtEndereco, conn, trans);
                                }

                                // Added addresses are inserted one at a time because each insert
                                // returns its new id. That id is paired with the row's in-memory
                                // IDPESSOAENDERECO in correlacao.
                                if (pessoaEndereco.GetChanges(DataRowState.Added) != null)
                                {
                                    DsPESSOAENDERECO.PESSOAENDERECODataTable dtEndereco = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                                    dtEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Added), true, MissingSchemaAction.Ignore);
                                    // A fresh correlation table is built on each save that has
                                    // added addresses.
                                    correlacao = new DsPESSOAENDERECO.CorrelacaoDataTable();
                                    foreach (DsPESSOAENDERECO.PESSOAENDERECORow Row in dtEndereco)
                                    {
                                        correlacao.AddCorrelacaoRow(Row.IDPESSOAENDERECO, objPessoaendereco.IncluirPessoaEndereco(Row.IDPESSOA, Row.IDPESSOAENDERECO, Row.IDPAIS,
                                            Row.UF, Row.IDMUNICIPIO,
                                            Row.IsLOGRADOURONull() ? null : Row.LOGRADOURO,
                                            Row.IsNUMERONull() ? null : Row.NUMERO,
                                            Row.IsBAIRRONull() ? null : Row.BAIRRO,
                                            Row.IsCOMPLEMENTONull() ? null : Row.COMPLEMENTO,
                                            Row.IsCEPNull() ? null : Row.CEP, Row.SITUACAO, Row.PRINCIPAL, Row.TIPO, conn, trans));
                                    }
                                }
                            }

                            //Atualizando Dados de Telefone
                            if ((pessoaTelefone != null))
                            {
                                PESSOATELEFONE objPessoaTelefone = new PESSOATELEFONE();

                                if (pessoaTelefone.GetChanges(DataRowState.Modified) != null)
                                {
                                    DsPESSOATELEFONE.PESSOATELEFONEDataTable dtTelefone = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                                    dtTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Modified), true, MissingSchemaAction.Ignore);
                                    // Remaps each phone's address id through correlacao. For
                                    // example, a phone pointing at in-memory address 7 whose
                                    // insert returned 504 is written with 504. Ids with no match,
                                    // such as addresses already in the database, stay as they are.
                                    if (correlacao != null)
                                    {
                                        for (int i = 0; i < dtTelefone.Rows.Count; i++)
                                            if (!dtTelefone[i].IsIDPESSOAENDERECONull())
                                            {
                                                DataRow row = correlacao.FindByIDMEMORIA(dtTelefone[i].IDPESSOAENDERECO);
                                                if (row != null)
                                                    dtTelefone[i].IDPESSOAENDERECO = decimal.Parse(row["IDRETORNOSP"].ToString());
                                            }
                                    }
                                    objPessoaTelefone.AtualizarPessoaTelefone(dtTelefone, conn, trans);
                                }

                                // Same remapping for new phones, so a phone added together with a
                                // new address points at the stored address.
                                if (pessoaTelefone.GetChanges(DataRowState.Added) != null)
                                {
                                    DsPESSOATELEFONE.PESSOATELEFONEDataTable dtTelefone = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                                    dtTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Added), true, MissingSchemaAction.Ignore);
                                    if (correlacao != null)
                                    {
                                        for (int i = 0; i < dtTelefone.Rows.Count; i++)
                                            if (!dtTelefone[i].IsIDPESSOAENDERECONull())
                                            {
                                                DataRow row = correlacao.FindByIDMEMORIA(dtTelefone[i].IDPESSOAENDERECO);
                                                if (row != null)
                                                    dtTelefone[i].IDPESSOAENDERECO = decimal.Parse(row["IDRETORNOSP"].ToString());
                                            }
                                    }
                                    objPessoaTelefone.AtualizarPessoaTelefone(dtTelefone, conn, trans);
                                }
                            }

                            // The Session lists are cleared only after a successful commit, so a
                            // failed save keeps the user's pending edits.
                            trans.Commit();

                            LimpaSessoes();

                            Salvo(fechar);

                        }
                        catch
                        {
                            // Rollback has its own try so that a failing rollback does not hide
                            // the original error, which is rethrown below.
                            try
                            {
                                trans.Rollback();
                            }
                            catch
                            {
                            }
                            // The rolled-back inclusion may already have changed the keys. For
                            // example, idPessoa went from 0 to 812; it returns to 0, and the child
                            // rows are stamped with 0 again so a retry inserts afresh.
                            idAgente = idAgenteAnterior;
                            idPessoa = idPessoaAnterior;
                            InsereChavePaiFilhos();
                            throw;
                        }
                    }
                }
                else
                {
                    // Validation failures are shown without opening any connection.
                    Utilitarios.Alerta(txtNomeRSocial, mensagemErro);
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Save-and-close returns to the list with the agent id and sets the master's Salvo to
        /// null. Save-and-new sets Salvo to true and reopens the form for a new inclusion.
        /// </summary>
        private void Salvo(bool fechar)
        {
            if (fechar)
            {
                ((Cadastro)Master).Salvo = null;
                Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "IdAgente", idAgente.ToString()));
            }
            else
            {
                ((Cadastro)Master).Salvo = true;
                Response.Redirect(Utilitarios.Redirecionar(PaginaInclusao, AcoesPagina.Incluir, null));
            }
        }

        /// <summary>
        /// Writes the new idPessoa into every child row not marked as deleted (a deleted row can't be
        /// written). Assigning to an Added row keeps it Added, so the insert paths in Salvar still
        /// pick it up.
        /// </summary>
        private void InsereChavePaiFilhos()
        {
            // Called after a successful inclusion with the new key, and after a failed save with
            // the restored key. Null or empty tables are skipped.
            if ((pessoaEndereco != null) && (pessoaEndereco.Rows.Count > 0))
            {
                for (int i = 0; i < pessoaEndereco.Rows.Count; i++)
                {
                    if (pessoaEndereco[i].RowState != DataRowState.Deleted) pessoaEndereco[i].IDPESSOA = idPessoa;
                }
            }

            if ((pessoaTelefone != null) && (pessoaTelefone.Rows.Count > 0))
            {
                for (int i = 0; i < pessoaTelefone.Rows.Count; i++)
                {
                    if (pessoaTelefone[i].RowState != DataRowState.Deleted) pessoaTelefone[i].IDPESSOA = idPessoa;
                }
            }

            if ((pessoaEnderecoEletronico != null) && (pessoaEnderecoEletronico.Rows.Count > 0))
            {
                for (int i = 0; i < pessoaEnderecoEletronico.Rows.Count; i++)
                {
                    if (pessoaEnderecoEletronico[i].RowState != DataRowState.Deleted) pessoaEnderecoEletronico[i].IDPESSOA = idPessoa;
                }
            }
        }

        /// <summary>
        /// Session.Add with null leaves each entry empty, so the getters return null and the next
        /// first request reloads from the database.
        /// </summary>
        private void LimpaSessoes()
        {
            pessoaEndereco = null;
            pessoaEnderecoEletronico = null;
            pessoaTelefone = null;
        }

        /// <summary>
        /// Tab 0 is the agent, 1 addresses, 2 phones. Any other index, such as 3, shows electronic
        /// addresses.
        /// </summary>
        private void ChamaPopupHistorico(int activePageIndex)
        {
            if (activePageIndex == 0)
            {
                ChamaPopupHistorico(DomFuncionalidadeModuloPOS.PosAgente, "Informações Gerais");
            }
            else if (activePageIndex == 1)
            {
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.CFPessoaEndereco, "Endereços");
            }
            else if (activePageIndex == 2)
            {
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.CFPessoaTelefone, "Telefones");
            }
            else
            {
                ChamaPopupHistorico(DomFuncionalidadeModuloCF.CFPessoaEnderecoEletronico, "Emails/Home-Page");
            }
        }

        /// <summary>
        /// Agent history sends both keys, agent as Id1 and person as Id2, to the audit list opened
        /// in another module.
        /// </summary>
        private void ChamaPopupHistorico(DomFuncionalidadeModuloPOS funcionalidade, string tituloPopup)
        {
            Hashtable alValores = new Hashtable();
            alValores.Add("Sigla", SiglaModulo);
            alValores.Add("Func", funcionalidade.GetHashCode().ToString());
            alValores.Add("Id1", idAgente.ToString());
            alValores.Add("Id2", idPessoa.ToString());
            alValores.Add("Titulo", tituloPopup);
            alValores.Add("GeraPostBackVolta", "n");

            PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, alValores));
        }

        /// <summary>
        /// Person-owned child records are audited by the person key alone, so only Id1 is sent.
        /// </summary>
        private void ChamaPopupHistorico(DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            Hashtable alValores = new Hashtable();
            alValores.Add("Sigla", SiglaModulo);
            alValores.Add("Func", funcionalidade.GetHashCode().ToString());
            alValores.Add("Id1", idPessoa.ToString());
            alValores.Add("Titulo", tituloPopup);
            alValores.Add("GeraPostBackVolta", "n");

            PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, alValores));
        }

        #endregion
    }
}
