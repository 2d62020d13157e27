// Stand-in (substituto) for System.Data.OracleClient.OracleConnection/OracleTransaction: Oracle's
// client can't be had here, so these wrap an Npgsql connection to the PostgreSQL database that
// plays the Oracle one (see ConexaoNpgsql.cs). Only the members the module calls; compiled with
// their callers, they win over the imported types (warning CS0436).
namespace System.Data.OracleClient
{
    public class OracleConnection : ConexaoNpgsql
    {
        public OracleConnection(string connectionString) : base(connectionString) { }

        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(Conexao.BeginTransaction());
        }
    }

    public class OracleTransaction : TransacaoNpgsql
    {
        internal OracleTransaction(Npgsql.NpgsqlTransaction transacao) : base(transacao) { }
    }
}
