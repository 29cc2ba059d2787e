/*
 * Query model that takes two inputs, @ID_DOCUMENTO and @ID_CAMPO, and a fixed encoded SQL text
 * from QueryText. Both parameters are public fields that start as DBNull.Value, and the caller
 * sets each one separately before the query runs.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETVALORE"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Selezione del Valore di un Campo")]
	public class GETVALORE : SqlQueryBase
	{
		/// <summary>
		/// This is identical to the string in the comment above, and only the returned value
		/// reaches SqlQueryBase.
		/// </summary>
		public override string QueryText
		{
			get
			{
				//compressed text: 'U0VMRUNUICANCiAgU1lTX0RNU19WQURDLklEX19fX19fX1JHRA0KDQpGUk9NICAgICAgICAgDQogIFNZU19ETVNfVkFEQw0KV0hFUkUNCiAgU1lTX0RNU19WQURDLklER0VTRE9DX1VJRCA9IEBJRF9ET0NVTUVOVE8NCiAgQU5EDQogIFNZU19ETVNfVkFEQy5JRENBTVBPX19VSUQgPSBASURfQ0FNUE8='
                return "U0VMRUNUICANCiAgU1lTX0RNU19WQURDLklEX19fX19fX1JHRA0KDQpGUk9NICAgICAgICAgDQogIFNZU19ETVNfVkFEQw0KV0hFUkUNCiAgU1lTX0RNU19WQURDLklER0VTRE9DX1VJRCA9IEBJRF9ET0NVTUVOVE8NCiAgQU5EDQogIFNZU19ETVNfVkFEQy5JRENBTVBPX19VSUQgPSBASURfQ0FNUE8=";
			}
		}
		
		[ParameterBinding("Id Documento"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN1396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_DOCUMENTO = new System.Data.SqlClient.SqlParameter("@ID_DOCUMENTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
		[ParameterBinding("Id Campo"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN2396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CAMPO = new System.Data.SqlClient.SqlParameter("@ID_CAMPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
	}
}
