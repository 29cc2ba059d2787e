using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETMODELLOPREDEFINITOFORM__ __Verifica l'esistenza di un Modello predefinito che sia pubblico o di proprietà dell'utente__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETMODELLOPREDEFINITOFORM")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Verifica l'esistenza di un Modello predefinito che sia pubblico o di proprietà dell'utente")]
	public class GETMODELLOPREDEFINITOFORM : SqlQueryBase
	{
		/// <summary>
		/// If left unset, DBNull.Value sends SQL NULL. This name is identical to the one in
		/// GETMODELLOPREDEFINITO, so the same owner value can be passed to both.
		/// </summary>
		[PartNumber("NN3396JD")]
		[ParameterBinding("Id Owner")]
		public SqlParameter INPUT_ID_OWNER = new SqlParameter("@ID_OWNER", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns the id, subject and body in the order listed above. Callers reading by
		/// ordinal depend on that order, so re-encode the literal whole if it changes.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Un campo: MDL_EML_MODL.ID_RGD
			//	- Un campo: MDL_EML_MODL.OGGETTO_TXG
			//	- Un campo: MDL_EML_MODL.TESTO___TXX
			//	Ha un parametro: "@ID_OWNER INT"
				return @"U0VMRUNUDQogIE1ETF9FTUxfTU9ETC5JRF9fX19fX19SR0QsDQogIE1ETF9FTUxfTU9ETC5PR0dFVFRPX19UWEcsDQogIE1ETF9FTUxfTU9ETC5URVNUT19fX19UWFgNCg0KRlJPTQ0KICBNRExfRU1MX01PREwNCldIRVJFDQogIChNRExfRU1MX01PREwuUFVCQkxJQ09fU05HID0gMSBPUiBNRExfRU1MX01PREwuT1dORVJfX19fT1dOID0gQElEX09XTkVSKQ0KICBBTkQNCiAgTURMX0VNTF9NT0RMLlBSRURFRklOX1NORyA9IDE=";
			}
		}
	} //End class
} //End namespace
