using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;
using Xunit;

namespace Enterprise.Tests.Lists026
{
    /// <summary>
    /// The CRM site in this process, as far as the 008 controllers' data lists need it: the host "lists026.test" mapped
    /// to an endpoint whose domain is this one, a signed-in admin (platform session, portal session keys and a client
    /// connection in this domain). Dispose puts the statics back.
    /// </summary>
    public sealed class WebSite : IDisposable
    {
        public const string Host = "lists026.test";
        public readonly string UserId = Guid.NewGuid().ToString();
        public readonly string CompanyId = Guid.NewGuid().ToString();
        private static readonly FieldInfo ourAppDomains = typeof(Endpoints).GetField("ourAppDomains", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ourHostCache = typeof(HostHeaderManager).GetField("ourCache", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ourActiveSession = typeof(SESS).GetField("ourActiveSession", BindingFlags.NonPublic | BindingFlags.Static);

        public WebSite()
        {
            Exec("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, ISADMIN__SNG) VALUES (@U, @N, 'Amministratore', 1)", "@U", UserId, "@N", "admin" + UserId.Substring(0, 8));
            var anAdmin = new SESS { IDUSER_UID = UserId, ISADMIN_SNG = true };
            ourActiveSession.SetValue(null, anAdmin);
            typeof(SESS).GetMethod("SetActiveSession", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { anAdmin });
            ((SortedList)ourAppDomains.GetValue(null))[Host] = AppDomain.CurrentDomain;
            var aMapper = typeof(HostHeaderManager).GetNestedType("RequestMapper", BindingFlags.NonPublic);
            ourHostCache.SetValue(null, new Hashtable { [Host] = Activator.CreateInstance(aMapper, new SITW { ID_RGD = Guid.NewGuid().ToString(), NOME_TXG = "lists026" }, Host) });
            // WKF_GETALIASSTATI (status aliases for the status columns) is the WKF package's; without it the first status
            // column read would throw and leave the alias cache empty anyway.
            var anAliases = typeof(SALI).GetField("ourAlias", BindingFlags.NonPublic | BindingFlags.Static);
            if (typeof(SALI).Assembly.GetManifestResourceStream("Beltevan.SDK.Core.Modules.WKF.Queries.GETALIASSTATI.sql") == null && anAliases.GetValue(null) == null)
                anAliases.SetValue(null, new Hashtable());
        }

        public void Dispose()
        {
            ((SortedList)ourAppDomains.GetValue(null)).Remove(Host);
            ourHostCache.SetValue(null, null);
            ourActiveSession.SetValue(null, null);
        }

        /// <summary>Runs plain SQL with name/value parameter pairs.</summary>
        public static void Exec(string theSql, params object[] theNamesAndValues)
        {
            var myParameters = new List<SqlParameter>();
            for (int i = 0; i < theNamesAndValues.Length; i += 2)
                myParameters.Add(new SqlParameter((string)theNamesAndValues[i], theNamesAndValues[i + 1] ?? DBNull.Value));
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement(theSql, myParameters, out anError), anError?.Message);
        }

        /// <summary>A controller on a request to this site, signed in as the admin, with the given form.</summary>
        public T Controller<T>(NameValueCollection theForm) where T : Controller, new()
        {
            var aSession = new TestSession();
            var aConnection = new Connection();
            typeof(Connection).GetField("ourAppDomain", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aConnection, AppDomain.CurrentDomain);
            aSession["BELTEVAN_CONNECTION"] = aConnection;
            aSession["BELTEVAN_USER_ID"] = UserId;
            aSession["TELNEREX_SESSION_ID"] = Guid.NewGuid().ToString();
            aSession["TELNEREX_SESSION_ACCOUNT_ID"] = UserId;
            aSession["TELNEREX_SESSION_ROLE_CODES"] = "CRM_ADMIN";
            aSession["TELNEREX_SESSION_COMPANY_ID"] = CompanyId;
            var aController = new T();
            aController.ControllerContext = new ControllerContext(new TestContext(new TestRequest(theForm), aSession), new RouteData(), aController);
            return aController;
        }

        /// <summary>
        /// One page of a data list (or of a link field's look-up) the way the browser asks it of the portal controller
        /// (TELNEREXGetDatalistPage); fails on an error answer. Rows as the page sends them: column 0 the row id.
        /// </summary>
        public List<List<object>> Page<T>(string theList, string theParentId = null, string theLinkField = null, string theOwnerId = null,
            string[] theChecks = null, int theSortColumn = 0) where T : Controller, new()
        {
            var aForm = new NameValueCollection
            {
                { "BELTEVAN_DATALIST_NAME", theList }, { "BELTEVAN_PARENT_RECORD_ID", theParentId }, { "BELTEVAN_LINKFIELD_NAME", theLinkField },
                { "BELTEVAN_LINKFIELD_OWNER_ENTITY_ID", theOwnerId }, { "draw", "1" }, { "start", "0" }, { "length", "50" },
                { "order[0][column]", theSortColumn.ToString() }, { "order[0][dir]", "asc" }, { "search[value]", "" }
            };
            if (theChecks != null) aForm.Add("BELTEVAN_CUSTOM_CHECKS", "[" + string.Join(",", theChecks.Select(c => "\"" + c + "\"")) + "]");
            var aController = Controller<T>(aForm);
            var aResult = (ActionResult)typeof(T).GetMethod("TELNEREXGetDatalistPage").Invoke(aController, null);
            var aStatus = aResult as HttpStatusCodeResult;
            Assert.True(aStatus == null, theList + theLinkField + ": " + aStatus?.StatusDescription);
            object aData = ((JsonResult)aResult).Data;
            return ((List<List<object>>)aData.GetType().GetProperty("data").GetValue(aData)).ToList();
        }

        /// <summary>
        /// One page of a list definition straight from the data-list engine, with extra parameters, as the portal's
        /// GetDataPage hands them on (the portal's own route fails on Mono for parent-control keys: Mono's
        /// JavaScriptSerializer gives their pairs as ArrayList, which the portal casts to object[]).
        /// </summary>
        public static DataTable EnginePage(DatalistDefinition theDefinition, SortedList theParameters)
        {
            var anEngine = new SqlDataViewEngine(theDefinition.MSTDBViewName, theParameters, theDefinition.TELNEREXOffsetWhereClause, null,
                theDefinition.TELNEREXBoundEntityToValidate, theDefinition.TELNEREXBoundEntityForWorkflow);
            anEngine.Start("", null, null, null, null, null, null);
            int aCount;
            return anEngine.GetDataPage(0, 50, false, out aCount);
        }

        private sealed class TestSession : HttpSessionStateBase
        {
            private readonly Dictionary<string, object> ourValues = new Dictionary<string, object>();
            public override object this[string theName] { get => ourValues.TryGetValue(theName, out var aValue) ? aValue : null; set => ourValues[theName] = value; }
            public override void Add(string theName, object theValue) => ourValues[theName] = theValue;
            public override void Remove(string theName) => ourValues.Remove(theName);
        }

        private sealed class TestRequest : HttpRequestBase
        {
            private readonly NameValueCollection ourForm;
            public TestRequest(NameValueCollection theForm) { ourForm = theForm; }
            public override NameValueCollection Form => ourForm;
            public override Uri Url => new Uri("http://" + Host + "/");
            public override string UserHostAddress => "127.0.0.1";
        }

        private sealed class TestContext : HttpContextBase
        {
            private readonly HttpRequestBase ourRequest;
            private readonly HttpSessionStateBase ourSession;
            public TestContext(HttpRequestBase theRequest, HttpSessionStateBase theSession) { ourRequest = theRequest; ourSession = theSession; }
            public override HttpRequestBase Request => ourRequest;
            public override HttpSessionStateBase Session => ourSession;
        }
    }
}
