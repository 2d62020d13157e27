// Stand-in (substituto) for System.Data.OleDb.OleDbConnection/OleDbTransaction: the Mono build of
// OleDb needs libgda and reaches no database here, so these wrap an Npgsql connection to the
// PostgreSQL database that plays the Oracle one (see ConexaoNpgsql.cs). Only the members the module
// calls; compiled with their callers, they win over the types of System.Data.dll (warning CS0436).
namespace System.Data.OleDb
{
    public class OleDbConnection : ConexaoNpgsql
    {
        public OleDbConnection(string connectionString) : base(connectionString) { }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(Conexao.BeginTransaction());
        }
    }

    public class OleDbTransaction : TransacaoNpgsql
    {
        internal OleDbTransaction(Npgsql.NpgsqlTransaction transacao) : base(transacao) { }
    }
}
