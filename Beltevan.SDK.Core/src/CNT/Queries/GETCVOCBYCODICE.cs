/*
 * Declares a query with a single code input and a fixed command text. Its binding text describes a
 * search for active cost items by code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCVOCBYCODICE")]
[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di Voci di costo attive tramite codice")]
	public class GETCVOCBYCODICE : SqlQueryBase
		{
			public override string QueryText
			{
				// The returned literal is constant, so the code parameter alone decides which rows
				// come back.
				get
				{ return @"U0VMRUNUDQogIE1ETF9DTlRfQ1ZPQy4qDQpGUk9NDQogIE1ETF9DTlRfQ1ZPQw0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0NNVkMgT04gTURMX0NOVF9DVk9DLklEQ01WQ19fX1VJRCA9IE1ETF9DTlRfQ01WQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DR1JVIE9OIE1ETF9DTlRfQ01WQy5JRENHUlVfX19VSUQgPSBNRExfQ05UX0NHUlUuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQ05UX0NWT0MuQ09ESUNFX19fVFhDID0gQENPRElDRQ0KICBBTkQNCiAgTURMX0NOVF9DVk9DLkFUVElWT19fX1NORyA9IDENCiAgQU5EDQogIE1ETF9DTlRfQ01WQy5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBNRExfQ05UX0NHUlUuQVRUSVZPX19fU05HID0gMQ==";
				}
			}

			/// <summary>
			/// The code parameter defaults to DBNull.Value. Its name must match the command-text
			/// placeholder, because SqlClient matches parameters by name, not by position.
			/// </summary>
			[PartNumber("RN2396LD")]
[ParameterBinding("Codice")]
			public SqlParameter INPUT_CODICE = new SqlParameter ("@CODICE",DBNull.Value) { Direction= ParameterDirection.Input};
		}
	}
