/*
 * Defines a query type whose caption says it finds the amount paid on one purchase-invoice
 * instalment. It has a single instalment-id Input parameter that defaults to SQL NULL, and a
 * QueryText override that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETRATAFATTURAPASSIVAIMPORTPAG")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell\'importo pagato di una specifica rata di fattura passiva")]
    public class GETRATAFATTURAPASSIVAIMPORTPAG : SqlQueryBase
    {
        
        /// <summary>
        /// Purchase-invoice instalment id input. If no Value is assigned it goes out as SQL NULL.
        /// </summary>
        [PartNumber("XN8396LD")]
        [ParameterBinding("Id Rata fattura passiva")]
        public SqlParameter INPUT_IDRATAFP_UID = new SqlParameter("@IDRATAFP_UID", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0lOQ0EuSU1QT1JUT19fSU1QKSwgMCkgQVMgVkFM" +
                    "T1JFDQoNCkZST00NCiAgTURMX0NOVF9JTkNBDQpXSEVSRQ0KICBNRExfQ05UX0lOQ0EuSURSQVRBRlBf" +
                    "VUlEID0gQElEUkFUQUZQX1VJRA==";
            }
        }
    }
}
