/*
 * Pairs a constant SQL statement with a single input, @ID_RECORD, which is initialised to
 * DBNull.Value so an unset id is sent as SQL NULL.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    ///  Ricerca di documenti estensioni della scheda
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDDOCUMENTIESTENSIONISCHEDA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di documenti estensioni della scheda")]
    public class FINDDOCUMENTIESTENSIONISCHEDA : SqlQueryBase
    {
        /// <summary>
        /// Returned unchanged on each read, whatever the parameter's current Value is.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQogIFNZU19ETVNfRENTQy4qDQoNCkZST00NCiAgU1lTX0RNU19EQ1NDDQpXSEVSRQ0KICBTWVNfRE1TX0RDU0MuSURSRUNPX19fVUlEID0gQElEX1JFQ09SRA==";

        /// <summary>
        /// Id Record
        /// </summary>
        [PartNumber("DN7396ND")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter("@ID_RECORD", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
