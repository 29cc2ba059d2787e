/*
 * Stores pointer rows that link a stored FILE to an entity record, found either by a role code or
 * by the name of a field on that entity. Prepare can create a pointer before its entity exists,
 * and Complete later fills in the entity id. The lifecycle hooks ask the owning entity to approve
 * the pointer. Before a create, a file that is already published is swapped for a fresh copy. A
 * delete removes the child rows and, for files on an external channel, records a drop. After an
 * update or delete, a file that no pointer uses any more is deleted. OnBeforeUpdate stores the
 * previous file id on the instance and OnAfterUpdate reads it, so both must run on the same
 * instance in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FPTR", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FPTR")]
    public class FPTR : BoundEntity
    {
        /// <summary>
        /// Parent link to the FILE row. CheckFilePubblicati can replace this value during create
        /// with the id of a newly made copy.
        /// </summary>
        [FieldBinding("IDFILE___UID", null, true, false, "Id File"), FieldRuleString("UID", true), ParentBinding(typeof(FILE)), PartNumber("YN3366JD")]
        public string IDFILE_UID;
        /// <summary>
        /// Id of the linked entity. The hooks read it as the id of a RECO record. It stays null
        /// when Prepare runs before the entity is saved, until Complete sets it.
        /// </summary>
        [FieldBinding("IDENTITY_UID", null, true, false, "Id Entità collegata"), FieldRuleString("UID"), PartNumber("VN3366XD")]
        public string IDENTITY_UID;
        [FieldBinding("NOTE_____TXG", null, true, true, "Note"), FieldRuleString("TXG"), PartNumber("VN7366XD")]
        public string NOTE_TXG;
        /// <summary>
        /// The rule allows exactly four characters. When both this and IDENTITY_UID are set, the
        /// create, update and delete hooks ask the owning entity to validate the pointer.
        /// </summary>
        [FieldBinding("RUOLO____TXC", null, false, false, "Ruolo"), FieldRuleString(4, 4), PartNumber("VN5366XD")]
        public string RUOLO_TXC;
        /// <summary>
        /// Field rule of exactly twelve characters. The first Prepare overload sets it, and
        /// TELNEREXRipristinaVersione uses it to find the entity field to write and the sibling
        /// versions of the same field.
        /// </summary>
        [FieldBinding("CMPONOME_TXC", null, false, false, "Nome Campo"), FieldRuleString(12, 12), PartNumber("VN4366XD")]
        public string CMPONOME_TXC;
        [FieldBinding("INDEX____ING", null, true, true, "Indice"), FieldRuleNumeric("ING", 0), PartNumber("VN6366XD")]
        public long INDEX_ING;
        /// <summary>
        /// Publication channel link. Only when both this and IDFILECP_TXG are non-null does
        /// OnBeforeDelete record a DROP for the external copy.
        /// </summary>
        [FieldBinding("IDFPCP___UID", null, true, false, "Id Canale di pubblicazione"), FieldRuleString("UID"), ParentBinding(typeof(FPCP)), PartNumber("NN9396FD")]
        public string IDFPCP_UID;
        [FieldBinding("IDFILECP_TXG", null, true, false, "Identificativo File presso il provider esterno"), FieldRuleString("TXG"), PartNumber("SN7396FD")]
        public string IDFILECP_TXG;

        /// <summary>
        /// File id read from the stored row in OnBeforeUpdate and compared in OnAfterUpdate. It is
        /// null on any instance where OnBeforeUpdate has not run, and then the ToLower call in
        /// OnAfterUpdate throws and that hook returns false.
        /// </summary>
        private string ourIDFILE_UIDBeforeUpdate;
        #region GetSummary

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The entity record supplies the model name shown at the end of the summary. A
                // failed read is turned into an exception so that the single catch below reports
                // it.
                RECO theReco = new RECO();
                theReco.ID_RGD = this.IDENTITY_UID;
                if (!theReco.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                var theFile = new FILE();
                theFile.ID_RGD = this.IDFILE_UID;
                if (!theFile.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Size is shown in KB with group separators from the current culture. For example,
                // 1,572,864 bytes / 1024 = 1536, shown as "1,536 KB" with a comma separator. If
                // DATA_DTC has no value, .Value throws and the method returns false with a null
                // summary.
                theSummaryText = theFile.NOME_TXG + " del " + theFile.DATA_DTC.Value.ToString("dd/MM/yyyy HH:mm") + " dim: " + (theFile.DIMENS_ING / 1024.0).ToString("#,##0") + " KB" + " (M/N Identity: " + theReco.SCHDMODN_TXG + ")";
                return true;
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                theSummaryText = null;
                return false;
            }
        }

        #endregion

        #region OnBeforeCreate, OnBeforeUpdate, OnBeforeDelete

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Pointers made by field name carry no role, so they skip the entity validation.
                // Only role pointers with a known entity are checked.
                if (RUOLO_TXC != null && IDENTITY_UID != null)
                {
                    var theRECO = new RECO() { ID_RGD = IDENTITY_UID };
                    if (!theRECO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    BoundEntity theInstance = null;
                    // Resolves the concrete entity behind the generic record, so that the entity's
                    // own TELNEREXValidateFilePointerCreate can refuse the pointer. Any refusal
                    // aborts the create through the catch below.
                    if (!theRECO.GetBoundEntityInstance(theSqlTransaction, out theInstance, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (!theInstance.TELNEREXValidateFilePointerCreate(theSqlTransaction, this, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }

                // Runs before the base hook so that IDFILE_UID already holds the copy's id if the
                // file pointed to was a published one.
                if (!CheckFilePubblicati(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Applies the same entity validation as on create. Changing the role or the entity
                // is checked just like a new pointer.
                if (RUOLO_TXC != null && IDENTITY_UID != null)
                {
                    var theRECO = new RECO() { ID_RGD = IDENTITY_UID };
                    if (!theRECO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    BoundEntity theInstance = null;
                    if (!theRECO.GetBoundEntityInstance(theSqlTransaction, out theInstance, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (!theInstance.TELNEREXValidateFilePointerCreate(theSqlTransaction, this, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }

                // Cleared first so that, if the read below fails, no file id from an earlier
                // update on this instance is left behind.
                this.ourIDFILE_UIDBeforeUpdate = null;
                var theFPTR = new FPTR();
                theFPTR.ID_RGD = this.ID_RGD;
                // Reads the row as it is stored, not this in-memory instance, to capture the file
                // id before the change is written.
                if (!theFPTR.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                this.ourIDFILE_UIDBeforeUpdate = theFPTR.IDFILE_UID;

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RUOLO_TXC != null && IDENTITY_UID != null)
                {
                    var theRECO = new RECO();
                    theRECO.ID_RGD = IDENTITY_UID;
                    // FindMasterRecord is used instead of Read. If the entity record cannot be
                    // found, or no instance is resolved, validation is skipped and the delete goes
                    // ahead.
                    if (theRECO.FindMasterRecord(theSqlTransaction, out theRECO, out theErrorMessage))
                    {
                        BoundEntity theInstance = null;
                        if (!theRECO.GetBoundEntityInstance(theSqlTransaction, out theInstance, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        if (theInstance != null)
                        {
                            if (!theInstance.TELNEREXValidateFilePointerCreate(theSqlTransaction, this, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                var theFPTG = new FPTG();
                // Child rows referencing this pointer through IDFPTR___UID are removed first.
                if (!theFPTG.Delete(theSqlTransaction, new ParentReference(this, "IDFPTR___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (this.IDFPCP_UID != null && this.IDFILECP_TXG != null)
                {
                    DataTable theDROPInfo = null;
                    // Drop details come from a custom query keyed by this pointer's id. Only the
                    // first row is passed on. An empty result makes Rows[0] throw, and the delete
                    // is refused.
                    if (!SqlServerDriver.ReadCustomTable(new GETFPTRDROPINFO() { INPUT_ID = { Value = this.ID_RGD } }, theSqlTransaction, out theDROPInfo, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    var theDROP = new DROP();
                    if (!theDROP.TELNEREX_CreateByDataRow(theSqlTransaction, this.ID_RGD, theCausal, theDROPInfo.Rows[0], out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                var theFPTP = new FPTP();
                if (!theFPTP.Delete(theSqlTransaction, new ParentReference(this, "IDFPTR___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                var theFIRM = new FIRM();
                // Signature rows can reference the pointer through two different columns, so both
                // parent references are deleted.
                if (!theFIRM.Delete(theSqlTransaction, new ParentReference(this, "IDFPTROU_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!theFIRM.Delete(theSqlTransaction, new ParentReference(this, "IDFPTRIN_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        /// <summary>
        /// Runs after a successful update. It relies on ourIDFILE_UIDBeforeUpdate being set by
        /// OnBeforeUpdate on this same instance.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Case-insensitive comparison. For example, "ab12" and "AB12" count as the same
                // file and trigger no cleanup. Only a real change of file makes the old file a
                // candidate for removal.
                if (!ourIDFILE_UIDBeforeUpdate.ToLower().Equals(this.IDFILE_UID.ToLower()))
                {
                    if (!this.RimuoviFileNonUsati(ourIDFILE_UIDBeforeUpdate, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The pointer row is already gone at this point, so the query in
                // RimuoviFileNonUsati no longer counts it. The file is deleted when nothing else
                // points to it.
                if (!this.RimuoviFileNonUsati(this.IDFILE_UID, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        #endregion

        #region Prepare

        /// <summary>
        /// Creates a pointer tied to a field of an entity. The entity id is copied only if the
        /// entity no longer requires creation. Otherwise it stays null until Complete is called.
        /// Create failures are thrown as ErrorMessageException rather than returned as false. A
        /// null transaction makes Create run outside any transaction.
        /// </summary>
        public static bool Prepare(SqlTransaction theSqlTransaction, BoundEntity theBoundEntity, string theFieldName, string theFileId, out FPTR theFPTR, out ErrorMessage theErrorMessage)
        {
            var aFPTR = new FPTR();
            aFPTR.CMPONOME_TXC = theFieldName;
            if (!theBoundEntity.RequireCreate()) aFPTR.IDENTITY_UID = theBoundEntity.ID_RGD;
            aFPTR.IDFILE_UID = theFileId;
            if (theSqlTransaction != null)
            {
                if (aFPTR.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);
            }
            else
            {
                if (aFPTR.Create(out theErrorMessage) != CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
            }
            theFPTR = aFPTR;
            return true;
        }

        /// <summary>
        /// Creates a role pointer for an entity id that is already known. Because role and entity
        /// are both set, OnBeforeCreate runs the entity validation during this Create.
        /// </summary>
        public static bool Prepare(SqlTransaction theSqlTransaction, string theEntityId, string theRoleName, string theFileId, out FPTR theFPTR, out ErrorMessage theErrorMessage)
        {
            var aFPTR = new FPTR();
            aFPTR.IDENTITY_UID = theEntityId;
            aFPTR.RUOLO_TXC = theRoleName;
            aFPTR.IDFILE_UID = theFileId;
            if (theSqlTransaction != null)
            {
                if (aFPTR.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);
            }
            else
            {
                if (aFPTR.Create(out theErrorMessage) != CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
            }
            theFPTR = aFPTR;
            return true;
        }

        #endregion

        #region Complete

        /// <summary>
        /// Second step after the first Prepare overload. A pointer that already has an entity id is
        /// left unchanged and the method returns true. Otherwise the entity must already be saved,
        /// and its id is written with an Update that throws on failure.
        /// </summary>
        public bool Complete(SqlTransaction theSqlTransaction, BoundEntity theBoundEntity, out ErrorMessage theErrorMessage)
        {
            if (this.IDENTITY_UID == null)
            {
                // Refuses while the entity still needs creating, because it has no id yet to
                // store.
                if (theBoundEntity.RequireCreate()) 
                {
                    theErrorMessage = new ErrorMessage("L'entità di riferimento non è ancora pronta.");
                    return false;
                }
                this.IDENTITY_UID = theBoundEntity.ID_RGD;
                if (theSqlTransaction != null)
                {
                    if (this.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }
                else
                {
                    if (this.Update(out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }
            }

            theErrorMessage = null;
            return true;
        }

        #endregion

        #region RimuoviFileNonUsati, CheckFilePubblicati

        /// <summary>
        /// Deletes the given file only when the FILEHAVEPOINTERS query returns no rows for it. If
        /// any row comes back, the file is kept.
        /// </summary>
        private bool RimuoviFileNonUsati(string theFileId, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theData = null;
                if (!SqlServerDriver.ReadCustomTable(new FILEHAVEPOINTERS() { INPUT_IDFILE = { Value = theFileId } }, theSqlTransaction, out theData, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (theData.Rows.Count == 0)
                {
                    FILE theOldFILE = new FILE() { ID_RGD = theFileId };
                    if (!theOldFILE.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // The file is read before the delete so that the delete works on a fully
                    // loaded instance.
                    if (!theOldFILE.Delete(theSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        /// <summary>
        /// When the GETFPTRPOINTSTOPUBLISHEDFILE query returns exactly one row for the current
        /// file, the pointer is redirected to a fresh copy. Zero rows, or two or more, leave
        /// IDFILE_UID unchanged.
        /// </summary>
        private bool CheckFilePubblicati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theData = null;
                if (!SqlServerDriver.ReadCustomTable(new GETFPTRPOINTSTOPUBLISHEDFILE() { INPUT_IDFILE = { Value = this.IDFILE_UID } }, theSqlTransaction, out theData, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (theData.Rows.Count == 1)
                {
                    FILE theFILE = new FILE();
                    theFILE.ID_RGD = this.IDFILE_UID;
                    if (!theFILE.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    byte[] theContent = null;
                    // The content bytes are loaded so that a new FILE with the same name and date
                    // can be created from them.
                    if (!theFILE.Open(out theContent, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    FILE theNewFILE = new FILE();
                    if (!theNewFILE.Create(theContent, theFILE.NOME_TXG, theFILE.DATA_DTC.Value, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // Hash, barcode, OCR text and post-processing fields are copied onto the new
                    // file and saved with UpdateRaw in the caller's transaction.
                    theNewFILE.HASH_TXG = theFILE.HASH_TXG;
                    theNewFILE.BARCODE_TXX = theFILE.BARCODE_TXX;
                    theNewFILE.OCR_TXX = theFILE.OCR_TXX;
                    theNewFILE.POSTPENC_ING = theFILE.POSTPENC_ING;
                    theNewFILE.POSTPENP_TXC = theFILE.POSTPENP_TXC;
                    theNewFILE.POSTPERR_TXX = theFILE.POSTPERR_TXX;
                    theNewFILE.POSTPROC_SNG = theFILE.POSTPROC_SNG;
                    if (theNewFILE.UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                    // Only the in-memory pointer is changed here. The calling hook continues with
                    // this new id.
                    this.IDFILE_UID = theNewFILE.ID_RGD;
                }
                return true;
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Prepara un oggetto di tipo filePointer
        /// </summary>
        [Serializable]
        public class filePointer
        {
            public string id { get; set; }
            public string description { get; set; }
            public long index { get; set; }
            public FILE.file file { get; set; }
        }

        #region TELNEREXRipristinaVersione, TELNEREXVersioniPrecedenti

        /// <summary>
        /// Ripristina la versione precedente di un file pointer
        /// </summary>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREXRipristinaVersione(out ErrorMessage theErrorMessage)
        {
            try
            {
                // Uses its own transaction, committed only if every step succeeds. Any exception
                // rolls it back and is rethrown to the outer catch, which returns false.
                SqlTransaction theSQLTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    ErrorMessage theActionError = null;
                    RECO theEntity = new RECO() { ID_RGD = this.IDENTITY_UID };
                    if (!theEntity.Read(theSQLTransaction, out theActionError)) throw new ErrorMessageException(theActionError);
                    BoundEntity theEntityObject = null;
                    if (!theEntity.GetBoundEntityInstance(theSQLTransaction, out theEntityObject, out theActionError)) throw new ErrorMessageException(theActionError);
                    // The entity field named by CMPONOME_TXC must be updatable. Otherwise a
                    // logical violation is raised before anything is written.
                    var fDef = theEntityObject.BindingFigures.GetFieldDefinition(this.CMPONOME_TXC);
                    if (!fDef.IsUpdatable)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Il campo che contiene il file non può essere aggiornato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    // Points the entity field at this pointer's id, which makes this version the
                    // current one.
                    theEntityObject.BindingFigures.SetFieldValue(this.CMPONOME_TXC, this.ID_RGD);
                    if (theEntityObject.Update(theSQLTransaction, out theActionError) != UpdateResult.Success) throw new ErrorMessageException(theActionError);

                    DataTable theDataFPTRs = new DataTable();
                    var theFPTRModel = new FPTR();
                    // Loads every pointer of the entity. Those on the same field with a higher
                    // ID_IDE, meaning created later, are deleted. For example, with versions 10,
                    // 11 and 12 and a restore of 11, only 12 is removed.
                    if (!theFPTRModel.Read(new BoundEntity.ParentReference(theEntityObject, "IDENTITY_UID"), theDataFPTRs, theSQLTransaction, out theActionError)) throw new ErrorMessageException(theActionError);
                    foreach (DataRow aDR in theDataFPTRs.Rows)
                    {
                        theFPTRModel = new FPTR();
                        theFPTRModel.LoadFromDataRow(aDR);
                        if (theFPTRModel.CMPONOME_TXC == this.CMPONOME_TXC && theFPTRModel.ID_IDE > this.ID_IDE)
                        {
                            if (!theFPTRModel.Delete(theSQLTransaction, null, out theActionError)) throw new ErrorMessageException(theActionError);
                        }
                    }

                    SqlServerDriver.CommitTransaction(theSQLTransaction);

                    theErrorMessage = null;
                    return true;
                }
                catch (Exception applicationError)
                {
                    SqlServerDriver.RollbackTransaction(theSQLTransaction);
                    throw applicationError;
                }
            }
            catch (Exception t)
            {
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        /// <summary>
        /// Restituisce il numero di versini precedenti di un file pointer
        /// </summary>
        /// <param name="theVersioniPrecedenti"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREXVersioniPrecedenti(out int theVersioniPrecedenti, out ErrorMessage theErrorMessage)
        {
            // Counts earlier versions through a custom query keyed by this pointer's id. It runs
            // outside any transaction.
            try
            {
                ErrorMessage theActionError = null;
                DataTable theDataVersioniPrecedenti = null;
                if (!SqlServerDriver.ReadCustomTable(new CONTAVERSIONIFPTRPRECEDENTI() { INPUT_IDFPTR___UID = { Value = this.ID_RGD } }, out theDataVersioniPrecedenti, out theActionError)) throw new ErrorMessageException(theActionError);

                // The first column of the first row is unboxed as int. An empty result, or a value
                // of another type, throws, and the method returns false with a count of 0.
                theVersioniPrecedenti = (int)theDataVersioniPrecedenti.Rows[0][0];

                theErrorMessage = null;
                return true;
            }
            catch (Exception t)
            {
                theVersioniPrecedenti = 0;
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }
        /// <summary>
        /// Same count as the overload above, but selected by entity id and field name instead of by
        /// pointer id.
        /// </summary>
        public bool TELNEREXVersioniPrecedenti(string theEntityId, string theNomeCampo, out int theVersioniPrecedenti, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage theActionError = null;
                DataTable theDataVersioniPrecedenti = null;
                if (!SqlServerDriver.ReadCustomTable(new CONTAVERSIONIFPTRPRECEDENTI2() { INPUT_IDENTITY_UID = { Value = theEntityId }, INPUT_CMPONOME_TXC = { Value = theNomeCampo } }, out theDataVersioniPrecedenti, out theActionError)) throw new ErrorMessageException(theActionError);

                theVersioniPrecedenti = (int)theDataVersioniPrecedenti.Rows[0][0];

                theErrorMessage = null;
                return true;
            }
            catch (Exception t)
            {
                theVersioniPrecedenti = 0;
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        #endregion

        #region TELNEREXGetProfiliFirmaApplicabili

        /// <summary>
        /// Restituisce i profili di firma applicabili per questo file
        /// </summary>
        /// <param name="theProfili">Il dizionario KEY (chiave profilo), Value (Descrizione profilo), null se non ci sono profili associati</param>
        /// <param name="theErrorMessage">Il messaggio di errore</param>
        /// <returns>true se non ci sono errori, false se ci sono errori</returns>
        public bool TELNEREXGetProfiliFirmaApplicabili(out List<KeyValuePair<string, string>> theProfili, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage theActionError = null;

                var theEntity = new RECO();
                theEntity.ID_RGD = this.IDENTITY_UID;
                // Reads the entity record outside any transaction, to get the model name needed
                // for profile matching.
                if (!theEntity.Read(out theActionError)) throw new ErrorMessageException(theActionError);

                var thePRFI = new PRFI();
                // Applicable profiles depend on the entity model, the field name and the role
                // together. A pointer made by field name passes a null role.
                if (!thePRFI.TELNEREXGetProfiliApplicabili(theEntity.SCHDMODN_TXG, this.CMPONOME_TXC, this.RUOLO_TXC, out theProfili, out theActionError)) throw new ErrorMessageException(theActionError);
                theErrorMessage = null;
                return true;
            }
            catch (Exception t)
            {
                theProfili = null;
                theErrorMessage = new ErrorMessage(t);
                return false;
            }
        }

        /// <summary>
        /// Restituisce i profili di firma applicabili per questo file
        /// </summary>
        /// <param name="theDefaultValue">Valore di default</param>
        /// <param name="theLista">Elenco delle coppie (Key/Label)</param>
        /// <param name="theErrorMessage">Oggetto contenete l'eventuale errore</param>
        /// <returns>true se l'operazione è andata a buon fine, false in caso di errore</returns>
        public bool UIGetListaProfiliFirmaApplicabili(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theLista, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Adapts TELNEREXGetProfiliFirmaApplicabili to the key/label list form. The default
            // value is always null, and a null profile list gives an empty list instead of null.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theLista = new List<KeyValuePair<object, string>>();

                List<KeyValuePair<string, string>> thePROFILI;
                // On failure the callee has already set theErrorMessage. Rethrowing sends it to
                // the catch, which returns false with a null list.
                if (!this.TELNEREXGetProfiliFirmaApplicabili(out thePROFILI, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (thePROFILI != null)
                {
                    foreach (KeyValuePair<string, string> aPROFILO in thePROFILI)
                    {
                        theLista.Add(new KeyValuePair<object, string>(aPROFILO.Key, aPROFILO.Value));
                    }
                }

                return true;
            }
            catch (Exception x)
            {
                theErrorMessage = new ErrorMessage(x);
                theDefaultValue = null;
                theLista = null;
                return false;
            }
        }

        #endregion
    }
}
