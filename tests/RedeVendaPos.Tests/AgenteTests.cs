/*
 * Drives the agent pages of the local site in a logged-in Navegador session and checks the results
 * in the returned HTML, in the redirect Location and in the database through Banco queries. The
 * helpers make unique CPF, CNPJ and names from one shared counter, and CriarAgentePF seeds an
 * agent straight into the database, so tests do not depend on each other's rows. PeloPopup
 * imitates the iframe popups in four steps: post the page button, open the iframe src in the same
 * session, post the popup's Salvar, then restore the agent page with Voltar and post its
 * btnGeraPostBack. Because the navigator holds only one page, Voltar must run before anything else
 * is posted to the agent page after visiting a popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// Agentes pelo site local: a entrada da inclusão (IncPosAgente), os cadastros de pessoa física
    /// (CadPosAgente) e jurídica (CadPosAgentePJ) com as abas de endereços, telefones e e-mails (os
    /// popups são iframes: o teste abre a url do iframe na mesma sessão, posta o popup e posta o
    /// btnGeraPostBack da página, como faz o CallBackAtualizaForm), e a lista (ConsPosAgente).
    /// </summary>
    public class AgenteTests
    {
        private const string Lista = "/WebForms/PosAgente/ConsPosAgente.aspx";
        private const string Entrada = "/WebForms/PosAgente/IncPosAgente.aspx";
        private const string CadastroPF = "/WebForms/PosAgente/CadPosAgente.aspx";
        private const string CadastroPJ = "/WebForms/PosAgente/CadPosAgentePJ.aspx";
        /// <summary>
        /// Full posted name of the tab control; Campos passes it through unchanged because it
        /// starts with "ctl00$". The tests post "0" for the general tab, "1" for addresses, "2" for
        /// phones and "3" for e-mails.
        /// </summary>
        private const string Aba = "ctl00$cphConteudo$ASPxPageControl1$tab";

        #region Apoio

        /// <summary>
        /// Seeded with the current time in milliseconds (Ticks / 10000), so each run starts from a
        /// higher number and generated documents and names do not collide with rows left by earlier
        /// runs; static, so every test in the class shares it.
        /// </summary>
        private static long contador = DateTime.Now.Ticks / 10000;

        private static long Proximo()
        {
            // Atomic increment: concurrent callers each get a distinct value, and the first call
            // already returns seed + 1.
            return Interlocked.Increment(ref contador);
        }

        // C.P.F. válido (dígitos verificadores calculados) a partir do contador, para não repetir entre rodadas
        private static string NovoCpf()
        {
            // Keeps the last 9 digits of the counter, zero-padded, and appends the two CPF check
            // digits. Example: counter ending in 000000123 gives base "000000123"; the first digit
            // is 4·1+3·2+2·3 = 16, 16 % 11 = 5, 11 − 5 = 6; the second over "0000001236" is
            // 5+8+9+12 = 34, 34 % 11 = 1 → 0, so the CPF is "00000012360".
            return ComDigitos((Proximo() % 1000000000).ToString("D9"), new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 });
        }

        private static string NovoCnpj()
        {
            // Eight digits from the counter plus "0001" give the 12-digit CNPJ base, and the two
            // check digits make 14 digits, the length Validacoes.ValidarCnpj requires.
            return ComDigitos((Proximo() % 100000000).ToString("D8") + "0001", new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
        }

        /// <summary>
        /// The second digit is computed over the base plus the first digit, so pesos2 must be one
        /// entry longer than pesos1.
        /// </summary>
        private static string ComDigitos(string base_, int[] pesos1, int[] pesos2)
        {
            string d = base_ + Digito(base_, pesos1);
            return d + Digito(d, pesos2);
        }

        /// <summary>
        /// Only the first pesos.Length characters are read, so the string must have at least that
        /// many digits.
        /// </summary>
        private static int Digito(string digitos, int[] pesos)
        {
            int soma = 0;
            for (int i = 0; i < pesos.Length; i++)
                soma += (digitos[i] - '0') * pesos[i];
            // Same rule as Validacoes.DigitoVerificador: a remainder of 0 or 1 gives 0; otherwise
            // the digit is 11 minus the remainder (remainder 5 → 6).
            return soma % 11 < 2 ? 0 : 11 - soma % 11;
        }

        private static string NomeUnico(string prefixo)
        {
            // Example: NomeUnico("AGENTE PF") gives "AGENTE PF 63800000000001". Tests search and
            // count by these names, so each call gets a new counter value.
            return prefixo + " " + Proximo();
        }

        // Agente pessoa física gravado direto no banco (pela visão POSAGENTE), com um endereço e um
        // telefone; devolve { idAgente, idPessoa }
        private static decimal[] CriarAgentePF(string nome, string cpf)
        {
            // Inserts through the POSAGENTE view with 0 for IDAGENTE and IDPESSOA and uses the
            // IDAGENTE from RETURNING, not the 0 it passed. The birth date 1985-03-04 is what
            // Alterar_PelaListaComEnderecoAlterado expects to see as "04/03/1985".
            decimal idAgente = Banco.Numero("INSERT INTO POSAGENTE (IDAGENTE, IDAGENTETIPO, OBSERVACAO, SITUACAO, IDPESSOA, NOMEPESSOA, IDEMPRESA, IDUSUARIOREGISTRO, ORIGEMCADASTRO, NATUREZA, "
                + "DATANASCIMENTO, SEXO, NOMEMAE, RGNUMERO, RGUF, RGORGAO, CPF) VALUES (0, 1, 'CRIADO PELO TESTE', 1, 0, @p0, 1, 1, 1, 1, '1985-03-04', 'F', 'MAE TESTE', '5555', 'SP', 1, @p1) RETURNING IDAGENTE", nome, cpf);
            // The person key comes from POSAGENTE_CAD, because the insert only returned the agent
            // key.
            decimal idPessoa = Banco.Numero("SELECT IDPESSOA FROM POSAGENTE_CAD WHERE IDAGENTE = @p0", idAgente);
            decimal idEndereco = Banco.Numero("INSERT INTO PESSOAENDERECO (IDPESSOA, IDPAIS, UF, IDMUNICIPIO, LOGRADOURO, NUMERO, SITUACAO, PRINCIPAL, TIPO) "
                + "VALUES (@p0, 1, 'SP', 1, 'RUA DO TESTE', '1', 1, 1, 1) RETURNING IDPESSOAENDERECO", idPessoa);
            // The phone references the new address through IDPESSOAENDERECO, which is why
            // IncluirParaPessoaExistente_ExcluindoEnderecoGravado removes the phone before the
            // address.
            Banco.Valor("INSERT INTO PESSOATELEFONE (IDPESSOA, IDPESSOAENDERECO, TIPO, DDD, NUMERO, SITUACAO, PRINCIPAL) VALUES (@p0, @p1, 1, '11', '30001000', 1, 1)", idPessoa, idEndereco);
            // Order is fixed: index 0 is the agent and index 1 is the person, as UrlCadastro and
            // the tests read them.
            return new[] { idAgente, idPessoa };
        }

        private static string UrlCadastro(string pagina, string acao, decimal[] ids)
        {
            // Example: UrlCadastro(CadastroPF, "3", { 5, 7 }) gives
            // "/WebForms/PosAgente/CadPosAgente.aspx?acao=3&IdAgente=5&IdPessoa=7".
            return pagina + "?acao=" + acao + "&IdAgente=" + ids[0] + "&IdPessoa=" + ids[1];
        }

        private static Dictionary<string, string> Campos(Navegador n, params string[] idValor)
        {
            // Takes id and value pairs; an odd number of arguments makes idValor[i + 1] throw. A
            // repeated name keeps the last value.
            Dictionary<string, string> campos = new Dictionary<string, string>();
            for (int i = 0; i < idValor.Length; i += 2)
                campos[idValor[i].StartsWith("ctl00$") ? idValor[i] : n.Nome(idValor[i])] = idValor[i + 1];
            return campos;
        }

        // Entrada da inclusão: natureza e documento, "Continuar"
        private static Navegador Continuar(Navegador n, string natureza, string documento)
        {
            // The entry page is opened first so that n.Nome and the post work on its form; "1" is
            // posted as natureza for a person and "2" for a company.
            n.Get(Entrada + "?acao=2");
            return n.Postar(n.Nome("btnContinuar"), Campos(n, "rbNatureza", natureza, "txtCPFCNPJ", documento));
        }

        private static Navegador Pesquisar(Navegador n, string campo, string valor)
        {
            // The list is opened in query mode (acao=1) before the search is posted.
            n.Get(Lista + "?acao=1");
            return n.Postar(n.Nome("btnPesquisar"), Campos(n, campo, valor));
        }

        /// <summary>
        /// Clica o botão da aba, abre o popup que a página mostrou (src do iframe, relativo à página),
        /// posta o Salvar do popup, confere que ele chama o callback da página e posta o
        /// btnGeraPostBack da página (a página continua aberta atrás do popup).
        /// </summary>
        private static void PeloPopup(Navegador n, string botao, Dictionary<string, string> camposPagina, Func<Navegador, Dictionary<string, string>> camposPopup)
        {
            // The button click on the agent page is what makes the page show the popup's iframe.
            n.Postar(n.Nome(botao), camposPagina);
            // Saved before leaving, since opening the iframe replaces the only page the navigator
            // holds.
            string html = n.Html, url = n.Url;
            string src = Iframe(n);

            // The iframe src is relative to the agent page, so it is resolved against that page's
            // url; the same session keeps the address, phone or e-mail in the popup's session
            // data.
            n.Get(new Uri(new Uri(url), src).ToString());
            Assert.Equal(HttpStatusCode.OK, n.Status);
            n.Postar(n.Nome("btnSalvar"), camposPopup(n));
            // The popup's save must answer with the script that calls the parent page; without it
            // the parent would never refresh.
            Assert.Contains("window.parent.CallBackAtualizaForm(window)", n.Html);

            // Restores the agent page and then posts btnGeraPostBack with no extra fields, as
            // CallBackAtualizaForm would, so the grids come back with the popup's row.
            Voltar(n, html, url);
            n.Postar(n.Nome("btnGeraPostBack"));
            Assert.Equal(HttpStatusCode.OK, n.Status);
        }

        // O navegador de teste guarda uma página só: volta à do agente, que o iframe não substitui
        private static void Voltar(Navegador n, string html, string url)
        {
            // Html and Url are set through reflection so that the next n.Nome and Postar work on
            // the agent page again.
            typeof(Navegador).GetProperty("Html").SetValue(n, html);
            typeof(Navegador).GetProperty("Url").SetValue(n, url);
        }

        private static string Iframe(Navegador n)
        {
            // Only the first iframe in the page is read; with none, the assertion names the page
            // url.
            Match m = Regex.Match(n.Html, "<iframe src=\"([^\"]*)\"");
            Assert.True(m.Success, "A página não abriu o popup: " + n.Url);
            // The src is HTML-decoded because the query string in the attribute has its & written
            // as &amp;.
            return HttpUtility.HtmlDecode(m.Groups[1].Value);
        }

        private static string Input(Navegador n, string id)
        {
            // Matches the first input whose id attribute ends with the given id (any prefix the
            // page adds is skipped). The id is not regex-escaped, so it must be plain letters; the
            // whole tag is returned so tests can look for disabled.
            Match m = Regex.Match(n.Html, "<input[^>]*\\sid=\"[^\"]*" + id + "\"[^>]*>");
            Assert.True(m.Success, id + " não está na página");
            return m.Value;
        }

        private static string Valor(Navegador n, string id)
        {
            // An input with no value attribute gives an empty string, not an error.
            return HttpUtility.HtmlDecode(Regex.Match(Input(n, id), "value=\"([^\"]*)\"").Groups[1].Value);
        }

        private static string Alerta(string mensagem)
        {
            // Same text Utilitarios.Alerta registers, but without its quote escaping, so only
            // messages without quotes can be compared this way.
            return "alert('" + mensagem + "');";
        }

        // Chave da linha marcável numa grade (checkbox <grade>$sel)
        private static bool NaGrade(Navegador n, string grade, string chave)
        {
            // Looks for a selection checkbox named ...<grade>$sel whose value is the row key;
            // Regex.Escape keeps keys such as "-1" literal. Rows added only in the session use
            // negative keys (the first is -1).
            return Regex.IsMatch(n.Html, "name=\"[^\"]*" + grade + "\\$sel\" value=\"" + Regex.Escape(chave) + "\"");
        }

        private static NameValueCollection Query(string url)
        {
            // With no '?' IndexOf returns -1, so the whole string is parsed as the query.
            return HttpUtility.ParseQueryString(url.Substring(url.IndexOf('?') + 1));
        }

        #endregion

        #region Inclusão

        /// <summary>
        /// Pessoa física nova: a entrada manda para CadPosAgente com o C.P.F.; um endereço e um
        /// telefone ligado a ele entram pelos popups só na sessão; "Salvar e Fechar" grava pessoa,
        /// PESSOAFISICA, agente, vínculo de venda, endereço e telefone (com a chave nova do endereço,
        /// pela correlação) e volta à lista com o IdAgente.
        /// </summary>
        [Fact]
        public void IncluirPF_ComEnderecoETelefoneLigado()
        {
            // Unique document and names for this run, so database counts below only see rows from
            // this test.
            string cpf = NovoCpf(), nome = NomeUnico("AGENTE PF"), rua = NomeUnico("RUA PF");
            Navegador n = Navegador.Logado();

            Continuar(n, "1", cpf);
            // The entry does not show the form itself; it redirects to the person form with the
            // typed CPF, and Seguir follows that redirect.
            Assert.Equal(CadastroPF + "?acao=2&CPFCNPJ=" + cpf, n.Location);
            n.Seguir();
            Assert.Contains("Incluir Agente", n.Html);
            // The CPF arrives already filled in from the CPFCNPJ query parameter.
            Assert.Equal(cpf, Valor(n, "txtCPF"));
            // só os tipos de situação 1 (PROMOTOR e CONVENIADA são inativos)
            Assert.DoesNotContain("PROMOTOR", n.Html);
            Assert.DoesNotContain("CONVENIADA", n.Html);
            // In inclusion the history button is rendered with the disabled attribute.
            Assert.Contains("disabled", Input(n, "btnHistorico"));

            PeloPopup(n, "btnIncluirEnd", Campos(n, Aba, "1"), p =>
            {
                Assert.Contains("acao=2", p.Url);
                return Campos(p, "ddlPais", "1", "ddlUF", "SP", "ddlMunicipio", "2", "txtLogradouro", rua, "txtNumero", "10", "txtCEP", "13000000", "ddlTipo", "2");
            });
            // The address exists only in the session, under provisional key -1.
            Assert.True(NaGrade(n, "grdEndereco", "-1"), "O endereço novo (chave provisória -1) não está na grade");
            Assert.Contains(rua, n.Html);
            // Nothing is written until the main save, so the new street is not yet in
            // PESSOAENDERECO.
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOAENDERECO WHERE LOGRADOURO = @p0", rua));

            PeloPopup(n, "btnIncluirTel", Campos(n, Aba, "2"), p =>
            {
                // The phone popup offers the session address (key -1) as an option, labelled from
                // street, number and the city of municipality 2, so a phone can be tied to an
                // address that has no database key yet.
                Assert.Contains("<option value=\"-1\">" + rua + ", 10 - CAMPINAS</option>", p.Html);
                return Campos(p, "ddlTipo", "3", "txtDDD", "19", "txtNumero", "991234567", "ddlEndereco", "-1");
            });
            Assert.True(NaGrade(n, "grdTelefone", "-1"), "O telefone novo não está na grade");

            n.Postar(n.Nome("btnSalvarFechar"), Campos(n, "txtNomeRSocial", nome, "txtDataNascimento", "15/04/1988", "rbSexo", "F",
                "txtRGNumero", "998877", "ddlRGOrgao", "2", "ddlRGUF", "RJ", "txtNomeMae", "MAE DO AGENTE", "txtNomePai", "PAI DO AGENTE",
                "ddlAgenteTipo", "2", "txtCodIntLoja", "7777", "ddlAgenteVendaTipo", "1", "ddlUsuario", "2", "txtObservacao", "OBS PF"));

            // A null Location means the page did not redirect; the message then shows the alert
            // the page sent back.
            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            Assert.StartsWith(Lista + "?acao=1&IdAgente=", n.Location);
            decimal idAgente = decimal.Parse(Query(n.Location)["IdAgente"]);
            // The agent row is looked up together with the posted type, user, observation and the
            // active situation, so a wrong value makes Banco.Numero find no row.
            decimal idPessoa = Banco.Numero("SELECT IDPESSOA FROM POSAGENTE_CAD WHERE IDAGENTE = @p0 AND IDAGENTETIPO = 2 AND IDUSUARIO = 2 AND OBSERVACAO = 'OBS PF' AND SITUACAO = 1", idAgente);
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE IDPESSOA = @p0 AND NOMEPESSOA = @p1 AND NATUREZA = 1 AND IDEMPRESA = 1", idPessoa, nome));
            // "15/04/1988" typed on the page must be stored as 1988-04-15, so the date is read day
            // first.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOAFISICA WHERE IDPESSOA = @p0 AND CPF = @p1 AND SEXO = 'F' AND DATANASCIMENTO = '1988-04-15' "
                + "AND RGNUMERO = '998877' AND RGORGAO = 2 AND RGUF = 'RJ'", idPessoa, cpf));
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTEVENDA WHERE IDAGENTE = @p0 AND IDAGENTEVENDATIPO = 1 AND CODINTLOJA = 7777", idAgente));
            decimal idEndereco = Banco.Numero("SELECT IDPESSOAENDERECO FROM PESSOAENDERECO WHERE IDPESSOA = @p0 AND LOGRADOURO = @p1 AND IDMUNICIPIO = 2 AND UF = 'SP' AND TIPO = 2", idPessoa, rua);
            Assert.True(idEndereco > 0);
            // The phone's address key must equal the real key given to the new address on save,
            // showing the provisional -1 was replaced by the generated key.
            Assert.Equal(idEndereco, Banco.Numero("SELECT IDPESSOAENDERECO FROM PESSOATELEFONE WHERE IDPESSOA = @p0 AND NUMERO = '991234567' AND DDD = '19' AND TIPO = 3", idPessoa));

            Assert.Equal("MAE DO AGENTE", Banco.Valor("SELECT NOMEMAE FROM PESSOAFISICA WHERE IDPESSOA = @p0", idPessoa));
            Assert.Equal("PAI DO AGENTE", Banco.Valor("SELECT NOMEPAI FROM PESSOAFISICA WHERE IDPESSOA = @p0", idPessoa));
        }

        /// <summary>
        /// Pessoa jurídica nova: a entrada manda para CadPosAgentePJ com o C.N.P.J.; um e-mail entra
        /// pelo popup; "Salvar e Novo" grava pessoa NATUREZA 2, PESSOAJURIDICA (fantasia, inscrições)
        /// e o e-mail, e volta à entrada da inclusão com o aviso de gravado.
        /// </summary>
        [Fact]
        public void IncluirPJ_ComEmail_SalvarENovo()
        {
            // The e-mail is made unique with the counter, like the CNPJ and the name.
            string cnpj = NovoCnpj(), nome = NomeUnico("EMPRESA PJ"), email = "pj" + Proximo() + "@teste.com.br";
            Navegador n = Navegador.Logado();

            Continuar(n, "2", cnpj);
            Assert.Equal(CadastroPJ + "?acao=2&CPFCNPJ=" + cnpj, n.Location);
            n.Seguir();
            Assert.Equal(cnpj, Valor(n, "txtCNPJ"));

            // Tab "3" is the e-mail tab; "rbPrincipal" "1" marks it as the main address, checked
            // later through PRINCIPAL = 1.
            PeloPopup(n, "btnIncluirEndElet", Campos(n, Aba, "3"), p => Campos(p, "ddlTipo", "1", "txtEndereco", email, "rbPrincipal", "1"));
            Assert.True(NaGrade(n, "grdEnderecoEletronico", "-1"), "O e-mail novo não está na grade");
            Assert.Contains(email, n.Html);

            // An empty txtCodIntLoja is posted on purpose; the save must still succeed.
            n.Postar(n.Nome("btnSalvarNovo"), Campos(n, "txtNomeRSocial", nome, "txtNomeFantasia", "FANTASIA PJ", "txtInscEstadual", "111222",
                "txtInscMunicipal", "333444", "ddlAgenteTipo", "1", "txtCodIntLoja", "", "ddlAgenteVendaTipo", "2"));

            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            // "Salvar e Novo" goes back to the entry page in inclusion mode instead of the list.
            Assert.Equal(Entrada + "?acao=2", n.Location);
            // The success message appears on the page reached by following that redirect.
            Assert.Contains("Registro gravado com sucesso!", n.Seguir().Html);
            decimal idPessoa = Banco.Numero("SELECT IDPESSOA FROM PESSOAJURIDICA WHERE CNPJ = @p0 AND NOMEFANTASIA = 'FANTASIA PJ' AND IESTADUAL = '111222' AND IMUNICIPAL = '333444'", cnpj);
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE IDPESSOA = @p0 AND NOMEPESSOA = @p1 AND NATUREZA = 2", idPessoa, nome));
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE_CAD AG JOIN POSAGENTEVENDA V ON V.IDAGENTE = AG.IDAGENTE WHERE AG.IDPESSOA = @p0 AND V.IDAGENTEVENDATIPO = 2", idPessoa));
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOAENDERECOELETRONICO WHERE IDPESSOA = @p0 AND ENDERECO = @p1 AND PRINCIPAL = 1", idPessoa, email));
        }

        /// <summary>
        /// Documento de pessoa já cadastrada (digitado com pontuação): a entrada abre o cadastro com
        /// IdPessoa, o formulário vem da pessoa e o agente é criado para ela, sem segunda pessoa.
        /// </summary>
        [Fact]
        public void IncluirParaPessoaExistente_UsaAPessoa()
        {
            string cpf = NovoCpf(), nome = NomeUnico("PESSOA EXISTENTE");
            // A person with PESSOAFISICA but no agent, so the entry must find the existing person
            // by CPF.
            decimal idPessoa = Banco.Numero("INSERT INTO PESSOA (NOMEPESSOA, IDEMPRESA, IDUSUARIOREGISTRO, ORIGEMCADASTRO, NATUREZA) VALUES (@p0, 1, 1, 1, 1) RETURNING IDPESSOA", nome);
            Banco.Valor("INSERT INTO PESSOAFISICA (IDPESSOA, DATANASCIMENTO, SEXO, RGNUMERO, RGUF, RGORGAO, CPF) VALUES (@p0, '1970-12-31', 'F', '4321', 'MG', 3, @p1)", idPessoa, cpf);
            Navegador n = Navegador.Logado();

            // The CPF is typed with punctuation, e.g. "000.000.123-60"; the entry must still find
            // the person.
            Continuar(n, "1", cpf.Substring(0, 3) + "." + cpf.Substring(3, 3) + "." + cpf.Substring(6, 3) + "-" + cpf.Substring(9));
            // For a known person the redirect carries IdPessoa instead of CPFCNPJ.
            Assert.Equal(CadastroPF + "?acao=2&IdPessoa=" + idPessoa, n.Location);
            n.Seguir();
            Assert.Equal(nome, Valor(n, "txtNomeRSocial"));
            Assert.Equal(cpf, Valor(n, "txtCPF"));
            // The stored 1970-12-31 is shown as dd/MM/yyyy.
            Assert.Equal("31/12/1970", Valor(n, "txtDataNascimento"));
            Assert.Matches("value=\"F\" checked", n.Html);
            Assert.Matches("<option selected=\"selected\" value=\"MG\">", n.Html);

            n.Postar(n.Nome("btnSalvarFechar"), Campos(n, "txtObservacao", "AGENTE DE PESSOA EXISTENTE"));

            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            decimal idAgente = decimal.Parse(Query(n.Location)["IdAgente"]);
            Assert.Equal(idPessoa, Banco.Numero("SELECT IDPESSOA FROM POSAGENTE_CAD WHERE IDAGENTE = @p0", idAgente));
            // Exactly one PESSOAFISICA and one PESSOA remain, so saving reused the person instead
            // of creating another.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOAFISICA WHERE CPF = @p0", cpf));
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE NOMEPESSOA = @p0", nome));
        }

        /// <summary>
        /// Dígitos verificadores errados: a entrada, o cadastro PF e o PJ recusam com o alerta e nada
        /// é gravado.
        /// </summary>
        [Fact]
        public void DocumentoInvalido_RecusadoComAlerta()
        {
            string nome = NomeUnico("AGENTE INVALIDO");
            // Both have wrong check digits: for base 123456789 the sum 210 gives remainder 1 → 0
            // and then 255 gives remainder 2 → 9, so only "12345678909" would pass; for base
            // 112223330001 the first sum is 102, remainder 3 → 8, so "00" fails at once.
            string cpfInvalido = "123456789" + "00", cnpjInvalido = "112223330001" + "00";
            Navegador n = Navegador.Logado();

            Continuar(n, "1", cpfInvalido);
            // Still on the entry page: no redirect, only the alert.
            Assert.Null(n.Location);
            Assert.Contains(Alerta(" - O C.P.F. Informado é Inválido!"), n.Html);
            Continuar(n, "2", cnpjInvalido);
            Assert.Null(n.Location);
            Assert.Contains(Alerta(" - O C.N.P.J. Informado é Inválido!"), n.Html);

            // The forms are opened directly, without the entry, to show that each one checks the
            // document itself.
            n.Get(CadastroPF + "?acao=2");
            n.Postar(n.Nome("btnSalvarFechar"), Campos(n, "txtNomeRSocial", nome, "txtCPF", cpfInvalido, "txtDataNascimento", "01/02/1990", "rbSexo", "M"));
            Assert.Null(n.Location);
            Assert.Contains(Alerta(" - O C.P.F. Informado é Inválido!"), n.Html);

            n.Get(CadastroPJ + "?acao=2");
            n.Postar(n.Nome("btnSalvarFechar"), Campos(n, "txtNomeRSocial", nome, "txtCNPJ", cnpjInvalido));
            Assert.Null(n.Location);
            Assert.Contains(Alerta(" - O C.N.P.J. Informado é Inválido!"), n.Html);

            // None of the four refused attempts left a person with this name.
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE NOMEPESSOA = @p0", nome));
        }

        /// <summary>
        /// Uma gravação de filho que falha (e-mail maior que a coluna; o popup não limita) desfaz a
        /// transação inteira: nem pessoa nem agente ficam, e o e-mail continua na sessão. Corrigido (o
        /// e-mail excluído da grade), o salvar seguinte grava, com tipo de venda e usuário vazios como nulos.
        /// </summary>
        [Fact]
        public void Salvar_FalhaNumFilhoDesfazTudoEPermiteCorrigir()
        {
            string cpf = NovoCpf(), nome = NomeUnico("AGENTE ROLLBACK");
            Navegador n = Navegador.Logado();
            n.Get(CadastroPF + "?acao=2&CPFCNPJ=" + cpf);
            // 250 "x" plus "@teste.com" make a 260-character e-mail; the popup accepts it and the
            // failure only happens when the save writes it.
            PeloPopup(n, "btnIncluirEndElet", Campos(n, Aba, "3"), p => Campos(p, "ddlTipo", "1", "txtEndereco", new string('x', 250) + "@teste.com"));
            // Empty sale type and user are posted; the later successful save must store them as
            // NULL.
            Dictionary<string, string> geral = Campos(n, "txtNomeRSocial", nome, "txtDataNascimento", "01/02/1990", "ddlAgenteVendaTipo", "", "ddlUsuario", "");

            n.Postar(n.Nome("btnSalvarFechar"), geral);
            // The failed save stays on the page with an alert and leaves neither the person nor
            // PESSOAFISICA behind, showing all writes were undone together.
            Assert.Null(n.Location);
            Assert.Contains("alert('", n.Html);
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE NOMEPESSOA = @p0", nome));
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOAFISICA WHERE CPF = @p0", cpf));
            // The session still holds the e-mail after the failure, so the user can correct it
            // without retyping the rest.
            Assert.True(NaGrade(n, "grdEnderecoEletronico", "-1"), "O e-mail não ficou na sessão");

            // Removing the bad e-mail from the grid only changes the session; the same form values
            // are then posted again.
            n.Postar(n.Nome("btnExcluirEndElet"), Campos(n, Aba, "3", "grdEnderecoEletronico$sel", "-1"));
            Assert.False(NaGrade(n, "grdEnderecoEletronico", "-1"));
            n.Postar(n.Nome("btnSalvarFechar"), geral);
            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            // The retried save writes the agent with IDAGENTEVENDATIPO and IDUSUARIO as NULL,
            // since empty selections were posted.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE WHERE CPF = @p0 AND IDAGENTEVENDATIPO IS NULL AND IDUSUARIO IS NULL", cpf));

            // o mesmo no cadastro PJ
            string cnpj = NovoCnpj();
            // The same rollback and retry for the company form, with a new CNPJ.
            n.Get(CadastroPJ + "?acao=2&CPFCNPJ=" + cnpj);
            PeloPopup(n, "btnIncluirEndElet", Campos(n, Aba, "3"), p => Campos(p, "ddlTipo", "1", "txtEndereco", new string('x', 250) + "@teste.com"));
            geral = Campos(n, "txtNomeRSocial", nome + " PJ", "ddlAgenteTipo", "1");
            n.Postar(n.Nome("btnSalvarFechar"), geral);
            Assert.Null(n.Location);
            // No PESSOAJURIDICA row is left by the failed company save.
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOAJURIDICA WHERE CNPJ = @p0", cnpj));
            n.Postar(n.Nome("btnExcluirEndElet"), Campos(n, Aba, "3", "grdEnderecoEletronico$sel", "-1"));
            n.Postar(n.Nome("btnSalvarFechar"), geral);
            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE WHERE CNPJ = @p0 AND NOMEPESSOA = @p1", cnpj, nome + " PJ"));
        }

        /// <summary>
        /// Inclusão para pessoa existente excluindo um endereço já gravado dela: o salvar inclui o
        /// agente e apaga o endereço.
        /// </summary>
        [Fact]
        public void IncluirParaPessoaExistente_ExcluindoEnderecoGravado()
        {
            decimal[] ids = CriarAgentePF(NomeUnico("PESSOA COM ENDERECO"), NovoCpf());
            // Deleting only the agent leaves a person who still has an address and a phone, so the
            // form opens for an existing person with saved children.
            Banco.Valor("DELETE FROM POSAGENTE WHERE IDAGENTE = @p0", ids[0]);
            decimal idEndereco = Banco.Numero("SELECT IDPESSOAENDERECO FROM PESSOAENDERECO WHERE IDPESSOA = @p0", ids[1]);
            Navegador n = Navegador.Logado();
            n.Get(CadastroPF + "?acao=2&IdPessoa=" + ids[1]);
            // Saved rows appear in the grid under their real database key.
            Assert.True(NaGrade(n, "grdEndereco", idEndereco.ToString()));

            // o telefone ligado ao endereço sai junto (senão a chave estrangeira recusa a exclusão)
            decimal idTelefone = Banco.Numero("SELECT IDPESSOATELEFONE FROM PESSOATELEFONE WHERE IDPESSOAENDERECO = @p0", idEndereco);
            // The phone is removed first, in the same way as the address: from the grid now, from
            // the database on save.
            n.Postar(n.Nome("btnExcluirTel"), Campos(n, Aba, "2", "grdTelefone$sel", idTelefone.ToString()));
            n.Postar(n.Nome("btnExcluirEnd"), Campos(n, Aba, "1", "grdEndereco$sel", idEndereco.ToString()));
            Assert.False(NaGrade(n, "grdEndereco", idEndereco.ToString()));
            // Saved with no extra fields; the form keeps the values loaded from the person.
            n.Postar(n.Nome("btnSalvarFechar"));

            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE_CAD WHERE IDPESSOA = @p0", ids[1]));
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOAENDERECO WHERE IDPESSOAENDERECO = @p0", idEndereco));
            // Both removals took effect on save, together with the new agent.
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOATELEFONE WHERE IDPESSOATELEFONE = @p0", idTelefone));

            // o mesmo no cadastro PJ, para uma pessoa jurídica sem nome fantasia, com um endereço
            decimal idPessoaPJ = Banco.Numero("INSERT INTO PESSOA (NOMEPESSOA, IDEMPRESA, IDUSUARIOREGISTRO, ORIGEMCADASTRO, NATUREZA) VALUES (@p0, 1, 1, 1, 2) RETURNING IDPESSOA", NomeUnico("PESSOA PJ COM ENDERECO"));
            Banco.Valor("INSERT INTO PESSOAJURIDICA (IDPESSOA, CNPJ) VALUES (@p0, @p1)", idPessoaPJ, NovoCnpj());
            idEndereco = Banco.Numero("INSERT INTO PESSOAENDERECO (IDPESSOA, IDPAIS, UF, IDMUNICIPIO, LOGRADOURO, NUMERO, SITUACAO, PRINCIPAL, TIPO) "
                + "VALUES (@p0, 1, 'SP', 1, 'RUA DO TESTE', '1', 1, 1, 1) RETURNING IDPESSOAENDERECO", idPessoaPJ);
            n.Get(CadastroPJ + "?acao=2&IdPessoa=" + idPessoaPJ);
            n.Postar(n.Nome("btnExcluirEnd"), Campos(n, Aba, "1", "grdEndereco$sel", idEndereco.ToString()));
            Assert.False(NaGrade(n, "grdEndereco", idEndereco.ToString()));
            // Only ddlAgenteTipo is posted besides the current form.
            n.Postar(n.Nome("btnSalvarFechar"), Campos(n, "ddlAgenteTipo", "1"));

            Assert.True(n.Location != null, "Não gravou: " + Regex.Match(n.Html, "alert\\('[^']*'\\)").Value);
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE_CAD WHERE IDPESSOA = @p0", idPessoaPJ));
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOAENDERECO WHERE IDPESSOAENDERECO = @p0", idEndereco));
        }

        #endregion

        #region Alteração, visualização e filhos

        /// <summary>
        /// Alterar pela lista (pesquisa pelo C.P.F. com pontuação, NATUREZA 1 abre CadPosAgente): formulário vem do
        /// agente; Alterar endereço sem linha marcada alerta; com a linha, o popup altera o endereço
        /// na sessão; o salvar grava agente (sem tipo de venda e usuário, que continuam nulos), pessoa e o
        /// endereço alterado.
        /// </summary>
        [Fact]
        public void Alterar_PelaListaComEnderecoAlterado()
        {
            string cpf = NovoCpf(), nome = NomeUnico("AGENTE ALT"), novoNome = NomeUnico("AGENTE ALTERADO"), rua = NomeUnico("RUA ALTERADA");
            decimal[] ids = CriarAgentePF(nome, cpf);
            decimal idEndereco = Banco.Numero("SELECT IDPESSOAENDERECO FROM PESSOAENDERECO WHERE IDPESSOA = @p0", ids[1]);
            Navegador n = Navegador.Logado();

            // Formats the CPF with punctuation: the pattern matches the first nine digits once, so
            // "00000012360" becomes "000.000.123-60".
            Pesquisar(n, "txtCPF", Regex.Replace(cpf, "(...)(...)(...)", "$1.$2.$3-"));
            Assert.Contains(nome, n.Html);
            // Alterar on the list redirects to the person form (NATUREZA 1) in acao=3, carrying
            // both keys.
            n.Postar(n.Nome("btnAlterar"), Campos(n, "grdAgente$sel", ids[0].ToString()));
            Assert.StartsWith(CadastroPF + "?acao=3&", n.Location);
            Assert.Equal(ids[0].ToString(), Query(n.Location)["IdAgente"]);
            Assert.Equal(ids[1].ToString(), Query(n.Location)["IdPessoa"]);
            n.Seguir();
            Assert.Contains("Alterar Agente", n.Html);
            Assert.Equal(nome, Valor(n, "txtNomeRSocial"));
            // The seeded birth date 1985-03-04 is shown as dd/MM/yyyy.
            Assert.Equal("04/03/1985", Valor(n, "txtDataNascimento"));
            Assert.Equal("CRIADO PELO TESTE", Valor(n, "txtObservacao"));

            // Alterar on the address tab with no row marked only alerts and opens no popup.
            n.Postar(n.Nome("btnAlterarEnd"), Campos(n, Aba, "1"));
            Assert.Contains(Alerta("Selecione na lista o registro que deseja alterar!"), n.Html);
            Assert.DoesNotContain("<iframe", n.Html);

            PeloPopup(n, "btnAlterarEnd", Campos(n, Aba, "1", "grdEndereco$sel", idEndereco.ToString()), p =>
            {
                Assert.Contains("acao=3", p.Url);
                // The popup opens in alter mode for the marked address and loads its saved street.
                Assert.Contains("IdPessoaEndereco=" + idEndereco, p.Url);
                Assert.Equal("RUA DO TESTE", Valor(p, "txtLogradouro"));
                return Campos(p, "txtLogradouro", rua);
            });
            Assert.Contains(rua, n.Html);
            // The change is only in the session until the main save.
            Assert.Equal("RUA DO TESTE", Banco.Valor("SELECT LOGRADOURO FROM PESSOAENDERECO WHERE IDPESSOAENDERECO = @p0", idEndereco));

            // rbSituacao "0" makes the agent inactive, checked below as SITUACAO = 0.
            n.Postar(n.Nome("btnSalvarFechar"), Campos(n, "txtNomeRSocial", novoNome, "rbSituacao", "0", "txtObservacao", "ALTERADO"));

            Assert.Equal(Lista + "?acao=1&IdAgente=" + ids[0], n.Location);
            Assert.Equal(novoNome, Banco.Valor("SELECT NOMEPESSOA FROM PESSOA WHERE IDPESSOA = @p0", ids[1]));
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE WHERE IDAGENTE = @p0 AND SITUACAO = 0 AND OBSERVACAO = 'ALTERADO' AND IDAGENTEVENDATIPO IS NULL AND IDUSUARIO IS NULL", ids[0]));
            Assert.Equal(cpf, Banco.Valor("SELECT CPF FROM PESSOAFISICA WHERE IDPESSOA = @p0", ids[1]));
            Assert.Equal(rua, Banco.Valor("SELECT LOGRADOURO FROM PESSOAENDERECO WHERE IDPESSOAENDERECO = @p0", idEndereco));
            // Still one address, so the edit updated the row instead of inserting another.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOAENDERECO WHERE IDPESSOA = @p0", ids[1]));
        }

        /// <summary>
        /// Visualizar pela lista (pesquisa pelo C.N.P.J. com pontuação, NATUREZA 2 abre CadPosAgentePJ): o
        /// formulário vem do agente, com a grade de endereços, e está todo travado.
        /// </summary>
        [Fact]
        public void Visualizar_PJ_TravaTudo()
        {
            string cnpj = NovoCnpj(), nome = NomeUnico("EMPRESA VIEW");
            // A company agent with state registration and a trading name, inserted through the
            // view, with one address added to its person.
            decimal idAgente = Banco.Numero("INSERT INTO POSAGENTE (IDAGENTE, IDAGENTETIPO, SITUACAO, IDPESSOA, NOMEPESSOA, IDEMPRESA, IDUSUARIOREGISTRO, ORIGEMCADASTRO, NATUREZA, "
                + "NOMEFANTASIA, CNPJ, IESTADUAL) VALUES (0, 2, 1, 0, @p0, 1, 1, 1, 2, 'FANTASIA VIEW', @p1, '9090') RETURNING IDAGENTE", nome, cnpj);
            decimal idPessoa = Banco.Numero("SELECT IDPESSOA FROM POSAGENTE_CAD WHERE IDAGENTE = @p0", idAgente);
            Banco.Valor("INSERT INTO PESSOAENDERECO (IDPESSOA, IDPAIS, UF, IDMUNICIPIO, LOGRADOURO, SITUACAO, PRINCIPAL, TIPO) VALUES (@p0, 1, 'RJ', 3, 'AVENIDA DA VISTA', 1, 1, 2)", idPessoa);
            Navegador n = Navegador.Logado();

            // Formats the CNPJ as "12.345.678/0001-XX": the groups take the first twelve digits
            // and leave the two check digits after the dash.
            Pesquisar(n, "txtCNPJ", Regex.Replace(cnpj, "(..)(...)(...)(....)", "$1.$2.$3/$4-"));
            n.Postar(n.Nome("btnVisualizar"), Campos(n, "grdAgente$sel", idAgente.ToString()));
            // Visualizar opens the company form (NATUREZA 2) in acao=4.
            Assert.StartsWith(CadastroPJ + "?acao=4&", n.Location);
            Assert.Equal(idPessoa.ToString(), Query(n.Location)["IdPessoa"]);
            n.Seguir();

            Assert.Contains("Detalhar Agente", n.Html);
            Assert.Equal(nome, Valor(n, "txtNomeRSocial"));
            Assert.Equal(cnpj, Valor(n, "txtCNPJ"));
            Assert.Equal("9090", Valor(n, "txtInscEstadual"));
            Assert.Contains("AVENIDA DA VISTA", n.Html);
            foreach (string id in new[] { "txtNomeRSocial", "txtCNPJ", "txtNomeFantasia", "btnSalvarNovo", "btnSalvarFechar", "btnIncluirEnd", "btnAlterarEnd", "btnExcluirEnd", "btnIncluirTel", "btnIncluirEndElet" })
                Assert.Matches("\\sdisabled", Input(n, id));
            foreach (string id in new[] { "ddlAgenteTipo", "ddlAgenteVendaTipo" })
                Assert.Matches("\\sdisabled=", Regex.Match(n.Html, "<select[^>]*" + id + "[^>]*>").Value);
        }

        /// <summary>
        /// Excluir telefone: sem linha marcada alerta; com a linha, ela sai da grade mas fica no banco
        /// até o salvar, que a apaga (o endereço fica).
        /// </summary>
        [Fact]
        public void ExcluirTelefone_SoNoSalvar()
        {
            decimal[] ids = CriarAgentePF(NomeUnico("AGENTE TEL"), NovoCpf());
            decimal idTelefone = Banco.Numero("SELECT IDPESSOATELEFONE FROM PESSOATELEFONE WHERE IDPESSOA = @p0", ids[1]);
            Navegador n = Navegador.Logado();
            // The person form is opened directly in alter mode with both keys.
            n.Get(UrlCadastro(CadastroPF, "3", ids));
            Assert.True(NaGrade(n, "grdTelefone", idTelefone.ToString()));

            n.Postar(n.Nome("btnExcluirTel"), Campos(n, Aba, "2"));
            // With no row marked the phone stays in the grid.
            Assert.Contains(Alerta("Selecione na lista os registros que deseja excluir!"), n.Html);
            Assert.True(NaGrade(n, "grdTelefone", idTelefone.ToString()));

            n.Postar(n.Nome("btnExcluirTel"), Campos(n, Aba, "2", "grdTelefone$sel", idTelefone.ToString()));
            Assert.False(NaGrade(n, "grdTelefone", idTelefone.ToString()), "O telefone excluído continua na grade");
            // Removed from the grid but still in the database until the save.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOATELEFONE WHERE IDPESSOATELEFONE = @p0", idTelefone));

            n.Postar(n.Nome("btnSalvarFechar"));
            Assert.Equal(Lista + "?acao=1&IdAgente=" + ids[0], n.Location);
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM PESSOATELEFONE WHERE IDPESSOATELEFONE = @p0", idTelefone));
            // Only the phone is deleted; the address it pointed to stays.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOAENDERECO WHERE IDPESSOA = @p0", ids[1]));
        }

        /// <summary>
        /// Histórico: por aba, o popup de ConsAuditoria do controle de acesso com a funcionalidade e
        /// os ids certos (aba geral: agente e pessoa; as outras: a pessoa).
        /// </summary>
        [Fact]
        public void Historico_UrlPorAba()
        {
            decimal[] ids = CriarAgentePF(NomeUnico("AGENTE HIST"), NovoCpf());
            Navegador n = Navegador.Logado();
            n.Get(UrlCadastro(CadastroPF, "3", ids));
            // Saved once, so every tab is tried from the same agent page.
            string html = n.Html, url = n.Url;

            // Each row: tab index, then the expected Func, Id1, Id2 and Titulo in the history url;
            // Id2 is null because only the general tab sends it.
            string[][] esperado =
            {
                new[] { "0", "10", ids[0].ToString(), ids[1].ToString(), "Informações Gerais" },
                new[] { "1", "2", ids[1].ToString(), null, "Endereços" },
                new[] { "2", "3", ids[1].ToString(), null, "Telefones" },
                new[] { "3", "4", ids[1].ToString(), null, "Emails/Home-Page" },
            };
            foreach (string[] aba in esperado)
            {
                // Each history post shows a popup, so the agent page is restored before the next
                // tab.
                Voltar(n, html, url);
                n.Postar(n.Nome("btnHistorico"), Campos(n, Aba, aba[0]));
                string src = Iframe(n);
                Assert.StartsWith("/ControleAcesso/WebForms/Auditoria/ConsAuditoria.aspx?acao=1&", src);
                NameValueCollection q = Query(src);
                // Compared as a whole array; a missing query key gives null, which matches the
                // expected null Id2.
                Assert.Equal(new[] { "POS", aba[1], aba[2], aba[3], aba[4], "n" }, new[] { q["Sigla"], q["Func"], q["Id1"], q["Id2"], q["Titulo"], q["GeraPostBackVolta"] });
            }
        }

        #endregion

        #region Lista

        /// <summary>
        /// Lista: pesquisa pelo nome; Excluir sem linha marcada alerta; com a linha, ExcluirPosAgente
        /// apaga o agente e o vínculo de venda (a pessoa fica) e a lista é refeita.
        /// </summary>
        [Fact]
        public void Lista_PesquisaEExclui()
        {
            string nome = NomeUnico("AGENTE EXC");
            decimal[] ids = CriarAgentePF(nome, NovoCpf());
            Navegador n = Navegador.Logado();

            // The name is searched in lower case, so the search must ignore case.
            Pesquisar(n, "txtNome", nome.ToLowerInvariant());
            Assert.True(NaGrade(n, "grdAgente", ids[0].ToString()));
            // Only one selection checkbox, so the unique name matched a single row.
            Assert.Single(Regex.Matches(n.Html, "grdAgente\\$sel"));

            n.Postar(n.Nome("btnExcluir"));
            Assert.Contains(Alerta("Selecione na lista o registro que deseja excluir!"), n.Html);
            // The alert did not delete anything.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE_CAD WHERE IDAGENTE = @p0", ids[0]));

            n.Postar(n.Nome("btnExcluir"), Campos(n, "grdAgente$sel", ids[0].ToString()));
            Assert.Equal(HttpStatusCode.OK, n.Status);
            Assert.Equal(0, Banco.Numero("SELECT COUNT(*) FROM POSAGENTE_CAD WHERE IDAGENTE = @p0", ids[0]));
            // Deleting the agent leaves the person.
            Assert.Equal(1, Banco.Numero("SELECT COUNT(*) FROM PESSOA WHERE IDPESSOA = @p0", ids[1]));
            // The list was rebuilt without the deleted agent.
            Assert.False(NaGrade(n, "grdAgente", ids[0].ToString()));

            n.Postar(n.Nome("btnIncluir"));
            // Incluir on the list redirects to the inclusion entry page.
            Assert.Equal(Entrada + "?acao=2", n.Location);
        }

        #endregion
    }
}
