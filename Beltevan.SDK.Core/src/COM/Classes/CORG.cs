using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Queries;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta gli item di un determinato ordine.
    /// </summary>
    [TableBinding("MDL_COM_CORG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CORG")]
    public class CORG : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Id Ordine.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CORD))]
        [PartNumber("EN2376OD")]
        [FieldBinding("IDCORD___UID", "Id Ordine della Commessa")]
        [FieldRuleString("UID", true)]
        public string IDCORD_UID;

        /// <summary>
        /// Id Revisione Offerta.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.OFRV))]
        [PartNumber("EN7376OD")]
        [FieldBinding("IDOFRV___UID", null, true, true, "Id Revisione Offerta")]
        [FieldRuleString("UID", false)]
        public string IDOFRV_UID;
        #region Gestione campi

        /// <summary>
        /// Descrizione.
        /// </summary>
        [PartNumber("EN3376OD")]
        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", true)]
        public string DESCRIZ_TXX;

        /// <summary>
        /// Importo Totale.
        /// </summary>
        [PartNumber("EN4376OD")]
        [FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale")]
        [FieldRuleNumeric("IMP", 0.000000)]
        public decimal IMPTOTAL_IMP = 0.000000M;

        /// <summary>
        /// Prezzo unitario.
        /// </summary>
        [PartNumber("EN5376OD")]
        [FieldBinding("IMPUNIT__IMP", null, true, true, "Importo Unitario")]
        [FieldRuleNumeric("IMP", 0.000000)]
        public decimal IMPUNIT_IMP = 0.000000M;

        /// <summary>
        /// Quantità.
        /// </summary>
        [PartNumber("EN6376OD")]
        [FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
        public decimal QUANTITA_NMC = 0.000000M;
        #endregion
        #region Gestione Summary

        /// <summary>
        /// Genera il valore riassuntivo da visualizzare come nome della descrizione per l'istanza corrente.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Any exception raised while building the summary, including a null description, is
            // reported through the error message and a false return, with the summary set to null.
            try
            {
                // in base alla descrizione
                theSummaryText = "";
                string aDescr = null;

                // Descriptions of 50 characters or more are cut to their first 50, so a
                // 120-character description contributes only 50 characters before the amount. A
                // null description throws here and ends in the catch below.
                if (this.DESCRIZ_TXX.Length < 50)
                    aDescr = this.DESCRIZ_TXX;
                else
                    aDescr = this.DESCRIZ_TXX.Substring(0, 50);

                // The amount shown is the stored total, formatted with the current culture; it
                // reflects the last create or update, not the present unit price and quantity.
                theSummaryText += aDescr + " (Importo: " + IMPTOTAL_IMP.ToString() + ")";
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
        #endregion

        #region Implementazione OnBeforeCreate/Update

        /// <summary>
        /// Esegue il calcolo dell'importo totale in fase di creazione.
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // The total is always recomputed before saving, so any value assigned to the total
            // directly is overwritten. For example, a unit price of 12.50 and a quantity of 3 give
            // a total of 37.50.
            try
            {
                //esegue il calcolo dell'importo totale
                IMPTOTAL_IMP = IMPUNIT_IMP * QUANTITA_NMC;
                // The total is set before the base create runs, so the computed value is the one
                // that gets persisted.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Esegue il calcolo dell'importo totale in fase di aggiornamento.
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Same recomputation as on create, so the total stays equal to unit price times
            // quantity after every update; a negative quantity gives a negative total.
            try
            {
                //esegue il calcolo dell'importo totale
                IMPTOTAL_IMP = IMPUNIT_IMP * QUANTITA_NMC;
                // The base update runs only after the total has been recomputed.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            // ERRORE
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
        #endregion
    }
}
