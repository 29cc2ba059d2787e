/*
 * Defines a confirmable outcome with a name, a code of up to 50 characters, a DICOM text of up to
 * 16 characters and an active flag. GetSummary labels a row by its name rather than its code,
 * followed by its active state, and reads nothing from the database.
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
    /// Tabella Esisti confermabili con Tipo
    /// </summary>
	[TableBinding("ERP_HIS_TLES", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TLES")]
	public class TLES : BoundEntity
    {
        #region Dati



        /// <summary>
        /// Attivo
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("XN4396FD")]
		public bool ATTIVO_SNG;

        /// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN5396FD")]
		public string NOME_TXG;

        /// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("XN6396FD")]
		public string CODICE_TXC;

        /// <summary>
		/// Testo Dicom
		/// </summary>
		[FieldBinding("DCMTESTO_TXC", null, true, true, "Testo Dicom")]
		[FieldRuleString(0, 16, null, true, null)]
		[PartNumber("XN7396FD")]
		public string DCMTESTO_TXC;


        #endregion

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Starts empty so that the appends below never begin from null.
                theSummaryText = "";

                // The name, not CODICE_TXC, opens the label. A null name concatenates as empty,
                // leaving just the state suffix.
                theSummaryText += NOME_TXG;

                // For example, name "N" gives "N (Attivo) " when active and "N (Non Attivo) "
                // otherwise, each ending in a space.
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
                // On failure the summary is null and the result false, so callers must check the
                // bool before showing the text.
                theErrorMessage = new ErrorMessage(vException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
