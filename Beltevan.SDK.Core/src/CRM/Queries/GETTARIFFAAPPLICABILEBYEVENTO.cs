/*
 * Declares a query on SqlQueryBase whose command text is a fixed literal and whose single input is
 * @ID_EVENTO. The input defaults to DBNull.Value, so it is sent as SQL NULL until a caller assigns
 * it, and each query instance gets its own SqlParameter.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETTARIFFAAPPLICABILEBYEVENTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Query basata solo su CVAR - Tra i CVAT trovati prende quello con tipo erogazione di EVEN")]
	public class GETTARIFFAAPPLICABILEBYEVENTO : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUDQogIE1ETF9DT01fQ1ZBVC4qDQoNCkZST00NCiAgTURMX0NPTV9DVkFUDQpJTk5FUiBKT0lODQogIE1ETF9DT01fQ1ZBUiBPTiBNRExfQ09NX0NWQVIuSURfX19fX19fUkdEID0gTURMX0NPTV9DVkFULklEQ1ZBUl9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ1JNX1RJQ0sgT04gTURMX0NSTV9USUNLLklEQ09TVkFSX1VJRCA9IE1ETF9DT01fQ1ZBUi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NSTV9FVkVOIE9OIE1ETF9DUk1fRVZFTi5JRFRJQ0tFVF9VSUQgPSBNRExfQ1JNX1RJQ0suSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9DT01fQ1ZFUiBPTiBNRExfQ09NX0NWRVIuSURDVkFUX19fVUlEID0gTURMX0NPTV9DVkFULklEX19fX19fX1JHRA0KICAgICAgICAgICAgICBBTkQgTURMX0NPTV9DVkVSLklERVZFUl9fX1VJRCA9IE1ETF9DUk1fRVZFTi5JREVWRVJfX19VSUQNCldIRVJFDQogIE1ETF9DUk1fRVZFTi5JRF9fX19fX19SR0QgPSBASURfRVZFTlRP";

		/// <summary>
		/// Input direction means the value only flows to the server and nothing is returned through
		/// this field.
		/// </summary>
		[ParameterBinding("Id Evento")]
		[PartNumber("PN4396MD")]
		public SqlParameter INPUT_ID_EVENTO = new SqlParameter("@ID_EVENTO", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
