/*
 * Describes a licence lookup by serial number as a query object. The single input parameter,
 * @SERIALNUMBER, starts as DBNull and is set by the caller before the query runs, and QueryText
 * supplies the fixed command text that uses it.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
    /// <summary>
    /// Ricerca di una Licenza tramite serial number
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-FINDLICENCEBYSN")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di una Licenza tramite serial number")]
    public class FINDLICENCEBYSN : SqlQueryBase
    {
        /// <summary>
        /// Serial Number
        /// </summary>
        [PartNumber("LN7396MD")]
        [ParameterBinding("Serial Number")]
        public SqlParameter INPUT_SERIALNUMBER = new SqlParameter("@SERIALNUMBER", System.DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Query
        /// </summary>
        public override string QueryText
        {
            get
            {
                // The same constant literal is returned on every read, with no formatting or
                // concatenation. The caller's serial number therefore reaches the command only
                // through the @SERIALNUMBER parameter, whose name must match the one used in the
                // text.
                return
                    "U0VMRUNUDQpNRExfQ1JNX0xJQ04uKg0KRlJPTQ0KTURMX0NSTV9MSUNODQpJTk5FUiBKT0lOIA0KTURMX1BETV9TRVJMIE9OIE1ETF9DUk1fTElDTi5JRFNFUk5VTV9VSUQgPSBNRExfUERNX1NFUkwuSURfX19fX19fUkdEDQpXSEVSRQ0KTURMX1BETV9TRVJMLlNFUkxOVU1CX1RYQyA9IEBTRVJJQUxOVU1CRVI=";
            }
        }        
    }
}
