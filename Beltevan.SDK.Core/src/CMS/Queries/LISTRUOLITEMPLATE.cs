/*
 * Declares a SqlQueryBase query taking one input parameter alongside a constant command string. A
 * caller assigns the parameter's Value, and the base type receives both the field and the
 * QueryText result.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLITEMPLATE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non associati ad uno specifico Template")]
	public class LISTRUOLITEMPLATE : SqlQueryBase
	{
		
		#region INPUT Parameters

		[PartNumber("FN4396LD")]
		[ParameterBinding("Id Template")]
		public SqlParameter INPUT_ID_TEMPLATE = new SqlParameter("@ID_TEMPLATE", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters



		#endregion
		
		
		#region Metodi sovrascritti
		
		/// <summary>
		/// Returns one constant literal, with no branching or instance state. Edits here apply to
		/// every caller of this query type.
		/// </summary>
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVVRFLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVVEUNCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVURS5JRFRFTVBMX19VSUQgPSBASURfVEVNUExBVEUNCiAgICApDQpPUkRFUiBCWQ0KICBNRExfQ01TX1JVT0wuTk9NRV9fX19fVFhH";
			}
		}
		
		#endregion
	}
}
