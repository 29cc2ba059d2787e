/*
 * Registers a read-only query whose text is a fixed encoded string. It declares no parameter
 * fields, so it runs with no input values.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETPERIODOANNOCORRENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Periodo per l'anno corrente")]
	public class GETPERIODOANNOCORRENTE : SqlQueryBase
	{
		/// <summary>
		/// The property always returns the same constant, so any change to the query means
		/// replacing the whole string.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUICogDQpGUk9NIA0KICBNRExfR0VTX0VQRVINCldIRVJFDQogIEdFVERBVEUoKSBCRVRXRUVOIERBVEFJTklaX0RUQyBBTkQgREFUQUZJTkVfRFRDDQogIEFORA0KICBEQVRFRElGRihEQVksIERBVEFJTklaX0RUQywgREFUQUZJTkVfRFRDKSBCRVRXRUVOIDM2NCBBTkQgMzY1";
			}
		}
	}
}
