using System;
namespace Taldaro.Logger.Core
{
    /// <summary>
    /// This class is the implementation of ILogWriter interface in order to write log to console.
    /// </summary>
    public class ConsoleLogWriter : ILogWriter
    {
        /// <summary>
        /// Writes the log message.
        /// </summary>
        /// <param name="theLogMessage">The log message.</param>
        public void LogWrite(LogMessage theLogMessage)
        {
            // Only the message text, date and thread id are written; level, module, event code,
            // call point and parameters are dropped. The date uses the current culture's default
            // format.
            Console.WriteLine(theLogMessage.Message + " " + theLogMessage.Date.ToString() + " " + theLogMessage.ThreadID.ToString());
        }

        /// <summary>
        /// Performs the garbage.
        /// </summary>
        /// <param name="theHoursToKeep">The hours to keep.</param>
        public void Garbage(int theHoursToKeep)
        {
        }
    }
}
