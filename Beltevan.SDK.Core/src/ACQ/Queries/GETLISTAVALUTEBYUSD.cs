/*
 * Holds a query that takes no inputs. The QueryText override returns a fixed literal, and the
 * class declares no parameter fields.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLISTAVALUTEBYUSD")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di tutte le Valute ordinate per nome partendo dal dollaro americano")]
	public class GETLISTAVALUTEBYUSD : SqlQueryBase
	{
		
			/// <summary>
			/// The literal is constant, so the returned text never depends on caller state or on
			/// any instance field.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUICogDQpGUk9NIA0KICBNRExfQ05UX1ZBTFUNCk9SREVSIEJZIA0KICBDQVNFIA0KICAgIFdIRU4gQ09ESUNFX19fVFhDID0gJ1VTRCcgDQogICAgVEhFTiAnXycgDQogICAgRUxTRSBOT01FX19fX19UWEcgDQogIEVORA==";
				}
			}
	}
}
