/*
 * Writes log messages as single lines to a file in a log folder. It switches to a new file when
 * the current one grows past a size limit or no longer lies in that folder, and it deletes old
 * files. LogWrite holds a lock and gets the current writer from GetLogStreamWriter, which closes,
 * reopens and adds a header to files as needed. The folder comes from the constructor, the
 * "logFolder" app setting, or a path under common application data, and it is created when it is
 * missing. Garbage deletes files by age but leaves the open file alone.
 */
using System;
using System.IO;
using System.Configuration;
using System.Reflection;

namespace Taldaro.Logger.Core
{
    /// <summary>
    /// This class is the implementation of ILogWriter interface in order to write log to file.
    /// </summary>
    public class FileLogWriter : ILogWriter
    {
         private string ourLogFolder;
         /// <summary>
         /// This is 10,485,760 bytes. The size is checked before each write, so a file can go past
         /// this limit by one line before the next write starts a new file.
         /// </summary>
         private int ourMaxLogFileSize= 10*1024*1024;

         /// <summary>
         /// The stream and its writer are always created and cleared as a pair. LogWrite changes
         /// them only while it holds ActiveLogStreamWriterLock.
         /// </summary>
         private FileStream ActiveLogStream;
         private StreamWriter ActiveLogStreamWriter;
         private object ActiveLogStreamWriterLock = new object();

        /// <summary>
        /// Gets the log folder.
        /// </summary>
        /// <value>The log folder.</value>
        public string LogFolder
        {
            get
            {
                // The folder is resolved only once. A null passed to the constructor falls through
                // to the app setting and then to the default path.
                if (ourLogFolder == null)
                {
                    ourLogFolder = ConfigurationSettings.AppSettings["logFolder"];
                    if (ourLogFolder == null)
                    {
                        ourLogFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        // The folder is named after the entry assembly's file name, or after the
                        // app domain name if there is no entry assembly. For example, "app.exe"
                        // becomes CommonApplicationData/app.exe/log.
                        ourLogFolder = Path.Combine(ourLogFolder, Path.GetFileName(Assembly.GetEntryAssembly()?.Location ?? AppDomain.CurrentDomain.FriendlyName));
                        ourLogFolder = Path.Combine(ourLogFolder, "log");
                    }
                }

                // This check runs on every read, so a folder deleted at run time is created again.
                if (!Directory.Exists(ourLogFolder))
                {
                    Directory.CreateDirectory(ourLogFolder);
                }
                return ourLogFolder;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLogWriter"/> class.
        /// </summary>
        /// <param name="theLogFolder">The log folder.</param>
        public FileLogWriter(string theLogFolder)
        {
            ourLogFolder = theLogFolder;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLogWriter"/> class.
        /// </summary>
        public FileLogWriter()
        {
        }

        /// <summary>
        /// Gets the size of the max log file.
        /// </summary>
        /// <value>The size of the max log file.</value>
        private int MaxLogFileSize
        {
            get { return ourMaxLogFileSize; }
        }

        /// <summary>
        /// Writes the log message.
        /// </summary>
        /// <param name="theLogMessage">The log message.</param>
        public void LogWrite(LogMessage theLogMessage)
        {
            lock (ActiveLogStreamWriterLock)
            {
                StreamWriter aStreamWriter = GetLogStreamWriter();
                if (aStreamWriter != null)
                {
                    aStreamWriter.WriteLine(theLogMessage.ToString());
                    // The message's text, module, parameters and call point are cleared after the
                    // message is written, so the caller cannot reuse them.
                    theLogMessage.Clear();
                    // Each line is flushed at once, so a reader can see it right away.
                    aStreamWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Performs the garbage.
        /// </summary>
        /// <param name="theHoursToKeep">The hours to keep.</param>
        public void Garbage(int theHoursToKeep)
        {
            // Any exception ends the sweep without a trace. Files not yet checked wait for the
            // next call.
            try
            {
                if (LogFolder == null)
                {
                    return;
                }

                string[] aFiles = Directory.GetFiles(LogFolder);
                foreach (string aFile in aFiles)
                {
                    DateTime aDateTime = new FileInfo(aFile).LastWriteTime;
                    TimeSpan aTimeSpan = DateTime.Now.Subtract(aDateTime);
                    // Age is measured from the last write time. For example, with 168 hours, a
                    // file untouched for more than 10,080 minutes is deleted.
                    if (aTimeSpan.TotalMinutes > theHoursToKeep * 60)
                    {
                        string anActiveFileName = ActiveLogStream != null ? ActiveLogStream.Name : null;
                        // The open file is skipped by an exact match of its path string.
                        if (aFile != anActiveFileName)
                        {
                            File.Delete(aFile);
                        }
                    }
                }
            }
            catch
            {
                // Nothing to log
            }
        }

        /// <summary>
        /// Gets the log stream writer.
        /// </summary>
        /// <returns></returns>
        private StreamWriter GetLogStreamWriter()
        {
            if (ActiveLogStreamWriter != null)
            {
                bool aShouldClose = false;

                // Both folders are compared as full paths, ignoring case and trailing separators.
                if (Path.GetFullPath(Path.GetDirectoryName(ActiveLogStream.Name)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToLower()
                    != Path.GetFullPath(LogFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToLower())
                {
                    aShouldClose = true;
                }

                if (aShouldClose || ActiveLogStream.Length > MaxLogFileSize)
                {
                    ActiveLogStreamWriter.Flush();
                    ActiveLogStreamWriter.Close();
                    ActiveLogStream.Close();

                    // Setting both to null makes the next block open a new file.
                    ActiveLogStreamWriter = null;
                    ActiveLogStream = null;
                }
            }

            if (ActiveLogStreamWriter == null)
            {
                if (ActiveLogStream == null)
                {
                    string aFileName = LogFolder;
                    if (!Directory.Exists(aFileName))
                    {
                        Directory.CreateDirectory(aFileName);
                    }

                    // The name is the creation time down to the millisecond, so the files sort in
                    // order of creation.
                    aFileName = Path.Combine(aFileName, DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".log");
                    // FileShare.Read lets other processes read the file while it is being written.
                    ActiveLogStream = new FileStream(aFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                }

                // Each new writer first writes a four-line header that names the entry assembly
                // and the time the file was made.
                ActiveLogStreamWriter = new StreamWriter(ActiveLogStream);
                ActiveLogStreamWriter.WriteLine("This file contains the application events of:");
                ActiveLogStreamWriter.WriteLine(Path.GetFileName(Assembly.GetEntryAssembly()?.GetName().Name ?? AppDomain.CurrentDomain.FriendlyName));
                ActiveLogStreamWriter.WriteLine("Log file created on " + DateTime.Now.ToString());
                ActiveLogStreamWriter.WriteLine("-------------------------------------------------------");

            }

            return ActiveLogStreamWriter;
        }
    }
}
