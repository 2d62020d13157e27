/*
 * Registers, edits or shows a sales agent who is a natural person, together with that person's
 * addresses, electronic addresses and telephones. On the first request, Page_Load reads the agent
 * and person keys into ViewState and loads the three child lists into Session-held DataTables,
 * bound to grids. It then runs the Prepara method for the page action. Child rows are edited only
 * in memory: deletions happen here, and inclusions and changes open popups whose URL names the
 * client callback registered in OnPreRender, which forces a postback that rebinds the grids.
 * Nothing reaches the database until Salvar writes the agent and every pending child change in one
 * Oracle transaction, commits, clears the session tables and redirects.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Configuracoes.Classes;
using Configuracoes.Classes.Pessoa;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using Configuracoes.Classes.PessoaTelefone;
using ControleAcesso.Classes.Auditoria;
using ControleAcesso.Classes.Usuario;
using DevExpress.Web;
using Lib;
using RedeVendaPos.Classes.PosAgente;
using RedeVendaPos.Classes.PosAgenteTipo;
using RedeVendaPos.Classes.PosAgenteVendaTipo;
using RedeVendaPos.Library.MasterPages;
using Utils.Classes;

namespace RedeVendaPos.WebForms.PosAgente
{
    public partial class CadPosAgentePF : CadastroBase
    {
        /// <summary>
        /// Target of the Fechar button and of save-and-close. The agent key goes along as IdAgente,
        /// and it is 0 when the record was opened for inclusion and never saved.
        /// </summary>
        public const string PaginaConsulta = "/WebForms/PosAgente/ConsPosAgente.aspx";
        /// <summary>
        /// Target of save-and-new: the inclusion page is opened again in Incluir mode with no keys,
        /// so the form starts blank.
        /// </summary>
        public const string PaginaInclusao = "/WebForms/PosAgente/IncPosAgente.aspx";

        #region Declarações

        /// <summary>
        /// Agent key, kept in ViewState so it lasts across postbacks of this page only. Page_Load
        /// sets it once from the IdAgente query parameter, or to 0. Salvar replaces it with the key
        /// returned by an insert and puts the earlier value back if the transaction fails.
        /// </summary>
        decimal idAgente
        {
            set { Utilitarios.AddViewState(ViewState, "idAgente", value); }
            get { return (decimal)Utilitarios.GetViewState(ViewState, "idAgente"); }
        }

        /// <summary>
        /// Person key, kept like idAgente. The child tables are loaded by it, it is the IdPessoa
        /// sent to the inclusion popups, and it is the first half of the composite key used to find
        /// rows to delete. 0 means no person exists yet.
        /// </summary>
        decimal idPessoa
        {
            set { Utilitarios.AddViewState(ViewState, "idPessoa", value); }
            get { return (decimal)Utilitarios.GetViewState(ViewState, "idPessoa"); }
        }

        /// <summary>
        /// Address rows live in Session under "pessoaEndereco" rather than in ViewState. Every
        /// request of the same user session that uses this key sees the same table, including a
        /// second browser tab showing this page. Rows change only in memory here; Salvar writes
        /// them and LimpaSessoes drops the table.
        /// </summary>
        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            set { Session.Add("pessoaEndereco", value); }
            get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
        }

        /// <summary>
        /// Electronic address rows, kept in Session under "pessoaEnderecoEletronico". Their
        /// lifetime matches pessoaEndereco: loaded on the first request, edited in memory, written
        /// by Salvar and cleared by LimpaSessoes.
        /// </summary>
        private DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable pessoaEnderecoEletronico
        {
            set { Session.Add("pessoaEnderecoEletronico", value); }
            get { return (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable)Session["pessoaEnderecoEletronico"]; }
        }

        /// <summary>
        /// Telephone rows, kept in Session under "pessoaTelefone". A row's IDPESSOAENDERECO can
        /// point at an address row. For that reason Salvar rewrites it through correlacao when the
        /// address is inserted in the same save.
        /// </summary>
        private DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable pessoaTelefone
        {
            set { Session.Add("pessoaTelefone", value); }
            get { return (DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable)Session["pessoaTelefone"]; }
        }

        /// <summary>
        /// Maps the key an added address had in memory (IDMEMORIA) to the key its insert returned
        /// (IDRETORNOSP). Salvar fills it while inserting new addresses and then reads it to fix
        /// the telephone rows that point at them. It is stored through the Utilitarios session
        /// helpers, and LimpaSessoes does not reset it.
        /// </summary>
        private Configuracoes.Classes.PessoaEndereco.DsPESSOAENDERECO.CorrelacaoDataTable correlacao
        {
            set
            {
                Utilitarios.AddSession(Page, "correlacao", value);
            }
            get
            {
                return Utilitarios.GetSession<Configuracoes.Classes.PessoaEndereco.DsPESSOAENDERECO.CorrelacaoDataTable>(Page, "correlacao");
            }
        }

        private string chamadaPopUp
        {
            set { Utilitarios.AddViewState(ViewState, "chamadaPopUp", value); }
            get { return (string)Utilitarios.GetViewState(ViewState, "chamadaPopUp"); }
        }

        #endregion


        #region Sobreposições

        /// <summary>
        /// Defines the client function CallBackAtualizaForm, which clicks the hidden
        /// btnGeraPostBack. Every popup URL built below names this function in its CallBack
        /// parameter. The postback it causes goes through the rebind branch of Page_Load, so the
        /// grids show whatever the session tables hold at that moment.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            StringBuilder cbStr = new StringBuilder();
            cbStr.Append("<script language='javascript'>function CallBackAtualizaForm(sender) {");
            cbStr.Append("document.getElementById('" + btnGeraPostBack.ClientID + "').click();};");
            cbStr.Append("</script>");

            // The final false tells ScriptManager not to add script tags, since the string already
            // has its own. The type and key "CallBack" identify the block, so registering it on
            // every PreRender does not emit it twice in one response.
            ScriptManager.RegisterClientScriptBlock(Page, GetType(), "CallBack", cbStr.ToString(), false);

            base.OnPreRender(e);
        }

        #endregion

        #region Eventos da Página

        /// <summary>
        /// Page action (Incluir, Alterar or Visualizar) comes from Utilitarios.GetAcao and sets
        /// both the title and which Prepara method runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = Utilitarios.GetAcao() == AcoesPagina.Incluir ? "Incluir Agente" : Utilitarios.GetAcao() == AcoesPagina.Alterar ? "Alterar Agente" : "Detalhar Agente";
            // Query parameters are read only on the first request; later postbacks use the keys
            // already in ViewState. A non-numeric IdAgente or IdPessoa makes Convert.ToDecimal
            // throw here, outside any try block.
            if (!IsPostBack)
            {
                if (Request.QueryString["IdAgente"] != null)
                {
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

                // The child tables are loaded and bound before the Prepara step runs, so BindItens
                // has already set the Alterar and Excluir buttons when PreparaVisualizacao
                // disables the tab toolbars. With idPessoa 0, the three lookups run for person 0.
                AtualizaEndereco();
                AtualizaEnderecoEletronico();
                AtualizaTelefone();

                // At most one Prepara method runs, chosen by the action. Any other action leaves
                // the drop-down lists unfilled and the form blank.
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

                // Opening on tab 0 (general data) matters because btnHistorico picks the audit
                // functionality from the active tab index.
                ASPxPageControl1.ActiveTabIndex = 0;

                //Define o foco para um controle, para que somente ele seja atualizado, e envia para o navegador a posição do cursor
                ScriptManager.GetCurrent(Page).SetFocus(this.txtDataNascimento);

            }
            else
            {
                // The grids keep no data source between requests, so each postback binds them
                // again from the session tables before any click handler reads selections or row
                // values. This rebind is also what lets the empty btnGeraPostBack handler refresh
                // the grids.
                BindItens(1);
                BindItens(2);
                BindItens(3);
            }
        }

        protected void btnSalvarNovo_Click(object sender, EventArgs e)
        {
            // Both save buttons share Salvar. The flag changes only which page Salvo redirects to
            // after a successful commit.
            Salvar(false);
        }

        protected void btnSalvarFechar_Click(object sender, EventArgs e)
        {
            // Closing after the save sends the user to the consultation page for the stored agent.
            Salvar(true);
        }

        protected void btnFechar_Click(object sender, EventArgs e) 
        {
            // Dropping the session tables throws away every unsaved child edit, including rows
            // marked for deletion and rows added through popups.
            LimpaSessoes();

            // When the page was opened for a new agent and never saved, idAgente is still 0 here.
            Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, "IdAgente", idAgente.ToString()));
        }
        #endregion

        #region Eventos dos Botões dos Operadores
        protected void btnExcluirEnd_Click(object sender, EventArgs e)
        {
            // Deletion needs at least one selected row. The same check guards each Alterar and
            // Excluir button of the three grids.
            if (grdEndereco.Selection.Count > 0)
            {
                ExcluiEndereco();
            }
            else
            {
                // Every alert on this page is anchored on txtNomeRSocial, whichever tab raised it.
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

        protected void btnAlterarEnd_Click(object sender, EventArgs e)
        {
            if (grdEndereco.Selection.Count > 0)
            {
                // Only the first selected row is edited. The loop stops there, so selecting
                // several rows still opens a single popup.
                for (int i = 0; i < grdEndereco.VisibleRowCount; i++)
                {
                    if (grdEndereco.Selection.IsRowSelected(i))
                    {
                        // The popup receives acao=3, against acao=2 in the inclusion popups. It
                        // also gets the person and address keys read from the selected row, and
                        // the name of the client callback registered in OnPreRender.
                        PopUpModalDX.CriarPopupModal(popUp, 450, 1000, true, true, PopupVerticalAlign.WindowCenter, "Alterar Endereço", "../PopUp/PopUpCadEndereco.aspx?acao=3&CallBack=CallBackAtualizaForm&IdPessoa="
                        + grdEndereco.GetRowValues(i, "IDPESSOA") + "&IdPessoaEndereco=" + grdEndereco.GetRowValues(i, "IDPESSOAENDERECO"));
                        break;
                    }
                }
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista o registro que deseja alterar!");
            }
        }

        protected void btnIncluirEnd_Click(object sender, EventArgs e)
        {
            // For a new agent, idPessoa is still 0 when this popup opens. After the insert,
            // InsereChavePaiFilhos replaces the person key on each child row with the key the
            // insert returned.
            PopUpModalDX.CriarPopupModal(popUp, 450, 1000, true, true, PopupVerticalAlign.WindowCenter, "Incluir Endereço", "../PopUp/PopUpCadEndereco.aspx?acao=2&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa.ToString());
        }

        protected void btnAltEndElet_Click(object sender, EventArgs e)
        {
            if (grdEnderecoEletronico.Selection.Count > 0)
            {
                // Same selection walk as btnAlterarEnd_Click, using the electronic address grid
                // and its key column.
                for (int i = 0; i < grdEnderecoEletronico.VisibleRowCount; i++)
                {
                    if (grdEnderecoEletronico.Selection.IsRowSelected(i))
                    {
                        // The electronic address popups use a smaller size than the address popups
                        // and pass IdPessoaEnderecoEletronico as the row key.
                        PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Alterar Endereço Eletrônico", "../PopUp/PopUpCadEnderecoEletronico.aspx?acao=3&CallBack=CallBackAtualizaForm&IdPessoa="
                        + grdEnderecoEletronico.GetRowValues(i, "IDPESSOA") + "&IdPessoaEnderecoEletronico=" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOAENDERECOELETRONICO"));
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
            // Like btnIncluirEnd_Click, this sends the page's idPessoa, which is 0 before a new
            // agent is saved.
            PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Incluir Endereço Eletrônico", "../PopUp/PopUpCadEnderecoEletronico.aspx?acao=2&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa.ToString());
        }

        protected void btnIncluirTel_Click(object sender, EventArgs e)
        {
            // Same pattern for telephones: acao=2, the current idPessoa and the refresh callback.
            PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Incluir Telefone", "../PopUp/PopUpCadTelefone.aspx?acao=2&CallBack=CallBackAtualizaForm&IdPessoa=" + idPessoa.ToString());
        }

        protected void btnAlterarTel_Click(object sender, EventArgs e)
        {
            if (grdTelefone.Selection.Count > 0)
            {
                // Only the first selected telephone is opened, just as with the other grids.
                for (int i = 0; i < grdTelefone.VisibleRowCount; i++)
                {
                    if (grdTelefone.Selection.IsRowSelected(i))
                    {
                        // The telephone key travels as IdPessoaTelefone next to the person key
                        // read from the same row.
                        PopUpModalDX.CriarPopupModal(popUp, 300, 700, true, true, PopupVerticalAlign.WindowCenter, "Alterar Telefone", "../PopUp/PopUpCadTelefone.aspx?acao=3&CallBack=CallBackAtualizaForm&IdPessoa="
                        + grdTelefone.GetRowValues(i, "IDPESSOA") + "&IdPessoaTelefone=" + grdTelefone.GetRowValues(i, "IDPESSOATELEFONE"));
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
                // Marks the selected telephones as deleted in the session table. The database
                // changes only when Salvar writes the deletions.
                ExcluiTelefone();
            }
            else
            {
                Utilitarios.Alerta(txtNomeRSocial, "Selecione na lista os registros que deseja excluir!");
            }
        }
        #endregion

        #region Eventos dos Botões

        /// <summary>
        /// The handler has no body. The postback it causes is what matters, because Page_Load's
        /// postback branch rebinds the three grids from session.
        /// </summary>
        protected void btnGeraPostBack_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Alterar mode passes null to every list filler and hands the stored agent row to
        /// Utilitarios.PreparaAlteracao. Indexing dataTable[0] throws when no agent matches both
        /// keys, and the catch shows that error as an alert.
        /// </summary>
        private void PreparaAlteracao()
        {
            try
            {
                //Preenche os DropDownList
                PreencherUF();
                PreencherRGOrgao();
                // The type lists receive null here, while PreparaInclusao passes "1". A stored
                // agent is therefore loaded against lists built with a different argument than a
                // new one.
                PreencheAgenteTipo(null);
                PreencheAgenteVendaTipo(null);
                PreencheUsuarioSistema(null);

                //Cria instâncias
                POSAGENTE posAgenteClass = new POSAGENTE();

                // Looks the agent up by both keys taken from the query string; the ten remaining
                // filters are null.
                DsPOSAGENTE.POSAGENTEDataTable dataTable = posAgenteClass.GetPosAgente(idAgente.ToString(), idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null);

                Utilitarios.PreparaAlteracao(Page, dataTable[0]);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Incluir mode has two paths. With a known idPessoa, the person fields are filled from the
        /// stored person. Otherwise the form is reset through Utilitarios.PreparaInclusao, and the
        /// CPF may come from the CPFCNPJ query parameter.
        /// </summary>
        private void PreparaInclusao()
        {
            try
            {
                //Preenche os DropDownList
                PreencherUF();
                PreencherRGOrgao();
                // For a new agent, both the agent type list and the sale type list are built with
                // situacao "1".
                PreencheAgenteTipo("1");
                PreencheAgenteVendaTipo("1");
                PreencheUsuarioSistema(null);

                //Cria instâncias
                PESSOA pessoaClass = new PESSOA();

                if (idPessoa != 0)
                {
                    // pessoaDT[0] is read only after checking that the table has rows, so an
                    // unknown id leaves the fields blank instead of throwing.
                    DsPESSOA.PessoaDataTable pessoaDT = pessoaClass.GetPessoaGenerico(idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null);
                    if (pessoaDT != null && pessoaDT.Rows.Count > 0)
                    {
                        txtNomeRSocial.Text = pessoaDT[0].NOMEPESSOA;
                        // Each nullable column is tested with its Is...Null method first, because
                        // the typed getter of a null column throws StrongTypingException.
                        if (!pessoaDT[0].IsCPFNull()) { txtCPF.Text = pessoaDT[0].CPF; }
                        // The date is written as dd/MM/yyyy. Salvar reads it back with
                        // Convert.ToDateTime, which parses by the current culture.
                        if (!pessoaDT[0].IsDATANASCIMENTONull()) { txtDataNascimento.Text = pessoaDT[0].DATANASCIMENTO.ToString("dd/MM/yyyy"); }
                        if (!pessoaDT[0].IsSEXONull()) { rbSexo.SelectedValue = pessoaDT[0].SEXO; }
                        if (!pessoaDT[0].IsRGNUMERONull()) { txtRGNumero.Text = pessoaDT[0].RGNUMERO; }
                        if (!pessoaDT[0].IsRGORGAONull()) { ddlRGOrgao.SelectedValue = pessoaDT[0].RGORGAO.ToString(); }
                        if (!pessoaDT[0].IsRGUFNull()) { ddlRGUF.SelectedValue = pessoaDT[0].RGUF; }

                    }
                }
                else
                {
                    Utilitarios.PreparaInclusao(Page);
                    if (Request.QueryString["CPFCNPJ"] != null)
                    {
                        txtCPF.Text = Request.QueryString["CPFCNPJ"];
                    }
                }

                // History stays off in inclusion mode, since its popup is keyed by idAgente and
                // idPessoa.
                btnHistorico.Enabled = false;

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Visualizar mode loads the record like PreparaAlteracao, then disables every toolbar
        /// button of the three tabs and both save buttons. BindItens already turned Alterar and
        /// Excluir off through podeEditar; the inclusion and save buttons are turned off only here.
        /// </summary>
        private void PreparaVisualizacao()
        {
            try
            {

                //Preenche os DropDownList
                PreencherUF();
                PreencherRGOrgao();
                PreencheAgenteTipo(null);
                PreencheAgenteVendaTipo(null);
                PreencheUsuarioSistema(null);

                //Cria instâncias
                POSAGENTE posAgenteClass = new POSAGENTE();

                DsPOSAGENTE.POSAGENTEDataTable dataTable = posAgenteClass.GetPosAgente(idAgente.ToString(), idPessoa.ToString(), null, null, null, null, null, null, null, null, null, null);

                // Utilitarios.PreparaVisualizacao receives the agent row; an empty result throws
                // at dataTable[0] and ends in the alert below.
                Utilitarios.PreparaVisualizacao(Page, dataTable[0]);

                //Desabilita a abas
                btnIncluirEnd.Enabled = false;
                btnAlterarEnd.Enabled = false;
                btnExcluirEnd.Enabled = false;

                btnIncluirEndElet.Enabled = false;
                btnAlterarEndElet.Enabled = false;
                btnExcluirEndElet.Enabled = false;

                btnIncluirTel.Enabled = false;
                btnAlterarTel.Enabled = false;
                btnExcluirTel.Enabled = false;

                //Desabilita os botões
                btnSalvarNovo.Enabled = false;
                btnSalvarFechar.Enabled = false;
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        private void PreencherUF()
        {
            try
            {
                // Items are cleared before filling, so calling this again does not duplicate the
                // states.
                ddlRGUF.Items.Clear();
                ddlRGUF.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.UF));
                // The blank item goes last, after the domain values, and gives a person without a
                // stored RGUF an empty choice.
                ddlRGUF.Items.Add("");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Fills the RG issuing body list the same way as PreencherUF. Salvar converts this value
        /// with Convert.ToDecimal, so choosing the blank item throws FormatException inside the
        /// transaction, which rolls back and shows an alert.
        /// </summary>
        private void PreencherRGOrgao()
        {
            try
            {
                ddlRGOrgao.Items.Clear();
                ddlRGOrgao.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.RGOrgaoExpedidor));
                ddlRGOrgao.Items.Add("");
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// No blank item is added here, so the agent type always has a selection when the list has
        /// items, and Salvar converts it directly. A failure is rethrown carrying only its message,
        /// which the calling Prepara method's catch shows as an alert.
        /// </summary>
        private void PreencheAgenteTipo(string situacao)
        {
            try
            {
                POSAGENTETIPO posAgenteTipo = new POSAGENTETIPO();

                ddlAgenteTipo.Items.Clear();
                ddlAgenteTipo.Items.AddRange(posAgenteTipo.GetListaPOSAgenteTipo(null, null, situacao));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The blank item appended here becomes a null sale type in Salvar, through its
        /// IsNullOrEmpty check.
        /// </summary>
        private void PreencheAgenteVendaTipo(string situacao)
        {
            try
            {
                POSAGENTEVENDATIPO posAgenteVendaTipo = new POSAGENTEVENDATIPO();

                ddlAgenteVendaTipo.Items.Clear();
                ddlAgenteVendaTipo.Items.AddRange(posAgenteVendaTipo.GetListaPOSAgenteVendaTipo(null, null, situacao));
                ddlAgenteVendaTipo.Items.Add("");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The blank item becomes a null user in Salvar. Like the other two fillers, this rethrows
        /// only the message to the Prepara catch.
        /// </summary>
        private void PreencheUsuarioSistema(string situacao)
        {
            try
            {
                USUARIO usuario = new USUARIO();

                ddlUsuario.Items.Clear();
                ddlUsuario.Items.AddRange(usuario.GetListaUsuarioColaboradorByIdEmpresa(null, situacao));
                ddlUsuario.Items.Add("");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the session address table with the rows stored for idPessoa, then binds grid 1.
        /// It runs only on the first request, so in-memory edits survive later postbacks.
        /// </summary>
        private void AtualizaEndereco()
        {
            try
            {
                PESSOAENDERECO pessoaEnderecoClass = new PESSOAENDERECO();
                // The address loader takes the decimal key, while the electronic address and
                // telephone loaders take its string form.
                pessoaEndereco = pessoaEnderecoClass.getPessoaEnderecoByIdPessoa(idPessoa);
                BindItens(1);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Same as AtualizaEndereco for electronic addresses, bound as grid 2.
        /// </summary>
        private void AtualizaEnderecoEletronico()
        {
            try
            {
                PESSOAENDERECOELETRONICO pessoaEnderecoEletronicoClass = new PESSOAENDERECOELETRONICO();
                pessoaEnderecoEletronico = pessoaEnderecoEletronicoClass.getPessoaEnderecoEletronicoByIdPessoa(idPessoa.ToString());
                BindItens(2);

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Same as AtualizaEndereco for telephones, bound as grid 3.
        /// </summary>
        private void AtualizaTelefone()
        {
            try
            {
                PESSOATELEFONE pessoaTelefoneClass = new PESSOATELEFONE();
                pessoaTelefone = pessoaTelefoneClass.getPessoaTelefoneByIDPessoa(idPessoa.ToString());
                BindItens(3);

            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// tipo 1 = addresses, 2 = electronic addresses, 3 = phones. Edit and delete are enabled
        /// only when the table has rows and the page is not in Visualizar mode.
        /// </summary>
        private void BindItens(short tipo)
        {
            try
            {
                // Visualizar is the only action that blocks editing, and it is checked again on
                // every bind.
                bool podeEditar = Utilitarios.GetAcao() != AcoesPagina.Visualizar;

                // Any tipo other than 1, 2 or 3 binds nothing.
                if (tipo == 1)
                {
                    //Endereço
                    grdEndereco.KeyFieldName = "IDPESSOAENDERECO";
                    grdEndereco.DataSource = pessoaEndereco;
                    grdEndereco.DataBind();
                    // The button state is recomputed on every bind. Deleting the last row of a
                    // grid disables its Alterar and Excluir buttons until a row comes back, and a
                    // null table counts as empty.
                    btnAlterarEnd.Enabled = pessoaEndereco != null && pessoaEndereco.Rows.Count > 0 && podeEditar;
                    btnExcluirEnd.Enabled = pessoaEndereco != null && pessoaEndereco.Rows.Count > 0 && podeEditar;
                }
                else if (tipo == 2)
                {
                    //Endereço Eletrônico
                    grdEnderecoEletronico.KeyFieldName = "IDPESSOAENDERECOELETRONICO";
                    grdEnderecoEletronico.DataSource = pessoaEnderecoEletronico;
                    grdEnderecoEletronico.DataBind();
                    // Same rule for electronic addresses: editing needs rows and a mode other than
                    // Visualizar.
                    btnAlterarEndElet.Enabled = pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.Rows.Count > 0 && podeEditar;
                    btnExcluirEndElet.Enabled = pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.Rows.Count > 0 && podeEditar;
                }
                else if (tipo == 3)
                {
                    //Telefone
                    grdTelefone.KeyFieldName = "IDPESSOATELEFONE";
                    grdTelefone.DataSource = pessoaTelefone;
                    grdTelefone.DataBind();
                    // Same rule for telephones.
                    btnAlterarTel.Enabled = pessoaTelefone != null && pessoaTelefone.Rows.Count > 0 && podeEditar;
                    btnExcluirTel.Enabled = pessoaTelefone != null && pessoaTelefone.Rows.Count > 0 && podeEditar;
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Collects the keys of the selected rows into a string joined by ";", marks each matching
        /// session row as deleted, and rebinds. Example: selecting keys 7 and 9 gives ";7;9", which
        /// splits into "", "7" and "9", and the empty first piece is skipped. DataRow.Delete
        /// removes an Added row at once but only marks a stored row Deleted, so Salvar later writes
        /// just the stored ones.
        /// </summary>
        private void ExcluiEndereco()
        {
            try
            {
                // The string starts as null, so it stays null only when no row was selected.
                // Concatenation treats that null as empty on the first append.
                string auxString = null;
                for (int i = 0; i < grdEndereco.VisibleRowCount; i++)
                {
                    if (grdEndereco.Selection.IsRowSelected(i))
                    {
                        auxString += ";" + grdEndereco.GetRowValues(i, "IDPESSOAENDERECO");
                    }
                }

                if (auxString != null)
                {
                    string[] valores = auxString.Split(';');
                    foreach (String valor in valores)
                    {
                        if (valor.Trim() != "")
                            pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(idPessoa, Convert.ToDecimal(valor)).Delete();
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
        /// Same steps as ExcluiEndereco on the electronic address grid, then grid 2 is rebound.
        /// </summary>
        private void ExcluiEnderecoEletronico()
        {
            try
            {
                string auxString = null;
                for (int i = 0; i < grdEnderecoEletronico.VisibleRowCount; i++)
                {
                    if (grdEnderecoEletronico.Selection.IsRowSelected(i))
                    {
                        auxString += ";" + grdEnderecoEletronico.GetRowValues(i, "IDPESSOAENDERECOELETRONICO");
                    }
                }

                if (auxString != null)
                {
                    string[] valores = auxString.Split(';');
                    foreach (String valor in valores)
                    {
                        if (valor.Trim() != "")
                            pessoaEnderecoEletronico.FindByIDPESSOAIDPESSOAENDERECOELETRONICO(idPessoa, Convert.ToDecimal(valor)).Delete();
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
        /// Same steps as ExcluiEndereco on the telephone grid, then grid 3 is rebound.
        /// </summary>
        private void ExcluiTelefone()
        {
            try
            {
                string auxString = null;
                for (int i = 0; i < grdTelefone.VisibleRowCount; i++)
                {
                    if (grdTelefone.Selection.IsRowSelected(i))
                    {
                        auxString += ";" + grdTelefone.GetRowValues(i, "IDPESSOATELEFONE");
                    }
                }

                if (auxString != null)
                {
                    string[] valores = auxString.Split(';');
                    foreach (String valor in valores)
                    {
                        if (valor.Trim() != "")
                            pessoaTelefone.FindByIDPESSOAIDPESSOATELEFONE(idPessoa, Convert.ToDecimal(valor)).Delete();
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
        /// Validates the form, then runs all writes on one Oracle transaction: agent and person;
        /// all electronic address changes; telephone deletions; address deletions, modifications
        /// and insertions; then telephone modifications and insertions. After the commit, the
        /// session tables are cleared and Salvo redirects. Any failure rolls everything back,
        /// restores the keys and is shown as an alert.
        /// </summary>
        private void Salvar(bool fechar)
        {
            try
            {
                // An empty string from ValidaPreenchimento means the required fields passed; the
                // CPF message is appended to whatever it returns.
                string msgErro = Utilitarios.ValidaPreenchimento(Page);

                // The CPF is checked only when filled. The verbatim string makes the separator the
                // two characters backslash and n, not a newline.
                if (txtCPF.Text != string.Empty && !Validacoes.ValidarCPF(txtCPF.Text))
                    msgErro = msgErro.Equals(string.Empty) ? " - O C.P.F. Informado é Inválido!" : msgErro + @"\n - O C.P.F. Informado é Inválido!";

                // On a validation error the database is never opened.
                if (msgErro == string.Empty)
                {
                    using (OracleConnection conn = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                    {
                        // trans stays null if Open or BeginTransaction throws. The rollback below
                        // sits in its own try, so that case or a failing rollback cannot replace
                        // the original exception.
                        OracleTransaction trans = null;
                        // Chaves antes da gravação: se ela falhar, voltam, para que o usuário corrija e grave de novo.
                        decimal idAgenteAnterior = idAgente, idPessoaAnterior = idPessoa;
                        try
                        {
                            conn.Open();

                            trans = conn.BeginTransaction();

                            // Seta parâemtros para auditoria
                            AUDITORIA auditoria = new AUDITORIA();
                            int idFuncionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloPOS.PosAgente;
                            // Audit parameters are set on the same connection and transaction
                            // before the first write, with "s" passed as given.
                            auditoria.SetarParametrosAuditoriaOracle(IdEmpresaLogada.ToString(), IdUsuarioLogado.ToString(), SiglaModulo, Page.Request.UserHostName, Page.Request.Url.ToString(), "s", conn, idFuncionalidade, trans);

                            POSAGENTE posAgenteClass = new POSAGENTE();

                            // Incluir and Alterar are tested separately, not with else; GetAcao
                            // can match only one of them.
                            if (Utilitarios.GetAcao() == AcoesPagina.Incluir)
                            {
                                // The insert returns the new keys as "agentId;personId". Empty
                                // user, store code and sale type fields become null. idPessoa is 0
                                // when the person did not exist before.
                                string[] retorno = posAgenteClass.IncluirPosAgente(Convert.ToDecimal(ddlAgenteTipo.SelectedValue),
                                                                            string.IsNullOrEmpty(ddlUsuario.SelectedValue) ? null : new decimal?(Convert.ToDecimal(ddlUsuario.SelectedValue)),
                                                                            string.IsNullOrEmpty(txtCodIntLoja.Text) ? null : new decimal?(Convert.ToDecimal(txtCodIntLoja.Text)),
                                                                            string.IsNullOrEmpty(ddlAgenteVendaTipo.SelectedValue) ? null : new decimal?(Convert.ToDecimal(ddlAgenteVendaTipo.SelectedValue)),
                                                                            idPessoa,
                                                                            txtNomeRSocial.Text.Trim(),
                                                                            Configuracoes.Classes.Dominio.DomNaturezaPessoa.Fisica,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            Convert.ToDateTime(txtDataNascimento.Text),
                                                                            rbSexo.SelectedValue,
                                                                            string.IsNullOrEmpty(txtNomePai.Text) ? null : txtNomePai.Text,
                                                                            string.IsNullOrEmpty(txtNomeMae.Text) ? null : txtNomeMae.Text,
                                                                            txtRGNumero.Text,
                                                                            ddlRGUF.SelectedValue,
                                                                            Convert.ToDecimal(ddlRGOrgao.SelectedValue),
                                                                            txtCPF.Text,
                                                                            txtObservacao.Text,
                                                                            IdEmpresaLogada,
                                                                            IdUsuarioLogado,
                                                                            SiglaModulo,
                                                                            Page.Request.UserHostName,
                                                                            Page.Request.Url.ToString(),
                                                                            conn, trans).Split(';');

                                // Example: a return value of "35;120" sets idAgente to 35 and
                                // idPessoa to 120.
                                idAgente = decimal.Parse(retorno[0].ToString());
                                idPessoa = decimal.Parse(retorno[1].ToString());

                                // This must run before the child tables below are written, so
                                // every child row is saved under the person key just returned.
                                // That includes rows added through popups while idPessoa was 0.
                                InsereChavePaiFilhos();

                            }

                            if (Utilitarios.GetAcao() == AcoesPagina.Alterar)
                            {

                                // Only the update call sends rbSituacao. Each optional field is
                                // mapped to null when empty, as in the insert.
                                posAgenteClass.AlterarPosAgente(idAgente,
                                                                Convert.ToDecimal(ddlAgenteTipo.SelectedValue),
                                                                Convert.ToDecimal(rbSituacao.SelectedValue),
                                                                string.IsNullOrEmpty(ddlUsuario.SelectedValue) ? null : new decimal?(Convert.ToDecimal(ddlUsuario.SelectedValue)),
                                                                string.IsNullOrEmpty(txtCodIntLoja.Text) ? null : new decimal?(Convert.ToDecimal(txtCodIntLoja.Text)),
                                                                string.IsNullOrEmpty(ddlAgenteVendaTipo.SelectedValue) ? null : new decimal?(Convert.ToDecimal(ddlAgenteVendaTipo.SelectedValue)),
                                                                idPessoa,
                                                                txtNomeRSocial.Text.Trim(),
                                                                Configuracoes.Classes.Dominio.DomNaturezaPessoa.Fisica,
                                                                null,
                                                                null,
                                                                null,
                                                                null,
                                                                Convert.ToDateTime(txtDataNascimento.Text),
                                                                rbSexo.SelectedValue,
                                                                string.IsNullOrEmpty(txtNomePai.Text) ? null : txtNomePai.Text,
                                                                string.IsNullOrEmpty(txtNomeMae.Text) ? null : txtNomeMae.Text,
                                                                txtRGNumero.Text,
                                                                ddlRGUF.SelectedValue,
                                                                Convert.ToDecimal(ddlRGOrgao.SelectedValue),
                                                                txtCPF.Text,
                                                                txtObservacao.Text,
                                                                IdEmpresaLogada,
                                                                IdUsuarioLogado,
                                                                SiglaModulo,
                                                                Page.Request.UserHostName,
                                                                Page.Request.Url.ToString(),
                                                                conn, trans);

                            }

                            //Atualiza Endereços Eletronicos
                            if (pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.GetChanges() != null)
                            {
                                // All electronic address changes go in one call; GetChanges
                                // returns null when nothing changed. The merge keeps each row's
                                // state and drops columns the target table lacks
                                // (MissingSchemaAction.Ignore), so the update method still sees
                                // which rows were added, changed or deleted.
                                DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable
                                    tableEnderecoEletronico = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable();
                                tableEnderecoEletronico.Merge(pessoaEnderecoEletronico.GetChanges(), true, MissingSchemaAction.Ignore);
                                new PESSOAENDERECOELETRONICO().AtualizarPessoaEnderecoEletronico(tableEnderecoEletronico, conn, trans);
                            }



                            //Atualiza Telefones
                            if (pessoaTelefone != null && pessoaTelefone.GetChanges(DataRowState.Deleted) != null)
                            {
                                // Telephone deletions are written before any address change. A
                                // telephone that pointed at an address is gone before addresses
                                // are deleted. Changed and new telephones wait until new addresses
                                // have their stored keys.
                                DsPESSOATELEFONE.PESSOATELEFONEDataTable
                                    tableDeleted = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                                tableDeleted.Merge(pessoaTelefone.GetChanges(DataRowState.Deleted), true, MissingSchemaAction.Ignore);
                                new PESSOATELEFONE().AtualizarPessoaTelefone(tableDeleted, conn, trans);
                            }

                            //Atualiza Endereços
                            if (pessoaEndereco != null)
                            {
                                PESSOAENDERECO pessoaEnderecoClass = new PESSOAENDERECO();

                                // Address deletions and modifications each go through
                                // AtualizarPessoaEndereco. Additions are inserted one row at a
                                // time below, so each returned key can be recorded.
                                if (pessoaEndereco.GetChanges(DataRowState.Deleted) != null)
                                {
                                    DsPESSOAENDERECO.PESSOAENDERECODataTable
                                        tableDeleted = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                                    tableDeleted.Merge(pessoaEndereco.GetChanges(DataRowState.Deleted), true, MissingSchemaAction.Ignore);
                                    pessoaEnderecoClass.AtualizarPessoaEndereco(tableDeleted, conn, trans);
                                }

                                if (pessoaEndereco.GetChanges(DataRowState.Modified) != null)
                                {
                                    DsPESSOAENDERECO.PESSOAENDERECODataTable
                                        tableEndereco = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                                    tableEndereco.Merge(pessoaEndereco.GetChanges(DataRowState.Modified), true, MissingSchemaAction.Ignore);
                                    pessoaEnderecoClass.AtualizarPessoaEndereco(tableEndereco, conn, trans);
                                }

                                if (pessoaEndereco.GetChanges(DataRowState.Added) != null)
                                {
                                    DsPESSOAENDERECO.PESSOAENDERECODataTable
                                        tableAdded = new DsPESSOAENDERECO.PESSOAENDERECODataTable();
                                    tableAdded.Merge(pessoaEndereco.GetChanges(DataRowState.Added), true, MissingSchemaAction.Ignore);

                                    // A new correlation table is built for each save. Example: an
                                    // address added in memory with key 5 and stored as 812 gives
                                    // the pair (5, 812). A telephone whose IDPESSOAENDERECO is 5
                                    // is then written with 812.
                                    correlacao = new Configuracoes.Classes.PessoaEndereco.DsPESSOAENDERECO.CorrelacaoDataTable();

                                    foreach (Configuracoes.Classes.PessoaEndereco.DsPESSOAENDERECO.PESSOAENDERECORow rowEndereco in tableAdded)
                                    {
                                        // The first value is the row's key in memory, the second
                                        // is what IncluirPessoaEndereco returns. Nullable text
                                        // columns are passed as null through their Is...Null
                                        // checks, because their typed getters throw on null.
                                        correlacao.AddCorrelacaoRow(rowEndereco.IDPESSOAENDERECO,
                                            pessoaEnderecoClass.IncluirPessoaEndereco(rowEndereco.IDPESSOA, rowEndereco.IDPESSOAENDERECO, rowEndereco.IDPAIS, rowEndereco.UF,
                                                                            rowEndereco.IDMUNICIPIO, rowEndereco.IsLOGRADOURONull() ? null : rowEndereco.LOGRADOURO,
                                                                            rowEndereco.IsNUMERONull() ? null : rowEndereco.NUMERO, rowEndereco.IsBAIRRONull() ? null : rowEndereco.BAIRRO,
                                                                            rowEndereco.IsCOMPLEMENTONull() ? null : rowEndereco.COMPLEMENTO, rowEndereco.IsCEPNull() ? null : rowEndereco.CEP,
                                                                            rowEndereco.SITUACAO, rowEndereco.PRINCIPAL, rowEndereco.TIPO, conn, trans));
                                    }
                                }
                            }

                            //Atualiza Telefones
                            if (pessoaTelefone != null)
                            {
                                PESSOATELEFONE pessoaTelefoneClass = new PESSOATELEFONE();

                                if (pessoaTelefone.GetChanges(DataRowState.Modified) != null)
                                {
                                    DsPESSOATELEFONE.PESSOATELEFONEDataTable
                                        tableTelefone = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                                    tableTelefone.Merge(pessoaTelefone.GetChanges(DataRowState.Modified), true, MissingSchemaAction.Ignore);
                                    //atualizar chave dos endereços
                                    if (correlacao != null)
                                        for (int i = 0; i < tableTelefone.Rows.Count; i++)
                                        {
                                            // Telephones with no linked address are skipped; the
                                            // rest are looked up in the correlation.
                                            if (!tableTelefone[i].IsIDPESSOAENDERECONull())
                                            {
                                                // A null result means the telephone points at an
                                                // address that was not inserted in this save, so its
                                                // key stays as it is.
                                                DataRow row = correlacao.FindByIDMEMORIA(tableTelefone[i].IDPESSOAENDERECO);
                                                if (row != null)
                                                    tableTelefone[i].IDPESSOAENDERECO = decimal.Parse(row["IDRETORNOSP"].ToString());
                                            }
                                        }
                                    pessoaTelefoneClass.AtualizarPessoaTelefone(tableTelefone, conn, trans);
                                }

                                // New telephones get the same address-key remap as changed ones
                                // before they are inserted.
                                if (pessoaTelefone.GetChanges(DataRowState.Added) != null)
                                {
                                    DsPESSOATELEFONE.PESSOATELEFONEDataTable
                                        tableAdded = new DsPESSOATELEFONE.PESSOATELEFONEDataTable();
                                    tableAdded.Merge(pessoaTelefone.GetChanges(DataRowState.Added), true, MissingSchemaAction.Ignore);
                                    //atualizar chave dos endereços
                                    if (correlacao != null)
                                        for (int i = 0; i < tableAdded.Rows.Count; i++)
                                        {
                                            if (!tableAdded[i].IsIDPESSOAENDERECONull())
                                            {
                                                // As above, the key is replaced only when the linked
                                                // address was inserted in this transaction.
                                                DataRow row = correlacao.FindByIDMEMORIA(tableAdded[i].IDPESSOAENDERECO);
                                                if (row != null)
                                                    tableAdded[i].IDPESSOAENDERECO = decimal.Parse(row["IDRETORNOSP"].ToString());
                                            }
                                        }
                                    pessoaTelefoneClass.AtualizarPessoaTelefone(tableAdded, conn, trans);
                                }

                            }

                            // The commit runs only after every write above has succeeded on this
                            // transaction.
                            trans.Commit();

                            // After the commit, the session tables are dropped so the next page
                            // that opens loads the stored data instead of the edited copies.
                            LimpaSessoes();

                            // Salvo redirects from inside this try block, after the commit.
                            Salvo(fechar);

                        }
                        catch
                        {
                            try
                            {
                                // If the rollback itself throws, that exception is dropped so the
                                // original exception still reaches the rethrow.
                                trans.Rollback();
                            }
                            catch { }
                            idAgente = idAgenteAnterior;
                            idPessoa = idPessoaAnterior;
                            // Child rows get the earlier person key back as well. A retried insert
                            // then starts from the same state as the failed one.
                            InsereChavePaiFilhos();
                            // Rethrowing lets the outer catch show the error through
                            // Utilitarios.MensagemErro.
                            throw;
                        }
                    }
                }
                else
                {
                    // Validation messages go out as one alert, with nothing written.
                    Utilitarios.Alerta(txtNomeRSocial, msgErro);
                }
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtNomeRSocial, Utilitarios.MensagemErro(ex));
            }
        }

        /// <summary>
        /// Save-and-close sets the master's Salvo to null and opens the consultation page for the
        /// saved agent. Save-and-new sets it to true and opens a blank inclusion page.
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
        /// Copies the person key returned by the insert into every child row not marked as
        /// deleted (a deleted row can't be written, and it already carries its stored person).
        /// </summary>
        private void InsereChavePaiFilhos()
        {
            // Each table is checked for null first, since LimpaSessoes or an empty session can
            // leave it unset.
            if (pessoaEndereco != null && pessoaEndereco.Rows.Count > 0)
            {
                for (int i = 0; i < pessoaEndereco.Rows.Count; i++)
                {
                    // Assigning a new key turns an Unchanged row into Modified, while an Added row
                    // stays Added. Salvar's passes by row state then write it with that key.
                    if (pessoaEndereco[i].RowState != DataRowState.Deleted) pessoaEndereco[i].IDPESSOA = idPessoa;
                }
            }

            if (pessoaTelefone != null && pessoaTelefone.Rows.Count > 0)
            {
                for (int i = 0; i < pessoaTelefone.Rows.Count; i++)
                {
                    // Telephones get the same person key as addresses, which keeps the composite
                    // lookups used in deletion consistent.
                    if (pessoaTelefone[i].RowState != DataRowState.Deleted) pessoaTelefone[i].IDPESSOA = idPessoa;
                }
            }

            if (pessoaEnderecoEletronico != null && pessoaEnderecoEletronico.Rows.Count > 0)
            {
                for (int i = 0; i < pessoaEnderecoEletronico.Rows.Count; i++)
                {
                    // Electronic addresses are updated last; the order among the three tables does
                    // not affect the result.
                    if (pessoaEnderecoEletronico[i].RowState != DataRowState.Deleted) pessoaEnderecoEletronico[i].IDPESSOA = idPessoa;
                }
            }
        }

        /// <summary>
        /// Only the three child tables are cleared. correlacao and the ViewState keys are left as
        /// they are.
        /// </summary>
        private void LimpaSessoes()
        {
            pessoaEndereco = null;
            pessoaEnderecoEletronico = null;
            pessoaTelefone = null;
        }

        #region Histórico
        protected void btnHistorico_Click(object sender, EventArgs e)
        {
            // The history shown depends on the tab that is active when the button is clicked.
            ChamaPopupHistorico(ASPxPageControl1.ActiveTabPage.Index);
        }

        /// <summary>
        /// Tab index 0 uses the POS overload with both keys; index 1 maps to addresses and index 2
        /// to telephones. Every other index falls through to electronic addresses.
        /// </summary>
        private void ChamaPopupHistorico(int activePageIndex)
        {
            if (activePageIndex == 0)
            {
                ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloPOS.PosAgente, "Informações Gerais");
            }
            else
            {
                if (activePageIndex == 1)
                {
                    ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CFPessoaEndereco, "Endereços");
                }
                else
                {
                    if (activePageIndex == 2)
                    {
                        ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CFPessoaTelefone, "Telefones");
                    }
                    else
                    {
                        ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF.CFPessoaEnderecoEletronico, "Emails/Home-Page");
                    }
                }
            }
        }

        /// <summary>
        /// Sends the agent key as Id1 and the person key as Id2. Func is the enum's GetHashCode,
        /// which for an int-based enum is its numeric value. The audit page of another module is
        /// then opened in a popup, with GeraPostBackVolta set to "n".
        /// </summary>
        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloPOS funcionalidade, string tituloPopup)
        {
            System.Collections.Hashtable parametros = new System.Collections.Hashtable
            {
                { "Sigla", SiglaModulo },
                { "Func", funcionalidade.GetHashCode().ToString() },
                { "Id1", idAgente.ToString() },
                { "Id2", idPessoa.ToString() },
                { "Titulo", tituloPopup },
                { "GeraPostBackVolta", "n" }
            };

            PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parametros));
        }

        /// <summary>
        /// The CF overload sends only the person key, as Id1. Apart from that it builds the same
        /// parameters and popup as the POS overload.
        /// </summary>
        private void ChamaPopupHistorico(ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloCF funcionalidade, string tituloPopup)
        {
            System.Collections.Hashtable parametros = new System.Collections.Hashtable
            {
                { "Sigla", SiglaModulo },
                { "Func", funcionalidade.GetHashCode().ToString() },
                { "Id1", idPessoa.ToString() },
                { "Titulo", tituloPopup },
                { "GeraPostBackVolta", "n" }
            };

            PopUpModalDX.CriarPopupModal(popUp, 450, 770, true, true, PopupVerticalAlign.WindowCenter, "Histórico", Utilitarios.RedirecionarOutroModulo("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx", AcoesPagina.Consultar, parametros));
        }

        #endregion

        

        #endregion


    }
}
