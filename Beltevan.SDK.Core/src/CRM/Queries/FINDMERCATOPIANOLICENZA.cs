/*
 * Declares a query on SqlQueryBase with a fixed literal as its command text and two inputs,
 * @ID_PIANO_LICENZA and @ID_MERCATO. The fields are declared in the opposite order from the
 * sibling queries, which has no effect because SqlClient matches parameters by name, not by
 * position.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-FINDMERCATOPIANOLICENZA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'id tra Mercato e Piano di Licenza")]
	public class FINDMERCATOPIANOLICENZA : SqlQueryBase
	{
		/// <summary>
		/// A constant string is returned on each read. Renaming either @-parameter below would
		/// break its name match with this text.
		/// </summary>
		public override string QueryText => "U0VMRUNUICANCiAgTURMX0xJQ19QTE1FLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9MSUNfUExNRQ0KV0hFUkUNCiAgTURMX0xJQ19QTE1FLklETUVSQ0FUX1VJRCA9IEBJRF9NRVJDQVRPDQogIEFORA0KICBNRExfTElDX1BMTUUuSURQSUFMSUNfVUlEID0gQElEX1BJQU5PX0xJQ0VOWkE=";

		/// <summary>
		/// The value starts as DBNull.Value, so it is sent as SQL NULL, rather than omitted, until
		/// the caller assigns a real Value.
		/// </summary>
		[ParameterBinding("Id Piano di Licenza")]
		[PartNumber("MN9396MD")]
		public SqlParameter INPUT_ID_PIANO_LICENZA = new SqlParameter("@ID_PIANO_LICENZA", DBNull.Value) { Direction = ParameterDirection.Input };

		[ParameterBinding("Id mercato")]
		[PartNumber("VN2396MD")]
		public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
