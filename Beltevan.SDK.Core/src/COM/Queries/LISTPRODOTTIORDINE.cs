/*
 * Defines a query class built on SqlQueryBase that supplies a constant query text and two input
 * SqlParameter fields, both starting as DBNull, with attributes carrying the model number, the
 * query binding and the per-parameter binding labels.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	/// Query generata a partire dalla definizione 'TELNEREX-PRJ-ERP-COM-QRY-LISTPRODOTTIORDINE'
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-LISTPRODOTTIORDINE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dei Prodotti di un Cliente")]
	public class LISTPRODOTTIORDINE : SqlQueryBase
	{
		/// <summary>
		/// Returns the same constant literal on every read, with nothing substituted into it.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return @"U0VMRUNUIERJU1RJTkNUDQogIE1ETF9QU1dfUFJPRC5JRF9fX19fX19SR0QsDQogIE1ETF9QRE1fTU9ETC5NT0RMTlVNQl9UWEMsDQogIE1ETF9QU1dfUFJPRC5OT01FX19fX19UWEcNCg0KRlJPTQ0KICBNRExfUFNXX1BST0QNCklOTkVSIEpPSU4NCiAgTURMX1BETV9NT0RMIE9OIE1ETF9QRE1fTU9ETC5JRF9fX19fX19SR0QgPSBNRExfUFNXX1BST0QuSURNT0ROVU1fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DUk1fQ0xMUyBPTiBNRExfUFNXX1BST0QuSURfX19fX19fUkdEID0gTURMX0NSTV9DTExTLklEUFJPRE9UX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0NVU1QgT04gTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IE1ETF9DUk1fQ0xMUy5JRENMSUNOVF9VSUQJDQpXSEVSRQ0KICBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEID0gQElEX0NMSUVOVEVfQ09OVEFCSUwNCiAgQU5EDQogIE1ETF9DUk1fQ0xMUy5JRE1FUkNBVF9VSUQgPSBASURfTUVSQ0FUTw==";
			}
		}

		/// <summary>
		/// Each instance gets its own SqlParameter; unless a caller sets Value first, it is sent as
		/// a database NULL.
		/// </summary>
		[ParameterBinding("Id cliente contabilità"), PartNumber("JN2396MD")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = 
			new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value)
				{ Direction = ParameterDirection.Input };

		/// <summary>
		/// Built like the client parameter: input-only, so no value is read back after execution.
		/// </summary>
		[ParameterBinding("Id Mercato"), PartNumber("JN3396MD")]
		public SqlParameter INPUT_ID_MERCATO = 
			new SqlParameter("@ID_MERCATO", System.DBNull.Value)
				{ Direction = ParameterDirection.Input };

	}
}
