/*
 * Runs the WKF statement methods of NINV, PINV and RECO on rows the tests insert directly.
 * Notification sends are checked for being workable or due a reminder. The unready messages of a
 * send are picked out to drop. The files a notification attaches are chosen by the record's file
 * roles. Every test shares the database, so new ids keep each run's rows apart. The culture is set
 * per test instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Enterprise.Tests.Support;
using Xunit;
using NOTI = Beltevan.SDK.Core.Modules.WKF.Classes.NOTI;

namespace Enterprise.Tests.WkfStatements
{
    /// <summary>The notification send queues through the WKF statements: sends to work, sends due a reminder, the
    /// unfinished messages of a send, and the files a notification attaches by role.</summary>
    [Collection("Database")]
    public class NotificationQueueTests
    {
        public NotificationQueueTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Queues_GiveSendsToWork_RemindersDue_AndMessagesToDrop()
        {
            ErrorMessage anError;
            DataTable aTable;
            // The tables may already hold other rows, so most checks use Contains or
            // DoesNotContain on these fresh ids, not exact lists.
            string aStep = Db.NewId(), aNotification = Db.NewId(), aDue = Db.NewId(), aRecent = Db.NewId(), aWaiting = Db.NewId();
            string aDraftMessage = Db.NewId(), aReadyMessage = Db.NewId(), aProceedingSend = Db.NewId(), aProceedingMessage = Db.NewId();
            // Parameters follow the argument order: @7 is aProceedingSend and @8
            // aProceedingMessage, so the last message row belongs to the PINV send. aDue succeeded
            // three hours ago and aRecent one hour ago. aWaiting is not yet worked. aDue has one
            // message with no state and one READY.
            Db.Run("INSERT INTO SYS_WKF_THRD (IDSRECUL_UID) VALUES (@0);" +
                "INSERT INTO SYS_WKF_NOTI (ID_______RGD, IDMODLS__UID, SOLLORE__ING, SOLLNUM__ING, TIPO_____TXC) VALUES (@1, NEWID(), 2, 1, 'T');" +
                "INSERT INTO SYS_WKF_NINV (ID_______RGD, IDSREC___UID, IDNOTIF__UID, DESTINAT_EML, PRIORITA_NMC, LAVORATO_SNG, SUCCESSO_SNG, SOLLECIT_SNG, DATASUCC_DTC) VALUES " +
                "(@2, @0, @1, 'a@b.it', 3, 1, 1, 0, DATEADD(hour, -3, GETDATE())), (@3, @0, @1, 'c@d.it', 3, 1, 1, 0, DATEADD(hour, -1, GETDATE())), (@4, @0, @1, 'e@f.it', 2, 0, 0, 0, NULL);" +
                "INSERT INTO SYS_SMT_MESS (ID_______RGD, IDENTITY_UID, STATO____TXC) VALUES (@5, @2, NULL), (@6, @2, 'READY'), (@8, @7, NULL);" +
                "INSERT INTO SYS_WKF_PINV (ID_______RGD, DESTINAT_EML, PRIORITA_NMC, LAVORATO_SNG) VALUES (@7, 'g@h.it', 1, 0)",
                aStep, aNotification, aDue, aRecent, aWaiting, aDraftMessage, aReadyMessage, aProceedingSend, aProceedingMessage);

            // aDue is already worked (LAVORATO_SNG 1), so only aWaiting of the three is workable.
            Assert.True(new NINV().GetInviiLavorabili(out aTable, out anError), anError?.Message);
            Assert.Contains(aWaiting, Db.Ids(aTable));
            Assert.DoesNotContain(aDue, Db.Ids(aTable));
            Assert.True(new PINV().GetInviiLavorabili(out aTable, out anError), anError?.Message);
            Assert.Contains(aProceedingSend, Db.Ids(aTable));

            // Two hours after the send a reminder is due; once the one reminder allowed went, no more.
            Assert.True(new NINV().GetInviiSollecitabili(out aTable, out anError), anError?.Message);
            // aDue, at three hours, is past the two-hour mark, and aRecent, at one hour, is not.
            Assert.Contains(aDue, Db.Ids(aTable));
            Assert.DoesNotContain(aRecent, Db.Ids(aTable));
            // A second row for the same step, notification and address, marked as a reminder
            // (SOLLECIT_SNG 1), counts as the one reminder already sent for aDue.
            Db.Run("INSERT INTO SYS_WKF_NINV (IDSREC___UID, IDNOTIF__UID, DESTINAT_EML, LAVORATO_SNG, SUCCESSO_SNG, SOLLECIT_SNG) VALUES (@0, @1, 'a@b.it', 1, 1, 1)", aStep, aNotification);
            Assert.True(new NINV().GetInviiSollecitabili(out aTable, out anError), anError?.Message);
            Assert.DoesNotContain(aDue, Db.Ids(aTable));

            // A send's messages never made ready are the ones to drop.
            Assert.True(new NINV { ID_RGD = aDue }.GetMessaggiDaEliminare(out aTable, out anError), anError?.Message);
            // The READY message is left out and only the one with a null state comes back, as an
            // exact list.
            Assert.Equal(new[] { aDraftMessage }, Db.Ids(aTable));
            Assert.True(new PINV { ID_RGD = aProceedingSend }.GetMessaggiDaEliminare(out aTable, out anError), anError?.Message);
            Assert.Equal(new[] { aProceedingMessage }, Db.Ids(aTable));
        }

        [Fact]
        public void Notification_AttachesTheRecordFilesOfItsRoles()
        {
            string aRecord = Db.NewId(), anAttachment = Db.NewId(), anImage = Db.NewId();
            // Two file pointers on the same record, one with role ALMS and one with role RIME.
            Db.Run("INSERT INTO SYS_DMS_FPTR (IDFILE___UID, IDENTITY_UID, RUOLO____TXC) VALUES (@1, @0, 'ALMS'), (@2, @0, 'RIME')", aRecord, anAttachment, anImage);
            List<string> myFiles;
            ErrorMessage anError;
            // The role list is a comma-separated string with a space after the comma. Only ALMS
            // matches a stored pointer, so the RIME file stays out.
            Assert.True(new RECO().GetFilesToNofiy(new PARM { ID_RGD = aRecord }, new NOTI { FPTRRUOL_TXG = "ALMS, ALTS" }, out myFiles, out anError), anError?.Message);
            // The file id comes back in lower case, so the expected value is lowered to match.
            Assert.Equal(new[] { anAttachment.ToLower() }, myFiles);
        }
    }
}
