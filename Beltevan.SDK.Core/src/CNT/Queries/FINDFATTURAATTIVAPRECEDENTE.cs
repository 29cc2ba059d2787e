/*
 * Declares a query taking @DATA_FATTURA, @NUMERO_FATTURA and @ID_SEZIONALE, the same three
 * placeholder names the FINDFATTURAATTIVASUCCESSIVA query uses, so callers can fill both from the
 * same values. SqlQueryBase supplies execution. This class only provides the constant text and the
 * three input fields, each created fresh per instance with DBNull.Value and Input direction.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFATTURAATTIVAPRECEDENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica la coerenza della Data con la Fattura precedente")]
	public class FINDFATTURAATTIVAPRECEDENTE : SqlQueryBase {
		
			/// <summary>
			/// An expression-bodied property returning the same constant on every read; nothing
			/// here depends on the parameter values.
			/// </summary>
			public override string QueryText => "U0VMRUNUDQogIElEX19fX19fX1JHRCwNCiAgREFUQV9fX19fRFRDLA0KICBOVU1FUk9fX19JTkcNCg0KRlJPTSgNCgkgIFNFTEVDVCBUT1AoMSkNCgkJTURMX0NOVF9GQVRULklEX19fX19fX1JHRCwNCgkJTURMX0NOVF9GQVRULkRBVEFfX19fX0RUQywNCgkJTURMX0NOVF9GQVRULk5VTUVST19fX0lORw0KCSAgRlJPTQ0KCQlNRExfQ05UX0ZBVFQNCgkgIFdIRVJFDQoJCU1ETF9DTlRfRkFUVC5OVU1FUk9fX19JTkcgPCBATlVNRVJPX0ZBVFRVUkENCgkJQU5EDQoJCU1ETF9DTlRfRkFUVC5OVU1FUk9fX19JTkcgPD4gMA0KCQlBTkQgDQoJCVlFQVIoQERBVEFfRkFUVFVSQSkgPSBZRUFSKERBVEFfX19fX0RUQykgDQoJICAgIEFORA0KCSAgICAoKE1ETF9DTlRfRkFUVC5JRFNFWk5fX19VSUQgSVMgTlVMTCBBTkQgQElEX1NFWklPTkFMRSBJUyBOVUxMKQ0KCSAgICAgT1IgDQoJICAgICAoTk9UIE1ETF9DTlRfRkFUVC5JRFNFWk5fX19VSUQgSVMgTlVMTCBBTkQgTURMX0NOVF9GQVRULklEU0VaTl9fX1VJRCA9IEBJRF9TRVpJT05BTEUpKQ0KCSAgT1JERVIgQlkNCgkJTlVNRVJPX19fSU5HIERFU0MNCikgQVMgU1VCMQ==";

			/// <summary>
			/// No SqlDbType is set, so SqlClient infers it from whatever Value is assigned: a
			/// DateTime is sent as a date-time type, a string as NVarChar.
			/// </summary>
			[PartNumber("KN6396LD")]
			[ParameterBinding("Data Fattura")]
			public SqlParameter INPUT_DATA_FATTURA = new SqlParameter("@DATA_FATTURA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
			
			/// <summary>
			/// Same inference rule: assigning an int sends Int, a long sends BigInt, so the
			/// caller's choice of CLR type decides how the number is compared.
			/// </summary>
			[PartNumber("KN7396LD")]
			[ParameterBinding("Numero Fattura")]
			public SqlParameter INPUT_NUMERO_FATTURA = new SqlParameter("@NUMERO_FATTURA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
			
			/// <summary>
			/// Stays DBNull.Value when the caller assigns nothing, which passes NULL as the section
			/// id.
			/// </summary>
			[PartNumber("KN8396LD")]
			[ParameterBinding("Id Sezionale")]
			public SqlParameter INPUT_ID_SEZIONALE = new SqlParameter("@ID_SEZIONALE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		}
}
