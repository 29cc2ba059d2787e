/*
 * Binds a record with an active flag, a name and a code to table MDL_GES_CNRI, and builds a
 * display summary from the name, the active flag and, when present, the code.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_CNRI", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-CNRI")]
	public class CNRI : BoundEntity
	{
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("XN2376KD")]
		public bool ATTIVO_SNG;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN3376KD")]
		public string NOME_TXG;
		
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("AN9386XD")]
		public string CODICE_TXC;

		
		
		
		/// <summary>
		/// Opens a parenthesis after the name with the status, then closes it either after the code
		/// or directly. For example, "Sud" active with code "R1" gives "Sud (Attivo - Cod. 'R1')",
		/// and with a null code it gives "Sud (Attivo)".
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				//COSTRUZIONE _SUMMARY
				theSummaryText = NOME_TXG;
								if (this.ATTIVO_SNG)
				{
					theSummaryText += " ("+"Attivo";
					// Only null skips the code, so an empty code still prints as "Cod. ''" inside
					// the parentheses.
					if (CODICE_TXC != null)
					{
						theSummaryText += " - "+"Cod. '"+CODICE_TXC + "')";
					}
					else
					{
						theSummaryText = theSummaryText + ")";	
					}
				}
				else
				{
					// The inactive branch builds the same shape with "Non Attivo", so both
					// branches must be changed together to keep the format consistent.
					theSummaryText += " ("+"Non Attivo";
					if (CODICE_TXC != null)
					{
						theSummaryText += " - "+"Cod. '"+CODICE_TXC + "')";
					}
					else
					{
						theSummaryText = theSummaryText + ")";	
					}
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}
	}
	#pragma warning restore 1591
}
