/*
 * Tests over the query classes of the assembly that holds SqlServerDriver, each found by
 * reflection. One test creates every concrete query class and checks that its text decodes as
 * Base64. Another binds parameter values by name, runs each case listed by Written, checks the
 * columns its caller reads and then checks the totals computed from seeded rows. A third seeds a
 * passive invoice, publishes its PDF from a separate AppDomain whose FilesPath points at a
 * temporary host folder, and reads the stored file back. The tests share the database through the
 * xUnit "Database" collection, so they do not run in parallel with other tests in it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Beltevan.SDK.Core.Modules.AGE.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.QueryTexts
{
    /// <summary>
    /// The query classes' texts as the driver reads them (Base64 of the UTF-8 text); the 27 written here run on the stand-in
    /// with the columns their callers read; the passive invoice's PDF made through its report layout.
    /// </summary>
    [Collection("Database")]
    public class QueryTextsTests
    {
        /// <summary>
        /// Every query class used here is looked up in this assembly, so the tests reach only the
        /// types the driver itself ships with.
        /// </summary>
        private static readonly Assembly ourCore = typeof(SqlServerDriver).Assembly;

        public QueryTextsTests()
        {
            // xUnit creates a new instance for each test, so this sets Italian culture before each
            // one; formatting of dates and decimals then follows it-IT.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Single throws when no type, or more than one type (for example the same name in two
        /// namespaces), has this simple name and derives from SqlQueryBase; the type is then built
        /// with its parameterless constructor.
        /// </summary>
        private static SqlQueryBase Query(string theName) => (SqlQueryBase)Activator.CreateInstance(ourCore.GetTypes().Single(t => t.Name == theName && typeof(SqlQueryBase).IsAssignableFrom(t)));

        [Fact]
        public void EveryQueryClass_GivesBase64TheDriverReads()
        {
            // Only non-abstract subclasses with a public parameterless constructor are kept, since
            // each one is created with Activator.CreateInstance below.
            var myTypes = ourCore.GetTypes().Where(t => t.IsSubclassOf(typeof(SqlQueryBase)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            // The lower bound guards against the filter quietly matching only a handful of types;
            // the failure message shows the count.
            Assert.True(myTypes.Count > 500, myTypes.Count.ToString());
            // only the format: a text that is no Base64 names its class, nothing of any text is shown
            var myUnreadable = myTypes.Where(t =>
            {
                // Only the format is checked: the decoded bytes are discarded, and the only
                // failure caught is FormatException.
                try { Convert.FromBase64String(((SqlQueryBase)Activator.CreateInstance(t)).QueryText); return false; }
                catch (FormatException) { return true; }
            }).Select(t => t.FullName).ToList();
            // On failure, the assertion lists the full names of the classes whose text does not
            // decode.
            Assert.Empty(myUnreadable);
        }

        /// <summary>Each class written here, with the values its caller binds (ids as strings, the rest as typed) and the columns
        /// its caller reads by name (report data sets whose layout is absent: none).</summary>
        private static IEnumerable<object[]> Written() => new[]
        {
            new object[] { "FINDEVENTI", new object[] { "@CALENDARIO", "Agenda", "@TIPO", null, "@TAG", null, "@RISERVATO", null, "@ATTI", false, "@SOLOPUBBLICATO", true,
                "@ANNO", 2024, "@INIZIO", new DateTime(2024, 1, 1), "@FINE", new DateTime(2024, 12, 31), "@FIRST", 1, "@PAGE", 10, "@ORDERDESC", true, "@ORDERTAG", false,
                "@PROGRAMMI", false, "@VALUTADATAINIZIO", true, "@VALUTADATAFINE", false }, new APPU().BindingFigures.FieldDefinitions.Cast<FieldBinding>().Select(f => f.FieldName).Concat(new[] { "ID_______RGD", "ID_______IDE" }).ToArray() },
            new object[] { "REPORTMODULOISCRIZIONE", new object[] { "@APPUNTAMENTO_BANNER", new byte[] { 1, 2 } }, new[] { "PARTECIPANTE_FAX", "ISCRIZIONE_AZIENDA_TELEFONO", "ISCRIZIONE_AZIENDA_FAX", "TESTO_ULTIMA_VERSIONE_INFORMATIVA_PRIVACY" } },
            new object[] { "GETRIPARTIZIONEPROVENTOIMPOPAG", new object[0], new[] { "IMPORTO_INCASSATO" } },
            new object[] { "GETSEZIONEATECOBYCODICE", new object[] { "@CODICE", "A" }, new[] { "ID_______RGD" } },
            new object[] { "GETSUBBUDGETGRUPPICOSTOBYONIC", new object[0], new[] { "ID_SUB_BUDGET_GRUPPO_COSTO", "GIORNI_ONERE", "GIORNI_INTERSEZIONE" } },
            new object[] { "GETSUBBUDGETGRUPPIRICAVOBYFAIR", new object[0], new[] { "ID_SUB_BUDGET_GRUPPO_RICAVO", "GIORNI_FATTURA", "GIORNI_INTERSEZIONE" } },
            new object[] { "LISTTESTDAESEGUIREMANUALI", new object[] { "@ID_AREA", null, "@ID_SITO", null, "@ID_TIPO_DISPOSITIVO", null, "@ID_PRODOTT_TIPO_DISP", null, "@ID_DISPOSITIVO", null,
                "@ID_TIPO_SISTEMA", null, "@ID_PRODOTT_TIPO_SIST", null, "@ID_TIPO_COMPONENTE", null, "@ID_PRODOTT_TIPO_COMP", null, "@ID_COMPONENTE", null }, new[] { "ID_TEST", "ID_DISPOSITIVO", "ID_SISTEMA_COMPONENTE" } },
            new object[] { "REPORT_DIVA_ACQUISTI_RIP_ALIQ", new object[0], new string[0] },
            new object[] { "REPORT_DIVA_DATIGENERALI", new object[0], new[] { "ACQUISTI_DEDUCIBILE_TOTALE_IMPONIBILE", "ACQUISTI_INDEDUCIBILE_TOTALE_IMPONIBILE", "ACQUISTI_DETRAIBILE_TOTALE_IVA",
                "ACQUISTI_INDETRAIBILE_TOTALE_IVA", "VENDITE_TOTALE_IMPONIBILE", "VENDITE_TOTALE_IVA", "RIEPILOGO_IVA" } },
            new object[] { "REPORT_FATTURA_PASSIVA_CEDPRES", new object[0], new string[0] },
            new object[] { "REPORT_FATTURA_PASSIVA_CESSCOM", new object[0], new string[0] },
            new object[] { "REPORT_FATTURA_PASSIVA_TERZOIN", new object[0], new[] { "DENOMINAZIONE" } },
            new object[] { "REPORT_FATTURA_PASSIVA_DATIGEN", new object[0], new[] { "RITENUTA_TIPO", "DOCUMENTO_DATARICEZIONE", "DOCUMENTO_NUMEROPROTOCOLLO" } },
            new object[] { "REPORT_FATTURA_PASS_CASSA_PREV", new object[0], new string[0] },
            new object[] { "REPORT_FATTURA_PASSIVA_RIGHE", new object[0], new string[0] },
            new object[] { "REPORT_FATTURA_PASSIVA_DATIRIE", new object[0], new string[0] },
            new object[] { "REPORT_FATTURA_PASSIVA_RATE", new object[0], new string[0] },
            new object[] { "REPORT_FATTURA_PASSIVA_ORDASS", new object[0], new string[0] },
            new object[] { "VERIFICACODICEATECOFORNITORE", new object[] { "@CODICE_ATECO", "01.1" }, new string[0] },
            new object[] { "LISTARTICOLIORDINE1", new object[0], new[] { "ID_RECO", "NOME" } },
            new object[] { "GETIMPUTAZIONICDCBYBUAR", new object[0], new[] { "TOTALE_ONERI_CC" } },
            new object[] { "GETSITUAZIONECOSTI", new object[] { "@IDCVOC", null }, new[] { "IMPORTO_IMPEGNATO", "IMPORTO_EFFETTIVO" } },
            new object[] { "REPORT_CONT_DATIPERS", new object[0], new string[0] },
            new object[] { "REPORT_CONT_DATIPERS_INDIRIZZI", new object[0], new string[0] },
            new object[] { "REPORT_CONT_DATIPERS_EVENTI", new object[0], new string[0] },
            new object[] { "REPORT_CONT_DATIPERS_COMUNMASS", new object[0], new string[0] },
            new object[] { "REPORT_CONT_DATIPERS_PROTOCOLL", new object[0], new string[0] },
        };

        /// <summary>
        /// Seeds one VAT return, runs each case from Written against it, then checks two queries'
        /// first-row sums.
        /// </summary>
        [Fact]
        public void EveryClassWrittenHere_RunsWithItsCallersValues_AndGivesTheColumnsTheyRead()
        {
            // a VAT return whose period (a day of its own in a reused database) holds a purchase: its caller reads the first row's totals
            DateTime aDay = new DateTime(3000, 1, 1).AddDays(new Random().Next(2000000));
            // The start and end of the period are both aDay, so only rows dated that day fall
            // inside it.
            string aDiva = Db.Insert("MDL_CNT_DIVA", "PERINIZ__DTC", aDay, "PERFINE__DTC", aDay);
            string anInvoice = Db.Insert("MDL_CNT_FPAS", "DATA_____DTC", aDay);
            // The asserted totals follow from these figures: 80 deductible, 100 − 80 = 20
            // non-deductible, and 22 of VAT, all of it deductible.
            Db.Insert("MDL_CNT_FPIM", "FPRGID___UID", Db.Insert("MDL_CNT_FPRG", "FPASID___UID", anInvoice), "IMPONIBI_IMP", 100m, "DEDUCCOS_IMP", 80m, "IVA______IMP", 22m, "DETRAIVA_IMP", 22m);
            // Failures are collected rather than asserted one by one, so a single run reports
            // every failing class.
            var myFailures = new List<string>();
            foreach (object[] aCase in Written())
            {
                SqlQueryBase aQuery = Query((string)aCase[0]);
                var myValues = (object[])aCase[1];
                // Parameters are public fields marked ParameterBinding, each holding a
                // SqlParameter.
                foreach (FieldInfo aField in aQuery.GetType().GetFields().Where(f => f.GetCustomAttributes(typeof(ParameterBinding), true).Any()))
                {
                    var aParameter = (SqlParameter)aField.GetValue(aQuery);
                    int anIndex = Array.IndexOf(myValues, aParameter.ParameterName);
                    // myValues is a flat name/value list, so the value sits right after its name;
                    // for FINDEVENTI, "@ANNO" is at index 12 and 2024 at 13. Null becomes
                    // DBNull.Value so that SQL NULL is sent. An unlisted @ID_DIVA gets the seeded
                    // return; any other unlisted parameter gets a new Guid string.
                    aParameter.Value = anIndex >= 0 ? myValues[anIndex + 1] ?? DBNull.Value : aParameter.ParameterName == "@ID_DIVA" ? aDiva : Guid.NewGuid().ToString();
                }
                DataTable aTable;
                ErrorMessage anError;
                // A failing run records the driver's message and skips the column check for that
                // class.
                if (!SqlServerDriver.ReadCustomTable(aQuery, out aTable, out anError)) { myFailures.Add(aCase[0] + ": " + anError.Message); continue; }
                // A case with an empty column list only checks that the query runs.
                var myMissing = ((string[])aCase[2]).Where(c => !aTable.Columns.Contains(c)).ToList();
                if (myMissing.Any()) myFailures.Add(aCase[0] + " lacks " + string.Join(", ", myMissing));
            }
            Assert.Empty(myFailures);

            // the sums the callers read from the first row, as they cast them
            DataTable aTotals;
            ErrorMessage aTotalsError;
            // The random id matches no row, yet the next line reads row 0, so this query must
            // still give one row.
            Assert.True(SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETRIPARTIZIONEPROVENTOIMPOPAG { INPUT_ID_RPRO = { Value = Guid.NewGuid().ToString() } }, out aTotals, out aTotalsError), aTotalsError?.Message);
            // The direct cast unboxes, so it needs the column to be exactly decimal; DBNull or any
            // other numeric type would throw.
            Assert.Equal(0m, (decimal)aTotals.Rows[0][0]);
            Assert.True(SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.REPORT_DIVA_DATIGENERALI { INPUT_ID_DIVA = { Value = aDiva } }, out aTotals, out aTotalsError), aTotalsError?.Message);
            // Convert.ToDecimal accepts any numeric column type here, unlike the unboxing cast
            // above.
            Assert.Equal(new[] { 80m, 20m, 22m, 0m, 0m, 0m, 22m }, new[] { "ACQUISTI_DEDUCIBILE_TOTALE_IMPONIBILE", "ACQUISTI_INDEDUCIBILE_TOTALE_IMPONIBILE", "ACQUISTI_DETRAIBILE_TOTALE_IVA",
                "ACQUISTI_INDETRAIBILE_TOTALE_IVA", "VENDITE_TOTALE_IMPONIBILE", "VENDITE_TOTALE_IVA", "RIEPILOGO_IVA" }.Select(c => Convert.ToDecimal(aTotals.Rows[0][c])));
        }

        /// <summary>Runs in a domain whose configuration keeps the stored files in the host folder.</summary>
        public class Publisher : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the other domain, where static state starts fresh, so the culture and
            /// the base connection string are set again here.
            /// </summary>
            public string Publish(string theConnectionString, string theInvoiceId)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                SqlServerDriver.SetBaseConnectionString(theConnectionString);
                string aResult = null;
                // Returns an empty string on success and the error message otherwise; a plain
                // string is passed back across the domain boundary.
                Db.AsAdmin(() => { ErrorMessage anError; aResult = Db.Read<FPAS>(theInvoiceId).PubblicaFatturaPdf(null, out anError) ? "" : anError.Message; });
                return aResult;
            }
        }

        [Fact]
        public void PassiveInvoice_PdfIsMadeFromItsReport_AndStoredAsItsDocumentFile()
        {
            string aContact = Db.Insert("MDL_SEG_CONT", "TIPO_____TXC", "A", "AZNDNOME_DNM", "Forniture Rossi Srl");
            string aSupplier = Db.Insert("MDL_CNT_FORN", "IDCONTAT_UID", aContact, "ATTIVO___SNG", true);
            // A random six-character upper-case suffix keeps the number unique in a reused
            // database, and the file name check below depends on it.
            string aNumber = "F" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            // The invoice has a withholding type and no third party, orders, fund or protocol,
            // which the section flags checked at the end reflect.
            Guid anInvoice = Db.Entity("MDL_CNT_FPAS", "BOZZA", new
            {
                FORNID___UID = aSupplier, FORNNOME_TXG = "Forniture Rossi Srl", FORNPIVA_IVA = "01234567890", CLIENOME_TXG = "Cliente Spa", TIPODOCM_TXC = "TD01", NUMERO___TXG = aNumber,
                DATA_____DTC = new DateTime(2024, 3, 15), IMPTOTAL_IMP = 122m, CARICXML_SNG = false, DRTTIPO__TXC = "RT01"
            });
            // One line with a taxable amount of 100, tied to the invoice by its id.
            Db.Row("MDL_CNT_FPRG", new { FPASID___UID = anInvoice, NUMERO___ING = 1L, ARTDESCR_TXG = "Consulenza marzo", QUANTITA_NMC = 1m, IMPONTOT_IMP = 100m });

            using (var aHost = new HostFolder())
            {
                // FilesPath points at a "files" folder inside the host folder, so the stored PDF
                // lands where this test can read it.
                AppDomain aDomain = aHost.Domain("pdf.config", HostFolder.Config("", "", "<appSettings><add key=\"FilesPath\" value=\"" + Path.Combine(aHost.Folder, "files") + "\" /></appSettings>"));
                try
                {
                    // An empty string means PubblicaFatturaPdf succeeded.
                    Assert.Equal("", HostFolder.Create<Publisher>(aDomain).Publish(Enterprise.Tests.Sql.SqlDatabase.ConnectionString, anInvoice.ToString()));
                }
                finally
                {
                    // Unloading in finally ensures the domain never outlives a failed assertion.
                    AppDomain.Unload(aDomain);
                }

                // Follows the invoice's DOCFILID_FLG to the pointer row and then to the file row;
                // Single requires exactly one match.
                DataRow aFile = Db.Read("SELECT FILE_.ID_______RGD, FILE_.NOME_____TXG, FPTR.CMPONOME_TXC FROM MDL_CNT_FPAS FPAS INNER JOIN SYS_DMS_FPTR FPTR ON FPTR.ID_______RGD = FPAS.DOCFILID_FLG " +
                    "INNER JOIN SYS_DMS_FILE FILE_ ON FILE_.ID_______RGD = FPTR.IDFILE___UID WHERE FPAS.ID_______RGD = @ID", "@ID", anInvoice.ToString()).Rows.Cast<DataRow>().Single();
                // The expected name is the supplier name in upper case with spaces as underscores,
                // then two underscores, 20240315 for the invoice date, an underscore and the
                // number.
                Assert.Equal("FORNITURE_ROSSI_SRL__20240315_" + aNumber + ".pdf", aFile["NOME_____TXG"]);
                // The pointer row records the name of the invoice field that refers to the file.
                Assert.Equal("DOCFILID_FLG", aFile["CMPONOME_TXC"]);
                // The file on disk is named by the file row's id in lower case; code page 1252
                // maps each byte to one character, so text in the PDF can be searched as a string.
                string aPdf = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(Path.Combine(aHost.Folder, "files", aFile["ID_______RGD"].ToString().ToLower())));
                Assert.StartsWith("%PDF", aPdf);
                // the sections shown by what the invoice holds: a withholding; no third party, orders, fund or protocol
                foreach (string aText in new[] { "ESCLUDI_TERZOINTERMEDIARIO: | true", "ESCLUDI_ORDINIASSOCIATI: | true", "ESCLUDI_RITENUTAACCONTO: | false",
                    "ESCLUDI_CASSAPREVIDENZIALE: | true", "ESCLUDI_DATIPROTOCOLLO: | true", "Forniture Rossi Srl", "Consulenza marzo", "RT01" })
                {
                    // Each flag, name, description and withholding type must appear literally in
                    // the decoded bytes.
                    Assert.Contains(aText, aPdf);
                }
            }
        }
    }
}
