/*
 * Holds a constant SQL statement and one public input, @ID_RECORD, a SqlParameter that starts as
 * DBNull.Value with Input direction. FINDDOCUMENTIESTENSIONISCHEDA uses the same parameter name,
 * but each class creates its own field instance, so setting one does not affect the other.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Verifica dell'esistenza di estensioni obbligatorie della scheda
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDCLASSIESTENSIONISCHEDAOBBL")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica dell'esistenza di estensioni obbligatorie della scheda")]
    public class FINDCLASSIESTENSIONISCHEDAOBBL : SqlQueryBase
    {
        /// <summary>
        /// Constant literal, so a record id can change only the bound parameter value and never the
        /// statement text.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQogIFNZU19ETVNfQ1NDSC4qDQoNCkZST00NCiAgU1lTX0RNU19DU0NIDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRVNDSCBPTiBTWVNfRE1TX0VTQ0guSURfX19fX19fUkdEID0gU1lTX0RNU19DU0NILklERVNDSF9fX1VJRA0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX1JFQ08gT04gU1lTX1NFQ19SRUNPLlNDSERNT0ROX1RYRyA9IFNZU19ETVNfRVNDSC5NT0RFTE5VTV9UWEMNCldIRVJFDQogIFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QgPSBASURfUkVDT1JEDQogIEFORCANCiAgKFNZU19ETVNfQ1NDSC5DQVJESU5BTF9UWEMgPSAnMU4nIE9SIFNZU19ETVNfQ1NDSC5DQVJESU5BTF9UWEMgPSAnMTEnKQ==";

        /// <summary>
        /// Id Record
        /// </summary>
        [PartNumber("DN5396ND")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter("@ID_RECORD", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
