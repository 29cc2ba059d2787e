using System;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Platform005
{
    public class TypeManagerTests
    {
        [Theory]
        [InlineData("IMP", typeof(decimal), "decimal", 18, 6)]
        [InlineData("ING", typeof(long), "bigint", null, 0)]
        [InlineData("CAP", typeof(string), "char", 5, null)]
        [InlineData("UID", typeof(string), "uniqueidentifier", null, null)]
        [InlineData("DTG", typeof(DateTime), "date", null, null)]
        [InlineData("SNG", typeof(bool), "bit", null, null)]
        public void FieldKindsMapToTypeAndColumn(string theCode, Type theBaseType, string theSqlType, int? theSqlSize, int? thePrecision)
        {
            TypeManager aType = new TypeManager(theCode);

            Assert.Equal(theBaseType, aType.BaseType);
            Assert.Equal(theSqlType, aType.SqlType);
            if (theSqlSize != null)
            {
                Assert.Equal(theSqlSize, aType.SqlSize);
            }
            Assert.Equal(thePrecision, aType.SqlPrecision);
        }

        [Theory]
        [InlineData("RGD", "UID")]
        [InlineData("OWN", "UID")]
        [InlineData("TXG", "TXG")]
        public void PrimitiveTypeFoldsIdentifiers(string theCode, string theExpected)
        {
            Assert.Equal(theExpected, TypeManager.GetPrimitiveType(theCode));
        }

        [Theory]
        [InlineData(12.3456, 2, 12.34)]
        [InlineData(-12.3456, 2, -12.34)]
        [InlineData(7.999, 0, 7)]
        [InlineData(25000000.129, 2, 25000000.12)]
        public void AmountsAreCutNotRounded(double theValue, int theDigits, double theExpected)
        {
            Assert.Equal((decimal)theExpected, TypeManager.GetIMPValue((decimal)theValue, theDigits));
        }
    }
}
