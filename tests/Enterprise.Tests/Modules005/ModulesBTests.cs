/*
 * Holds one regression check per behaviour across several business modules: CMS macros and page
 * assembly, fiscal drop-down keys, archive volumes, orders, payment links, questionnaires, mail
 * signatures and templates, bookings, document field values, form extensions, event verification
 * mail and bank movement balances. Most tests seed rows with the Db helpers, register them with
 * MasterRecord and run the entity method under AsAdmin. Each then checks the return value and
 * ErrorMessage, or the rows left behind. Tests whose writes must not persist open a SqlTransaction
 * and roll it back in finally.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.AGE.Classes;
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;
using static Enterprise.Tests.Support.Db;
using CSTA = Beltevan.SDK.Core.Modules.CMS.Classes.CSTA;

namespace Enterprise.Tests.Modules005
{
    [Collection("Database")]
    public class ModulesBTests
    {
        public ModulesBTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        // CMS pages/templates: every macro code in the HTML becomes its text; a code that begins a
        // longer one must not break it; a missing text stays missing.
        [Theory]
        [InlineData("<h1>{TITOLO}</h1>", "<h1>Benvenuti</h1>")]
        [InlineData("#SITO #SITOWEB", "Alfa www.alfa.it")]
        [InlineData(null, null)]
        public void MacrosAreReplacedInTemplateHtml(string theHtml, string theExpected)
        {
            // With replacement done in the wrong order, #SITO would turn the #SITOWEB of the
            // second case into AlfaWEB; the expected output shows that each code is replaced
            // whole.
            SortedList aMacros = new SortedList { { "{TITOLO}", "Benvenuti" }, { "#SITO", "Alfa" }, { "#SITOWEB", "www.alfa.it" } };
            // A null HTML comes back as null rather than as an empty string, as the third case
            // asserts.
            Assert.Equal(theExpected, MACR.SostituisciMacro(theHtml, aMacros));
        }

        // Fiscal header drop-downs join the e-invoice library: their keys are the FatturaPA codes
        // stored in the two/four-character fields.
        [Fact]
        public void FiscalHeaderListsAreKeyedByFatturaPACodes()
        {
            INFS aINFS = new INFS();
            List<KeyValuePair<object, string>> aSoci, aLiquidazione, aRegimi;
            object aDefault;
            ErrorMessage anError;
            Assert.True(aINFS.UIGetListaTipiSocioUnico(null, null, out aSoci, out aDefault, out anError));
            Assert.True(aINFS.UIGetListaInfoStatiLiquidazione(null, null, out aLiquidazione, out aDefault, out anError));
            Assert.True(aINFS.UIGetListaRegimiFiscali(null, null, out aRegimi, out aDefault, out anError));
            // Keys are compared as ordered sequences, so the list order matters as well as the
            // codes.
            Assert.Equal(new object[] { "SU", "SM" }, aSoci.Select(k => k.Key));
            Assert.Equal(new object[] { "LS", "LN" }, aLiquidazione.Select(k => k.Key));
            // The regime keys run from RF01 to RF19: i = 1 through the two-digit format gives
            // RF01, and i = 19 gives RF19.
            Assert.Equal(Enumerable.Range(1, 19).Select(i => (object)("RF" + i.ToString("00"))), aRegimi.Select(k => k.Key));
        }

        // The blank entry of the tag lists means no wrapper: static, external and page blocks then write no "<>" or "</>".
        [Fact]
        public void EmptyWrapperTagWritesNoTag()
        {
            string aStatic, anExternal, aPage;
            ErrorMessage anError;
            // With HTMLTAG_TXC empty, a wrapper would otherwise come out as an empty open and
            // close tag around the content.
            Assert.True(new CSTA { HTMLTAG_TXC = "", HTML_TXX = "<p>a</p>" }.GetHTML(new SortedList(), out aStatic, out anError), anError?.Message);
            Assert.True(new CEXT { HTMLTAG_TXC = "", HTMLPREF_TXX = "<p>a</p>" }.GetHTML(new SortedList(), out anExternal, out anError), anError?.Message);
            // Unlike the other two blocks, the page is given an id and a template id of its own.
            Assert.True(new PAGN { ID_RGD = NewId(), IDTEMPL_UID = NewId(), HTMLTAG_TXC = "", HTML_TXX = "<p>a</p>" }.GetHTML(new SortedList(), out aPage, out anError), anError?.Message);
            foreach (string aHtml in new[] { aStatic, anExternal, aPage })
            {
                Assert.Contains("<p>a</p>", aHtml);
                Assert.DoesNotContain("<>", aHtml);
                Assert.DoesNotContain("</>", aHtml);
            }
        }

        // A template section with no content loses its whole marker when a page is put into it, and the text after it stays.
        [Fact]
        public void PageDropsTheMarkersOfEmptySections()
        {
            string aTemplate = NewId();
            // Two markers: a content marker for an unrelated id, which has no content, and a text
            // marker for this page's template, where the page HTML goes.
            string aBase = "<header><!--[TELNEREX_CNT_PAGINA_" + NewId() + "]--></header><!--[TELNEREX_TXT_PAGINA_" + aTemplate + "]--><footer>f</footer>";
            ErrorMessage anError;
            // InjectHTML rewrites the base string in place through ref, so the assertions read
            // aBase itself.
            Assert.True(new PAGN { ID_RGD = NewId(), IDTEMPL_UID = aTemplate, HTML_TXX = "<p>a</p>" }.InjectHTML(new SortedList(), ref aBase, out anError), anError?.Message);
            Assert.StartsWith("<header></header>", aBase);
            Assert.EndsWith("<footer>f</footer>", aBase);
            // No marker may remain, neither the filled one nor the empty one.
            Assert.DoesNotContain("]-->", aBase);
        }

        // A page text placed at a section's own position (10) comes after that section and before the next (20).
        [Fact]
        public void PageTextAtASectionPosition_FollowsThatSection()
        {
            string aSite = Insert("MDL_CMS_SITW", "NOME_____TXG", "Sito"), aTemplate = NewId();
            MasterRecord(aSite, "MDL_CMS_SITW");
            // Each section's HTML names its position, so the order can be found with IndexOf.
            foreach (long aPosition in new[] { 10L, 20L })
                MasterRecord(Insert("MDL_CMS_SEZN", "IDTEMPL__UID", aTemplate, "POSIZION_ING", aPosition, "HTML_____TXX", "<s" + aPosition + "/>"), "MDL_CMS_SEZN");
            string aHtml, aHead, aTitle, aDescription, aKeywords, aRoles, aLogin, aDenied;
            SortedList aMacros;
            ErrorMessage anError;
            // POSTXTPA_ING equal to the first section's position must put the page-text marker
            // after that section, not before it.
            Assert.True(new TEMP { ID_RGD = aTemplate, IDSITWEB_UID = aSite, POSTXTPA_ING = 10 }.GetHTML(out aHtml, out aHead, out aTitle, out aDescription, out aKeywords, out aRoles, out aLogin, out aDenied, out aMacros, out anError), anError?.Message);
            int aText = aHtml.IndexOf("TELNEREX_TXT_PAGINA_");
            // The whole HTML is the failure message, showing where the marker landed.
            Assert.True(aHtml.IndexOf("<s10/>") < aText && aText < aHtml.IndexOf("<s20/>"), aHtml);
        }

        // A set of archive volumes keeps one active volume: a second active one is refused.
        [Fact]
        public void SecondActiveVolumeOfASetIsRefused()
        {
            AsAdmin(() =>
            {
                string aSet = Insert("ERP_ARC_VSET", "NOME_____TXG", "Archivio");
                // An existing active volume of the set, inserted directly.
                Insert("ERP_ARC_VOLU", "IDVSET___UID", aSet, "ORDINALE_ING", 1L, "PERCORSO_TXG", "/tmp/v1", "TIPO_____TXC", "N", "QUOTA____ING", 1000L, "DIMENS___ING", 0L, "CHIUSO___SNG", false, "STATO____TXC", "O", "ATTIVO___SNG", true);
                ErrorMessage anError;
                var aVolume = new VOLU { IDVSET_UID = aSet, PERCORSO_TXG = "/tmp/v2", TIPO_TXC = "N", QUOTA_ING = 1000, STATO_TXC = "O", ATTIVO_SNG = true };
                // Creating a second active volume in the same set must not succeed.
                Assert.NotEqual(BoundEntity.CreateResult.Success, aVolume.Create(out anError));
                // The refused create must also leave no second active row behind.
                Assert.Equal(1, Read("SELECT ID_______RGD FROM ERP_ARC_VOLU WHERE IDVSET___UID = @SET AND ATTIVO___SNG = 1", "@SET", aSet).Rows.Count);
            });
        }

        // Cancelling a whole order whose line is already delivered is refused: nothing is
        // cancelled and the caller is told so.
        [Fact]
        public void CancellingAnOrderWithADeliveredLine_Fails()
        {
            string anOrder = Db.Insert("MDL_CRM_ORDN", "STATOORD_TXC", "In Attesa");
            Db.MasterRecord(anOrder, "MDL_CRM_ORDN");
            // The order's only line is already delivered.
            string aLine = Db.Insert("MDL_CRM_ORRG", "IDORDINE_UID", anOrder, "STATORIG_TXC", Beltevan.SDK.Core.Modules.CRM.Classes.ORRG.STATO_CONSEGNATO);
            Db.MasterRecord(aLine, "MDL_CRM_ORRG");
            ErrorMessage anError;
            // AnnullaTutto reports the refusal by returning false and filling the error, not by
            // throwing.
            Assert.False(new Beltevan.SDK.Core.Modules.CRM.Classes.ORDN { ID_RGD = anOrder }.AnnullaTutto(out anError));
            Assert.NotNull(anError);
        }

        // A payment link that names an order payment but no order is not valid.
        [Fact]
        public void PaymentLinkWithAnOrderPaymentButNoOrder_IsNotValid()
        {
            ErrorMessage anError;
            // Only IDFPAS_UID and IDOPAG_UID are set, with no order, so Validate must fail and
            // give a reason.
            var aLink = new FPPG { IDFPAS_UID = Db.NewId(), IDOPAG_UID = Db.NewId(), IMPORTO_IMP = 10m };
            Assert.False(aLink.Validate(null, out anError));
            Assert.NotNull(anError);
        }

        // A question's summary read in the transaction that created its chapter shows the
        // chapter's title.
        [Fact]
        public void QuestionSummary_InTheTransactionThatCreatedItsChapter_HasTheChapterTitle()
        {
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                string aSummary;
                // The chapter and question exist only inside this transaction; passing it to
                // GetSummary lets the summary see the uncommitted chapter.
                SqlTransaction aTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    var aChapter = new QCAP { TITOLO_TXG = "Qualità" };
                    Assert.Equal(BoundEntity.CreateResult.Success, aChapter.Create(aTransaction, out anError));
                    var aQuestion = new QCQS { IDQCAP_UID = aChapter.ID_RGD, DOMANDA_TXX = "Certificati ISO?", TIPO_ING = 2 };
                    Assert.Equal(BoundEntity.CreateResult.Success, aQuestion.Create(aTransaction, out anError));
                    Assert.True(aQuestion.GetSummary(aTransaction, out aSummary, out anError), anError?.Message);
                    Assert.Contains("Qualità", aSummary);
                }
                finally
                {
                    // Rolled back whatever the outcome, so no chapter or question stays in the
                    // database.
                    SqlServerDriver.RollbackTransaction(aTransaction);
                }
            });
        }

        // The owner's default signature and template stay editable; another default of the same owner is still refused.
        [Fact]
        public void DefaultSignatureAndTemplate_CanBeEdited()
        {
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                var aSign = new SIGN { NOME_TXG = "Firma", TESTO_TXX = "Saluti", PREDEFIN_SNG = true };
                Assert.True(BoundEntity.CreateResult.Success == aSign.Create(out anError), anError?.Message);
                // Read again from the database, so Update runs on the stored row.
                aSign = Db.Read<SIGN>(aSign.ID_RGD);
                aSign.NOME_TXG = "Firma 2";
                // Renaming a default signature must succeed: being the default must not lock the
                // row.
                Assert.True(BoundEntity.UpdateResult.Success == aSign.Update(out anError), anError?.Message);

                var aModel = new MODL { NOME_TXG = "Modello", OGGETTO_TXG = "Oggetto", TESTO_TXX = "Testo", AMBITAPP_TXC = "MAIL", PREDEFIN_SNG = true };
                Assert.True(BoundEntity.CreateResult.Success == aModel.Create(out anError), anError?.Message);
                aModel = Db.Read<MODL>(aModel.ID_RGD);
                aModel.NOME_TXG = "Modello 2";
                Assert.True(BoundEntity.UpdateResult.Success == aModel.Update(out anError), anError?.Message);

                var aSecond = new SIGN { NOME_TXG = "Altra", TESTO_TXX = "Ciao" };
                // A second, non-default signature of the same owner is created first, then made
                // default by an update.
                Assert.True(BoundEntity.CreateResult.Success == aSecond.Create(out anError), anError?.Message);
                aSecond.PREDEFIN_SNG = true;
                // That update must be refused, because the owner already has a default signature.
                Assert.NotEqual(BoundEntity.UpdateResult.Success, aSecond.Update(out anError));
            });
        }

        // Two bookings made in one transaction take consecutive numbers.
        [Fact]
        public void BookingsInOneTransaction_TakeConsecutiveNumbers()
        {
            string aPatient = Db.Insert("ERP_HIS_PAZN", "CODMAN___TXC", "P-1");
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                // Two bookings for the same patient.
                var myBookings = new[] { aPatient, aPatient }.Select(p => new Beltevan.SDK.Core.Modules.HIS.Classes.PREN { IDPAZN_UID = p }).ToArray();
                SqlTransaction aTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    foreach (var aBooking in myBookings) Assert.True(BoundEntity.CreateResult.Success == aBooking.Create(aTransaction, out anError), anError?.Message);
                    // The second booking's number must be exactly one more than the first's, even
                    // though neither is committed.
                    Assert.Equal(myBookings[0].NUMERO_ING + 1, myBookings[1].NUMERO_ING);
                }
                finally
                {
                    SqlServerDriver.RollbackTransaction(aTransaction);
                }
            });
        }

        // Values of a multi-value field of a document are placed 10 apart, after the last one.
        [Fact]
        public void ValuesOfAMultiValueField_TakeTheNextPositions()
        {
            var aClass = Db.Row("SYS_DMS_CLDC", new { CODICE___TXG = "CONTR", NOME_____TXG = "Contratti", ATTIVA___SNG = true });
            var aType = Db.Row("SYS_DMS_TCMP", new { CODICE___ING = 1L, NOME_____TXG = "Testo" });
            // A field of the class with CARDINAL_TXC 0N; both values below are created for this
            // same field.
            var aField = Db.Row("SYS_DMS_CMPO", new { IDCLADOC_UID = aClass, IDTIPCAM_UID = aType, NOME_____TXG = "Note", CARDINAL_TXC = "0N", POSIZ____ING = 1L });
            var aDocument = Db.Row("SYS_DMS_GSDC", new { IDCLADOC_UID = aClass });
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                var myValues = new[] { "a", "b" }.Select(v => new VADC { IDGESDOC_UID = aDocument.ToString(), IDCAMPO_UID = aField.ToString(), VALTESTO_TXG = v }).ToList();
                foreach (var aValue in myValues) Assert.True(BoundEntity.CreateResult.Success == aValue.Create(out anError), anError?.Message);
                // With no value before them, the first takes 10 and the second 10 more, giving 20.
                Assert.Equal(new long[] { 10, 20 }, myValues.Select(v => v.POSIZION_ING));
            });
        }

        // A form extension stored without a model number does not stop new extensions.
        [Fact]
        public void AnExtensionWithoutModelNumber_DoesNotBlockNewOnes()
        {
            // A stored extension with no model number at all.
            Db.Row("SYS_DMS_ESCH", new { ATTIVA___SNG = false, NOME_____TXG = "Senza modello" });
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                // A fresh model number, so only the stored row without one could get in the way.
                var anExtension = new ESCH { ATTIVA_SNG = false, NOME_TXG = "Estensione", MODELNUM_TXC = "TST-" + Db.NewId() };
                Assert.True(BoundEntity.CreateResult.Success == anExtension.Create(out anError), anError?.Message);
            });
        }

        // A participant not yet verified, with no contact, is sent the verification request under the name it registered with.
        [Fact]
        public void VerificationRequest_ToAParticipantWithoutContact_IsQueued()
        {
            // The template's [NOME] and [COGNOME] placeholders must be filled from the
            // participant, not from the registration, which holds only an email.
            string aModel = Db.Insert("MDL_EML_MODL", "NOME_____TXG", "Verifica", "MITTENTE_TXG", "eventi@example.org", "OGGETTO__TXG", "Conferma [OGGETTO]", "TESTO____TXX", "Gentile [NOME] [COGNOME], confermi [ID]");
            string aCalendar = Db.Insert("MDL_AGE_CALE", "NOME_____TXG", "Eventi", "IDMODLPA_UID", aModel);
            string anEvent = Db.Insert("MDL_AGE_APPU", "IDCALEND_UID", aCalendar, "TITOLO___TXG", "Convegno", "DATAINIZ_DTC", new System.DateTime(2024, 5, 6));
            string aRegistration = Db.Insert("MDL_AGE_APIS", "IDAPPUNT_UID", anEvent, "EMAIL____EML", "iscr@example.org");
            string aParticipant = Db.Insert("MDL_AGE_PRTC", "IDAPIS___UID", aRegistration, "NOME_____NOM", "Ada", "COGNOME__COG", "Rossi", "EMAIL____EML", "ada@example.org");
            foreach (var aRow in new[] { (aModel, "MDL_EML_MODL"), (aCalendar, "MDL_AGE_CALE"), (anEvent, "MDL_AGE_APPU"), (aRegistration, "MDL_AGE_APIS"), (aParticipant, "MDL_AGE_PRTC") })
                Db.MasterRecord(aRow.Item1, aRow.Item2);
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                Assert.True(Db.Read<PRTC>(aParticipant).InviaVerifica(out anError), anError?.Message);
            });
            // Checked through the queued message row, found by the participant's id.
            Assert.StartsWith("Gentile Ada Rossi, confermi", Db.Read("SELECT TESTO____TXX FROM SYS_SMT_MESS WHERE IDENTITY_UID = @P", "@P", aParticipant).Rows[0][0].ToString());
        }

        // Deleting movement 2 of four (10, 20, 30, 40): the later ones close the gap and their balances follow.
        [Fact]
        public void MovementsAfterADeletedOne_CloseTheGapWithTheirBalances()
        {
            string anAccount = Db.Insert("MDL_CNT_NCNT", "NOME_____TXG", "Banca");
            Db.MasterRecord(anAccount, "MDL_CNT_NCNT");
            // Progressives 1 to 4 with running balances: 10, then 10+20 = 30, 30+30 = 60 and 60+40
            // = 100.
            string[] myMovements = new[] { 10m, 20m, 30m, 40m }.Select((a, i) => Db.Insert("MDL_CNT_MOVM", "NCNTID___UID", anAccount, "PROGRESS_ING", i + 1L, "IMPORTO__IMP", a,
                "SALDO____IMP", new[] { 10m, 30m, 60m, 100m }[i], "SPESE____IMP", 0m, "DATAMOVM_DTC", new System.DateTime(2024, 1, i + 1))).ToArray();
            foreach (string aMovement in myMovements) Db.MasterRecord(aMovement, "MDL_CNT_MOVM");
            // Removed with plain SQL, so the remaining rows keep their old progressives and
            // balances until the update below.
            Db.Exec("DELETE FROM MDL_CNT_MOVM WHERE ID_______RGD = @I", "@I", myMovements[1]);
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                // 2 is the progressive of the deleted row; the rows after it are renumbered from
                // there.
                Assert.True(Db.Read<NCNT>(anAccount).AggiornaProgressiviAndSaldiByDeleteMovimento(new NoProgress(), 2, out anError), anError?.Message);
            });
            var aRows = Db.Read("SELECT PROGRESS_ING, SALDO____IMP FROM MDL_CNT_MOVM WHERE NCNTID___UID = @C ORDER BY PROGRESS_ING", "@C", anAccount).Rows.Cast<System.Data.DataRow>();
            // Movement 3 becomes 2 with 10 + 30 = 40, and movement 4 becomes 3 with 40 + 40 = 80;
            // the first row is unchanged.
            Assert.Equal(new[] { "1:10", "2:40", "3:80" }, aRows.Select(r => System.Convert.ToInt64(r[0]) + ":" + System.Convert.ToDecimal(r[1]).ToString("0")));
        }

        /// <summary>
        /// A progress manager that never reports a stop and lets every step continue, so the
        /// recalculation runs to the end with nothing shown.
        /// </summary>
        private class NoProgress : IProgressManager
        {
            public bool Stopped => false;
            public void StartProgress(string theTitle, int theMaximum) { }
            public void AnnounceStep(string theTitle) { }
            public void EndProgress() { }
            public bool ProgressAndContinue() => true;
            public void ProgressBatch(int theProcessedCount) { }
        }
    }
}
