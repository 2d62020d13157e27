/*
 * Reads and updates POS movement records (POSMOV) and their history entries (POSMOVHIST) in an
 * Oracle database. Each read method builds a list of equality filters plus SELECT-list and FROM
 * text, then hands them to READ.Pesquisar with the connection string named "ConnectionString" to
 * fill a typed DsPOSMOV table. The write methods take the caller's connection and transaction and
 * pass a typed row to Utilitarios.Gravar, so committing or rolling back is up to the caller.
 * Alterar first loads the current movement through GetPOSMov, then overwrites its status,
 * location, agent and pouch number. The class has no fields, so calls share no state and need no
 * set order.
 */
using System;
using System.Data.OracleClient;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Web.UI;
using Utils.Classes;

namespace RedeVendaPos.Classes.PosMov
{
    /// <summary>
    /// Classe de acesso a dados da tabela POSMOV
    /// </summary>
    public class POSMOV
    {

        /// <summary>
        /// Retorna os dados de um ou mais movimentos da tabela POSMOV
        /// </summary>
        /// <param name="idMov">Id do movimento desejado</param>
        /// <returns>Dataset fortemente tipado com os dados solicitados</returns>
        public DsPOSMOV.POSMOVDataTable GetPOSMov(string idMov, string idMovTipo, string idMovStatus, string idLocal, string idAgente, string numMalote)
        {
            try
            {
                // The typed table is filled by READ.Pesquisar and returned as the result.
                using (DsPOSMOV.POSMOVDataTable dt = new DsPOSMOV.POSMOVDataTable())
                {
                    // Six filter slots, one per method parameter. Each slot gets a column name, a
                    // bind name, a value type, the comparison and the text value, all in the same
                    // index order.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(6);
                    campos.ListaCampos[0].NomeCampo = "M.IDMOV";
                    campos.ListaCampos[0].NomeParametro = "idmov";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    // Every filter here compares by equality (igualA). Alterar passes null for
                    // every filter except idMov.
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idMov;

                    campos.ListaCampos[1].NomeCampo = "M.IDMOVTIPO";
                    campos.ListaCampos[1].NomeParametro = "idmovtipo";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[1].ValorPesquisa = idMovTipo;

                    campos.ListaCampos[2].NomeCampo = "M.IDMOVSTATUS";
                    campos.ListaCampos[2].NomeParametro = "idmovstatus";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = idMovStatus;

                    campos.ListaCampos[3].NomeCampo = "M.IDLOCAL";
                    campos.ListaCampos[3].NomeParametro = "idlocal";
                    campos.ListaCampos[3].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[3].ValorPesquisa = idLocal;

                    campos.ListaCampos[4].NomeCampo = "M.IDAGENTE";
                    campos.ListaCampos[4].NomeParametro = "idagente";
                    campos.ListaCampos[4].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[4].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[4].ValorPesquisa = idAgente;

                    campos.ListaCampos[5].NomeCampo = "M.NUMMALOTE";
                    campos.ListaCampos[5].NomeParametro = "nummalote";
                    // NUMMALOTE is the only filter marked stringCampo; the other five are marked
                    // decimalCampo, even though their values also arrive as text.
                    campos.ListaCampos[5].TipoCampo = READ.DomTipoCampo.stringCampo;
                    campos.ListaCampos[5].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[5].ValorPesquisa = numMalote;

                    // The select list and the FROM clause are built separately because
                    // READ.Pesquisar takes them as separate arguments.
                    StringBuilder colunas = new StringBuilder();
                    StringBuilder from = new StringBuilder();

                    colunas.AppendLine("M.IDMOV, ");
                    colunas.AppendLine("M.IDMOVTIPO, ");
                    // Each code column comes with its description, read from the joined lookup
                    // table under an NM... alias.
                    colunas.AppendLine("MT.DESCRICAO AS NMMOVTIPO, ");
                    colunas.AppendLine("M.IDMOVSTATUS, ");
                    colunas.AppendLine("MS.DESCRICAO AS NMMOVSTATUS, ");
                    colunas.AppendLine("M.IDLOCAL, ");
                    colunas.AppendLine("L.NOME AS NMLOCAL, ");
                    colunas.AppendLine("M.IDAGENTE, ");
                    colunas.AppendLine("P.NOMEPESSOA AS NMAGENTE, ");
                    colunas.AppendLine("M.NUMMALOTE,  ");
                    colunas.AppendLine("B.IDBOLETO,  ");
                    colunas.AppendLine("B.NOSSONUMERO,  ");
                    // DESCMOV gives each row a label. If a pouch number exists it is used as it
                    // is. Otherwise the linked slip's nosso número plus its emission time
                    // ('DD/MM/YYYY HH24:MI') is used. Otherwise the linked withdrawal's time and
                    // value are used.
                    colunas.AppendLine("CASE WHEN M.NUMMALOTE IS NULL THEN ");
                    colunas.AppendLine("     CASE WHEN B.NOSSONUMERO IS NOT NULL THEN ");
                    colunas.AppendLine("         B.NOSSONUMERO || ' - ' || TO_CHAR(B.DATAEMISSAO, 'DD/MM/YYYY HH24:MI') ");
                    colunas.AppendLine("         ELSE ");
                    // FM drops the padding that the number mask would add, so a withdrawal value
                    // of 150.5 prints as '150.50'. The time and the value are joined by ' - '.
                    colunas.AppendLine("         TO_CHAR(SG.DATA, 'DD/MM/YYYY HH24:MI') || ' - ' || TO_CHAR(SG.VALOR, 'FM9999999.90') ");
                    colunas.AppendLine("     END ");
                    colunas.AppendLine("ELSE M.NUMMALOTE END DESCMOV ");

                    from.AppendLine("POSMOV M ");
                    // INNER joins: a movement is returned only when rows exist for both its type
                    // and its status.
                    from.AppendLine("INNER JOIN POSMOVTIPO MT ON M.IDMOVTIPO = MT.IDMOVTIPO ");
                    from.AppendLine("INNER JOIN POSMOVSTATUS MS ON M.IDMOVSTATUS = MS.IDMOVSTATUS ");
                    // LEFT joins keep movements with no location or agent; the name columns are
                    // then null.
                    from.AppendLine("LEFT JOIN  POSLOCAL L ON M.IDLOCAL = L.IDLOCAL ");
                    from.AppendLine("LEFT JOIN  POSAGENTE A ON M.IDAGENTE = A.IDAGENTE ");
                    from.AppendLine("LEFT JOIN  PESSOA P ON A.IDPESSOA = P.IDPESSOA ");
                    // The slip and withdrawal links are LEFT joins, so a movement linked to
                    // several slips or withdrawals comes back once per combination. A movement
                    // with neither has null NOSSONUMERO and SG values.
                    from.AppendLine("LEFT JOIN POSMOVBOLETO MB ON M.IDMOV = MB.IDMOV ");
                    from.AppendLine("LEFT JOIN POSBOLETO B ON MB.IDBOLETO = B.IDBOLETO ");
                    from.AppendLine("LEFT JOIN POSMOVSANGRIA MSG ON M.IDMOV = MSG.IDMOV ");
                    from.AppendLine("LEFT JOIN POSSANGRIA SG ON MSG.IDSANGRIA = SG.IDSANGRIA ");

                    // Rows are ordered by pouch number, then nosso número, then withdrawal id. No
                    // extra WHERE text is passed (null).
                    READ.Pesquisar(dt, from.ToString(), campos, colunas.ToString(), "M.NUMMALOTE, B.NOSSONUMERO, SG.IDSANGRIA", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller as a new plain Exception carrying only the
                // message text, without the original exception type.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Altera os dados de um ou mais movimentos da tabela POSMOV
        /// </summary>
        /// <param name="idMov">Id do movimento</param>
        /// <param name="idMovStatus">Id do status do movimento</param>
        /// <param name="idLocal">Id do local onde o movimento está</param>
        /// <param name="idAgente">Id do agente com o movimento</param>
        /// <param name="numMalote">Numero do malote do movimento</param>
        /// <param name="cnx">Objeto de conexão com o banco de dados</param>
        /// <param name="tran">Objeto de transação com o banco de dados</param>
        public void Alterar(decimal idMov, decimal idMovStatus, decimal? idLocal, decimal? idAgente, String numMalote, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // The current row is loaded by id alone. This lookup is given the configured
                // connection string, not cnx or tran.
                DsPOSMOV.POSMOVDataTable dt = GetPOSMov(idMov.ToString(), null, null, null, null, null);
                // Only the first returned row is edited. If no row matches, indexing row 0 throws,
                // and the catch below rethrows that as a plain Exception.
                dt[0].IDMOVSTATUS = idMovStatus;
                // Each call overwrites location, agent and pouch number, and a null argument
                // writes a database null. A caller that only wants to change the status must pass
                // the current values back in.
                if (idLocal.HasValue)
                {
                    dt[0].IDLOCAL = idLocal.Value;
                }
                else
                {
                    dt[0].SetIDLOCALNull();
                }
                if (idAgente.HasValue)
                {
                    dt[0].IDAGENTE = idAgente.Value;
                }
                else
                {
                    dt[0].SetIDAGENTENull();
                }
                // Both null and "" clear the pouch number.
                if (!String.IsNullOrEmpty(numMalote))
                {
                    dt[0].NUMMALOTE = numMalote;
                }
                else
                {
                    dt[0].SetNUMMALOTENull();
                }
                // AcceptChanges marks the edited row as unchanged before it is handed to Gravar
                // with the Alterar action.
                dt.AcceptChanges();
                // The first argument to Gravar is null. The write runs on the caller's connection
                // and transaction, so it is committed only when the caller commits tran.
                Utilitarios.Gravar(null, dt[0], AcoesPagina.Alterar, cnx, tran);
            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with the same message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Retorna os dados do histórico de movimentações de uma ou mais malas
        /// </summary>
        /// <param name="idMov">Id do movimento desejado</param>
        /// <param name="idMovTipo">Id do tipo de movimento desejado</param>
        /// <param name="numMalote">Número do malote desejado</param>
        /// <param name="nossoNumero">Nosso Número da mala no formato REDECARD|ID|DATAHORA|VALOR</param>
        /// <returns>Dataset fortemente tipado com os dados solicitados</returns>
        public DsPOSMOV.POSMOVHISTDataTable GetPOSMovHist(string idMov, string idMovTipo, String numMalote, String nossoNumero)
        {
            try
            {
                using (DsPOSMOV.POSMOVHISTDataTable dt = new DsPOSMOV.POSMOVHISTDataTable())
                {
                    // Four equality filters. The first three are on history columns; the fourth is
                    // on the joined slip's nosso número.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(4);
                    campos.ListaCampos[0].NomeCampo = "MH.IDMOV";
                    campos.ListaCampos[0].NomeParametro = "idmov";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idMov;

                    campos.ListaCampos[1].NomeCampo = "MH.IDMOVTIPO";
                    campos.ListaCampos[1].NomeParametro = "idmovtipo";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[1].ValorPesquisa = idMovTipo;

                    campos.ListaCampos[2].NomeCampo = "MH.NUMMALOTE";
                    // Unlike the other bind names in this file, this one is camel-cased
                    // ("numMalote").
                    campos.ListaCampos[2].NomeParametro = "numMalote";
                    campos.ListaCampos[2].TipoCampo = READ.DomTipoCampo.stringCampo;
                    campos.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = numMalote;

                    campos.ListaCampos[3].NomeCampo = "B.NOSSONUMERO";
                    campos.ListaCampos[3].NomeParametro = "nossoNumero";
                    campos.ListaCampos[3].TipoCampo = READ.DomTipoCampo.stringCampo;
                    campos.ListaCampos[3].TipoPesquisa = READ.DomTipoPesq.igualA;
                    // Filtering by nosso número only matches history entries of movements that
                    // have a linked slip with that number.
                    campos.ListaCampos[3].ValorPesquisa = nossoNumero;

                    StringBuilder colunas = new StringBuilder();
                    StringBuilder from = new StringBuilder();

                    // Every agent, location and status appears as an id plus a display name, for
                    // both origin (ORG) and destination (DST).
                    colunas.AppendLine("MH.IDMOVHIST, MH.IDMOV, MH.DATAHORA, MH.IDAGENTE, PU.NOMEPESSOA AS NMAGENTE, MH.IDMOVTIPO, MT.DESCRICAO AS NMMOVTIPO, ");
                    colunas.AppendLine("MH.IDMOVACAO, MA.DESCRICAO AS NMMOVACAO, ");
                    colunas.AppendLine("MH.IDAGENTEORG, PORG.NOMEPESSOA AS NMAGENTEORG, ");
                    colunas.AppendLine("MH.IDAGENTEDST, PDST.NOMEPESSOA AS NMAGENTEDST, ");
                    colunas.AppendLine("MH.IDLOCALORG, LORG.NOME AS NMLOCALORG, ");
                    colunas.AppendLine("MH.IDLOCALDST, LDST.NOME AS NMLOCALDST, ");
                    colunas.AppendLine("MH.IDMOVSTATUSORG, SORG.DESCRICAO AS NMMOVSTATUSORG, ");
                    colunas.AppendLine("MH.IDMOVSTATUSDST, SDST.DESCRICAO AS NMMOVSTATUSDST, ");
                    colunas.AppendLine("MH.NUMMALOTE, MH.ESTORNO, MH.IDMOVHISTESTORNADO, B.NOSSONUMERO ");

                    from.AppendLine("POSMOVHIST MH ");
                    // The acting agent, its person record, the type, the action and both statuses
                    // are INNER joins. A history entry missing any of these rows is left out of
                    // the result.
                    from.AppendLine("INNER JOIN POSAGENTE AU ON MH.IDAGENTE = AU.IDAGENTE ");
                    from.AppendLine("INNER JOIN PESSOA PU ON AU.IDPESSOA = PU.IDPESSOA ");
                    from.AppendLine("INNER JOIN POSMOVTIPO MT ON MH.IDMOVTIPO = MT.IDMOVTIPO ");
                    from.AppendLine("INNER JOIN POSMOVACAO MA ON MH.IDMOVACAO = MA.IDMOVACAO ");
                    // POSMOVSTATUS is joined twice, under aliases SORG and SDST, so the origin and
                    // destination status descriptions can be read from the same table.
                    from.AppendLine("INNER JOIN POSMOVSTATUS SORG ON MH.IDMOVSTATUSORG = SORG.IDMOVSTATUS ");
                    from.AppendLine("INNER JOIN POSMOVSTATUS SDST ON MH.IDMOVSTATUSDST = SDST.IDMOVSTATUS ");
                    // Origin and destination agents and locations are optional. LEFT joins keep
                    // the entry and leave those names null.
                    from.AppendLine("LEFT JOIN POSAGENTE AORG ON MH.IDAGENTEORG = AORG.IDAGENTE ");
                    from.AppendLine("LEFT JOIN PESSOA PORG ON AORG.IDPESSOA = PORG.IDPESSOA ");
                    from.AppendLine("LEFT JOIN POSAGENTE ADST ON MH.IDAGENTEDST = ADST.IDAGENTE ");
                    from.AppendLine("LEFT JOIN PESSOA PDST ON ADST.IDPESSOA = PDST.IDPESSOA ");
                    from.AppendLine("LEFT JOIN POSLOCAL LORG ON MH.IDLOCALORG = LORG.IDLOCAL ");
                    from.AppendLine("LEFT JOIN POSLOCAL LDST ON MH.IDLOCALDST = LDST.IDLOCAL ");
                    // The slip join is only used for the nosso número filter and column; a
                    // movement with several linked slips repeats each history entry once per slip.
                    from.AppendLine("LEFT JOIN POSMOVBOLETO MB ON MH.IDMOV = MB.IDMOV ");
                    from.AppendLine("LEFT JOIN POSBOLETO B ON MB.IDBOLETO = B.IDBOLETO ");

                    // Entries are grouped by movement, newest entry first within each movement,
                    // assuming a higher IDMOVHIST means a later entry.
                    READ.Pesquisar(dt, from.ToString(), campos, colunas.ToString(), "MH.IDMOV, MH.IDMOVHIST DESC", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with the same message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Retorna os dados do histórico de movimentações de uma ou mais malas
        /// </summary>
        /// <param name="idMov">Id do movimento desejado</param>
        /// <param name="idAgente">Id do agente</param>
        /// <returns>Dataset fortemente tipado com os dados solicitados</returns>
        public DsPOSMOV.POSMOVHISTDataTable GetPOSMovHistLast(string idMov, string idAgente)
        {
            try
            {
                using (DsPOSMOV.POSMOVHISTDataTable dt = new DsPOSMOV.POSMOVHISTDataTable())
                {
                    // Two equality filters: movement and the agent who recorded the entry.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(2);
                    campos.ListaCampos[0].NomeCampo = "MH.IDMOV";
                    campos.ListaCampos[0].NomeParametro = "idmov";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idMov;

                    campos.ListaCampos[1].NomeCampo = "MH.IDAGENTE";
                    campos.ListaCampos[1].NomeParametro = "idagente";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA;
                    // The agent filter is checked against the latest entry itself, not against any
                    // earlier entry. Example: movement 10 has entries 5 (agent 1) and 8 (agent 2).
                    // A search with idAgente 1 returns nothing for movement 10, because entry 8 is
                    // the latest and belongs to agent 2.
                    campos.ListaCampos[1].ValorPesquisa = idAgente;

                    StringBuilder colunas = new StringBuilder();
                    StringBuilder from = new StringBuilder();
                    StringBuilder whereAdic = new StringBuilder();

                    colunas.AppendLine("MH.IDMOVHIST, MH.IDMOV, MH.DATAHORA, MH.IDAGENTE, PU.NOMEPESSOA AS NMAGENTE, MH.IDMOVTIPO, MT.DESCRICAO AS NMMOVTIPO, ");
                    colunas.AppendLine("MH.IDMOVACAO, MA.DESCRICAO AS NMMOVACAO, ");
                    colunas.AppendLine("MH.IDAGENTEORG, PORG.NOMEPESSOA AS NMAGENTEORG, ");
                    colunas.AppendLine("MH.IDAGENTEDST, PDST.NOMEPESSOA AS NMAGENTEDST, ");
                    colunas.AppendLine("MH.IDLOCALORG, LORG.NOME AS NMLOCALORG, ");
                    colunas.AppendLine("MH.IDLOCALDST, LDST.NOME AS NMLOCALDST, ");
                    colunas.AppendLine("MH.IDMOVSTATUSORG, SORG.DESCRICAO AS NMMOVSTATUSORG, ");
                    colunas.AppendLine("MH.IDMOVSTATUSDST, SDST.DESCRICAO AS NMMOVSTATUSDST, ");
                    // There is no slip join here, so NOSSONUMERO is selected as a literal NULL.
                    // This keeps the same column set that the POSMOVHIST typed table expects.
                    colunas.AppendLine("MH.NUMMALOTE, MH.ESTORNO, MH.IDMOVHISTESTORNADO, NULL AS NOSSONUMERO ");

                    from.AppendLine("POSMOVHIST MH ");
                    from.AppendLine("INNER JOIN POSAGENTE AU ON MH.IDAGENTE = AU.IDAGENTE ");
                    from.AppendLine("INNER JOIN PESSOA PU ON AU.IDPESSOA = PU.IDPESSOA ");
                    from.AppendLine("INNER JOIN POSMOVTIPO MT ON MH.IDMOVTIPO = MT.IDMOVTIPO ");
                    from.AppendLine("INNER JOIN POSMOVACAO MA ON MH.IDMOVACAO = MA.IDMOVACAO ");
                    from.AppendLine("INNER JOIN POSMOVSTATUS SORG ON MH.IDMOVSTATUSORG = SORG.IDMOVSTATUS ");
                    from.AppendLine("INNER JOIN POSMOVSTATUS SDST ON MH.IDMOVSTATUSDST = SDST.IDMOVSTATUS ");
                    from.AppendLine("LEFT JOIN POSAGENTE AORG ON MH.IDAGENTEORG = AORG.IDAGENTE ");
                    from.AppendLine("LEFT JOIN PESSOA PORG ON AORG.IDPESSOA = PORG.IDPESSOA ");
                    from.AppendLine("LEFT JOIN POSAGENTE ADST ON MH.IDAGENTEDST = ADST.IDAGENTE ");
                    from.AppendLine("LEFT JOIN PESSOA PDST ON ADST.IDPESSOA = PDST.IDPESSOA ");
                    from.AppendLine("LEFT JOIN POSLOCAL LORG ON MH.IDLOCALORG = LORG.IDLOCAL ");
                    from.AppendLine("LEFT JOIN POSLOCAL LDST ON MH.IDLOCALDST = LDST.IDLOCAL ");

                    // Keeps only the entry with the highest IDMOVHIST of each movement, and only
                    // when that entry has a pouch number. If the latest entry has no pouch number,
                    // the movement is dropped rather than falling back to an older entry.
                    whereAdic.AppendLine("MH.NUMMALOTE IS NOT NULL AND MH.IDMOVHIST IN " +
                                         "(SELECT MAX(X.IDMOVHIST) FROM POSMOVHIST X WHERE X.IDMOV = MH.IDMOV)");

                    // Results are ordered by pouch number, then movement, then entry id.
                    READ.Pesquisar(dt, from.ToString(), campos, colunas.ToString(), "MH.NUMMALOTE, MH.IDMOV, MH.IDMOVHIST", whereAdic.ToString(), ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with the same message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Retorna os dados do histórico de movimentações de uma ou mais malas
        /// </summary>
        /// <param name="idMov">Id do movimento desejado</param>
        /// <param name="idMovHist">Id do histórico do movimento</param>
        /// <param name="idMovStatus">Id do status do movimento desejado</param>
        /// <returns>Dataset fortemente tipado com os dados solicitados</returns>
        public DsPOSMOV.POSMOVHISTDataTable GetPOSMovHistPrior(string idMov, string idMovHist, string idMovStatus)
        {
            try
            {
                using (DsPOSMOV.POSMOVHISTDataTable dt = new DsPOSMOV.POSMOVHISTDataTable())
                {
                    // Only the movement id is bound as a parameter. The other two arguments are
                    // written into the extra WHERE text below.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(1);
                    campos.ListaCampos[0].NomeCampo = "MH.IDMOV";
                    campos.ListaCampos[0].NomeParametro = "idmov";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idMov;

                    StringBuilder colunas = new StringBuilder();
                    StringBuilder from = new StringBuilder();
                    StringBuilder whereAdic = new StringBuilder();

                    colunas.AppendLine("MH.IDMOVHIST, MH.IDMOV, MH.DATAHORA, MH.IDAGENTE, PU.NOMEPESSOA AS NMAGENTE, MH.IDMOVTIPO, MT.DESCRICAO AS NMMOVTIPO, ");
                    colunas.AppendLine("MH.IDMOVACAO, MA.DESCRICAO AS NMMOVACAO, ");
                    colunas.AppendLine("MH.IDAGENTEORG, PORG.NOMEPESSOA AS NMAGENTEORG, ");
                    colunas.AppendLine("MH.IDAGENTEDST, PDST.NOMEPESSOA AS NMAGENTEDST, ");
                    colunas.AppendLine("MH.IDLOCALORG, LORG.NOME AS NMLOCALORG, ");
                    colunas.AppendLine("MH.IDLOCALDST, LDST.NOME AS NMLOCALDST, ");
                    colunas.AppendLine("MH.IDMOVSTATUSORG, SORG.DESCRICAO AS NMMOVSTATUSORG, ");
                    colunas.AppendLine("MH.IDMOVSTATUSDST, SDST.DESCRICAO AS NMMOVSTATUSDST, ");
                    colunas.AppendLine("MH.NUMMALOTE, MH.ESTORNO, MH.IDMOVHISTESTORNADO, NULL AS NOSSONUMERO ");


                    from.AppendLine("POSMOVHIST MH ");
                    from.AppendLine("INNER JOIN POSAGENTE AU ON MH.IDAGENTE = AU.IDAGENTE ");
                    from.AppendLine("INNER JOIN PESSOA PU ON AU.IDPESSOA = PU.IDPESSOA ");
                    from.AppendLine("INNER JOIN POSMOVTIPO MT ON MH.IDMOVTIPO = MT.IDMOVTIPO ");
                    from.AppendLine("INNER JOIN POSMOVACAO MA ON MH.IDMOVACAO = MA.IDMOVACAO ");
                    from.AppendLine("INNER JOIN POSMOVSTATUS SORG ON MH.IDMOVSTATUSORG = SORG.IDMOVSTATUS ");
                    from.AppendLine("INNER JOIN POSMOVSTATUS SDST ON MH.IDMOVSTATUSDST = SDST.IDMOVSTATUS ");
                    from.AppendLine("LEFT JOIN POSAGENTE AORG ON MH.IDAGENTEORG = AORG.IDAGENTE ");
                    from.AppendLine("LEFT JOIN PESSOA PORG ON AORG.IDPESSOA = PORG.IDPESSOA ");
                    from.AppendLine("LEFT JOIN POSAGENTE ADST ON MH.IDAGENTEDST = ADST.IDAGENTE ");
                    from.AppendLine("LEFT JOIN PESSOA PDST ON ADST.IDPESSOA = PDST.IDPESSOA ");
                    from.AppendLine("LEFT JOIN POSLOCAL LORG ON MH.IDLOCALORG = LORG.IDLOCAL ");
                    from.AppendLine("LEFT JOIN POSLOCAL LDST ON MH.IDLOCALDST = LDST.IDLOCAL ");

                    // Both values go through decimal.Parse first, so only a number's text is put
                    // into the SQL. A null or non-numeric argument throws, and the catch below
                    // rethrows it. InvariantCulture makes the output use '.' as decimal separator;
                    // a culture with a comma separator would otherwise write 12.5 as "12,5" and
                    // break the SQL.
                    string idMovHistNum = decimal.Parse(idMovHist).ToString(CultureInfo.InvariantCulture);
                    string idMovStatusNum = decimal.Parse(idMovStatus).ToString(CultureInfo.InvariantCulture);

                    // Picks, for each movement, the highest entry id below idMovHist whose
                    // destination status is below idMovStatus. Example: entries 3 (destination 1),
                    // 6 (destination 2) and 9 (destination 3). idMovHist 9 with idMovStatus 3
                    // selects entry 6, while idMovStatus 2 selects entry 3. If no entry qualifies,
                    // the table comes back empty.
                    whereAdic.AppendLine("MH.IDMOVHIST IN " +
                                         "(SELECT MAX(X.IDMOVHIST) FROM POSMOVHIST X WHERE X.IDMOV = MH.IDMOV " +
                                         "AND X.IDMOVHIST < " + idMovHistNum + " AND X.IDMOVSTATUSDST < " + idMovStatusNum + ")");


                    // At most one row per movement is expected; rows are ordered by movement, then
                    // entry id.
                    READ.Pesquisar(dt, from.ToString(), campos, colunas.ToString(), "MH.IDMOV, MH.IDMOVHIST", whereAdic.ToString(), ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with the same message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Insere os dados de um ou mais históricos da tabela POSMOVHIST
        /// </summary>
        /// <param name="idMov">Id do movimento</param>
        /// <param name="idAgente">Id do agente responsável pela movimentação</param>
        /// <param name="idMovTipo">Id do tipo de movimentação</param>
        /// <param name="idMovAcao">Id da ação do agente</param>
        /// <param name="idAgenteOrg">Origem do agente</param>
        /// <param name="idAgenteDst">Destino do agente</param>
        /// <param name="idLocalOrg">Local de origem</param>
        /// <param name="idLocalDst">Local de destino</param>
        /// <param name="iDMovStatusOrg">Status de origem</param>
        /// <param name="iDMovStatusDst">Status de destino</param>
        /// <param name="numMalote">Número do malote do movimento</param>
        /// <param name="estorno">Indica se é estorno ou não</param>
        /// <param name="idMovHistEstornado">Id do movimento que está sendo estornado</param>
        /// <param name="cnx">Objeto de conexão com o banco de dados</param>
        /// <param name="tran">Objeto de transação com o banco de dados</param>
        /// <returns>Última chave gerada no ato da inserção</returns>
        public String IncluirPosMovHist(decimal idMov, decimal idAgente, decimal idMovTipo, decimal idMovAcao,
            decimal? idAgenteOrg, decimal? idAgenteDst, decimal? idLocalOrg, decimal? idLocalDst,
            decimal iDMovStatusOrg, decimal iDMovStatusDst, String numMalote, decimal estorno,
            decimal? idMovHistEstornado, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // The table is only needed to create a typed row with the POSMOVHIST schema. The
                // row is never added to it.
                DsPOSMOV.POSMOVHISTDataTable dt = new DsPOSMOV.POSMOVHISTDataTable();

                // NewPOSMOVHISTRow returns a detached row with the table's columns, and that row
                // is passed straight to Gravar.
                DsPOSMOV.POSMOVHISTRow row = dt.NewPOSMOVHISTRow();
                // IDMOVHIST is set to 0 here; what this method returns is whatever Gravar returns.
                row.IDMOVHIST = 0;
                row.IDMOV = idMov;
                // The timestamp comes from the application server's local clock, not from the
                // database.
                row.DATAHORA = DateTime.Now;
                row.IDAGENTE = idAgente;
                row.IDMOVTIPO = idMovTipo;
                row.IDMOVACAO = idMovAcao;
                // The origin and destination statuses are required. The agent and location pairs
                // below are optional, and a missing value is written as a database null.
                row.IDMOVSTATUSORG = iDMovStatusOrg;
                row.IDMOVSTATUSDST = iDMovStatusDst;
                if (idAgenteOrg.HasValue)
                {
                    row.IDAGENTEORG = idAgenteOrg.Value;
                }
                else
                {
                    row.SetIDAGENTEORGNull();
                }
                if (idAgenteDst.HasValue)
                {
                    row.IDAGENTEDST = idAgenteDst.Value;
                }
                else
                {
                    row.SetIDAGENTEDSTNull();
                }
                if (idLocalOrg.HasValue)
                {
                    row.IDLOCALORG = idLocalOrg.Value;
                }
                else
                {
                    row.SetIDLOCALORGNull();
                }
                if (idLocalDst.HasValue)
                {
                    row.IDLOCALDST = idLocalDst.Value;
                }
                else
                {
                    row.SetIDLOCALDSTNull();
                }
                // The reversal flag is stored as the decimal value given.
                row.ESTORNO = estorno;
                // IDMOVHISTESTORNADO is set only when a value is supplied; otherwise it is null.
                if (idMovHistEstornado.HasValue)
                {
                    row.IDMOVHISTESTORNADO = idMovHistEstornado.Value;
                }
                else
                {
                    row.SetIDMOVHISTESTORNADONull();
                }
                // A null pouch number is stored as null, unlike Alterar, which also turns an empty
                // string into null.
                if (numMalote != null)
                {
                    row.NUMMALOTE = numMalote;
                }
                else
                {
                    row.SetNUMMALOTENull();
                }

                // The insert runs on the caller's connection and transaction. Gravar's string
                // result is returned unchanged, and the summary documents it as the key generated
                // on insert.
                return Utilitarios.Gravar(null, row, AcoesPagina.Incluir, cnx, tran);

            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with the same message.
                throw new Exception(ex.Message);
            }
        }
    }
}
