// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.PessoaEnderecoEletronico.PESSOAENDERECOELETRONICO: reads a person's
// electronic addresses (e-mail, home page) and writes them to table PESSOAENDERECOELETRONICO.
using System;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.PessoaEnderecoEletronico
{
    public class PESSOAENDERECOELETRONICO
    {
        #region Métodos

        /// <summary>
        /// Endereços eletrônicos da pessoa, o principal primeiro (tabela vazia para a pessoa nova, id 0).
        /// </summary>
        public DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable getPessoaEnderecoEletronicoByIdPessoa(string idPessoa)
        {
            CamposPesq2 myCampoPesq = new CamposPesq2(1);
            myCampoPesq.ListaCampos[0].NomeCampo = "EE.IDPESSOA";
            myCampoPesq.ListaCampos[0].NomeParametro = "idpessoa";
            myCampoPesq.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
            myCampoPesq.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
            myCampoPesq.ListaCampos[0].ValorPesquisa = idPessoa;

            string campos = "EE.IDPESSOAENDERECOELETRONICO, EE.IDPESSOA, EE.TIPO, DT.DESCRICAO AS NMTIPO, EE.ENDERECO, "
                          + "EE.SITUACAO, CASE WHEN EE.SITUACAO = 1 THEN 'ATIVO' ELSE 'INATIVO' END AS DSSITUACAO, "
                          + "EE.PRINCIPAL, CASE WHEN EE.PRINCIPAL = 1 THEN 'SIM' ELSE 'NÃO' END AS DSPRINCIPAL";
            string tabelas = "PESSOAENDERECOELETRONICO EE "
                           + "LEFT JOIN DOMINIO DT ON DT.DOMINIO = 'TIPOENDERECOELETRONICO' AND DT.VALOR = CAST(EE.TIPO AS VARCHAR) ";

            DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable myTable = new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable();
            READ.Pesquisar(myTable, tabelas, myCampoPesq, campos, "EE.PRINCIPAL DESC, EE.IDPESSOAENDERECOELETRONICO", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            return myTable;
        }

        /// <summary>
        /// Grava cada linha conforme o seu RowState (excluídas pela chave original). Linhas incluídas
        /// têm a chave gerada pelo banco.
        /// </summary>
        public void AtualizarPessoaEnderecoEletronico(DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            ChavesProvisorias(dt, dt.IDPESSOAENDERECOELETRONICOColumn);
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
