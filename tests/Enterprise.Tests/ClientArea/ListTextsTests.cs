/*
 * Finds the CRM, COM and SEG list texts from the embedded resource names of the SqlDataViewEngine
 * assembly. It runs each through a fresh engine with one shared parameter set, so any text that
 * fails to load, bind or run fails this single test.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.ClientArea
{
    [Collection("Database")]
    public class ListTextsTests : WebSite
    {
        /// <summary>Each CRM, COM and SEG data-list text loads, follows the column protocol and runs (count, page, text search),
        /// with the parameters the 008 controllers bind.</summary>
        [Fact]
        public void EveryListText_LoadsAndRuns()
        {
            // A resource ending in ".Modules.SEG.Views.WEBCRM_RAPP2_LIST.sql" becomes
            // "SEG_WEBCRM_RAPP2_LIST", the name form the engine takes. Names from other modules or
            // without .sql are dropped.
            var myNames = typeof(SqlDataViewEngine).Assembly.GetManifestResourceNames().Select(n => Regex.Match(n, @"\.Modules\.(CRM|COM|SEG)\.Views\.(\w+)\.sql$"))
                .Where(m => m.Success).Select(m => m.Groups[1].Value + "_" + m.Groups[2].Value).ToList();
            // The count is fixed, so adding or removing a text under these modules requires
            // changing 32 too.
            Assert.Equal(32, myNames.Count);
            var myParameters = new SortedList();
            // The ids are random GUIDs, so the lists need not return rows; only that each one runs
            // is checked.
            foreach (string aName in new[] { "@ID", "@ID_CLIENTE", "@ID_ACCOUNT", "@ID_AZIENDA", "@ID_SESSIONE", "@ID_PROTOCOLLO" })
                myParameters[aName] = Guid.NewGuid().ToString();
            myParameters["@USERNAME"] = "portal.user";
            myParameters["@CODICECONTATTOEMAIL"] = "APEML1";
            myParameters["@CODICECONTATTOMOBILE"] = "APCEL1";
            foreach (string aName in myNames)
            {
                var anEngine = new SqlDataViewEngine(aName, myParameters, "1=1", null, null, null);
                // Search text "x" makes the text search part of each run.
                anEngine.Start("x", null, null, null, null, null, null);
                int aCount;
                Assert.NotNull(anEngine.GetDataPage(0, 10, false, out aCount));
                // The list name is the assertion message, so a failure tells which text lacks
                // fields or an "Id" first raw column.
                Assert.True(anEngine.Fields.Count > 0 && anEngine.RawDataColumns[0] == "Id", aName);
            }
        }
    }
}
