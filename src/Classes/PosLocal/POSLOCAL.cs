/*
 * Reads, lists, deletes and saves POS location records against the database named by the
 * "ConnectionString" setting. The two query methods describe their filters as a fixed set of field
 * descriptors and pass them to READ.Pesquisar along with the column list, the join text and
 * ordering by L.NOME. GetListaPOSLocal reuses the first query to build drop-down items. Excluir
 * and Gravar each open a connection and register audit parameters on it before starting a
 * transaction, then call Utilitarios.Gravar inside that transaction and commit, rolling back on
 * failure. Caught exceptions are rethrown as a new Exception holding only the original message.
 */
using ControleAcesso.Classes.Auditoria;
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace RedeVendaPos.Classes.PosLocal
{
    public class POSLOCAL
    {
        /// <summary>
        /// Returns locations joined with their type and region names, filtered by the five given
        /// strings. Each string goes in unchanged as a ValorPesquisa, so how empty values are
        /// treated is left to READ.Pesquisar.
        /// </summary>
        public DsPOSLOCAL.POSLOCALDataTable GetPOSLocal(string idLocal, string nome, string idLocalTipo, string idRegiao, string situacao)
        {
            try
            {
                using (DsPOSLOCAL.POSLOCALDataTable dt = new DsPOSLOCAL.POSLOCALDataTable())
                {
                    // The descriptor is created for five filters, and slots 0 to 4 are filled
                    // below. A new filter needs a larger count here and another filled slot.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(5);
                    campos.ListaCampos[0].NomeCampo = "L.IDLOCAL";
                    // NomeParametro is the parameter name, kept apart from the table-qualified
                    // column name in NomeCampo.
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;
                    campos.ListaCampos[1].NomeCampo = "L.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.stringCampo;
                    // Name uses a contains search while the id, status, type and region fields use
                    // exact equality on numbers.
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;
                    campos.ListaCampos[2].NomeCampo = "L.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;
                    campos.ListaCampos[3].NomeCampo = "L.IDLOCALTIPO";
                    campos.ListaCampos[3].NomeParametro = "idlocaltipo";
                    campos.ListaCampos[3].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[3].ValorPesquisa = idLocalTipo;
                    campos.ListaCampos[4].NomeCampo = "L.IDREGIAO";
                    campos.ListaCampos[4].NomeParametro = "idregiao";
                    campos.ListaCampos[4].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[4].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[4].ValorPesquisa = idRegiao;
                    StringBuilder colunas = new StringBuilder();
                    StringBuilder from = new StringBuilder();
                    
                    // The aliases NMLOCALTIPO and NMREGIAO keep the joined type and region names
                    // from clashing with L.NOME.
                    colunas.Append("L.IDLOCAL, L.NOME, L.IDLOCALTIPO, LT.NOME AS NMLOCALTIPO, L.IDREGIAO, R.NOME AS NMREGIAO, L.LAT, L.LNG, L.SITUACAO ");
                    from.Append("POSLOCAL L ");
                    // Both joins are INNER, so a location with no matching type or region row is
                    // left out of the results.
                    from.Append("INNER JOIN POSLOCALTIPO LT ON L.IDLOCALTIPO = LT.IDLOCALTIPO ");
                    from.Append("INNER JOIN POSREGIAO R ON L.IDREGIAO = R.IDREGIAO ");

                    // Rows are ordered by L.NOME. The null argument is passed through unchanged to
                    // READ.Pesquisar.
                    READ.Pesquisar(dt, from.ToString(), campos, colunas.ToString(), "L.NOME", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public ListItem[] GetListaPOSLocal(string idLocal, string nome, string idLocalTipo, string idRegiao, string situacao)
        {
            try
            {
                // Builds the items from the same filtered query, passing IDLOCAL and NOME as the
                // column names given to MontaListaDropDown.
                return Utilitarios.MontaListaDropDown(GetPOSLocal(idLocal, nome, idLocalTipo, idRegiao, situacao), "IDLOCAL", "NOME");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the locations of the given type that have at least one POSMOV row matching both
        /// the movement type and the movement status.
        /// </summary>
        public DsPOSLOCAL.POSLOCALDataTable GetPOSLocalByIdMovTipoAndIdMovStatusAndIdLocalTipo(string idMovTipo, string idMovStatus, string idLocalTipo)
        {
            try
            {
                using (DsPOSLOCAL.POSLOCALDataTable dt = new DsPOSLOCAL.POSLOCALDataTable())
                {
                    READ.CamposPesq2 campos = new READ.CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "PM.IDMOVTIPO";
                    campos.ListaCampos[0].NomeParametro = "idMovTipo";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idMovTipo;
                    campos.ListaCampos[1].NomeCampo = "PM.IDMOVSTATUS";
                    campos.ListaCampos[1].NomeParametro = "idMovStatus";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[1].ValorPesquisa = idMovStatus;
                    campos.ListaCampos[2].NomeCampo = "L.IDLOCALTIPO";
                    campos.ListaCampos[2].NomeParametro = "idLocalTipo";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = idLocalTipo;
                    StringBuilder colunas = new StringBuilder();
                    StringBuilder from = new StringBuilder();

                    // DISTINCT is needed because the POSMOV join produces one row per matching
                    // movement. Without it, a location with three matching movements would be
                    // returned three times.
                    colunas.Append("DISTINCT L.IDLOCAL, L.NOME, L.IDLOCALTIPO, LT.NOME AS NMLOCALTIPO, L.IDREGIAO, R.NOME AS NMREGIAO, L.LAT, L.LNG, L.SITUACAO ");
                    from.Append("POSLOCAL L ");
                    from.Append("INNER JOIN POSLOCALTIPO LT ON L.IDLOCALTIPO = LT.IDLOCALTIPO ");
                    from.Append("INNER JOIN POSREGIAO R ON L.IDREGIAO = R.IDREGIAO ");
                    // The movement filters in slots 0 and 1 refer to this PM alias, so removing
                    // this join would break those filters.
                    from.Append("INNER JOIN POSMOV PM ON L.IDLOCAL = PM.IDLOCAL ");

                    READ.Pesquisar(dt, from.ToString(), campos, colunas.ToString(), "L.NOME", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the row dr inside a transaction after audit parameters have been set up. The
        /// caller supplies the host name and page URL, because no Page is passed in.
        /// </summary>
        public void Excluir(DsPOSLOCAL.POSLOCALRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection con = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction transaction = null;
                    try
                    {
                        con.Open();
                        // Deletion passes functionality code 5 to the audit setup, while saving
                        // passes 4.
                        int idFuncionalidade = 5;
                        AUDITORIA auditoria = new AUDITORIA();
                        // Audit setup runs on the open connection before BeginTransaction, outside
                        // the transaction that the delete runs in.
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", con, idFuncionalidade);
                        transaction = con.BeginTransaction();
                        // No page is passed here, and AcoesPagina.Excluir tells the shared helper
                        // to delete the row.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, con, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The transaction is still null if the failure came from opening the
                        // connection or from the audit setup, so there is nothing to roll back.
                        if (transaction != null)
                            transaction.Rollback();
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
        /// Validates the page input, then saves it. Validation messages come back through msg. When
        /// msg is not empty, no connection is opened and no exception is raised, so callers must
        /// check msg.
        /// </summary>
        public void Gravar(System.Web.UI.Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsPOSLOCAL.POSLOCALDataTable dtPosLocalAux = new DsPOSLOCAL.POSLOCALDataTable();
            // The row comes from a new, empty table. The same row object is handed first to
            // validation and then to the save helper.
            DataRow dr = dtPosLocalAux.NewRow();
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            // Only an empty validation message lets the save go ahead.
            if (msg == string.Empty)
            {
                using (OleDbConnection con = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction transaction = null;
                    try
                    {
                        con.Open();
                        // Saving passes functionality code 4 to the audit setup while deletion passes
                        // 5; the value is handed to SetarParametrosAuditoria as given.
                        int idFuncionalidade = 4;
                        AUDITORIA auditoria = new AUDITORIA();
                        // Unlike Excluir, the host name and URL are read from the page's own
                        // request.
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", con, idFuncionalidade);
                        transaction = con.BeginTransaction();
                        // The acao value from the caller is passed through unchanged to decide
                        // what the helper does with the row.
                        Utilitarios.Gravar(pagina, dr, acao, con, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // As in Excluir, a failure before BeginTransaction leaves the transaction
                        // null and skips the rollback.
                        if (transaction != null)
                            transaction.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
