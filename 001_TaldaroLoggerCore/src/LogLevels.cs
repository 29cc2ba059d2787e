namespace Taldaro.Logger.Core
{
    /// <summary>
    /// Ordered by verbosity; a higher value logs more, and messages above the configured level are
    /// dropped.
    /// </summary>
    public enum LogLevels
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Normal = 3,
        Verbose = 4,
        Debug = 5
    }
}
