using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Xunit;

namespace Enterprise.Tests.Support
{
    /// <summary>
    /// The first site from 005's seed (Seed/*.sql, in name order as start.sh loads them), started from the web root's
    /// Web.config in a host domain as the web host starts it (LANG it_IT.UTF-8, as run-web.sh: on Mono a new domain takes
    /// its culture from it, and the site's domain reads amounts), its stored files in the host folder, the seeded account
    /// signed in through its pages.
    /// </summary>
    public sealed class FirstSite : HostFolder
    {
        public readonly Account Account;
        private readonly AppDomain ourDomain;
        private readonly string ourLang = Environment.GetEnvironmentVariable("LANG");

        public FirstSite()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            Environment.SetEnvironmentVariable("LANG", "it_IT.UTF-8");
            new SchemaDatabase();
            foreach (string aFile in Directory.GetFiles(Path.Combine(Db.Root, "Beltevan.SDK.Core", "Seed"), "*.sql").OrderBy(f => f))
            {
                ErrorMessage anError;
                Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(aFile), SchemaDatabase.ConnectionString, out anError), aFile + ": " + anError?.Message);
            }
            XDocument aConfig = XDocument.Load(Path.Combine(Db.WebRoot, "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            aConfig.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "FilesPath"), new XAttribute("value", Path.Combine(Folder, "files"))));
            aConfig.Save(Path.Combine(Folder, "web.config"));
            ourDomain = Domain("web.config");
            Account = Create<Account>(ourDomain);
            Assert.Equal("", Account.SignIn());
        }

        public override void Dispose()
        {
            Account.Stop();
            AppDomain.Unload(ourDomain);
            Environment.SetEnvironmentVariable("LANG", ourLang);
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

        /// <summary>"Importa fattura" (CNT_TOOL1) executed with the file as the page sends its file field; the answer's message.</summary>
        public string Import(string theFileName, string theXml)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string aField = theFileName + ";data:text/xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(theXml));
            ActionResult aResult = With(new CNT_TOOL1Controller(), "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "",
                "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(new[] { new[] { "CUSTOM_FILE_XML", aField } })).TELNEREXCustomFormExecute();
            return ((ajaxResult)((JsonResult)aResult).Data).message;
        }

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

        /// <summary>A JSON action of a CRM controller posted with the given form fields (name, value pairs); its answer as JSON.</summary>
        public string Post(string theController, string theAction, params string[] theForm)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            var aController = (Controller)Activator.CreateInstance(typeof(CRMController).Assembly.GetType("Beltevan.WEB.CRM.Controllers." + theController + "Controller"));
            var aResult = (JsonResult)aController.GetType().GetMethod(theAction, Type.EmptyTypes).Invoke(With(aController, theForm), null);
            return new JavaScriptSerializer().Serialize(aResult.Data);
        }

        private dynamic Form(string theController, string theAction, string theRecordId, string theParentId = "", string theParentField = "", string theValues = null) =>
            new JavaScriptSerializer().DeserializeObject(Post(theController, theAction, "BELTEVAN_RECORD_ID", theRecordId, "BELTEVAN_PARENT_RECORD_ID", theParentId,
                "BELTEVAN_PARENT_FIELD", theParentField, "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_FORM_VALUES", theValues));

        /// <summary>
        /// Saves a form on a record (or a new one under theParentId) as the page does: every field of the opened form, those
        /// the user can't edit too, the given ones changed. The answer as JSON.
        /// </summary>
        public string SaveForm(string theController, string theRecordId, string theParentId, string theParentField, params string[] theFieldsAndValues)
        {
            var myValues = ((object[])Form(theController, "TELNEREXPrepareForm", theRecordId, theParentId, theParentField)["data"][1]).Cast<Dictionary<string, object>>().Select(f =>
            {
                int anIndex = Array.IndexOf(theFieldsAndValues, (string)f["boundFieldName"]);
                return new[] { (string)f["boundFieldName"], anIndex >= 0 ? theFieldsAndValues[anIndex + 1] : Convert.ToString(f["value"]) };
            });
            return Post(theController, "TELNEREXSaveForm", "BELTEVAN_RECORD_ID", theRecordId, "BELTEVAN_PARENT_RECORD_ID", theParentId, "BELTEVAN_PARENT_FIELD", theParentField,
                "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(myValues));
        }

        /// <summary>Saves a form as SaveForm does; the saved record's id, or the message.</summary>
        public string Save(string theController, string theRecordId, string theParentId, string theParentField, params string[] theFieldsAndValues)
        {
            dynamic aSaved = new JavaScriptSerializer().DeserializeObject(SaveForm(theController, theRecordId, theParentId, theParentField, theFieldsAndValues));
            return aSaved["resultLevel"] == 1 ? (string)aSaved["data"][0] : (string)aSaved["message"];
        }

        /// <summary>The named fields of a company contact as SEG_CONTA shows them.</summary>
        public string Read(string theRecordId, params string[] theFields)
        {
            var aFields = ((object[])Form("SEG_CONTA", "TELNEREXPrepareForm", theRecordId)["data"][1]).Cast<Dictionary<string, object>>();
            return string.Join("|", theFields.Select(n => Convert.ToString(aFields.Single(f => (string)f["boundFieldName"] == n)["value"])));
        }
    }
}
