using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Linq;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Enterprise.Tests.Support;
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
        /// <summary>Runs in the host domain (its configuration holds the site) and reports what the site answered.</summary>
        public class Runner : MarshalByRefObject
        {
            private static string SignIn(string thePassword, out TestContext theContext)
            {
                theContext = new TestContext { TheRequest = { TheUrl = new Uri("http://localhost/Login/Login") } };
                theContext.TheRequest.TheForm.Add("txtUsername", "admin");
                theContext.TheRequest.TheForm.Add("txtPassword", thePassword);
                return ((RedirectResult)theContext.With(new LoginController()).Login((Guid?)null)).Url;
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
                    string aHome = ((RedirectResult)aSignedIn.With(new SessionController()).SelectCompany()).Url;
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
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(Path.Combine(Db.Root, "Beltevan.SDK.Core", "Seed", "FirstSite.sql")),
                SchemaDatabase.ConnectionString, out anError), anError?.Message);

            // The web root's configuration, its site on the test database, laid out as under the web host.
            XDocument aConfig = XDocument.Load(Path.Combine(Db.WebRoot, "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            string aResult;
            using (var aHost = new HostFolder())
            {
                aConfig.Save(Path.Combine(aHost.Folder, "web.config"));
                AppDomain aDomain = aHost.Domain("web.config");
                aResult = HostFolder.Create<Runner>(aDomain).Run();
                AppDomain.Unload(aDomain);
            }

            XmlDocument aMenu;
            Assert.True(MenuSource.GetMenu(MenuTypes.CRM, out aMenu, out anError), anError?.Message);
            Assert.Equal("/Session/SelectCompany|True|" + aMenu.SelectSingleNode("//Link").Attributes["Target"].Value + "|False", aResult);
        }
    }
}
