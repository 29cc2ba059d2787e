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
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Crm008
{
    /// <summary>
    /// The CRM site's entities seen through the web app's proxies, the site in its own domain as Endpoints start it: a
    /// ticket saved on CRM_TICK opens again from "Da autorizzare" with its number in the title and its fields, a reply
    /// with a text and a file is added to it by CRM_TOOL1 and shows in the ticket's events and the event's attachments,
    /// and a nullable field set through a proxy reads back a date and null.
    /// </summary>
    [Collection("Database")]
    public class TicketThroughProxiesTests
    {
        /// <summary>Runs in the host domain (its configuration holds the site) as the seeded account, and reports what the site answered.</summary>
        public class Runner : MarshalByRefObject
        {
            private readonly TestContext ourContext = new TestContext { TheRequest = { TheUrl = new Uri("http://localhost/") } };

            /// <summary>theController on a request of the signed-in session, with the form given (name, value pairs).</summary>
            private T Ask<T>(T theController, params string[] theForm) where T : Controller
            {
                ourContext.TheRequest.TheForm.Clear();
                for (int i = 0; i < theForm.Length; i += 2) ourContext.TheRequest.TheForm.Add(theForm[i], theForm[i + 1]);
                return ourContext.With(theController);
            }

            /// <summary>The data of a successful answer; an error answer throws its message.</summary>
            private static object[] Data(ActionResult theResult, out string theMessage)
            {
                var anAnswer = (ajaxResult)((JsonResult)theResult).Data;
                if (anAnswer.resultLevel != ajaxResult.resultLevels.success) throw new Exception(anAnswer.message);
                theMessage = anAnswer.message;
                return (object[])anAnswer.data;
            }

            /// <summary>A form's fields, title and buttons as the page asks them (no record id: a new record).</summary>
            private object[] Form<T>(string theRecordId) where T : ControllerFormBase, new()
            {
                string aMessage;
                return Data(Ask(new T(), "BELTEVAN_RECORD_ID", theRecordId, "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_PARENT_FIELD", "",
                    "BELTEVAN_CUSTOM_DATA", "").TELNEREXPrepareForm(), out aMessage);
            }

            /// <summary>One page of a data list as the page asks it.</summary>
            private List<List<object>> Page<T>(string theList, string theParentId) where T : ControllerDataBase, new()
            {
                ActionResult aResult = Ask(new T(), "BELTEVAN_DATALIST_NAME", theList, "BELTEVAN_PARENT_RECORD_ID", theParentId, "draw", "1",
                    "start", "0", "length", "1000", "order[0][column]", "0", "order[0][dir]", "asc", "search[value]", "").TELNEREXGetDatalistPage();
                if (!(aResult is JsonResult)) throw new Exception(theList + ": " + ((HttpStatusCodeResult)aResult).StatusDescription);
                object aData = ((JsonResult)aResult).Data;
                return (List<List<object>>)aData.GetType().GetProperty("data").GetValue(aData);
            }

            public string[] Run(string theCompanyId, string theFile)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                ErrorMessage anError;
                if (!Endpoints.Start(typeof(Beltevan.SDK.Web.Platform.Portal.CRM.BoundApplication), out anError))
                {
                    return new[] { "start: " + anError?.Message };
                }
                try
                {
                    Ask(new LoginController(), "txtUsername", "admin", "txtPassword", "Crm-Admin-1").Login((Guid?)null);
                    Ask(new SessionController()).SelectCompany();
                    // The seed's site has no company group, so the company step sets none: the account's company is set as that step does.
                    SessionManager.SetCompany(ourContext.TheSession, theCompanyId, "Rossi Srl");

                    // A new ticket, with the job order, activity and level the form offers, saved as the page saves it.
                    var myValues = ((List<formField>)Form<CRM_TICKController>("")[1]).Where(f => f.editable)
                        .Select(f => new object[] { f.boundFieldName, f.boundFieldName == "TESTO____TXC" ? "La stampante non stampa" : f.boundFieldName == "TELEFONO_TXC" ? "0123456789" : f.value })
                        .ToList();
                    string aMessage;
                    string aTicket = (string)Data(Ask(new CRM_TICKController(), "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_PARENT_FIELD", "",
                        "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(myValues)).TELNEREXSaveForm(), out aMessage)[0];

                    // "Da autorizzare" lists it; its form opens again; its reply button's custom data opens CRM_TOOL1.
                    var myDrafts = Page<CRMController>("TICKB_datalist", "");
                    object[] aForm = Form<CRM_TICKController>(aTicket);
                    string aReply = ((List<button>)aForm[4]).Single(b => b.name == "CMD_EVENTO").customData;
                    string aReplied;
                    Data(Ask(new CRM_TOOL1Controller(), "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "", "BELTEVAN_CUSTOM_DATA", aReply,
                        "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(new[] { new[] { "CUSTOM_TESTO", "Ecco il log richiesto" },
                            new[] { "CUSTOM_FILE_1", theFile }, new[] { "CUSTOM_FILE_2", "" }, new[] { "CUSTOM_FILE_3", "" } })).TELNEREXCustomFormExecute(), out aReplied);
                    var myEvents = Page<CRM_TICKController>("datalist_even", aTicket);
                    var myFiles = Page<CRM_EVENController>("datalist_alev", myEvents[0][0].ToString());

                    // A nullable field of an entity of the site's domain, set through its proxy.
                    EVEN anEvent = (EVEN)Endpoints.GetBoundEntity("localhost", typeof(EVEN));
                    anEvent.BindingFigures.SetFieldValue("DTINIATT_DTC", new DateTime(2024, 5, 2, 9, 30, 0));
                    DateTime? aDate = anEvent.DTINIATT_DTC;
                    anEvent.BindingFigures.SetFieldValue("DTINIATT_DTC", null);
                    DateTime? aNull = anEvent.DTINIATT_DTC;

                    return new[] { aMessage, aTicket, string.Join(",", myDrafts.Select(r => r[0])), (string)aForm[2],
                        ((List<formField>)aForm[1]).Single(f => f.boundFieldName == "TESTO____TXC").value, aReply, aReplied,
                        string.Join("|", myEvents.Select(r => r[2] + " " + r[3])), string.Join("|", myFiles.Select(r => r[1])),
                        aDate?.ToString("dd/MM/yyyy HH:mm") ?? "null", aNull?.ToString() ?? "null" };
                }
                finally
                {
                    Endpoints.Stop();
                }
            }
        }

        public TicketThroughProxiesTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void ASavedTicketOpensAgainAndAReplyWithAFileIsAddedToIt()
        {
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(Path.Combine(Root, "Beltevan.SDK.Core", "Seed", "FirstSite.sql")),
                SchemaDatabase.ConnectionString, out anError), anError?.Message);
            // The account's company, its client, a job order of the client open to all, its activity (with a rate, a level and
            // a kind of delivery for the events).
            Guid aCompany = Row("MDL_SEG_CONT", new { TIPO_____TXC = "A", AZNDNOME_DNM = "Rossi Srl" });
            Guid aClient = Row("MDL_CNT_CUST", new { IDCONTAT_UID = aCompany });
            Guid aPlan = Row("MDL_COM_PTAR", new { NOME_____TXG = "Piano" });
            Entity("MDL_COM_COMM", "ATTIV", new { NOME_____TXG = "Assistenza", IDCLIENT_UID = aClient, IDPIATAR_UID = aPlan, OPENTALL_SNG = true });
            Guid aRate = Row("MDL_COM_CVAT", new { IDCVAR___UID = Row("MDL_COM_CVAR", new { IDPTAR___UID = aPlan, NOME_____TXG = "Intervento", DATAINRF_DTC = DateTime.Today.AddYears(-1) }) });
            Row("MDL_COM_CVLI", new { IDCVAT___UID = aRate, IDLINT___UID = Row("MDL_COM_LINT", new { NOME_____TXG = "Standard", ATTIVO___SNG = true }), INDICE___ING = 1L });
            Row("MDL_COM_CVER", new { IDCVAT___UID = aRate, IDEVER___UID = Row("MDL_CRM_EVER", new { NOME_____TXG = "Remoto", ATTIVO___SNG = true }), INDICE___ING = 1L });

            // The web root's configuration, its site on the test database and its files in the host folder.
            XDocument aConfig = XDocument.Load(Path.Combine(Db.WebRoot, "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            string[] aResult;
            string myStored;
            using (var aHost = new HostFolder())
            {
                aConfig.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "FilesPath"), new XAttribute("value", Path.Combine(aHost.Folder, "files"))));
                aConfig.Save(Path.Combine(aHost.Folder, "web.config"));
                AppDomain aDomain = aHost.Domain("web.config");
                aResult = HostFolder.Create<Runner>(aDomain).Run(aCompany.ToString(),
                    "nota.txt;data:text/plain;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes("Log della stampante")));
                AppDomain.Unload(aDomain);
                myStored = string.Join("|", Directory.GetFiles(Path.Combine(aHost.Folder, "files", "localhost")).Select(File.ReadAllText));
            }

            Assert.True(aResult.Length > 1, aResult[0]);
            Assert.Equal("", aResult[0]);
            var aTicket = Read<TICK>(aResult[1]);
            Assert.Equal(aClient.ToString(), aTicket.IDCLIENT_UID, StringComparer.OrdinalIgnoreCase);
            Assert.Contains(new Guid(aResult[1]).ToString(), aResult[2].Split(','));
            Assert.Equal("Ticket n. " + ((long)aTicket.NUMERO_ING).ToString("#,##0") + " - IN BOZZA", aResult[3]);
            Assert.Equal("La stampante non stampa", aResult[4]);
            Assert.Equal(aResult[1] + "|5EED0000-0000-0000-0000-000000000006", aResult[5], StringComparer.OrdinalIgnoreCase);
            Assert.Equal("Evento creato con successo!", aResult[6]);
            Assert.EndsWith("<br/>Ecco il log richiesto Aggiornamento", aResult[7]);
            Assert.Contains("nota.txt", aResult[8]);
            Assert.Equal("Log della stampante", myStored);
            Assert.Equal(new[] { "02/05/2024 09:30", "null" }, new[] { aResult[9], aResult[10] });
        }
    }
}
