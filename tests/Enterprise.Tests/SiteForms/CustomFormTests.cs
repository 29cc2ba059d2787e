using System.Diagnostics;
using System.IO;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// The CRM site's client script on a custom form (client/customform.js, run by Node.js with jQuery in jsdom, which
    /// npm installs in client/ on first run): a form without a record posts no record id in its combo and value-change
    /// calls, one on a record posts it; Ok with a required field empty is refused naming its caption and posts nothing.
    /// </summary>
    public class CustomFormTests
    {
        private static string Run(string theFolder, string theProgram, string theArguments)
        {
            var aStart = new ProcessStartInfo(theProgram, theArguments) { WorkingDirectory = theFolder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process aProcess = Process.Start(aStart))
            {
                var anError = aProcess.StandardError.ReadToEndAsync();
                string anOutput = aProcess.StandardOutput.ReadToEnd();
                aProcess.WaitForExit();
                return anOutput + anError.Result + "exit " + aProcess.ExitCode;
            }
        }

        /// <summary>Runs one script of client/ by Node.js (npm installs jsdom there first, once for the tests running in
        /// parallel) and asserts it passed.</summary>
        internal static void RunClientScript(string theScript)
        {
            string aFolder = Path.Combine(Db.Root, "tests", "Enterprise.Tests", "SiteForms", "client");
            lock (typeof(CustomFormTests))
            {
                if (!Directory.Exists(Path.Combine(aFolder, "node_modules", "jsdom")))
                {
                    Assert.EndsWith("exit 0", Run(aFolder, "npm", "ci --no-audit --no-fund"));
                }
            }
            string aResult = Run(aFolder, "node", theScript);
            Assert.True(aResult.StartsWith("ok") && aResult.EndsWith("exit 0"), aResult);
        }

        [Fact]
        public void CustomFormPostsNoEmptyRecordIdAndRefusesAnEmptyRequiredField()
        {
            RunClientScript("customform.js");
        }
    }
}
