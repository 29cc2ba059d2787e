/*
 * Wraps a single-input SQL statement. The text is a constant property, and the input,
 * @IDFPTR___UID, is a public SqlParameter field that starts as DBNull.Value with Input direction.
 * A caller assigns its Value before the query is read; if left unset, it is sent as SQL NULL.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Restituisce il numero di versioni precedenti dato un FPTR
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-CONTAVERSIONIFPTRPRECEDENTI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il numero di versioni precedenti dato un FPTR")]
    public class CONTAVERSIONIFPTRPRECEDENTI : SqlQueryBase
    {
        /// <summary>
        /// Constant literal that is never composed from input, so argument values reach the
        /// statement only through the parameter field.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpDT1VOVCgxKQ0KRlJPTQ0KU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQpTWVNfRE1TX0ZQVFIgU1lTX0RNU19GUFRSX1VMVElNTyBPTiBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEID0gU1lTX0RNU19GUFRSX1VMVElNTy5JREVOVElUWV9VSUQNCiAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgQU5EIFNZU19ETVNfRlBUUi5DTVBPTk9NRV9UWEMgPSBTWVNfRE1TX0ZQVFJfVUxUSU1PLkNNUE9OT01FX1RYQw0KCQkJCQkJCQlBTkQgU1lTX0RNU19GUFRSX1VMVElNTy5JRF9fX19fX19SR0QgPSBASURGUFRSX19fVUlEDQoJCQkJCQkJCUFORCBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdEIDw+IFNZU19ETVNfRlBUUl9VTFRJTU8uSURfX19fX19fUkdE";


        /// <summary>
        /// Id dell'FPTR
        /// </summary>
        [PartNumber("LN5396OD")]
        [ParameterBinding("Id dell'FPTR")]
        public SqlParameter INPUT_IDFPTR___UID = new SqlParameter("@IDFPTR___UID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
