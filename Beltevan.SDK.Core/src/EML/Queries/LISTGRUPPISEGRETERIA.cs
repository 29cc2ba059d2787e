using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-LISTGRUPPISEGRETERIA__ __Seleziona Gruppi di contatti non legati ad una specifica regola__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-LISTGRUPPISEGRETERIA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona Gruppi di contatti non legati ad una specifica regola")]
	public class LISTGRUPPISEGRETERIA : SqlQueryBase
	{
		[PartNumber("PN8396JD")]
		[ParameterBinding("Id Regola")]
		public SqlParameter INPUT_ID_REGOLA = new SqlParameter("@ID_REGOLA", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns all columns of the contact-group table. Re-encode the literal whole after
		/// edits and keep the field list above accurate.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "MDL_SEG_GRUP"
			//	Ha un parametro: "@ID_REGOLA INT"
				return @"U0VMRUNUICANCiAgTURMX1NFR19HUlVQLioNCg0KRlJPTQ0KICBNRExfU0VHX0dSVVANCldIRVJFDQogTURMX1NFR19HUlVQLklEX19fX19fX1JHRCBOT1QgSU4gKA0KICAgU0VMRUNUDQogICAgIE1ETF9FTUxfQ0dSVS5JREdSVVBQT19VSUQNCiAgIEZST00NCiAgICAgTURMX0VNTF9DR1JVDQogICBXSEVSRQ0KICAgICBNRExfRU1MX0NHUlUuSURSRUdPTEFfVUlEID0gQElEX1JFR09MQQ0KICk=";
			}
		}
	} //End class
} //End namespace
