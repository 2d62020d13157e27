/*
 * Reads, lists, deletes and saves POSPRODUTO rows through a typed DataTable, using the connection
 * string named "ConnectionString" from configuration. Searches go through READ.Pesquisar with four
 * optional filters, and the dropdown list is built from that same search. Delete and save follow
 * one order: open a connection, register audit parameters on it, begin a transaction, call
 * Utilitarios.Gravar, then commit, rolling back on failure. Caught exceptions are rethrown as a
 * plain Exception that carries only the original message.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using Utils.Classes;
using static Utils.Classes.READ;
using ControleAcesso.Classes.Auditoria;

namespace RedeVendaPos.Classes.PosProduto
{
    public class POSPRODUTO
    {
        /// <summary>
        /// Describes four filters by column, parameter name, field type and match kind, then
        /// returns IDPRODUTO, DESCRICAO, IDINTEGRACAO and SITUACAO from the rows found.
        /// </summary>
        public DsPOSPRODUTO.POSPRODUTODataTable GetPOSProduto(string idProduto, string descricao, string idIntegracao, string situacao)
        {
            try
            {
                using (DsPOSPRODUTO.POSPRODUTODataTable dt = new DsPOSPRODUTO.POSPRODUTODataTable())
                {
                    // The 4 passed here must cover indices 0 through 3 below; a fifth filter needs
                    // a larger count.
                    CamposPesq2 _campos = new CamposPesq2(4);

                    _campos.ListaCampos[0].NomeCampo = "P.IDPRODUTO";
                    _campos.ListaCampos[0].NomeParametro = "idproduto";
                    _campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    _campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    // The id arrives as a string but is declared as a decimal field, so READ
                    // decides how the text is converted.
                    _campos.ListaCampos[0].ValorPesquisa = idProduto;

                    _campos.ListaCampos[1].NomeCampo = "P.DESCRICAO";
                    _campos.ListaCampos[1].NomeParametro = "descricao";
                    _campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    // Only the description uses DomTipoPesq.contem; the other three filters use
                    // DomTipoPesq.igualA.
                    _campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    _campos.ListaCampos[1].ValorPesquisa = descricao;

                    _campos.ListaCampos[2].NomeCampo = "P.IDINTEGRACAO";
                    _campos.ListaCampos[2].NomeParametro = "idintegracao";
                    _campos.ListaCampos[2].TipoCampo = DomTipoCampo.stringCampo;
                    _campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    _campos.ListaCampos[2].ValorPesquisa = idIntegracao;

                    _campos.ListaCampos[3].NomeCampo = "P.SITUACAO";
                    _campos.ListaCampos[3].NomeParametro = "situacao";
                    _campos.ListaCampos[3].TipoCampo = DomTipoCampo.decimalCampo;
                    _campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.igualA;
                    _campos.ListaCampos[3].ValorPesquisa = situacao;

                    // Queries the table under alias P, selects the four columns and orders the
                    // result by P.DESCRICAO.
                    READ.Pesquisar(dt, "POSPRODUTO P", _campos,
                                          @"P.IDPRODUTO, P.DESCRICAO, P.IDINTEGRACAO, P.SITUACAO", "P.DESCRICAO", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs the same search with the same four filters and hands the table to
        /// MontaListaDropDown with IDPRODUTO and DESCRICAO as the column names.
        /// </summary>
        public System.Web.UI.WebControls.ListItem[] GetListaPOSProduto(string idProduto, string descricao, string idIntegracao, string situacao)
        {
            try
            {
                return Utilitarios.MontaListaDropDown(GetPOSProduto(idProduto, descricao, idIntegracao, situacao), "IDPRODUTO", "DESCRICAO");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the given row, taking the audit context (company, user, module, host, URL) as
        /// explicit strings rather than from a page.
        /// </summary>
        public void Excluir(DsPOSPRODUTO.POSPRODUTORow dr,
                            string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    // Declared outside the try so the catch can tell whether a transaction was
                    // ever started.
                    OleDbTransaction dbTransaction = null;

                    try
                    {
                        cn.Open();

                        // The same functionality code 9 is passed to the audit setup for both delete
                        // and save.
                        int idFuncionalidade = 9;

                        AUDITORIA auditoria = new AUDITORIA();

                        // Audit parameters are set on the open connection before the transaction
                        // begins, with the flag "s" and functionality 9.
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cn, idFuncionalidade);

                        dbTransaction = cn.BeginTransaction();

                        // No page is passed, so the delete relies only on the row and
                        // AcoesPagina.Excluir.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, cn, dbTransaction);

                        dbTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback runs only if BeginTransaction succeeded; a failure in Open or
                        // in the audit setup leaves it null.
                        if (dbTransaction != null)
                            dbTransaction.Rollback();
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
        /// Builds an empty row from a new table and lets ValidaPreenchimento check it against the
        /// page, returning any problem through msg. Unlike the other methods, this one has no outer
        /// try.
        /// </summary>
        public void Gravar(System.Web.UI.Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo,
                          AcoesPagina acao, ref string msg)
        {
            DsPOSPRODUTO.POSPRODUTODataTable dt = new DsPOSPRODUTO.POSPRODUTODataTable();

            DataRow dr = dt.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, dr);

            // A non-empty msg means nothing is written and no connection is opened; the caller
            // reads msg to see why.
            if (msg == String.Empty)
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction dbTransaction = null;

                    try
                    {
                        cn.Open();

                        int idFuncionalidade = 9;

                        AUDITORIA auditoria = new AUDITORIA();

                        // Host name and URL for the audit come from the page's current request
                        // rather than from parameters.
                        auditoria.SetarParametrosAuditoria(
                            idEmpresaLogada.ToString(),
                            idUsuarioLogado.ToString(),
                            siglaModulo,
                            pagina.Request.UserHostName,
                            pagina.Request.Url.ToString(),
                            "s", cn, idFuncionalidade);

                        dbTransaction = cn.BeginTransaction();

                        // The acao value tells Gravar which write to perform with the row checked
                        // above.
                        Utilitarios.Gravar(pagina, dr, acao, cn, dbTransaction);

                        dbTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (dbTransaction != null)
                            dbTransaction.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
