/*
 * Declares a query with one input, a VAT number, and a fixed command text. Its binding text
 * describes finding a contact by that number.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCONTATTOBYPARTITAIVA")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un contatto tramite partita iva")]
	public class GETCONTATTOBYPARTITAIVA : SqlQueryBase
		{
			public override string QueryText
			{
				get
				{ return @"U0VMRUNUDQogIE1ETF9TRUdfQ09OVC4qDQoNCkZST00NCiAgTURMX1NFR19DT05UDQpXSEVSRQ0KICBNRExfU0VHX0NPTlQuSVZBUEFSVF9fSVZBID0gQFBBUlRJVEFfSVZB";
				}
			}

			/// <summary>
			/// Left at its DBNull.Value default, the parameter is sent as a database NULL.
			/// </summary>
			[PartNumber("RN0396LD")]
[ParameterBinding("Partita Iva")]
			public SqlParameter INPUT_PARTITA_IVA = new SqlParameter ("@PARTITA_IVA",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
