using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Text;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// Seleziona le comunicazioni massive inviate a un Contatto (report dei dati personali, CONT.GeneraReportPrivacyDatiPersonaliPdf).
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-REPORT_CONT_DATIPERS_COMUNMASS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le comunicazioni massive inviate a un Contatto")]
    public class REPORT_CONT_DATIPERS_COMUNMASS : SqlQueryBase
	{
		/// <summary>
		/// The mass mailings sent to contact @ID_CONTATTO (MDL_EML_INVI with its session's subject and date), by date. Base64 of the UTF-8 text, as the driver reads it.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(
					"SELECT SESS.OGGETTO__TXG, SESS.DATASPED_DTC, INVI.DESTMAIL_EML, INVI.SUCCESS__SNG, INVI.FALLITO__SNG " +
					"FROM MDL_EML_INVI INVI INNER JOIN MDL_EML_SESS SESS ON SESS.ID_______RGD = INVI.IDSESS___UID " +
					"WHERE INVI.IDCONT___UID = @ID_CONTATTO ORDER BY SESS.DATASPED_DTC"));
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
