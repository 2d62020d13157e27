/*
 * Queries and saves schedule rows and the agent assignments under them. Each SELECT is built from
 * a column list, a join list and filter descriptors passed to READ.Pesquisar, which fills a typed
 * DataTable. GetPOSEscala feeds GetListaPOSEscala, while GetPOSEscalaRel and GetPOSEscalaAgente
 * both read POSESCALAAGENTE with different joins and region rules. Excluir and Gravar open their
 * own OleDb connection, set audit parameters on it, then run Utilitarios.Gravar inside a
 * transaction they commit or roll back. GravarEscalaAgente instead works inside an Oracle
 * connection and transaction owned by its caller. Most failures are rethrown as a new plain
 * Exception holding only the original message.
 */
namespace RedeVendaPos.Classes.PosEscala
{
    using Utils.Classes;
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.OracleClient;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using ControleAcesso.Classes.Auditoria;

    /// <summary>
    /// Holds no fields, so every call stands alone and reads its connection string from
    /// configuration itself.
    /// </summary>
    public class POSESCALA
    {
        /// <summary>
        /// Builds five filters, one per argument: id, description, agent type, weekday and status.
        /// The description uses the contem match and the other four use igualA, each with its own
        /// parameter name. Rows come back ordered by weekday, then by stored start time.
        /// </summary>
        public RedeVendaPos.DsPOSESCALA.POSESCALADataTable GetPOSEscala(
            string idEscala, string descricao, string idAgenteTipo, string diaSem, string situacao)
        {
            try
            {
                using (RedeVendaPos.DsPOSESCALA.POSESCALADataTable dt = new DsPOSESCALA.POSESCALADataTable())
                {
                    // CamposPesq2(5) sizes ListaCampos, so the indexes 0 to 4 set below must stay
                    // within that count.
                    READ.CamposPesq2 camposPesq2 = new READ.CamposPesq2(5);
                    camposPesq2.ListaCampos[0].NomeCampo = "E.IDESCALA";
                    camposPesq2.ListaCampos[0].NomeParametro = "idescala";
                    camposPesq2.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[0].ValorPesquisa = idEscala;
                    camposPesq2.ListaCampos[1].NomeCampo = "E.DESCRICAO";
                    camposPesq2.ListaCampos[1].NomeParametro = "descricao";
                    camposPesq2.ListaCampos[1].TipoCampo = READ.DomTipoCampo.stringCampo;
                    camposPesq2.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.contem;
                    camposPesq2.ListaCampos[1].ValorPesquisa = descricao;
                    camposPesq2.ListaCampos[2].NomeCampo = "E.IDAGENTETIPO";
                    camposPesq2.ListaCampos[2].NomeParametro = "idagentetipo";
                    camposPesq2.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[2].ValorPesquisa = idAgenteTipo;
                    camposPesq2.ListaCampos[3].NomeCampo = "E.DIASEM";
                    camposPesq2.ListaCampos[3].NomeParametro = "diasem";
                    camposPesq2.ListaCampos[3].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[3].ValorPesquisa = diaSem;
                    camposPesq2.ListaCampos[4].NomeCampo = "E.SITUACAO";
                    camposPesq2.ListaCampos[4].NomeParametro = "situacao";
                    camposPesq2.ListaCampos[4].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[4].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[4].ValorPesquisa = situacao;
                    StringBuilder CampoPesquisa = new StringBuilder();
                    StringBuilder NomeTabela = new StringBuilder();
                    CampoPesquisa.AppendLine("E.IDESCALA, E.DESCRICAO, E.IDAGENTETIPO, AT.NOME AS NMAGENTETIPO, E.DIASEM, ");
                    // Maps the weekday code to a label: 0 gives FERIADO and 1 to 7 give DOM to
                    // SAB. There is no ELSE, so any other code, such as 9, yields NULL here, while
                    // the report query shows it as SAB.
                    CampoPesquisa.AppendLine("CASE WHEN E.DIASEM = 0 THEN 'FERIADO' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 1 THEN 'DOM' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 2 THEN 'SEG' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 3 THEN 'TER' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 4 THEN 'QUA' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 5 THEN 'QUI' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 6 THEN 'SEX' ");
                    CampoPesquisa.AppendLine("     WHEN E.DIASEM = 7 THEN 'SAB' ");
                    CampoPesquisa.AppendLine("       END AS NMDIASEM, ");
                    // Splits a stored time into hours and minutes from characters 1-2 and 3-4, so
                    // a HORAINI of '0830' becomes '08:30'.
                    CampoPesquisa.AppendLine("SUBSTR(E.HORAINI, 1, 2) || ':' || SUBSTR(E.HORAINI, 3, 2) AS HORAINI,");
                    CampoPesquisa.AppendLine("SUBSTR(E.HORAFIM, 1, 2) || ':' || SUBSTR(E.HORAFIM, 3, 2) AS HORAFIM,");
                    CampoPesquisa.AppendLine("E.SITUACAO ");
                    NomeTabela.AppendLine("POSESCALA E ");
                    // Because this is an inner join, a schedule whose agent type has no
                    // POSAGENTETIPO row is left out of the result.
                    NomeTabela.AppendLine("INNER JOIN POSAGENTETIPO AT ON E.IDAGENTETIPO = AT.IDAGENTETIPO ");
                    // If the "ConnectionString" entry is missing, the indexer returns null and
                    // reading ConnectionString throws NullReferenceException, which the catch
                    // below rewraps.
                    string strConexao = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                    READ.Pesquisar(dt,
                                NomeTabela.ToString(),
                                camposPesq2,
                                CampoPesquisa.ToString(),
                                "E.DIASEM, E.HORAINI",
                                null,
                                strConexao);
                    return dt;
                }
            }
            catch (Exception er)
            {
                // Rewraps the failure as a plain Exception with the same message, so the original
                // type, stack and inner exception do not reach the caller.
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Runs the same five-filter query and turns its rows into list items built from the
        /// IDESCALA and DESCRICAO columns, so the list follows GetPOSEscala's filters and order.
        /// </summary>
        public System.Web.UI.WebControls.ListItem[] GetListaPOSEscala(string idEscala,
            string descricao, string idAgenteTipo, string diaSem, string situacao)
        {
            try
            {
                DsPOSESCALA.POSESCALADataTable dt = GetPOSEscala(idEscala, descricao, idAgenteTipo, diaSem, situacao);
                return Utilitarios.MontaListaDropDown(dt, "IDESCALA", "DESCRICAO");
            }
            catch (Exception er)
            {
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Returns report rows, one per agent assignment of the given schedule, filtered only by
        /// PE.IDESCALA. The schedule's agent type, weekday, status and time texts are repeated on
        /// every row.
        /// </summary>
        public RedeVendaPos.DsPOSESCALA.POSESCALARELDataTable GetPOSEscalaRel(string idEscala)
        {
            try
            {
                using (RedeVendaPos.DsPOSESCALA.POSESCALARELDataTable
                    dt = new RedeVendaPos.DsPOSESCALA.POSESCALARELDataTable())
                {
                    READ.CamposPesq2 camposPesq2 = new READ.CamposPesq2(1);
                    camposPesq2.ListaCampos[0].NomeCampo = "PE.IDESCALA";
                    camposPesq2.ListaCampos[0].NomeParametro = "idescala";
                    camposPesq2.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[0].ValorPesquisa = idEscala;

                    StringBuilder CampoPesquisa = new StringBuilder();
                    StringBuilder NomeTabela = new StringBuilder();

                    CampoPesquisa.AppendLine("PE.IDESCALA, ");
                    CampoPesquisa.AppendLine("PE.DESCRICAO AS DESCESCALA, ");
                    CampoPesquisa.AppendLine("AT.NOME AS NOMEAGENTETIPO, ");
                    // Unlike the list query, this CASE ends in ELSE, so every code outside 0 to 6,
                    // NULL included, is shown as SAB.
                    CampoPesquisa.AppendLine("CASE ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 0 THEN 'FERIADO' ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 1 THEN 'DOM' ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 2 THEN 'SEG' ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 3 THEN 'TER' ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 4 THEN 'QUA' ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 5 THEN 'QUI' ");
                    CampoPesquisa.AppendLine("     WHEN PE.DIASEM = 6 THEN 'SEX' ");
                    CampoPesquisa.AppendLine("     ELSE 'SAB' ");
                    CampoPesquisa.AppendLine("END AS DIASEM, ");
                    CampoPesquisa.AppendLine("CASE WHEN PE.SITUACAO = 1 THEN 'ATIVA' ELSE 'INATIVA' END SITESCALA, ");
                    CampoPesquisa.AppendLine("SUBSTR(PE.HORAINI, 1, 2) || ':' || SUBSTR(PE.HORAINI, 3, 2) AS HORAINIESCALA, ");
                    CampoPesquisa.AppendLine("SUBSTR(PE.HORAFIM, 1, 2) || ':' || SUBSTR(PE.HORAFIM, 3, 2) AS HORAFIMESCALA, ");
                    // When the assignment has no region of its own, the region comes from its
                    // local through PRL; otherwise it is the assignment's region PR. When both are
                    // set, the assignment's own region wins.
                    CampoPesquisa.AppendLine("CASE WHEN PEA.IDREGIAO IS NULL THEN PRL.NOME ELSE PR.NOME END AS REGIAO, ");
                    CampoPesquisa.AppendLine("PL.NOME AS LOCAL, ");
                    CampoPesquisa.AppendLine("P.NOMEPESSOA AS AGENTE, ");
                    CampoPesquisa.AppendLine("SUBSTR(PEA.HORAINI, 1, 2) || ':' || SUBSTR(PEA.HORAINI, 3, 2) AS HORAINI, ");
                    CampoPesquisa.AppendLine("SUBSTR(PEA.HORAFIM, 1, 2) || ':' || SUBSTR(PEA.HORAFIM, 3, 2) AS HORAFIM, ");
                    CampoPesquisa.AppendLine("CASE WHEN PEA.SITUACAO = 1 THEN 'ATIVO' ELSE 'INATIVO' END SITAGENTE, ");
                    // Built the same way as KEYFIELD in GetPOSEscalaAgente, so the same schedule
                    // and agent pair gives the same key text in both tables.
                    CampoPesquisa.AppendLine("TO_CHAR(PEA.IDESCALA) || '-' || TO_CHAR(PEA.IDAGENTE) AS KEYFIELD ");

                    NomeTabela.AppendLine("POSESCALAAGENTE PEA ");
                    // AppendLine ends each fragment with a newline, which keeps this line, with no
                    // trailing space, apart from the next JOIN.
                    NomeTabela.AppendLine("INNER JOIN POSESCALA PE ON PEA.IDESCALA = PE.IDESCALA");
                    NomeTabela.AppendLine("INNER JOIN POSAGENTETIPO AT ON PE.IDAGENTETIPO = AT.IDAGENTETIPO ");
                    // The inner joins drop assignments whose agent or person row is missing. The
                    // three LEFT JOINs keep rows with no local or region and leave those names
                    // NULL.
                    NomeTabela.AppendLine("INNER JOIN POSAGENTE PA ON PEA.IDAGENTE = PA.IDAGENTE ");
                    NomeTabela.AppendLine("INNER JOIN PESSOA P ON PA.IDPESSOA = P.IDPESSOA ");
                    NomeTabela.AppendLine("LEFT JOIN POSLOCAL PL ON PEA.IDLOCAL = PL.IDLOCAL ");
                    NomeTabela.AppendLine("LEFT JOIN POSREGIAO PR ON PEA.IDREGIAO = PR.IDREGIAO ");
                    NomeTabela.AppendLine("LEFT JOIN POSREGIAO PRL ON PL.IDREGIAO = PRL.IDREGIAO ");

                    //CARREGA STRING DE CONEXÃO COM O BANCO
                    string strConexao = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;

                    // Sorts by schedule, then by the assignment's own region id, then by the
                    // local's region id, local name and assignment start time, so rows are grouped
                    // by region before local.
                    READ.Pesquisar(dt,
                                NomeTabela.ToString(),
                                camposPesq2,
                                CampoPesquisa.ToString(),
                                "PE.IDESCALA, PR.IDREGIAO, PRL.IDREGIAO, PL.NOME, PEA.HORAINI",
                                null,
                                strConexao);

                    return dt;
                }
            }
            catch (Exception er)
            {
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Deletes the given schedule row by calling Utilitarios.Gravar with no page and the
        /// Excluir action, inside one transaction on a new connection. Hostname and URL come from
        /// the caller here, whereas Gravar reads them from the page request.
        /// </summary>
        public void Excluir(DsPOSESCALA.POSESCALARow dr, string idEmpresaLogada, string idUsuarioLogado,
            string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                string strConexao = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                using (OleDbConnection cnx = new OleDbConnection(strConexao))
                {
                    // Declared before the try so the catch can tell whether BeginTransaction was
                    // reached. A failure in Open or in the audit setup leaves it null, and nothing
                    // is rolled back.
                    OleDbTransaction tran = null;
                    try
                    {
                        cnx.Open();

                        //SETAR PARAMETROS DA AUDITORIA ANTES DA TRANSAÇÃO ... ISNERTS/UPDATES/DELETES
                        int idFuncionalidade = 11;
                        // The audit parameters are set on cnx itself, so this step only works
                        // after Open has succeeded.
                        AUDITORIA auditoria = new AUDITORIA();
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo,
                                hostname, urlPagina, "s", cnx, idFuncionalidade);

                        tran = cnx.BeginTransaction();

                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, cnx, tran);

                        // Commit is the last step, so if Gravar throws, the catch rolls the whole
                        // change back.
                        tran.Commit();
                    }
                    catch (Exception erro)
                    {
                        if (tran != null)
                            tran.Rollback();
                        // The outer handler catches this rethrow and wraps it once more, still
                        // keeping only the message.
                        throw new Exception(erro.Message);
                    }
                }

            }
            catch (Exception er)
            {
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Saves one schedule from the page's fields. A fresh row is made from POSESCALADataTable's
        /// schema and passed with the page to ValidaPreenchimento, whose returned text goes to msg.
        /// Only an empty string lets the save run, so a non-empty msg means nothing was written and
        /// no exception was thrown.
        /// </summary>
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado,
            string siglaModulo, AcoesPagina acao, ref string msg)
        {
            RedeVendaPos.DsPOSESCALA.POSESCALADataTable dt = new DsPOSESCALA.POSESCALADataTable();
            DataRow dr;
            dr = dt.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            if (msg == string.Empty)
            {
                string strConexao = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
                using (OleDbConnection cnx = new OleDbConnection(strConexao))
                {
                    OleDbTransaction tran = null;
                    try
                    {
                        cnx.Open();
                        //SETAR PARAMETROS DA AUDITORIA ANTES DA TRANSAÇÃO ... ISNERTS/UPDATES/DELETES
                        int idFuncionalidade = 11;
                        AUDITORIA auditoria = new AUDITORIA();
                        // Hostname and URL come from pagina.Request, so pagina must carry a live
                        // request. The caller's acao decides what Utilitarios.Gravar does with the
                        // row.
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo,
                                pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", cnx, idFuncionalidade);

                        tran = cnx.BeginTransaction();

                        Utilitarios.Gravar(pagina, dr, acao, cnx, tran);

                        tran.Commit();
                    }
                    catch (Exception erro)
                    {
                        if (tran != null)
                            tran.Rollback();
                        // There is no outer handler here, so this message-only Exception reaches
                        // the caller directly. Errors from ValidaPreenchimento, which sits outside
                        // the try, keep their own type.
                        throw new Exception(erro.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Lists agent assignments filtered by schedule, agent and status, all with igualA. Rows
        /// are ordered by schedule, direct region name, local's region name, local name and agent
        /// name.
        /// </summary>
        public RedeVendaPos.DsPOSESCALA.POSESCALAAGENTEDataTable GetPOSEscalaAgente(
            string idEscala, string idAgente, string situacao)
        {
            try
            {
                using (RedeVendaPos.DsPOSESCALA.POSESCALAAGENTEDataTable dt = new DsPOSESCALA.POSESCALAAGENTEDataTable())
                {
                    READ.CamposPesq2 camposPesq2 = new READ.CamposPesq2(3);
                    camposPesq2.ListaCampos[0].NomeCampo = "EA.IDESCALA";
                    camposPesq2.ListaCampos[0].NomeParametro = "idescala";
                    camposPesq2.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[0].ValorPesquisa = idEscala;
                    camposPesq2.ListaCampos[1].NomeCampo = "EA.IDAGENTE";
                    camposPesq2.ListaCampos[1].NomeParametro = "idagente";
                    camposPesq2.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[1].ValorPesquisa = idAgente;
                    camposPesq2.ListaCampos[2].NomeCampo = "EA.SITUACAO";
                    camposPesq2.ListaCampos[2].NomeParametro = "situacao";
                    camposPesq2.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    camposPesq2.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    camposPesq2.ListaCampos[2].ValorPesquisa = situacao;
                    StringBuilder CampoPesquisa = new StringBuilder();
                    StringBuilder NomeTabela = new StringBuilder();
                                        
                    CampoPesquisa.AppendLine("EA.IDESCALA, EA.IDAGENTE, P.NOMEPESSOA AS NMAGENTE, EA.IDLOCAL, L.NOME AS NMLOCAL, EA.IDREGIAO, ");
                    // The region name prefers the local's region whenever a local is set and falls
                    // back to the assignment's own region. The report query chooses the other way
                    // round, so a row with both set can show different regions in the two results.
                    CampoPesquisa.AppendLine("CASE WHEN EA.IDLOCAL IS NOT NULL THEN RL.NOME ELSE R.NOME END AS NMREGIAO, EA.SITUACAO, ");
                    CampoPesquisa.AppendLine("SUBSTR(EA.HORAINI, 1, 2) || ':' || SUBSTR(EA.HORAINI, 3, 2) AS HORAINI,");
                    CampoPesquisa.AppendLine("SUBSTR(EA.HORAFIM, 1, 2) || ':' || SUBSTR(EA.HORAFIM, 3, 2) AS HORAFIM,");
                    // The key joins the two ids with a dash, as in the report query: schedule 12
                    // with agent 345 gives "12-345", apart from schedule 123 with agent 45.
                    CampoPesquisa.AppendLine("TO_CHAR(EA.IDESCALA) || '-' || TO_CHAR(EA.IDAGENTE) AS KEYFIELD");

                    // Append adds no separator, so each fragment must keep its trailing space or
                    // the joins would run together.
                    NomeTabela.Append("POSESCALAAGENTE EA ");
                    NomeTabela.Append("INNER JOIN POSAGENTE AG ON EA.IDAGENTE = AG.IDAGENTE ");
                    NomeTabela.Append("INNER JOIN PESSOA P ON AG.IDPESSOA = P.IDPESSOA ");
                    NomeTabela.Append("LEFT JOIN POSLOCAL L ON EA.IDLOCAL = L.IDLOCAL ");
                    NomeTabela.Append("LEFT JOIN POSREGIAO R ON EA.IDREGIAO = R.IDREGIAO ");
                    NomeTabela.Append("LEFT JOIN POSREGIAO RL ON L.IDREGIAO = RL.IDREGIAO ");
                    //CARREGA STRING DE CONEXÃO COM O BANCO
                    string strConexao = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString;

                    READ.Pesquisar(dt,
                                NomeTabela.ToString(),
                                camposPesq2,
                                CampoPesquisa.ToString(),
                                "EA.IDESCALA, R.NOME, RL.NOME, L.NOME, P.NOMEPESSOA",
                                null,
                                strConexao);

                    return dt;
                }
            }
            catch (Exception er)
            {
                throw new Exception(er.Message);
            }
        }

        /// <summary>
        /// Writes a table of assignment rows through Utilitarios.Gravar on the caller's Oracle
        /// connection and transaction, with false passed through as given. Nothing is opened,
        /// committed or rolled back here, so the caller owns those steps.
        /// </summary>
        public void GravarEscalaAgente(DataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                Utilitarios.Gravar(dt, cnx, tran, false);

            }
            catch (Exception er)
            {
                // Rewraps the failure with only its message, so a caller that rolls back on
                // failure still sees the error text but not its original type.
                throw new Exception(er.Message);
            }
        }        
    }
}
