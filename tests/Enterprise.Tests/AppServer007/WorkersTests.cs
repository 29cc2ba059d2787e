/*
 * Runs the application server's background workers against the test database, from a separate
 * application domain, and checks their effects table by table. The fixture first clears the
 * scheduler tables and switches off every SMTP server and POP3 account. It then seeds the sign-in
 * user, writes the site's configuration, starts the site through a Runner created in that domain,
 * and keeps the proxy in Server. Each test seeds rows with Db.Run or Runner.Create, runs one
 * worker pass with Runner.Run (or StartWorkers and StopWorkers), then reads the tables back
 * through Rows. Dispose stops the site before unloading its domain, then stops Mail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SRV.Core;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.AppServer007
{
    /// <summary>
    /// The application server past its licence check (which refuses here): the site "localhost" of the test database
    /// started by Endpoints in a domain laid out as the host's, where the tests run the workers' passes; the mail
    /// stand-in (stubs/mail) in this domain. A user the site signs in with is seeded.
    /// </summary>
    public sealed class WorkersFixture : HostFolder
    {
        /// <summary>
        /// Fixed id, so the constructor can delete a row left by an earlier run before inserting
        /// again; the configuration signs in as this user's name, workers29.
        /// </summary>
        public const string USER_ID = "29290000-0000-0000-0000-000000000001";
        /// <summary>
        /// Both ports are given as 0; the tests read the ports it exposes, SmtpPort and Pop3Port,
        /// when they register the mail servers.
        /// </summary>
        public readonly MailStandIn.MailStandIn Mail = new MailStandIn.MailStandIn(0, 0);
        /// <summary>
        /// Proxy to the Runner living in ourDomain; every call on it is forwarded into that domain,
        /// so the static Endpoints and Workers state it touches is that domain's.
        /// </summary>
        public readonly Runner Server;
        private readonly AppDomain ourDomain;

        /// <summary>Runs in the host's domain: starts the site, runs a pass, seeds through the site's entities.</summary>
        public class Runner : MarshalByRefObject
        {
            /// <summary>
            /// Returns an empty string on success, so the constructor can assert equality with ""
            /// and still show the site's error message when the start fails.
            /// </summary>
            public string Start()
            {
                // Default culture for the domain's threads, the same culture the test class sets
                // on its own thread.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("it-IT");
                ErrorMessage anError;
                return Endpoints.Start(null, out anError) ? "" : anError.Message;
            }

            /// <summary>
            /// Calls the public static method of Workers named "Run" plus thePass; for example,
            /// Run("Scheduler") invokes RunScheduler("localhost", out error) and yields "" when it
            /// returns true, else the error's message.
            /// </summary>
            public string Run(string thePass)
            {
                // The second slot receives the out parameter: reflection writes it back into this
                // array after the call, which is why the message is read from anArguments[1].
                object[] anArguments = { "localhost", null };
                return (bool)typeof(Workers).GetMethod("Run" + thePass).Invoke(null, anArguments) ? "" : ((ErrorMessage)anArguments[1]).Message;
            }

            /// <summary>
            /// Unlike Run, this does not run a pass itself; the test that uses it polls for the
            /// effect and pairs it with StopWorkers in a finally block.
            /// </summary>
            public void StartWorkers() { Workers.Start(); }

            public void StopWorkers() { Workers.Stop(); }

            /// <summary>Creates an entity of the site with the columns given; its id.</summary>
            public string Create(Type theType, params object[] theColumns)
            {
                BoundEntity anEntity = Endpoints.GetBoundEntity("localhost", theType);
                // theColumns alternates field name and value: ("NOME_____TXG", "Ufficio",
                // "ATTIVO___SNG", true) sets two fields, with i stepping by 2.
                for (int i = 0; i < theColumns.Length; i += 2) anEntity.BindingFigures.SetFieldValue((string)theColumns[i], theColumns[i + 1]);
                ErrorMessage anError;
                // A failed create fails the calling test with the entity's error message; the id
                // is read only after success.
                Assert.True(anEntity.Create(out anError) == BoundEntity.CreateResult.Success, anError?.Message);
                return anEntity.ID_RGD;
            }

            /// <summary>Queues a mail with an attachment as the modules do: created without status, attached, made READY.</summary>
            public string QueueMail(string theFrom, string theTo, string theAttachmentName, byte[] theAttachment)
            {
                MESS aMESS = (MESS)Endpoints.GetBoundEntity("localhost", typeof(MESS));
                aMESS.MAILMITT_EML = theFrom;
                aMESS.MAILDEST_EML = theTo;
                aMESS.OGGETTO_TXG = "Fattura di marzo";
                aMESS.TESTO_TXX = "<p>In allegato la fattura.</p>";
                aMESS.HTML_SNG = true;
                FILE aFILE = (FILE)Endpoints.GetBoundEntity("localhost", typeof(FILE));
                ErrorMessage anError;
                // With && the FILE is created only when the message's create succeeded, so anError
                // holds the message's error or the file's, whichever failed.
                Assert.True(aMESS.Create(out anError) == BoundEntity.CreateResult.Success && aFILE.Create(theAttachment, theAttachmentName, new DateTime(2024, 3, 1), out anError), anError?.Message);
                // Links the stored file to the message as an attachment with role ALMS; this needs
                // both ids, so it follows both creates.
                Create(typeof(FPTR), "IDENTITY_UID", aMESS.ID_RGD, "RUOLO____TXC", "ALMS", "IDFILE___UID", aFILE.ID_RGD);
                // The status is set only after the attachment link exists, the order the summary
                // above gives, and is saved with an update rather than at create.
                aMESS.STATO_TXC = "READY";
                Assert.True(aMESS.Update(out anError) == BoundEntity.UpdateResult.Success, anError?.Message);
                return aMESS.ID_RGD;
            }

            public byte[] Content(string theFileId)
            {
                // A fresh FILE entity given only the id; Open loads the stored bytes, and a
                // failure fails the test.
                FILE aFILE = (FILE)Endpoints.GetBoundEntity("localhost", typeof(FILE));
                aFILE.ID_RGD = theFileId;
                byte[] aContent;
                ErrorMessage anError;
                Assert.True(aFILE.Open(out aContent, out anError), anError?.Message);
                return aContent;
            }

            public void Stop() { Endpoints.Stop(); }
        }

        /// <summary>
        /// The user is seeded before the site starts, because the configuration below signs in with
        /// that user's name and password.
        /// </summary>
        public WorkersFixture()
        {
            string aConnectionString = Enterprise.Tests.Sql.SqlDatabase.ConnectionString;
            // Delete then insert keeps the seed repeatable on a database that already holds the
            // row.
            Db.Run("DELETE FROM SYS_SEC_USER WHERE ID_______RGD = @0", USER_ID);
            // The password column gets whatever USER.CreatePassword returns for the same password
            // the configuration gives the site.
            Db.Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, PASSWORD_TXG, FULLNAME_TXG, ISADMIN__SNG, ISLOCKED_SNG, CHANGEPW_SNG) VALUES (@0, 'workers29', @1, 'Workers', 1, 0, 0)",
                USER_ID, Beltevan.SDK.Core.Modules.SEC.Classes.USER.CreatePassword("Workers-29"));
            // Only this fixture's scheduler rows, mail servers and POP3 accounts are in force.
            Db.Run("DELETE FROM ERP_SHD_TJOB\nDELETE FROM ERP_SHD_TASK\nDELETE FROM ERP_SHD_PATT\nDELETE FROM ERP_SHD_PLAN\nDELETE FROM ERP_SHD_QRET\nDELETE FROM ERP_SHD_QUEU\nDELETE FROM ERP_SHD_JBAT\n" +
                "UPDATE SYS_SMT_SMTP SET ATTIVO___SNG = 0\nUPDATE SYS_SMT_APOP SET ATTIVO___SNG = 0");

            // The input folder must exist before the site starts; the configuration points
            // DMSInputFolder at it, and the DMS test drops its file there.
            Directory.CreateDirectory(Path.Combine(Folder, "input"));
            // The queue, maintenance and mail servers are not started, so workers act only when a
            // test calls Run or StartWorkers. Log, files and temp folders sit under Folder, and
            // Script relies on the temp folder's layout.
            ourDomain = Domain("server.config", Config(
                "<EndpointConfiguration HostHeader=\"localhost\" ConnectionString=\"" + aConnectionString + "\" BeltevanUsername=\"workers29\" BeltevanPassword=\"Workers-29\" ActivateClientTracing=\"false\"" +
                " SymmetricKey=\"" + Convert.ToBase64String(new byte[32]) + "\" InitializationVector=\"" + Convert.ToBase64String(new byte[16]) + "\" DMSInputFolder=\"" + Path.Combine(Folder, "input") + "\"" +
                " StartQueueServer=\"false\" StartMaintenanceServer=\"false\" StartMailServer=\"false\" />", "",
                "<appSettings><add key=\"LogPath\" value=\"" + Path.Combine(Folder, "log") + "\" />" +
                "<add key=\"FilesPath\" value=\"" + Path.Combine(Folder, "files") + "\" /><add key=\"TempPath\" value=\"" + Path.Combine(Folder, "temp") + "\" /></appSettings>"));
            // Created inside ourDomain, so the static calls the Runner makes act on the site that
            // domain starts.
            Server = Create<Runner>(ourDomain);
            // A non-empty result is the site's error message and fails the fixture, and with it
            // every test in the class.
            Assert.Equal("", Server.Start());
        }

        /// <summary>The rows of a query on the test database; @0, @1, ... take the values in order.</summary>
        public static DataRowCollection Rows(string theSql, params object[] theValues) =>
            Db.Read(theSql, theValues.SelectMany((v, i) => new[] { "@" + i, v }).ToArray()).Rows;

        /// <summary>
        /// The site is stopped while its domain is still loaded, the domain is unloaded next, and
        /// then the mail server and the base folder are released.
        /// </summary>
        public override void Dispose()
        {
            Server.Stop();
            AppDomain.Unload(ourDomain);
            Mail.Stop();
            base.Dispose();
        }
    }

    /// <summary>
    /// Shares the Database collection with the other test classes that use this database.
    /// </summary>
    [Collection("Database")]
    public class WorkersTests : IClassFixture<WorkersFixture>
    {
        private readonly WorkersFixture ourSite;

        public WorkersTests(WorkersFixture theSite)
        {
            // Matches the culture Runner.Start sets as default in the site's domain.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>The batch job's script, as JBAT finds it ready in the site's temporary folder (a .bat cannot run here).</summary>
        private void Script(string theJobId, int theExitCode)
        {
            // One file per job id, upper-cased like the ids the test generates, in the localhost
            // subfolder of the site's temp folder.
            string aPath = Path.Combine(ourSite.Folder, "temp", "localhost", theJobId.ToUpper() + ".bat");
            Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            // The script only exits with the given code; for example, Script(id, 3) writes
            // "#!/bin/sh\nexit 3\n", and the job then fails.
            File.WriteAllText(aPath, "#!/bin/sh\nexit " + theExitCode + "\n");
            // Made executable and waited for, so the mode is set before the scheduler pass tries
            // to run the file.
            Process.Start("chmod", "+x " + aPath).WaitForExit();
        }

        /// <summary>The task of the subject: its status (the one of its latest status date), its jobs (retry:success:error).</summary>
        private static string Task(string theSubject)
        {
            // Tasks are matched by subject, which here is the job's id; exactly one task per job
            // is expected.
            DataRowCollection aTasks = WorkersFixture.Rows("SELECT * FROM ERP_SHD_TASK WHERE SUBJECT__TXX = @0", theSubject);
            Assert.Equal(1, aTasks.Count);
            string aStatus = null;
            DateTime aLatest = DateTime.MinValue;
            foreach (string aColumn in new[] { "DTREADY__DTC", "DTRUNNIN_DTC", "DTRETRY__DTC", "DTSUCCES_DTC", "DTFAILED_DTC" })
            {
                // The status is five letters cut from the latest date's column, so "DTSUCCES_DTC"
                // gives "SUCCE" and "DTFAILED_DTC" gives "FAILE". A tie keeps the earlier column,
                // because the comparison is strict, and a task with no dates gives a null status.
                if (aTasks[0][aColumn] != DBNull.Value && (DateTime)aTasks[0][aColumn] > aLatest) { aLatest = (DateTime)aTasks[0][aColumn]; aStatus = aColumn.Substring(2, 5); }
            }
            string aResult = aStatus;
            foreach (DataRow aJob in WorkersFixture.Rows("SELECT * FROM ERP_SHD_TJOB WHERE IDTASK___UID = @0 ORDER BY RETRY____ING", aTasks[0]["ID_______RGD"]))
            {
                // Each job adds " retry:success:error" in retry order; for example, one failed
                // first run gives "RETRY 0:False:Unexpected error executing process".
                aResult += " " + aJob["RETRY____ING"] + ":" + aJob["SUCCESS__SNG"] + ":" + aJob["ERRORE___TXX"];
            }
            return aResult;
        }

        [Fact]
        public void Scheduler_RunsPlannedTasks_RetriesAFailureUntilItsQueueMax_AndDropsSuccessesPastRetain()
        {
            // Ids are upper-case strings, the same form Script uses for the file name and Task
            // matches as the subject.
            string aQueue = Guid.NewGuid().ToString().ToUpper();
            string aPlan = Guid.NewGuid().ToString().ToUpper();
            string aGood = Guid.NewGuid().ToString().ToUpper();
            string aBad = Guid.NewGuid().ToString().ToUpper();
            // The queue allows one retry and keeps successes for 0 hours; its retry row gives 30
            // minutes for retries 1 to 5. The plan's pattern covers every day from 0:00 to 23:59
            // with priorities 900 to 999, which hold both jobs' priorities, 901 and 902.
            Db.Run("INSERT INTO ERP_SHD_QUEU (ID_______RGD, NOME_____TXG, CLASSE___TXG, RETRYMAX_ING, HRETAIN__ING) VALUES (@0, 'Batch', 'Beltevan.SDK.Core.Modules.SHD.Queues.JOBB', 1, 0)\n" +
                "INSERT INTO ERP_SHD_QRET (IDQUEU___UID, START____ING, END______ING, MINUTES__ING) VALUES (@0, 1, 5, 30)\n" +
                "INSERT INTO ERP_SHD_PLAN (ID_______RGD, IDQUEU___UID, NOME_____TXG, ATTIVA___SNG) VALUES (@1, @0, 'Sempre', 1)\n" +
                "INSERT INTO ERP_SHD_PATT (IDPLAN___UID, PRISTART_ING, PRIEND___ING, GGLUN____SNG, GGMAR____SNG, GGMER____SNG, GGGIO____SNG, GGVEN____SNG, GGSAB____SNG, GGDOM____SNG, " +
                "STARTORA_ING, STARTMIN_ING, ENDORA___ING, ENDMIN___ING, PAUSAMIN_ING, RIPETIZ__ING, ATTIVA___SNG) VALUES (@1, 900, 999, 1, 1, 1, 1, 1, 1, 1, 0, 0, 23, 59, 600, 0, 1)\n" +
                "INSERT INTO ERP_SHD_JBAT (ID_______RGD, PRIORITA_ING, NOME_____TXG, SCRIPT___TXX, ATTIVO___SNG) VALUES (@2, 901, 'Buono', 'exit 0', 1)\n" +
                "INSERT INTO ERP_SHD_JBAT (ID_______RGD, PRIORITA_ING, NOME_____TXG, SCRIPT___TXX, ATTIVO___SNG) VALUES (@3, 902, 'Cattivo', 'exit 3', 1)", aQueue, aPlan, aGood, aBad);
            Script(aGood, 0);
            Script(aBad, 3);

            // One pass runs both jobs: exit 0 succeeds, and exit 3 becomes a retry with the
            // process error.
            Assert.Equal("", ourSite.Server.Run("Scheduler"));
            Assert.Equal("SUCCE 0:True:", Task(aGood));
            Assert.Equal("RETRY 0:False:Unexpected error executing process", Task(aBad));
            DateTime aScheduled = (DateTime)WorkersFixture.Rows("SELECT DTSCHED__DTC FROM ERP_SHD_TASK WHERE SUBJECT__TXX = @0", aBad)[0][0];
            // The retry is scheduled 30 minutes on, as the queue's retry row sets; the one-minute
            // window absorbs the time the pass took.
            Assert.InRange(aScheduled, DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(30));

            // Second pass, the retry's time come: the activation waits its pause; the retry runs again, the last the queue allows.
            Db.Run("UPDATE ERP_SHD_TASK SET DTSCHED__DTC = DATEADD(minute, -31, DTSCHED__DTC) WHERE SUBJECT__TXX = @0", aBad);
            // The failing job's script is written again before its retry runs, still exiting with
            // 3.
            Script(aBad, 3);
            // The retry is due because its schedule was moved back 31 minutes, past the 30-minute
            // delay. It is the one retry the queue's maximum allows, so its failure leaves the
            // task FAILED with jobs 0 and 1, while the good task gains no job.
            Assert.Equal("", ourSite.Server.Run("Scheduler"));
            Assert.Equal("SUCCE 0:True:", Task(aGood));
            Assert.Equal("FAILE 0:False:Unexpected error executing process 1:False:Unexpected error executing process", Task(aBad));

            // Retain: a success older than its queue's hours is deleted with its jobs.
            Db.Run("UPDATE ERP_SHD_QUEU SET HRETAIN__ING = 1 WHERE ID_______RGD = @0\nUPDATE ERP_SHD_TASK SET DTREADY__DTC = DATEADD(hour, -2, DTREADY__DTC), DTRUNNIN_DTC = DATEADD(hour, -2, DTRUNNIN_DTC), DTSUCCES_DTC = DATEADD(hour, -2, DTSUCCES_DTC) WHERE SUBJECT__TXX = @1", aQueue, aGood);
            // The success's dates are now 2 hours old against a 1-hour retain, so Maintenance
            // deletes that task; the failed task, whose dates were left alone, stays.
            Assert.Equal("", ourSite.Server.Run("Maintenance"));
            Assert.Equal(0, WorkersFixture.Rows("SELECT * FROM ERP_SHD_TASK WHERE SUBJECT__TXX = @0", aGood).Count);
            Assert.Equal(1, WorkersFixture.Rows("SELECT * FROM ERP_SHD_TASK WHERE SUBJECT__TXX = @0", aBad).Count);
        }

        [Fact]
        public void QueuedMail_IsSentThroughTheSmtpServer_ThenDownloadedFromPop3WithItsAttachmentStored()
        {
            // A unique mailbox per run, so Mail's mailbox and the received-message query see only
            // this test's mail.
            string aMailbox = "ufficio-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.it";
            // Ports are passed as long, the type the later check of SMTPPORT_ING compares against;
            // decimals carry the m suffix.
            string aServer = ourSite.Server.Create(typeof(SMTP), "NOME_____TXG", "Stand-in", "SERVER___TXG", "127.0.0.1", "PORTA____ING", (long)ourSite.Mail.SmtpPort, "ATTIVO___SNG", true,
                "RETRYMAX_ING", 1L, "ORDINALE_ING", 1L, "PRIOFROM_NMC", 1m, "PRIOTO___NMC", 5m);
            // Ties the SMTP server to hours 0 to 24 and priorities 1 to 5.
            ourSite.Server.Create(typeof(FAOR), "IDSMTP___UID", aServer, "ORARFROM_NMC", 0m, "ORARTO___NMC", 24m, "PRIOFROM_NMC", 1m, "PRIOTO___NMC", 5m);
            // The POP3 account logs into Mail's mailbox with the mailbox address as user name.
            ourSite.Server.Create(typeof(APOP), "NOME_____TXG", "Ufficio", "SERVER___TXG", "127.0.0.1", "PORTA____ING", (long)ourSite.Mail.Pop3Port, "USERNAME_TXG", aMailbox,
                "PASSWORD_TXE", "Pop-29", "EMAILADD_EML", aMailbox, "ATTIVO___SNG", true, "LASMSSRV_SNG", true);
            string aMessage = ourSite.Server.QueueMail("fatture@example.it", aMailbox, "fattura.txt", Encoding.UTF8.GetBytes("Fattura n. 29"));

            Assert.Equal("", ourSite.Server.Run("MailSender"));
            // The sender marks the message SUCCESS and records exactly one send through its job,
            // naming the server and port it used.
            Assert.Equal("SUCCESS", WorkersFixture.Rows("SELECT STATO____TXC FROM SYS_SMT_MESS WHERE ID_______RGD = @0", aMessage)[0][0]);
            DataRowCollection aSends = WorkersFixture.Rows("SELECT I.* FROM SYS_SMT_INVI I INNER JOIN SYS_SMT_JOBS J ON J.ID_______RGD = I.IDJOB____UID WHERE J.IDMESSAG_UID = @0", aMessage);
            Assert.Equal(new object[] { 1, true, "Stand-in", (long)ourSite.Mail.SmtpPort }, new[] { aSends.Count, aSends[0]["SUCCESSO_SNG"], aSends[0]["SMTPNOME_TXG"], aSends[0]["SMTPPORT_ING"] });
            // Mail received exactly one message for the mailbox, and its raw text carries the
            // subject line.
            Assert.Contains("Subject: Fattura di marzo", Encoding.UTF8.GetString(Assert.Single(ourSite.Mail.Mailbox(aMailbox))));

            // The receiver downloads that message into SYS_SMT_MESE and links its attachment with
            // role AMSU; the stored bytes must equal the ones queued.
            Assert.Equal("", ourSite.Server.Run("MailReceiver"));
            DataRowCollection aReceived = WorkersFixture.Rows("SELECT M.*, F.IDFILE___UID, F.RUOLO____TXC FROM SYS_SMT_MESE M INNER JOIN SYS_DMS_FPTR F ON F.IDENTITY_UID = M.ID_______RGD WHERE M.MAILDEST_EML = @0", aMailbox);
            Assert.Equal(new object[] { 1, "Fattura di marzo", "fatture@example.it", "AMSU" }, new[] { aReceived.Count, aReceived[0]["OGGETTO__TXG"], aReceived[0]["MAILMITT_EML"], aReceived[0]["RUOLO____TXC"] });
            Assert.Equal("Fattura n. 29", Encoding.UTF8.GetString(ourSite.Server.Content(aReceived[0]["IDFILE___UID"].ToString())));
        }

        [Fact]
        public void MassMailingSend_MakesItsReadyMessage_AndIsRecordedAsWorked()
        {
            // Marks every existing notification send as worked, so the pass picks up only the send
            // this test creates.
            Db.Run("UPDATE SYS_WKF_NINV SET LAVORATO_SNG = 1\nUPDATE SYS_WKF_PINV SET LAVORATO_SNG = 1\nUPDATE MDL_EML_INVI SET LAVORATO_SNG = 1");
            // A session dated an hour ago, with [NOME] and [COGNOME] placeholders in subject and
            // text.
            string aSession = ourSite.Server.Create(typeof(Beltevan.SDK.Core.Modules.EML.Classes.SESS), "DATASPED_DTC", DateTime.Now.AddHours(-1), "OGGETTO__TXG", "Novità per [NOME]",
                "TESTO____TXX", "Gentile [NOME] [COGNOME]", "EMLMITT__EML", "notizie@example.it", "MODELLO__SNG", false, "HTMLTEXT_SNG", true, "PRIORITA_NMC", 1m);
            string aSend = ourSite.Server.Create(typeof(Beltevan.SDK.Core.Modules.EML.Classes.INVI), "IDSESS___UID", aSession, "DESTMAIL_EML", "anna.bianchi@example.it",
                "DESTNOME_NOM", "Anna", "DESTCOGN_COG", "Bianchi");

            Assert.Equal("", ourSite.Server.Run("NotificationSends"));
            DataRow aWorked = WorkersFixture.Rows("SELECT * FROM MDL_EML_INVI WHERE ID_______RGD = @0", aSend)[0];
            // The send is recorded as worked and successful, and not as failed.
            Assert.Equal(new object[] { true, true, false }, new[] { aWorked["LAVORATO_SNG"], aWorked["SUCCESS__SNG"], aWorked["FALLITO__SNG"] });
            // The message is linked back to the send through IDENTITY_UID, and exactly one is
            // made.
            DataRow aMessage = Assert.Single(WorkersFixture.Rows("SELECT * FROM SYS_SMT_MESS WHERE IDENTITY_UID = @0", aSend).Cast<DataRow>());
            // Placeholders are filled from the recipient: "Novità per [NOME]" becomes "Novità per
            // Anna", and "Gentile [NOME] [COGNOME]" becomes "Gentile Anna Bianchi".
            Assert.Equal(new object[] { "READY", "Novità per Anna", "Gentile Anna Bianchi", "anna.bianchi@example.it" }, new[] { aMessage["STATO____TXC"], aMessage["OGGETTO__TXG"], aMessage["TESTO____TXX"], aMessage["MAILDEST_EML"] });
        }

        [Fact]
        public void Workers_StartOnlyWhatTheSiteAsks_AFileDroppedIntoItsDMSInputFolderIsTakenIn()
        {
            // A unique name, so the query below finds only this test's file.
            string aName = "scansione-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".pdf";
            ourSite.Server.StartWorkers();
            try
            {
                // The four bytes are the ones the final check reads back as "%PDF".
                File.WriteAllBytes(Path.Combine(ourSite.Folder, "input", aName), new byte[] { 37, 80, 68, 70 });
                // Polls up to 100 times at 100 ms, about 10 seconds, until the workers have taken
                // the file out of the folder.
                for (int i = 0; i < 100 && File.Exists(Path.Combine(ourSite.Folder, "input", aName)); i++) Thread.Sleep(100);
            }
            finally
            {
                // Stopped in finally, so the workers do not keep running in the shared domain
                // after a failure.
                ourSite.Server.StopWorkers();
            }
            // Exactly one stored file carries the name, its content matches the bytes written, and
            // the input file is gone.
            DataRowCollection aFiles = WorkersFixture.Rows("SELECT * FROM SYS_DMS_FILE WHERE NOME_____TXG = @0", aName);
            Assert.Equal(1, aFiles.Count);
            Assert.Equal("%PDF", Encoding.ASCII.GetString(ourSite.Server.Content(aFiles[0]["ID_______RGD"].ToString())));
            Assert.False(File.Exists(Path.Combine(ourSite.Folder, "input", aName)));
        }
    }
}
