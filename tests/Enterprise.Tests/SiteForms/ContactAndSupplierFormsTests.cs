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
    /// Contact persons (SEG_CONTP) and a supplier's documents and questionnaire (CNT_FODO, CNT_FORQ) on the first site,
    /// with the README's rows (the supplier's under other ids: the test turns its profile off after), each form saved with
    /// the values the client script posts (every field's, those the user can't edit too: client/saveform.js checks
    /// the script does so).
    /// </summary>
    [Collection("Database")]
    public class ContactAndSupplierFormsTests : IClassFixture<FirstSite>
    {
        private const string COMPANY = "5EED0033-0000-0000-0000-000000000001", SUPPLIER = "5eed0033-0000-0000-0000-000000000004";
        private readonly FirstSite ourSite;

        public ContactAndSupplierFormsTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        private static string Id(string thePrefix, int theNumber) => thePrefix + "0000-0000-0000-0000-" + theNumber.ToString("D12");

        private static dynamic Json(string theText) => new JavaScriptSerializer().DeserializeObject(theText);

        /// <summary>A form on the record (or new) saved as the client script saves it (Account.SaveForm); the answer.</summary>
        private dynamic Save(string theForm, string theRecordId, params string[] theFieldsAndValues) => Json(ourSite.Account.SaveForm(theForm, theRecordId, "", "", theFieldsAndValues));

        [Fact]
        public void FormSave_PostsTheFieldsTheUserCannotEdit()
        {
            CustomFormTests.RunClientScript("saveform.js");
        }

        [Fact]
        public void ANewContactPerson_IsSavedWithItsRelationshipToTheCompany_AndAHomonymIsRefused()
        {
            if (Db.Read("SELECT 1 FROM MDL_SEG_PRCL WHERE ID_______RGD = @P", "@P", Id("C0A7", 1)).Rows.Count == 0)
            {
                Db.Row("MDL_SEG_PRCL", new { ID_______RGD = Id("C0A7", 1), NOME_____TXG = "Personale aziendale" });
                Db.Row("MDL_SEG_PRRU", new { ID_______RGD = Id("C0A7", 2), IDPRCL___UID = Id("C0A7", 1), IDRUOL___UID = "5EED0000-0000-0000-0000-000000000007" });
                Db.Row("MDL_SEG_FUNZ", new { ID_______RGD = Id("C0A7", 3), NOME_____TXG = "Responsabile acquisti", ABBREV___TXC = "RACQ" });
                Db.Row("MDL_SEG_PRFU", new { ID_______RGD = Id("C0A7", 4), IDPRCL___UID = Id("C0A7", 1), IDFUNZ___UID = Id("C0A7", 3), UNIVOCA__SNG = false, POSIZION_ING = 1L });
            }
            string aName = "Luca " + Db.NewId().Substring(0, 8);
            string[] myPerson = { "PERSCOGN_COG", "Bianchi", "PERSNOME_NOM", aName, "CONTATTO_EMAIL", "luca.bianchi@example.com", "CONTATTO_MOBILE", "3331234567",
                "IDPRCL___UID", Id("C0A7", 1), "IDFUNZ___UID", Id("C0A7", 3) };

            dynamic aSaved = Save("SEG_CONTP", "", myPerson);
            Assert.True(aSaved["resultLevel"] == 1, (string)aSaved["message"]);
            string anId = ((string)aSaved["data"][0]).ToLower();
            // the last column: created by the site's SEC user ("Inserita dal referente")
            Assert.Equal("Bianchi|" + aName + "||luca.bianchi@example.com|3331234567|No|Si", string.Join("|", ourSite.Account.Page("SEG", "datalist_contp").Single(r => r[0] == anId).Skip(1).Take(7)));
            Assert.Equal(COMPANY + "|" + Id("C0A7", 1) + "|" + Id("C0A7", 3), string.Join("|", Db.Read("SELECT IDAZIEND_UID, IDPRCL___UID, IDFUNZ___UID FROM MDL_SEG_RAPP WHERE IDPRIVAT_UID = @P", "@P", anId)
                .Rows.Cast<System.Data.DataRow>().Single().ItemArray.Select(v => v.ToString().ToUpper())));

            // the same surname and name again: refused by the check of the company's CRM contacts, nothing saved
            dynamic aRefused = Save("SEG_CONTP", "", myPerson);
            Assert.Equal(2, (int)aRefused["resultLevel"]);
            Assert.StartsWith("Non è possibile inserire i dati anagrafici indicati in quanto già presenti", (string)aRefused["message"]);
            Assert.Single(Db.Read("SELECT 1 FROM MDL_SEG_CONT WHERE PERSNOME_NOM = @P", "@P", aName).Rows.Cast<object>());
        }

        [Fact]
        public void ASupplierDocumentAndAnAnswer_SavedThroughTheirForms_AreListedWithTheSupplier()
        {
            string aType = Id("D0C1", 2), aQuestion = Id("D0C1", 7);
            if (Db.Read("SELECT 1 FROM MDL_CNT_PRDO WHERE ID_______RGD = @P", "@P", Id("D0C1", 1)).Rows.Count == 0)
            {
                Db.Row("MDL_CNT_PRDO", new { ID_______RGD = Id("D0C1", 1), ATTIVO___SNG = false, NOME_____TXG = "Fornitori italiani", ITALIA___SNG = true, COMUNIT__SNG = false, EXTRAUE__SNG = false, FORNSTRG_SNG = false, FORNNOST_SNG = true });
                Db.Row("MDL_CNT_TPDO", new { ID_______RGD = aType, ATTIVO___SNG = true, NOME_____TXG = "DURC", DURATAGG_ING = 120L });
                Db.Row("MDL_CNT_PRTP", new { ID_______RGD = Id("D0C1", 4), IDPRDO___UID = Id("D0C1", 1), IDTPDO___UID = aType, OBBLIGAT_SNG = false });
                Db.Row("MDL_CNT_QCAP", new { ID_______RGD = Id("D0C1", 6), POSIZION_ING = 1L, TITOLO___TXG = "Dati economici" });
                Db.Row("MDL_CNT_QCQS", new { ID_______RGD = aQuestion, IDQCAP___UID = Id("D0C1", 6), POSIZION_ING = 1L, DOMANDA__TXX = "Fatturato dell'ultimo esercizio", TIPO_____ING = 4L, NAADMIT__SNG = false });
                Db.Row("MDL_CNT_PRQS", new { ID_______RGD = Id("D0C1", 9), IDPRDO___UID = Id("D0C1", 1), IDQCQS___UID = aQuestion, OBBLIGAT_SNG = false });
                Db.MasterRecord(aType, "MDL_CNT_TPDO");
                Db.MasterRecord(aQuestion, "MDL_CNT_QCQS");
            }
            // the profile is active only here: every supplier is given the active profiles, and other tests' suppliers have none
            Db.Run("UPDATE MDL_CNT_PRDO SET ATTIVO___SNG = 1 WHERE ID_______RGD = @0; DELETE FROM MDL_CNT_FODO WHERE IDTPDO___UID = @1; DELETE FROM MDL_CNT_FORQ WHERE IDQCQS___UID = @2",
                Id("D0C1", 1), aType, aQuestion);
            try
            {
                // the lists' rows open the type and the question; their forms give the supplier to a field the user can't edit
                dynamic aDocument = Save("CNT_FODO", aType, "DATADOC__DTC", "01/12/2026"), anAnswer = Save("CNT_FORQ", aQuestion, "CUSTOM_VALDECIMALE", "1.234.567,50");
                Assert.True(aDocument["resultLevel"] == 1, (string)aDocument["message"]);
                Assert.True(anAnswer["resultLevel"] == 1, (string)anAnswer["message"]);
                Assert.Equal("DURC|01/12/2026|30/03/2027||" + SUPPLIER, string.Join("|", ourSite.Account.Page("CNT", "FODOA_datalist").Single(r => r[0] == ((string)aDocument["data"][0]).ToLower()).Skip(2).Take(5)));
                Assert.Equal("Fatturato dell'ultimo esercizio|1.234.567,50|Valuta|" + SUPPLIER, string.Join("|", ourSite.Account.Page("CNT", "FORQA_datalist").Single(r => r[0] == ((string)anAnswer["data"][0]).ToLower())
                    .Where((c, i) => i == 2 || i == 3 || i == 6 || i == 7)));
            }
            finally
            {
                Db.Run("UPDATE MDL_CNT_PRDO SET ATTIVO___SNG = 0 WHERE ID_______RGD = @0", Id("D0C1", 1));
            }
        }
    }
}
