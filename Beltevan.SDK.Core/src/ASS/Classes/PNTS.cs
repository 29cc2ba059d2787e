/*
 * Holds a security test definition with a code, description, name and active flag. GetSummary
 * returns the name alone and does not touch the database.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
	[TableBinding("MDL_ASS_PNTS")]
	[ModelNumber("MSTMDL-PRJ-ERP-ASS-PNTS")]
	public class PNTS : BoundEntity
	{
		/*
		 * GESTIONE TEST SICUREZZA
		 */

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("PN0366ED")]
		public string CODICE_TXC;

		[FieldBinding("DESCRIZI_TXG", null, true, true, "Descrizione")]
		[FieldRuleString("TXG")]
		[PartNumber("PN1366ED")]
		public string DESCRIZI_TXG;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("PN3366ED")]
		public string NOME_TXG;

        /// <summary>
        /// This field has no initialiser, so a newly constructed instance starts inactive (false),
        /// unlike DISP and PRTS.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG",false)]
        [PartNumber("ON7366WD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// The transaction argument is not used. A null NOME_TXG yields a null summary while the
        /// method still returns true.
        /// </summary>
        public override bool GetSummary(
			System.Data.SqlClient.SqlTransaction theSqlTransaction,
			out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = NOME_TXG;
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
