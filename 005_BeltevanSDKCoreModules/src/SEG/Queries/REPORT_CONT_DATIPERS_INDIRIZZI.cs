using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// Seleziona gli indirizzi di un Contatto (report dei dati personali, CONT.GeneraReportPrivacyDatiPersonaliPdf).
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-REPORT_CONT_DATIPERS_INDIRIZZI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli indirizzi di un Contatto")]
    public class REPORT_CONT_DATIPERS_INDIRIZZI : SqlQueryBase
	{
		/// <summary>
		/// Plain SQL taking the contact as a parameter.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return
					"SELECT INDI.* FROM MDL_DDB_INDI INDI WHERE INDI.IDRECORD_UID = @ID_CONTATTO ORDER BY INDI.INDICE___ING";
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
