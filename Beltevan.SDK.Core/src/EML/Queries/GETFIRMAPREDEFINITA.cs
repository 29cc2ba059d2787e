using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETFIRMAPREDEFINITA__ __Verifica l'esistenza di una Firma predefinita pubblica o di proprietà dell'utente__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETFIRMAPREDEFINITA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Verifica l'esistenza di una Firma predefinita pubblica o di proprietà dell'utente")]
	public class GETFIRMAPREDEFINITA : SqlQueryBase
	{
		/// <summary>
		/// If this is never assigned, the parameter goes to the server as SQL NULL, because
		/// DBNull.Value is its initial value. The parameter name must match the one the query text
		/// expects.
		/// </summary>
		[PartNumber("NN1396JD")]
		[ParameterBinding("Id Owner")]
		public SqlParameter INPUT_ID_OWNER = new SqlParameter("@ID_OWNER", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// The text is returned as an encoded literal, so any change must be re-encoded as a whole.
		/// The inline list of returned fields is the only readable description of it.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Un campo: MDL_EML_SIGN.ID_RGD
			//	Ha un parametro: "@ID_OWNER INT"
				return @"U0VMRUNUDQogIE1ETF9FTUxfU0lHTi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfRU1MX1NJR04NCldIRVJFDQogIChNRExfRU1MX1NJR04uUFVCQkxJQ0FfU05HID0gMSBPUiBNRExfRU1MX1NJR04uT1dORVJfX19fT1dOID0gQElEX09XTkVSKQ0KICBBTkQNCiAgTURMX0VNTF9TSUdOLlBSRURFRklOX1NORyA9IDE=";
			}
		}
	} //End class
} //End namespace
