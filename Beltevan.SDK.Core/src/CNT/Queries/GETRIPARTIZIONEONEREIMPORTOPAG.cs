/*
 * Defines a query type whose caption says it selects the amount collected for one charge
 * instalment. It has a single instalment-id Input parameter that defaults to SQL NULL, and a
 * QueryText override that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETRIPARTIZIONEONEREIMPORTOPAG")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del valore incassato di una rata di Onere")]
    public class GETRIPARTIZIONEONEREIMPORTOPAG : SqlQueryBase
    {
        
        /// <summary>
        /// Charge instalment id input. It is the only value this query takes from a caller, and it
        /// stays NULL until set.
        /// </summary>
        [PartNumber("YN6396LD")]
        [ParameterBinding("Id Rata onere")]
        public SqlParameter INPUT_ID_RONE = new SqlParameter("@ID_RONE", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0lOQ0EuSU1QT1JUT19fSU1QKSwgMCkgQVMgVkFM" +
                    "T1JFDQoNCkZST00NCiAgTURMX0NOVF9JTkNBDQpXSEVSRQ0KICBNRExfQ05UX0lOQ0EuSURST05FX19f" +
                    "VUlEID0gQElEX1JPTkU=";
            }
        }
    }
}
