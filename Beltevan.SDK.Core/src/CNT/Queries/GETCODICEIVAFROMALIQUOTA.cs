/*
 * Declares a query with one input, a VAT rate, and a fixed command text. Its binding text
 * describes finding the VAT code for a given rate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEIVAFROMALIQUOTA")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Codice Iva tramite l'Aliquota")]
	public class GETCODICEIVAFROMALIQUOTA : SqlQueryBase
		{
			public override string QueryText
			{
				get
				{ return @"U0VMRUNUDQogIE1ETF9DTlRfRkFDSS5JRF9fX19fX19SR0QsDQogIE1ETF9DTlRfRkFDSS5DT0RJVkFfX19UWEcNCkZST00NCiAgTURMX0NOVF9GQUNJDQpXSEVSRQ0KICBNRExfQ05UX0ZBQ0kuQUxJUUlWQV9fQUxJID0gQEFMSVFVT1RBX0lWQQ==";
				}
			}

			/// <summary>
			/// The rate starts as DBNull.Value. A caller that assigns a number later lets SqlClient
			/// infer the parameter type from that value, because no SqlDbType is set here.
			/// </summary>
			[PartNumber("QN8396LD")]
[ParameterBinding("Aliquota Iva")]
			public SqlParameter INPUT_ALIQUOTA_IVA = new SqlParameter ("@ALIQUOTA_IVA",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
