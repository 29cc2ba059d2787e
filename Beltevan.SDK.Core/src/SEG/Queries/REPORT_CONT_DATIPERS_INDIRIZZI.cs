using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Text;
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
		/// The addresses of contact @ID_CONTATTO (MDL_DDB_INDI) in their order. Base64 of the UTF-8 text, as the driver reads it.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(
					"SELECT INDI.DESCRIZ__TXG, INDI.VIAPIAZZ_IND, INDI.CAP______CAP, INDI.COMUNE___CIT, INDI.PROVINC__TXC, INDI.REGIONE__TXC, INDI.NAZIONE__NZE, INDI.STATO____NZE " +
					"FROM MDL_DDB_INDI INDI WHERE INDI.IDRECORD_UID = @ID_CONTATTO ORDER BY INDI.INDICE___ING"));
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
