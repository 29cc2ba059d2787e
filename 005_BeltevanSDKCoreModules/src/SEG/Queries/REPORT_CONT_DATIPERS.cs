using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// Seleziona i dati di base di un Contatto (report dei dati personali, CONT.GeneraReportPrivacyDatiPersonaliPdf).
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-REPORT_CONT_DATIPERS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i dati di base di un Contatto")]
    public class REPORT_CONT_DATIPERS : SqlQueryBase
	{
		/// <summary>
		/// Plain SQL taking the contact as a parameter.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return
					"SELECT CONT.* FROM MDL_SEG_CONT CONT WHERE CONT.ID_______RGD = @ID_CONTATTO";
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
