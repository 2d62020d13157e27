// Stand-in (substituto) for the maker's ControleAcesso library, class
// ControleAcesso.Classes.Usuario.USUARIO: the user's access menu and the list of the company's users,
// read from the tables of stubs/ControleAcesso/ControleAcesso.sql.
using System;
using System.Configuration;
using System.Data;
using System.Web.UI.WebControls;
using ControleAcesso.Classes.Menu;
using Utils.Classes;
using static Utils.Classes.READ;

namespace ControleAcesso.Classes.Usuario
{
    public class USUARIO
    {
        #region Métodos

        /// <summary>
        /// Itens de menu (ativos) a que o usuário (ativo) da empresa tem acesso, com o módulo de cada
        /// item (SIGLAMODULO). siglaModulo nulo: todos os módulos.
        /// </summary>
        public DsMENU.CarregaMenuDataTable GetItemAcessoByUsuario(decimal idUsuario, string idEmpresa, string siglaModulo)
        {
            DsMENU.CarregaMenuDataTable myTable = new DsMENU.CarregaMenuDataTable();

            CamposPesq2 myCampoPesq = new CamposPesq2(3);

            //idUsuario
            myCampoPesq.ListaCampos[0].NomeCampo = "UI.IDUSUARIO";
            myCampoPesq.ListaCampos[0].NomeParametro = "idusuario";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = idUsuario.ToString(System.Globalization.CultureInfo.InvariantCulture);

            //idEmpresa
            myCampoPesq.ListaCampos[1].NomeCampo = "U.IDEMPRESA";
            myCampoPesq.ListaCampos[1].NomeParametro = "idempresa";
            myCampoPesq.ListaCampos[1].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[1].ValorPesquisa = idEmpresa;

            //siglaModulo
            myCampoPesq.ListaCampos[2].NomeCampo = "MO.SIGLAMODULO";
            myCampoPesq.ListaCampos[2].NomeParametro = "siglamodulo";
            myCampoPesq.ListaCampos[2].TipoCampo = DomTipoCampo.stringCampo;
            myCampoPesq.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[2].ValorPesquisa = siglaModulo;

            string campos = "I.IDITEMMENU, I.IDITEMMENUPAI, I.IDMODULO, MO.SIGLAMODULO, MO.NOME AS NMMODULO, I.NOME, I.URL, I.ORDEM";
            string tabelas = "USUARIOITEMMENU UI "
                           + "INNER JOIN USUARIO U ON UI.IDUSUARIO = U.IDUSUARIO "
                           + "INNER JOIN ITEMMENU I ON UI.IDITEMMENU = I.IDITEMMENU "
                           + "INNER JOIN MODULO MO ON I.IDMODULO = MO.IDMODULO ";

            READ.Pesquisar(myTable, tabelas, myCampoPesq, campos, "MO.SIGLAMODULO, I.ORDEM, I.IDITEMMENU", "I.SITUACAO = 1 AND U.SITUACAO = 1",
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

            return myTable;
        }

        /// <summary>
        /// Usuários da empresa para lista (valor IDUSUARIO, texto NOME), por nome. Filtro nulo é ignorado.
        /// </summary>
        public ListItem[] GetListaUsuarioColaboradorByIdEmpresa(string idEmpresa, string situacao)
        {
            DataTable myTable = new DataTable("USUARIO");
            myTable.Columns.Add("IDUSUARIO", typeof(decimal));
            myTable.Columns.Add("NOME", typeof(string));

            CamposPesq2 myCampoPesq = new CamposPesq2(2);

            //idEmpresa
            myCampoPesq.ListaCampos[0].NomeCampo = "U.IDEMPRESA";
            myCampoPesq.ListaCampos[0].NomeParametro = "idempresa";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = idEmpresa;

            //situacao
            myCampoPesq.ListaCampos[1].NomeCampo = "U.SITUACAO";
            myCampoPesq.ListaCampos[1].NomeParametro = "situacao";
            myCampoPesq.ListaCampos[1].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[1].ValorPesquisa = situacao;

            READ.Pesquisar(myTable, "USUARIO U", myCampoPesq, "U.IDUSUARIO, U.NOME", "U.NOME", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

            return Utilitarios.MontaListaDropDown(myTable, "IDUSUARIO", "NOME");
        }

        #endregion
    }
}
