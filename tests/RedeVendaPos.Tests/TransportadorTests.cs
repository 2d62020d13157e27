/*
 * Exercises the transporter list and the registration form of the local site by posting their real
 * forms. NomeUnico and Criar put a row straight into POSTRANSPORTADOR so that each test works on a
 * row of its own. Pesquisar and ClicarNaLinha drive the list, and Input, Valor and Situacao read
 * tags from the last page the Navegador holds. The tests rely on Navegador keeping the page,
 * status and Location between calls, so a Get must come before each Postar, and Seguir loads the
 * page a redirect points to. The acao parameter picks the mode: 1 for the list, 2 for include, 3
 * for alter and 4 for view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// Transportadores pelo site local: a lista (ConsPosTransportador) e o cadastro
    /// (CadPosTransportador), postando os formulários de verdade (view state e postback).
    /// </summary>
    public class TransportadorTests
    {
        private const string Lista = "/WebForms/PosTransportador/ConsPosTransportador.aspx";
        private const string Cadastro = "/WebForms/PosTransportador/CadPosTransportador.aspx";

        #region Apoio

        // Transportador novo, gravado direto no banco, com nome único
        private static string NomeUnico(string prefixo)
        {
            // The Ticks suffix keeps names apart across tests and runs, so a contains-search for
            // "TRANSP EXC 6385…" finds only this row.
            return prefixo + " " + DateTime.Now.Ticks;
        }

        private static decimal Criar(string nome)
        {
            // Every row is created with SITUACAO 1, and the generated id comes back through
            // RETURNING.
            return Banco.Numero("INSERT INTO POSTRANSPORTADOR (NOME, SITUACAO) VALUES (@p0, 1) RETURNING IDTRANSPORTADOR", nome);
        }

        private static Navegador Pesquisar(Navegador n, string nome, string situacao = "")
        {
            // The list is reloaded before each search, so the search is posted from a fresh list
            // page.
            n.Get(Lista + "?acao=1");
            return n.Postar(n.Nome("btnPesquisar"), new Dictionary<string, string> { [n.Nome("txtNome")] = nome, [n.Nome("ddlSituacao")] = situacao });
        }

        // Pesquisa o nome na lista, marca a linha do id e clica no botão
        private static Navegador ClicarNaLinha(Navegador n, string nome, decimal id, string botao)
        {
            Pesquisar(n, nome);
            // The id goes into the grid's selection field, and the button acts on that row; the
            // search above has to put the row on the grid first.
            return n.Postar(n.Nome(botao), new Dictionary<string, string> { [n.Nome("grdTransportador$sel")] = id.ToString() });
        }

        private static string Input(Navegador n, string id)
        {
            // The part before the id is left free so that prefixed client ids still match, for
            // example "..._txtNome". The first matching tag wins.
            Match m = Regex.Match(n.Html, "<input[^>]*\\sid=\"[^\"]*" + id + "\"[^>]*>");
            Assert.True(m.Success, id + " não está na página");
            return m.Value;
        }

        private static string Valor(Navegador n, string id)
        {
            // When there is no value attribute, the failed match yields "", which is why an empty
            // textbox reads as "".
            return HttpUtility.HtmlDecode(Regex.Match(Input(n, id), "value=\"([^\"]*)\"").Groups[1].Value);
        }

        // Radio da situação com o valor dado
        private static string Situacao(Navegador n, string valor)
        {
            // Gives "" when no radio has that value, so a later Contains("checked") then fails.
            return Regex.Match(n.Html, "<input[^>]*name=\"[^\"]*rbSituacao\"[^>]*value=\"" + valor + "\"[^>]*>").Value;
        }

        #endregion

        #region Lista

        [Fact]
        public void Lista_PesquisaPorNomeContidoESituacao()
        {
            Navegador n = Navegador.Logado();

            // The lowercase "alfa" still finds TRANSPORTES ALFA, so the search matches part of the
            // name and ignores case.
            Pesquisar(n, "alfa", "1");
            Assert.Contains("<td>TRANSPORTES ALFA</td>", n.Html);
            Assert.DoesNotContain("BETA LOGISTICA", n.Html);

            Pesquisar(n, "", "0");
            Assert.Contains("<td>GAMA CARGAS</td>", n.Html);
            Assert.DoesNotContain("TRANSPORTES ALFA", n.Html);
            // There is one selection field for each grid row, so counting them must give the
            // number of inactive rows.
            Assert.Equal(Banco.Numero("SELECT COUNT(*) FROM POSTRANSPORTADOR WHERE SITUACAO = 0"),
                Regex.Matches(n.Html, "grdTransportador\\$sel").Count);
        }

        [Fact]
        public void Excluir_ApagaALinhaSelecionada()
        {
            string nome = NomeUnico("TRANSP EXC");
            decimal id = Criar(nome);
            Navegador n = Navegador.Logado();

            ClicarNaLinha(n, nome, id, "btnExcluir");

            // Delete stays on the list without a redirect, and the row is gone from both the
            // database and the page.
            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM POSTRANSPORTADOR WHERE IDTRANSPORTADOR = @p0", id));
            Assert.DoesNotContain("<td>" + nome + "</td>", n.Html);
        }

        #endregion

        #region Cadastro

        /// <summary>
        /// Incluir: formulário vazio sem histórico; "Salvar e Novo" grava o nome em maiúsculas e
        /// reabre a inclusão em branco com o aviso de gravado (Salvo da página mestra).
        /// </summary>
        [Fact]
        public void Incluir_SalvarENovoGravaEReabreEmBranco()
        {
            // The lowercase, accented prefix checks that the name is stored in uppercase.
            string nome = NomeUnico("transp são joão");
            Navegador n = Navegador.Logado();
            // Postar returns the same Navegador, so the include button posts from the list that
            // was just loaded.
            n.Get(Lista + "?acao=1").Postar(n.Nome("btnIncluir"));
            Assert.Equal(Cadastro + "?acao=2", n.Location);

            n.Seguir();
            Assert.Contains("Incluir Transportador", n.Html);
            Assert.Equal("", Valor(n, "txtNome"));
            // In include mode there is no record yet, so the history button is disabled.
            Assert.Contains("disabled", Input(n, "btnHistorico"));
            Assert.DoesNotContain("Registro gravado com sucesso!", n.Html);

            // "Salvar e Novo" redirects back to acao=2, and the success notice only appears after
            // Seguir.
            n.Postar(n.Nome("btnSalvarNovo"), new Dictionary<string, string> { [n.Nome("txtNome")] = nome, [n.Nome("rbSituacao")] = "1" });
            Assert.Equal(HttpStatusCode.Found, n.Status);
            Assert.Equal(Cadastro + "?acao=2", n.Location);
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSTRANSPORTADOR WHERE NOME = @p0 AND SITUACAO = 1", nome.ToUpper()));

            n.Seguir();
            Assert.Contains("Registro gravado com sucesso!", n.Html);
            Assert.Equal("", Valor(n, "txtNome"));
        }

        [Fact]
        public void Incluir_SemONomeAvisaENaoGrava()
        {
            decimal antes = Banco.Numero("SELECT COUNT(*) FROM POSTRANSPORTADOR");
            Navegador n = Navegador.Logado();
            n.Get(Cadastro + "?acao=2");

            // An empty name keeps the page (200) with an alert, and the row count has to stay
            // unchanged.
            n.Postar(n.Nome("btnSalvarFechar"), new Dictionary<string, string> { [n.Nome("txtNome")] = "" });

            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Contains("alert(' - O campo Nome é obrigatório!');", n.Html);
            Assert.Equal(antes, Banco.Numero("SELECT COUNT(*) FROM POSTRANSPORTADOR"));
        }

        /// <summary>
        /// Alterar: o formulário vem da linha da lista (DadosPesquisa); "Salvar e Fechar" grava e
        /// volta à lista com o Id, que mostra o novo nome.
        /// </summary>
        [Fact]
        public void Alterar_PreencheGravaEVoltaALista()
        {
            string nome = NomeUnico("TRANSP ALT");
            decimal id = Criar(nome);
            Navegador n = Navegador.Logado();

            // Searching in lowercase finds the uppercase-free name, and the redirect carries the
            // row's id in Id.
            ClicarNaLinha(n, nome.ToLower(), id, "btnAlterar");
            Assert.Equal(Cadastro + "?acao=3&Id=" + id, n.Location);
            n.Seguir();
            Assert.Contains("Alterar Transportador", n.Html);
            Assert.Equal(id.ToString(), Valor(n, "txtCodigo"));
            Assert.Equal(nome, Valor(n, "txtNome"));
            // Radio 1 is checked because Criar inserted SITUACAO 1.
            Assert.Contains("checked", Situacao(n, "1"));

            string novo = NomeUnico("transp alterado");
            // Posting 0 checks that the situation change is saved together with the uppercased
            // name.
            n.Postar(n.Nome("btnSalvarFechar"), new Dictionary<string, string> { [n.Nome("txtNome")] = novo, [n.Nome("rbSituacao")] = "0" });

            Assert.Equal(Lista + "?acao=1&Id=" + id, n.Location);
            Assert.Equal(novo.ToUpper(), Banco.Valor("SELECT NOME FROM POSTRANSPORTADOR WHERE IDTRANSPORTADOR = @p0", id));
            Assert.Equal(0, Banco.Numero("SELECT SITUACAO FROM POSTRANSPORTADOR WHERE IDTRANSPORTADOR = @p0", id));
            n.Seguir();
            Assert.Contains("<td>" + novo.ToUpper() + "</td>", n.Html);
        }

        [Fact]
        public void Visualizar_PreencheEBloqueia()
        {
            string nome = NomeUnico("TRANSP VIS");
            decimal id = Criar(nome);
            Navegador n = Navegador.Logado();

            ClicarNaLinha(n, nome, id, "btnVisualizar");
            Assert.Equal(Cadastro + "?acao=4&Id=" + id, n.Location);
            n.Seguir();

            Assert.Contains("Visualizar Transportador", n.Html);
            Assert.Equal(nome, Valor(n, "txtNome"));
            // View mode must disable the fields and the save buttons, yet still fill them in.
            Assert.Contains("disabled", Input(n, "txtNome"));
            Assert.Contains("disabled", Situacao(n, "1"));
            Assert.Contains("checked", Situacao(n, "1"));
            Assert.Contains("disabled", Input(n, "btnSalvarNovo"));
            Assert.Contains("disabled", Input(n, "btnSalvarFechar"));
        }

        /// <summary>
        /// Histórico: popup na auditoria do controle de acesso com sigla, funcionalidade, id e título;
        /// Fechar volta à lista com o Id.
        /// </summary>
        [Fact]
        public void Historico_AbreAAuditoriaEFecharVoltaALista()
        {
            string nome = NomeUnico("TRANSP HIST");
            decimal id = Criar(nome);
            Navegador n = Navegador.Logado();
            // The history button needs an existing record, so the test opens the form in alter
            // mode first.
            ClicarNaLinha(n, nome, id, "btnAlterar").Seguir();

            n.Postar(n.Nome("btnHistorico"));

            // The src is HTML-decoded because the markup writes & as &amp;.
            string src = HttpUtility.HtmlDecode(Regex.Match(n.Html, "<iframe src=\"([^\"]*)\"").Groups[1].Value);
            Assert.StartsWith("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx?", src);
            // Only the part from '?' on is parsed, and the parameters are compared in this fixed
            // order.
            var q = HttpUtility.ParseQueryString(src.Substring(src.IndexOf('?')));
            Assert.Equal(new[] { "1", "POS", "8", id.ToString(), "Transportadores", "n" },
                new[] { q["acao"], q["Sigla"], q["Func"], q["Id1"], q["Titulo"], q["GeraPostBackVolta"] });
            Assert.Equal("Histórico", HttpUtility.HtmlDecode(Regex.Match(n.Html, "dxpc-headerText\">([^<]*)").Groups[1].Value));

            // Fechar leaves the popup and returns to the list with the same Id.
            n.Postar(n.Nome("btnFechar"));
            Assert.Equal(Lista + "?acao=1&Id=" + id, n.Location);
        }

        #endregion
    }
}
