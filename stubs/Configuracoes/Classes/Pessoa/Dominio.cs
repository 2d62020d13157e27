// Stand-in (substituto) for the maker's Configuracoes library, class Dominio: the value lists kept in
// table DOMINIO (column DOMINIO = the list's name, VALOR, DESCRICAO). It lives in namespace
// Configuracoes.Classes.Pessoa because Configuracoes.Classes.Dominio is the namespace of the domain
// enums, and a class and a namespace can't share a name; the callers' usings find it here.
using System.Configuration;
using System.Data;
using System.Web.UI.WebControls;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.Pessoa
{
    public class Dominio
    {
        /// <summary>
        /// Listas de valores; o nome gravado em DOMINIO.DOMINIO é o do item em maiúsculas.
        /// </summary>
        public enum Dominios
        {
            UF,
            RGOrgaoExpedidor,
            TipoEndereco,
            TipoTelefone,
            TipoEnderecoEletronico
        }

        /// <summary>
        /// Itens da lista (valor VALOR, texto DESCRICAO), na ordem da lista.
        /// </summary>
        public static ListItem[] GetDominio(Dominios dominio)
        {
            DataTable myTable = new DataTable("DOMINIO");
            myTable.Columns.Add("VALOR", typeof(string));
            myTable.Columns.Add("DESCRICAO", typeof(string));

            CamposPesq2 myCampoPesq = new CamposPesq2(1);
            myCampoPesq.ListaCampos[0].NomeCampo = "D.DOMINIO";
            myCampoPesq.ListaCampos[0].NomeParametro = "dominio";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.stringCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = dominio.ToString().ToUpperInvariant();

            READ.Pesquisar(myTable, "DOMINIO D", myCampoPesq, "D.VALOR, D.DESCRICAO", "D.ORDEM, D.DESCRICAO", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

            return Utilitarios.MontaListaDropDown(myTable, "VALOR", "DESCRICAO");
        }
    }
}
