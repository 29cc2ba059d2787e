/*
 * Declares a query that takes a supplier code and a supplier id as inputs and returns a fixed
 * command text. Its binding text describes a check of whether the supplier code is already used by
 * another contact.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEFORNITORE")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Verificare se il Codice Fornitore inserito è già usato da un altro contatto")]
	public class GETCODICEFORNITORE : SqlQueryBase
		{
			public override string QueryText
			{
				// The getter returns an unchanging literal, so the two parameter fields are the
				// only inputs that differ between runs.
				get
				{ return @"U0VMRUNUDQogIE1ETF9DTlRfRk9STi5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NOVF9GT1JODQpXSEVSRQ0KICBNRExfQ05UX0ZPUk4uRk9STkNPRElfVFhHID0gQENPRElDRV9GT1JOSVRPUkUNCiAgQU5EDQogIE1ETF9DTlRfRk9STi5JRF9fX19fX19SR0QgPD4gQElEX0ZPUk5JVE9SRQ==";
				}
			}

			[PartNumber("QN5396LD")]
[ParameterBinding("Codice fornitore")]
			public SqlParameter INPUT_CODICE_FORNITORE = new SqlParameter ("@CODICE_FORNITORE",DBNull.Value) { Direction= ParameterDirection.Input};
			/// <summary>
			/// Both parameters default to DBNull.Value. An unset id is therefore sent as a database
			/// NULL, not rejected as a missing parameter.
			/// </summary>
			[PartNumber("QN6396LD")]
[ParameterBinding("Id Fornitore")]
			public SqlParameter INPUT_ID_FORNITORE = new SqlParameter ("@ID_FORNITORE",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
