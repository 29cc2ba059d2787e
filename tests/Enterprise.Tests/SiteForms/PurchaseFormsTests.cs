/*
 * Seeds a contract, a payment type, and a purchase order with one line and one payment, all for
 * the seeded supplier. It then checks, through the same posts the pages send, that the supplier's
 * contract list shows the contract, that each purchase form opens on its record, and that an
 * invoice payment suggests an amount. Rows writes the rows with fixed ids from Id and returns
 * early once the contract exists, so both tests can call it in either order and later runs reuse
 * the rows. The JSON answers are read by position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// The purchase forms the CRM's lists and links name (ACQ_CNTR, ACQ_ORDN, ACQ_OPAG, ACQ_ORRG) on the first site, with
    /// the README's rows: the seeded supplier's contract, and its purchase order with a line and a payment.
    /// </summary>
    [Collection("Database")]
    public class PurchaseFormsTests : IClassFixture<FirstSite>
    {
        /// <summary>
        /// The seeded supplier that every row here belongs to.
        /// </summary>
        private const string SUPPLIER = "5EED0033-0000-0000-0000-000000000004";
        private readonly FirstSite ourSite;

        public PurchaseFormsTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>
        /// Fixed ids that share a prefix and differ in the last twelve digits: Id(4) gives
        /// ACC00000-0000-0000-0000-000000000004. Being upper case, they compare equal to the list
        /// ids after ToUpper.
        /// </summary>
        private static string Id(int theNumber) => "ACC00000-0000-0000-0000-" + theNumber.ToString("D12");

        /// <summary>The README's rows, once.</summary>
        private static void Rows()
        {
            // Only the contract is checked, on the assumption that an earlier call wrote all five
            // rows together.
            if (Db.Read("SELECT 1 FROM MDL_ACQ_CNTR WHERE ID_______RGD = @P", "@P", Id(1)).Rows.Count > 0) return;
            Db.Row("MDL_ACQ_CNTR", new { ID_______RGD = Id(1), IDFORN___UID = SUPPLIER, NOME_____TXG = "Assistenza sistemi", TIPO_____TXC = "CN", DATAINIZ_DTC = new DateTime(2024, 1, 1), DATAFINE_DTC = new DateTime(2024, 12, 31), NUMERO___ING = 1, IMPORTO__IMP = 1200m });
            Db.Row("MDL_CNT_TPAG", new { ID_______RGD = Id(5), NOME_____TXG = "Bonifico 30 gg", GIORNI___ING = 30 });
            // The order's totals match its single line: a net of 125 plus 22% VAT of 27.5 gives
            // 152.5.
            Db.Row("MDL_ACQ_ORDN", new { ID_______RGD = Id(2), IDFORN___UID = SUPPLIER, NUMERO___ING = 1, DATAEMIS_DTC = new DateTime(2024, 3, 1), OGGETTO__TXG = "Assistenza sistemi marzo", IMPNETTO_IMP = 125m, IMPIVA___IMP = 27.5m, IMPORTO__IMP = 152.5m });
            Db.Row("MDL_ACQ_ORRG", new { ID_______RGD = Id(3), IDORDN___UID = Id(2), CODICE___TXC = "ASS-03", DESCRIZ__TXX = "Assistenza marzo", IMPUNIT__IMP = 125m, QUANTITA_NMC = 1m, IMPTOTAL_IMP = 125m, RATEOIVA_ALI = 22m, IVATOTAL_IMP = 27.5m });
            Db.Row("MDL_ACQ_OPAG", new { ID_______RGD = Id(4), IDORDN___UID = Id(2), IDTPAG___UID = Id(5), MODFATT__TXC = "C", SALDESCR_TXG = "Saldo alla consegna", DTPAGAM__DTC = new DateTime(2024, 3, 31), IMPNETTO_IMP = 125m, RATEOIVA_ALI = 22m, IVATOTAL_IMP = 27.5m, IMPORTO__IMP = 152.5m });
            foreach (string aName in new[] { "1CNTR", "2ORDN", "3ORRG", "4OPAG" })
            {
                // The first character is the id's number and the rest is the table suffix.
                // aName[0] - '0' turns the digit character into its int, so "3ORRG" registers
                // Id(3) for MDL_ACQ_ORRG.
                Db.MasterRecord(Id(aName[0] - '0'), "MDL_ACQ_" + aName.Substring(1));
            }
        }

        /// <summary>A form opened on its record as its page opens it: the title and the named field's value, or the message.</summary>
        private string Open(string theForm, int theRecord, string theField)
        {
            // Posts the request the page sends to open a form, with an empty parent and empty
            // custom data.
            dynamic anAnswer = new JavaScriptSerializer().DeserializeObject(ourSite.Account.Post(theForm, "TELNEREXPrepareForm",
                "BELTEVAN_RECORD_ID", Id(theRecord), "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_PARENT_FIELD", "", "BELTEVAN_CUSTOM_DATA", ""));
            // Any resultLevel other than 1 returns the site's message instead, so the caller's
            // assertion shows why the form did not open.
            if (anAnswer["resultLevel"] != 1) return (string)anAnswer["message"];
            // data[1] holds the form's fields and data[2] its title; Single fails unless exactly
            // one field is bound to theField.
            var aField = ((object[])anAnswer["data"][1]).Cast<Dictionary<string, object>>().Single(f => (string)f["boundFieldName"] == theField);
            return anAnswer["data"][2] + ": " + aField["value"];
        }

        [Fact]
        public void TheSuppliersContractList_AndThePurchaseForms_OpenTheirRecords()
        {
            Rows();
            string[] aContract = ourSite.Account.Page("CNT_FORN", "cnt_forn_datalist1", SUPPLIER).Single(r => r[0].ToUpper() == Id(1));
            // Cells 1 to 6 after the id: number, name, an empty cell, the start and end dates
            // day-first, and 1.200,00 with Italian separators.
            Assert.Equal("1|Assistenza sistemi||01/01/2024|31/12/2024|1.200,00", string.Join("|", aContract.Skip(1).Take(6)));

            Assert.Equal("Contratto: Assistenza sistemi", Open("ACQ_CNTR", 1, "NOME_____TXG"));
            Assert.Equal("Ordine di Acquisto: Assistenza sistemi marzo", Open("ACQ_ORDN", 2, "OGGETTO__TXG"));
            Assert.Equal("Riga dell'Ordine di Acquisto: Assistenza marzo", Open("ACQ_ORRG", 3, "DESCRIZ__TXX"));
            Assert.Equal("Pagamento dell'Ordine: Saldo alla consegna", Open("ACQ_OPAG", 4, "SALDESCR_TXG"));
        }

        [Fact]
        public void ChoosingTheOrdersPaymentOnAnInvoicesPayment_SuggestsTheAmountStillOpenOnBoth()
        {
            Rows();
            // An invoice of 200 for the same supplier, registered as a master record like the
            // seeded rows.
            string anInvoice = Db.Insert("MDL_CNT_FPAS", "FORNID___UID", SUPPLIER, "NUMERO___TXG", "FT-44", "DATA_____DTC", new DateTime(2024, 3, 15), "IMPTOTAL_IMP", 200m);
            Db.MasterRecord(anInvoice, "MDL_CNT_FPAS");
            // the page's client data: every field's value in the form's order (payment, invoice, order, document, amount, complete, pdf)
            dynamic anAnswer = new JavaScriptSerializer().DeserializeObject(ourSite.Account.Post("CNT_FPPG", "TELNEREXGetDataForControlValueChange",
                "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", anInvoice, "BELTEVAN_PARENT_FIELD", "IDFPAS___UID", "BELTEVAN_CUSTOM_DATA", "",
                "BELTEVAN_CONTROL_NAME", "IDOPAG___UID", "BELTEVAN_CONTROL_VALUE", Id(4),
                "BELTEVAN_CLIENT_DATA", new JavaScriptSerializer().Serialize(new[] { Id(4), anInvoice, Id(2), "", "", "False", "" })));
            Assert.True(anAnswer["resultLevel"] == 1, (string)anAnswer["message"]);
            // data.data[0] is the suggested amount. The expected 152,5 is the order payment's
            // 152.5, which is below the invoice's 200; the site sends it as text with a comma and
            // no trailing zero.
            Assert.Equal("152,5", (string)anAnswer["data"]["data"][0]);
        }
    }
}
