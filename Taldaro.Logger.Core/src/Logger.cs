using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Configuration;
using System.IO;
using System.Diagnostics;
using System.Reflection;



namespace Taldaro.Logger.Core
{
    /// <summary>
    /// logger class.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// The Our messages queue
        /// </summary>
        private static Queue ourMessagesQueue = null;
        /// <summary>
        /// The Our dispatcher run
        /// </summary>
        private static bool ourDispatcherRun = false;
        /// <summary>
        /// The Our message dispatcher thread
        /// </summary>
        private static Thread ourMessageDispatcherThread = null;
        /// <summary>
        /// The Our garbage timer
        /// </summary>
        private static Timer ourGarbageTimer = null;
        /// <summary>
        /// The Our message dispatcher lock
        /// </summary>
        private static object ourMessageDispatcherLock = new object();
        /// <summary>
        /// The Our log writer
        /// </summary>
        private static ILogWriter ourLogWriter = null;
        /// <summary>
        /// The Our running
        /// </summary>
        private static bool ourRunning = false;
        /// <summary>
        /// The Our running lock
        /// </summary>
        private static object ourRunningLock = new object();
        /// <summary>
        /// The Our performance running
        /// </summary>
        private static bool ourPerformanceRunning = false;
        /// <summary>
        /// The Our performance running lock
        /// </summary>
        private static object ourPerformanceRunningLock = new object();
        /// <summary>
        /// The Our performance channels
        /// </summary>
        private static SortedList ourPerformanceChannels = new SortedList();
        /// <summary>
        /// The Our log level
        /// </summary>
        private static LogLevels ourLogLevel = LogLevels.Normal;
        /// <summary>
        /// The Our hours to keep
        /// </summary>
        private static int ourHoursToKeep = 24 * 7;



        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        /// <value>The log level.</value>
        public static LogLevels LogLevel
        {
            get { return ourLogLevel; }
            set { ourLogLevel = value; }
        }

        /// <summary>
        /// Gets or sets the hours to keep.
        /// </summary>
        /// <value>The hours to keep.</value>
        public static int HoursToKeep
        {
            get { return ourHoursToKeep; }
            set { ourHoursToKeep = value; }
        }



        /// <summary>
        /// Starts the specified ILogWriter
        /// </summary>
        /// <param name="theILogWriter"></param>
        public static void Start(ILogWriter theILogWriter)
        {
            string aLogLevel = ConfigurationSettings.AppSettings["logLevel"];
                    
            LogLevels aLogLevelEnum = ourLogLevel;
            if (aLogLevel != null)
            {
                // Enum.Parse is case-sensitive and throws on an unknown name, so a bad "logLevel"
                // setting stops Start.
                aLogLevelEnum = (LogLevels)Enum.Parse(typeof(LogLevels),aLogLevel);
            }                    
            Start(theILogWriter, aLogLevelEnum);
        }

        /// <summary>
        /// Starts the specified theLogLevel.
        /// </summary>
        /// <param name="theLogLevel">The log level.</param>
        public static void Start(ILogWriter theILogWriter, LogLevels theLogLevel)
        {
            string aHoursToKeep = ConfigurationSettings.AppSettings["logHoursToKeep"];
            int aHoursToKeepValue = ourHoursToKeep;
            if (aHoursToKeep != null)
            {
                // Int32.Parse throws on a non-numeric "logHoursToKeep" value.
                aHoursToKeepValue = Int32.Parse(aHoursToKeep);
            }            
            Start(theILogWriter, theLogLevel, aHoursToKeepValue);
        }

        /// <summary>
        /// Starts the specified theLogLevel.
        /// </summary>
        /// <param name="theLogLevel">The log level.</param>
        /// <param name="theHoursToKeep">The hours to keep.</param>
        public static void Start(ILogWriter theILogWriter, LogLevels theLogLevel, int theHoursToKeep)
        {
            lock (ourRunningLock)
            {
                // A second Start is ignored; the writer, level and retention passed to it are not
                // applied.
                if (ourRunning)
                {
                    return;
                }
                ourHoursToKeep = theHoursToKeep;
                ourLogWriter = theILogWriter;
                ourLogLevel = theLogLevel;
                // A fresh queue is created per start; LogEvent drops messages while this is null.
                ourMessagesQueue = new Queue();
                ourDispatcherRun = true;
                ourMessageDispatcherThread = new Thread(new ThreadStart(MessageDispatcher));
                ourMessageDispatcherThread.IsBackground = true;
                ourMessageDispatcherThread.Start();
                // First cleanup after 30 seconds, then every 5 minutes.
                ourGarbageTimer = new Timer(new TimerCallback(PerformGarbage), null, 30000, 300000);

                ourRunning = true;
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public static void Stop()
        {
            lock (ourRunningLock)
            {
                if (!ourRunning)
                {
                    return;
                }

                // The dispatcher drains the remaining queue before exiting, so Join waits for
                // every pending message to be written.
                ourDispatcherRun = false;
                ourMessageDispatcherThread.Join();
                // Nulling the queue makes later LogEvent calls return without logging (a call already past
                // its check enqueues into nothing).
                ourMessagesQueue = null;
                ourMessageDispatcherThread = null;

                // The timer is stopped before disposal so no further cleanup callbacks are
                // scheduled.
                ourGarbageTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                ourGarbageTimer.Dispose();
                ourGarbageTimer = null;

                ourRunning = false;
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns></returns>
        public static LoggerStatus GetStatus()
        {
            LoggerStatus aResult = new LoggerStatus();

            lock (ourRunningLock)
            {
                aResult.Running = ourRunning;
                aResult.QueueCount = (ourMessagesQueue == null ? 0 : ourMessagesQueue.Count);
            }

            lock (ourPerformanceRunningLock)
            {
                aResult.PerformanceRunning = ourPerformanceRunning;
            }

            // Read outside any lock, as the setter also writes it without one.
            aResult.LogLevel = ourLogLevel;

            return aResult;
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="theLogLevel">The log level.</param>
        /// <param name="theCallPointID">The call point ID.</param>
        /// <param name="theEventCode">The event code.</param>
        /// <param name="theModule">The module.</param>
        /// <param name="theMessage">The message.</param>
        public static void LogEvent(LogLevels theLogLevel, string theCallPointID, int theEventCode, string theModule, string theMessage, params string[] theParameters)
        {
            if (ourMessagesQueue == null)
            {
                return;
            }

            // Lower numeric levels are more severe; a message passes only if its level is at or
            // below the current threshold, so None logs nothing but level-None calls.
            if (theLogLevel > LogLevel)
            {
                return;
            }

            LogMessage aLogMessage = new LogMessage();
            aLogMessage.Date = DateTime.Now;
            aLogMessage.ThreadID = Thread.CurrentThread.ManagedThreadId;
            aLogMessage.Message = theMessage;
            aLogMessage.Module = theModule;
            aLogMessage.LogLevel = theLogLevel;
            aLogMessage.Parameters = theParameters;
            aLogMessage.CallPointID = theCallPointID;
            aLogMessage.EventCode = theEventCode;

            lock (ourMessageDispatcherLock)
            {
                ourMessagesQueue?.Enqueue(aLogMessage);
            }
        }

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="theLogLevel">The log level.</param>
        /// <param name="theCallPointID">The call point ID.</param>
        /// <param name="theEventCode">The event code.</param>
        /// <param name="theModule">The module.</param>
        /// <param name="theDumpMessage">The dump message.</param>
        public static void LogEvent(LogLevels theLogLevel, string theCallPointID, int theEventCode, string theModule, List<string> theDumpMessage, params string[] theParameters)
        {
            if (ourMessagesQueue == null)
            {
                return;
            }

            if (theLogLevel > LogLevel)
            {
                return;
            }

            DateTime aDateTime = DateTime.Now;
            int aThreadId = Thread.CurrentThread.ManagedThreadId;

            // One lock for the whole dump keeps its lines contiguous in the queue, all sharing one
            // timestamp and thread id.
            lock (ourMessageDispatcherLock)
            {
                foreach (string aCurrentMessage in theDumpMessage)
                {
                    LogMessage aLogMessage = new LogMessage();
                    aLogMessage.Date = aDateTime;
                    aLogMessage.ThreadID = aThreadId;
                    aLogMessage.Message = aCurrentMessage;
                    aLogMessage.Module = theModule;
                    aLogMessage.LogLevel = theLogLevel;
                    aLogMessage.CallPointID = theCallPointID;
                    aLogMessage.EventCode = theEventCode;
                    aLogMessage.Parameters = theParameters;

                    ourMessagesQueue?.Enqueue(aLogMessage);
                }
            }
        }

        /// <summary>
        /// Starts the performance.
        /// </summary>
        /// <param name="thePerformanceChannels">The performance channels.</param>
        public static void StartPerformance(List<PerformanceChannel> thePerformanceChannels)
        {
            lock (ourPerformanceRunningLock)
            {
                if (ourPerformanceRunning)
                {
                    return;
                }

                string aCategoryName = Assembly.GetEntryAssembly().GetName().Name;
                // A category left from an earlier run is removed so it can be recreated with the
                // current channel set.
                if (PerformanceCounterCategory.Exists(aCategoryName))
                {
                    ClearCounters();
                }

                CounterCreationDataCollection aCounterCollection = new CounterCreationDataCollection();

                foreach (PerformanceChannel currentChannel in thePerformanceChannels)
                {
                    CounterCreationData aCounterCreationData = new CounterCreationData();
                    aCounterCreationData.CounterName = currentChannel.Name;
                    aCounterCreationData.CounterType = (PerformanceCounterType)currentChannel.CounterType;
                    aCounterCollection.Add(aCounterCreationData);
                }

                // Creating a category needs administrative rights; it fails if two channels share
                // a name.
                PerformanceCounterCategory.Create(aCategoryName, "This category collects counters for " + aCategoryName + " application.", PerformanceCounterCategoryType.SingleInstance, aCounterCollection);

                foreach (PerformanceChannel currentChannel in thePerformanceChannels)
                {
                    currentChannel.Open();
                    // SortedList.Add throws on a duplicate code, leaving earlier channels opened
                    // and performance not marked running.
                    ourPerformanceChannels.Add(currentChannel.Code, currentChannel);
                }

                // Channels start inactive; nothing is counted until they are activated.
                ourPerformanceRunning = true;
            }
        }

        /// <summary>
        /// Stops the performance.
        /// </summary>
        public static void StopPerformance()
        {
            lock (ourPerformanceRunningLock)
            {
                if (!ourPerformanceRunning)
                {
                    return;
                }

                ClearCounters();

                ourPerformanceRunning = false;
            }
        }

        /// <summary>
        /// Activates the performance channel.
        /// </summary>
        /// <param name="theChannelCode">The channel code.</param>
        public static void ActivatePerformanceChannel(string theChannelCode)
        {
            // Unlike LogPerformance, these per-channel calls throw on an unknown code instead of
            // ignoring it.
            if (!ourPerformanceChannels.ContainsKey(theChannelCode))
            {
                throw new Exception("Specified channel does not exists.");
            }

            PerformanceChannel aPerformanceChannel = (PerformanceChannel)ourPerformanceChannels[theChannelCode];
            if (aPerformanceChannel.IsActive)
            {
                throw new Exception("Specified channel is already active.");
            }

            aPerformanceChannel.Activate();
        }

        /// <summary>
        /// Activates all performance channels.
        /// </summary>
        public static void ActivateAllPerformanceChannels()
        {
            for (int aCounter = 0; aCounter < ourPerformanceChannels.Count; aCounter++)
            {
                ((PerformanceChannel)ourPerformanceChannels.GetByIndex(aCounter)).Activate();
            }

        }



        /// <summary>
        /// Deactivates the performance channel.
        /// </summary>
        /// <param name="theChannelCode">The channel code.</param>
        public static void DeactivatePerformanceChannel(string theChannelCode)
        {
            if (!ourPerformanceChannels.ContainsKey(theChannelCode))
            {
                throw new Exception("Specified channel does not exists.");
            }

            PerformanceChannel aPerformanceChannel = (PerformanceChannel)ourPerformanceChannels[theChannelCode];
            if (!aPerformanceChannel.IsActive)
            {
                throw new Exception("Specified channel is already inactive.");
            }

            aPerformanceChannel.Deactivate();
        }


        /// <summary>
        /// Deactivates all performance channels.
        /// </summary>
        public static void DeactivateAllPerformanceChannels()
        {
            for (int aCounter = 0; aCounter < ourPerformanceChannels.Count; aCounter++)
            {
                ((PerformanceChannel)ourPerformanceChannels.GetByIndex(aCounter)).Deactivate();
            }
        }

        /// <summary>
        /// Resets the performance channel.
        /// </summary>
        /// <param name="theChannelCode">The channel code.</param>
        public static void ResetPerformanceChannel(string theChannelCode)
        {
            if (!ourPerformanceChannels.ContainsKey(theChannelCode))
            {
                throw new Exception("Specified channel does not exists.");
            }

            PerformanceChannel aPerformanceChannel = (PerformanceChannel)ourPerformanceChannels[theChannelCode];
            // A channel must be deactivated before it can be reset individually;
            // ResetAllPerformanceChannels has no such check.
            if (aPerformanceChannel.IsActive)
            {
                throw new Exception("Specified channel is already active.");
            }

            aPerformanceChannel.Reset();
        }

        /// <summary>
        /// Resets all performance channels.
        /// </summary>
        public static void ResetAllPerformanceChannels()
        {
            for (int aCounter = 0; aCounter < ourPerformanceChannels.Count; aCounter++)
            {
                ((PerformanceChannel)ourPerformanceChannels.GetByIndex(aCounter)).Reset();
            }

        }

        /// <summary>
        /// Gets the performance channels.
        /// </summary>
        /// <returns></returns>
        public static List<PerformanceChannel.PerformanceChannelInfo> GetPerformanceChannels()
        {
            List<PerformanceChannel.PerformanceChannelInfo> aResult = new List<PerformanceChannel.PerformanceChannelInfo>();

            for (int aCounter = 0; aCounter < ourPerformanceChannels.Count; aCounter++)
            {
                PerformanceChannel aChannel = ((PerformanceChannel)ourPerformanceChannels.GetByIndex(aCounter));
                aResult.Add(aChannel.GetInfo());
            }

            return aResult;
        }

        /// <summary>
        /// Clears the counters.
        /// </summary>
        private static void ClearCounters()
        {
            string aCategoryName = Assembly.GetEntryAssembly().GetName().Name;            
            for (int aCounter = 0; aCounter < ourPerformanceChannels.Count; aCounter++)
            {
                ((PerformanceChannel)ourPerformanceChannels.GetByIndex(aCounter)).Close();
            }

            // The list is emptied before the category is deleted, so channel calls afterwards see
            // no channels.
            ourPerformanceChannels.Clear();

            if (PerformanceCounterCategory.Exists(aCategoryName))
            {
                PerformanceCounterCategory.Delete(aCategoryName);
            }
        }

        /// <summary>
        /// Logs the performance.
        /// </summary>
        /// <param name="theChannelCode">The channel code.</param>
        /// <param name="theValue">The value.</param>
        public static void LogPerformance(string theChannelCode, long theValue)
        {
            lock (ourPerformanceRunningLock)
            {
                if (!ourPerformanceRunning)
                {
                    return;
                }

                // SortedList returns null for an unknown code, so unknown channels are silently
                // ignored here.
                PerformanceChannel aPerformanceChannel = (PerformanceChannel)ourPerformanceChannels[theChannelCode];
                if (aPerformanceChannel != null)
                {
                    aPerformanceChannel.IncrementBy(theValue);
                }
            }
        }

        /// <summary>
        /// Logs the performance.
        /// </summary>
        /// <param name="theChannelCode">The channel code.</param>
        public static void LogPerformance(string theChannelCode)
        {
            lock (ourPerformanceRunningLock)
            {
                if (!ourPerformanceRunning)
                {
                    return;
                }

                PerformanceChannel aPerformanceChannel = (PerformanceChannel)ourPerformanceChannels[theChannelCode];
                if (aPerformanceChannel != null)
                {
                    aPerformanceChannel.Increment();
                }
            }
        }



        /// <summary>
        /// Message dispatcher performing thread routine.
        /// </summary>
        private static void MessageDispatcher()
        {
            while (true)
            {
                try
                {
                    // Writing pending log lines.
                    bool anItemProcessed = false;
                    lock (ourMessageDispatcherLock)
                    {
                        // Preventing leaks (this is the last resource against unsuccessful writing from file writer)
                        if (ourMessagesQueue.Count > 100000)
                        {
                            ourMessagesQueue.Clear();
                        }

                        if (ourMessagesQueue.Count > 0)
                        {
                            // Writing happens inside the queue lock, so producers block while a
                            // message is being written.
                            LogMessage aMessage = (LogMessage)ourMessagesQueue.Dequeue();
                            ourLogWriter.LogWrite(aMessage);
                            anItemProcessed = true;
                        }

                    }

                    // Remaining asleep if nothing had to be processed.
                    if (!anItemProcessed)
                    {
                        // The thread polls every 500 ms when idle rather than waiting on a signal.
                        Thread.Sleep(500);
                    }

                    // Checking for exit request
                    lock (ourMessageDispatcherLock)
                    {
                        // Exit only after Stop is requested and the queue is empty.
                        if (!ourDispatcherRun && ourMessagesQueue.Count == 0)
                        {
                            // Exit request received formerly and there is no remaining messages to log.
                            break;
                        }
                    }

                }
                catch
                {
                    // No output log for this thread
                }
            }
        }

        /// <summary>
        /// Performs the garbage of the log writer.
        /// </summary>
        static void PerformGarbage(object theData)
        {
            try
            {
                if (ourLogWriter != null)
                {
                    // Runs on a thread-pool thread, concurrently with the dispatcher's writes.
                    ourLogWriter.Garbage(HoursToKeep);
                }
            }
            catch
            {
                // No output log for this thread
            }
        }

    }
}
