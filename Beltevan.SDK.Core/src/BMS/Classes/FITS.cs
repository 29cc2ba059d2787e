/*
 * Maps a row of table MDL_BMS_FITS to fields through the binding attributes, with parent links to
 * TSER and FINA. GetSummary builds a one-line text from this object's own field values and does no
 * database read.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.BMS.Queries;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_FITS")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-FITS")]
    public class FITS : BoundEntity
    {
        [FieldBinding("IDTSER___UID", null, true, true, "Id Tipo Servizio")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TSER))]
        [PartNumber("XN9376GD")]
        public string IDTSER_UID;

        [FieldBinding("IDFINA___UID", null, false, false, "Id Finalità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FINA))]
        [PartNumber("XN8376GD")]
        public string IDFINA_UID;

        [FieldBinding("QTAMAX___ING", null, true, true, "Quantità Massima")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("XN6376GD")]
        public Int64 QTAMAX_ING;

        [FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorietà")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("XN5376GD")]
        public bool OBBLIGAT_SNG;

        [FieldBinding("CAPTION__TXG", null, true, true, "Caption da utilizzare per la visualizzazione")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN4376GD")]
        public string CAPTION_TXG;

        [FieldBinding("QTAMIN___ING", null, true, true, "Quantità Minima")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("XN7376GD")]
        public Int64 QTAMIN_ING;

        #region Summary

        /// <summary>
        /// Builds the text only from fields already in memory, so theSqlTransaction is not used.
        /// Example: caption "Sala A", OBBLIGAT_SNG true, min 1, max 3 gives "Sala A (Obbligatorio -
        /// Q.tà: minimo 1 massimo 3)". A null CAPTION_TXG concatenates as empty, so the text then
        /// starts with " (".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.CAPTION_TXG;

                string stringaObblig = null;

                if (this.OBBLIGAT_SNG)
                {

                    stringaObblig = "Obbligatorio";
                }
                else
                {
                    stringaObblig = "Non obbligatorio";
                }

                theSummaryText = theSummaryText + " (" + stringaObblig;

                // Both bounds are Int64, so they print as plain integers, and as 0 on an instance
                // whose fields were never filled.
                theSummaryText = theSummaryText + " - Q.tà: minimo " + this.QTAMIN_ING.ToString() + " massimo " + this.QTAMAX_ING.ToString();

                theSummaryText = theSummaryText + ")";

                // concluso
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception becomes theErrorMessage with a null summary and false, so callers
                // test the return value instead of catching.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
        #endregion
    }
}
