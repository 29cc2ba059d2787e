/*
 * Represents one payment of a purchase order as a bound entity, linked by ID to its order, payment
 * type, reference quote and progress-of-work (SAL) record, and keeps the order's totals in step
 * with its own amounts. Before create and update, the hooks check the order with ValidateRight and
 * require a SAL when the billing mode is "S". They then derive the VAT total and gross amount from
 * the net amount and VAT rate. After create, update and delete, the order re-reads its rows and
 * recomputes its amounts in the same transaction. Validate refuses to clear the completed flag
 * while an invoice link has closed the payment, and CalcolaDate derives reference and payment
 * dates from the order and its neighbouring payments. Every method reports failure through a false
 * return plus an ErrorMessage rather than by throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.ACQ;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Pagamenti
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-OPAG")]
    [TableBinding("MDL_ACQ_OPAG", false, true, false)]
    public class OPAG
        : BoundEntity
    {
        #region FIELDS

        /// <summary>
        /// Tipo di Pagamento
        /// </summary>
        [FieldBinding("IDTPAG___UID", null, true, true, "Id Tipo di Pagamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPAG))]
        [PartNumber("GN9386YD")]
        public string IDTPAG_UID;

        /// <summary>
        /// ID dell'ordine
        /// </summary>
        [FieldBinding("IDORDN___UID", null, false, false, "Id Ordine")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(ORDN))]
        [PartNumber("HN0386YD")]
        public string IDORDN_UID;

        /// <summary>
        /// Preventivo di riferimento
        /// </summary>
        [FieldBinding("IDPREVRF_UID", null, true, true, "Id Preventivo di riferimento")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(PREV))]
        [PartNumber("SN5396AD")]
        public string IDPREVRF_UID;

        /// <summary>
        /// SAL dell'ordine di riferimento
        /// </summary>
        [FieldBinding("IDOSAL___UID", null, true, true, "Id SAL dell'Ordine")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(OSAL))]
        [PartNumber("TN4396BD")]
        public string IDOSAL_UID;

        /// <summary>
        /// Modalità di calcolo della data da utilizzare per il calcolo delle date di riferimento
        /// </summary>
        [FieldBinding("MODFATT__TXC", null, true, true, "Modalità di Fatturazione")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("CN6386ZD")]
        public string MODFATT_TXC;

        /// <summary>
        /// Fatturazione Posticipata
        /// </summary>
        [FieldBinding("POSTICIP_SNG", null, true, true, "Fatturazione Posticipata")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN7386ZD")]
        public bool POSTICIP_SNG;

        /// <summary>
        /// Periodo in mesi
        /// </summary>
        [FieldBinding("PERMESI__ING", null, true, true, "Periodo in Mesi")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("CN8386ZD")]
        public long PERMESI_ING;

        /// <summary>
        /// Descrizione del sal copiato dell'ordine di riferimento
        /// </summary>
        [FieldBinding("SALDESCR_TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("CN9386ZD")]
        public string SALDESCR_TXG;

        /// <summary>
        /// CODICE IVA CONTABILE
        /// </summary>
        [FieldBinding("CODICIVA_TXG", null, true, true, "Codice IVA")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("IN8386ZD")]
        public string CODICIVA_TXG;

        /// <summary>
        /// Descrizione del codice IVA
        /// </summary>
        [FieldBinding("DESCRIVA_TXG", null, true, false, "Descrizione IVA")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("IN9386ZD")]
        public string DESCRIVA_TXG;

        /// <summary>
        /// Completato
        /// </summary>
        [FieldBinding("COMPLET__SNG", null, true, true, "Completato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("SN2396AD")]
        public bool COMPLET_SNG;

        /// <summary>
        /// Previsionale
        /// </summary>
        [FieldBinding("PREVIS___SNG", null, true, true, "Previsionale")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN5396BD")]
        public bool PREVIS_SNG;

        /// <summary>
        /// Data di Inizio di riferimento
        /// </summary>
        [FieldBinding("DTINIRIF_DTC", null, true, true, "Data Inizio Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("TN5396BD")]
        public DateTime? DTINIRIF_DTC;

        /// <summary>
        /// Data di Fine di riferimento
        /// </summary>
        [FieldBinding("DTFINRIF_DTC", null, true, true, "Data Fine Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("TN6396BD")]
        public DateTime? DTFINRIF_DTC;

        /// <summary>
        /// Data di Pagamento
        /// </summary>
        [FieldBinding("DTPAGAM__DTC", null, true, true, "Data Pagamento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("TN7396BD")]
        public DateTime? DTPAGAM_DTC;

        /// <summary>
        /// Importo
        /// </summary>        
        [FieldBinding("IMPORTO__IMP", null, true, false, "Importo")]        
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]        
        [PartNumber("GN8386YD")]                
        public decimal IMPORTO_IMP = 0.000000m;
        
        /// <summary>
        /// Totale IVA
        /// </summary>        
        [FieldBinding("IVATOTAL_IMP", null, true, false, "Totale IVA")]        
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]        
        [PartNumber("JN0386ZD")]                
        public decimal IVATOTAL_IMP = 0.000000m;
        
        /// <summary>
        /// Rateo IVA %
        /// </summary>        
        [FieldBinding("RATEOIVA_ALI", null, true, false, "Rateo IVA")]        
        [FieldRuleNumeric("ALI", 0)]        
        [PartNumber("JN1386ZD")]                
        public decimal RATEOIVA_ALI = 0.000000m; 
        
        /// <summary>
        /// Importo Netto
        /// </summary>        
        [FieldBinding("IMPNETTO_IMP", null, true, true, "Importo Netto")]        
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]        
        [PartNumber("JN2386ZD")]                
        public decimal IMPNETTO_IMP = 0.000000m;
        
        #endregion FIELDS

        #region METHODS

        /// <summary>
        /// Summary (Sintesi) del record. Primo parametro in uscita.
        /// </summary>
        /// <param name="theSummaryText">Primo parametro in uscita dalla funzione, contiene generalmente i dati chiave identificativi del DataRow, se possibile ricavati con una lettura al DB</param>
        /// <param name="theErrorMessage">Secondo parametro in uscita dalla funzione, contenente un oggetto Error (errore) con nr, testo, stack ecc.</param>
        /// <param name="theSqlTransaction">Transazione su SqlServer</param>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Builds a readable summary by walking payment → order → supplier → contact, each read
            // inside the caller's transaction; any failed read becomes an exception so the single
            // catch below handles every failure the same way.
            try
            {
                // Both out parameters are set first so they are assigned on the success path; the
                // summary starts empty and is appended to.
                theErrorMessage = default(ErrorMessage);
                theSummaryText = "";

                //Recupero l'ordine
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = IDORDN_UID;
                // Read reports failure through its return value; throwing here carries the read's
                // ErrorMessage to the catch, which wraps it in a new ErrorMessage.
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                FORN theFornitore = new FORN();
                // The supplier is found through the order, so a payment whose order has no
                // supplier depends on how FORN.Read treats a missing ID.
                theFornitore.ID_RGD = theOrdine.IDFORN_UID;
                if (!theFornitore.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                CONT theContatto = new CONT();
                theContatto.ID_RGD = theFornitore.IDCONTAT_UID;
                if (!theContatto.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // A non-null company name wins; otherwise surname and first name are joined with a
                // space, so a contact with neither yields a single space.
                string theNomeContatto = "";
                if(theContatto.AZNDNOME_DNM!=null)
                    theNomeContatto = theContatto.AZNDNOME_DNM;
                else
                    theNomeContatto = theContatto.PERSCOGN_COG + " " + theContatto.PERSNOME_NOM;

                long theNumero = theOrdine.NUMERO_ING;
                decimal theImporto = theOrdine.IMPORTO_IMP;
                // The "#,###.00" format uses the current culture's separators and prints no
                // integer digit for values below one, so 0 appears as ".00" and 1234.5 as
                // "1,234.50" under an English culture.
                theSummaryText += "Importo: " + this.IMPORTO_IMP.ToString("#,###.00");
                // The order is labelled by its text number when that is set, otherwise by the
                // numeric number padded to six digits, e.g. 42 becomes "000042"; the amount shown
                // here is the order's total, not the payment's.
                theSummaryText += " (Ordine N. " + (theOrdine.NUMINPDA_TXC == null ? theNumero.ToString("000000") : theOrdine.NUMINPDA_TXC) + " di Euro: " + theImporto.ToString("#,###.00") + " Fornitore: " + theNomeContatto + ")";

                return true;
            }
            catch (Exception e)
            {
                // On any failure the summary is nulled rather than left partly built, so callers
                // must check the return value before using it.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Controllo dei vincoli di integrità
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>        
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Runs the completed-flag guard before the base rules, and only for a record that
            // already exists, because a new record has no stored flag to compare against.
            try
            {
                //Se sto facendo un update affinché un pagamento che aveva COMPLET_SNG a true lo mette a false, occorre controllare che non ci siano fatture registrate che hanno chiuso questo pagamento
                if (!RequireCreate())
                {
                    // A fresh instance reads the stored row with the same ID, so the in-memory
                    // edit can be compared with what is currently persisted in the same
                    // transaction.
                    OPAG theCurrentRecord = new OPAG();
                    theCurrentRecord.ID_RGD = this.ID_RGD;
                    if (!theCurrentRecord.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Only the change from completed (stored true) to not completed (new false) is
                    // checked; setting the flag to true, or leaving it unchanged, skips this
                    // block.
                    if(!this.COMPLET_SNG && theCurrentRecord.COMPLET_SNG)
                    {
                        //Recupero i pagamenti associate a questo pagamento
                        FPPG theFIAFPPG = new FPPG();
                        DataTable theFatture = new DataTable();
                        // Loads into a DataTable all FPPG rows whose IDOPAG___UID column points to
                        // this payment.
                        if (!theFIAFPPG.Read(new BoundEntity.ParentReference(this, "IDOPAG___UID"), theFatture, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        foreach (DataRow theFattura in theFatture.Rows)
                        {
                            // A new instance per row so that no value from the previous row
                            // remains when LoadFromDataRow fills it.
                            theFIAFPPG = new FPPG();
                            theFIAFPPG.LoadFromDataRow(theFattura);
                            // Only a link marked as having completed the payment blocks the
                            // change; links without that flag are ignored.
                            if (theFIAFPPG.COMPLPAG_SNG)
                            {
                                // The invoice header is read so the error can name its number,
                                // issue date and supplier.
                                FPAS theFIAFPAS = new FPAS();
                                theFIAFPAS.ID_RGD = theFIAFPPG.IDFPAS_UID;
                                if (!theFIAFPAS.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                FORN theFornitoreCanile = new FORN();
                                theFornitoreCanile.ID_RGD = theFIAFPAS.FORNID_UID;
                                if (!theFornitoreCanile.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                CONT theContatto = new CONT();
                                theContatto.ID_RGD = theFornitoreCanile.IDCONTAT_UID;
                                if (!theContatto.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                string theNomeContatto = "";
                                // Here the contact type decides the name: "A" uses the company
                                // name, any other value uses surname and first name.
                                if (theContatto.TIPO_TXC == "A")
                                    theNomeContatto += theContatto.AZNDNOME_DNM;
                                else
                                    theNomeContatto += theContatto.PERSCOGN_COG + " " + theContatto.PERSNOME_NOM;
                                DateTime? theDataEmisFattura = theFIAFPAS.DATA_DTC;
                                // Dereferences the invoice date with .Value, so an invoice without
                                // a date raises an exception that the outer catch turns into an
                                // ErrorMessage instead of this message.
                                string theNumFattura = "N. " + theFIAFPAS.NUMERO_TXG + " del " + theDataEmisFattura.Value.ToShortDateString();
                                // The first blocking link found stops the loop and returns a
                                // LogicalViolation naming that invoice; base validation is not run
                                // in that case.
                                theErrorMessage = new ErrorMessage("Impossibile selezionare il Pagamento come 'Non Completato'. Esiste un'associazione relativa alla Fattura " + theNumFattura + " relativa al Fornitore " + theNomeContatto + " che ha chiuso questo Pagamento.",
                                    ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                        }
                    }
                }                

                // Base validation runs only when the guard above has passed or did not apply, and
                // its result becomes the result of Validate.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Evento on before create
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Prepares a new row before insert: checks the order, enforces the SAL rule, fills the
            // SAL description and derives the amounts, then hands off to the base hook.
            try
            {
                //Verifico se ha l'ordine di riferimento bloccata la BUSINESS-LOGIC
                ORDN theOrdine = new ORDN();
                // The order is read before anything else, so a payment with an unreadable order
                // fails here even if its SAL data is wrong.
                theOrdine.ID_RGD = IDORDN_UID;
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // "S" is the SAL billing code also offered by UIGetListaModalitaFatturazione and
                // handled in CalcolaDate.
                if (this.MODFATT_TXC == "S")
                {
                    // A SAL-mode payment without a SAL is rejected as a LogicalViolation, and
                    // nothing further in this hook runs.
                    if (this.IDOSAL_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Se il Pagamento ha una modalità di fatturazione di tipo 'SAL' occorre indicare il SAL di riferimento.",
                            ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // The SAL description is copied only when the caller left it null, so a
                    // description supplied by the caller is kept as is.
                    if (this.SALDESCR_TXG == null)
                    {
                        OSAL theSAl = new OSAL();
                        theSAl.ID_RGD = this.IDOSAL_UID;
                        if (!theSAl.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        // Copies DESCRIZ_TXX from the SAL record into this payment's own field, so
                        // the payment keeps its own copy of the text.
                        this.SALDESCR_TXG = theSAl.DESCRIZ_TXX;
                    }
                }

                // The boolean result of ValidateRight is not used here; only an exception it
                // throws stops the create, through the catch below.
                theOrdine.ValidateRight(theSqlTransaction, "UPDATE");

                // Overwrites IVATOTAL_IMP and IMPORTO_IMP from IMPNETTO_IMP and RATEOIVA_ALI, so
                // values a caller set directly in those two fields do not survive.
                this.CalcolaImportoTotale();

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Evento on after create
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>
        /// <param name="theNeedReload">Se in onbefore c'è stata una variazione di campo dovuta a una regola, theNeedReload sarà true e a quel punto occorre fare una ri-lettura da DB prima di fare l'insert/update sul DB.</param>        
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            // Once the row has been created, the order is re-read and recomputes its totals in the
            // same transaction, so they include this payment.
            try
            {
                //Ricalcolo gli importi dell'ordine
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = this.IDORDN_UID;
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // A failure to update the order's amounts fails the whole hook, which leaves it to
                // the caller how the transaction is ended.
                if(!theOrdine.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Evento on before update
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Same steps as OnBeforeCreate, applied before an update, so the SAL rule and the
            // derived amounts also hold for edited rows.
            try
            {
                //Verifico se ha l'ordine di riferimento bloccata la BUSINESS-LOGIC
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = this.IDORDN_UID;
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (this.MODFATT_TXC == "S")
                {
                    if (this.IDOSAL_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Se il Pagamento ha una modalità di fatturazione di tipo 'SAL' occorre indicare il SAL di riferimento.",
                            ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // The description is filled only while it is null, so pointing IDOSAL_UID at
                    // another SAL keeps the old description unless the caller also clears it.
                    if (this.SALDESCR_TXG == null)
                    {
                        OSAL theSAl = new OSAL();
                        theSAl.ID_RGD = this.IDOSAL_UID;
                        if (!theSAl.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        this.SALDESCR_TXG = theSAl.DESCRIZ_TXX;
                    }
                }

                // As on create, only an exception from ValidateRight blocks the update; its return
                // value is not checked.
                theOrdine.ValidateRight(theSqlTransaction, "UPDATE");

                // Recomputes the gross and VAT amounts so that an edited net amount or rate is
                // reflected in the stored totals.
                this.CalcolaImportoTotale();

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Evento on after update
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>
        /// <param name="theNeedReload">Se in onbefore c'è stata una variazione di campo dovuta a una regola, theNeedReload sarà true e a quel punto occorre fare una ri-lettura da DB prima di fare l'insert/update sul DB.</param>        
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            // Mirrors OnAfterCreate: the order recomputes its totals after the update so they
            // reflect the new amounts of this payment.
            try
            {
                //Ricalcolo gli importi dell'ordine
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = this.IDORDN_UID;
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!theOrdine.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Evento on before delete
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>        
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            // Before a delete only the order check runs; no SAL rule or amount calculation applies
            // to a row being removed.
            try
            {
                //Verifico se ha l'ordine di riferimento bloccata la BUSINESS-LOGIC
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = this.IDORDN_UID;
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Uses the "UPDATE" check on the order, since removing a payment changes the
                // order; its return value is not checked here either.
                theOrdine.ValidateRight(theSqlTransaction, "UPDATE");

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Evento on after delete
        /// </summary>
        /// <param name="theErrorMessage">Contiene l'errore (se presente)</param>
        /// <param name="theSqlTransaction">Transazione sql</param>        
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // After the delete the order recomputes its totals inside the same transaction, so the
            // removed payment no longer counts.
            try
            {
                //Ricalcolo gli importi dell'ordine
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = this.IDORDN_UID;
                if (!theOrdine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!theOrdine.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Restituisce la lista dei tipi di pagamento
        /// </summary>
        /// <param name="theCustomData">Qualunque informazione custom di utilizzo della funzione</param>
        /// <param name="theListaTipiPagamento">Lista dei tipi di pagamento (out)</param>
        /// <param name="theDefaultValue">Tipo di pagamento di default (out)</param>
        /// <param name="theErrorMessage">Eventuale errore (out)</param>
        public bool UIGetListaTipiPagamento(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiPagamento, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Supplies the payment-type choices for the UI: every TPAG row, plus the current value
            // if the full list lacks it, and the supplier's type as the default.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiPagamento = new List<KeyValuePair<object, string>>();

                //Recupero l'ordine
                ORDN theOrdine = new ORDN();
                theOrdine.ID_RGD = this.IDORDN_UID;
                // These reads use the overloads without a transaction, unlike the lifecycle hooks,
                // which run inside the caller's transaction.
                if (!theOrdine.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The default stays null when the order has no supplier; otherwise it is the
                // supplier's own payment type.
                if(theOrdine.IDFORN_UID!=null)
                {
                    FORN theFornitore = new FORN();
                    theFornitore.ID_RGD = theOrdine.IDFORN_UID;
                    if (!theFornitore.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    theDefaultValue = theFornitore.IDTPAG_UID;
                }

                DataTable theTable = new DataTable();
                TPAG theTpag = new TPAG();
                // Reads TPAG rows into theTable through a ParentReference built with a null parent
                // and an empty column name.
                if (!theTpag.Read(new BoundEntity.ParentReference(null, ""), theTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                bool theFound = false;
                foreach(DataRow theRow in theTable.Rows)
                {
                    theTpag = new TPAG();
                    theTpag.LoadFromDataRow(theRow);
                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(theTpag.ID_RGD, theTpag.NOME_TXG));
                    // The ID match ignores case by lowering both sides, so IDs that differ only in
                    // letter case still count as found.
                    if (this.IDTPAG_UID!=null && this.IDTPAG_UID.ToLower() == theTpag.ID_RGD.ToLower())
                        theFound = true;
                }

                //Se non l'ho trovato lo devo mettere a forza nella lista
                if(this.IDTPAG_UID!=null && !theFound)
                {
                    theTpag = new TPAG();
                    theTpag.ID_RGD = this.IDTPAG_UID;
                    // Reads that one payment type by its ID so its name can be shown; a failed
                    // read fails the whole method.
                    if (!theTpag.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(theTpag.ID_RGD, theTpag.NOME_TXG));
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaTipiPagamento = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Restituisce la lista delle modalità di fatturazione
        /// </summary>
        /// <param name="theCustomData">Qualunque informazione custom di utilizzo della funzione</param>
        /// <param name="theListaModalitaFatturazione">Lista delle modalità di fatturazione (out)</param>
        /// <param name="theDefaultValue">Modalità di fatturazione di default (out)</param>
        /// <param name="theErrorMessage">Eventuale errore (out)</param>
        public bool UIGetListaModalitaFatturazione(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModalitaFatturazione, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Returns the three fixed billing-mode codes, C for on delivery, O for on order and S
            // for SAL, which are the codes CalcolaDate switches on; no default is proposed.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();

                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("C", "Alla Consegna"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("O", "All'Ordine"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("S", "SAL (Stato avanzamento lavori)"));

                return true;
            }
            catch(Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaModalitaFatturazione = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Calcola l'importo totale
        /// </summary>        
        private void CalcolaImportoTotale()
        {
            // VAT is net times rate divided by 100, rounded to 2 decimals with .NET's default
            // to-even rounding, e.g. net 1000.00 at rate 22 gives 220.00 and a gross amount of
            // 1220.00; an exact midpoint such as 0.125 becomes 0.12.
            this.IVATOTAL_IMP = Math.Round((this.IMPNETTO_IMP * (this.RATEOIVA_ALI / 100)), 2);
            this.IMPORTO_IMP = this.IMPNETTO_IMP + this.IVATOTAL_IMP;
        }

        /// <summary>
        /// Calcola le 3 date in uscita in base ai parametri letti nel record.
        /// </summary>
        /// <param name="theSqlTransaction">La transazione di riferimento</param>
        /// <param name="theDataInizioRiferimento">La data di inizio del periodo di riferimento</param>
        /// <param name="theDataFineRiferimento">La data di fine del periodo di riferimento</param>
        /// <param name="theDataPagamento">La data di pagamento</param>
        /// <param name="theErrorMessage">L'eventuale errore</param>
        /// <returns>Vero per il successo</returns>
        public bool CalcolaDate(
            SqlTransaction theSqlTransaction,
            out DateTime? theDataInizioRiferimento,
            out DateTime? theDataFineRiferimento,
            out DateTime? theDataPagamento,
            out ErrorMessage theErrorMessage)
        {
            // Derives the reference period and payment date for this payment, all three of which
            // stay null whenever the data needed to compute them is missing.
            try
            {
                theErrorMessage = null;
                theDataInizioRiferimento = null;
                theDataFineRiferimento = null;
                theDataPagamento = null;

                // A record not yet created returns success with all three dates null, because it
                // cannot yet be found among the order's payments.
                if (this.RequireCreate())
                    return true;

                // Uses the caller's transaction when given; otherwise the driver supplies one that
                // this method then commits or rolls back itself.
                SqlTransaction theCurrentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                    theCurrentTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    //Recupero l'ordine
                    ORDN theOrdine = new ORDN();
                    theOrdine.ID_RGD = this.IDORDN_UID;
                    if (!theOrdine.Read(theCurrentTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Recupero i pagamenti dell'ordine ordinandoli correttamente
                    DataTable theTable = new DataTable();
                    // The custom query lists the order's payments for this billing mode with a
                    // ROWNUMBER ordering, plus each row's PERIODO_MESI.
                    if (!SqlServerDriver.ReadCustomTable(new GETPAGAMENTIORDINECALCOLODATE()
                    {
                        INPUT_ID_ORDINE = { Value = theOrdine.ID_RGD },
                        INPUT_MOD_FATTURAZIONE = { Value = this.MODFATT_TXC },
                    }, theCurrentTransaction, out theTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Finds this payment's position; if the query did not return it, indexing [0]
                    // throws and the method returns false with an ErrorMessage.
                    int theRecordIdx = Convert.ToInt32(theTable.Select("ID_PAGAMENTO = '" + this.ID_RGD + "'")[0]["ROWNUMBER"]);
                    // The rows just before and after this one by ROWNUMBER; at either end of the
                    // list the matching array is empty.
                    DataRow[] thePrevRows = theTable.Select("ROWNUMBER = " + (theRecordIdx - 1).ToString());
                    DataRow[] theNextRows = theTable.Select("ROWNUMBER = " + (theRecordIdx + 1).ToString());

                    //Leggo dall'ordine la data di riferimento in base alla modalità di fatturazione
                    DateTime? theDataRiferimento = null;
                    // The reference date depends on the billing mode: C uses DATADECO_DTC and O
                    // uses DATAEMIS_DTC from the order, while S uses the SAL's DTEFFETT_DTC; any
                    // other mode, or a date that is not set, leaves all outputs null and still
                    // returns true.
                    switch (this.MODFATT_TXC)
                    {
                        case "C":
                            theDataRiferimento = theOrdine.DATADECO_DTC;
                            break;
                        case "O":
                            theDataRiferimento = theOrdine.DATAEMIS_DTC;
                            break;
                        case "S":
                            //Leggo il sal
                            OSAL theOSal = new OSAL();
                            theOSal.ID_RGD = this.IDOSAL_UID;
                            if (!theOSal.Read(theCurrentTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            if (theOSal.DTEFFETT_DTC.HasValue)
                                theDataRiferimento = theOSal.DTEFFETT_DTC;
                            break;
                    }

                    //Calcolo le date in base alla data di riferimento
                    if(theDataRiferimento.HasValue)
                    {
                        // The period starts PERMESI_ING months after the reference date; AddMonths
                        // moves the day back to the month's last day when the target month is
                        // shorter.
                        theDataInizioRiferimento = theDataRiferimento.Value.AddMonths((int)this.PERMESI_ING);
                        // With a single payment there are no neighbours, so the end date stays
                        // null.
                        if (theTable.Rows.Count > 1)
                        {
                            if (theNextRows.Length == 1)
                            {
                                // When a next payment exists, this period ends the day before the
                                // next one starts, e.g. a next PERIODO_MESI of 3 gives an end of
                                // three months after the reference date minus one day.
                                int thePrevAddMonths = Convert.ToInt32(theNextRows[0]["PERIODO_MESI"]);
                                theDataFineRiferimento = theDataRiferimento.Value.AddMonths(thePrevAddMonths).AddDays(-1);
                            }
                            else if (thePrevRows.Length == 1)
                            {
                                int theNextAddMonths = Convert.ToInt32(thePrevRows[0]["PERIODO_MESI"]);
                                // For the last payment the day count between its own start and the
                                // previous payment's start is reused, e.g. a previous row at 3
                                // months and this one at 6 gives the length of those three months
                                // in days, which is then added from this start.
                                int theDays = Convert.ToInt32((theDataInizioRiferimento - theDataRiferimento.Value.AddMonths(theNextAddMonths)).Value.TotalDays);
                                // Subtracting one day makes the end inclusive, so the last period
                                // lasts exactly as many days as the previous one.
                                theDataFineRiferimento = theDataInizioRiferimento.Value.AddDays(theDays - 1);
                            }
                        }

                        // Unless billing is deferred, payment falls on the period start; a
                        // deferred payment falls on the day after the period end, and stays null
                        // when no end date could be computed.
                        if (!this.POSTICIP_SNG)
                            theDataPagamento = theDataInizioRiferimento;
                        else if (theDataFineRiferimento.HasValue)
                            theDataPagamento = theDataFineRiferimento.Value.AddDays(1);
                    }

                    // Commits only a transaction this method started; a transaction supplied by
                    // the caller is left for the caller to finish.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(theCurrentTransaction);
                }
                catch (Exception)
                {
                    // Rolls back a transaction this method started, then rethrows so the outer
                    // catch builds the ErrorMessage and nulls the dates.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(theCurrentTransaction);
                    throw;
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataInizioRiferimento = null;
                theDataFineRiferimento = null;
                theDataPagamento = null;
                return false;
            }
        }

        #endregion METHODS
    }
}
