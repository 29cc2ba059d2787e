/*
 * Defines one line of a quote, bound to table MDL_ACQ_PRRG, holding its parent quote key, amounts
 * and VAT data, and hooked into the BoundEntity create, update and delete lifecycle. Every
 * before-hook loads the parent PREV and its RDAC and calls ValidateRight with "UPDATE" on both.
 * Create and update also reject a zero unit price or quantity, then recompute VAT and total on the
 * fields before the base step runs. Delete first clears the IDPRRG_UID link on every ORRG row that
 * points here, and every after-hook re-reads the quote so it can refresh its total. GetSummary and
 * each hook turn any exception into an ErrorMessage and return false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Riga Preventivo.
    /// </summary>
    [TableBinding("MDL_ACQ_PRRG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-PRRG")]
    public class PRRG : BoundEntity
    {
        /// <summary>
        /// Identificativo univoco dell'oggetto a cui si riferisce la riga di Preventivo.
        /// </summary>
        [PartNumber("GN5386YD")]
        [FieldBinding("IDPREV___UID", null, false, false, "Id Preventivo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PREV))]
        public string IDPREV_UID;

        /// <summary>
        /// Descrizione.
        /// </summary>
        [PartNumber("GN0386YD")]
        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", true, null)]
        public string DESCRIZ_TXX;

        /// <summary>
        /// Codice.
        /// </summary>
        [PartNumber("GN4386YD")]
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        public string CODICE_TXC;

        /// <summary>
        /// Importo Totale della riga.
        /// </summary>
        [PartNumber("GN1386YD")]
        [FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal IMPTOTAL_IMP = 0.000000m;

        /// <summary>
        /// Importo unitario.
        /// </summary>
        [PartNumber("GN2386YD")]
        [FieldBinding("IMPUNIT__IMP", null, true, true, "Importo Unitario")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 5, 0)]
        public decimal IMPUNIT_IMP = 0.000000m;

        /// <summary>
        /// Quantità.
        /// </summary>
        [PartNumber("GN3386YD")]
        [FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        public decimal QUANTITA_NMC = 0.000000m;

        /// <summary>
        /// Codice IVA dell'articolo.
        /// </summary>
        [PartNumber("HN1386ZD")]
        [FieldBinding("CODICIVA_TXG", null, true, true, "Codice IVA")]
        [FieldRuleString("TXG", false, null)]
        public string CODICIVA_TXG;

        /// <summary>
        /// Descrizione Codice IVA.
        /// </summary>
        [PartNumber("HN2386ZD")]
        [FieldBinding("DESCRIVA_TXG", null, true, false, "Descrizione IVA")]
        [FieldRuleString("TXG", false, null)]
        public string DESCRIVA_TXG;

        /// <summary>
        /// Totale IVA della riga.
        /// </summary>
        [PartNumber("HN3386ZD")]
        [FieldBinding("IVATOTAL_IMP", null, true, false, "Totale IVA")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal IVATOTAL_IMP = 0.000000m;

        /// <summary>
        /// Aliquota IVA.
        /// </summary>
        [PartNumber("HN4386ZD")]
        [FieldBinding("RATEOIVA_ALI", null, true, false, "Rateo IVA")]
        [FieldRuleNumeric("ALI", 0)]
        public decimal RATEOIVA_ALI = 0.000000m;

        /// <summary>
        /// Ottiene il sommario dell'oggetto.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione al database.</param>
        /// <param name="theSummaryText">Testo del Sommario.</param>
        /// <param name="theErrorMessage">Eventuale errore.</param>
        /// <returns>true in caso di successo, false in caso di errore.</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Both out parameters are set first so that every path out of the inner block
                // leaves them assigned.
                theErrorMessage = null;

                theSummaryText = "";

                // When the caller passes no transaction, the method opens its own and is then the
                // only party that commits or rolls it back; otherwise the caller's transaction is
                // used untouched.
                SqlTransaction lTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                    lTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    // The summary is built by appending to this prefix, for example "Prev. Rossi
                    // Mario - <quote text> - Importo Riga: 36.62 (<line text>)".
                    theSummaryText = "Prev. ";

                    //Recupero il Preventivo.
                    PREV lPrev = new PREV();
                    // The parent quote is found through IDPREV_UID; a failed Read is turned into
                    // an exception so that the rollback below runs.
                    lPrev.ID_RGD = IDPREV_UID;

                    if (!lPrev.Read(lTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The supplier part is added only when the quote has a supplier; with a null
                    // IDFORN_UID the text goes straight from the prefix to the quote description.
                    if (lPrev.IDFORN_UID != null)
                    {
                        FORN lForn = new FORN();
                        // The supplier row gives the contact key, and the contact row gives the
                        // name shown.
                        lForn.ID_RGD = lPrev.IDFORN_UID;

                        if (!lForn.Read(lTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        CONT lCont = new CONT();
                        lCont.ID_RGD = lForn.IDCONTAT_UID;

                        if (!lCont.Read(lTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // A TIPO_TXC of "P" in either case selects surname then first name; any
                        // other value uses AZNDNOME_DNM. ToUpper is called on TIPO_TXC as read, so
                        // that field must hold a value here.
                        theSummaryText +=
                            (lCont.TIPO_TXC.ToUpper() == "P" ? lCont.PERSCOGN_COG + " " + lCont.PERSNOME_NOM : lCont.AZNDNOME_DNM)
                            + " - ";
                    }

                    // Both the quote description and the line description are passed through
                    // Utility.TroncaTestoLungo with 50.
                    theSummaryText +=
                        Utility.TroncaTestoLungo(lPrev.DESCRIZ_TXX, 50);

                    string lDescriz = Utility.TroncaTestoLungo(DESCRIZ_TXX, 50);
                    // IMPTOTAL_IMP is the stored line total including VAT, as set by
                    // CalcolaImportoTotale; ToString formats it with the current culture.
                    decimal lImport = IMPTOTAL_IMP;

                    theSummaryText +=
                        " - Importo Riga: " + lImport.ToString() + " (" + lDescriz + ")";

                    // Commit happens only for the transaction this method opened itself.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(lTransaction);
                }
                catch (Exception)
                {
                    // Rollback likewise touches only a locally opened transaction; the rethrow
                    // then carries the error to the outer catch.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(lTransaction);

                    throw;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed Read, ends here: the summary is nulled rather
                // than left half built, and false is returned.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;

                return false;
            }
        }

        /// <summary>
        /// Metodo evocato prima dell'inserimento dell'oggetto nel database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione.</param>
        /// <param name="theErrorMessage">Errore.</param>
        /// <returns></returns>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Recupero il Preventivo.
                PREV lPrev = new PREV();
                lPrev.ID_RGD = IDPREV_UID;
                // If the parent quote cannot be read, creation stops before any rights check.
                if (!lPrev.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Valido il diritto di modifica del Preventivo.
                lPrev.ValidateRight(theSqlTransaction, "UPDATE");

                // Recupero la RDAC.
                RDAC lRdac = new RDAC();
                // The RDAC is reached through the quote's IDRDAC_UID, so both parent levels must
                // allow UPDATE before a line can be added; any exception raised along the way is
                // caught below and returned as an error.
                lRdac.ID_RGD = lPrev.IDRDAC_UID;
                if (!lRdac.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Valido il diritto di modifica della RDAC.
                lRdac.ValidateRight(theSqlTransaction, "UPDATE");

                // A zero unit price or zero quantity stops the create with this message, and the
                // base hook is then not called.
                if(IMPUNIT_IMP == 0 || QUANTITA_NMC == 0)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Per creare la Riga di Ordine sono necessari un Importo Unitario ed una Quantità maggiori di zero.");
                    return false;
                }

                // Totals are recomputed from unit price, quantity and rate on every create, so
                // values already set in IMPTOTAL_IMP and IVATOTAL_IMP are overwritten before the
                // base step.
                CalcolaImportoTotale();

                // The base hook runs last, so only a line that passed the rights checks and the
                // zero check gets past it.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo evocato dopo l'inserimento dell'oggetto nel database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione.</param>
        /// <param name="theNeedReload">True se serve ricaricare i dati, false altrimenti.</param>
        /// <param name="theErrorMessage">Errore.</param>
        /// <returns></returns>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPrev = new PREV();
                // The quote is re-read after the line has been written, in the same transaction as
                // the insert.
                lPrev.ID_RGD = IDPREV_UID;

                if (!lPrev.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Aggiorno l'importo totale del Preventivo.
                if (!lPrev.AggiornaImportoTotalePreventivo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // theNeedReload is passed on unchanged for the base class to decide.
                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo evocato prima dell'aggiornamento dell'oggetto nel database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione.</param>
        /// <param name="theErrorMessage">Errore.</param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Recupero il Preventivo.
                PREV lPrev = new PREV();
                // The same parent checks as on create: the quote and its RDAC must both pass
                // ValidateRight with "UPDATE".
                lPrev.ID_RGD = IDPREV_UID;
                if (!lPrev.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Valido il diritto di modifica del Preventivo.
                lPrev.ValidateRight(theSqlTransaction, "UPDATE");

                // Recupero la RDAC.
                RDAC lRdac = new RDAC();
                lRdac.ID_RGD = lPrev.IDRDAC_UID;
                if (!lRdac.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Valido il diritto di modifica della RDAC.
                lRdac.ValidateRight(theSqlTransaction, "UPDATE");

                // The update is held to the same non-zero rule as create, with the same message
                // text.
                if (IMPUNIT_IMP == 0 || QUANTITA_NMC == 0)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Per creare la Riga di Ordine sono necessari un Importo Unitario ed una Quantità maggiori di zero.");
                    return false;
                }

                // Totals are recomputed on every update, so a changed price, quantity or rate is
                // reflected before the base step.
                CalcolaImportoTotale();

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo evocato dopo l'aggiornamento dell'oggetto nel database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione.</param>
        /// <param name="theNeedReload">True se serve ricaricare i dati, false altrimenti.</param>
        /// <param name="theErrorMessage">Errore.</param>
        /// <returns></returns>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPrev = new PREV();
                // After an update the quote is reloaded and asked to recompute its total, so a
                // changed line total reaches the quote.
                lPrev.ID_RGD = IDPREV_UID;

                if (!lPrev.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Aggiorno l'importo totale del Preventivo.
                if (!lPrev.AggiornaImportoTotalePreventivo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo evocato prima della cancellazione dell'oggetto dal database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione.</param>
        /// <param name="theCausal">Causale di cancellazione.</param>
        /// <param name="theErrorMessage">Errore.</param>
        /// <returns></returns>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Recupero il Preventivo.
                PREV lPrev = new PREV();
                // Deleting a line needs UPDATE rights on the quote and on its RDAC, exactly as
                // editing does.
                lPrev.ID_RGD = IDPREV_UID;
                if (!lPrev.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Valido il diritto di modifica del Preventivo.
                lPrev.ValidateRight(theSqlTransaction, "UPDATE");

                // Recupero la RDAC.
                RDAC lRdac = new RDAC();
                lRdac.ID_RGD = lPrev.IDRDAC_UID;
                if (!lRdac.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Valido il diritto di modifica della RDAC.
                lRdac.ValidateRight(theSqlTransaction, "UPDATE");

                //Recupero i riferimenti a questa riga nelle righe dell'Ordine.
                DataTable lRefOrig = new DataTable();

                ORRG lOrrg = new ORRG();

                // Every ORRG row whose IDPRRG___UID column refers to this line is loaded into
                // lRefOrig; with no such rows the loop below does nothing.
                if (!lOrrg.Read(new ParentReference(this, "IDPRRG___UID"), lRefOrig, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow lRifRow in lRefOrig.Rows)
                {
                    ORRG lOrrgToClear = new ORRG();
                    // Each row is loaded into its own ORRG object so that it can be saved through
                    // the normal Update path.
                    lOrrgToClear.LoadFromDataRow(lRifRow);
                    // The link to this line is cleared but the order line itself is kept, so no
                    // order line is left pointing at the row being deleted.
                    lOrrgToClear.IDPRRG_UID = null;

                    // Any result other than Success stops the delete with that error before the
                    // base hook runs.
                    if (lOrrgToClear.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // The base delete hook runs only after every referencing order line has been
                // detached.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo evocato dopo la cancellazione dell'oggetto dal database.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione.</param>
        /// <param name="theErrorMessage">Errore.</param>
        /// <returns></returns>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPrev = new PREV();
                // The quote is reloaded once the line is gone, so its recomputed total no longer
                // includes this line.
                lPrev.ID_RGD = IDPREV_UID;

                if (!lPrev.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Aggiorno l'importo totale del Preventivo.
                if (!lPrev.AggiornaImportoTotalePreventivo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Calcola l'importo IVA e l'importo totale della riga.
        /// </summary>
        private void CalcolaImportoTotale()
        {
            // RATEOIVA_ALI is read as a percentage. VAT comes from the unrounded net amount; for
            // example, unit 10.005, quantity 3 and rate 22 give 30.015 × 0.22 = 6.6033, which
            // rounds to 6.60.
            IVATOTAL_IMP = Math.Round(IMPUNIT_IMP * QUANTITA_NMC * (RATEOIVA_ALI / 100), 2);
            // The net amount is rounded on its own and then the rounded VAT is added. Math.Round
            // on decimal rounds halves to even by default, so 30.015 becomes 30.02, and the total
            // is 30.02 + 6.60 = 36.62.
            IMPTOTAL_IMP = Math.Round(IMPUNIT_IMP * QUANTITA_NMC, 2) + IVATOTAL_IMP;
        }
    }
}
