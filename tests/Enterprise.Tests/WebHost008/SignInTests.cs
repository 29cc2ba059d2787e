using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml;
using System.Xml.Linq;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Xunit;

namespace Enterprise.Tests.WebHost008
{
    /// <summary>
    /// The CRM site's sign-in as the program runs it: Endpoints start the site of the web root's Web.config on
    /// the stand-in (schema and 005's seed), then the seeded account posts the login form and the company step
    /// sends it to the menu's home page; a wrong password makes no session.
    /// </summary>
    [Collection("Database")]
    public class SignInTests
    {
        private class TestRequest : HttpRequestBase
        {
            public NameValueCollection TheForm = new NameValueCollection();
            public override NameValueCollection Form => TheForm;
            public override Uri Url => new Uri("http://localhost/Login/Login");
            public override string UserHostAddress => "127.0.0.1";
            public override string UserAgent => "xunit";
        }

        private class TestSession : HttpSessionStateBase
        {
            private readonly Dictionary<string, object> ourValues = new Dictionary<string, object>();
            public override object this[string theName]
            {
                get { object aValue; ourValues.TryGetValue(theName, out aValue); return aValue; }
                set { ourValues[theName] = value; }
            }
            public override void Add(string theName, object theValue) { ourValues[theName] = theValue; }
            public override void Remove(string theName) { ourValues.Remove(theName); }
        }

        private class TestContext : HttpContextBase
        {
            public TestRequest TheRequest = new TestRequest();
            public TestSession TheSession = new TestSession();
            public override HttpRequestBase Request => TheRequest;
            public override HttpSessionStateBase Session => TheSession;
        }

        /// <summary>Runs in the host domain (its configuration holds the site) and reports what the site answered.</summary>
        public class Runner : MarshalByRefObject
        {
            private static T With<T>(T theController, TestContext theContext) where T : Controller
            {
                theController.ControllerContext = new ControllerContext(theContext, new RouteData(), theController);
                return theController;
            }

            private static string SignIn(string thePassword, out TestContext theContext)
            {
                theContext = new TestContext();
                theContext.TheRequest.TheForm.Add("txtUsername", "admin");
                theContext.TheRequest.TheForm.Add("txtPassword", thePassword);
                return ((RedirectResult)With(new LoginController(), theContext).Login((Guid?)null)).Url;
            }

            public string Run()
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                ErrorMessage anError;
                if (!Endpoints.Start(typeof(Beltevan.SDK.Web.Platform.Portal.CRM.BoundApplication), out anError))
                {
                    return "start: " + anError?.Message;
                }
                try
                {
                    TestContext aSignedIn;
                    string aLogin = SignIn("Crm-Admin-1", out aSignedIn);
                    bool aSession = Beltevan.SDK.Web.Platform.Portal.SessionManager.VerifySession(aSignedIn.TheSession);
                    string aHome = ((RedirectResult)With(new SessionController(), aSignedIn).SelectCompany()).Url;
                    TestContext aRefused;
                    SignIn("wrong", out aRefused);
                    return aLogin + "|" + aSession + "|" + aHome + "|" + Beltevan.SDK.Web.Platform.Portal.SessionManager.VerifySession(aRefused.TheSession);
                }
                finally
                {
                    Endpoints.Stop();
                }
            }
        }

        public SignInTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void TheSeededAccountSignsInAndReachesTheMenusHomePageAWrongPasswordDoesNot()
        {
            var aRoot = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(aRoot.FullName, "005_BeltevanSDKCoreModules"))) aRoot = aRoot.Parent;
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(Path.Combine(aRoot.FullName, "005_BeltevanSDKCoreModules", "Seed", "FirstSite.sql")),
                SchemaDatabase.ConnectionString, out anError), anError?.Message);

            // The web root's configuration, its site on the test database, laid out as under the web host.
            XDocument aConfig = XDocument.Load(Path.Combine(aRoot.FullName, "008_BeltevanWEBCRMControllers", "src", "Beltevan.WEB.CRM", "Beltevan.WEB.CRM", "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            string aFolder = Path.Combine(Path.GetTempPath(), "web008-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(aFolder, "bin"));
            foreach (string aFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(aFile, Path.Combine(aFolder, "bin", Path.GetFileName(aFile)));
            }
            aConfig.Save(Path.Combine(aFolder, "web.config"));
            AppDomain aDomain = AppDomain.CreateDomain("web008-host", null, new AppDomainSetup { ApplicationBase = aFolder, PrivateBinPath = "bin", ConfigurationFile = Path.Combine(aFolder, "web.config") });

            string aResult = ((Runner)aDomain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName)).Run();
            AppDomain.Unload(aDomain);
            Directory.Delete(aFolder, true);

            XmlDocument aMenu;
            Assert.True(MenuSource.GetMenu(MenuTypes.CRM, out aMenu, out anError), anError?.Message);
            Assert.Equal("/Session/SelectCompany|True|" + aMenu.SelectSingleNode("//Link").Attributes["Target"].Value + "|False", aResult);
        }
    }
}
