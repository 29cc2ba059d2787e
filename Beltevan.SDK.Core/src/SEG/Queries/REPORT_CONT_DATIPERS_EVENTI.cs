using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Text;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// Seleziona le iscrizioni agli eventi di un Contatto (report dei dati personali, CONT.GeneraReportPrivacyDatiPersonaliPdf).
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-REPORT_CONT_DATIPERS_EVENTI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le iscrizioni agli eventi di un Contatto")]
    public class REPORT_CONT_DATIPERS_EVENTI : SqlQueryBase
	{
		/// <summary>
		/// The participations of contact @ID_CONTATTO in appointments (MDL_AGE_PRTC, with the appointment's title, dates and town), by
		/// appointment start. Base64 of the UTF-8 text, as the driver reads it.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(
					"SELECT APPU.TITOLO___TXG, APPU.DATAINIZ_DTC, APPU.DATAFINE_DTC, APPU.CITTA____CIT, " +
					"PRTC.COGNOME__COG, PRTC.NOME_____NOM, PRTC.EMAIL____EML, PRTC.TELEFONO_TEL, PRTC.FAX______FAX, PRTC.AREA_____TXG, PRTC.FUNZIONE_TXG, PRTC.RUOLO____TXG, " +
					"PRTC.DATAVRFC_DTC, PRTC.DATAANNU_DTC " +
					"FROM MDL_AGE_PRTC PRTC " +
					"LEFT OUTER JOIN MDL_AGE_APIS APIS ON APIS.ID_______RGD = PRTC.IDAPIS___UID " +
					"LEFT OUTER JOIN MDL_AGE_APPU APPU ON APPU.ID_______RGD = APIS.IDAPPUNT_UID " +
					"WHERE PRTC.IDCONT___UID = @ID_CONTATTO ORDER BY APPU.DATAINIZ_DTC"));
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
