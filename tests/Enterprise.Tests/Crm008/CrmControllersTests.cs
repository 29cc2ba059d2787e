/*
 * Checks CRM controllers of the 008 site against the test database. One class reads look-up pages
 * of a protocol-entry form that has no protocol. The other posts to screens of the first site
 * through the shared fixture's signed-in account and reads the JSON answer. Rows are inserted by
 * the Db helpers before each call. The company test changes shared rows and sets them again in a
 * finally block, so later tests of the "Database" collection find them in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Crm008
{
    /// <summary>The 008 CRM controllers' look-ups on a protocol entry's form opened on its own (no protocol yet).</summary>
    [Collection("Database")]
    public class CrmControllersLookupTests : WebSite
    {
        [Fact]
        public void AssigneeAndEditorLookUps_OnANewFormWithoutProtocol_ListTheChoices()
        {
            // Row returns the new row's Guid, so the protocol row is inserted inline and its id
            // becomes the PRAF row's PROTID___UID.
            Row("MDL_SEG_PRAF", new { PROTID___UID = Row("MDL_SEG_PROT", new { PROTTIPO_TXC = "E", PROTNUME_ING = 21L }), IDPRAP___UID = Guid.NewGuid(), INDICE___ING = 1L });
            Guid anAssignee = Row("MDL_SEG_PRAP", new { NOMECOMP_TXC = "Mario Rossi" }), anEditor = Row("MDL_SEG_PRAU", new { NOMECOMP_TXC = "Anna Verdi" });

            // The look-up must list the assignee inserted above even though the form is opened
            // without a protocol.
            Assert.Contains(anAssignee, Ids(LinkPage<SEG_PRAFController>("IDPRAP___UID")));
            Assert.Contains(anEditor, Ids(LinkPage<SEG_PRESController>("IDPRAU___UID")));
        }
    }

    /// <summary>The 008 CRM controllers' screens on the first site, signed in as its admin.</summary>
    [Collection("Database")]
    public class CrmControllersTests : IClassFixture<FirstSite>
    {
        /// <summary>
        /// Shared by every test of the class through IClassFixture, so the fixture's signed-in
        /// account is reused rather than signing in per test.
        /// </summary>
        private readonly FirstSite ourSite;

        public CrmControllersTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>
        /// Parses the form JSON, takes the field list at index 1 of "data" and returns the one
        /// field bound to theName; Single throws if no field or more than one field has that name.
        /// </summary>
        private static Dictionary<string, object> Field(string theForm, string theName) =>
            ((object[])((dynamic)new JavaScriptSerializer().DeserializeObject(theForm))["data"][1]).Cast<Dictionary<string, object>>().Single(f => (string)f["boundFieldName"] == theName);

        [Fact]
        public void NewRepresentative_ShowsTheRelationship()
        {
            string anOrgan = Insert("MDL_ORG_ORGN", "NOME_____TXG", "Consiglio", "PLURNOME_TXG", "Consigli");
            string aCommittee = Insert("MDL_ORG_COMM", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Consiglio direttivo", "CONGESCM_SNG", false);
            MasterRecord(aCommittee, "MDL_ORG_COMM");

            // An empty BELTEVAN_RECORD_ID opens a new record, and the parent id and field tie it
            // to the committee, as a representative added from the committee's page.
            string aForm = ourSite.Account.Post("ORG_COMP", "TELNEREXPrepareForm", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", aCommittee,
                "BELTEVAN_PARENT_FIELD", "IDCOMMIS_UID", "BELTEVAN_CUSTOM_DATA", "");

            // "visible" comes back from the deserializer as a boxed bool, so it is compared with
            // true as an object.
            Assert.Equal(true, Field(aForm, "IDRAPPER_UID")["visible"]);
        }

        [Fact]
        public void AcceptedEstimateWithoutDates_ShowsItsFields()
        {
            string aTicket = Insert("MDL_CRM_TICK", "CODIFINT_TXG", "T-1");
            MasterRecord(aTicket, "MDL_CRM_TICK");
            // The event gives the estimate 30 to 90 minutes; the assertion below expects exactly
            // these two numbers in the text.
            Insert("MDL_CRM_EVEN", "IDTICKET_UID", aTicket, "TIPOEVEN_TXC", "Stima in accettazione", "STDURMIN_ING", 30L, "STDURMAX_ING", 90L,
                "OWNER____OWN", "5EED0000-0000-0000-0000-000000000001", "TESTO____TXC", "Stima");

            string aForm = ourSite.Account.Post("CRM_TOOL3", "TELNEREXPrepareCustomForm", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "",
                "BELTEVAN_CUSTOM_DATA", aTicket + "|x");

            // With STDURMIN_ING 30 and STDURMAX_ING 90, the field's value reads "tra 30 e 90
            // minuti".
            Assert.Equal("tra 30 e 90 minuti", Field(aForm, "CUSTOM_TEMPIREAL")["value"]);
        }

        [Fact]
        public void CompanyChoice_ByAnAccountWithNoCompaniesNorContact_IsRefused()
        {
            const string ACCOUNT = "5EED0000-0000-0000-0000-000000000006", COMPANY = "5EED0033-0000-0000-0000-000000000001";
            // A freshly generated group id on every WBCF row, together with the contact cleared on
            // the next line, leaves the account with neither companies nor a contact.
            Exec("UPDATE MDL_CRM_WBCF SET IDGRUORG_UID = @G", "@G", NewId());
            Exec("UPDATE MDL_CMS_ACCN SET IDCONTAT_UID = NULL WHERE ID_______RGD = @A", "@A", ACCOUNT);
            try
            {
                // Record.Exception returns null when Post does not throw; aRefusal?.ToString()
                // then passes null, and Assert.Contains fails.
                Exception aRefusal = Record.Exception(() => ourSite.Account.Post("Session", "SetCompany", "optCompany", COMPANY));
                Assert.Contains("Azienda non valida", aRefusal?.ToString());
            }
            finally
            {
                // Runs even when the assertion fails, so the group and the account's contact are
                // set again for the tests that follow.
                Exec("UPDATE MDL_CRM_WBCF SET IDGRUORG_UID = '5EED0033-0000-0000-0000-000000000005'");
                Exec("UPDATE MDL_CMS_ACCN SET IDCONTAT_UID = @C WHERE ID_______RGD = @A", "@C", COMPANY, "@A", ACCOUNT);
            }
        }
    }
}
