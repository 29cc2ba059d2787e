/*
 * Defines a query object with two caller-supplied inputs, INPUT_ID_CLASSE and INPUT_MINUTI, next
 * to a constant QueryText inherited through SqlQueryBase. Each parameter is a separate public
 * field that starts at DBNull.Value, so the caller must set both. If only one is set, the other is
 * still sent as SQL NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDOCUMENTICOMPLBYMINANDCLAS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista documenti in base alla data di completamento e alla classe")]
    public class LISTDOCUMENTICOMPLBYMINANDCLAS : SqlQueryBase
    {
        /// <summary>
        /// The literal never changes, so only the two parameter values differ from one run to the
        /// next.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUIFRPUCAoMTAwMCkNCiAgU1lTX0RNU19HU0RDLioNCkZST00NCiAgU1lTX0RNU19HU0RDDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19HU0RDLklEQ0xBRE9DX1VJRCA9IEBJRF9DTEFTU0UNCiAgQU5EDQogIFNZU19ETVNfR1NEQy5JRENMT1RfX19VSUQgSVMgTlVMTA0KICBBTkQNCiAgU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyBJTiAoJ0NPTVBMJywgJ0lOQVJDJykNCiAgQU5EDQogIERBVEVESUZGKE1JTlVURSwgU1lTX0RNU19HU0RDLkRUQ09NUExfX0RUQywgR0VUREFURSgpKSA+IEBNSU5VVEkNCk9SREVSIEJZDQogIFNZU19ETVNfR1NEQy5EVENPTVBMX19EVEMgQVND"; }
        }

        #region Parameters
        /// <summary>
        /// Input-only parameter whose value is never read back. It defaults to DBNull.Value and is
        /// sent as SQL NULL until the caller assigns Value. Its type is inferred from that
        /// assignment because no SqlDbType is given.
        /// </summary>
        [PartNumber("NN7396ND")]
        [ParameterBinding("Id classe documentale")]
        public SqlParameter INPUT_ID_CLASSE = new SqlParameter
        {
            ParameterName = "@ID_CLASSE",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        /// <summary>
        /// Separate from INPUT_ID_CLASSE and set independently. An int value such as 60 makes it
        /// infer SqlDbType.Int, and with no value set it stays NULL.
        /// </summary>
        [PartNumber("NN8396ND")]
        [ParameterBinding("Minuti")]
        public SqlParameter INPUT_MINUTI = new SqlParameter
        {
            ParameterName = "@MINUTI",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
