/*
 * Declares a query taking @DATA_FATTURA, @NUMERO_FATTURA and @ID_SEZIONALE, the same names
 * FINDFATTURAATTIVAPRECEDENTE uses, so both can be filled from one set of values. SqlQueryBase
 * runs the constant text from QueryText. Each instance owns three freshly created input parameters
 * that start as DBNull.Value.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFATTURAATTIVASUCCESSIVA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica la compatibilità di una fattura su data e numero")]
	public class FINDFATTURAATTIVASUCCESSIVA :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					// A fixed constant with no concatenation. Changing a placeholder name inside
					// it would need the matching SqlParameter name below changed too.
					return "U0VMRUNUDQogIElEX19fX19fX1JHRCwNCiAgREFUQV9fX19fRFRDLA0KICBOVU1FUk9fX19JTkcNCg0KRlJPTSgNCgkgIFNFTEVDVCBUT1AoMSkNCgkJTURMX0NOVF9GQVRULklEX19fX19fX1JHRCwNCgkJTURMX0NOVF9GQVRULkRBVEFfX19fX0RUQywNCgkJTURMX0NOVF9GQVRULk5VTUVST19fX0lORw0KCSAgRlJPTQ0KCQlNRExfQ05UX0ZBVFQNCgkgIFdIRVJFDQoJCU1ETF9DTlRfRkFUVC5OVU1FUk9fX19JTkcgPiBATlVNRVJPX0ZBVFRVUkENCgkJQU5EIA0KCQlZRUFSKEBEQVRBX0ZBVFRVUkEpID0gWUVBUihEQVRBX19fX19EVEMpIA0KCSAgICBBTkQNCgkgICAgKChNRExfQ05UX0ZBVFQuSURTRVpOX19fVUlEIElTIE5VTEwgQU5EIEBJRF9TRVpJT05BTEUgSVMgTlVMTCkNCgkgICAgIE9SIA0KCSAgICAgKE5PVCBNRExfQ05UX0ZBVFQuSURTRVpOX19fVUlEIElTIE5VTEwgQU5EIE1ETF9DTlRfRkFUVC5JRFNFWk5fX19VSUQgPSBASURfU0VaSU9OQUxFKSkNCgkgIE9SREVSIEJZDQoJCU5VTUVST19fX0lORw0KKSBBUyBTVUIx";
				}
			}

			
				/// <summary>
				/// With no explicit SqlDbType, the SQL type follows the CLR type of the assigned
				/// Value, for example a DateTime gives a date-time type.
				/// </summary>
				[PartNumber("LN1396LD")]
				[ParameterBinding("Data Fattura")]
				public SqlParameter INPUT_DATA_FATTURA =
					new SqlParameter("@DATA_FATTURA", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Until assigned, DBNull.Value is passed, so a caller that forgets the number
				/// sends NULL rather than zero.
				/// </summary>
				[PartNumber("LN2396LD")]
				[ParameterBinding("Numero Fattura")]
				public SqlParameter INPUT_NUMERO_FATTURA =
					new SqlParameter("@NUMERO_FATTURA", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				[PartNumber("LN3396LD")]
				[ParameterBinding("Id Sezionale")]
				public SqlParameter INPUT_ID_SEZIONALE =
					new SqlParameter("@ID_SEZIONALE", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
