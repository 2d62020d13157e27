using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// Relatório de escalas pelo site local: a consulta de escalas (ConsPosEscala) põe o relatório na
    /// sessão e o visualizador (VisualizaRelatorioWeb) o mostra.
    /// </summary>
    public class RelatorioEscalaTests
    {
        private const string Visualizador = "/WebForms/Relatorio/VisualizaRelatorioWeb.aspx";

        // Linhas da tabela do relatório, cada uma como coluna -> valor
        private static List<Dictionary<string, string>> Linhas(string html)
        {
            string tabela = Regex.Match(html, "<div class=\"xtrareport\">.*?</table>", RegexOptions.Singleline).Value;
            string[] colunas = Regex.Matches(tabela, "<th>(.*?)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            return Regex.Matches(tabela, "<tr><td>.*?</tr>").Cast<Match>()
                .Select(tr => Regex.Matches(tr.Value, "<td>(.*?)</td>").Cast<Match>()
                    .Select((td, i) => new { c = colunas[i], v = HttpUtility.HtmlDecode(td.Groups[1].Value) })
                    .ToDictionary(x => x.c, x => x.v))
                .ToList();
        }

        /// <summary>
        /// Imprimir a escala 1 do seed: o visualizador mostra os dois agentes escalados, com a região
        /// (a do local para o agente 1, a própria para o 2), o local e os horários, emitido pelo usuário.
        /// </summary>
        [Fact]
        public void Imprimir_MostraOsAgentesDaEscala()
        {
            Navegador n = Navegador.Logado();
            n.Get("/WebForms/PosEscala/ConsPosEscala.aspx?acao=1");

            n.Postar(n.Nome("btnImprimir"), new Dictionary<string, string> { [n.Nome("grdEscala$sel")] = "1" });
            Assert.Equal(HttpStatusCode.Found, n.Status);
            Assert.Equal(Visualizador, n.Location);
            n.Seguir();

            Assert.Contains("<h2>Escalas - Emitido por: ADMINISTRADOR</h2>", n.Html);
            var linhas = Linhas(n.Html);
            Assert.Equal(2, linhas.Count);
            Assert.All(linhas, l => Assert.Equal("ESCALA SEGUNDA MANHA", l["DESCESCALA"]));
            var joao = linhas.Single(l => l["AGENTE"] == "JOAO DA SILVA");
            Assert.Equal(new[] { "CENTRO", "TERMINAL CENTRAL", "08:00", "12:00" }, new[] { joao["REGIAO"], joao["LOCAL"], joao["HORAINI"], joao["HORAFIM"] });
            var maria = linhas.Single(l => l["AGENTE"] == "MARIA OLIVEIRA");
            Assert.Equal(new[] { "ZONA SUL", "", "09:00", "12:00" }, new[] { maria["REGIAO"], maria["LOCAL"], maria["HORAINI"], maria["HORAFIM"] });
            Assert.DoesNotContain("alert(", n.Html);
        }

        [Fact]
        public void Imprimir_SemEscalaSelecionadaAvisa()
        {
            Navegador n = Navegador.Logado();
            n.Get("/WebForms/PosEscala/ConsPosEscala.aspx?acao=1");

            n.Postar(n.Nome("btnImprimir"));

            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Contains("alert('Selecione na lista a escala que deseja imprimir!');", n.Html);
        }

        [Fact]
        public void Visualizador_SemRelatorioNaSessaoAvisa()
        {
            Navegador n = Navegador.Logado();

            n.Get(Visualizador);

            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Contains("alert('A Variavel de Sessão XTRAREPORTS_CLASSE não foi criada ! . Informe ao Administrador do Sistema.');", n.Html);
            Assert.DoesNotContain("xtrareport", n.Html);
        }
    }
}
