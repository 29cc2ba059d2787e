/*
 * Declares a query on SqlQueryBase with fixed literal command text and two named inputs,
 * @ID_MERCATO and @ID_PIANO_SUPPORTO. Both start as DBNull.Value, so an unset input still reaches
 * the server as SQL NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-FINDMERCATOPIANOSUPPORTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'id tra Mercato e Piano di Supporto")]
	public class FINDMERCATOPIANOSUPPORTO : SqlQueryBase
	{
		/// <summary>
		/// The same constant is returned on every read. Its parameters are bound by name to the two
		/// fields below.
		/// </summary>
		public override string QueryText => "U0VMRUNUICANCiAgTURMX1NVUF9TVU1FLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9TVVBfU1VNRQ0KV0hFUkUNCiAgTURMX1NVUF9TVU1FLklETUVSQ0FUX1VJRCA9IEBJRF9NRVJDQVRPDQogIEFORA0KICBNRExfU1VQX1NVTUUuSURQSUFTVVBfVUlEID0gQElEX1BJQU5PX1NVUFBPUlRP";

		[ParameterBinding("Id Mercato")]
		[PartNumber("NN1396MD")]
		public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// Like the other fields, this one is public and mutable, so callers set its Value directly
		/// on this instance before execution.
		/// </summary>
		[ParameterBinding("Id Piano di Supporto")]
		[PartNumber("NN2396MD")]
		public SqlParameter INPUT_ID_PIANO_SUPPORTO = new SqlParameter("@ID_PIANO_SUPPORTO", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
