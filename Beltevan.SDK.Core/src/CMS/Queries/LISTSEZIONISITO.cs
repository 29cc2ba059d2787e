/*
 * Subclasses SqlQueryBase with one input parameter and a fixed command string. The parameter field
 * is the only per-call input, and QueryText supplies the text it is sent with; the text does not
 * embed the value.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTSEZIONISITO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Sezioni di un sito ordinate per posizione")]
	public class LISTSEZIONISITO : SqlQueryBase
	{
		
		#region INPUT Parameters

		/// <summary>
		/// Initialised to DBNull.Value, so it is sent as SQL NULL until set. Each instance owns a
		/// separate SqlParameter, so setting one instance's value leaves others unchanged.
		/// </summary>
		[PartNumber("FN8396LD")]
		[ParameterBinding("Id Sito web")]
		public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters



		#endregion
		
		
		#region Metodi sovrascritti
		
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUICANCiAgTURMX0NNU19TRVpOLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ01TX1NFWk4NCklOTkVSIEpPSU4NCiAgTURMX0NNU19URU1QIE9OIE1ETF9DTVNfVEVNUC5JRF9fX19fX19SR0QgPSBNRExfQ01TX1NFWk4uSURURU1QTF9fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfU0lUVyBPTiBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gTURMX0NNU19URU1QLklEU0lUV0VCX1VJRA0KV0hFUkUNCiAgTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IEBJRF9TSVRPDQpPUkRFUiBCWQ0KICBNRExfQ01TX1NFWk4uUE9TSVpJT05fSU5HIEFTQw==";
			}
		}
		
		#endregion
	}
}
