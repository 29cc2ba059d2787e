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
    /// The forms CNT_FOAT (a supplier's ATECO code, from "Attestati") and DMS_FADO (a document filed in a file, from the
    /// document's "Fascicoli") on the first site, saved as the pages post them, and the lists that show them.
    /// </summary>
    [Collection("Database")]
    public class SupplierCodesAndFilesTests : IClassFixture<FirstSite>
    {
        private const string ATECO = "A7EC0000-0000-0000-0000-000000000003";
        private readonly FirstSite ourSite;

        public SupplierCodesAndFilesTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>A form opened on a record as the page opens it: its title.</summary>
        private string Title(string theController, string theRecordId, string theParentId, string theParentField) =>
            (string)((dynamic)new JavaScriptSerializer().DeserializeObject(ourSite.Account.Post(theController, "TELNEREXPrepareForm", "BELTEVAN_RECORD_ID", theRecordId,
                "BELTEVAN_PARENT_RECORD_ID", theParentId, "BELTEVAN_PARENT_FIELD", theParentField, "BELTEVAN_CUSTOM_DATA", "")))["data"][2];

        /// <summary>A new record saved as the page saves it (Account.Save); its id, or the message.</summary>
        private string New(string theController, string theParentId, string theParentField, params string[] theFieldsAndValues) =>
            ourSite.Account.Save(theController, "", theParentId, theParentField, theFieldsAndValues);

        /// <summary>The row of theId in a list's first page, its shown cells (no id, no row number); "" when absent.</summary>
        private string Row(string theController, string theList, string theParentId, string theId) =>
            string.Join("|", ourSite.Account.Page(theController, theList, theParentId).Where(r => r[0].Equals(theId, StringComparison.OrdinalIgnoreCase)).Select(r => string.Join("|", r.Skip(1).Take(r.Length - 2))));

        [Fact]
        public void AnAtecoCode_AddedFromAttestati_IsListedAndDeleted_AndAnEmptyOkIsRefused()
        {
            if (Db.Read("SELECT 1 FROM MDL_CNT_ATEC WHERE ID_______RGD = @P", "@P", ATECO).Rows.Count == 0)
            {
                Db.Row("MDL_CNT_ATES", new { ID_______RGD = "A7EC0000-0000-0000-0000-000000000001", ATTIVA___SNG = true, CODICE___TXC = "J", TITOLO___TXG = "Servizi di informazione e comunicazione" });
                Db.Row("MDL_CNT_ATEC", new { ID_______RGD = ATECO, IDATES___UID = "A7EC0000-0000-0000-0000-000000000001", ATTIVO___SNG = true,
                    TITOLO___TXG = "Produzione di software non connesso all'edizione", DIVISION_TXC = "62", GRUPPO___TXC = "0", CLASSE___TXC = "1" });
                Db.MasterRecord(ATECO, "MDL_CNT_ATEC");
            }
            Assert.Equal("Inserire un valore per il campo \"Id Codice ATECO\"", New("CNT_FOAT", "", ""));
            string anId = New("CNT_FOAT", "", "", "IDATEC___UID", ATECO);

            Assert.Equal("62.01|Produzione di software non connesso all'edizione|5eed0033-0000-0000-0000-000000000004", Row("CNT", "FOATA_datalist", "", anId));
            Assert.Equal("Codice ATECO", Title("CNT_FOAT", anId, "", ""));
            Assert.Contains("\"resultLevel\":1", ourSite.Account.Post("CNT", "TELNEREXDeleteRecord", "BELTEVAN_DATALIST_NAME", "FOATA_datalist", "BELTEVAN_RECORD_ID", anId, "BELTEVAN_PARENT_RECORD_ID", ""));
            Assert.Equal("", Row("CNT", "FOATA_datalist", "", anId));
        }

        [Fact]
        public void ADocument_FiledInAFileFromItsForm_IsListedThere_AndCountsInTheFile()
        {
            string aCode = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string aTitle = New("DMS_TITL", "", "", "CODICE___TXG", aCode, "NOME_____TXG", "Amministrazione");
            string aFile = New("DMS_FASC", aTitle, "IDTITOLO_UID", "CODICE___TXG", "FORN-2024", "DESCRIZ__TXG", "Contratti fornitori 2024");
            Guid aClass = Db.Row("SYS_DMS_CLDC", new { CODICE___TXG = "CONTR", NOME_____TXG = "Contratti", ATTIVA___SNG = true });
            Db.MasterRecord(aClass, "SYS_DMS_CLDC");
            string aDocument = New("DMS_GSDC", aClass.ToString(), "IDCLADOC_UID");

            string aFiling = New("DMS_FADO", aDocument, "IDDOCUM__UID", "IDFASCIC_UID", aFile);
            Assert.StartsWith(aCode + "|FORN-2024|Contratti fornitori 2024|1|", Row("DMS_GSDC", "datalist_fado", aDocument, aFiling));
            Assert.Equal("1", ourSite.Account.Page("DMS_TITL", "datalist_fasc", aTitle).Single()[5]);
            Assert.Equal("Archiviazione nel Fascicolo", Title("DMS_FADO", aFiling, aDocument, "IDDOCUM__UID"));
            // the entity's check: a position taken in the file is refused
            Assert.Equal("Attenzione! Posizione del Documento nel Fascicolo non assegnabile in quanto già presente.",
                New("DMS_FADO", aDocument, "IDDOCUM__UID", "IDFASCIC_UID", aFile, "POSIZION_ING", "1"));
        }
    }
}
