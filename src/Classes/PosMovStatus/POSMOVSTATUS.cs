/*
 * Reads, lists, deletes and saves status records of the POSMOVSTATUS table over OleDb, using the
 * connection string named "ConnectionString". The lookup builds a three-field filter for
 * READ.Pesquisar, and the dropdown list is built from that lookup. Deletes and saves follow one
 * pattern: open the connection, set audit parameters on it, begin a transaction, hand the row to
 * Utilitarios.Gravar, then commit, or roll back on failure. Errors are rethrown as a new Exception
 * that carries only the original message.
 */
using ControleAcesso.Classes.Auditoria;
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Classes;

namespace RedeVendaPos.Classes.PosMovStatus
{
	public class POSMOVSTATUS
	{
		public DsPOSMOVSTATUS.POSMOVSTATUSDataTable GetPOSMovStatus(string idMovStatus, string descricao, string situacao)
		{
			string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
			try
			{
				using (DsPOSMOVSTATUS.POSMOVSTATUSDataTable dt = new DsPOSMOVSTATUS.POSMOVSTATUSDataTable())
				{
					// Three filters: the id matched exactly as a decimal, the description matched
					// by "contains" as a string, and situacao matched exactly as a decimal.
					READ.CamposPesq2 camposPesq = new READ.CamposPesq2(3);
					camposPesq.ListaCampos[0].NomeCampo = "MS.IDMOVSTATUS";
					camposPesq.ListaCampos[0].NomeParametro = "idmovstatus";
					camposPesq.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
					camposPesq.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
					camposPesq.ListaCampos[0].ValorPesquisa = idMovStatus;
					camposPesq.ListaCampos[1].NomeCampo = "MS.DESCRICAO";
					camposPesq.ListaCampos[1].NomeParametro = "descricao";
					camposPesq.ListaCampos[1].TipoCampo = READ.DomTipoCampo.stringCampo;
					camposPesq.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.contem;
					camposPesq.ListaCampos[1].ValorPesquisa = descricao;
					camposPesq.ListaCampos[2].NomeCampo = "MS.SITUACAO";
					camposPesq.ListaCampos[2].NomeParametro = "situacao";
					camposPesq.ListaCampos[2].TipoCampo = READ.DomTipoCampo.decimalCampo;
					camposPesq.ListaCampos[2].TipoPesquisa = READ.DomTipoPesq.igualA;
					camposPesq.ListaCampos[2].ValorPesquisa = situacao;
					// Queries table POSMOVSTATUS under alias MS, selects the three columns and
					// orders the rows by description.
					READ.Pesquisar(dt, "POSMOVSTATUS MS", camposPesq, "MS.IDMOVSTATUS, MS.DESCRICAO, MS.SITUACAO", "MS.DESCRICAO", null, connectionString);
					return dt;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		public ListItem[] GetListaPOSMovStatus(string idMovStatus, string nome, string situacao)
		{
			try
			{
				// Passes IDMOVSTATUS and DESCRICAO as the column names for the list items.
				return Utilitarios.MontaListaDropDown(GetPOSMovStatus(idMovStatus, nome, situacao), "IDMOVSTATUS", "DESCRICAO");
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}


		public void Excluir(DsPOSMOVSTATUS.POSMOVSTATUSRow dr, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, string hostname, string urlPagina)
		{
			string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
			try
			{
				using (OleDbConnection con = new OleDbConnection(connectionString))
				{
					OleDbTransaction tr = null;
					try
					{
						con.Open();
						// Audit parameters are set on the open connection before the transaction
						// begins, here with functionality id 13.
						new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada, idUsuarioLogado, siglaModulo, hostname, urlPagina, "s", con, 13);
						tr = con.BeginTransaction();
						Utilitarios.Gravar(null, dr, AcoesPagina.Excluir, con, tr);
						tr.Commit();
					}
					catch (Exception ex)
					{
						// tr is still null if opening the connection or setting audit parameters
						// failed, so there is nothing to roll back.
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

		public void Gravar(Page pagina, string idEmpresaLogada, string idUsuarioLogado, string siglaModulo, AcoesPagina acao, ref string msg)
		{
			string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
			DsPOSMOVSTATUS.POSMOVSTATUSDataTable dt = new DsPOSMOVSTATUS.POSMOVSTATUSDataTable();
			DataRow dataRow = dt.NewRow();
			// A non-empty message stops the save before any connection opens; the caller reads it
			// through msg.
			msg = Utilitarios.ValidaPreenchimento(pagina, dataRow);
			if (msg != String.Empty)
				return;
			using (OleDbConnection con = new OleDbConnection(connectionString))
			{
				OleDbTransaction tr = null;
				try
				{
					con.Open();
					int idFuncionalidade = 4;
					// Host name and URL come from the page request, whereas Excluir receives them
					// as arguments.
					new AUDITORIA().SetarParametrosAuditoria(idEmpresaLogada.ToString(), idUsuarioLogado.ToString(), siglaModulo, pagina.Request.UserHostName, pagina.Request.Url.ToString(), "s", con, idFuncionalidade);
					tr = con.BeginTransaction();
					// The given action selects the operation; the page is passed here, while
					// Excluir passes null.
					Utilitarios.Gravar(pagina, dataRow, acao, con, tr);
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
