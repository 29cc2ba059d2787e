/*
 * Defines a SqlQueryBase query with one input parameter and an unchanging command string. A caller
 * sets the parameter's Value, and QueryText provides the text that goes with it.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTTEMPLATESITO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Template di un sito")]
	public class LISTTEMPLATESITO : SqlQueryBase
	{
		
		#region INPUT Parameters

		/// <summary>
		/// Starts as DBNull.Value, which becomes SQL NULL on the server if left unset. It is
		/// input-only, so nothing is written back to it after execution.
		/// </summary>
		[PartNumber("GN1396LD")]
		[ParameterBinding("Id Sito web")]
		public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters



		#endregion
		
		
		#region Metodi sovrascritti
		
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUICANCiAgTURMX0NNU19URU1QLioNCg0KRlJPTQ0KICBNRExfQ01TX1RFTVANCldIRVJFDQogIE1ETF9DTVNfVEVNUC5JRFNJVFdFQl9VSUQgPSBASURfU0lUTw0KT1JERVIgQlkNCiAgTURMX0NNU19URU1QLkxJVkVMTE9fX0lORyBBU0MsDQogIE1ETF9DTVNfVEVNUC5QT1NNRURJQV9JTkcgQVND";
			}
		}
		
		#endregion
	}
}
