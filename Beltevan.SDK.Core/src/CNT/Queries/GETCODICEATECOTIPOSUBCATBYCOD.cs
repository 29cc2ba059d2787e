/*
 * Declares a query type on top of SqlQueryBase that pairs one fixed command-text string with five
 * input parameters. A caller fills the division, group, class, category and subcategory parameter
 * fields before the base class runs it. Its binding attribute labels it as a lookup of a
 * subcategory-level Ateco code by those parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOSUBCATBYCOD")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un codice Ateco di tipo sottocategoria tramite parametri")]
	public class GETCODICEATECOTIPOSUBCATBYCOD : SqlQueryBase
		{
			/// <summary>
			/// The getter builds nothing: it returns the same constant literal on every call, so no
			/// caller value is ever joined into the command text. Values reach the database only
			/// through the parameter fields below.
			/// </summary>
			public override string QueryText
			{
				get
				{ return @"U0VMRUNUDQogIE1ETF9DTlRfQVRFQy4qDQoNCkZST00NCiAgTURMX0NOVF9BVEVDDQpXSEVSRQ0KICBNRExfQ05UX0FURUMuRElWSVNJT05fVFhDID0gQENPRElDRV9ESVZJU0lPTkUNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5HUlVQUE9fX19UWEMgPSBAQ09ESUNFX0dSVVBQTw0KICBBTkQNCiAgTURMX0NOVF9BVEVDLkNMQVNTRV9fX1RYQyA9IEBDT0RJQ0VfQ0xBU1NFDQogIEFORA0KICBNRExfQ05UX0FURUMuQ0FURUdPUl9fVFhDID0gQENPRElDRV9DQVRFR09SSUENCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5TT1RUT0NBVF9UWEMgPSBAQ09ESUNFX1NVQkNBVEVHT1JJQQ==";
				}
			}

			/// <summary>
			/// All five parameters start as DBNull.Value, so any field the caller leaves unset is
			/// sent as a database NULL. A plain null Value would instead make SqlClient report the
			/// parameter as not supplied.
			/// </summary>
			[PartNumber("PN6396LD")]
[ParameterBinding("Codice divisione")]
			public SqlParameter INPUT_CODICE_DIVISIONE = new SqlParameter ("@CODICE_DIVISIONE",DBNull.Value) { Direction= ParameterDirection.Input};
			[PartNumber("PN7396LD")]
[ParameterBinding("Codice Gruppo")]
			public SqlParameter INPUT_CODICE_GRUPPO = new SqlParameter ("@CODICE_GRUPPO",DBNull.Value) { Direction= ParameterDirection.Input};
			[PartNumber("PN8396LD")]
[ParameterBinding("Codice Classe")]
			public SqlParameter INPUT_CODICE_CLASSE = new SqlParameter ("@CODICE_CLASSE",DBNull.Value) { Direction= ParameterDirection.Input};
			[PartNumber("PN9396LD")]
[ParameterBinding("Codice Categoria")]
			public SqlParameter INPUT_CODICE_CATEGORIA = new SqlParameter ("@CODICE_CATEGORIA",DBNull.Value) { Direction= ParameterDirection.Input};
			/// <summary>
			/// Each field is a public instance field, so every query object owns its own
			/// parameters. SqlClient lets a SqlParameter belong to only one SqlParameterCollection
			/// at a time.
			/// </summary>
			[PartNumber("QN0396LD")]
[ParameterBinding("Codice Sottocategoria")]
			public SqlParameter INPUT_CODICE_SUBCATEGORIA = new SqlParameter ("@CODICE_SUBCATEGORIA",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
