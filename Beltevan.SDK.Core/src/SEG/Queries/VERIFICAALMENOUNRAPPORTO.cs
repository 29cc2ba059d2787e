using System.Data.SqlClient;
using System;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
	/// <summary>
	/// VERIFICAALMENOUNRAPPORTO - Restituisce true se la scheda anagrafica contiene almeno un rapporto di lavoro
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-VERIFICAALMENOUNRAPPORTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce true se la scheda anagrafica contiene almeno un rapporto di lavoro")]
	public class VERIFICAALMENOUNRAPPORTO : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// Encoded query text. It is a scalar check keyed only by @CONTID, so the parameter
				// name below must match the text exactly.
				return "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ09VTlQoMSkpIEFTIEVTSVNURV9SQVBQT1JUTw0KRlJPTQ0KTURMX1NFR19DT05UDQpJTk5FUiBKT0lODQpNRExfU0VHX1JBUFAgT04gKA0KICAgICAgICAgICAgICAgICAgIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPSBNRExfU0VHX1JBUFAuSURBWklFTkRfVUlEDQogICAgICAgICAgICAgICAgICAgT1INCgkJCQkgICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gTURMX1NFR19SQVBQLklEUFJJVkFUX1VJRA0KCQkJCSkNCldIRVJFDQpNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gQENPTlRJRA==";
			}
		}

		// Vettore dei parametri di input

		/// <summary>
		/// Id del contatto
		/// </summary>
		[PartNumber("YN8396PD")]
		[ParameterBinding("Id del contatto")]
		public SqlParameter INPUT_CONTID = new SqlParameter("@CONTID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
	}
}
