/*
 * Query model that pairs a fixed encoded SQL text with one input parameter, @ID_USER. QueryText
 * returns the text unchanged, and the parameter is a public field for the caller to fill before
 * execution.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETRESPONSFIRMAPROFILOBYUSER"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Selezione responsabile firma profilo")]
	public class GETRESPONSFIRMAPROFILOBYUSER : SqlQueryBase
	{
		/// <summary>
		/// The comment above holds the same string as the return value. Only the returned value is
		/// used at run time.
		/// </summary>
		public override string QueryText
		{
			get
			{
				//compressed text: 'U0VMRUNUDQogIFNZU19ETVNfQ1JFUy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfRE1TX0NSRVMNCldIRVJFDQogIFNZU19ETVNfQ1JFUy5GSVJNQV9fX19TTkcgPSAxDQogIEFORA0KICBTWVNfRE1TX0NSRVMuSURVU0VSX19fVUlEID0gQElEX1VTRVI='
                return "U0VMRUNUDQogIFNZU19ETVNfQ1JFUy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfRE1TX0NSRVMNCldIRVJFDQogIFNZU19ETVNfQ1JFUy5GSVJNQV9fX19TTkcgPSAxDQogIEFORA0KICBTWVNfRE1TX0NSRVMuSURVU0VSX19fVUlEID0gQElEX1VTRVI=";
			}
		}
		
		[ParameterBinding("Id User"), // WEKA VERSION: 1.7.0.0
		PartNumber("KN7396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_USER = new System.Data.SqlClient.SqlParameter("@ID_USER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
	}
}
