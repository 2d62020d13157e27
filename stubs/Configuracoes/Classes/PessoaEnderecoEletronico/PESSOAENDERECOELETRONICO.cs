// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.PessoaEnderecoEletronico.PESSOAENDERECOELETRONICO: reads a person's
// electronic addresses (e-mail, home page) and writes them to table PESSOAENDERECOELETRONICO.
using System.Data.OracleClient;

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
            string campos = "EE.IDPESSOAENDERECOELETRONICO, EE.IDPESSOA, EE.TIPO, DT.DESCRICAO AS NMTIPO, EE.ENDERECO, "
                          + "EE.SITUACAO, CASE WHEN EE.SITUACAO = 1 THEN 'ATIVO' ELSE 'INATIVO' END AS DSSITUACAO, "
                          + "EE.PRINCIPAL, CASE WHEN EE.PRINCIPAL = 1 THEN 'SIM' ELSE 'NÃO' END AS DSPRINCIPAL";
            string tabelas = "PESSOAENDERECOELETRONICO EE "
                           + "LEFT JOIN DOMINIO DT ON DT.DOMINIO = 'TIPOENDERECOELETRONICO' AND DT.VALOR = CAST(EE.TIPO AS VARCHAR) ";

            return PessoaContato.PesquisarPorPessoa(new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable(), tabelas, campos,
                                                    "EE.IDPESSOA", idPessoa, "EE.PRINCIPAL DESC, EE.IDPESSOAENDERECOELETRONICO");
        }

        /// <summary>
        /// Grava cada linha conforme o seu RowState (excluídas pela chave original). Linhas incluídas
        /// têm a chave gerada pelo banco.
        /// </summary>
        public void AtualizarPessoaEnderecoEletronico(DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICODataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            PessoaContato.Gravar(dt, dt.IDPESSOAENDERECOELETRONICOColumn, cnx, tran);
        }

        #endregion
    }
}
