/*
 * Reads, lists, deletes and saves regions from the POSREGIAO table over OleDb, always using the
 * "ConnectionString" entry from configuration. Searches go through READ.Pesquisar with four filter
 * fields and a join to MUNICIPIO that adds the municipality name, and the drop-down list is built
 * from that same search. Deletion and saving each open their own connection, call
 * SetarParametrosAuditoria on it, then begin a transaction and write the row through
 * Utilitarios.Gravar, rolling back if anything fails after the transaction starts. The catch
 * blocks throw a new Exception carrying only the caught message.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.OleDb;
using Utils;
using Utils.Classes;
using static Utils.Classes.READ;
using System.Data;
using RedeVendaPos.DsPOSREGIAOTableAdapters;
using ControleAcesso.Classes.Auditoria;

namespace RedeVendaPos.Classes.PosRegiao
{
    /// <summary>
    /// Declares no fields, so each call builds its own table or connection and one instance can
    /// serve any number of calls.
    /// </summary>
    public class POSREGIAO
    {
        public DsPOSREGIAO.POSREGIAODataTable GetPOSRegiao(string idRegiao, string nome, string idMunicipio, string situacao)
        {
            try
            {
                using (DsPOSREGIAO.POSREGIAODataTable dt = new DsPOSREGIAO.POSREGIAODataTable())
                {
                    // The count must match the four entries filled below, indexes 0 to 3; adding a
                    // filter means raising it.
                    CamposPesq2 campos = new CamposPesq2(4);

                    // The "R." prefix must match the alias given to POSREGIAO in the table text
                    // passed to Pesquisar.
                    campos.ListaCampos[0].NomeCampo = "R.IDREGIAO";
                    campos.ListaCampos[0].NomeParametro = "idregiao";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idRegiao;

                    campos.ListaCampos[1].NomeCampo = "R.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    // Name uses the contem search type, unlike the igualA type used by the other
                    // three fields.
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;

                    campos.ListaCampos[2].NomeCampo = "R.IDMUNICIPIO";
                    campos.ListaCampos[2].NomeParametro = "idMunicipio";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = idMunicipio;

                    campos.ListaCampos[3].NomeCampo = "R.SITUACAO";
                    campos.ListaCampos[3].NomeParametro = "situacao";
                    // The status arrives as a string but is searched as a decimal field.
                    campos.ListaCampos[3].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[3].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[3].ValorPesquisa = situacao;

                    // The inner join leaves out any region whose IDMUNICIPIO has no row in
                    // MUNICIPIO. M.NOME is aliased NOMEMUNICIPIO so it does not collide with
                    // R.NOME in the result.
                    READ.Pesquisar(dt, "POSREGIAO R"
                                             + " INNER JOIN MUNICIPIO M ON R.IDMUNICIPIO = M.IDMUNICIPIO", campos,

                                             "R.IDREGIAO, R.NOME, R.IDMUNICIPIO, M.NOME AS NOMEMUNICIPIO, R.SITUACAO",
                                             "R.NOME",
                                             null,
                                             ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public ListItem[] GetListaPOSRegiao(string idRegiao, string nome, string idMunicipio, string situacao)
        {
            try
            {
                // IDREGIAO and NOME must stay in GetPOSRegiao's column list, or this list cannot
                // be built.
                return Utilitarios.MontaListaDropDown(GetPOSRegiao(idRegiao, nome, idMunicipio, situacao), "IDREGIAO", "NOME");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes an existing row. Unlike Gravar, it takes the host name and page URL from the
        /// caller instead of reading them from a Page.
        /// </summary>
        public void Excluir(DsPOSREGIAO.POSREGIAORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    // Stays null until BeginTransaction succeeds, so a failure in Open or in the
                    // audit setup skips the rollback.
                    OleDbTransaction tr = null;
                    try
                    {
                        cn.Open();

                        const int idFuncionalidade = 1;

                        // Runs on the same open connection before the transaction begins, so this
                        // call must stay ahead of BeginTransaction.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada,
                                                               idUsuarioLogado,
                                                               siglaModulo,
                                                               hostname,
                                                               urlPagina,
                                                               "s",
                                                               cn,
                                                               idFuncionalidade);

                        tr = cn.BeginTransaction();
                        // No page is passed because the row alone identifies what to delete.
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
        /// Validation problems come back through msg rather than as an exception. When msg is
        /// non-empty, nothing is written.
        /// </summary>
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            // The table is created only to give the new row the POSREGIAO columns. The row is
            // never added to dt.
            DsPOSREGIAO.POSREGIAODataTable dt = new DsPOSREGIAO.POSREGIAODataTable();

            DataRow dr = dt.NewRow();

            // Fills dr from the page's controls and returns any validation message through msg. A
            // non-empty msg skips the write and goes back to the caller.
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);

            if (msg == string.Empty)
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction tr = null;
                    try
                    {
                        cn.Open();

                        const int idFuncionalidade = 1;

                        // Host name and URL for the audit are read from the current request of the
                        // given page.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada.ToString(),
                                                                idUsuarioLogado.ToString(),
                                                                siglaModulo,
                                                                pagina.Request.UserHostName,
                                                                pagina.Request.Url.ToString(),
                                                                "s",
                                                                cn,
                                                                idFuncionalidade);

                        tr = cn.BeginTransaction();
                        // acao selects the action performed on the row, just as Excluir passes
                        // AcoesPagina.Excluir.
                        Utilitarios.Gravar(pagina, dr, acao, cn, tr);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back only when a transaction was actually started, then rethrows
                        // the message.
                        if (tr != null)
                            tr.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
