/*
 * Declares a query on SqlQueryBase with fixed literal command text and two inputs, @ID_MODEL_PLAN
 * and @ID_MODEL_SUITE. Both begin as DBNull.Value. Because the field initializers run per
 * instance, separate query objects never share parameter objects.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETPARTNUMBERPLANSUIT")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lettura dell'unico PART frutto della combinazione dei due Model Number PLAN e SUIT")]
	public class GETPARTNUMBERPLANSUIT : SqlQueryBase
	{
		/// <summary>
		/// The property is expression-bodied and returns the same constant on each read. The
		/// parameters are matched to it by their @-names.
		/// </summary>
		public override string QueryText => "U0VMRUNUICANCiAgTURMX1BETV9QQVJULioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfUERNX1BBUlQNCldIRVJFDQogIE1ETF9QRE1fUEFSVC5JRE1PRE5VTV9VSUQgPSBASURfTU9ERUxfUExBTg0KICBBTkQNCiAgTURMX1BETV9QQVJULklETU9EUkVGX1VJRCA9IEBJRF9NT0RFTF9TVUlURQ==";

		[ParameterBinding("Id Model Number del Plan")]
		[PartNumber("ON4396MD")]
		public SqlParameter INPUT_ID_MODEL_PLAN = new SqlParameter("@ID_MODEL_PLAN", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This value stays SQL NULL until set, because DBNull.Value is sent as NULL whereas a null
		/// Value would be dropped.
		/// </summary>
		[ParameterBinding("Id Model Number della Suite")]
		[PartNumber("ON5396MD")]
		public SqlParameter INPUT_ID_MODEL_SUITE = new SqlParameter("@ID_MODEL_SUITE", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
