// Stand-in (substituto) for the maker's Utils library, the data part of class Utilitarios: Gravar
// writes a typed row to the table named by its DataTable (insert, update or delete by primary key)
// on the PostgreSQL database that plays the Oracle one, through the OleDb/OracleClient stand-ins.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Npgsql;

namespace Utils.Classes
{
    public static partial class Utilitarios
    {
        #region Gravação

        /// <summary>
        /// Grava a linha conforme a ação. Na inclusão, devolve os valores da chave gerada, separados
        /// por ";" (na ordem da chave primária da tabela tipada); nas demais ações, "".
        /// </summary>
        public static string Gravar(Control pagina, DataRow dr, AcoesPagina acao, OleDbConnection cnx, OleDbTransaction tran)
        {
            return GravarLinha(dr, acao, cnx.Conexao, tran == null ? null : tran.Transacao);
        }

        public static string Gravar(Control pagina, DataRow dr, AcoesPagina acao, OracleConnection cnx, OracleTransaction tran)
        {
            return GravarLinha(dr, acao, cnx.Conexao, tran == null ? null : tran.Transacao);
        }

        /// <summary>
        /// Grava cada linha da tabela conforme o seu RowState: incluídas, alteradas e excluídas (estas
        /// pelos valores originais da chave). Linhas sem alteração são ignoradas.
        /// </summary>
        public static void Gravar(DataTable dt, OracleConnection cnx, OracleTransaction tran, bool aceitarAlteracoes)
        {
            foreach (DataRow dr in dt.Rows.Cast<DataRow>().ToList())
            {
                if (dr.RowState == DataRowState.Added)
                    GravarLinha(dr, AcoesPagina.Incluir, cnx.Conexao, tran.Transacao);
                else if (dr.RowState == DataRowState.Modified)
                    GravarLinha(dr, AcoesPagina.Alterar, cnx.Conexao, tran.Transacao);
                else if (dr.RowState == DataRowState.Deleted)
                    GravarLinha(dr, AcoesPagina.Excluir, cnx.Conexao, tran.Transacao);
            }

            if (aceitarAlteracoes)
                dt.AcceptChanges();
        }

        private static string GravarLinha(DataRow dr, AcoesPagina acao, NpgsqlConnection cnx, NpgsqlTransaction tran)
        {
            string tabela = dr.Table.TableName;
            DataColumn[] chave = dr.Table.PrimaryKey;
            DataRowVersion versao = dr.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;

            // Só as colunas que a tabela (ou visão) do banco tem; as demais da tabela tipada vêm de
            // junções da pesquisa (nomes, descrições).
            List<string> colunasBanco = ColunasDaTabela(tabela, cnx, tran);
            List<DataColumn> colunas = dr.Table.Columns.Cast<DataColumn>().Where(c => colunasBanco.Contains(c.ColumnName.ToUpperInvariant())).ToList();

            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                cmd.Connection = cnx;
                cmd.Transaction = tran;

                if (acao == AcoesPagina.Incluir)
                {
                    // Chave zerada, negativa (chave provisória em memória) ou vazia fica por conta do
                    // banco; colunas nulas ficam de fora.
                    List<DataColumn> incluidas = colunas.Where(c => !(dr[c] is DBNull) && !(chave.Contains(c) && ChaveVazia(dr[c]))).ToList();
                    cmd.CommandText = "INSERT INTO " + tabela
                        + " (" + string.Join(", ", incluidas.Select(c => c.ColumnName)) + ")"
                        + " VALUES (" + string.Join(", ", incluidas.Select(c => "@" + c.ColumnName)) + ")"
                        + (chave.Length > 0 ? " RETURNING " + string.Join(", ", chave.Select(c => c.ColumnName)) : "");
                    foreach (DataColumn c in incluidas)
                        cmd.Parameters.AddWithValue(c.ColumnName, dr[c]);

                    if (chave.Length == 0)
                    {
                        cmd.ExecuteNonQuery();
                        return string.Empty;
                    }

                    List<string> gerada = new List<string>();
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        reader.Read();
                        for (int i = 0; i < reader.FieldCount; i++)
                            gerada.Add(Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture));
                    }
                    return string.Join(";", gerada);
                }

                if (chave.Length == 0)
                    throw new Exception("A tabela " + tabela + " não tem chave primária para gravar a alteração ou a exclusão.");

                string condicao = string.Join(" AND ", chave.Select(c => c.ColumnName + " = @k_" + c.ColumnName));
                foreach (DataColumn c in chave)
                    cmd.Parameters.AddWithValue("k_" + c.ColumnName, dr[c, versao]);

                if (acao == AcoesPagina.Alterar)
                {
                    List<DataColumn> alteradas = colunas.Where(c => !chave.Contains(c)).ToList();
                    cmd.CommandText = "UPDATE " + tabela + " SET "
                        + string.Join(", ", alteradas.Select(c => c.ColumnName + " = @" + c.ColumnName))
                        + " WHERE " + condicao;
                    foreach (DataColumn c in alteradas)
                        cmd.Parameters.Add(new NpgsqlParameter(c.ColumnName, ParametroTipo(c)) { Value = dr[c] });
                }
                else if (acao == AcoesPagina.Excluir)
                {
                    cmd.CommandText = "DELETE FROM " + tabela + " WHERE " + condicao;
                }
                else
                {
                    throw new Exception("Ação " + acao + " não grava dados.");
                }

                cmd.ExecuteNonQuery();
                return string.Empty;
            }
        }

        private static bool ChaveVazia(object valor)
        {
            if (valor is string)
                return ((string)valor).Trim().Length == 0;
            return Convert.ToDecimal(valor) <= 0;
        }

        /// <summary>
        /// O tipo do parâmetro vem da coluna tipada, para que um nulo também vá com tipo.
        /// </summary>
        private static NpgsqlTypes.NpgsqlDbType ParametroTipo(DataColumn c)
        {
            if (c.DataType == typeof(decimal)) return NpgsqlTypes.NpgsqlDbType.Numeric;
            if (c.DataType == typeof(DateTime)) return NpgsqlTypes.NpgsqlDbType.Timestamp;
            return NpgsqlTypes.NpgsqlDbType.Varchar;
        }

        private static List<string> ColunasDaTabela(string tabela, NpgsqlConnection cnx, NpgsqlTransaction tran)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT UPPER(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = CURRENT_SCHEMA() AND TABLE_NAME = LOWER(@tabela)", cnx, tran))
            {
                cmd.Parameters.AddWithValue("tabela", tabela);
                List<string> colunas = new List<string>();
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        colunas.Add(reader.GetString(0));
                }
                if (colunas.Count == 0)
                    throw new Exception("Tabela " + tabela + " não encontrada no banco de dados.");
                return colunas;
            }
        }

        #endregion

        #region Listas

        /// <summary>
        /// Itens de lista: valor da coluna campoValor, texto da coluna campoTexto, na ordem das linhas.
        /// </summary>
        public static ListItem[] MontaListaDropDown(DataTable dt, string campoValor, string campoTexto)
        {
            return dt.Rows.Cast<DataRow>()
                     .Select(dr => new ListItem(Convert.ToString(dr[campoTexto]), Convert.ToString(dr[campoValor], System.Globalization.CultureInfo.InvariantCulture)))
                     .ToArray();
        }

        #endregion
    }
}
