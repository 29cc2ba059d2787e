/*
 * Defines a query object with one caller-supplied input. The caller assigns the value of the
 * public INPUT_MINUTI field, and the inherited SqlQueryBase machinery works with the constant
 * QueryText. Until a value is assigned, the parameter holds DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDOCUMENTICOMPLBYMIN")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista documenti in base alla data di completamento")]
    public class LISTDOCUMENTICOMPLBYMIN : SqlQueryBase
    {
        /// <summary>
        /// The query text is constant; only the value of INPUT_MINUTI varies between runs.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUIFRPUCAoMTAwMCkNCiAgU1lTX0RNU19HU0RDLioNCkZST00NCiAgU1lTX0RNU19HU0RDDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19HU0RDLklEQ0xPVF9fX1VJRCBJUyBOVUxMDQogIEFORA0KICBTWVNfU0VDX1JFQ08uU1ROQVRJVk9fVFhDIElOICgnQ09NUEwnLCAnSU5BUkMnKQ0KICBBTkQNCiAgREFURURJRkYoTUlOVVRFLCBTWVNfRE1TX0dTREMuRFRDT01QTF9fRFRDLCBHRVREQVRFKCkpID4gQE1JTlVUSQ0KT1JERVIgQlkNCiAgU1lTX0RNU19HU0RDLkRUQ09NUExfX0RUQyBBU0M="; }
        }

        #region Parameters
        /// <summary>
        /// Set Value on this field before the query is used. If it is left untouched, it stays
        /// DBNull.Value, which ADO.NET sends as SQL NULL. No SqlDbType is set, so the type is
        /// inferred from the assigned value; for example, assigning the int 30 gives SqlDbType.Int.
        /// As an instance field initializer, it gives each query object its own SqlParameter, so
        /// values set on one instance do not reach another.
        /// </summary>
        [PartNumber("NN5396ND")]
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
