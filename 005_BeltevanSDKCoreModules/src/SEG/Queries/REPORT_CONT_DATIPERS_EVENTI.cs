using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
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
		/// Plain SQL taking the contact as a parameter.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return
					"SELECT PRTC.* FROM MDL_AGE_PRTC PRTC WHERE PRTC.IDCONT___UID = @ID_CONTATTO";
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
