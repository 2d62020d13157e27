using System;
using System.Data;
using System.Web.UI;
using System.Configuration;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using Utils.Classes;
using static Utils.Classes.READ;
using ControleAcesso.Classes.Auditoria;

namespace RedeVendaPos.Classes.PosLocalTipo
{
    /// <summary>
    /// Reads location types and writes them. Every write uses its own connection and a single
    /// transaction.
    /// </summary>
    public class POSLOCALTIPO
    {
        #region Leitura
        /// <summary>
        /// Encontra os registros do tipo do banco de dados
        /// </summary>
        /// <param name="idLocalTipo">String = IDLOCALTIPO para pesquisa</param>
        /// <param name="nome">String = NOME para pesquisa</param>
        /// <param name="situacao">String = SITUACAO para pesquisa</param>
        /// <returns></returns>
        public DsPOSLOCALTIPO.POSLOCALTIPODataTable GetPOSLocalTipo(string idLocalTipo, string nome, string situacao)
        {
            try
            {
                //Pesquisa os registros no banco de dados
                using (DsPOSLOCALTIPO.POSLOCALTIPODataTable dt = new DsPOSLOCALTIPO.POSLOCALTIPODataTable())
                {
                    //Popula a estrutura de campos para pesquisa
                    CamposPesq2 campos = new CamposPesq2(3);
                    // Each entry pairs a column with a parameter name and a match rule. The id and
                    // status are compared for equality as numbers, and the name is matched with
                    // LIKE.
                    campos.ListaCampos[0].NomeCampo = "LT.IDLOCALTIPO";
                    campos.ListaCampos[0].NomeParametro = "idlocaltipo";
                    campos.ListaCampos[0].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idLocalTipo;
                    campos.ListaCampos[1].NomeCampo = "LT.NOME";
                    campos.ListaCampos[1].NomeParametro = "nome";
                    campos.ListaCampos[1].TipoCampo = DomTipoCampo.stringCampo;
                    campos.ListaCampos[1].TipoPesquisa = DomTipoPesq.contem;
                    campos.ListaCampos[1].ValorPesquisa = nome;
                    campos.ListaCampos[2].NomeCampo = "LT.SITUACAO";
                    campos.ListaCampos[2].NomeParametro = "situacao";
                    campos.ListaCampos[2].TipoCampo = DomTipoCampo.decimalCampo;
                    campos.ListaCampos[2].TipoPesquisa = DomTipoPesq.igualA;
                    campos.ListaCampos[2].ValorPesquisa = situacao;

                    //Pesquisa os registro
                    Pesquisar(dt,
                              "POSLOCALTIPO LT",
                              campos,
                              "LT.IDLOCALTIPO, LT.NOME, LT.SITUACAO",
                              "LT.NOME",
                              null,
                              ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    //Retorna o datatable com os dados encontrados
                    return dt;
                }
            }
            catch (Exception erro)
            {
                // Only the message is carried into the new exception, so callers get a plain
                // Exception whatever the original type was.
                throw new Exception(erro.Message);
            }
        }

        /// <summary>
        /// Encontra os registros do tipo do banco de dados
        /// </summary>
        /// <param name="idLocalTipo">String = IDLOCALTIPO para pesquisa</param>
        /// <param name="nome">String = NOME para pesquisa</param>
        /// <param name="situacao">String = SITUACAO para pesquisa</param>
        /// <returns></returns>
        public ListItem[] GetListaPOSLocalTipo(string idLocalTipo, string nome, string situacao)
        {
            try
            {
                // The dropdown uses IDLOCALTIPO as the item value and NOME as the visible text, in
                // the order returned by the search, which sorts by name.
                return Utilitarios.MontaListaDropDown(GetPOSLocalTipo(idLocalTipo, nome, situacao),
                                                      "IDLOCALTIPO",
                                                      "NOME");
            }
            catch (Exception erro)
            {
                throw new Exception(erro.Message);
            }
        }
        #endregion

        #region Ações
        /// <summary>
        /// Exclui o registro do banco de dados
        /// </summary>
        /// <param name="dr">DataRow = Linha de um datatable com os dados para exclusão</param>
        /// <param name="idEmpresaLogada">String = Id da empresa que está logada</param>
        /// <param name="idUsuarioLogado">String = Id do usuário que está logado</param>
        /// <param name="siglaModulo">String = Sigla td módulo que está no Web.Config</param>
        /// <param name="hostname">String = Nome do host de quem está acessando (url completa)</param>
        /// <param name="urlPagina">URL completa da página que está realizando a exclusão</param>
        public void Excluir(DsPOSLOCALTIPO.POSLOCALTIPORow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
        {
            try
            {
                // The connection is disposed when this block ends, including after a rollback and
                // rethrow.
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    //Estrutura do comando de banco
                    OleDbTransaction TRAN = null;

                    try
                    {
                        conn.Open();

                        //Seta os parâmetros de auditoria
                        int acaoAcessada = (int)AcoesPagina.Incluir;
                        AUDITORIA auditoria = new AUDITORIA();
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", conn, acaoAcessada);

                        // The transaction begins only after the audit parameters are set on the
                        // open connection, so that setup runs outside the transaction and is not
                        // undone if the delete is rolled back.
                        TRAN = conn.BeginTransaction();
                        // A null page is passed because the row to delete already holds the key,
                        // and the action is fixed to Excluir regardless of the caller.
                        Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, conn, TRAN);
                        TRAN.Commit();
                    }
                    catch (Exception ex)
                    {
                        // TRAN stays null if Open, the audit setup or BeginTransaction fails; in
                        // that case nothing has been written and there is nothing to roll back.
                        if (TRAN != null)
                            TRAN.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
            catch (Exception erro)
            {
                throw new Exception(erro.Message);
            }
        }

        /// <summary>
        /// Grava os dados na tabela
        /// </summary>
        /// <param name="pagina">Pagina = Página que contém os para insert ou delete de registro</param>
        /// <param name="idEmpresaLogada">String = Id da empresa que está logada</param>
        /// <param name="idUsuarioLogado">String = Id do usuário que está logado</param>
        /// <param name="siglaModulo">String = Sigla td módulo que está no Web.Config</param>
        /// <param name="acao">Acao = objeto com o recurso da página que está realizando a ação</param>
        /// <param name="msg">String = Recebe a mensagem de validação se tiver com erro de preenchimento</param>
        public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
        {
            DsPOSLOCALTIPO.POSLOCALTIPODataTable dt = new DsPOSLOCALTIPO.POSLOCALTIPODataTable();
            // The row is created from the typed table, so it has the POSLOCALTIPO columns that
            // ValidaPreenchimento fills from the page controls.
            DataRow dr = dt.NewRow();

            //Desmonta a tela e preenche a linha de um datatable acima
            msg = Utilitarios.ValidaPreenchimento(pagina, dr);
            // An empty message means every field passed validation; otherwise no connection is
            // opened and the caller reads the reason from msg.
            if (msg == string.Empty)
            {
                //Executa o insert ou delete no banco
                using (OleDbConnection conn = new OleDbConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
                {
                    //Estrutura do comando de banco
                    OleDbTransaction TRAN = null;

                    try
                    {
                        conn.Open();

                        //Seta os parâmetros de auditoria
                        int acaoAcessada = (int)AcoesPagina.Incluir;
                        AUDITORIA auditoria = new AUDITORIA();
                        // The host and URL come from the current request of the page, so a page
                        // with a live request is required.
                        auditoria.SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", conn, acaoAcessada);

                        // The transaction starts after the audit parameters are set, so only the
                        // write from Utilitarios.Gravar is committed or rolled back as one unit.
                        TRAN = conn.BeginTransaction();
                        // The same row filled from the page is written using the action chosen by
                        // the caller, inside the open transaction.
                        Utilitarios.Gravar(pagina, dr, acao, conn, TRAN);
                        TRAN.Commit();
                    }
                    catch (Exception ex)
                    {
                        // TRAN is null when the failure happened before BeginTransaction, so
                        // Rollback runs only once a transaction exists.
                        if (TRAN != null)
                            TRAN.Rollback();
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        #endregion
    }
}
