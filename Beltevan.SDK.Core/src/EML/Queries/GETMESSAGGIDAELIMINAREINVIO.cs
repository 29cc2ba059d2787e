using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETMESSAGGIDAELIMINAREINVIO__ __Seleziona i messaggi legati ad un invio che non hanno stato__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETMESSAGGIDAELIMINAREINVIO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona i messaggi legati ad un invio che non hanno stato")]
	public class GETMESSAGGIDAELIMINAREINVIO : SqlQueryBase
	{
		[PartNumber("ON5396JD")]
		[ParameterBinding("Id Invio")]
		public SqlParameter INPUT_ID_INVIO = new SqlParameter("@ID_INVIO", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns all columns of the message table for the one send identified by the
		/// parameter. The literal must be re-encoded whole after any edit.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "SYS_SMT_MESS"
			//	Ha un parametro: "@ID_INVIO INT"
				return @"U0VMRUNUDQogIFNZU19TTVRfTUVTUy4qDQoNCkZST00NCiAgU1lTX1NNVF9NRVNTIA0KSU5ORVIgSk9JTiANCiAgTURMX0VNTF9JTlZJIE9OIFNZU19TTVRfTUVTUy5JREVOVElUWV9VSUQgPSBNRExfRU1MX0lOVkkuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfRU1MX0lOVkkuSURfX19fX19fUkdEID0gQElEX0lOVklPDQogIEFORA0KICBTWVNfU01UX01FU1MuU1RBVE9fX19fVFhDIElTIE5VTEw=";
			}
		}
	} //End class
} //End namespace
