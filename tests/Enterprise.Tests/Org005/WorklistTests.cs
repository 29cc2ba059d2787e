/*
 * Seeds a patient, a booking, a request, and a procedure type tied to one device station and the
 * CT modality. It then adds one pending and one performed procedure and queries the PRES modality
 * worklist with different filters. The query helper varies only the patient name, station and
 * start date, and passes null for every other criterion.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.HIS.Classes;
using Beltevan.SDK.Core.Platform;
using Xunit;
using static Enterprise.Tests.Org005.OrgData;
using static Enterprise.Tests.Support.Db;

namespace Enterprise.Tests.Org005
{
    /// <summary>The modality worklist (HIS PRES) a device queries: procedures still to perform, filtered as asked.</summary>
    [Collection("Database")]
    public class WorklistTests
    {
        public WorklistTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Worklist_GivesTheProceduresToPerformOnTheStationAsFiltered()
        {
            // A fresh station title keeps procedures from earlier runs out of the result, so
            // Single can hold.
            string aStation = "CT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            string aPatient = Insert("ERP_HIS_PAZN", "IDCONT___UID", Insert("MDL_SEG_CONT", "TIPO_____TXC", "P", "PERSCOGN_COG", "Rossi", "PERSNOME_NOM", "Mario", "PERSSESS_SEX", "M"), "CODMAN___TXC", "P-7");
            string aBooking = Insert("ERP_HIS_PREN", "IDPAZN___UID", aPatient, "NUMERO___ING", 12L);
            string aRequest = Insert("ERP_HIS_RICT", "IDPREN___UID", aBooking);
            string aType = Insert("ERP_HIS_TPRS", "NOME_____TXG", "TC torace");
            Insert("ERP_HIS_TPDE", "IDTPRS___UID", aType, "IDDEVI___UID", Insert("ERP_HIS_DEVI", "DCMAET___TXC", aStation, "ATTIVO___SNG", true));
            Insert("ERP_HIS_TPMO", "IDTPRS___UID", aType, "IDMODI___UID", Insert("ERP_HIS_MODI", "DCMCODIC_TXC", "CT"));
            Func<long, DateTime?, string> aProcedure = (theNumber, thePerformed) => Insert("ERP_HIS_PRES", "IDRICT___UID", aRequest, "IDTPRS___UID", aType,
                "NUMERO___ING", theNumber, "PRIORITA_ING", 5L, "DATAINIZ_DTC", new DateTime(2024, 3, 1, 9, 30, 0), "DTESEGUI_DTC", thePerformed);
            aProcedure(101L, null);
            // Procedure 102 has a performed time and is expected to be excluded, leaving only 101.
            aProcedure(102L, new DateTime(2024, 3, 1, 10, 0, 0));

            Func<string, string, DateTime?, DataTable> aQuery = (thePatientName, theStation, theFrom) =>
            {
                DataTable anItems;
                ErrorMessage anError;
                Assert.True(new PRES().TELNEREXPerformModalityWorklistQuery(new PRES.WorklistQuery(null, thePatientName, null, null, null, null, null, null, null, null, null,
                    theStation, theFrom, null, null, null, null, null), out anItems, out anError), anError?.Message);
                return anItems;
            };
            // The pattern is upper case while the stored surname is Rossi, so the match ignores
            // case; the star after the caret acts as a wildcard.
            var aRow = aQuery("ROSSI^*", aStation, new DateTime(2024, 3, 1)).Rows.Cast<DataRow>().Single();
            // AdmissionID carries the booking number, priority 5 comes back as STAT, and the start
            // date is returned without its time of day.
            Assert.Equal(new object[] { "101", "Rossi^Mario", "P-7", "M", "12", "STAT", "CT", new DateTime(2024, 3, 1) },
                new[] { aRow["AccessionNumber"], aRow["PatientName"], aRow["PatientId"], aRow["PatientSex"], aRow["AdmissionID"], aRow["RequestedProcedurePriority"], aRow["Modality"], aRow["ScheduledProcedureStepStartDate"] });
            Assert.Empty(aQuery("BIANCHI*", aStation, null).Rows);
            // A start bound after the procedure's day leaves no rows.
            Assert.Empty(aQuery(null, aStation, new DateTime(2024, 3, 2)).Rows);
        }
    }
}
