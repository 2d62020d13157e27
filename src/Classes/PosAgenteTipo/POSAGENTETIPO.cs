/*
 * Reads, lists, deletes and saves POSAGENTETIPO records through OleDb, using the connection string
 * named ConnectionString from configuration. The query builds a three-field filter and hands it to
 * READ.Pesquisar, and the dropdown list reuses that query. Both write paths open a connection,
 * register audit parameters on it, then run Utilitarios.Gravar inside a transaction that is
 * committed on success and rolled back on failure. Errors surface as a plain Exception carrying
 * the original message.
 */
using AjaxControlToolkit;
using ControleAcesso.Classes.Auditoria;
using DevExpress.Web;
using DevExpress.XtraReports.UI;
using RedeVendaPos.Classes;
using RedeVendaPos.DsPOSAGENTETIPOTableAdapters;
using System;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Configuration;
using System.Web.UI.WebControls;
using Utils.Classes;
using static Utils.Classes.READ;


namespace RedeVendaPos.Classes.PosAgenteTipo
{
    /// <summary>
    /// Summary description for POSAGENTETIPO
    /// </summary>
    public class POSAGENTETIPO
    {


        #region Métodos/Funções

        /// <summary>
        /// Each argument fills one filter slot: idAgenteTipo and situacao are matched exactly as
        /// decimals, and nome is matched by containment.
        /// </summary>
        public DsPOSAGENTETIPO.POSAGENTETIPODataTable GetPOSAgenteTipo(string idAgenteTipo, string nome, string situacao)

        {

            try
            {

                using (DsPOSAGENTETIPO.POSAGENTETIPODataTable dt = new DsPOSAGENTETIPO.POSAGENTETIPODataTable())
                {

                    // Sized for the three filter slots set below at indexes 0 to 2.
                    CamposPesq2 campos = new CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "AT.IDAGENTETIPO";
                    campos.ListaCampos[0].NomeParametro = "idagentetipo";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idAgenteTipo;

                    campos.ListaCampos[1].NomeCampo = "AT.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;

                    campos.ListaCampos[2].NomeCampo = "AT.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;



                    // Passes the aliased table, the filters, the selected columns, ordering by
                    // AT.NOME, a null argument and the connection string; dt is then returned as
                    // the result.
                    READ.Pesquisar(dt,
                        "POSAGENTETIPO AT",
                        campos,
                        "AT.IDAGENTETIPO, AT.NOME, AT.SITUACAO",
                        "AT.NOME",
                        null,
                        ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception EX)
            {

                throw new Exception(EX.Message);
            }
        }


        public ListItem[] GetListaPOSAgenteTipo(string idAgenteTipo, string nome, string situacao)
        {
            try
            {
                // Builds the items from the filtered table, passing IDAGENTETIPO and NOME as the
                // column names.
                return Utilitarios.MontaListaDropDown(GetPOSAgenteTipo(idAgenteTipo, nome, situacao), "IDAGENTETIPO", "NOME");
            }
            catch (Exception a)
            {
                throw new Exception(a.Message);
            }
        }

        /// <summary>
        /// Unlike Gravar, the host name and page URL for the audit come from the caller rather than
        /// from a Page.
        /// </summary>
        public void Excluir(DsPOSAGENTETIPO.POSAGENTETIPORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                    using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {

                    // Declared outside the try so the catch can reach it; if Open or the audit
                    // setup throws, it is still null and no rollback is attempted.
                    OleDbTransaction trans = null;
                    try
                    {
                        cn.Open();
                        int idFuncionalidade = 3;
                        AUDITORIA aud = new AUDITORIA();
                        // Audit setup runs on the open connection before BeginTransaction, so it
                        // is not part of the transaction that is rolled back.
                        aud.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cn, idFuncionalidade);

                        trans = cn.BeginTransaction();

                        // Passes null for the page because the row to delete is supplied directly.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, cn, trans);

                        trans.Commit();

                    }
                    catch (Exception ex)
                    {
                        if (trans != null)
                            trans.Rollback();
                        throw new Exception(ex.Message);
                    }
                }

            }
            catch (Exception a)
            {
                throw new Exception(a.Message);
            }

        }
        /// <summary>
        /// The validation result comes back through msg; when it is non-empty nothing is written
        /// and no exception is thrown, so callers must check msg.
        /// </summary>
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsPOSAGENTETIPO.POSAGENTETIPODataTable dt = new DsPOSAGENTETIPO.POSAGENTETIPODataTable();
            // A blank row with the table's schema; the same row object goes to ValidaPreenchimento
            // and then to Utilitarios.Gravar.
            DataRow row = dt.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, row);

            // An empty message means validation passed; any text skips the database work entirely.
            if (msg == string.Empty)
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {

                    OleDbTransaction trans = null;
                    try
                    {
                        cn.Open();
                        int idFuncionalidade = 3;
                        AUDITORIA aud = new AUDITORIA();
                        // Host name and URL are taken from the current request instead of being
                        // passed in.
                        aud.SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", cn, idFuncionalidade);


                        trans = cn.BeginTransaction();

                        // acao selects the kind of write that Utilitarios.Gravar performs with the
                        // row.
                        Utilitarios.Gravar(pagina, row, acao, cn, trans);

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (trans != null)
                            trans.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        #endregion
    }
}
