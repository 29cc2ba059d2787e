using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Script.Serialization;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// A committee of the account's company (ORG_COMM) on the first site, with the README's kind of rows (an organ, a
    /// committee granting CRM_ADMIN its functions, a person related to the company): a representative saved through
    /// ORG_COMP as the page posts it and removed through "Elimina Componente" (ORG_TOOL1), whose page, as the web root
    /// serves it, shows its answers as check boxes.
    /// </summary>
    [Collection("Database")]
    public class CommitteeTests : IClassFixture<FirstSite>
    {
        private const string COMPANY = "5EED0033-0000-0000-0000-000000000001", CRM_ADMIN = "5EED0000-0000-0000-0000-000000000007";
        private readonly FirstSite ourSite;

        public CommitteeTests(FirstSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>
        /// Runs in the web root's domain, served by ASP.NET in this process (a copy in the site's host folder, on the test
        /// database): the site's pages asked on one session as a browser asks them (a form given: posted); the answer's body.
        /// </summary>
        public class Browser : MarshalByRefObject
        {
            private string ourCookies = "";

            private class Request : SimpleWorkerRequest
            {
                private readonly byte[] ourForm;
                private readonly Browser ourBrowser;
                public readonly ManualResetEvent TheEnd = new ManualResetEvent(false);

                public Request(Browser theBrowser, string thePage, string theQuery, string theForm, TextWriter theOutput) : base(thePage, theQuery, theOutput)
                {
                    ourBrowser = theBrowser;
                    ourForm = theForm == null ? null : Encoding.UTF8.GetBytes(theForm);
                }

                public override string GetHttpVerbName() => ourForm == null ? "GET" : "POST";
                public override string GetKnownRequestHeader(int theIndex) => theIndex == HeaderCookie ? ourBrowser.ourCookies : ourForm == null ? null :
                    theIndex == HeaderContentType ? "application/x-www-form-urlencoded" : theIndex == HeaderContentLength ? ourForm.Length.ToString() : null;
                public override byte[] GetPreloadedEntityBody() => ourForm;
                public override bool IsEntireEntityBodyIsPreloaded() => true;
                public override void SendKnownResponseHeader(int theIndex, string theValue) => SendUnknownResponseHeader(GetKnownResponseHeaderName(theIndex), theValue);
                public override void SendUnknownResponseHeader(string theName, string theValue)
                {
                    if (theName == "Set-Cookie") ourBrowser.ourCookies += theValue.Split(';')[0] + "; ";
                }
                public override void EndOfRequest() => TheEnd.Set();
            }

            /// <summary>A page (path under the site, query) asked, or posted with theForm (URL-encoded); its body once answered.</summary>
            public string Ask(string thePage, string theQuery = "", string theForm = null)
            {
                var anOutput = new StringWriter();
                var aRequest = new Request(this, thePage, theQuery, theForm, anOutput);
                HttpRuntime.ProcessRequest(aRequest);
                aRequest.TheEnd.WaitOne();
                return anOutput.ToString();
            }

            /// <summary>Ends the web application (its sites stop) and its domain.</summary>
            public void Stop() => HttpRuntime.UnloadAppDomain();
        }

        private static dynamic Json(string theText) => new JavaScriptSerializer().DeserializeObject(theText);

        private static string Recorded(string theTable, params object[] theColumnsAndValues)
        {
            string anId = Db.Insert(theTable, theColumnsAndValues);
            Db.MasterRecord(anId, theTable);
            return anId;
        }

        [Fact]
        public void ARepresentativeSavedThroughTheForm_IsListedInComponenti_AndRemovedThroughEliminaComponente()
        {
            string anOrgan = Db.Insert("MDL_ORG_ORGN", "NOME_____TXG", "Consiglio", "PLURNOME_TXG", "Consigli");
            string aCommittee = Recorded("MDL_ORG_COMM", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Consiglio direttivo", "RAPPRWAR_ING", 2L, "RAPPRLIM_ING", 3L, "CONGESCM_SNG", false);
            string aFunction = Recorded("MDL_ORG_FUNZ", "IDORGANO_UID", anOrgan, "NOME_____TXG", "Consigliere", "CODICE___TXG", "CONS", "PLURNOME_TXG", "Consiglieri",
                "PERCORSO_TXG", "\\", "POSIZION_ING", 1L, "RAMO_____SNG", false, "FOGLIA___SNG", true, "MAXCOMFN_ING", 0L);
            string aRole = Db.Insert("MDL_ORG_RUCO", "IDCOMM___UID", aCommittee, "IDRUOL___UID", CRM_ADMIN);
            Db.Insert("MDL_ORG_RUFU", "IDRUCO___UID", aRole, "IDFUNZ___UID", aFunction);
            string aPerson = Db.Insert("MDL_SEG_CONT", "TIPO_____TXC", "P", "PERSCOGN_COG", "Neri", "PERSNOME_NOM", "Carla");
            string aRelationship = Db.Insert("MDL_SEG_RAPP", "IDPRIVAT_UID", aPerson, "IDAZIEND_UID", COMPANY);

            // "Nuovo" in "Componenti": function and person, then reopened with the relationship
            dynamic aSaved = Json(ourSite.Account.SaveForm("ORG_COMP", "", aCommittee, "IDCOMMIS_UID", "IDFUNZ___UID", aFunction, "IDCONPER_UID", aPerson));
            Assert.True(aSaved["resultLevel"] == 1, (string)aSaved["message"]);
            string aComponent = ((string)aSaved["data"][0]).ToLower();
            aSaved = Json(ourSite.Account.SaveForm("ORG_COMP", aComponent, aCommittee, "IDCOMMIS_UID", "IDRAPPER_UID", aRelationship));
            Assert.True(aSaved["resultLevel"] == 1, (string)aSaved["message"]);
            Assert.Equal("Neri|Carla|Consigliere", string.Join("|", ourSite.Account.Page("ORG_COMM", "datalist_comp", aCommittee).Single(r => r[0] == aComponent).Skip(1).Take(3)));

            // "Elimina Componente" as the site serves it: its answers are check boxes; C ticked (the client script posts a box
            // as True or False, MONOCOMMISSIONE ticked by its TRUE), removed from this committee only
            string aWebRoot = Db.WebRoot;
            File.Copy(Path.Combine(aWebRoot, "Global.asax"), Path.Combine(ourSite.Folder, "Global.asax"), true);
            foreach (string aView in Directory.GetFiles(Path.Combine(aWebRoot, "Views"), "*", SearchOption.AllDirectories))
            {
                string aCopy = Path.Combine(ourSite.Folder, aView.Substring(aWebRoot.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(aCopy));
                File.Copy(aView, aCopy, true);
            }
            var aBrowser = (Browser)ApplicationHost.CreateApplicationHost(typeof(Browser), "/", ourSite.Folder);
            aBrowser.Ask("Login/Login", "", "txtUsername=admin&txtPassword=Crm-Admin-1");
            aBrowser.Ask("Session/SelectCompany");
            string aPage = aBrowser.Ask("ORG_TOOL1/ORG_TOOL1", "data=&id=" + aComponent);
            aBrowser.Stop();
            var myAnswers = Regex.Matches(aPage, "<input type=\"checkbox\"[^>]* telnerex-fieldname=\"(CUSTOM_\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value)
                .Select(n => new[] { n, n == "CUSTOM_C_RIMDAQUESTOORGANO" || n == "CUSTOM_MONOCOMMISSIONE" ? "True" : "False" }).ToArray();
            Assert.Equal("MONOCOMMISSIONE A_TERMRAPPAZIENDA B_ALTRO C_RIMDAQUESTOORGANO D_RIMDATUTTIORGANI E_TERMRAPPAZIENDA F_ALTRO", string.Join(" ", myAnswers.Select(a => a[0].Substring(7))));
            dynamic aRemoved = Json(ourSite.Account.Post("ORG_TOOL1", "TELNEREXCustomFormExecute", "BELTEVAN_RECORD_ID", aComponent, "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_CUSTOM_DATA", "",
                "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(myAnswers)));
            Assert.Equal("1|Rappresentante eliminato con successo.", aRemoved["resultLevel"] + "|" + aRemoved["message"]);
            Assert.Empty(ourSite.Account.Page("ORG_COMM", "datalist_comp", aCommittee));
            Assert.Empty(Db.Read("SELECT 1 FROM MDL_ORG_COMP WHERE ID_______RGD = @C", "@C", aComponent).Rows);
        }

        [Fact]
        public void AnEmptySave_OnACommitteeWithNoOrgan_AnswersTheEntitysMessage()
        {
            // COMP's own text crosses from the site's domain to the page (it was lost there, and the page showed nothing)
            string aCommittee = Recorded("MDL_ORG_COMM", "NOME_____TXG", "Commissione tecnica", "CONGESCM_SNG", true);
            dynamic aSaved = Json(ourSite.Account.SaveForm("ORG_COMP", "", aCommittee, "IDCOMMIS_UID"));
            Assert.Equal("4|Record not found (M/N: MSTMDL-PRJ-ERP-ORG-ORGN - GUID: )", aSaved["resultLevel"] + "|" + aSaved["message"]);
        }
    }
}
