/*
 * Runs the module's data classes against a local Oracle database the way the screens call them,
 * with xUnit building a new DadosTests for each test. The constructor and Pagina both call
 * DevolverConfiguracao so the connection strings can be read after System.Web has replaced the
 * configuration system. Pagina builds a Page of TextBoxUtils fields that the Gravar(Page, ...)
 * methods read. Cadastro drives the full include, search, list, alter, required-field and delete
 * cycle for each simple table. Writes that take a connection and transaction go through Transacao.
 * Unico and the shared counter give every created row its own name, so runs against the same
 * database do not clash.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Configuracoes.Classes.Dominio;
using RedeVendaPos.Classes.PosAgente;
using RedeVendaPos.Classes.PosAgenteTipo;
using RedeVendaPos.Classes.PosAgenteVendaTipo;
using RedeVendaPos.Classes.PosBoleto;
using RedeVendaPos.Classes.PosDepTipo;
using RedeVendaPos.Classes.PosEscala;
using RedeVendaPos.Classes.PosLocal;
using RedeVendaPos.Classes.PosLocalDepTipo;
using RedeVendaPos.Classes.PosLocalTipo;
using RedeVendaPos.Classes.PosMov;
using RedeVendaPos.Classes.PosMovAcao;
using RedeVendaPos.Classes.PosMovStatus;
using RedeVendaPos.Classes.PosMovTipo;
using RedeVendaPos.Classes.PosProduto;
using RedeVendaPos.Classes.PosRegiao;
using RedeVendaPos.Classes.PosTransportador;
using Utils.Classes;
using Utils.Controls;
using Xunit;
using static DsPOSAGENTE;

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// As classes de dados do módulo (src/Classes) contra o banco local, como as telas as chamam.
    /// O banco não é recriado entre rodadas: cada teste cria as linhas que altera ou exclui (nomes
    /// únicos) e só lê a semente de Dados.sql.
    /// </summary>
    public class DadosTests
    {
        #region Apoio

        /// <summary>
        /// Passed as company, user, system sigla, host and URL to every Gravar and Excluir call;
        /// Url is also the address of the HttpRequest that Pagina attaches.
        /// </summary>
        private const string Empresa = "1", Usuario = "1", Sigla = "POS", Host = "127.0.0.1", Url = "http://127.0.0.1:8080/Teste.aspx";
        /// <summary>
        /// Decimal keys are formatted and parsed with the invariant culture, so the texts compared
        /// (for example "3") do not depend on the machine's culture.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Shared by every test instance and only changed through Interlocked.Increment, so two
        /// names made in the same tick still get different suffixes.
        /// </summary>
        private static int contador;

        // Assinatura comum dos Gravar(Page, ...) das classes de cadastro.
        private delegate void Gravador(Page pagina, string idEmpresa, string idUsuario, string sigla, AcoesPagina acao, ref string msg);

        /// <summary>
        /// Drops the first 8 digits of the tick count and appends the next counter value, for
        /// example "RVP " + "4567890123" + "7", which keeps names short and distinct between runs.
        /// </summary>
        private static string Unico(string prefixo)
        {
            return prefixo + DateTime.Now.Ticks.ToString(Inv).Substring(8) + Interlocked.Increment(ref contador);
        }

        /// <summary>
        /// Invariant text of a decimal key, used to compare keys read as decimal with the string
        /// ids the classes take and return.
        /// </summary>
        private static string Texto(decimal valor)
        {
            return valor.ToString(Inv);
        }

        /// <summary>
        /// xUnit creates a new instance for every test, so the application configuration is checked
        /// and restored before each one.
        /// </summary>
        public DadosTests()
        {
            DevolverConfiguracao();
        }

        /// <summary>
        /// No primeiro uso da configuração da web (um Page; o HttpUtility do Navegador), o System.Web do
        /// Mono põe no ConfigurationManager o sistema de configuração da web, sem as connectionStrings do
        /// App.config que as classes leem: devolve o do aplicativo.
        /// </summary>
        private static void DevolverConfiguracao()
        {
            // Nothing to do while the App.config connection strings are still visible, so repeated
            // calls cost one lookup.
            if (ConfigurationManager.ConnectionStrings["ConnectionString"] != null)
                return;
            // Puts a new instance of the internal client configuration type into
            // ConfigurationManager's private static configSystem field; if that type or field
            // cannot be found, the reflection calls throw instead of leaving the web configuration
            // in place.
            Type cliente = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)
                                        .SetValue(null, Activator.CreateInstance(cliente, true));
        }

        private static OracleConnection Conectar()
        {
            // Reads ConnectionStringOracleProvider, not the ConnectionString entry that
            // DevolverConfiguracao checks; the connection is returned open and the caller must
            // dispose it.
            OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
            cnx.Open();
            return cnx;
        }

        /// <summary>
        /// Roda a gravação numa transação da conexão Oracle, como as telas fazem, e confirma.
        /// </summary>
        private static T Transacao<T>(Func<OracleConnection, OracleTransaction, T> gravar)
        {
            using (OracleConnection cnx = Conectar())
            {
                // The result of gravar is taken before Commit and returned after it; if gravar
                // throws, Commit is skipped and the using block disposes the connection.
                OracleTransaction tran = cnx.BeginTransaction();
                T retorno = gravar(cnx, tran);
                tran.Commit();
                return retorno;
            }
        }

        /// <summary>
        /// Uma página com um TextBoxUtils por campo ("COLUNA=valor"; "*COLUNA=valor" é obrigatório) e
        /// uma requisição: o Page.Request do System.Web do Mono lê o campo _request, que só o
        /// processamento de uma requisição preenche.
        /// </summary>
        private static Page Pagina(IEnumerable<string> campos)
        {
            // Creating the Page is what can switch the configuration system, so the restore comes
            // right after it and before any class reads a connection string.
            Page pagina = new Page();
            DevolverConfiguracao();
            // Sets the private _request field, since Page.Request reads it; the query string is
            // acao=2, so code that reads that key gets "2".
            typeof(Page).GetField("_request", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(pagina, new HttpRequest("Teste.aspx", Url, "acao=2"));
            foreach (string campo in campos)
            {
                // The star is stripped before splitting, and the split stops at the first '=', so
                // "*NOME=A=B" gives NOME and "A=B", and "IDX=" gives an empty value; an entry with
                // no '=' would make par[1] throw.
                string[] par = campo.TrimStart('*').Split(new[] { '=' }, 2);
                // Obrigatorio is taken from the untrimmed entry, so only entries that began with
                // '*' are required fields.
                pagina.Controls.Add(new TextBoxUtils { ID = "txt" + par[0], NomeCampo = par[0], Obrigatorio = campo.StartsWith("*"), Text = par[1] });
            }
            return pagina;
        }

        /// <summary>
        /// O cadastro como as telas o fazem: inclui pela página (código vazio), acha pelo nome (contém,
        /// sem diferenciar maiúsculas), lista pela chave (valor e texto), altera pela página, confere
        /// que um obrigatório vazio volta em msg sem gravar nada, roda durante(chave) e exclui a linha lida.
        /// </summary>
        private static void Cadastro(Gravador gravar, Func<string, string, DataTable> pesquisar, Func<string, ListItem[]> listar,
                                     Action<DataRow> excluir, string colChave, string colNome, Action<string> durante, params string[] outros)
        {
            // The same unique name is used for the include, the alter (" ALT") and the refused
            // include (" OBR"), so the searches below only match this call's rows.
            string nome = Unico("RVP ");
            string msg = null;
            // The key field is empty, so this is an include; the class returns an empty msg when
            // nothing failed.
            gravar(Pagina(new[] { colChave + "=", "*" + colNome + "=" + nome, "*SITUACAO=1" }.Concat(outros)), Empresa, Usuario, Sigla, AcoesPagina.Incluir, ref msg);
            Assert.Equal("", msg);

            // Searching with the name minus its first letter and in lower case, e.g. "vp
            // 4567890123" for "RVP 4567890123", checks that the name filter is a case-insensitive
            // contains; exactly one row must match.
            DataRow incluida = Assert.Single(pesquisar(null, nome.Substring(1).ToLowerInvariant()).Rows.Cast<DataRow>());
            string id = Convert.ToString(incluida[colChave], Inv);
            // The database returns SITUACAO as a decimal, so the expected value is 1m, not 1.
            Assert.Equal(1m, incluida["SITUACAO"]);
            // Listing by the new key must give one item with the key as value and the name as
            // text.
            ListItem item = Assert.Single(listar(id));
            Assert.Equal(id, item.Value);
            Assert.Equal(nome, item.Text);

            // Same key now filled in, so Gravar alters the row: new name and SITUACAO 0.
            gravar(Pagina(new[] { colChave + "=" + id, "*" + colNome + "=" + nome + " ALT", "*SITUACAO=0" }.Concat(outros)), Empresa, Usuario, Sigla, AcoesPagina.Alterar, ref msg);
            Assert.Equal("", msg);
            DataRow alterada = Assert.Single(pesquisar(id, null).Rows.Cast<DataRow>());
            Assert.Equal(nome + " ALT", alterada[colNome]);
            Assert.Equal(0m, alterada["SITUACAO"]);

            // SITUACAO is required but empty, so msg must name the column in the format shown and
            // the search below must find no " OBR" row.
            gravar(Pagina(new[] { colChave + "=", "*" + colNome + "=" + nome + " OBR", "*SITUACAO=" }.Concat(outros)), Empresa, Usuario, Sigla, AcoesPagina.Incluir, ref msg);
            Assert.Equal(" - O campo SITUACAO é obrigatório!", msg);
            Assert.Empty(pesquisar(null, nome + " OBR").Rows);

            // durante runs while the row still exists and after the alteration, so it sees
            // SITUACAO 0; tests without extra checks pass null.
            durante?.Invoke(id);

            // The row is read again just before deletion, so Excluir gets the current values.
            excluir(pesquisar(id, null).Rows[0]);
            Assert.Empty(pesquisar(id, null).Rows);
        }

        #endregion

        #region Pesquisa genérica (READ.Pesquisar pelas classes)

        [Theory]
        [InlineData("2", null, null, "SUPERVISOR")]                      // igual, na chave
        [InlineData(null, "perv", null, "SUPERVISOR")]                   // contém, sem diferenciar maiúsculas
        [InlineData(null, null, "0", "PROMOTOR")]                        // igual, num número
        [InlineData("2", null, "0", "")]                                 // filtros somados (AND)
        [InlineData(null, null, null, "OPERADOR,PROMOTOR,SUPERVISOR")]   // sem filtro: todos, por nome
        [InlineData("", "", "", "OPERADOR,PROMOTOR,SUPERVISOR")]         // filtro vazio é ignorado
        public void Pesquisa_TiposDeFiltro(string id, string nome, string situacao, string esperados)
        {
            // Seed rows from Dados.sql; earlier runs may have left other agent types in the table.
            string[] semente = { "OPERADOR", "PROMOTOR", "SUPERVISOR" };
            POSAGENTETIPO classe = new POSAGENTETIPO();
            // Where keeps the returned order, so the check also proves the ordering by name; an
            // empty esperados splits to no names, as in the "2" plus "0" case.
            string[] nomes = classe.GetPOSAgenteTipo(id, nome, situacao).Cast<DsPOSAGENTETIPO.POSAGENTETIPORow>().Select(r => r.NOME).ToArray();

            // linhas de cadastro deixadas por outras rodadas não contam
            Assert.Equal(esperados.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), nomes.Where(semente.Contains));
            // The list must carry the same filters and give the same names in the same order,
            // counting leftover rows too.
            Assert.Equal(nomes, classe.GetListaPOSAgenteTipo(id, nome, situacao).Select(i => i.Text));
        }

        #endregion

        #region Cadastros simples: Get, GetLista, Gravar(Page), Excluir

        [Fact]
        public void AgenteTipo_Cadastro()
        {
            POSAGENTETIPO c = new POSAGENTETIPO();
            // Each simple cadastro passes its Gravar as the Gravador, fixes the filters Cadastro
            // does not use to null, and casts the generic DataRow to the typed row that Excluir
            // takes.
            Cadastro(c.Gravar, (id, nome) => c.GetPOSAgenteTipo(id, nome, null), id => c.GetListaPOSAgenteTipo(id, null, null),
                     dr => c.Excluir((DsPOSAGENTETIPO.POSAGENTETIPORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDAGENTETIPO", "NOME", null);
        }

        [Fact]
        public void AgenteVendaTipo_Cadastro()
        {
            POSAGENTEVENDATIPO c = new POSAGENTEVENDATIPO();
            Cadastro(c.Gravar, (id, nome) => c.GetPOSAgenteVendaTipo(id, nome, null), id => c.GetListaPOSAgenteVendaTipo(id, null, null),
                     dr => c.Excluir((DsPOSAGENTEVENDATIPO.POSAGENTEVENDATIPORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDAGENTEVENDATIPO", "NOME", null);
        }

        [Fact]
        public void DepTipo_Cadastro()
        {
            POSDEPTIPO c = new POSDEPTIPO();
            Cadastro(c.Gravar, (id, nome) => c.GetPOSDepTipo(id, nome, null), id => c.GetListaPOSDepTipo(id, null, null),
                     dr => c.Excluir((DsPOSDEPTIPO.POSDEPTIPORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDDEPTIPO", "NOME", null);
        }

        [Fact]
        public void LocalTipo_Cadastro()
        {
            POSLOCALTIPO c = new POSLOCALTIPO();
            Cadastro(c.Gravar, (id, nome) => c.GetPOSLocalTipo(id, nome, null), id => c.GetListaPOSLocalTipo(id, null, null),
                     dr => c.Excluir((DsPOSLOCALTIPO.POSLOCALTIPORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDLOCALTIPO", "NOME", null);
        }

        [Fact]
        public void MovStatus_Cadastro()
        {
            POSMOVSTATUS c = new POSMOVSTATUS();
            // Status and movement type use DESCRICAO, not NOME, as their name column.
            Cadastro(c.Gravar, (id, nome) => c.GetPOSMovStatus(id, nome, null), id => c.GetListaPOSMovStatus(id, null, null),
                     dr => c.Excluir((DsPOSMOVSTATUS.POSMOVSTATUSRow)dr, Empresa, Usuario, Sigla, Host, Url), "IDMOVSTATUS", "DESCRICAO", null);
        }

        [Fact]
        public void MovTipo_Cadastro()
        {
            POSMOVTIPO c = new POSMOVTIPO();
            Cadastro(c.Gravar, (id, nome) => c.GetPOSMovTipo(id, nome, null), id => c.GetListaPOSMovTipo(id, null, null),
                     dr => c.Excluir((DsPOSMOVTIPO.POSMOVTIPORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDMOVTIPO", "DESCRICAO", null);
        }

        [Fact]
        public void Produto_Cadastro()
        {
            POSPRODUTO c = new POSPRODUTO();
            // A unique integration code, sent as an extra field, lets durante find exactly this
            // product by that code and compare its key.
            string integracao = Unico("I");
            Cadastro(c.Gravar, (id, nome) => c.GetPOSProduto(id, nome, null, null), id => c.GetListaPOSProduto(id, null, null, null),
                     dr => c.Excluir((DsPOSPRODUTO.POSPRODUTORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDPRODUTO", "DESCRICAO",
                     id => Assert.Equal(id, Texto(Assert.Single(c.GetPOSProduto(null, null, integracao, null).Cast<DsPOSPRODUTO.POSPRODUTORow>()).IDPRODUTO)),
                     "IDINTEGRACAO=" + integracao);
        }

        [Fact]
        public void Transportador_Cadastro()
        {
            POSTRANSPORTADOR c = new POSTRANSPORTADOR();
            Cadastro(c.Gravar, (id, nome) => c.GetPOSTransportador(id, nome, null), id => c.GetListaPOSTransportador(id, null, null),
                     dr => c.Excluir((DsPOSTRANSPORTADOR.POSTRANSPORTADORRow)dr, Empresa, Usuario, Sigla, Host, Url), "IDTRANSPORTADOR", "NOME", null);
        }

        [Fact]
        public void Regiao_Cadastro()
        {
            POSREGIAO c = new POSREGIAO();
            // IDMUNICIPIO is a required extra field; durante checks that the row read back carries
            // the municipality name for 2.
            Cadastro(c.Gravar, (id, nome) => c.GetPOSRegiao(id, nome, null, null), id => c.GetListaPOSRegiao(id, null, null, null),
                     dr => c.Excluir((DsPOSREGIAO.POSREGIAORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDREGIAO", "NOME",
                     id => Assert.Equal("CAMPINAS", c.GetPOSRegiao(id, null, "2", null)[0].NOMEMUNICIPIO),
                     "*IDMUNICIPIO=2");
        }

        [Fact]
        public void Local_CadastroEPesquisaPorMovimento()
        {
            POSLOCAL c = new POSLOCAL();
            // durante runs after Cadastro's alteration, so the row's SITUACAO is 0 at that point;
            // it checks the joined type and region names and the LAT and LNG values saved as -22
            // and -47.
            Cadastro(c.Gravar, (id, nome) => c.GetPOSLocal(id, nome, null, null, null), id => c.GetListaPOSLocal(id, null, null, null, null),
                     dr => c.Excluir((DsPOSLOCAL.POSLOCALRow)dr, Empresa, Usuario, Sigla, Host, Url), "IDLOCAL", "NOME",
                     id =>
                     {
                         DsPOSLOCAL.POSLOCALRow local = c.GetPOSLocal(id, null, "2", "3", "0")[0];
                         Assert.Equal(new object[] { "LOJA", "CAMPINAS NORTE", -22m, -47m }, new object[] { local.NMLOCALTIPO, local.NMREGIAO, local.LAT, local.LNG });
                     },
                     "*IDLOCALTIPO=2", "*IDREGIAO=3", "LAT=-22", "LNG=-47");

            // locais dos movimentos, uma vez cada: a loja 2 tem dois movimentos (1 e 2)
            Func<DsPOSLOCAL.POSLOCALDataTable, string[]> nomes = dt => dt.Cast<DsPOSLOCAL.POSLOCALRow>().Select(r => r.NOME).ToArray();
            // Only the third argument is set; with 1 instead of 2 no location is returned (last
            // check).
            Assert.Equal(new[] { "LOJA CAMPINAS", "LOJA PAULISTA" }, nomes(c.GetPOSLocalByIdMovTipoAndIdMovStatusAndIdLocalTipo(null, null, "2")));
            Assert.Equal(new[] { "LOJA PAULISTA" }, nomes(c.GetPOSLocalByIdMovTipoAndIdMovStatusAndIdLocalTipo("2", "2", null)));
            Assert.Empty(nomes(c.GetPOSLocalByIdMovTipoAndIdMovStatusAndIdLocalTipo(null, null, "1")));
        }

        [Fact]
        public void MovAcao_CadastroEConfiguracoes()
        {
            POSMOVACAO c = new POSMOVACAO();
            // The action is saved with a movement type, source and destination status and a
            // comment, which durante reads back as joined names.
            Cadastro(c.Gravar, (id, nome) => c.GetPOSMovAcao(id, nome, null, null), id => c.GetListaPOSMovAcao(id, null, null, null),
                     dr => c.Excluir((DsPOSMOVACAO.POSMOVACAORow)dr, Empresa, Usuario, Sigla, Host, Url), "IDMOVACAO", "DESCRICAO",
                     id =>
                     {
                         DsPOSMOVACAO.POSMOVACAORow acao = c.GetPOSMovAcao(id, null, "1", null)[0];
                         Assert.Equal(new[] { "MALOTE", "ABERTO", "EM TRANSITO", "COMENTÁRIO" }, new[] { acao.NMMOVTIPO, acao.NMMOVSTATUSORG, acao.NMMOVSTATUSDST, acao.COMENTARIO });

                         // configuração da ação: incluir, alterar (nulo limpa a coluna) e excluir pela página
                         string msg = null;
                         // Fields of a configuration row for the new action; IDMOVSTATUSDST is not
                         // among them.
                         string[] cfg = { "*IDMOVACAO=" + id, "*IDAGENTETIPOUSU=2", "IDAGENTETIPOORG=1", "IDLOCALTIPOORG=1", "AGENTEORGEHUSU=1", "AGENTEDSTEHUSU=0" };
                         c.GravarCfg(Pagina(cfg), Empresa, Usuario, Sigla, AcoesPagina.Incluir, ref msg);
                         Assert.Equal("", msg);
                         DsPOSMOVACAO.POSMOVACAOCFGRow linha = Assert.Single(c.GetPOSMovAcaoCfg(id, null).Cast<DsPOSMOVACAO.POSMOVACAOCFGRow>());
                         // IDMOVSTATUSDST comes back as 2, the destination status given to the
                         // action itself, since the configuration fields do not set it.
                         Assert.Equal(new object[] { "SUPERVISOR", "OPERADOR", "TERMINAL", 1m, 2m }, new object[] { linha.NMAGENTETIPOUSU, linha.NMAGENTETIPOORG, linha.NMLOCALTIPOORG, linha.AGENTEORGEHUSU, linha.IDMOVSTATUSDST });
                         // No destination agent type was given, so its joined name is null.
                         Assert.True(linha.IsNMAGENTETIPODSTNull());
                         // The row was saved with IDAGENTETIPOUSU 2, so a second filter of 1 finds
                         // nothing while 2 finds it below.
                         Assert.Empty(c.GetPOSMovAcaoCfg(id, "1"));

                         // Alteration of the same row: the empty IDAGENTETIPOORG clears that
                         // column, and the two flags swap.
                         c.GravarCfg(Pagina(new[] { "*IDMOVACAO=" + id, "*IDAGENTETIPOUSU=2", "IDAGENTETIPOORG=", "IDLOCALTIPOORG=1", "AGENTEORGEHUSU=0", "AGENTEDSTEHUSU=1" }), Empresa, Usuario, Sigla, AcoesPagina.Alterar, ref msg);
                         linha = c.GetPOSMovAcaoCfg(id, "2")[0];
                         Assert.True(linha.IsIDAGENTETIPOORGNull());
                         Assert.Equal(new[] { 0m, 1m }, new[] { linha.AGENTEORGEHUSU, linha.AGENTEDSTEHUSU });

                         // The required IDAGENTETIPUSU field is empty, so msg must report it and
                         // nothing is saved.
                         c.GravarCfg(Pagina(new[] { "*IDMOVACAO=" + id, "*IDAGENTETIPOUSU=", "AGENTEORGEHUSU=1" }), Empresa, Usuario, Sigla, AcoesPagina.Incluir, ref msg);
                         Assert.Equal(" - O campo IDAGENTETIPOUSU é obrigatório!", msg);

                         // The configuration row is deleted inside durante, before Cadastro
                         // deletes the action it belongs to.
                         c.ExcluirCfg(linha, Empresa, Usuario, Sigla, Host, Url);
                         Assert.Empty(c.GetPOSMovAcaoCfg(id, null));
                     },
                     "*IDMOVTIPO=1", "*IDMOVSTATUSORG=1", "*IDMOVSTATUSDST=2", "COMENTARIO=COMENTÁRIO");
        }

        #endregion

        #region Escalas

        [Fact]
        public void Escala_PesquisasDaSemente()
        {
            POSESCALA c = new POSESCALA();
            // Only one seed escala matches the fourth filter 2; its hours come back formatted as
            // HH:MM.
            DsPOSESCALA.POSESCALARow escala = Assert.Single(c.GetPOSEscala(null, null, null, "2", null).Cast<DsPOSESCALA.POSESCALARow>());
            Assert.Equal(new[] { "ESCALA SEGUNDA MANHA", "OPERADOR", "SEG", "08:00", "12:00" }, new[] { escala.DESCRICAO, escala.NMAGENTETIPO, escala.NMDIASEM, escala.HORAINI, escala.HORAFIM });
            // The name filter also works as a case-insensitive contains here ("feriado").
            Assert.Equal("FERIADO", c.GetPOSEscala(null, "feriado", null, null, null)[0].NMDIASEM);
            ListItem item = Assert.Single(c.GetListaPOSEscala(null, null, "2", null, null));
            Assert.Equal(new[] { "3", "ESCALA FERIADO" }, new[] { item.Value, item.Text });

            // região: a do local quando o agente está num local, senão a da escala do agente
            DsPOSESCALA.POSESCALAAGENTEDataTable agentes = c.GetPOSEscalaAgente("1", null, null);
            // Seed agents of escala 1 in the order returned; KEYFIELD joins the escala and agent
            // keys, e.g. "1-2".
            Assert.Equal(new[] { "MARIA OLIVEIRA|ZONA SUL|09:00|1-2", "JOAO DA SILVA|CENTRO|08:00|1-1" },
                         agentes.Cast<DsPOSESCALA.POSESCALAAGENTERow>().Select(r => r.NMAGENTE + "|" + r.NMREGIAO + "|" + r.HORAINI + "|" + r.KEYFIELD));
            // With the other two filters set to 1, only agent 1 remains, and its location is the
            // one returned.
            Assert.Equal("TERMINAL CENTRAL", c.GetPOSEscalaAgente("1", "1", "1")[0].NMLOCAL);

            // Report rows for escala 1 carry the escala's and the agent's situação as text as well
            // as the location, which is empty for the agent without one.
            DsPOSESCALA.POSESCALARELDataTable rel = c.GetPOSEscalaRel("1");
            Assert.Equal(new[] { "ZONA SUL||MARIA OLIVEIRA|1-2", "CENTRO|TERMINAL CENTRAL|JOAO DA SILVA|1-1" },
                         rel.Cast<DsPOSESCALA.POSESCALARELRow>().Select(r => r.REGIAO + "|" + (r.IsLOCALNull() ? "" : r.LOCAL) + "|" + r.AGENTE + "|" + r.KEYFIELD));
            Assert.Equal(new[] { "ESCALA SEGUNDA MANHA", "OPERADOR", "SEG", "ATIVA", "08:00", "12:00", "ATIVO" },
                         new[] { rel[0].DESCESCALA, rel[0].NOMEAGENTETIPO, rel[0].DIASEM, rel[0].SITESCALA, rel[0].HORAINIESCALA, rel[0].HORAFIMESCALA, rel[0].SITAGENTE });
            // The agent of escala 2 is the inactive one in the seed.
            Assert.Equal("INATIVO", c.GetPOSEscalaRel("2")[0].SITAGENTE);
        }

        [Fact]
        public void Escala_CadastroEAgentes()
        {
            POSESCALA c = new POSESCALA();
            Cadastro(c.Gravar, (id, nome) => c.GetPOSEscala(id, nome, null, null, null), id => c.GetListaPOSEscala(id, null, null, null, null),
                     dr => c.Excluir((DsPOSESCALA.POSESCALARow)dr, Empresa, Usuario, Sigla, Host, Url), "IDESCALA", "DESCRICAO",
                     id =>
                     {
                         // The extra fields DIASEM=3 and HORAFIM=1230 come back as "TER" and
                         // "12:30".
                         DsPOSESCALA.POSESCALARow escala = c.GetPOSEscala(id, null, "1", "3", null)[0];
                         Assert.Equal(new[] { "TER", "08:00", "12:30" }, new[] { escala.NMDIASEM, escala.HORAINI, escala.HORAFIM });

                         // agentes da escala: incluídos e excluídos pela tabela (RowState)
                         DsPOSESCALA.POSESCALAAGENTEDataTable dt = c.GetPOSEscalaAgente(id, null, null);
                         // A new escala starts with no agents, so the empty typed table can be
                         // filled and saved.
                         Assert.Empty(dt);
                         foreach (decimal idAgente in new[] { 3m, 4m })
                         {
                             DsPOSESCALA.POSESCALAAGENTERow novo = dt.NewPOSESCALAAGENTERow();
                             novo.IDESCALA = decimal.Parse(id, Inv);
                             novo.IDAGENTE = idAgente;
                             // Agent 3 gets only a region and agent 4 only a location, to cover
                             // both ways the region is found.
                             if (idAgente == 3m) novo.IDREGIAO = 3; else novo.IDLOCAL = 3;
                             novo.HORAINI = "0900";
                             novo.HORAFIM = "1100";
                             novo.SITUACAO = 1;
                             dt.AddPOSESCALAAGENTERow(novo);
                         }
                         // GravarEscalaAgente saves by RowState, so both Added rows are inserted;
                         // the lambda returns 0 only because Transacao needs a result.
                         Transacao((cnx, tran) => { c.GravarEscalaAgente(dt, cnx, tran); return 0; });

                         dt = c.GetPOSEscalaAgente(id, null, "1");
                         // Both rows show CAMPINAS NORTE: agent 3 through its own region 3, agent
                         // 4 through the region of location 3; "0900" was stored and comes back as
                         // "09:00".
                         Assert.Equal(new[] { "PEDRO SANTOS|CAMPINAS NORTE|09:00|" + id + "-3", "ALFA COMERCIO LTDA|CAMPINAS NORTE|09:00|" + id + "-4" },
                                      dt.Cast<DsPOSESCALA.POSESCALAAGENTERow>().Select(r => r.NMAGENTE + "|" + r.NMREGIAO + "|" + r.HORAINI + "|" + r.KEYFIELD));
                         // The report gives one row per agent, each with the escala's day.
                         Assert.Equal(new[] { "TER", "TER" }, c.GetPOSEscalaRel(id).Cast<DsPOSESCALA.POSESCALARELRow>().Select(r => r.DIASEM));

                         // dt[0] is agent 3, as the previous check shows; Delete only marks the
                         // row, and saving the same table removes it.
                         dt[0].Delete();
                         Transacao((cnx, tran) => { c.GravarEscalaAgente(dt, cnx, tran); return 0; });
                         Assert.Equal(new[] { 4m }, c.GetPOSEscalaAgente(id, null, null).Cast<DsPOSESCALA.POSESCALAAGENTERow>().Select(r => r.IDAGENTE));
                         // The last agent is removed too, so the escala has no agents when
                         // Cadastro deletes it.
                         dt = c.GetPOSEscalaAgente(id, null, null);
                         dt[0].Delete();
                         Transacao((cnx, tran) => { c.GravarEscalaAgente(dt, cnx, tran); return 0; });
                     },
                     "*IDAGENTETIPO=1", "*DIASEM=3", "HORAINI=0800", "HORAFIM=1230");
        }

        #endregion

        #region Departamentos do local

        [Fact]
        public void LocalDepTipo_GravaEExclui()
        {
            POSLOCALDEPTIPO c = new POSLOCALDEPTIPO();
            // Seed link of location 1 and department 2; KEYFIELD is location and department keys
            // joined by '-'.
            Assert.Equal(new[] { "TERMINAL CENTRAL|1-2" }, c.GetPOSLocalDepTipo("1", "2").Cast<DsPOSLOCALDEPTIPO.POSLOCALDEPTIPORow>().Select(r => r.NMLOCAL + "|" + r.KEYFIELD));

            string nomeLocal = Unico("RVP LOCAL ");
            // A fresh location is inserted straight into the table so the links below start from
            // nothing; RETURNING gives the new key as a decimal.
            decimal idLocal = Banco.Numero("INSERT INTO POSLOCAL (NOME, IDLOCALTIPO, IDREGIAO, SITUACAO) VALUES (@p0, 2, 3, 1) RETURNING IDLOCAL", nomeLocal);
            string local = Texto(idLocal);
            DsPOSLOCALDEPTIPO.POSLOCALDEPTIPODataTable dt = c.GetPOSLocalDepTipo(local, null);
            Assert.Empty(dt);
            // Departments are added as 2 then 1; the list below returns them by name, CAIXA (1)
            // before TESOURARIA (2), not by insertion order.
            foreach (decimal dep in new[] { 2m, 1m })
            {
                DsPOSLOCALDEPTIPO.POSLOCALDEPTIPORow novo = dt.NewPOSLOCALDEPTIPORow();
                novo.IDLOCAL = idLocal;
                novo.IDDEPTIPO = dep;
                dt.AddPOSLOCALDEPTIPORow(novo);
            }
            // Both Added rows are inserted in one committed transaction.
            Transacao((cnx, tran) => { c.Gravar(dt, cnx, tran); return 0; });

            // lista do local: valor IDDEPTIPO, texto o nome do departamento, por nome
            ListItem[] itens = c.GetListaPOSDepTipoByLocal(local);
            Assert.Equal(new[] { "1|CAIXA", "2|TESOURARIA" }, itens.Select(i => i.Value + "|" + i.Text));
            // Filtering by department 2 gives the one link, with the location and department names
            // joined in.
            DsPOSLOCALDEPTIPO.POSLOCALDEPTIPORow linha = Assert.Single(c.GetPOSLocalDepTipo(local, "2").Cast<DsPOSLOCALDEPTIPO.POSLOCALDEPTIPORow>());
            Assert.Equal(new[] { nomeLocal, "TESOURARIA", local + "-2" }, new[] { linha.NMLOCAL, linha.NMDEPTIPO, linha.KEYFIELD });

            // The table is read again so its rows are Unchanged; dt[0] is department 1, since only
            // 2 remains after saving the deletion.
            dt = c.GetPOSLocalDepTipo(local, null);
            dt[0].Delete();
            Transacao((cnx, tran) => { c.Gravar(dt, cnx, tran); return 0; });
            Assert.Equal(new[] { "2" }, c.GetListaPOSDepTipoByLocal(local).Select(i => i.Value));
        }

        #endregion

        #region Agente

        /// <summary>
        /// Inclui o agente com valores de pessoa física E jurídica: a natureza decide quais a classe grava.
        /// </summary>
        private static string[] IncluirAgente(decimal idPessoa, string nome, DomNaturezaPessoa natureza)
        {
            // IncluirPosAgente returns "idAgente;idPessoa"; an idPessoa of 0 creates a new person,
            // while a known key reuses it, as Agente_IncluiAlteraExclui shows.
            return Transacao((cnx, tran) => new POSAGENTE().IncluirPosAgente(1, 1, 3001, 1, idPessoa, nome, natureza,
                "FANTASIA " + nome, "11222333000181", "IE-1", "IM-1", new DateTime(1985, 2, 3), "F", "PAI", "MAE", "RG-1", "SP", 1, "12345678909",
                "OBS", 1, 1, Sigla, Host, Url, cnx, tran)).Split(';');
        }

        private static POSAGENTERow Agente(string idAgente)
        {
            // All other filters are null, so exactly one row must match the key.
            return Assert.Single(new POSAGENTE().GetPosAgente(idAgente, null, null, null, null, null, null, null, null, null, null, null).Cast<POSAGENTERow>());
        }

        [Fact]
        public void Agente_IncluiAlteraExclui()
        {
            POSAGENTE c = new POSAGENTE();
            string nome = Unico("RVP PF ");
            string[] ids = IncluirAgente(0, nome, DomNaturezaPessoa.Fisica);
            // The result must split into exactly the agent and person keys.
            Assert.Equal(2, ids.Length);
            POSAGENTERow agente = Agente(ids[0]);
            Assert.Equal(ids[1], Texto(agente.IDPESSOA));
            // NATUREZADESCR is "PF" for a natural person; the date and the person fields read back
            // are the ones IncluirAgente sent.
            Assert.Equal(new object[] { nome, "PF", 2m, 1m, 3001m, "LOJA PROPRIA", "12345678909", "MAE", 1m, new DateTime(1985, 2, 3), "OBS", 1m },
                         new object[] { agente.NOMEPESSOA, agente.NATUREZADESCR, agente.ORIGEMCADASTRO, agente.IDUSUARIO, agente.CODINTLOJA, agente.NMIDAGENTEVENDATIPO, agente.CPF, agente.NOMEMAE, agente.RGORGAO, agente.DATANASCIMENTO, agente.OBSERVACAO, agente.SITUACAO });

            // The company values passed (CNPJ and fantasy name) are not written for a natural
            // person.
            Assert.True(agente.IsCNPJNull() && agente.IsNOMEFANTASIANull());

            // outro agente sobre a mesma pessoa: chave nova, a pessoa é a mesma
            string[] outro = IncluirAgente(decimal.Parse(ids[1], Inv), nome, DomNaturezaPessoa.Fisica);
            // The second agent gets its own key, but the person count by name stays 1.
            Assert.NotEqual(ids[0], outro[0]);
            Assert.Equal(ids[1], outro[1]);
            Assert.Equal(1m, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE NOMEPESSOA = @p0", nome));

            // alteração: os opcionais nulos limpam as suas colunas
            decimal idAgente = decimal.Parse(ids[0], Inv);
            // Alters the agent with agent type 2 and situação 0 and with every optional value
            // null.
            Transacao((cnx, tran) =>
            {
                c.AlterarPosAgente(idAgente, 2, 0, null, null, null, agente.IDPESSOA, nome + " ALT", DomNaturezaPessoa.Fisica, null, null, null, null,
                                   null, null, null, null, null, null, null, null, null, 1, 1, Sigla, Host, Url, cnx, tran);
                return 0;
            });
            agente = Agente(ids[0]);
            // Agent type 2 is SUPERVISOR in the seed.
            Assert.Equal(new object[] { nome + " ALT", "SUPERVISOR", 0m }, new object[] { agente.NOMEPESSOA, agente.NMAGENTETIPO, agente.SITUACAO });
            Assert.True(agente.IsIDUSUARIONull() && agente.IsCODINTLOJANull() && agente.IsIDAGENTEVENDATIPONull() && agente.IsCPFNull() && agente.IsSEXONull()
                        && agente.IsNOMEMAENull() && agente.IsNOMEPAINull() && agente.IsRGNUMERONull() && agente.IsRGUFNull() && agente.IsRGORGAONull()
                        && agente.IsDATANASCIMENTONull() && agente.IsOBSERVACAONull());
            // With the sale type now null, no POSAGENTEVENDA row is left for the agent.
            Assert.Equal(0m, Banco.Numero("SELECT COUNT(*) FROM POSAGENTEVENDA WHERE IDAGENTE = @p0", (long)idAgente));

            // exclusão: o agente sai, a pessoa fica
            c.ExcluirPosAgente(idAgente, Empresa, Usuario, Sigla, Host, Url);
            // The second agent on the same person is deleted too; the person row must remain
            // afterwards.
            c.ExcluirPosAgente(decimal.Parse(outro[0], Inv), Empresa, Usuario, Sigla, Host, Url);
            Assert.Empty(c.GetPosAgente(ids[0], null, null, null, null, null, null, null, null, null, null, null));
            Assert.Equal(1m, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE IDPESSOA = @p0", long.Parse(ids[1], Inv)));
        }

        [Fact]
        public void Agente_NaturezaDecideColunasDaPessoa()
        {
            string nome = Unico("RVP PJ ");
            // Same inclusion as the natural-person test, but as a legal person.
            string[] ids = IncluirAgente(0, nome, DomNaturezaPessoa.Juridica);
            long idPessoa = long.Parse(ids[1], Inv);
            POSAGENTERow agente = Agente(ids[0]);
            // For a legal person NATUREZA is 2 and the fantasy name, CNPJ and registrations are
            // saved.
            Assert.Equal(new object[] { "PJ", 2m, "FANTASIA " + nome, "11222333000181", "IE-1", "IM-1" },
                         new object[] { agente.NATUREZADESCR, agente.NATUREZA, agente.NOMEFANTASIA, agente.CNPJ, agente.IESTADUAL, agente.IMUNICIPAL });
            // os valores de pessoa física passados não são gravados
            Assert.True(agente.IsCPFNull() && agente.IsDATANASCIMENTONull() && agente.IsNOMEMAENull());
            // No PESSOAFISICA row is created for a legal person.
            Assert.Equal(0m, Banco.Numero("SELECT COUNT(*) FROM PESSOAFISICA WHERE IDPESSOA = @p0", idPessoa));

            // alteração da jurídica: inscrições nulas limpam as colunas; a física continua sem linha
            Transacao((cnx, tran) =>
            {
                // Natural-person values (birth date, sex, CPF) are passed again and ignored; the
                // null state and municipal registrations clear their columns.
                new POSAGENTE().AlterarPosAgente(decimal.Parse(ids[0], Inv), 1, 1, null, 7001, 2, idPessoa, nome, DomNaturezaPessoa.Juridica, "NOVA", "11444777000161",
                                                 null, null, new DateTime(1990, 1, 1), "M", null, null, null, null, null, "39053344705", null, 1, 1, Sigla, Host, Url, cnx, tran);
                return 0;
            });
            agente = Agente(ids[0]);
            // Store code 7001 and sale type 2, which is FRANQUIA in the seed.
            Assert.Equal(new object[] { "NOVA", "11444777000161", 7001m, "FRANQUIA" }, new object[] { agente.NOMEFANTASIA, agente.CNPJ, agente.CODINTLOJA, agente.NMIDAGENTEVENDATIPO });
            Assert.True(agente.IsIESTADUALNull() && agente.IsIMUNICIPALNull());
            Assert.Equal(0m, Banco.Numero("SELECT COUNT(*) FROM PESSOAFISICA WHERE IDPESSOA = @p0", idPessoa));

            // Only the agent is removed; the person row stays.
            new POSAGENTE().ExcluirPosAgente(decimal.Parse(ids[0], Inv), Empresa, Usuario, Sigla, Host, Url);
        }

        [Fact]
        public void Agente_Pesquisas()
        {
            // Keys are joined in the order returned, so "5,2" also checks the order.
            POSAGENTE c = new POSAGENTE();
            // só os agentes da semente (1 a 5) contam
            Func<POSAGENTEDataTable, string> ids = dt => string.Join(",", dt.Cast<POSAGENTERow>().Where(r => r.IDAGENTE <= 5).Select(r => Texto(r.IDAGENTE)));

            Assert.Equal("3", ids(c.GetPosAgente(null, null, "pedro", null, null, null, null, null, null, null, null, null)));
            Assert.Equal("2", ids(c.GetPosAgente(null, "102", null, null, null, null, null, null, null, null, null, null)));
            Assert.Equal("4", ids(c.GetPosAgente(null, null, null, "alfa", null, null, null, null, null, null, null, null)));
            Assert.Equal("5", ids(c.GetPosAgente(null, null, null, null, "444777", null, null, null, null, null, null, null)));
            // Part of the document number is enough to find agent 1; the list below finds it by
            // the full number.
            Assert.Equal("1", ids(c.GetPosAgente(null, null, null, null, null, "98224725", null, null, null, null, null, null)));
            Assert.Equal("5,2", ids(c.GetPosAgente(null, null, null, null, null, null, "2", null, "1", null, null, null)));
            Assert.Equal("2", ids(c.GetPosAgente(null, null, null, null, null, null, null, "1002", null, null, null, null)));
            Assert.Equal("4,5", ids(c.GetPosAgente(null, null, null, null, null, null, null, null, null, "2", null, null)));
            Assert.Equal("1", ids(c.GetPosAgente(null, null, null, null, null, null, null, null, null, null, "1", null)));
            // Empty filters are ignored, and the last argument is an ORDER BY text that reverses
            // the default order.
            Assert.Equal("5,4,3,2,1", ids(c.GetPosAgente("", "", "", "", "", "", "", "", "", "", "", "AG.IDAGENTE DESC")));

            ListItem item = Assert.Single(c.GetListaPosAgente(null, null, null, null, null, "52998224725", null, null, null, "1"));
            Assert.Equal(new[] { "1", "JOAO DA SILVA" }, new[] { item.Value, item.Text });

            // agentes dos movimentos, uma vez cada: o agente 2 tem dois movimentos na loja 2
            Assert.Equal("2", ids(c.GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdAgenteTipo("1", "3", "2")));
            // The same movement filters with agent type 1 give no seed agent.
            Assert.Equal("", ids(c.GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdAgenteTipo("1", "3", "1")));
            Assert.Equal("1", ids(c.GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdAgenteTipo("3", null, null)));
            Assert.Equal("2", ids(c.GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdLocal(null, null, "2")));
            Assert.Equal("1", ids(c.GetPOSAgenteByIdMovTipoAndIdMovStatusAndIdLocal("3", "3", "3")));
        }

        #endregion

        #region Movimento e boleto

        [Fact]
        public void Mov_PesquisasDaSemente()
        {
            POSMOV c = new POSMOV();
            // DESCMOV: o número do malote; sem ele, o boleto (nosso número e emissão); sem boleto, a sangria (data e valor)
            DsPOSMOV.POSMOVRow malote = Assert.Single(c.GetPOSMov(null, null, null, null, null, "ML0001").Cast<DsPOSMOV.POSMOVRow>());
            Assert.Equal("ML0001", malote.DESCMOV);
            DsPOSMOV.POSMOVRow boleto = c.GetPOSMov("2", null, null, null, null, null)[0];
            // For a boleto, DESCMOV is the nosso número and the issue date and time joined by " -
            // ".
            Assert.Equal(new object[] { "00012345 - 10/03/2024 14:05", "BOLETO", "EM TRANSITO", "LOJA PAULISTA", "MARIA OLIVEIRA", 1m },
                         new object[] { boleto.DESCMOV, boleto.NMMOVTIPO, boleto.NMMOVSTATUS, boleto.NMLOCAL, boleto.NMAGENTE, boleto.IDBOLETO });
            // For a sangria, DESCMOV is its date and time and its value with two decimals.
            Assert.Equal("11/03/2024 16:30 - 150.00", c.GetPOSMov(null, "3", "3", "3", "1", null)[0].DESCMOV);

            // Only histories of seed movements 1 to 3 count, kept in the returned order, newest
            // first.
            Func<DsPOSMOV.POSMOVHISTDataTable, decimal[]> hist = dt => dt.Cast<DsPOSMOV.POSMOVHISTRow>().Where(r => r.IDMOV <= 3).Select(r => r.IDMOVHIST).ToArray();
            Assert.Equal(new[] { 3m, 2m, 1m }, hist(c.GetPOSMovHist("1", null, null, null)));
            Assert.Equal(new[] { 5m, 4m }, hist(c.GetPOSMovHist(null, "2", null, "00012345")));
            Assert.Equal(new[] { 3m, 2m }, hist(c.GetPOSMovHist(null, null, "ML0001", null)));
            // Index 1 is the middle of movement 1's three entries (key 2), with every origin and
            // destination name joined in.
            DsPOSMOV.POSMOVHISTRow h2 = c.GetPOSMovHist("1", null, null, null)[1];
            Assert.Equal(new[] { "JOAO DA SILVA", "ENVIAR MALOTE", "JOAO DA SILVA", "MARIA OLIVEIRA", "TERMINAL CENTRAL", "LOJA PAULISTA", "ABERTO", "EM TRANSITO" },
                         new[] { h2.NMAGENTE, h2.NMMOVACAO, h2.NMAGENTEORG, h2.NMAGENTEDST, h2.NMLOCALORG, h2.NMLOCALDST, h2.NMMOVSTATUSORG, h2.NMMOVSTATUSDST });

            // último histórico de cada movimento, só se tiver número de malote
            Assert.Equal(new[] { 3m }, hist(c.GetPOSMovHistLast(null, null)));
            // anterior: o último com chave menor e status de destino menor
            Assert.Equal(new[] { 2m }, hist(c.GetPOSMovHistPrior("1", "3", "3")));
            // With destination status 2 only history 1 qualifies, since its destination status is
            // lower.
            Assert.Equal(new[] { 1m }, hist(c.GetPOSMovHistPrior("1", "3", "2")));
            // History 1 has no earlier entry, so the result is empty.
            Assert.Empty(hist(c.GetPOSMovHistPrior("1", "1", "1")));
        }

        [Fact]
        public void Mov_AlteraEIncluiHistorico()
        {
            POSMOV c = new POSMOV();
            string numMalote = Unico("RVP");
            // The movement is created with malote 'X' so the alteration below has values to clear.
            decimal idMov = Banco.Numero("INSERT INTO POSMOV (IDMOVTIPO, IDMOVSTATUS, IDLOCAL, IDAGENTE, NUMMALOTE) VALUES (1, 1, 2, 2, 'X') RETURNING IDMOV");
            string mov = Texto(idMov);

            // nulos limpam local, agente e malote
            Transacao((cnx, tran) => { c.Alterar(idMov, 2, null, null, null, cnx, tran); return 0; });
            // After clearing, DESCMOV is null: no malote, no boleto and no sangria.
            DsPOSMOV.POSMOVRow linha = c.GetPOSMov(mov, null, null, null, null, null)[0];
            Assert.Equal(2m, linha.IDMOVSTATUS);
            Assert.True(linha.IsIDLOCALNull() && linha.IsIDAGENTENull() && linha.IsNUMMALOTENull() && linha.IsDESCMOVNull());
            // Sets the values back: status 1, location 2, agent 2 and this run's malote.
            Transacao((cnx, tran) => { c.Alterar(idMov, 1, 2, 2, numMalote, cnx, tran); return 0; });
            // All filters set at once still find the row; DESCMOV is now the malote number.
            linha = c.GetPOSMov(null, "1", "1", "2", "2", numMalote)[0];
            Assert.Equal(new object[] { idMov, "LOJA PAULISTA", "MARIA OLIVEIRA", numMalote }, new object[] { linha.IDMOV, linha.NMLOCAL, linha.NMAGENTE, linha.DESCMOV });

            // histórico: envio e recebimento com o malote, depois o estorno do recebimento (sem malote)
            Func<decimal, decimal, decimal, decimal, string, decimal, decimal?, decimal> incluir = (agente, acao, org, dst, malote, estorno, estornado) =>
                decimal.Parse(Transacao((cnx, tran) => c.IncluirPosMovHist(idMov, agente, 1, acao, 1, 2, 1, 2, org, dst, malote, estorno, estornado, cnx, tran)), Inv);
            // Send moves the status from 1 to 2 and receive from 2 to 3, both with this run's
            // malote.
            decimal envio = incluir(1, 2, 1, 2, numMalote, 0, null);
            decimal recebimento = incluir(2, 3, 2, 3, numMalote, 0, null);
            // Keys of new histories grow, so the later entry has the larger key.
            Assert.True(recebimento > envio);
            // duas sangrias ligadas ao movimento não repetem o histórico
            for (int i = 0; i < 2; i++)
                Banco.Valor("INSERT INTO POSMOVSANGRIA (IDMOV, IDSANGRIA) VALUES (@p0, @p1)",
                            idMov, Banco.Numero("INSERT INTO POSSANGRIA (DATA, VALOR) VALUES (LOCALTIMESTAMP, 10) RETURNING IDSANGRIA"));

            // Keys in the order returned.
            Func<DsPOSMOV.POSMOVHISTDataTable, decimal[]> hist = dt => dt.Cast<DsPOSMOV.POSMOVHISTRow>().Select(r => r.IDMOVHIST).ToArray();
            // With two sangrias linked to the movement, each history entry still appears once,
            // newest first.
            Assert.Equal(new[] { recebimento, envio }, hist(c.GetPOSMovHist(mov, null, null, null)));
            // Search by malote number; the first row is the receipt, with destination status
            // RECEBIDO.
            DsPOSMOV.POSMOVHISTRow r2 = c.GetPOSMovHist(null, null, numMalote, null)[0];
            Assert.Equal(new[] { "MARIA OLIVEIRA", "RECEBER MALOTE", "JOAO DA SILVA", "LOJA PAULISTA", "RECEBIDO" }, new[] { r2.NMAGENTE, r2.NMMOVACAO, r2.NMAGENTEORG, r2.NMLOCALDST, r2.NMMOVSTATUSDST });
            // The last history with a malote is the receipt; a second filter of 1 matches nothing.
            Assert.Equal(new[] { recebimento }, hist(c.GetPOSMovHistLast(mov, null)));
            Assert.Empty(hist(c.GetPOSMovHistLast(mov, "1")));
            // The send's destination status 2 is below 3, so it is the prior entry; below 2
            // nothing qualifies.
            Assert.Equal(new[] { envio }, hist(c.GetPOSMovHistPrior(mov, Texto(recebimento), "3")));
            Assert.Empty(hist(c.GetPOSMovHistPrior(mov, Texto(recebimento), "2")));

            // Reversal of the receipt: no malote, no origin agent, no destination location,
            // ESTORNO 1 and the receipt's key as the reversed entry.
            decimal estornoKey = decimal.Parse(Transacao((cnx, tran) => c.IncluirPosMovHist(idMov, 2, 1, 3, null, null, null, null, 3, 2, null, 1, recebimento, cnx, tran)), Inv);
            DsPOSMOV.POSMOVHISTRow r3 = c.GetPOSMovHist(mov, null, null, null)[0];
            Assert.Equal(new[] { estornoKey, 1m, recebimento }, new[] { r3.IDMOVHIST, r3.ESTORNO, r3.IDMOVHISTESTORNADO });
            Assert.True(r3.IsNUMMALOTENull() && r3.IsIDAGENTEORGNull() && r3.IsIDLOCALDSTNull());
            // The newest entry is now the reversal, which has no malote, so no last history is
            // returned.
            Assert.Empty(hist(c.GetPOSMovHistLast(mov, null)));
            // From the reversal, the receipt's destination status 3 is not below 3, so the prior
            // entry is the send.
            Assert.Equal(new[] { envio }, hist(c.GetPOSMovHistPrior(mov, Texto(estornoKey), "3")));
        }

        [Fact]
        public void Boleto_PorMovimento()
        {
            POSBOLETO c = new POSBOLETO();
            // All four filters set to 2 find the one seed boleto; DATAVENCTO has no time part and
            // PAGO is 0.
            DsPOSBOLETO.POSBOLETORow boleto = Assert.Single(c.GetPOSBoleto("2", "2", "2", "2").Cast<DsPOSBOLETO.POSBOLETORow>());
            Assert.Equal(new object[] { 1m, "00012345", "DOC-0001", 250.00m, 12.50m, new DateTime(2024, 3, 20), 0m },
                         new object[] { boleto.IDBOLETO, boleto.NOSSONUMERO, boleto.NUMERODOC, boleto.VALOR, boleto.VALORCOMISSAO, boleto.DATAVENCTO, boleto.PAGO });
            // A first filter of 1 or a last filter of 3 finds no boleto.
            Assert.Empty(c.GetPOSBoleto("1", null, null, null));
            Assert.Empty(c.GetPOSBoleto(null, null, null, "3"));
        }

        #endregion
    }
}
