// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.PessoaEndereco.PESSOAENDERECO: reads a person's addresses (with the names of
// country, municipality and type) and writes them to table PESSOAENDERECO.
using System;
using System.Data.OracleClient;
using System.Globalization;
using Npgsql;
using NpgsqlTypes;

namespace Configuracoes.Classes.PessoaEndereco
{
    public class PESSOAENDERECO
    {
        #region Métodos

        /// <summary>
        /// Endereços da pessoa, o principal primeiro (tabela vazia para idPessoa 0, pessoa nova).
        /// </summary>
        public DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable getPessoaEnderecoByIdPessoa(decimal idPessoa)
        {
            string campos = "E.IDPESSOAENDERECO, E.IDPESSOA, E.IDPAIS, PA.NOME AS NMPAIS, E.UF, E.IDMUNICIPIO, M.NOME AS NMMUNICIPIO, "
                          + "E.LOGRADOURO, E.NUMERO, E.BAIRRO, E.COMPLEMENTO, E.CEP, "
                          + "E.SITUACAO, CASE WHEN E.SITUACAO = 1 THEN 'ATIVO' ELSE 'INATIVO' END AS DSSITUACAO, "
                          + "E.PRINCIPAL, CASE WHEN E.PRINCIPAL = 1 THEN 'SIM' ELSE 'NÃO' END AS DSPRINCIPAL, "
                          + "E.TIPO, DT.DESCRICAO AS NMTIPO";
            string tabelas = "PESSOAENDERECO E "
                           + "INNER JOIN PAIS PA ON E.IDPAIS = PA.IDPAIS "
                           + "INNER JOIN MUNICIPIO M ON E.IDMUNICIPIO = M.IDMUNICIPIO "
                           + "LEFT JOIN DOMINIO DT ON DT.DOMINIO = 'TIPOENDERECO' AND DT.VALOR = CAST(E.TIPO AS VARCHAR) ";

            return PessoaContato.PesquisarPorPessoa(new DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable(), tabelas, campos,
                                                    "E.IDPESSOA", idPessoa.ToString(CultureInfo.InvariantCulture), "E.PRINCIPAL DESC, E.IDPESSOAENDERECO");
        }

        /// <summary>
        /// Grava cada linha conforme o seu RowState (excluídas pela chave original). Linhas incluídas
        /// têm a chave gerada pelo banco.
        /// </summary>
        public void AtualizarPessoaEndereco(DsPESSOAENDERECO.PESSOAENDERECODataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            PessoaContato.Gravar(dt, dt.IDPESSOAENDERECOColumn, cnx, tran);
        }

        /// <summary>
        /// Inclui o endereço e devolve a chave gerada pelo banco. idPessoaEndereco é a chave provisória
        /// (da memória) e não é gravada: quem chama a correlaciona com a devolvida.
        /// </summary>
        public decimal IncluirPessoaEndereco(decimal idPessoa, decimal idPessoaEndereco, decimal idPais, string uf, decimal idMunicipio,
                                             string logradouro, string numero, string bairro, string complemento, string cep,
                                             decimal situacao, decimal principal, decimal tipo,
                                             OracleConnection cnx, OracleTransaction tran)
        {
            const string sql = "INSERT INTO PESSOAENDERECO (IDPESSOA, IDPAIS, UF, IDMUNICIPIO, LOGRADOURO, NUMERO, BAIRRO, COMPLEMENTO, CEP, SITUACAO, PRINCIPAL, TIPO) "
                             + "VALUES (@idpessoa, @idpais, @uf, @idmunicipio, @logradouro, @numero, @bairro, @complemento, @cep, @situacao, @principal, @tipo) "
                             + "RETURNING IDPESSOAENDERECO";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, cnx.Conexao, tran == null ? null : tran.Transacao))
            {
                cmd.Parameters.Add(new NpgsqlParameter("idpessoa", NpgsqlDbType.Numeric) { Value = idPessoa });
                cmd.Parameters.Add(new NpgsqlParameter("idpais", NpgsqlDbType.Numeric) { Value = idPais });
                cmd.Parameters.Add(new NpgsqlParameter("uf", NpgsqlDbType.Varchar) { Value = (object)uf ?? DBNull.Value });
                cmd.Parameters.Add(new NpgsqlParameter("idmunicipio", NpgsqlDbType.Numeric) { Value = idMunicipio });
                cmd.Parameters.Add(new NpgsqlParameter("logradouro", NpgsqlDbType.Varchar) { Value = (object)logradouro ?? DBNull.Value });
                cmd.Parameters.Add(new NpgsqlParameter("numero", NpgsqlDbType.Varchar) { Value = (object)numero ?? DBNull.Value });
                cmd.Parameters.Add(new NpgsqlParameter("bairro", NpgsqlDbType.Varchar) { Value = (object)bairro ?? DBNull.Value });
                cmd.Parameters.Add(new NpgsqlParameter("complemento", NpgsqlDbType.Varchar) { Value = (object)complemento ?? DBNull.Value });
                cmd.Parameters.Add(new NpgsqlParameter("cep", NpgsqlDbType.Varchar) { Value = (object)cep ?? DBNull.Value });
                cmd.Parameters.Add(new NpgsqlParameter("situacao", NpgsqlDbType.Numeric) { Value = situacao });
                cmd.Parameters.Add(new NpgsqlParameter("principal", NpgsqlDbType.Numeric) { Value = principal });
                cmd.Parameters.Add(new NpgsqlParameter("tipo", NpgsqlDbType.Numeric) { Value = tipo });

                return Convert.ToDecimal(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        #endregion
    }
}
