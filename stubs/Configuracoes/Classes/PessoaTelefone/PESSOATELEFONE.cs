// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.PessoaTelefone.PESSOATELEFONE: reads a person's phones (with the type's name
// and the address each one belongs to) and writes them to table PESSOATELEFONE.
using System.Data.OracleClient;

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
            string campos = "T.IDPESSOATELEFONE, T.IDPESSOA, T.IDPESSOAENDERECO, "
                          + "E.LOGRADOURO || COALESCE(', ' || E.NUMERO, '') AS DSENDERECO, "
                          + "T.TIPO, DT.DESCRICAO AS NMTIPO, T.DDD, T.NUMERO, T.RAMAL, "
                          + "T.SITUACAO, CASE WHEN T.SITUACAO = 1 THEN 'ATIVO' ELSE 'INATIVO' END AS DSSITUACAO, "
                          + "T.PRINCIPAL, CASE WHEN T.PRINCIPAL = 1 THEN 'SIM' ELSE 'NÃO' END AS DSPRINCIPAL";
            string tabelas = "PESSOATELEFONE T "
                           + "LEFT JOIN PESSOAENDERECO E ON T.IDPESSOAENDERECO = E.IDPESSOAENDERECO "
                           + "LEFT JOIN DOMINIO DT ON DT.DOMINIO = 'TIPOTELEFONE' AND DT.VALOR = CAST(T.TIPO AS VARCHAR) ";

            return PessoaContato.PesquisarPorPessoa(new DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable(), tabelas, campos,
                                                    "T.IDPESSOA", idPessoa, "T.PRINCIPAL DESC, T.IDPESSOATELEFONE");
        }

        /// <summary>
        /// Grava cada linha conforme o seu RowState (excluídas pela chave original). Linhas incluídas
        /// têm a chave gerada pelo banco.
        /// </summary>
        public void AtualizarPessoaTelefone(DsPESSOATELEFONE.PESSOATELEFONEDataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            PessoaContato.Gravar(dt, dt.IDPESSOATELEFONEColumn, cnx, tran);
        }

        #endregion
    }
}
