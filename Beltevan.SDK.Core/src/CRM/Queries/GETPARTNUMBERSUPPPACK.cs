/*
 * Declares a query on SqlQueryBase with a fixed literal as its command text and two named inputs,
 * @ID_MODEL_SUPP and @ID_MODEL_PACKAGE. Each starts as SQL NULL until a caller assigns its Value.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETPARTNUMBERSUPPPACK")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Part Number che lega i Model Number Support e Package")]
	public class GETPARTNUMBERSUPPPACK : SqlQueryBase
	{
		/// <summary>
		/// A constant string is returned on every read. Its inputs are bound by name from the two
		/// fields below.
		/// </summary>
		public override string QueryText => "U0VMRUNUICANCiAgTURMX1BETV9QQVJULioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfUERNX1BBUlQNCldIRVJFDQogIE1ETF9QRE1fUEFSVC5JRE1PRE5VTV9VSUQgPSBASURfTU9ERUxfU1VQUA0KICBBTkQNCiAgTURMX1BETV9QQVJULklETU9EUkVGX1VJRCA9IEBJRF9NT0RFTF9QQUNLQUdF";

		/// <summary>
		/// Input direction means nothing is read back into this parameter after the query runs.
		/// </summary>
		[ParameterBinding("Id Model Number Support")]
		[PartNumber("ON7396MD")]
		public SqlParameter INPUT_ID_MODEL_SUPP = new SqlParameter("@ID_MODEL_SUPP", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// Each instance creates its own parameter object here, so values set on one query object
		/// do not leak into another.
		/// </summary>
		[ParameterBinding("Id Model Number Package")]
		[PartNumber("ON8396MD")]
		public SqlParameter INPUT_ID_MODEL_PACKAGE = new SqlParameter("@ID_MODEL_PACKAGE", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
