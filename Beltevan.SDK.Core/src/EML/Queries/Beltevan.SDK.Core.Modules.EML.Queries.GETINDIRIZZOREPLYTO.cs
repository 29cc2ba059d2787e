/*
 * Defines a query object, tagged by its QueryBinding attribute as returning the reply-to address
 * configured for a given sender address. The caller sets the one sender parameter, then runs the
 * instance through the platform's SQL driver and reads the result table.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETINDIRIZZOREPLYTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'indirizzo per le risposte previsto in base all'indirizzo mittente indicato")]
    public class GETINDIRIZZOREPLYTO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // Returns fixed encoded text that never changes with the sender value.
                return "U0VMRUNUIFRPUCgxKQ0KTURMX0VNTF9SRVBMLklORElSSVpaX0VNTA0KRlJPTQ0KTURMX0VNTF9SRVBMDQpJTk5FUiBKT0lODQpNRExfRU1MX01JVFQgT04gTURMX0VNTF9SRVBMLklEX19fX19fX1JHRCA9IE1ETF9FTUxfTUlUVC5JTkRSRVBMX19VSUQNCldIRVJFDQpNRExfRU1MX01JVFQuSU5ESVJJWlpfRU1MID0gQE1JVFRFTlRFDQpBTkQNCk1ETF9FTUxfTUlUVC5BVFRJVk9fX19TTkcgPSAxDQpBTkQNCk1ETF9FTUxfUkVQTC5BVFRJVk9fX19TTkcgPSAxDQpPUkRFUiBCWQ0KTURMX0VNTF9SRVBMLklORElSSVpaX0VNTA==";
            }
        }

        /// <summary>
        /// Starts as DBNull, so a sender that is never assigned reaches the database as null rather
        /// than as an empty string.
        /// </summary>
        [PartNumber("KN3396PD")]
        [ParameterBinding("Indirizzo Mittente")]
        public SqlParameter INPUT_MITTENTE = new SqlParameter("@MITTENTE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public GETINDIRIZZOREPLYTO() { }
    }
}
