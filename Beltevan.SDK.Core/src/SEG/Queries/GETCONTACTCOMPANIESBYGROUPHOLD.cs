/*
 * Declares a query whose SQL text is held as one encoded constant and which takes two input
 * parameters, @ID_CONTATTO and @ID_GRUPPO. The class keeps no state beyond these two public
 * SqlParameter fields. Both fields are created with DBNull values, so a caller that never assigns
 * one sends database NULL for it.
 */
using System.Data.SqlClient;
using System;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
	/// <summary>
	/// GETCONTACTCOMPANIESBYGROUPHOLD - Seleziona le Aziende in cui lavora un determinato dipendente e che appartengono ad uno specifico gruppo includendo le partecipate
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETCONTACTCOMPANIESBYGROUPHOLD")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Aziende in cui lavora un determinato dipendente e che appartengono ad uno specifico gruppo includendo le partecipate")]
	public class GETCONTACTCOMPANIESBYGROUPHOLD : SqlQueryBase
	{
		/// <summary>
		/// The overridden text is not readable SQL, so changing the query means replacing the whole
		/// encoded value rather than editing text in place.
		/// </summary>
		public override string QueryText
		{
			get
			{
				// Returns the same constant on every call and builds nothing from the field
				// values, so inputs can only travel through the parameter fields.
				return "U0VMRUNUDQogIE1ETF9TRUdfQ09OVC4qDQpGUk9NDQogIE1ETF9TRUdfQ09OVA0KSU5ORVIgSk9JTg0KICBNRExfU0VHX1JBUFAgT04gTURMX1NFR19DT05ULklEX19fX19fX1JHRCA9IE1ETF9TRUdfUkFQUC5JREFaSUVORF9VSUQNCklOTkVSIEpPSU4NCiAgTURMX1NFR19DTkdSIE9OIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPSBNRExfU0VHX0NOR1IuQ09OVElEX19fVUlEDQpXSEVSRQ0KICBNRExfU0VHX1JBUFAuSURQUklWQVRfVUlEID0gQElEX0NPTlRBVFRPDQogIEFORA0KICBNRExfU0VHX0NOR1IuR1JVUElEX19fVUlEID0gQElEX0dSVVBQTw0KDQpVTklPTg0KDQpTRUxFQ1QNCiAgTURMX1NFR19DT05UX0NPTlRST0xMQVRFLioNCkZST00NCiAgTURMX1NFR19DT05UIE1ETF9TRUdfQ09OVF9DT05UUk9MTEFURQ0KSU5ORVIgSk9JTg0KICBNRExfU0VHX0hPTEQgT04gTURMX1NFR19DT05UX0NPTlRST0xMQVRFLklEX19fX19fX1JHRCA9IE1ETF9TRUdfSE9MRC5JREFaUEFSVF9VSUQNCklOTkVSIEpPSU4NCiAgTURMX1NFR19DT05UIE1ETF9TRUdfQ09OVF9IT0xESU5HIE9OIE1ETF9TRUdfSE9MRC5JREFaSE9MRF9VSUQgPSBNRExfU0VHX0NPTlRfSE9MRElORy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4gDQogIE1ETF9TRUdfUkFQUCBPTiBNRExfU0VHX0NPTlRfQ09OVFJPTExBVEUuSURfX19fX19fUkdEID0gTURMX1NFR19SQVBQLklEQVpJRU5EX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfU0VHX0NOR1IgT04gTURMX1NFR19DT05UX0hPTERJTkcuSURfX19fX19fUkdEID0gTURMX1NFR19DTkdSLkNPTlRJRF9fX1VJRA0KV0hFUkUNCiAgTURMX1NFR19SQVBQLklEUFJJVkFUX1VJRCA9IEBJRF9DT05UQVRUTw0KICBBTkQNCiAgTURMX1NFR19DTkdSLkdSVVBJRF9fX1VJRCA9IEBJRF9HUlVQUE8NCg0KT1JERVIgQlkNCiAgTURMX1NFR19DT05ULkFaTkROT01FX0ROTQ==";
			}
		}

		// Vettore dei parametri di input
		[PartNumber("LN7396RD")]
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		[PartNumber("LN8396RD")]
		[ParameterBinding("Id Gruppo")]
		public SqlParameter INPUT_ID_GRUPPO = new SqlParameter("@ID_GRUPPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
