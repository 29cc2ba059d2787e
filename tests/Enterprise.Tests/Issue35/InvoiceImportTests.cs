using System;
using System.Collections.Generic;
using System.Data;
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
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Issue35
{
    /// <summary>
    /// The first site from 005's seed (Seed/*.sql in name order, its fiscal header included), started from the web root's
    /// Web.config in a host domain as the web host starts it (LANG it_IT.UTF-8, as run-web.sh: on Mono a new domain takes
    /// its culture from it, and the site's domain reads the invoice's amounts), its stored files in the host folder, the
    /// seeded account signed in through its pages.
    /// </summary>
    public sealed class ImportSite : HostFolder
    {
        public readonly Importer Importer;
        private readonly AppDomain ourDomain;
        private readonly string ourLang = Environment.GetEnvironmentVariable("LANG");

        public ImportSite()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            Environment.SetEnvironmentVariable("LANG", "it_IT.UTF-8");
            new SchemaDatabase();
            foreach (string aFile in Directory.GetFiles(Path.Combine(Db.Root, "005_BeltevanSDKCoreModules", "Seed"), "*.sql").OrderBy(f => f))
            {
                ErrorMessage anError;
                Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(aFile), SchemaDatabase.ConnectionString, out anError), aFile + ": " + anError?.Message);
            }
            XDocument aConfig = XDocument.Load(Path.Combine(Db.Root, "008_BeltevanWEBCRMControllers", "src", "Beltevan.WEB.CRM", "Beltevan.WEB.CRM", "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            aConfig.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", "FilesPath"), new XAttribute("value", Path.Combine(Folder, "files"))));
            aConfig.Save(Path.Combine(Folder, "web.config"));
            ourDomain = Domain("web.config");
            Importer = Create<Importer>(ourDomain);
            Assert.Equal("", Importer.SignIn());
        }

        public override void Dispose()
        {
            Importer.Stop();
            AppDomain.Unload(ourDomain);
            Environment.SetEnvironmentVariable("LANG", ourLang);
            base.Dispose();
        }
    }

    /// <summary>Runs in the host domain: the seeded account's requests, on one session, as its pages make them.</summary>
    public class Importer : MarshalByRefObject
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

        /// <summary>"Importa fattura" (CNT_TOOL1) executed with the file as the page sends its file field; the answer's message.</summary>
        public string Import(string theFileName, string theXml)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string aField = theFileName + ";data:text/xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(theXml));
            ActionResult aResult = With(new CNT_TOOL1Controller(), "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_RECORD_ID", "", "BELTEVAN_PARENT_RECORD_ID", "",
                "BELTEVAN_FORM_VALUES", new JavaScriptSerializer().Serialize(new[] { new[] { "CUSTOM_FILE_XML", aField } })).TELNEREXCustomFormExecute();
            return ((ajaxResult)((JsonResult)aResult).Data).message;
        }

        /// <summary>The account's "Fatture passive" list: each row's number and total as shown.</summary>
        public string[] PassiveInvoices()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ActionResult aResult = With(new CNTController(), "BELTEVAN_DATALIST_NAME", "FPAST_datalist", "BELTEVAN_PARENT_RECORD_ID", "", "draw", "1", "start", "0", "length", "1000",
                "order[0][column]", "0", "order[0][dir]", "asc", "search[value]", "", "BELTEVAN_CUSTOM_DATA", "", "BELTEVAN_CUSTOM_CHECKS", "[]").TELNEREXGetDatalistPage();
            if (!(aResult is JsonResult)) return new[] { ((HttpStatusCodeResult)aResult).StatusDescription };
            object aData = ((JsonResult)aResult).Data;
            return ((List<List<object>>)aData.GetType().GetProperty("data").GetValue(aData)).Select(r => r[1] + " " + r[6]).ToArray();
        }
    }

    /// <summary>
    /// A supplier's FatturaPA file imported from "Importa fattura" (CNT_TOOL1, FPAS.ImportaFatturaDaFileXmlP7m) on the
    /// first site, whose fiscal header (the seed's) is the invoices' Cessionario/Committente.
    /// </summary>
    [Collection("Database")]
    public class InvoiceImportTests : IClassFixture<ImportSite>
    {
        private const string IMPORTED = "Fattura importata con successo!";
        private readonly ImportSite ourSite;

        public InvoiceImportTests(ImportSite theSite)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>A FatturaPA invoice (TD01, two lines at 22%, total 244.00) from the supplier given to the tax code given.</summary>
        private static string Invoice(string theSupplierVat, string theSupplierName, string theNumber, string theDate, string theTaxCode) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<p:FatturaElettronica versione=\"FPR12\" xmlns:p=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2\"><FatturaElettronicaHeader>" +
            "<DatiTrasmissione><IdTrasmittente><IdPaese>IT</IdPaese><IdCodice>" + theSupplierVat + "</IdCodice></IdTrasmittente><ProgressivoInvio>00001</ProgressivoInvio>" +
            "<FormatoTrasmissione>FPR12</FormatoTrasmissione><CodiceDestinatario>0000000</CodiceDestinatario></DatiTrasmissione>" +
            "<CedentePrestatore><DatiAnagrafici><IdFiscaleIVA><IdPaese>IT</IdPaese><IdCodice>" + theSupplierVat + "</IdCodice></IdFiscaleIVA>" +
            "<Anagrafica><Denominazione>" + theSupplierName + "</Denominazione></Anagrafica><RegimeFiscale>RF01</RegimeFiscale></DatiAnagrafici>" +
            "<Sede><Indirizzo>Via Dante 3</Indirizzo><CAP>40121</CAP><Comune>Bologna</Comune><Provincia>BO</Provincia><Nazione>IT</Nazione></Sede></CedentePrestatore>" +
            "<CessionarioCommittente><DatiAnagrafici><CodiceFiscale>" + theTaxCode + "</CodiceFiscale><Anagrafica><Nome>Mario</Nome><Cognome>Rossi</Cognome></Anagrafica></DatiAnagrafici>" +
            "<Sede><Indirizzo>Via Po</Indirizzo><CAP>10100</CAP><Comune>Torino</Comune><Provincia>TO</Provincia><Nazione>IT</Nazione></Sede></CessionarioCommittente>" +
            "</FatturaElettronicaHeader><FatturaElettronicaBody><DatiGenerali><DatiGeneraliDocumento><TipoDocumento>TD01</TipoDocumento><Divisa>EUR</Divisa>" +
            "<Data>" + theDate + "</Data><Numero>" + theNumber + "</Numero><ImportoTotaleDocumento>244.00</ImportoTotaleDocumento></DatiGeneraliDocumento></DatiGenerali>" +
            "<DatiBeniServizi><DettaglioLinee><NumeroLinea>1</NumeroLinea><Descrizione>Toner</Descrizione><Quantita>4.00</Quantita><PrezzoUnitario>30.00</PrezzoUnitario>" +
            "<PrezzoTotale>120.00</PrezzoTotale><AliquotaIVA>22.00</AliquotaIVA></DettaglioLinee><DettaglioLinee><NumeroLinea>2</NumeroLinea><Descrizione>Assistenza</Descrizione>" +
            "<Quantita>1.00</Quantita><PrezzoUnitario>80.00</PrezzoUnitario><PrezzoTotale>80.00</PrezzoTotale><AliquotaIVA>22.00</AliquotaIVA></DettaglioLinee>" +
            "<DatiRiepilogo><AliquotaIVA>22.00</AliquotaIVA><ImponibileImporto>200.00</ImponibileImporto><Imposta>44.00</Imposta></DatiRiepilogo></DatiBeniServizi>" +
            "</FatturaElettronicaBody></p:FatturaElettronica>";

        /// <summary>A number of this run (the database may hold earlier runs' invoices).</summary>
        private static string Number() => "F" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        [Fact]
        public void AnUnknownSuppliersInvoice_MakesItsContactSupplierAndPassiveInvoiceWithItsPdf_AndTheSameFileIsRefused()
        {
            string aVat = new Random().Next(100000000, 999999999) + "01";
            string aNumber = Number();
            string anInvoice = Invoice(aVat, "Forniture Bianchi Srl", aNumber, "2024-05-20", "RSSMRA80A01F205X");
            Assert.Equal(IMPORTED, ourSite.Importer.Import("IT" + aVat + "_00001.xml", anInvoice));

            DataRow aContact = Db.Read("SELECT ID_______RGD, TIPO_____TXC, AZNDNOME_DNM, CITTA1___CIT FROM MDL_SEG_CONT WHERE IVAPART__IVA = @IVA", "@IVA", aVat).Rows.Cast<DataRow>().Single();
            Assert.Equal("A|Forniture Bianchi Srl|Bologna", aContact["TIPO_____TXC"] + "|" + aContact["AZNDNOME_DNM"] + "|" + aContact["CITTA1___CIT"]);
            DataRow aSupplier = Db.Read("SELECT ID_______RGD, ATTIVO___SNG, REGIMEFS_TXC FROM MDL_CNT_FORN WHERE IDCONTAT_UID = @C", "@C", aContact["ID_______RGD"]).Rows.Cast<DataRow>().Single();
            Assert.Equal("True|RF01", aSupplier["ATTIVO___SNG"] + "|" + aSupplier["REGIMEFS_TXC"]);
            DataRow aPassive = Db.Read("SELECT ID_______RGD, NUMERO___TXG, DATA_____DTC, IMPTOTAL_IMP, DOCFILID_FLG FROM MDL_CNT_FPAS WHERE FORNID___UID = @F", "@F", aSupplier["ID_______RGD"]).Rows.Cast<DataRow>().Single();
            Assert.Equal(aNumber, aPassive["NUMERO___TXG"]);
            Assert.Equal(new DateTime(2024, 5, 20), aPassive["DATA_____DTC"]);
            Assert.Equal(244m, (decimal)aPassive["IMPTOTAL_IMP"]);
            Assert.Equal(new[] { "1|Toner|4,00|120,00", "2|Assistenza|1,00|80,00" },
                Db.Read("SELECT NUMERO___ING, ARTDESCR_TXG, QUANTITA_NMC, IMPONTOT_IMP FROM MDL_CNT_FPRG WHERE FPASID___UID = @F ORDER BY NUMERO___ING", "@F", aPassive["ID_______RGD"])
                    .Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => v is decimal ? ((decimal)v).ToString("0.00") : v.ToString()))));

            // its PDF: the file of its DOCFILID_FLG field, stored by the site
            DataRow aFile = Db.Read("SELECT FILE_.ID_______RGD, FILE_.NOME_____TXG FROM SYS_DMS_FPTR FPTR INNER JOIN SYS_DMS_FILE FILE_ ON FILE_.ID_______RGD = FPTR.IDFILE___UID " +
                "WHERE FPTR.ID_______RGD = @P AND FPTR.CMPONOME_TXC = 'DOCFILID_FLG'", "@P", aPassive["DOCFILID_FLG"]).Rows.Cast<DataRow>().Single();
            Assert.Equal("FORNITURE_BIANCHI_SR_20240520_" + aNumber + ".pdf", aFile["NOME_____TXG"]);
            string aPdf = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(Path.Combine(ourSite.Folder, "files", "localhost", aFile["ID_______RGD"].ToString().ToLower())));
            Assert.StartsWith("%PDF", aPdf);
            Assert.Contains("Assistenza", aPdf);

            Assert.Equal("Impossibile importare la Fattura dal file XML. E' stata trovata almeno una Fattura avente lo stesso Numero e Data.",
                ourSite.Importer.Import("IT" + aVat + "_00001.xml", anInvoice));
            Assert.Single(Db.Read("SELECT ID_______RGD FROM MDL_CNT_FPAS WHERE NUMERO___TXG = @N", "@N", aNumber).Rows);
        }

        [Fact]
        public void TheCompanysInvoice_GoesToItsSupplierAndShowsInTheAccountsList_OneToAnotherTaxCodeIsRefused()
        {
            // A 1.2 invoice (dated before October 2020: FPAS_V_1_2) from the VAT number of the seed's company, which has a supplier record.
            string aNumber = Number();
            Assert.Equal(IMPORTED, ourSite.Importer.Import("IT12345678903_00001.xml", Invoice("12345678903", "Azienda Esempio S.r.l.", aNumber, "2019-06-10", "RSSMRA80A01F205X")));
            Assert.Equal("5EED0033-0000-0000-0000-000000000004", Db.Read("SELECT FORNID___UID FROM MDL_CNT_FPAS WHERE NUMERO___TXG = @N", "@N", aNumber).Rows.Cast<DataRow>().Single()[0].ToString().ToUpper());
            Assert.Single(Db.Read("SELECT ID_______RGD FROM MDL_SEG_CONT WHERE IVAPART__IVA = '12345678903'").Rows);
            Assert.Contains(aNumber + " 244,00", ourSite.Importer.PassiveInvoices());

            string anOther = Number();
            Assert.Equal("Impossibile importare la Fattura dal file XML. Il Codice Fiscale del Cessionario/Committente in Intestazione Fiscale non corrisponde al Codice Fiscale del Cessionario/Committente della Fattura.",
                ourSite.Importer.Import("IT12345678903_00002.xml", Invoice("12345678903", "Azienda Esempio S.r.l.", anOther, "2024-05-20", "VRDGPP80A01L219K")));
            Assert.Empty(Db.Read("SELECT ID_______RGD FROM MDL_CNT_FPAS WHERE NUMERO___TXG = @N", "@N", anOther).Rows);
        }
    }
}
