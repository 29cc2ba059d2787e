/*
 * Checks what the client area's contact lists return, against rows each test inserts itself. The
 * lists covered are a company's people and contact means, its addresses and relationships, a
 * person's relationships, the supplier look-ups, the refusal of a relationship on create, and
 * protocol entries with their sub-lists and look-ups. Each test seeds through Row, Entity, Person
 * and DmsFile and sets CompanyId where a list depends on the company. It then reads pages with
 * Page or LinkPage of a controller and compares ids and cells by column position. The class sits
 * in the "Database" xUnit collection, so it never runs in parallel with the other classes of that
 * collection.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.ClientArea
{
    /// <summary>Contacts (the client area's people, a company's form, the supplier's look-ups) and protocol entries (SEG).</summary>
    [Collection("Database")]
    public class ContactsTests : WebSite
    {
        public ContactsTests() : base("CRM_CLIENTE")
        {
        }

        /// <summary>
        /// Writes a person row in MDL_SEG_CONT and a SYS_SEC_RECO row under the same id holding its
        /// status and owner. The status defaults to "INCOM" and the owner to null, so a person is
        /// owned only when the caller passes theOwner.
        /// </summary>
        private static Guid Person(string theSurname, string theStatus = "INCOM", Guid? theOwner = null)
        {
            Guid anId = Row("MDL_SEG_CONT", new { TIPO_____TXC = "P", PERSCOGN_COG = theSurname, PERSNOME_NOM = "Ada" });
            Row("SYS_SEC_RECO", new { ID_______RGD = anId, STNATIVO_TXC = theStatus, OWNER____OWN = theOwner });
            return anId;
        }

        [Fact]
        public void CompanyPeopleAndMeans_AreListedForTheCompany()
        {
            // Unlike Person, the company gets its "COMPL" status through Entity. CompanyId takes
            // this id before any page is read.
            Guid aCompany = Entity("MDL_SEG_CONT", "COMPL", new { TIPO_____TXC = "A", AZNDNOME_DNM = "Alfa Srl" });
            CompanyId = aCompany.ToString();
            // the first person is the site's: owned by the seeded SEC user beltevan.crm, the user the list names
            Guid aFirst = Person("Rossi", "COMPL", new Guid("5EED0000-0000-0000-0000-000000000001")), aSecond = Person("Bianchi"), aStranger = Person("Verdi");
            Guid aFunction = Row("MDL_SEG_FUNZ", new { NOME_____TXG = "Tecnico" });
            // aFirst is linked once, with a function and a qualification. aSecond is linked twice,
            // once bare and once with QUALIFIC_TXG "Seconda". The rows below also link aStranger
            // and aSecond to new random company ids.
            Guid aLink = Row("MDL_SEG_RAPP", new { IDAZIEND_UID = aCompany, IDPRIVAT_UID = aFirst, IDFUNZ___UID = aFunction, QUALIFIC_TXG = "Ingegnere" });
            Row("MDL_SEG_RAPP", new { IDAZIEND_UID = aCompany, IDPRIVAT_UID = aSecond });
            Row("MDL_SEG_RAPP", new { IDAZIEND_UID = aCompany, IDPRIVAT_UID = aSecond, QUALIFIC_TXG = "Seconda" });
            Row("MDL_SEG_RAPP", new { IDAZIEND_UID = Guid.NewGuid(), IDPRIVAT_UID = aStranger });
            Row("MDL_SEG_RAPP", new { IDAZIEND_UID = Guid.NewGuid(), IDPRIVAT_UID = aSecond });
            // the contact types of 005's catalogue seed (Seed/Catalogue.sql), which the code names by id
            Guid anEmail = new Guid("6E33E618-C4FF-441F-AC3E-5C71B9525DD1"), aMobile = new Guid("79483161-E115-4E56-839D-FE1F3D57D8F6");
            Row("MDL_DDB_CNTT", new { IDRECORD_UID = aFirst, IDTCON___UID = anEmail, PECEMAIL_EML = "ada.rossi@alfa.it" });
            Row("MDL_DDB_CNTT", new { IDRECORD_UID = aFirst, IDTCON___UID = aMobile, TELEFONO_TEL = "333 1234567" });

            var myPeople = Page<SEGController>("datalist_contp");
            // aSecond appears only once although it has two links to this company. aStranger is
            // left out, since its only link is to another company.
            Assert.Equal(new[] { aSecond, aFirst }, Ids(myPeople));
            // Row 1 is aFirst: surname in column 1, then the email and mobile from its two
            // MDL_DDB_CNTT rows in columns 4 and 5. It reads "Si" in columns 6 and 7, where
            // aSecond, with neither the "COMPL" status nor an owner, reads "No".
            Assert.Equal(new object[] { "Rossi", "ada.rossi@alfa.it", "333 1234567", "Si", "Si" }, new[] { myPeople[1][1], myPeople[1][4], myPeople[1][5], myPeople[1][6], myPeople[1][7] });
            Assert.Equal(new object[] { "No", "No" }, new[] { myPeople[0][6], myPeople[0][7] });

            // The company's own means are inserted only after the people list was read. The means
            // list returns the email before the mobile although the mobile was inserted first, and
            // column 1 shows the type's label.
            Guid aCompanyMobile = Row("MDL_DDB_CNTT", new { IDRECORD_UID = aCompany, IDTCON___UID = aMobile, TELEFONO_TEL = "02 123" });
            Guid aCompanyEmail = Row("MDL_DDB_CNTT", new { IDRECORD_UID = aCompany, IDTCON___UID = anEmail, PECEMAIL_EML = "info@alfa.it" });
            var myMeans = Page<SEG_CONTAController>("datalist_CNTT", CompanyId);
            Assert.Equal(new[] { aCompanyEmail, aCompanyMobile }, Ids(myMeans));
            Assert.Equal(new object[] { "Email 1", "info@alfa.it" }, new[] { myMeans[0][1], myMeans[0][2] });
            Guid anAddress = Row("MDL_DDB_INDI", new { IDRECORD_UID = aCompany, VIAPIAZZ_IND = "Via Roma 1", COMUNE___CIT = "Milano" });
            Assert.Equal(new[] { anAddress }, Ids(Page<SEG_CONTAController>("datalist1", CompanyId)));
            var myLinks = Page<SEG_CONTAController>("datalist2", CompanyId);
            // Three rows, one for each MDL_SEG_RAPP row whose IDAZIEND_UID is this company. The
            // aLink row carries surname, qualification and function name in columns 1, 3 and 4.
            Assert.Equal(3, myLinks.Count);
            Assert.Equal(new object[] { "Rossi", "Ingegnere", "Tecnico" }, myLinks.Where(r => (Guid)r[0] == aLink).Select(r => new[] { r[1], r[3], r[4] }).Single());

            // a person's relationships (SEG_CONTP's datalist_rapp, whose controller first asks ORG whether the person may be changed):
            // only those with the signed-in company
            var aPersonLinks = new SqlDataViewEngine("SEG_WEBCRM_RAPP2_LIST", new SortedList { { "@ID", aSecond.ToString() }, { "@ID_AZIENDA", CompanyId }, { "@ID_SESSIONE", "s" } },
                "ID_CONTATTO = @ID", null, null, null);
            // Start runs before GetDataPage, with empty search text and no further filters; aCount
            // is filled but not checked.
            aPersonLinks.Start("", null, null, null, null, null, null);
            int aCount;
            // aSecond has three links, and only the two with this company come back, each naming
            // the company in column 1.
            Assert.Equal(new[] { "Alfa Srl", "Alfa Srl" }, aPersonLinks.GetDataPage(0, 10, false, out aCount).Rows.Cast<DataRow>().Select(r => r[1]));

            // On the supplier screen, IDCONTAT_UID offers the company, while IDCONTRA_UID offers
            // people such as aFirst and never the company.
            Assert.Contains(aCompany, Ids(LinkPage<CNT_FORNController>("IDCONTAT_UID")));
            Guid[] myPersons = Ids(LinkPage<CNT_FORNController>("IDCONTRA_UID"));
            Assert.Contains(aFirst, myPersons);
            Assert.DoesNotContain(aCompany, myPersons);
        }

        [Fact]
        public void Relationship_IsRefusedWhenItsFunctionIsNotTheProfilesOrIsUniqueAndTaken()
        {
            Guid aCompany = Row("MDL_SEG_CONT", new { TIPO_____TXC = "A", AZNDNOME_DNM = "Beta Spa" });
            Guid aProfile = Row("MDL_SEG_PRCL", new { NOME_____TXG = "Organigramma" });
            Guid aDirector = Row("MDL_SEG_FUNZ", new { NOME_____TXG = "Direttore" }), anOther = Row("MDL_SEG_FUNZ", new { NOME_____TXG = "Altro" });
            // The profile maps only aDirector, flagged UNIVOCA__SNG, so anOther has no
            // MDL_SEG_PRFU row in it.
            Row("MDL_SEG_PRFU", new { IDPRCL___UID = aProfile, IDFUNZ___UID = aDirector, UNIVOCA__SNG = true });
            // This existing link already holds aDirector in the same profile and company, so a
            // second holder breaks the unique flag.
            Row("MDL_SEG_RAPP", new { IDAZIEND_UID = aCompany, IDPRIVAT_UID = Person("Gialli"), IDPRCL___UID = aProfile, IDFUNZ___UID = aDirector });
            // Each call makes a new person and a new RAPP and asserts that Create does not succeed
            // before it reads anError's message.
            Func<Guid, string> aCreate = theFunction =>
            {
                ErrorMessage anError;
                var aLink = new RAPP { IDAZIEND_UID = aCompany.ToString(), IDPRIVAT_UID = Person("Neri").ToString(), IDPRCL_UID = aProfile.ToString(), IDFUNZ_UID = theFunction.ToString() };
                Assert.NotEqual(BoundEntity.CreateResult.Success, aLink.Create(out anError));
                return anError.Message;
            };

            // Assert.Contains matches only a fragment, so both checks depend on the wording of
            // RAPP's messages.
            Assert.Contains("richede Univocità", aCreate(aDirector));
            Assert.Contains("La Funzione del Profilo non esiste", aCreate(anOther));
        }

        [Fact]
        public void ProtocolEntries_ListTheirFilesAssigneesEditorsAndRecipientsAndLookUpTheRest()
        {
            Guid anIncoming = Row("MDL_SEG_PROT", new { PROTTIPO_TXC = "E", PROTNUME_ING = 11L, DOCOGGET_TXG = "Richiesta" });
            Guid anOutgoing = Row("MDL_SEG_PROT", new { PROTTIPO_TXC = "U", PROTNUME_ING = 12L, DOCOGGET_TXG = "Risposta" });
            // The file hangs on the incoming entry under "ALLE"; its list shows the name and the
            // size "2 KB" in columns 2 and 3.
            Guid aFile = DmsFile("lettera.pdf", anIncoming, "ALLE");
            var myFiles = Page<SEG_PROTEController>("datalist_alle", anIncoming.ToString());
            Assert.Equal(new[] { aFile }, Ids(myFiles));
            Assert.Equal(new object[] { "lettera.pdf", "2 KB" }, new[] { myFiles[0][2], myFiles[0][3] });

            // Three entries of MDL_SEG_PRAP: one assigned below, one free, one with DISABILI_SNG
            // true.
            Guid anAssigned = Row("MDL_SEG_PRAP", new { NOMECOMP_TXC = "Mario Rossi" }), aFree = Row("MDL_SEG_PRAP", new { NOMECOMP_TXC = "Ugo Bianchi" });
            Guid aDisabled = Row("MDL_SEG_PRAP", new { NOMECOMP_TXC = "Ex", DISABILI_SNG = true });
            Guid anAssignee = Row("MDL_SEG_PRAF", new { PROTID___UID = anIncoming, IDPRAP___UID = anAssigned, INDICE___ING = 1L, AFFPRINC_SNG = true });
            var myAssignees = Page<SEG_PROTEController>("datalist_praf", anIncoming.ToString());
            Assert.Equal(new[] { anAssignee }, Ids(myAssignees));
            // The assignee row, inserted with AFFPRINC_SNG true, shows the name and "Si" in
            // columns 2 and 3.
            Assert.Equal(new object[] { "Mario Rossi", "Si" }, new[] { myAssignees[0][2], myAssignees[0][3] });
            // Read for the incoming entry, the assignee look-up must offer the free person and
            // neither the assigned nor the disabled one.
            Guid[] myChoices = Ids(LinkPage<SEG_PRAFController>("IDPRAP___UID", anIncoming.ToString()));
            Assert.Contains(aFree, myChoices);
            Assert.DoesNotContain(anAssigned, myChoices);
            Assert.DoesNotContain(aDisabled, myChoices);

            Guid anEditor = Row("MDL_SEG_PRAU", new { NOMECOMP_TXC = "Anna Verdi" }), anOtherEditor = Row("MDL_SEG_PRAU", new { NOMECOMP_TXC = "Carlo Neri" });
            Guid aWriter = Row("MDL_SEG_PRES", new { PROTID___UID = anOutgoing, IDPRAU___UID = anEditor, INDICE___ING = 1L });
            Assert.Equal(new[] { aWriter }, Ids(Page<SEG_PROTUController>("datalist_pres", anOutgoing.ToString())));
            // Unlike the assignee look-up, this one passes null for the entry and aWriter's id as
            // the third argument. anEditor, already used by aWriter, must be left out.
            myChoices = Ids(LinkPage<SEG_PRESController>("IDPRAU___UID", null, aWriter.ToString()));
            Assert.Contains(anOtherEditor, myChoices);
            Assert.DoesNotContain(anEditor, myChoices);
            Guid aReceiver = Person("Blu");
            Guid aRecipient = Row("MDL_SEG_PRDS", new { PROTID___UID = anOutgoing, DESCONID_UID = aReceiver, PERSCOGN_COG = "Blu", PERSNOME_NOM = "Ada", INDICE___ING = 1L });
            var myRecipients = Page<SEG_PROTUController>("datalist_prds", anOutgoing.ToString());
            Assert.Equal(new[] { aRecipient }, Ids(myRecipients));
            // Column 2 joins PERSCOGN_COG and PERSNOME_NOM of the recipient row with one space,
            // surname first.
            Assert.Equal("Blu Ada", myRecipients[0][2]);

            // The outgoing entry, PROTTIPO_TXC "U", is offered by the incoming screen's look-up
            // and not by the outgoing one, which offers the "E" entry.
            Assert.Contains(anOutgoing, Ids(LinkPage<SEG_PROTEController>("IDPROT___UID")));
            Assert.DoesNotContain(anOutgoing, Ids(LinkPage<SEG_PROTUController>("IDPROT___UID")));
            Assert.Contains(anIncoming, Ids(LinkPage<SEG_PROTUController>("IDPROT___UID")));
            // The recipient look-up, read with aRecipient's id, offers aReceiver, a person written
            // through Person.
            Assert.Contains(aReceiver, Ids(LinkPage<SEG_PRDSController>("DESCONID_UID", null, aRecipient.ToString())));
        }
    }
}
