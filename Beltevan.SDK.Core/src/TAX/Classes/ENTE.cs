using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

#region Info Modello

/*
 * Generatore di codice automatico per i binding di Beltevan SDK v. 7.7.0.0 build 0
 * Data: 25/09/2015 10.33.50
 * Modello: MDL_TAX_ENTE
 * 
 * ATTENZIONE! questo codice viene rigenerato ogni volta che si effettua il refresh del modello:
 * tutte le personalizzazioni apportate verranno perse, per questo motivo 
 * è caldamente sconsigliato modificare queste classi.
 */

#endregion

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
    /// <summary>
    /// Record bound to table MDL_TAX_ENTE. It is the ENTE parent that TIPO reads for its summary,
    /// so TIPO's text changes if this name changes.
    /// </summary>
    [TableBinding("MDL_TAX_ENTE")]
    [ModelNumber("MSTMDL-PRJ-ERP-TAX-ENTE")] // Sigla identificativa del modello
    public class ENTE : BoundEntity
    {
        //MAXDET DECLARE END

        #region Binding

        /// <summary>
        /// Etichetta: Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("IN2356WD")] // Sigla empirica del campo
        public String NOME_TXG;

        #endregion
        #region Riepilogo

        /// <summary>
        /// The summary is only NOME_TXG, with no database read, so the transaction is not used
        /// here. A null name gives an empty text, because adding null to a string adds nothing.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Both out parameters get a value at the start, so every way out of the method
                // leaves them assigned.
                theErrorMessage = new ErrorMessage("");

                theSummaryText = "";

                // 1) leggo dati da questa entità
                theSummaryText += this.NOME_TXG;

                // 2) compongo dati da entità figlie

                // 3) compongo dati da slice

                // 4) compongo dati da campi di slice

                // 5) compongo dati da relazioni uno-a-molti

                // 6) compongo dati da relazioni molti-a-uno

                // 7) compongo dati da lookup di gruppi

                // 8) compongo dati da lookup entita'

                // 9) compongo dati da lookup di gruppi di relazione 1:n

                // 10) compongo dati da lookup di gruppi di relazione n:m

                // 11) impresto riepilogo finale

                return true;

            }
            catch (Exception e)
            {
                // Exceptions come back as a false result with a null summary, the same contract as
                // the other records.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        #endregion
        //MAXDET BEGIN

        //MAXDET END
    }
}
