using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Text;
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
		/// The personal data kept on contact @ID_CONTATTO (MDL_SEG_CONT): name, birth, tax codes, addresses, phones, e-mails, web sites,
		/// bank accounts and notes, one row. Base64 of the UTF-8 text, as the driver reads it.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(
					"SELECT CONT.PERSTITL_TXG, CONT.PERSNOME_NOM, CONT.PERSCOGN_COG, CONT.PERSSESS_SEX, CONT.PERSDNAS_DTN, CONT.CODFISC__CFS, CONT.IVAPART__IVA, " +
					"CONT.INDIR1___IND, CONT.CAP1_____CAP, CONT.CITTA1___CIT, CONT.NAZIONE1_NZE, CONT.INDIR2___IND, CONT.CAP2_____CAP, CONT.CITTA2___CIT, CONT.NAZIONE2_NZE, " +
					"CONT.EMAIL1___EML, CONT.EMAIL2___EML, CONT.EMAIL3___EML, CONT.PEC______EML, CONT.TELEF1___TEL, CONT.TELEF2___TEL, CONT.TELEF3___TEL, " +
					"CONT.MOBILE1__CEL, CONT.MOBILE2__CEL, CONT.FAX1_____FAX, CONT.FAX2_____FAX, CONT.WEB1_____TXG, CONT.WEB2_____TXG, CONT.IBAN1____IBA, CONT.IBAN2____IBA, " +
					"CONT.NOTE_____NOT " +
					"FROM MDL_SEG_CONT CONT WHERE CONT.ID_______RGD = @ID_CONTATTO"));
			}
		}
		/// <summary>
		/// Id of the contact.
		/// </summary>
		[ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
