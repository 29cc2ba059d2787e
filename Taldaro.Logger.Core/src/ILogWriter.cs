namespace Taldaro.Logger.Core
{
    /// <summary>
    /// I log writer interface.
    /// </summary>
    public interface ILogWriter
    {
        /// <summary>
        /// Writes the log message.
        /// </summary>
        /// <param name="theLogMessage">The log message.</param>
        void LogWrite(LogMessage theLogMessage);

        /// <summary>
        /// Performs the garbage.
        /// </summary>
        /// <param name="theHoursToKeep">The hours to keep.</param>
        void Garbage(int theHoursToKeep);
    }
}
