/*
 * Ranks log detail from None (0) to Debug (5). Logger drops any message whose level is higher than
 * the configured level. Because aliases share these values, Enum.Parse accepts any of the names in
 * the "logLevel" setting.
 */
namespace Taldaro.Logger.Core
{
    public enum LogLevels
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Normal = 3,
        Verbose = 4,
        Debug = 5,

        // Names the callers of other versions use, each joined to the level it means.
        logERROR = Error, lgERROR = Error, eError = Error, FATAL_ERROR = Error, FATAL = Error, Fatal = Error,
        Critical = Error, SysError = Error, Trapped = Error, logFAILED = Error, Event_UnexpectedException = Error,
        /// <summary>
        /// Minimal maps to the least detail that is still logged (Error), and Maximal maps to the
        /// most detail (Debug).
        /// </summary>
        Minimal = Error,
        WARNING = Warning, logWARNING = Warning,
        logINFORM = Normal, INFORMATION = Normal, logINFORMATION = Normal, logINFORMATIONAL = Normal,
        Event_Informational = Normal, eInformational = Normal, Informational = Normal, Info = Normal, lgINFO = Normal,
        logVERBOSE = Verbose, STACK_TRACE = Verbose, TRACE = Verbose, Trace = Verbose, Detail = Verbose, Commented = Verbose,
        logDEBUG = Debug, logDEBUG1 = Debug, logTRACE = Debug, DebugInfo = Debug, DEBUG = Debug,
        Maximal = Debug
    }
}
