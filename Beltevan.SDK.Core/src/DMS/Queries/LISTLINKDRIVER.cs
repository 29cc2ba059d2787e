/*
 * Defines a query object with one input, INPUT_ID_DRIVER, paired with a constant QueryText
 * inherited through SqlQueryBase. The only state per instance is that public parameter, which
 * starts at DBNull.Value and is set by the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTLINKDRIVER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Link di un Driver")]
    public class LISTLINKDRIVER : SqlQueryBase
    {
        /// <summary>
        /// Constant text; only the value of INPUT_ID_DRIVER varies between uses.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUIERJU1RJTkNUDQogIFNZU19ETVNfTElOSy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0xJTksNCldIRVJFDQogIFNZU19ETVNfTElOSy5JRERSSVZFUl9VSUQgPSBASURfRFJJVkVS"; }
        }

        #region Parameters
        /// <summary>
        /// Input-direction parameter that starts as DBNull.Value and is sent as SQL NULL until
        /// assigned. Without an explicit SqlDbType, its type follows the assigned value, and each
        /// query object gets its own instance from the field initializer.
        /// </summary>
        [PartNumber("PN1396ND")]
        [ParameterBinding("Id Driver")]
        public SqlParameter INPUT_ID_DRIVER = new SqlParameter
        {
            ParameterName = "@ID_DRIVER",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
