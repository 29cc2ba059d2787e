using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta la tabella degli esiti del ticket di supporto.
    /// </summary>
    [TableBinding("MDL_COM_ESIT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ESIT")]
    public class ESIT : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        #region Gestione campi

        /// <summary>
        /// Attivo.
        /// </summary>
        [PartNumber("CN3396HD")]
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Codice.
        /// </summary>
        [PartNumber("CN4396HD")]
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true)]
        public string CODICE_TXC;

        /// <summary>
        /// Descrizione.
        /// </summary>
        [PartNumber("CN5396HD")]
        [FieldBinding("DESCRIZ__TXC", null, true, true, "Descrizione")]
        [FieldRuleString(0, 900, null, false)]
        public string DESCRIZ_TXC;

        /// <summary>
        /// Nome.
        /// </summary>
        [PartNumber("CN6396HD")]
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        public string NOME_TXG;
        #endregion
        #region Gestione Summary

        /// <summary>
        /// Genera il valore riassuntivo da visualizzare come nome dell'esito istanza corrente.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // The summary is the name followed by the code in brackets; a null name or code simply
            // appears as empty text, because string concatenation treats null as empty.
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
                // Any exception is returned as an error message with a null summary and a false
                // result.
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
        #endregion
    }
}
