/*
 * Declares a query for an incoming invoice that takes three inputs: invoice number, invoice date
 * and supplier VAT number. It returns a fixed command text. The caller sets all three parameter
 * fields before execution, and any that are left unset go to the database as NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETFATTURAPASSIVABYNUMANDDATA")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di una Fattura passiva tramite Data, Numero e partita iva del Fornitore")]
	public class GETFATTURAPASSIVABYNUMANDDATA : SqlQueryBase
		{
			public override string QueryText
			{
				// The getter returns the same literal each time. The number, date and VAT values
				// travel only as parameters and never as text inside the command.
				get
				{ return @"U0VMRUNUDQogIE1ETF9DTlRfRlBBUy4qDQpGUk9NDQogIE1ETF9DTlRfRlBBUw0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0ZPUk4gT04gTURMX0NOVF9GUEFTLkZPUk5JRF9fX1VJRCA9IE1ETF9DTlRfRk9STi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX1NFR19DT05UIE9OIE1ETF9DTlRfRk9STi5JRENPTlRBVF9VSUQgPSBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEDQpXSEVSRQ0KICBDT0FMRVNDRShNRExfQ05UX0ZQQVMuRk9STlBJVkFfSVZBLCBNRExfU0VHX0NPTlQuSVZBUEFSVF9fSVZBKSA9IEBJVkFfRk9STklUT1JFDQogIEFORA0KICBNRExfQ05UX0ZQQVMuTlVNRVJPX19fVFhHID0gQE5VTUVST19GQVRUVVJBDQogIEFORA0KICBZRUFSKE1ETF9DTlRfRlBBUy5EQVRBX19fX19EVEMpID0gWUVBUihAREFUQV9GQVRUVVJBKQ0KICBBTkQNCiAgTU9OVEgoTURMX0NOVF9GUEFTLkRBVEFfX19fX0RUQykgPSBNT05USChAREFUQV9GQVRUVVJBKQ0KICBBTkQNCiAgREFZKE1ETF9DTlRfRlBBUy5EQVRBX19fX19EVEMpID0gREFZKEBEQVRBX0ZBVFRVUkEp";
				}
			}

			[PartNumber("RN6396LD")]
[ParameterBinding("Numero Fattura")]
			public SqlParameter INPUT_NUMERO_FATTURA = new SqlParameter ("@NUMERO_FATTURA",DBNull.Value) { Direction= ParameterDirection.Input};
			/// <summary>
			/// No SqlDbType is set, so when a caller assigns a DateTime, SqlClient infers the
			/// parameter type from that value. The DBNull.Value default leaves the type open until
			/// then.
			/// </summary>
			[PartNumber("RN7396LD")]
[ParameterBinding("Data Fattura")]
			public SqlParameter INPUT_DATA_FATTURA = new SqlParameter ("@DATA_FATTURA",DBNull.Value) { Direction= ParameterDirection.Input};
			[PartNumber("RN8396LD")]
[ParameterBinding("Partita iva del fornitore")]
			public SqlParameter INPUT_IVA_FORNITORE = new SqlParameter ("@IVA_FORNITORE",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
