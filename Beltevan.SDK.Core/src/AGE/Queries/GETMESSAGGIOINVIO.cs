/*
 * Defines one SqlParameter-backed query on SqlQueryBase: a fixed text from QueryText plus the
 * single input field. Callers set the field's Value on an instance, and the base class takes it
 * from there.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-GETMESSAGGIOINVIO")]
	[QueryBinding(QueryBinding.QueryTypes.Query,"Cerca il Messaggio generato dalla convocazione di un Contatto")]	
	public class GETMESSAGGIOINVIO : SqlQueryBase
	{		
		#region [ SQL ]

		/// <summary>
		/// Returned unchanged; the single input is bound separately through INPUT_ID_APCN.
		/// </summary>
		public override string QueryText
		{
			get 
			{ 
				// No parameter values are spliced into this string, so input reaches the query
				// only through the bound SqlParameter.
				return "U0VMRUNUIFRPUCAoMSkNCiAgU1lTX1NNVF9NRVNTLklEX19fX19fX1JHRA0KRlJPTQ0KICBTWVNfU01UX01FU1MgDQpJTk5FUiBKT0lOIA0KICBTWVNfU01UX0pPQlMgT04gU1lTX1NNVF9KT0JTLklETUVTU0FHX1VJRCA9IFNZU19TTVRfTUVTUy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4gDQogIE1ETF9BR0VfQVBDTiBPTiBTWVNfU01UX01FU1MuSURFTlRJVFlfVUlEID0gTURMX0FHRV9BUENOLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX0FHRV9BUENOLklEX19fX19fX1JHRCA9IEBJRF9BUENODQpPUkRFUiBCWQ0KICBTWVNfU01UX0pPQlMuUkVHREFUQV9fRFRSIERFU0M=";
			}
		}
		
		#endregion

		#region [ Properties/Fields ]
		
		/// <summary>
		/// The initializer runs once per constructed object, so each query instance owns a separate
		/// SqlParameter, and a SqlParameter may sit in only one SqlParameterCollection at a time.
		/// </summary>
		[PartNumber("SN1396ID")]
		[ParameterBinding("Id Contatto Appuntamento")]
		public SqlParameter INPUT_ID_APCN = new SqlParameter("@ID_APCN", DBNull.Value) { Direction = ParameterDirection.Input };
		
		#endregion
	}
}
