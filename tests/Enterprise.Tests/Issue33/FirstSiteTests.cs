using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Issue33
{
    /// <summary>
    /// The first site from 005's seed (Seed/*.sql, in name order as start.sh loads them), started from the web root's
    /// Web.config in a host domain as the web host starts it, with the seeded account signed in through its pages.
    /// </summary>
    public sealed class FirstSite : HostFolder
    {
        public readonly Account Account;
        private readonly AppDomain ourDomain;

        public FirstSite()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            new SchemaDatabase();
            foreach (string aFile in Directory.GetFiles(Path.Combine(Db.Root, "005_BeltevanSDKCoreModules", "Seed"), "*.sql").OrderBy(f => f))
            {
                ErrorMessage anError;
                Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(aFile), SchemaDatabase.ConnectionString, out anError), aFile + ": " + anError?.Message);
            }
            XDocument aConfig = XDocument.Load(Path.Combine(Db.Root, "008_BeltevanWEBCRMControllers", "src", "Beltevan.WEB.CRM", "Beltevan.WEB.CRM", "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            aConfig.Save(Path.Combine(Folder, "web.config"));
            ourDomain = Domain("web.config");
            Account = Create<Account>(ourDomain);
            Assert.Equal("", Account.SignIn());
        }

        public override void Dispose()
        {
            Account.Stop();
            AppDomain.Unload(ourDomain);
            base.Dispose();
        }
    }

    /// <summary>Runs in the host domain: the seeded account's requests, on one session, as its pages make them.</summary>
    public class Account : MarshalByRefObject
    {
        private readonly TestContext ourContext = new TestContext { TheRequest = { TheUrl = new Uri("http://localhost/") } };

        private T With<T>(T theController, params string[] theForm) where T : Controller
        {
            ourContext.TheRequest.TheForm.Clear();
            for (int i = 0; i < theForm.Length; i += 2)
            {
                ourContext.TheRequest.TheForm.Add(theForm[i], theForm[i + 1]);
            }
            return ourContext.With(theController);
        }

        /// <summary>Starts the site, signs in as admin and takes the company step; "" or what failed.</summary>
        public string SignIn()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ErrorMessage anError;
            if (!Endpoints.Start(typeof(Beltevan.SDK.Web.Platform.Portal.CRM.BoundApplication), out anError))
            {
                return "start: " + anError?.Message;
            }
            With(new LoginController(), "txtUsername", "admin", "txtPassword", "Crm-Admin-1").Login((Guid?)null);
            With(new SessionController()).SelectCompany();
            return SessionManager.VerifySession(ourContext.TheSession) ? "" : "no session";
        }

        public void Stop()
        {
            Endpoints.Stop();
        }

        /// <summary>The session's company: id|name.</summary>
        public string Company() => SessionManager.GetCompanyId(ourContext.TheSession)?.ToUpper() + "|" + SessionManager.GetCompanyName(ourContext.TheSession);

        /// <summary>Sets the session's company, as the company step does.</summary>
        public void Company(string theId, string theName) => SessionManager.SetCompany(ourContext.TheSession, theId, theName);

        /// <summary>A data list's first page as the list asks it: its rows' cells, or the failed answer's status text.</summary>
        public string[][] Page(string theController, string theList, string theParentId = "")
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            var aController = (Beltevan.SDK.Web.Platform.MVC.Portal.ControllerDataBase)Activator.CreateInstance(typeof(CRMController).Assembly.GetType("Beltevan.WEB.CRM.Controllers." + theController + "Controller"));
            ActionResult aResult = With(aController, "BELTEVAN_DATALIST_NAME", theList, "BELTEVAN_PARENT_RECORD_ID", theParentId, "draw", "1", "start", "0", "length", "50",
                "order[0][column]", "0", "order[0][dir]", "asc", "search[value]", "", "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_CUSTOM_CHECKS", "[]").TELNEREXGetDatalistPage();
            if (aResult is HttpStatusCodeResult)
            {
                return new[] { new[] { ((HttpStatusCodeResult)aResult).StatusCode + " " + ((HttpStatusCodeResult)aResult).StatusDescription } };
            }
            object aData = ((JsonResult)aResult).Data;
            return ((List<List<object>>)aData.GetType().GetProperty("data").GetValue(aData)).Select(r => r.Select(c => Convert.ToString(c)).ToArray()).ToArray();
        }

        private dynamic Form(string theAction, string theRecordId, string theValues = null)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            var aController = With(new SEG_CONTAController(), "BELTEVAN_RECORD_ID", theRecordId, "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_PARENT_FIELD", "", "BELTEVAN_CUSTOM_DATA", "",
                "BELTEVAN_FORM_VALUES", theValues);
            var aResult = (JsonResult)(theAction == "TELNEREXSaveForm" ? aController.TELNEREXSaveForm() : aController.TELNEREXPrepareForm());
            return new JavaScriptSerializer().DeserializeObject(new JavaScriptSerializer().Serialize(aResult.Data));
        }

        /// <summary>
        /// Saves a company contact from SEG_CONTA as the page does (every editable field of the opened form, the given ones
        /// changed); the saved record's id, or the message.
        /// </summary>
        public string Save(string theRecordId, params string[] theFieldsAndValues)
        {
            var myValues = new List<string[]>();
            foreach (Dictionary<string, object> aField in (object[])Form("TELNEREXPrepareForm", theRecordId)["data"][1])
            {
                if ((bool)aField["editable"] && !(bool)aField["forceReadOnly"])
                {
                    int anIndex = Array.IndexOf(theFieldsAndValues, aField["boundFieldName"]);
                    myValues.Add(new[] { (string)aField["boundFieldName"], anIndex >= 0 ? theFieldsAndValues[anIndex + 1] : Convert.ToString(aField["value"]) });
                }
            }
            dynamic aSaved = Form("TELNEREXSaveForm", theRecordId, new JavaScriptSerializer().Serialize(myValues));
            return aSaved["resultLevel"] == 1 ? (string)aSaved["data"][0] : (string)aSaved["message"];
        }

        /// <summary>The named fields of a company contact as SEG_CONTA shows them.</summary>
        public string Read(string theRecordId, params string[] theFields)
        {
            var aFields = ((object[])Form("TELNEREXPrepareForm", theRecordId)["data"][1]).Cast<Dictionary<string, object>>();
            return string.Join("|", theFields.Select(n => Convert.ToString(aFields.Single(f => (string)f["boundFieldName"] == n)["value"])));
        }
    }

    [Collection("Database")]
    public class FirstSiteTests : IClassFixture<FirstSite>
    {
        private readonly Account ourAccount;

        public FirstSiteTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourAccount = theSite.Account;
        }

        [Fact]
        public void TheSeededAccountActsForItsCompanyWhoseCustomerAndSupplierListsAnswer()
        {
            Assert.Equal("5EED0033-0000-0000-0000-000000000001|Azienda Esempio S.r.l.", ourAccount.Company());
            // Without a company their where clauses compare the customer and supplier ids with '' and fail.
            Assert.DoesNotContain(ourAccount.Page("COM", "OFFRT_datalist"), r => r.Length == 1);
            Assert.DoesNotContain(ourAccount.Page("CNT", "FPAST_datalist"), r => r.Length == 1);
            // A company that is no supplier: the supplier lists compare with an id no supplier has, and are empty.
            string aCustomerOnly = Db.Row("MDL_SEG_CONT", new { TIPO_____TXC = "A", AZNDNOME_DNM = "Solo Cliente S.r.l." }).ToString();
            try
            {
                ourAccount.Company(aCustomerOnly, "Solo Cliente S.r.l.");
                Assert.Empty(ourAccount.Page("CNT", "FPAST_datalist"));
                Assert.Empty(ourAccount.Page("CNT", "FODOA_datalist"));
            }
            finally
            {
                ourAccount.Company("5EED0033-0000-0000-0000-000000000001", "Azienda Esempio S.r.l.");
            }
        }

        [Fact]
        public void ACompanyContactWithAddressEmailAndPhoneSavesAndReadsBack()
        {
            string anId = ourAccount.Save("", "AZNDNOME_DNM", "Cliente Prova S.p.A.", "INDIR1___IND", "Via Roma 1", "CAP1_____CAP", "20121", "CITTA1___CIT", "Milano",
                "NAZIONE1_NZE", "Italia", "EMAIL1___EML", "info@clienteprova.example.com", "TELEF1___TEL", "02 1234567");
            Assert.True(Guid.TryParse(anId, out _), anId);
            Assert.Equal("Cliente Prova S.p.A.|Via Roma 1|Milano|Italia|info@clienteprova.example.com|02 1234567",
                ourAccount.Read(anId, "AZNDNOME_DNM", "INDIR1___IND", "CITTA1___CIT", "NAZIONE1_NZE", "EMAIL1___EML", "TELEF1___TEL"));
            // The contact's rows, one per type: created by the types' codes, updated by their fixed ids.
            Assert.Equal(anId, ourAccount.Save(anId, "TELEF1___TEL", "02 7654321"));
            Assert.Equal(new[] { "Email 1|info@clienteprova.example.com", "Telefono 1|02 7654321" },
                ourAccount.Page("SEG_CONTA", "datalist_CNTT", anId).Select(r => r[1] + "|" + r[2]).OrderBy(r => r));
            Assert.Equal(new[] { "Indirizzo fatturazione|Via Roma 1|20121|Milano" },
                ourAccount.Page("SEG_CONTA", "datalist1", anId).Select(r => string.Join("|", r.Skip(1).Take(4))));
        }
    }
}
