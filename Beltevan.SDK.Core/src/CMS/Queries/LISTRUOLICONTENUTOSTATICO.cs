/*
 * Defines a SqlQueryBase subclass that pairs one input SqlParameter with a fixed command string. A
 * caller sets the parameter's Value before the query runs. The text never changes and never reads
 * that value.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLICONTENUTOSTATICO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non associati ad uno specifico contenuto statico")]
	public class LISTRUOLICONTENUTOSTATICO : SqlQueryBase
	{

		#region INPUT Parameters

		[PartNumber("EN6396LD")]
		[ParameterBinding("Id Contenuto statico")]
		public SqlParameter INPUT_ID_CONTENUTOSTATICO = new SqlParameter("@ID_CONTENUTOSTATICO", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion

		#region OUTPUT Parameters



		#endregion


		#region Metodi sovrascritti

		/// <summary>
		/// The getter returns the same literal on every call. Parameter values are not spliced into
		/// it and travel only through the SqlParameter field.
		/// </summary>
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVUNTLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVQ1MNCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVDUy5JRENPTlNUQV9VSUQgPSBASURfQ09OVEVOVVRPU1RBVElDTw0KICAgICkNCk9SREVSIEJZDQogIE1ETF9DTVNfUlVPTC5OT01FX19fX19UWEc=";
			}
		}

		#endregion
	}
}
