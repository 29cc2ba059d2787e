/*
 * Checks that a workflow notification message built from an email template attaches a file once,
 * even when the notice's attachment query returns that file twice. The test inserts a procedure, a
 * template and a notice whose FPTRSQL__SQL column holds a query selecting the same file id in two
 * rows. It then calls CreaMessaggioNotificaWorkflowByModello on a PRCD. Finally it reads the
 * ALMS-role file pointers of the messages tied to the send record.
 */
using System;
using System.Globalization;
using System.Threading;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Modules005
{
    /// <summary>005's RIL, SHD, SUP and WKF modules: a proceeding's message and the files its query lists.</summary>
    [Collection("Database")]
    public class ModulesRilWkfTests
    {
        public ModulesRilWkfTests()
        {
            // xUnit builds a new instance for each test, so the Italian culture is set on the
            // running thread before every test.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void AProceedingMessage_AttachesAFileTheQueryListsTwice_Once()
        {
            // procedure 0, template 1, notice 2 whose query lists file 3 twice (its id in capitals)
            var i = Db.NewIds(3);
            string aFile = Db.Row("SYS_DMS_FILE", new { NOME_____TXG = "a.pdf", DATA_____DTC = new DateTime(2024, 3, 1), DIMENS___ING = 2048L }).ToString().ToUpper();
            // Parameters @0 to @3 bind in order to the three new ids and the query text. The query
            // is stored as a column value, not run here.
            Db.Run("INSERT INTO SYS_WKF_PROC (ID_______RGD, ATTIVA___SNG, NOME_____TXG) VALUES (@0, 1, 'Acquisto');" +
                "INSERT INTO MDL_EML_MODL (ID_______RGD, NOME_____TXG, OGGETTO__TXG, TESTO____TXX) VALUES (@1, 'Avviso', 'Pratica [NUMERO___ING]', 'Testo');" +
                "INSERT INTO SYS_WKF_PNOT (ID_______RGD, IDPROC___UID, IDMODL___UID, NOME_____TXG, MITTENTE_EML, FPTRSQL__SQL) VALUES (@2, @0, @1, 'Avviso', 'a@b.it', @3)",
                i[0], i[1], i[2], "SELECT '" + aFile + "' AS ID_FILE UNION ALL SELECT '" + aFile + "' AS ID_FILE");
            var aSend = new PINV { ID_RGD = Db.NewId(), IDPNOT_UID = i[2], DESTINAT_EML = "c@d.it" };
            Db.AsAdmin(() =>
            {
                ErrorMessage anError;
                // anError?.Message becomes the failure text and is null when no error came back.
                Assert.True(new PRCD { IDPROC_UID = i[0], NUMERO_ING = 7 }.CreaMessaggioNotificaWorkflowByModello(aSend, out anError), anError?.Message);
            });
            var aFiles = Db.Read("SELECT P.IDFILE___UID FROM SYS_SMT_MESS M JOIN SYS_DMS_FPTR P ON P.IDENTITY_UID = M.ID_______RGD AND P.RUOLO____TXC = 'ALMS' WHERE M.IDENTITY_UID = @S", "@S", aSend.ID_RGD);
            Assert.Equal(new[] { aFile }, Db.Ids(aFiles, "IDFILE___UID"));
        }
    }
}
