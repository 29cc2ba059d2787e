/*
 * Two database tests of the task flow. The first seeds a team with a coordinator, two operators, a
 * client and a default assignee, plus an assignment already in progress for one operator. That
 * operator declares availability, the coordinator creates and queues a task and runs the team's
 * queue assignment, the client checks its request summary, and the operator takes the task on and
 * then asks for reassignment. Each step runs as a specific user through Db.AsUser, and later steps
 * reuse the assignment found earlier. The second test seeds three received mails and checks which
 * one becomes a task, which is discarded as a reply, and which is left alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.WKS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.WksStatements
{
    /// <summary>Tasks through the WKS statements: one asked by a team's client, queued, assigned by production index to the
    /// free operator, taken on (which suspends the operator's other work and marks them busy), then handed back; and one
    /// made from a client's mail to the team's account.</summary>
    [Collection("Database")]
    public class TaskTests
    {
        public TaskTests()
        {
            // A new instance is made for each test, so both tests start with the it-IT culture;
            // texts such as the availability name are compared in Italian.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Task_IsAssignedToTheFreeOperator_WhoTakesItOn()
        {
            // aDefaultAssignee and anOtherWork are ids of rows seeded below, not users; aFile is
            // linked to the task later.
            string aTeam = Db.NewId(), aDefaultAssignee = Db.NewId(), anOtherWork = Db.NewId(), aFile = Db.NewId();
            string aCoordinator = Db.User("U"), aFree = Db.User("U"), aBusy = Db.User("U"), aClient = Db.User("U");
            // Parameters @0 to @7 follow the argument list in order; the last fresh id is the
            // other task, which the in-progress assignment @6 points at, and @6 is also the id of
            // its INLAV status row.
            Db.Run("INSERT INTO ERP_WKS_TEAM (ID_______RGD, NOME_____TXG, ATTIVO___SNG) VALUES (@0, 'Assistenza', 1);" +
                "INSERT INTO ERP_WKS_TEUS (IDTEAM___UID, IDUSER___UID, RUOLO____TXC) VALUES (@0, @1, 'COOR'), (@0, @2, 'COMP'), (@0, @3, 'COMP');" +
                "INSERT INTO ERP_WKS_TECL (IDTEAM___UID, IDUSER___UID) VALUES (@0, @4);" +
                "INSERT INTO MDL_SEG_PRAP (ID_______RGD, NOMECOMP_TXC, DISABILI_SNG) VALUES (@5, 'Assistenza', 0); INSERT INTO ERP_WKS_TEAF (IDTEAM___UID, IDPRAP___UID) VALUES (@0, @5);" +
                // The free operator already works on something else.
                "INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDMODN_TXG, STNATIVO_TXC) VALUES (@6, 'TELNEREX-PRJ-ERP-WKS-ASGN', 'INLAV');" +
                "INSERT INTO ERP_WKS_TASK (ID_______RGD, IDTEAM___UID, OGGETTO__TXG) VALUES (@7, @0, 'Altro');" +
                "INSERT INTO ERP_WKS_ASGN (ID_______RGD, IDTASK___UID, IDUSER___UID, DTCREAZ__DTR, DTPRECAR_DTC) VALUES (@6, @7, @2, DATEADD(hour, -1, GETDATE()), GETDATE())",
                aTeam, aCoordinator, aFree, aBusy, aClient, aDefaultAssignee, anOtherWork, Db.NewId());

            // The free operator says so in a session still open; the busy one says nothing.
            Db.AsUser(aFree, () =>
            {
                ErrorMessage anError;
                // The availability row is tied to the session open for aFree, with TIPOSINO_SNG
                // true; aBusy gets no such row.
                Assert.True(new DISP { IDSESS_UID = SESS.ActiveSession.ID_RGD, TIPOSINO_SNG = true }.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
            });
            // The task is created under the coordinator's user but carries the client's id in
            // IDUSER_UID.
            var aTask = new TASK { IDUSER_UID = aClient, IDTEAM_UID = aTeam, OGGETTO_TXG = "Stampante guasta", TESTO_TXX = "Non stampa" };
            ASGN anAssignment = null;
            Db.AsUser(aCoordinator, () =>
            {
                ErrorMessage anError;
                Assert.True(aTask.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                // Creating the task gives it a positive number.
                Assert.True(aTask.NUMERO_ING > 0);
                // The task is put into ATTES before the queue is run.
                Assert.True(aTask.SetNativeStatus("ATTES", null, null, out anError) == BoundEntity.SetNativeStatusResult.Success, anError?.Message);
                long aFound, anAssigned;
                Assert.True(new TEAM { ID_RGD = aTeam }.IndividuaCodaTaskEdAssegna(null, out aFound, out anAssigned, out anError), anError?.Message);
                // Both counts are 1: one task found in the queue and one assignment made.
                Assert.Equal(new long[] { 1, 1 }, new[] { aFound, anAssigned });
                Assert.True(aTask.TELNEREX_GetLastAssignment(null, out anAssignment, out anError), anError?.Message);
                // The assigned user is the operator who declared availability; the id is
                // uppercased to match the form Db.User returns.
                Assert.Equal(aFree, anAssignment.IDUSER_UID.ToUpper());

                // A file is linked to the task with role ALTS directly in the database.
                Db.Run("INSERT INTO SYS_DMS_FILE (ID_______RGD, NOME_____TXG) VALUES (@0, 'foto.jpg'); INSERT INTO SYS_DMS_FPTR (IDFILE___UID, IDENTITY_UID, RUOLO____TXC) VALUES (@0, @1, 'ALTS')", aFile, aTask.ID_RGD);
                List<FILE> myFiles;
                Assert.True(aTask.TELNEREX_GetTaskFiles(out myFiles, out anError), anError?.Message);
                // Exactly that one file comes back for the task.
                Assert.Equal(new[] { aFile }, myFiles.Select(f => f.ID_RGD.ToUpper()));
                List<PRAP> myAssignees;
                Assert.True(aTask.TELNEREX_GetAffidatariPredefiniti(out myAssignees, out anError), anError?.Message);
                // The default assignees are the PRAP rows linked to the team, here the single one
                // seeded.
                Assert.Equal(new[] { aDefaultAssignee }, myAssignees.Select(a => a.ID_RGD.ToUpper()));
                DateTime? aDate;
                Assert.True(aTask.TELNEREX_GetDataTask(null, out aDate, out anError), anError?.Message);
                // Only that a date is returned is checked, not its value.
                Assert.NotNull(aDate);
            });
            Db.AsUser(aClient, () =>
            {
                ErrorMessage anError; int anOngoing, aWaiting;
                Assert.True(new TASK().RiepilogoRichiesteByUtente(out anOngoing, out aWaiting, out anError), anError?.Message);
                // The client, whose only task is this one, sees one request in progress and none
                // waiting.
                Assert.Equal(new[] { 1, 0 }, new[] { anOngoing, aWaiting });
            });

            // Taking the task on suspends the operator's other work and marks the operator busy with it.
            Db.AsUser(aFree, () =>
            {
                ErrorMessage anError;
                // anAssignment is the one read as the coordinator; aFree now moves it to INLAV.
                Assert.True(anAssignment.SetNativeStatus("INLAV", null, null, out anError) == BoundEntity.SetNativeStatusResult.Success, anError?.Message);
                var anOther = new ASGN { ID_RGD = anOtherWork };
                Assert.True(anOther.Read(out anError), anError?.Message);
                // The assignment aFree already had in INLAV is moved to SOSPE by that status
                // change.
                Assert.Equal("SOSPE", anOther.GetNativeStatusCode());
                string aCode, aName, aTaskId;
                Assert.True(SESS.ActiveSession.GetDisponibilitaUtente(null, out aCode, out aName, out aTaskId, out anError), anError?.Message);
                // The session's availability now reports code TASKS, the name Task in sospeso, and
                // the id of the new task.
                Assert.Equal(new[] { "TASKS", "Task in sospeso", aTask.ID_RGD.ToUpper() }, new[] { aCode, aName, aTaskId.ToUpper() });

                // Asking for reassignment puts the task back in the queue.
                anAssignment.NTRIASSG_TXX = "Serve un tecnico";
                // The reassignment note is set on the entity before the status change, so it is
                // part of the RIASS update.
                Assert.True(anAssignment.SetNativeStatus("RIASS", null, null, out anError) == BoundEntity.SetNativeStatusResult.Success, anError?.Message);
                ASGN aReassignment;
                Assert.True(aTask.TELNEREX_GetLastReassignment(null, out aReassignment, out anError), anError?.Message);
                // The task's last reassignment is the assignment just handed back.
                Assert.Equal(anAssignment.ID_RGD.ToUpper(), aReassignment.ID_RGD.ToUpper());
            });
        }

        [Fact]
        public void Mail_BecomesATaskOfItsClient_AndAReplyToItIsDiscarded()
        {
            string aTeam = Db.NewId(), anAccount = Db.NewId(), aMail = Db.NewId(), aReply = Db.NewId(), anOtherMail = Db.NewId(), aClient = Db.User("U");
            // The first eight characters of the client id make the address and subject unique to
            // this run, so mails from earlier runs cannot match.
            string anAddress = "c" + aClient.Substring(0, 8) + "@cliente.it", aSubject = "Stampante " + aClient.Substring(0, 8);
            // The client's email becomes the sender address, and the team is bound to the account
            // anAccount. Each mail has a DLEGG status row under its own id. The first mail has the
            // subject, the second has the same subject with RE: and a later receipt time, and the
            // third belongs to a random account.
            Db.Run("UPDATE SYS_SEC_USER SET EMAIL____EML = @2 WHERE ID_______RGD = @1;" +
                "INSERT INTO ERP_WKS_TEAM (ID_______RGD, NOME_____TXG, ATTIVO___SNG, IDAPOPAU_UID) VALUES (@0, 'Assistenza', 1, @3); INSERT INTO ERP_WKS_TECL (IDTEAM___UID, IDUSER___UID) VALUES (@0, @1);" +
                "INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDMODN_TXG, STNATIVO_TXC) VALUES (@4, 'MSTSYS-PRJ-ERP-SMT-MESE', 'DLEGG'), (@5, 'MSTSYS-PRJ-ERP-SMT-MESE', 'DLEGG'), (@6, 'MSTSYS-PRJ-ERP-SMT-MESE', 'DLEGG');" +
                "INSERT INTO SYS_SMT_MESE (ID_______RGD, IDAPOP___UID, MAILMITT_EML, OGGETTO__TXG, TESTO____TXX, DATARICE_DTC, DTBOZZA__DTC, DTDALEGG_DTC, MAILDEST_EML, HASH_____TXG, IDMESSRV_TXG) VALUES " +
                "(@4, @3, @2, @7, 'Non stampa. Stop. Saluti', DATEADD(minute, -20, GETDATE()), DATEADD(hour, -1, GETDATE()), DATEADD(minute, -30, GETDATE()), 'assistenza@azienda.it', 'h', 'm')," +
                "(@5, @3, @2, 'RE: ' + @7, 'Ancora guasta', DATEADD(minute, -10, GETDATE()), DATEADD(hour, -1, GETDATE()), DATEADD(minute, -30, GETDATE()), 'assistenza@azienda.it', 'h', 'm')," +
                "(@6, NEWID(), @2, 'Altro', 'Altro account', DATEADD(minute, -10, GETDATE()), DATEADD(hour, -1, GETDATE()), DATEADD(minute, -30, GETDATE()), 'assistenza@azienda.it', 'h', 'm')",
                aTeam, aClient, anAddress, anAccount, aMail, aReply, anOtherMail, aSubject);
            Db.AsUser(Db.User(), () =>
            {
                ErrorMessage anError; string aWarning;
                // The team passed in carries the account id, so the mails of that account are the
                // ones turned into tasks.
                Assert.True(new TEAM { ID_RGD = aTeam, IDAPOPAU_UID = anAccount }.TELNEREX_CreaTaskDaPostaInEntrata(out aWarning, out anError), anError?.Message);
                // A warning is returned for the reply that was recognised.
                Assert.Contains("Probabile risposta", aWarning);
                // Select is deferred, so each status row is read when Assert.Equal enumerates it,
                // still inside the AsUser block.
                var myStatuses = new[] { aMail, aReply, anOtherMail }.Select(m => { var r = new RECO { ID_RGD = m }; Assert.True(r.Read(out anError), anError?.Message); return r.STNATIVO_TXC; });
                // The first mail is set to LETTO, the reply to SCART, and the other account's mail
                // keeps DLEGG.
                Assert.Equal(new[] { "LETTO", "SCART", "DLEGG" }, myStatuses);
            });
        }
    }
}
