/*
 * Maps table MDL_ASS_COMP onto COMP fields, tying each record to a DISP and optionally to a PRTC.
 * GetSummary builds a one-line text from the linked PRTC's PRODUTT_TXG and this record's
 * DESCRIZ_TXG, read inside the caller's transaction. ATTIVO_SNG starts true on each new instance.
 */
using System;
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_COMP")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-COMP")]
    public class COMP : BoundEntity
    {
        [FieldBinding("IDPRTC___UID", null, true, true, "Id Prodotto del Tipo di Componente")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(PRTC))]
        [PartNumber("JN4366XD")]
        public string IDPRTC_UID;

        [FieldBinding("DISPID___UID", null, false, false, "Id Dispositivo")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(DISP))]
        [PartNumber("IN1356YD")]
        public string DISPID_UID;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN5356YD")]
        public string DESCRIZ_TXG;

        [FieldBinding("SERNUM___TXG", null, true, true, "Serial Number")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN8356YD")]
        public string SERNUM_TXG;

        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900, null, false)]
        [PartNumber("DN0356YD")]
        public string NOTE_TXC;

        /// <summary>
        /// Reads the PRTC named by IDPRTC_UID within theSqlTransaction and returns a summary line.
        /// On any exception it returns false with a null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                PRTC chkDenominazione = new PRTC();
                chkDenominazione.ID_RGD = IDPRTC_UID;
                // A failed read is raised as an ErrorMessageException, so the catch replaces the
                // summary with null and wraps the exception in a new ErrorMessage.
                if (!chkDenominazione.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // For example, PRODUTT_TXG "P1" and DESCRIZ_TXG "D1" give "Produttore: P1 - Nome:
                // D1".
                theSummaryText = "Produttore: " + chkDenominazione.PRODUTT_TXG + " - Nome: " + DESCRIZ_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// The field initializer makes each new COMP start with ATTIVO_SNG true, matching the true
        /// passed to FieldRuleBoolean.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", true)]
        [PartNumber("GN7366XD")]
        public bool ATTIVO_SNG = true;
    }
}
