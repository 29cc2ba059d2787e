/*
 * Tests the web platform's list buttons, list cell formatting, session removal, site settings
 * written at Endpoints start, host-to-site mapping and client form controllers. Tests that need a
 * separate host domain build it with HostFolder from a generated web.config. They then create a
 * MarshalByRefObject Runner inside it, so its calls run in that domain, and unload the domain
 * before the host folder is disposed. The host-mapping and client-form tests share the xUnit
 * "Database" collection, so they never run in parallel with each other. They read and write rows
 * of the test database through Db.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web.Mvc;
using System.Xml;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Web006
{
    /// <summary>The web platform (006) and Endpoints (007).</summary>
    public class WebPlatformTests
    {
        [Fact]
        public void AListButtonWithoutAClickHandlerSucceedsWithNoResult()
        {
            buttonResult aResult;
            ErrorMessage anError;

            // A button with no click handler is given a null entity, empty custom data and no
            // rows. It must still report success (true) and leave the result null.
            Assert.True(new DatalistButtonDefinition().TELNEREXRaiseDatalistButtonClick(null, "", new string[0], out aResult, out anError));
            Assert.Null(aResult);
        }

        [Fact]
        public void AListTextCellIsSentAsHtmlOfItsTextWithItsLineBreaks()
        {
            // GetPageRowValue is a non-public instance method, so it is reached by reflection.
            // Invoke needs an instance of its declaring type, which is why a CRMController is
            // created for the call.
            MethodInfo aFormat = typeof(Beltevan.SDK.Web.Platform.MVC.Portal.ControllerDataBase).GetMethod("GetPageRowValue", BindingFlags.NonPublic | BindingFlags.Instance);

            // Worked example: "Rossi & Figli", a newline and "prezzo < 10" become "Rossi &amp;
            // Figli<br/>prezzo &lt; 10". '&' and '<' are HTML-encoded and the line break turns
            // into <br/>.
            Assert.Equal("Rossi &amp; Figli<br/>prezzo &lt; 10",
                aFormat.Invoke(new CRMController(), new object[] { "Rossi & Figli" + Environment.NewLine + "prezzo < 10", DataListColumnType.String, null }));
        }

        [Fact]
        public void LogoutForgetsTheUserName()
        {
            var aSession = new TestSession();
            SessionManager.CreateSession(aSession, "S1", "A1", "ADMIN", "R1", "Mario Rossi", "mrossi", "m@rossi.it");

            SessionManager.RemoveSession(aSession);

            // After RemoveSession the user name reads back as an empty string, not null.
            Assert.Equal("", SessionManager.GetUserName(aSession));
        }

        /// <summary>Runs Endpoints in the host domain.</summary>
        public class Runner : MarshalByRefObject
        {
            /// <summary>
            /// Runs in the host domain, so Endpoints.Start reads that domain's web.config; no
            /// application type is passed.
            /// </summary>
            public bool Start()
            {
                ErrorMessage anError;
                return Endpoints.Start(null, out anError);
            }
        }

        [Fact]
        public void SiteSettingsKeepAnAmpersandOfTheSiteAndOfTheHost()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            var aSettings = new XmlDocument();
            using (var aHost = new HostFolder())
            {
                // Inside XML attributes "&amp;" is a single '&'. The connection string's password
                // is therefore "p&w" and the appSettings value is "Rossi & Figli".
                AppDomain aDomain = aHost.Domain("web.config", HostFolder.Config(
                    "<EndpointConfiguration HostHeader=\"Site1\" ConnectionString=\"Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p&amp;w\" BeltevanUsername=\"admin\" BeltevanPassword=\"pw\" />",
                    "", "<appSettings><add key=\"Ditta\" value=\"Rossi &amp; Figli\" /></appSettings>"));
                // The result of Start is not checked; only the settings file it writes is
                // inspected.
                HostFolder.Create<Runner>(aDomain).Start();
                // The site's settings file is named after the HostHeader, here "Site1.web.config",
                // in the host folder.
                string aFile = Path.Combine(aHost.Folder, "Site1.web.config");
                // If the file was never written, the document stays empty, SelectSingleNode
                // returns null and both asserts see null instead of throwing.
                if (File.Exists(aFile)) aSettings.Load(aFile);
                AppDomain.Unload(aDomain);
            }

            // The XPath reads decoded attribute values. The expected single '&' proves each
            // ampersand was written escaped exactly once.
            Assert.Equal("Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p&w", aSettings.SelectSingleNode("//add[@key='ConnectionString']/@value")?.Value);
            Assert.Equal("Rossi & Figli", aSettings.SelectSingleNode("//add[@key='Ditta']/@value")?.Value);
        }
    }

    /// <summary>The request hosts mapped to the sites of the site list (006 HostHeaderManager) on the test database.</summary>
    [Collection("Database")]
    public class HostHeaderTests
    {
        /// <summary>Runs in a host domain whose one site, hosts.test, is this domain on the database given.</summary>
        public class Runner : MarshalByRefObject
        {
            public string[] SiteNames(string theConnectionString, params string[] theHosts)
            {
                // The private static ourAppDomains list is reached by reflection. The current
                // domain is registered under "hosts.test", the HostHeader of this domain's
                // configuration.
                SqlServerDriver.SetBaseConnectionString(theConnectionString);
                ((System.Collections.SortedList)typeof(Endpoints).GetField("ourAppDomains", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))["hosts.test"] = AppDomain.CurrentDomain;
                return theHosts.Select(h => Beltevan.SDK.Web.Platform.HostHeaderManager.GetSiteName(new TestRequest { TheUrl = new Uri("http://" + h + "/") })).ToArray();
            }
        }

        [Fact]
        public void TheHostsOfTheSiteList_AreMappedOnceTheListIsRead()
        {
            // hosts with spaces and a trailing ';', and uno.test on both sites
            string aFirst = Db.Insert("MDL_CMS_SITW", "NOME_____TXG", "Primo", "HOSTHEAD_TXG", "Uno.test; due.test;");
            string aSecond = Db.Insert("MDL_CMS_SITW", "NOME_____TXG", "Secondo", "HOSTHEAD_TXG", "tre.test; uno.test;");
            try
            {
                using (var aHost = new HostFolder())
                {
                    AppDomain aDomain = aHost.Domain("web.config", HostFolder.Config("<EndpointConfiguration HostHeader=\"hosts.test\" ConnectionString=\"x\" BeltevanUsername=\"u\" BeltevanPassword=\"p\" />"));
                    var aRunner = HostFolder.Create<Runner>(aDomain);

                    // the first request, while the database can't be reached, then one once it can
                    Assert.Equal(new string[] { null }, aRunner.SiteNames("Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p", "due.test"));
                    // This is the same Runner and domain as the failed first call, now pointed at
                    // the test schema database. "due.test" and "tre.test" resolve to the
                    // lower-cased site names "primo" and "secondo", even though "due.test" follows
                    // a space in the stored list.
                    Assert.Equal(new[] { "primo", "secondo" }, aRunner.SiteNames(Schema005.SchemaDatabase.ConnectionString, "due.test", "tre.test"));
                    AppDomain.Unload(aDomain);
                }
            }
            finally
            {
                // Runs even when an assert fails, removing both site rows by the ids returned from
                // the inserts.
                Db.Exec("DELETE FROM MDL_CMS_SITW WHERE ID_______RGD IN (@A, @B)", "@A", aFirst, "@B", aSecond);
            }
        }
    }

    /// <summary>The client forms (006 MVC/Client) on the test database.</summary>
    [Collection("Database")]
    public class ClientFormTests
    {
        /// <summary>
        /// The form is bound to FUNZ. Every combo, whatever field it is asked for, offers one entry
        /// with key "k" whose text is the parent key ABBREV___TXC.
        /// </summary>
        private class FunctionForm : Beltevan.SDK.Web.Platform.MVC.Client.ControllerFormBase
        {
            protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId) => new FormDefinition { TELNEREXEntityType = typeof(FUNZ) };

            // a combo offering the value of the field it depends on
            protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId) => new ComboFieldDefinition
            {
                TELNEREXOnRetrieveFieldValuesFunction = (BoundEntity e, string c, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theValues, out object theDefault, out ErrorMessage theError) =>
                {
                    // The SortedList indexer yields null for a missing key, so without that parent
                    // key the entry's text is null.
                    theValues = new List<KeyValuePair<object, string>> { new KeyValuePair<object, string>("k", (string)theParentKeys["ABBREV___TXC"]) };
                    theDefault = null;
                    theError = null;
                    return true;
                }
            };
        }

        // a form telling which of its after-create and after-save events it raised
        private class EventsForm : FunctionForm
        {
            /// <summary>
            /// Records raised events in order, as "create &lt;name&gt;" or "save &lt;name&gt;".
            /// </summary>
            public readonly List<string> Raised = new List<string>();

            public EventsForm()
            {
                TELNEREXOnAfterCreate += theEntity => Raised.Add("create " + ((FUNZ)theEntity).NOME_TXG);
                TELNEREXOnAfterSave += (ref BoundEntity theEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues) => Raised.Add("save " + ((FUNZ)theEntity).NOME_TXG);
            }
        }

        // a list whose button answers with the rows it was given
        private class ButtonList : Beltevan.SDK.Web.Platform.MVC.Client.ControllerDataBase
        {
            /// <summary>
            /// A definition with the single button "ROWS", whose handler echoes the selected rows
            /// joined by commas. Null rows give a null success message.
            /// </summary>
            protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
            {
                var aButton = new DatalistButtonDefinition { TELNEREXButtonName = "ROWS" };
                aButton.TELNEREXDatalistButtonClick += (BoundEntity e, string c, string[] theRows, out buttonResult theResult, out ErrorMessage theError) =>
                {
                    theResult = new buttonResult { successMessage = theRows == null ? null : string.Join(",", theRows) };
                    theError = null;
                    return true;
                };
                // The collection initializer adds the button to the definition's existing
                // TELNEREXDatalistButtons collection; it does not assign a new one.
                return new DatalistDefinition { TELNEREXDatalistButtons = { aButton } };
            }
        }

        [Fact]
        public void AComboDependingOnAnotherField_GetsThatFieldsValue()
        {
            using (var aSite = new WebSite())
            {
                // Parent keys arrive as a JSON array of [name, value] pairs. Here ABBREV___TXC is
                // "TEC", and the combo asked for is NOME_____TXG.
                var aForm = new NameValueCollection { { "BELTEVAN_RECORD_ID", "" }, { "BELTEVAN_PARENT_RECORD_ID", "" }, { "BELTEVAN_PARENT_FIELD", "" },
                    { "BELTEVAN_CONTROL_NAME", "NOME_____TXG" }, { "BELTEVAN_PARENT_KEYS", "[[\"ABBREV___TXC\",\"TEC\"]]" } };

                var aResult = (ajaxResult)((JsonResult)aSite.Controller<FunctionForm>(aForm).TELNEREXGetComboItems()).Data;

                Assert.True(aResult.resultLevel == ajaxResult.resultLevels.success, aResult.message);
                // The response data is an object array whose first element is the combo's value
                // list. FunctionForm puts exactly one entry there, with text "TEC".
                Assert.Equal("TEC", ((List<KeyValuePair<object, string>>)((object[])aResult.data)[0]).Single().Value);
            }
        }

        [Fact]
        public void ADatalistPageWithParentKeys_IsRead()
        {
            using (var aSite = new WebSite())
            {
                // Paging parameters follow the draw/start/length/order/search shape. The parent
                // record id is a new random Guid.
                var aForm = new NameValueCollection { { "BELTEVAN_DATALIST_NAME", "TELNEREX_FILE_HISTORY" }, { "BELTEVAN_PARENT_RECORD_ID", Guid.NewGuid().ToString() },
                    { "BELTEVAN_CUSTOM_DATA", "" }, { "BELTEVAN_PARENT_KEYS", "[[\"IDFILE___UID\",\"x\"]]" }, { "draw", "7" }, { "start", "0" }, { "length", "10" },
                    { "order[0][column]", "0" }, { "order[0][dir]", "asc" }, { "search[value]", "" } };

                object aResult = ((JsonResult)aSite.Controller<FunctionForm>(aForm).TELNEREXGetDatalistPage()).Data;

                // Only the echoed draw counter is checked. It must come back as the integer 7,
                // since a string "7" would not equal the boxed int.
                Assert.Equal(7, aResult.GetType().GetProperty("draw")?.GetValue(aResult));
            }
        }

        [Fact]
        public void ARecordReadWithoutAModificationDate_IsSavedAndSaysSo()
        {
            using (var aSite = new WebSite())
            {
                // a row whose master record has neither a registration nor a modification date: the form sends an empty date
                Guid anId = Db.Row("MDL_SEG_FUNZ", new { NOME_____TXG = "Tecnico" });
                // The master record is created with no registration or modification date, so the
                // empty BELTEVAN_LASTMODIFICATION_DATE below matches it.
                Db.MasterRecord(anId, "MDL_SEG_FUNZ");
                var aForm = new NameValueCollection { { "BELTEVAN_RECORD_ID", anId.ToString() }, { "BELTEVAN_PARENT_RECORD_ID", "" }, { "BELTEVAN_PARENT_FIELD", "" },
                    { "BELTEVAN_CUSTOM_DATA", "" }, { "BELTEVAN_LASTMODIFICATION_DATE", "" }, { "BELTEVAN_FORM_VALUES", "[[\"NOME_____TXG\",\"Tecnico capo\"]]" } };

                var aResult = (ajaxResult)((JsonResult)aSite.Controller<FunctionForm>(aForm).TELNEREXSaveForm()).Data;

                Assert.True(aResult.resultLevel == ajaxResult.resultLevels.success, aResult.message);
                // The second element of the response data holds the user message, in Italian.
                Assert.StartsWith("Salvataggio registrato con successo", (string)((object[])aResult.data)[1]);
                // Reading the row back confirms that the new name was actually stored.
                Assert.Equal("Tecnico capo", Db.Read<FUNZ>(anId.ToString()).NOME_TXG);
            }
        }

        [Fact]
        public void ANewRecordSaved_RaisesAfterCreateAndAfterSave()
        {
            using (var aSite = new WebSite())
            {
                // An empty record id makes the save create a new FUNZ record.
                var aForm = new NameValueCollection { { "BELTEVAN_RECORD_ID", "" }, { "BELTEVAN_PARENT_RECORD_ID", "" }, { "BELTEVAN_PARENT_FIELD", "" },
                    { "BELTEVAN_CUSTOM_DATA", "" }, { "BELTEVAN_LASTMODIFICATION_DATE", "" }, { "BELTEVAN_FORM_VALUES", "[[\"NOME_____TXG\",\"Magazziniere\"]]" } };
                EventsForm aController = aSite.Controller<EventsForm>(aForm);

                var aResult = (ajaxResult)((JsonResult)aController.TELNEREXSaveForm()).Data;

                Assert.True(aResult.resultLevel == ajaxResult.resultLevels.success, aResult.message);
                // Each event is raised exactly once, after-create before after-save, and both see
                // the saved name.
                Assert.Equal(new[] { "create Magazziniere", "save Magazziniere" }, aController.Raised);
            }
        }

        [Fact]
        public void AListButton_GetsTheSelectedRows()
        {
            using (var aSite = new WebSite())
            {
                // Selected keys arrive as a JSON string array. The list name is "ROWS_datalist",
                // while the button is addressed as "ROWS".
                var aForm = new NameValueCollection { { "BELTEVAN_PARENT_RECORD_ID", "" }, { "BELTEVAN_DATALIST_NAME", "ROWS_datalist" }, { "BELTEVAN_BUTTON_NAME", "ROWS" },
                    { "BELTEVAN_CUSTOM_DATA", "" }, { "BELTEVAN_SELECTED_KEYS", "[\"k1\",\"k2\"]" } };

                var aResult = (ajaxResult)((JsonResult)aSite.Controller<ButtonList>(aForm).TELNEREXCustomDatalistButtonClick()).Data;

                Assert.True(aResult.resultLevel == ajaxResult.resultLevels.success, aResult.message);
                // The handler received both keys in the order they were sent.
                Assert.Equal("k1,k2", ((buttonResult)aResult.data).successMessage);
            }
        }
    }
}
