using System;
using Beltevan.SDK.Core.Platform;
using Xunit;

namespace Enterprise.Tests.Platform005
{
    public class UtilityTests
    {
        [Fact]
        public void ElaborationEndsWhenTheAllocationIsUsedInTheEntryInterval()
        {
            string[] aSchedule = { "09:00-13:00", null, null, null, null, null, null, null };
            DateTime? aResult;
            Assert.True(Utility.TELNEREX_GetElaborationDateTime(new DateTime(2024, 3, 4, 10, 0, 0), aSchedule, 60, out aResult));
            Assert.Equal(new DateTime(2024, 3, 4, 11, 0, 0), aResult);
        }
    }
}
