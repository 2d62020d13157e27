using System.Configuration;
using System.Data.OracleClient;
using RedeVendaPos.Classes.PosLocalDepTipo;
using Xunit;

namespace RedeVendaPos.Tests
{
    /// <summary>
    /// As classes de dados do módulo contra o banco local (scripts/db.sh o recria a cada rodada).
    /// </summary>
    public class DadosTests
    {
        private static OracleConnection Conectar()
        {
            OracleConnection cnx = new OracleConnection(ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString);
            cnx.Open();
            return cnx;
        }

        [Fact]
        public void LocalDepTipo_GravaEPesquisa()
        {
            POSLOCALDEPTIPO classe = new POSLOCALDEPTIPO();
            DsPOSLOCALDEPTIPO.POSLOCALDEPTIPODataTable dt = classe.GetPOSLocalDepTipo("2", null);
            Assert.Single(dt);
            Assert.Equal("LOJA PAULISTA", dt[0].NMLOCAL);

            DsPOSLOCALDEPTIPO.POSLOCALDEPTIPORow novo = dt.NewPOSLOCALDEPTIPORow();
            novo.IDLOCAL = 2;
            novo.IDDEPTIPO = 2;
            dt.AddPOSLOCALDEPTIPORow(novo);
            using (OracleConnection cnx = Conectar())
            {
                OracleTransaction tran = cnx.BeginTransaction();
                classe.Gravar(dt, cnx, tran);
                tran.Commit();
            }

            Assert.Equal(new[] { "CAIXA", "TESOURARIA" }, new[] { classe.GetPOSLocalDepTipo("2", null)[0].NMDEPTIPO, classe.GetPOSLocalDepTipo("2", null)[1].NMDEPTIPO });
            Assert.Equal("22", classe.GetPOSLocalDepTipo("2", "2")[0].KEYFIELD);
        }
    }
}
