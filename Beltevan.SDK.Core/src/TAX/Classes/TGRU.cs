using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

#region Info Modello

/*
 * Generatore di codice automatico per i binding di Beltevan SDK v. 7.7.0.0 build 0
 * Data: 25/09/2015 10.33.50
 * Modello: MDL_TAX_TGRU
 * 
 * ATTENZIONE! questo codice viene rigenerato ogni volta che si effettua il refresh del modello:
 * tutte le personalizzazioni apportate verranno perse, per questo motivo 
 * è caldamente sconsigliato modificare queste classi.
 */

#endregion

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
    /// <summary>
    /// Record bound to table MDL_TAX_TGRU, a group of tax items. It is the TGRU parent that TVOC
    /// reads for its summary.
    /// </summary>
    [TableBinding("MDL_TAX_TGRU")]
    [ModelNumber("MSTMDL-PRJ-ERP-TAX-TGRU")] // Sigla identificativa del modello
    public class TGRU : BoundEntity
    {
        //MAXDET DECLARE END

        #region Binding

        /// <summary>
        /// Etichetta: Attivo
        /// </summary>
        [FieldBinding("ATTIVO___SNG", "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN2376ND")] // Sigla empirica del campo
        public Boolean ATTIVO_SNG;

        /// <summary>
        /// Etichetta: Codice
        /// </summary>
        [FieldBinding("CODICE___TXC", "Codice")]
        [FieldRuleString(0, 50)]
        [PartNumber("EN3376ND")] // Sigla empirica del campo
        public String CODICE_TXC;

        /// <summary>
        /// Etichetta: Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("EN4376ND")] // Sigla empirica del campo
        public String NOME_TXG;

        #endregion
        #region Riepilogo

        /// <summary>
        /// The summary is only the group name, so inactive groups and their code never show in the
        /// text. No database read happens, and a null name gives an empty string.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Both out parameters get a value at the start, so a true result always comes with
                // a non-null error object whose message is empty.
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
                // On any exception the text is null and the result is false, so callers must check
                // the result before using the text.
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
