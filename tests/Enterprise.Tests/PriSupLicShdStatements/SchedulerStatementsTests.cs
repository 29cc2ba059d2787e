using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.SHD.Classes;
using Beltevan.SDK.Core.Modules.SHD.Queues;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Schedule;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.PriSupLicShdStatements
{
    /// <summary>The SHD statements through their callers: the activations in force, the batch jobs a band queues, the
    /// retry rule of an attempt, and the tasks by status (workable, running, past their retain time).</summary>
    [Collection("Database")]
    public class SchedulerStatementsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the culture is pinned on the running
        /// thread before each one.
        /// </summary>
        public SchedulerStatementsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Other runs leave rows in the same database, so results are compared only against the ids
        /// seeded here.
        /// </summary>
        [Fact]
        public void Scheduler_FindsActivationsJobsRetryRulesAndTasksByStatus()
        {
            // queue 0 (retain 1 h), plan 1; activations 2 (every day, all day), 3 (no day); retry rules 4 (1-2) and 5 (3-9);
            // jobs 6 (priority 5), 7 (5, condition finding nothing), 8 (5, inactive), 9 (50); tasks 10 ready, 11 running,
            // 12 retrying, 13 succeeded 2 h ago, 14 succeeded now, 15 ready but scheduled tomorrow, 16 failed
            string[] i = Db.NewIds(17);
            // The queue keeps finished tasks for 1 hour (HRETAIN) and allows up to 9 retries. The
            // retry rules cover attempts 1-2 and 3-9.
            Db.Run("INSERT INTO ERP_SHD_QUEU (ID_______RGD, NOME_____TXG, CLASSE___TXG, RETRYMAX_ING, HRETAIN__ING) VALUES (@0, 'Lavori', 'JOBB', 9, 1);" +
                "INSERT INTO ERP_SHD_PLAN (ID_______RGD, IDQUEU___UID, NOME_____TXG, ATTIVA___SNG) VALUES (@1, @0, 'Notte', 1);" +
                "INSERT INTO ERP_SHD_PATT (ID_______RGD, IDPLAN___UID, PRISTART_ING, PRIEND___ING, GGLUN____SNG, GGMAR____SNG, GGMER____SNG, GGGIO____SNG, GGVEN____SNG, GGSAB____SNG, GGDOM____SNG, " +
                "STARTORA_ING, STARTMIN_ING, ENDORA___ING, ENDMIN___ING, ATTIVA___SNG) VALUES (@2, @1, 1, 9, 1, 1, 1, 1, 1, 1, 1, 0, 0, 23, 59, 1), (@3, @1, 1, 9, 0, 0, 0, 0, 0, 0, 0, 0, 0, 23, 59, 1);" +
                "INSERT INTO ERP_SHD_QRET (ID_______RGD, IDQUEU___UID, START____ING, END______ING, MINUTES__ING) VALUES (@4, @0, 1, 2, 5), (@5, @0, 3, 9, 60);" +
                "INSERT INTO ERP_SHD_JBAT (ID_______RGD, PRIORITA_ING, NOME_____TXG, ATTIVO___SNG, CONDSQL__SQL) VALUES (@6, 5, 'Sempre', 1, NULL), (@7, 5, 'Mai', 1, 'SELECT 1 WHERE 1 = 0'), " +
                "(@8, 5, 'Spento', 0, NULL), (@9, 50, 'Altra fascia', 1, NULL);" +
                "INSERT INTO ERP_SHD_TASK (ID_______RGD, IDQUEU___UID, SUBJECT__TXX, PRIORITA_ING, DTSCHED__DTC, DTREADY__DTC, DTRUNNIN_DTC, DTRETRY__DTC, DTSUCCES_DTC, DTFAILED_DTC) VALUES " +
                "(@10, @0, 'A', 1, NULL, DATEADD(hour, -3, GETDATE()), NULL, NULL, NULL, NULL)," +
                "(@11, @0, 'B', 1, NULL, DATEADD(hour, -3, GETDATE()), DATEADD(hour, -2, GETDATE()), NULL, NULL, NULL)," +
                "(@12, @0, 'C', 1, NULL, DATEADD(hour, -3, GETDATE()), DATEADD(hour, -3, GETDATE()), DATEADD(hour, -2, GETDATE()), NULL, NULL)," +
                "(@13, @0, 'D', 1, NULL, DATEADD(hour, -4, GETDATE()), DATEADD(hour, -3, GETDATE()), NULL, DATEADD(hour, -2, GETDATE()), NULL)," +
                "(@14, @0, 'E', 1, NULL, DATEADD(hour, -4, GETDATE()), DATEADD(hour, -3, GETDATE()), NULL, GETDATE(), NULL)," +
                "(@15, @0, 'F', 1, DATEADD(day, 1, GETDATE()), DATEADD(hour, -3, GETDATE()), NULL, NULL, NULL, NULL)," +
                "(@16, @0, 'B', 1, NULL, DATEADD(hour, -4, GETDATE()), DATEADD(hour, -3, GETDATE()), NULL, NULL, DATEADD(hour, -2, GETDATE()))", i);

            ErrorMessage anError;
            DataTable aTable;
            Assert.True(new PATT().GetAttivazioniAttive(out aTable, out anError), anError?.Message);
            Assert.Contains(i[2], Db.Ids(aTable));
            // Activation 3 has every weekday flag off, so it is never in force even though it is
            // marked active.
            Assert.DoesNotContain(i[3], Db.Ids(aTable));

            List<QueueItem> myItems;
            // The band is priorities 1 to 9. Job 9 (priority 50) is outside it, job 7's condition
            // returns no row, and job 8 is inactive. Each item's Subject holds the job id.
            Assert.True(new JOBB().Enque(1, 9, out myItems, out anError), anError?.Message);
            var mySubjects = myItems.Select(q => q.Subject).ToList();
            Assert.Contains(i[6], mySubjects);
            Assert.DoesNotContain(i[7], mySubjects);
            Assert.DoesNotContain(i[8], mySubjects);
            Assert.DoesNotContain(i[9], mySubjects);

            var aQueue = new QUEU { ID_RGD = i[0], NOME_TXG = "Lavori" };
            // Attempt 4 falls in the 3-9 rule, so only rule 5 comes back.
            Assert.True(aQueue.GetSpecificRetry(4, out aTable, out anError), anError?.Message);
            Assert.Equal(new[] { i[5] }, Db.Ids(aTable));
            // No rule covers attempt 10, since the highest end is 9. The call fails and the
            // message says so.
            Assert.False(aQueue.GetSpecificRetry(10, out aTable, out anError));
            Assert.Contains("Nessuna Regola di Retry", anError.Message);

            Assert.True(new TASK().GetTaskLavorabili(out aTable, out anError), anError?.Message);
            var myWorkable = Db.Ids(aTable).Intersect(i).OrderBy(s => s);
            // Only ready task 10 and retrying task 12 can be worked. Task 15 is scheduled for
            // tomorrow, 11 is running, 13 and 14 have succeeded, and 16 has failed.
            Assert.Equal(new[] { i[10], i[12] }.OrderBy(s => s), myWorkable);
            // Task 16 shares subject "B" but has failed, so only running task 11 matches.
            Assert.True(new TASK().GetTaskInLavorazione("B", i[0], out aTable, out anError), anError?.Message);
            Assert.Equal(new[] { i[11] }, Db.Ids(aTable));

            List<TASK> myTasks;
            // With a 1-hour retain, task 13 (succeeded 2 h ago) is past it, while task 14
            // (succeeded now) is not.
            Assert.True(new TASK().GetListaTaskAfterRetain(out myTasks, out anError), anError?.Message);
            var myOld = myTasks.Select(t => t.ID_RGD.ToUpper()).Intersect(i).ToList();
            Assert.Equal(new[] { i[13] }, myOld);
        }
    }
}
