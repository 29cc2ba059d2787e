/*
 * Builds an invoice, a payment saved under it through the payment form, a period, a cost centre
 * and a cost item. It then opens the payment's allocations list the way its "Nuovo" does, and
 * saves an allocation through the dialog's form. Two checks follow: the owner column stored in the
 * table, and the row the list shows. Save posts an empty record id, so each call creates a record,
 * and sends the values as a JSON array of name and value pairs.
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
    /// A payment's cost-centre allocation ("Imputazioni" of CNT_FPPG, form CNT_FPCC) on the first site, with the README's
    /// period, cost centre and cost item.
    /// </summary>
    [Collection("Database")]
    public class AllocationTests : IClassFixture<FirstSite>
    {
        private readonly FirstSite ourSite;

        public AllocationTests(FirstSite theSite)
        {
            // The posted amounts and the expected list text use the decimal comma, as the it-IT
            // culture writes them.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>A form's save posted as the page posts it (every field of the form); its answer.</summary>
        private dynamic Save(string theForm, string theParent, string theParentField, params string[][] theValues) => new JavaScriptSerializer().DeserializeObject(
            ourSite.Account.Post(theForm, "TELNEREXSaveForm", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", theParent, "BELTEVAN_PARENT_FIELD", theParentField,
                "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(theValues)));

        [Fact]
        public void AnAllocationSavedUnderAPayment_HasThePaymentAsOwner_AndIsListedInItsAllocations()
        {
            string anInvoice = Db.Insert("MDL_CNT_FPAS", "FORNID___UID", "5EED0033-0000-0000-0000-000000000004", "NUMERO___TXG", "FT-45", "DATA_____DTC", new DateTime(2024, 3, 15), "TIPODOCM_TXC", "TD01");
            Db.MasterRecord(anInvoice, "MDL_CNT_FPAS");
            // Every field of the payment form is posted, empty ones too. The answer's data[0] is
            // taken as the new payment's id, with the invoice as parent through IDFPAS___UID.
            string aPayment = (string)Save("CNT_FPPG", anInvoice, "IDFPAS___UID", new[] { "IDOPAG___UID", "" }, new[] { "IDFPAS___UID", anInvoice }, new[] { "IDORDN___UID", "" },
                new[] { "IDDOCCON_UID", "" }, new[] { "IMPORTO__IMP", "152,50" }, new[] { "COMPLPAG_SNG", "False" }, new[] { "CUSTOM_PDFFATTURA", "" })["data"][0];
            string aYear = Db.Insert("MDL_GES_ESER", "NOME_____TXG", "Esercizio 2024");
            string aPeriod = Db.Insert("MDL_GES_EPER", "IDESER___UID", aYear, "NOME_____TXG", "Marzo 2024");
            string aCentre = Db.Insert("MDL_GES_CNCO", "CODICE___TXC", "CC-AMM", "NOME_____TXG", "Amministrazione", "ATTIVO___SNG", true);
            string anItem = Db.Insert("MDL_CNT_CVOC", "CODICE___TXC", "CV-SERV", "NOME_____TXG", "Servizi", "ATTIVO___SNG", true);

            // "Nuovo" of the list opens the form with the owner field it names
            dynamic aTarget = new JavaScriptSerializer().DeserializeObject(ourSite.Account.Post("CNT_FPPG", "TELNEREXPrepareDatalistFormDialog",
                "BELTEVAN_DATALIST_NAME", "datalist_fpcc", "BELTEVAN_PARENT_RECORD_ID", aPayment));
            // The dialog answer's data[1] is the parent field name, so the allocation is tied to
            // the payment through the field the list itself names.
            dynamic aSaved = Save("CNT_FPCC", aPayment, (string)aTarget["data"][1], new[] { "IDEPER___UID", aPeriod }, new[] { "IDCNCO___UID", aCentre },
                new[] { "IDCVOC___UID", anItem }, new[] { "IDRECO___UID", aPayment }, new[] { "IMPORTO__IMP", "100,00" });
            // A resultLevel of 1 counts as success; on anything else the server's message becomes
            // the failure text.
            Assert.True(aSaved["resultLevel"] == 1, (string)aSaved["message"]);
            string anAllocation = (string)aSaved["data"][0];

            Assert.Equal(aPayment.ToLower(), Db.Read("SELECT IDRECO___UID FROM MDL_CNT_FPCC WHERE ID_______RGD = @A", "@A", anAllocation).Rows[0][0].ToString());
            // The list must hold exactly one row. Past its first cell, six cells give the period,
            // the centre's code and name, the item's code and name, and the amount.
            Assert.Equal("Marzo 2024|CC-AMM|Amministrazione|CV-SERV|Servizi|100,00",
                string.Join("|", ourSite.Account.Page("CNT_FPPG", "datalist_fpcc", aPayment).Single().Skip(1).Take(6)));
        }
    }
}
