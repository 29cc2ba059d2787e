using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-LISTCOMMISSIONIORGANI__ __Seleziona le Commissioni che non sono legate ad una determinata regola__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-LISTCOMMISSIONIORGANI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona le Commissioni che non sono legate ad una determinata regola")]
	public class LISTCOMMISSIONIORGANI : SqlQueryBase
	{
		/// <summary>
		/// This is a rule id. If left unset, DBNull.Value sends SQL NULL. LISTGRUPPISEGRETERIA uses
		/// the same name, so the same rule value can be passed to both.
		/// </summary>
		[PartNumber("PN4396JD")]
		[ParameterBinding("Id Regola")]
		public SqlParameter INPUT_ID_REGOLA = new SqlParameter("@ID_REGOLA", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns all columns of the committee table. Re-encode the literal as a whole after
		/// any change, and keep the field list in step with it.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "MDL_ORG_COMM"
			//	Ha un parametro: "@ID_REGOLA INT"
				return @"U0VMRUNUICANCiAgTURMX09SR19DT01NLioNCg0KRlJPTQ0KICBNRExfT1JHX0NPTU0NCldIRVJFDQogTURMX09SR19DT01NLklEX19fX19fX1JHRCBOT1QgSU4gKA0KICAgU0VMRUNUDQogICAgIE1ETF9FTUxfQ09SRy5JRENPTU1JU19VSUQNCiAgIEZST00NCiAgICAgTURMX0VNTF9DT1JHDQogICBXSEVSRQ0KICAgICBNRExfRU1MX0NPUkcuSURSRUdPTEFfVUlEID0gQElEX1JFR09MQQ0KICkNCiBPUkRFUiBCWQ0KICAgTURMX09SR19DT01NLk5PTUVfX19fX1RYRw==";
			}
		}
	} //End class
} //End namespace
