/*
 * Query model with the same two inputs as GETVALORE, @ID_DOCUMENTO and @ID_CAMPO, but a different
 * fixed encoded SQL text returned by QueryText. It has no commented copy of that text.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETVALOREULTIMAPOSIZIONE"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Ultima posizione del valore di un campo")]
	public class GETVALOREULTIMAPOSIZIONE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
                // The string is returned as is and is fixed at compile time. No values are spliced
                // into it, because inputs travel only through the two SqlParameter fields.
                return "U0VMRUNUICANCiAgQ09BTEVTQ0UoTUFYKFNZU19ETVNfVkFEQy5QT1NJWklPTl9JTkcpLCAwKSBBUyBVTFRJTUFfUE9TSVpJT05FDQoNCkZST00gICAgICAgICANCiAgU1lTX0RNU19WQURDDQpXSEVSRQ0KICBTWVNfRE1TX1ZBREMuSURHRVNET0NfVUlEID0gQElEX0RPQ1VNRU5UTw0KICBBTkQNCiAgU1lTX0RNU19WQURDLklEQ0FNUE9fX1VJRCA9IEBJRF9DQU1QTw==";
			}
		}
		
		/// <summary>
		/// The default DBNull.Value stays in place until the caller assigns Value.
		/// </summary>
		[ParameterBinding("Id Documento"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN4396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_DOCUMENTO = new System.Data.SqlClient.SqlParameter("@ID_DOCUMENTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
		/// <summary>
		/// This has the same parameter name as the matching field in GETVALORE, so code that fills
		/// either class passes the value the same way.
		/// </summary>
		[ParameterBinding("Id Campo"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN5396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CAMPO = new System.Data.SqlClient.SqlParameter("@ID_CAMPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
	}
}
