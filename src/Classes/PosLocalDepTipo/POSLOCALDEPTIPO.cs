/*
 * Reads the links between POS locations and department types, and saves changes to them.
 * GetPOSLocalDepTipo filters the link table on location and type id, joins each row to its
 * location and its type to add their names, and returns the rows ordered by location name, then
 * type name. GetListaPOSDepTipoByLocal turns that result into drop-down items of type ids and
 * names. Gravar passes a table to the shared save routine on the caller's connection and
 * transaction.
 */
using System;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using Utils.Classes;
using RedeVendaPos.Classes.PosLocalDepTipo;

namespace RedeVendaPos.Classes.PosLocalDepTipo
{
    public class POSLOCALDEPTIPO
    {
        public DsPOSLOCALDEPTIPO.POSLOCALDEPTIPODataTable GetPOSLocalDepTipo(string idLocal, string idDepTipo)
        {
            try
            {
                using (DsPOSLOCALDEPTIPO.POSLOCALDEPTIPODataTable dt = new DsPOSLOCALDEPTIPO.POSLOCALDEPTIPODataTable())
                {
                    // Both filters are exact matches on numeric columns, and each binds its string
                    // value through the parameter name given here.
                    READ.CamposPesq2 campos = new READ.CamposPesq2(5);
                    campos.ListaCampos[0].NomeCampo = "LDT.IDLOCAL";
                    campos.ListaCampos[0].NomeParametro = "idlocal";
                    campos.ListaCampos[0].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[0].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[0].ValorPesquisa = idLocal;
                    campos.ListaCampos[1].NomeCampo = "LDT.IDDEPTIPO";
                    campos.ListaCampos[1].NomeParametro = "iddeptipo";
                    campos.ListaCampos[1].TipoCampo = READ.DomTipoCampo.decimalCampo;
                    campos.ListaCampos[1].TipoPesquisa = READ.DomTipoPesq.igualA;
                    campos.ListaCampos[1].ValorPesquisa = idDepTipo;

                    StringBuilder sCampos = new StringBuilder();
                    StringBuilder sFrom = new StringBuilder();

                    // KEYFIELD joins the two ids as text with a dash, so location 7 with type 15
                    // gives "7-15", apart from location 71 with type 5.
                    sCampos.Append("LDT.IDLOCAL, LDT.IDDEPTIPO, L.NOME AS NMLOCAL, DT.NOME AS NMDEPTIPO, TO_CHAR(LDT.IDLOCAL) || '-' || TO_CHAR(LDT.IDDEPTIPO) AS KEYFIELD ");
                    sFrom.Append("POSLOCALDEPTIPO LDT ");
                    sFrom.Append("INNER JOIN POSLOCAL L ON LDT.IDLOCAL = L.IDLOCAL ");
                    sFrom.Append("INNER JOIN POSDEPTIPO DT ON LDT.IDDEPTIPO = DT.IDDEPTIPO ");

                    // Pesquisar fills dt with the selected columns, sorted by L.NOME and then
                    // DT.NOME. The connection string named "ConnectionString" is read from
                    // configuration on each call.
                    READ.Pesquisar(dt, sFrom.ToString(), campos, sCampos.ToString(),
                                "L.NOME, DT.NOME", null,
                                ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);

                    return dt;
                }
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        public ListItem[] GetListaPOSDepTipoByLocal(string idLocal)
        {
            try
            {
                // No type id is passed here, so only the location filter gets a value. Each item
                // takes its value from IDDEPTIPO and its text from NMDEPTIPO.
                return Utilitarios.MontaListaDropDown(GetPOSLocalDepTipo(idLocal, null), "IDDEPTIPO", "NMDEPTIPO");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public void Gravar(DataTable dt, OracleConnection cnx, OracleTransaction tran)
        {
            try
            {
                // The write runs on the caller's cnx and tran, so it can be grouped with the
                // caller's other writes in that transaction.
                Utilitarios.Gravar(dt, cnx, tran, false);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
