/*
 * Loads every embedded query and data-list text of the ORG, LET, AGE and HIS modules from the
 * assembly holding SqlServerDriver, and runs each once with generated parameter values. Queries go
 * through SqlServerDriver.ReadCustomTable and views through a started SqlDataViewEngine. Errors
 * are gathered rather than thrown, so a single run reports every failing text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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

namespace Enterprise.Tests.Org005
{
    /// <summary>Every named statement and data-list text of ORG, LET, AGE and HIS loads from the assembly and runs on the
    /// stand-in with the shipped schema.</summary>
    [Collection("Database")]
    public class StatementTextTests
    {
        public StatementTextTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>A value of the kind the callers bind for a parameter of that name.</summary>
        private static object Value(string theName)
        {
            // The checks run in order, so a name containing ID gets a GUID string even if it also
            // contains DATA or NUMERO. The Time and DATA tests are case-sensitive; the DATE test
            // is not.
            if (theName.Contains("ID")) return Guid.NewGuid().ToString();
            if (theName.Contains("Time")) return DBNull.Value;
            if (theName.Contains("DATA") || theName.ToUpper().Contains("DATE")) return new DateTime(2024, 2, 29, 10, 30, 0);
            if (theName.Contains("NUMERO") || theName.Contains("PRIORITA")) return 1L;
            if (theName == "@STRAORDINARIA" || theName == "@SOLOPUBBLICO") return false;
            return "A";
        }

        private static SortedList Parameters(string theText)
        {
            var aList = new SortedList();
            // The lookbehind skips names written with a double @, and only the first occurrence of
            // each name is kept. Digits end a name, so @P1 is read as @P.
            foreach (Match aMatch in Regex.Matches(theText, @"(?<!@)@[A-Za-z_]+"))
                if (!aList.ContainsKey(aMatch.Value)) aList.Add(aMatch.Value, Value(aMatch.Value));
            return aList;
        }

        [Fact]
        public void EveryTextLoadsAndRuns()
        {
            var anAssembly = typeof(SqlServerDriver).Assembly;
            var aPrefix = anAssembly.GetName().Name + ".Modules.";
            var myNames = anAssembly.GetManifestResourceNames()
                .Where(n => new[] { "ORG", "LET", "AGE", "HIS" }.Any(m => n.StartsWith(aPrefix + m + ".Queries.") || n.StartsWith(aPrefix + m + ".Views.")))
                .ToList();
            // The count is pinned, so adding or removing a text fails here until the number is
            // updated.
            Assert.Equal(60, myNames.Count);
            var myFailures = new List<string>();
            foreach (var aResource in myNames)
            {
                var aParts = aResource.Substring(aPrefix.Length).Split('.');
                // For a resource under ORG.Queries.REPORT_CONVOCATIRIEPILOGO, the name becomes
                // ORG_REPORT_CONVOCATIRIEPILOGO; anything after the third part is ignored.
                string aName = aParts[0] + "_" + aParts[2];
                string aText = Db.Text(aResource);
                // This check sits outside the try, so a text without a leading SQL comment stops
                // the whole test at once.
                Assert.StartsWith("--", aText);
                var myParameters = Parameters(aText);
                try
                {
                    if (aParts[1] == "Queries")
                    {
                        DataTable aTable;
                        ErrorMessage anError;
                        if (!SqlServerDriver.ReadCustomTable(aName, myParameters.Keys.Cast<string>().Select(k => SqlServerDriver.GetTypedParameter(k, myParameters[k])).ToList(), out aTable, out anError))
                            myFailures.Add(aName + ": " + anError.Message);
                    }
                    else
                    {
                        var anEngine = new SqlDataViewEngine(aName, myParameters, "", "", null, null);
                        anEngine.Start((TELNEREXGetTextFilterHandler)null, null, null, null, null, null, null);
                        // A failing Assert throws here and is caught below, so it becomes a listed
                        // failure like the others.
                        Assert.True(anEngine.IsStarted);
                    }
                }
                catch (Exception e)
                {
                    myFailures.Add(aName + ": " + e.Message);
                }
            }
            Assert.True(myFailures.Count == 0, string.Join(Environment.NewLine, myFailures));
        }
    }
}
