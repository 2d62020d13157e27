// Stand-in (substituto) for the maker's Utils library, class READ: the generic search the data
// classes use. It builds `SELECT campos FROM tabelas WHERE ... ORDER BY ...` with one bound parameter
// per filled search field, runs it on the PostgreSQL database that plays the Oracle one (Npgsql) and
// fills the typed table, mapping PostgreSQL's lower-case column names onto the typed upper-case ones.
using System;
using System.Data;
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace Utils.Classes
{
    public class READ
    {
        #region Domínios

        /// <summary>
        /// Tipo do campo pesquisado. O valor vai ao banco sem tipo, e o servidor o converte conforme
        /// a coluna.
        /// </summary>
        public enum DomTipoCampo
        {
            decimalCampo = 1,
            stringCampo = 2
        }

        /// <summary>
        /// Tipo da pesquisa: igualdade, ou "contém" (LIKE dos dois lados, sem diferenciar maiúsculas).
        /// </summary>
        public enum DomTipoPesq
        {
            igualA = 1,
            contem = 2
        }

        public class CampoPesquisa
        {
            public string NomeCampo;
            public string NomeParametro;
            public DomTipoCampo TipoCampo;
            public DomTipoPesq TipoPesquisa;
            public string ValorPesquisa;
        }

        /// <summary>
        /// Lista de campos de pesquisa com n posições; as posições não preenchidas são ignoradas.
        /// </summary>
        public class CamposPesq2
        {
            public CampoPesquisa[] ListaCampos;

            public CamposPesq2(int n)
            {
                ListaCampos = new CampoPesquisa[n];
                for (int i = 0; i < n; i++)
                    ListaCampos[i] = new CampoPesquisa();
            }
        }

        #endregion

        #region Pesquisa

        /// <summary>
        /// Pesquisa e preenche dt. Um campo com valor vazio não filtra; whereAdic entra como mais uma
        /// condição; orderBy é a ordenação.
        /// </summary>
        public static void Pesquisar(DataTable dt, string from, CamposPesq2 campos, string fields,
                                     string orderBy, string whereAdic, string connectionString)
        {
            using (NpgsqlConnection cnx = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT ").Append(fields).Append(" FROM ").Append(from).Append(" WHERE 1 = 1");

                for (int i = 0; campos != null && i < campos.ListaCampos.Length; i++)
                {
                    CampoPesquisa campo = campos.ListaCampos[i];
                    if (string.IsNullOrEmpty(campo.NomeCampo) || string.IsNullOrEmpty(campo.ValorPesquisa))
                        continue;

                    string parametro = "@p" + i;
                    if (campo.TipoPesquisa == DomTipoPesq.contem)
                    {
                        sql.Append(" AND UPPER(").Append(campo.NomeCampo).Append(") LIKE UPPER(").Append(parametro).Append(")");
                        cmd.Parameters.Add(new NpgsqlParameter(parametro, NpgsqlDbType.Unknown) { Value = "%" + campo.ValorPesquisa + "%" });
                    }
                    else
                    {
                        sql.Append(" AND ").Append(campo.NomeCampo).Append(" = ").Append(parametro);
                        cmd.Parameters.Add(new NpgsqlParameter(parametro, NpgsqlDbType.Unknown) { Value = campo.ValorPesquisa });
                    }
                }

                if (!string.IsNullOrEmpty(whereAdic))
                    sql.Append(" AND (").Append(whereAdic).Append(")");
                if (!string.IsNullOrEmpty(orderBy))
                    sql.Append(" ORDER BY ").Append(orderBy);

                cnx.Open();
                cmd.Connection = cnx;
                cmd.CommandText = sql.ToString();
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    Preencher(dt, reader);
                }
            }
        }

        /// <summary>
        /// Copia as linhas do leitor para dt, como faria um DataAdapter: colunas pelo nome (sem
        /// diferenciar maiúsculas), valores convertidos ao tipo da coluna, linhas sem alterações.
        /// </summary>
        internal static void Preencher(DataTable dt, NpgsqlDataReader reader)
        {
            while (reader.Read())
            {
                DataRow dr = dt.NewRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    DataColumn coluna = dt.Columns[reader.GetName(i).ToUpperInvariant()];
                    if (coluna == null)
                        continue;
                    object valor = reader.GetValue(i);
                    dr[coluna] = valor is DBNull ? valor : Convert.ChangeType(valor, coluna.DataType, CultureInfo.InvariantCulture);
                }
                dt.Rows.Add(dr);
            }
            dt.AcceptChanges();
        }

        #endregion
    }
}
