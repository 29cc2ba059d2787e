using System.Globalization;
using System.Linq;
using System.Threading;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// A document's values (DMS_VADC, the "Valori" of DMS_GSDC): the form shows only the input of the field's type, and the
    /// document's list shows a value saved as the page saves it by that type.
    /// </summary>
    [Collection("Database")]
    public class DocumentValuesTests : IClassFixture<FirstSite>
    {
        private readonly FirstSite ourSite;

        public DocumentValuesTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        [Fact]
        public void TheFormShowsOnlyTheInputOfTheFieldsType()
        {
            CustomFormTests.RunClientScript("documentvalues.js");
        }

        [Fact]
        public void ADateValue_IsListedAsThatDate()
        {
            var aClass = Db.Row("SYS_DMS_CLDC", new { CODICE___TXG = "CONTR", NOME_____TXG = "Contratti", ATTIVA___SNG = true });
            Db.MasterRecord(aClass, "SYS_DMS_CLDC");
            var aType = Db.Row("SYS_DMS_TCMP", new { CODICE___ING = 5L, NOME_____TXG = "Data" });
            var aField = Db.Row("SYS_DMS_CMPO", new { IDCLADOC_UID = aClass, IDTIPCAM_UID = aType, NOME_____TXG = "Scadenza", CARDINAL_TXC = "0N", POSIZ____ING = 1L });
            string aDocument = ourSite.Account.Save("DMS_GSDC", "", aClass.ToString(), "IDCLADOC_UID");
            string aValue = ourSite.Account.Save("DMS_VADC", "", aDocument, "IDGESDOC_UID", "IDCAMPO__UID", aField.ToString().ToUpper(), "VALDATA__DTC", "31/12/2026");

            var aRow = ourSite.Account.Page("DMS_GSDC", "datalist_vadc", aDocument).Single(r => r[0].ToUpper() == aValue);
            Assert.Equal(new[] { "Scadenza", "31/12/2026" }, aRow.Skip(1).Take(2));
        }
    }
}
