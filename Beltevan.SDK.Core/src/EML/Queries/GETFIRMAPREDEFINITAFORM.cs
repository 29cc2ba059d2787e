using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETFIRMAPREDEFINITAFORM__ __Verifica l'esistenza di una firma predefinita pubblica o di proprietà dell'utente__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETFIRMAPREDEFINITAFORM")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Verifica l'esistenza di una firma predefinita pubblica o di proprietà dell'utente")]
	public class GETFIRMAPREDEFINITAFORM : SqlQueryBase
	{
		/// <summary>
		/// If this is left unset, DBNull.Value sends SQL NULL. Each query instance holds its own
		/// parameter object, so set it on the instance that will run.
		/// </summary>
		[PartNumber("NN8396JD")]
		[ParameterBinding("Id Owner")]
		public SqlParameter INPUT_ID_OWNER = new SqlParameter("@ID_OWNER", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns three fields, while GETFIRMAPREDEFINITA returns only the id. The literal
		/// must be kept consistent with the field list above and re-encoded entirely when edited.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Un campo: MDL_EML_SIGN.ID_RGD
			//	- Un campo: MDL_EML_SIGN.MITTENTE_TXG
			//	- Un campo: MDL_EML_SIGN.TESTO___TXX
			//	Ha un parametro: "@ID_OWNER INT"
				return @"U0VMRUNUDQogIE1ETF9FTUxfU0lHTi5JRF9fX19fX19SR0QsDQogIE1ETF9FTUxfU0lHTi5NSVRURU5URV9UWEcsDQogIE1ETF9FTUxfU0lHTi5URVNUT19fX19UWFgNCg0KRlJPTQ0KICBNRExfRU1MX1NJR04NCldIRVJFDQogIChNRExfRU1MX1NJR04uUFVCQkxJQ0FfU05HID0gMSBPUiBNRExfRU1MX1NJR04uT1dORVJfX19fT1dOID0gQElEX09XTkVSKQ0KICBBTkQNCiAgTURMX0VNTF9TSUdOLlBSRURFRklOX1NORyA9IDE=";
			}
		}
	} //End class
} //End namespace
