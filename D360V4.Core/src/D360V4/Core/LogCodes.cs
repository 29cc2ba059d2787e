namespace D360V4.Core
{
    /// <summary>
    /// Event codes the DICOM libraries pass to Logger.LogEvent; each names the kind of event, the
    /// call point id names where it happened.
    /// </summary>
    public static class LogCodes
    {
        /// <summary>A method says what it is about to do.</summary>
        public const int METHOD_DESCRIPTION = 4000;

        /// <summary>A method logs the data it handles (dumps, bytes).</summary>
        public const int METHOD_PROCESS_DATA = 4001;

        /// <summary>A method logs a step of its processing.</summary>
        public const int METHOD_PROCESS_INFO = 4002;

        /// <summary>A condition worth a warning was met and handled.</summary>
        public const int WARNING_CONDITION_INFO = 4003;

        /// <summary>A method caught an exception it did not expect.</summary>
        public const int UNEXPECTED_METHOD_EXCEPTION = 4004;

        /// <summary>A worker thread ended.</summary>
        public const int THREAD_TERMINATED = 4005;

        /// <summary>A peer or a dataset broke the DICOM conformance.</summary>
        public const int CONFORMANCE_ERROR = 4006;
    }
}
