/*
 * Declares a query class for SqlQueryBase that returns a constant encoded query text and exposes a
 * single input parameter, @USERNAME. The parameter starts as DBNull in each new instance, so the
 * server receives SQL NULL unless the caller assigns a Value before execution.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{

    /// <summary>
    /// The QueryBinding attribute marks the class as a Query with its description, and ModelNumber
    /// tags it. There is no other behaviour here.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce un account a partire dallo username")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDACCOUNTBYUSERNAME")]

    /// <summary>
    /// Restituisce un account a partire dallo username
    /// </summary>
    public class FINDACCOUNTBYUSERNAME : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {


        /// <summary>
        /// Testo Query in formato Base64
        /// </summary>
        public override string QueryText
        {
            get
            {
                // The text is a literal, identical for every instance. Only INPUT_USERNAME varies
                // between runs.
                return @"U0VMRUNUDQogIE1ETF9DTVNfQUNDTi4qDQpGUk9NDQogIE1ETF9DTVNfQUNDTg0KV0hFUkUNCiAgTURMX0NNU19BQ0NOLlVTRVJOQU1FX1RYRyA9IEBVU0VSTkFNRQ==";

            }

        }

        /// <summary>
        /// Username
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Username")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("HN6396RD")]
        public SqlParameter INPUT_USERNAME = new SqlParameter("@USERNAME", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };



    }
}
