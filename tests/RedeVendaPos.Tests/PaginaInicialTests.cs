using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// Página inicial (Default.aspx) pelo site local: o cookie de autenticação é gravado pelo teste,
    /// como o módulo de controle de acesso faria.
    /// </summary>
    public class PaginaInicialTests
    {
        // Botões de módulo: sigla no menu de acesso, id, nome no aviso de acesso negado, endereço
        private static readonly string[][] Modulos =
        {
            new[] { "CA", "btnModuloControleAcesso", "Controle de Acesso", "/ControleAcesso/" },
            new[] { "CF", "btnModuloConfig", "Configurações", "/Configuracoes/" },
            new[] { "VT", "btnModuloPdv", "PDV", "/VTManager/" },
            new[] { "IT", "btnModuloIntegrador", "Integrador", "/Integrador/" },
        };

        // Clique num botão de imagem: o navegador posta as coordenadas
        private static Dictionary<string, string> Clique(string nome)
        {
            return new Dictionary<string, string> { [nome + ".x"] = "5", [nome + ".y"] = "5" };
        }

        private static string Tag(Navegador n, string id)
        {
            Match m = Regex.Match(n.Html, "<input[^>]*\\sid=\"" + id + "\"[^>]*>");
            Assert.True(m.Success, id + " não está na página");
            return m.Value;
        }

        #region Autenticação

        [Fact]
        public void SemCookie_VaiParaOLogin()
        {
            Navegador n = new Navegador().Get("/Default.aspx");

            Assert.Equal(HttpStatusCode.Found, n.Status);
            Assert.Equal("/ControleAcesso/Login/Login.aspx", n.Location);
        }

        [Fact]
        public void AlteraSenha_VaiParaATrocaDeSenha()
        {
            Navegador n = new Navegador();
            n.Autenticar("admin", "1", "ADMINISTRADOR", "S");
            n.Get("/Default.aspx");

            Assert.Equal(HttpStatusCode.Found, n.Status);
            Assert.Equal("/ControleAcesso/WebForms/Senha/ManutencaoSenha.aspx", n.Location);
        }

        [Fact]
        public void Msg_MostradaComoAlerta()
        {
            Navegador n = new Navegador();
            n.Autenticar("admin", "1", "ADMINISTRADOR", "N");
            n.Get("/Default.aspx?msg=" + HttpUtility.UrlEncode("Sessão d'Ávila expirada"));

            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Contains("alert('Sessão d\\'Ávila expirada');", n.Html);
        }

        /// <summary>
        /// O nome vem da sessão que o cookie encheu; a marcação tem os controles do designer e o
        /// script CallBackAtualizaForm, que clica no botão oculto.
        /// </summary>
        [Fact]
        public void Logado_MostraONomeEOsControles()
        {
            Navegador n = Navegador.Logado("operador", "2", "JOSÉ DA CONCEIÇÃO");

            Assert.Contains("<span id=\"lblInfLogin\">Usuário Logado: JOSÉ DA CONCEIÇÃO</span>", n.Html);
            Assert.Contains("<form method=\"post\" action=\"Default.aspx\" id=\"form1\">", n.Html);
            Assert.Contains("/WebForms/PosTransportador/ConsPosTransportador.aspx?acao=1", n.Html);
            foreach (string[] modulo in Modulos)
                Tag(n, modulo[1]);
            Assert.Contains("function CallBackAtualizaForm(sender) {document.getElementById('btnGeraPostBack').click();}", n.Html);
            Assert.Contains("type=\"submit\" name=\"btnGeraPostBack\"", n.Html);
        }

        #endregion

        #region Módulos

        [Theory]
        [InlineData("admin", "1", "CA CF VT IT")]
        [InlineData("operador", "2", "CF")]
        [InlineData("semacesso", "3", "")]
        public void Modulos_HabilitadosSoOsDoMenuDeAcesso(string login, string id, string siglas)
        {
            Navegador n = Navegador.Logado(login, id, login.ToUpper());

            foreach (string[] modulo in Modulos)
            {
                string tag = Tag(n, modulo[1]);
                if (siglas.Contains(modulo[0]))
                {
                    Assert.DoesNotContain("disabled", tag);
                    Assert.Contains("title=\"Módulo " + modulo[2], tag);
                }
                else
                {
                    // o ImageButton do .NET 4 (e do Mono) desabilitado: classe aspNetDisabled, sem o atributo
                    Assert.Matches("disabled=\"disabled\"|class=\"aspNetDisabled\"", tag);
                    Assert.Contains("title=\"Acesso Negado ao Módulo " + modulo[2] + "\"", tag);
                }
            }
        }

        /// <summary>
        /// Cada botão regrava o cookie com o mesmo usuário, empresa e logon e vai ao endereço do módulo.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void BotaoDoModulo_RegravaOCookieEVaiAoModulo(int i)
        {
            Navegador n = Navegador.Logado();
            string logon = HttpUtility.ParseQueryString(n.Cookie("RVPAUTH"))["dataHoraLogon"];

            n.Postar(null, Clique(Modulos[i][1]));

            Assert.Equal(HttpStatusCode.Found, n.Status);
            Assert.Equal(Modulos[i][3], n.Location);
            var cookie = HttpUtility.ParseQueryString(n.Cookie("RVPAUTH"));
            Assert.Equal("admin", cookie["login"]);
            Assert.Equal("1", cookie["idUsuario"]);
            Assert.Equal("ADMINISTRADOR", cookie["NomeCompleto"]);
            Assert.Equal("N", cookie["AlteraSenha"]);
            Assert.Equal("1", cookie["idEmpresa"]);
            Assert.Equal("EMPRESA TESTE", cookie["nomeEmpresa"]);
            Assert.Equal(logon, cookie["dataHoraLogon"]);
        }

        /// <summary>
        /// Um botão desabilitado (sem acesso ao módulo) postado à mão não leva ao módulo.
        /// </summary>
        [Fact]
        public void BotaoDeModuloSemAcesso_NaoVaiAoModulo()
        {
            Navegador n = Navegador.Logado("operador", "2", "OPERADOR");
            string cookie = n.Cookie("RVPAUTH");

            n.Postar(null, Clique("btnModuloControleAcesso"));

            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Equal(cookie, n.Cookie("RVPAUTH"));
        }

        #endregion

        #region Mensagens

        /// <summary>
        /// Módulo POS por padrão: o admin tem mensagens nele (botão da caixa de entrada) e a marcada
        /// EXIBIRPOPUP = 1 abre no popup; o operador não tem nenhuma.
        /// </summary>
        [Fact]
        public void Mensagens_BotaoEPopupSoComMensagens()
        {
            string idPopup = Banco.Valor("SELECT M.IDMENSAGEM FROM MENSAGEM M JOIN MENSAGEMDESTINATARIO D ON D.IDMENSAGEM = M.IDMENSAGEM "
                + "JOIN MODULO MO ON MO.IDMODULO = M.IDMODULO WHERE D.IDUSUARIO = 1 AND MO.SIGLAMODULO = 'POS' AND M.EXIBIRPOPUP = 1 "
                + "AND D.DATALEITURA IS NULL ORDER BY M.DATAENVIO DESC LIMIT 1").ToString();

            Navegador admin = Navegador.Logado();
            Tag(admin, "btnMensagem");
            Assert.Contains("<span class=\"dxpc-headerText\">Visualizar Mensagem</span>", admin.Html);
            Assert.Contains("<iframe src=\"/CCT/WebForms/PopUp/PopUpVisualizaMensagem.aspx?acao=1&amp;idMensagem=" + idPopup + "\"", admin.Html);

            Navegador operador = Navegador.Logado("operador", "2", "OPERADOR");
            Assert.DoesNotContain("btnMensagem", operador.Html);
            Assert.DoesNotContain("<iframe", operador.Html);
        }

        [Fact]
        public void CaixaDeEntrada_AbreOPopupDaCaixa()
        {
            Navegador n = Navegador.Logado();

            n.Postar(null, Clique("btnMensagem"));

            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Contains("<span class=\"dxpc-headerText\">Caixa de Entrada</span>", n.Html);
            Assert.Contains("<iframe src=\"/CCT/WebForms/MensagemUsuario/ConsMensagemUsuario.aspx?acao=1\"", n.Html);
            Assert.Contains("Usuário Logado: ADMINISTRADOR", n.Html);
        }

        /// <summary>
        /// O botão oculto (CallBackAtualizaForm, quando um popup fecha) relê as mensagens: lida a
        /// mensagem no popup (DATALEITURA gravada), ela deixa de abrir.
        /// </summary>
        [Fact]
        public void BotaoOculto_MensagemLidaNaoReabre()
        {
            object id = Banco.Valor("WITH M AS (INSERT INTO MENSAGEM (IDMODULO, IDUSUARIOREMETENTE, ASSUNTO, EXIBIRPOPUP) "
                + "SELECT IDMODULO, 1, 'TESTE LEITURA', 1 FROM MODULO WHERE SIGLAMODULO = 'POS' RETURNING IDMENSAGEM) "
                + "INSERT INTO MENSAGEMDESTINATARIO (IDMENSAGEM, IDUSUARIO) SELECT IDMENSAGEM, 3 FROM M RETURNING IDMENSAGEM");
            try
            {
                Navegador n = Navegador.Logado("semacesso", "3", "SEM ACESSO");
                Assert.Contains("idMensagem=" + id + "\"", n.Html);

                Banco.Valor("UPDATE MENSAGEMDESTINATARIO SET DATALEITURA = CURRENT_TIMESTAMP WHERE IDMENSAGEM = @p0", id);
                n.Postar(n.Nome("btnGeraPostBack"));

                Assert.Equal(HttpStatusCode.OK, n.Status);
                Assert.DoesNotContain("idMensagem=" + id + "\"", n.Html);
                Assert.DoesNotContain("btnMensagem", n.Html);
            }
            finally
            {
                Banco.Valor("DELETE FROM MENSAGEM WHERE IDMENSAGEM = @p0", id);
            }
        }

        #endregion
    }
}
