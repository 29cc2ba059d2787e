/*
 * Holds a query with one input, the hostname, run like the other query classes by setting the
 * parameter and passing the object to the driver.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca una Workstation in base all'hostname")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-FINDMACHINE")]
    public class FINDMACHINE : SqlQueryBase
    {
        /// <summary>
        /// Left as DBNull, the hostname goes to the server as NULL rather than as an empty string.
        /// </summary>
        [ParameterBinding("Hostname")]
        [PartNumber("TN6396JD")]
        public SqlParameter INPUT_HOSTNAME_TXC = new SqlParameter("@HOSTNAME_TXC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
       
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUIA0KICBJRF9fX19fX19SR0QNCkZST00gICAgDQogIFNZU19BUFBfV0tTVA0KV0hFUkUNCiAgSE9TVE5BTUVfVFhDID0gQEhPU1ROQU1FX1RYQw==";
            }
        }
    }
}
