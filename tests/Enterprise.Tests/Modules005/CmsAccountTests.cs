/*
 * Checks two CMS account features against the test database. The first sets a PIN for an account's
 * active device and then signs in with it. The second applies a firewall document rule whose
 * selection SQL decides which documents pass. Rows are seeded directly through the Db helpers,
 * then the entity methods run inside Db.AsAdmin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Modules005
{
    /// <summary>CMS accounts of the app: the PIN set from the account's active device, and the document rules of the CMS
    /// firewall, on the stand-in.</summary>
    [Collection("Database")]
    public class CmsAccountTests
    {
        public CmsAccountTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        [Fact]
        public void Pin_IsStoredHashed_AndSignsIn()
        {
            // account 0 (in the seed's culture) with its active device 1
            string[] i = { Db.Entity("MDL_CMS_ACCN", "ATTIV", new { NOME_____TXG = "Anna", USERNAME_TXG = Db.NewId(), PASSWORD_TXG = "-", FAILSNUM_ING = 0, IDCULTUR_UID = new System.Guid("5EED0000-0000-0000-0000-000000000005") }).ToString().ToUpper(), null };
            i[1] = Db.Entity("MDL_CMS_DVCE", "ATTIV", new { IDACCN___UID = new System.Guid(i[0]), DEVICEID_TXG = "device-1" }).ToString();
            ErrorMessage anError;
            Db.AsAdmin(() =>
            {
                var anAccount = new ACCN { ID_RGD = i[0] };
                // The account is loaded from its row before the PIN is set on it.
                Assert.True(anAccount.Read(out anError), anError?.Message);
                ACCN.SetPinResultTypes aResult;
                Assert.True(anAccount.TELNEREX_SetPin("135792", "device-1", out aResult, out anError), anError?.Message);
                Assert.Equal(ACCN.SetPinResultTypes.Success, aResult);
            });
            // Read back with plain SQL outside the entity: the stored value must differ from the
            // six digits given, yet the login below still accepts those digits.
            Assert.NotEqual("135792", Db.Read("SELECT PIN______TXG FROM MDL_CMS_ACCN WHERE ID_______RGD = @ID", "@ID", i[0]).Rows[0][0]);

            Db.AsAdmin(() =>
            {
                ACCN.LoginByPINResultTypes aResult;
                ACSS anAccess;
                string aRoleCodes, aRoleIds;
                // Signs in by account id and PIN, from the same device id the PIN was set for.
                Assert.True(new ACCN().TELNEREX_LogingByPIN(i[0], "135792", "device-1", "127.0.0.1", "test", null, out aResult, out anAccess, out aRoleCodes, out aRoleIds, out anError), anError?.Message);
                Assert.Equal(ACCN.LoginByPINResultTypes.Authenticated, aResult);
            });
        }

        // A document rule with a selection SQL passes the documents its SQL selects, and not the others.
        [Fact]
        public void DocumentRule_WithASelectionSql_AppliesOnlyToTheDocumentsItSelects()
        {
            string aSite = Db.NewId(), aLive = Db.NewId(), aDeleted = Db.NewId();
            // Two records, one flagged as deleted; the rule's SQL must let only the other one
            // through.
            Db.Run("INSERT INTO SYS_SEC_RECO (ID_______RGD, DELETE___SNG) VALUES (@0, 0), (@1, 1)", aLive, aDeleted);
            string aRule = Db.Insert("MDL_CMS_FDRU", "ABILITA__SNG", true, "ALLSITES_SNG", false, "ANONYMOU_SNG", true, "NOME_____TXG", "Documenti non cancellati",
                "PASS_____SNG", true, "POSIZION_ING", 10L, "CMPOCODE_TXG", "*", "SQL______SQL", "SELECT ID_______RGD FROM SYS_SEC_RECO WHERE ID_______RGD = @ID AND DELETE___SNG = 0");
            Db.Insert("MDL_CMS_FDSI", "IDFDRU___UID", aRule, "IDSITW___UID", aSite);
            // Moves the static rule cache date back by reflection, because the rule was inserted
            // straight into the tables and an already-loaded rule set would not contain it.
            typeof(FDRU).GetField("ourFDRUCacheDate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new DateTime(1900, 1, 1));
            Db.AsAdmin(() =>
            {
                foreach (string aDocument in new[] { aLive, aDeleted })
                {
                    bool aPass, anAuthentication;
                    ErrorMessage anError;
                    Assert.True(new FDRU().TELNEREX_ApplyRulesToRequest(new List<string> { "contratti" }, new List<string> { "testo" }, aDocument, aSite, null, null, out aPass, out anAuthentication, out anError), anError?.Message);
                    // The rule must pass the live document and must not pass the deleted one.
                    Assert.Equal(aDocument == aLive, aPass);
                }
            });
        }
    }
}
