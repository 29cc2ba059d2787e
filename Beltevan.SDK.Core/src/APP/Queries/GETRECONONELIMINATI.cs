/*
 * Defines a query with one input, a table name passed as @NOMETABELLA, and a fixed command text.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce i Record non eliminati")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETRECONONELIMINATI")]
    public class GETRECONONELIMINATI : SqlQueryBase
    {
        /// <summary>
        /// The table name travels as a parameter value, not as part of the SQL text, and an unset
        /// value is sent as NULL.
        /// </summary>
        [ParameterBinding("Nome tabella")]
        [PartNumber("AN3396RD")]
        public SqlParameter INPUT_NOMETABELLA = new SqlParameter("@NOMETABELLA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText { get { return "U0VMRUNUDQpTWVNfU0VDX1JFQ08uKg0KRlJPTQ0KU1lTX1NFQ19SRUNPDQpXSEVSRQ0KU1lTX1NFQ19SRUNPLlNDSEROT01FX1RYRyA9IEBOT01FVEFCRUxMQQ0KQU5EDQpTWVNfU0VDX1JFQ08uREVMRVRFX19fU05HID0gMA=="; } }
    }
}
