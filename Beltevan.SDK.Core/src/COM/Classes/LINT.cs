using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta la tabella dei livelli di intervento.
    /// </summary>
    [TableBinding("MDL_COM_LINT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-LINT")]
    public class LINT : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        #region Gestione campi

        /// <summary>
        /// Attivo.
        /// </summary>
        [PartNumber("AN8396HD")]
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Codice.
        /// </summary>
        [PartNumber("AN9396HD")]
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true)]
        public string CODICE_TXC;

        /// <summary>
        /// Nome.
        /// </summary>
        [PartNumber("BN0396HD")]
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        public string NOME_TXG;

        /// <summary>
        /// Descrizione.
        /// </summary>
        [PartNumber("BN1396HD")]
        [FieldBinding("DESCRIZ__TXC", null, true, true, "Descrizione")]
        [FieldRuleString(0, 900, null, false)]
        public string DESCRIZ_TXC;

        /// <summary>
        /// Minuti per la presa in carico.
        /// </summary>
        [PartNumber("BN2396HD")]
        [FieldBinding("MINPRCAR_ING", null, true, true, "Minuti per la presa in carico")]
        [FieldRuleNumeric("ING", 0)]
        public long MINPRCAR_ING;

        /// <summary>
        /// Minuti necessari per la chiusura.
        /// </summary>
        [PartNumber("BN3396HD")]
        [FieldBinding("MINCHIUS_ING", null, true, true, "Minuti richiesti per la chiusura")]
        [FieldRuleNumeric("ING", 0)]
        public long MINCHIUS_ING;

        /// <summary>
        /// Fascia oraria Lunedi.
        /// </summary>
        [PartNumber("BN4396HD")]
        [FieldBinding("FSORALUN_TXG", null, true, true, "Fascia oraria Lunedì")]
        [FieldRuleString("TXG", false, "09:00-13:00,14:00-18:00")]
        public string FSORALUN_TXG = "09:00-13:00,14:00-18:00";

        /// <summary>
        /// Fascia oraria Martedì.
        /// </summary>
        [PartNumber("BN5396HD")]
        [FieldBinding("FSORAMAR_TXG", null, true, true, "Fascia oraria Martedi")]
        [FieldRuleString("TXG", false, "09:00-13:00,14:00-18:00")]
        public string FSORAMAR_TXG = "09:00-13:00,14:00-18:00";

        /// <summary>
        /// Fascia oraria Mercoledi.
        /// </summary>
        [PartNumber("BN6396HD")]
        [FieldBinding("FSORAMER_TXG", null, true, true, "Fascia oraria Mercoledi")]
        [FieldRuleString("TXG", false, "09:00-13:00,14:00-18:00")]
        public string FSORAMER_TXG = "09:00-13:00,14:00-18:00";

        /// <summary>
        /// Fascia oraria Giovedi.
        /// </summary>
        [PartNumber("BN7396HD")]
        [FieldBinding("FSORAGIO_TXG", null, true, true, "Fascia oraria Giovedi")]
        [FieldRuleString("TXG", false, "09:00-13:00,14:00-18:00")]
        public string FSORAGIO_TXG = "09:00-13:00,14:00-18:00";

        /// <summary>
        /// Fascia oraria Venerdi.
        /// </summary>
        [PartNumber("BN8396HD")]
        [FieldBinding("FSORAVEN_TXG", null, true, true, "Fascia oraria Venerdi")]
        [FieldRuleString("TXG", false, "09:00-13:00,14:00-18:00")]
        public string FSORAVEN_TXG = "09:00-13:00,14:00-18:00";

        /// <summary>
        /// Fascia oraria Sabato.
        /// </summary>
        [PartNumber("BN9396HD")]
        [FieldBinding("FSORASAB_TXG", null, true, true, "Fascia oraria Sabato")]
        [FieldRuleString("TXG", false, null)]
        public string FSORASAB_TXG;

        /// <summary>
        /// Fascia oraria Domenica.
        /// </summary>
        [PartNumber("CN0396HD")]
        [FieldBinding("FSORADOM_TXG", null, true, true, "Fascia oraria Domenica")]
        [FieldRuleString("TXG", false, null)]
        public string FSORADOM_TXG;

        /// <summary>
        /// Fascia oraria giorni festivi.
        /// </summary>
        [PartNumber("CN1396HD")]
        [FieldBinding("FSORAFES_TXG", null, true, true, "Fascia oraria giorni festivi")]
        [FieldRuleString("TXG", false, null)]
        public string FSORAFES_TXG;
        #endregion
        #region Gestione Summary

        /// <summary>
        /// Genera il valore riassuntivo da visualizzare come nome del livello di intervento per l'istanza corrente.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Builds the summary as the name followed by the code in brackets; a null part is
            // concatenated as empty text rather than throwing.
            try
            {
                // in base al nome
                theSummaryText = NOME_TXG;

                // in base al codice
                theSummaryText += " (Codice: " + CODICE_TXC + ")";

                // return
                theErrorMessage = null;
                return true;
            }
            // ERRORE
            catch (Exception theException)
            {
                // Any failure returns false with a null summary and the exception wrapped in the
                // error message.
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
        #endregion
    }
}
