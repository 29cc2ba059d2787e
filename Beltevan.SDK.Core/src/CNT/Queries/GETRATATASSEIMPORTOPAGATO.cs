/*
 * Defines a query type whose caption says it finds the amount collected for one tax instalment. It
 * has a single instalment-id Input parameter that starts as SQL NULL, and a QueryText override
 * that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETRATATASSEIMPORTOPAGATO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell\'importo incassato per una Rata di Tasse")]
    public class GETRATATASSEIMPORTOPAGATO : SqlQueryBase
    {
        
        /// <summary>
        /// Tax instalment id input. Each instance of the class owns its own copy of this parameter.
        /// </summary>
        [PartNumber("YN3396LD")]
        [ParameterBinding("Id Rata Tassa")]
        public SqlParameter INPUT_IDRATATX_UID = new SqlParameter("@IDRATATX_UID", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0lOQ0EuSU1QT1JUT19fSU1QKSwgMCkgQVMgVkFM" +
                    "T1JFDQoNCkZST00NCiAgTURMX0NOVF9JTkNBDQpXSEVSRQ0KICBNRExfQ05UX0lOQ0EuSURSQVRBVFhf" +
                    "VUlEID0gQElEUkFUQVRYX1VJRA==";
            }
        }
    }
}
