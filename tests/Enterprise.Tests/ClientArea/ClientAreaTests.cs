/*
 * Checks the CRM client area's data lists against seeded rows, as seen by one company's client and
 * account. Each test instance gets a new company id, a customer row for it and an account. The
 * tests seed rows with Row, Entity and DmsFile, ask a controller for a list through Page, then
 * compare the ids Ids returns and, where it matters, single cells. Rows of other clients or
 * accounts are seeded beside them to show what must stay out, and Roles switches a test to the
 * manager's view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.ClientArea
{
    /// <summary>The CRM client area's lists (CRMController), for the client of the signed-in company.</summary>
    [Collection("Database")]
    public class ClientAreaTests : WebSite
    {
        /// <summary>
        /// Id of the customer row; seeded rows set IDCLIENT_UID to it so that they belong to the
        /// signed-in company.
        /// </summary>
        private readonly Guid ourClient;

        public ClientAreaTests() : base("CRM_CLIENTE")
        {
            // A new company per test instance, so rows that other tests leave in the shared
            // database belong to no client seen here.
            CompanyId = Guid.NewGuid().ToString();
            ourClient = Row("MDL_CNT_CUST", new { IDCONTAT_UID = new Guid(CompanyId) });
            AccountId = Row("MDL_CMS_ACCN", new { NOME_____TXG = "Anna", COGNOME__TXG = "Neri" }).ToString();
        }

        [Fact]
        public void Tickets_AreListedByStateAndForTheAccountUnlessManager()
        {
            // A second account: its tickets are hidden from the signed-in account unless the role
            // is manager.
            Guid anOther = Row("MDL_CMS_ACCN", new { NOME_____TXG = "Luca", COGNOME__TXG = "Bo" });
            Guid aJob = Row("MDL_COM_COMM", new { NOME_____TXG = "Assistenza", IDCLIENT_UID = ourClient });
            Func<string, long, Guid, Guid> aTicket = (theState, theNumber, theAccount) => Entity("MDL_CRM_TICK", theState,
                new { IDCLIENT_UID = ourClient, IDACCCMS_UID = theAccount, IDCOMMES_UID = aJob, NUMERO___ING = theNumber, TESTO____TXC = "Richiesta " + theNumber });
            Guid aDraft = aTicket("BOZZA", 1, new Guid(AccountId)), aWaiting = aTicket("ATTES", 2, anOther), aWorking = aTicket("INLAV", 3, new Guid(AccountId));
            Guid aDone = aTicket("COMPL", 4, new Guid(AccountId));
            // A ticket of another client but the same account; it must appear in no list, so the
            // lists filter by client as well as by account.
            Entity("MDL_CRM_TICK", "INLAV", new { IDCLIENT_UID = Guid.NewGuid(), IDACCCMS_UID = new Guid(AccountId), NUMERO___ING = 5L });

            // Without the manager role each list shows only the account's own ticket in its state;
            // the waiting ticket of the other account is missing from the open list.
            Assert.Equal(new[] { aDraft }, Ids(Page<CRMController>("TICKB_datalist")));
            Assert.Equal(new[] { aWorking }, Ids(Page<CRMController>("TICKA_datalist")));
            Assert.Equal(new[] { aDone }, Ids(Page<CRMController>("TICKC_datalist")));

            Roles = "CRM_MANAGER";
            var myOpen = Page<CRMController>("TICKA_datalist");
            // As manager, the open list adds the other account's waiting ticket, after the working
            // one.
            Assert.Equal(new[] { aWorking, aWaiting }, Ids(myOpen));
            // Cells are strings: the number, then the state's label.
            Assert.Equal(new object[] { "3", "In lavorazione" }, new[] { myOpen[0][1], myOpen[0][2] });
            // A waiting ticket's label comes wrapped in a text-danger span.
            Assert.Equal("<span class=\"text-danger\">In attesa</span>", myOpen[1][2]);
            Assert.Equal("Assistenza", myOpen[1][6]);
            Assert.Equal("Luca Bo", myOpen[1][7]);
        }

        [Fact]
        public void LicencesSubscriptionsAndStatements_ComeWithTheirDocumentLinks()
        {
            // Licences, subscriptions and statements reach the client through the order line and
            // order below.
            Guid anOrder = Row("MDL_CRM_ORDN", new { IDCLIENT_UID = ourClient, STATOORD_TXC = "Evaso" });
            Guid aLine = Row("MDL_CRM_ORRG", new { IDORDINE_UID = anOrder });
            Guid aCertificate = DmsFile("certificato.pdf"), aDigital = DmsFile("licenza.blic");
            // Active licence: a serial number, certificate and digital file, and an expiry a year
            // ahead.
            Guid anActive = Row("MDL_CRM_LICN", new { IDRIGAOR_UID = aLine, IDSERNUM_UID = Row("MDL_PDM_SERL", new { SERLNUMB_TXC = "SN-0001" }),
                SUITNAME_TXG = "Suite", DIGICERT_FLG = aCertificate, IDBLIC___UID = aDigital, EXPDATE__DTC = DateTime.Today.AddYears(1) });
            Guid aToken = Row("MDL_CRM_LICA", new { IDLICENZ_UID = anActive, TOKEN____TXX = "<TaldaroActivationToken/>", REGDATA__DTR = DateTime.Now });
            // Cancelled yesterday: it belongs only in the inactive list.
            Guid aCancelled = Row("MDL_CRM_LICN", new { IDRIGAOR_UID = aLine, SUITNAME_TXG = "Suite", CANCDATE_DTG = DateTime.Today.AddDays(-1) });

            var myActive = Page<CRMController>("LICNA_datalist");
            Assert.Equal(new[] { anActive }, Ids(myActive));
            Assert.Equal("SN-0001", myActive[0][1]);
            Assert.Equal("Si", myActive[0][7]);
            // Column 8 holds the links for the certificate, the digital licence and the activation
            // token, each by its id.
            Assert.Contains("TELNEREXOpenFile/" + aCertificate, (string)myActive[0][8]);
            Assert.Contains("TELNEREXDownloadFile/" + aDigital, (string)myActive[0][8]);
            Assert.Contains("TELNEREXDownloadToken/" + aToken, (string)myActive[0][8]);
            // Column 9 offers the activation action for this licence.
            Assert.Contains("'CRM_TOOL4', '" + anActive + "');\">Attiva<", (string)myActive[0][9]);
            var myInactive = Page<CRMController>("LICNS_datalist");
            Assert.Equal(new[] { aCancelled }, Ids(myInactive));
            // The cancelled licence shows "No" and has no links or action; the full list holds
            // both licences.
            Assert.Equal(new object[] { "No", "", "" }, new[] { myInactive[0][7], myInactive[0][8], myInactive[0][9] });
            Assert.Equal(2, Page<CRMController>("LICNT_datalist").Count);

            Guid aContract = DmsFile("contratto.pdf");
            // A subscription whose latest expiry is six months ahead, with a contract file.
            Guid aRunning = Row("MDL_CRM_SOTT", new { IDRIGAOR_UID = aLine, PACKNAME_TXG = "Supporto", DIGICERT_FLG = aContract });
            Row("MDL_CRM_SOTA", new { IDSOTTOS_UID = aRunning, DATASCAD_DTC = DateTime.Today.AddMonths(6) });
            // A subscription that expired six months ago belongs only in the expired list.
            Guid anExpired = Row("MDL_CRM_SOTT", new { IDRIGAOR_UID = aLine, PACKNAME_TXG = "Supporto" });
            Row("MDL_CRM_SOTA", new { IDSOTTOS_UID = anExpired, DATASCAD_DTC = DateTime.Today.AddMonths(-6) });
            var mySubscriptions = Page<CRMController>("SOTTA_datalist");
            Assert.Equal(new[] { aRunning }, Ids(mySubscriptions));
            Assert.Contains("TELNEREXOpenFile/" + aContract + "', '" + aContract + "');\">contratto.pdf<", (string)mySubscriptions[0][11]);
            Assert.Equal(new[] { anExpired }, Ids(Page<CRMController>("SOTTS_datalist")));

            Guid aStatement = DmsFile("rendiconto.pdf");
            // A statement with no invoice line is listed as open; setting IDRIGFAT_UID moves it to
            // the invoiced list.
            Guid anOpen = Row("MDL_CRM_REND", new { IDCLIENT_UID = ourClient, NUMERO___ING = 7L, PREZTOTA_IMP = 1234.5m, DOCFILID_UID = aStatement });
            Guid anInvoiced = Row("MDL_CRM_REND", new { IDCLIENT_UID = ourClient, NUMERO___ING = 6L, IDRIGFAT_UID = Guid.NewGuid() });
            var myStatements = Page<CRMController>("RENDN_datalist");
            Assert.Equal(new[] { anOpen }, Ids(myStatements));
            // 1234.5 is shown as "1.234,50": dot for thousands, comma for decimals, always two
            // decimals.
            Assert.Equal("1.234,50", myStatements[0][7]);
            Assert.Contains("TELNEREXOpenFile/" + aStatement + "', '" + aStatement + "');\">rendiconto.pdf<", (string)myStatements[0][8]);
            Assert.Equal(new[] { anInvoiced }, Ids(Page<CRMController>("RENDF_datalist")));
        }

        [Fact]
        public void Orders_AreListedByStateWithTheirLines()
        {
            // Orders of the client and signed-in account in the given state, one number each.
            Func<string, long, Guid> anOrder = (theState, theNumber) =>
                Row("MDL_CRM_ORDN", new { IDCLIENT_UID = ourClient, IDACCCMS_UID = new Guid(AccountId), STATOORD_TXC = theState, NUMERO___ING = theNumber, PRFINORD_IMP = 10m });
            Guid aCart = anOrder("Carrello", 1), aWaiting = anOrder("In Attesa", 2), aWorking = anOrder("In Lavorazione", 3), aDone = anOrder("Evaso", 4);
            // Same client, another account: it must not show among the waiting orders.
            Row("MDL_CRM_ORDN", new { IDCLIENT_UID = ourClient, IDACCCMS_UID = Guid.NewGuid(), STATOORD_TXC = "In Attesa" });
            // The part row gives the cart line its name through the matching part number.
            Row("MDL_PDM_PART", new { PARTNUMB_TXC = "PN-27", NOME_____TXG = "Modulo base" });
            Guid aCartLine = Row("MDL_CRM_ORRG", new { IDORDINE_UID = aCart, PNARTIC__TXC = "PN-27", QUANTITA_ING = 2L });
            Guid aFirst = Row("MDL_CRM_ORRG", new { IDORDINE_UID = aWaiting, PNARTIC__TXC = "PN-27", REGDATA__DTR = new DateTime(2024, 1, 1) });
            Guid aSecond = Row("MDL_CRM_ORRG", new { IDORDINE_UID = aWaiting, PNARTIC__TXC = "PN-28", REGDATA__DTR = new DateTime(2024, 1, 2) });

            var myCart = Page<CRMController>("ORDNC_datalist");
            Assert.Equal(new[] { aCartLine }, Ids(myCart));
            // Cart cells: part number, part name and quantity, the quantity as text.
            Assert.Equal(new object[] { "PN-27", "Modulo base", "2" }, new[] { myCart[0][1], myCart[0][2], myCart[0][3] });
            // Working and waiting orders share one list, the working order first.
            Assert.Equal(new[] { aWorking, aWaiting }, Ids(Page<CRMController>("ORDNL_datalist")));
            Assert.Equal(new[] { aDone }, Ids(Page<CRMController>("ORDNE_datalist")));
            // An order's lines come in registration order, 1 January before 2 January, including
            // PN-28, which has no part row.
            Assert.Equal(new[] { aFirst, aSecond }, Ids(Page<CRM_ORDNController>("datalist_orrg", aWaiting.ToString())));
        }

        [Fact]
        public void TicketPage_ListsEventsAndAttachmentsAndOffersTheJobsCostsAndLevels()
        {
            Guid aPlan = Row("MDL_COM_PTAR", new { NOME_____TXG = "Piano" });
            // Jobs of the client on one rate plan; theOpen sets OPENTALL_SNG.
            Func<string, string, bool, Guid> aJob = (theName, theState, theOpen) =>
                Entity("MDL_COM_COMM", theState, new { NOME_____TXG = theName, IDCLIENT_UID = ourClient, IDPIATAR_UID = aPlan, OPENTALL_SNG = theOpen });
            // The open job is offered to every account, and the named one only through the account
            // link below.
            Guid anOpen = aJob("A aperta", "ATTIV", true), aNamed = aJob("B nominativa", "ATTIV", false);
            // Active but neither open nor linked to the account: not offered.
            aJob("C altrui", "ATTIV", false);
            // Open but in state CHIUS: not offered.
            aJob("D chiusa", "CHIUS", true);
            Row("MDL_COM_COAC", new { IDCOMM___UID = aNamed, IDACCN___UID = new Guid(AccountId) });
            // Started a year ago, so in force; the next cost ended yesterday and is left out.
            Guid aCost = Row("MDL_COM_CVAR", new { IDPTAR___UID = aPlan, NOME_____TXG = "Intervento", DATAINRF_DTC = DateTime.Today.AddYears(-1) });
            Row("MDL_COM_CVAR", new { IDPTAR___UID = aPlan, NOME_____TXG = "Scaduto", DATAFNRF_DTC = DateTime.Today.AddDays(-1) });
            Guid aRate = Row("MDL_COM_CVAT", new { IDCVAR___UID = aCost });
            Guid aLevel = Row("MDL_COM_LINT", new { NOME_____TXG = "Standard", ATTIVO___SNG = true });
            Row("MDL_COM_CVLI", new { IDCVAT___UID = aRate, IDLINT___UID = aLevel, INDICE___ING = 1L });
            // The inactive level "Spento" is left out of the levels list.
            Row("MDL_COM_CVLI", new { IDCVAT___UID = aRate, IDLINT___UID = Row("MDL_COM_LINT", new { NOME_____TXG = "Spento", ATTIVO___SNG = false }) });

            var aTicket = new TICK();
            List<KeyValuePair<object, string>> myItems;
            object aDefault;
            ErrorMessage anError;
            // The job list is asked for the company and account ids; the result is A then B, by
            // name.
            Assert.True(aTicket.UIWebCrmGetListaCommesse(new SortedList { { "ID_AZIENDA", CompanyId }, { "ID_ACCOUNT", AccountId } }, out myItems, out aDefault, out anError), anError?.Message);
            Assert.Equal(new[] { anOpen.ToString(), aNamed.ToString() }, myItems.Select(i => i.Key));
            Assert.True(aTicket.UIWebCrmGetListaCostiVariabili(new SortedList { { "IDCOMMES_UID", anOpen.ToString() } }, out myItems, out aDefault, out anError), anError?.Message);
            Assert.Equal(new[] { "Intervento" }, myItems.Select(i => i.Value));
            // The single cost in force is also returned as the default.
            Assert.Equal(aCost.ToString(), aDefault);
            Assert.True(aTicket.UIWebCrmGetListaLivelliIntervento(new SortedList { { "IDCOSVAR_UID", aCost.ToString() } }, out myItems, out aDefault, out anError), anError?.Message);
            Assert.Equal(new[] { "Standard" }, myItems.Select(i => i.Value));

            Guid aTicketId = Entity("MDL_CRM_TICK", "BOZZA", new { IDCLIENT_UID = ourClient, DTBOZZA__DTC = DateTime.Now });
            // An event written by a user, with 90 minutes recorded.
            Guid aFirst = Row("MDL_CRM_EVEN", new { IDTICKET_UID = aTicketId, TESTO____TXC = "Presa in carico", REGDATA__DTR = new DateTime(2024, 5, 2, 9, 30, 0), INSMINUT_ING = 90L,
                OWNER____OWN = Row("SYS_SEC_USER", new { FULLNAME_TXG = "Tecnico Uno" }) });
            Guid aSecond = Row("MDL_CRM_EVEN", new { IDTICKET_UID = aTicketId, TESTO____TXC = "Grazie", REGDATA__DTR = new DateTime(2024, 5, 3), IDACCCMS_UID = new Guid(AccountId) });
            var myEvents = Page<CRM_TICKController>("datalist_even", aTicketId.ToString());
            Assert.Equal(new[] { aFirst, aSecond }, Ids(myEvents));
            // A user's event shows the user's full name, then the date as dd/MM/yyyy ore HH:mm;
            // StartsWith leaves the rest of the cell unchecked.
            Assert.StartsWith("<strong>Tecnico Uno</strong> [02/05/2024 ore 09:30]<br/>Presa in carico<br/><br/>", (string)myEvents[0][2]);
            // An event from the account shows the account's name and surname, with no trailing
            // breaks.
            Assert.Equal("<strong>Anna Neri</strong> [03/05/2024 ore 00:00]<br/>Grazie", myEvents[1][2]);

            // Only role ALTK files are the ticket's attachments; the ALEV file on the ticket stays
            // out.
            Guid anAttachment = DmsFile("foto.png", aTicketId, "ALTK");
            DmsFile("altro.png", aTicketId, "ALEV");
            var myFiles = Page<CRM_TICKController>("datalist_altk", aTicketId.ToString());
            Assert.Equal(new[] { anAttachment }, Ids(myFiles));
            Assert.EndsWith(">foto.png</a>", (string)myFiles[0][1]);
            // An ALEV file on an event is listed in that event's attachment list.
            Guid anEventFile = DmsFile("verbale.pdf", aFirst, "ALEV");
            Assert.Equal(new[] { anEventFile }, Ids(Page<CRM_EVENController>("datalist_alev", aFirst.ToString())));
        }
    }
}
