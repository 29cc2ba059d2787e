/*
 * Declares a query whose SQL is stored as one encoded constant and which takes two input
 * parameters, @CONTID and @MEZZO. Both start as DBNull, so any parameter a caller leaves unset
 * reaches the database as NULL.
 */
using System.Data.SqlClient;
using System;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
	/// <summary>
	/// VERIFICAALMENOUNCONTATTO - Restituisce true se la scheda anagrafica ha almeno un contatto
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-VERIFICAALMENOUNCONTATTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce true se la scheda anagrafica ha almeno un contatto")]
	public class VERIFICAALMENOUNCONTATTO : SqlQueryBase
	{
		/// <summary>
		/// The property returns one fixed encoded string, so the query text never varies with the
		/// parameter values.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ09VTlQoMSkpIEFTIEVTSVNURV9DT05UQVRUTw0KRlJPTQ0KTURMX1NFR19DT05UDQpJTk5FUiBKT0lODQpTWVNfU0VDX1JFQ08gT04gTURMX1NFR19DT05ULklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCk1ETF9EREJfQ05UVCBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gTURMX0REQl9DTlRULklEUkVDT1JEX1VJRA0KSU5ORVIgSk9JTg0KTURMX0REQl9UQ09OIE9OIE1ETF9EREJfQ05UVC5JRFRDT05fX19VSUQgPSBNRExfRERCX1RDT04uSURfX19fX19fUkdEDQpXSEVSRQ0KQ09BTEVTQ0UoQE1FWlpPLCBNRExfRERCX1RDT04uTUVaWk9fX19fVFhDKQlMSUtFICclJyArIE1ETF9EREJfVENPTi5NRVpaT19fX19UWEMgKyAnJScNCkFORA0KTURMX1NFR19DT05ULklEX19fX19fX1JHRCA9IEBDT05USUQ=";
			}
		}

		// Vettore dei parametri di input

		/// <summary>
		/// Id del contatto
		/// </summary>
		[PartNumber("YN5396PD")]
		[ParameterBinding("Id del contatto")]
		public SqlParameter INPUT_CONTID = new SqlParameter("@CONTID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		/// <summary>
		/// Its binding label says that a null value covers every contact type. That makes the
		/// DBNull default meaningful here, not just a missing value. A caller who wants to restrict
		/// the check sets Value to a specific code.
		/// </summary>
		[PartNumber("YN6396PD")]
		[ParameterBinding("Codice del mezzo del tipo contatto (se nulla li considera tutti)")]
		public SqlParameter INPUT_MEZZO = new SqlParameter("@MEZZO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
