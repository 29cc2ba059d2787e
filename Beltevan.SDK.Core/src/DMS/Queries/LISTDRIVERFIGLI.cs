/*
 * Defines a query object that takes one input, INPUT_ID_DRIVER_PADRE, next to a constant QueryText
 * and SqlQueryBase as its base. The caller sets the parameter value, which otherwise stays
 * DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDRIVERFIGLI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di driver figli")]
    public class LISTDRIVERFIGLI : SqlQueryBase
    {
        /// <summary>
        /// Constant text; no part of it is assembled from the parameter or any other state.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUDQogIFNZU19ETVNfRFJWUi4qDQoNCkZST00NCiAgU1lTX0RNU19EUlZSDQpXSEVSRQ0KICBTWVNfRE1TX0RSVlIuUkVGSUREUlZfVUlEID0gQElEX0RSSVZFUl9QQURSRQ=="; }
        }

        #region Parameters
        /// <summary>
        /// Input parameter that defaults to DBNull.Value, so an unassigned value reaches the server
        /// as SQL NULL. No SqlDbType is given, so the type is inferred from whatever value is
        /// assigned.
        /// </summary>
        [PartNumber("ON8396ND")]
        [ParameterBinding("Id Driver padre")]
        public SqlParameter INPUT_ID_DRIVER_PADRE = new SqlParameter
        {
            ParameterName = "@ID_DRIVER_PADRE",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
