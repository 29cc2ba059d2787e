/*
 * Keeps a SYS_DMS_CLOT record that numbers a group of documents under a CPRO profile and moves it
 * through statuses from open to closed, consolidated and signed, each status marked by its own
 * date field. Creation assigns the two sequence numbers; closing renders a PDF report of the
 * grouped documents, links it through IDVERBVE_UID and, in one transaction, sets CHIUS and can
 * queue FIRM signing work items. Consolidation builds and validates a PIndex XML in the profile
 * working folder, time-stamps its SHA-256 hash, writes the .tsr beside it, then queues signing of
 * the index and sets CONSO in one transaction. A failure there removes the files written in that
 * run and records ERRCO with the message. Reaching FIRMA creates CCOP copy rows; deletion is
 * refused in CONSO, FIRMA or ERRFI and otherwise removes copies and signing rows and detaches the
 * GSDC documents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    /// <summary>
    /// The status of a record comes from its nullable date fields, each tagged with a
    /// FieldStatusBinding code (APERT, CHIUS, INCON, CONSO, FIRMA, ERRCH, ERRCO, ERRFI). Each
    /// FieldStatusTransition names the code it can be entered from, so consolidation runs CHIUS to
    /// INCON and then to CONSO or ERRCO. SetNativeStatus calls in this class pass these same codes,
    /// so renaming one means changing both the attribute and every call that uses it.
    /// </summary>
    [TableBinding("SYS_DMS_CLOT", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CLOT")]
    public class CLOT : BoundEntity
    {
        /// <summary>
        /// Parent CPRO id, marked as required. Nearly every method reads the CPRO from this id to
        /// get its code, working folder, limits, time stamp provider and signer lists, so a record
        /// whose id points to no readable CPRO fails in each of those methods.
        /// </summary>
        [FieldBinding("IDCPRO___UID", null, false, true, "Id Profilo della Conservazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CPRO))]
        [PartNumber("QN1396GD")]
        public string IDCPRO_UID;

        /// <summary>
        /// Sequence number across all records, set once in OnBeforeCreate. It names the index file,
        /// zero-padded to nine digits (57 gives PIndex000000057.xml), and appears in the report as
        /// IDENTIFICATIVOGLOBALE.
        /// </summary>
        [FieldBinding("PROGGLOB_ING", null, false, false, "Numero progressivo globale")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN2396GD")]
        public long PROGGLOB_ING;

        /// <summary>
        /// Sequence number within the parent CPRO, set in OnBeforeCreate. Joined as six digits to
        /// the CPRO code, it names the working folder, the report file, the package labels and the
        /// summary text, so changing it after files exist breaks the match with those paths.
        /// </summary>
        [FieldBinding("PROGPROF_ING", null, false, false, "Numero progressivo relativo al Profilo")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN3396GD")]
        public long PROGPROF_ING;

        [FieldBinding("DIMENS___ING", null, true, false, "Dimensioni in  Byte")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN4396GD")]
        public long DIMENS_ING;

        [FieldBinding("NUMDOCUM_ING", null, true, false, "Numero di documenti")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN5396GD")]
        public long NUMDOCUM_ING;

        /// <summary>
        /// Set when the record is opened; the column defaults to GETDATE().
        /// VerificaCondizioniChiusuraLotto reads it with .Value, so a null here makes that check
        /// fail rather than report false.
        /// </summary>
        [FieldBinding("DTAPERT__DTC", "GETDATE()", true, true, "Data di Apertura")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("QN6396GD")]
        [FieldStatusBinding("Aperto", "APERT")]
        [FieldStatusTransition(null, 10, "Apertura")]
        [FieldStatusTransition("CHIUS", 20, "Riapri")]
        public DateTime? DTAPERT_DTC;

        /// <summary>
        /// Its value is printed in the report's DATACHIUSURA; when it is null the report uses the
        /// server date instead.
        /// </summary>
        [FieldBinding("DTCHIUS__DTC", null, true, true, "Data di Chiusura")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("QN7396GD")]
        [FieldStatusBinding("Chiuso", "CHIUS")]
        [FieldStatusTransition("APERT", 10, "Chiudi")]
        [FieldStatusTransition("ERRCO", 20, "Rimetti come chiuso")]
        public DateTime? DTCHIUS_DTC;

        /// <summary>
        /// Stamp for the CONSO status. ConsolidaLotto reaches it only after the signing work items
        /// for the index have been created, within the same transaction.
        /// </summary>
        [FieldBinding("DTCONSOL_DTC", null, true, false, "Data di Consolidamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("QN8396GD")]
        [FieldStatusBinding("Consolidato", "CONSO")]
        [FieldStatusTransition("ERRFI", 20, "Rimetti in consolidato")]
        [FieldStatusTransition("INCON", 10, "Registra consolidamento")]
        public DateTime? DTCONSOL_DTC;

        /// <summary>
        /// Free text that ConsolidaLotto appends to, one message per line, when the time stamp and
        /// the index time differ by more than five seconds. Earlier text is kept and the new line
        /// goes after a newline.
        /// </summary>
        [FieldBinding("WARNING__TXX", null, true, false, "Messaggio di warning")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("WN9396ND")]
        public string WARNING_TXX;

        /// <summary>
        /// Holds the message of the last failed consolidation. ConsolidaLotto clears it before
        /// moving to INCON and fills it when it moves to ERRCO, so it describes only the most
        /// recent attempt.
        /// </summary>
        [FieldBinding("ERRORE___TXX", null, true, false, "Messaggio di errore")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("XN0396ND")]
        public string ERRORE_TXX;

        /// <summary>
        /// Stamp for FIRMA, entered only from CONSO. Moving into FIRMA makes OnAfterSetNativeStatus
        /// create the CCOP copies.
        /// </summary>
        [FieldBinding("DTFIRMA__DTC", null, true, false, "Firmato")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Firmato", "FIRMA")]
        [FieldStatusTransition("CONSO", 10, "Registra firma")]
        [PartNumber("XN7396ND")]
        public DateTime? DTFIRMA_DTC;

        /// <summary>
        /// Stamp for ERRCH, whose only listed source status is APERT. No method here sets this
        /// status.
        /// </summary>
        [FieldBinding("DTERRCHI_DTC", null, true, false, "Data errore chiusura")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Chiusura fallita", "ERRCH")]
        [FieldStatusTransition("APERT", 20, "Registra errore chiusura")]
        [PartNumber("XN8396ND")]
        public DateTime? DTERRCHI_DTC;

        /// <summary>
        /// Stamp for ERRCO, entered from INCON. The failure path of ConsolidaLotto sets it together
        /// with ERRORE_TXX.
        /// </summary>
        [FieldBinding("DTERRCON_DTC", null, true, false, "Data errore consolidamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Consolidamento fallito", "ERRCO")]
        [FieldStatusTransition("INCON", 20, "Registra errore consolidamento")]
        [PartNumber("XN9396ND")]
        public DateTime? DTERRCON_DTC;

        /// <summary>
        /// Stamp for ERRFI, entered from CONSO. OnBeforeDelete refuses to delete a record in this
        /// status, just as it does for CONSO and FIRMA.
        /// </summary>
        [FieldBinding("DTERRFIR_DTC", null, true, false, "Data errore firma")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Firma fallita", "ERRFI")]
        [FieldStatusTransition("CONSO", 20, "Registra errore firma")]
        [PartNumber("YN0396ND")]
        public DateTime? DTERRFIR_DTC;

        /// <summary>
        /// Stamp for INCON, entered from CHIUS. ConsolidaLotto sets it outside any transaction
        /// before it starts building files, so it stays even if a later step fails and the record
        /// then moves to ERRCO.
        /// </summary>
        [FieldBinding("DTINCONS_DTC", null, true, false, "Data inizio consolidamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("In consolidamento", "INCON")]
        [FieldStatusTransition("CHIUS", 10, "Metti in consolidamento")]
        [PartNumber("YN9396ND")]
        public DateTime? DTINCONS_DTC;

        /// <summary>
        /// FPTR of the signed index. ConsolidaLotto names this field as the destination of the
        /// signing work items; OnBeforeDelete, when it is set, reads that FPTR and deletes the FIRM
        /// rows that point to it.
        /// </summary>
        [FieldBinding("IDDOCFIR_UID", null, true, false, "Id FPTR del PIndex Firmato")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("BN3396OD")]
        public string IDDOCFIR_UID;

        /// <summary>
        /// FPTR of the closing report PDF. TELNEREXGeneraVerbaleVersamento sets and saves it,
        /// ChiudiLotto clears it again if closing fails, and both consolidation and package
        /// building read it to put the report file into the support folder.
        /// </summary>
        [FieldBinding("IDVERBVE_UID", null, true, false, "Id FPTR Verbale Versamento")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("IN0396OD")]
        public string IDVERBVE_UID;

        /// <summary>
        /// Builds the summary by reading the parent CPRO in the caller's transaction and appending
        /// PROGPROF_ING padded to six digits to its code: code ABC and number 42 give ABC000042.
        /// Any failure, including a CPRO that cannot be read, returns false with a null summary.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Ricavo il Profilo
                ErrorMessage customErrorMessage = null;
                // Reading in the same transaction lets the summary see a CPRO that is still
                // uncommitted in that transaction.
                CPRO cPRO = new CPRO();
                cPRO.ID_RGD = this.IDCPRO_UID;
                if (!cPRO.Read(theSqlTransaction, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Compongo il Sommario
                theSummaryText = cPRO.CODICE_TXC + this.PROGPROF_ING.ToString("000000");

                //Uscita con successo
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including the ErrorMessageException raised from the read, is
                // wrapped into the out message so callers check only the return value.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Runs before the insert and fills both sequence numbers inside the caller's transaction,
        /// so the queries that produce them see the same transaction state as the insert.
        /// </summary>
        protected override Boolean OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Imposto la numerazione
                Int64 customProgressivoGlobale;
                Int64 customProgressivoProfilo;
                // If numbering fails the create is stopped; nothing is inserted with zero or stale
                // sequence numbers.
                if (!this.GetNumerazioneLotto(theSqlTransaction, out customProgressivoGlobale, out customProgressivoProfilo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Values are copied from the queries unchanged, so whatever rule the queries use
                // for the next number decides the stored numbers.
                this.PROGGLOB_ING = customProgressivoGlobale;
                this.PROGPROF_ING = customProgressivoProfilo;

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// After any status change, reaching FIRMA creates the copy rows in the same transaction as
        /// the status change, so an error while creating them makes this hook report failure with
        /// that message. Other status codes pass straight through with success.
        /// </summary>
        protected override Boolean OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, String theCurrentNativeStatusCode, String thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Creo le copie in base alla scelta di profilazione
                if (theCurrentNativeStatusCode == "FIRMA")
                    if (!this.CreaCopie(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                //Uscita con successo
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs before delete and undoes the links in a fixed order: the status check first so a
        /// blocked record loses nothing, then copies, then signing rows of the signed index, then
        /// the grouped documents are detached and marked COMPL. Every step uses the caller's
        /// transaction, and the first failure returns false.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            // CONSO, FIRMA and ERRFI block deletion with a LogicalViolation; every other status,
            // including APERT, CHIUS and ERRCO, may be deleted.
            try
            {
                //Se il Lotto sta in uno stato non cancellabile, non posso procedere
                if (GetNativeStatusCode() == "CONSO" || GetNativeStatusCode() == "FIRMA" || GetNativeStatusCode() == "ERRFI")
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile eliminare il lotto nello stato in cui si trova", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                //Cancello tutte le Copie prima del lotto
                CCOP cCOP = new CCOP();
                // Copy rows are removed through their IDCLOT___UID parent reference before the
                // parent record itself goes away.
                if (!cCOP.Delete(theSqlTransaction, new ParentReference(this, "IDCLOT___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Cancello gli eventuali PIndex Firmati
                if (this.IDDOCFIR_UID != null)
                {
                    //Leggo l'FPTR
                    FPTR cFPTR = new FPTR();
                    // The FPTR is read first because the FIRM delete filters on that FPTR's
                    // IDFPTROU_UID reference, not on this record.
                    cFPTR.ID_RGD = this.IDDOCFIR_UID;
                    if (!cFPTR.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Cancello il PIndex Firmato
                    FIRM cFIRM = new FIRM();
                    // Deletes every FIRM row whose IDFPTROU_UID points to the signed index FPTR.
                    if (!cFIRM.Delete(theSqlTransaction, new ParentReference(cFPTR, "IDFPTROU_UID"), out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Prelevo tutti i documenti
                DataTable customDocumentTable = new DataTable();
                GSDC gSDC = new GSDC();
                // Loads all GSDC rows whose IDCLOT___UID points to this record into one table; an
                // empty table skips the progress display and the loop.
                if (!gSDC.Read(new ParentReference(this, "IDCLOT___UID"), customDocumentTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Se ho documenti, procedo
                if (customDocumentTable.Rows.Count > 0)
                {
                    //Progress 2
                    if (this.ProgressManager != null)
                        this.ProgressManager.StartProgress("Estrazione dei documenti", customDocumentTable.Rows.Count);

                    //Setto gli stati dei documenti a Completato
                    foreach (DataRow customCurrentDocumentRow in customDocumentTable.Rows)
                    {
                        // Each row is loaded into its own GSDC object so its status can change
                        // through the entity's own logic.
                        GSDC customCurrentDocument = new GSDC();
                        customCurrentDocument.LoadFromDataRow(customCurrentDocumentRow);
                        // The link is cleared on the object before SetNativeStatus is called, so
                        // the status change is made on a GSDC that no longer points to this
                        // record.
                        customCurrentDocument.IDCLOT_UID = null;
                        // The first document that cannot move to COMPL aborts the delete;
                        // documents handled before it stay changed only as far as the caller's
                        // transaction keeps them.
                        if (customCurrentDocument.SetNativeStatus("COMPL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        //Progress 3
                        if (this.ProgressManager != null)
                            if (!this.ProgressManager.ProgressAndContinue())
                                throw new ErrorMessageException(new ErrorMessage("Estrazioni dei documenti interrotta dall'utente", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                }

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the progress manager cancel, the status check and every failed
                // step all end here as a false return.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs two custom queries in the caller's transaction: one over all records for the global
        /// number and one filtered by IDCPRO_UID for the per-profile number. Both out values are
        /// set to zero on failure.
        /// </summary>
        private Boolean GetNumerazioneLotto(SqlTransaction theSqlTransaction, out Int64 theProgressivoGlobale, out Int64 theProgressivoProfilo, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Il progressivo globale è calcolato su tutti i lotti, quindi va al max di tutti i lotti
                DataTable customMaxProgressivoGlobale = null;
                // The global query takes no input, so the number comes from all records whatever
                // their profile.
                if (!SqlServerDriver.ReadCustomTable(new GETULTIMOPROGRESSGLOBALELOTTO(), theSqlTransaction, out customMaxProgressivoGlobale, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Il progressivo del profilo viene calcolato nei lotti di quel profilo
                DataTable customMaxProgressivoProfilo = null;
                // The profile query receives IDCPRO_UID as its input parameter, so each CPRO has
                // its own count.
                if (!SqlServerDriver.ReadCustomTable(new GETULTIMOPROGRESSPROFILOLOTTO() { INPUT_ID_PROFILO = { Value = this.IDCPRO_UID } }, theSqlTransaction, out customMaxProgressivoProfilo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Recupero i due dati numerici
                theProgressivoGlobale = (Int64)customMaxProgressivoGlobale.Rows[0][0];
                theProgressivoProfilo = (Int64)customMaxProgressivoProfilo.Rows[0][0];

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                // The numbers are zeroed so callers that ignore the return value do not see
                // partial results.
                theErrorMessage = new ErrorMessage(ex);
                theProgressivoGlobale = 0;
                theProgressivoProfilo = 0;
                return false;
            }
        }

        /// <summary>
        /// Result is the CPRO working folder joined with the CPRO code and the six-digit
        /// per-profile number. For example WORKFOLD_TXG of D:\Work, code ABC and number 42 give
        /// D:\Work\ABC000042. Every file that consolidation writes lives under this folder.
        /// </summary>
        public Boolean GetPercorsoConservazioneBase(out String thePercorsoConservazione, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Collego il Profilo
                theErrorMessage = null;
                thePercorsoConservazione = null;
                CPRO cPRO = new CPRO();
                cPRO.ID_RGD = this.IDCPRO_UID;
                // This read takes no transaction, unlike the one in GetSummary, so it sees only
                // committed CPRO data.
                if (!cPRO.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Calcolo il percorso base
                String customBasePath = cPRO.WORKFOLD_TXG;
                Int64 customProgressivoProfilo = this.PROGPROF_ING;
                // Path.Combine puts the platform separator between the parts; if WORKFOLD_TXG is
                // null it throws and the method returns false.
                String customConservationPath = Path.Combine(customBasePath, cPRO.CODICE_TXC + customProgressivoProfilo.ToString("000000"));
                thePercorsoConservazione = customConservationPath;

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePercorsoConservazione = null;
                return false;
            }
        }

        /// <summary>
        /// Builds Documenti, then the first character of the id in upper case, then the whole id in
        /// upper case. An id of ab12 gives Documenti\A\AB12. No CPRO or database access is
        /// involved.
        /// </summary>
        public Boolean GetPercorsoConservazioneRelativo(String theIdDocumento, out String thePercorsoConservazione, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Calcolo il percorso base
                theErrorMessage = null;
                thePercorsoConservazione = null;
                // An empty id makes Substring throw and a null id throws a NullReferenceException;
                // both become a false return with a null path.
                String customFirstKey = theIdDocumento.Substring(0, 1).ToUpper();

                //Il percorso relativo è "Documenti/X/IDFILE"
                thePercorsoConservazione = Path.Combine("Documenti", customFirstKey);
                // The id is upper-cased here as well as in the folder key, so ids that differ only
                // in case map to the same folder.
                thePercorsoConservazione = Path.Combine(thePercorsoConservazione, theIdDocumento.ToUpper());

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePercorsoConservazione = null;
                return false;
            }
        }

        /// <summary>
        /// Joins the base path and the relative document path from the two methods above; either
        /// one failing returns false with its message. With the examples above, id ab12 becomes
        /// D:\Work\ABC000042\Documenti\A\AB12.
        /// </summary>
        public Boolean GetPercorsoConservazioneAssoluto(String theIdDocumento, out String thePercorsoConservazione, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Recupero tutti i percorsi
                theErrorMessage = null;
                thePercorsoConservazione = null;
                String customConservationBasePath = null;
                String customConservationRelativePath = null;
                ErrorMessage customErrorMessage = null;

                if (!this.GetPercorsoConservazioneBase(out customConservationBasePath, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                if (!this.GetPercorsoConservazioneRelativo(theIdDocumento, out customConservationRelativePath, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                // Relative path is appended last, so it always falls below the working folder of
                // this record.
                thePercorsoConservazione = Path.Combine(customConservationBasePath, customConservationRelativePath);

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePercorsoConservazione = null;
                return false;
            }
        }

        /// <summary>
        /// Generates and links the report PDF first, outside any transaction, then in one
        /// transaction sets CHIUS and, if the CPRO asks for it, creates one FIRM work item per
        /// signer for that report. On any failure after the report is made, the transaction is
        /// rolled back and IDVERBVE_UID is cleared and saved before the error is returned.
        /// </summary>
        public Boolean ChiudiLotto(out ErrorMessage theErrorMessage)
        {
            try
            {
                //Generazione Verbale di Versamento
                ErrorMessage customErrorMessage = null;
                // The report must exist before the transaction, because the signing work items
                // need its FPTR and FILE.
                if (!this.TELNEREXGeneraVerbaleVersamento(out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                // This try wraps the whole transaction so that any failure, including a rollback,
                // clears the report link.
                try
                {
                    //Imposto lo stato del lotto su Chiuso
                    SqlTransaction customSqlTransaction = SqlServerDriver.GetTransaction();
                    // Commit only happens after the status and every work item are written;
                    // anything thrown inside is rolled back and rethrown to the outer handler.
                    try
                    {
                        // Moves to CHIUS within the transaction, so a later signer error also
                        // undoes the status change.
                        if (this.SetNativeStatus("CHIUS", customSqlTransaction, null, null, out customErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(customErrorMessage);

                        //Collego il profilo
                        CPRO cPRO = new CPRO();
                        cPRO.ID_RGD = this.IDCPRO_UID;
                        // The CPRO is read in the same transaction for the FIRMRDV_SNG flag and
                        // the signer list.
                        if (!cPRO.Read(customSqlTransaction, out customErrorMessage))
                            throw new ErrorMessageException(customErrorMessage);

                        //Se richiesto, creo i workitem di firma
                        if (cPRO.FIRMRDV_SNG)
                        {
                            //Recupero la lista dei responsabili
                            List<String> customResponsabiliFirma = null;
                            // Reads the list of signer ids in the transaction; an empty list is
                            // rejected just below, so FIRMRDV_SNG cannot close a record with
                            // nobody to sign.
                            if (!cPRO.GetResponsabiliFirmaValidi(customSqlTransaction, out customResponsabiliFirma, out customErrorMessage))
                                throw new ErrorMessageException(customErrorMessage);

                            //Se il numero è 0, errore        
                            if (customResponsabiliFirma.Count == 0)
                                throw new ErrorMessageException(new ErrorMessage("Responsabile per la firma non configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                            //Recupero il Progressivo Globale
                            Int64 customProgressivoGlobale = this.PROGPROF_ING;

                            //Leggo il verbale di versamento
                            FPTR cFPTR = new FPTR();
                            // IDVERBVE_UID was set and saved by the report step above, so this
                            // FPTR is the report just produced.
                            cFPTR.ID_RGD = this.IDVERBVE_UID;
                            if (!cFPTR.Read(customSqlTransaction, out customErrorMessage))
                                throw new ErrorMessageException(customErrorMessage);

                            //Collego il file
                            FILE cFILE = new FILE();
                            // The FILE gives the name under which the report is offered for
                            // signing and the signed name with .p7m added.
                            cFILE.ID_RGD = cFPTR.IDFILE_UID;
                            if (!cFILE.Read(customSqlTransaction, out customErrorMessage))
                                throw new ErrorMessageException(customErrorMessage);

                            //Creo i workitem di firma per ogni responsabile
                            foreach (String customIdResponsabileFirma in customResponsabiliFirma)
                            {
                                // One FIRM per signer id; they all share the same object and
                                // destination, so each signer gets a separate work item for the
                                // same report.
                                FIRM cFIRM = new FIRM();

                                // Attore names the user id of the signer and a fixed role text.
                                FIRM.Attore customAttore = new FIRM.Attore();
                                customAttore.IdUtente = customIdResponsabileFirma;
                                customAttore.Ruolo = "Responsabile della conservazione";

                                // Oggetto identifies the report by its FPTR and file name;
                                // OreAttesa is 168 hours.
                                FIRM.Oggetto customOggetto = new FIRM.Oggetto();
                                customOggetto.Processo = cPRO.NOME_TXG;
                                // Text shows the per-profile number padded to five digits, so 42
                                // is shown as 00042.
                                customOggetto.Descrizione = "Rapporto di Versamento n. " + customProgressivoGlobale.ToString("00000");
                                customOggetto.OreAttesa = 168;
                                customOggetto.IdFPTR = cFPTR.ID_RGD;
                                customOggetto.NomeFileDaFirmare = cFILE.NOME_TXG;

                                // Destinazione points back to this record and to the IDVERBVE_UID
                                // field, where the signed file is to be linked.
                                FIRM.Destinazione customDestinazione = new FIRM.Destinazione();
                                customDestinazione.IdRECO = this.ID_RGD;
                                customDestinazione.NomeFileFirmato = cFILE.NOME_TXG + ".p7m";
                                customDestinazione.Campo = "IDVERBVE_UID";

                                // The first work item that fails rolls back every item created
                                // before it, together with the CHIUS status.
                                if (!cFIRM.TELNEREXCreaEMettiInAttesa(customSqlTransaction, customAttore, customOggetto, customDestinazione, out customErrorMessage))
                                    throw new ErrorMessageException(customErrorMessage);
                            }
                        }

                        //Eseguo il Commit
                        SqlServerDriver.CommitTransaction(customSqlTransaction);
                    }
                    catch (Exception exx)
                    {
                        // Rollback is done before rethrowing, so the outer handler sees a database
                        // state with no CHIUS and no work items.
                        SqlServerDriver.RollbackTransaction(customSqlTransaction);
                        throw exx;
                    }
                }
                catch (Exception ex)
                {
                    // Clears the link to the report, because the record did not close; this runs
                    // after the rollback, outside any transaction.
                    this.IDVERBVE_UID = null;

                    // If this save fails, its error replaces the original closing error in what
                    // the caller receives.
                    if (this.Update(out customErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(customErrorMessage);

                    throw ex;
                }

                //Uscita con successo
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the GETLOTTIARCHAPERTI query and turns each returned row into a new CLOT through
        /// LoadFromDataRow. It uses no field of the current instance, so any CLOT object can call
        /// it. On failure the list is null.
        /// </summary>
        public Boolean GetListaLottiAperti(out List<CLOT> theListaLottiAperti, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Inizializzo la lista di uscita
                theListaLottiAperti = new List<CLOT>();

                //Prelevo i lotti in stato APERT
                DataTable customListaLottiAperti = null;
                // No transaction is passed, so only committed rows are listed.
                if (!SqlServerDriver.ReadCustomTable(new GETLOTTIARCHAPERTI(), out customListaLottiAperti, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Popolo la lista di uscita
                foreach (DataRow customLottoArchiviazioneAperto in customListaLottiAperti.Rows)
                {
                    CLOT cCLOT = new CLOT();
                    cCLOT.LoadFromDataRow(customLottoArchiviazioneAperto);
                    theListaLottiAperti.Add(cCLOT);
                }

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaLottiAperti = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern as GetListaLottiAperti with the GETLOTTIARCHCHIUSI query; each row becomes
        /// a separate CLOT and a failure returns a null list.
        /// </summary>
        public Boolean GetListaLottiChiusi(out List<CLOT> theListaLottiChiusi, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Inizializzo la lista di uscita
                theListaLottiChiusi = new List<CLOT>();

                //Prelevo i lotti in stato CHIUS, CONSO o FIRMA
                DataTable customListaLottiChiusi = new DataTable();
                // The DataTable made above is replaced by the one the driver returns through the
                // out parameter.
                if (!SqlServerDriver.ReadCustomTable(new GETLOTTIARCHCHIUSI(), out customListaLottiChiusi, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Popolo la lista di uscita
                foreach (DataRow customLottoArchiviazioneAperto in customListaLottiChiusi.Rows)
                {
                    CLOT cCLOT = new CLOT();
                    cCLOT.LoadFromDataRow(customLottoArchiviazioneAperto);
                    theListaLottiChiusi.Add(cCLOT);
                }

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaLottiChiusi = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the raw rows of GETLISTADOCUMENTIBYLOTTO for this record's id;
        /// VerificaCondizioniChiusuraLotto only counts them.
        /// </summary>
        public Boolean GetDataTableDocumentiLottizzati(out DataTable theListaDocumenti, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Recupero la lista dei documenti in questo lotto
                theListaDocumenti = new DataTable();
                // ID_RGD must be set, since it is the only input of the query.
                if (!SqlServerDriver.ReadCustomTable(new GETLISTADOCUMENTIBYLOTTO() { INPUT_ID_LOTTO = { Value = this.ID_RGD } }, out theListaDocumenti, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaDocumenti = null;
                return false;
            }
        }

        /// <summary>
        /// Reports whether the record should be closed, without closing it: true when the server
        /// date is past opening date plus MAXGGAPE_ING days, or when the document count reaches
        /// MAXDOCUM_ING. Either condition alone is enough. Any read error returns false with the
        /// flag false.
        /// </summary>
        public Boolean VerificaCondizioniChiusuraLotto(out Boolean theChiusura, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Assumo il default che non lo devo chiudere
                theChiusura = false;

                //Collego il profilo
                CPRO cPRO = new CPRO() { ID_RGD = this.IDCPRO_UID };
                // Limits are read from the CPRO without a transaction.
                if (!cPRO.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Ricavo la data corrente
                DateTime? customCurrentDate = null;
                // Server time is used, not the local clock, so every client decides on the same
                // date.
                if (!SqlServerDriver.GetServerDate(out customCurrentDate, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Calcolo la data di creazione più i giorni massimi
                DateTime customDataApertura = this.DTAPERT_DTC.Value;
                // The day limit is an Int64 passed to AddDays, so it is used as whole days: opened
                // at 10:00 on day 1 with 30 days, the record qualifies after 10:00 on day 31.
                Int64 customMaxGiorni = cPRO.MAXGGAPE_ING;

                //Verifico se sono oltre la data di creazione più i giorni massimi
                DateTime customMaxDate = customDataApertura.AddDays(customMaxGiorni);
                // If the server date comes back null the lifted comparison is false, so the date
                // condition does not trigger.
                if (customCurrentDate > customMaxDate)
                    theChiusura = true;

                //Calcolo il numero massimo di documenti nel lotto
                Int64 customMaxDocumenti = cPRO.MAXDOCUM_ING;

                //Verifico se raggiunto il numero massimo di documenti
                DataTable customListaDocumentiLotto = null;
                // Document count comes from GetDataTableDocumentiLottizzati, not from
                // NUMDOCUM_ING.
                if (!this.GetDataTableDocumentiLottizzati(out customListaDocumentiLotto, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Uses greater-or-equal: a limit of 100 closes at exactly 100 rows, and a limit of
                // 0 always closes.
                if (customListaDocumentiLotto.Rows.Count >= customMaxDocumenti)
                    theChiusura = true;

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theChiusura = false;
                return false;
            }
        }

        /// <summary>
        /// Moves the record to INCON, then builds every file the package needs under the working
        /// folder, time-stamps the index and, in one transaction, queues signing of the index and
        /// sets CONSO. Each nested handler deletes the files its step wrote, from the newest
        /// outward, and the outermost one stores the message in ERRORE_TXX and sets ERRCO. The
        /// status change to INCON is not undone.
        /// </summary>
        public Boolean ConsolidaLotto(out ErrorMessage theErrorMessage)
        {
            try
            {
                //Imposto lo stato del lotto su "In consolidamento"
                ErrorMessage customErrorMessage = null;
                // Cleared before the INCON change so an old error message does not stay on a
                // record that is being consolidated again.
                this.ERRORE_TXX = null;
                // This overload takes no transaction, so INCON is saved on its own and stays in
                // place while the files are built.
                if (this.SetNativeStatus("INCON", null, null, out customErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                    throw new ErrorMessageException(customErrorMessage);

                // Everything from here on is guarded: on any error the message text, or the
                // ErrorMessage text for an ErrorMessageException, goes into ERRORE_TXX, the status
                // moves to ERRCO and the error is rethrown. If the ERRCO change itself fails, that
                // error is the one returned.
                try
                {
                    //Collego il profilo
                    CPRO cPRO = new CPRO();
                    cPRO.ID_RGD = this.IDCPRO_UID;
                    if (!cPRO.Read(out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    //Verifico che ci sia il Provider per le marche temporali
                    if (cPRO.IDTSPR_UID == null)
                        throw new ErrorMessageException(new ErrorMessage("Provider per le marche temporali non configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    //Recupero il provider per le marche temporali
                    TSPR cTSPR = new TSPR();
                    // The provider must be linked and active; both checks come before any file is
                    // written, so a misconfigured CPRO leaves no files behind.
                    cTSPR.ID_RGD = cPRO.IDTSPR_UID;
                    if (!cTSPR.Read(out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    //Se il provider, pur associato, non è attivo, non va bene
                    if (!cTSPR.ATTIVO_SNG)
                        throw new ErrorMessageException(new ErrorMessage("Provider per le marche temporali disabilitato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    //Recupero il Progressivo Profilo del Lotto
                    Int64 customProgressivoProfilo = this.PROGPROF_ING;

                    //Recupero il Percorso di Conservazione di Base
                    String customWorkingFolder = null;
                    // Every file below is placed under this base folder, so a null or unreadable
                    // working folder stops consolidation here.
                    if (!this.GetPercorsoConservazioneBase(out customWorkingFolder, out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    //Preparo il Verbale di Versamento nella cartella di supporto
                    FPTR cFPTR = new FPTR();
                    // The report FPTR from IDVERBVE_UID is needed because the package lists the
                    // report in its support group.
                    cFPTR.ID_RGD = this.IDVERBVE_UID;
                    if (!cFPTR.Read(out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    // The FILE record supplies the report name and is the source of the bytes
                    // written to disk.
                    FILE cFILE = new FILE();
                    cFILE.ID_RGD = cFPTR.IDFILE_UID;
                    if (!cFILE.Read(out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    //Percorso di supporto 
                    String customSupportFilePath = Path.Combine(customWorkingFolder, "Supporto");

                    //Percorso verbale versamento
                    customSupportFilePath = Path.Combine(customSupportFilePath, cFILE.NOME_TXG);

                    //Se la cartella di supporto non esiste la creo
                    if (!Directory.Exists(Path.GetDirectoryName(customSupportFilePath)))
                        Directory.CreateDirectory(Path.GetDirectoryName(customSupportFilePath));

                    // An existing file with the same name is removed first, so a repeated
                    // consolidation writes a fresh copy.
                    if (File.Exists(customSupportFilePath))
                        File.Delete(customSupportFilePath);

                    //Estraggo i bytes sul file
                    if (!cFILE.Open(customSupportFilePath, out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    //Preparo il file DocumentFileInfo_v1.xsd nella cartella di supporto
                    String customSupportFilePathDocumentFileInfo_v1 = Path.Combine(customWorkingFolder, "Supporto");
                    // The schema copy goes to Supporto beside the report, which is where the
                    // MoreInfo entries of the index point.
                    customSupportFilePathDocumentFileInfo_v1 = Path.Combine(customSupportFilePathDocumentFileInfo_v1, "DocumentFileInfo_v1.xsd");
                    if (File.Exists(customSupportFilePathDocumentFileInfo_v1))
                        File.Delete(customSupportFilePathDocumentFileInfo_v1);

                    //Carico lo schema dalle risorse XML
                    using (Stream customSchemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Core.Modules.DMS.Resources.DocumentFileInfo_v1.xsd"))
                    {
                        // Copies the schema resource from this assembly byte for byte into the
                        // support folder; the resource length is cast to Int32 for ReadBytes.
                        using (BinaryReader customReader = new BinaryReader(customSchemaStream))
                        {
                            using (FileStream customFileStream = new FileStream(customSupportFilePathDocumentFileInfo_v1, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                using (BinaryWriter customWriter = new BinaryWriter(customFileStream))
                                {
                                    // The using blocks close both streams before the index is
                                    // built, so the written schema is complete on disk.
                                    customWriter.Write(customReader.ReadBytes((Int32)customSchemaStream.Length));
                                }
                            }
                        }
                    }

                    // From here a failure deletes the report copy and the schema copy just
                    // written.
                    try
                    {
                        //Preparo l'indice del pacchetto di archiviazione
                        String customPIndexFile = null;
                        Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.PIndex customPIndex = null;
                        // Builds, saves and validates the index file and returns both its path and
                        // the object, because the object's time value is compared with the time
                        // stamp below.
                        if (!this.CreaPacchettoConservazionePIndex(customWorkingFolder, out customPIndexFile, out customPIndex, out customErrorMessage))
                            throw new ErrorMessageException(customErrorMessage);

                        // From here a failure also deletes the saved index file.
                        try
                        {
                            //Calcolo l'HASH dell'indice del pacchetto di conservazione
                            String customPIndexFileHash = Utility.GetFileHashSHA256(customPIndexFile);

                            //Richiedo la marca temporale
                            TIST cTIST = null;
                            // Passes the session user, this record's id and the SHA-256 of the
                            // saved index; the returned TIST carries the stamp time and the reply
                            // data.
                            if (!cTSPR.TELNEREXApplyTimeStamp(SESS.ActiveSession.IDUSER_UID, this.ID_RGD, customPIndexFileHash, out cTIST, out customErrorMessage))
                                throw new ErrorMessageException(customErrorMessage);

                            //Imposto nel PIndex la marca temporale
                            DateTime customDataMarcaTemporale = DateTime.Parse(((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.TimeStamp)customPIndex.Process.TimeReference.Time).Normal);
                            // The stamp time converted to local time is compared with the time
                            // written into the index. For example a gap of 12 seconds fails
                            // consolidation, while a gap of 7 seconds only adds a warning below.
                            if (Math.Abs((cTIST.DATA_DTC.Value.ToLocalTime() - customDataMarcaTemporale).TotalMilliseconds) > 10 * 1000)
                                throw new ErrorMessageException(new ErrorMessage("La differenza tra la data di chiusura indicata nel pacchetto di archiviazione e quella della marca temporale è maggiore di 10 secondi", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                            // Runs after the 10-second check, so it only fires for gaps above 5
                            // and up to 10 seconds.
                            if (Math.Abs((cTIST.DATA_DTC.Value.ToLocalTime() - customDataMarcaTemporale).TotalMilliseconds) > 5 * 1000)
                                WARNING_TXX = (WARNING_TXX != null ? WARNING_TXX + Environment.NewLine : "") + "La differenza tra la data di chiusura indicata nel pacchetto di archiviazione e quella della marca temporale è maggiore di 5 secondi";

                            // TSRDATA_TXX holds the reply as Base64; it is decoded to raw bytes
                            // for the .tsr file.
                            Byte[] customTSRBytes = Convert.FromBase64String(cTIST.TSRDATA_TXX);
                            // The index already names PIndex plus the nine-digit global number
                            // plus .xml.tsr as its time stamp, and this path adds .tsr to that
                            // same file name.
                            String customTSRFilePath = customPIndexFile + ".tsr";
                            // FileMode.Create replaces any earlier reply file of the same name.
                            using (FileStream outputStream = new FileStream(customTSRFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                            {
                                outputStream.Write(customTSRBytes, 0, customTSRBytes.Length);
                            }

                            // From here a failure also deletes the .tsr file.
                            try
                            {
                                //Quando ho la marca temporale, utilizzo l'XML con la marca temporale incorporata per richiedere la firma del responsabile
                                SqlTransaction customSqlTransaction = SqlServerDriver.GetTransaction();
                                // Work items and the CONSO change share one transaction, so either
                                // all signers get an item and the status is CONSO, or neither
                                // happens.
                                try
                                {
                                    //Recupero la lista dei responsabili
                                    List<String> customResponsabiliFirma = null;
                                    // The signer list is read in the transaction;
                                    // CreaPacchettoConservazionePIndex has already refused a CPRO
                                    // whose signer table is empty.
                                    if (!cPRO.GetResponsabiliFirmaValidi(customSqlTransaction, out customResponsabiliFirma, out customErrorMessage))
                                        throw new ErrorMessageException(customErrorMessage);

                                    //Creo i workitem di firma per ogni responsabile
                                    foreach (String customIdResponsabileFirma in customResponsabiliFirma)
                                    {
                                        // One FIRM per signer id, each for the same index file on
                                        // disk.
                                        FIRM cFIRM = new FIRM();

                                        FIRM.Attore customAttore = new FIRM.Attore();
                                        customAttore.IdUtente = customIdResponsabileFirma;
                                        customAttore.Ruolo = "Responsabile della conservazione";

                                        // Oggetto points to the index through its file path,
                                        // whereas ChiudiLotto points to the report through an FPTR
                                        // id.
                                        FIRM.Oggetto customOggetto = new FIRM.Oggetto();
                                        customOggetto.Processo = cPRO.NOME_TXG;
                                        // Uses the per-profile number padded to five digits, so 42
                                        // reads 00042.
                                        customOggetto.Descrizione = "Indice del Pacchetto di archiviazione n. " + customProgressivoProfilo.ToString("00000");
                                        customOggetto.OreAttesa = 168;
                                        customOggetto.PercorsoFileSorgente = customPIndexFile;
                                        customOggetto.NomeFileDaFirmare = Path.GetFileName(customPIndexFile);

                                        // Destinazione links the signed file, named like the index
                                        // plus .p7m, to IDDOCFIR_UID of this record and names
                                        // FIRMA as its status code.
                                        FIRM.Destinazione customDestinazione = new FIRM.Destinazione();
                                        customDestinazione.IdRECO = this.ID_RGD;
                                        customDestinazione.NomeFileFirmato = Path.GetFileName(customPIndexFile) + ".p7m";
                                        customDestinazione.Campo = "IDDOCFIR_UID";
                                        customDestinazione.CodiceStatoNativo = "FIRMA";

                                        // The first failing work item rolls back all earlier items
                                        // and leaves the status at INCON, to be moved to ERRCO by
                                        // the outer handler.
                                        if (!cFIRM.TELNEREXCreaEMettiInAttesa(customSqlTransaction, customAttore, customOggetto, customDestinazione, out customErrorMessage))
                                            throw new ErrorMessageException(customErrorMessage);
                                    }

                                    //Imposto lo stato del lotto a "Consolidato"
                                    if (SetNativeStatus("CONSO", customSqlTransaction, null, null, out customErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                        throw new ErrorMessageException(customErrorMessage);

                                    //Eseguo il Commit
                                    SqlServerDriver.CommitTransaction(customSqlTransaction);
                                }
                                catch (Exception exx)
                                {
                                    // Rollback happens before rethrow, so the file cleanup in the
                                    // handlers below runs with no work items left in the database.
                                    SqlServerDriver.RollbackTransaction(customSqlTransaction);
                                    throw exx;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Removes the .tsr reply written in this run before passing the
                                // error outward.
                                if (File.Exists(customTSRFilePath))
                                    File.Delete(customTSRFilePath);

                                throw ex;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Removes the index file; the file-existence check also covers a path
                            // that was never written.
                            if (File.Exists(customPIndexFile))
                                File.Delete(customPIndexFile);

                            throw ex;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Removes both support files, so after any failure past the provider
                        // checks the support folder holds nothing from this attempt.
                        if (File.Exists(customSupportFilePath))
                            File.Delete(customSupportFilePath);

                        if (File.Exists(customSupportFilePathDocumentFileInfo_v1))
                            File.Delete(customSupportFilePathDocumentFileInfo_v1);

                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    //Imposto l'errore nel lotto
                    this.ERRORE_TXX = ex is ErrorMessageException ? ((ErrorMessageException)ex).ErrorMessage.Message : ex.Message;

                    //Imposto lo stato del lotto su Errore Consolidamento
                    if (this.SetNativeStatus("ERRCO", null, null, out customErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        throw new ErrorMessageException(customErrorMessage);

                    //Rilancio l'eccezione
                    throw ex;
                }

                //Uscita con successo
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // The error left by the ERRCO handling is returned here, while the record keeps
                // ERRORE_TXX and its ERRCO status.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the CPRO, organization parameters and signer and relevant-document tables, then
        /// builds the PIndex object: a documents group with one entry per grouped document and its
        /// embedded metadata, a support group with the report, and Process data for submitter,
        /// holders, signers and time reference. The object is serialized to PIndex plus the
        /// nine-digit global number plus .xml in the given folder and validated there; the file is
        /// deleted if it is not valid.
        /// </summary>
        private Boolean CreaPacchettoConservazionePIndex(String theFolderPathProgr, out String thePIndexFile, out Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.PIndex thePIndex, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Leggo il profilo
                ErrorMessage customErrorMessage = null;
                CPRO cCPRO = new CPRO();
                cCPRO.ID_RGD = this.IDCPRO_UID;
                // The CPRO is read without a transaction, so changes still uncommitted elsewhere
                // are not seen.
                if (!cCPRO.Read(out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Ricavo il nome dell'Ente
                String customOrgName = null;
                // Organization name from PARM; it becomes the formal name of the submitter and of
                // every holder.
                if (!PARM.StaticGetValore("DMS_ENTE", out customOrgName, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Ricavo la Partita IVA dell'Ente
                String customOrgIva = null;
                // VAT number and tax code are both read; the Agent ID below prefers the VAT number
                // and uses the tax code only when the VAT number is null.
                if (!PARM.StaticGetValore("DMS_ENTE_IVA", out customOrgIva, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Ricavo il Codice Fiscale dell'Ente
                String customOrgCodiceFiscale = null;
                if (!PARM.StaticGetValore("DMS_ENTE_CF", out customOrgCodiceFiscale, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Ricavo la tabella dei documenti rilevanti
                DataTable customRelevatDocumentsTable = null;
                // At least one relevant document row is required; with none, no index is built.
                if (!cCPRO.GetDocRilevantiValidi(out customRelevatDocumentsTable, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                if (customRelevatDocumentsTable.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Impossibile creare il pacchetto di Conservazione perché il Profilo '" + cCPRO.NOME_TXG + "' non ha Documenti Rilevanti utilizzabili."));

                //Ricavo i responsabili per la firma
                DataTable customResponsabiliPerLaFirma = null;
                // This overload returns a DataTable with person fields and one row per signer
                // document; with no rows, no index is built.
                if (!cCPRO.GetResponsabiliFirmaValidi(out customResponsabiliPerLaFirma, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                if (customResponsabiliPerLaFirma.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Impossibile creare il pacchetto di Conservazione perché il Profilo '" + cCPRO.NOME_TXG + "' non ha Responsabili per la Firma validi."));

                //Creo la lista dei Soggetti ID distinti che hanno delle liste di distribuzione
                Hashtable customMapSoggettiFirmatari = new Hashtable();
                // Collects each signer id once, upper-cased, so a signer with several document
                // rows yields one AuthorizedSigner. Ids that differ only in case are merged.
                foreach (DataRow customResponsabileRow in customResponsabiliPerLaFirma.Rows)
                {
                    String customIdPerson = customResponsabileRow["ID_CRES"].ToString();
                    if (!customMapSoggettiFirmatari.ContainsKey(customIdPerson.ToUpper()))
                        customMapSoggettiFirmatari.Add(customIdPerson.ToUpper(), customIdPerson.ToUpper());
                }

                //Preparo il DataTable con tutti i documenti in questo lotto
                DataTable customDocumentsTable = new DataTable();
                // Document rows give id, FILEID, FILENAME and FILEHASH for each grouped document.
                if (!SqlServerDriver.ReadCustomTable(new GETDOCUMENTILOTTO() { INPUT_IDLOTTO = { Value = this.ID_RGD } }, out customDocumentsTable, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Recupero tutti i metadati
                DataTable customMetaDatiDocument = new DataTable();
                // All metadata rows of every grouped document are loaded at once and filtered per
                // document later with Select.
                if (!SqlServerDriver.ReadCustomTable(new GETMETADATIDOCUMENTILOTTO() { INPUT_IDLOTTO = { Value = this.ID_RGD } }, out customMetaDatiDocument, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Ricavo il Progressivo Globale
                Int64 customProgressivoGlobale = this.PROGGLOB_ING;

                //Ricavo il Progressivo Prodotto
                Int64 customProgressivoProfilo = this.PROGPROF_ING;

                //Preparo l'indice di conservazione
                thePIndex = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.PIndex();
                thePIndex.SelfDescription = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.SelfDescription();
                thePIndex.SelfDescription.ID = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                // The same lower-cased record id serves as the index ID, the volume ID and the
                // group identifier.
                thePIndex.SelfDescription.ID.ID = this.ID_RGD.ToLower(); //XML: <PIndex><SelfDescription><ID>
                thePIndex.SelfDescription.CreatingApplication = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.CreatingApplication();
                thePIndex.SelfDescription.CreatingApplication.Name = "Beltevan"; //XML: <PIndex><SelfDescription><CreatingApplication><Name>
                thePIndex.SelfDescription.CreatingApplication.Producer = "Taldaro Srl"; //XML: <PIndex><SelfDescription><CreatingApplication><Producer>
                // Version string is the version of this assembly at run time.
                thePIndex.SelfDescription.CreatingApplication.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString(); //XML: <PIndex><SelfDescription><CreatingApplication><Version>
                thePIndex.PVolume = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.PVolume();
                thePIndex.PVolume.Description = cCPRO.NOME_TXG; //XML: <PIndex><PVolume><Description>
                thePIndex.PVolume.ID = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                thePIndex.PVolume.ID.ID = this.ID_RGD.ToLower(); //XML: <PIndex><PVolume><ID>
                thePIndex.PVolume.PVolumeGroup = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.PVolumeGroup();
                // Label is the CPRO code plus six-digit per-profile number, the same text as the
                // working folder name, for example ABC000042.
                thePIndex.PVolume.PVolumeGroup.Label = cCPRO.CODICE_TXC + customProgressivoProfilo.ToString("000000"); //XML: <PIndex><PVolume><PVolumeGroup><Label>
                thePIndex.PVolume.PVolumeGroup.Identifier = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                thePIndex.PVolume.PVolumeGroup.Identifier.ID = this.ID_RGD.ToLower(); //XML: <PIndex><PVolume><PVolumeGroup><Identifier><ID>
                // Description combines the CPRO name with the same label.
                thePIndex.PVolume.PVolumeGroup.Description = cCPRO.NOME_TXG + ": Pacchetto " + cCPRO.CODICE_TXC + customProgressivoProfilo.ToString("000000"); //XML: <PIndex><PVolume><PVolumeGroup><Description>
                thePIndex.FileGroups = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FileGroup>();

                //Preparo il gruppo dei documenti
                Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FileGroup customDocumentsFileGroup = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FileGroup();
                customDocumentsFileGroup.ID = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                // Group id is Documenti_ plus that label, for example Documenti_ABC000042.
                customDocumentsFileGroup.ID.ID = "Documenti_" + cCPRO.CODICE_TXC + customProgressivoProfilo.ToString("000000"); //XML: <FileGroup><ID>
                customDocumentsFileGroup.Description = "Cartella contenente i documenti sottoposti al processo di conservazione"; //XML: <FileGroup><Description>

                String customWorkingFolder = null;
                // Absolute working folder is needed only to hash the data.xml and index.html files
                // below.
                if (!this.GetPercorsoConservazioneBase(out customWorkingFolder, out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Per ogni documento sotto questo lotto creo un pacchetto di documento
                foreach (DataRow customDocumentRow in customDocumentsTable.Rows)
                {
                    //Acquisisco file id, nome e hash in base 64
                    String customDocumentIdFile = customDocumentRow["ID_______RGD"].ToString();
                    // FILEID, not the document id, is used as the File ID and as a folder name in
                    // its path.
                    String customFileIdFile = customDocumentRow["FILEID"].ToString();
                    String customFileName = customDocumentRow["FILENAME"].ToString();
                    String customFileHash = customDocumentRow["FILEHASH"].ToString();

                    //Calcolo il percorso
                    String customConservationRelativePath = null;
                    // Relative folder of the document, for example Documenti\A\AB12, used for the
                    // file, data.xml and index.html paths.
                    if (!this.GetPercorsoConservazioneRelativo(customDocumentIdFile, out customConservationRelativePath, out customErrorMessage))
                        throw new ErrorMessageException(customErrorMessage);

                    //Percorso al documento
                    //Il percorso di un documento del Pacchetto di Archiviazione è del tipo "Documenti/X/IDFILE/NOMEFILE".
                    //Naturalmente il file manager lo deve accettare poi quando va a fare le validazioni   
                    String customFilePath = Path.Combine(customConservationRelativePath, "Files");
                    // File lands at Documenti\X\ID\Files\FILEID\FILENAME, with FILEID upper-cased,
                    // for example Documenti\A\AB12\Files\F9\report.pdf.
                    String customDocumentRelativePath = Path.Combine(Path.Combine(customFilePath, customFileIdFile.ToUpper()), customFileName);

                    //Creo il file
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.File customFile = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.File();
                    customFile.ID = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                    // File ID is the raw FILEID text, not upper-cased, while its path uses the
                    // upper-cased form.
                    customFile.ID.ID = customFileIdFile; //XML: <PIndex><FileGroups><FileGroup><Files><File><ID><ID>
                    customFile.Hash = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Hash();
                    // Stored hashes are Base64; the index writes them as hex, with SHA-256 named
                    // as the function.
                    customFile.Hash.Value = Utility.GetHexFormatFromBase64(customFileHash); //XML: <PIndex><FileGroups><FileGroup><Files><File><Hash><Value>
                    customFile.Hash.HashFunction = "SHA-256"; //XML: <PIndex><FileGroups><FileGroup><Files><File><Hash><HashFunction>
                    // Format is the content type that FILE.GetContentType derives from the file
                    // name.
                    customFile.Format = FILE.GetContentType(customFileName); //XML: <PIndex><FileGroups><FileGroup><Files><File><Format>
                    customFile.Path = new Uri(new Uri("file://"), customDocumentRelativePath).AbsoluteUri; //XML: <PIndex><FileGroups><FileGroup><Files><File><Path>
                    
                    //Creo il MoreInfo del file
                    customFile.MoreInfo = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.MoreInfo();
                    // Every document points to the same schema copy in Supporto, which
                    // ConsolidaLotto writes before calling this method.
                    customFile.MoreInfo.XMLSchema = new Uri(new Uri("file://"), Path.Combine("Supporto", "DocumentFileInfo_v1.xsd")).AbsoluteUri;

                    //Creo l'embedded metadata
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.EmbeddedMetadata customEmbeddedMetadata = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.EmbeddedMetadata();
                    XmlDocument customEmbeddedXmlMetadata = new XmlDocument();
                    // Each document gets its own XmlDocument with a DocumentFileInfo root; only
                    // its root element's OuterXml is kept at the end.
                    customEmbeddedXmlMetadata.LoadXml("<DocumentFileInfo></DocumentFileInfo>");

                    //Aggiungo il tag DMS
                    XmlNode customDMSNode = customEmbeddedXmlMetadata.CreateElement("DMS");
                    customEmbeddedXmlMetadata.DocumentElement.AppendChild(customDMSNode);

                    //Aggiungo il tag InteropData
                    XmlNode customDMSInterpOpDataNode = customEmbeddedXmlMetadata.CreateElement("InteropData");
                    // InteropData describes the data.xml file of the document, with its format,
                    // hash function and hash as attributes.
                    customDMSInterpOpDataNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Format"));
                    customDMSInterpOpDataNode.Attributes["Format"].Value = "application/xml";
                    customDMSInterpOpDataNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("HashFunction"));
                    customDMSInterpOpDataNode.Attributes["HashFunction"].Value = "SHA-256";
                    // The Hash attribute starts empty and is then set from the SHA-256 of data.xml
                    // read from the working folder, so that file has to be present before this
                    // runs.
                    customDMSInterpOpDataNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Hash"));

                    //Percorso al documento INTEROPDATA
                    String customDocumentInteroOpDataRelativePath = Path.Combine(customConservationRelativePath, "data.xml");

                    //Calcolo l'hash del file
                    customDMSInterpOpDataNode.Attributes["Hash"].Value = Utility.GetHexFormatFromBase64(Utility.GetFileHashSHA256(Path.Combine(customWorkingFolder, customDocumentInteroOpDataRelativePath)));
                    // Text of the node is the file URI of data.xml relative to the package root.
                    customDMSInterpOpDataNode.InnerText = new Uri(new Uri("file://"), customDocumentInteroOpDataRelativePath).AbsoluteUri;
                    customDMSNode.AppendChild(customDMSInterpOpDataNode);

                    //Aggiungo il tag Viewer
                    XmlNode customDMSViewerNode = customEmbeddedXmlMetadata.CreateElement("Viewer");
                    customDMSViewerNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Format"));
                    customDMSViewerNode.Attributes["Format"].Value = "application/html";
                    customDMSViewerNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("HashFunction"));
                    customDMSViewerNode.Attributes["HashFunction"].Value = "SHA-256";
                    // Viewer follows the same pattern for index.html, which also has to be on disk
                    // for its hash.
                    customDMSViewerNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Hash"));

                    //Percorso al documento VIEWER
                    String customDocumentViewerRelativePath = Path.Combine(customConservationRelativePath, "index.html");

                    //Calcolo l'hash del file
                    customDMSViewerNode.Attributes["Hash"].Value = Utility.GetHexFormatFromBase64(Utility.GetFileHashSHA256(Path.Combine(customWorkingFolder, customDocumentViewerRelativePath)));
                    // Text of the node is the file URI of index.html relative to the package root.
                    customDMSViewerNode.InnerText = new Uri(new Uri("file://"), customDocumentViewerRelativePath).AbsoluteUri;
                    customDMSNode.AppendChild(customDMSViewerNode);

                    //Aggiungo il tag Metadata
                    XmlNode customDMSMetadataNode = customEmbeddedXmlMetadata.CreateElement("Metadata");
                    customEmbeddedXmlMetadata.DocumentElement.AppendChild(customDMSMetadataNode);

                    //Aggiungo ogni metadato
                    DataRow[] customCampiDocumentoView = customMetaDatiDocument.Select("ID_______RGD = '" + customDocumentIdFile + "'", "POSIZIONECAMPO, POSIZIONEVALORE");
                    // Rows are the metadata of this document only, sorted by field position and
                    // then value position, so repeated values of one field stay together in order.
                    foreach (DataRow customValoreDocumentoView in customCampiDocumentoView)
                    {
                        // CODICE___ING picks which value column is read; the cast fails if the
                        // column is not Int64, which aborts the whole package.
                        Int64 customTipo = (Int64)customValoreDocumentoView["CODICE___ING"];
                        String customNome = customValoreDocumentoView["NOME_____TXG"].ToString();
                        String customCodice = customValoreDocumentoView["CODICE___TXG"].ToString();

                        //Creo il value
                        XmlNode customValueNode = customEmbeddedXmlMetadata.CreateElement("Value");
                        customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Label"));
                        customValueNode.Attributes["Label"].Value = customNome;
                        customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Code"));
                        customValueNode.Attributes["Code"].Value = customCodice;
                        customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Type"));
                        // Label, Code and Type are set before the value, but the node is appended
                        // only if it ends up with some text.
                        customValueNode.Attributes["Type"].Value = customTipo.ToString();

                        //Solo se c'è il valore, imposto anche
                        switch (customTipo)
                        {
                            //Alfa
                            case 1:
                                // Case 1 takes VALTESTO_TXG and skips null or whitespace-only
                                // text, which leaves the node empty and so drops it.
                                if (customValoreDocumentoView["VALTESTO_TXG"] != DBNull.Value && customValoreDocumentoView["VALTESTO_TXG"].ToString().Trim() != "")
                                {
                                    String customValore = customValoreDocumentoView["VALTESTO_TXG"].ToString();
                                    customValueNode.InnerText = System.Web.HttpUtility.HtmlEncode(customValore);
                                }
                                break;
                            //Sino
                            case 2:
                                String customValoreBoolString = "";
                                // Case 2 always yields Si or No, so yes/no fields are always
                                // written; a DBNull here makes the cast throw.
                                if ((Boolean)customValoreDocumentoView["VALSINO__SNG"])
                                    customValoreBoolString = "Si";
                                else
                                    customValoreBoolString = "No";

                                customValueNode.InnerText = customValoreBoolString;
                                break;
                            //Intero
                            case 3:
                                // Case 3 writes the integer with ToString, so a null value leaves
                                // the node empty.
                                if (customValoreDocumentoView["VALINTER_ING"] != DBNull.Value)
                                {
                                    Int64 customValoreIntero = (Int64)customValoreDocumentoView["VALINTER_ING"];
                                    customValueNode.InnerText = customValoreIntero.ToString();
                                }
                                break;
                            //Valuta
                            case 4:
                                if (customValoreDocumentoView["VALVALUT_IMP"] != DBNull.Value)
                                {
                                    // Case 4 writes the decimal with the current culture, so the
                                    // decimal separator depends on the machine.
                                    Decimal customValoreValuta = (Decimal)customValoreDocumentoView["VALVALUT_IMP"];
                                    customValueNode.InnerText = customValoreValuta.ToString();
                                }
                                break;
                            //Data
                            case 5:
                                if (customValoreDocumentoView["VALDATA__DTC"] != DBNull.Value)
                                {
                                    DateTime customValoreData = (DateTime)customValoreDocumentoView["VALDATA__DTC"];
                                    // Case 5 writes the date through GetDataNormalizzataUTC, the
                                    // same helper used for the index time stamp.
                                    customValueNode.InnerText = Utility.GetDataNormalizzataUTC(customValoreData);
                                }
                                break;
                            //Testo HTML (Testo Lungo)
                            case 6:
                                if (customValoreDocumentoView["VALTESLU_TXX"] != DBNull.Value && customValoreDocumentoView["VALTESLU_TXX"].ToString().Trim() != "")
                                {
                                    String customValore = customValoreDocumentoView["VALTESLU_TXX"].ToString();
                                    // Case 6 keeps the long text in a CDATA section, so its markup
                                    // is not escaped; the node's InnerText is then that text, so
                                    // it is appended.
                                    XmlCDataSection cDataSection = customEmbeddedXmlMetadata.CreateCDataSection(customValore);
                                    customValueNode.AppendChild(cDataSection);
                                }
                                break;
                            //Link
                            case 7:
                                if (customValoreDocumentoView["VALLINK__TXG"] != DBNull.Value && customValoreDocumentoView["VALLINK__TXG"].ToString().Trim() != "")
                                {
                                    String customValore = customValoreDocumentoView["VALLINK__TXG"].ToString();
                                    // Case 7 writes the link text; a description becomes an extra
                                    // Description attribute only when the link itself is present.
                                    customValueNode.InnerText = System.Web.HttpUtility.HtmlEncode(customValore);

                                    if (customValoreDocumentoView["VALLKDES_TXG"] != DBNull.Value && customValoreDocumentoView["VALLKDES_TXG"].ToString().Trim() != "")
                                    {
                                        String customValore2 = customValoreDocumentoView["VALLKDES_TXG"].ToString();
                                        customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Description"));
                                        customValueNode.Attributes["Description"].Value = System.Web.HttpUtility.HtmlEncode(customValore2);
                                    }
                                }                                
                                break;
                            //Email
                            case 8:
                                if (customValoreDocumentoView["VALEMAIL_TXG"] != DBNull.Value && customValoreDocumentoView["VALEMAIL_TXG"].ToString().Trim() != "")
                                {
                                    String customValore = customValoreDocumentoView["VALEMAIL_TXG"].ToString();
                                    customValueNode.InnerText = customValore;
                                }
                                break;
                            //File
                            case 9:
                                if (customValoreDocumentoView["VALFILE__UID"] != DBNull.Value)
                                {
                                    // Case 9 reads FILEID, FILENAME, FILESIZE, FILEHASH and
                                    // FILEDATE from the metadata row itself; FILESIZE and FILEDATE
                                    // must be non-null or their casts throw.
                                    String customValoreFileId = customValoreDocumentoView["FILEID"].ToString();
                                    String customValoreFileName = customValoreDocumentoView["FILENAME"].ToString();
                                    Int64 customValoreFileSize = (Int64)customValoreDocumentoView["FILESIZE"];
                                    String customValoreFileHashInHexFormat = Utility.GetHexFormatFromBase64(customValoreDocumentoView["FILEHASH"].ToString());
                                    DateTime customValoreFileDate = (DateTime)customValoreDocumentoView["FILEDATE"];

                                    customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Format"));
                                    customValueNode.Attributes["Format"].Value = FILE.GetContentType(customValoreFileName);
                                    customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Size"));
                                    customValueNode.Attributes["Size"].Value = customValoreFileSize.ToString();
                                    customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Hash"));
                                    customValueNode.Attributes["Hash"].Value = customValoreFileHashInHexFormat;
                                    customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("HashFunction"));
                                    customValueNode.Attributes["HashFunction"].Value = "SHA-256";
                                    customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Date"));
                                    customValueNode.Attributes["Date"].Value = Utility.GetDataNormalizzataUTC(customValoreFileDate);

                                    if (customValoreDocumentoView["VALFLDES_TXG"] != DBNull.Value && customValoreDocumentoView["VALFLDES_TXG"].ToString().Trim() != "")
                                    {
                                        String customValoreFileDescription = customValoreDocumentoView["VALFLDES_TXG"].ToString();
                                        customValueNode.Attributes.Append(customEmbeddedXmlMetadata.CreateAttribute("Description"));
                                        customValueNode.Attributes["Description"].Value = System.Web.HttpUtility.HtmlEncode(customValoreFileDescription);
                                    }
                                    
                                    //Percorso al documento
                                    String customDocumentDocumentoRelativePath = Path.Combine(Path.Combine(customFilePath, customValoreFileId.ToUpper()), customValoreFileName);
                                    // Linked file URI uses the same Files\FILEID\FILENAME layout
                                    // below the owning document's folder.
                                    customValueNode.InnerText = new Uri(new Uri("file://"), customDocumentDocumentoRelativePath).AbsoluteUri;
                                }
                                break;
                            //HTML
                            case 10:
                                if (customValoreDocumentoView["VALHTML__TXX"] != DBNull.Value && customValoreDocumentoView["VALHTML__TXX"].ToString().Trim() != "")
                                {
                                    String customValore = customValoreDocumentoView["VALHTML__TXX"].ToString();
                                    // Case 10 keeps HTML in a CDATA section, like case 6.
                                    XmlCDataSection cDataSection = customEmbeddedXmlMetadata.CreateCDataSection(customValore);
                                    customValueNode.AppendChild(cDataSection);
                                }
                                break;
                            //Invalid
                            default:
                                // Any other type sets no text, so the empty-text check just below
                                // drops the node.
                                break;
                        }

                        //Aggiungo solo se c'è qualcosa da aggiungere
                        if (customValueNode.InnerText != null && customValueNode.InnerText != "")
                            customDMSMetadataNode.AppendChild(customValueNode);
                    }

                    //Leggo lo schema del documento
                    using (Stream schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Core.Modules.DMS.Resources.DocumentFileInfo_v1.xsd"))
                    {
                        //Effettuo la validazione dell'XML prodotto
                        String customSchemaValidationError = null;
                        // The embedded XML of each document is validated against the schema from
                        // this assembly; the first document that fails stops the whole package
                        // with the validator's message.
                        if (!Taldaro.SDK.Core.Utility.ValidateXml(customEmbeddedXmlMetadata, "", schemaStream, ref customSchemaValidationError))
                            throw new ErrorMessageException(new ErrorMessage(customSchemaValidationError));
                    }

                    //Aggiungo il contenuto al nodo EmbeddedMetadata
                    customEmbeddedMetadata.EmbeddedMetadataInfo = customEmbeddedXmlMetadata.DocumentElement.OuterXml;

                    //Aggiungo l'embedded metadata
                    customFile.MoreInfo.MetaData = customEmbeddedMetadata;

                    //Aggiungo il file al gruppo
                    customDocumentsFileGroup.Files.Add(customFile);
                }

                //Aggiungo il document file group al pacchetto
                thePIndex.FileGroups.Add(customDocumentsFileGroup);

                //Preparo il gruppo del supporto
                Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FileGroup customSupportFileGroup = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FileGroup();
                customSupportFileGroup.ID = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                // Support group id is Supporto_ plus the same code and six-digit label.
                customSupportFileGroup.ID.ID = "Supporto_" + cCPRO.CODICE_TXC + customProgressivoProfilo.ToString("000000"); //XML: <PIndex><FileGroups><FileGroup><ID><ID>
                customSupportFileGroup.Description = "Cartella contenente i file di supporto per la corretta interpretazione e contestualizzazione dell'indice di conservazione"; //XML: <PIndex><FileGroups><FileGroup><Description>

                //Leggo il file PV del Lotto
                FPTR customVerbaleVersamentoFPTR = new FPTR();
                customVerbaleVersamentoFPTR.ID_RGD = this.IDVERBVE_UID;
                // Report FPTR and FILE are read to list the report in the support group.
                if (!customVerbaleVersamentoFPTR.Read(out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                FILE customVerbaleVersamentoFILE = new FILE();
                customVerbaleVersamentoFILE.ID_RGD = customVerbaleVersamentoFPTR.IDFILE_UID;
                if (!customVerbaleVersamentoFILE.Read(out customErrorMessage))
                    throw new ErrorMessageException(customErrorMessage);

                //Creo il riferimento al verbale di versamento
                Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.File customRapportoDiVersamentoFile = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.File();
                customRapportoDiVersamentoFile.ID = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Identifier();
                customRapportoDiVersamentoFile.ID.ID = "RapportoVersamento_" + cCPRO.CODICE_TXC + customProgressivoProfilo.ToString("000000"); //XML: <PIndex><FileGroups><FileGroup><Files><File><ID><ID>
                customRapportoDiVersamentoFile.Hash = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Hash();
                // The report hash comes from the stored FILE record and is converted from Base64
                // to hex, not computed from disk.
                customRapportoDiVersamentoFile.Hash.Value = Utility.GetHexFormatFromBase64(customVerbaleVersamentoFILE.HASH_TXG); //XML: <PIndex><FileGroups><FileGroup><Files><File><Hash><Value>
                customRapportoDiVersamentoFile.Hash.HashFunction = "SHA-256"; //XML: <PIndex><FileGroups><FileGroup><Files><File><Hash><HashFunction>
                customRapportoDiVersamentoFile.Format = customVerbaleVersamentoFILE.GetContentType(); //XML: <PIndex><FileGroups><FileGroup><Files><File><Format>
                // Report path Supporto\name matches where ConsolidaLotto copies the report.
                customRapportoDiVersamentoFile.Path = new Uri(new Uri("file://"), Path.Combine("Supporto", customVerbaleVersamentoFILE.NOME_TXG)).AbsoluteUri; //XML: <PIndex><FileGroups><FileGroup><Files><File><Path>
                customSupportFileGroup.Files.Add(customRapportoDiVersamentoFile);

                //Aggiungo il support file group al pacchetto
                thePIndex.FileGroups.Add(customSupportFileGroup);

                //Aggiungo la descrizione
                thePIndex.Process = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Process();

                //Aggiungo il soggetto produttore
                thePIndex.Process.Submitter = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Submitter();

                //Creo l'oggetto produttore
                Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Submitter customSubmitter = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Submitter();
                // Submitter is a legal person; a Submitter made earlier is replaced by this one.
                customSubmitter.AgentType = "legal person"; //XML: <PIndex><Process><Submitter><AgentType>

                //Se ho la Partita IVA posso aggiungere l'AgentID
                if (customOrgIva != null)
                {
                    // VAT number wins: with both values present only the VATIT- id is written.
                    customSubmitter.AgentIDs = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID>();
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID customAgentId = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID();
                    customAgentId.Value = "VATIT-" + customOrgIva; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><Value>
                    customAgentId.NameRegistrationAuthority = "Agenzia delle Entrate"; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><NameRegistrationAuthority>
                    customSubmitter.AgentIDs.Add(customAgentId);
                }
                //Altrimenti provo con il Codice Fiscale 
                else if (customOrgCodiceFiscale != null)
                {
                    // Tax code is used only when the VAT number is null; with both null the
                    // submitter has no AgentIDs list.
                    customSubmitter.AgentIDs = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID>();
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID customAgentId = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID();
                    customAgentId.Value = "CF:IT-" + customOrgCodiceFiscale; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><Value>
                    customAgentId.Expan = "codice fiscale"; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><Expan>
                    customAgentId.NameRegistrationAuthority = "Agenzia delle Entrate"; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><NameRegistrationAuthority>
                    customSubmitter.AgentIDs.Add(customAgentId);
                }

                //Nome dell'agente
                customSubmitter.AgentName = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentName();
                Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FormalName customFormalName = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FormalName();
                // Formal name is the DMS_ENTE value, which may be null if the parameter is
                // missing.
                customFormalName.Value = customOrgName; //XML: <PIndex><Process><Submitter><AgentName><FormalName>
                customSubmitter.AgentName.Name = customFormalName;

                //Aggiungo i documenti del responsabile
                foreach (DataRow customDocImportanteRow in customRelevatDocumentsTable.Rows)
                {
                    //Utilizzo l'hash in base 64
                    String customNome = customDocImportanteRow["NOME"].ToString();
                    // Each relevant document is added by name with its hash converted from Base64
                    // to hex.
                    String customHash64 = customDocImportanteRow["HASH_FILE"].ToString();

                    //Aggiungo il documento relativo
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.RelevantDocument customImportantDocument = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.RelevantDocument();
                    customImportantDocument.HashFunction = "SHA-256"; //XML: <PIndex><Process><Submitter><RelevantDocuments><RelevantDocument><HashFunction>
                    customImportantDocument.DocHash = Utility.GetHexFormatFromBase64(customHash64); ; //XML: <PIndex><Process><Submitter><RelevantDocuments><RelevantDocument><DocHash>
                    customImportantDocument.Value = customNome; //XML: <PIndex><Process><Submitter><RelevantDocuments><RelevantDocument>
                    customSubmitter.RelevantDocuments.Add(customImportantDocument);
                }

                //Aggiungo il tutto alla descrizione
                thePIndex.Process.Submitter = customSubmitter;

                //Aggiungo le holders
                List<String> customCodiciRuoli = new List<String>();
                // Four CPRO flags pick the holder roles; each set flag adds one Holder, and with
                // none set Holders stays empty.
                if (cCPRO.HOLDETEN_SNG)
                    customCodiciRuoli.Add("soggetto detentore");
                if (cCPRO.HOLPOSSE_SNG)
                    customCodiciRuoli.Add("soggetto possessore");
                if (cCPRO.HOLPRODU_SNG)
                    customCodiciRuoli.Add("soggetto produttore");
                if (cCPRO.HOLPROPR_SNG)
                    customCodiciRuoli.Add("soggetto proprietario");

                // Every holder repeats the submitter's identity: same type, same VAT or tax code
                // choice, same name and same relevant documents.
                thePIndex.Process.Holders = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Holder>();
                foreach (String customMappingRuolo in customCodiciRuoli)
                {
                    // The cast to Agent only reaches the inherited members; the object stays a
                    // Holder.
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Holder customHolder = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Holder();
                    customHolder.HolderRole = customMappingRuolo; //XML: <PIndex><Process><Holders><Holder><HolderRole>
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentType = "legal person"; //XML: <PIndex><Process><Holders><Holder><AgentType>

                    //Se ho la Partita IVA posso aggiungere l'AgentID
                    if (customOrgIva != null)
                    {
                        ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentIDs = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID>();
                        Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID customAgentId = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID();
                        customAgentId.Value = "VATIT-" + customOrgIva; //XML: <PIndex><Process><Holders><Holder><AgentIDs><AgentID><Value>
                        customAgentId.NameRegistrationAuthority = "Agenzia delle Entrate"; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><NameRegistrationAuthority>
                        ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentIDs.Add(customAgentId);
                    }
                    //Altrimenti provo con il Codice Fiscale 
                    else if (customOrgCodiceFiscale != null)
                    {
                        ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentIDs = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID>();
                        Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID customAgentId = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID();
                        customAgentId.Value = "CF:IT-" + customOrgCodiceFiscale; //XML: <PIndex><Process><Holders><Holder><AgentIDs><AgentID><Value>
                        customAgentId.Expan = "codice fiscale"; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><Expan>
                        customAgentId.NameRegistrationAuthority = "Agenzia delle Entrate"; //XML: <PIndex><Process><Submitter><AgentIDs><AgentID><NameRegistrationAuthority>
                        ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentIDs.Add(customAgentId);
                    }

                    //Nome dell'agente
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentName = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentName();
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FormalName customHolderFormalName = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.FormalName();
                    customHolderFormalName.Value = customOrgName; //XML: <PIndex><Process><Submitter><AgentName><FormalName>
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).AgentName.Name = customHolderFormalName;

                    //Aggiungo i documenti
                    foreach (DataRow customDocImportanteRow in customRelevatDocumentsTable.Rows)
                    {
                        //Utilizzo l'hash in base 64
                        String customNome = customDocImportanteRow["NOME"].ToString();
                        String customHash64 = customDocImportanteRow["HASH_FILE"].ToString();

                        //Aggiungo il documento relativo
                        Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.RelevantDocument customImportantDocument = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.RelevantDocument();
                        customImportantDocument.HashFunction = "SHA-256"; //XML: <PIndex><Process><Holders><Holder><RelevantDocuments><RelevantDocument><HashFunction>
                        customImportantDocument.DocHash = Utility.GetHexFormatFromBase64(customHash64); ; //XML: <PIndex><Process><Holders><Holder><RelevantDocuments><RelevantDocument><DocHash>
                        customImportantDocument.Value = customNome; //XML: <PIndex><Process><Holders><Holder><RelevantDocuments><RelevantDocument>
                        ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customHolder).RelevantDocuments.Add(customImportantDocument);
                    }

                    //Aggiungo il tutto alla descrizione
                    thePIndex.Process.Holders.Add(customHolder);
                }

                //Aggiungo l'authorized signer
                thePIndex.Process.AuthorizedSigners = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AuthorizedSigner>();
                // One AuthorizedSigner per distinct upper-cased signer id, in Hashtable order.
                foreach (DictionaryEntry customMapK_Person in customMapSoggettiFirmatari)
                {
                    String customKey = customMapK_Person.Key.ToString();
                    // Select compares using the table's CaseSensitive setting, false by default,
                    // so the upper-cased key still finds the original rows; they are sorted by
                    // NOME_DOCUMENTO.
                    DataRow[] customResponsabiliFiltratiID_FPER = customResponsabiliPerLaFirma.Select("ID_CRES = '" + customKey + "'", "NOME_DOCUMENTO ASC");
                    // Name and tax code come from the first sorted row, so the rows of one signer
                    // are expected to share the same person data.
                    String customLastName = customResponsabiliFiltratiID_FPER[0]["COGNOME_PERSONA"].ToString();
                    String customFirstName = customResponsabiliFiltratiID_FPER[0]["NOME_PERSONA"].ToString();
                    String customCodiceFiscale = customResponsabiliFiltratiID_FPER[0]["CF_PERSONA"].ToString();

                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AuthorizedSigner customAuthorizedSigner = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AuthorizedSigner();
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customAuthorizedSigner).AgentType = "natural person"; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><AgentType>
                    customAuthorizedSigner.SignerRole = "PreservationManager"; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><SignerRole>
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customAuthorizedSigner).AgentIDs = new List<Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID>();
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID customAgentId = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentID();
                    // Signer id is TINIT- followed by the signer's tax code.
                    customAgentId.Value = "TINIT-" + customCodiceFiscale; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><AgentIDs><AgentID><Value>
                    customAgentId.NameRegistrationAuthority = "Agenzia delle Entrate"; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><AgentIDs><AgentID><NameRegistrationAuthority>
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customAuthorizedSigner).AgentIDs.Add(customAgentId);

                    //Imposto il nome
                    customAuthorizedSigner.AgentName = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentName();
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentName customAgent2 = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.AgentName();
                    Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.NameAndSurname customNameAndSurname = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.NameAndSurname();
                    customNameAndSurname.FirstName = customFirstName; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><AgentName><FirstName>
                    customNameAndSurname.LastName = customLastName; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><AgentName><LastName>
                    customAgent2.Name = customNameAndSurname;
                    ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customAuthorizedSigner).AgentName = customAgent2;

                    //Aggiungo i documenti
                    foreach (DataRow customResponsabileRow in customResponsabiliFiltratiID_FPER)
                    {
                        // Each row of the signer adds one relevant document with its own name and
                        // hex hash.
                        String customNomeDocumento = customResponsabileRow["NOME_DOCUMENTO"].ToString();
                        String customHash64 = customResponsabileRow["HASH_FILE"].ToString();
                        Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.RelevantDocument customImportantDocument = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.RelevantDocument();
                        customImportantDocument.HashFunction = "SHA-256"; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><RelevantDocuments><RelevantDocument><HashFunction>
                        customImportantDocument.DocHash = Utility.GetHexFormatFromBase64(customHash64); ; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><RelevantDocuments><RelevantDocument><DocHash>
                        customImportantDocument.Value = customNomeDocumento; //XML: <PIndex><Process><AuthorizedSigners><AuthorizedSigner><RelevantDocuments><RelevantDocument>
                        ((Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.Agent)customAuthorizedSigner).RelevantDocuments.Add(customImportantDocument);
                    }

                    //Aggiungo l'authorized signer al pacchetto
                    thePIndex.Process.AuthorizedSigners.Add(customAuthorizedSigner);
                }

                //Aggiungo il riferimento temporale
                thePIndex.Process.TimeReference = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.TimeReference();

                //Creo il timestamp
                Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.TimeStamp customTimeStamp = new Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.TimeStamp();
                // Time stamp value names the reply file that ConsolidaLotto writes next to the
                // index, PIndex plus nine-digit global number plus .xml.tsr.
                customTimeStamp.Value = new Uri(new Uri("file://"), "PIndex" + customProgressivoGlobale.ToString("000000000") + ".xml.tsr").AbsoluteUri; //XML: <PIndex><Process><TimeReference><TimeStamp><Value>
                // Normal is the local time at build, normalized to UTC; ConsolidaLotto parses it
                // back and compares it with the real stamp time, so slow steps between here and
                // the stamp can exceed the 10-second limit.
                customTimeStamp.Normal = Utility.GetDataNormalizzataUTC(DateTime.Now); //XML: <PIndex><Process><TimeReference><TimeStamp><Normal>
                customTimeStamp.Encoding = "binary"; //XML: <PIndex><Process><TimeReference><TimeStamp><Encoding>
                customTimeStamp.Format = "application/timestamp-reply"; //XML: <PIndex><Process><TimeReference><TimeStamp><Format>
                thePIndex.Process.TimeReference.Time = customTimeStamp;

                //Scrivo l'indice di conservazione
                XmlDocument customPIndexDocument = null;
                String customError = null;
                // Serialization errors are reported with the name of the failing function before
                // anything is written.
                if (!thePIndex.ToXml(out customPIndexDocument, out customError))
                    throw new ErrorMessageException(new ErrorMessage("Funzione PIndex.ToXml: " + customError));

                //Salvo l'indice di conservazione
                thePIndexFile = Path.Combine(theFolderPathProgr, "PIndex" + customProgressivoGlobale.ToString("000000000") + ".xml");
                // An existing file of the same name is removed so Save writes a fresh index.
                if (File.Exists(thePIndexFile))
                    File.Delete(thePIndexFile);
                customPIndexDocument.Save(thePIndexFile);

                //Effettuo la validazione funzionale dell'XML scritto appena su file
                Boolean customValid = false;
                String customValidationError = null;
                // The check reads the saved file, not the object in memory, so it checks exactly
                // what is hashed and stamped later.
                if (!Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.PIndex.ValidateXML(thePIndexFile, out customValid, out customValidationError, out customError))
                    throw new ErrorMessageException(new ErrorMessage(customValidationError));

                //Se non valido, cancello il documento generato
                if (!customValid)
                {
                    // An invalid index is deleted before the error is raised.
                    if (File.Exists(thePIndexFile))
                        File.Delete(thePIndexFile);

                    throw new ErrorMessageException(new ErrorMessage("Funzione PIndex.ValidateXML: " + customError));
                }

                //Uscita con successo
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // On failure both outputs are null, so callers never get a path to a file that
                // failed validation.
                theErrorMessage = new ErrorMessage(ex);
                thePIndexFile = null;
                thePIndex = null;
                return false;
            }
        }

        /// <summary>
        /// Fills a report from two custom queries by this record's id, renders it to PDF, stores it
        /// as a new FILE named RdV_ plus code plus six-digit per-profile number, links it through
        /// an FPTR and saves IDVERBVE_UID. NotAuthorizedException is rethrown, not turned into a
        /// false return, so callers must catch it.
        /// </summary>
        public Boolean TELNEREXGeneraVerbaleVersamento(out ErrorMessage theErrorMessage)
        {
            try
            {
                //Collego il profilo
                CPRO cPRO = new CPRO();
                cPRO.ID_RGD = this.IDCPRO_UID;
                // The CPRO gives the name and code used in the report and in the file name.
                if (!cPRO.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Preparo il DataTable con tutti i documenti
                DataTable customDocumentsTable = new DataTable();
                List<SqlParameter> customSqlParameters = new List<SqlParameter>();
                // Same id parameter is given to both queries, so documents and values belong to
                // this record only.
                customSqlParameters.Add(SqlServerDriver.GetTypedParameter("@IDCLOT", this.ID_RGD));

                // Documents come from DMS_REPORTVERSAMENTODOCUMENTI and feed the
                // VERBALEVERSAMENTO_DOCUMENTO data source.
                if (!SqlServerDriver.ReadCustomTable("DMS_REPORTVERSAMENTODOCUMENTI", customSqlParameters, out customDocumentsTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow customDataRow in customDocumentsTable.Rows)
                {
                    customDataRow.BeginEdit();
                    // The hash column is rewritten in place from Base64 to hex, so the report
                    // shows hex.
                    customDataRow["HASH_FILE"] = Utility.GetHexFormatFromBase64(customDataRow["HASH_FILE"].ToString());
                    customDataRow.EndEdit();
                }

                //Preparo il DataTable con tutti i metadati
                DataTable customCampiTable = new DataTable();
                List<SqlParameter> customSqlParameters2 = new List<SqlParameter>();
                customSqlParameters2.Add(SqlServerDriver.GetTypedParameter("@IDCLOT", this.ID_RGD));

                // Values come from DMS_REPORTVERSAMENTOVALORI, one row per document field, matched
                // to documents by ID_DOCUMENTO.
                if (!SqlServerDriver.ReadCustomTable("DMS_REPORTVERSAMENTOVALORI", customSqlParameters2, out customCampiTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Creo il campo per i metadati
                customDocumentsTable.Columns["VALORI"].ReadOnly = false;

                //Aggiungo i metadati ad ogni documento
                foreach (DataRow customDataRow in customDocumentsTable.Rows)
                {
                    // VALORI was made writable just before this loop, so each document can take
                    // its assembled text.
                    customDataRow.BeginEdit();

                    // Builds an HTML fragment of bold field names and values joined by <br/>; a
                    // null value prints n/d. Two fields give <b>Year:</b> 2020<br/><b>Type:</b>
                    // n/d.
                    String customStringaMetadati = "";
                    // The id is quoted into the Select filter as text; a document with no value
                    // rows gets an empty VALORI.
                    foreach (DataRow customMetadatoDocumento in customCampiTable.Select("ID_DOCUMENTO = '" + customDataRow["ID_DOCUMENTO"].ToString() + "'"))
                    {
                        //Se non è il primo campo, metto un a capo
                        customStringaMetadati += customStringaMetadati == "" ? "" : "<br/>";

                        //Appendo il metadato al documento
                        customStringaMetadati += "<b>" + customMetadatoDocumento["NOME_CAMPO"].ToString()  + ":</b> " + (customMetadatoDocumento["VALORE"] == DBNull.Value ? "n/d" : customMetadatoDocumento["VALORE"].ToString());
                    }

                    // Value is assigned between BeginEdit and EndEdit, so the row is committed
                    // once per document.
                    customDataRow["VALORI"] = customStringaMetadati;
                    customDataRow.EndEdit();
                }

                //Compongo la lista dei parametri del report
                //Ricavo il nome dell'ente dalla tabella parm
                String customNomeEnte = null;
                // The organization name comes from DMS_ENTE, the same parameter the index uses.
                if (!PARM.StaticGetValore("DMS_ENTE", out customNomeEnte, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Ricavo la data corrente
                DateTime? customCurrentDateTime = null;
                // Server time is used for the generation stamp and as the closing date when
                // DTCHIUS_DTC is empty.
                if (!SqlServerDriver.GetServerDate(out customCurrentDateTime, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Compongo i parametri
                String customDataGenerazione = "Elaborato il " + customCurrentDateTime.Value.ToString("dd/MM/yyyy HH:mm:ss");
                String customCodiceReport = "DMS_VERBALEVERSAMENTO";
                Int64 customProgressivoGlobale = this.PROGGLOB_ING;
                Int64 customProgressivoProgetto = this.PROGPROF_ING;
                // Closing date is read before ChiudiLotto sets CHIUS, so it is null unless it was
                // set earlier; the report then prints the server time.
                DateTime? customDataChiusura = this.DTCHIUS_DTC;

                List<Microsoft.Reporting.WinForms.ReportParameter> customReportParameters = new List<Microsoft.Reporting.WinForms.ReportParameter>();
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("ENTE", customNomeEnte));
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("DATAGENERAZIONE", customDataGenerazione));
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("CODICEREPORT", customCodiceReport));
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("PROFILO", cPRO.NOME_TXG));
                // Both sequence numbers appear padded to five digits, for example 42 becomes
                // 00042.
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("IDENTIFICATIVOGLOBALE", customProgressivoGlobale.ToString("00000")));
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("IDENTIFICATIVOPROFILO", customProgressivoProgetto.ToString("00000")));
                // Date is printed twice, in local form and converted to UTC, the second followed
                // by the text UTC.
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("DATACHIUSURA", (customDataChiusura.HasValue ? customDataChiusura.Value : customCurrentDateTime.Value).ToString("dd/MM/yyyy HH:mm:ss") + " (" + (customDataChiusura.HasValue ? customDataChiusura.Value : customCurrentDateTime.Value).ToUniversalTime().ToString("dd/MM/yyyy HH:mm:ss") + " UTC)"));
                // Count uses the group format #,##0 with the current culture, so 1234 prints as
                // 1,234 with a comma separator.
                customReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NUMERODOCUMENTI", customDocumentsTable.Rows.Count.ToString("#,##0")));

                //Compongo i dati del report
                List<Microsoft.Reporting.WinForms.ReportDataSource> customReportDataSources = new List<Microsoft.Reporting.WinForms.ReportDataSource>();
                // Only the document table is a data source; the value rows reach the report
                // through the VALORI column.
                customReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("VERBALEVERSAMENTO_DOCUMENTO", customDocumentsTable));

                //Istanzio il report
                Stream customReportStream = null;
                // The report layout is found by the code DMS_VERBALEVERSAMENTO, the same code
                // printed as CODICEREPORT.
                if (!ReportsManager.GetReportStream(customCodiceReport, out customReportStream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Preparo il report
                Microsoft.Reporting.WinForms.ReportViewer customReportViewer = null;
                // The viewer is prepared with the layout stream, parameters and data sources and
                // then rendered below.
                if (!ReportsManager.PrepareReportViewer(customReportStream, customReportParameters, customReportDataSources, ref customReportViewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Ottengo il report in PDF
                Byte[] customReportBytes = null;
                // Renders to PDF bytes in memory; nothing is written to disk.
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, customReportViewer, out customReportBytes, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Prelevo il file
                FILE cFILE = new FILE();
                // The file date is the local clock, not the server time used in the report text.
                if (!cFILE.Create(customReportBytes, "RdV_" + cPRO.CODICE_TXC + customProgressivoProgetto.ToString("000000") + ".pdf", DateTime.Now, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Collego al verbale
                FPTR cFPTRVerbale = null;
                // Prepare builds the FPTR that ties the new file to this record's IDVERBVE_UID
                // field.
                if (!FPTR.Prepare(null, this, "IDVERBVE_UID", cFILE.ID_RGD, out cFPTRVerbale, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // This record's field is set to the new FPTR id and then saved without a
                // transaction.
                this.IDVERBVE_UID = cFPTRVerbale.ID_RGD;
                // The saved link is what ChiudiLotto later reads and, when closing fails, clears
                // again.
                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                //Uscita con successo
                return true;
            }
            catch (NotAuthorizedException ex1)
            {
                // NotAuthorizedException is rethrown, so this method returns false only for other
                // errors.
                throw ex1;
            }
            catch (Exception ex)
            {
                // Other errors return false; ChiudiLotto then stops before starting its
                // transaction.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Creates NUMCOPIE_ING CCOP rows in the caller's transaction, numbered from 1 up to that
        /// count: a count of 3 gives rows 1, 2 and 3, and 0 or less gives none.
        /// </summary>
        private Boolean CreaCopie(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Leggo il profilo
                CPRO cCPRO = new CPRO();
                cCPRO.ID_RGD = this.IDCPRO_UID;
                if (!cCPRO.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Creo le copie
                for (Int32 i = 1; i <= cCPRO.NUMCOPIE_ING; i++)
                {
                    // Each copy starts empty apart from its type, number and parent id; ID_RGD
                    // null lets Create assign a new id.
                    CCOP cCOP = new CCOP();
                    cCOP.ID_RGD = null;
                    cCOP.TIPO_ING = 0;
                    // Copy numbers start at 1, not 0.
                    cCOP.NUMERO_ING = i;
                    cCOP.NOTE_TXX = null;
                    cCOP.NOMESUPP_TXG = null;
                    cCOP.UBICAZ_TXG = null;
                    cCOP.PERCORSO_TXG = null;
                    // IDCLOT_UID ties the copy to this record, the same reference OnBeforeDelete
                    // uses to remove copies.
                    cCOP.IDCLOT_UID = this.ID_RGD;
                    // The first copy that fails stops the loop; rows created before it stay only
                    // as far as the caller's transaction keeps them.
                    if (cCOP.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Uscita con successo
                return true;
            }
            catch (Exception ex)
            {
                // The error goes back to OnAfterSetNativeStatus, which then fails the move to
                // FIRMA.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
