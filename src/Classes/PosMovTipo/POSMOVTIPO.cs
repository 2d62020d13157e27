/*
 * Reads and writes POSMOVTIPO records over an OLE DB connection, using the connection string named
 * "ConnectionString". GetPOSMovTipo builds a three-field filter and passes it to Pesquisar, and
 * GetListaPOSMovTipo turns that result into dropdown items. Excluir and Gravar follow the same
 * order of steps: open the connection, set audit parameters on it, begin a transaction, call
 * Utilitarios.Gravar inside it, then commit, or roll back on failure. Gravar first validates the
 * page input into a new row and touches the database only if validation returns an empty message.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;

using static Utils.Classes.READ;
using Utils.Classes;
using ControleAcesso.Classes.Auditoria;
using System.Configuration;

namespace RedeVendaPos.Classes.PosMovTipo
{
    public class POSMOVTIPO
    {
        /// <summary>
        /// Each argument becomes the search value of one filter field, and the results are sorted
        /// by description.
        /// </summary>
        public DsPOSMOVTIPO.POSMOVTIPODataTable GetPOSMovTipo(string idMovTipo, string descricao, string situacao)
        {
            try
            {
                using (DsPOSMOVTIPO.POSMOVTIPODataTable dt = new DsPOSMOVTIPO.POSMOVTIPODataTable())
                {
                    // There are three filter slots, so the indexes 0 to 2 used below must stay
                    // within this count.
                    CamposPesq2 campos = new CamposPesq2(3);
                    campos.ListaCampos[0].NomeCampo = "MT.IDMOVTIPO";
                    campos.ListaCampos[0].NomeParametro = "idmovtipo";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idMovTipo;

                    campos.ListaCampos[1].NomeCampo = "MT.DESCRICAO";
                    campos.ListaCampos[1].NomeParametro = "descricao";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    // Description uses a contains match while id and status use equality.
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = descricao;

                    campos.ListaCampos[2].NomeCampo = "MT.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    // The alias MT in "POSMOVTIPO MT" is what the MT.-prefixed field, column and
                    // order names refer to. The call passes null as the sixth argument.
                    Pesquisar(dt, "POSMOVTIPO MT", campos, "MT.IDMOVTIPO, MT.DESCRICAO, MT.SITUACAO", "MT.DESCRICAO", null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses the same filters as GetPOSMovTipo, so the items come back sorted by description,
        /// with IDMOVTIPO as the value and DESCRICAO as the text.
        /// </summary>
        public ListItem[] GetListaPOSMovTipo(string idMovTipo, string descricao, string situacao)
        {
            try
            {
                DataTable dt = GetPOSMovTipo(idMovTipo, descricao, situacao);
                return Utilitarios.MontaListaDropDown(dt, "IDMOVTIPO", "DESCRICAO");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the given row. Unlike Gravar, the caller passes in the hostname and page URL for
        /// auditing, and a null Page goes to Utilitarios.Gravar.
        /// </summary>
        public void Excluir(DsPOSMOVTIPO.POSMOVTIPORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction tr = null;

                    try
                    {
                        cn.Open();

                        int idFuncionalidade = 15;
                        // Runs on the open connection before BeginTransaction, so it is not part
                        // of the transaction that is committed or rolled back below.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", cn, idFuncionalidade);

                        tr = cn.BeginTransaction();
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, cn, tr);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // tr is still null if Open or the audit call failed, so a rollback happens
                        // only once a transaction has started.
                        if (tr != null)
                            tr.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// acao is passed straight to Utilitarios.Gravar to choose the operation. A non-empty
        /// validation message is returned through msg, and in that case nothing is written.
        /// </summary>
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsPOSMOVTIPO.POSMOVTIPODataTable dt = new DsPOSMOVTIPO.POSMOVTIPODataTable();
            DataRow dr = dt.NewRow();

            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            if (msg == string.Empty)
            {
                using (OleDbConnection cn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    OleDbTransaction tr = null;

                    try
                    {
                        cn.Open();

                        int idFuncionalidade = 15;
                        // Here the hostname and URL for the audit come from the current request of
                        // the page.
                        new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", cn, idFuncionalidade);

                        tr = cn.BeginTransaction();
                        Utilitarios.Gravar(pagina, dr, acao, cn, tr);
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tr != null)
                            tr.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
