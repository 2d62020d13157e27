// Stand-in (substituto) helper shared by the Configuracoes stand-ins PESSOAENDERECO, PESSOATELEFONE and
// PESSOAENDERECOELETRONICO (not a class of the maker's library): reads a person's rows and writes them
// with the provisional keys of rows added in memory left to the database.
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes
{
    internal static class PessoaContato
    {
        /// <summary>
        /// Preenche a tabela com "SELECT campos FROM tabelas WHERE campoIdPessoa = idPessoa ORDER BY ordem".
        /// </summary>
        internal static T PesquisarPorPessoa<T>(T myTable, string tabelas, string campos, string campoIdPessoa, string idPessoa, string ordem)
            where T : DataTable
        {
            CamposPesq2 myCampoPesq = new CamposPesq2(1);
            myCampoPesq.ListaCampos[0].NomeCampo = campoIdPessoa;
            myCampoPesq.ListaCampos[0].NomeParametro = "idpessoa";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = idPessoa;

            READ.Pesquisar(myTable, tabelas, myCampoPesq, campos, ordem, null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            return myTable;
        }

        /// <summary>
        /// Grava cada linha conforme o seu RowState (excluídas pela chave original). Linhas incluídas
        /// trazem a chave provisória da memória: ela passa a um negativo distinto, que o Gravar deixa
        /// para o banco gerar.
        /// </summary>
        internal static void Gravar(DataTable dt, DataColumn chave, OracleConnection cnx, OracleTransaction tran)
        {
            decimal menor = 0;
            foreach (DataRow dr in dt.Rows)
                if (dr.RowState != DataRowState.Deleted && !(dr[chave] is DBNull))
                    menor = Math.Min(menor, Convert.ToDecimal(dr[chave]));

            foreach (DataRow dr in dt.Rows)
                if (dr.RowState == DataRowState.Added && !(dr[chave] is DBNull) && Convert.ToDecimal(dr[chave]) > 0)
                    dr[chave] = --menor;

            Utilitarios.Gravar(dt, cnx, tran, false);
        }
    }
}
