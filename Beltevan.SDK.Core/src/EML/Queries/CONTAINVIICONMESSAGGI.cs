using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-CONTAINVIICONMESSAGGI__ __Restituisce il numero di invii di una Sessione ai quali corrispondono messaggi__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-CONTAINVIICONMESSAGGI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Restituisce il numero di invii di una Sessione ai quali corrispondono messaggi")]
	public class CONTAINVIICONMESSAGGI : SqlQueryBase
	{
		[PartNumber("KN0396LD")]
		[ParameterBinding("Id Sessione di invii")]
		public SqlParameter INPUT_IDSESS___UID = new SqlParameter("@IDSESS___UID", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This yields a single count value. Callers should read it as a scalar, and an empty match
		/// still produces one row.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Un campo: COUNT(1) 
			//	Ha un parametro: "@IDSESS___UID INT"
				return @"U0VMRUNUDQogIENPVU5UKDEpDQpGUk9NDQogIE1ETF9FTUxfSU5WSSANCklOTkVSIEpPSU4gDQogIFNZU19TTVRfTUVTUyBPTiBTWVNfU01UX01FU1MuSURFTlRJVFlfVUlEID0gTURMX0VNTF9JTlZJLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTk9UIFNZU19TTVRfTUVTUy5TVEFUT19fX19UWEMgSVMgTlVMTA0KICBBTkQNCiAgTURMX0VNTF9JTlZJLklEU0VTU19fX1VJRCA9IEBJRFNFU1NfX19VSUQ=";
			}
		}
	} //End class
} //End namespace
