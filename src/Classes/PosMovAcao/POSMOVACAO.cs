/*
 * Reads, deletes and saves POSMOVACAO rows and their POSMOVACAOCFG configuration rows. Reads build
 * a list of filter fields plus SELECT and FROM text, then pass them to READ.Pesquisar with the
 * "ConnectionString" entry from configuration. Writes follow one order: open an OleDb connection,
 * set audit parameters on it, begin a transaction, call Utilitarios.Gravar, then commit. If
 * anything fails after the transaction starts, it is rolled back. Only a new Exception carrying
 * the original message reaches the caller.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Utils.Classes;
using ControleAcesso.Classes.Auditoria;

namespace RedeVendaPos.Classes.PosMovAcao
{
    /// <summary>
    /// Holds no state between calls. Each method builds its own table or connection, so one
    /// instance can serve any number of calls.
    /// </summary>
    public class POSMOVACAO
    {
        public DsPOSMOVACAO.POSMOVACAODataTable GetPOSMovAcao(String idMovAcao, String descricao, String idMovTipo, String situacao)
        {
            try
            {
                using (DsPOSMOVACAO.POSMOVACAODataTable tb = new DsPOSMOVACAO.POSMOVACAODataTable())
                {
                    //Campos da pesquisa em tela
                    READ.CamposPesq2 listaDeCampos = new READ.CamposPesq2(4);
                    // Each entry sets the column, parameter name, field type, match kind and
                    // value. Indexes 0 to 3 must stay within the capacity of 4 given to
                    // CamposPesq2, so adding a filter means raising that number too.
                    listaDeCampos.ListaCampos[0].NomeCampo = "MA.IDMOVACAO"; listaDeCampos.ListaCampos[0].NomeParametro = "idmovacao"; listaDeCampos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo; listaDeCampos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA; listaDeCampos.ListaCampos[0].ValorPesquisa = idMovAcao;
                    // The description uses TipoPesquisa contem while the ids and situation use
                    // igualA, so only the description gets a looser match.
                    listaDeCampos.ListaCampos[1].NomeCampo = "MA.DESCRICAO"; listaDeCampos.ListaCampos[1].NomeParametro = "descricao"; listaDeCampos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.stringCampo; listaDeCampos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.contem; listaDeCampos.ListaCampos[1].ValorPesquisa = descricao;
                    listaDeCampos.ListaCampos[2].NomeCampo = "MA.IDMOVTIPO"; listaDeCampos.ListaCampos[2].NomeParametro = "idmovtipo"; listaDeCampos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo; listaDeCampos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA; listaDeCampos.ListaCampos[2].ValorPesquisa = idMovTipo;
                    listaDeCampos.ListaCampos[3].NomeCampo = "MA.SITUACAO"; listaDeCampos.ListaCampos[3].NomeParametro = "situacao"; listaDeCampos.ListaCampos[3].TipoCampo = READ.DomTipoCampo.decimalCampo; listaDeCampos.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.igualA; listaDeCampos.ListaCampos[3].ValorPesquisa = situacao;

                    StringBuilder sqlCampos = new StringBuilder();
                    StringBuilder sqlFrom = new StringBuilder();
                    // POSMOVSTATUS is joined twice, as MSO and MSD, so the origin and destination
                    // status names come back in one row as NMMOVSTATUSORG and NMMOVSTATUSDST, next
                    // to their ids.
                    sqlCampos.AppendLine("MA.IDMOVACAO, MA.DESCRICAO, MA.COMENTARIO, MA.IDMOVTIPO, MT.DESCRICAO AS NMMOVTIPO, MA.IDMOVSTATUSORG, MSO.DESCRICAO AS NMMOVSTATUSORG, MA.IDMOVSTATUSDST, MSD.DESCRICAO AS NMMOVSTATUSDST, MA.SITUACAO ");

                    sqlFrom.AppendLine("POSMOVACAO MA ");
                    // All three joins are inner joins. An action whose type or either status has
                    // no matching row is left out of the result.
                    sqlFrom.AppendLine("INNER JOIN POSMOVTIPO MT ON MA.IDMOVTIPO = MT.IDMOVTIPO ");
                    sqlFrom.AppendLine("INNER JOIN POSMOVSTATUS MSO ON MA.IDMOVSTATUSORG = MSO.IDMOVSTATUS ");
                    sqlFrom.AppendLine("INNER JOIN POSMOVSTATUS MSD ON MA.IDMOVSTATUSDST = MSD.IDMOVSTATUS ");

                    // The same filled table passed in is the one returned below.
                    READ.Pesquisar(tb, sqlFrom.ToString(), listaDeCampos, sqlCampos.ToString(), "MA.DESCRICAO", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    //Retorna as linhas encontradas na pesquisa
                    return tb;
                }
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        public ListItem[] GetListaPOSMovAcao(String idMovAcao, String nome, String idMovTipo, String situacao)
        {
            try
            {
                // Passes its filters straight to GetPOSMovAcao, with the nome argument used as the
                // description filter. The list items come from the IDMOVACAO and DESCRICAO
                // columns.
                return Utilitarios.MontaListaDropDown(GetPOSMovAcao(idMovAcao, nome, idMovTipo, situacao), "IDMOVACAO", "DESCRICAO");
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        /// <summary>
        /// Deletes the given row. The caller supplies hostname and urlPagina for the audit, because
        /// no Page is available here and Utilitarios.Gravar receives null.
        /// </summary>
        public void Excluir(DsPOSMOVACAO.POSMOVACAORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    // Declared outside the try so the catch can tell whether BeginTransaction was
                    // reached. If Open or the audit call throws, trans is still null and no
                    // rollback is tried.
                    OleDbTransaction trans = null;
                    try
                    {
                        //Abre a Conexão
                        conn.Open();

                        //Auditoria
                        int idFuncionalidade = 14;
                        AUDITORIA audit = new AUDITORIA();
                        // The audit parameters are set on the connection before the transaction
                        // starts, with functionality code 14, the same value used by every write here.
                        audit.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, idFuncionalidade);

                        //Inicia a transação
                        trans = conn.BeginTransaction();
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, conn, trans);
                        // Commit happens only after Utilitarios.Gravar returns without throwing.
                        trans.Commit();
                    }
                    catch (Exception e)
                    {
                        if (trans != null) trans.Rollback();
                        // The exception is wrapped again by the outer catch, so the caller sees a
                        // plain Exception with the original message and loses the original type
                        // and stack.
                        throw new Exception(e.Message);
                    }
                }
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }
   
        /// <summary>
        /// Builds an empty row from a fresh table and gives it, with the page, to
        /// Utilitarios.ValidaPreenchimento. The message it returns is passed back through msg.
        /// There is no outer catch, so errors leave as the inner catch rethrows them.
        /// </summary>
        public void Gravar(Page pagina, String idEmpresaLogada, String idUsuarioLogado, String siglaModulo, AcoesPagina acao, ref String msg)
        {
            DsPOSMOVACAO.POSMOVACAODataTable dt = new DsPOSMOVACAO.POSMOVACAODataTable();
            DataRow dr = dt.NewRow();

            //Fazer as validações dos dados
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);

            // Any non-empty validation message skips the database work entirely, and msg tells the
            // caller why.
            if (msg == string.Empty)
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction trans = null;
                    try
                    {
                        //Abre a Conexão
                        conn.Open();

                        //Auditoria
                        int idFuncionalidade = 14;
                        AUDITORIA audit = new AUDITORIA();
                        // Hostname and URL come from pagina.Request, so unlike Excluir this path
                        // needs a non-null page.
                        audit.SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, idFuncionalidade);

                        //Inicia a transação
                        trans = conn.BeginTransaction();

                        //Grava as alterações do usuario que esta logado
                        Utilitarios.Gravar(pagina, dr, acao, conn, trans);
                        trans.Commit();
                    }
                    catch (Exception e)
                    {
                        if (trans != null) trans.Rollback();
                        throw new Exception(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the configuration rows, filtered by action id and by IDAGENTETIPOUSU, both
        /// matched with igualA as decimals.
        /// </summary>
        public DsPOSMOVACAO.POSMOVACAOCFGDataTable GetPOSMovAcaoCfg(String idMovAcao, String idAgenteTipoUsu)
        {
            try
            {
                using (DsPOSMOVACAO.POSMOVACAOCFGDataTable tb = new DsPOSMOVACAO.POSMOVACAOCFGDataTable())
                {
                    //Campos da pesquisa em tela
                    READ.CamposPesq2 listaDeCampos = new READ.CamposPesq2(2);
                    listaDeCampos.ListaCampos[0].NomeCampo = "MACF.IDMOVACAO"; listaDeCampos.ListaCampos[0].NomeParametro = "idmovacao"; listaDeCampos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo; listaDeCampos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA; listaDeCampos.ListaCampos[0].ValorPesquisa = idMovAcao;
                                       
                    listaDeCampos.ListaCampos[1].NomeCampo = "MACF.IDAGENTETIPOUSU"; listaDeCampos.ListaCampos[1].NomeParametro = "idAgenteTipousu"; listaDeCampos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo; listaDeCampos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA; listaDeCampos.ListaCampos[1].ValorPesquisa = idAgenteTipoUsu;

                    StringBuilder sqlCampos = new StringBuilder();
                    StringBuilder sqlFrom = new StringBuilder();
                    sqlCampos.AppendLine("MACF.IDMOVACAO, MA.DESCRICAO AS NMMOVACAO, ");
                    sqlCampos.AppendLine("MACF.IDAGENTETIPOUSU, ATU.NOME AS NMAGENTETIPOUSU, ");
                    sqlCampos.AppendLine("MACF.IDAGENTETIPOORG, ATO.NOME AS NMAGENTETIPOORG, ");
                    sqlCampos.AppendLine("MACF.IDAGENTETIPODST, ATD.NOME AS NMAGENTETIPODST,  ");
                    sqlCampos.AppendLine("MACF.IDLOCALTIPOORG, LTO.NOME AS NMLOCALTIPOORG, ");
                    sqlCampos.AppendLine("MACF.IDLOCALTIPODST, LTD.NOME AS NMLOCALTIPODST,  ");
                    // The parent action's type and its origin and destination status ids are also
                    // returned, taken from the joined POSMOVACAO row.
                    sqlCampos.AppendLine("MACF.AGENTEORGEHUSU, MACF.AGENTEDSTEHUSU, MA.IDMOVTIPO, MA.IDMOVSTATUSORG, MA.IDMOVSTATUSDST ");

                    sqlFrom.AppendLine("POSMOVACAOCFG MACF ");
                    // Only the action and the user agent type use inner joins, so both must exist.
                    // The origin and destination agent and local types use LEFT JOIN, so their ids
                    // may be null and their NM columns then come back null.
                    sqlFrom.AppendLine("INNER JOIN POSMOVACAO MA ON MACF.IDMOVACAO = MA.IDMOVACAO ");
                    sqlFrom.AppendLine("INNER JOIN POSAGENTETIPO ATU ON MACF.IDAGENTETIPOUSU = ATU.IDAGENTETIPO ");
                    sqlFrom.AppendLine("LEFT JOIN POSAGENTETIPO ATO ON MACF.IDAGENTETIPOORG = ATO.IDAGENTETIPO ");
                    sqlFrom.AppendLine("LEFT JOIN POSAGENTETIPO ATD ON MACF.IDAGENTETIPODST = ATD.IDAGENTETIPO ");
                    sqlFrom.AppendLine("LEFT JOIN POSLOCALTIPO LTO ON MACF.IDLOCALTIPOORG = LTO.IDLOCALTIPO ");
                    sqlFrom.AppendLine("LEFT JOIN POSLOCALTIPO LTD ON MACF.IDLOCALTIPODST = LTD.IDLOCALTIPO ");
                    
                    READ.Pesquisar(tb, sqlFrom.ToString(), listaDeCampos, sqlCampos.ToString(), "MACF.IDMOVACAO", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    //Retorna as linhas encontradas na pesquisa
                    return tb;
                }
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        /// <summary>
        /// Same open, audit, transaction, delete and commit order as Excluir, applied to a
        /// configuration row.
        /// </summary>
        public void ExcluirCfg(DsPOSMOVACAO.POSMOVACAOCFGRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction trans = null;
                    try
                    {
                        //Abre a Conexão
                        conn.Open();

                        //Auditoria
                        int idFuncionalidade = 14;
                        AUDITORIA audit = new AUDITORIA();
                        audit.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, idFuncionalidade);

                        //Inicia a transação
                        trans = conn.BeginTransaction();
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, conn, trans);
                        trans.Commit();
                    }
                    catch (Exception e)
                    {
                        if (trans != null) trans.Rollback();
                        throw new Exception(e.Message);
                    }
                }
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        /// <summary>
        /// Mirrors Gravar, but validates and writes a row of the configuration table. A non-empty
        /// msg means nothing was written.
        /// </summary>
        public void GravarCfg(Page pagina, String idEmpresaLogada, String idUsuarioLogado, String siglaModulo, AcoesPagina acao, ref String msg)
        {
            DsPOSMOVACAO.POSMOVACAOCFGDataTable dt = new DsPOSMOVACAO.POSMOVACAOCFGDataTable();
            DataRow dr = dt.NewRow();

            //Fazer as validações dos dados
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);

            if (msg == string.Empty)
            {
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction trans = null;
                    try
                    {
                        //Abre a Conexão
                        conn.Open();

                        //Auditoria
                        int idFuncionalidade = 14;
                        AUDITORIA audit = new AUDITORIA();
                        audit.SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, idFuncionalidade);

                        //Inicia a transação
                        trans = conn.BeginTransaction();

                        //Grava as alterações do usuario que esta logado
                        Utilitarios.Gravar(pagina, dr, acao, conn, trans);
                        trans.Commit();
                    }
                    catch (Exception e)
                    {
                        if (trans != null) trans.Rollback();
                        throw new Exception(e.Message);
                    }
                }
            }
        }

    }
}
