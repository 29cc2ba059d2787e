using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;

using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.Schedule;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SHD.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using MailSend = Beltevan.SDK.Core.Modules.SMT.Classes.INVI;
using MassSend = Beltevan.SDK.Core.Modules.EML.Classes.INVI;
using MassSession = Beltevan.SDK.Core.Modules.EML.Classes.SESS;

namespace Beltevan.SRV.Core
{
    /// <summary>
    /// The background work of the application server (started by its host after the licence check, stopped before the
    /// services): per configured site, the DMS input folder's watcher in the site's domain (StartDMSServer) and one loop
    /// in this domain that runs, every WorkersInterval seconds (a setting, else 60), the passes its
    /// EndpointConfiguration's flags ask for: the scheduler (StartQueueServer), the removal of tasks past their retain
    /// time (StartMaintenanceServer), the notification sends, the mail sender and the POP3 accounts (StartMailServer).
    /// Each pass calls the entities of the site's domain (Endpoints.GetBoundEntity) and its queue managers
    /// (Endpoints.GetQueueManager); the passes are public so that each can be run once.
    /// </summary>
    public static class Workers
    {
        private delegate bool Pass(string theHostHeader, out ErrorMessage theErrorMessage);

        private static readonly ManualResetEvent ourStopping = new ManualResetEvent(false);
        private static readonly List<Thread> ourLoops = new List<Thread>();

        /// <summary>
        /// Per site and activation (PATT): when its queue manager last enqueued, and how many times that day.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<DateTime, long>> ourEnqueues = new Dictionary<string, KeyValuePair<DateTime, long>>();

        /// <summary>
        /// Starts the workers of every configured site (all started by Endpoints).
        /// </summary>
        public static void Start()
        {
            ourStopping.Reset();
            string anInterval = ConfigurationManager.AppSettings["WorkersInterval"];
            TimeSpan aWait = TimeSpan.FromSeconds(string.IsNullOrEmpty(anInterval) ? 60 : int.Parse(anInterval));
            foreach (EndpointConfiguration aSite in ((EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection")).EndpointConfigurations)
            {
                string aHostHeader = aSite.HostHeader.ToLower();
                List<Pass> aPasses = new List<Pass>();
                if (aSite.StartQueueServer) aPasses.Add(RunScheduler);
                if (aSite.StartMaintenanceServer) aPasses.Add(RunMaintenance);
                if (aSite.StartMailServer) aPasses.AddRange(new Pass[] { RunNotificationSends, RunMailSender, RunMailReceiver });
                ErrorMessage anErrorMessage;
                if (aSite.StartDMSServer && !((FILE)Endpoints.GetBoundEntity(aHostHeader, typeof(FILE))).InstanceStartDMSInputFolder(out anErrorMessage))
                {
                    Logger.LogEvent(LogLevels.Error, "{8E4C2A17-5D3B-4F90-A6E1-2B7C9D0F3E58}", 0, "APP_SERVER", aHostHeader + ": " + anErrorMessage.Message);
                }
                Thread aLoop = new Thread(() =>
                {
                    do
                    {
                        foreach (Pass aPass in aPasses)
                        {
                            try
                            {
                                if (!aPass(aHostHeader, out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
                            }
                            catch (Exception anException)
                            {
                                Logger.LogEvent(LogLevels.Error, "{3A9F6B20-71C4-4E2D-8B5A-C0D1E2F34567}", 0, "APP_SERVER", aHostHeader + " " + aPass.Method.Name + ": " + anException.Message);
                            }
                        }
                    } while (!ourStopping.WaitOne(aWait));
                }) { IsBackground = true, Name = "Workers " + aHostHeader };
                ourLoops.Add(aLoop);
                aLoop.Start();
            }
        }

        /// <summary>
        /// Stops the loops, each after its pass in course (Endpoints.Stop stops the DMS input folders).
        /// </summary>
        public static void Stop()
        {
            ourStopping.Set();
            foreach (Thread aLoop in ourLoops)
            {
                aLoop.Join();
            }
            ourLoops.Clear();
        }

        /// <summary>
        /// One pass of the scheduler: each activation in force (PATT) that is due (PAUSAMIN_ING minutes after its last
        /// enqueue, at most RIPETIZ_ING times a day when set) has its queue's manager enqueue its priority band, each item
        /// a TASK in Ready, scheduled now, unless a task of that subject runs; then each workable task (Ready, or Retry when its schedule
        /// date has come) runs in Running through its queue's manager, with a TJOB recording the attempt (RETRY_ING =
        /// attempts before it), and ends in Success; or, failed, in Retry, scheduled after the minutes of the queue's retry
        /// rule (QRET) for the next retry, while retries stay within RETRYMAX_ING; else in Failed.
        /// </summary>
        public static bool RunScheduler(string theHostHeader, out ErrorMessage theErrorMessage)
        {
            try
            {
                string aTempFolder = Path.Combine(ConfigurationManager.AppSettings["TempPath"] ?? Path.Combine(Path.GetTempPath(), "Beltevan.SRV.Service"), theHostHeader);
                Directory.CreateDirectory(aTempFolder);
                DataTable aRows;
                if (!((PATT)Endpoints.GetBoundEntity(theHostHeader, typeof(PATT))).GetAttivazioniAttive(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    if (!IsDue(theHostHeader + "/" + aRow["ID_______RGD"], ToLong(aRow["PAUSAMIN_ING"]), ToLong(aRow["RIPETIZ__ING"])))
                    {
                        continue;
                    }
                    string aQueueId = aRow["IDQUEU___UID"].ToString();
                    List<QueueItem> anItems;
                    if (!Endpoints.GetQueueManager(theHostHeader, aRow["CLASSE___TXG"].ToString()).Enque(ToLong(aRow["PRISTART_ING"]), ToLong(aRow["PRIEND___ING"]), out anItems, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    foreach (QueueItem anItem in anItems)
                    {
                        TASK aTASK = (TASK)Endpoints.GetBoundEntity(theHostHeader, typeof(TASK));
                        DataTable aRunning;
                        if (!aTASK.GetTaskInLavorazione(anItem.Subject, aQueueId, out aRunning, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        if (aRunning.Rows.Count > 0)
                        {
                            continue;
                        }
                        aTASK.IDQUEU_UID = aQueueId;
                        aTASK.SUBJECT_TXX = anItem.Subject;
                        aTASK.DESCRIZ_TXG = anItem.Description;
                        aTASK.PRIORITA_ING = anItem.Priority;
                        SetDate(aTASK, "DTSCHED__DTC", DateTime.Now);
                        if (aTASK.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (!((TASK)Endpoints.GetBoundEntity(theHostHeader, typeof(TASK))).GetTaskLavorabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    RunTask(theHostHeader, aRow["ID_______RGD"].ToString(), aRow["CLASSE___TXG"].ToString(), aTempFolder);
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        private static bool IsDue(string theKey, long thePause, long theRepetitions)
        {
            lock (ourEnqueues)
            {
                KeyValuePair<DateTime, long> aLast;
                bool aToday = ourEnqueues.TryGetValue(theKey, out aLast) && aLast.Key.Date == DateTime.Today;
                if (aToday && (DateTime.Now < aLast.Key.AddMinutes(thePause) || (theRepetitions > 0 && aLast.Value >= theRepetitions)))
                {
                    return false;
                }
                ourEnqueues[theKey] = new KeyValuePair<DateTime, long>(DateTime.Now, aToday ? aLast.Value + 1 : 1);
                return true;
            }
        }

        private static void RunTask(string theHostHeader, string theTaskId, string theClass, string theTempFolder)
        {
            ErrorMessage anErrorMessage;
            TASK aTASK = (TASK)Endpoints.GetBoundEntity(theHostHeader, typeof(TASK));
            aTASK.ID_RGD = theTaskId;
            DataTable aJobs;
            if (!aTASK.Read(out anErrorMessage) || !SetStatus(aTASK, "RUNNI", out anErrorMessage) || !aTASK.GetJobs(out aJobs, out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
            long aRetry = aJobs.Rows.Count;
            string aSubject = aTASK.SUBJECT_TXX;
            IQueueManager aManager = Endpoints.GetQueueManager(theHostHeader, theClass);
            ErrorMessage aFailure;
            bool aSucceeded = aManager.Execute(aSubject, theTempFolder, out aFailure);
            string aFailureText = aSucceeded ? null : aFailure == null ? "" : aFailure.Message;

            TJOB aTJOB = (TJOB)Endpoints.GetBoundEntity(theHostHeader, typeof(TJOB));
            aTJOB.IDTASK_UID = theTaskId;
            aTJOB.RETRY_ING = aRetry;
            SetDate(aTJOB, "DTLAVOR__DTC", DateTime.Now);
            aTJOB.SUCCESS_SNG = aSucceeded;
            aTJOB.ERRORE_TXX = aFailureText;
            if (aTJOB.Create(out anErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(anErrorMessage);

            bool aDone;
            if (aSucceeded)
            {
                aDone = SetStatus(aTASK, "SUCCE", out anErrorMessage) && aManager.ManageSuccess(aSubject, out anErrorMessage);
            }
            else
            {
                QUEU aQUEU = (QUEU)Endpoints.GetBoundEntity(theHostHeader, typeof(QUEU));
                aQUEU.ID_RGD = aTASK.IDQUEU_UID;
                DataTable aRule;
                if (!aQUEU.Read(out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
                if (aRetry < aQUEU.RETRYMAX_ING && aQUEU.GetSpecificRetry(aRetry + 1, out aRule, out anErrorMessage))
                {
                    DateTime aScheduled = DateTime.Now.AddMinutes(ToLong(aRule.Rows[0]["MINUTES__ING"]));
                    SetDate(aTASK, "DTSCHED__DTC", aScheduled);
                    aDone = SetStatus(aTASK, "RETRY", out anErrorMessage) && aManager.ManageRetry(aSubject, aFailureText, aScheduled, (int)aRetry + 1, out anErrorMessage);
                }
                else
                {
                    aDone = SetStatus(aTASK, "FAILE", out anErrorMessage) && aManager.ManageFail(aSubject, aFailureText, out anErrorMessage);
                }
            }
            if (!aDone) throw new ErrorMessageException(anErrorMessage);
        }

        private static bool SetStatus(BoundEntity theEntity, string theStatus, out ErrorMessage theErrorMessage)
        {
            return theEntity.SetNativeStatus(theStatus, null, null, out theErrorMessage) == BoundEntity.SetNativeStatusResult.Success;
        }

        /// <summary>
        /// Sets a date field (by its column) of an entity of a site's domain, in that domain: Mono stores a nullable value
        /// assigned to a field of a proxy wrongly.
        /// </summary>
        private static void SetDate(BoundEntity theEntity, string theColumn, DateTime theValue)
        {
            theEntity.BindingFigures.SetFieldValue(theColumn, theValue);
        }

        private static long ToLong(object theValue)
        {
            return theValue == DBNull.Value ? 0 : Convert.ToInt64(theValue);
        }

        /// <summary>
        /// One pass of the maintenance: the tasks in Success for longer than their queue's retain time (HRETAIN_ING hours)
        /// are deleted with their jobs.
        /// </summary>
        public static bool RunMaintenance(string theHostHeader, out ErrorMessage theErrorMessage)
        {
            List<TASK> aTasks;
            if (!((TASK)Endpoints.GetBoundEntity(theHostHeader, typeof(TASK))).GetListaTaskAfterRetain(out aTasks, out theErrorMessage))
            {
                return false;
            }
            foreach (TASK aTASK in aTasks)
            {
                if (!aTASK.Delete(null, out theErrorMessage))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One pass of the mail sender: each workable message (MESS) gets a job (JOBS, Pending, now) on the first SMTP
        /// server compatible with its priority and sender; then each due job (Pending, or Retry when its date has come)
        /// is sent, unless the server has time slots for the priority and the hour is in none, through the server, or,
        /// for a retry, its backup for that retry if it has one; every attempt is logged (SMT INVI). A sent job ends in
        /// SUCCESS; a failed one in RETRY, scheduled after the minutes of the server's retry rule (RERE), while retries
        /// stay within the server's RETRYMAX_ING; else in FAILED. The message takes each status of its job.
        /// </summary>
        public static bool RunMailSender(string theHostHeader, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aRows;
                if (!((MESS)Endpoints.GetBoundEntity(theHostHeader, typeof(MESS))).GetMessaggiLavorabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    DataTable aServers;
                    if (!((SMTP)Endpoints.GetBoundEntity(theHostHeader, typeof(SMTP))).GetSMTPcompatibile(Convert.ToInt32(aRow["PRIORITA_NMC"]), aRow["MAILMITT_EML"].ToString(), out aServers, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (aServers.Rows.Count == 0)
                    {
                        Logger.LogEvent(LogLevels.Warning, "{C41D7E02-9A6B-4B3F-8E25-6F0A1B2C3D4E}", 0, "MAIL_SERVER", theHostHeader + ": nessun SMTP compatibile per il messaggio " + aRow["ID_______RGD"]);
                        continue;
                    }
                    JOBS aJOBS = (JOBS)Endpoints.GetBoundEntity(theHostHeader, typeof(JOBS));
                    aJOBS.IDMESSAG_UID = aRow["ID_______RGD"].ToString();
                    aJOBS.IDSMTPMS_UID = aServers.Rows[0]["ID_______RGD"].ToString();
                    SetDate(aJOBS, "DATASCHD_DTC", DateTime.Now);
                    aJOBS.STATO_TXC = "PENDING";
                    if (aJOBS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }

                if (!((JOBS)Endpoints.GetBoundEntity(theHostHeader, typeof(JOBS))).GetJobsLavorabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    SendJob(theHostHeader, aRow["ID_______RGD"].ToString());
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        private static void SendJob(string theHostHeader, string theJobId)
        {
            ErrorMessage anErrorMessage;
            JOBS aJOBS = (JOBS)Endpoints.GetBoundEntity(theHostHeader, typeof(JOBS));
            MESS aMESS = (MESS)Endpoints.GetBoundEntity(theHostHeader, typeof(MESS));
            SMTP aMaster = (SMTP)Endpoints.GetBoundEntity(theHostHeader, typeof(SMTP));
            aJOBS.ID_RGD = theJobId;
            if (!aJOBS.Read(out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
            aMESS.ID_RGD = aJOBS.IDMESSAG_UID;
            aMaster.ID_RGD = aJOBS.IDSMTPMS_UID;
            DataTable aRows = null;
            if (!aMESS.Read(out anErrorMessage) || !aMaster.Read(out anErrorMessage) || (aJOBS.RETRY_ING > 0 && !aMaster.GetSMTPbackupCompatibile(aMaster.ID_RGD, (int)aJOBS.RETRY_ING, out aRows, out anErrorMessage))) throw new ErrorMessageException(anErrorMessage);
            SMTP aServer = aMaster;
            if (aJOBS.RETRY_ING > 0 && aRows.Rows.Count > 0)
            {
                aServer = (SMTP)Endpoints.GetBoundEntity(theHostHeader, typeof(SMTP));
                aServer.ID_RGD = aRows.Rows[0]["ID_______RGD"].ToString();
                if (!aServer.Read(out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
            }
            if (!aServer.GetFasciaOrariaCompatibile(aServer.ID_RGD, (int)aMESS.PRIORITA_NMC, out aRows, out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
            decimal anHour = DateTime.Now.Hour + DateTime.Now.Minute / 60m;
            if (aRows.Rows.Count > 0 && aRows.Select("ORARFROM_NMC <= " + anHour.ToString(System.Globalization.CultureInfo.InvariantCulture) + " AND ORARTO___NMC > " + anHour.ToString(System.Globalization.CultureInfo.InvariantCulture)).Length == 0)
            {
                return;
            }

            string aFailure = Send(theHostHeader, aMESS, aServer);
            MailSend aLog = (MailSend)Endpoints.GetBoundEntity(theHostHeader, typeof(MailSend));
            aLog.IDJOB_UID = theJobId;
            aLog.IDSMTP_UID = aServer.ID_RGD;
            aLog.SUCCESSO_SNG = aFailure == null;
            aLog.SMTPNOME_TXG = aServer.NOME_TXG;
            aLog.SMTPPORT_ING = aServer.PORTA_ING;
            aLog.ERRORE_TXX = aFailure;
            if (aLog.Create(out anErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(anErrorMessage);

            aJOBS.ERRORE_TXX = aFailure;
            aJOBS.STATO_TXC = aFailure == null ? "SUCCESS" : "FAILED";
            if (aFailure != null && aJOBS.RETRY_ING + 1 <= aMaster.RETRYMAX_ING && aMaster.GetRegolaRetrySMTPcompatibile(aMaster.ID_RGD, (int)aJOBS.RETRY_ING + 1, out aRows, out anErrorMessage) && aRows.Rows.Count > 0)
            {
                aJOBS.RETRY_ING++;
                SetDate(aJOBS, "DATASCHD_DTC", DateTime.Now.AddMinutes(ToLong(aRows.Rows[0]["MINUTI___ING"])));
                aJOBS.STATO_TXC = "RETRY";
            }
            if (aJOBS.Update(out anErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(anErrorMessage);
        }

        /// <summary>
        /// Sends the message through the server: its attachments as files, its resources as inline parts named by their
        /// file names. Null when sent, else the failure.
        /// </summary>
        private static string Send(string theHostHeader, MESS theMESS, SMTP theSMTP)
        {
            try
            {
                using (MailMessage aMail = new MailMessage(theMESS.MAILMITT_EML, theMESS.MAILDEST_EML))
                {
                    aMail.Subject = theMESS.OGGETTO_TXG;
                    aMail.Body = theMESS.TESTO_TXX ?? "";
                    aMail.IsBodyHtml = theMESS.HTML_SNG;
                    aMail.BodyEncoding = Encoding.UTF8;
                    aMail.SubjectEncoding = Encoding.UTF8;
                    if (theMESS.MAILREPL_EML != null)
                    {
                        aMail.ReplyToList.Add(theMESS.MAILREPL_EML);
                    }
                    ErrorMessage anErrorMessage;
                    DataTable anAttachments;
                    DataTable aResources;
                    if (!theMESS.GetAllegatiMessaggi(out anAttachments, out anErrorMessage) || !theMESS.GetFileRisorsaMessaggi(out aResources, out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
                    foreach (DataTable aFiles in new[] { anAttachments, aResources })
                    {
                        foreach (DataRow aRow in aFiles.Rows)
                        {
                            FILE aFILE = (FILE)Endpoints.GetBoundEntity(theHostHeader, typeof(FILE));
                            aFILE.ID_RGD = aRow["ID_______RGD"].ToString();
                            byte[] aContent;
                            if (!aFILE.Open(out aContent, out anErrorMessage)) throw new ErrorMessageException(anErrorMessage);
                            Attachment anAttachment = new Attachment(new MemoryStream(aContent), aRow["NOME_____TXG"].ToString());
                            if (aFiles == aResources)
                            {
                                anAttachment.ContentDisposition.Inline = true;
                                anAttachment.ContentId = aRow["NOME_____TXG"].ToString();
                            }
                            aMail.Attachments.Add(anAttachment);
                        }
                    }
                    SmtpClient aClient = new SmtpClient(theSMTP.SERVER_TXG, (int)theSMTP.PORTA_ING) { EnableSsl = theSMTP.SSL_SNG };
                    if (theSMTP.USERNAME_TXG != null)
                    {
                        aClient.Credentials = new NetworkCredential(theSMTP.USERNAME_TXG, theSMTP.PASSWORD_TXE);
                    }
                    aClient.Send(aMail);
                }
                return null;
            }
            catch (Exception anException)
            {
                return anException.Message;
            }
        }

        /// <summary>
        /// One pass of the POP3 accounts: the new messages of each active account are downloaded (APOP).
        /// </summary>
        public static bool RunMailReceiver(string theHostHeader, out ErrorMessage theErrorMessage)
        {
            return ((APOP)Endpoints.GetBoundEntity(theHostHeader, typeof(APOP))).DownloadMessaggiAccountPOP3Attivi(out theErrorMessage);
        }

        /// <summary>
        /// One pass of the notification sends: the workflow ones due a reminder get their reminder send (SOLLECIT_SNG);
        /// then each workable send makes its message: a record's workflow notification (NINV, through the record's RECO),
        /// a proceeding's (PINV, through its PRCD), a mass mailing's (EML INVI, through its session). A send is then worked,
        /// with success or failure; a failed one loses the messages it left without a status.
        /// </summary>
        public static bool RunNotificationSends(string theHostHeader, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aRows;
                if (!((NINV)Endpoints.GetBoundEntity(theHostHeader, typeof(NINV))).GetInviiSollecitabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    NINV aSend = (NINV)Endpoints.GetBoundEntity(theHostHeader, typeof(NINV));
                    aSend.ID_RGD = aRow["ID_______RGD"].ToString();
                    if (!aSend.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    NINV aReminder = (NINV)Endpoints.GetBoundEntity(theHostHeader, typeof(NINV));
                    aReminder.IDSREC_UID = aSend.IDSREC_UID;
                    aReminder.IDCONT_UID = aSend.IDCONT_UID;
                    aReminder.IDSRAG_UID = aSend.IDSRAG_UID;
                    aReminder.IDNOTIF_UID = aSend.IDNOTIF_UID;
                    aReminder.PRIORITA_NMC = aSend.PRIORITA_NMC;
                    aReminder.ESCPRI_SNG = aSend.ESCPRI_SNG;
                    aReminder.DESTINAT_EML = aSend.DESTINAT_EML;
                    aReminder.SOLLECIT_SNG = true;
                    if (aReminder.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }

                if (!((NINV)Endpoints.GetBoundEntity(theHostHeader, typeof(NINV))).GetInviiLavorabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    NINV aSend = (NINV)Endpoints.GetBoundEntity(theHostHeader, typeof(NINV));
                    SREC aSREC = (SREC)Endpoints.GetBoundEntity(theHostHeader, typeof(SREC));
                    RECO aRECO = (RECO)Endpoints.GetBoundEntity(theHostHeader, typeof(RECO));
                    aSend.ID_RGD = aRow["ID_______RGD"].ToString();
                    if (!aSend.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    aSREC.ID_RGD = aSend.IDSREC_UID;
                    ErrorMessage aFailure = null;
                    bool aSucceeded = aSREC.Read(out aFailure);
                    if (aSucceeded)
                    {
                        aRECO.ID_RGD = aSREC.IDRECO_UID;
                        aSucceeded = aRECO.Read(out aFailure) && aRECO.CreaMessaggioNotificaWorkflow(aSend, out aFailure);
                    }
                    DataTable aLeft = null;
                    aSend.LAVORATO_SNG = true;
                    aSend.SUCCESSO_SNG = aSucceeded;
                    aSend.FALLITO_SNG = !aSucceeded;
                    if ((!aSucceeded && !aSend.GetMessaggiDaEliminare(out aLeft, out theErrorMessage)) || !Worked(theHostHeader, aSend, aLeft, aFailure, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }

                if (!((PINV)Endpoints.GetBoundEntity(theHostHeader, typeof(PINV))).GetInviiLavorabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    PINV aSend = (PINV)Endpoints.GetBoundEntity(theHostHeader, typeof(PINV));
                    PRCD aPRCD = (PRCD)Endpoints.GetBoundEntity(theHostHeader, typeof(PRCD));
                    aSend.ID_RGD = aRow["ID_______RGD"].ToString();
                    if (!aSend.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    aPRCD.ID_RGD = aSend.IDPRCD_UID;
                    ErrorMessage aFailure = null;
                    bool aSucceeded = aPRCD.Read(out aFailure) && aPRCD.CreaMessaggioNotificaWorkflowByModello(aSend, out aFailure);
                    DataTable aLeft = null;
                    aSend.LAVORATO_SNG = true;
                    aSend.SUCCESSO_SNG = aSucceeded;
                    aSend.FALLITO_SNG = !aSucceeded;
                    if ((!aSucceeded && !aSend.GetMessaggiDaEliminare(out aLeft, out theErrorMessage)) || !Worked(theHostHeader, aSend, aLeft, aFailure, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }

                if (!((MassSend)Endpoints.GetBoundEntity(theHostHeader, typeof(MassSend))).GetInviiLavorabili(out aRows, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow aRow in aRows.Rows)
                {
                    MassSend aSend = (MassSend)Endpoints.GetBoundEntity(theHostHeader, typeof(MassSend));
                    MassSession aSession = (MassSession)Endpoints.GetBoundEntity(theHostHeader, typeof(MassSession));
                    aSend.ID_RGD = aRow["ID_______RGD"].ToString();
                    if (!aSend.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    aSession.ID_RGD = aSend.IDSESS_UID;
                    ErrorMessage aFailure = null;
                    bool aSucceeded = aSession.Read(out aFailure) && aSession.CreaMessaggio(aSend.ID_RGD, aSend.IDCONT_UID, aSend.DESTMAIL_EML, aSend.DESTNOME_NOM, aSend.DESTCOGN_COG, aSend.AZIENDA_DNM, out aFailure);
                    DataTable aLeft = null;
                    aSend.LAVORATO_SNG = true;
                    aSend.SUCCESS_SNG = aSucceeded;
                    aSend.FALLITO_SNG = !aSucceeded;
                    if ((!aSucceeded && !aSend.GetMessaggiDaEliminare(out aLeft, out theErrorMessage)) || !Worked(theHostHeader, aSend, aLeft, aFailure, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        /// <summary>
        /// Records a send as worked; a failed one (logged) loses the messages it left.
        /// </summary>
        private static bool Worked(string theHostHeader, BoundEntity theSend, DataTable theLeftMessages, ErrorMessage theFailure, out ErrorMessage theErrorMessage)
        {
            if (theLeftMessages != null)
            {
                Logger.LogEvent(LogLevels.Error, "{6F2E8D41-0B7A-4C39-9E15-A4D3C2B1F078}", 0, "MAIL_SERVER", theHostHeader + ": invio " + theSend.ID_RGD + " fallito: " + (theFailure == null ? "" : theFailure.Message));
                foreach (DataRow aRow in theLeftMessages.Rows)
                {
                    MESS aMESS = (MESS)Endpoints.GetBoundEntity(theHostHeader, typeof(MESS));
                    aMESS.ID_RGD = aRow["ID_______RGD"].ToString();
                    if (!aMESS.Read(out theErrorMessage) || !aMESS.Delete(null, out theErrorMessage))
                    {
                        return false;
                    }
                }
            }
            return theSend.Update(out theErrorMessage) == BoundEntity.UpdateResult.Success;
        }
    }
}
