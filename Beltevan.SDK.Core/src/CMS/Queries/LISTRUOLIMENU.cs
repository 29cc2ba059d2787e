/*
 * Subclasses SqlQueryBase to supply one input parameter and an unchanging command string. The
 * parameter field holds the caller's value, and the QueryText override gives the text it is sent
 * with.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLIMENU")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non associati ad uno specifico Menù")]
	public class LISTRUOLIMENU : SqlQueryBase
	{
		
		#region INPUT Parameters

		[PartNumber("EN8396LD")]
		[ParameterBinding("Id Menu")]
		public SqlParameter INPUT_ID_MENU = new SqlParameter("@ID_MENU", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters



		#endregion
		
		
		#region Metodi sovrascritti
		
		/// <summary>
		/// The value is a constant literal. Changing it changes the command for every instance, and
		/// the parameter name above must stay in step with it.
		/// </summary>
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVU1FLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVTUUNCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVNRS5JRE1FTlVfX19VSUQgPSBASURfTUVOVQ0KICAgICkNCk9SREVSIEJZDQogIE1ETF9DTVNfUlVPTC5OT01FX19fX19UWEc=";
			}
		}
		
		#endregion
	}
}
