/*
 * Reads and writes POS agent records, each made of an agent row joined to its agent type, the
 * person it belongs to, that person's individual (PF) or company (PJ) details and optional sales
 * data. The three Get methods build a list of filter descriptors plus hand-written column and
 * FROM/JOIN text, then pass them to READ.Pesquisar, which fills a typed POSAGENTEDataTable using
 * the "ConnectionString" entry. Insert and update fill one typed row and pass it to
 * Utilitarios.Gravar on a connection and transaction the caller owns, so the caller decides on
 * commit or rollback. Delete and update first reload the agent by id through GetPosAgente and work
 * on the first row returned; delete opens its own Oracle connection from
 * "ConnectionStringOracleProvider", sets audit parameters and commits by itself. All methods
 * except GetListaPosAgente catch failures and rethrow them as a plain Exception carrying only the
 * message.
 */
using Configuracoes.Classes.Dominio;
using ControleAcesso.Classes.Auditoria;
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;
using static Utils.Classes.READ;
using static DsPOSAGENTE;

namespace RedeVendaPos.Classes.PosAgente
{
    /// <summary>
    /// Has no fields, so an instance keeps no state between calls; each method either reads its
    /// connection string from configuration or uses the connection and transaction passed in by its
    /// caller.
    /// </summary>
    public class POSAGENTE
    {
        #region Métodos

        /// <summary>
        /// Método para retornar POSAGENTE
        /// </summary>
        /// <param name="idAgente"></param>
        /// <param name="idPessoa"></param>
        /// <param name="nomePessoa"></param>
        /// <param name="nomeFantasia"></param>
        /// <param name="cnpj"></param>
        /// <param name="cpf"></param>
        /// <param name="idAgenteTipo"></param>
        /// <param name="idIntegracao"></param>
        /// <param name="situacao"></param>
        /// <param name="natureza"></param>
        /// <param name="idUsuario"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public POSAGENTEDataTable GetPosAgente(String idAgente, String idPessoa, String nomePessoa, String nomeFantasia, String cnpj, String cpf,
                                                String idAgenteTipo, String idIntegracao, String situacao, String natureza, String idUsuario, String orderBy
                                                  )
        {
            // Any error from building the query or from Pesquisar is caught below and rethrown as
            // a new Exception with only the message, so the original exception type and stack
            // trace do not reach the caller.
            try
            {
                using (POSAGENTEDataTable myTable = new POSAGENTEDataTable())
                {
                    //Montagem dos campos e parametros da pesquisa
                    CamposPesq2 myCampoPesq = new CamposPesq2(11);

                    //idAgente
                    myCampoPesq.ListaCampos[0].NomeCampo = "AG.IDAGENTE";
                    // The search object is created with 11 slots, indices 0 to 10, one per filter
                    // argument; adding a filter means raising that count and filling the next
                    // index. Each slot pairs a qualified column with a bind-parameter name, a
                    // value type and a match kind (igualA or contem).
                    myCampoPesq.ListaCampos[0].NomeParametro = "idagente";
                    myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[0].ValorPesquisa = idAgente;

                    //idPessoa
                    myCampoPesq.ListaCampos[1].NomeCampo = "AG.IDPESSOA";
                    // The person filter uses AG.IDPESSOA, the agent's own column; for every
                    // returned row it equals P.IDPESSOA because of the INNER JOIN to PESSOA.
                    myCampoPesq.ListaCampos[1].NomeParametro = "idpessoa";
                    myCampoPesq.ListaCampos[1].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[1].ValorPesquisa = idPessoa;

                    //nomePessoa
                    myCampoPesq.ListaCampos[2].NomeCampo = "P.NOMEPESSOA";
                    // The name, trade name, CNPJ and CPF slots (2, 3, 4 and 7) are string columns
                    // with contem, while the id, situacao and natureza slots are decimalCampo with
                    // igualA.
                    myCampoPesq.ListaCampos[2].NomeParametro = "nomepessoa";
                    myCampoPesq.ListaCampos[2].TipoCampo = DomTipoCampo.stringCampo;
                    myCampoPesq.ListaCampos[2].TipoPesquisa = DomTipoPesq.contem;
                    myCampoPesq.ListaCampos[2].ValorPesquisa = nomePessoa;

                    //nomeFantasia
                    myCampoPesq.ListaCampos[3].NomeCampo = "PJ.NOMEFANTASIA";
                    // PJ.NOMEFANTASIA comes from a LEFT JOIN, so for an agent whose person has no
                    // PESSOAJURIDICA row this column is null in the join result.
                    myCampoPesq.ListaCampos[3].NomeParametro = "nomefantasia";
                    myCampoPesq.ListaCampos[3].TipoCampo = DomTipoCampo.stringCampo;
                    myCampoPesq.ListaCampos[3].TipoPesquisa = DomTipoPesq.contem;
                    myCampoPesq.ListaCampos[3].ValorPesquisa = nomeFantasia;

                    //CNPJ
                    myCampoPesq.ListaCampos[4].NomeCampo = "PJ.CNPJ";
                    myCampoPesq.ListaCampos[4].NomeParametro = "cnpj";
                    myCampoPesq.ListaCampos[4].TipoCampo = DomTipoCampo.stringCampo;
                    myCampoPesq.ListaCampos[4].TipoPesquisa = DomTipoPesq.contem;
                    myCampoPesq.ListaCampos[4].ValorPesquisa = cnpj;

                    //idIntegracao
                    myCampoPesq.ListaCampos[5].NomeCampo = "AGV.CODINTLOJA";
                    // The argument idIntegracao is matched against AGV.CODINTLOJA under the
                    // parameter name codintloja; it is the only string slot using igualA, and
                    // because POSAGENTEVENDA is LEFT JOINed, agents with no sales row hold null
                    // here.
                    myCampoPesq.ListaCampos[5].NomeParametro = "codintloja";
                    myCampoPesq.ListaCampos[5].TipoCampo = DomTipoCampo.stringCampo;
                    myCampoPesq.ListaCampos[5].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[5].ValorPesquisa = idIntegracao;

                    //situacao
                    myCampoPesq.ListaCampos[6].NomeCampo = "AG.SITUACAO";
                    // situacao arrives as a string but is typed decimalCampo, so callers pass the
                    // number as text, as ExcluirPosAgente does with idAgente.ToString().
                    myCampoPesq.ListaCampos[6].NomeParametro = "situacao";
                    myCampoPesq.ListaCampos[6].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[6].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[6].ValorPesquisa = situacao;

                    //CPF
                    myCampoPesq.ListaCampos[7].NomeCampo = "PF.CPF";
                    // cpf is slot 7 although it is the sixth argument; slot order and argument
                    // order are independent, and only the slot indices and the count given to
                    // CamposPesq2 have to agree.
                    myCampoPesq.ListaCampos[7].NomeParametro = "cpf";
                    myCampoPesq.ListaCampos[7].TipoCampo = DomTipoCampo.stringCampo;
                    myCampoPesq.ListaCampos[7].TipoPesquisa = DomTipoPesq.contem;
                    myCampoPesq.ListaCampos[7].ValorPesquisa = cpf;

                    //natureza
                    myCampoPesq.ListaCampos[8].NomeCampo = "P.NATUREZA";
                    // P.NATUREZA is the same column the SELECT turns into NATUREZADESCR, so
                    // filtering natureza by 1 returns rows labelled 'PF'.
                    myCampoPesq.ListaCampos[8].NomeParametro = "natureza";
                    myCampoPesq.ListaCampos[8].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[8].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[8].ValorPesquisa = natureza;

                    //idAgenteTipo
                    myCampoPesq.ListaCampos[9].NomeCampo = "AG.IDAGENTETIPO";
                    myCampoPesq.ListaCampos[9].NomeParametro = "idagentetipo";
                    myCampoPesq.ListaCampos[9].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[9].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[9].ValorPesquisa = idAgenteTipo;

                    //idUsuario
                    myCampoPesq.ListaCampos[10].NomeCampo = "AG.IDUSUARIO";
                    // idUsuario is the filter that GetListaPosAgente always passes as null.
                    myCampoPesq.ListaCampos[10].NomeParametro = "idusuario";
                    myCampoPesq.ListaCampos[10].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[10].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[10].ValorPesquisa = idUsuario;

                    //Montagem dos campos que serão lidos da store
                    StringBuilder myCampos = new StringBuilder();
                    // The column list and the FROM clause are kept as separate texts because
                    // Pesquisar takes them as separate arguments, alongside the filters and the
                    // ORDER BY text.
                    StringBuilder myFromTables = new StringBuilder();

                    // The CASE maps NATUREZA 1 to 'PF' and any other value to 'PJ'; a null
                    // NATUREZA is not equal to 1 in SQL, so it also yields 'PJ'. NMAGENTETIPO,
                    // NMIDAGENTEVENDATIPO and NATUREZADESCR are the names these result columns
                    // carry.
                    myCampos.AppendLine("AG.IDAGENTE, AG.IDAGENTETIPO, AGT.NOME AS NMAGENTETIPO, AG.OBSERVACAO, AG.SITUACAO, AG.IDUSUARIO, AGV.CODINTLOJA, AGV.IDAGENTEVENDATIPO, AGVT.NOME AS NMIDAGENTEVENDATIPO, AG.IDPESSOA, ");
                    myCampos.AppendLine("P.NOMEPESSOA, P.IDEMPRESA, P.IDUSUARIOREGISTRO, P.ORIGEMCADASTRO, P.NATUREZA, CASE WHEN P.NATUREZA = 1 THEN 'PF' ELSE 'PJ' END AS NATUREZADESCR, ");
                    myCampos.AppendLine("PJ.NOMEFANTASIA, PJ.CNPJ, PJ.IESTADUAL, PJ.IMUNICIPAL, ");
                    myCampos.AppendLine("PF.DATANASCIMENTO, PF.SEXO, PF.NOMEMAE, PF.NOMEPAI, PF.RGNUMERO, PF.RGUF, PF.RGORGAO, PF.CPF ");

                    // Each fragment ends with a space and AppendLine also adds a newline, so
                    // consecutive clauses never run together.
                    myFromTables.AppendLine("POSAGENTE AG ");
                    // The two INNER JOINs drop any agent whose type row or person row is missing,
                    // whatever the filters say.
                    myFromTables.AppendLine("INNER JOIN POSAGENTETIPO AGT ON AG.IDAGENTETIPO = AGT.IDAGENTETIPO ");
                    myFromTables.AppendLine("INNER JOIN PESSOA P ON AG.IDPESSOA = P.IDPESSOA ");
                    // PF and PJ are LEFT JOINs, so an agent is returned whether its person has
                    // individual data, company data or neither; the columns of the absent side
                    // come back null.
                    myFromTables.AppendLine("LEFT JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    myFromTables.AppendLine("LEFT JOIN PESSOAJURIDICA PJ ON P.IDPESSOA = PJ.IDPESSOA ");
                    // POSAGENTEVENDA is also a LEFT JOIN: an agent with no sales row keeps null
                    // CODINTLOJA and IDAGENTEVENDATIPO, and an agent with two sales rows appears
                    // as two result rows, since this query has no DISTINCT.
                    myFromTables.AppendLine("LEFT JOIN POSAGENTEVENDA AGV ON AG.IDAGENTE = AGV.IDAGENTE ");
                    myFromTables.AppendLine("LEFT JOIN POSAGENTEVENDATIPO AGVT ON AGV.IDAGENTEVENDATIPO = AGVT.IDAGENTEVENDATIPO ");

                    // A null orderBy falls back to P.NOMEPESSOA; any other text, an empty string
                    // included, is passed as given. The connection string is looked up on every
                    // call, and a missing "ConnectionString" entry makes ConnectionStrings return
                    // null, so reading .ConnectionString throws and ends in the catch below.
                    Utils.Classes.READ.Pesquisar(myTable, myFromTables.ToString(), myCampoPesq, myCampos.ToString(), orderBy == null ? "P.NOMEPESSOA" : orderBy, null,
                                                    ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    // The filled table goes back to the caller; ExcluirPosAgente and
                    // AlterarPosAgente read only row 0 of it.
                    return myTable;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para retornar um dropdownlist de posagente
        /// </summary>
        /// <param name="idAgente"></param>
        /// <param name="idPessoa"></param>
        /// <param name="nomePessoa"></param>
        /// <param name="nomeFantasia"></param>
        /// <param name="cnpj"></param>
        /// <param name="cpf"></param>
        /// <param name="idAgenteTipo"></param>
        /// <param name="idIntegracao"></param>
        /// <param name="situacao"></param>
        /// <param name="natureza"></param>
        /// <returns></returns>
        public ListItem[] GetListaPosAgente(String idAgente, String idPessoa, String nomePessoa, String nomeFantasia, String cnpj, String cpf,
                                            String idAgenteTipo, String idIntegracao, String situacao, String natureza
                                            )
        {
            // Passes null for idUsuario and for orderBy, so by the ternary in GetPosAgente the
            // list is ordered by P.NOMEPESSOA; IDAGENTE and NOMEPESSOA are the column names handed
            // to MontaListaDropDown. This method has no try block, so exceptions from GetPosAgente
            // pass through as they are.
            return Utilitarios.MontaListaDropDown(this.GetPosAgente(idAgente, idPessoa, nomePessoa, nomeFantasia, cnpj, cpf, idAgenteTipo, idIntegracao,
                                                                    situacao, natureza, null, null), "IDAGENTE", "NOMEPESSOA");
        }


        /// <summary>
        /// Método para retornar POSAGENTE pelo movimento
        /// </summary>
        /// <param name="idMovTipo"></param>
        /// <param name="idMovStatus"></param>
        /// <param name="idAgenteTipo"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public POSAGENTEDataTable GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdAgenteTipo(String idMovTipo, String idMovStatus, String idAgenteTipo)
        {
            try
            {
                using (POSAGENTEDataTable myTable = new POSAGENTEDataTable())
                {
                    //Montagem dos campos e parametros da pesquisa
                    CamposPesq2 myCampoPesq = new CamposPesq2(3);

                    //idMovTipo
                    myCampoPesq.ListaCampos[0].NomeCampo = "PM.IDMOVTIPO";
                    // The PM columns filtered here come from the INNER JOIN to POSMOV below;
                    // removing that join would leave these filters pointing at an unknown alias.
                    myCampoPesq.ListaCampos[0].NomeParametro = "idMovTipo";
                    myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[0].ValorPesquisa = idMovTipo;

                    //idMovStatus
                    myCampoPesq.ListaCampos[1].NomeCampo = "PM.IDMOVSTATUS";
                    myCampoPesq.ListaCampos[1].NomeParametro = "idMovStatus";
                    myCampoPesq.ListaCampos[1].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[1].ValorPesquisa = idMovStatus;

                    //idAgenteTipo
                    myCampoPesq.ListaCampos[2].NomeCampo = "AG.IDAGENTETIPO";
                    myCampoPesq.ListaCampos[2].NomeParametro = "idAgenteTipo";
                    myCampoPesq.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[2].ValorPesquisa = idAgenteTipo;

                    //Montagem dos campos que serão lidos da store
                    StringBuilder myCampos = new StringBuilder();
                    StringBuilder myFromTables = new StringBuilder();

                    // DISTINCT is needed because the INNER JOIN to POSMOV yields one row per
                    // matching movement: an agent with three movements of the requested type and
                    // status would otherwise come back three times. Since no POSMOV column is
                    // selected, those rows are identical and fold into one.
                    myCampos.AppendLine("DISTINCT AG.IDAGENTE, AG.IDAGENTETIPO, AGT.NOME AS NMAGENTETIPO, AG.OBSERVACAO, AG.SITUACAO, AG.IDUSUARIO, AGV.CODINTLOJA, AGV.IDAGENTEVENDATIPO, AGVT.NOME AS NMIDAGENTEVENDATIPO, AG.IDPESSOA, ");
                    myCampos.AppendLine("P.NOMEPESSOA, P.IDEMPRESA, P.IDUSUARIOREGISTRO, P.ORIGEMCADASTRO, P.NATUREZA, CASE WHEN P.NATUREZA = 1 THEN 'PF' ELSE 'PJ' END AS NATUREZADESCR, ");
                    myCampos.AppendLine("PJ.NOMEFANTASIA, PJ.CNPJ, PJ.IESTADUAL, PJ.IMUNICIPAL, ");
                    myCampos.AppendLine("PF.DATANASCIMENTO, PF.SEXO, PF.NOMEMAE, PF.NOMEPAI, PF.RGNUMERO, PF.RGUF, PF.RGORGAO, PF.CPF ");

                    myFromTables.AppendLine("POSAGENTE AG ");
                    myFromTables.AppendLine("INNER JOIN POSAGENTETIPO AGT ON AG.IDAGENTETIPO = AGT.IDAGENTETIPO ");
                    myFromTables.AppendLine("INNER JOIN PESSOA P ON AG.IDPESSOA = P.IDPESSOA ");
                    // This INNER JOIN keeps only agents that have at least one movement; an agent
                    // with none is never returned by this method.
                    myFromTables.AppendLine("INNER JOIN POSMOV PM ON AG.IDAGENTE = PM.IDAGENTE ");
                    myFromTables.AppendLine("LEFT JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    myFromTables.AppendLine("LEFT JOIN PESSOAJURIDICA PJ ON P.IDPESSOA = PJ.IDPESSOA ");
                    myFromTables.AppendLine("LEFT JOIN POSAGENTEVENDA AGV ON AG.IDAGENTE = AGV.IDAGENTE ");
                    myFromTables.AppendLine("LEFT JOIN POSAGENTEVENDATIPO AGVT ON AGV.IDAGENTEVENDATIPO = AGVT.IDAGENTEVENDATIPO ");

                    // The order is fixed to P.NOMEPESSOA; this method takes no orderBy argument.
                    Utils.Classes.READ.Pesquisar(myTable, myFromTables.ToString(), myCampoPesq, myCampos.ToString(), "P.NOMEPESSOA", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return myTable;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para retornar POSAGENTE pelo movimento
        /// </summary>
        /// <param name="idMovTipo"></param>
        /// <param name="idMovStatus"></param>
        /// <param name="idLocal"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public POSAGENTEDataTable GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdLocal(String idMovTipo, String idMovStatus, String idLocal)
        {
            try
            {
                using (POSAGENTEDataTable myTable = new POSAGENTEDataTable())
                {
                    //Montagem dos campos e parametros da pesquisa
                    CamposPesq2 myCampoPesq = new CamposPesq2(3);

                    //idMovTipo
                    myCampoPesq.ListaCampos[0].NomeCampo = "PM.IDMOVTIPO";
                    myCampoPesq.ListaCampos[0].NomeParametro = "idMovTipo";
                    myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[0].ValorPesquisa = idMovTipo;

                    //idMovStatus
                    myCampoPesq.ListaCampos[1].NomeCampo = "PM.IDMOVSTATUS";
                    myCampoPesq.ListaCampos[1].NomeParametro = "idMovStatus";
                    myCampoPesq.ListaCampos[1].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[1].ValorPesquisa = idMovStatus;

                    //idLocal
                    myCampoPesq.ListaCampos[2].NomeCampo = "PM.IDLOCAL";
                    // The only difference from the previous method is this third filter:
                    // PM.IDLOCAL on the movement instead of the agent type, with the same joins,
                    // columns and ordering.
                    myCampoPesq.ListaCampos[2].NomeParametro = "idLocal";
                    myCampoPesq.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    myCampoPesq.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    myCampoPesq.ListaCampos[2].ValorPesquisa = idLocal;

                    //Montagem dos campos que serão lidos da store
                    StringBuilder myCampos = new StringBuilder();
                    StringBuilder myFromTables = new StringBuilder();

                    // Same reason for DISTINCT as above: several movements of one agent at the
                    // given local collapse into a single agent row.
                    myCampos.AppendLine("DISTINCT AG.IDAGENTE, AG.IDAGENTETIPO, AGT.NOME AS NMAGENTETIPO, AG.OBSERVACAO, AG.SITUACAO, AG.IDUSUARIO, AGV.CODINTLOJA, AGV.IDAGENTEVENDATIPO, AGVT.NOME AS NMIDAGENTEVENDATIPO, AG.IDPESSOA, ");
                    myCampos.AppendLine("P.NOMEPESSOA, P.IDEMPRESA, P.IDUSUARIOREGISTRO, P.ORIGEMCADASTRO, P.NATUREZA, CASE WHEN P.NATUREZA = 1 THEN 'PF' ELSE 'PJ' END AS NATUREZADESCR, ");
                    myCampos.AppendLine("PJ.NOMEFANTASIA, PJ.CNPJ, PJ.IESTADUAL, PJ.IMUNICIPAL, ");
                    myCampos.AppendLine("PF.DATANASCIMENTO, PF.SEXO, PF.NOMEMAE, PF.NOMEPAI, PF.RGNUMERO, PF.RGUF, PF.RGORGAO, PF.CPF ");

                    myFromTables.AppendLine("POSAGENTE AG ");
                    myFromTables.AppendLine("INNER JOIN POSAGENTETIPO AGT ON AG.IDAGENTETIPO = AGT.IDAGENTETIPO ");
                    myFromTables.AppendLine("INNER JOIN PESSOA P ON AG.IDPESSOA = P.IDPESSOA ");
                    myFromTables.AppendLine("INNER JOIN POSMOV PM ON AG.IDAGENTE = PM.IDAGENTE ");
                    myFromTables.AppendLine("LEFT JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA ");
                    myFromTables.AppendLine("LEFT JOIN PESSOAJURIDICA PJ ON P.IDPESSOA = PJ.IDPESSOA ");
                    myFromTables.AppendLine("LEFT JOIN POSAGENTEVENDA AGV ON AG.IDAGENTE = AGV.IDAGENTE ");
                    myFromTables.AppendLine("LEFT JOIN POSAGENTEVENDATIPO AGVT ON AGV.IDAGENTEVENDATIPO = AGVT.IDAGENTEVENDATIPO ");

                    Utils.Classes.READ.Pesquisar(myTable, myFromTables.ToString(), myCampoPesq, myCampos.ToString(), "P.NOMEPESSOA", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return myTable;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para incluir posagente
        /// </summary>
        /// <param name="idAgenteTipo"></param>
        /// <param name="idUsuario"></param>
        /// <param name="codIntLoja"></param>
        /// <param name="idAgenteVendaTipo"></param>
        /// <param name="idPessoa"></param>
        /// <param name="nomePessoa"></param>
        /// <param name="natureza"></param>
        /// <param name="nomeFantasia"></param>
        /// <param name="CNPJ"></param>
        /// <param name="iEstadual"></param>
        /// <param name="iMunicipal"></param>
        /// <param name="dataNascimento"></param>
        /// <param name="sexo"></param>
        /// <param name="nomePai"></param>
        /// <param name="nomeMae"></param>
        /// <param name="rgNumero"></param>
        /// <param name="rgUF"></param>
        /// <param name="rgOrgao"></param>
        /// <param name="cpf"></param>
        /// <param name="observacao"></param>
        /// <param name="idEmpresaLogada"></param>
        /// <param name="idUsuarioLogado"></param>
        /// <param name="SiglaModulo"></param>
        /// <param name="UserHostName"></param>
        /// <param name="Url"></param>
        /// <param name="cnx"></param>
        /// <param name="tran"></param>
        /// <exception cref="Exception"></exception>
        public String IncluirPosAgente(decimal idAgenteTipo, Decimal? idUsuario, Decimal? codIntLoja, Decimal? idAgenteVendaTipo, Decimal idPessoa, String nomePessoa,
                                         DomNaturezaPessoa natureza, String nomeFantasia, String CNPJ, String iEstadual, String iMunicipal, DateTime? dataNascimento,
                                         String sexo, String nomePai, String nomeMae, String rgNumero, String rgUF, Decimal? rgOrgao, String cpf, String observacao,
                                         Decimal idEmpresaLogada, Decimal idUsuarioLogado, string SiglaModulo, string UserHostName, string Url,
                                         System.Data.OracleClient.OracleConnection cnx, System.Data.OracleClient.OracleTransaction tran)
        {
            try
            {
                // The row is created from a fresh table and is never added to it; only the row
                // object is passed to Gravar.
                POSAGENTEDataTable myTable = new POSAGENTEDataTable();
                POSAGENTERow myRow = myTable.NewPOSAGENTERow();

                // IDAGENTE is set to 0 instead of a real id; this method assigns no id itself and
                // returns whatever string Gravar produces.
                myRow.IDAGENTE = 0;
                myRow.IDAGENTETIPO = idAgenteTipo;
                myRow.OBSERVACAO = observacao;
                // New agents always start with SITUACAO 1; unlike AlterarPosAgente, this method
                // takes no situacao argument.
                myRow.SITUACAO = 1;

                // Optional values are written only when present; when null, the column is simply
                // not assigned on the new row. Convert.ToDecimal on a non-null Decimal? yields its
                // value.
                if (idUsuario != null)
                {
                    myRow.IDUSUARIO = Convert.ToDecimal(idUsuario);
                }

                if (codIntLoja != null)
                {
                    myRow.CODINTLOJA = Convert.ToDecimal(codIntLoja);
                }

                if (idAgenteVendaTipo != null)
                {
                    myRow.IDAGENTEVENDATIPO = Convert.ToDecimal(idAgenteVendaTipo);
                }

                myRow.IDPESSOA = idPessoa;
                myRow.NOMEPESSOA = nomePessoa;
                // IDEMPRESA and IDUSUARIOREGISTRO record the logged-in company and user, which are
                // separate from the agent's own idUsuario set above.
                myRow.IDEMPRESA = idEmpresaLogada;
                myRow.IDUSUARIOREGISTRO = idUsuarioLogado;
                // ORIGEMCADASTRO is always Aplicacao_Vendas; GetHashCode is used to turn the enum
                // member into the number stored, and the same conversion is applied to natureza on
                // the next line.
                myRow.ORIGEMCADASTRO = (Decimal)DomOrigemCadastroPessoa.Aplicacao_Vendas.GetHashCode();
                myRow.NATUREZA = (Decimal)natureza.GetHashCode();

                // Only Juridica selects the company fields; any other DomNaturezaPessoa value
                // takes the individual branch, and the columns of the branch not taken are never
                // written. NOMEFANTASIA and CNPJ are assigned unconditionally, while IESTADUAL and
                // IMUNICIPAL are skipped when null or empty.
                if (natureza == DomNaturezaPessoa.Juridica)
                {
                    myRow.NOMEFANTASIA = nomeFantasia;
                    myRow.CNPJ = CNPJ;

                    if (!string.IsNullOrEmpty(iEstadual))
                    {
                        myRow.IESTADUAL = iEstadual;
                    }
                    if (!string.IsNullOrEmpty(iMunicipal))
                    {
                        myRow.IMUNICIPAL = iMunicipal;
                    }

                }
                else
                {
                    // Each individual field is checked on its own: a null date or rgOrgao, or a
                    // null or empty string, leaves that column unassigned, so a caller can supply
                    // any subset of these fields.
                    if (dataNascimento != null)
                    {
                        myRow.DATANASCIMENTO = Convert.ToDateTime(dataNascimento);
                    }

                    if (!String.IsNullOrEmpty(sexo))
                    {
                        myRow.SEXO = sexo;
                    }

                    if (!String.IsNullOrEmpty(nomePai))
                    {
                        myRow.NOMEPAI = nomePai;
                    }

                    if (!String.IsNullOrEmpty(nomeMae))
                    {
                        myRow.NOMEMAE = nomeMae;
                    }

                    if (!String.IsNullOrEmpty(rgNumero))
                    {
                        myRow.RGNUMERO = rgNumero;
                    }

                    if (!String.IsNullOrEmpty(rgUF))
                    {
                        myRow.RGUF = rgUF;
                    }

                    if (rgOrgao != null)
                    {
                        myRow.RGORGAO = Convert.ToDecimal(rgOrgao);
                    }

                    if (!String.IsNullOrEmpty(cpf))
                    {
                        myRow.CPF = cpf;
                    }

                }

                // Gravar runs on the caller's connection and transaction with the Incluir action;
                // no commit or rollback happens here, so the insert is kept only if the caller
                // commits. Its string result is returned unchanged.
                return Utilitarios.Gravar(null, myRow, AcoesPagina.Incluir, cnx, tran);

            }
            catch (Exception e)
            {
                // A failure inside Gravar reaches the caller as a plain Exception, and the
                // caller's transaction is left open for the caller to roll back.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para excluir POSAGENTE
        /// </summary>
        /// <param name="idAgente"></param>
        /// <param name="idEmpresaLogada"></param>
        /// <param name="idUsuarioLogado"></param>
        /// <param name="SiglaModulo"></param>
        /// <param name="UserHostName"></param>
        /// <param name="Url"></param>
        /// <exception cref="Exception"></exception>
        public void ExcluirPosAgente(Decimal idAgente, String idEmpresaLogada, String idUsuarioLogado, String SiglaModulo, String UserHostName, String Url)
        {
            try
            {
                // The current row is loaded before any transaction, through GetPosAgente on the
                // "ConnectionString" entry, while the delete itself uses a separate connection
                // from "ConnectionStringOracleProvider". Only the id is passed, so the lookup
                // matches on AG.IDAGENTE.
                POSAGENTEDataTable myTable = this.GetPosAgente(idAgente.ToString(), null, null, null, null, null, null, null, null, null, null, null);

                // The using block closes the connection on every path, after either the commit or
                // the rollback below.
                using (System.Data.OracleClient.OracleConnection cnx = new System.Data.OracleClient.OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString))
                {
                    // tran is declared outside the inner try so that the catch can tell whether
                    // BeginTransaction had succeeded.
                    System.Data.OracleClient.OracleTransaction tran = null;

                    try
                    {
                        cnx.Open();
                        tran = cnx.BeginTransaction();

                        // This is the audit functionality code passed to
                        // SetarParametrosAuditoriaOracle for this delete.
                        int idFuncionalidade = (int)ControleAcesso.Classes.DominioCA.DomFuncionalidadeModuloPOS.PosAgente;

                        AUDITORIA myAuditoria = new AUDITORIA();
                        // Audit parameters are set on the same connection and transaction as the
                        // delete, so they are committed or rolled back together with it. They are
                        // set before Gravar runs. The code comes from idFuncionalidade above, and
                        // "s" is passed exactly as written.
                        myAuditoria.SetarParametrosAuditoriaOracle(idEmpresaLogada, idUsuarioLogado, SiglaModulo, UserHostName, Url, "s", cnx, idFuncionalidade, tran);

                        // myTable[0] is evaluated here, inside the transaction: if no agent has
                        // that id the table is empty, indexing throws, and the catch rolls the
                        // transaction back. If the lookup returned several rows, for example one
                        // per POSAGENTEVENDA row, only the first one is passed to Gravar.
                        Utilitarios.Gravar(null, myTable[0], AcoesPagina.Excluir, cnx, tran);

                        // The commit is reached only after both the audit call and Gravar have
                        // succeeded.
                        tran.Commit();
                    }
                    catch (Exception e)
                    {
                        // If Open or BeginTransaction failed, tran is still null and there is
                        // nothing to roll back; the original error is rethrown.
                        if (tran != null) tran.Rollback();
                        throw new Exception(e.Message);
                    }
                }

            }
            catch (Exception e)
            {
                // Errors from the lookup, from reading the connection string, or rethrown by the
                // inner catch all end here and are wrapped once more, still carrying only the
                // message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Método para alterar posagente
        /// </summary>
        /// <param name="idAgente"></param>
        /// <param name="idAgenteTipo"></param>
        /// <param name="situacao"></param>
        /// <param name="idUsuario"></param>
        /// <param name="codIntLoja"></param>
        /// <param name="idAgenteVendaTipo"></param>
        /// <param name="idPessoa"></param>
        /// <param name="nomePessoa"></param>
        /// <param name="natureza"></param>
        /// <param name="nomeFantasia"></param>
        /// <param name="CNPJ"></param>
        /// <param name="iEstadual"></param>
        /// <param name="iMunicipal"></param>
        /// <param name="dataNascimento"></param>
        /// <param name="sexo"></param>
        /// <param name="nomePai"></param>
        /// <param name="nomeMae"></param>
        /// <param name="rgNumero"></param>
        /// <param name="rgUF"></param>
        /// <param name="rgOrgao"></param>
        /// <param name="cpf"></param>
        /// <param name="observacao"></param>
        /// <param name="idEmpresaLogada"></param>
        /// <param name="idUsuarioLogado"></param>
        /// <param name="SiglaModulo"></param>
        /// <param name="UserHostName"></param>
        /// <param name="Url"></param>
        /// <param name="cnx"></param>
        /// <param name="tran"></param>
        /// <exception cref="Exception"></exception>
        public void AlterarPosAgente(Decimal idAgente, decimal idAgenteTipo, Decimal situacao, Decimal? idUsuario, Decimal? codIntLoja, Decimal? idAgenteVendaTipo, Decimal idPessoa, String nomePessoa,
                                        DomNaturezaPessoa natureza, String nomeFantasia, String CNPJ, String iEstadual, String iMunicipal, DateTime? dataNascimento,
                                        String sexo, String nomePai, String nomeMae, String rgNumero, String rgUF, Decimal? rgOrgao, String cpf, String observacao,
                                        Decimal idEmpresaLogada, Decimal idUsuarioLogado, string SiglaModulo, string UserHostName, string Url,
                                        System.Data.OracleClient.OracleConnection cnx, System.Data.OracleClient.OracleTransaction tran)
        {
            try
            {
                // The stored row is loaded first and edited in place, so any column not assigned
                // below keeps its loaded value. If the id matches no agent, myTable[0] throws
                // before anything is written; this lookup uses its own "ConnectionString"
                // connection, not cnx.
                POSAGENTEDataTable myTable = this.GetPosAgente(idAgente.ToString(), null, null, null, null, null, null, null, null, null, null, null);

                myTable[0].IDAGENTETIPO = idAgenteTipo;
                myTable[0].OBSERVACAO = observacao;
                // Unlike IncluirPosAgente, situacao comes from the caller.
                myTable[0].SITUACAO = situacao;

                // A null optional value clears the column with the SetXNull method, while
                // IncluirPosAgente just leaves it unassigned; here the column already holds a
                // loaded value, so skipping it would keep the old one.
                if (idUsuario != null)
                {
                    myTable[0].IDUSUARIO = Convert.ToDecimal(idUsuario);
                }
                else
                {
                    myTable[0].SetIDUSUARIONull();
                }

                if (codIntLoja != null)
                {
                    myTable[0].CODINTLOJA = Convert.ToDecimal(codIntLoja);
                }
                else
                {
                    myTable[0].SetCODINTLOJANull();
                }

                if (idAgenteVendaTipo != null)
                {
                    myTable[0].IDAGENTEVENDATIPO = Convert.ToDecimal(idAgenteVendaTipo);
                }
                else
                {
                    myTable[0].SetIDAGENTEVENDATIPONull();
                }

                myTable[0].IDPESSOA = idPessoa;
                myTable[0].NOMEPESSOA = nomePessoa;
                // IDEMPRESA, IDUSUARIOREGISTRO and ORIGEMCADASTRO are overwritten on every update
                // with the current company, the current user and Aplicacao_Vendas.
                myTable[0].IDEMPRESA = idEmpresaLogada;
                myTable[0].IDUSUARIOREGISTRO = idUsuarioLogado;
                myTable[0].ORIGEMCADASTRO = (Decimal)DomOrigemCadastroPessoa.Aplicacao_Vendas.GetHashCode();
                myTable[0].NATUREZA = (Decimal)natureza.GetHashCode();

                // Only the fields of the chosen branch are rewritten; the other branch's columns
                // keep what was loaded, so an agent changed from Juridica to individual still
                // carries its loaded NOMEFANTASIA and CNPJ in this row.
                if (natureza == DomNaturezaPessoa.Juridica)
                {
                    myTable[0].NOMEFANTASIA = nomeFantasia;
                    myTable[0].CNPJ = CNPJ;
                    // IESTADUAL and IMUNICIPAL are assigned directly here, without the
                    // null-or-empty check that IncluirPosAgente applies.
                    myTable[0].IESTADUAL = iEstadual;
                    myTable[0].IMUNICIPAL = iMunicipal;

                }
                else
                {
                    // Each individual field is either set or cleared, so a null or empty value
                    // from the caller erases what was stored before.
                    if (dataNascimento != null)
                    {
                        myTable[0].DATANASCIMENTO = Convert.ToDateTime(dataNascimento);
                    }
                    else
                    {
                        myTable[0].SetDATANASCIMENTONull();
                    }

                    if (!String.IsNullOrEmpty(sexo))
                    {
                        myTable[0].SEXO = sexo;
                    }
                    else
                    {
                        myTable[0].SetSEXONull();
                    }

                    if (!String.IsNullOrEmpty(nomePai))
                    {
                        myTable[0].NOMEPAI = nomePai;
                    }
                    else
                    {
                        myTable[0].SetNOMEPAINull();
                    }

                    if (!String.IsNullOrEmpty(nomeMae))
                    {
                        myTable[0].NOMEMAE = nomeMae;
                    }
                    else
                    {
                        myTable[0].SetNOMEMAENull();
                    }

                    if (!String.IsNullOrEmpty(rgNumero))
                    {
                        myTable[0].RGNUMERO = rgNumero;
                    }
                    else
                    {
                        myTable[0].SetRGNUMERONull();
                    }

                    if (!String.IsNullOrEmpty(rgUF))
                    {
                        myTable[0].RGUF = rgUF;
                    }
                    else
                    {
                        myTable[0].SetRGUFNull();
                    }

                    if (rgOrgao != null)
                    {
                        myTable[0].RGORGAO = Convert.ToDecimal(rgOrgao);
                    }
                    else
                    {
                        myTable[0].SetRGORGAONull();
                    }
                    if (!String.IsNullOrEmpty(cpf))
                    {
                        myTable[0].CPF = cpf;
                    }
                    else
                    {
                        myTable[0].SetCPFNull();
                    }
                }

                // AcceptChanges marks the row Unchanged and makes the new values its original
                // values before Gravar runs; the update action is given to Gravar explicitly as
                // Alterar.
                myTable.AcceptChanges();

                // Runs on the caller's connection and transaction; nothing is committed here, and
                // unlike ExcluirPosAgente this method sets no audit parameters.
                Utilitarios.Gravar(null, myTable[0], AcoesPagina.Alterar, cnx, tran);

            }
            catch (Exception e)
            {
                // Any failure, including an empty lookup, reaches the caller as a plain Exception,
                // and the caller's transaction stays open for the caller to roll back.
                throw new Exception(e.Message);
            }
        }

        #endregion

    }
}
