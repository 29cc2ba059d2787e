/*
 * Declares a query object with a single input parameter, @CODICE_ISTAT, and a constant query text.
 * It mirrors GETCOMUNEBYCODICEISTAT and GETREGIONEBYCODICEISTAT in shape, with a different text.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Provincia in base al Codice Istat")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETPROVINCIABYCODICEISTAT")]
    public class GETPROVINCIABYCODICEISTAT : SqlQueryBase
    {
        [PartNumber("YN5396MD")]
        [ParameterBinding("Codice Istat")]
        public SqlParameter INPUT_CODICE_ISTAT = new SqlParameter("@CODICE_ISTAT", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Two literals joined with +, so the returned string is the same every time.
                return "U0VMRUNUDQogIE1ETF9EREJfUFJWTi4qDQoNCkZST00NCiAgTURMX0REQl9QUlZODQpXSEVSRQ0KICBNRExfRERCX1BSVk4uQ09ESVNUQVRf" +
                        "VFhDID0gQENPRElDRV9JU1RBVA==";
            }
        }
    }
}
