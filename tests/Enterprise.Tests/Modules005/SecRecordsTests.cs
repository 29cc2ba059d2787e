/*
 * Tests the SEC record class RECO and related types against the database shared by the "Database"
 * collection. The cases cover a class-privilege summary read inside an open transaction, the
 * export of a template's file field to XML, the re-import of that XML under new ids, and a record
 * archived twice into a nearline volume. Template seeds an MDL_COM_OFMO row with its SYS_SEC_RECO
 * master row and reads it back as RECO. Export runs the non-public GetEntityNode through
 * reflection and returns the node it built. The import test takes Export's output and changes its
 * ids before calling CreateEntityFromXmlNode.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Modules005
{
    /// <summary>Records (SEC RECO): export and import of an entity with a file field (MDL_COM_OFMO.IDFILE___FLG), a record
    /// archived again into its volume, and the summary of a class privilege (CLPR).</summary>
    [Collection("Database")]
    public class SecRecordsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test runs with the it-IT culture on
        /// its thread and culture-dependent formatting and parsing follow that culture.
        /// </summary>
        public SecRecordsTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        // A class privilege's summary read in the transaction that created its privilege shows the privilege's code.
        [Fact]
        public void ClassPrivilegeSummary_InTheTransactionThatCreatedItsPrivilege_HasThePrivilegeCode()
        {
            // The privilege code is "P" plus the first eight characters of the new class id, so
            // each run uses a code that no earlier run has inserted.
            string aClass = Db.NewId(), aCode = "P" + aClass.Substring(0, 8);
            // The object class is inserted through Db.Run and not through aTransaction, so the
            // rollback in the finally block does not cover this row.
            Db.Run("INSERT INTO SYS_SEC_OBCL (ID_______RGD, NOME_____TXG) VALUES (@0, 'Entità')", aClass);
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                string aSummary;
                // The privilege is created and the summary is read on this one transaction, so the
                // summary must see a PRIV row that is not committed yet.
                SqlTransaction aTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    var aPrivilege = new PRIV { CODICE_TXG = aCode };
                    // anError is only read when Create does not report Success, and its message
                    // then explains the failure.
                    Assert.Equal(BoundEntity.CreateResult.Success, aPrivilege.Create(aTransaction, out anError));
                    var aClassPrivilege = new CLPR { IDCLASOB_UID = aClass, IDPRIVI_UID = aPrivilege.ID_RGD };
                    // The CLPR is never created; GetSummary works from its two ids, and the
                    // privilege's code has to be looked up through IDPRIVI_UID.
                    Assert.True(aClassPrivilege.GetSummary(aTransaction, out aSummary, out anError), anError?.Message);
                    Assert.EndsWith("privilegio: " + aCode, aSummary);
                }
                finally
                {
                    // Rolling back in finally discards the privilege even when an assertion above
                    // throws.
                    SqlServerDriver.RollbackTransaction(aTransaction);
                }
            });
        }

        /// <summary>A template (OFMO, new unless theId given) whose file field holds theFile, with its master record owned by an
        /// administrator.</summary>
        private static RECO Template(string theFile, string theId = null)
        {
            // theId lets a caller fix the template id, as the import test does so that the DMS
            // file it made for that id belongs to the template.
            string anId = theId ?? Db.NewId();
            // One batch inserts the template, whose file field takes @1, and its SYS_SEC_RECO
            // master row, whose owner @2 is the user that Db.User(null, true) returns.
            Db.Run("INSERT INTO MDL_COM_OFMO (ID_______RGD, NOME_____TXG, DEFAULT__SNG, ATTIVO___SNG, IDFILE___FLG) VALUES (@0, 'Modello', 0, 0, @1);" +
                "INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDMODN_TXG, SCHDNOME_TXG, OWNER____OWN, REGDATA__DTR, ISACL____SNG, DELETE___SNG) " +
                "VALUES (@0, 'MSTMDL-PRJ-ERP-COM-OFMO', 'MDL_COM_OFMO', @2, GETDATE(), 0, 0)", anId, theFile, Db.User(null, true));
            // The record is read back through Db.Read, so the export starts from what was actually
            // stored.
            return Db.Read<RECO>(anId);
        }

        /// <summary>The record's entity node as the archive writes it (no security, log or workflow).</summary>
        private static XmlNode Export(RECO theRecord, XmlDocument theDocument)
        {
            // The export map holds a single Entity element named Modello at reference level 0, and
            // that element is passed as the map node.
            XmlDocument aMap = new XmlDocument();
            aMap.LoadXml("<Map><Entity Name='Modello' ReferenceLevel='0' /></Map>");
            // These are GetEntityNode's seven arguments; reflection writes out and ref values back
            // into this array, so slot 4 (the node) and slot 6 (the error) are read after Invoke.
            object[] anArguments = { null, new PLCY(), theDocument, aMap.DocumentElement.FirstChild, null, null, null };
            // GetEntityNode is a non-public instance method, so it can only be found with
            // NonPublic | Instance.
            bool aResult = (bool)typeof(RECO).GetMethod("GetEntityNode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(theRecord, anArguments);
            // When the export fails, slot 6 holds the ErrorMessage whose text becomes the
            // assertion message.
            Assert.True(aResult, ((ErrorMessage)anArguments[6])?.Message);
            return (XmlNode)anArguments[4];
        }

        // A file field pointing at a record that cannot be read is exported with an Error attribute.
        [Fact]
        public void Export_FileFieldOfAMissingRecord_IsWrittenWithAnError()
        {
            // aMissing is a new id that is never inserted, so the file field points at no readable
            // record.
            string aMissing = Db.NewId();
            Db.AsAdmin(() =>
            {
                XmlNode aNode = Export(Template(aMissing), new XmlDocument());
                // The XPath picks the Fields child whose FieldBinding names IDFILE___FLG and
                // follows it to Value/EntityReference.
                XmlElement aReference = (XmlElement)aNode.SelectSingleNode("Fields/*[FieldBinding/@FieldName='IDFILE___FLG']/Value/EntityReference");
                Assert.NotNull(aReference);
                Assert.Equal(aMissing, aReference.GetAttribute("Id"));
                // Any non-empty Error attribute is accepted; only its presence is checked.
                Assert.NotEqual("", aReference.GetAttribute("Error"));
            });
        }

        // An imported file field's pointer belongs to the imported record.
        [Fact]
        public void Import_FileField_PointerBelongsToTheRecord()
        {
            // There are three fresh ids: one for the template, one for the record the import will
            // create and one for the file pointer the import will write.
            string aTemplate = Db.NewId(), aNewRecord = Db.NewId(), aNewPointer = Db.NewId();
            // DmsFile is given the template id as a Guid and returns the pointer, which then gets
            // its own master record.
            Guid aPointer = Db.DmsFile("modello.docx", new Guid(aTemplate));
            Db.MasterRecord(aPointer, "SYS_DMS_FPTR");
            Db.AsAdmin(() =>
            {
                XmlDocument aDocument = new XmlDocument();
                // The template's file field holds the pointer id, so the export writes a
                // FileReference for it.
                XmlNode aNode = Export(Template(aPointer.ToString(), aTemplate), aDocument);
                // The node is renamed to new ids before the import, so the check that follows can
                // find the pointer by aNewPointer and expect it to belong to aNewRecord.
                aNode.Attributes["Id"].Value = aNewRecord;
                ((XmlElement)aNode.SelectSingleNode("//FileReference")).SetAttribute("Id", aNewPointer);

                RECO anImported = new RECO { ID_RGD = aNewRecord };
                long aBytes = 0;
                ErrorMessage anError;
                // Files are read from the temp folder, and aBytes starts at 0 and is passed by
                // reference.
                Assert.True(anImported.CreateEntityFromXmlNode(null, System.IO.Path.GetTempPath(), aNode, ref aBytes, out anError), anError?.Message);
            });
            // The pointer row is read after AsAdmin returns; the Guid text is upper-cased before
            // it is compared with the record id.
            Assert.Equal(aNewRecord, Db.Read("SELECT IDENTITY_UID FROM SYS_DMS_FPTR WHERE ID_______RGD = @ID", "@ID", aNewPointer).Rows[0][0].ToString().ToUpper());
        }

        // A record archived again, whose attached file cannot be stored, keeps its earlier archived copy.
        [Fact]
        public void ArchivedAgain_WhenItsFileCannotBeStored_KeepsTheEarlierCopy()
        {
            // Each run gets its own temp folder as the volume path, and the finally block deletes
            // it.
            string aFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "volume-" + Db.NewId())).FullName;
            // The model code is unique per run, so the volume target inserted below matches only
            // this test's record.
            string aModel = "MSTMDL-PRJ-ERP-TST-" + Db.NewId().Substring(0, 8);
            try
            {
                string aSet = Db.Insert("ERP_ARC_VSET", "NOME_____TXG", "Archivio");
                Db.Insert("ERP_ARC_VTRG", "IDVSET___UID", aSet, "MODELNUM_TXG", aModel);
                // The registration date fixes the archive path: 5 March 2024 gives the folders
                // 2024, 3 and 5, with no leading zeros, as the check at the end shows.
                RECO aRecord = new RECO { ID_RGD = Db.NewId(), SCHDMODN_TXG = aModel, REGDATA_DTR = new DateTime(2024, 3, 5) };
                // A stored file whose content is not available.
                Guid aPointer = Db.DmsFile("contratto.pdf");
                // The pointer's file id is paired with the pointer id in the SortedList given to
                // the second archiving.
                string aFile = Db.Read("SELECT IDFILE___UID FROM SYS_DMS_FPTR WHERE ID_______RGD = @ID", "@ID", aPointer).Rows[0][0].ToString();
                Db.AsAdmin(() =>
                {
                    string aVolume;
                    ErrorMessage anError;
                    // The test creates a single active volume of type N with ordinal 1, so it is
                    // the one both archivings use.
                    var aNearline = new VOLU { IDVSET_UID = aSet, ORDINALE_ING = 1, PERCORSO_TXG = aFolder, TIPO_TXC = "N", QUOTA_ING = 1000000, STATO_TXC = "O", ATTIVO_SNG = true };
                    Assert.Equal(BoundEntity.CreateResult.Success, aNearline.Create(out anError));
                    XmlDocument aDocument = new XmlDocument();
                    aDocument.LoadXml("<Record>prima</Record>");
                    // The first archiving carries no files and must succeed, which writes "prima".
                    Assert.True(VOLU.ArchiviaInVolume(null, aRecord, aDocument, null, out aVolume, out anError), anError?.Message);
                    aDocument.LoadXml("<Record>seconda</Record>");
                    // The second archiving carries the file whose content is unavailable and must
                    // fail.
                    Assert.False(VOLU.ArchiviaInVolume(null, aRecord, aDocument, new SortedList { { aPointer.ToString(), aFile } }, out aVolume, out anError));
                });
                // data.xml under aFolder/2024/3/5/<record id> must still hold the first content
                // after the failed run.
                Assert.Contains("<Record>prima</Record>", File.ReadAllText(Path.Combine(aFolder, "2024", "3", "5", aRecord.ID_RGD, "data.xml")));
            }
            finally
            {
                // The recursive delete removes the volume folder with everything archived into it,
                // even when an assertion failed.
                Directory.Delete(aFolder, true);
            }
        }
    }
}
