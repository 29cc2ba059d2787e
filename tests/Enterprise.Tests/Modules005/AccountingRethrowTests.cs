using System;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Modules005
{
    /// <summary>Accounting (CNT): a failed step inside a transaction comes back as the method's error.</summary>
    [Collection("Database")]
    public class AccountingRethrowTests
    {
        // A split entry postponed by some days over a period with no end date fails; the cause comes back as the error.
        [Fact]
        public void ChargeSplit_PostponedOverAPeriodWithNoEndDate_ReturnsFalseWithTheCause()
        {
            string aPlan = Insert("MDL_CNT_DPON", "NOME_____TXG", "Spese condominiali");
            MasterRecord(aPlan, "MDL_CNT_DPON");
            Insert("MDL_CNT_RDPO", "IDDPON___UID", aPlan, "NOME_____TXG", "Quota", "PERCENT__ALI", 100m, "IMPORTO__IMP", 0m, "DERIVATA_SNG", false, "POSTICIP_SNG", true, "GGANTPOS_ING", 30L);
            string aPeriod = Insert("MDL_GES_EPER", "NOME_____TXG", "2024", "DATAINIZ_DTC", new DateTime(2024, 1, 1));
            var aCharge = new ONER { ID_RGD = NewId(), IDDOCPRE_UID = aPlan, IDEPER_UID = aPeriod, IMPORTO_IMP = 100m };
            AsAdmin(() =>
            {
                ErrorMessage anError;
                Assert.False(aCharge.GeneraRipartizioni(null, out anError));
                Assert.NotNull(anError);
            });
        }
    }
}
