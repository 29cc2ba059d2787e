/*
 * Subclasses SqlQueryBase with one caller-supplied input parameter and a constant command string.
 * The field carries the value and QueryText carries the text; neither refers to the other in code.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLIRISORSE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non associati ad una specifica Risorsa")]
	public class LISTRUOLIRISORSE : SqlQueryBase
	{
		
		#region INPUT Parameters

		/// <summary>
		/// The default of DBNull.Value is sent as SQL NULL unless overwritten. Input direction
		/// means the server's copy of the value is not read back into this object.
		/// </summary>
		[PartNumber("FN2396LD")]
		[ParameterBinding("Id Risorsa")]
		public SqlParameter INPUT_ID_RISORSA = new SqlParameter("@ID_RISORSA", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters



		#endregion
		
		
		#region Metodi sovrascritti
		
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVVJJLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVUkkNCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVSSS5JRFJJU09SU19VSUQgPSBASURfUklTT1JTQQ0KICAgICkNCk9SREVSIEJZDQogIE1ETF9DTVNfUlVPTC5OT01FX19fX19UWEc=";
			}
		}
		
		#endregion
	}
}
