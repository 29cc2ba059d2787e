/*
 * Declares a parameterised SQL query as a SqlQueryBase subclass. It has a fixed QueryText and two
 * inputs, a patient id and an admission id, each exposed as a public SqlParameter field.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-FINDPRESTAZIONEPERCSTORE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca prestazione per C-Store")]
	public class FINDPRESTAZIONEPERCSTORE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// A constant string returned unchanged on every read; the parameter values cannot
				// alter it.
				return "U0VMRUNUDQogIEVSUF9ISVNfUFJFUy4qDQpGUk9NDQogIEVSUF9ISVNfUFJFUw0KSU5ORVIgSk9JTg0KICBFUlBfSElTX1JJQ1QgT04gRVJQX0hJU19QUkVTLklEUklDVF9fX1VJRCA9IEVSUF9ISVNfUklDVC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgRVJQX0hJU19QUkVOIE9OIEVSUF9ISVNfUklDVC5JRFBSRU5fX19VSUQgPSBFUlBfSElTX1BSRU4uSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIEVSUF9ISVNfUEFaTiBPTiBFUlBfSElTX1BSRU4uSURQQVpOX19fVUlEID0gRVJQX0hJU19QQVpOLklEX19fX19fX1JHRA0KV0hFUkUNCiAgRVJQX0hJU19QQVpOLkNPRE1BTl9fX1RYQyA9IEBQQVRJRU5USUQNCiAgQU5EDQogIEVSUF9ISVNfUFJFUy5JRF9fX19fX19JREUgPSBAQURNSVNTSU9OSUQ=";
			}
		}
		
		[PartNumber("DN3396OD")]
		[ParameterBinding("Patient Id")]
		public SqlParameter INPUT_PATIENTID = new SqlParameter("@PATIENTID", System.DBNull.Value) {	Direction = System.Data.ParameterDirection.Input };
		
		[PartNumber("DN4396OD")]
		[ParameterBinding("Admission Id")]
		public SqlParameter INPUT_ADMISSIONID = new SqlParameter("@ADMISSIONID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
