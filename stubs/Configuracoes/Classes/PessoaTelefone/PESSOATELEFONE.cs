// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.PessoaTelefone.PESSOATELEFONE: reads a person's phones (with the type's name
// and the address each one belongs to) and writes them to table PESSOATELEFONE.
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.PessoaTelefone
{
    public class PESSOATELEFONE
    {
        #region Métodos

        /// <summary>
        /// Telefones da pessoa, o principal primeiro (tabela vazia para a pessoa nova, id 0).
        /// </summary>
        public DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable getPessoaTelefoneByIDPessoa(string idPessoa)
        {
            CamposPesq2 myCampoPesq = new CamposPesq2(1);
            myCampoPesq.ListaCampos[0].NomeCampo = "T.IDPESSOA";
            myCampoPesq.ListaCampos[0].NomeParametro = "idpessoa";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = idPessoa;

            string campos = "T.IDPESSOATELEFONE, T.IDPESSOA, T.IDPESSOAENDERECO, "
                          + "E.LOGRADOURO || COALESCE(', ' || E.NUMERO, '') AS DSENDERECO, "
                          + "T.TIPO, DT.DESCRICAO AS NMTIPO, T.DDD, T.NUMERO, T.RAMAL, "
                          + "T.SITUACAO, CASE WHEN T.SITUACAO = 1 THEN 'ATIVO' ELSE 'INATIVO' END AS DSSITUACAO, "
                          + "T.PRINCIPAL, CASE WHEN T.PRINCIPAL = 1 THEN 'SIM' ELSE 'NÃO' END AS DSPRINCIPAL";
            string tabelas = "PESSOATELEFONE T "
                           + "LEFT JOIN PESSOAENDERECO E ON T.IDPESSOAENDERECO = E.IDPESSOAENDERECO "
                           + "LEFT JOIN DOMINIO DT ON DT.DOMINIO = 'TIPOTELEFONE' AND DT.VALOR = CAST(T.TIPO AS VARCHAR) ";

            DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable myTable = new DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable();
            READ.Pesquisar(myTable, tabelas, myCampoPesq, campos, "T.PRINCIPAL DESC, T.IDPESSOATELEFONE", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            return myTable;
        }

        /// <summary>
        /// Grava cada linha conforme o seu RowState (excluídas pela chave original). Linhas incluídas
        /// têm a chave gerada pelo banco.
        /// </summary>
        public void AtualizarPessoaTelefone(DsPESSOATELEFONE.PESSOATELEFONEDataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            ChavesProvisorias(dt, dt.IDPESSOATELEFONEColumn);
            Utilitarios.Gravar(dt, cnx, tran, false);
        }

        #endregion

        /// <summary>
        /// Linhas incluídas trazem a chave provisória da memória: ela passa a um negativo distinto, que
        /// o Gravar deixa para o banco gerar.
        /// </summary>
        private static void ChavesProvisorias(DataTable dt, DataColumn chave)
        {
            decimal menor = 0;
            foreach (DataRow dr in dt.Rows)
                if (dr.RowState != DataRowState.Deleted && !(dr[chave] is DBNull))
                    menor = Math.Min(menor, Convert.ToDecimal(dr[chave]));

            foreach (DataRow dr in dt.Rows)
                if (dr.RowState == DataRowState.Added && !(dr[chave] is DBNull) && Convert.ToDecimal(dr[chave]) > 0)
                    dr[chave] = --menor;
        }
    }
}
