/*
 * Wraps one fixed SQL Server statement as a query object with four inputs: IDAPPU, FIRST, PAGE and
 * ORDERDESC. The statement comes from QueryText as a constant. The inputs reach the server only
 * through the public SqlParameter fields, which each start as DBNull.Value with direction Input,
 * so an unset input is sent as SQL NULL. The OUTPUT region is empty, so no parameter carries a
 * value back.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The class holds no logic beyond its statement and parameters, and each instance owns its own
    /// four SqlParameter objects. No SqlDbType is set, so the type sent for IDAPPU, FIRST, PAGE or
    /// ORDERDESC follows the .NET type assigned to its Value.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDISCRIZIONI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca delle Iscrizioni di un determinato appuntamento")]
    public class FINDISCRIZIONI : SqlQueryBase
    {

        /// <summary>
        /// The statement is fixed at compile time, so setting paging or ordering inputs changes
        /// only the bound values.
        /// </summary>
        public override string QueryText
        {
            // The getter has no state and returns the same literal on every call.
            get
            {
                // The statement is kept as one opaque string. Its parameter names must match the
                // fields below exactly.
                return "U0VMRUNUIFRPUChAUEFHRSkNCiAgKg0KRlJPTQ0KICAoDQogICAgU0VMRUNUDQoJICBST1dfTlVNQkVSKCkgT1ZFUihPUkRFUiBCWSBDQVNFIFdIRU4gQE9SREVSREVTQz0xIFRIRU4gTURMX0FHRV9BUElTLkNPR05PTUVfX0NPRyArIE1ETF9BR0VfQVBJUy5OT01FX19fX19OT00gRUxTRSBudWxsIEVORCBERVNDLCBDQVNFIFdIRU4gQE9SREVSREVTQz0wIFRIRU4gTURMX0FHRV9BUElTLkNPR05PTUVfX0NPRyArIE1ETF9BR0VfQVBJUy5OT01FX19fX19OT00gRUxTRSBudWxsIEVORCBBU0MpIEFTIE5VTUVSTywNCiAgICAgIE1ETF9BR0VfQVBJUy4qDQogICAgRlJPTQ0KICAgICAgTURMX0FHRV9BUElTDQogICAgV0hFUkUNCiAgICAgIE1ETF9BR0VfQVBJUy5JREFQUFVOVF9VSUQgPSBASURBUFBVDQogICkgQVMgU1VCMQ0KV0hFUkUNCiAgTlVNRVJPID49IEBGSVJTVA==";
            }
        }

        #region INPUT

        // IDAPPU

        [ParameterBinding("Id Appuntamento")]
        [PartNumber("SN3396KD")]
        public SqlParameter INPUT_IDAPPU = new SqlParameter("@IDAPPU", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // FIRST

        [ParameterBinding("booleano Prima Iscrizione")]
        [PartNumber("SN4396KD")]
        public SqlParameter INPUT_FIRST = new SqlParameter("@FIRST", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // PAGE

        [ParameterBinding("Numero di Iscrizioni")]
        [PartNumber("SN5396KD")]
        public SqlParameter INPUT_PAGE = new SqlParameter("@PAGE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // ORDERDESC

        [ParameterBinding("booleano Order desc")]
        [PartNumber("SN6396KD")]
        public SqlParameter INPUT_ORDERDESC = new SqlParameter("@ORDERDESC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion

        #region OUTPUT

        #endregion
    }
}
