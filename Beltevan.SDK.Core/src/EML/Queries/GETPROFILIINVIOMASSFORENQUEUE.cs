using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETPROFILIINVIOMASSFORENQUEUE__ __Seleziona i Profili di Sessioni di invio in base ad un range di priorità__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETPROFILIINVIOMASSFORENQUEUE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona i Profili di Sessioni di invio in base ad un range di priorità")]
	public class GETPROFILIINVIOMASSFORENQUEUE : SqlQueryBase
	{
		/// <summary>
		/// This is the lower bound of the priority range. Both bounds default to DBNull.Value, so
		/// leaving either one unset sends SQL NULL for that bound.
		/// </summary>
		[PartNumber("ON7396JD")]
		[ParameterBinding("Priorità start")]
		public SqlParameter INPUT_PRIORITA_START = new SqlParameter("@PRIORITA_START", DBNull.Value) { Direction = ParameterDirection.Input };
		[PartNumber("ON8396JD")]
		[ParameterBinding("Priorità end")]
		public SqlParameter INPUT_PRIORITA_END = new SqlParameter("@PRIORITA_END", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// The field list says both parameters are INT. Assigning non-integer values may fail or
		/// convert on the server, so pass integers.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "MDL_EML_PSES"
			//	Ha due parametri:
			//		"@PRIORITA_START INT"
			//		"@PRIORITA_END INT"
				return @"U0VMRUNUDQogIE1ETF9FTUxfUFNFUy4qDQoNCkZST00NCiAgTURMX0VNTF9QU0VTDQpXSEVSRQ0KICBNRExfRU1MX1BTRVMuQVRUSVZPX19fU05HID0gMQ0KICBBTkQNCiAgTURMX0VNTF9QU0VTLlBSSU9SSVRBX0lORyBCRVRXRUVOIA0KICBAUFJJT1JJVEFfU1RBUlQgDQogIEFORCANCiAgQFBSSU9SSVRBX0VORA0KT1JERVIgQlkNCiAgTURMX0VNTF9QU0VTLlBSSU9SSVRBX0lORyBERVND";
			}
		}
	} //End class
} //End namespace
