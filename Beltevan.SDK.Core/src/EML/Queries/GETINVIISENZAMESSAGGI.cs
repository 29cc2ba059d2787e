using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-GETINVIISENZAMESSAGGI__ __Seleziona gli invii di una Sessione a cui non corrispondono messaggi__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETINVIISENZAMESSAGGI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona gli invii di una Sessione a cui non corrispondono messaggi")]
	public class GETINVIISENZAMESSAGGI : SqlQueryBase
	{
		/// <summary>
		/// The name is shared exactly with CONTAINVIICONMESSAGGI and the session-pointer queries,
		/// so keep them aligned. If left unset, DBNull.Value sends SQL NULL.
		/// </summary>
		[PartNumber("ON3396JD")]
		[ParameterBinding("Id Sessione di invii")]
		public SqlParameter INPUT_IDSESS___UID = new SqlParameter("@IDSESS___UID", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns every column of the send table. The encoded literal must be replaced whole
		/// when edited, and the field list above updated along with it.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "MDL_EML_INVI"
			//	Ha un parametro: "@IDSESS___UID INT"
				return @"U0VMRUNUDQogIE1ETF9FTUxfSU5WSS4qIA0KDQpGUk9NDQogIE1ETF9FTUxfSU5WSSANCkxFRlQgT1VURVIgSk9JTiANCiAgU1lTX1NNVF9NRVNTIE9OIFNZU19TTVRfTUVTUy5JREVOVElUWV9VSUQgPSBNRExfRU1MX0lOVkkuSURfX19fX19fUkdEDQpXSEVSRQ0KICAoU1lTX1NNVF9NRVNTLklEX19fX19fX1JHRCBJUyBOVUxMDQogIE9SDQogIFNZU19TTVRfTUVTUy5TVEFUT19fX19UWEMgSVMgTlVMTCkNCiAgQU5EDQogIE1ETF9FTUxfSU5WSS5JRFNFU1NfX19VSUQgPSBASURTRVNTX19fVUlEDQpPUkRFUiBCWQ0KICBERVNUTUFJTF9FTUw=";
			}
		}
	} //End class
} //End namespace
