/*
 * Checks the JSON that Newtonsoft makes of an ajaxResult: the level as its number, the message,
 * and a data array filled from the values after the message. Those values keep their order, nulls
 * included. An explicit object[] is taken as the data itself, and no values give null data.
 */
using System.Globalization;
using System.Threading;
using Beltevan.SDK.Web.Platform.Json;
using Newtonsoft.Json;
using Xunit;

namespace Enterprise.Tests.Web006
{
    /// <summary>
    /// The reply the browser scripts read: resultLevel as its number, the message, and the data
    /// values in the positions the callers pass them.
    /// </summary>
    public class AjaxResultTests
    {
        [Fact]
        public void ValuesAfterTheMessageBecomeTheDataArrayInTheirOrder()
        {
            // Under Italian culture the decimal comma would show if formatting followed the
            // culture, so the expected 1.5 shows the number is written culture-invariant.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");

            string aJson = JsonConvert.SerializeObject(new ajaxResult(ajaxResult.resultLevels.success, "", 2, "options", null, 1.5m));

            Assert.Equal("{\"resultLevel\":1,\"message\":\"\",\"data\":[2,\"options\",null,1.5]}", aJson);
        }

        [Fact]
        public void ASingleValueStaysTheDataAndNoValueMeansNoData()
        {
            // An object[] argument binds as the params array itself, so data is [0,null] and not a
            // nested array.
            Assert.Equal("{\"resultLevel\":4,\"message\":\"ko\",\"data\":[0,null]}",
                JsonConvert.SerializeObject(new ajaxResult(ajaxResult.resultLevels.result_fail, "ko", new object[] { 0, null })));
            Assert.Equal("{\"resultLevel\":1,\"message\":\"\",\"data\":null}",
                JsonConvert.SerializeObject(new ajaxResult(ajaxResult.resultLevels.success, "")));
            // Two separate values, one of them null, still make a two-element array.
            Assert.Equal("{\"resultLevel\":2,\"message\":\"x\",\"data\":[\"a\",null]}",
                JsonConvert.SerializeObject(new ajaxResult(ajaxResult.resultLevels.warning, "x", "a", null)));
        }
    }
}
