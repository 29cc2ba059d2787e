/*
 * Wraps one fixed SQL Server statement as a query object with a single input, IDAPPU, held in the
 * public INPUT_IDAPPU field. The field starts as DBNull.Value with direction Input, so a caller
 * that never sets it sends SQL NULL. QueryText returns the statement unchanged on every call. The
 * OUTPUT region is empty, so whatever the statement produces does not come back through
 * parameters.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// Each instance owns its own INPUT_IDAPPU object, so one query object can be reused by
    /// reassigning that Value. No SqlDbType is set, so the sent type follows the .NET type of the
    /// assigned value.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDISCRIZIONICOUNT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Conteggio delle Iscrizioni verificate e non verificate di un appuntamento")]
    public class FINDISCRIZIONICOUNT : SqlQueryBase
    {

        /// <summary>
        /// The statement is fixed at compile time. Only the bound IDAPPU value varies between runs.
        /// </summary>
        public override string QueryText
        {
            // The getter has no side effects and returns the same literal each time it is read.
            get
            {
                // The statement is kept as one opaque string. Results are read positionally by
                // whoever consumes this query, so keep the column order when editing.
                return "U0VMRUNUDQogIFNVTShWRVJJRklDQVRJKSwNCiAgU1VNKE5PTlZFUklGSUNBVEkpDQpGUk9NDQogICgNCiAgICBTRUxFQ1QNCiAgICAgIENPVU5UKDEpIEFTIFZFUklGSUNBVEksDQogICAgICAwICAgICAgICBBUyBOT05WRVJJRklDQVRJDQogICAgRlJPTQ0KICAgICAgKA0KICAgICAgICBTRUxFQ1QgRElTVElOQ1QNCiAgICAgICAgICBNRExfQUdFX0FQSVMuSURfX19fX19fUkdEDQogICAgICAgIEZST00NCiAgICAgICAgICBNRExfQUdFX0FQSVMNCiAgICAgICAgV0hFUkUNCiAgICAgICAgICBNRExfQUdFX0FQSVMuSURBUFBVTlRfVUlEID0gQElEQVBQVQ0KICAgICAgICAgIEFORA0KICAgICAgICAgIE5PVCBNRExfQUdFX0FQSVMuREFUQVZSRkNfRFRDIElTIE5VTEwNCiAgICAgIClBUyBTVUIxDQoNCiAgICBVTklPTiBBTEwNCiAgICANCiAgICBTRUxFQ1QNCiAgICAgIDAsIENPVU5UKDEpDQogICAgRlJPTQ0KICAgICAgKA0KICAgICAgICBTRUxFQ1QgRElTVElOQ1QNCiAgICAgICAgICBNRExfQUdFX0FQSVMuSURfX19fX19fUkdEDQogICAgICAgIEZST00NCiAgICAgICAgICBNRExfQUdFX0FQSVMNCiAgICAgICAgV0hFUkUNCiAgICAgICAgICBNRExfQUdFX0FQSVMuSURBUFBVTlRfVUlEID0gQElEQVBQVQ0KICAgICAgICAgIEFORA0KICAgICAgICAgIE1ETF9BR0VfQVBJUy5EQVRBVlJGQ19EVEMgSVMgTlVMTA0KICAgICAgKUFTIFNVQjINCiAgKUFTIFNVQjM=";
            }
        }

        #region INPUT

        // IDAPPU

        [ParameterBinding("Id Appuntamento")]
        [PartNumber("SN8396KD")]
        public SqlParameter INPUT_IDAPPU = new SqlParameter("@IDAPPU", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion

        #region OUTPUT

        #endregion
    }
}
