/*
 * SIST maps a row of table MDL_ASS_SIST, linked through ParentBinding to a PRTS row and a DISP
 * row, with an active flag, name and notes. Its only logic is GetSummary, which builds a display
 * line from the PRTS parent and this record's name.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SIST")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SIST")]
    public class SIST : BoundEntity
    {
        [FieldBinding("IDPRTS___UID", null, true, true, "Id Prodotto del Tipo di Sistema")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PRTS))]
        [PartNumber("KN7366XD")]
        public string IDPRTS_UID;

        [FieldBinding("DISPOSID_UID", null, false, false, "Id Dispositivo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DISP))]
        [PartNumber("DN9356YD")]
        public string DISPOSID_UID;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("GN6366XD")]
        public bool ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("EN0356YD")]
        public string NOME_TXG;

        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("EN3356YD")]
        public string NOTE_TXC;

        /// <summary>
        /// Reads the PRTS row named by IDPRTS_UID inside the given transaction and returns text of
        /// the form "Produttore: X - Nome: Y", where X is PRODUTT_TXG and Y is NOME_TXG. A failed
        /// read throws, and the catch returns false with a null summary and an ErrorMessage built
        /// from the exception.
        /// </summary>
        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                PRTS aPrtsParent = new PRTS();
                aPrtsParent.ID_RGD = this.IDPRTS_UID;
                if (!aPrtsParent.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                theSummaryText = "Produttore: " + aPrtsParent.PRODUTT_TXG + " - Nome: " + this.NOME_TXG;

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
}
