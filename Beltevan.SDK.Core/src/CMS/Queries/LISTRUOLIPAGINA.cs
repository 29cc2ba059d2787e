/*
 * Declares a SqlQueryBase query with a single input parameter and a fixed command string. The
 * caller fills the parameter's Value, and the base type takes both the field and the QueryText
 * result.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLIPAGINA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non associati ad una specifica pagina")]
	public class LISTRUOLIPAGINA : SqlQueryBase
	{
		
		#region INPUT Parameters

		[PartNumber("FN0396LD")]
		[ParameterBinding("Id Pagina")]
		public SqlParameter INPUT_ID_PAGINA = new SqlParameter("@ID_PAGINA", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters



		#endregion
		
		
		#region Metodi sovrascritti
		
		/// <summary>
		/// Returns an identical literal on each read. Nothing here depends on instance state, and
		/// the page id reaches the server only through the parameter.
		/// </summary>
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVVBBLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVUEENCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVQQS5JRFBBR0lOQV9VSUQgPSBASURfUEFHSU5BDQogICAgKQ0KT1JERVIgQlkNCiAgTURMX0NNU19SVU9MLk5PTUVfX19fX1RYRw==";
			}
		}
		
		#endregion
	}
}
