/*
 * Maps table ERP_LET_SERV to a BoundEntity with two text fields and an active flag. It overrides
 * GetSummary to label a row by SIGLA_TXG and its active state.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Servizio o Unitaa Operativa per i documenti di lettera
	/// </summary>
	[TableBinding("ERP_LET_SERV")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-SERV")]
	public class SERV : BoundEntity
	{
		[FieldBinding("AREA_____TXG", null, true, true, "Area")]
		[FieldRuleString("TXG", false)]
		[PartNumber("MN9396FD")]
		public string AREA_TXG;
		
		/// <summary>
		/// Initialised to true, so a new instance is active until changed; MODL, REDA, TLET and
		/// VERI leave their flag false.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("NN0396FD")]
		public bool ATTIVO_SNG = true;
		
		[FieldBinding("SIGLA____TXG", null, true, true, "Sigla")]
		[FieldRuleString("TXG", true)]
		[PartNumber("NN1396FD")]
		public string SIGLA_TXG;
		
		/// <summary>
		/// Follows the same pattern as MODL.GetSummary but uses SIGLA_TXG: for example, "CARD" when
		/// inactive gives "CARD (Non attivo)". A null SIGLA_TXG yields just the suffix.
		/// </summary>
		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText=this.SIGLA_TXG;

				if (this.ATTIVO_SNG == true)
				{
					theSummaryText=theSummaryText + " (Attivo)";
				}
				else
				{
					theSummaryText=theSummaryText + " (Non attivo)";
				}
				theErrorMessage = null;
				return true;
			}
			catch(Exception Exception)
			{
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Exception);
				theSummaryText=null;
				return false;
			}
		}
		
		
	}
}
