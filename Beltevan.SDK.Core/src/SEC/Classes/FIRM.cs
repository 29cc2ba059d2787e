/*
 * Keeps one signature request as a bound record and moves it through native statuses. Each status
 * is marked by its own nullable date field. A request is created in one of two ways. With only a
 * DMS file pointer it is put in preparation, and TELNEREXPreparaEMettiInAttesa later writes the
 * file into the signer's signing folder. Otherwise the file is placed at once and the record goes
 * straight to waiting. Afterwards the signed file is detected in the same folder (FIRMA) or the
 * request expires (SCADU), and TELNEREXAssocia attaches the signed file to the destination record
 * (JOIND or JOINE). Every public method reports failure through a false result and an out
 * ErrorMessage, not an exception.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;


namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    /// <summary>
    /// FieldStatusBinding ties each status code to one date field, and FieldStatusTransition lists
    /// the statuses it may be entered from. For example, ATTES may be entered from BOZZA or INPRE,
    /// and FIRMA from ATTES or JOINE.
    /// </summary>
    [TableBinding("SYS_SEC_FIRM", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-FIRM")]

    public class FIRM : BoundEntity
    {
        /// <summary>
        /// Identifies the signer. IdUtente selects the USER whose FIRMFOLD_TXG is the signing
        /// folder, and Ruolo is copied into RUOLO_TXG.
        /// </summary>
        [Serializable]
        public class Attore
        {
            public string IdUtente { get; set; }
            public string Ruolo { get; set; }
        }

        /// <summary>
        /// Describes what is to be signed. OreAttesa is added to the server time to give
        /// DATASCAD_DTC. PercorsoFileSorgente and IdFPTR are the two possible sources, and the
        /// creation methods accept them differently. NomeFileDaFirmare is used only by
        /// TELNEREXCreaEMettiInAttesa, to name the copy in the signing folder.
        /// </summary>
        [Serializable]
        public class Oggetto
        {
            public string Descrizione { get; set; }
            public string Processo { get; set; }
            public int OreAttesa { get; set; }
            public string PercorsoFileSorgente { get; set; }
            public string IdFPTR { get; set; }
            public string NomeFileDaFirmare { get; set; }
        }

        /// <summary>
        /// Describes where the signed file goes. IdRECO selects the destination record, and exactly
        /// one of Campo and Ruolo must be set. NomeFileFirmato is the file name looked for in the
        /// signing folder, and the two status codes are applied to the destination by
        /// TELNEREXAssocia.
        /// </summary>
        [Serializable]
        public class Destinazione
        {
            public string IdRECO { get; set; }
            public string Campo { get; set; }
            public string Ruolo { get; set; }
            public string NomeFileFirmato { get; set; }
            public string CodiceStatoNativo { get; set; }
            public string CodiceStatoWorkflow { get; set; }
        }

        /// <summary>
        /// Read back by the preparation and signed-path methods to find the signing folder again,
        /// so it must still point to an existing user.
        /// </summary>
        [PartNumber("ZN4396ND")]
        [FieldBinding("IDUSER___UID", null, false, false, "Id Utente")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(USER))]
        public string IDUSER_UID;

        /// <summary>
        /// TELNEREXAssocia reads this RECO to get the entity instance that receives the new file
        /// pointer.
        /// </summary>
        [PartNumber("ZN5396ND")]
        [FieldBinding("DESTRECO_UID", null, false, false, "Entità di destinazione")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(RECO))]
        public string DESTRECO_UID;

        /// <summary>
        /// Name of the destination field that is set to the new FPTR id. It is mutually exclusive
        /// with DESTRUOL_TXC.
        /// </summary>
        [PartNumber("ZN6396ND")]
        [FieldBinding("DESTCMPO_TXC", null, false, false, "Campo di destinazione")]
        [FieldRuleString(12,12)]
        public string DESTCMPO_TXC;

        /// <summary>
        /// Role written to FPTR.RUOLO_TXC when the signed file is attached by role instead of by
        /// field.
        /// </summary>
        [PartNumber("ZN7396ND")]
        [FieldBinding("DESTRUOL_TXC", null, false, false, "Ruolo file di destinazione")]
        [FieldRuleString(4,4)]
        public string DESTRUOL_TXC;

        /// <summary>
        /// Deadline set at creation as the server date plus OreAttesa.
        /// </summary>
        [PartNumber("ZN8396ND")]
        [FieldBinding("DATASCAD_DTC", null, false, false, "Data di scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true)]
        public DateTime? DATASCAD_DTC;

        /// <summary>
        /// Full path of the copy in the signing folder. It stays null while the record is in INPRE.
        /// </summary>
        [PartNumber("ZN9396ND")]
        [FieldBinding("FILEPATH_TXG", null, true, false, "Percorso del file da firmare")]
        [FieldRuleString("TXG")]
        public string FILEPATH_TXG;

        /// <summary>
        /// Combined with the signing folder by TELNEREXCalcolaNomeFileFirmato. A null value makes
        /// that method fail, because Path.Combine throws on a null argument.
        /// </summary>
        [PartNumber("AN0396OD")]
        [FieldBinding("SIGNNAME_TXG", null, false, false, "Nome del file firmato")]
        [FieldRuleString("TXG", true)]
        public string SIGNNAME_TXG;

        /// <summary>
        /// Its binding declares GETDATE() as the default value, and this is the only status field
        /// with a default.
        /// </summary>
        [PartNumber("AN1396OD")]
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di creazione in bozza")]
        [FieldRuleDate("DTR", false)]
        [FieldStatusBinding("Bozza", "BOZZA")]
        public DateTime? DTBOZZA_DTR;

        [PartNumber("AN2396OD")]
        [FieldBinding("DTATTESA_DTC", null, true, false, "Data di messa in attesa")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("In attesa di firma", "ATTES")]
        [FieldStatusTransition("BOZZA", 10, "Metti in attesa")]
        [FieldStatusTransition("INPRE", 20, "Metti in attesa")]
        public DateTime? DTATTESA_DTC;

        /// <summary>
        /// The declared transition from JOINE lets a record whose association failed be marked as
        /// signed again.
        /// </summary>
        [PartNumber("AN3396OD")]
        [FieldBinding("DTFIRMA__DTC", null, true, false, "Data firma")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("Firmato", "FIRMA")]
        [FieldStatusTransition("ATTES", 10, "Registra firma")]
        [FieldStatusTransition("JOINE", 10, "Rimetti come firmata")]
        public DateTime? DTFIRMA_DTC;

        /// <summary>
        /// Declared to be reachable only from ATTES.
        /// </summary>
        [PartNumber("AN4396OD")]
        [FieldBinding("DTSCADUT_DTC", null, true, false, "Data attesa scaduta")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("Scaduta", "SCADU")]
        [FieldStatusTransition("ATTES", 20, "Registra scadenza")]
        public DateTime? DTSCADUT_DTC;

        /// <summary>
        /// Reachable only from FIRMA, and set inside the association transaction.
        /// </summary>
        [PartNumber("AN5396OD")]
        [FieldBinding("DTJOIN___DTC", null, true, false, "Data join record destinazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("Associata alla destinazione", "JOIND")]
        [FieldStatusTransition("FIRMA", 10, "Registra associazione con la destinazione")]
        public DateTime? DTJOIN_DTC;

        /// <summary>
        /// Set when the association fails. JOINERR_TXX then holds the error text.
        /// </summary>
        [PartNumber("AN6396OD")]
        [FieldBinding("DTJOINER_DTC", null, true, false, "Data errore associazione destinazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("Associazione destinazione fallita", "JOINE")]
        [FieldStatusTransition("FIRMA", 20, "Registra errore associazione destinazione")]
        public DateTime? DTJOINER_DTC;

        [PartNumber("AN7396OD")]
        [FieldBinding("OGGETTO__TXG", null, false, false, "Oggetto")]
        [FieldRuleString("TXG", true)]
        public string OGGETTO_TXG;

        [PartNumber("AN8396OD")]
        [FieldBinding("PROCESSO_TXG", null, false, false, "Processo")]
        [FieldRuleString("TXG", true)]
        public string PROCESSO_TXG;

        [PartNumber("AN9396OD")]
        [FieldBinding("RUOLO____TXG", null, false, false, "Ruolo")]
        [FieldRuleString("TXG", true)]
        public string RUOLO_TXG;

        /// <summary>
        /// Native status code that TELNEREXAssocia applies to the destination entity. It is skipped
        /// when null.
        /// </summary>
        [PartNumber("BN0396OD")]
        [FieldBinding("DESTSTNT_TXC", null, false, false, "Stato nativo di destinazione")]
        [FieldRuleString(5,5)]
        public string DESTSTNT_TXC;

        /// <summary>
        /// Code of a workflow state. TELNEREXAssocia requires it to exist and be active when it is
        /// not null.
        /// </summary>
        [PartNumber("BN1396OD")]
        [FieldBinding("DESTSTWK_TXC", null, false, false, "Stato workflow di destinazione")]
        [FieldRuleString(5,5)]
        public string DESTSTWK_TXC;

        /// <summary>
        /// Message of the exception that stopped the association.
        /// </summary>
        [PartNumber("BN2396OD")]
        [FieldBinding("JOINERR__TXX", null, true, false, "Errore join destinazione")]
        [FieldRuleString("TXX", false)]
        public string JOINERR_TXX;

        /// <summary>
        /// First step of the preparation path. Its transition is from BOZZA only.
        /// </summary>
        [PartNumber("SN9396OD")]
        [FieldBinding("DTINPREP_DTC", null, true, false, "Data di messa in preparazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("In preparazione", "INPRE")]
        [FieldStatusTransition("BOZZA", 0, "Metti in preparazione")]
        public DateTime? DTINPREP_DTC;

        /// <summary>
        /// Set whenever any step of TELNEREXPreparaEMettiInAttesa fails.
        /// </summary>
        [PartNumber("TN0396OD")]
        [FieldBinding("DTPREPER_DTC", null, true, false, "Data di errore durante la preparazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false)]
        [FieldStatusBinding("Preparazione fallita", "PREER")]
        [FieldStatusTransition("INPRE", 10, "Registra fallimento preparazione")]
        public DateTime? DTPREPER_DTC;

        /// <summary>
        /// Source file pointer. It is null when the request was created from a file-system path.
        /// </summary>
        [PartNumber("TN1396OD")]
        [FieldBinding("IDFPTRIN_UID", null, false, false, "Id FPTR di input")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        public string IDFPTRIN_UID;

        /// <summary>
        /// Pointer created by TELNEREXAssocia that links the signed file to the destination entity.
        /// </summary>
        [PartNumber("TN2396OD")]
        [FieldBinding("IDFPTROU_UID", null, true, false, "Id FPTR di output")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        public string IDFPTROU_UID;

        /// <summary>
        /// Validates the inputs and inserts the record, then sets INPRE in one transaction that
        /// this method owns. No file is touched here, and FILEPATH_TXG stays null for the
        /// preparation step.
        /// </summary>
        public bool TELNEREXCreaEMettiInPreparazione(
            Attore theAttore, Oggetto theOggetto, Destinazione theDestinazione,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                // Exactly one of Ruolo and Campo is allowed. Both set, or both null, is refused
                // before any database work.
                if (theDestinazione.Ruolo != null && theDestinazione.Campo != null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile specificare sia il ruolo che il campo come destinazione", ErrorMessage.ErrorMessageTypes.Exception));
                }

                if (theDestinazione.Ruolo == null && theDestinazione.Campo == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Specificare il ruolo oppure il campo come destinazione", ErrorMessage.ErrorMessageTypes.Exception));
                }

                // This path accepts only a DMS file pointer. A file-system source is handled only
                // by TELNEREXCreaEMettiInAttesa, which copies the file immediately.
                if (theOggetto.PercorsoFileSorgente != null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile specificare il percorso del file sorgente", ErrorMessage.ErrorMessageTypes.Exception));
                }

                if (theOggetto.IdFPTR == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Specificare il puntatore al file sorgente", ErrorMessage.ErrorMessageTypes.Exception));
                }

                // The transaction belongs to this method. The inner catch rolls it back and
                // rethrows, and the outer catch turns the error into the out message.
                var sqlTransactionLocal = SqlServerDriver.GetTransaction();
                try
                {
                    DateTime? dateNow = null;

                    if (!SqlServerDriver.GetServerDate(out dateNow, sqlTransactionLocal, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    // The deadline comes from the database server's clock, not the local one. For
                    // example, a server time of 10:00 with OreAttesa 48 gives 10:00 two days
                    // later, and a negative value moves it into the past.
                    dateNow = dateNow.Value.AddHours(theOggetto.OreAttesa);

                    this.IDUSER_UID = theAttore.IdUtente;
                    this.RUOLO_TXG = theAttore.Ruolo;
                    this.PROCESSO_TXG = theOggetto.Processo;
                    this.OGGETTO_TXG = theOggetto.Descrizione;
                    this.IDFPTRIN_UID = theOggetto.IdFPTR;
                    this.DATASCAD_DTC = dateNow;

                    this.DESTRECO_UID = theDestinazione.IdRECO;
                    this.DESTCMPO_TXC = theDestinazione.Campo;
                    this.DESTRUOL_TXC = theDestinazione.Ruolo;
                    this.SIGNNAME_TXG = theDestinazione.NomeFileFirmato;
                    this.DESTSTNT_TXC = theDestinazione.CodiceStatoNativo;
                    this.DESTSTWK_TXC = theDestinazione.CodiceStatoWorkflow;

                    // FILEPATH_TXG stays null until TELNEREXPreparaEMettiInAttesa places the file,
                    // because the signing folder is resolved only at that time.
                    this.FILEPATH_TXG = null; // evaluated later, during preparation

                    // Create and the INPRE status change share the transaction. If the status
                    // change fails, the inserted row is rolled back too.
                    if (Create(sqlTransactionLocal, out errorMessageLocal) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    if (SetNativeStatus("INPRE", sqlTransactionLocal, null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    SqlServerDriver.CommitTransaction(sqlTransactionLocal);
                }
                catch (Exception exp)
                {
                    SqlServerDriver.RollbackTransaction(sqlTransactionLocal);

                    throw exp;
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                // Validation errors, database errors and rollback errors all end up here as a
                // false result.
                theErrorMessage = new ErrorMessage(exp);

                return false;
            }
        }

        /// <summary>
        /// Takes a record already in INPRE and writes the DMS file into the signer's folder, then
        /// sets ATTES. No explicit transaction is used. Any failure in the inner block sets PREER
        /// before the error is returned. Only a failure to set PREER itself replaces the original
        /// error.
        /// </summary>
        public bool TELNEREXPreparaEMettiInAttesa(
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                try
                {
                    // The user and the folder are read again here, so a folder removed or changed
                    // since creation is caught at this step.
                    USER dmUser = new USER() { ID_RGD = this.IDUSER_UID };
                    if (!dmUser.Read(out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    if (dmUser.FIRMFOLD_TXG == null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("L'utente indicato non dispone di una cartella di firma", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    if (!Directory.Exists(dmUser.FIRMFOLD_TXG))
                    {
                        throw new ErrorMessageException(new ErrorMessage("La cartella di firma dell'utente indicato non è raggiungibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    // The destination rule is checked again on the stored fields, because this
                    // method receives no Destinazione argument.
                    if (this.DESTRUOL_TXC != null && this.DESTCMPO_TXC != null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Non è possibile specificare sia il ruolo che il campo come destinazione", ErrorMessage.ErrorMessageTypes.Exception));
                    }

                    if (this.DESTRUOL_TXC == null && this.DESTCMPO_TXC == null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Specificare il ruolo oppure il campo come destinazione", ErrorMessage.ErrorMessageTypes.Exception));
                    }

                    if (this.IDFPTRIN_UID == null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Il percorso del puntatore al file sorgente non è specificato", ErrorMessage.ErrorMessageTypes.Exception));
                    }

                    // Two reads are needed. The FPTR gives the file id, and the FILE record gives
                    // the name and the object that is opened.
                    var dmFptr = new DMS.Classes.FPTR();
                    dmFptr.ID_RGD = this.IDFPTRIN_UID;
                    if (!dmFptr.Read(out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    var dmFile = new DMS.Classes.FILE();
                    dmFile.ID_RGD = dmFptr.IDFILE_UID;
                    if (!dmFile.Read(out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    // The copy takes the DMS file's own name, not SIGNNAME_TXG. For example, a
                    // folder F and the name contratto.pdf give F\contratto.pdf.
                    string pathFileLocal = Path.Combine(dmUser.FIRMFOLD_TXG, dmFile.NOME_TXG);

                    // Open receives the target path. The cleanup below deletes that path, so a
                    // successful Open is expected to leave a file there.
                    if (!dmFile.Open(pathFileLocal, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    this.FILEPATH_TXG = pathFileLocal;

                    // If the move to ATTES fails, the placed file is deleted so that no orphan
                    // copy remains. Delete errors are swallowed, so the status error is the one
                    // that propagates.
                    try
                    {
                        if (SetNativeStatus("ATTES", null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(errorMessageLocal);
                        }
                    }
                    catch (Exception exp)
                    {
                        // cleanup

                        try
                        {
                            File.Delete(pathFileLocal);
                        }
                        catch
                        {

                        }

                        throw exp;
                    }
                }
                catch (Exception exp)
                {
                    // Reached for any failure above, including a missing folder or user. PREER
                    // marks the record as failed, and the original exception is rethrown.
                    if (SetNativeStatus("PREER", null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    throw exp;
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);

                return false;
            }
        }

        /// <summary>
        /// Creates a request that is ready to sign. The file is copied from a path or from a DMS
        /// pointer into the signing folder, and then the record is inserted and set to ATTES. The
        /// caller's transaction is used for every read and write, and this method neither commits
        /// nor rolls it back.
        /// </summary>
        public bool TELNEREXCreaEMettiInAttesa(
            SqlTransaction theSqlTransaction, 
            Attore theAttore, Oggetto theOggetto, Destinazione theDestinazione,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                USER dmUser = new USER() { ID_RGD = theAttore.IdUtente };
                if (!dmUser.Read(theSqlTransaction, out errorMessageLocal))
                {
                    throw new ErrorMessageException(errorMessageLocal);
                }

                if (dmUser.FIRMFOLD_TXG == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("L'utente indicato non dispone di una cartella di firma", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                if (!Directory.Exists(dmUser.FIRMFOLD_TXG))
                {
                    throw new ErrorMessageException(new ErrorMessage("La cartella di firma dell'utente indicato non è raggiungibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                if (theDestinazione.Ruolo != null && theDestinazione.Campo != null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile specificare sia il ruolo che il campo come destinazione", ErrorMessage.ErrorMessageTypes.Exception));
                }

                if (theDestinazione.Ruolo == null && theDestinazione.Campo == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Specificare il ruolo oppure il campo come destinazione", ErrorMessage.ErrorMessageTypes.Exception));
                }

                // Exactly one source is allowed: a file-system path or a DMS pointer.
                if (theOggetto.IdFPTR != null && theOggetto.PercorsoFileSorgente != null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile specificare sia il percorso del file sorgente che il puntatore al file sorgente", ErrorMessage.ErrorMessageTypes.Exception));
                }

                if (theOggetto.IdFPTR == null && theOggetto.PercorsoFileSorgente == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Specificare il percorso del file sorgente oppure il puntatore al file sorgente", ErrorMessage.ErrorMessageTypes.Exception));
                }

                // The target name comes from NomeFileDaFirmare. A null name makes Path.Combine
                // throw, which is reported as a false result.
                string pathDestinationFile = Path.Combine(dmUser.FIRMFOLD_TXG, theOggetto.NomeFileDaFirmare);

                // File.Copy without overwrite throws if a file with the same name already exists
                // in the signing folder, and the request is then not created.
                if (theOggetto.PercorsoFileSorgente != null)
                {
                    if (!File.Exists(theOggetto.PercorsoFileSorgente))
                    {
                        throw new ErrorMessageException(new ErrorMessage("Il file sorgente specificato non è raggiungibile", ErrorMessage.ErrorMessageTypes.Exception));
                    }

                    File.Copy(theOggetto.PercorsoFileSorgente, pathDestinationFile); // copy of the source file to the destination file (no DMS in the original document, it's a simple file found somewhere in the fs)
                }
                else
                {
                    var dmFptr = new DMS.Classes.FPTR();
                    dmFptr.ID_RGD = theOggetto.IdFPTR;
                    if (!dmFptr.Read(theSqlTransaction, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    // Here the FILE object gets only its id before Open, unlike the preparation
                    // path, which reads the FILE record first.
                    if (!(new DMS.Classes.FILE() { ID_RGD = dmFptr.IDFILE_UID }.Open(pathDestinationFile, out errorMessageLocal)))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }
                }

                // Everything after the file is placed runs in this try. A failure deletes the
                // placed file, but the database work is left to the caller's transaction.
                try
                {
                    DateTime? dateNow = null;
                    
                    if (!SqlServerDriver.GetServerDate(out dateNow, theSqlTransaction, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    dateNow = dateNow.Value.AddHours(theOggetto.OreAttesa);

                    this.IDUSER_UID = theAttore.IdUtente;
                    this.RUOLO_TXG = theAttore.Ruolo;
                    this.PROCESSO_TXG = theOggetto.Processo;
                    this.OGGETTO_TXG = theOggetto.Descrizione;
                    // IDFPTRIN_UID stays null when the source was a path.
                    this.IDFPTRIN_UID = theOggetto.IdFPTR;
                    this.DATASCAD_DTC = dateNow;

                    this.DESTRECO_UID = theDestinazione.IdRECO;
                    this.DESTCMPO_TXC = theDestinazione.Campo;
                    this.DESTRUOL_TXC = theDestinazione.Ruolo;
                    this.SIGNNAME_TXG = theDestinazione.NomeFileFirmato;
                    this.DESTSTNT_TXC = theDestinazione.CodiceStatoNativo;
                    this.DESTSTWK_TXC = theDestinazione.CodiceStatoWorkflow;

                    // Set now, because the file already sits in the folder.
                    this.FILEPATH_TXG = pathDestinationFile;

                    if (Create(theSqlTransaction, out errorMessageLocal) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    // INPRE is skipped. The declared transitions allow ATTES directly from BOZZA.
                    if (SetNativeStatus("ATTES", theSqlTransaction, null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }
                }
                catch (Exception exp)
                {
                    // cleanup

                    try
                    {
                        File.Delete(pathDestinationFile);
                    }
                    catch
                    {
    
                    }

                    throw exp;
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);

                return false;
            }
        }

        /// <summary>
        /// Sets FIRMA only when a file named SIGNNAME_TXG exists in the signer's folder. The status
        /// change runs without a transaction, and the record is not changed when the file is
        /// missing.
        /// </summary>
        public bool TELNEREXImpostaFirmato(
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                string filePathLocal;
                if (!TELNEREXCalcolaNomeFileFirmato(out filePathLocal, out errorMessageLocal))
                {
                    throw new ErrorMessageException(errorMessageLocal);
                }

                // Only the file's presence is checked. Its content and its age are not examined.
                if (!File.Exists(filePathLocal))
                {
                    throw new ErrorMessageException(new ErrorMessage("File firmato non raggiungibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                if (SetNativeStatus("FIRMA", null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                {
                    throw new ErrorMessageException(errorMessageLocal);
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);

                return false;
            }
        }

        /// <summary>
        /// Sets SCADU without comparing DATASCAD_DTC to the current date. Choosing the expired
        /// records, for example with TELNEREXFindFirmeScadute, is up to the caller.
        /// </summary>
        public bool TELNEREXImpostaScaduto(
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                if (SetNativeStatus("SCADU", null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                {
                    throw new ErrorMessageException(errorMessageLocal);
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);

                return false;
            }
        }

        /// <summary>
        /// Attaches the signed file to the destination entity and sets JOIND. Any failure inside
        /// the inner try is recorded as JOINE with its message, and the method still returns true.
        /// A true result therefore does not prove the association worked. It returns false only
        /// when recording JOINE fails or when a cleanup Delete error escapes.
        /// </summary>
        public bool TELNEREXAssocia(
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                try
                {
                    // check

                    string pathFileLocal;
                    if (!TELNEREXCalcolaNomeFileFirmato(out pathFileLocal, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    if (!File.Exists(pathFileLocal))
                    {
                        throw new ErrorMessageException(new ErrorMessage("File firmato non raggiungibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    // The workflow state is resolved before anything is written, so an unknown or
                    // inactive code ends in JOINE with nothing created.
                    Modules.WKF.Classes.STTO stto = null;
                    if (this.DESTSTWK_TXC != null)
                    {
                        stto = Modules.WKF.Classes.STTO.GetByCode(this.DESTSTWK_TXC);

                        if (stto == null)
                        {
                            throw new ErrorMessageException(new ErrorMessage("Lo stato workflow specificato non esiste", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                        }

                        if (!stto.ATTIVO_SNG)
                        {
                            throw new ErrorMessageException(new ErrorMessage("Lo stato workflow specificato non è attivo", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                        }
                    }

                    // join

                    var dmReco = new RECO();
                    dmReco.ID_RGD = this.DESTRECO_UID;
                    if (!dmReco.Read(out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    BoundEntity boundEntityDest = null;
                    // The RECO record gives the live entity instance that is updated below.
                    if (!dmReco.GetBoundEntityInstance(null, out boundEntityDest, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    var dmFile = new DMS.Classes.FILE();
                    // The DMS file is created from the signed file outside the transaction below.
                    // Rollback cannot undo it, so the catch deletes it explicitly.
                    if (!dmFile.Create(pathFileLocal, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    // This transaction covers the FPTR insert, the destination update and status
                    // change, the workflow history row and this record's JOIND. Either all of them
                    // commit or none of them do.
                    var sqlTransactionLocal = SqlServerDriver.GetTransaction();
                try
                {
                    var dmFptr = new DMS.Classes.FPTR();
                    dmFptr.IDFILE_UID = dmFile.ID_RGD;
                    dmFptr.IDENTITY_UID = boundEntityDest.ID_RGD;
                    // The pointer carries either the role or the field name, matching the single
                    // destination kind.
                    if (this.DESTRUOL_TXC != null)
                    {
                        dmFptr.RUOLO_TXC = this.DESTRUOL_TXC;
                    }
                    else
                    {
                        dmFptr.CMPONOME_TXC = this.DESTCMPO_TXC;
                    }

                    if (dmFptr.Create(sqlTransactionLocal, out errorMessageLocal) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    if (this.DESTCMPO_TXC != null)
                    {
                        // In field mode, the named destination field receives the new FPTR id and
                        // the entity is updated in the same transaction.
                        boundEntityDest.BindingFigures.SetFieldValue(this.DESTCMPO_TXC, dmFptr.ID_RGD);

                        if (boundEntityDest.Update(sqlTransactionLocal, out errorMessageLocal) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(errorMessageLocal);
                        }
                    }

                    if (this.DESTSTNT_TXC != null)
                    {
                        if (boundEntityDest.SetNativeStatus(this.DESTSTNT_TXC, sqlTransactionLocal, null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(errorMessageLocal);
                        }
                    }

                    // A workflow history row is written only when a state was requested and the
                    // destination's current state differs. For example, a current state A with
                    // target B writes a row with previous A and new B. If the destination is
                    // already in B, no row is written.
                    if (stto != null && !Utility.TELNEREX_GuidsEquals(dmReco.IDSTTOUL_UID, stto.ID_RGD))
                    {
                        if (new Modules.WKF.Classes.SREC()
                        {
                            IDRECO_UID = dmReco.ID_RGD,
                            IDSTTO_UID = stto.ID_RGD,
                            IDSTTOPR_UID = dmReco.IDSTTOUL_UID
                        }.Create(sqlTransactionLocal, out errorMessageLocal) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(errorMessageLocal);
                        }
                    }

                    // The new pointer id is assigned before JOIND, in the same transaction.
                    this.IDFPTROU_UID = dmFptr.ID_RGD;

                    if (SetNativeStatus("JOIND", sqlTransactionLocal, null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    SqlServerDriver.CommitTransaction(sqlTransactionLocal);
                }
                catch (Exception exp)
                {
                    SqlServerDriver.RollbackTransaction(sqlTransactionLocal);

                    // After the rollback the DMS file created above is removed. If that removal
                    // fails, its error replaces the original one and becomes the text recorded in
                    // JOINERR_TXX.
                    if (!dmFile.Delete(null, out errorMessageLocal))
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }

                    throw exp;
                }
                }
                catch (Exception exp)
                {
                    // The readable message is taken from ErrorMessageException when possible. It
                    // is assigned before JOINE, which is set outside any transaction.
                    this.JOINERR_TXX = exp is ErrorMessageException ? ((ErrorMessageException)exp).ErrorMessage.Message : exp.Message;
                    if (SetNativeStatus("JOINE", null, null, out errorMessageLocal) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(errorMessageLocal);
                    }
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);

                return false;
            }
        }
        
        /// <summary>
        /// Builds the expected path of the signed file from the signer's folder and SIGNNAME_TXG.
        /// It does not check that the file exists, so callers test File.Exists themselves. On
        /// failure the out path is null.
        /// </summary>
        public bool TELNEREXCalcolaNomeFileFirmato(
            out string myPathFileFirmato,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage errorMessageLocal = null;

                USER dmUser = new USER();
                dmUser.ID_RGD = this.IDUSER_UID;
                // The user is read on every call, so the path follows the folder currently stored
                // for the user.
                if (!dmUser.Read(out errorMessageLocal))
                {
                    throw new ErrorMessageException(errorMessageLocal);
                }

                if (dmUser.FIRMFOLD_TXG == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("L'utente indicato non dispone di una cartella di firma", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                myPathFileFirmato = Path.Combine(dmUser.FIRMFOLD_TXG, this.SIGNNAME_TXG);

                theErrorMessage = null;

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);
                myPathFileFirmato = null;

                return false;
            }
        }

        /// <summary>
        /// Uses no state of its own instance. It runs the named query SEC_GETFIRMESCADUTE with no
        /// parameters and loads each row into a new FIRM. No rows gives an empty list with true,
        /// and a failure gives a null list with false.
        /// </summary>
        public bool TELNEREXFindFirmeScadute(
            out List<FIRM> theFIRMs,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DataTable dtLocal = null;
                List<SqlParameter> sqlParametersLocal = new List<SqlParameter>();

                if (!SqlServerDriver.ReadCustomTable("SEC_GETFIRMESCADUTE", sqlParametersLocal, out dtLocal, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // On success the out error is the one that ReadCustomTable returned.
                theFIRMs = new List<FIRM>();
                foreach (DataRow row in dtLocal.Rows)
                {
                    var dmFirm = new FIRM();
                    dmFirm.LoadFromDataRow(row);
                    theFIRMs.Add(dmFirm);
                }

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);
                theFIRMs = null;

                return false;
            }
        }

        /// <summary>
        /// Same pattern as the expired search, using the SEC_GETFIRMEPRONTE query. Which records it
        /// returns is decided by the query, not here.
        /// </summary>
        public bool TELNEREXFindFirmePronte(
            out List<FIRM> theFIRMs,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DataTable dtLocal = null;
                List<SqlParameter> sqlParametersLocal = new List<SqlParameter>();

                if (!SqlServerDriver.ReadCustomTable("SEC_GETFIRMEPRONTE", sqlParametersLocal, out dtLocal, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFIRMs = new List<FIRM>();
                foreach (DataRow row in dtLocal.Rows)
                {
                    var dmFirm = new FIRM();
                    dmFirm.LoadFromDataRow(row);
                    theFIRMs.Add(dmFirm);
                }

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);
                theFIRMs = null;

                return false;
            }
        }

        /// <summary>
        /// Same pattern, using the SEC_GETFIRMEINPREPARAZIONE query. Its results are candidates for
        /// TELNEREXPreparaEMettiInAttesa on each returned instance.
        /// </summary>
        public bool TELNEREXFindFirmeInPreparazione(
            out List<FIRM> theFIRMs,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DataTable dtLocal = null;
                List<SqlParameter> sqlParametersLocal = new List<SqlParameter>();

                if (!SqlServerDriver.ReadCustomTable("SEC_GETFIRMEINPREPARAZIONE", sqlParametersLocal, out dtLocal, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFIRMs = new List<FIRM>();
                foreach (DataRow row in dtLocal.Rows)
                {
                    var dmFirm = new FIRM();
                    dmFirm.LoadFromDataRow(row);
                    theFIRMs.Add(dmFirm);
                }

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);
                theFIRMs = null;

                return false;
            }
        }

        /// <summary>
        /// Same pattern, using the SEC_GETFIRMEINATTESA query with no filter.
        /// </summary>
        public bool TELNEREXFindFirmeInAttesa(
            out List<FIRM> theFIRMs,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DataTable dtLocal = null;
                List<SqlParameter> sqlParametersLocal = new List<SqlParameter>();

                if (!SqlServerDriver.ReadCustomTable("SEC_GETFIRMEINATTESA", sqlParametersLocal, out dtLocal, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFIRMs = new List<FIRM>();
                foreach (DataRow row in dtLocal.Rows)
                {
                    var dmFirm = new FIRM();
                    dmFirm.LoadFromDataRow(row);
                    theFIRMs.Add(dmFirm);
                }

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);
                theFIRMs = null;

                return false;
            }
        }

        public bool TELNEREXFindFirmeInAttesaUtente(
            string theUserId, 
            out List<FIRM> theFIRMs,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DataTable dtLocal = null;
                List<SqlParameter> sqlParametersLocal = new List<SqlParameter>();
                // The parameter is built by GetTypedParameter from the value given. A null
                // theUserId is passed to the query as it is.
                sqlParametersLocal.Add(SqlServerDriver.GetTypedParameter("@USERID", theUserId));

                if (!SqlServerDriver.ReadCustomTable("SEC_GETFIRMEINATTESAUTENTE", sqlParametersLocal, out dtLocal, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theFIRMs = new List<FIRM>();
                foreach (DataRow row in dtLocal.Rows)
                {
                    var dmFirm = new FIRM();
                    dmFirm.LoadFromDataRow(row);
                    theFIRMs.Add(dmFirm);
                }

                return true;
            }
            catch (Exception exp)
            {
                theErrorMessage = new ErrorMessage(exp);
                theFIRMs = null;

                return false;
            }
        }
    }
}
