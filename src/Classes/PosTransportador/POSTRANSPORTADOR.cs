/*
 * Reads, lists, deletes and saves rows of the POSTRANSPORTADOR table through an OLE DB connection
 * taken from the "ConnectionString" setting. The query method builds three filter descriptors and
 * hands them to READ.Pesquisar, and the list method turns its result into drop-down items. Delete
 * and save each open their own connection, set audit parameters on it, then run Utilitarios.Gravar
 * inside a transaction that is committed on success and rolled back on failure. Every failure
 * reaches the caller as a plain Exception that carries only the original message.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using Utils.Classes;
using static Utils.Classes.READ;
using DevExpress.Data.Helpers;
using AjaxControlToolkit;

namespace RedeVendaPos.Classes.PosTransportador
{
    public class POSTRANSPORTADOR
    {
        public DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable GetPOSTransportador(String idTransportador, String nome, String situacao)
        {
            try
            {
                using (DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable dt = new DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable())
                {
                    // Each descriptor pairs a column under the DP alias with a parameter name, a
                    // value type and a match mode. Id and situation use equality on decimal
                    // columns, and name uses a "contains" match on a string column. The three raw
                    // argument strings are passed on unchanged, and this method does no parsing or
                    // null checks.
                    CamposPesq2 campos = new CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "DP.IDTRANSPORTADOR";
                    campos.ListaCampos[0].NomeParametro = "idtransportador";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idTransportador;

                    campos.ListaCampos[1].NomeCampo = "DP.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;

                    campos.ListaCampos[2].NomeCampo = "DP.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;


                    // The alias DP must match the column prefixes used in the descriptors. The
                    // selected columns are IDTRANSPORTADOR, NOME and SITUACAO, and the DataTable
                    // is filled in place.
                    READ.Pesquisar(dt, "POSTRANSPORTADOR DP",
                                    campos,
                                    "DP.IDTRANSPORTADOR, DP.NOME, DP.SITUACAO",
                                    "DP.NOME", null,
                                    ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Wrapping in a new Exception keeps only the message, so the original exception
                // type and stack trace do not reach callers.
                throw new Exception(ex.Message);
            }
        }

        public ListItem[] GetListaPOSTransportador(String idTransportador, String nome, String situacao)
        {
            try
            {
                DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable dtEsp = GetPOSTransportador(idTransportador, nome, situacao);
                // Runs the same filtered query, then builds the items from the IDTRANSPORTADOR and
                // NOME columns.
                return Utilitarios.MontaListaDropDown(dtEsp, "IDTRANSPORTADOR", "NOME");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void Excluir(DsPOSTRANSPORTADOR.POSTRANSPORTADORRow dr,
                           String idEmpresaLogada, String idUsuarioLogado, String siglaModulo, String hostname, String urlPagina)
        {
            try
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    // The transaction stays null until BeginTransaction succeeds. If opening the
                    // connection or setting the audit parameters fails, the catch has nothing to
                    // roll back and only rethrows.
                    OleDbTransaction transaction = null;
                    try
                    {
                        conn.Open();
                        Int32 idFuncionalidade = (Int32)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloPOS.Transportador;
                        new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, idFuncionalidade);
                        // Audit parameters are set on the open connection before the transaction
                        // starts, so the audit context is in place when the delete runs; audit
                        // functionality code Transportador is passed for both delete and save.
                        transaction = conn.BeginTransaction();
                        // A null page is passed because the row to delete is already supplied. The
                        // delete action comes from the fixed AcoesPagina.Excluir value rather than
                        // from the caller.
                        Utilitarios.Gravar(null, dr, Utils.Classes.AcoesPagina.Excluir, conn, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (transaction != null)
                            transaction.Rollback();
                        // The exception is rethrown after the rollback, and the outer catch wraps
                        // it a second time, again keeping only the message.
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void Gravar(Page pagina,
                        String idEmpresaLogada, String idUsuarioLogado, String siglaModulo, AcoesPagina acao, ref String msg)
        {
            DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable tabela = new DsPOSTRANSPORTADOR.POSTRANSPORTADORDataTable();
            // The row starts empty, and ValidaPreenchimento is given the page and this row. The
            // row is the one later written by Utilitarios.Gravar.
            DataRow dr = tabela.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            // A non-empty message is returned to the caller through msg, and then nothing is
            // opened or written. Only an empty string lets the save go ahead.
            if (msg == String.Empty)
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction transaction = null;
                    try
                    {
                        conn.Open();
                        Int32 idFuncionalidade = (Int32)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloPOS.Transportador;
                        // Unlike Excluir, the host name and page URL are read from the page's
                        // current request instead of being passed in.
                        new ControleAcesso.Classes.Auditoria.AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, idFuncionalidade);
                        transaction = conn.BeginTransaction();

                        // The caller's action decides which write Utilitarios.Gravar performs with
                        // the page, row, connection and transaction.
                        Utilitarios.Gravar(pagina, dr, acao, conn, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (transaction != null)
                            transaction.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
