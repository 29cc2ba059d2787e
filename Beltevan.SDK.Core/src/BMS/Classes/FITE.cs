/*
 * Entity bound to table MDL_BMS_FITE that ties a TEQP to a FINA and adds a display caption, a
 * mandatory flag and a minimum and maximum quantity. BOTE rows point at it through IDFITE_UID, and
 * FINA.OnBeforeDelete deletes its rows by IDFINA___UID. Its only logic is GetSummary, which turns
 * these fields into one readable line.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_FITE")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-FITE")]
    public class FITE : BoundEntity
    {
        [FieldBinding("IDTEQP___UID", null, false, true, "Id Tipo di Apparecchiatura")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TEQP))]
        [PartNumber("WN7376GD")]
        public string IDTEQP_UID;

        [FieldBinding("IDFINA___UID", null, false, false, "Id Finalità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FINA))]
        [PartNumber("WN6376GD")]
        public string IDFINA_UID;

        [FieldBinding("CAPTION__TXG", null, true, true, "Caption da utilizzare per la visualizzazione")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN1376GD")]
        public string CAPTION_TXG;

        /// <summary>
        /// Here the flag only switches the wording inside GetSummary between the two Italian
        /// labels.
        /// </summary>
        [FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorietà")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("XN0376GD")]
        public bool OBBLIGAT_SNG;

        /// <summary>
        /// The minimum and the maximum are printed as stored; GetSummary does not compare them.
        /// </summary>
        [FieldBinding("QTAMIN___ING", null, true, true, "Quantità Minima")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("WN8376GD")]
        public long QTAMIN_ING;

        [FieldBinding("QTAMAX___ING", null, true, true, "Quantità Massima")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("WN9376GD")]
        public long QTAMAX_ING;


        /// <summary>
        /// Restituisce True solo se l'evento 'OnGetSummary' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theSummaryText">Ritorna il testo descrittivo dell'oggetto.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The caption starts the text; if it is null, the concatenation below treats it as
                // empty, so the result begins with " (".
                theSummaryText = this.CAPTION_TXG;

                string theObbligat = null;

                if (this.OBBLIGAT_SNG)
                    theObbligat = "Obbligatorio";
                else
                    theObbligat = "Non obbligatorio";

                // Example: caption "Proiettore", flag true, minimum 1, maximum 3 gives "Proiettore
                // (Obbligatorio - Q.tà: minimo 1 massimo 3)".
                theSummaryText = theSummaryText + " (" + theObbligat + " - Q.tà: minimo " + this.QTAMIN_ING.ToString() + " massimo " + this.QTAMAX_ING.ToString() + ")";

                theErrorMessage = null;

                return true;
            }
            catch (Exception theException)
            {
                // On failure the summary is set to null, so callers must check the returned bool
                // before using the text.
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
