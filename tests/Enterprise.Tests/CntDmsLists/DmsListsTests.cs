/*
 * Seeds rows into the SYS_DMS_* and MDL_CNT_* tables with Exec, then reads them back by four
 * routes: DMS controller data lists through WebSite.Page, entity methods such as FORN, CUST, CPRO,
 * CLOT, TITL, FASC and CLDC, the named statements through SqlServerDriver.ReadCustomTable, and
 * every embedded ACQ/CNT/GES/DMS view text run through SqlDataViewEngine. Each test inserts its
 * own rows before reading and keys them by values from Id(). The assertions pick those rows out
 * with Contains, Single or a code prefix, so rows already in the shared database do not disturb
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;
using static Enterprise.Tests.Support.WebSite;

namespace Enterprise.Tests.CntDmsLists
{
    /// <summary>The DMS document area's data lists through the 008 controllers, the CNT/DMS named statements through their
    /// 005 callers, and every CNT/ACQ/GES/DMS list text through the data-list engine, on the stand-in.</summary>
    [Collection("Database")]
    public class DmsListsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test runs under the it-IT culture,
        /// and any number or date the code formats follows that culture.
        /// </summary>
        public DmsListsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void AreaDocumentale_TitolarioClassiDocumentiEValori()
        {
            using (var aSite = new WebSite())
            {
                // Nine keys, one for each record a later assertion names; the state link, files
                // and field type get inline Id() values because nothing reads them back.
                string aRoot = Id(), aLeaf = Id(), aFolder = Id(), aClass = Id(), aDocument = Id(), aPointer = Id(), anAttachment = Id(), aState = Id(), aField = Id();
                // Builds a chain: a branch title, a leaf title "1.1" under it, a folder in the
                // leaf, and a class linked to the state "Bozza". A document of that class has that
                // link as its last state and pointer P1 as its main file. A currency-type field
                // "Importo" holds 10.5 for the document with P2 attached, and the document is
                // placed in the folder. The root's code is "A" plus the first eight characters of
                // its key.
                Exec("INSERT INTO MDL_CNT_CUST (ID_______RGD, IDCONTAT_UID) VALUES (NEWID(), @AZ);" +
                    "INSERT INTO SYS_DMS_TITL (ID_______RGD, CODICE___TXG, NOME_____TXG, RAMO_____SNG, FOGLIA___SNG) VALUES (@T0, @C0, 'Amministrazione', 1, 0);" +
                    "INSERT INTO SYS_DMS_TITL (ID_______RGD, REFTITID_UID, CODICE___TXG, NOME_____TXG, RAMO_____SNG, FOGLIA___SNG) VALUES (@T1, @T0, '1.1', 'Contratti', 0, 1);" +
                    "INSERT INTO SYS_DMS_FASC (ID_______RGD, IDTITOLO_UID, NUMERO___ING, CODICE___TXG, DESCRIZ__TXG) VALUES (@FA, @T1, 1, '1.1/1', 'Fornitori 2024');" +
                    "INSERT INTO SYS_DMS_CLDC (ID_______RGD, NOME_____TXG, ATTIVA___SNG) VALUES (@CL, 'Contratti', 1);" +
                    "INSERT INTO SYS_DMS_STTO (ID_______RGD, NOME_____TXG) VALUES (@SG, 'Bozza');" +
                    "INSERT INTO SYS_DMS_STCL (ID_______RGD, IDSTAGEN_UID, IDCLADOC_UID) VALUES (@SC, @SG, @CL);" +
                    "INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG) VALUES (@F1, 'contratto.pdf'), (@F2, 'allegato.pdf');" +
                    "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID) VALUES (@P1, @F1, @GS), (@P2, @F2, @GS);" +
                    "INSERT INTO SYS_DMS_GSDC (ID_______RGD, IDCLADOC_UID, IDULTSTA_UID, DOCFILID_FLG, INTESTAZ_TXX) VALUES (@GS, @CL, @SC, @P1, 'Contratto carta');" +
                    "INSERT INTO SYS_DMS_TCMP (ID_______RGD, CODICE___ING, NOME_____TXG) VALUES (@TC, 4, 'Valuta');" +
                    "INSERT INTO SYS_DMS_CMPO (ID_______RGD, IDCLADOC_UID, IDTIPCAM_UID, NOME_____TXG, POSIZ____ING) VALUES (@CM, @CL, @TC, 'Importo', 1);" +
                    "INSERT INTO SYS_DMS_VADC (ID_______RGD, IDGESDOC_UID, IDCAMPO__UID, VALVALUT_IMP, VALFILE__UID) VALUES (NEWID(), @GS, @CM, 10.5, @P2);" +
                    "INSERT INTO SYS_DMS_FADO (ID_______RGD, IDDOCUM__UID, IDFASCIC_UID, POSIZION_ING) VALUES (NEWID(), @GS, @FA, 1)",
                    "@AZ", aSite.CompanyId, "@T0", aRoot, "@C0", "A" + aRoot.Substring(0, 8), "@T1", aLeaf, "@FA", aFolder, "@CL", aClass, "@SG", aState, "@SC", Id(),
                    "@F1", Id(), "@F2", Id(), "@P1", aPointer, "@P2", anAttachment, "@GS", aDocument, "@CM", aField, "@TC", Id());
                // Without a parent the title list may hold other roots too, so only membership is
                // checked.
                Assert.Contains(aRoot, aSite.Page<DMSController>("TITLP_datalist").Select(r => r[0].ToString()));
                // With the root as parent, the same list yields exactly its one child; the first
                // five cells of that row are compared as text.
                Assert.Equal(new object[] { aLeaf, "1.1", "Contratti", "Fascicoli", "1" }, Assert.Single(aSite.Page<DMSController>("TITLP_datalist", aRoot)).Take(5).Select(c => c.ToString()));
                // With the leaf as parent, the list turns to folders: key, number, code and
                // description.
                Assert.Equal(new object[] { aFolder, "1", "1.1/1", "Fornitori 2024" }, Assert.Single(aSite.Page<DMSController>("TITLP_datalist", aLeaf)).Take(4).Select(c => c.ToString()));
                Assert.Equal(aFolder, Assert.Single(aSite.Page<DMS_TITLController>("datalist_fasc", aLeaf))[0].ToString());

                // Cell 3 of the class row carries the ATTIVA___SNG value that was inserted.
                Assert.Equal("1", aSite.Page<DMSController>("CLDCT_datalist").Single(r => r[0].ToString() == aClass)[3]);
                // The class key narrows the document list to the single seeded document, whose
                // state name is reached through the class-state link to SYS_DMS_STTO.
                var aRow = Assert.Single(aSite.Page<DMSController>("GSDC_datalist1", aClass));
                Assert.Equal(new object[] { aDocument, "Contratto carta", "Bozza" }, aRow.Take(3).Select(c => c.ToString()));
                // Cell 5 is a link built from the main file pointer's key and the file name
                // reached through SYS_DMS_FPTR.
                Assert.Equal("<a href=\"#\" onclick=\"window.open('TELNEREXOpenFile/" + aPointer + "', '" + aPointer + "');\">contratto.pdf</a>", aRow[5]);
                aRow = Assert.Single(aSite.Page<DMS_GSDCController>("datalist_vadc", aDocument));
                // The stored 10.5 comes back as "10.50", after the field name.
                Assert.Equal(new object[] { "Importo", "10.50" }, aRow.Skip(1).Take(2));
                // The value row's cell 4 links to the attachment pointer's file.
                Assert.EndsWith("\">allegato.pdf</a>", aRow[4].ToString());
                // The folder link row gives the title code, folder code and folder description.
                Assert.Equal(new object[] { "1.1", "1.1/1", "Fornitori 2024" }, Assert.Single(aSite.Page<DMS_GSDCController>("datalist_fado", aDocument)).Skip(1).Take(3));
            }
        }

        [Fact]
        public void Istruzioni_CodiciInterniFirmatariEVerbaleDiVersamento()
        {
            using (var aSite = new WebSite())
            {
                ErrorMessage anError;
                long aCode, aNext;
                // The value read is one above the highest stored code: if it returns 101,
                // inserting 105 makes the next call return 106, which the assertion on aCode + 5
                // checks.
                Assert.True(new FORN().GetLastCodiceFornitoreInterno(out aCode, out anError), anError?.Message);
                Exec("INSERT INTO MDL_CNT_FORN (ID_______RGD, FORNCDIN_ING) VALUES (NEWID(), @C)", "@C", aCode + 4);
                Assert.True(new FORN().GetLastCodiceFornitoreInterno(out aNext, out anError), anError?.Message);
                Assert.Equal(aCode + 5, aNext);
                Assert.True(new CUST().GetLastCodiceClienteInterno(out aCode, out anError), anError?.Message);
                // Inserting exactly the returned customer code moves the next one up by one.
                Exec("INSERT INTO MDL_CNT_CUST (ID_______RGD, CLIECDIN_ING) VALUES (NEWID(), @C)", "@C", aCode);
                Assert.True(new CUST().GetLastCodiceClienteInterno(out aNext, out anError), anError?.Message);
                Assert.Equal(aCode + 1, aNext);

                string aProfile = Id(), aSigner = Id(), aBatch = Id(), aDocument = Id(), aFile = Id(), aPointer = Id(), aField = Id();
                // Three responsibility rows on one profile: S1 signs from 2020 with no end, S2
                // signs but stopped on 2021-01-01, and S3 does not sign. The batch holds two
                // documents, only one with a file and a value.
                Exec("INSERT INTO SYS_DMS_CPRO (ID_______RGD, NOME_____TXG, CODICE___TXC) VALUES (@PR, 'Contratti', 'CTR');" +
                    "INSERT INTO SYS_DMS_CRES (ID_______RGD, IDCPRO___UID, IDUSER___UID, FIRMA____SNG, DATAINIZ_DTC, DATAFINE_DTC) VALUES " +
                    "(NEWID(), @PR, @S1, 1, '2020-01-01', NULL), (NEWID(), @PR, @S2, 1, '2020-01-01', '2021-01-01'), (NEWID(), @PR, @S3, 0, NULL, NULL);" +
                    "INSERT INTO SYS_DMS_CLOT (ID_______RGD, IDCPRO___UID) VALUES (@LO, @PR);" +
                    "INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG, HASH_____TXG) VALUES (@FI, 'contratto.pdf', 'AQID');" +
                    "INSERT INTO SYS_DMS_FPTR (ID_______RGD, IDFILE___UID, IDENTITY_UID) VALUES (@P, @FI, @GS);" +
                    "INSERT INTO SYS_DMS_GSDC (ID_______RGD, IDCLOT___UID, DOCFILID_FLG) VALUES (@GS, @LO, @P), (NEWID(), @LO, NULL);" +
                    "INSERT INTO SYS_DMS_CMPO (ID_______RGD, NOME_____TXG, POSIZ____ING) VALUES (@CM, 'Numero', 1);" +
                    "INSERT INTO SYS_DMS_VADC (ID_______RGD, IDGESDOC_UID, IDCAMPO__UID, VALTESTO_TXG) VALUES (NEWID(), @GS, @CM, 'C-7')",
                    "@PR", aProfile, "@S1", aSigner, "@S2", Id(), "@S3", Id(), "@LO", aBatch, "@FI", aFile, "@P", aPointer, "@GS", aDocument, "@CM", aField);
                // The signer query takes an open transaction, which is committed before the result
                // is checked.
                var aTransaction = SqlServerDriver.GetTransaction();
                List<string> mySigners;
                Assert.True(new CPRO { ID_RGD = aProfile }.GetResponsabiliFirmaValidi(aTransaction, out mySigners, out anError), anError?.Message);
                SqlServerDriver.CommitTransaction(aTransaction);
                // Only S1 qualifies: S2's period has ended and S3 has FIRMA____SNG = 0.
                Assert.Equal(new[] { aSigner }, mySigners);

                // The transfer report reads both statements and their columns, then stops further on (the site parameter's
                // workstation look-up here, the absent .rdlc layout beyond it).
                var aBatchRecord = new CLOT { ID_RGD = aBatch };
                // The batch is read into the record before the report is asked for.
                Assert.True(aBatchRecord.Read(out anError), anError?.Message);
                Assert.False(aBatchRecord.TELNEREXGeneraVerbaleVersamento(out anError));
                Assert.DoesNotContain("VERSAMENTO", anError.Message);
                Assert.DoesNotContain("Column", anError.Message);
                DataTable aDocuments, aValues;
                var myBatch = new List<SqlParameter> { new SqlParameter("@IDCLOT", aBatch) };
                // The documents statement returns both documents of the batch, including the one
                // whose file pointer is NULL.
                Assert.True(SqlServerDriver.ReadCustomTable("DMS_REPORTVERSAMENTODOCUMENTI", myBatch, out aDocuments, out anError), anError?.Message);
                Assert.Equal(2, aDocuments.Rows.Count);
                Assert.Equal("AQID", aDocuments.Select("NOME_FILE = 'contratto.pdf'").Single()["HASH_FILE"]);
                // A fresh list is built because an ADO.NET SqlParameter already added to one
                // command's collection cannot be added to another.
                myBatch = new List<SqlParameter> { new SqlParameter("@IDCLOT", aBatch) };
                Assert.True(SqlServerDriver.ReadCustomTable("DMS_REPORTVERSAMENTOVALORI", myBatch, out aValues, out anError), anError?.Message);
                // The values row for the document, after its first column, is the field name and
                // its text value.
                Assert.Equal(new object[] { "Numero", "C-7" }, Assert.Single(aValues.Select("ID_DOCUMENTO = '" + aDocument + "'")).ItemArray.Skip(1));
            }
        }

        // A class with a draft and a published stage: the lists of titles, folders and classes with documents keep the title
        // of the published document and drop the one whose document is still a draft.
        [Fact]
        public void ListeConDocumenti_SoloDocumentiPubblicati()
        {
            // The path and code prefix carry part of a key, so the prefix filter below sees only
            // this test's titles.
            string aRoot = "\\R" + Id().Substring(0, 8), aCode = "T" + Id().Substring(0, 8), aClass = Id(), aDraft = Id(), aPublished = Id();
            // Two leaf titles share the root path, each with one folder. The class has a "Bozza"
            // and a "PUBBLICATO" state; D1's last state is the published link and D2's the draft
            // link, and D1 sits in F1, D2 in F2.
            Exec("INSERT INTO SYS_DMS_TITL (ID_______RGD, PERCORSO_TXG, CODICE___TXG, LIVELLO__ING, FOGLIA___SNG) VALUES (@T1, @R, @C + '1', 2, 1), (@T2, @R, @C + '2', 2, 1);" +
                "INSERT INTO SYS_DMS_FASC (ID_______RGD, IDTITOLO_UID, PERCORSO_TXG, CODICE___TXG, NUMERO___ING) VALUES (@F1, @T1, @R + '\\' + @C + '1', 'F1', 1), (@F2, @T2, @R + '\\' + @C + '2', 'F2', 1);" +
                "INSERT INTO SYS_DMS_CLDC (ID_______RGD, CODICE___TXG, NOME_____TXG, ATTIVA___SNG) VALUES (@CL, 'C', 'Classe', 1);" +
                "INSERT INTO SYS_DMS_STTO (ID_______RGD, NOME_____TXG) VALUES (@SB, 'Bozza'), (@SP, 'PUBBLICATO');" +
                "INSERT INTO SYS_DMS_STCL (ID_______RGD, IDSTAGEN_UID, IDCLADOC_UID) VALUES (@CB, @SB, @CL), (@CP, @SP, @CL);" +
                "INSERT INTO SYS_DMS_GSDC (ID_______RGD, IDCLADOC_UID, IDULTSTA_UID) VALUES (@D1, @CL, @CP), (@D2, @CL, @CB);" +
                "INSERT INTO SYS_DMS_FADO (ID_______RGD, IDDOCUM__UID, IDFASCIC_UID, POSIZION_ING) VALUES (NEWID(), @D1, @F1, 1), (NEWID(), @D2, @F2, 1)",
                "@R", aRoot, "@C", aCode, "@T1", Id(), "@T2", Id(), "@F1", Id(), "@F2", Id(), "@CL", aClass, "@SB", Id(), "@SP", Id(), "@CB", aDraft, "@CP", aPublished, "@D1", Id(), "@D2", Id());
            ErrorMessage anError;
            TITL.listOutput aHeadings;
            // With onlyContainsDocuments set, only the title whose folder holds the published
            // document remains among this test's codes.
            Assert.True(new TITL().APIList(null, new TITL.listInputParams { onlyContainsDocuments = true }, out aHeadings, out anError), anError?.Message);
            Assert.Equal(new[] { aCode + "1" }, aHeadings.headings.Select(h => h.code).Where(c => c.StartsWith(aCode)));
            FASC.listOutput aFolders;
            // The second title's folder holds only the draft document, so the filtered folder list
            // is empty.
            Assert.True(new FASC().APIList(null, new FASC.listInputParams { path = aRoot + "\\" + aCode + "2", onlyContainsDocuments = true }, out aFolders, out anError), anError?.Message);
            Assert.Empty(aFolders.folders);
            CLDC.listOutput aClasses;
            // Classes are listed by heading path; under the second title none has a published
            // document.
            Assert.True(new CLDC().APIList(null, new CLDC.listInputParams { heading = aRoot + "\\" + aCode + "2" }, out aClasses, out anError), anError?.Message);
            Assert.Empty(aClasses.classes);
        }

        [Fact]
        public void OgniTestoDiListaSiCaricaEGira()
        {
            // The site instance is never referenced; only its setup and disposal around the loop
            // are used.
            using (new WebSite())
            {
                var anAssembly = typeof(SqlDataViewEngine).Assembly;
                // The pattern selects view texts by module and file name, and the fixed count
                // catches a resource added, removed or renamed.
                var myNames = anAssembly.GetManifestResourceNames().Where(n => Regex.IsMatch(n, @"\.Modules\.(ACQ|CNT|GES|DMS)\.Views\.\w+\.sql$")).ToList();
                Assert.Equal(43, myNames.Count);
                foreach (string aName in myNames)
                {
                    string aText = Text(aName);
                    // Every @name found in the text gets a key value, and duplicates overwrite the
                    // same entry, so each parameter the statement uses has exactly one value.
                    var myParameters = new SortedList { ["@ID"] = Id() };
                    foreach (Match aParameter in Regex.Matches(aText, @"@\w+")) myParameters[aParameter.Value] = Id();
                    // The module and file name form the view name, e.g.
                    // "x.Modules.DMS.Views.GSDC.sql" gives "DMS_GSDC".
                    var aView = Regex.Match(aName, @"Modules\.(\w+)\.Views\.(\w+)\.sql$");
                    var anEngine = new SqlDataViewEngine(aView.Groups[1].Value + "_" + aView.Groups[2].Value, myParameters, "1=1", null, null, null);
                    // Start must run before a page can be read.
                    anEngine.Start("x", null, null, null, null, null, null);
                    int aCount;
                    Assert.NotNull(anEngine.GetDataPage(0, 10, true, out aCount));
                    // The resource name is the failure message, so a failing view is identified.
                    Assert.True(anEngine.Fields.Count > 0, aName);
                }
            }
        }
    }
}
