using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

#region Info Modello

/*
 * Generatore di codice automatico per i binding di Beltevan SDK v. 7.7.0.0 build 0
 * Data: 25/09/2015 10.33.50
 * Modello: MDL_TAX_TIPO
 * 
 * ATTENZIONE! questo codice viene rigenerato ogni volta che si effettua il refresh del modello:
 * tutte le personalizzazioni apportate verranno perse, per questo motivo 
 * è caldamente sconsigliato modificare queste classi.
 */

#endregion

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
    /// <summary>
    /// Record bound to table MDL_TAX_TIPO, a tax kind that belongs to an ENTE authority and may
    /// point to a TVOC item.
    /// </summary>
    [TableBinding("MDL_TAX_TIPO")]
    [ModelNumber("MSTMDL-PRJ-ERP-TAX-TIPO")] // Sigla identificativa del modello
    public class TIPO : BoundEntity
    {
        //MAXDET DECLARE END

        #region Binding

        /// <summary>
        /// Etichetta: Ente
        /// </summary>
        [FieldBinding("IDENTE___UID", "Ente")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ENTE))]
        [PartNumber("IN5356WD")] // Sigla empirica del campo
        public String IDENTE_UID;

        /// <summary>
        /// Etichetta: Id Voce di Tributo
        /// </summary>
        [FieldBinding("IDTVOC___UID", "Id Voce di Tributo")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TVOC))]
        [PartNumber("FN2376ND")] // Sigla empirica del campo
        public String IDTVOC_UID;

        /// <summary>
        /// Etichetta: Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("IN6356WD")] // Sigla empirica del campo
        public String NOME_TXG;

        /// <summary>
        /// Etichetta: Codice
        /// </summary>
        [FieldBinding("CODICE___TXG", "Codice")]
        [FieldRuleString("TXG", false)]
        [PartNumber("LN7356WD")] // Sigla empirica del campo
        public String CODICE_TXG;

        #endregion
        #region Riepilogo

        /// <summary>
        /// Builds "Nome (Ente: authority name)" by reading the ENTE parent inside the caller's
        /// transaction. Code and item are left out of the text.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Both out parameters get a value before the parent read, so either return path
                // leaves them assigned.
                theErrorMessage = new ErrorMessage("");

                theSummaryText = "";

                // 1) leggo dati da questa entità
                theSummaryText += this.NOME_TXG;

                // 2) compongo dati da entità figlie

                ENTE tmpENTE = new ENTE();
                // IDENTE_UID uses the UID rule, not the nullable one, so the parent key is
                // expected to be filled. A missing or dangling key makes Read fail, and the catch
                // turns that into false.
                tmpENTE.ID_RGD = this.IDENTE_UID;
                // On failure, Read's own error object is thrown so that it reaches the caller
                // through the catch.
                if (!tmpENTE.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theSummaryText += " (Ente: " + tmpENTE.NOME_TXG + ")";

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
                // A failed ENTE read gives a null summary and the error, never a text with the
                // parent part left out.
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
