/*
 * Wraps a single record-id input and a fixed encoded query text in a SqlQueryBase subclass; the id
 * has to be set before the query is run.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETINDIRIZZICONTATTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli indirizzi di un contatto")]
    public class GETINDIRIZZICONTATTO : SqlQueryBase
    {
        
        /// <summary>
        /// Starts as DBNull.Value; assign a real id first, and use DBNull.Value rather than null to
        /// clear it.
        /// </summary>
        [PartNumber("CN1396JD")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter("@ID_RECORD", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUICANCiAgTURMX0REQl9JTkRJLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfRERCX0lOREkNCldIRVJFDQogIE1ETF9EREJfSU5ESS5JRFJFQ09SRF9VSUQgPSBASURfUkVDT1JE";
            }
        }
    }
}
