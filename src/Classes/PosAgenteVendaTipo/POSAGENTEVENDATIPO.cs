/*
 * Reads and maintains rows of the POSAGENTEVENDATIPO table through the connection string named
 * "ConnectionString". The query method builds a three-field filter and hands it to READ.Pesquisar,
 * and the list method turns that result into dropdown items. Both write methods open an OleDb
 * connection and set audit parameters on it with functionality id 6. They then begin a
 * transaction, write through Utilitarios.Gravar and commit, rolling back if a step after the
 * transaction began fails. Caught exceptions are rethrown as a plain Exception carrying only the
 * message.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Utils.Classes;
using static Utils.Classes.READ;
using ControleAcesso.Classes.Auditoria;

namespace RedeVendaPos.Classes.PosAgenteVendaTipo
{

    public class POSAGENTEVENDATIPO
    {

        #region Metodos de Consulta

        /// <summary>
        /// Fills a new typed table with IDAGENTEVENDATIPO, NOME and SITUACAO, ordered by NOME,
        /// using the three arguments as filter values.
        /// </summary>
        public DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPODataTable GetPOSAgenteVendaTipo(string idAgenteVendaTipo, string nome, string situacao)
        {

            try
            {
                using (DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPODataTable dt = new DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPODataTable())
                {
                    // Sized for exactly three entries, and indexes 0 to 2 are each filled below,
                    // one per filter argument.
                    CamposPesq2 campos = new CamposPesq2(3);

                    campos.ListaCampos[0].NomeCampo = "IDAGENTEVENDATIPO";
                    campos.ListaCampos[0].NomeParametro = "idagentevendatipo";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    // The id and SITUACAO filters use decimal fields with igualA, while NOME uses
                    // a string field with contem.
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idAgenteVendaTipo;

                    campos.ListaCampos[1].NomeCampo = "NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;

                    campos.ListaCampos[2].NomeCampo = "SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    // Arguments in order: target table, table name, filter fields, selected
                    // columns, ordering column, null, connection string.
                    READ.Pesquisar(
                        dt,
                        "POSAGENTEVENDATIPO",
                        campos,
                        "IDAGENTEVENDATIPO, NOME, SITUACAO",
                        "NOME",
                        null,
                        ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Callers get only the message; the original exception type and stack trace are
                // not carried over.
                throw new Exception(ex.Message);
            }
        }

        public ListItem[] GetListaPOSAgenteVendaTipo(string idAgenteVendaTipo, string nome, string situacao)
        {
            try
            {
                // IDAGENTEVENDATIPO becomes each item's value and NOME its text, with the same
                // filters as GetPOSAgenteVendaTipo.
                return Utilitarios.MontaListaDropDown(GetPOSAgenteVendaTipo(idAgenteVendaTipo, nome, situacao), "IDAGENTEVENDATIPO", "NOME");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region Metodos de manutenção

        public void Excluir(DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (System.Data.OleDb.OleDbConnection cn = new System.Data.OleDb.OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    System.Data.OleDb.OleDbTransaction tr = null;
                    try
                    {
                        cn.Open();
                        // The same functionality id is used in Gravar.
                        int idFuncionalidade = 6;

                        // Runs on the open connection before BeginTransaction, so it is not part
                        // of tr.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cn, idFuncionalidade);

                        // tr is assigned only after Open and the audit call succeed; if either
                        // throws, tr stays null and the rollback is skipped.
                        tr = cn.BeginTransaction();

                        // The same helper Gravar uses, with the action fixed to
                        // AcoesPagina.Excluir and no page.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, cn, tr);

                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tr != null)
                            tr.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Validates through the page first and reports problems through msg instead of throwing.
        /// </summary>
        public void Gravar(System.Web.UI.Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPODataTable dt = new DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPODataTable();
            // An untyped DataRow from the typed table; it is not added to dt.
            DataRow dr = dt.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, dr);

            // A non-empty msg ends the method with msg set for the caller, before any connection
            // is opened.
            if (msg == string.Empty)
            {
                using (System.Data.OleDb.OleDbConnection cn = new System.Data.OleDb.OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    System.Data.OleDb.OleDbTransaction tr = null;
                    try
                    {
                        cn.Open();
                        int idFuncionalidade = 6;

                        // Hostname and URL come from the page request, where Excluir takes them as
                        // parameters.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", cn, idFuncionalidade);
                        tr = cn.BeginTransaction();

                        // acao selects the operation, so this one path serves every action the
                        // page passes in.
                        Utilitarios.Gravar(pagina, dr, acao, cn, tr);

                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tr != null)
                            tr.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        #endregion    
    }
}
