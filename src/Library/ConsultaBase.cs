using System;
using System.Data;
using System.Web.UI;
using RedeVendaPos.Classes;
using Utils.Classes;

namespace RedeVendaPos
{
    /// <summary>
    /// Base das páginas do módulo: dados do usuário logado, lidos da sessão que a página inicial
    /// preencheu a partir do cookie de autenticação.
    /// </summary>
    public class ConsultaBase : Page
    {
        public decimal IdEmpresaLogada
        {
            get { return Convert.ToDecimal(SessionsRep.GetSession(Page, Sessoes.IdEmpresa_Logado)); }
        }

        public decimal IdUsuarioLogado
        {
            get { return Convert.ToDecimal(SessionsRep.GetSession(Page, Sessoes.IdUsuario_Logado)); }
        }

        public string NomeUsuarioLogado
        {
            get { return Convert.ToString(SessionsRep.GetSession(Page, Sessoes.NomeUsuario_Logado)); }
        }

        public string SiglaModulo
        {
            get { return Convert.ToString(SessionsRep.GetSession(Page, Sessoes.Sigla_Modulo)); }
        }

        /// <summary>
        /// Resultado da última pesquisa da tela de consulta; as telas de cadastro posicionam nele o
        /// registro que alteram ou visualizam.
        /// </summary>
        public DataTable DadosPesquisa
        {
            get { return (DataTable)SessionsRep.GetSession(Page, Sessoes.Dados_Pesquisa); }
            set { SessionsRep.AddSession(Page, Sessoes.Dados_Pesquisa, value); }
        }
    }
}
