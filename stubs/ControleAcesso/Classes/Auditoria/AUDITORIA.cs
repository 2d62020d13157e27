// Stand-in (substituto) for the maker's ControleAcesso library, class
// ControleAcesso.Classes.Auditoria.AUDITORIA (and its enum DomAcaoAuditoria): sets the audit context
// (company, user, module, host, url, flag, code) on the session of the connection the caller is about
// to write with, as PostgreSQL settings auditoria.* (read with current_setting('auditoria.x', true)).
using System;
using System.Data.OleDb;
using System.Data.OracleClient;
using Npgsql;
using NpgsqlTypes;

namespace ControleAcesso.Classes.Auditoria
{
    /// <summary>
    /// Ação auditada.
    /// </summary>
    public enum DomAcaoAuditoria
    {
        EXCLUSAO = 3
    }

    public class AUDITORIA
    {
        #region Métodos

        /// <summary>
        /// Seta os parâmetros de auditoria na sessão da conexão (OleDb), antes dos inserts/updates/deletes.
        /// </summary>
        public void SetarParametrosAuditoria(string idEmpresa, string idUsuario, string siglaModulo, string host, string url,
                                             string flag, OleDbConnection cnx, int codigo)
        {
            Setar(idEmpresa, idUsuario, siglaModulo, host, url, flag, codigo, cnx.Conexao, null);
        }

        /// <summary>
        /// Seta os parâmetros de auditoria na sessão da conexão (Oracle), dentro da transação dada.
        /// </summary>
        public void SetarParametrosAuditoriaOracle(string idEmpresa, string idUsuario, string siglaModulo, string host, string url,
                                                   string flag, OracleConnection cnx, int codigo, OracleTransaction tran)
        {
            Setar(idEmpresa, idUsuario, siglaModulo, host, url, flag, codigo, cnx.Conexao, tran == null ? null : tran.Transacao);
        }

        /// <summary>
        /// Um só comando: set_config(chave, valor, false) vale para a sessão (desfeito se a transação
        /// em curso for desfeita). Valor nulo vai como texto vazio.
        /// </summary>
        private static void Setar(string idEmpresa, string idUsuario, string siglaModulo, string host, string url,
                                  string flag, int codigo, NpgsqlConnection cnx, NpgsqlTransaction tran)
        {
            const string sql = "SELECT set_config('auditoria.idempresa', @idempresa, false), "
                             + "set_config('auditoria.idusuario', @idusuario, false), "
                             + "set_config('auditoria.siglamodulo', @siglamodulo, false), "
                             + "set_config('auditoria.host', @host, false), "
                             + "set_config('auditoria.url', @url, false), "
                             + "set_config('auditoria.flag', @flag, false), "
                             + "set_config('auditoria.codigo', @codigo, false)";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, cnx, tran))
            {
                cmd.Parameters.Add(new NpgsqlParameter("idempresa", NpgsqlDbType.Text) { Value = idEmpresa ?? string.Empty });
                cmd.Parameters.Add(new NpgsqlParameter("idusuario", NpgsqlDbType.Text) { Value = idUsuario ?? string.Empty });
                cmd.Parameters.Add(new NpgsqlParameter("siglamodulo", NpgsqlDbType.Text) { Value = siglaModulo ?? string.Empty });
                cmd.Parameters.Add(new NpgsqlParameter("host", NpgsqlDbType.Text) { Value = host ?? string.Empty });
                cmd.Parameters.Add(new NpgsqlParameter("url", NpgsqlDbType.Text) { Value = url ?? string.Empty });
                cmd.Parameters.Add(new NpgsqlParameter("flag", NpgsqlDbType.Text) { Value = flag ?? string.Empty });
                cmd.Parameters.Add(new NpgsqlParameter("codigo", NpgsqlDbType.Text) { Value = codigo.ToString() });
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
