/*
 * Checks the database function that counts the days two date ranges share. It then builds an
 * invoice, a line and a cost item saved under that line, saves a cost centre under the item
 * through CNT_FPIC, and reads the item's list of cost centres.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// A cost centre of an invoice line's cost item ("Imputazioni" of CNT_FPIM, form CNT_FPIC) on the first site, and the
    /// schema's dbo.ERP_GES_GGINTERSEZ2P that its save's statement calls.
    /// </summary>
    [Collection("Database")]
    public class CostCentreSplitTests : IClassFixture<FirstSite>
    {
        private readonly FirstSite ourSite;

        public CostCentreSplitTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        [Fact]
        public void TheDaysInCommon_OfOverlappingPeriods_BothEndsCounted_AndNoneOfSeparateOnes()
        {
            // Each call measures the first two dates against 1 to 31 March 2024. 10 March to 15
            // April overlaps it on 10 to 31 March, 22 days with both ends counted. 1 February to 1
            // March shares one day, and February alone shares none.
            Assert.Equal("22|1|0", string.Join("|", Db.Read("SELECT dbo.ERP_GES_GGINTERSEZ2P(@A, @B, @C, @D), dbo.ERP_GES_GGINTERSEZ2P(@E, @C, @C, @D), dbo.ERP_GES_GGINTERSEZ2P(@E, @F, @C, @D)",
                "@A", new DateTime(2024, 3, 10), "@B", new DateTime(2024, 4, 15), "@C", new DateTime(2024, 3, 1), "@D", new DateTime(2024, 3, 31),
                "@E", new DateTime(2024, 2, 1), "@F", new DateTime(2024, 2, 29)).Rows[0].ItemArray));
        }

        [Fact]
        public void ACostCentreSavedUnderACostItemOfALine_IsListedWithItsAmount()
        {
            // A random suffix gives each run's invoice a number of its own.
            string anInvoice = Db.Insert("MDL_CNT_FPAS", "FORNID___UID", "5EED0033-0000-0000-0000-000000000004", "NUMERO___TXG", "FT-" + Db.NewId().Substring(0, 8), "DATA_____DTC", new DateTime(2024, 3, 15), "TIPODOCM_TXC", "TD01");
            Db.MasterRecord(anInvoice, "MDL_CNT_FPAS");
            // Taxable 125 and VAT 27.50 add up to 152.50, and the line covers 1 to 31 March 2024.
            string aLine = Db.Insert("MDL_CNT_FPRG", "FPASID___UID", anInvoice, "NUMERO___ING", 1L, "IMPONTOT_IMP", 125m, "IVATOTAL_IMP", 27.50m, "DATAINRF_DTC", new DateTime(2024, 3, 1), "DATAFNRF_DTC", new DateTime(2024, 3, 31));
            Db.MasterRecord(aLine, "MDL_CNT_FPRG");
            string anItem = ourSite.Account.Save("CNT_FPIM", "", aLine, "FPRGID___UID", "CVOCID___UID", Db.Insert("MDL_CNT_CVOC", "CODICE___TXC", "CV-49", "NOME_____TXG", "Servizi", "ATTIVO___SNG", true));
            string aCentre = Db.Insert("MDL_GES_CNCO", "CODICE___TXC", "CC-49", "NOME_____TXG", "Amministrazione", "ATTIVO___SNG", true);

            dynamic aSaved = new JavaScriptSerializer().DeserializeObject(ourSite.Account.SaveForm("CNT_FPIC", "", anItem, "IDFPIM___UID", "IDCNCO___UID", aCentre));
            Assert.True(aSaved["resultLevel"] == 1, (string)aSaved["message"]);
            // Only the centre was posted, and the row shows 152,50, which is the line's 125 plus
            // its 27,50.
            Assert.Equal("CC-49|Amministrazione|152,50", string.Join("|", ourSite.Account.Page("CNT_FPIM", "datalist_fpic", anItem).Single().Skip(1).Take(3)));
        }
    }
}
