using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SRV.Core;
using Xunit;

namespace Enterprise.Tests.CrmComSeg027
{
    /// <summary>
    /// Asks a 008 controller for a page of one of its data lists as the browser does (TELNEREXGetDatalistPage), with a
    /// portal session; the request's host is a site whose domain is this one, and the platform session is an admin's.
    /// </summary>
    public abstract class PortalTest : IDisposable
    {
        private const string HOST = "crm27.test";
        private static readonly FieldInfo ourDomains = typeof(Endpoints).GetField("ourAppDomains", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ourHosts = typeof(HostHeaderManager).GetField("ourCache", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly FieldInfo ourActiveSession = typeof(SESS).GetField("ourActiveSession", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>The portal session: CMS account, company contact, role codes.</summary>
        protected string ourAccount, ourCompany, ourRoles = "CRM_CLIENTE";

        protected PortalTest()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ((SortedList)ourDomains.GetValue(null))[HOST] = AppDomain.CurrentDomain;
            Type aMapper = typeof(HostHeaderManager).GetNestedType("RequestMapper", BindingFlags.NonPublic);
            object aSite = Activator.CreateInstance(aMapper, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null,
                new object[] { new SITW { ID_RGD = Guid.NewGuid().ToString(), NOME_TXG = "crm27" }, HOST }, null);
            ourHosts.SetValue(null, new Hashtable { { HOST, aSite } });

            Guid aUser = Guid.NewGuid();
            Row("SYS_SEC_USER", new { ID_______RGD = aUser, USERNAME_TXG = "admin27", FULLNAME_TXG = "Admin", ISADMIN__SNG = true });
            var anAdmin = new SESS { IDUSER_UID = aUser.ToString(), ISADMIN_SNG = true };
            ourActiveSession.SetValue(null, anAdmin);
            typeof(SESS).GetMethod("SetActiveSession", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { anAdmin });
        }

        public void Dispose()
        {
            ((SortedList)ourDomains.GetValue(null)).Remove(HOST);
            ourHosts.SetValue(null, null);
            ourActiveSession.SetValue(null, null);
        }

        /// <summary>Inserts a row (the properties are the columns) and returns its id.</summary>
        protected static Guid Row(string theTable, object theColumns)
        {
            var myColumns = theColumns.GetType().GetProperties().ToList();
            Guid anId = (Guid?)myColumns.FirstOrDefault(p => p.Name == "ID_______RGD")?.GetValue(theColumns) ?? Guid.NewGuid();
            myColumns.RemoveAll(p => p.Name == "ID_______RGD");
            var myParameters = new List<SqlParameter> { new SqlParameter("@ID", anId) };
            myParameters.AddRange(myColumns.Select((p, i) => new SqlParameter("@P" + i, p.GetValue(theColumns) ?? DBNull.Value)));
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement("INSERT INTO " + theTable + " (ID_______RGD" + string.Concat(myColumns.Select(p => ", " + p.Name))
                + ") VALUES (@ID" + string.Concat(myColumns.Select((p, i) => ", @P" + i)) + ")", myParameters, out anError), anError?.Message);
            return anId;
        }

        /// <summary>Inserts an entity's row and its master record in the given native status.</summary>
        protected static Guid Entity(string theTable, string theStatus, object theColumns)
        {
            Guid anId = Row(theTable, theColumns);
            Row("SYS_SEC_RECO", new { ID_______RGD = anId, SCHDNOME_TXG = theTable, STNATIVO_TXC = theStatus, DELETE___SNG = false });
            return anId;
        }

        /// <summary>A file and its pointer; returns the pointer's id.</summary>
        protected static Guid File(string theName, Guid? theEntity = null, string theRole = null)
        {
            Guid aFile = Row("SYS_DMS_FILE", new { NOME_____TXG = theName, DATA_____DTC = new DateTime(2024, 3, 1), DIMENS___ING = 2048L });
            return Row("SYS_DMS_FPTR", new { IDFILE___UID = aFile, IDENTITY_UID = theEntity, RUOLO____TXC = theRole });
        }

        /// <summary>The rows of the first page of a data list, as the controller formats them.</summary>
        protected List<List<object>> Page(ControllerDataBase theController, string theList, string theParent = null)
        {
            return Page(theController, theList, theParent, null, null, null);
        }

        /// <summary>The rows of the first page of a link field's look-up list, for a record or the record that owns it.</summary>
        protected List<List<object>> LinkPage(ControllerDataBase theController, string theField, string theOwner = null, string theEntity = null)
        {
            return Page(theController, null, null, theField, theOwner, theEntity);
        }

        private List<List<object>> Page(ControllerDataBase theController, string theList, string theParent, string theLinkField, string theOwner, string theEntity)
        {
            var aContext = new Context();
            aContext.TheRequest.TheForm.Add(new NameValueCollection
            {
                { "BELTEVAN_DATALIST_NAME", theList }, { "BELTEVAN_PARENT_RECORD_ID", theParent }, { "BELTEVAN_LINKFIELD_NAME", theLinkField },
                { "BELTEVAN_LINKFIELD_ENTITY_ID", theEntity }, { "BELTEVAN_LINKFIELD_OWNER_ENTITY_ID", theOwner }, { "draw", "1" }, { "start", "0" }, { "length", "50" },
                { "order[0][column]", "0" }, { "order[0][dir]", "asc" }, { "search[value]", "" }
            });
            aContext.TheSession["TELNEREX_SESSION_ACCOUNT_ID"] = ourAccount;
            aContext.TheSession["TELNEREX_SESSION_COMPANY_ID"] = ourCompany;
            aContext.TheSession["TELNEREX_SESSION_ROLE_CODES"] = ourRoles;
            aContext.TheSession["TELNEREX_SESSION_ID"] = Guid.NewGuid().ToString();
            aContext.TheSession["TELNEREX_ANAGRAFICHE_ALERT_OK"] = true;
            // the back-office connection some forms read their records through, its domain being this one
            var aConnection = (Connection)FormatterServices.GetUninitializedObject(typeof(Connection));
            typeof(Connection).GetField("ourAppDomain", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(aConnection, AppDomain.CurrentDomain);
            aContext.TheSession["BELTEVAN_CONNECTION"] = aConnection;
            theController.ControllerContext = new ControllerContext(aContext, new RouteData(), theController);

            ActionResult aResult = theController.TELNEREXGetDatalistPage();
            if (aResult is HttpStatusCodeResult anError) throw new Xunit.Sdk.XunitException(theList + theLinkField + ": " + anError.StatusDescription);
            object aPage = ((JsonResult)aResult).Data;
            return (List<List<object>>)aPage.GetType().GetProperty("data").GetValue(aPage);
        }

        /// <summary>The ids (first column) of a page.</summary>
        protected static Guid[] Ids(List<List<object>> thePage) => thePage.Select(r => (Guid)r[0]).ToArray();

        private class Session : HttpSessionStateBase
        {
            private readonly Dictionary<string, object> ourItems = new Dictionary<string, object>();
            public override object this[string theName]
            {
                get { object aValue; return ourItems.TryGetValue(theName, out aValue) ? aValue : null; }
                set { ourItems[theName] = value; }
            }
            public override void Add(string theName, object theValue) { ourItems[theName] = theValue; }
        }

        private class Request : HttpRequestBase
        {
            public readonly NameValueCollection TheForm = new NameValueCollection();
            public override NameValueCollection Form => TheForm;
            public override Uri Url => new Uri("http://" + HOST + "/CRM/TELNEREXGetDatalistPage");
        }

        private class Context : HttpContextBase
        {
            public readonly Request TheRequest = new Request();
            public readonly Session TheSession = new Session();
            public override HttpRequestBase Request => TheRequest;
            public override HttpSessionStateBase Session => TheSession;
        }
    }
}
