using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Platform;
using Xunit;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Modules005
{
    /// <summary>Purchasing (ACQ): a step that fails with a plain exception is reported with its own cause.</summary>
    [Collection("Database")]
    public class PurchasingRethrowTests
    {
        // Cost-centre rows with neither quota nor amount cannot share the gap: the division by zero is returned.
        [Fact]
        public void GapRedistribution_OverRowsWithoutAmounts_ReturnsTheDivisionError()
        {
            string aRequest = NewId();
            MasterRecord(aRequest, "MDL_ACQ_RDAC");
            for (int i = 0; i < 2; i++)
                MasterRecord(Insert("MDL_ACQ_RDCC", "IDRECO___UID", aRequest, "QUOTA____ALI", 0m, "IMPORTO__IMP", 0m, "FRAZNUM__ING", 1L, "FRAZDEN__ING", 1L), "MDL_ACQ_RDCC");
            AsAdmin(() =>
            {
                ErrorMessage anError;
                Assert.False(new RDAC { ID_RGD = aRequest, IMPSTIM_IMP = 1000m }.RipartisciScostamento(null, out anError));
                Assert.IsType<System.DivideByZeroException>(anError.Exception);
            });
        }
    }
}
