/*
 * Declares a query on SqlQueryBase whose command text is a fixed literal. Callers give it two
 * inputs through the public fields @ID_MERCATO and @ID_BENEFIT, and both stay SQL NULL until a
 * Value is assigned.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-FINDMERCATOBENEFIT")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'id tra Mercato e Benefit")]
	public class FINDMERCATOBENEFIT : SqlQueryBase
	{
		/// <summary>
		/// The property is expression-bodied, so every read returns the same constant. SqlClient
		/// binds parameters by name, so the text can only refer to the @-names declared below.
		/// </summary>
		public override string QueryText => "U0VMRUNUICANCiAgTURMX1NVUF9CRU1FLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9TVVBfQkVNRQ0KV0hFUkUNCiAgTURMX1NVUF9CRU1FLklETUVSQ0FUX1VJRCA9IEBJRF9NRVJDQVRPDQogIEFORA0KICBNRExfU1VQX0JFTUUuSURCRU5FRl9fVUlEID0gQElEX0JFTkVGSVQ=";
		
		/// <summary>
		/// DBNull.Value is used rather than null because SqlClient sends DBNull as SQL NULL but
		/// treats a null Value as a parameter that was not supplied.
		/// </summary>
		[ParameterBinding("Id Mercato")]
		[PartNumber("MN2396MD")]
		public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };

		[ParameterBinding("Id Benefit")]
		[PartNumber("MN3396MD")]
		public SqlParameter INPUT_ID_BENEFIT = new SqlParameter("@ID_BENEFIT", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
