/*
 * Defines a kind of preparation a patient can undergo, with a code, a free text and an active
 * flag. GetSummary builds the display label from the code followed by the active state, with no
 * database access.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Tipi di preparazione a cui si può sottoporre il paziente
    /// </summary>
	[TableBinding("ERP_HIS_TIPP", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TIPP")]
	public class TIPP : BoundEntity
    {
        #region Dati



        /// <summary>
		/// Attivo
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN5396FD")]
		public bool ATTIVO_SNG;

        /// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("TN6396FD")]
		public string CODICE_TXC;

        /// <summary>
		/// Testo
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("TN7396FD")]
		public string TESTO_TXX;

  
        #endregion

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Starts empty so that a null code still yields a string: null concatenates as
                // empty.
                theSummaryText = "";

                theSummaryText += CODICE_TXC;

                // For example, code "X1" gives "X1 (Attivo) " when active and "X1 (Non Attivo) "
                // otherwise, both with a trailing space. A null code gives " (Attivo) ".
                if (ATTIVO_SNG)
                {
                    theSummaryText += " (Attivo) ";
                }
                else
                {
                    theSummaryText += " (Non Attivo) ";
                }
                
               

                theErrorMessage = null;
                return true;
            }
            catch (Exception vException)
            {
                // On failure the summary is null and the result false, the same contract the other
                // GetSummary methods follow.
                theErrorMessage = new ErrorMessage(vException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
