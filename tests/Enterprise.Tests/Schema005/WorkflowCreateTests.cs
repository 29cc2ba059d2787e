using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Schema005
{
    /// <summary>Create of a non-exempt entity through the platform's workflow statements (embedded .sql). A configured
    /// initial status would go on into SREC.Create, which needs module statements not written yet.</summary>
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
            string aUserId = Guid.NewGuid().ToString();
            var aParm = new PARM { NOME_TXG = "P" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            var myParameters = new List<SqlParameter> { new SqlParameter("@U", aUserId), new SqlParameter("@M", aParm.BindingFigures.ModelNumber) };
            Assert.True(SqlServerDriver.ExecuteCustomStatement(
                "DELETE FROM SYS_WKF_SENT WHERE MODELMUN_TXC = @M;" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, ISADMIN__SNG) VALUES (@U, 'admin', 'Admin', 1);" +
                "DELETE FROM SYS_WKF_TRIG WHERE MODELNUM_TXC = @M;", myParameters, out anError), anError?.Message);

            var anActiveSession = typeof(SESS).GetField("ourActiveSession", BindingFlags.NonPublic | BindingFlags.Static);
            var anAdminSession = new SESS { IDUSER_UID = aUserId, ISADMIN_SNG = true };
            try
            {
                typeof(SESS).GetMethod("SetActiveSession", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { anAdminSession });
                var aResult = aParm.Create(out anError);
                Assert.True(aResult == BoundEntity.CreateResult.Success, aResult + ": " + anError?.Message);

                var aRECO = new RECO { ID_RGD = aParm.ID_RGD };
                Assert.True(aRECO.Read(out anError), anError?.Message);
                Assert.Equal(aParm.BindingFigures.ModelNumber, aRECO.SCHDMODN_TXG);
                Assert.Null(aRECO.IDSTTOUL_UID);
                BoundEntity.StatusInfo aStatus;
                Assert.True(aParm.GetStatusInfo(out aStatus, out anError), anError?.Message);
                Assert.Null(aStatus);
            }
            finally
            {
                anActiveSession.SetValue(null, null);
            }
        }
    }
}
