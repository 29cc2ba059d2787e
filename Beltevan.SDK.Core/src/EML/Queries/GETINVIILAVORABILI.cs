using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETINVIILAVORABILI__ __Seleziona i primi 10 invii lavorabili ordinati per priorità e data spedizione della Sessione__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETINVIILAVORABILI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona i primi 10 invii lavorabili ordinati per priorità e data spedizione della Sessione")]
	public class GETINVIILAVORABILI : SqlQueryBase
	{
		/// <summary>
		/// This query declares no parameters, so nothing here narrows the rows to one session. The
		/// encoded literal must be replaced whole, and the field list above kept in step with it.
		/// </summary>
		public override string QueryText
		{
			// The returned rows keep all columns of the table named above. Code that reads them by
			// column name depends on that table's current shape.
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "MDL_EML_INVI"
				return @"U0VMRUNUIFRPUCgxMCkNCiAgTURMX0VNTF9JTlZJLiogDQogIA0KRlJPTQ0KICBNRExfRU1MX0lOVkkNCklOTkVSIEpPSU4NCiAgTURMX0VNTF9TRVNTIE9OIE1ETF9FTUxfSU5WSS5JRFNFU1NfX19VSUQgPSBNRExfRU1MX1NFU1MuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfRU1MX0lOVkkuTEFWT1JBVE9fU05HID0gMA0KICBBTkQNCiAgTURMX0VNTF9JTlZJLkZBTExJVE9fX1NORyA9IDANCiAgQU5EDQogIC0tTk9UIE1ETF9FTUxfU0VTUy5EQVRBU1BFRF9EVEMgSVMgTlVMTA0KICBEQVRFRElGRihkYXksIE1ETF9FTUxfU0VTUy5EQVRBU1BFRF9EVEMsIEdFVERBVEUoKSkgPD0gNw0KICBBTkQNCiAgR0VUREFURSgpID4gTURMX0VNTF9TRVNTLkRBVEFTUEVEX0RUQw0KICBBTkQNCiAgTURMX0VNTF9JTlZJLkVTQ1BSSV9fX1NORyA9IDANCk9SREVSIEJZDQogIE1ETF9FTUxfU0VTUy5QUklPUklUQV9OTUMgREVTQywNCiAgTURMX0VNTF9TRVNTLkRBVEFTUEVEX0RUQw==";
			}
		}
	} //End class
} //End namespace
