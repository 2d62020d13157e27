// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.Mensagem.MENSAGEM: the unread messages addressed to a user in a module
// (tables MENSAGEM and MENSAGEMDESTINATARIO).
using System.Configuration;
using System.Globalization;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.Mensagem
{
    public class MENSAGEM
    {
        #region Métodos

        /// <summary>
        /// Mensagens não lidas (DATALEITURA nula) destinadas ao usuário no módulo, a mais recente
        /// primeiro. siglaModulo nulo: todos os módulos.
        /// </summary>
        public DsMENSAGEM.MENSAGEMDataTable GetMensagemDestUsuario(decimal idUsuario, string siglaModulo)
        {
            CamposPesq2 myCampoPesq = new CamposPesq2(2);

            //idUsuario
            myCampoPesq.ListaCampos[0].NomeCampo = "D.IDUSUARIO";
            myCampoPesq.ListaCampos[0].NomeParametro = "idusuario";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = idUsuario.ToString(CultureInfo.InvariantCulture);

            //siglaModulo
            myCampoPesq.ListaCampos[1].NomeCampo = "MO.SIGLAMODULO";
            myCampoPesq.ListaCampos[1].NomeParametro = "siglamodulo";
            myCampoPesq.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
            myCampoPesq.ListaCampos[1].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[1].ValorPesquisa = siglaModulo;

            string campos = "M.IDMENSAGEM, M.IDMODULO, MO.SIGLAMODULO, M.IDUSUARIOREMETENTE, U.NOME AS NMREMETENTE, "
                          + "M.ASSUNTO, M.TEXTO, M.DATAENVIO, M.EXIBIRPOPUP, D.IDMENSAGEMDESTINATARIO, D.IDUSUARIO, D.DATALEITURA";
            string tabelas = "MENSAGEM M "
                           + "INNER JOIN MENSAGEMDESTINATARIO D ON M.IDMENSAGEM = D.IDMENSAGEM "
                           + "INNER JOIN MODULO MO ON M.IDMODULO = MO.IDMODULO "
                           + "LEFT JOIN USUARIO U ON M.IDUSUARIOREMETENTE = U.IDUSUARIO ";

            DsMENSAGEM.MENSAGEMDataTable myTable = new DsMENSAGEM.MENSAGEMDataTable();
            READ.Pesquisar(myTable, tabelas, myCampoPesq, campos, "M.DATAENVIO DESC, M.IDMENSAGEM DESC", "D.DATALEITURA IS NULL",
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            return myTable;
        }

        #endregion
    }
}
