/*
 * Describes a hardware product keyed to a TPDS device type. DISP rows point at it, and DISP's
 * summary reads its PRODUTT_TXG. Its own GetSummary loads the TPDS row in the caller's transaction
 * and joins the type name, producer and model.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
	[TableBinding("MDL_ASS_PRTD")]
	[ModelNumber("MSTMDL-PRJ-ERP-ASS-PRTD")]

	public class PRTD : BoundEntity
	{
        /*
         * GESTIONE DEI PRODOTTI CHE DETERMINANO UN DISPOSITIVO HARDWARE
         */

        [FieldBinding("IDTPDS___UID", null, false, true, "Id Tipo Dispositivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPDS))]
        [PartNumber("HN4366XD")]
        public string IDTPDS_UID;
        
        [FieldBinding("PARTNUM__TXG", null, true, true, "Part Number")]
		[FieldRuleString("TXG")]
		[PartNumber("HN1366XD")]
		public string PARTNUM_TXG;

		/// <summary>
		/// This field has no initialiser, so a new instance starts inactive.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG",false)]
		[PartNumber("HN3366XD")]
		public bool ATTIVO_SNG;

		[FieldBinding("PRODUTT__TXG", null, true, true, "Produttore")]
		[FieldRuleString("TXG")]
		[PartNumber("HN2366XD")]
		public string PRODUTT_TXG;

		[FieldBinding("MODELLO__TXG", null, true, true, "Modello")]
		[FieldRuleString("TXG", true)]
		[PartNumber("HN0366XD")]
		public string MODELLO_TXG;

		public override bool GetSummary(
			System.Data.SqlClient.SqlTransaction theSqlTransaction,
			out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				TPDS tpdsX = new TPDS();
				tpdsX.ID_RGD = IDTPDS_UID;
				// A Read failure becomes an exception, so the catch below returns false with a
				// null summary.
				if (!tpdsX.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Example: type name Switch, producer P and model M2 give "Switch P M2". A null
				// producer gives "Switch  M2", with two spaces.
				theSummaryText = tpdsX.NOME_TXG + " " + PRODUTT_TXG + " " + MODELLO_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}
	}
}
