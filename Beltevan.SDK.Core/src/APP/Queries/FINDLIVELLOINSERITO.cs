/*
 * Wraps one fixed SQL command with two named input parameters; a caller sets their Value and hands
 * the object to the SQL driver, as ALER does with another query through
 * SqlServerDriver.ReadCustomTable.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica la validità del livello inserito")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-FINDLIVELLOINSERITO")]
    public class FINDLIVELLOINSERITO : SqlQueryBase
    {
        [ParameterBinding("Livello")]
        [PartNumber("TN3396JD")]
        public SqlParameter INPUT_LIVELLO = new SqlParameter("@LIVELLO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// These are instance field initialisers, so each query instance gets its own SqlParameter
        /// objects.
        /// </summary>
        [ParameterBinding("Id Regola")]
        [PartNumber("TN4396JD")]
        public SqlParameter INPUT_ID_REGOLA = new SqlParameter("@ID_REGOLA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
       
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIFNZU19BUFBfR1JVTC5JRF9fX19fX19SR0QNCkZST00NCiAgU1lTX0FQUF9HUlVMDQpXSEVSRQ0KICBTWVNfQVBQX0dSVUwuTElWRUxMT19fSU5HID0gQExJVkVMTE8NCiAgQU5EDQogIFNZU19BUFBfR1JVTC5JRF9fX19fX19SR0QgPD4gQElEX1JFR09MQQ==";
            }
        }
    }
}
