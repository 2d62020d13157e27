/*
 * Names session slots for the logged-in user, company and agent, search data and filters, menu,
 * password and message state, each fixed to an explicit index from 0 to 14.
 */
using System.Web;

namespace RedeVendaPos.Classes
{
    /// <summary>
    /// Sumário para Sessoes
    /// </summary>
    public enum Sessoes
    {
        IdUsuario_Logado = 0,
        NomeUsuario_Logado = 1,
        LoginUsuario_Logado = 2,
        IdEmpresa_Logado = 3,
        NomeEmpresa_Logado = 4,
        DataHora_Logon = 5,
        Dados_Pesquisa = 6,
        Filtros_Pesquisa = 7,
        Menu = 8,
        NumDias_Expiracao = 9,
        AlteraSenha_Login = 10,
        Sigla_Modulo = 11,
        Mensagem_Usuario = 12,
        IdAgente_Logado = 13,
        IdAgenteTipo_Logado = 14,
    }
}
