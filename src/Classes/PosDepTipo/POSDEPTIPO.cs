/*
 * Reads, lists, deletes and saves rows of the POSDEPTIPO table through the "ConnectionString"
 * entry in configuration. GetPOSDepTipo builds three filters and fills a typed table, and
 * GetListaPOSDepTipo turns that table into drop-down items. Excluir and Gravar each open their own
 * connection and set audit parameters on it before beginning a transaction. They then write the
 * row through Utilitarios.Gravar and commit, rolling back if a started transaction fails. Gravar
 * first validates page input into a fresh row and writes nothing when validation returns a
 * message.
 */
using ControleAcesso.Classes.Auditoria;
using System;
using System.Web.UI;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace RedeVendaPos.Classes.PosDepTipo
{
    public class POSDEPTIPO
    {
        public DsPOSDEPTIPO.POSDEPTIPODataTable GetPOSDepTipo(string idDepTipo
            , string nome
            , string situacao)
        {
            try
            {
                using (DsPOSDEPTIPO.POSDEPTIPODataTable dt = new DsPOSDEPTIPO.POSDEPTIPODataTable())
                {
                    // The constructor argument matches the three filter slots filled below,
                    // indexes 0 to 2.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(3);

                    //ID
                    campos.ListaCampos[0].NomeCampo = "DP.IDDEPTIPO";
                    // Each NomeParametro must differ so the three filters can be told apart in the
                    // query.
                    campos.ListaCampos[0].NomeParametro = "iddeptipo";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idDepTipo;
                    //STRING
                    campos.ListaCampos[1].NomeCampo = "DP.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.stringCampo;
                    // The name filter uses contem, while the id and status filters use igualA.
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;
                    //NUMERO
                    campos.ListaCampos[2].NomeCampo = "DP.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    // Fills dt from POSDEPTIPO, aliased DP, with id, name and status, ordered by
                    // name. The filters in campos are applied.
                    READ.Pesquisar(dt, "POSDEPTIPO DP"
                        , campos, "DP.IDDEPTIPO, DP.NOME, DP.SITUACAO", "DP.NOME"
                        , null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message, not
                // its type or stack trace.
                throw new Exception(ex.Message);
            }
        }
        public ListItem[] GetListaPOSDepTipo(string idDepTipo
            , string nome
            , string situacao)
        {
            try
            {
                // IDDEPTIPO becomes each item's value and NOME its text, in the NOME order the
                // query returns.
                return Utilitarios.MontaListaDropDown(GetPOSDepTipo(idDepTipo
                        , nome
                        , situacao), "IDDEPTIPO", "NOME"
                );
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        public void Excluir(DsPOSDEPTIPO.POSDEPTIPORow dr
            , string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction transaction = null;

                    try
                    {
                        conn.Open();
                        // The audit action is fixed as EXCLUSAO for this delete.
                        int acaoAuditoria = (int)DomAcaoAuditoria.EXCLUSAO;
                        // The audit parameters are set on the open connection before the
                        // transaction begins, so this call is not part of the rolled-back work.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, acaoAuditoria);

                        transaction = conn.BeginTransaction();
                        // No page is passed; the row itself, with action Excluir, tells
                        // Utilitarios.Gravar what to remove.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, conn, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The transaction is still null if Open or the audit call threw, so there
                        // is nothing to roll back in that case.
                        if (transaction != null)
                            transaction.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch wraps the inner rethrow again, so the message passes through
                // unchanged.
                throw new Exception(ex.Message);
            }
        }
        public void Gravar(Page pagina
            , string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao
            , ref string msg)
        {
            DsPOSDEPTIPO.POSDEPTIPODataTable dt = new DsPOSDEPTIPO.POSDEPTIPODataTable();
            // The new row is not added to dt; it is only filled for validation and writing.
            DataRow dr = dt.NewRow();

            // An empty string means validation passed. Any other text is handed back through msg,
            // and no connection is opened.
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            if (msg == string.Empty)
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction transaction = null;

                    try
                    {
                        conn.Open();
                        int acaoAuditoria = (int)DomAcaoAuditoria.EXCLUSAO;
                        // The host name and URL come from the page's request rather than from
                        // parameters, unlike Excluir.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada.ToString()
                            , idUsuarioLogado.ToString()
                            , siglaModulo
                            , pagina.Request.UserHostName
                            , pagina.Request.Url.ToString(), "s", conn, acaoAuditoria);

                        transaction = conn.BeginTransaction();
                        // acao is passed through, so the same path covers whichever page action
                        // the caller chose.
                        Utilitarios.Gravar(pagina, dr, acao, conn, transaction);
                        transaction.Commit();

                    }
                    catch (Exception ex)
                    {
                        if (transaction != null)
                            transaction.Rollback();
                        // Gravar has no outer catch, so this rethrown message goes straight to the
                        // caller.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
