// Stand-in (substituto) for the maker's Utils library: Utils.Classes.SessionsRep, session values
// kept by the number of the module's session enum (RedeVendaPos.Classes.Sessoes), under
// Session["SESSAO_" + number].
using System;
using System.Web.UI;

namespace Utils.Classes
{
    public static class SessionsRep
    {
        /// <summary>
        /// Guarda o valor na sessão sob o número do item do enum.
        /// </summary>
        public static void AddSession(Page pagina, Enum chave, object valor)
        {
            pagina.Session[ChaveSessao(chave)] = valor;
        }

        /// <summary>
        /// Valor guardado sob o número do item do enum, ou null.
        /// </summary>
        public static object GetSession(Page pagina, Enum chave)
        {
            return pagina.Session[ChaveSessao(chave)];
        }

        internal static string ChaveSessao(Enum chave)
        {
            return "SESSAO_" + Convert.ToInt32(chave);
        }
    }
}
