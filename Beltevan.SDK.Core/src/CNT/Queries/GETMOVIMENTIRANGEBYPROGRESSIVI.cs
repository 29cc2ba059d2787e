/*
 * Defines a query type whose caption says it selects the movements lying between two progressive
 * numbers. Its inputs are an account id and a lower and an upper progressive, each an Input
 * SqlParameter that starts as SQL NULL. QueryText returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETMOVIMENTIRANGEBYPROGRESSIVI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dei movimenti posizionati tra due progressivi")]
    public class GETMOVIMENTIRANGEBYPROGRESSIVI : SqlQueryBase
    {
        
        /// <summary>
        /// Account id input. It is kept apart from the two bounds, so a caller sets all three
        /// separately.
        /// </summary>
        [PartNumber("WN4396LD")]
        [ParameterBinding("Id Conto")]
        public SqlParameter INPUT_ID_CONTO = new SqlParameter("@ID_CONTO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        /// <summary>
        /// Lower bound of the range. The bounds are separate parameters, and nothing in this class
        /// checks that the minimum lies below the maximum, so a reversed pair is passed on exactly
        /// as given.
        /// </summary>
        [PartNumber("WN5396LD")]
        [ParameterBinding("Progressivo minimo")]
        public SqlParameter INPUT_PROGRESSIVO_MIN = new SqlParameter("@PROGRESSIVO_MIN", DBNull.Value) { Direction = ParameterDirection.Input };
        
        /// <summary>
        /// Upper bound of the range. Like the lower bound, it stays NULL until a Value is assigned.
        /// </summary>
        [PartNumber("WN6396LD")]
        [ParameterBinding("Progressivo massimo")]
        public SqlParameter INPUT_PROGRESSIVO_MAX = new SqlParameter("@PROGRESSIVO_MAX", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTlRfTU9WTS4qDQogIA0KRlJPTQ0KICBNRExfQ05UX01PVk0NCldIRVJFDQog" +
                    "IE1ETF9DTlRfTU9WTS5QUk9HUkVTU19JTkcgPiBAUFJPR1JFU1NJVk9fTUlODQogIEFORA0KICBNRExf" +
                    "Q05UX01PVk0uUFJPR1JFU1NfSU5HIDwgQFBST0dSRVNTSVZPX01BWA0KICBBTkQNCiAgTURMX0NOVF9N" +
                    "T1ZNLk5DTlRJRF9fX1VJRCA9IEBJRF9DT05UTyANCk9SREVSIEJZDQogIE1ETF9DTlRfTU9WTS5QUk9H" +
                    "UkVTU19JTkc=";
            }
        }
    }
}
