/*
 * Maps table ERP_LET_MODL to a BoundEntity with a file link, two flags and a name. It overrides
 * GetSummary to build a short label from the name and the active flag.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Modello di lettera
	/// </summary>
	[TableBinding("ERP_LET_MODL")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-MODL")]
	public class MODL : BoundEntity
	{	
		[FieldBinding("IDFPTR___UID", null, true, true, "Id FPTR del File")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("LN5396FD")]
		public string IDFPTR_UID;
		
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("LN2396FD")]
		public bool ATTIVO_SNG;
		
		[FieldBinding("DEFAULT__SNG", null, true, true, "Predefinito")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("LN3396FD")]
		public bool DEFAULT_SNG;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG")]
		[PartNumber("LN4396FD")]
		public string NOME_TXG;		
		
		/// <summary>
		/// The result is NOME_TXG plus a state suffix: for example, the name "Base" with ATTIVO_SNG
		/// true gives "Base (Attivo)". A null name concatenates as empty and gives " (Attivo)". On
		/// success the error is null and the method returns true.
		/// </summary>
		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText=this.NOME_TXG;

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
				// Both out parameters must be assigned on every path, so the failure branch sets
				// the summary to null and returns false with the wrapped exception.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Exception);
				theSummaryText=null;
				return false;
			}
		}
	}
}
