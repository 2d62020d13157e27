// Stand-in (substituto) shared by the OleDb and OracleClient stand-ins beside this file: the part of
// a connection and a transaction that only wraps Npgsql (PostgreSQL plays the Oracle database here).
using System;
using Npgsql;

namespace System.Data
{
    public abstract class ConexaoNpgsql : IDisposable
    {
        protected ConexaoNpgsql(string connectionString)
        {
            Conexao = new NpgsqlConnection(connectionString);
        }

        /// <summary>Conexão Npgsql envolvida.</summary>
        public NpgsqlConnection Conexao { get; private set; }

        public void Open() { Conexao.Open(); }

        public void Close() { Conexao.Close(); }

        public void Dispose() { Conexao.Dispose(); }
    }

    public abstract class TransacaoNpgsql : IDisposable
    {
        protected TransacaoNpgsql(NpgsqlTransaction transacao) { Transacao = transacao; }

        /// <summary>Transação Npgsql envolvida.</summary>
        public NpgsqlTransaction Transacao { get; private set; }

        public void Commit() { Transacao.Commit(); }

        public void Rollback() { Transacao.Rollback(); }

        public void Dispose() { Transacao.Dispose(); }
    }
}
