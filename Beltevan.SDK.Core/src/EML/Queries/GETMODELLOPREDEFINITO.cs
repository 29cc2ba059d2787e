using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETMODELLOPREDEFINITO__ __Verifica l'esistenza di un Modello predefinito che sia pubblico o di proprietà dell'utente__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETMODELLOPREDEFINITO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Verifica l'esistenza di un Modello predefinito che sia pubblico o di proprietà dell'utente")]
	public class GETMODELLOPREDEFINITO : SqlQueryBase
	{
		/// <summary>
		/// Like the other owner-filtered queries, this defaults to DBNull.Value, so an unset owner
		/// reaches the server as SQL NULL. The name must match the query text.
		/// </summary>
		[PartNumber("ON0396JD")]
		[ParameterBinding("Id Owner")]
		public SqlParameter INPUT_ID_OWNER = new SqlParameter("@ID_OWNER", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// Only the id comes back. Use GETMODELLOPREDEFINITOFORM when subject and body are also
		/// needed. Keep the field list in step with the encoded literal.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Un campo: MDL_EML_MODL.ID_RGD
			//	Ha un parametro: "@ID_OWNER INT"
				return @"U0VMRUNUDQogIE1ETF9FTUxfTU9ETC5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfRU1MX01PREwNCldIRVJFDQogIChNRExfRU1MX01PREwuUFVCQkxJQ09fU05HID0gMSBPUiBNRExfRU1MX01PREwuT1dORVJfX19fT1dOID0gQElEX09XTkVSKQ0KICBBTkQNCiAgTURMX0VNTF9NT0RMLlBSRURFRklOX1NORyA9IDE=";
			}
		}
	} //End class
} //End namespace
