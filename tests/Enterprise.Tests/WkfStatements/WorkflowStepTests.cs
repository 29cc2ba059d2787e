/*
 * Drives a PARM record through a small workflow built directly in the SYS_WKF tables, then checks
 * what the WKF statement classes report and refuse. WithRecordSent builds the statuses, the
 * procedure and the transitions for PARM's model, creates a PARM as the author and moves it to
 * Inviato. It then hands the re-read record and its thread to the test body. Each test adds its
 * own rows (notifications, access conditions, manager rules, step updates) on top of that shared
 * setup. The workflow rows are deleted in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.WkfStatements
{
    /// <summary>A record's workflow through the WKF statements: the initial status on create, a transition that opens a
    /// proceeding on the record's thread, the look-ups on the thread, its steps and proceedings, and the refusals.</summary>
    [Collection("Database")]
    public class WorkflowStepTests
    {
        /// <summary>
        /// The model number keys the workflow (SENT) and trigger rows, so every test here shares
        /// and resets the same model's workflow.
        /// </summary>
        private readonly string ourModel = new PARM().BindingFigures.ModelNumber;
        /// <summary>
        /// Two fresh users. Assertions compare them with ids read back and upper-cased, so their
        /// generated form must already match that case.
        /// </summary>
        private readonly string ourAuthor = Db.User(), ourInCharge = Db.User();
        /// <summary>
        /// New status ids on every test instance, so the statuses inserted by one run never clash
        /// with another's.
        /// </summary>
        private readonly string ourDraft = Db.NewId(), ourSent = Db.NewId(), ourClosed = Db.NewId();
        /// <summary>
        /// The procedure id is fixed, so WithRecordSent deletes and re-inserts it; its code gets a
        /// random suffix and is the key ChangeOwnerOfRecordAndProcedings filters on.
        /// </summary>
        private readonly string ourProcedure = "DE5FA3DE-B100-4E14-B9AE-7CA8DE8A6B32", ourProcedureCode = "P" + Db.NewId().Substring(0, 8);
        /// <summary>
        /// Set inside WithRecordSent once the SENT row exists; tests use it to attach
        /// notifications, conditions and manager rules to that workflow.
        /// </summary>
        private string ourWorkflow;

        /// <summary>
        /// xUnit builds a new instance for every test, so the Italian culture is on the thread
        /// before each one runs.
        /// </summary>
        public WorkflowStepTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>PARM's workflow: Bozza on create; Bozza to Inviato (in charge of a user, opening the purchase proceeding
        /// managed by the step's author); Inviato back to Bozza; Inviato to Chiuso disabled. theTest then runs on a PARM gone
        /// to Inviato.</summary>
        private void WithRecordSent(Action<RECO, THRD> theTest)
        {
            // The deletes clear this model's workflows and triggers left by earlier runs before
            // anything is inserted; @0 to @5 bind to the six arguments in order.
            ErrorMessage anError;
            Db.Run("DELETE FROM SYS_WKF_SENT WHERE MODELMUN_TXC = @0; DELETE FROM SYS_WKF_TRIG WHERE MODELNUM_TXC = @0;" +
                "INSERT INTO SYS_WKF_STTO (ID_______RGD, CODICE___TXC, NOME_____TXG, ATTIVO___SNG) VALUES (@1, 'BOZZA', 'Bozza', 1), (@2, 'INVIO', 'Inviato', 1), (@3, 'CHIUS', 'Chiuso', 1);" +
                "DELETE FROM SYS_WKF_PROC WHERE ID_______RGD = @4; INSERT INTO SYS_WKF_PROC (ID_______RGD, ATTIVA___SNG, NOME_____TXG, CODICE___TXC) VALUES (@4, 1, 'Acquisto', @5)",
                ourModel, ourDraft, ourSent, ourClosed, ourProcedure, ourProcedureCode);
            // Everything in the setup runs as the author, so the author creates the record and the
            // Inviato step, and becomes the proceeding's owner and manager.
            Db.AsUser(ourAuthor, () =>
            {
                try
                {
                    // The workflow's initial status is Bozza, which the create step takes.
                    var anEntityWorkflow = new SENT { NOME_TXG = "Parametri", MODELMUN_TXC = ourModel, IDSTTO_UID = ourDraft };
                    Assert.True(anEntityWorkflow.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                    ourWorkflow = anEntityWorkflow.ID_RGD;
                    // Four transitions: create to Bozza; Bozza to Inviato with ourInCharge in
                    // charge; Inviato back to Bozza (priority 2); Inviato to Chiuso with ABILITAT
                    // 0. The PRTE and MPTE selects match on destination Inviato, which only the
                    // Bozza-to-Inviato row has, so that transition alone opens the procedure with
                    // a type T manager rule.
                    Db.Run("INSERT INTO SYS_WKF_TENT (IDSENT___UID, IDSTTOPR_UID, IDSTTODS_UID, PRIORITA_ING, ABILITAT_SNG, IDUSEINC_UID) VALUES " +
                        "(@0, NULL, @1, 1, 1, NULL), (@0, @1, @2, 1, 1, @4), (@0, @2, @1, 2, 1, NULL), (@0, @2, @3, 1, 0, NULL);" +
                        "INSERT INTO SYS_WKF_PRTE (IDTENT___UID, IDPROC___UID, PRIAVVIO_SNG) SELECT ID_______RGD, @5, 1 FROM SYS_WKF_TENT WHERE IDSENT___UID = @0 AND IDSTTODS_UID = @2;" +
                        "INSERT INTO SYS_WKF_MPTE (IDTENT___UID, IDPROC___UID, TIPOATTR_TXC, ATTIVA___SNG) SELECT ID_______RGD, @5, 'T', 1 FROM SYS_WKF_TENT WHERE IDSENT___UID = @0 AND IDSTTODS_UID = @2",
                        ourWorkflow, ourDraft, ourSent, ourClosed, ourInCharge, ourProcedure);

                    // A random name keeps each run's PARM distinct.
                    var aParm = new PARM { NOME_TXG = "P" + Db.NewId().Substring(0, 8) };
                    Assert.True(aParm.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                    // The RECO is read with the PARM's own id, so the workflow record and the PARM
                    // share one key.
                    var aRecord = new RECO { ID_RGD = aParm.ID_RGD };
                    Assert.True(aRecord.Read(out anError), anError?.Message);
                    // The record is read again after the transition so IDSTTOUL_UID holds the new
                    // status and not the one from create.
                    Assert.True(aRecord.PerformWorkflow(ourSent, "Inviato", null, null, out anError), anError?.Message);
                    Assert.True(aRecord.Read(out anError), anError?.Message);
                    THRD aThread;
                    Assert.True(aRecord.GetThread(null, out aThread, out anError), anError?.Message);
                    theTest(aRecord, aThread);
                }
                finally
                {
                    // Only the SENT rows are removed here; statuses, procedure and users stay in
                    // place.
                    Db.Run("DELETE FROM SYS_WKF_SENT WHERE MODELMUN_TXC = @0", ourModel);
                }
            });
        }

        [Fact]
        public void Transition_OpensProceedingOnThread_AndHandsStepToItsUser()
        {
            WithRecordSent((aRecord, aThread) =>
            {
                ErrorMessage anError;
                Assert.Equal(ourSent, aRecord.IDSTTOUL_UID.ToUpper());
                // IDSRECUL_UID points to the thread's last step, the one the Bozza-to-Inviato
                // transition created.
                var aStep = new SREC { ID_RGD = aThread.IDSRECUL_UID };
                Assert.True(aStep.Read(out anError), anError?.Message);
                Assert.Equal(ourInCharge, aStep.IDUSEINC_UID.ToUpper());
                // Ordinal 2: the create step is first and this transition's step is second.
                Assert.Equal(2, aStep.ORDINAL1_ING);
                List<PRCD> myProceedings;
                Assert.True(aThread.GetProcedimenti(null, out myProceedings, out anError), anError?.Message);
                Assert.Single(myProceedings);
                Assert.True(myProceedings[0].NUMERO_ING > 0);
                List<string> myOwners;
                Assert.True(aThread.GetProcedimentiOwners(null, out myOwners, out anError), anError?.Message);
                // Owner and manager are both the author, the user who took the step under the type
                // T manager rule.
                Assert.Equal(new[] { ourAuthor }, myOwners.Select(o => o.ToUpper()));
                List<string> myManagers;
                Assert.True(aThread.GetProcedimentiManagers(null, out myManagers, out anError), anError?.Message);
                Assert.Equal(new[] { ourAuthor }, myManagers.Select(o => o.ToUpper()));

                // The step knows its transition and the step before it (the create's, which began the thread).
                SENT aWorkflow; TENT aTransition; string aPreviousStep;
                Assert.True(aStep.GetParametriSREC(null, out aWorkflow, out aTransition, out aPreviousStep, out anError), anError?.Message);
                Assert.Equal(ourWorkflow.ToUpper(), aWorkflow.ID_RGD.ToUpper());
                Assert.Equal(ourSent, aTransition.IDSTTODS_UID.ToUpper());
                // IDSRECCR_UID is the thread's create step, so the step before the Inviato step is
                // the one that began the thread.
                Assert.Equal(aThread.IDSRECCR_UID.ToUpper(), aPreviousStep.ToUpper());
                var aFirstStep = new SREC { ID_RGD = aPreviousStep };
                Assert.True(aFirstStep.Read(out anError), anError?.Message);
                Assert.Equal(ourDraft, aFirstStep.IDSTTO_UID.ToUpper());

                // The user in charge has the record pending; the next status offered is Bozza alone.
                List<BoundEntity.ThreadInfo> myPending;
                Assert.True(new THRD().GetAttiPending(ourInCharge, out myPending, out anError), anError?.Message);
                Assert.Equal(new[] { aThread.ID_RGD.ToUpper() }, myPending.Select(t => t.Id.ToUpper()));
                List<KeyValuePair<object, string>> myTargets; object aDefault;
                // Only Bozza is offered from Inviato, because the Inviato-to-Chiuso transition is
                // disabled.
                Assert.True(new SREC { IDRECO_UID = aRecord.ID_RGD }.UIGetListaStatiDestinazione(null, null, out myTargets, out aDefault, out anError), anError?.Message);
                Assert.Equal(new[] { ourDraft }, myTargets.Select(t => t.Key.ToString().ToUpper()));
            });
        }

        [Fact]
        public void Transition_IsRefused_WhenDisabled_WhenItsRecipientsCannotBeFound_OrWhenAnAccessConditionAnswers()
        {
            WithRecordSent((aRecord, aThread) =>
            {
                ErrorMessage anError;
                // Chiuso is refused because its only transition is disabled, so no transition
                // matches.
                Assert.False(aRecord.PerformWorkflow(ourClosed, null, null, null, out anError));
                Assert.Contains("Non esistono Transizioni", anError.Message);

                // The workflow's transition notification is sent to the contacts its recipient query finds: a query that fails stops the transition.
                Db.Run("INSERT INTO SYS_WKF_NOTI (ID_______RGD, IDSENT___UID, NOME_____TXG, TIPO_____TXC) VALUES (@1, @0, 'Avviso', 'T');" +
                    "INSERT INTO SYS_WKF_NDES (IDNOTI___UID, TIPODEST_TXC, REGINCON_SQL) VALUES (@1, 'D', 'SELECT nessuno')", ourWorkflow, Db.NewId());
                // The notification's recipient query is not valid SQL, so the Inviato-to-Bozza
                // transition fails when it looks for contacts.
                Assert.False(aRecord.PerformWorkflow(ourDraft, null, null, null, out anError));
                Assert.Contains("individuazione dinamica dei contatti", anError.Message);

                // An active condition on Bozza that returns one row blocks with its text; an inactive one is not run.
                Db.Run("INSERT INTO SYS_WKF_SACS (IDSENT___UID, IDSTTO___UID, NOME_____TXG, TXTSQL___TXX, ATTIVA___SNG) VALUES " +
                    "(@0, @1, 'Aperta', 'SELECT ''Record ancora aperto'' FROM SYS_SEC_RECO WHERE ID_______RGD = @ID', 1), (@0, @1, 'Spenta', 'SELECT nessuna', 0)",
                    ourWorkflow, ourDraft);
                // @ID stands for the record id, and the record exists, so the active condition
                // returns its text as one row. The failing notification above is still in place,
                // yet the error is the condition's.
                Assert.False(aRecord.PerformWorkflow(ourDraft, null, null, null, out anError));
                Assert.Contains("Record ancora aperto", anError.Message);
                Assert.True(aRecord.Read(out anError), anError?.Message);
                // After the three refusals the record is still on Inviato.
                Assert.Equal(ourSent, aRecord.IDSTTOUL_UID.ToUpper());
            });
        }

        [Fact]
        public void Proceeding_KnowsItsThread_FollowsTheRecordOwner_AndOnlyTheLastStepTakesUpdates()
        {
            WithRecordSent((aRecord, aThread) =>
            {
                ErrorMessage anError;
                List<PRCD> myProceedings;
                Assert.True(aThread.GetProcedimenti(null, out myProceedings, out anError), anError?.Message);
                List<THRD> myThreads;
                Assert.True(myProceedings[0].GetThreads(null, out myThreads, out anError), anError?.Message);
                Assert.Equal(new[] { aThread.ID_RGD.ToUpper() }, myThreads.Select(t => t.ID_RGD.ToUpper()));
                // Both budget updates are asserted only to succeed on this proceeding.
                Assert.True(myProceedings[0].AggiornaImportoOneriBudgetCostoByFatturaPassiva(null, out anError), anError?.Message);
                Assert.True(myProceedings[0].AggiornaImportoOneriBudgetAreaByFatturaPassiva(null, out anError), anError?.Message);

                // The owner change reaches the record's proceedings of the procedure code.
                Assert.True(aRecord.ChangeOwnerOfRecordAndProcedings(null, ourInCharge, ourProcedureCode, out anError), anError?.Message);
                List<string> myOwners;
                Assert.True(aThread.GetProcedimentiOwners(null, out myOwners, out anError), anError?.Message);
                Assert.Equal(new[] { ourInCharge }, myOwners.Select(o => o.ToUpper()));

                // A step update (SRAG) is taken on the thread's last step only.
                Assert.True(new SRAG { IDSREC_UID = aThread.IDSRECUL_UID, TESTO_TXX = "Aggiornamento", DATAINVI_DTC = DateTime.Now }.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                // The create step is not the thread's last, so an update on it is refused.
                Assert.False(new SRAG { IDSREC_UID = aThread.IDSRECCR_UID, TESTO_TXX = "Tardivo", DATAINVI_DTC = DateTime.Now }.Create(out anError) == BoundEntity.CreateResult.Success);
                Assert.Contains("non è l'ultimo Stato", anError.Message);
            });
        }

        // A manager rule of type Q on Inviato to Bozza makes the user its own query finds (the one in charge of the record) the proceeding's manager.
        [Fact]
        public void ManagerRuleOfTypeQ_SetsTheUserItsQueryFinds()
        {
            WithRecordSent((aRecord, aThread) =>
            {
                ErrorMessage anError;
                // The rule goes on Inviato to Bozza. Its query returns steps' IDUSEINC_UID where
                // it is set; in this setup only the Bozza-to-Inviato step sets it, so the result
                // is ourInCharge.
                Db.Run("INSERT INTO SYS_WKF_MPTE (IDTENT___UID, IDPROC___UID, TIPOATTR_TXC, ATTIVA___SNG, QUERY____SQL) SELECT ID_______RGD, @3, 'Q', 1, @4 FROM SYS_WKF_TENT WHERE IDSENT___UID = @0 AND IDSTTOPR_UID = @1 AND IDSTTODS_UID = @2",
                    ourWorkflow, ourSent, ourDraft, ourProcedure, "SELECT IDUSEINC_UID AS USERID FROM SYS_WKF_SREC WHERE IDRECO___UID = @ID AND IDUSEINC_UID IS NOT NULL");
                // No notification or condition is added in this test, so the transition back to
                // Bozza succeeds and applies the type Q rule.
                Assert.True(aRecord.PerformWorkflow(ourDraft, null, null, null, out anError), anError?.Message);
                List<string> myManagers;
                Assert.True(aThread.GetProcedimentiManagers(null, out myManagers, out anError), anError?.Message);
                Assert.Equal(new[] { ourInCharge }, myManagers.Select(o => o.ToUpper()));
            });
        }

        // A step update stored without a send date is sent by setting it: the update goes through on the step's thread.
        [Fact]
        public void StepUpdate_StoredWithoutSendDate_IsSent()
        {
            WithRecordSent((aRecord, aThread) =>
            {
                ErrorMessage anError;
                // The row is inserted directly, without DATAINVI, so the update below is the send.
                // MasterRecord and Read then load it as an SRAG entity for Update.
                string anId = Db.Insert("SYS_WKF_SRAG", "IDSREC___UID", aThread.IDSRECUL_UID, "TESTO____TXX", "Aggiornamento");
                Db.MasterRecord(anId, "SYS_WKF_SRAG");
                var anUpdate = Db.Read<SRAG>(anId);
                anUpdate.DATAINVI_DTC = DateTime.Now;
                Assert.True(anUpdate.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);
            });
        }
    }
}
