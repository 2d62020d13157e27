/*
 * Fetches boleto rows linked to POS movements that match a movement type, status, agent and
 * location, filling a typed boleto DataTable. The method builds a four-entry filter list over
 * POSMOV columns, a POSBOLETO column list and a join chain from POSBOLETO through POSMOVBOLETO to
 * POSMOV. It then hands these to Utils.Classes.READ.Pesquisar together with the "ConnectionString"
 * configuration entry.
 */
using System;
using System.Data.Common;
using System.Configuration;
using System.Text;
using static Utils.Classes.READ;
using RedeVendaPos.Classes.PosBoleto.DsPOSBOLETOTableAdapters;

namespace RedeVendaPos.Classes.PosBoleto
{
    public class POSBOLETO
    {
        public DsPOSBOLETO.POSBOLETODataTable GetPOSBoleto(string idMovTipo, string idMovStatus,  string idAgente, string idLocal)
        {
            try
            {
                using (DsPOSBOLETO.POSBOLETODataTable dt = new DsPOSBOLETO.POSBOLETODataTable())
                {
                    // Four filter slots, indexed 0 to 3, each compared with equality as a string
                    // against one argument; every filter targets POSMOV (PM) columns, not the
                    // boleto itself.
                    CamposPesq2 cpPesquisa = new CamposPesq2(4);
                    cpPesquisa.ListaCampos[0].NomeCampo      = "PM.IDMOVTIPO";
                    cpPesquisa.ListaCampos[0].NomeParametro  = "idMovTipo";
                    cpPesquisa.ListaCampos[0].TipoCampo      = DomTipoCampo.stringCampo;
                    cpPesquisa.ListaCampos[0].TipoPesquisa   = DomTipoPesq.igualA;
                    cpPesquisa.ListaCampos[0].ValorPesquisa  = idMovTipo;
                    cpPesquisa.ListaCampos[1].NomeCampo      = "PM.IDMOVSTATUS";
                    cpPesquisa.ListaCampos[1].NomeParametro  = "idMovStatus";
                    cpPesquisa.ListaCampos[1].TipoCampo      = DomTipoCampo.stringCampo;
                    cpPesquisa.ListaCampos[1].TipoPesquisa   = DomTipoPesq.igualA;
                    cpPesquisa.ListaCampos[1].ValorPesquisa  = idMovStatus;
                    cpPesquisa.ListaCampos[2].NomeCampo      = "PM.IDAGENTE";
                    cpPesquisa.ListaCampos[2].NomeParametro  = "idAgente";
                    cpPesquisa.ListaCampos[2].TipoCampo      = DomTipoCampo.stringCampo;
                    cpPesquisa.ListaCampos[2].TipoPesquisa   = DomTipoPesq.igualA;
                    cpPesquisa.ListaCampos[2].ValorPesquisa  = idAgente;
                    cpPesquisa.ListaCampos[3].NomeCampo      = "PM.IDLOCAL";
                    cpPesquisa.ListaCampos[3].NomeParametro  = "idLocal";
                    cpPesquisa.ListaCampos[3].TipoCampo      = DomTipoCampo.stringCampo;
                    cpPesquisa.ListaCampos[3].TipoPesquisa   = DomTipoPesq.igualA;
                    cpPesquisa.ListaCampos[3].ValorPesquisa  = idLocal;

                    StringBuilder strCampos = new StringBuilder();
                    StringBuilder strJoins = new StringBuilder();

                    // Only POSBOLETO columns are selected, so the joined tables serve purely for
                    // filtering.
                    strCampos.AppendLine("PB.IDBOLETO, PB.IDAGENTE, PB.DATAEMISSAO, PB.DATAVENCTO, PB.VALOR, PB.VALORCOMISSAO, PB.NOSSONUMERO, PB.NUMERODOC, PB.IDINTEGRACAO, PB.PAGO, PB.VALORPAGO, PB.DATAPAGTO, PB.DATAHORA ");

                    strJoins.AppendLine("POSBOLETO PB ");
                    // Inner joins drop boletos with no linked movement, and a boleto linked to
                    // several matching movements can come back once per link.
                    strJoins.AppendLine("INNER JOIN POSMOVBOLETO PMB ON PB.IDBOLETO = PMB.IDBOLETO ");
                    strJoins.AppendLine("INNER JOIN POSMOV PM ON PMB.IDMOV = PM.IDMOV ");

                    // A missing "ConnectionString" entry makes the indexer return null, so reading
                    // ConnectionString throws and lands in the catch below.
                    Utils.Classes.READ.Pesquisar(dt, strJoins.ToString(), cpPesquisa, strCampos.ToString(), "PB.DATAEMISSAO",null, ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
                    return dt;
                }
            }
            catch (Exception e)
            {
                // Only the message survives; the original exception type and stack trace are
                // replaced by a plain Exception.
                throw new Exception(e.Message);
            }
        }
    }
}
