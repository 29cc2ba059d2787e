using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Text;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// Seleziona i protocolli nei quali un Contatto è mittente o destinatario (report dei dati personali, CONT.GeneraReportPrivacyDatiPersonaliPdf).
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-REPORT_CONT_DATIPERS_PROTOCOLL")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i protocolli nei quali un Contatto è mittente o destinatario")]
    public class REPORT_CONT_DATIPERS_PROTOCOLL : SqlQueryBase
	{
		/// <summary>
		/// The protocol entries where contact @ID_CONTATTO is sender or recipient (MDL_SEG_PROT, MDL_SEG_PRDS), by date. Base64 of the UTF-8 text, as the driver reads it.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(
					"SELECT PROT.PROTNUME_ING, PROT.PROTDATA_DTR, PROT.PROTTIPO_TXC, PROT.DOCOGGET_TXG, PROT.DOCDATA__DTC " +
					"FROM MDL_SEG_PROT PROT " +
					"WHERE PROT.ENTCONID_UID = @ID_CONTATTO " +
					"OR PROT.ID_______RGD IN (SELECT PRDS.PROTID___UID FROM MDL_SEG_PRDS PRDS WHERE PRDS.DESCONID_UID = @ID_CONTATTO) " +
					"ORDER BY PROT.PROTDATA_DTR"));
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
