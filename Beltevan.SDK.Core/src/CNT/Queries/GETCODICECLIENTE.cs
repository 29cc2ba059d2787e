/*
 * Declares a query that takes a customer code and a customer id as inputs and returns a fixed
 * command text. Its binding text describes a check of whether the code is already used by another
 * contact.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICECLIENTE")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Verificare se il Codice Cliente inserito è già usato da un altro contatto")]
	public class GETCODICECLIENTE : SqlQueryBase
		{
			public override string QueryText
			{
				get
				{ return @"U0VMRUNUDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NOVF9DVVNUDQpXSEVSRQ0KICBNRExfQ05UX0NVU1QuQ0xJRUNPRElfVFhHID0gQENPRElDRV9DTElFTlRFDQogIEFORA0KICBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEIDw+IEBJRF9DTElFTlRF";
				}
			}

			[PartNumber("QN2396LD")]
[ParameterBinding("Codice cliente")]
			public SqlParameter INPUT_CODICE_CLIENTE = new SqlParameter ("@CODICE_CLIENTE",DBNull.Value) { Direction= ParameterDirection.Input};
			/// <summary>
			/// The id starts as DBNull.Value like the code, so a caller that sets only the code
			/// still sends a database NULL here.
			/// </summary>
			[PartNumber("QN3396LD")]
[ParameterBinding("Id cliente")]
			public SqlParameter INPUT_ID_CLIENTE = new SqlParameter ("@ID_CLIENTE",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
