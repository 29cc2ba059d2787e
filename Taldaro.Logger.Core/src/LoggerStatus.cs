namespace Taldaro.Logger.Core
{
    /// <summary>
    /// Holds the status of the Logger class
    /// </summary>
    public class LoggerStatus
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LoggerStatus"/> is running.
        /// </summary>
        /// <value><c>true</c> if running; otherwise, <c>false</c>.</value>
        public bool Running { get; set; }

        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        /// <value>The log level.</value>
        public LogLevels LogLevel { get; set; }

        /// <summary>
        /// Gets or sets the queue count.
        /// </summary>
        /// <value>The queue count.</value>
        public int QueueCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [performance running].
        /// </summary>
        /// <value><c>true</c> if [performance running]; otherwise, <c>false</c>.</value>
        public bool PerformanceRunning { get; set; }
    }
}
