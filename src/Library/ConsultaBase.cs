using System;
using System.Data;
using System.Web.UI;
using DevExpress.Web;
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

        /// <summary>
        /// Liga a grade da tela de consulta ao resultado da pesquisa (DadosPesquisa).
        /// </summary>
        protected void LigarGrade(ASPxGridView grade, string chave)
        {
            grade.KeyFieldName = chave;
            grade.DataSource = DadosPesquisa;
            grade.DataBind();
        }

        /// <summary>
        /// Índice da primeira linha selecionada na grade, ou -1.
        /// </summary>
        protected static int LinhaSelecionada(ASPxGridView grade)
        {
            for (int i = 0; i < grade.VisibleRowCount; i++)
            {
                if (grade.Selection.IsRowSelected(i))
                    return i;
            }
            return -1;
        }
    }
}
