using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Classe che rappresenta un record dell'entità RGRU.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-RGRU")]
    [TableBinding("MDL_CNT_RGRU", false, true, false)]
    public class RGRU : BoundEntity
    {
        /// <summary>
        /// Attivo.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [PartNumber("ZN7376BD")]
        [FieldRuleBoolean("SNG", false)]
        public bool  ATTIVO_SNG;
        
        /// <summary>
        /// Nome.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("ZN8376BD")]
        [FieldRuleString("TXG", true, null)]
        public string  NOME_TXG;
        
        /// <summary>
        /// Codice.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [PartNumber("SN3376LD")]
        [FieldRuleString(0, 50, null, false, null)]
        public string  CODICE_TXC;
        
        /// <summary>
        /// Metodo che restituisce un sommario per il record corrente (e il suo eventuale contenuto).
        /// </summary>
        /// <param name="theSqlTransaction">Riferimento ad una istanza valida di SqlTransaction.</param>
        /// <param name="theSummaryText">Riferimento all'oggetto che conterrà il testo del sommario.</param>
        /// <param name="theErrorMessage">Riferimento al messaggio d'errore.</param>
        /// <returns>True in caso di successo, altrimenti false.</returns>
        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            // The summary is the name followed by the code in square brackets.
            try 
            {
                theSummaryText = this.NOME_TXG;
                // A null code adds nothing. An empty code still adds " []", because only null is
                // checked here.
                if (this.CODICE_TXC != null)
                {
                    // With a null name, string concatenation treats it as empty, so the summary
                    // starts with the space before the bracketed code.
                    theSummaryText += " [" + this.CODICE_TXC + "]";
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // On failure, the summary is null and the error is returned instead of thrown.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
    }
}
