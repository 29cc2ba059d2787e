/*
 * Seeds one job for a client of a newly generated company id, then adds offers in several states,
 * orders and phases. It reads each list of COMController and checks which ids come back and a few
 * cells. Revisions get their state through Entity and their dates relative to today, so the open,
 * expired, ordered and concluded cases hold on whatever day the test runs.
 */
using System;
using System.Linq;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.ClientArea
{
    /// <summary>The client area's offers and job orders (COMController), for the client of the signed-in company.</summary>
    [Collection("Database")]
    public class OffersTests : WebSite
    {
        public OffersTests() : base("CRM_CLIENTE")
        {
        }

        [Fact]
        public void OffersOrdersAndPhases_AreListedByStateAndTerm()
        {
            // No contact row is made for this id; the client row below points at it through
            // IDCONTAT_UID.
            CompanyId = Guid.NewGuid().ToString();
            Guid aJob = Row("MDL_COM_COMM", new { NOME_____TXG = "Fornitura", IDCLIENT_UID = Row("MDL_CNT_CUST", new { IDCONTAT_UID = new Guid(CompanyId) }) });
            Func<string, Guid> anOffer = theCode => Row("MDL_COM_OFFR", new { COMMESID_UID = aJob, CODICE___TXC = theCode });
            Guid anOpen = anOffer("OF-1"), anExpired = anOffer("OF-2"), aDraft = anOffer("OF-3"), anOrdered = anOffer("OF-4"), aConcluded = anOffer("OF-5");
            Guid aPdf = DmsFile("offerta.pdf"), anOrderPdf = DmsFile("ordine.pdf");
            // anOpen has two revisions: the cancelled first with ATTIVA___SNG false, and the
            // active second, whose NUMERO___ING 2 the open list shows in column 3.
            Entity("MDL_COM_OFRV", "ANNUL", new { OFFERTID_UID = anOpen, ATTIVA___SNG = false, NUMERO___ING = 1L });
            Entity("MDL_COM_OFRV", "INVIA", new { OFFERTID_UID = anOpen, ATTIVA___SNG = true, NUMERO___ING = 2L, DATASCAD_DTC = DateTime.Today.AddDays(10), PDFFILID_FLG = aPdf });
            // anExpired expired yesterday while anOpen expires in ten days. aDraft, in "BOZZA",
            // appears in none of the offer lists checked below.
            Entity("MDL_COM_OFRV", "INVIA", new { OFFERTID_UID = anExpired, ATTIVA___SNG = true, DATASCAD_DTC = DateTime.Today.AddDays(-1) });
            Entity("MDL_COM_OFRV", "BOZZA", new { OFFERTID_UID = aDraft, ATTIVA___SNG = true, DATASCAD_DTC = DateTime.Today.AddDays(10) });
            // Both accepted offers are "ACCET". aConcluded differs by a DTFINDEC_DTC of yesterday,
            // and OFFROA lists anOrdered while OFFROC lists aConcluded.
            Entity("MDL_COM_OFRV", "ACCET", new { OFFERTID_UID = anOrdered, ATTIVA___SNG = true, DTINIDEC_DTC = DateTime.Today.AddDays(-10), PDFFILID_FLG = aPdf,
                IDPROT___UID = Row("MDL_SEG_PROT", new { DOCFILID_FLG = anOrderPdf }) });
            Entity("MDL_COM_OFRV", "ACCET", new { OFFERTID_UID = aConcluded, ATTIVA___SNG = true, DTINIDEC_DTC = DateTime.Today.AddYears(-1), DTFINDEC_DTC = DateTime.Today.AddDays(-1) });

            var myOpen = Page<COMController>("OFFRA_datalist");
            Assert.Equal(new[] { anOpen }, Ids(myOpen));
            Assert.Equal(new object[] { "OF-1", "2" }, new[] { myOpen[0][1], myOpen[0][3] });
            // Column 7 is an HTML link that calls TELNEREXOpenFile with the file id twice and
            // shows the file name.
            Assert.Contains("TELNEREXOpenFile/" + aPdf + "', '" + aPdf + "');\">offerta.pdf<", (string)myOpen[0][7]);
            Assert.Equal(new[] { anExpired }, Ids(Page<COMController>("OFFRS_datalist")));
            // Both sides are sorted by Guid, so only membership is checked, not the list's own
            // order.
            Assert.Equal(new[] { anOpen, anExpired, anOrdered, aConcluded }.OrderBy(g => g), Ids(Page<COMController>("OFFRT_datalist")).OrderBy(g => g));

            var myOrdered = Page<COMController>("OFFROA_datalist");
            Assert.Equal(new[] { anOrdered }, Ids(myOrdered));
            Assert.Contains(">offerta.pdf<", (string)myOrdered[0][8]);
            Assert.Contains("TELNEREXOpenFile/" + anOrderPdf + "', '" + anOrderPdf + "');\">ordine.pdf<", (string)myOrdered[0][9]);
            Assert.Equal(new[] { aConcluded }, Ids(Page<COMController>("OFFROC_datalist")));
            // OFFROT is checked by count only: 2, as many as the "ACCET" offers.
            Assert.Equal(2, Page<COMController>("OFFROT_datalist").Count);

            // Orders numbered 1 to 3 in ESECU, COMPL and BOZZA. The draft is in neither CORDIC nor
            // CORDCN.
            Func<string, long, Guid> anOrder = (theState, theNumber) => Entity("MDL_COM_CORD", theState, new { IDCOMM___UID = aJob, NUMERO___ING = theNumber });
            Guid aRunning = anOrder("ESECU", 1), aCompleted = anOrder("COMPL", 2);
            anOrder("BOZZA", 3);
            Assert.Equal(new[] { aRunning }, Ids(Page<COMController>("CORDIC_datalist")));
            Assert.Equal(new[] { aCompleted }, Ids(Page<COMController>("CORDCN_datalist")));

            Guid aPhase = Entity("MDL_COM_OFAS", "INLAV", new { IDCORD___UID = aRunning, NOME_____TXG = "Analisi", SALPERC__ALI = 40m });
            Entity("MDL_COM_OFAS", "BOZZA", new { IDCORD___UID = aRunning, NOME_____TXG = "Collaudo" });
            var myPhases = Page<COMController>("OFAS_datalist1", aRunning.ToString());
            Assert.Equal(new[] { aPhase }, Ids(myPhases));
            // Only the INLAV phase of the two is listed. Its SALPERC__ALI of 40 reads "40,00000",
            // with a decimal comma and five decimals.
            Assert.Equal(new object[] { "Analisi", "In lavorazione", "40,00000" }, new[] { myPhases[0][2], myPhases[0][6], myPhases[0][7] });
            Guid anOld = Row("MDL_COM_OFAG", new { IDOFAS___UID = aPhase, DATA_____DTC = new DateTime(2024, 4, 1) });
            Guid aNew = Row("MDL_COM_OFAG", new { IDOFAS___UID = aPhase, DATA_____DTC = new DateTime(2024, 4, 2) });
            // Progress rows come newest first, so the one dated a day later leads.
            Assert.Equal(new[] { aNew, anOld }, Ids(Page<COMController>("OFAG_datalist1", aPhase.ToString())));
        }
    }
}
