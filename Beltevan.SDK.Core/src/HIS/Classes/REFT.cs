/*
 * Maps report rows of ERP_HIS_REFT, each tied to a required booking (PREN) and optionally to a
 * scanned document (FPTR), carrying a subject and a body text. The two dates also drive the
 * report's status: the draft date defaults to GETDATE() in the database and marks the BOZZA state,
 * while setting the completion date moves a report from BOZZA to COMPL. GetSummary exposes only
 * the subject as the short description.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.HIS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Referti
    /// </summary>
    [TableBinding("ERP_HIS_REFT", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-REFT")]
	public class REFT : BoundEntity
    {
        /// <summary>
		/// Prenotazione
		/// </summary>
		[FieldBinding("IDPREN___UID", null, false, false, "Id Prenotazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PREN))]
		[PartNumber("GN1396FD")]
		public string IDPREN_UID;


        /// <summary>
		/// FPTR Digitalizzazione Referto
		/// </summary>
		[FieldBinding("IDDOCUM__UID", null, true, true, "Id FPTR Documento")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("GN4396FD")]
		public string IDDOCUM_UID;

        /// <summary>
		/// Oggetto
		/// </summary>
		[FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("GN2396FD")]
		public string OGGETTO_TXG;

        /// <summary>
		/// Testo
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("GN3396FD")]
		public string TESTO_TXX;



        /// <summary>
		/// Data di bozza
		/// </summary>
		[FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di bozza")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("GN5396FD")]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "In bozza")]
        public DateTime? DTBOZZA_DTR;

        /// <summary>
		/// Data di completamento
		/// </summary>
		[FieldBinding("DTCOMPLE_DTC", null, true, true, "Data di completamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("GN6396FD")]
        [FieldStatusBinding("Completato", "COMPL")]
        [FieldStatusTransition("BOZZA", 10, "Completa")]
        public DateTime? DTCOMPLE_DTC;



        /// <summary>
        /// Reads nothing from the database, so the transaction argument goes unused and the summary
        /// reflects the fields as currently loaded on this instance.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // The summary is the subject alone; it is null when OGGETTO_TXG is null.
                theSummaryText = OGGETTO_TXG;

                // Success always clears the error output, so a null error together with a true
                // return marks a usable summary.
                theErrorMessage = null;
                return true;
            }
            catch (Exception vException)
            {
                // On failure the summary is null and the error carries the exception.
                theErrorMessage = new ErrorMessage(vException);
                theSummaryText = null;
                // A false return tells the caller to read the error message instead of the
                // summary.
                return false;
            }
        }
    }
}
