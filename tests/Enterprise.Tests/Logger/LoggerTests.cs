/*
 * Drives the static Logger end to end. Each test starts it with a FileLogWriter on a fresh temp
 * folder, logs events, calls Stop and then searches the .log files on disk for the expected text
 * or count.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Taldaro.Logger.Core;
using Xunit;

namespace Enterprise.Tests.Logger
{
    public class LoggerTests
    {
        [Fact]
        public void EventLoggedBetweenStartAndStopIsWrittenToTheFile()
        {
            string aFolder = Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid().ToString("N"));
            Taldaro.Logger.Core.Logger.Start(new FileLogWriter(aFolder), LogLevels.Debug);
            // The trailing argument is expected to show in parentheses after the message, as the
            // first assertion checks.
            Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{00000000-0000-0000-0000-000000000001}", 42, "TEST", "hello from the test", "p=1");
            Taldaro.Logger.Core.Logger.LogEvent(LogLevels.Debug, "{00000000-0000-0000-0000-000000000002}", 43, "TEST", "second line");
            Taldaro.Logger.Core.Logger.Stop();

            // Files are read only after Stop returns. The search is recursive, so it also covers
            // subfolders under the log folder.
            string aText = string.Join("\n", Directory.GetFiles(aFolder, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
            Assert.Contains("TEST: 42 - hello from the test (p=1)", aText);
            Assert.Contains("Error   ", aText);
            Assert.Contains("TEST: 43 - second line", aText);
        }

        [Fact]
        public void FolderEndingWithASeparatorKeepsOneFile()
        {
            string aFolder = Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid().ToString("N"));
            // Here the folder path ends with a directory separator, which is the case this test
            // covers.
            Taldaro.Logger.Core.Logger.Start(new FileLogWriter(aFolder + Path.DirectorySeparatorChar), LogLevels.Debug);
            Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{00000000-0000-0000-0000-000000000003}", 44, "TEST", "first");
            // The one-second pause separates the two events in time, yet the test still expects
            // them in a single file.
            Thread.Sleep(1000);
            Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{00000000-0000-0000-0000-000000000004}", 45, "TEST", "second");
            Taldaro.Logger.Core.Logger.Stop();

            // This GetFiles call is not recursive, so exactly one .log file must sit directly in
            // the folder.
            Assert.Single(Directory.GetFiles(aFolder, "*.log"));
        }
    }
}
