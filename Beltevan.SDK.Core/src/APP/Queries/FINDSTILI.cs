/*
 * Defines a query with two inputs, @SCHEDA and @CAMPO. Like the other query classes, it only
 * carries parameters and a fixed command text for the driver to run.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca gli stili di un campo di una determinata scheda")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-FINDSTILI")]
    public class FINDSTILI : SqlQueryBase
    {
        /// <summary>
        /// Both inputs default to DBNull.Value, so any input the caller leaves unset is sent as SQL
        /// NULL, not as an empty string.
        /// </summary>
        [ParameterBinding("Nome della Scheda")]
        [PartNumber("UN2396JD")]
        public SqlParameter INPUT_SCHEDA = new SqlParameter("@SCHEDA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Nome del Campo")]
        [PartNumber("UN3396JD")]
        public SqlParameter INPUT_CAMPO = new SqlParameter("@CAMPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The text has no formatting placeholders, so a change to the inputs means
                // changing the parameter fields and this text together.
                return "U0VMRUNUDQogIFNZU19BUFBfU1RJTC4qDQpGUk9NDQogIFNZU19BUFBfU1RJTA0KSU5ORVIgSk9JTg0KICBTWVNfQVBQX1NDTVAgT04gU1lTX0FQUF9TVElMLklEX19fX19fX1JHRCA9IFNZU19BUFBfU0NNUC5JRFNUSUxfX19VSUQNCldIRVJFDQogIChOT01FQ01QT19UWEMgPSBAQ0FNUE8gT1IgTk9NRUNNUE9fVFhDID0gJyonKQ0KICBBTkQNCiAgKE5PTUVTQ0hEX1RYQyA9IEBTQ0hFREEgT1IgTk9NRVNDSERfVFhDID0gJyonKQ0KT1JERVIgQlkNCiAgU1lTX0FQUF9TQ01QLlBPU0laSU9OX0lORw==";
            }
        }
    }
}
