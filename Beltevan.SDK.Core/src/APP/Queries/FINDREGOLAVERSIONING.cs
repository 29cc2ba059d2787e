/*
 * Defines a two-input query over a model number and a field name; the caller sets both parameters
 * and passes the instance to the SQL driver.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ottiene la regola versioning in base a Tabella e Campo")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-FINDREGOLAVERSIONING")]
    public class FINDREGOLAVERSIONING : SqlQueryBase
    {
        [ParameterBinding("Model number della scheda")]
        [PartNumber("KN7396OD")]
        public SqlParameter INPUT_MODELNUMBER = new SqlParameter("@MODELNUMBER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Nome del campo")]
        [PartNumber("KN8396OD")]
        public SqlParameter INPUT_CAMPO = new SqlParameter("@CAMPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
       
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQpTWVNfQVBQX0ZMVkUuKg0KRlJPTQ0KU1lTX0FQUF9GTFZFDQpXSEVSRQ0KTU9ERUxNVU5fVFhDID0gQE1PREVMTlVNQkVSDQpBTkQNCk5PTUVDTVBPX1RYQyA9IEBDQU1QTw==";
            }
        }
    }
}
