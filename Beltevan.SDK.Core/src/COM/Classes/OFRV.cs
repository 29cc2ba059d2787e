/*
 * Keeps one revision record of an offer in table MDL_COM_OFRV. The record holds links to its
 * parent offer and to protocol records, optional Word and PDF file pointers, status dates and
 * amounts. Create, update and delete hooks number the revisions of an offer, keep a single one
 * flagged active and carry the latest revision's Word document over to the new one. The business
 * methods split the estimated amount into billing-plan rows, fill placeholder fields in the
 * revision's Word file and render that file to PDF; each new file is stored and the revision is
 * repointed at it. Methods that take an SqlTransaction open, commit and roll back their own
 * transaction when given null. The private UpdateFromCreate flag is set during creation and lets
 * the next OnBeforeUpdate on the same instance skip its number check once.
 */
namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using Beltevan.SDK.Core.Modules.CNT.Classes;
    using Beltevan.SDK.Core.Modules.DMS.Classes;
    using Beltevan.SDK.Core.Modules.SEG.Classes;

    using Utility = Beltevan.SDK.Core.Platform.Utility;
    using Beltevan.SDK.Core.Modules.COM.Queries;

    /// <summary>
    /// The status columns below form a workflow: each FieldStatusBinding names a state code, and
    /// each FieldStatusTransition gives the state it may be entered from, an ordering number and a
    /// label. GetNativeStatusCode and SetNativeStatus in the hooks read and change these states.
    /// </summary>
    [TableBinding("MDL_COM_OFRV")]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-OFRV")]
    public class OFRV : BoundEntity
    {
        #region Campi strutturali della classe

        /// <summary>
        /// Parent offer key. GetSummary, the create and delete hooks and both document generators
        /// read the offer through it, and the revision queries are filtered on it.
        /// </summary>
        [FieldBinding("OFFERTID_UID", null, false, false, "Id Offerta")]
        [ParentBinding(typeof(OFFR))]
        [FieldRuleString("UID", false)]
        [PartNumber("IN8366CD")]
        public string OFFERTID_UID = null;

        [FieldBinding("IDPROT___UID", null, true, true, "Id Protocollo Entrata Ordine")]
        [ParentBinding(typeof(PROT))]
        [FieldRuleString("UID", false)]
        [PartNumber("PN2376ID")]
        public string IDPROT_UID = null;

        /// <summary>
        /// Outgoing protocol link. It is the only protocol link the Word compilation reads; when it
        /// is null the protocol placeholders become empty strings.
        /// </summary>
        [FieldBinding("IDPROTUS_UID", null, true, true, "Id Protocollo Uscita Offerta")]
        [ParentBinding(typeof(PROT))]
        [FieldRuleString("UID", false)]
        [PartNumber("PN7376ID")]
        public string IDPROTUS_UID = null;

        [FieldBinding("IDPROTRC_UID", null, true, true, "Id Protocollo Entrata Richiesta Offerta")]
        [ParentBinding(typeof(PROT))]
        [FieldRuleString("UID", false)]
        [PartNumber("PN8376ID")]
        public string IDPROTRC_UID = null;

        [FieldBinding("IDPROTRF_UID", null, true, true, "Id Protocollo Entrata Rifiuto Offerta")]
        [ParentBinding(typeof(PROT))]
        [FieldRuleString("UID", false)]
        [PartNumber("PN9376ID")]
        public string IDPROTRF_UID = null;

        /// <summary>
        /// Holds the FPTR id of the generated PDF. Only UIGeneraFilePdfFromFileWord writes it, and
        /// it points at a new FPTR on each call.
        /// </summary>
        [FieldBinding("PDFFILID_FLG", null, true, true, "Id Documento PDF File")]
        [FieldRuleString("FLG", false)]
        [PartNumber("JN2366CD")]
        public string PDFFILID_FLG = null;

        /// <summary>
        /// GetSummary reads this through .Value, so a null date makes the summary fail with an
        /// error instead of printing a blank.
        /// </summary>
        [FieldBinding("DATA_____DTC", null, true, true, "Data Offerta")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("IN9366CD")]
        public DateTime? DATA_DTC = null;

        /// <summary>
        /// Zero on a new record means "assign automatically" in OnBeforeCreate. OnBeforeUpdate
        /// checks any other change against the offer's other revisions.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, true, true, "Numero Revisione")]
        [FieldRuleNumeric(0, 999999999999L, 0)]
        [PartNumber("JN0366CD")]
        public long NUMERO_ING = 0;

        /// <summary>
        /// FPTR id of the revision's Word document. It is set from the previous revision or the
        /// default template at creation, and replaced each time UICompilaFileWord runs.
        /// </summary>
        [FieldBinding("DOCFILID_FLG", null, true, true, "Id Documento DOC File")]
        [FieldRuleString("FLG", false)]
        [PartNumber("JN1366CD")]
        public string DOCFILID_FLG = null;

        /// <summary>
        /// Active flag. A new revision is created active and all older ones of the same offer are
        /// cleared. After a delete, the highest-numbered remaining revision is turned back on.
        /// </summary>
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean]
        [PartNumber("ON8376ID")]
        public Boolean ATTIVA_SNG = false;

        [FieldBinding("DATASCAD_DTC", null, true, true, "Data Scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("ON9376ID")]
        public DateTime? DATASCAD_DTC = null;

        [FieldBinding("DTINIDEC_DTC", null, true, true, "Data Inizio Decorrenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("PN0376ID")]
        public DateTime? DTINIDEC_DTC = null;

        [FieldBinding("DTFINDEC_DTC", null, true, true, "Data Fine Decorrenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("PN1376ID")]
        public DateTime? DTFINDEC_DTC = null;

        /// <summary>
        /// Creation date of the draft. The database fills it with GETDATE() and it is bound to
        /// state BOZZA, the only state entered from no prior state.
        /// </summary>
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di creazione in bozza")]
        [FieldRuleDate("DTR", false, 0L)]
        [PartNumber("MN8396HD")]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Creazione in bozza")]
        public DateTime? DTBOZZA_DTR = null;

        /// <summary>
        /// Sent state INVIA can be entered from draft, and also re-entered from accepted, expired
        /// or refused.
        /// </summary>
        [FieldBinding("DTINVIO__DTC", null, true, true, "Data di invio")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("MN9396HD")]
        [FieldStatusBinding("Inviata", "INVIA")]
        [FieldStatusTransition("BOZZA", 10, "Invia")]
        [FieldStatusTransition("ACCET", 20, "Rimetti in Inviata")]
        [FieldStatusTransition("SCADU", 30, "Rimetti in Inviata")]
        [FieldStatusTransition("RIFIU", 40, "Rimetti in Inviata")]
        public DateTime? DTINVIO_DTC = null;

        /// <summary>
        /// Accepted state ACCET is reachable only from INVIA. A revision in this state blocks
        /// creation of a newer one.
        /// </summary>
        [FieldBinding("DTACCETT_DTC", null, true, true, "Data di accettazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("NN0396HD")]
        [FieldStatusBinding("Accettata", "ACCET")]
        [FieldStatusTransition("INVIA", 10, "Accetta")]
        public DateTime? DTACCETT_DTC = null;

        /// <summary>
        /// Expired state SCADU is reachable only from INVIA.
        /// </summary>
        [FieldBinding("DTSCADUT_DTC", null, true, true, "Data di scaduta")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("NN1396HD")]
        [FieldStatusBinding("Scaduta", "SCADU")]
        [FieldStatusTransition("INVIA", 10, "Scaduta")]
        public DateTime? DTSCADUT_DTC = null;

        /// <summary>
        /// Refused state RIFIU is reachable only from INVIA.
        /// </summary>
        [FieldBinding("DTRIFIUT_DTC", null, true, true, "Data di rifiuto")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("NN2396HD")]
        [FieldStatusBinding("Rifiutata", "RIFIU")]
        [FieldStatusTransition("INVIA", 10, "Rifiutata")]
        public DateTime? DTRIFIUT_DTC = null;

        /// <summary>
        /// Cancelled state ANNUL is reachable from INVIA or ACCET. OnBeforeCreate moves a previous
        /// revision that is still INVIA into this state.
        /// </summary>
        [FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [PartNumber("NN3396HD")]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("INVIA", 10, "Annulla")]
        [FieldStatusTransition("ACCET", 20, "Annulla")]
        public DateTime? DTANNULL_DTC = null;

        /// <summary>
        /// Estimated amount, with two decimals allowed and sign allowed. CreaPianoFatturazione
        /// divides it evenly across the billing instalments.
        /// </summary>
        [FieldBinding("IMPSTIMA_IMP", null, true, true, "Importo Stimato")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("ON4376ID")]
        public decimal IMPSTIMA_IMP = 0.0M;

        /// <summary>
        /// Ordered amount, with two decimals. Validate treats zero as "not filled in" when it
        /// checks this field together with the two decorrenza dates.
        /// </summary>
        [FieldBinding("IMPORDIN_IMP", null, true, true, "Importo Ordinato")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("PN3376ID")]
        public decimal IMPORDIN_IMP = 0.0M;

        #endregion

        #region Logica di caricamento e validazione 

        /// <summary>
        /// Builds a one-line description by reading the parent offer and then that offer's
        /// commessa. For revision 3 of offer 12, it reads "Revisione n. 0003 del &lt;date&gt;
        /// (Offerta n. 0012 '&lt;subject&gt;' - Commessa '&lt;name&gt;' del &lt;date&gt;)". A
        /// failed read or a null revision or commessa date lands in the catch, which returns false
        /// with a null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";
                OFFR o = new OFFR();
                o.ID_RGD = this.OFFERTID_UID;
                if (!o.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                COMM c = new COMM();
                c.ID_RGD = o.COMMESID_UID;
                if (!c.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                long offernum = o.NUMERO_ING;
                DateTime? commdata = c.DATAINIZ_DTC;
                theSummaryText += ("Revisione n. " + this.NUMERO_ING.ToString("0000") + " del " + this.DATA_DTC.Value.ToShortDateString());
                theSummaryText += (" (Offerta n. " + offernum.ToString("0000") + " '" + o.OGGETTO_TXG + "' - ");
                theSummaryText += (" Commessa '" + c.NOME_TXG + "' del " + commdata.Value.ToShortDateString() + ")");
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        public override Boolean Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // The three fields are all-or-none. The outer test finds out whether any one is
                // filled in, and the inner test rejects the record if any one is still missing.
                // Example: start date set, end date null and amount 0 fails. All three empty, or
                // all three filled, passes.
                if (this.DTINIDEC_DTC != null || this.DTFINDEC_DTC != null || this.IMPORDIN_IMP != 0.0M)
                {
                    if (this.DTINIDEC_DTC == null || this.DTFINDEC_DTC == null || this.IMPORDIN_IMP == 0.0M)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! La regola impone che la Data di Inizio decorrenza, la Data di Fine decorrenza e l'Importo ordinato devono essere tutti e tre valorizzati oppure nessuno dei tre.");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Set on the instance being created, not on the older revisions it updates. It makes
        /// exactly one following OnBeforeUpdate on this same object return early without the number
        /// check.
        /// </summary>
        bool UpdateFromCreate = false;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Each new revision starts active; the loop below clears the flag on every other
                // revision of the offer.
                this.ATTIVA_SNG = true;

                //
                // Determino l'ultimo numero revisione per l'offerta stessa
                //
                DataTable lastRevisionTable = null;
                // The query returns a single value in the first cell. The code uses that value as
                // the number to assign when none was entered, and takes the branch without older
                // revisions when it equals 1. An empty result or a column that is not a boxed long
                // throws and makes the create fail.
                if (!SqlServerDriver.ReadCustomTable(new GETLASTREVISIONENUMBER { INPUT_ID_OFFERTA = { Value = this.OFFERTID_UID } }, theSqlTransaction, out lastRevisionTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                long lastRevision = (long)lastRevisionTable.Rows[0][0];

                //
                // Se il numero revisione non e' valorizzato gli assegno un numero progressivo, altrimenti lo lascio
                //
                if (this.NUMERO_ING == 0)
                    this.NUMERO_ING = lastRevision;
                else
                {
                    // A manual number may equal or exceed the queried value but not fall below it.
                    // Example: with a value of 4, entering 3 is rejected and entering 5 is kept.
                    if (this.NUMERO_ING < lastRevision)
                    {
                        // Errore per revisione non valida
                        theErrorMessage = new ErrorMessage("Attenzione! Il Numero di Revisione inserito manualmente è inferiore a quello dell'ultima Revisione presente.");
                        return false;
                    }
                }
                // Any value other than 1 is treated as "other revisions exist". Those revisions
                // are then processed, and the Word file is inherited from the newest one instead
                // of taken from the default template.
                if (lastRevision != 1)
                {
                    // Read dell'offerta
                    OFFR o = new OFFR();
                    o.ID_RGD = this.OFFERTID_UID;
                    if (!o.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Aggiornamento delle altre revisioni presenti per l'offerta
                    OFRV r = new OFRV();
                    DataTable rtable = new DataTable();
                    // Loads every stored revision whose OFFERTID_UID is this offer. The rows are
                    // then ordered by revision number, highest first, so the first one handled is
                    // the latest revision.
                    if (!r.Read(new BoundEntity.ParentReference(o, "OFFERTID_UID"), rtable, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    Boolean first = true;
                    foreach (DataRow row in rtable.Select("", "NUMERO___ING DESC"))
                    {
                        r = new OFRV();
                        r.LoadFromDataRow(row);

                        // Only the latest revision is checked for state and used as the source of
                        // the Word document. The rejection happens before any row is written, so a
                        // blocked create leaves the other revisions unchanged.
                        if (first)
                        {
                            String laststate = r.GetNativeStatusCode();
                            if (laststate == "BOZZA" || laststate == "ACCET")
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare Revisioni quando l'ultima di quelle presenti per l'Offerta è in stato 'Bozza' o 'Accettata'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                            // Clears the active flag in memory. It is saved either by the status
                            // change or by the plain Update below, depending on the state.
                            r.ATTIVA_SNG = false;

                            // Copio il documento Word dell'ultima revisione
                            if (r.DOCFILID_FLG != null)
                            {
                                // Reads the latest revision's file pointer to get its underlying
                                // file id. A new FPTR for this record's DOCFILID_FLG is then
                                // prepared on that same file, so the new revision starts from the
                                // previous document.
                                FPTR f = new FPTR();
                                f.ID_RGD = r.DOCFILID_FLG;
                                if (!f.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                FPTR nfptr = null;
                                if (!FPTR.Prepare(theSqlTransaction, this, "DOCFILID_FLG", f.IDFILE_UID, out nfptr, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                this.DOCFILID_FLG = nfptr.ID_RGD;
                            }

                            //
                            // Se lo stato e' "Inviata" eseguo l'update con il SetNativeStatus.
                            // Se lo stato e' "Accettata" non occorre fare niente, perche' questi casi sarnno bloccati sopra.
                            // Se lo stato e' uno qualsiasi degli altri eseguo l'update manuale.
                            //
                            if (laststate == "INVIA")
                            {
                                // A latest revision still in INVIA is moved to ANNUL through the
                                // status machinery. Any other state left after the check above
                                // gets a plain Update that saves the cleared flag.
                                if (r.SetNativeStatus("ANNUL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                            else
                            {
                                if (r.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                            first = false;
                        }
                        else
                        {
                            // Older revisions only lose their active flag. Their state is left as
                            // it is.
                            r.ATTIVA_SNG = false;
                            if (r.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                        // Set on every loop pass, so it becomes true whenever at least one earlier
                        // revision row was found.
                        this.UpdateFromCreate = true;
                    }
                }
                else
                {
                    //
                    // Carico il modello di default
                    //
                    if (!this.SetDefaultWordDocument(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                // The base hook runs only after numbering, deactivation and document setup have
                // succeeded; every earlier failure returns or throws before reaching it.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                 // Consumes the flag set during creation. It is cleared first, so the check is
                 // skipped for one update only.
                 if (this.UpdateFromCreate)
                {
                    this.UpdateFromCreate = false;
                    return true;
                }

                String state = this.GetNativeStatusCode();
                //
                // Determino il numero precedente della revisione
                //
                OFRV r = new OFRV();
                // Re-reads the stored copy by id so that the revision number as saved can be
                // compared with the number being written.
                r.ID_RGD = this.ID_RGD;
                if (!r.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Se il numero della revisione e' cambiato eseguo la query di verifica omogeneita'
                if (r.NUMERO_ING != this.NUMERO_ING)
                {
                    DataTable table = null;
                    // Runs only when the revision number has changed. The query gets the offer,
                    // this revision's id and the new number, and any row it returns counts as a
                    // conflict with the offer's other revisions.
                    if (!SqlServerDriver.ReadCustomTable(new VERIFICANUMEROREVISIONE { INPUT_ID_OFFERTA = { Value = this.OFFERTID_UID }, INPUT_ID_REVISIONE = { Value = this.ID_RGD }, INPUT_NUMERO = { Value = this.NUMERO_ING } }, theSqlTransaction, out table, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (table.Rows.Count != 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il Numero di Revisione inserito non è compatibile con quelli delle altre Revisioni dell'Offerta.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Read dell'offerta
                //
                OFFR o = new OFFR();
                o.ID_RGD = this.OFFERTID_UID;
                if (!o.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Read della commessa
                //
                COMM c = new COMM();
                // The commessa is read before the revisions are processed. It is saved at the end
                // with no field changed by this method, and that save runs even when the offer has
                // no revisions left.
                c.ID_RGD = o.COMMESID_UID;
                if (!c.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Aggiornamento dello stato delle altre revisioni
                //
                OFRV r = new OFRV();
                DataTable rtable = new DataTable();
                if (!r.Read(new BoundEntity.ParentReference(o, "OFFERTID_UID"), rtable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (rtable.Rows.Count > 0)
                {
                    // The deleted row is not reactivated here; among the rows returned, the one
                    // with the highest revision number is the one checked. It is written back only
                    // if its flag was off, so an already active revision causes no update.
                    DataRow[] rows = rtable.Select("", "NUMERO___ING DESC");
                    r = new OFRV();
                    r.LoadFromDataRow(rows[0]);
                    if (!r.ATTIVA_SNG)
                    {
                        r.ATTIVA_SNG = true;
                        if (r.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                //
                // Aggiornamento della Commessa nella tabella commesse
                //                
                if (c.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        public bool SetDefaultWordDocument(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // A null transaction means this method owns the work: it opens its own transaction
                // and commits or rolls it back on every exit path. A transaction passed in is left
                // for the caller to finish.
                SqlTransaction mytransaction = theSqlTransaction;
                if (mytransaction == null)
                    mytransaction = SqlServerDriver.GetTransaction();
                try
                {
                    String yesdoctypeid;
                    if (!GetModelloPredefinito(mytransaction, out yesdoctypeid, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // A null id means GetModelloPredefinito did not find exactly one default
                    // template. The method then returns false with a message, after rolling back
                    // only a transaction it opened itself.
                    if (yesdoctypeid != null)
                    {
                        FPTR fptr = null;
                        if (!FPTR.Prepare(mytransaction, this, "DOCFILID_FLG", yesdoctypeid, out fptr, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        this.DOCFILID_FLG = fptr.ID_RGD;
                        // The new pointer is written to the database here only when
                        // RequireCreate() is false. While the record is still being created, the
                        // value stays in memory and is saved with the insert.
                        if (!this.RequireCreate() && (this.UpdateRaw(mytransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    else
                    {
                        theErrorMessage = new ErrorMessage("Operazione annullata! Nessun modello predefinito Word trovato");
                        if (theSqlTransaction == null)
                            SqlServerDriver.RollbackTransaction(mytransaction);
                        return false;
                    }
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(mytransaction);
                    return true;
                }
                catch (Exception ex)
                {
                    // Undoes the self-opened transaction before rethrowing. The outer catch then
                    // turns the exception into the returned error message.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(mytransaction);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }


        }

        private bool GetModelloPredefinito(SqlTransaction theSqlTransaction, out String theID, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable table = null;
                if (!SqlServerDriver.ReadCustomTable(new GETMODELLOATTIVODEFAULT(), theSqlTransaction, out table, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Only a result of exactly one row yields a template id. Zero rows and several
                // rows both give null, which the caller reports as "no default template".
                if (table.Rows.Count == 1)
                    theID = table.Rows[0][0].ToString();
                else
                    theID = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theID = null;
                return false;
            }
        }
        #endregion 

        #region Logica di implementazione delle funzioni di business

        /// <summary>
        /// Crea il nuovo piano di fatturazione partendo dai parametri forniti in input
        /// </summary>
        /// <param name="theEliminaPianoFatt">Se true la funzione elimina eventali pianei di fatturazione esistenti</param>
        /// <param name="theModFatturazione">Modalita' di fatturazione da assegnare a tutte le righe create</param>
        /// <param name="theFattPosticipata">Fatturazione posticipata da assegnare a tutte le righe create</param>
        /// <param name="theIdTipoPagamento">Codice del tipo di pagamento da assegnare a tutte le righe create</param>
        /// <param name="theDurataIntervallo">Numero di giorni di intervallo tra la consegna di una rata e quella successiva</param>
        /// <param name="theNumeroRate">Numero di rate</param>
        public bool CreaPianoFatturazione(bool theEliminaPianoFatt, String theModFatturazione, 
                                          bool theFattPosticipata, String theIdTipoPagamento, 
                                          long theDurataIntervallo, long theNumeroRate,
                                          out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //
                // Eventuale eliminazione del piano di fatturazione esistente
                //
                if (theEliminaPianoFatt)
                {
                    // Deletes every existing OFRP row whose IDOFRV___UID points at this revision,
                    // before the new rows are added.
                    OFRP p = new OFRP();
                    if (!p.Delete(new BoundEntity.ParentReference(this, "IDOFRV___UID"), out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Creates one OFRP per instalment, numbered 1 to theNumeroRate. A count of zero or
                // less creates nothing and never reaches the division.
                for (int i = 1; i <= theNumeroRate; i++)
                {
                    OFRP p = new OFRP();
                    p.ID_RGD = null;
                    p.MODFATT_TXC = theModFatturazione;
                    p.IDTPAG_UID = theIdTipoPagamento;
                    p.POSTICIP_SNG = theFattPosticipata;
                    // The interval grows with the instalment number. Example: an interval of 30
                    // with 3 instalments gives 30, 60 and 90.
                    p.PERMESI_ING = theDurataIntervallo * i;
                    p.SALDESCR_TXG = null;
                    // Decimal division without rounding here. Example: 1000 over 3 instalments
                    // gives 333.3333333333333333333333333 on each row, and the rows sum to
                    // 999.9999999999999999999999999 instead of 1000.
                    p.IMPORTO_IMP = this.IMPSTIMA_IMP / theNumeroRate;
                    p.IDOFRV_UID = this.ID_RGD;
                    // Each Create is called without a transaction and none is opened around the
                    // loop, so rows created before a failing one are not removed by this method.
                    if (p.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Copia il file word dal modello selezionato ed esegue un Update Fields per l'inserimento di alcuni parametri
        /// </summary>
        public bool UICompilaFileWord(SqlTransaction theSqlTransaction, Boolean theFromWeb,out ErrorMessage theErrorMessage)
        {
            try
            {
                // A record not yet saved (RequireCreate true) returns success without touching any
                // file. A saved record with no Word pointer fails with a message.
                theErrorMessage = null;
                //
                // Check su c'e' il modello da compilare
                //
                if (this.RequireCreate())
                    return true;
                if (this.DOCFILID_FLG == null)
                {
                    theErrorMessage = new ErrorMessage("File Word da compilare mancante.");
                    return false;
                }

                //
                // Gestione transazione
                //
                SqlTransaction mytransaction = theSqlTransaction;
                // Same ownership rule as in SetDefaultWordDocument: with a null argument, commit
                // and rollback happen here; otherwise they are left to the caller.
                if (mytransaction == null)
                    mytransaction = SqlServerDriver.GetTransaction();
                try
                {
                    //
                    // Determino il file word allegato al DOC FPTR di questa revisione
                    //
                    FPTR ffptr = new FPTR();
                    ffptr.ID_RGD = this.DOCFILID_FLG;
                    if (!ffptr.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    FILE wfile = new FILE();
                    wfile.ID_RGD = ffptr.IDFILE_UID;
                    if (!wfile.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino l'offerta
                    //
                    OFFR offer = new OFFR();
                    offer.ID_RGD = this.OFFERTID_UID;
                    if (!offer.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino la commessa
                    //
                    COMM comm = new COMM();
                    comm.ID_RGD = offer.COMMESID_UID;
                    if (!comm.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino il cliente
                    //
                    CUST cust = new CUST();
                    cust.ID_RGD = comm.IDCLIENT_UID;
                    if (!cust.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino l'anagrafica telefonica del cliente
                    //
                    CONT cont = new CONT();
                    cont.ID_RGD = cust.IDCONTAT_UID;
                    if (!cont.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino l'indirizzo principale per il cliente, se presente
                    //
                    String address = null;
                    // Address parts filled in by the contact's main-address lookup. Only the
                    // address line is placed into the document.
                    String town = null;
                    String provinceName = null;
                    String provinceCode = null;
                    String postalCode = null;
                    String region = null;
                    String country = null;
                    if (!cont.GetIndirizzoPrincipale(null, out address, out town, out provinceName, out provinceCode, out postalCode, out region, out country, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Read del protocollo, se presente
                    //
                    PROT protocollo = null;
                    // The outgoing protocol is optional; protocollo stays null when no link
                    // exists, and the protocol placeholders below become empty.
                    if (this.IDPROTUS_UID != null)
                    {
                        protocollo = new PROT();
                        protocollo.ID_RGD = this.IDPROTUS_UID;
                        if (!protocollo.Read(mytransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    //
                    // Save del file word in locale
                    //
                    String destfolder;
                    // The web flag chooses which user temp folder is used. A new GUID subfolder
                    // keeps files of the same name from different calls apart.
                    if (theFromWeb)
                        destfolder = Utility.GetUserWebTempFolder();
                    else
                        destfolder = Utility.GetUserTempFolder();
                    String local_file_path = Path.Combine(destfolder, Guid.NewGuid().ToString());
                    Directory.CreateDirectory(local_file_path);
                    local_file_path = Path.Combine(local_file_path, wfile.NOME_TXG);
                    // Writes the stored Word file to the local path, keeping its stored name.
                    // UpdateFields edits that local copy.
                    if (!wfile.Open(local_file_path, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Creazione della hash-table per le sostituzioni di campi fissi
                    //
                    long offernum = offer.NUMERO_ING;
                    long revnum = this.NUMERO_ING;
                    long protnum = (protocollo != null) ? protocollo.PROTNUME_ING : 0;
                    DateTime? protdata = (protocollo != null) ? protocollo.PROTDATA_DTR : null;
                    SortedList oldnewvalues = new SortedList();
                    String offerta_oggetto = offer.OGGETTO_TXG;
                    // Number formats: offer 7 becomes "007" and revision 2 becomes "02". Larger
                    // values are not cut, so offer 1234 stays "1234".
                    String offerta_numero = offernum.ToString("000");
                    String offerta_revisione = revnum.ToString("00");
                    String commessa_codice = comm.CODICOMM_TXG;
                    String cliente_codice = cust.CLIECODI_TXG + "IT";
                    // Contact type "P" uses first name plus surname. Any other type uses the
                    // company name field.
                    String cliente_nome = cont.TIPO_TXC == "P" ? (cont.PERSNOME_NOM + " " + cont.PERSCOGN_COG) : cont.AZNDNOME_DNM;
                    String cliente_indirizzo = address;
                    // A protocol with a null date throws here and aborts the whole compilation. A
                    // protocol number of 1234 is padded to "0001234".
                    String protocollo_data = (protocollo != null) ? protdata.Value.ToString("dd/MM/yyyy") : "";
                    String protocollo_numero = (protocollo != null) ? protnum.ToString().PadLeft(7, '0') : "";
                    // SortedList keys must be distinct and non-null; the nine keys are distinct
                    // literals. Values may be null, for example a missing address.
                    oldnewvalues.Add("OFFERTA_OGGETTO", offerta_oggetto);
                    oldnewvalues.Add("OFFERTA_NUMERO", offerta_numero);
                    oldnewvalues.Add("OFFERTA_REVISIONE", offerta_revisione);
                    oldnewvalues.Add("COMMESSA_CODICE", commessa_codice);
                    oldnewvalues.Add("CLIENTE_CODICE", cliente_codice);
                    oldnewvalues.Add("CLIENTE_NOME", cliente_nome);
                    oldnewvalues.Add("CLIENTE_INDIRIZZO", cliente_indirizzo);
                    oldnewvalues.Add("PROTOCOLLO_DATA", protocollo_data);
                    oldnewvalues.Add("PROTOCOLLO_NUMERO", protocollo_numero);

                    //
                    // Esegue l'update dei parametri
                    //
                    WordProcessor wp = new WordProcessor();
                    // Fills the document's fields by key, using the values in the list, directly
                    // in the local copy.
                    wp.UpdateFields(local_file_path, oldnewvalues);

                    //
                    // Inserisce il file aggiornato come DOC FPTR della revisione
                    //
                    wfile = new FILE();
                    // The edited copy is stored as a new FILE and then linked through a new FPTR.
                    // Each run adds a new file and leaves the earlier one in place, then repoints
                    // DOCFILID_FLG.
                    if (!wfile.Create(local_file_path, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    //
                    // Creazione dell' FTPR
                    //
                    ffptr = null;
                    if (!FPTR.Prepare(mytransaction, this, "DOCFILID_FLG", wfile.ID_RGD, out ffptr, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    this.DOCFILID_FLG = ffptr.ID_RGD;
                    // UpdateRaw writes the changed pointer inside the working transaction, before
                    // the commit below.
                    if (this.UpdateRaw(mytransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Commit della transazione
                    //
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(mytransaction);

                }
                catch (Exception ex)
                {
                    // Rolls back only a self-opened transaction. The rethrown exception is
                    // converted into theErrorMessage by the outer catch.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(mytransaction);
                    throw ex;
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }

        /// <summary>
        /// Genera il file PDF della Revisione a partire dal File Word
        /// </summary>
        public bool UIGeneraFilePdfFromFileWord(SqlTransaction theSqlTransaction, Boolean theFromWeb, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same guards as the Word compilation: an unsaved record returns true with no work
                // done, and a missing Word pointer returns false.
                theErrorMessage = null;
                //
                // Check su c'e' il modello da compilare
                //
                if (this.RequireCreate())
                    return true;
                if (this.DOCFILID_FLG == null)
                {
                    theErrorMessage = new ErrorMessage("File Word da cui generare il relativo file Pdf mancante.");
                    return false;
                }

                //
                // Gestione transazione
                //
                SqlTransaction mytransaction = theSqlTransaction;
                // Transaction handling follows the same pattern as UICompilaFileWord.
                if (mytransaction == null)
                    mytransaction = SqlServerDriver.GetTransaction();
                try
                {

                    //
                    // Determino l'offerta
                    //
                    OFFR offer = new OFFR();
                    offer.ID_RGD = this.OFFERTID_UID;
                    if (!offer.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino la commessa
                    //
                    COMM comm = new COMM();
                    comm.ID_RGD = offer.COMMESID_UID;
                    if (!comm.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Determino il file word allegato al DOC FPTR di questa revisione
                    //
                    FPTR ffptr = new FPTR();
                    ffptr.ID_RGD = this.DOCFILID_FLG;
                    if (!ffptr.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    FILE wfile = new FILE();
                    wfile.ID_RGD = ffptr.IDFILE_UID;
                    if (!wfile.Read(mytransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Save del file word in locale
                    //
                    String destfolder;
                    // The Word file is copied into its own GUID folder, and the PDF gets a second
                    // GUID folder, so the two files and parallel runs cannot collide.
                    if (theFromWeb)
                        destfolder = Utility.GetUserWebTempFolder();
                    else
                        destfolder = Utility.GetUserTempFolder();
                    String local_file_path = Path.Combine(destfolder, Guid.NewGuid().ToString());
                    Directory.CreateDirectory(local_file_path);
                    local_file_path = Path.Combine(local_file_path, wfile.NOME_TXG);
                    if (!wfile.Open(local_file_path, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Creazione nome file pdf da generare
                    //
                    DateTime? commdatastart = comm.DATAINIZ_DTC;
                    // The file name is built from the two-digit year of the commessa start date
                    // and the zero-padded commessa, offer and revision numbers. Example: commessa
                    // 12, offer 7, revision 2 gives "Offerta yy-0012-007-02.pdf". A null commessa
                    // start date throws.
                    long commnum = comm.NUMERO_ING;
                    long offernum = offer.NUMERO_ING;
                    long revnum = this.NUMERO_ING;
                    String pdf_file_name = "Offerta " +
                        commdatastart.Value.ToString("yy") + "-" + commnum.ToString("0000") + "-" +
                        offernum.ToString("000") + "-" + revnum.ToString("00") + ".pdf";
                    //
                    // Salavataggio file pdf temporanemo
                    //
                    String folder_pdf_path = Path.Combine(destfolder, Guid.NewGuid().ToString());
                    Directory.CreateDirectory(folder_pdf_path);
                    String pdf_file_path = Path.Combine(folder_pdf_path, pdf_file_name);

                    //
                    // Generazione del file PDF
                    //
                    WordProcessor wp = new WordProcessor();
                    // Renders the local Word copy to the PDF path; the Word copy itself is not
                    // stored back by this method.
                    wp.GeneratePDF(local_file_path, pdf_file_path);

                    //
                    // Inserisce il file pdf nel campo PDF File id
                    //
                    FILE pfile = new FILE();
                    pfile.POSTPENC_ING = 1;
                    if (!pfile.Create(pdf_file_path, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    //
                    // Creazione dell' FTPR
                    //
                    FPTR pfptr = null;
                    // The PDF is stored as a new FILE and linked through a new FPTR under
                    // PDFFILID_FLG. That pointer replaces any earlier PDF pointer and is saved
                    // with UpdateRaw.
                    if (!FPTR.Prepare(mytransaction, this, "PDFFILID_FLG", pfile.ID_RGD, out pfptr, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    this.PDFFILID_FLG = pfptr.ID_RGD;
                    if (this.UpdateRaw(mytransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Commit della transazione
                    //
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(mytransaction);

                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(mytransaction);
                    throw ex;
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }
        #endregion

        #region Logica di implementazione delle funzioni di presentazione


        public bool UIGetListaModalitaFatturazionePagamenti(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaModalitaFatturazione, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Returns a fixed list of three billing modes keyed "C", "O" and "S" with no
                // default selected. The custom data and parent-key arguments are not read.
                theErrorMessage = null;
                theDefaultValue = null;
                theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("C", "Alla Consegna"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("O", "All'Ordine"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("S", "SAL (Stato avanzamento lavori)"));
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaModalitaFatturazione = null;
                theDefaultValue = null;
                return false;
            }

        }

        public bool UIGetListaTipiPagamento(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaTipiPagamento, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // No default payment type is chosen; the list is built from every stored payment
                // type.
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiPagamento = new List<KeyValuePair<object, string>>();
                //
                // Read dei tipi di pagamento
                //
                TPAG t = new TPAG();
                DataTable table = new DataTable();
                // An empty parent reference reads TPAG records without a parent filter. No
                // transaction is passed to this read.
                if (!t.Read(new BoundEntity.ParentReference(null, ""), table, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Each row becomes an id/name pair in table order; an empty table gives an empty
                // list with a success result.
                foreach (DataRow row in table.Rows)
                {
                    t = new TPAG();
                    t.LoadFromDataRow(row);
                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(t.ID_RGD,t.NOME_TXG));
                }
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiPagamento = null;
                theDefaultValue = null;
                return false;
            }

        }
        #endregion
    }
}
