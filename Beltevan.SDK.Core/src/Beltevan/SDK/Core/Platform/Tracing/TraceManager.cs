/*
 * Buffers client trace records in a static queue and writes them out in hourly packages.
 * TELNEREXSetServerCapabilities turns tracing on and sets the buffer size. TELNEREXTrace formats
 * one semicolon-separated line, queues it and calls TELNEREXEvaluateServerCollect. Once the queue
 * grows past the buffer size, or when a flush is requested, that method drains the queue under a
 * lock and groups the lines by hour. Each package gets its name from GetTracingFileName: names
 * with the Base Client prefix SR are appended to a local daily file by TELNEREXFlushTrace, and all
 * other packages are sent through ProfilingClient.
 */
using System;
using System.IO;
using System.Configuration;
using System.Text;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Platform.Tracing
{
    /// <summary>
    /// Classe di supporto per gestione tracing
    /// </summary>
    /// <remarks></remarks>
    public class TraceManager : MarshalByRefObject
    {

        /// <summary>
        /// Holds "type_workstation_user". It is built on the first successful GetTracingFileName
        /// call and is never rebuilt afterwards, so a later change of user or workstation keeps the
        /// old prefix.
        /// </summary>
        private static string ourTracingFilePrefix = null;
        /// <summary>
        /// Shared by all threads. Every enqueue and dequeue happens inside a lock on
        /// ourTraceQueueLock.
        /// </summary>
        private static Queue<TraceItem> ourTraceQueue = new Queue<TraceItem>();
        /// <summary>
        /// The Time of an item decides which hourly package, and so which file name, its line goes
        /// to.
        /// </summary>
        public class TraceItem
        {
            public DateTime Time { get; set; }
            public string Data { get; set; }

        }
        /// <summary>
        /// Groups the lines of one clock hour, one per AppendLine, so they are sent or written as a
        /// single byte block.
        /// </summary>
        public class TraceItemsPackage
        {
            public DateTime Time { get; set; }
            public StringBuilder Lines = new StringBuilder("");
        }
        private static object ourTraceQueueLock = new object();
        /// <summary>
        /// Until TELNEREXSetServerCapabilities is called, both flags are false and TELNEREXTrace
        /// returns at once.
        /// </summary>
        private static bool ourSqlLoggingIsActivated = false;
        private static bool ourClientTracingIsActivated = false;
        /// <summary>
        /// With a size of zero, the first queued item already makes Count &gt; 0, so every trace is
        /// collected immediately.
        /// </summary>
        private static int ourClientTracingBufferSize = 0;

        public static bool TELNEREXSqlLoggingIsActivated
        {
            get { return ourSqlLoggingIsActivated; }
        }

        public static bool TELNEREXClientTracingIsActivated
        {
            get { return ourClientTracingIsActivated; }
        }

        public static int TELNEREXClientTracingBufferSize
        {
            get { return ourClientTracingBufferSize; }
        }

        public static void TELNEREXSetServerCapabilities(bool theSqlLoggingIsActivated, bool theClientTracingIsActivated, int theClientTracingBufferSize)
        {
            ourClientTracingBufferSize = theClientTracingBufferSize;
            ourClientTracingIsActivated = theClientTracingIsActivated;
            ourSqlLoggingIsActivated = theSqlLoggingIsActivated;
        }

        /// <summary>
        /// Gestisce il tracing Trace che scrive su buffer da scaricare su memoria
        /// </summary>
        /// <param name="theOperationType"></param>
        /// <param name="theDuration"></param>
        /// <param name="theRecordCount"></param>
        /// <param name="theSubject"></param>
        /// <remarks></remarks>
        public static void TELNEREXTrace(OperationTypes theOperationType, int theDuration, string theSubject, long theRecordCount)
        {
            try
            {
                if (!TELNEREXClientTracingIsActivated) { return; }

                //Scrittura su bin del tracc
                DateTime lNow = DateTime.Now;
                string lOperationCode = TELNEREXGetOperationCode(theOperationType);
                // A TimeSpan tick is 100 ns, so 10000 ticks is one millisecond and theDuration is
                // read as milliseconds. For example, a time of 10:15:30.500 with a duration of
                // 1500 gives the begin time 101529000.
                string lBeginTime = lNow.Subtract(new TimeSpan(10000 * theDuration)).ToString("HHmmssfff");
                string lDuration = theDuration.ToString();
                string lRecordCount = theRecordCount.ToString();
                string lSubject = (theSubject == null ? "" : theSubject);
                // Example line: "RN;101529000;1500;Customers;42". A null subject gives
                // "RN;101529000;1500;;42".
                string lTemp = lOperationCode + ";" + lBeginTime + ";" + lDuration + ";" + lSubject + ";" + lRecordCount;
                lock (ourTraceQueueLock)
                { ourTraceQueue.Enqueue(new TraceItem() { Time = lNow, Data = lTemp }); }
                // Collection is tried after every trace but only does work once the threshold is
                // passed.
                TELNEREXEvaluateServerCollect(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Scrive su memoria i dati di tracing del client ogniqualvolta si raggiunge soglia buffer
        /// </summary>
        /// <param name="thePerformFlush"></param>
        /// <remarks></remarks>
        public void TELNEREXInstanceEvaluateServerCollect(bool thePerformFlush)
        {
            TELNEREXEvaluateServerCollect(thePerformFlush);
        }

        public static void TELNEREXEvaluateServerCollect(bool thePerformFlush)
        {
            try
            {
                if (!TELNEREXClientTracingIsActivated) { return; }
                lock (ourTraceQueueLock)
                {
                    // The comparison is strictly greater: with a buffer size of 100, the 101st
                    // queued item triggers the write. A flush on an empty queue builds no package
                    // and writes nothing.
                    if (ourTraceQueue.Count > TELNEREXClientTracingBufferSize || thePerformFlush)
                    {
                        // Items stay queued until the session can provide a trace file name.
                        if (GetTracingFileName(DateTime.Now) == null) { return; }
                        List<TraceItemsPackage> lPackages = new List<TraceItemsPackage>();
                        TraceItemsPackage lPackage = null;
                        while (ourTraceQueue.Count > 0)
                        {
                            TraceItem lItem = ourTraceQueue.Dequeue();
                            if (lPackage == null)
                            {
                                lPackage = new TraceItemsPackage() { Time = lItem.Time };
                            }
                            else
                            {
                                // Items come out in the order they were queued. A new package
                                // starts whenever the formatted hour differs from that of the
                                // current package's first item, so items at 09:59 and 10:00 go to
                                // separate packages and separate hourly names.
                                if (lPackage.Time.ToString("yyyyMMddHH") != lItem.Time.ToString("yyyyMMddHH"))
                                {
                                    lPackages.Add(lPackage);
                                    lPackage = new TraceItemsPackage() { Time = lItem.Time };
                                }
                            }
                            lPackage.Lines.AppendLine(lItem.Data);
                        }
                        // Adds the last open package. lPackage is null only when the queue was
                        // empty.
                        if (lPackage != null) { lPackages.Add(lPackage); }
                        foreach (TraceItemsPackage lTPackage in lPackages)
                        {
                            // The session was checked before draining, so this does not return
                            // null here.
                            string lTraceFileName = GetTracingFileName(lTPackage.Time);
                            ErrorMessage lErrorMessage;
                            // A Base Client (prefix SR) writes locally through TELNEREXFlushTrace.
                            // Every other client sends the package to the server via
                            // ProfilingClient.
                            if (lTraceFileName.StartsWith("SR"))
                            {
                                //Siamo in presenza di un Base client lancichiamo il tracing locale, da evitare nel momento in cui viene chiamata la collect stessa, okkio
                                if (!TELNEREXFlushTrace(BoundApplication.Current.EndpointName, lTraceFileName, Encoding.ASCII.GetBytes(lTPackage.Lines.ToString()), out lErrorMessage))
                                {
                                    // A failed local write reaches the caller of TELNEREXTrace as
                                    // an ErrorMessageException, and any remaining packages in the
                                    // loop are not written.
                                    throw new ErrorMessageException(lErrorMessage);
                                }
                            }
                            else
                            {
                                // The lines are encoded as ASCII, so any non-ASCII character in a
                                // subject is sent as '?'. The active session's ID_RGD goes along
                                // with the bytes and the hourly file name.
                                if (!ProfilingClient.TELNEREXCollectClientTrace(SESS.ActiveSession.ID_RGD, Encoding.ASCII.GetBytes(lTPackage.Lines.ToString()), lTraceFileName, out lErrorMessage))
                                {
                                    throw new ErrorMessageException(lErrorMessage);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Mappa il tipo di operazione in codice su stringa
        /// </summary>
        /// <param name="theOperationType"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string TELNEREXGetOperationCode(OperationTypes theOperationType)
        {
            // The two-letter code is the first field of each trace line. Any operation type not
            // listed throws, which makes TELNEREXTrace throw too.
            switch (theOperationType)
            {
                case OperationTypes.Create:
                    return "CN";
                case OperationTypes.CreateRaw:
                    return "CR";
                case OperationTypes.BatchCreate:
                    return "CB";
                case OperationTypes.Read:
                    return "RN";
                case OperationTypes.ReadChildren:
                    return "RC";
                case OperationTypes.Update:
                    return "UN";
                case OperationTypes.UpdateRaw:
                    return "UR";
                case OperationTypes.Delete:
                    return "DN";
                case OperationTypes.DeleteBulk:
                    return "DB";
                case OperationTypes.List:
                    return "LS";
                case OperationTypes.Query:
                    return "QR";
                case OperationTypes.Custom:
                    return "CS";
                case OperationTypes.ConCheck:
                    return "CC";
                case OperationTypes.CheckOverlapping:
                    return "CO";
                case OperationTypes.Exists:
                    return "EX";
                case OperationTypes.Garbage:
                    return "GB";
                case OperationTypes.GetNext:
                    return "GN";
                case OperationTypes.GetPrevious:
                    return "GP";
                case OperationTypes.GetDate:
                    return "GD";
                case OperationTypes.ComputeSum:
                    return "SU";
                case OperationTypes.GetLookup:
                    return "LK";
                default:
                    throw new InvalidOperationException("Tipo operazione non supportata");
            }
        }

        /// <summary>
        /// Restituisce il path di destinazione dei file di tracing
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string GetTracingPath()
        {
            // The TracingPath app setting takes precedence. Only a missing setting falls back to
            // the common application data folder.
            string lOut = ConfigurationManager.AppSettings["TracingPath"];
            if (lOut == null)
            {
                //Non specificato in configurazione, usiamo la cartella dati comune dell'applicazione
                lOut = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                lOut = Path.Combine(lOut, "Beltevan.SRV.Service.exe");
                lOut = Path.Combine(lOut, "tracing");
            }
            // CreateDirectory also creates missing parent folders. An empty setting is returned as
            // it is, without creating anything.
            if (lOut != "" && !Directory.Exists(lOut)) { Directory.CreateDirectory(lOut); }
            return lOut;
        }

        /// <summary>
        /// Restituisce il nome del file di tracing corrente
        /// </summary>
        /// <param name="theDateTime">Valore corrente, così se cambia ora aggiornia il file del giorno prima</param>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string GetTracingFileName(DateTime theDateTime)
        {
            try
            {
                // While the application, workstation or user is not set, the method returns null
                // without caching anything, so a later call can try again.
                // TELNEREXEvaluateServerCollect then leaves the items queued.
                if (ourTracingFilePrefix == null)
                {
                    //Lanciamo in lazy, istanziando le info sull'utente ed il workstation presenti sulla boundApplication
                    if (BoundApplication.Current == null) { return null; }
                    // ToUpper makes the match case-insensitive. A client type outside the list
                    // throws instead of returning null.
                    string lCode = BoundApplication.Current.ERPClientType.ToUpper();
                    string lTypeId = null;
                    switch (lCode)
                    {
                        case "WINDOWSCLIENT":
                            lTypeId = "MC";
                            break;
                        case "API":
                            lTypeId = "AP";
                            break;
                        case "CMS":
                            lTypeId = "CM";
                            break;
                        case "CRM":
                            lTypeId = "CR";
                            break;
                        case "WEB":
                            lTypeId = "WC";
                            break;
                        case "CUSTOM":
                            lTypeId = "CS";
                            break;
                        case "SERVERBATCH":
                            lTypeId = "SB";
                            break;
                        case "BASE CLIENT":
                            lTypeId = "SR";
                            break;
                    }
                    if (lTypeId == null) { throw new InvalidOperationException("Tipo client non supportato"); }
                    // Only the Base Client may trace without an active workstation.
                    if (!WKST.ActiveWKSTHasSet && lTypeId != "SR") { return null; }
                    if (!USER.ActiveUserHasSet) { return null; }
                    //Nel caso di Base Client forziamo l'id al valore zero engloabndo tutto sullo stesso file
                    long lWSId = lTypeId == "SR" ? 0 : WKST.ActiveWKST.ID_IDE;
                    long lUSId = USER.ActiveUSER.ID_IDE;
                    ourTracingFilePrefix = lTypeId + "_" + lWSId.ToString() + "_" + lUSId.ToString();
                }
                // The hour in the name comes from theDateTime, not the current time, so a package
                // recorded in an earlier hour keeps that hour's name.
                return ourTracingFilePrefix + "_" + theDateTime.ToString("yyyyMMddHH") + ".btrc";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Scrive su memoria il file di tracing
        /// </summary>
        /// <param name="theTraceFileName"></param>
        /// <param name="theTraceFile"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static bool TELNEREXFlushTrace(string theEndpointName, string theTraceFileName, byte[] theTraceFile, out ErrorMessage theErrorMessage)
        {

            try
            {
                string lTracingPath = GetTracingPath();
                lTracingPath = Path.Combine(lTracingPath, theEndpointName);
                //Aggiungiamo il path in base alla partizione temporale, ultima sezione nome file e strutturiamo in path ed accodiamo pkg appena lavorato
                string lTime = theTraceFileName.Split('_')[3];
                // Builds the year, month and day subfolders under the endpoint folder, for example
                // endpoint/yyyy/MM/dd.
                lTracingPath = Path.Combine(lTracingPath, lTime.Substring(0, 4));
                lTracingPath = Path.Combine(lTracingPath, lTime.Substring(4, 2));
                lTracingPath = Path.Combine(lTracingPath, lTime.Substring(6, 2));
                if (!Directory.Exists(lTracingPath)) { Directory.CreateDirectory(lTracingPath); }
                //Eliminiamo ora e calcoliamo robo finale in base a ore tracciate
                string lFileName = theTraceFileName.Remove(theTraceFileName.Length - 16);
                lFileName += "_" + lTime.Substring(0, 8) + ".btrc";
                lFileName = Path.Combine(lTracingPath, lFileName);
                // Append mode creates the file if it is missing. FileShare.ReadWrite lets other
                // handles keep the file open for reading or writing at the same time.
                using (FileStream lFile = new FileStream(lFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (BinaryWriter lWriter = new BinaryWriter(lFile))
                    {
                        // Write(byte[]) writes the raw bytes with no length prefix, so the file
                        // stays plain text lines.
                        lWriter.Write(theTraceFile);
                    }
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and returned as an ErrorMessage instead of thrown.
                // TELNEREXEvaluateServerCollect turns a false result into an exception.
                Logger.LogEvent(Taldaro.Logger.Core.LogLevels.logERROR, "{55D24F02-1E1C-4499-81A3-D0F737350662}", 0, "PROFILING_SERVER", ex.Message);
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

    }
}
