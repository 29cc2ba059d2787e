/*
 * Creates a parameter record as administrator after emptying the workflow tables for its model. It
 * then checks the master RECO row that shares the record's ID: that row carries the model number
 * and no status id, and GetStatusInfo yields no status.
 */
using System;
using System.Globalization;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Schema005
{
    /// <summary>Create of a non-exempt entity through the platform's workflow statements (embedded .sql), no workflow
    /// configured. A configured initial status goes on into SREC.Create (WkfStatements' WorkflowStepTests).</summary>
    [Collection("Database")]
    public class WorkflowCreateTests
    {
        public WorkflowCreateTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Parameter_WithAdminSession_GetsMasterRecordWithoutStatus()
        {
            ErrorMessage anError;
            var aParm = new PARM { NOME_TXG = "P" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            // Removing this model's rows from both workflow tables is what leaves no workflow
            // configured, whatever earlier runs stored.
            Db.Run("DELETE FROM SYS_WKF_SENT WHERE MODELMUN_TXC = @0; DELETE FROM SYS_WKF_TRIG WHERE MODELNUM_TXC = @0;", aParm.BindingFigures.ModelNumber);

            // The create and all the reads run inside Db.AsAdmin, so an admin session is in place
            // for every call.
            Db.AsAdmin(() =>
            {
                var aResult = aParm.Create(out anError);
                Assert.True(aResult == BoundEntity.CreateResult.Success, aResult + ": " + anError?.Message);

                // The master record is read using the parameter's own ID.
                var aRECO = new RECO { ID_RGD = aParm.ID_RGD };
                Assert.True(aRECO.Read(out anError), anError?.Message);
                Assert.Equal(aParm.BindingFigures.ModelNumber, aRECO.SCHDMODN_TXG);
                Assert.Null(aRECO.IDSTTOUL_UID);
                BoundEntity.StatusInfo aStatus;
                Assert.True(aParm.GetStatusInfo(out aStatus, out anError), anError?.Message);
                // GetStatusInfo succeeds yet returns null: having no status is not treated as an
                // error.
                Assert.Null(aStatus);
            });
        }
    }
}
