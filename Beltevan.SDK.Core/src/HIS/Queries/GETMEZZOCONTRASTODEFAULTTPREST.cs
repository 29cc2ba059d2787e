/*
 * Declares a query whose SQL text comes from QueryText as a fixed encoded string. Its single input
 * parameter is exposed as a public field. Callers set that field's Value before execution, because
 * nothing else feeds values into the query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETMEZZOCONTRASTODEFAULTTPREST")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del tipo di mezzo di contrasto di default")]
    public class GETMEZZOCONTRASTODEFAULTTPREST : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
                // The constant is returned unchanged; the input value reaches the query only
                // through the parameter field below.
                return "U0VMRUNUDQogIEVSUF9ISVNfVE1aQy4qDQoNCkZST00NCiAgRVJQX0hJU19UTVpDDQpJTk5FUiBKT0lODQogIEVSUF9ISVNfVFBUTSBPTiBFUlBfSElTX1RQVE0uSURUTVpDX19fVUlEID0gRVJQX0hJU19UTVpDLklEX19fX19fX1JHRA0KV0hFUkUNCiAgRVJQX0hJU19UUFRNLklEVFBSU19fX1VJRCA9IEBJRF9USVBPX1BSRVNUQVpJT05FDQogIEFORA0KICBFUlBfSElTX1RQVE0uREVGQVVMVF9fU05HID0gMQ==";
			}
		}
		[PartNumber("DN7396OD")]
        [ParameterBinding("Id Tipo prestazione")]
		public SqlParameter INPUT_ID_TIPO_PRESTAZIONE = new SqlParameter("@ID_TIPO_PRESTAZIONE", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
