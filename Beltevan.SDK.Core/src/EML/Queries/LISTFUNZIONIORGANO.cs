using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.EML.Queries
{
	/// <summary>
	/// <para>Classe __TELNEREX-PRJ-ERP-EML-QRY-LISTFUNZIONIORGANO__ __Seleziona le Funzioni foglia di uno specifico Organo__.</para>
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-LISTFUNZIONIORGANO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona le Funzioni foglia di uno specifico Organo")]
	public class LISTFUNZIONIORGANO : SqlQueryBase
	{
		/// <summary>
		/// This is an organ id, distinct from the rule and session ids used elsewhere. If left
		/// unset, DBNull.Value sends SQL NULL.
		/// </summary>
		[PartNumber("PN6396JD")]
		[ParameterBinding("Id Organo")]
		public SqlParameter INPUT_ID_ORGANO = new SqlParameter("@ID_ORGANO", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// This returns all columns of the function table. The encoded literal must be replaced
		/// whole, with the listed parameter type kept INT.
		/// </summary>
		public override string QueryText
		{
			get {
			//	Restituisce:
			//	- Tutti i campi della tabella "MDL_ORG_FUNZ"
			//	Ha un parametro: "@ID_ORGANO INT"
				return @"U0VMRUNUICANCiAgTURMX09SR19GVU5aLioNCg0KRlJPTQ0KICBNRExfT1JHX0ZVTloNCldIRVJFDQogIE1ETF9PUkdfRlVOWi5GT0dMSUFfX19TTkcgPSAxDQogIEFORA0KICBNRExfT1JHX0ZVTlouSURPUkdBTk9fVUlEID0gQElEX09SR0FOTw==";
			}
		}
	} //End class
} //End namespace
