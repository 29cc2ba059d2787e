using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETPUNTATORIALLEGATISESSIONE__ __Seleziona gli FPTR degli allegati di una Sessione di invii__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETPUNTATORIALLEGATISESSIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona gli FPTR degli allegati di una Sessione di invii")]
	public class GETPUNTATORIALLEGATISESSIONE : SqlQueryBase
	{
		/// <summary>
		/// The same parameter name is used in GETPUNTATORIRISORSESESSIONE. If left unset,
		/// DBNull.Value sends SQL NULL, and the name must match the literal.
		/// </summary>
		[PartNumber("PN0396JD")]
		[ParameterBinding("Id Sessione di invii")]
		public SqlParameter INPUT_IDSESS___UID = new SqlParameter("@IDSESS___UID", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns all columns of the file-pointer table. The literal differs from the
		/// resource variant only inside its encoded text, so edit each one separately.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "SYS_DMS_FPTR"
			//	Ha un parametro: "@IDSESS___UID INT"
				return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQpGUk9NDQogIE1ETF9FTUxfU0VTUw0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZQVFIgT04gTURMX0VNTF9TRVNTLklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBUUi5JREVOVElUWV9VSUQgQU5EIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQUxTUycNCldIRVJFDQogIE1ETF9FTUxfU0VTUy5JRF9fX19fX19SR0QgPSBASURTRVNTX19fVUlE";
			}
		}
	} //End class
} //End namespace
