using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;
using Xunit;

namespace Enterprise.Tests.Support
{
    /// <summary>A request as the tests make it: its form, body and address (its path, and the app-relative one routes read).</summary>
    public class TestRequest : HttpRequestBase
    {
        public readonly NameValueCollection TheForm = new NameValueCollection();
        public Stream TheBody = new MemoryStream();
        public Uri TheUrl = new Uri("http://localhost/");
        public override NameValueCollection Form => TheForm;
        public override NameValueCollection QueryString => new NameValueCollection();
        public override Stream InputStream => TheBody;
        public override Uri Url => TheUrl;
        public override string Path => TheUrl.AbsolutePath;
        public override string AppRelativeCurrentExecutionFilePath => "~" + Path;
        public override string PathInfo => "";
        public override string UserHostAddress => "127.0.0.1";
        public override string UserAgent => "xunit";
    }

    /// <summary>A session's values.</summary>
    public class TestSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> ourValues = new Dictionary<string, object>();
        public override object this[string theName] { get => ourValues.TryGetValue(theName, out var aValue) ? aValue : null; set => ourValues[theName] = value; }
        public override void Add(string theName, object theValue) => ourValues[theName] = theValue;
        public override void Remove(string theName) => ourValues.Remove(theName);
    }

    /// <summary>A request and its session.</summary>
    public class TestContext : HttpContextBase
    {
        public readonly TestRequest TheRequest = new TestRequest();
        public readonly TestSession TheSession = new TestSession();
        public override HttpRequestBase Request => TheRequest;
        public override HttpSessionStateBase Session => TheSession;

        /// <summary>theController, on this request.</summary>
        public T With<T>(T theController) where T : System.Web.Mvc.ControllerBase
        {
            theController.ControllerContext = new ControllerContext(this, new RouteData(), theController);
            return theController;
        }
    }

    /// <summary>
    /// The CRM site in this process, as far as the 008 controllers' data lists need it: the host HOST mapped to an endpoint
    /// whose domain is this one, a signed-in admin (platform session) and the portal session of an account of a company
    /// with role codes (and a client connection in this domain). Used, or derived from by a test class; Dispose puts the
    /// statics back.
    /// </summary>
    public class WebSite : IDisposable
    {
        public const string HOST = "crm.test";
        private static readonly FieldInfo ourAppDomains = typeof(Endpoints).GetField("ourAppDomains", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ourHostCache = typeof(HostHeaderManager).GetField("ourCache", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>The signed-in admin.</summary>
        public readonly string UserId = Db.User(null, true);

        /// <summary>The portal session: account (the admin's user id unless set), company, role codes.</summary>
        public string AccountId, CompanyId = Id(), Roles;

        public WebSite(string theRoles = "CRM_ADMIN")
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            AccountId = UserId;
            Roles = theRoles;
            Db.Activate(new SESS { IDUSER_UID = UserId, ISADMIN_SNG = true }, true);
            ((SortedList)ourAppDomains.GetValue(null))[HOST] = AppDomain.CurrentDomain;
            var aMapper = typeof(HostHeaderManager).GetNestedType("RequestMapper", BindingFlags.NonPublic);
            ourHostCache.SetValue(null, new Hashtable { [HOST] = Activator.CreateInstance(aMapper, new SITW { ID_RGD = Id(), NOME_TXG = "crm" }, HOST) });
        }

        public void Dispose()
        {
            ((SortedList)ourAppDomains.GetValue(null)).Remove(HOST);
            ourHostCache.SetValue(null, null);
            Db.Activate(null);
        }

        /// <summary>A new id, written as the pages give ids back.</summary>
        public static string Id() => Guid.NewGuid().ToString();

        /// <summary>A controller on a request to this site with the portal session and the form given.</summary>
        public T Controller<T>(NameValueCollection theForm) where T : Controller, new()
        {
            var aContext = new TestContext { TheRequest = { TheUrl = new Uri("http://" + HOST + "/") } };
            aContext.TheRequest.TheForm.Add(theForm);
            var aConnection = new Connection();
            typeof(Connection).GetField("ourAppDomain", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aConnection, AppDomain.CurrentDomain);
            aContext.TheSession["BELTEVAN_CONNECTION"] = aConnection;
            aContext.TheSession["BELTEVAN_USER_ID"] = UserId;
            aContext.TheSession["TELNEREX_SESSION_ID"] = Id();
            aContext.TheSession["TELNEREX_SESSION_ACCOUNT_ID"] = AccountId;
            aContext.TheSession["TELNEREX_SESSION_ROLE_CODES"] = Roles;
            aContext.TheSession["TELNEREX_SESSION_COMPANY_ID"] = CompanyId;
            aContext.TheSession["TELNEREX_ANAGRAFICHE_ALERT_OK"] = true;
            return aContext.With(new T());
        }

        /// <summary>
        /// One page of a data list the way the browser asks it of the portal controller (TELNEREXGetDatalistPage), with the
        /// custom checks given; fails on an error answer. Rows as the page sends them: column 0 the row id.
        /// </summary>
        public List<List<object>> Page<T>(string theList, string theParentId = null, string[] theChecks = null) where T : ControllerDataBase, new() =>
            AskPage<T>(theList, theParentId, null, null, null, theChecks);

        /// <summary>One page of a link field's look-up list, for a record or the record that owns it.</summary>
        public List<List<object>> LinkPage<T>(string theField, string theOwnerId = null, string theEntityId = null) where T : ControllerDataBase, new() =>
            AskPage<T>(null, null, theField, theOwnerId, theEntityId, null);

        private List<List<object>> AskPage<T>(string theList, string theParentId, string theLinkField, string theOwnerId, string theEntityId, string[] theChecks)
            where T : ControllerDataBase, new()
        {
            var aForm = new NameValueCollection
            {
                { "BELTEVAN_DATALIST_NAME", theList }, { "BELTEVAN_PARENT_RECORD_ID", theParentId }, { "BELTEVAN_LINKFIELD_NAME", theLinkField },
                { "BELTEVAN_LINKFIELD_ENTITY_ID", theEntityId }, { "BELTEVAN_LINKFIELD_OWNER_ENTITY_ID", theOwnerId }, { "draw", "1" }, { "start", "0" },
                { "length", "1000" }, { "order[0][column]", "0" }, { "order[0][dir]", "asc" }, { "search[value]", "" }
            };
            if (theChecks != null) aForm.Add("BELTEVAN_CUSTOM_CHECKS", "[" + string.Join(",", theChecks.Select(c => "\"" + c + "\"")) + "]");
            ActionResult aResult = Controller<T>(aForm).TELNEREXGetDatalistPage();
            var aStatus = aResult as HttpStatusCodeResult;
            Assert.True(aStatus == null, theList + theLinkField + ": " + aStatus?.StatusDescription);
            object aData = ((JsonResult)aResult).Data;
            return (List<List<object>>)aData.GetType().GetProperty("data").GetValue(aData);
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

        /// <summary>The ids (first column) of a page.</summary>
        public static Guid[] Ids(List<List<object>> thePage) => thePage.Select(r => (Guid)r[0]).ToArray();
    }
}
