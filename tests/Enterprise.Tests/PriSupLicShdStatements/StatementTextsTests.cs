using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.PriSupLicShdStatements
{
    /// <summary>Every PRI, SUP, LIC and SHD named statement loads through the driver and runs on the stand-in.</summary>
    [Collection("Database")]
    public class StatementTextsTests
    {
        public StatementTextsTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Theory]
        [InlineData("PRI", 25)]
        [InlineData("SUP", 18)]
        [InlineData("LIC", 13)]
        [InlineData("SHD", 6)]
        public void EveryText_LoadsAndRuns(string theModule, int theCount)
        {
            // The named texts are embedded resources of the driver's assembly.
            var anAssembly = typeof(SqlServerDriver).Assembly;
            string aPrefix = "Beltevan.SDK.Core.Modules." + theModule + ".Queries.";
            var myNames = anAssembly.GetManifestResourceNames().Where(n => n.StartsWith(aPrefix) && n.EndsWith(".sql")).ToList();
            // The counts pin how many texts each module ships. Adding or removing a .sql file
            // changes them.
            Assert.Equal(theCount, myNames.Count);
            foreach (var aName in myNames)
            {
                string aText = Db.Text(aName);
                // Every text must open with a "--" comment line.
                Assert.StartsWith("--", aText);
                // each parameter once: a number for priorities and retries, an id for the rest
                var myParameters = Regex.Matches(aText, "@\\w+").Cast<Match>().Select(m => m.Value).Distinct(StringComparer.OrdinalIgnoreCase)
                    .Select(p => new SqlParameter(p, p.StartsWith("@PRIORITA") || p == "@RETRY" ? (object)1L : Guid.NewGuid().ToString())).ToList();
                // The statement name is the module, "_" and the file name with the prefix and
                // ".sql" (4 characters) removed: "...PRI.Queries.ABC.sql" becomes "PRI_ABC".
                string aStatement = theModule + "_" + aName.Substring(aPrefix.Length, aName.Length - aPrefix.Length - 4);
                DataTable aTable;
                ErrorMessage anError;
                Assert.True(SqlServerDriver.ReadCustomTable(aStatement, myParameters, out aTable, out anError), aStatement + ": " + anError?.Message);
            }
        }
    }
}
