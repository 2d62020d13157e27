// Stand-in (substituto) for the maker's Utils library: Utils.Classes.Seguranca, the sign-in
// cookie shared by the modules. The login page itself belongs to the access-control module
// (/ControleAcesso/Login/Login.aspx). Cookie RVPAUTH, value
// login=<login>&idModulo=...&idUsuario=...&NomeCompleto=...&AlteraSenha=...&idEmpresa=...
// &nomeEmpresa=...&dataHoraLogon=... (each value url-encoded).
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Web.UI;
using RedeVendaPos.Classes;

namespace Utils.Classes
{
    public static class Seguranca
    {
        public const string NomeCookie = "RVPAUTH";

        /// <summary>
        /// Grava o cookie de autenticação com o login e os dados do payload
        /// ("chave=valor&amp;chave=valor..."), válido por <paramref name="minutos"/> minutos.
        /// </summary>
        public static void CriarCookieAutenticacao(Page pagina, string login, int minutos, string payload)
        {
            StringBuilder valor = new StringBuilder();
            valor.Append("login=").Append(HttpUtility.UrlEncode(login ?? String.Empty));

            // o payload chega com os valores crus: cada valor vai url-encoded
            if (!String.IsNullOrEmpty(payload))
            {
                foreach (string par in payload.Split('&'))
                {
                    if (par.Length == 0)
                        continue;
                    int igual = par.IndexOf('=');
                    string chave = igual < 0 ? par : par.Substring(0, igual);
                    string conteudo = igual < 0 ? String.Empty : par.Substring(igual + 1);
                    valor.Append('&').Append(HttpUtility.UrlEncode(chave)).Append('=').Append(HttpUtility.UrlEncode(conteudo));
                }
            }

            HttpCookie cookie = new HttpCookie(NomeCookie, valor.ToString());
            cookie.Path = "/";
            cookie.HttpOnly = true;
            cookie.Expires = DateTime.Now.AddMinutes(minutos);

            pagina.Response.Cookies.Remove(NomeCookie);
            pagina.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// Lê o cookie de autenticação. Sem ele (ou sem usuário) retorna false; com ele, põe na
        /// sessão (Sessoes) o usuário, login, empresa, data/hora do logon e AlteraSenha.
        /// </summary>
        public static bool ObterCookieAutenticacao(Page pagina)
        {
            NameValueCollection dados = LerCookie(pagina);
            if (dados == null || String.IsNullOrEmpty(dados["idUsuario"]))
                return false;

            SessionsRep.AddSession(pagina, Sessoes.IdUsuario_Logado, dados["idUsuario"]);
            SessionsRep.AddSession(pagina, Sessoes.NomeUsuario_Logado, dados["NomeCompleto"] ?? String.Empty);
            SessionsRep.AddSession(pagina, Sessoes.LoginUsuario_Logado, dados["login"] ?? String.Empty);
            SessionsRep.AddSession(pagina, Sessoes.IdEmpresa_Logado, dados["idEmpresa"] ?? String.Empty);
            SessionsRep.AddSession(pagina, Sessoes.NomeEmpresa_Logado, dados["nomeEmpresa"] ?? String.Empty);
            SessionsRep.AddSession(pagina, Sessoes.DataHora_Logon, dados["dataHoraLogon"] ?? String.Empty);
            SessionsRep.AddSession(pagina, Sessoes.AlteraSenha_Login, dados["AlteraSenha"] ?? "N");
            return true;
        }

        // Valores do cookie, já decodificados; null sem cookie.
        private static NameValueCollection LerCookie(Page pagina)
        {
            string valor = null;

            HttpCookie cookie = pagina.Request.Cookies[NomeCookie];
            if (cookie != null)
                valor = cookie.Value;

            // se o parser de cookies cortou o valor, lê o cabeçalho Cookie cru
            if (String.IsNullOrEmpty(valor) || valor.IndexOf("login=", StringComparison.Ordinal) < 0)
            {
                string cabecalho = pagina.Request.Headers["Cookie"];
                if (!String.IsNullOrEmpty(cabecalho))
                {
                    foreach (string parte in cabecalho.Split(';'))
                    {
                        string p = parte.Trim();
                        if (p.StartsWith(NomeCookie + "=", StringComparison.Ordinal))
                        {
                            valor = p.Substring(NomeCookie.Length + 1);
                            break;
                        }
                    }
                }
            }

            if (String.IsNullOrEmpty(valor))
                return null;
            return HttpUtility.ParseQueryString(valor.Trim('"'));
        }
    }
}
