/*
 * Starts the CRM web site in a separate application domain and drives its controllers' JSON
 * actions as a signed-in request would. The tests cover a form, a child list, a file-upload form,
 * rights taken from the session, and the procedures list. CrmSite, the class fixture, writes the
 * site's user and site rows, builds the domain from a generated web.config and creates a Screen
 * inside it. ScreenTests calls that Screen, which passes only strings across the domain boundary.
 * The tests deserialize each JSON reply back into dictionaries and arrays before asserting on it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Screens008
{
    /// <summary>
    /// The CRM screens' JSON actions through the real controllers and Portal bases, on a site started by
    /// Endpoints (its own domain, signed in as the web app does) in a host domain laid out as the web root.
    /// </summary>
    public sealed class CrmSite : HostFolder
    {
        /// <summary>
        /// The host header used in the site row, in the endpoint configuration and in each
        /// request's URL.
        /// </summary>
        public const string HOST = "crm.screens";
        public readonly Screen Screen;
        private readonly AppDomain ourDomain;

        public CrmSite()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            // Loads the schema here as well, so the tables exist before the site rows are written.
            new SchemaDatabase();
            // The stored password is the Base64 SHA-256 hash of its UTF-16 bytes, computed from
            // the same literal that the endpoint configuration below passes in plain form.
            string aHash = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.Unicode.GetBytes("Screens-Test-1")));
            ErrorMessage anError;
            // Each row is deleted by its fixed ID before being inserted, so rerunning the fixture
            // replaces the rows rather than duplicating them. The GO lines split the script into
            // separate batches.
            Assert.True(SqlServerDriver.ExecuteScript(
                "DELETE FROM SYS_SEC_USER WHERE ID_______RGD = 'AA5C0000-0000-0000-0000-000000000001'\nGO\n" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, PASSWORD_TXG, FULLNAME_TXG, ISADMIN__SNG, ISLOCKED_SNG, CHANGEPW_SNG, PASSCREA_DTC, USERCREA_DTR) " +
                "VALUES ('AA5C0000-0000-0000-0000-000000000001', 'screens', '" + aHash + "', 'Screens', 1, 0, 0, GETDATE(), GETDATE())\nGO\n" +
                "DELETE FROM MDL_CMS_SITW WHERE ID_______RGD = 'AA5C0000-0000-0000-0000-000000000002'\nGO\n" +
                "INSERT INTO MDL_CMS_SITW (ID_______RGD, NOME_____TXG, HOSTHEAD_TXG, FORCESSL_SNG, OTPWEB___SNG, REGDATA__DTR) " +
                "VALUES ('AA5C0000-0000-0000-0000-000000000002', 'Screens', '" + HOST + "', 0, 0, GETDATE())",
                SchemaDatabase.ConnectionString, out anError), anError?.Message);

            // The configuration points the site at the test database and signs it in as the user
            // inserted above.
            ourDomain = Domain("web.config", Config("<EndpointConfiguration HostHeader=\"" + HOST + "\" ConnectionString=\"" + SchemaDatabase.ConnectionString +
                "\" BeltevanUsername=\"screens\" BeltevanPassword=\"Screens-Test-1\" ActivateClientTracing=\"false\" />"));
            // Screen is created inside the new domain. As a MarshalByRefObject it is reached
            // through a proxy, so its methods run in that domain.
            Screen = Create<Screen>(ourDomain);
            // Start returns an empty string on success and the error text otherwise, so a failure
            // shows its reason in the assert.
            Assert.Equal("", Screen.Start());
        }

        public override void Dispose()
        {
            // The site is stopped before its domain is unloaded, and the host folder is disposed
            // last.
            Screen.Stop();
            AppDomain.Unload(ourDomain);
            base.Dispose();
        }
    }

    /// <summary>Runs in the host domain: starts the site and calls a controller's action as a signed-in account's request would.</summary>
    public class Screen : MarshalByRefObject
    {
        public string Start()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ErrorMessage anError;
            return Endpoints.Start(null, out anError) ? "" : anError.Message;
        }

        public void Stop()
        {
            Endpoints.Stop();
        }

        private static Controller SignedIn(Controller theController, string[] theForm)
        {
            // The request URL uses the site's host header.
            TestContext aContext = new TestContext { TheRequest = { TheUrl = new Uri("http://" + CrmSite.HOST + "/") } };
            // Puts a Portal session with the CRM_ADMIN role into the test context's session before
            // the controller runs.
            Beltevan.SDK.Web.Platform.Portal.SessionManager.CreateSession(aContext.TheSession, Guid.NewGuid().ToString(), "AA5C0000-0000-0000-0000-000000000003", "CRM_ADMIN", "", "Screens", "screens", "screens@localhost");
            // theForm alternates names and values, so it needs an even length: index i holds a
            // name and i + 1 its value.
            for (int i = 0; i < theForm.Length; i += 2)
            {
                aContext.TheRequest.TheForm.Add(theForm[i], theForm[i + 1]);
            }
            return aContext.With(theController);
        }

        /// <summary>The action's JSON, from a new controller of the given type; the form holds name, value pairs.</summary>
        public string Post(string theController, string theAction, params string[] theForm)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            // The controller type is found by name in the CRM controllers' assembly, so
            // "SEG_CONTA" resolves to SEG_CONTAController. An unknown name gives a null type, and
            // CreateInstance then throws.
            Controller aController = (Controller)Activator.CreateInstance(typeof(CRMController).Assembly.GetType("Beltevan.WEB.CRM.Controllers." + theController + "Controller"));
            SignedIn(aController, theForm);
            // Only a public parameterless method is looked up. Its result must be a JsonResult, or
            // the cast throws.
            JsonResult aResult = (JsonResult)aController.GetType().GetMethod(theAction, Type.EmptyTypes).Invoke(aController, null);
            // The data is serialized here so that only a string crosses back to the test's domain.
            return new JavaScriptSerializer().Serialize(aResult.Data);
        }

        /// <summary>What a form's closing writes on a Portal page (HtmlForm.Dispose).</summary>
        public string CloseForm()
        {
            // The controller only supplies a signed-in controller context for the view.
            Controller aController = SignedIn(new CRM_TICKController(), new string[0]);
            StringWriter anOutput = new StringWriter();
            ViewContext aView = new ViewContext(aController.ControllerContext, new WebFormView(aController.ControllerContext, "x"), new ViewDataDictionary(), new TempDataDictionary(), anOutput);
            // Disposing the form writes its closing markup to anOutput, which is returned as text.
            new HtmlForm(aView).Dispose();
            return anOutput.ToString();
        }
    }

    /// <summary>
    /// One CrmSite is started for this class and disposed after its last test. Joining the Database
    /// collection shares the schema fixture and runs these tests one at a time with the other
    /// database tests.
    /// </summary>
    [Collection("Database")]
    public class ScreenTests : IClassFixture<CrmSite>
    {
        private readonly Screen ourScreen;

        public ScreenTests(CrmSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourScreen = theSite.Screen;
        }

        /// <summary>
        /// Returns nested Dictionary&lt;string, object&gt; for JSON objects and object[] for
        /// arrays, which the tests read with dynamic indexing.
        /// </summary>
        private static dynamic Json(string theText)
        {
            return new JavaScriptSerializer().DeserializeObject(theText);
        }

        /// <summary>
        /// Element 1 of a form's data is the array of field descriptions. The first entry whose
        /// boundFieldName matches is returned, or null when none does.
        /// </summary>
        private static Dictionary<string, object> Field(dynamic theFormData, string theName)
        {
            foreach (Dictionary<string, object> aField in (object[])theFormData[1])
            {
                if ((string)aField["boundFieldName"] == theName) return aField;
            }
            return null;
        }

        [Fact]
        public void FormOpensNewSavesAndReopensTheRecord()
        {
            // An empty record ID asks for a new record: the title in data[2] is the new-contact
            // caption, and the name field is editable.
            dynamic aNew = Json(ourScreen.Post("SEG_CONTA", "TELNEREXPrepareForm", "BELTEVAN_RECORD_ID", ""));
            Assert.Equal(1, aNew["resultLevel"]);
            Assert.Equal("Nuovo Contatto", aNew["data"][2]);
            Assert.True((bool)Field(aNew["data"], "AZNDNOME_DNM")["editable"]);

            // Form values are sent as a JSON array of [field, value] pairs, with the parent fields
            // left empty.
            dynamic aSaved = Json(ourScreen.Post("SEG_CONTA", "TELNEREXSaveForm", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_PARENT_FIELD", "",
                "BELTEVAN_FORM_VALUES", "[[\"TIPO_____TXC\",\"A\"],[\"AZNDNOME_DNM\",\"Rossi S.p.A.\"]]"));
            // The save's message is shown when resultLevel is not 1.
            Assert.True((int)aSaved["resultLevel"] == 1, (string)aSaved["message"]);

            // data[0] of the save's reply is the new record's ID. Reopening that record must show
            // the saved name both as the title and as the field's value.
            dynamic aRead = Json(ourScreen.Post("SEG_CONTA", "TELNEREXPrepareForm", "BELTEVAN_RECORD_ID", (string)aSaved["data"][0]));
            Assert.Equal("Rossi S.p.A.", aRead["data"][2]);
            Assert.Equal("Rossi S.p.A.", Field(aRead["data"], "AZNDNOME_DNM")["value"]);
        }

        [Fact]
        public void ChildListWaitsForItsOwnerAndNamesTheFormItOpens()
        {
            // With no owner record given, the child list answers with 1 in data[0].
            dynamic aList = Json(ourScreen.Post("SEG_CONTA", "TELNEREXPrepareDatalist", "BELTEVAN_DATALIST_NAME", "datalist_CNTT", "BELTEVAN_PARENT_RECORD_ID", ""));
            Assert.Equal(1, aList["data"][0]);

            // The dialog target comes back as form name, field name and a null third entry, all
            // read without an owner record.
            dynamic aTarget = Json(ourScreen.Post("SEG_CONTA", "TELNEREXPrepareDatalistFormDialog", "BELTEVAN_DATALIST_NAME", "datalist_CNTT", "BELTEVAN_PARENT_RECORD_ID", ""));
            Assert.Equal(new object[] { "DDB_CNTT", "IDRECORD_UID", null }, (object[])aTarget["data"]);
        }

        [Fact]
        public void CustomFormExecuteReadsTheFileFieldAsThePageSendsIt()
        {
            // A file field's value: "<name>;data:<mime>;base64,<data>"; the import takes invoices only.
            dynamic aResult = Json(ourScreen.Post("CNT_TOOL1", "TELNEREXCustomFormExecute", "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "",
                "BELTEVAN_FORM_VALUES", "[[\"CUSTOM_FILE_XML\",\"nota.txt;data:text/plain;base64,Q2lhbw==\"]]"));
            // The uploaded file is plain text, so the import refuses it with this exact message.
            Assert.Equal("Errore! Il File selezionato non è compatibile con il modello di Fattura Elettronica", aResult["message"]);
        }

        [Fact]
        public void ClientSessionReadsTakeTheSitesSession()
        {
            // The site signs in as an administrator: its right checks pass.
            Assert.Contains("Cambia assegnatario", ourScreen.CloseForm());
            dynamic aForm = Json(ourScreen.Post("CNT_FPPG", "TELNEREXPrepareForm", "BELTEVAN_RECORD_ID", ""));
            Assert.True((int)aForm["resultLevel"] == 1, (string)aForm["message"]);
            // Element 4 of the form's data holds a list whose first entry must be visible under
            // the site's session.
            Assert.Equal(true, ((Dictionary<string, object>)((object[])aForm["data"][4])[0])["visible"]);
        }

        [Fact]
        public void ProceduresMenuScreenListsOnThePortalSession()
        {
            // The menu's Procedure screen (/WKF/PRCDS): its master list's checks ask rights of the site's session.
            dynamic aList = Json(ourScreen.Post("WKF", "TELNEREXPrepareDatalist", "BELTEVAN_DATALIST_NAME", "datalist1", "BELTEVAN_PARENT_RECORD_ID", ""));
            Assert.True((int)aList["resultLevel"] == 1, (string)aList["message"]);
            // The master list's data[3] names datalist2 as its only entry.
            Assert.Equal(new object[] { "datalist2" }, (object[])aList["data"][3]);
            // A page request with paging, ordering and search fields, plus the custom checks as a
            // JSON array; the reply must echo the draw counter that was sent.
            dynamic aPage = Json(ourScreen.Post("WKF", "TELNEREXGetDatalistPage", "BELTEVAN_DATALIST_NAME", "datalist1", "BELTEVAN_PARENT_RECORD_ID", "",
                "BELTEVAN_CUSTOM_CHECKS", "[\"chkRdA\",\"chkOdA\",\"chkFat\",\"chkPag\",\"chkInteresse\"]", "draw", "1", "start", "0", "length", "50", "order[0][column]", "1", "order[0][dir]", "desc", "search[value]", ""));
            Assert.Equal(1, aPage["draw"]);
        }
    }
}
