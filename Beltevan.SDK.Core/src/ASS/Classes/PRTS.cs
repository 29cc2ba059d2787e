/*
 * Describes a software product keyed to a TPSM system type. GetSummary loads that TPSM row within
 * the caller's transaction. It then joins four parts, separated by single spaces: the type name,
 * producer, product name and version.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
	[TableBinding("MDL_ASS_PRTS")]
	[ModelNumber("MSTMDL-PRJ-ERP-ASS-PRTS")]

	public class PRTS : BoundEntity
	{
		/*
		 * TABELLA DEI PRODOTTI CHE DETERMINANO UN SISTEMA SOFTWARE
		 */

		[FieldBinding("IDTPSM___UID", null, false, false, "Id Tipo Sistema")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(TPSM))]
		[PartNumber("KN0366XD")]
		public string IDTPSM_UID;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG")]
		[PartNumber("LN3366XD")]
		public string NOME_TXG;

		[FieldBinding("PRODUTT__TXG", null, true, true, "Produttore")]
		[FieldRuleString("TXG", true)]
		[PartNumber("JN8366XD")]
		public string PRODUTT_TXG;

		[FieldBinding("VERSIONE_TXG", null, true, true, "Versione")]
		[FieldRuleString("TXG")]
		[PartNumber("JN9366XD")]
		public string VERSIONE_TXG;

		/// <summary>
		/// The field initialiser makes new instances active, as in DISP.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("JN6366XD")]
		public bool ATTIVO_SNG = true;

		public override bool GetSummary(
			System.Data.SqlClient.SqlTransaction theSqlTransaction,
			out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				TPSM tpsmX = new TPSM();
				tpsmX.ID_RGD = IDTPSM_UID;
				// A false Read is thrown as ErrorMessageException and caught below. The caller
				// then gets false, a null summary and an ErrorMessage rebuilt from the exception.
				if (!tpsmX.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Example: type name OS, producer P, name N and version 2 give "OS P N 2".
				theSummaryText = tpsmX.NOME_TXG + " " + PRODUTT_TXG + " " + NOME_TXG
					+ " " + VERSIONE_TXG;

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
