using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Xunit;

namespace Enterprise.Tests.Modules005
{
    public class ModulesBTests
    {
        public ModulesBTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        // CMS pages/templates: every macro code in the HTML becomes its text; a code that begins a
        // longer one must not break it; a missing text stays missing.
        [Theory]
        [InlineData("<h1>{TITOLO}</h1>", "<h1>Benvenuti</h1>")]
        [InlineData("#SITO #SITOWEB", "Alfa www.alfa.it")]
        [InlineData(null, null)]
        public void MacrosAreReplacedInTemplateHtml(string theHtml, string theExpected)
        {
            SortedList aMacros = new SortedList { { "{TITOLO}", "Benvenuti" }, { "#SITO", "Alfa" }, { "#SITOWEB", "www.alfa.it" } };
            Assert.Equal(theExpected, MACR.SostituisciMacro(theHtml, aMacros));
        }

        // Fiscal header drop-downs join the e-invoice library: their keys are the FatturaPA codes
        // stored in the two/four-character fields.
        [Fact]
        public void FiscalHeaderListsAreKeyedByFatturaPACodes()
        {
            INFS aINFS = new INFS();
            List<KeyValuePair<object, string>> aSoci, aLiquidazione, aRegimi;
            object aDefault;
            ErrorMessage anError;
            Assert.True(aINFS.UIGetListaTipiSocioUnico(null, null, out aSoci, out aDefault, out anError));
            Assert.True(aINFS.UIGetListaInfoStatiLiquidazione(null, null, out aLiquidazione, out aDefault, out anError));
            Assert.True(aINFS.UIGetListaRegimiFiscali(null, null, out aRegimi, out aDefault, out anError));
            Assert.Equal(new object[] { "SU", "SM" }, aSoci.Select(k => k.Key));
            Assert.Equal(new object[] { "LS", "LN" }, aLiquidazione.Select(k => k.Key));
            Assert.Equal(Enumerable.Range(1, 19).Select(i => (object)("RF" + i.ToString("00"))), aRegimi.Select(k => k.Key));
        }
    }
}
