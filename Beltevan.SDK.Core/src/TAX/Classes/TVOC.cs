using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

#region Info Modello

/*
 * Generatore di codice automatico per i binding di Beltevan SDK v. 7.7.0.0 build 0
 * Data: 25/09/2015 10.33.50
 * Modello: MDL_TAX_TVOC
 * 
 * ATTENZIONE! questo codice viene rigenerato ogni volta che si effettua il refresh del modello:
 * tutte le personalizzazioni apportate verranno perse, per questo motivo 
 * è caldamente sconsigliato modificare queste classi.
 */

#endregion

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
    /// <summary>
    /// Record bound to table MDL_TAX_TVOC, a tax item inside a TGRU group. It can link to a CVOC
    /// cost item, and TIPOBASE_TXC holds exactly one mandatory character.
    /// </summary>
    [TableBinding("MDL_TAX_TVOC")]
    [ModelNumber("MSTMDL-PRJ-ERP-TAX-TVOC")] // Sigla identificativa del modello
    public class TVOC : BoundEntity
    {
        //MAXDET DECLARE END

        #region Binding

        /// <summary>
        /// Etichetta: Id Gruppo di Voci di Tributo
        /// </summary>
        [FieldBinding("IDTGRU___UID", null, true, false, "Id Gruppo di Voci di Tributo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TGRU))]
        [PartNumber("EN9376ND")] // Sigla empirica del campo
        public String IDTGRU_UID;

        /// <summary>
        /// Etichetta: Id Voce di Costo
        /// </summary>
        [FieldBinding("IDCVOC___UID", "Id Voce di Costo")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CVOC))]
        [PartNumber("CN6386YD")] // Sigla empirica del campo
        public String IDCVOC_UID;

        /// <summary>
        /// Etichetta: Attivo
        /// </summary>
        [FieldBinding("ATTIVO___SNG", "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN6376ND")] // Sigla empirica del campo
        public Boolean ATTIVO_SNG;

        /// <summary>
        /// Etichetta: Codice
        /// </summary>
        [FieldBinding("CODICE___TXC", "Codice")]
        [FieldRuleString(0, 50)]
        [PartNumber("EN7376ND")] // Sigla empirica del campo
        public String CODICE_TXC;

        /// <summary>
        /// Etichetta: Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("EN8376ND")] // Sigla empirica del campo
        public String NOME_TXG;

        /// <summary>
        /// Etichetta: Tipo di Base
        /// </summary>
        [FieldBinding("TIPOBASE_TXC", "Tipo di Base")]
        [FieldRuleString(0, 1, null, true)]
        [PartNumber("BN7386YD")] // Sigla empirica del campo
        public String TIPOBASE_TXC;

        #endregion
        #region Riepilogo

        /// <summary>
        /// Builds "Nome (Gruppo: group name)" from the TGRU parent. Unlike the other records, the
        /// error is set to null on success rather than to an empty ErrorMessage.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // theErrorMessage is not set here. It is first set by the Read call's out
                // parameter, and the try only compiles because every path through it assigns it
                // before leaving.
                theSummaryText = "";

                // 1) leggo dati da questa entità
                theSummaryText += this.NOME_TXG;

                // 2) compongo dati da entità figlie

                TGRU tmpTGRU = new TGRU();
                // IDTGRU_UID is read-only and set when the item is created under its group, so
                // this read expects the group to exist.
                tmpTGRU.ID_RGD = this.IDTGRU_UID;
                // A failed group read rethrows Read's error, so the caller gets the database
                // failure and not a null summary with no error.
                if (!tmpTGRU.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theSummaryText += " (Gruppo: " + tmpTGRU.NOME_TXG + ")";

                // 3) compongo dati da slice

                // 4) compongo dati da campi di slice

                // 5) compongo dati da relazioni uno-a-molti

                // 6) compongo dati da relazioni molti-a-uno

                // 7) compongo dati da lookup di gruppi

                // 8) compongo dati da lookup entita'

                // 9) compongo dati da lookup di gruppi di relazione 1:n

                // 10) compongo dati da lookup di gruppi di relazione n:m

                // 11) impresto riepilogo finale
                theErrorMessage = null;

                // On success theErrorMessage is null, so callers that read the error after a true
                // result must allow for null here.
                return true;
            }
            catch (Exception e)
            {
                // Exceptions replace the error with one wrapping the exception, and the summary is
                // null.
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
