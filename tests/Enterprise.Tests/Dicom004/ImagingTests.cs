using System;
using System.Globalization;
using System.Threading;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Imaging;
using Xunit;

namespace Enterprise.Tests.Dicom004
{
    public class ImagingTests
    {
        public ImagingTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void FunctionConversionKeepsTheFunctionItIsGiven()
        {
            Assert.Equal("SIGMOID", new VOILUTStage.FunctionConversion(200, 0, null, "SIGMOID").VOILUTFunction);
            Assert.Equal("LINEAR", new VOILUTStage.FunctionConversion(200, 0, null, null).VOILUTFunction);
        }
    }
}
