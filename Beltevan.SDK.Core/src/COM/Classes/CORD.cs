namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    using Beltevan.SDK.Core.Modules.CNT.Classes;
    using Beltevan.SDK.Core.Modules.COM.Queries;
    using Beltevan.SDK.Core.Modules.SEC.Classes;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Ordine della commessa
    /// </summary>
    [TableBinding("MDL_COM_CORD", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CORD")]
    public class CORD : BoundEntity
    {
        /// <summary>
        /// Id Commessa
        /// </summary>
        [FieldBinding("IDCOMM___UID", null, false, true, "Id Commessa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("DN4376OD")]
        public string IDCOMM_UID;

        /// <summary>
        /// Id Protocollo
        /// </summary>
        [FieldBinding("IDPROT___UID", null, true, true, "Id Protocollo")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.PROT))]
        [PartNumber("EN0376OD")]
        public string IDPROT_UID;

        /// <summary>
        /// Id User Responsabile gestione interna
        /// </summary>
        [FieldBinding("IDUSERRG_UID", null, true, true, "Id User Responsabile gestione interna")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(USER))]
        [PartNumber("NN4396HD")]
        public string IDUSERRG_UID;

        /// <summary>
        /// Numero
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("DN5376OD")]
        public long NUMERO_ING;

        /// <summary>
        /// Riferimento
        /// </summary>
        [FieldBinding("RIFERIM__TXG", null, true, true, "Riferimento")]
        [FieldRuleString("TXG", false)]
        [PartNumber("DN6376OD")]
        public string RIFERIM_TXG;

        /// <summary>
        /// Oggetto
        /// </summary>
        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", true)]
        [PartNumber("DN7376OD")]
        public string OGGETTO_TXG;

        /// <summary>
        /// Data Inizio Decorrenza
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio Decorrenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("DN8376OD")]
        public DateTime? DATAINIZ_DTC = null;

        /// <summary>
        /// Data Fine Decorrenza
        /// </summary>
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine Decorrenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("DN9376OD")]
        public DateTime? DATAFINE_DTC = null;

        /// <summary>
        /// Erogazione pianificata
        /// </summary>
        [FieldBinding("EROGAPIA_ING", null, true, false, "Erogazione pianificata")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN0396ED")]
        public long EROGAPIA_ING;

        /// <summary>
        /// SAL Erogazione Assoluto
        /// </summary>
        [FieldBinding("SALERASS_ING", null, true, false, "SAL Erogazione Assoluto")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN2396ED")]
        public long SALERASS_ING;

        /// <summary>
        /// SAL Erogazione Assoluto Completato
        /// </summary>
        [FieldBinding("SALERACM_ING", null, true, false, "SAL Erogazione Assoluto Completato")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN4396ED")]
        public long SALERACM_ING;

        /// <summary>
        /// Valore Economico pianificato
        /// </summary>
        [FieldBinding("VALECPIA_IMP", null, true, false, "Valore Economico pianificato")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("RN9396ED")]
        public decimal VALECPIA_IMP = 0.000000m;

        /// <summary>
        /// SAL Economico Assoluto
        /// </summary>
        [FieldBinding("SALECASS_IMP", null, true, false, "SAL Economico Assoluto")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("SN1396ED")]
        public decimal SALECASS_IMP = 0.000000m;

        /// <summary>
        /// SAL Economico Assoluto Completato
        /// </summary>
        [FieldBinding("SALECACM_IMP", null, true, false, "SAL Economico Assoluto Completato")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("SN3396ED")]
        public decimal SALECACM_IMP = 0.000000m;

        /// <summary>
        /// SAL Economico relativo
        /// </summary>
        [FieldBinding("SALECREL_ALI", null, true, false, "SAL Economico relativo")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("SN5396ED")]
        public decimal SALECREL_ALI = 0.000000m;

        /// <summary>
        /// SAL Erogazione relativo
        /// </summary>
        [FieldBinding("SALERREL_ALI", null, true, false, "SAL Erogazione relativo")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("SN6396ED")]
        public decimal SALERREL_ALI = 0.000000m;

        /// <summary>
        /// SAL Economico relativo completato
        /// </summary>
        [FieldBinding("SALECRCM_ALI", null, true, false, "SAL Economico relativo completato")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("SN7396ED")]
        public decimal SALECRCM_ALI = 0.000000m;

        /// <summary>
        /// SAL Erogazione relativo completato
        /// </summary>
        [FieldBinding("SALERRCM_ALI", null, true, false, "SAL Erogazione relativo completato")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("SN8396ED")]
        public decimal SALERRCM_ALI = 0.000000m;

        /// <summary>
        /// Totale contrattuale complessivo
        /// </summary>
        [FieldBinding("TCONTRCM_IMP", null, true, true, "Totale contrattuale complessivo")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("WN7396ED")]
        public decimal TCONTRCM_IMP = 0.000000m;

        /// <summary>
        /// Totale erogazione complessiva
        /// </summary>
        [FieldBinding("TEROGCMM_ING", null, true, true, "Totale erogazione complessiva")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("WN8396ED")]
        public long TEROGCMM_ING;

        /// <summary>
        /// Inizio turno lavorativo in minuti
        /// </summary>
        [FieldBinding("TULAVINI_ING", null, true, true, "Inizio turno lavorativo in minuti")]
        [FieldRuleNumeric("ING", 480)]
        [PartNumber("WN9396ED")]
        public long TULAVINI_ING = 480;

        /// <summary>
        /// Fine turno lavorativo in minuti
        /// </summary>
        [FieldBinding("TULAVFIN_ING", null, true, true, "Fine turno lavorativo in minuti")]
        [FieldRuleNumeric("ING", 960)]
        [PartNumber("XN0396ED")]
        public long TULAVFIN_ING = 960;

        /// <summary>
        /// Data di Bozza
        /// </summary>
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di Bozza")]
        [FieldRuleDate("DTR", false, 0L)]
        [PartNumber("KN0396HD")]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Creazione in Bozza")]
        public DateTime? DTBOZZA_DTR = null;

        /// <summary>
        /// Data di Riesamina
        /// </summary>
        [FieldBinding("DTRIESAM_DTC", null, true, true, "Data di Riesamina")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN1396HD")]
        [FieldStatusBinding("Riesaminato", "RIESA")]
        [FieldStatusTransition("BOZZA", 10, "Riesamina")]
        public DateTime? DTRIESAM_DTC = null;

        /// <summary>
        /// Data di rifiuto
        /// </summary>
        [FieldBinding("DTRIFIUT_DTC", null, true, true, "Data di rifiuto")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN2396HD")]
        [FieldStatusBinding("Rifiutato", "RIFIU")]
        [FieldStatusTransition("RIESA", 10, "Rifiuta")]
        public DateTime? DTRIFIUT_DTC = null;

        /// <summary>
        /// Data di accettazione
        /// </summary>
        [FieldBinding("DTACCETT_DTC", null, true, true, "Data di accettazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN3396HD")]
        [FieldStatusBinding("Accettato", "ACCET")]
        [FieldStatusTransition("RIESA", 10, "Accetta")]
        public DateTime? DTACCETT_DTC = null;

        /// <summary>
        /// Data di pianificazione
        /// </summary>
        [FieldBinding("DTPIANIF_DTC", null, true, true, "Data di pianificazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN4396HD")]
        [FieldStatusBinding("In pianificazione", "PIANI")]
        [FieldStatusTransition("ACCET", 10, "Pianifica")]
        public DateTime? DTPIANIF_DTC = null;

        /// <summary>
        /// Data di esecuzione
        /// </summary>
        [FieldBinding("DTESECUZ_DTC", null, true, true, "Data di esecuzione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN5396HD")]
        [FieldStatusBinding("In esecuzione", "ESECU")]
        [FieldStatusTransition("PIANI", 10, "Metti in esecuzione")]
        public DateTime? DTESECUZ_DTC = null;

        /// <summary>
        /// Data di completamento
        /// </summary>
        [FieldBinding("DTCOMPLE_DTC", null, true, true, "Data di completamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN6396HD")]
        [FieldStatusBinding("Completato", "COMPL")]
        [FieldStatusTransition("ESECU", 10, "Completa")]
        [FieldStatusTransition("SOSPE", 20, "Completa")]
        [FieldStatusTransition("POSTV", 30, "Completa")]
        public DateTime? DTCOMPLE_DTC = null;

        /// <summary>
        /// Data di sospensione
        /// </summary>
        [FieldBinding("DTSOSPEN_DTC", null, true, true, "Data di sospensione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN7396HD")]
        [FieldStatusBinding("Sospeso", "SOSPE")]
        [FieldStatusTransition("ESECU", 10, "Sospendi")]
        public DateTime? DTSOSPEN_DTC = null;

        /// <summary>
        /// Data di annullamento
        /// </summary>
        [FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("KN8396HD")]
        [FieldStatusBinding("Annullato", "ANNUL")]
        [FieldStatusTransition("ACCET", 15, "Annulla")]
        [FieldStatusTransition("PIANI", 20, "Annulla")]
        [FieldStatusTransition("ESECU", 30, "Annulla")]
        [FieldStatusTransition("SOSPE", 40, "Annulla")]
        [FieldStatusTransition("POSTV", 50, "Annulla")]
        public DateTime? DTANNULL_DTC = null;

        /// <summary>
        /// Responsabile del Riesame
        /// </summary>
        [FieldBinding("RIESRESP_TXG", null, true, true, "Responsabile del Riesame")]
        [FieldRuleString("TXG", false)]
        [PartNumber("LN6396HD")]
        public string RIESRESP_TXG;

        /// <summary>
        /// Testo del Riesame
        /// </summary>
        [FieldBinding("RIESTEST_TXX", null, true, true, "Testo del Riesame")]
        [FieldRuleString("TXX", false)]
        [PartNumber("LN7396HD")]
        public string RIESTEST_TXX;

        /// <summary>
        /// Data di post vendita
        /// </summary>
        [FieldBinding("DTPOSTVN_DTC", null, true, true, "Data di post vendita")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("LN8396HD")]
        [FieldStatusBinding("Post vendita", "POSTV")]
        [FieldStatusTransition("ESECU", 5, "Post vendita")]
        [FieldStatusTransition("SOSPE", 20, "Post vendita")]
        public DateTime? DTPOSTVN_DTC = null;


        /// <summary>
        /// Restituisce un messaggio riepilogativo da visualizzare sulle liste degli oggetti che estendono questa classe.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL</param>
        /// <param name="theSummaryText">Testo riepilogativo da visualizzare</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione ha successo lo stato restituito sarà vero (true). In caso contrario sarà falsa (false) e il dettaglio</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Always set first, so the out parameter is assigned before any code below can
                // throw.
                theSummaryText = "";

                string lSubStrOggettoTXG = null;

                // The subject is required, but a null value here throws, and the catch turns it
                // into a failed result. Only the first 50 characters are shown, so a 120-character
                // subject is cut to 50.
                if (this.OGGETTO_TXG.Length < 50)
                    lSubStrOggettoTXG = this.OGGETTO_TXG;
                else
                    lSubStrOggettoTXG = this.OGGETTO_TXG.Substring(0, 50);

                // The number is padded to four digits, so 7 shows as "0007". Larger numbers show
                // in full, so 12345 stays "12345".
                theSummaryText = theSummaryText + lSubStrOggettoTXG + " (Numero: " + this.NUMERO_ING.ToString("0000") + ")";

                theErrorMessage = null;
                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return (false);
            }
        }

        /// <summary>
        /// Policy di business invocata prima di cambiare lo stato di un oggetto.
        /// </summary>
        /// <remarks>
        /// Quando un flusso richiama questa policy, viene preventivamente invocato il metodo di GetNativeStatusForWorkflow, dove il livello di implementazione determina la conversione dal valore dello stato che proviene dalle workflow in un valore di stato nativo accettabile dalla classe contenitore.
        /// </remarks>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theCurrentNativeStatusCode">Codice dello stato corrente</param>
        /// <param name="theTargetNativeStatusCode">Codice dello stato obiettivo che verrà cambiato se l'operazione andrà a buon fine.</param>
        /// <param name="theWorkflowTransitionNote">Note aggiornate dal contesto del workflow</param>
        /// <param name="theCustomData">Valore custom impostato dal contesto</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione ha successo lo stato restituito sarà vero (true). In caso contrario sarà falsa (false) e il dettaglio</returns>
        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The key is built as "CURRENT-TARGET" in upper case, so "esecu" to "compl"
                // matches "ESECU-COMPL". Pairs that are not listed below pass with no extra check.
                // A null status code throws and is reported as a failure.
                switch (theCurrentNativeStatusCode.ToUpper() + "-" + theTargetNativeStatusCode.ToUpper())
                {
                    case "BOZZA-RIESA":
                        {

                            // Review text is required to move from draft to reviewed. Only null is
                            // rejected, so an empty string gets through.
                            if (this.RIESTEST_TXX == null)
                            {
                                theErrorMessage = new ErrorMessage("Non è possibile registrare il riesame senza compilare il relativo campo di testo", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }

                            // If no reviewer is given, the full name of the user in the active
                            // session is filled in. This happens before the status change is
                            // stored.
                            if (RIESRESP_TXG == null || RIESRESP_TXG == "")
                            {

                                USER lUSER = new USER();
                                lUSER.ID_RGD = SESS.ActiveSession.IDUSER_UID;


                                // If the session user cannot be read, the whole transition fails.
                                if (!lUSER.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                RIESRESP_TXG = lUSER.FULLNAME_TXG;
                            }

                            break;
                        }

                    // Every way into Completed is listed here: from execution, suspended and
                    // after-sales. This matches the transitions declared on DTCOMPLE_DTC. A new
                    // source status for Completed must be added here too, or it will skip the
                    // phase check.
                    case "ESECU-COMPL":
                    case "SOSPE-COMPL":
                    case "POSTV-COMPL":
                        {
                            // Completing is refused while any phase is still open. The rule is in
                            // VerificaCompletamentoOrdine.
                            if (!this.VerificaCompletamentoOrdine(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            break;
                        }
                }


                // Returning true only allows the change. The base class applies the new status.
                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }

        }

        /// <summary>
        /// Policy di business eseguita prima di effettuare la create.
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione ha successo lo stato restituito sarà vero (true). In caso contrario sarà falsa (false) e il dettaglio</returns>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The number comes from GETULTIMONUMEROORDINECOMMESSA and is assigned exactly as
                // returned, with no +1 applied here. Whether it is the next free number depends on
                // that query. The read runs in the caller's transaction, if there is one.
                long lUltimoNumeroOrdineCommessa = 0;
                if (!this.GetUltimoNumeroOrdineCommessa(theSqlTransaction, out lUltimoNumeroOrdineCommessa, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Any NUMERO_ING set by the caller is overwritten on create.
                this.NUMERO_ING = lUltimoNumeroOrdineCommessa;

                // A missing reference defaults to the parent job's code. An empty string is not
                // null, so it is kept.
                if (this.RIFERIM_TXG == null)
                {
                    // The parent job must be readable, otherwise the create fails, even though
                    // only its code is used.
                    COMM lCOMM = new COMM();
                    lCOMM.ID_RGD = this.IDCOMM_UID;
                    if (!lCOMM.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (lCOMM.CODICOMM_TXG != null)
                        this.RIFERIM_TXG = lCOMM.CODICOMM_TXG;
                }

                // The base create policy runs only after the number and reference are set.
                return (base.OnBeforeCreate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        /// <summary>
        /// Policy di business eseguita prima di effettuare l'update.
        /// </summary>
        /// <remarks>
        /// Nel caso in cui un update non debba avvenire perchè le condizioni della policy non sono rispettate, la policy può restituire un valore di falso (false), specificandolo nel parametro anModified. In questo modo la funzione di update chiamante non lancerà errori ma restituirà false senza eseguire il comando di aggiornamento.
        /// </remarks>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione ha successo lo stato restituito sarà vero (true). In caso contrario sarà falsa (false) e il dettaglio</returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The relative progress figures are percentages of the contract totals, rounded to
                // 2 decimals. They are recomputed on every update from the absolute fields, so
                // values set directly on the *_ALI fields are lost. A zero total gives 0 rather
                // than dividing by zero. Example: SALECASS_IMP 2500 with TCONTRCM_IMP 10000 gives
                // 25.00.
                decimal lSalEconRel = (this.TCONTRCM_IMP == 0.0M) ? 0 : (this.SALECASS_IMP / this.TCONTRCM_IMP) * 100.0M;
                // Delivery progress follows the same rule with minutes: SALERASS_ING 90 out of
                // TEROGCMM_ING 360 gives 25.00. A zero total gives 0.
                decimal lSalErogRel = (this.TEROGCMM_ING == 0) ? 0 : (((decimal)this.SALERASS_ING) / (decimal)this.TEROGCMM_ING) * 100.0M;

                // Completed-only progress is worked out the same way, using the amounts from
                // completed phases.
                decimal lSalEconRelComplet = (this.TCONTRCM_IMP == 0.0M) ? 0 : (this.SALECACM_IMP / this.TCONTRCM_IMP) * 100.0M;
                decimal lSalErogRelComplet = (this.TEROGCMM_ING == 0) ? 0 : (((decimal)this.SALERACM_ING) / (decimal)this.TEROGCMM_ING) * 100.0M;

                this.SALECREL_ALI = Math.Round(lSalEconRel, 2);
                this.SALERREL_ALI = Math.Round(lSalErogRel, 2);

                this.SALECRCM_ALI = Math.Round(lSalEconRelComplet, 2);
                this.SALERRCM_ALI = Math.Round(lSalErogRelComplet, 2);

                // The base update policy runs after the derived fields are set, so they are saved
                // with the same update.
                return (base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        /// <summary>
        /// Policy di business eseguita prima di effettuare una eliminazione.
        /// </summary>
        /// <remarks>
        /// Nel caso in cui una delete non debba avvenire perchè le condizioni della policy non sono rispettate, la policy può restituire un valore di falso (false), specificandolo nel parametro theIsProceedErrorFree. In questo modo la funzione di delete chiamante non lancerà errori ma restituirà false senza eseguire il comando di eliminazione.
        /// </remarks>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theCausal">Causale eventuale del perchè si sta elimiando questo oggetto.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione non ha problemi restituisce vero (true), altrimenti in caso di errori o di policy di eliminazione non rispettate restituisce falso (false).</returns>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            // Child records are removed before the order itself, so no row is left pointing at a
            // deleted order. Everything runs in the caller's transaction. If one step fails, the
            // remaining steps are skipped and the delete is refused.
            try
            {
                /***************************************/
                /*** ELIMINAZIONE FASI DELL'ORDINE   ***/
                /***************************************/
                CORG lCORG = new CORG();
                // CORG rows are deleted through the IDCORD___UID link.
                if (!lCORG.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCORD___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                /***************************************/
                /*** ELIMINAZIONE PARTIZIONE ORDINE  ***/
                /***************************************/
                CORP lCORP = new CORP();
                // Invoicing instalments (CORP) are removed. CreaPianoFatturazione writes these
                // rows.
                if (!lCORP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCORD___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                /***************************************/
                /*** ELIMINAZIONE COND. DI FATTURAZ. ***/
                /***************************************/
                CORF lCORF = new CORF();
                // Invoicing conditions (CORF) are removed.
                if (!lCORF.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCORD___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                /***************************************/
                /*** ELIMINAZIONE ASSEGNAZ. FASE     ***/
                /***************************************/
                OFAS lOFAS = new OFAS();                
                // Phase assignments (OFAS) are removed. These are the rows that planning and shift
                // realignment read.
                if (!lOFAS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCORD___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);



                // The base delete policy runs only after all children are gone.
                return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        /// <summary>
        /// Aggiorna i dati di pianificazione nell'ordine, ricavandosi le informazioni dalle fasi di commessa.
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione non ha problemi restituisce vero (true), altrimenti in caso di errori o di policy diminuite rispettate restituisce falso (false).</returns>
        public bool AggiornaDatiPianificazione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAS lOFAS = new OFAS();
                DataTable lFASI_ORDINE = new DataTable();
                // These rows are the order's phase assignments (OFAS), read through the caller's
                // transaction.
                if (!lOFAS.Read(new ParentReference(this, "IDCORD___UID"), lFASI_ORDINE, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                
                decimal pValEconPia = 0.0M;
                long pErogazPia = 0;

                decimal pSalEcon = 0.0M;
                long pSalErog = 0;

                decimal pSalEconComplet = 0.0M;
                long pSalErogComplet = 0;

                String pStato;

                foreach (DataRow lDR in lFASI_ORDINE.Rows)
                {

                    lOFAS = new OFAS();
                    lOFAS.LoadFromDataRow(lDR);
                    
                    pStato = lOFAS.GetNativeStatusCode();

                    // Phases in draft or cancelled status count toward no total at all, planned or
                    // completed.
                    if ((pStato == "BOZZA") || (pStato == "ANNUL")) continue;

                    // The economic progress of a phase is its value scaled by minutes worked over
                    // planned minutes. Planned minutes are duration times staff. Example: value
                    // 1000, 120 minutes, 2 staff, 60 minutes worked gives 1000 × 60/240 = 250. A
                    // phase with zero duration adds 0. Duration is checked but staff count is not,
                    // so zero staff with a positive duration divides by zero, and the whole
                    // recalculation fails.
                    decimal pSalEconTemp = (lOFAS.DURATMIN_ING > 0) ? lOFAS.VALORE_IMP * ((decimal)lOFAS.ERLAVNUM_ING / ((decimal)(lOFAS.DURATMIN_ING * lOFAS.NUMADDET_ING))) : 0.000000M;

                    pValEconPia += lOFAS.VALORE_IMP;
                    // Planned delivery is measured in person-minutes: duration times staff count.
                    pErogazPia += lOFAS.DURATMIN_ING * lOFAS.NUMADDET_ING;

                    pSalEcon += pSalEconTemp;
                    pSalErog += lOFAS.ERLAVNUM_ING;
                    
                    // The completed totals take in only phases that are already completed. The
                    // absolute totals also take in phases still running.
                    pSalEconComplet += (pStato == "COMPL") ? pSalEconTemp : 0.000000M;
                    pSalErogComplet += (pStato == "COMPL") ? lOFAS.ERLAVNUM_ING : 0;

                }

                // All six totals are replaced, not added to. An order with no counted phases ends
                // up with zeros.
                this.VALECPIA_IMP = pValEconPia;
                this.EROGAPIA_ING = pErogazPia;

                this.SALECASS_IMP = pSalEcon;
                this.SALERASS_ING = pSalErog;

                this.SALECACM_IMP = pSalEconComplet;
                this.SALERACM_ING = pSalErogComplet;

                // Update returns a non-zero code on error. Saving through Update also fires
                // OnBeforeUpdate, which recomputes the relative percentages from these totals.
                if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }


        /// <summary>
        /// Ricalcola le date di avanzamento delle fasi dell'ordine, considerando il Turni Lavorativi
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione non ha problemi restituisce vero (true), altrimenti in caso di errori o di policy diminuite rispettate restituisce falso (false).</returns>
        public bool RiallineaFasiATurnoLavoro(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // With equal shift start and end, there is no shift to fit to, so the phases are
                // left as they are. Only equality is tested here, so an end before the start still
                // goes on.
                if (this.TULAVFIN_ING - this.TULAVINI_ING == 0)
                {
                    //TURNI NON IMPOSTATI
                    return (true);
                }

                // If no transaction is passed in, a local one is opened so all phase end dates
                // change together. Commit and rollback happen here only in that case. A
                // transaction passed in by the caller is left for the caller to finish.
                SqlTransaction lSqlTransaction = theSqlTransaction;
                if (lSqlTransaction == null) lSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    OFAS lOFAS = new OFAS();
                    DataTable lFASI_ORDINE = new DataTable();
                    if (!lOFAS.Read(new ParentReference(this, "IDCORD___UID"), lFASI_ORDINE, lSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    foreach (DataRow lDR in lFASI_ORDINE.Rows)
                    {
                        lOFAS = new OFAS();
                        lOFAS.LoadFromDataRow(lDR);

                        DateTime? lDataFineSchedulata;
                        // The end date is worked out by the phase, using this order's shift bounds
                        // (TULAVINI_ING/TULAVFIN_ING, in minutes from midnight, default 480 to
                        // 960).
                        if (!lOFAS.CalcolaDataFine(this, out lDataFineSchedulata, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        lOFAS.DATAFINE_DTC = lDataFineSchedulata;

                        // UpdateRaw is used here rather than Update, and a non-zero result counts
                        // as failure.
                        if (lOFAS.UpdateRaw(lSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(lSqlTransaction);


                }
                catch (Exception ex)
                {
                    // The rollback only touches the local transaction. The exception is then
                    // rethrown so the outer catch can report it.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(lSqlTransaction);
                    throw (ex);

                }

                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }


        /// <summary>
        /// Metodo di utilità per ricavarsi l'ultimo numero dell'ordine di commessa.
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione non ha problemi restituisce vero (true), altrimenti in caso di errori o di policy diminuite rispettate restituisce falso (false).</returns>
        private bool GetUltimoNumeroOrdineCommessa(SqlTransaction theSqlTransaction, out long theUltimoNumeroOrdineCommessa, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable lDT_NOC = null;
                // The query's first cell must hold a non-null long. An empty result or a different
                // numeric type throws and is reported as a failure.
                if (!SqlServerDriver.ReadCustomTable(new GETULTIMONUMEROORDINECOMMESSA(), theSqlTransaction, out lDT_NOC, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theUltimoNumeroOrdineCommessa = (long)lDT_NOC.Rows[0][0];

                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theUltimoNumeroOrdineCommessa = 0;
                return (false);
            }
        }

        /// <summary>
        /// Splits the order's total price into theNumeroRate equal instalments, spaced
        /// theDurataIntervallo months apart. Example: a total of 9000 in 3 instalments every 2
        /// months gives three rows of 3000, at months 2, 4 and 6. Existing instalments are deleted
        /// only when theEliminaPianoFatt is true; otherwise the new ones are added to them. None of
        /// these calls pass a transaction, so a failure partway can leave some instalments created.
        /// </summary>
        public bool CreaPianoFatturazione(bool theEliminaPianoFatt, string theModFatturazione, bool theFattPosticipata, string theIdTipoPagamento, long theDurataIntervallo, long theNumeroRate, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (theEliminaPianoFatt)
                {
                    CORP lCORP = new CORP();
                    if (!lCORP.Delete(new ParentReference(this, "IDCORD___UID"), out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                CORG lCORG = new CORG();
                DataTable lFASI_ORDINE = new DataTable();
                // The total is the sum of IMPTOTAL_IMP across all CORG rows of the order, whatever
                // their status.
                if (!lCORG.Read(new ParentReference(this, "IDCORD___UID"), lFASI_ORDINE, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                decimal lPrezzoTotaleOrdine = 0.0M;

                foreach (DataRow lDR in lFASI_ORDINE.Rows)
                {
                    lCORG = new CORG();
                    lCORG.LoadFromDataRow(lDR);

                    lPrezzoTotaleOrdine += lCORG.IMPTOTAL_IMP;
                }



                // A count of zero or less creates no instalments and still returns true.
                for (int i = 1; i <= theNumeroRate; i++)
                {
                    CORP lCORP = new CORP
                    {
                        ID_RGD = null,
                        MODFATT_TXC = theModFatturazione,
                        IDTPAG_UID = theIdTipoPagamento,
                        POSTICIP_SNG = theFattPosticipata,
                        PERMESI_ING = theDurataIntervallo * i,
                        SALDESCR_TXG = null,
                        IMPORTO_IMP = (lPrezzoTotaleOrdine == 0) ? 0.0M : lPrezzoTotaleOrdine / theNumeroRate,
                        IDCORD_UID = this.ID_RGD
                    };

                    if (lCORP.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                }
                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        #region Metodi di interfaccia utente



        /// <summary>
        /// metodo di system per costruire i dati della combo delle MODALITÀ DI FATTURAZIONE
        /// </summary>
        /// <param name="theCustomData">Parametro specificato tramite ParentBinding nella definizione della FieldBinding, posizionata sopra all'attributo della classe che rappresenta il dato.</param>
        /// <param name="theParentKeys">Lista di chiavi di contesto passate quando l'utente interacciava con la maschera, eseguendo l'operazione di modifica.</param>
        /// <param name="theErrorMessage">Qui verrà messo il messaggio di eccezione se ci sono stati errori all'interno del metodo.</param>
        /// <returns>Dovrà restituire la lista delle stringhe che popoleranno la combo box. Il tipo in uscita set List&lt;KeyValuePair&lt;object, string&gt;&gt;, dove L'object sarà l'identificativo e la stringa sarà il testo di visualizzazione.</returns>
        public bool UIGetListaModalitaFatturazionePagamenti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModalitaFatturazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();

                // The keys C, O and S are the values stored in the invoicing mode field
                // (MODFATT_TXC). No default is offered.
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("C", "Alla Consegna"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("O", "All'Ordine"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("S", "SAL (Stato avanzamento lavori)"));


                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaModalitaFatturazione = null;
                theDefaultValue = null;
                return (false);
            }
        }

        /// <summary>
        /// metodo di system per costruire i dati della combo dei TIPI DI PAGAMENTO
        /// </summary>
        /// <param name="theCustomData">Parametro specificato tramite ParentBinding nella definizione della FieldBinding, posizionata sopra all'attributo della classe che rappresenta il dato.</param>
        /// <param name="theParentKeys">Lista di chiavi di contesto passate quando l'utente interacciava con la maschera, eseguendo l'operazione di modifica.</param>
        /// <param name="theErrorMessage">Qui verrà messo il messaggio di eccezione se ci sono stati errori all'interno del metodo.</param>
        /// <returns>Dovrà restituire la lista delle stringhe che popoleranno la combo box. Il tipo in uscita set List&lt;KeyValuePair&lt;object, string&gt;&gt;, dove L'object sarà l'identificativo e la stringa sarà il testo di visualizzazione.</returns>
        public bool UIGetListaTipiPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                theListaTipiPagamento = new List<KeyValuePair<object, string>>();


                TPAG lTPAG = new TPAG();
                DataTable lT_TPAG = new DataTable();
                // An empty parent reference reads every payment type, with no filter. Each is
                // listed as id and name.
                if (!lTPAG.Read(new ParentReference(null, ""), lT_TPAG, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow lDR in lT_TPAG.Rows)
                {
                    lTPAG = new TPAG();
                    lTPAG.LoadFromDataRow(lDR);

                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(lTPAG.ID_RGD, lTPAG.NOME_TXG));
                }

                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiPagamento = null;
                theDefaultValue = null;
                return (false);
            }
        }

        #endregion


        #region Metodi di utilità privati

        /// <param name="theSqlTransaction">Eventuale transazione SQL avviata oppure se non esiste transazione verrà passato null.</param>
        /// <param name="theErrorMessage">Conternirà il messaggio ed il tipo di errore nel caso in cui l'operazione non vada a buon fine.</param>
        /// <returns>Se l'operazione non ha problemi restituisce vero (true), altrimenti in caso di errori o di policy diminuite rispettate restituisce falso (false).</returns>
        private bool VerificaCompletamentoOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The query is filtered by this order's ID_RGD, so the order must already exist.
                VERIFICACOMPLETAMENTOORDINE lQUERY_VERIFICACOMPLETAMENTOORDINE = new VERIFICACOMPLETAMENTOORDINE() { INPUT_ID_ORDINE = { Value = this.ID_RGD } };

                DataTable lDT_RISULTATIVERIFICA = null;
                if (!SqlServerDriver.ReadCustomTable(lQUERY_VERIFICACOMPLETAMENTOORDINE, theSqlTransaction, out lDT_RISULTATIVERIFICA, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // The query must return one row with both counts. A missing row or a null value
                // throws and blocks the transition.
                int lNumeroTotaleFasi = Convert.ToInt32(lDT_RISULTATIVERIFICA.Rows[0]["COUNT_ALL_FASI"]);
                int lNumeroCompletateAnnullatoFasi = Convert.ToInt32(lDT_RISULTATIVERIFICA.Rows[0]["COUNT_FASI_COMPL_ANNUL"]);

                // An order with no phases may be completed. Otherwise every phase must be
                // completed or cancelled. For example, 5 phases with 4 closed are refused.
                if ((lNumeroTotaleFasi > 0) && (lNumeroTotaleFasi != lNumeroCompletateAnnullatoFasi))
                    throw new ErrorMessageException(new ErrorMessage("Prima di completare un Ordine occorre che tutte le Fasi siano completate o annullate.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                
                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }
        #endregion
    }
}
