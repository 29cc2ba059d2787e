/*
 * Enforces the rules for an archive volume that belongs to a set of volumes, and writes archived
 * records into the volume's folder tree. Validate and the create and update hooks compare the new
 * field values with the stored row and with the other volumes of the same set. They keep ordinals
 * unique, allow at most one active volume per set, make closing one-way and let the quota only
 * grow. ArchiviaInVolume is the archiving entry point: it sums the size of a record's XML and
 * files, uses the active volume for the record's model number or closes it and activates the next
 * one, writes data.xml and the files under a year/month/day/record folder, and adds the size to
 * the volume. It commits or rolls back database work only when it opened the transaction itself,
 * and it undoes changes to the record folder on disk by moving the earlier folder back.
 */
#region ================================= USING DIRECTIVES

using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Windows.Forms;
using Beltevan.SDK.Core.Modules.ARC.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

#endregion

namespace Beltevan.SDK.Core.Modules.ARC.Classes
{
    #region ================================= [TABLE VOLU] ENTITY DECLARATION

    // Table Bindings
    [TableBinding("ERP_ARC_VOLU", false, true, false)]

    // ModelNumber Version
    [ModelNumber("TELNEREX-PRJ-ERP-ARC-VOLU")]
    public class VOLU : BoundEntity
    {

        #region ========================= FIELDS

        /// <summary>
        /// Key of the parent set. Validate, OnBeforeCreate and VerificaOrdinale read the set and
        /// all its volumes through this key, and GetOrdinale passes it to the ordinal query.
        /// </summary>
        [FieldBinding("IDVSET___UID", null, false, false,
            "Id Set di Volumi")]
        // Rules
        [FieldRuleString("UID", true)]
        // Set Of Volumi Binding
        [ParentBinding(typeof(VSET))]
        // Unica Part Number
        [PartNumber("WN7396AD")]
        public string IDVSET_UID;

        /// <summary>
        /// Position of the volume inside its set. VerificaOrdinale keeps it unique among siblings.
        /// A value of 0 on create or update is replaced by the result of GetOrdinale. Archiving
        /// passes it to the next-volume query to find the volume that follows.
        /// </summary>
        [FieldBinding("ORDINALE_ING", null, true, true,
            "Ordinale")]
        // Rules
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON3396AD")]
        public Int64 ORDINALE_ING;

        /// <summary>
        /// Root folder of the volume, under which ArchiviaInVolume creates year, month, day and
        /// record folders. OnBeforeUpdate lets it change, compared case-insensitively, only while
        /// STATO_TXC is "M".
        /// </summary>
        [FieldBinding("PERCORSO_TXG", null, true, true,
            "Percorso")]
        // Rules
        [FieldRuleString("TXG", true)]
        [PartNumber("ON4396AD")]
        public string PERCORSO_TXG;

        /// <summary>
        /// Volume type, "N" or "O" as listed by UIGetListaTipi. New volumes and active volumes must
        /// be "N", and a change to "O" is accepted only for a closed volume.
        /// </summary>
        [FieldBinding("TIPO_____TXC", null, true, true,
            "Tipo")]
        // Rules
        [FieldRuleString(1, 1, null, true)]
        [PartNumber("ON5396AD")]
        public string TIPO_TXC;

        /// <summary>
        /// Capacity limit used by the strict fit test in ArchiviaInVolume. OnBeforeUpdate rejects
        /// lowering it and rejects any change once the volume is closed.
        /// </summary>
        [FieldBinding("QUOTA____ING", null, true, true,
            "Quota")]
        // Rules
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON6396AD")]
        public Int64 QUOTA_ING;

        /// <summary>
        /// Running total of archived size. ArchiviaInVolume adds each record's XML length plus file
        /// sizes to it, and a volume whose total is 0 cannot be closed.
        /// </summary>
        [FieldBinding("DIMENS___ING", null, true, false,
            "Dimensioni")]
        // Rules
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON7396AD")]
        public Int64 DIMENS_ING;

        /// <summary>
        /// One-way flag: a volume cannot be created closed or reopened after closing, and closing
        /// it in OnBeforeUpdate clears ATTIVO_SNG.
        /// </summary>
        [FieldBinding("CHIUSO___SNG", null, true, true,
            "Chiuso")]
        // Rules
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ON8396AD")]
        public bool CHIUSO_SNG;

        /// <summary>
        /// Operating state, "O" or "M" as listed by UIGetListaStati. Creation requires "O",
        /// archiving uses only "O" volumes, and path changes require "M".
        /// </summary>
        [FieldBinding("STATO____TXC", null, true, true,
            "Stato")]
        // Rules
        [FieldRuleString(1, 1, null, true)]
        [PartNumber("ON9396AD")]
        public string STATO_TXC;

        /// <summary>
        /// Marks the volume that receives new archives. Validate allows at most one per set,
        /// OnBeforeCreate sets it for the first volume of an empty set, and ArchiviaInVolume moves
        /// it to the next volume when the current one is full.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true,
            "Attivo")]
        // Rules
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("WN8396AD")]
        public bool ATTIVO_SNG;

        #endregion

        #region ========================= METHODS

        /// <summary>
        /// Builds the display text from the ordinal and path alone. With ordinal 3 and path
        /// D:\Arch\V3 it yields "Volume N. 3 (D:\Arch\V3)". Any exception is returned as false with
        /// a null text.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                //  Option: Translation based on current value of fields.

                theSummaryText = "Volume N. " + this.ORDINALE_ING.ToString() + " (" + this.PERCORSO_TXG + ")"; ;
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the active/closed/type combination, then counts active volumes across the set,
        /// and only if both pass defers to the base validation. Exceptions from reads are turned
        /// into a false result with the error attached.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {

                // On creation there is no stored row, so the new values are checked directly: an
                // active volume must be open and of type "N".
                if (base.RequireCreate())
                {
                    if (this.ATTIVO_SNG == true)
                    {
                        if (this.CHIUSO_SNG == true)
                        {
                            theErrorMessage = new ErrorMessage("Il Volume non può essere 'Chiuso' e contemporaneamente essere 'Attivo'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        else if (this.TIPO_TXC != "N")
                        {
                            theErrorMessage = new ErrorMessage("Il Volume 'Attivo' non può essere di tipo diverso da 'Nearline'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                else
                {
                    // On update the stored row is read so the closed flag can be compared with its
                    // saved value.
                    VOLU aVOLU = new VOLU();
                    aVOLU.ID_RGD = this.ID_RGD;
                    if (!aVOLU.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // The active checks apply only when the closed flag is unchanged. When a
                    // volume is being closed in the same save, this check is skipped, and
                    // OnBeforeUpdate clears ATTIVO_SNG for it instead.
                    if (aVOLU.CHIUSO_SNG == this.CHIUSO_SNG && this.ATTIVO_SNG == true)
                    {
                        if (this.CHIUSO_SNG == true)
                        {
                            theErrorMessage = new ErrorMessage("Il Volume non può essere 'Chiuso' e contemporaneamente essere 'Attivo'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        else if (this.TIPO_TXC != "N")
                        {
                            theErrorMessage = new ErrorMessage("Il Volume 'Attivo' non può essere di tipo diverso da 'Nearline'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }

                //
                // Verifica che all'interno di un Set di Volumi non ci siano più di un volume attivo
                //

                VSET aVSET = new VSET();
                // The parent set is loaded because the sibling read below takes it as a
                // ParentReference.
                aVSET.ID_RGD = this.IDVSET_UID;
                if (!aVSET.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


                VOLU newVOLU = new VOLU();
                DataTable aListVOLU = new DataTable();
                // The active count reads the stored rows of the other volumes of the set and adds
                // this volume's value being saved.
                if (!newVOLU.Read(new VOLU.ParentReference(aVSET, "IDVSET___UID"), aListVOLU, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                int qty = 0;
                foreach (DataRow dr in aListVOLU.Rows)
                {
                    VOLU reVOLU = new VOLU();
                    reVOLU.LoadFromDataRow(dr);
                    // The volume's own stored row is skipped, case-insensitively, so it is counted
                    // once through its current value below. A new volume with a null ID skips
                    // nothing.
                    if (this.ID_RGD != null && reVOLU.ID_RGD != null && this.ID_RGD.ToLower() == reVOLU.ID_RGD.ToLower()) continue;
                    if (reVOLU.ATTIVO_SNG)
                    {
                        qty++;
                    }
                }
                // Example: if one sibling is stored as active and this volume is saved as active,
                // qty is 2 and the save is rejected. If this volume is saved as inactive, qty
                // stays 1 and it passes.
                if (this.ATTIVO_SNG) qty++;
                // The error message reports the counted total, including this volume.
                if (qty > 1)
                {
                    theErrorMessage = new ErrorMessage("Il Volume Attivo all'interno di un Set di Volumi può essere solo uno. Attualmente risultano essere attivi n. " + qty.ToString() + " Volumi.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // The base validation runs only after every volume-specific rule has passed.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs before an insert. It enforces the allowed initial values, makes the first volume of
        /// a set active, and assigns or checks the ordinal before passing on to the base hook.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.CHIUSO_SNG == true)
                {
                    theErrorMessage = new ErrorMessage("Il Volume non può essere creato come 'Chiuso'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                // The type and state checks are case-insensitive. A null value throws on ToUpper
                // and is returned as a failure by the catch.
                if (this.TIPO_TXC.ToUpper() != "N")
                {
                    theErrorMessage = new ErrorMessage("Il Volume può essere creato solo di tipo 'Nearline'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                if (this.STATO_TXC.ToUpper() != "O")
                {
                    theErrorMessage = new ErrorMessage("Il Volume può essere creato solo in stato 'Operativo'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // A volume saved as inactive is still made active when its set has no stored
                // volumes yet, so every non-empty set starts with an active volume.
                if (this.ATTIVO_SNG == false)
                {
                    VSET aVSET = new VSET();
                    aVSET.ID_RGD = this.IDVSET_UID;
                    if (!aVSET.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    VOLU newVOLU = new VOLU();
                    DataTable aListVOLU = new DataTable();
                    if (!newVOLU.Read(new VOLU.ParentReference(aVSET, "IDVSET___UID"), aListVOLU, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // The read counts stored rows only, so the new volume is not yet among them.
                    if (aListVOLU.Rows.Count == 0)
                    {
                        this.ATTIVO_SNG = true;
                    }
                }

                // An ordinal of 0 means "assign one": GetOrdinale supplies it from the set. Any
                // other value must not collide with a sibling.
                if (this.ORDINALE_ING == 0)
                {
                    long ord = 0;
                    if (!GetOrdinale(theSqlTransaction, out ord, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    this.ORDINALE_ING = ord;
                }
                else
                {
                    if (!VerificaOrdinale(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs before an update. It reads the stored row and allows each field change only under
        /// its rule: closing, quota, type, path. It then assigns or checks the ordinal as on
        /// create.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Every rule below compares the incoming values against this stored copy, read
                // inside the same transaction.
                VOLU aVOLU = new VOLU();
                aVOLU.ID_RGD = this.ID_RGD;
                if (!aVOLU.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Only a change of the closed flag is checked. Saving a closed volume again with
                // the flag unchanged passes.
                if (this.CHIUSO_SNG != aVOLU.CHIUSO_SNG)
                {
                    if (this.CHIUSO_SNG == true)
                    {
                        // Only the active volume can be closed, and only once something has been
                        // written to it (DIMENS_ING not 0).
                        if (this.ATTIVO_SNG == false)
                        {
                            theErrorMessage = new ErrorMessage("Il Volume non può essere 'Chiuso' perché non è attivo e, quindi, deputato all'Archiviazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        if (this.DIMENS_ING == 0)
                        {
                            theErrorMessage = new ErrorMessage("Il Volume non può essere 'Chiuso' se le sue dimensioni sono pari a zero.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        // Closing also deactivates the volume, so Validate's count of active
                        // volumes in the set no longer includes it.
                        this.ATTIVO_SNG = false;
                    }
                    else
                    {
                        // A stored closed volume can never be reopened.
                        theErrorMessage = new ErrorMessage("Il Volume non può essere 'Aperto' dopo essere stato precedentemente 'Chiuso'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                // Quota rules apply only when the value differs from the stored one.
                if (this.QUOTA_ING != aVOLU.QUOTA_ING)
                {
                    if (this.CHIUSO_SNG == true)
                    {
                        theErrorMessage = new ErrorMessage("La Quota del Volume non può essere modificata perché il Volume è 'Chiuso'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    // Example: stored quota 1000, new quota 800 is rejected; new quota 1200 is
                    // accepted while the volume is open.
                    if (this.QUOTA_ING < aVOLU.QUOTA_ING)
                    {
                        theErrorMessage = new ErrorMessage("La Quota del Volume non può essere modificata perché risulta minore della precedente.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                // Types are compared case-insensitively. Only a change to "O" has a rule, and it
                // requires the volume to be closed in the incoming values.
                if (this.TIPO_TXC.ToUpper() != aVOLU.TIPO_TXC.ToUpper())
                {
                    if (this.TIPO_TXC.ToUpper() == "O")
                    {
                        if (this.CHIUSO_SNG == false)
                        {
                            theErrorMessage = new ErrorMessage("Il Tipo di Volume può essere modificato in 'Offline' solo se il Volume è 'Chiuso'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                // A null path here or in the stored row throws on ToUpper and ends in the catch as
                // a failure.
                if (this.PERCORSO_TXG.ToUpper() != aVOLU.PERCORSO_TXG.ToUpper())
                {
                    if (this.STATO_TXC.ToUpper() != "M")
                    {
                        theErrorMessage = new ErrorMessage("Il Percorso del Volume può essere modificato in solo se il Volume è in stato di 'Manutenzione'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // Same ordinal handling as on create. Update runs VerificaOrdinale with a non-null
                // ID, so the volume's own row is excluded from the comparison.
                if (this.ORDINALE_ING == 0)
                {
                    long ord = 0;
                    if (!GetOrdinale(theSqlTransaction, out ord, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    this.ORDINALE_ING = ord;
                }
                else
                {
                    if (!VerificaOrdinale(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }


                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs GETLASTORDINALEVOLUME for this volume's set and returns the first column of the
        /// first row as the ordinal, unchanged.
        /// </summary>
        private bool GetOrdinale(SqlTransaction theSqlTransaction, out Int64 theOrdinale, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theTableResults = null;

                // Query Istantiation
                GETLASTORDINALEVOLUME queryGETLASTORDINALEVOLUME = new GETLASTORDINALEVOLUME();
                queryGETLASTORDINALEVOLUME.INPUT_ID_SETVOLUMI.Value = this.IDVSET_UID;

                if (!
                    SqlServerDriver.ReadCustomTable
                    (
                        queryGETLASTORDINALEVOLUME, theSqlTransaction, out theTableResults, out theErrorMessage
                    )
                   ) throw new ErrorMessageException(theErrorMessage);
                // An empty result throws on Rows[0], and a DBNull or non-Int64 value throws on the
                // cast. Both are caught, returning false with ordinal 0.
                theOrdinale = (Int64)theTableResults.Rows[0][0];
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theOrdinale = 0;
                return false;
            }

        }

        /// <summary>
        /// Reads every volume of the same set and fails if another volume already holds this
        /// ordinal.
        /// </summary>
        private bool VerificaOrdinale(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                VSET aVSET = new VSET();
                aVSET.ID_RGD = this.IDVSET_UID;
                if (!aVSET.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                VOLU aVOLU = new VOLU();
                DataTable aListVOLU = new DataTable();
                if (!aVOLU.Read(new VOLU.ParentReference(aVSET, "IDVSET___UID"), aListVOLU, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow dr in aListVOLU.Rows)
                {
                    aVOLU = new VOLU();
                    aVOLU.LoadFromDataRow(dr);
                    // A row is compared unless it is this volume itself, matched
                    // case-insensitively by ID. When this ID is null, as on create, every row is
                    // compared.
                    if (this.ID_RGD == null || this.ID_RGD.ToLower() != aVOLU.ID_RGD.ToLower())
                    {
                        // Example: siblings hold ordinals 1 and 2. Saving ordinal 2 on another
                        // volume fails, while ordinal 3 passes.
                        if (aVOLU.ORDINALE_ING == this.ORDINALE_ING)
                        {
                            theErrorMessage = new ErrorMessage("L'Ordinale inserito è già in uso da un'altro Volume di Archiviazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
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
        /// Archives one record's XML and its listed files into the active volume for the record's
        /// model number. On success it returns the volume's ID. theListFilesToSave maps each FPTR
        /// ID (key) to a FILE ID (value). Each mapped FPTR row is deleted once its file has been
        /// written to the volume.
        /// </summary>
        public static bool ArchiviaInVolume(SqlTransaction theSqlTransaction, RECO theRecord, XmlDocument theXmlDocument, SortedList theListFilesToSave, out string theIdVolume, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theIdVolume = null;
                //CALCOLO INGOMBRO FILES

                SqlTransaction mySqlTransaction = theSqlTransaction;
                // With no caller transaction the method opens its own and must commit or roll it
                // back on every exit. With a caller transaction it never commits or rolls back,
                // and leaves that to the caller.
                if (theSqlTransaction == null) mySqlTransaction = SqlServerDriver.GetTransaction();
                // The record's folder, and its earlier copy while it is moved aside.
                string pathRecord = null;
                string pathRecordOld = null;
                try
                {
                    Int64 dimensioni = 0;

                    // The XML counts by its string length in characters, which is added to the
                    // files' stored sizes to form one total for the fit test.
                    dimensioni += theXmlDocument.OuterXml.Length;

                    SortedList lista = new SortedList();
                    if (theListFilesToSave != null)
                    {
                        foreach (DictionaryEntry item in theListFilesToSave)
                        {

                            // File IDs are uppercased so the same file listed twice, or in
                            // different case, is read and counted only once. Example: two entries
                            // pointing at one 500-unit file add 500, not 1000.
                            string idfile = item.Value.ToString().ToUpper();
                            if (!lista.Contains(idfile))
                            {
                                FILE aFILE = new FILE();
                                aFILE.ID_RGD = idfile;
                                if (!aFILE.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                                dimensioni += aFILE.DIMENS_ING;
                                lista.Add(idfile, aFILE);
                            }
                        }
                    }

                    VOLU curVolume = null;

                    DataTable dt = null;
                    // Finds the active volume for the record's model number, read inside the
                    // working transaction.
                    if (!SqlServerDriver.ReadCustomTable(new FINDVOLUMEATTIVOFORARCHIVEXEC() { INPUT_MODEL_NUMBER = { Value = theRecord.SCHDMODN_TXG } }, mySqlTransaction, out dt, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (dt.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage("Non è stato trovato nessun Volume Attivo per effettuare la procedura di Archiviazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                        return false;
                    }
                    // Only the case of exactly one active volume proceeds. Two or more rows leave
                    // curVolume null and fall through to the "no volume available" error below.
                    if (dt.Rows.Count == 1)
                    {
                        VOLU aVOLU = new VOLU();
                        aVOLU.LoadFromDataRow(dt.Rows[0]);
                        if (aVOLU.STATO_TXC != "O")
                        {
                            theErrorMessage = new ErrorMessage("Il Volume attualmente attivo non risulta essere 'Operativo'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                            return false;
                        }
                        // The fit test is strict. Example: DIMENS 900, new size 100, QUOTA 1000
                        // gives 1000 < 1000, which is false, so the volume is treated as full even
                        // though the total would exactly reach the quota.
                        if ((aVOLU.DIMENS_ING + dimensioni) < aVOLU.QUOTA_ING)
                        {
                            curVolume = aVOLU;

                        }
                        else
                        {
                            // A volume that is still empty yet too small for this one record
                            // cannot be closed, since closing requires a nonzero size. This is
                            // reported as a quota error.
                            if (aVOLU.DIMENS_ING == 0)
                            {
                                theErrorMessage = new ErrorMessage("Il Volume attualmente attivo non può essere 'Chiuso' perché la sua Quota non è correttamente dimensionata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                                return false;
                            }
                            // The full volume is closed inside the transaction before the next one
                            // is looked up. Every later error path rolls this back when the method
                            // owns the transaction.
                            aVOLU.CHIUSO_SNG = true;
                            if (aVOLU.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                            DataTable dt1 = null;
                            // The next volume is searched by model number and the closed volume's
                            // ordinal.
                            if (!SqlServerDriver.ReadCustomTable(new FINDNEXTVOLUMEFORARCHIVINGEXEC() { INPUT_MODEL_NUMBER = { Value = theRecord.SCHDMODN_TXG }, INPUT_ORDINALE = { Value = aVOLU.ORDINALE_ING } }, mySqlTransaction, out dt1, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            if (dt1.Rows.Count == 0)
                            {
                                theErrorMessage = new ErrorMessage("Non è stato trovato nessun Volume di Archiviazione disponibile per eseguire la procedura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                                return false;
                            }
                            VOLU newVOLU = new VOLU();
                            newVOLU.LoadFromDataRow(dt1.Rows[0]);
                            // The candidate must pass the same rules Validate applies to an active
                            // volume: open, type "N", and in state "O".
                            if (newVOLU.CHIUSO_SNG)
                            {
                                theErrorMessage = new ErrorMessage("Il Volume da attivare per la procedura risulta essere 'Chiuso'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                                return false;
                            }
                            if (newVOLU.TIPO_TXC != "N")
                            {
                                theErrorMessage = new ErrorMessage("Il Volume da attivare per la procedura è di tipo diverso da 'Nearline'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                                return false;
                            }
                            if (newVOLU.STATO_TXC != "O")
                            {
                                theErrorMessage = new ErrorMessage("Il Volume da attivare per la procedura non risulta essere 'Operativo'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                                return false;
                            }
                            // The same strict fit test is applied to the candidate. If it fails,
                            // the current volume has already been closed inside the transaction,
                            // so the rollback before returning undoes that only when this method
                            // owns the transaction.
                            if ((newVOLU.DIMENS_ING + dimensioni) < newVOLU.QUOTA_ING)
                            {
                                newVOLU.ATTIVO_SNG = true;
                                if (newVOLU.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                                curVolume = newVOLU;

                            }
                            else
                            {
                                theErrorMessage = new ErrorMessage("Il Volume da attivare per la procedura non risulta avere spazio sufficiente per archiviare.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                                return false;
                            }
                        }

                    }


                    // Every early return in this method comes before the record folder is touched,
                    // so none of them needs to restore files on disk.
                    if (curVolume == null)
                    {
                        theErrorMessage = new ErrorMessage("Non è stato trovato nessun Volume di Archiviazione disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                        return false;
                    }
                    // The volume folder must already exist. Only the date and record subfolders
                    // below it are created here.
                    if (!Directory.Exists(curVolume.PERCORSO_TXG))
                    {
                        theErrorMessage = new ErrorMessage("Percorso del Volume di Archiviazione non raggiungibile (" + curVolume.PERCORSO_TXG + ")");
                        if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);
                        return false;
                    }
                    // The output ID is set here but reset to null by the outer catch if any later
                    // step fails.
                    theIdVolume = curVolume.ID_RGD;
                    //SALVATAGGIO FILE

                    //PERCORSI VOLUME
                    DateTime? dDay = theRecord.REGDATA_DTR;
                    // REGDATA_DTR is nullable, and a null date throws on Value and ends as a
                    // failure. Month and day are not zero-padded, so month 3, day 5 gives folders
                    // "3" and "5".
                    string anno = dDay.Value.Year.ToString();
                    string mese = dDay.Value.Month.ToString();
                    string giorno = dDay.Value.Day.ToString();

                    //ANNO
                    string path = Path.Combine(curVolume.PERCORSO_TXG, anno);
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                    //MESE
                    path = Path.Combine(path, mese);
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                    //GIORNO
                    path = Path.Combine(path, giorno);
                    if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                    //CARTELLA DELLA RECORDATION
                    pathRecord = Path.Combine(path, theRecord.ID_RGD.ToString().ToUpper());
                    // The record folder is named after the record's uppercased ID under the
                    // volume/year/month/day path.
                    if (!Directory.Exists(pathRecord)) Directory.CreateDirectory(pathRecord);
                    else
                    {
                        // Archiving the same record again replaces its whole earlier folder,
                        // attached files included, so the folder only ever holds the latest copy.
                        // The earlier folder is moved aside, deleted once this call has succeeded
                        // and put back if it fails.
                        Directory.Move(pathRecord, pathRecord + ".old");
                        pathRecordOld = pathRecord + ".old";
                        Directory.CreateDirectory(pathRecord);
                    }

                    //SALVATAGGIO METADATA
                    string nomeXml = "data.xml";
                    string pathXml = Path.Combine(pathRecord, nomeXml);
                    if (File.Exists(pathXml))
                    {
                        File.Delete(pathXml);
                    }
                    // The metadata file is always named data.xml inside the record folder.
                    theXmlDocument.Save(pathXml);

                    // Duplicazione file
                    if (theListFilesToSave != null)
                    {
                        // Each file goes under Files\<FILE ID>\<name>. SaveFileByValore creates
                        // the folders as needed.
                        string pathCartella = Path.Combine(pathRecord, "Files");
                        foreach (DictionaryEntry item in theListFilesToSave)
                        {

                            string idfptr = item.Key.ToString();
                            string idfile = item.Value.ToString().ToUpper();
                            // The FILE was already read and stored in lista while sizing, so it is
                            // not read again here.
                            FILE aFILE = lista[idfile] as FILE;

                            //Salvo File

                            if (!SaveFileByValore(pathCartella, aFILE, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            // The FPTR row is read first so the delete acts on a loaded entity,
                            // and it is deleted only after its file has been written to the
                            // volume.
                            FPTR aFPTR = new FPTR();
                            aFPTR.ID_RGD = idfptr;
                            if (!aFPTR.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            // The FPTR deletes join the working transaction, so a later failure
                            // rolls them back when the method owns the transaction.
                            if (!aFPTR.Delete(mySqlTransaction, null, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // The volume's size grows by the same total used in the fit test, keeping
                    // DIMENS_ING in step with what was counted.
                    curVolume.DIMENS_ING += dimensioni;
                    if (curVolume.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);


                    // The own transaction is committed only after every database write and file
                    // write has succeeded.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(mySqlTransaction);

                }
                catch (Exception)
                {
                    // The rollback reverts database changes, but files written on disk are not
                    // part of it. The record folder is therefore restored separately below.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    // The restore runs only if the earlier folder was moved aside. It deletes the
                    // partial new folder and moves the earlier copy back under the original name.
                    if (pathRecordOld != null)
                    {
                        Directory.Delete(pathRecord, true);
                        Directory.Move(pathRecordOld, pathRecord);
                    }
                    // Rethrows the failure as it came; the outer catch turns it into the returned error.
                    throw;
                }
                // Once everything has succeeded, the moved-aside copy is no longer needed and is
                // removed with its contents.
                if (pathRecordOld != null) Directory.Delete(pathRecordOld, true);
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theIdVolume = null;
                return false;
            }
        }

        /// <summary>
        /// Supplies the picker values for TIPO_TXC: "O" Offline and "N" Nearline, with no default.
        /// The list is the same for every set of arguments.
        /// </summary>
        public bool UIGetListaTipi(
            object theCustomData, SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaTipi,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipi = new List<KeyValuePair<object, string>>();
                // These codes are the ones compared elsewhere: "N" is required for new and active
                // volumes, and "O" is allowed only once closed.
                theListaTipi.Add(new KeyValuePair<object, string>("O", "Offline"));
                theListaTipi.Add(new KeyValuePair<object, string>("N", "Nearline"));
                return true;

            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Supplies the picker values for STATO_TXC: "O" Operativo and "M" Manutenzione, with no
        /// default. The list is the same for every set of arguments.
        /// </summary>
        public bool UIGetListaStati(
           object theCustomData, SortedList theParentKeys,
           out List<KeyValuePair<object, string>> theListaStati,
           out object theDefaultValue,
           out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaStati = new List<KeyValuePair<object, string>>();
                // "O" is required to create a volume and to archive into it, and "M" is required
                // to change the volume's path.
                theListaStati.Add(new KeyValuePair<object, string>("O", "Operativo"));
                theListaStati.Add(new KeyValuePair<object, string>("M", "Manutenzione"));
                return true;

            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaStati = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Writes one FILE below the given folder in its own subfolder named by the uppercased file
        /// ID. An existing file at the target path is left as is.
        /// </summary>
        static private bool SaveFileByValore(string theFolderPathFiles, FILE theFILE, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Creates the Files folder on first use, so a record with no files never gets one.
                if (!Directory.Exists(theFolderPathFiles))
                {
                    Directory.CreateDirectory(theFolderPathFiles);
                }

                string theFullPathFile = Path.Combine(theFolderPathFiles, theFILE.ID_RGD.ToString().ToUpper());

                string theNomeFile = theFILE.NOME_TXG;
                // Names longer than 32 characters are cut to 32, keeping the extension. Example: a
                // 40-character name ending in ".pdf" keeps the first 28 characters of the base
                // name plus ".pdf". An extension of more than 32 characters gives a negative
                // length, Substring throws, and the method returns false.
                if (theNomeFile.Length > 32)
                {
                    int qty = 32 - Path.GetExtension(theNomeFile).Length;
                    theNomeFile = System.IO.Path.GetFileNameWithoutExtension(theNomeFile).Substring(0, qty) + Path.GetExtension(theNomeFile);
                }

                string pathFile = Path.Combine(theFullPathFile, theNomeFile);

                if (!Directory.Exists(theFullPathFile))
                {
                    Directory.CreateDirectory(theFullPathFile);
                }

                // When the file already exists, as with a repeated FILE ID in the list, the write
                // is skipped and the call still succeeds.
                if (!File.Exists(pathFile))
                {
                    if (!theFILE.Open(pathFile, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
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

    }

    #endregion

}
