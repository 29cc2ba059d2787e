using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-LISTRISORSESESSIONE__ __Seleziona gli FPTR delle risorse di una Sessione di invii__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-LISTRISORSESESSIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona gli FPTR delle risorse di una Sessione di invii")]
	public class LISTRISORSESESSIONE : SqlQueryBase
	{
		[PartNumber("QN0396JD")]
		[ParameterBinding("Id Sessione di invii")]
		public SqlParameter INPUT_ID_SESSIONE = new SqlParameter("@ID_SESSIONE", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns three aliased columns: ID_FPTR, ID_FILE and NOME_FILE. Readers should use
		/// these alias names rather than the underlying column names.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Un campo: SYS_DMS_FPTR.ID_RGD AS ID_FPTR
			//	- Un campo: SYS_DMS_FILE.ID_RGD AS ID_FILE
			//	- Un campo: SYS_DMS_FILE.NOME_TXG AS NOME_FILE
			//	Ha un parametro: "@ID_SESSIONE INT"
				return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUi5JRF9fX19fX19SR0QgQVMgSURfRlBUUiwNCiAgU1lTX0RNU19GSUxFLklEX19fX19fX1JHRCBBUyBJRF9GSUxFLA0KICBTWVNfRE1TX0ZJTEUuTk9NRV9fX19fVFhHIEFTIE5PTUVfRklMRQ0KICANCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEID0gU1lTX0RNU19GUFRSLklERklMRV9fX1VJRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9TRVNTSU9ORQ0KICBBTkQNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdSSVNTJw==";
			}
		}
	} //End class
} //End namespace
