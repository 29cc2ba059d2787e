/*
 * Defines a query type whose caption says it finds the amount paid on one active-invoice
 * instalment. It has a single instalment-id Input parameter that starts as SQL NULL, and a
 * QueryText override that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETRATAFATTURAATTIVAIMPORTOPAG")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell\'importo pagato di una specifica rata")]
    public class GETRATAFATTURAATTIVAIMPORTOPAG : SqlQueryBase
    {
        
        /// <summary>
        /// Instalment id input. It is a public field, so set its Value rather than swapping in a
        /// new SqlParameter.
        /// </summary>
        [PartNumber("XN6396LD")]
        [ParameterBinding("Id Rata fattura attiva")]
        public SqlParameter INPUT_IDRATAFA_UID = new SqlParameter("@IDRATAFA_UID", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0lOQ0EuSU1QT1JUT19fSU1QKSwgMCkgQVMgVkFM" +
                    "T1JFDQoNCkZST00NCiAgTURMX0NOVF9JTkNBDQpXSEVSRQ0KICBNRExfQ05UX0lOQ0EuSURSQVRBRkFf" +
                    "VUlEID0gQElEUkFUQUZBX1VJRA==";
            }
        }
    }
}
