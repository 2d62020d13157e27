using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// Um navegador mínimo para o site local (http://127.0.0.1:8080): guarda os cookies, não segue
    /// redirecionamentos e posta os formulários WebForms com os campos da página (view state incluso).
    /// </summary>
    public class Navegador
    {
        public const string Site = "http://127.0.0.1:8080";

        private readonly CookieContainer cookies = new CookieContainer();
        private readonly HttpClient cliente;

        public HttpStatusCode Status { get; private set; }
        public string Location { get; private set; }
        public string Html { get; private set; }
        public string Url { get; private set; }

        public Navegador()
        {
            cliente = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(3) };
        }

        /// <summary>
        /// Entra como o módulo de controle de acesso faria: grava o cookie de autenticação do usuário
        /// e abre a página inicial, que enche a sessão.
        /// </summary>
        public static Navegador Logado(string login = "admin", string idUsuario = "1", string nome = "ADMINISTRADOR", string alteraSenha = "N")
        {
            Navegador n = new Navegador();
            n.Autenticar(login, idUsuario, nome, alteraSenha);
            n.Get("/Default.aspx");
            Assert.Equal(HttpStatusCode.OK, n.Status);
            return n;
        }

        public void Autenticar(string login, string idUsuario, string nome, string alteraSenha)
        {
            string valor = "login=" + HttpUtility.UrlEncode(login) + "&idModulo=POS&idUsuario=" + idUsuario
                + "&NomeCompleto=" + HttpUtility.UrlEncode(nome) + "&AlteraSenha=" + alteraSenha
                + "&idEmpresa=1&nomeEmpresa=" + HttpUtility.UrlEncode("EMPRESA TESTE")
                + "&dataHoraLogon=" + HttpUtility.UrlEncode(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
            cookies.Add(new Uri(Site), new Cookie("RVPAUTH", valor, "/"));
        }

        public Navegador Get(string url)
        {
            return Enviar(new HttpRequestMessage(HttpMethod.Get, Absoluta(url)));
        }

        /// <summary>
        /// Posta o formulário da página atual clicando no botão (name) dado, com os campos da página e
        /// os valores trocados em campos. Um valor null retira o campo (ex.: checkbox desmarcado).
        /// </summary>
        public Navegador Postar(string botao, IDictionary<string, string> campos = null)
        {
            List<KeyValuePair<string, string>> valores = CamposDoFormulario().Where(c => !campos?.ContainsKey(c.Key) ?? true).ToList();
            if (campos != null)
                valores.AddRange(campos.Where(c => c.Value != null));
            if (botao != null)
                valores.Add(new KeyValuePair<string, string>(botao, "x"));

            string acao = HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            Uri destino = new Uri(new Uri(Url), acao);
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, destino) { Content = new FormUrlEncodedContent(valores) };
            return Enviar(req);
        }

        /// <summary>
        /// Nome (name) do controle cujo id termina em id.
        /// </summary>
        public string Nome(string id)
        {
            Match m = Regex.Match(Html, "name=\"([^\"]*" + Regex.Escape(id) + ")\"");
            Assert.True(m.Success, "Controle " + id + " não encontrado na página " + Url);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Valor do cookie (nome) que o navegador guarda para o site, ou null.
        /// </summary>
        public string Cookie(string nome)
        {
            return cookies.GetCookies(new Uri(Site))[nome]?.Value;
        }

        public Navegador Seguir()
        {
            Assert.True(Location != null, "A página não redirecionou: " + Url);
            return Get(Location);
        }

        private Navegador Enviar(HttpRequestMessage req)
        {
            Url = req.RequestUri.ToString();
            HttpResponseMessage resp = cliente.SendAsync(req).Result;
            Status = resp.StatusCode;
            Location = resp.Headers.Location == null ? null : resp.Headers.Location.ToString();
            Html = resp.Content.ReadAsStringAsync().Result;
            return this;
        }

        private static Uri Absoluta(string url)
        {
            return new Uri(new Uri(Site), url);
        }

        /// <summary>
        /// Campos que o navegador enviaria: inputs (menos botões e caixas desmarcadas), selects
        /// (a opção selecionada ou a primeira) e textareas.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> CamposDoFormulario()
        {
            foreach (Match m in Regex.Matches(Html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
            {
                string tag = m.Value;
                string nome = Atributo(tag, "name");
                string tipo = (Atributo(tag, "type") ?? "text").ToLowerInvariant();
                if (nome == null || tipo == "submit" || tipo == "image" || tipo == "button" || Regex.IsMatch(tag, "\\sdisabled\\b"))
                    continue;
                if ((tipo == "checkbox" || tipo == "radio") && !Regex.IsMatch(tag, "\\schecked\\b"))
                    continue;
                yield return new KeyValuePair<string, string>(nome, Atributo(tag, "value") ?? (tipo == "checkbox" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(Html, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string nome = Atributo(m.Groups[1].Value, "name");
                if (nome == null || Regex.IsMatch(m.Groups[1].Value, "\\sdisabled\\b"))
                    continue;
                MatchCollection opcoes = Regex.Matches(m.Groups[2].Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
                Match escolhida = opcoes.Cast<Match>().FirstOrDefault(o => Regex.IsMatch(o.Value, "\\sselected\\b")) ?? opcoes.Cast<Match>().FirstOrDefault();
                if (escolhida != null)
                    yield return new KeyValuePair<string, string>(nome, Atributo(escolhida.Value, "value") ?? "");
            }
            foreach (Match m in Regex.Matches(Html, "<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string nome = Atributo(m.Groups[1].Value, "name");
                if (nome != null)
                    yield return new KeyValuePair<string, string>(nome, HttpUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n')));
            }
        }

        private static string Atributo(string tag, string nome)
        {
            Match m = Regex.Match(tag, "\\s" + nome + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }

    /// <summary>
    /// Consultas diretas ao banco local, para conferir o que as telas e as classes gravaram.
    /// </summary>
    public static class Banco
    {
        public const string Conexao = "Host=127.0.0.1;Port=5439;Database=redevendapos;Username=postgres";

        public static object Valor(string sql, params object[] parametros)
        {
            using (NpgsqlConnection cnx = new NpgsqlConnection(Conexao))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, cnx))
            {
                for (int i = 0; i < parametros.Length; i++)
                    cmd.Parameters.AddWithValue("p" + i, parametros[i]);
                cnx.Open();
                return cmd.ExecuteScalar();
            }
        }

        public static decimal Numero(string sql, params object[] parametros)
        {
            return Convert.ToDecimal(Valor(sql, parametros));
        }
    }
}
