/*
 * Builds one XML Entity element for a generic record, and by recursion for the related records
 * that a map node names. It resolves the concrete bound entity behind the record. It then appends
 * an Info block (registration data, plus Security, Logs and Workflow when the policy's flags
 * allow), entity-level unique constraints, a Fields block with each field's rules and value, and
 * any attachments found by identity. The map's ChildEntities and ParentEntities entries become
 * nested Entity elements by calling the same method again. Every call shares one XmlDocument,
 * policy, SQL transaction and by-ref SortedList of file pointers, so pointers met anywhere in the
 * tree are collected once. Inner failures throw ErrorMessageException, which the single catch
 * turns into an ErrorMessage and a false result.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Io = System.IO;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Mds = Beltevan.SDK.Core.Modules.DMS.Queries;
using Em = Beltevan.SDK.Core.Modules.SEC.Classes;
using Fc = Beltevan.SDK.Core.Modules.CMS.Classes;
using Fd = Beltevan.SDK.Core.Modules.DMS.Classes;
using Fs = Beltevan.SDK.Core.Modules.WKF.Classes;
namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    public partial class RECO : BoundEntity
    {
        /// <summary>
        /// theMapXmlNode is the map entry for this record. It supplies the Name, ReferenceLevel and
        /// optional PreserveMasterRecord attributes copied onto the output, and its ChildEntities
        /// and ParentEntities children drive the recursion. thePLCY decides which optional Info
        /// sections are written. The returned Entity element is created in theXmlDocument but not
        /// attached to it. The caller attaches it; for nested records that is the parent call,
        /// which appends it under ChildEntities or ParentEntities.
        /// </summary>
        private bool GetEntityNode(SqlTransaction theSqlTransaction, Beltevan.SDK.Core.Modules.ARC.Classes.PLCY thePLCY, XmlDocument theXmlDocument, XmlNode theMapXmlNode, out XmlNode theXmlNodeEntity, ref SortedList theListFilesToSave, out ErrorMessage theErrorMessage)
        {
            // Each failing step below throws instead of returning, so the one catch at the end
            // handles every error the same way. Nested calls that return false are also turned
            // into throws at their call sites.
            try
            {
                // Both out values are set before any work because C# requires out parameters to be
                // assigned on every exit, including the successful exit below when there is no
                // bound entity.
                theErrorMessage = null;

                theXmlNodeEntity = null;

                // The list is keyed by upper-cased file pointer id, with the upper-cased file id
                // as the value. One list is shared across the recursion so that each pointer is
                // collected once for the whole tree.
                if (theListFilesToSave == null)
                {
                    // A null list is replaced here, so the top-level caller may pass null.
                    // Recursive calls receive the list by ref, so entries added by any record in
                    // the tree land in the same instance. SortedList with no comparer orders its
                    // keys with the default comparer, so enumeration follows key order rather than
                    // the order in which files were met.
                    theListFilesToSave = new SortedList();
                }

                BoundEntity aBoundEntity = null;

                // The record itself is generic. GetBoundEntityInstance yields the concrete entity
                // whose id, model number, field definitions, field values and attachments fill the
                // output. The owner, thread, co-owners, logs, transitions and Info values are read
                // from this record instead.
                if (!this.GetBoundEntityInstance(theSqlTransaction, out aBoundEntity, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A record with no bound entity instance produces no node. theXmlNodeEntity stays
                // null, yet the method still returns true, so callers must handle a null node on
                // success.
                if (aBoundEntity != null)
                {
                    // The owner is read from this record's OWNER_OWN before the policy is checked.
                    // A failed owner read or summary therefore fails the export even when
                    // SECURITY_SNG is false and the Owner reference is never written.
                    USER aUSER = new USER();
                    aUSER.ID_RGD = this.OWNER_OWN;
                    if (!aUSER.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    Fs.THRD aTHRD = null;

                    // aTHRD may come back null without an error. The rest of the method treats a
                    // null thread as a record without workflow and skips both the workflow reads
                    // and the Workflow element.
                    if (!this.GetThread(theSqlTransaction, out aTHRD, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    List<Fs.PRMT> aListTHRD_PRMT = null;

                    // These start as null and empty strings and keep those values when the record
                    // has no thread. When a thread exists, both SREC objects are always created,
                    // so the null checks on them in the Workflow section pass whenever that
                    // section runs.
                    Fs.SREC aSREC_START = null;
                    Fs.SREC aSREC_LAST = null;
                    string aStatoNativo_START = "";
                    string aStatoNativo_LAST = "";

                    // The workflow data is loaded whether or not the policy asks for it, and only
                    // used if WORKFLOW_SNG is set. Any read failure here therefore fails the
                    // export even when workflow is excluded.
                    if (aTHRD != null)
                    {
                        aSREC_START = new Fs.SREC();
                        // The creating state and the last state are two separate SREC rows whose
                        // ids are held on the thread. Each is read and then summarised, and the
                        // summaries become the Summary attributes of RecordStateCreator and
                        // RecordStateLast.
                        aSREC_START.ID_RGD = aTHRD.IDSRECCR_UID;
                        if (!aSREC_START.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (!aSREC_START.GetSummary(theSqlTransaction, out aStatoNativo_START, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        aSREC_LAST = new Fs.SREC();
                        aSREC_LAST.ID_RGD = aTHRD.IDSRECUL_UID;
                        if (!aSREC_LAST.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (!aSREC_LAST.GetSummary(theSqlTransaction, out aStatoNativo_LAST, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // This instance serves only as the reader for the query by parent
                        // reference. The rows are loaded into fresh PRMT objects further down.
                        Fs.PRMT aPRMT = new Fs.PRMT();

                        DataTable aDataTable_PRMT = new DataTable();

                        // The management acts are read by the thread's IDTHRD___UID. The list
                        // stays null when there are none, so no ManagementAct elements are
                        // written.
                        if (!aPRMT.Read(new BoundEntity.ParentReference(aTHRD, "IDTHRD___UID"), aDataTable_PRMT, theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (aDataTable_PRMT.Rows.Count > 0)
                        {
                            aListTHRD_PRMT = new List<Fs.PRMT>();

                            foreach (DataRow aDataRow_PRMT in aDataTable_PRMT.Rows)
                            {
                                // A new PRMT per row is needed because the list keeps references.
                                // Reusing one object would leave every list entry pointing at the
                                // values of the last row.
                                aPRMT = new Fs.PRMT();
                                aPRMT.LoadFromDataRow(aDataRow_PRMT);
                                aListTHRD_PRMT.Add(aPRMT);
                            }
                        }
                    }

                    // Le Utenze Accedenti
                    RCOW aRCOW = new RCOW();
                    DataTable aDataTable_RCOW = new DataTable();

                    // Co-owner rows are read by this record's IDRECORD_UID whatever the policy
                    // says. They are written only when SECURITY_SNG is set, but a read failure
                    // here still fails the export.
                    if (!aRCOW.Read(new BoundEntity.ParentReference(this, "IDRECORD_UID"), aDataTable_RCOW, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // I Log
                    RLOG aRLOG = new RLOG();
                    DataTable aDataTable_RLOG = new DataTable();

                    // Log rows are read the same way, by IDRECORD_UID. The table keeps its read
                    // order here and is sorted only when the Logs section walks it.
                    if (!aRLOG.Read(new BoundEntity.ParentReference(this, "IDRECORD_UID"), aDataTable_RLOG, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Le Transizioni
                    Fs.SREC aSREC_TRA = new Fs.SREC();
                    DataTable aDataTable_SREC = new DataTable();

                    // Transition rows are SREC rows whose IDRECO___UID points to this record.
                    // aSREC_TRA is first the reader and is later reassigned to a fresh SREC for
                    // each row in the Transitions loop.
                    if (!aSREC_TRA.Read(new BoundEntity.ParentReference(this, "IDRECO___UID"), aDataTable_SREC, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string aRecordSummary = null;

                    // This summary belongs to the concrete entity, not the generic record, and
                    // becomes the Summary attribute of the Entity element.
                    if (!aBoundEntity.GetSummary(theSqlTransaction, out aRecordSummary, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string aOwnerSummary = null;

                    // The owner's summary is fetched here, before the policy check, and is used
                    // only for the Security Owner reference.
                    if (!aUSER.GetSummary(theSqlTransaction, out aOwnerSummary, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Modelli dei Nodi di Riferimento
                    XmlNode aXmlNode_Ref = theXmlDocument.CreateElement("EntityReference");
                    XmlAttribute aXmlAttribute_Ref_Id = theXmlDocument.CreateAttribute("Id");
                    XmlAttribute aXmlAttribute_Ref_ModelNumber = theXmlDocument.CreateAttribute("ModelNumber");
                    XmlAttribute aXmlAttribute_Ref_Name = theXmlDocument.CreateAttribute("Name");
                    XmlAttribute aXmlAttribute_Ref_Summary = theXmlDocument.CreateAttribute("Summary");
                    // Error is filled only when a referenced id could not be read. Otherwise it
                    // stays as an empty attribute on every clone.
                    XmlAttribute aXmlAttribute_Ref_Error = theXmlDocument.CreateAttribute("Error");
                    aXmlNode_Ref.Attributes.Append(aXmlAttribute_Ref_Id);
                    aXmlNode_Ref.Attributes.Append(aXmlAttribute_Ref_ModelNumber);
                    aXmlNode_Ref.Attributes.Append(aXmlAttribute_Ref_Name);
                    aXmlNode_Ref.Attributes.Append(aXmlAttribute_Ref_Summary);
                    aXmlNode_Ref.Attributes.Append(aXmlAttribute_Ref_Error);

                    // FileReference template. All four attributes exist on the template. Pointers
                    // that come from field values remove Index and Role after cloning, while
                    // attachments fill both.
                    XmlNode aXmlNode_FilePointer = theXmlDocument.CreateElement("FileReference");
                    XmlAttribute aXmlAttribute_FilePointer_Id = theXmlDocument.CreateAttribute("Id");
                    XmlAttribute aXmlAttribute_FilePointer_Note = theXmlDocument.CreateAttribute("Note");
                    XmlAttribute aXmlAttribute_FilePointer_Index = theXmlDocument.CreateAttribute("Index");
                    XmlAttribute aXmlAttribute_FilePointer_Role = theXmlDocument.CreateAttribute("Role");
                    aXmlNode_FilePointer.Attributes.Append(aXmlAttribute_FilePointer_Id);
                    aXmlNode_FilePointer.Attributes.Append(aXmlAttribute_FilePointer_Note);
                    aXmlNode_FilePointer.Attributes.Append(aXmlAttribute_FilePointer_Index);
                    aXmlNode_FilePointer.Attributes.Append(aXmlAttribute_FilePointer_Role);

                    // File template, always placed inside a FileReference copy to describe the
                    // stored file behind that pointer.
                    XmlNode aXmlNode_File = theXmlDocument.CreateElement("File");
                    XmlAttribute aXmlAttribute_File_Id = theXmlDocument.CreateAttribute("Id");
                    XmlAttribute aXmlAttribute_File_Date = theXmlDocument.CreateAttribute("Date");
                    XmlAttribute aXmlAttribute_File_Name = theXmlDocument.CreateAttribute("Name");
                    XmlAttribute aXmlAttribute_File_Size = theXmlDocument.CreateAttribute("Size");
                    XmlAttribute aXmlAttribute_File_Hash = theXmlDocument.CreateAttribute("Hash");
                    aXmlNode_File.Attributes.Append(aXmlAttribute_File_Id);
                    aXmlNode_File.Attributes.Append(aXmlAttribute_File_Date);
                    aXmlNode_File.Attributes.Append(aXmlAttribute_File_Name);
                    aXmlNode_File.Attributes.Append(aXmlAttribute_File_Size);
                    aXmlNode_File.Attributes.Append(aXmlAttribute_File_Hash);

                    // Preparo il Nodo Corrente
                    theXmlNodeEntity = theXmlDocument.CreateElement("Entity");

                    XmlAttribute aXmlAttribute_Summary = theXmlDocument.CreateAttribute("Summary");
                    aXmlAttribute_Summary.Value = aRecordSummary;
                    theXmlNodeEntity.Attributes.Append(aXmlAttribute_Summary);

                    XmlAttribute aXmlAttribute_Id = theXmlDocument.CreateAttribute("Id");
                    // Ids are upper-cased everywhere in the output so that references and
                    // file-list keys compare consistently.
                    aXmlAttribute_Id.Value = aBoundEntity.ID_RGD.ToString().ToUpper();
                    theXmlNodeEntity.Attributes.Append(aXmlAttribute_Id);

                    XmlAttribute aXmlAttribute_ModelNumber = theXmlDocument.CreateAttribute("ModelNumber");
                    // The model number is written as stored, without the upper-casing applied to
                    // ids.
                    aXmlAttribute_ModelNumber.Value = aBoundEntity.BindingFigures.ModelNumber.ToString();
                    theXmlNodeEntity.Attributes.Append(aXmlAttribute_ModelNumber);

                    XmlAttribute aXmlAttribute_Name = theXmlDocument.CreateAttribute("Name");
                    // The map node must carry Name and ReferenceLevel attributes. A missing one
                    // throws and fails the export. PreserveMasterRecord is optional and copied
                    // only when present.
                    aXmlAttribute_Name.Value = (theMapXmlNode.Attributes["Name"].Value);
                    theXmlNodeEntity.Attributes.Append(aXmlAttribute_Name);

                    XmlAttribute aXmlAttribute_ReferenceLevel = theXmlDocument.CreateAttribute("ReferenceLevel");
                    // ReferenceLevel is copied as text without checking its value. In nested calls
                    // the map node is the ChildEntities or ParentEntities entry, so those entries
                    // must carry Name and ReferenceLevel too.
                    aXmlAttribute_ReferenceLevel.Value = theMapXmlNode.Attributes["ReferenceLevel"].Value.ToString();
                    theXmlNodeEntity.Attributes.Append(aXmlAttribute_ReferenceLevel);

                    // PreserveMasterRecord is copied only when the map node has it. Otherwise the
                    // output attribute is absent, not empty.
                    if (theMapXmlNode.Attributes["PreserveMasterRecord"] != null)
                    {
                        XmlAttribute aXmlAttribute_PreserveMasterRecord = theXmlDocument.CreateAttribute("PreserveMasterRecord");
                        aXmlAttribute_PreserveMasterRecord.Value = (theMapXmlNode.Attributes["PreserveMasterRecord"].Value);
                        theXmlNodeEntity.Attributes.Append(aXmlAttribute_PreserveMasterRecord);
                    }

                    // INFORMAZIONI GENERALI
                    XmlNode aXmlNode_Info = theXmlDocument.CreateElement("Info");
                    // Info is appended before any other child, so it is always the first child of
                    // Entity.
                    theXmlNodeEntity.AppendChild(aXmlNode_Info);

                    XmlNode aXmlNode_RegistrationData = theXmlDocument.CreateElement("RegistrationData");
                    // REGDATA_DTR must hold a value, because .Value throws on null.
                    aXmlNode_RegistrationData.InnerText = this.REGDATA_DTR.Value.ToString("s");
                    aXmlNode_Info.AppendChild(aXmlNode_RegistrationData);

                    XmlNode aXmlNode_StatoNativo = theXmlDocument.CreateElement("StatoNativo");
                    // A null native state gives an empty StatoNativo element. The element itself
                    // is always written, as is CausaleCancellazione below.
                    aXmlNode_StatoNativo.InnerText = (this.STNATIVO_TXC == null ? "" : this.STNATIVO_TXC);
                    aXmlNode_Info.AppendChild(aXmlNode_StatoNativo);

                    XmlNode aXmlNode_CausaleCancellazione = theXmlDocument.CreateElement("CausaleCancellazione");
                    aXmlNode_CausaleCancellazione.InnerText = (this.CAUSCANC_TXG == null ? "" : this.CAUSCANC_TXG);
                    aXmlNode_Info.AppendChild(aXmlNode_CausaleCancellazione);

                    // SICUREZZA
                    if (thePLCY.SECURITY_SNG)
                    {
                        XmlNode aXmlNode_Security = theXmlDocument.CreateElement("Security");
                        aXmlNode_Info.AppendChild(aXmlNode_Security);

                        XmlNode aXmlNode_Security_Owner = theXmlDocument.CreateElement("Owner");
                        aXmlNode_Security.AppendChild(aXmlNode_Security_Owner);

                        XmlNode aXmlNode_Security_Owner_Info = aXmlNode_Ref.Clone();
                        aXmlNode_Security_Owner_Info.Attributes["Id"].Value = aUSER.ID_RGD.ToString().ToUpper();
                        // The model number and name are fixed strings here rather than read from
                        // the USER entity. The same pair is used for the log and transition
                        // owners. Appointees and field values instead take the model number from
                        // the resolved entity.
                        aXmlNode_Security_Owner_Info.Attributes["ModelNumber"].Value = "MSTSYS-PRJ-ERP-SEC-USER";
                        aXmlNode_Security_Owner_Info.Attributes["Name"].Value = "Utente";
                        aXmlNode_Security_Owner_Info.Attributes["Summary"].Value = aOwnerSummary;
                        aXmlNode_Security_Owner.AppendChild(aXmlNode_Security_Owner_Info);

                        if (aDataTable_RCOW.Rows.Count > 0)
                        {
                            foreach (DataRow aDataRow_RCOW in aDataTable_RCOW.Rows)
                            {
                                // Each row is loaded into a fresh RCOW. Its USERID_UID and
                                // GRUPID_UID decide which kind of co-owner is read.
                                aRCOW = new RCOW();
                                aRCOW.LoadFromDataRow(aDataRow_RCOW);

                                Em.USER aUSER_COW = null;
                                Em.GRUP aGRUP_COW = null;

                                // aUSER_COW and aGRUP_COW stay null and the summary stays empty
                                // unless one of the branches below reads an entity. At most one of
                                // the two is set for a row.
                                string aOwnerSummary_COW = "";

                                // A co-owner row is either a user or a group, and the user takes
                                // precedence. If both ids are null, the CoOwner is still written
                                // with an empty reference.
                                if (aRCOW.USERID_UID != null)
                                {
                                    aUSER_COW = new Em.USER();
                                    aUSER_COW.ID_RGD = aRCOW.USERID_UID;
                                    if (!aUSER_COW.Read(theSqlTransaction, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }

                                    if (!aUSER_COW.GetSummary(theSqlTransaction, out aOwnerSummary_COW, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                                else
                                {
                                    if (aRCOW.GRUPID_UID != null)
                                    {
                                        aGRUP_COW = new Em.GRUP();
                                        aGRUP_COW.ID_RGD = aRCOW.GRUPID_UID;
                                        if (!aGRUP_COW.Read(theSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        if (!aGRUP_COW.GetSummary(theSqlTransaction, out aOwnerSummary_COW, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                }

                                // CoOwner carries the co-owner row's own id, while the nested
                                // reference carries the id of the user or group. They are separate
                                // values.
                                XmlNode aXmlNode_Security_CoOwner = theXmlDocument.CreateElement("CoOwner");
                                aXmlNode_Security.AppendChild(aXmlNode_Security_CoOwner);

                                XmlAttribute aXmlAttribute_CoOwnerId = theXmlDocument.CreateAttribute("Id");
                                aXmlAttribute_CoOwnerId.Value = (aRCOW.ID_RGD.ToUpper());
                                aXmlNode_Security_CoOwner.Attributes.Append(aXmlAttribute_CoOwnerId);

                                XmlNode aXmlNode_Security_CoOwner_Info = aXmlNode_Ref.Clone();

                                if (aUSER_COW != null)
                                {
                                    aXmlNode_Security_CoOwner_Info.Attributes["Id"].Value = aUSER_COW.ID_RGD.ToString().ToUpper();
                                    aXmlNode_Security_CoOwner_Info.Attributes["ModelNumber"].Value = "MSTSYS-PRJ-ERP-SEC-USER";
                                    aXmlNode_Security_CoOwner_Info.Attributes["Name"].Value = "Utente";
                                    aXmlNode_Security_CoOwner_Info.Attributes["Summary"].Value = aOwnerSummary_COW;
                                }
                                else
                                {
                                    if (aGRUP_COW != null)
                                    {
                                        aXmlNode_Security_CoOwner_Info.Attributes["Id"].Value = aGRUP_COW.ID_RGD.ToString().ToUpper();
                                        aXmlNode_Security_CoOwner_Info.Attributes["ModelNumber"].Value = "MSTSYS-PRJ-ERP-SEC-GRUP";
                                        aXmlNode_Security_CoOwner_Info.Attributes["Name"].Value = "Gruppo";
                                        aXmlNode_Security_CoOwner_Info.Attributes["Summary"].Value = aOwnerSummary_COW;
                                    }
                                }

                                aXmlNode_Security_CoOwner.AppendChild(aXmlNode_Security_CoOwner_Info);
                            }
                        }
                    }

                    // LOG
                    if (thePLCY.LOG_SNG && aDataTable_RLOG.Rows.Count > 0)
                    {
                        XmlNode aXmlNode_Log = theXmlDocument.CreateElement("Logs");
                        aXmlNode_Info.AppendChild(aXmlNode_Log);

                        // DataTable.Select with an empty filter returns every row, here sorted by
                        // DATA_____DTR ascending. Log elements therefore come out oldest first,
                        // and the table's own row order is left unchanged.
                        foreach (DataRow aDataRow in aDataTable_RLOG.Select("", "DATA_____DTR ASC"))
                        {
                            aRLOG = new RLOG();
                            aRLOG.LoadFromDataRow(aDataRow);

                            Em.USER aUSER_LOG = new Em.USER();
                            // Every log row must name a user, because its Read failure aborts the
                            // export.
                            aUSER_LOG.ID_RGD = aRLOG.USERID_UID;
                            if (!aUSER_LOG.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            string aOwnerSummary_LOG = "";
                            if (!aUSER_LOG.GetSummary(theSqlTransaction, out aOwnerSummary_LOG, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // The account is read only when the log row names one. A failed read
                            // of a named account fails the export.
                            Fc.ACCN aACCN_LOG = null;

                            if (aRLOG.IDACCN_UID != null)
                            {
                                aACCN_LOG = new Fc.ACCN();
                                aACCN_LOG.ID_RGD = aRLOG.IDACCN_UID;
                                if (!aACCN_LOG.Read(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }

                            DateTime? aDateTime_RLOG = aRLOG.DATA_DTR;

                            XmlNode aXmlNode_Logs_Info = theXmlDocument.CreateElement("Log");

                            XmlAttribute aXmlAttribute_LogId = theXmlDocument.CreateAttribute("Id");
                            // The Log Id is the log row's own id, upper-cased like every other id
                            // in the output.
                            aXmlAttribute_LogId.Value = (aRLOG.ID_RGD.ToUpper());
                            aXmlNode_Logs_Info.Attributes.Append(aXmlAttribute_LogId);

                            XmlAttribute aXmlAttribute_LogRegistrationData = theXmlDocument.CreateAttribute("RegistrationData");
                            // DATA_DTR must hold a value for every log row.
                            aXmlAttribute_LogRegistrationData.Value = aDateTime_RLOG.Value.ToString("s");
                            aXmlNode_Logs_Info.Attributes.Append(aXmlAttribute_LogRegistrationData);

                            XmlAttribute aXmlAttribute_LogType = theXmlDocument.CreateAttribute("Type");
                            // TIPO_TXG is converted with ToString, so it must be non-null for
                            // every log row.
                            aXmlAttribute_LogType.Value = aRLOG.TIPO_TXG.ToString();
                            aXmlNode_Logs_Info.Attributes.Append(aXmlAttribute_LogType);

                            XmlAttribute aXmlAttribute_LogStatoNativo = theXmlDocument.CreateAttribute("StatoNativo");
                            aXmlAttribute_LogStatoNativo.Value = (aRLOG.STNATIVO_TXC == null ? "" : aRLOG.STNATIVO_TXC);
                            aXmlNode_Logs_Info.Attributes.Append(aXmlAttribute_LogStatoNativo);

                            // AccountCMS appears only for logs linked to an account.
                            if (aACCN_LOG != null)
                            {
                                XmlNode aXmlNode_CMSAccount = theXmlDocument.CreateElement("AccountCMS");
                                aXmlNode_Logs_Info.AppendChild(aXmlNode_CMSAccount);

                                XmlAttribute aXmlAttribute_CMSAccountId = theXmlDocument.CreateAttribute("Id");
                                aXmlAttribute_CMSAccountId.Value = (aACCN_LOG.ID_RGD.ToUpper());
                                aXmlNode_CMSAccount.Attributes.Append(aXmlAttribute_CMSAccountId);
                            }

                            // Each log carries its own Owner reference for the user on the log
                            // row. It uses the same fixed user model number and name as the record
                            // owner.
                            XmlNode aXmlNode_Logs_Info_Owner = theXmlDocument.CreateElement("Owner");
                            aXmlNode_Logs_Info.AppendChild(aXmlNode_Logs_Info_Owner);

                            XmlNode aXmlNode_Logs_Info_Owner_Info = aXmlNode_Ref.Clone();
                            aXmlNode_Logs_Info_Owner_Info.Attributes["Id"].Value = aUSER_LOG.ID_RGD.ToString().ToUpper();
                            aXmlNode_Logs_Info_Owner_Info.Attributes["ModelNumber"].Value = "MSTSYS-PRJ-ERP-SEC-USER";
                            aXmlNode_Logs_Info_Owner_Info.Attributes["Name"].Value = "Utente";
                            aXmlNode_Logs_Info_Owner_Info.Attributes["Summary"].Value = aOwnerSummary_LOG;
                            aXmlNode_Logs_Info_Owner.AppendChild(aXmlNode_Logs_Info_Owner_Info);

                            // The Log element is appended only after its attributes and children
                            // are set, so Log elements follow the sorted row order.
                            aXmlNode_Log.AppendChild(aXmlNode_Logs_Info);
                        }
                    }

                    // WORKFLOW
                    if (thePLCY.WORKFLOW_SNG && aTHRD != null)
                    {
                        XmlNode aXmlNode_Workflow = theXmlDocument.CreateElement("Workflow");
                        aXmlNode_Info.AppendChild(aXmlNode_Workflow);

                        XmlNode aXmlNode_Thread = theXmlDocument.CreateElement("Thread");
                        aXmlNode_Workflow.AppendChild(aXmlNode_Thread);

                        XmlAttribute aXmlAttribute_ThreadId = theXmlDocument.CreateAttribute("Id");
                        // ID_RGD is upper-cased directly, so it must be non-null. NOME_TXG must
                        // likewise be non-null for the Name attribute.
                        aXmlAttribute_ThreadId.Value = aTHRD.ID_RGD.ToUpper();
                        aXmlNode_Thread.Attributes.Append(aXmlAttribute_ThreadId);

                        XmlAttribute aXmlAttribute_ThreadName = theXmlDocument.CreateAttribute("Name");
                        aXmlAttribute_ThreadName.Value = aTHRD.NOME_TXG.ToString();
                        aXmlNode_Thread.Attributes.Append(aXmlAttribute_ThreadName);

                        if (aSREC_START != null)
                        {
                            XmlNode aXmlNode_Thread_Start = theXmlDocument.CreateElement("RecordStateCreator");
                            aXmlNode_Thread.AppendChild(aXmlNode_Thread_Start);

                            XmlNode aXmlNode_Thread_Start_Info = aXmlNode_Ref.Clone();
                            // RecordStateCreator and RecordStateLast take their model numbers from
                            // each SREC's BindingFigures. Their summaries come from the GetSummary
                            // calls made when the thread was read.
                            aXmlNode_Thread_Start_Info.Attributes["Id"].Value = aSREC_START.ID_RGD.ToString().ToUpper();
                            aXmlNode_Thread_Start_Info.Attributes["ModelNumber"].Value = aSREC_START.BindingFigures.ModelNumber.ToString();
                            aXmlNode_Thread_Start_Info.Attributes["Name"].Value = "Stato del Record creatore del Thread";
                            aXmlNode_Thread_Start_Info.Attributes["Summary"].Value = aStatoNativo_START;
                            aXmlNode_Thread_Start.AppendChild(aXmlNode_Thread_Start_Info);
                        }

                        if (aSREC_LAST != null)
                        {
                            XmlNode aXmlNode_Thread_Last = theXmlDocument.CreateElement("RecordStateLast");
                            aXmlNode_Thread.AppendChild(aXmlNode_Thread_Last);

                            XmlNode aXmlNode_Thread_Last_Info = aXmlNode_Ref.Clone();
                            aXmlNode_Thread_Last_Info.Attributes["Id"].Value = aSREC_LAST.ID_RGD.ToString().ToUpper();
                            aXmlNode_Thread_Last_Info.Attributes["ModelNumber"].Value = aSREC_LAST.BindingFigures.ModelNumber.ToString();
                            aXmlNode_Thread_Last_Info.Attributes["Name"].Value = "Ultimo Stato del Record del Thread";
                            aXmlNode_Thread_Last_Info.Attributes["Summary"].Value = aStatoNativo_LAST;
                            aXmlNode_Thread_Last.AppendChild(aXmlNode_Thread_Last_Info);
                        }

                        if (aListTHRD_PRMT != null)
                        {
                            foreach (Fs.PRMT aPRMT in aListTHRD_PRMT)
                            {
                                // For each act, the procedure is read by IDPRCD_UID and
                                // summarised. A failed read or summary of any procedure fails the
                                // export.
                                Fs.PRCD aPRCD = new Fs.PRCD();
                                aPRCD.ID_RGD = aPRMT.IDPRCD_UID;
                                if (!aPRCD.Read(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                string aProcessSummary = "";
                                if (!aPRCD.GetSummary(theSqlTransaction, out aProcessSummary, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                XmlNode aXmlNode_Thread_ManagementAct = theXmlDocument.CreateElement("ManagementAct");
                                aXmlNode_Thread.AppendChild(aXmlNode_Thread_ManagementAct);

                                XmlAttribute aXmlAttribute_ManagementActId = theXmlDocument.CreateAttribute("Id");
                                // ManagementAct carries the PRMT row's id, while its nested
                                // reference describes the procedure, so one procedure can appear
                                // under several acts.
                                aXmlAttribute_ManagementActId.Value = aPRMT.ID_RGD.ToUpper();
                                aXmlNode_Thread_ManagementAct.Attributes.Append(aXmlAttribute_ManagementActId);

                                XmlNode aXmlNode_Thread_ManagementAct_Info = aXmlNode_Ref.Clone();
                                aXmlNode_Thread_ManagementAct_Info.Attributes["Id"].Value = aPRCD.ID_RGD.ToString().ToUpper();
                                aXmlNode_Thread_ManagementAct_Info.Attributes["ModelNumber"].Value = aPRCD.BindingFigures.ModelNumber.ToString();
                                aXmlNode_Thread_ManagementAct_Info.Attributes["Name"].Value = "Procedimento";
                                aXmlNode_Thread_ManagementAct_Info.Attributes["Summary"].Value = aProcessSummary;
                                aXmlNode_Thread_ManagementAct.AppendChild(aXmlNode_Thread_ManagementAct_Info);
                            }
                        }

                        // Transitions is appended to Workflow, beside Thread rather than inside
                        // it, and only when at least one transition row exists.
                        if (aDataTable_SREC.Rows.Count > 0)
                        {
                            XmlNode aXmlNode_Thread_Transitions = theXmlDocument.CreateElement("Transitions");
                            aXmlNode_Workflow.AppendChild(aXmlNode_Thread_Transitions);
                            // Transitions are ordered by registration date, ascending.
                            foreach (DataRow aDataRow_SREC in aDataTable_SREC.Select("", "REGDATA__DTR ASC"))
                            {
                                // Each sorted row is loaded into a fresh SREC. The states, owner
                                // and appointee are then read from its ids.
                                aSREC_TRA = new Fs.SREC();
                                aSREC_TRA.LoadFromDataRow(aDataRow_SREC);

                                Em.USER aUSER_TRA = new Em.USER();
                                // The transition's owner is read from the SREC's OWNER_OWN and
                                // must exist, since a failed read aborts the export.
                                aUSER_TRA.ID_RGD = aSREC_TRA.OWNER_OWN;
                                if (!aUSER_TRA.Read(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                string aUserSummary_TRA = "";
                                if (!aUSER_TRA.GetSummary(theSqlTransaction, out aUserSummary_TRA, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // The origin-state summary stays empty and aSTTO_AFTER_TRA stays
                                // null when IDSTTOPR_UID is null. aSTTO_AFTER_TRA holds the state
                                // read from IDSTTOPR_UID and is written as OriginState below.
                                string aStatoNativo_STTOPR_TRA = "";
                                Fs.STTO aSTTO_AFTER_TRA = null;

                                // The origin state is optional, since the first transition has
                                // none. The destination state IDSTTO_UID is required.
                                if (aSREC_TRA.IDSTTOPR_UID != null)
                                {
                                    aSTTO_AFTER_TRA = new Fs.STTO();
                                    aSTTO_AFTER_TRA.ID_RGD = aSREC_TRA.IDSTTOPR_UID;
                                    if (!aSTTO_AFTER_TRA.Read(theSqlTransaction, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }

                                    if (!aSTTO_AFTER_TRA.GetSummary(theSqlTransaction, out aStatoNativo_STTOPR_TRA, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }

                                // The destination state is read from IDSTTO_UID. Unlike the
                                // origin, it has no null check, so every transition row must name
                                // one.
                                Fs.STTO aSTTO_AT_TRA = new Fs.STTO();
                                aSTTO_AT_TRA.ID_RGD = aSREC_TRA.IDSTTO_UID;
                                if (!aSTTO_AT_TRA.Read(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                string aStatoNativo_STTO_TRA = "";
                                if (!aSTTO_AT_TRA.GetSummary(theSqlTransaction, out aStatoNativo_STTO_TRA, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // At most one of these three ends up non-null. Which one decides
                                // the Appointee's Name label and whether role attributes are
                                // added.
                                Em.UFFC aUFFC_TO_TRA = null;
                                Em.GRUP aGRUP_TO_TRA = null;
                                Em.USER aUSER_TO_TRA = null;

                                // At most one appointee is resolved, with precedence office, then
                                // group, then user.
                                if (aSREC_TRA.IDUFFINC_UID != null || aSREC_TRA.IDGRUINC_UID != null || aSREC_TRA.IDUSEINC_UID != null)
                                {
                                    // Only the chosen appointee is read here. Its summary is
                                    // fetched later, when the Appointee element is built.
                                    if (aSREC_TRA.IDUFFINC_UID != null)
                                    {
                                        aUFFC_TO_TRA = new Em.UFFC();
                                        aUFFC_TO_TRA.ID_RGD = aSREC_TRA.IDUFFINC_UID;
                                        if (!aUFFC_TO_TRA.Read(theSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                    else
                                    {
                                        if (aSREC_TRA.IDGRUINC_UID != null)
                                        {
                                            aGRUP_TO_TRA = new Em.GRUP();
                                            aGRUP_TO_TRA.ID_RGD = aSREC_TRA.IDGRUINC_UID;
                                            if (!aGRUP_TO_TRA.Read(theSqlTransaction, out theErrorMessage))
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }
                                        }
                                        else
                                        {
                                            if (aSREC_TRA.IDUSEINC_UID != null)
                                            {
                                                aUSER_TO_TRA = new Em.USER();
                                                aUSER_TO_TRA.ID_RGD = aSREC_TRA.IDUSEINC_UID;
                                                if (!aUSER_TO_TRA.Read(theSqlTransaction, out theErrorMessage))
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }
                                            }
                                        }
                                    }
                                }

                                // REGDATA_DTR must hold a value for every transition row, since
                                // .Value is taken when the RegistrationData attribute is set.
                                DateTime? aDateTime_SREC = aSREC_TRA.REGDATA_DTR;

                                // The two ordinals are written as plain integers, without checks.
                                Int64 aOrdinal1 = aSREC_TRA.ORDINAL1_ING;
                                Int64 aOrdinal2 = aSREC_TRA.ORDINAL2_ING;

                                XmlNode aXmlNode_Thread_Transitions_Info = theXmlDocument.CreateElement("Transition");

                                XmlAttribute aXmlAttribute_TransitionId = theXmlDocument.CreateAttribute("Id");
                                aXmlAttribute_TransitionId.Value = aSREC_TRA.ID_RGD.ToUpper();
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_TransitionId);

                                XmlAttribute aXmlAttribute_TransitionRegistrationData = theXmlDocument.CreateAttribute("RegistrationData");
                                aXmlAttribute_TransitionRegistrationData.Value = aDateTime_SREC.Value.ToString("s");
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_TransitionRegistrationData);

                                XmlAttribute aXmlAttribute_TransitionNote = theXmlDocument.CreateAttribute("Note");
                                // Null notes and alert messages become empty attributes, so Note
                                // and MessageAlert are always present on a Transition.
                                aXmlAttribute_TransitionNote.Value = (aSREC_TRA.NOTE_TXX == null ? "" : aSREC_TRA.NOTE_TXX);
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_TransitionNote);

                                XmlAttribute aXmlAttribute_TransitionMessageAlert = theXmlDocument.CreateAttribute("MessageAlert");
                                aXmlAttribute_TransitionMessageAlert.Value = (aSREC_TRA.MESALERT_TXX == null ? "" : aSREC_TRA.MESALERT_TXX);
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_TransitionMessageAlert);

                                XmlAttribute aXmlAttribute_OrdinalOne = theXmlDocument.CreateAttribute("OrdinalOne");
                                aXmlAttribute_OrdinalOne.Value = aOrdinal1.ToString();
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_OrdinalOne);

                                XmlAttribute aXmlAttribute_OrdinalTwo = theXmlDocument.CreateAttribute("OrdinalTwo");
                                aXmlAttribute_OrdinalTwo.Value = aOrdinal2.ToString();
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_OrdinalTwo);

                                XmlAttribute aXmlAttribute_FirstPassThread = theXmlDocument.CreateAttribute("FirstPassThread");
                                // Flags are written explicitly as lower-case true or false,
                                // matching the form used for the other booleans in the output.
                                aXmlAttribute_FirstPassThread.Value = (aSREC_TRA.FIRSTSTT_SNG ? "true" : "false");
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_FirstPassThread);

                                XmlAttribute aXmlAttribute_LastPassThread = theXmlDocument.CreateAttribute("LastPassThread");
                                aXmlAttribute_LastPassThread.Value = (aSREC_TRA.LASTSTT_SNG ? "true" : "false");
                                aXmlNode_Thread_Transitions_Info.Attributes.Append(aXmlAttribute_LastPassThread);

                                // The owner reference here uses the fixed user model number and
                                // name, as for the record owner and the log owners.
                                XmlNode aXmlNode_Owner = theXmlDocument.CreateElement("Owner");
                                aXmlNode_Thread_Transitions_Info.AppendChild(aXmlNode_Owner);

                                XmlNode aXmlNode_Owner_Info = aXmlNode_Ref.Clone();
                                aXmlNode_Owner_Info.Attributes["Id"].Value = aUSER_TRA.ID_RGD.ToString().ToUpper();
                                aXmlNode_Owner_Info.Attributes["ModelNumber"].Value = "MSTSYS-PRJ-ERP-SEC-USER";
                                aXmlNode_Owner_Info.Attributes["Name"].Value = "Utente";
                                aXmlNode_Owner_Info.Attributes["Summary"].Value = aUserSummary_TRA;
                                aXmlNode_Owner.AppendChild(aXmlNode_Owner_Info);

                                // The OriginState element is created for every row but attached
                                // only in the branch below. When it is not attached, it is simply
                                // dropped.
                                XmlNode aXmlNode_StateBefore = theXmlDocument.CreateElement("OriginState");
                                // OriginState is attached only when an origin state exists, so the
                                // element is absent on the first transition.
                                if (aSTTO_AFTER_TRA != null)
                                {
                                    aXmlNode_Thread_Transitions_Info.AppendChild(aXmlNode_StateBefore);

                                    XmlNode aXmlNode_StateBefore_Info = aXmlNode_Ref.Clone();
                                    aXmlNode_StateBefore_Info.Attributes["Id"].Value = aSTTO_AFTER_TRA.ID_RGD.ToString().ToUpper();
                                    aXmlNode_StateBefore_Info.Attributes["ModelNumber"].Value = aSTTO_AFTER_TRA.BindingFigures.ModelNumber.ToString();
                                    aXmlNode_StateBefore_Info.Attributes["Name"].Value = "Stato di Provenienza";
                                    aXmlNode_StateBefore_Info.Attributes["Summary"].Value = aStatoNativo_STTOPR_TRA;
                                    aXmlNode_StateBefore.AppendChild(aXmlNode_StateBefore_Info);
                                }

                                XmlNode aXmlNode_StateCurrent = theXmlDocument.CreateElement("DestinationState");
                                // DestinationState is always attached, since the destination state
                                // is read for every row.
                                aXmlNode_Thread_Transitions_Info.AppendChild(aXmlNode_StateCurrent);

                                XmlNode aXmlNode_StateCurrent_Info = aXmlNode_Ref.Clone();
                                aXmlNode_StateCurrent_Info.Attributes["Id"].Value = aSTTO_AT_TRA.ID_RGD.ToString().ToUpper();
                                aXmlNode_StateCurrent_Info.Attributes["ModelNumber"].Value = aSTTO_AT_TRA.BindingFigures.ModelNumber.ToString();
                                aXmlNode_StateCurrent_Info.Attributes["Name"].Value = "Stato di Destinazione";
                                aXmlNode_StateCurrent_Info.Attributes["Summary"].Value = aStatoNativo_STTO_TRA;
                                aXmlNode_StateCurrent.AppendChild(aXmlNode_StateCurrent_Info);

                                // Appointee is written only when one of the three reads above
                                // produced an entity, so a transition without an appointee has no
                                // Appointee element.
                                if (aUFFC_TO_TRA != null || aGRUP_TO_TRA != null || aUSER_TO_TRA != null)
                                {
                                    XmlNode aXmlNode_TO = theXmlDocument.CreateElement("Appointee");
                                    aXmlNode_Thread_Transitions_Info.AppendChild(aXmlNode_TO);

                                    // Only one branch fills the clone. The summary for that kind
                                    // of appointee is fetched here, and a failure to summarise
                                    // fails the export.
                                    XmlNode aXmlNode_TO_Info = aXmlNode_Ref.Clone();

                                    if (aUFFC_TO_TRA != null)
                                    {
                                        string aStatoNativo_UFFC = "";
                                        if (!aUFFC_TO_TRA.GetSummary(theSqlTransaction, out aStatoNativo_UFFC, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        aXmlNode_TO_Info.Attributes["Id"].Value = aUFFC_TO_TRA.ID_RGD.ToString().ToUpper();
                                        // The appointee's model number is upper-cased here, unlike
                                        // the other references, which use it as stored.
                                        aXmlNode_TO_Info.Attributes["ModelNumber"].Value = aUFFC_TO_TRA.BindingFigures.ModelNumber.ToUpper();
                                        aXmlNode_TO_Info.Attributes["Name"].Value = "Ufficio Incaricato";
                                        aXmlNode_TO_Info.Attributes["Summary"].Value = aStatoNativo_UFFC;

                                        // The role applies only to an office appointee. Codes
                                        // other than DIR, PRT and COM get a RoleCode with an empty
                                        // RoleInfo.
                                        if (aSREC_TRA.INCRUOLO_TXC != null)
                                        {
                                            string aLongRole = "";

                                            // The switch compares the stored code before any
                                            // upper-casing. For example, INCRUOLO_TXC = "COM"
                                            // gives RoleInfo "Componente", while "com" matches no
                                            // case and gives RoleCode "COM" with an empty
                                            // RoleInfo.
                                            switch (aSREC_TRA.INCRUOLO_TXC)
                                            {
                                                case "DIR":
                                                    aLongRole = "Direttore";
                                                    break;

                                                case "PRT":
                                                    aLongRole = "Pro Tempore";
                                                    break;

                                                case "COM":
                                                    aLongRole = "Componente";
                                                    break;
                                            }

                                            // RoleCode and RoleInfo are set on the Appointee
                                            // element itself, not on its nested reference.
                                            XmlAttribute aXmlAttribute_FOR_CodeRole = theXmlDocument.CreateAttribute("RoleCode");
                                            aXmlAttribute_FOR_CodeRole.Value = aSREC_TRA.INCRUOLO_TXC.ToUpper();
                                            aXmlNode_TO.Attributes.Append(aXmlAttribute_FOR_CodeRole);

                                            XmlAttribute aXmlAttribute_FOR_InfoRole = theXmlDocument.CreateAttribute("RoleInfo");
                                            aXmlAttribute_FOR_InfoRole.Value = aLongRole;
                                            aXmlNode_TO.Attributes.Append(aXmlAttribute_FOR_InfoRole);
                                        }
                                    }
                                    else
                                    {
                                        if (aGRUP_TO_TRA != null)
                                        {
                                            string aStatoNativo_GRUP = "";
                                            if (!aGRUP_TO_TRA.GetSummary(theSqlTransaction, out aStatoNativo_GRUP, out theErrorMessage))
                                            {
                                                throw new ErrorMessageException(theErrorMessage);
                                            }

                                            aXmlNode_TO_Info.Attributes["Id"].Value = aGRUP_TO_TRA.ID_RGD.ToString().ToUpper();
                                            // Group and user appointees also upper-case their
                                            // model number, like the office appointee.
                                            aXmlNode_TO_Info.Attributes["ModelNumber"].Value = aGRUP_TO_TRA.BindingFigures.ModelNumber.ToUpper();
                                            aXmlNode_TO_Info.Attributes["Name"].Value = "Gruppo Incaricato";
                                            aXmlNode_TO_Info.Attributes["Summary"].Value = aStatoNativo_GRUP;
                                        }
                                        else
                                        {
                                            if (aUSER_TO_TRA != null)
                                            {
                                                string aStatoNativo_USER_FOR_TRA = "";
                                                if (!aUSER_TO_TRA.GetSummary(theSqlTransaction, out aStatoNativo_USER_FOR_TRA, out theErrorMessage))
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }

                                                aXmlNode_TO_Info.Attributes["Id"].Value = aUSER_TO_TRA.ID_RGD.ToString().ToUpper();
                                                aXmlNode_TO_Info.Attributes["ModelNumber"].Value = aUSER_TO_TRA.BindingFigures.ModelNumber.ToUpper();
                                                aXmlNode_TO_Info.Attributes["Name"].Value = "Utente Incaricato";
                                                aXmlNode_TO_Info.Attributes["Summary"].Value = aStatoNativo_USER_FOR_TRA;
                                            }
                                        }
                                    }

                                    aXmlNode_TO.AppendChild(aXmlNode_TO_Info);
                                }

                                // The Transition is appended only after all its children exist, so
                                // Transition elements follow the ascending date order of the
                                // Select.
                                aXmlNode_Thread_Transitions.AppendChild(aXmlNode_Thread_Transitions_Info);
                            }
                        }
                    }

                    // Scrittura dei Campi
                    // UniqueConstraints
                    List<UniqueConstraintAttribute> aConstraintPartNumbersList = aBoundEntity.BindingFigures.GetUniqueConstraints();

                    // A null or empty list writes no UniqueConstraint element.
                    if (aConstraintPartNumbersList != null && aConstraintPartNumbersList.Count > 0)
                    {
                        foreach (UniqueConstraintAttribute aUniqueConstraint in aConstraintPartNumbersList)
                        {
                            string aConstraintPartNumber = aUniqueConstraint.ConstraintPartNumber;
                            string aConstraintName = aUniqueConstraint.ConstraintName;

                            XmlNode aXmlNode_UniqueConstraint = theXmlDocument.CreateElement("UniqueConstraint");
                            theXmlNodeEntity.AppendChild(aXmlNode_UniqueConstraint);
                            XmlAttribute aXmlAttribute_ConstraintPartNumber = theXmlDocument.CreateAttribute("PartNumber");
                            aXmlAttribute_ConstraintPartNumber.Value = aConstraintPartNumber;
                            aXmlNode_UniqueConstraint.Attributes.Append(aXmlAttribute_ConstraintPartNumber);

                            XmlAttribute aXmlAttribute_ConstraintName = theXmlDocument.CreateAttribute("Name");
                            aXmlAttribute_ConstraintName.Value = aConstraintName;
                            aXmlNode_UniqueConstraint.Attributes.Append(aXmlAttribute_ConstraintName);
                        }
                    }

                    // Fields is always appended, even when the entity defines no fields, so it is
                    // present on every Entity.
                    XmlNode aXmlNode_Fields = theXmlDocument.CreateElement("Fields");
                    theXmlNodeEntity.AppendChild(aXmlNode_Fields);

                    // Each Field element holds, in order, its part number, any unique constraints,
                    // status binding and transitions, then the FieldBinding, the type-specific
                    // rule and the Value.
                    foreach (FieldBinding aFieldBinding in aBoundEntity.BindingFigures.FieldDefinitions)
                    {
                        // Fields are written in FieldDefinitions order. The field name keys every
                        // later lookup: part number, status binding, transitions, rule, parent
                        // binding and value.
                        string aFieldName = aFieldBinding.FieldName;
                        string aPartNumber = aBoundEntity.BindingFigures.GetPartNumber(aFieldName);

                        // FieldUniqueConstraints
                        List<FieldUniqueConstraint> aFieldUniqueConstraintsList = aBoundEntity.BindingFigures.GetFieldUniqueConstraints();

                        // FieldStatusBinding
                        FieldStatusBinding aFieldStatusBinding = null;
                        // The lookup runs twice. A null result leaves aFieldStatusBinding null,
                        // and the element is then skipped.
                        if ((aBoundEntity.BindingFigures.TELNEREXGetFieldStatusBinding(aFieldName)) != null)
                        {
                            aFieldStatusBinding = aBoundEntity.BindingFigures.TELNEREXGetFieldStatusBinding(aFieldName);
                        }

                        // FieldStatusTransition
                        List<FieldStatusTransition> aFieldStatusTransitionsList = aBoundEntity.BindingFigures.TELNEREXGetAllowedTransitionsByFieldName(aFieldName);

                        XmlNode aXmlNode_Fields_Info = theXmlDocument.CreateElement("Field");
                        aXmlNode_Fields.AppendChild(aXmlNode_Fields_Info);

                        // Definizione del PartNumber
                        XmlAttribute aXmlAttribute_Fields_Info_PartNumber = theXmlDocument.CreateAttribute("PartNumber");

                        aXmlAttribute_Fields_Info_PartNumber.Value = aPartNumber;

                        aXmlNode_Fields_Info.Attributes.Append(aXmlAttribute_Fields_Info_PartNumber);

                        // Definizione dell'eventuale FieldUniqueConstraint
                        if (aFieldUniqueConstraintsList != null && aFieldUniqueConstraintsList.Count > 0)
                        {
                            foreach (FieldUniqueConstraint aFieldUniqueConstraint in aFieldUniqueConstraintsList)
                            {
                                string aConstraintPartNumber = aFieldUniqueConstraint.ConstraintPartNumber;

                                XmlNode aXmlNode_FieldUniqueConstraint = theXmlDocument.CreateElement("FieldUniqueConstraint");
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_FieldUniqueConstraint);
                                XmlAttribute aXmlAttribute_Fields_Info_FieldUniqueConstraint_PartNumber = theXmlDocument.CreateAttribute("PartNumber");

                                aXmlAttribute_Fields_Info_FieldUniqueConstraint_PartNumber.Value = aConstraintPartNumber;

                                aXmlNode_FieldUniqueConstraint.Attributes.Append(aXmlAttribute_Fields_Info_FieldUniqueConstraint_PartNumber);
                            }
                        }

                        // Definizione dell'eventuale FieldStatusBinding
                        if (aFieldStatusBinding != null)
                        {
                            string aStatusName = aFieldStatusBinding.StatusName;
                            string aStatusCode = aFieldStatusBinding.StatusCode;

                            XmlNode aXmlNode_Fields_Info_FieldStatusBinding = theXmlDocument.CreateElement("FieldStatusBinding");
                            aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldStatusBinding);

                            XmlAttribute aXmlAttribute_Fields_Info_FieldStatusBinding_Name = theXmlDocument.CreateAttribute("StatusName");
                            aXmlAttribute_Fields_Info_FieldStatusBinding_Name.Value = aStatusName;
                            aXmlNode_Fields_Info_FieldStatusBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldStatusBinding_Name);

                            XmlAttribute aXmlAttribute_Fields_Info_FieldStatusBinding_Code = theXmlDocument.CreateAttribute("StatusCode");
                            aXmlAttribute_Fields_Info_FieldStatusBinding_Code.Value = aStatusCode;
                            aXmlNode_Fields_Info_FieldStatusBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldStatusBinding_Code);
                        }

                        // Definizione delle eventuali FieldStatusTransition
                        if (aFieldStatusTransitionsList != null && aFieldStatusTransitionsList.Count > 0)
                        {
                            foreach (FieldStatusTransition aFieldStatusTransition in aFieldStatusTransitionsList)
                            {
                                string aSourceStatusCode = aFieldStatusTransition.SourceStatusCode;
                                // SourceStatusPriority is converted with ToString, while the code
                                // and verb are used as they are.
                                string aSourceStatusPriority = aFieldStatusTransition.SourceStatusPriority.ToString();
                                string aVerb = aFieldStatusTransition.Verb;

                                XmlNode aXmlNode_Fields_Info_FieldStatusTransition = theXmlDocument.CreateElement("FieldStatusTransition");
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldStatusTransition);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldStatusTransition_SourceCode = theXmlDocument.CreateAttribute("SourceCode");
                                aXmlAttribute_Fields_Info_FieldStatusTransition_SourceCode.Value = aSourceStatusCode;
                                aXmlNode_Fields_Info_FieldStatusTransition.Attributes.Append(aXmlAttribute_Fields_Info_FieldStatusTransition_SourceCode);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldStatusTransition_SourcePriority = theXmlDocument.CreateAttribute("SourcePriority");
                                aXmlAttribute_Fields_Info_FieldStatusTransition_SourcePriority.Value = aSourceStatusPriority;
                                aXmlNode_Fields_Info_FieldStatusTransition.Attributes.Append(aXmlAttribute_Fields_Info_FieldStatusTransition_SourcePriority);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldStatusTransition_Verb = theXmlDocument.CreateAttribute("Verb");
                                aXmlAttribute_Fields_Info_FieldStatusTransition_Verb.Value = aVerb;
                                aXmlNode_Fields_Info_FieldStatusTransition.Attributes.Append(aXmlAttribute_Fields_Info_FieldStatusTransition_Verb);
                            }
                        }

                        // Definizione della Regola
                        XmlNode aXmlNode_Fields_Info_FieldBinding = theXmlDocument.CreateElement("FieldBinding");
                        // FieldBinding always follows any status elements and comes before the
                        // type-specific rule element, whatever the field type.
                        aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldBinding);

                        XmlAttribute aXmlAttribute_Fields_Info_FieldBinding_FieldName = theXmlDocument.CreateAttribute("FieldName");
                        aXmlAttribute_Fields_Info_FieldBinding_FieldName.Value = aFieldName;
                        aXmlNode_Fields_Info_FieldBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldBinding_FieldName);

                        XmlAttribute aXmlAttribute_Fields_Info_FieldBinding_SqlDefault = theXmlDocument.CreateAttribute("SqlDefault");
                        // A null SqlDefault becomes an empty attribute. IsUpdatable and
                        // IsUserEditable are written as lower-case true or false.
                        aXmlAttribute_Fields_Info_FieldBinding_SqlDefault.Value = (aFieldBinding.SqlDefault == null ? "" : aFieldBinding.SqlDefault);
                        aXmlNode_Fields_Info_FieldBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldBinding_SqlDefault);

                        XmlAttribute aXmlAttribute_Fields_Info_FieldBinding_IsUpdatable = theXmlDocument.CreateAttribute("IsUpdatable");
                        aXmlAttribute_Fields_Info_FieldBinding_IsUpdatable.Value = (aFieldBinding.IsUpdatable ? "true" : "false");
                        aXmlNode_Fields_Info_FieldBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldBinding_IsUpdatable);

                        XmlAttribute aXmlAttribute_Fields_Info_FieldBinding_IsUserEditable = theXmlDocument.CreateAttribute("IsUserEditable");
                        aXmlAttribute_Fields_Info_FieldBinding_IsUserEditable.Value = (aFieldBinding.IsUserEditable ? "true" : "false");
                        aXmlNode_Fields_Info_FieldBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldBinding_IsUserEditable);

                        XmlAttribute aXmlAttribute_Fields_Info_FieldBinding_FieldDescription = theXmlDocument.CreateAttribute("FieldDescription");
                        // FieldDescription must be non-null for every field, because ToString is
                        // called on it.
                        aXmlAttribute_Fields_Info_FieldBinding_FieldDescription.Value = aFieldBinding.FieldDescription.ToString();
                        aXmlNode_Fields_Info_FieldBinding.Attributes.Append(aXmlAttribute_Fields_Info_FieldBinding_FieldDescription);

                        FieldRule aFieldRule = aBoundEntity.BindingFigures.GetFieldRule(aFieldBinding.FieldName);
                        // GetFieldRule must return a rule for every field. The casts in each
                        // branch assume the rule's concrete class matches the base type.
                        TypeManager aTypeManager = new TypeManager(aFieldRule.RuleCode);
                        // A parent binding exists only for foreign-key fields. When it is null,
                        // aForeignModelNumber stays null, and the later checks test aParentBinding
                        // first so ToUpper is never called on it.
                        ParentBinding aParentBinding = aBoundEntity.BindingFigures.GetParentBinding(aFieldName);
                        string aForeignModelNumber = null;

                        if (aParentBinding != null)
                        {
                            // An instance is created only to read its model number. This is
                            // compared later against MSTSYS-PRJ-ERP-DMS-FPTR to recognise file
                            // pointer fields.
                            aForeignModelNumber = ((BoundEntity)Activator.CreateInstance(aParentBinding.ForeignKeyEntity)).BindingFigures.ModelNumber;
                        }

                        // One Value element is created per field, and each branch decides whether
                        // to attach it, so a field can end up with no Value child.
                        XmlNode aXmlNode_Fields_Info_Value = theXmlDocument.CreateElement("Value");

                        // The switch uses the type's full name, so nullable numeric or boolean
                        // types fall through. They get no rule element and no Value.
                        switch (aTypeManager.BaseType.ToString())
                        {
                            // All four integer and decimal types share FieldRuleNumeric. The cast
                            // to FieldRuleNumeric is repeated for each attribute.
                            case "System.Int64":
                            case "System.Int32":
                            case "System.Int16":
                            case "System.Decimal":
                                XmlNode aXmlNode_Fields_Info_FieldRuleNumeric = theXmlDocument.CreateElement("FieldRuleNumeric");
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldRuleNumeric);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleNumeric_RuleCode = theXmlDocument.CreateAttribute("RuleCode");
                                aXmlAttribute_Fields_Info_FieldRuleNumeric_RuleCode.Value = aFieldRule.RuleCode.ToString();
                                aXmlNode_Fields_Info_FieldRuleNumeric.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleNumeric_RuleCode);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleNumeric_InitialValue = theXmlDocument.CreateAttribute("InitialValue");
                                aXmlAttribute_Fields_Info_FieldRuleNumeric_InitialValue.Value = ((FieldRuleNumeric)aFieldRule).InitialValue.ToString();
                                aXmlNode_Fields_Info_FieldRuleNumeric.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleNumeric_InitialValue);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleNumeric_MinValue = theXmlDocument.CreateAttribute("MinValue");
                                aXmlAttribute_Fields_Info_FieldRuleNumeric_MinValue.Value = ((FieldRuleNumeric)aFieldRule).MinValue.ToString();
                                aXmlNode_Fields_Info_FieldRuleNumeric.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleNumeric_MinValue);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleNumeric_MaxValue = theXmlDocument.CreateAttribute("MaxValue");
                                aXmlAttribute_Fields_Info_FieldRuleNumeric_MaxValue.Value = ((FieldRuleNumeric)aFieldRule).MaxValue.ToString();
                                aXmlNode_Fields_Info_FieldRuleNumeric.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleNumeric_MaxValue);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleNumeric_SqlPrecision = theXmlDocument.CreateAttribute("SqlPrecision");
                                aXmlAttribute_Fields_Info_FieldRuleNumeric_SqlPrecision.Value = ((FieldRuleNumeric)aFieldRule).SqlPrecision.ToString();
                                aXmlNode_Fields_Info_FieldRuleNumeric.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleNumeric_SqlPrecision);

                                string aValue_Fields_Info_FieldRuleNumeric_Value = "";

                                // Convert.ToInt64 and the calls below turn a null field into 0, so
                                // a null numeric is written as "0" rather than being omitted.
                                if (aTypeManager.BaseType.ToString() == "System.Int64")
                                {
                                    // For example, a stored value of 42 becomes "42". A stored
                                    // value that cannot be converted throws, and a value out of
                                    // range for Int32 or Int16 throws OverflowException. Either
                                    // way the export fails.
                                    aValue_Fields_Info_FieldRuleNumeric_Value = Convert.ToInt64(aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName)).ToString();
                                }
                                else if (aTypeManager.BaseType.ToString() == "System.Int32")
                                {
                                    aValue_Fields_Info_FieldRuleNumeric_Value = Convert.ToInt32(aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName)).ToString();
                                }
                                else if (aTypeManager.BaseType.ToString() == "System.Int16")
                                {
                                    aValue_Fields_Info_FieldRuleNumeric_Value = Convert.ToInt16(aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName)).ToString();
                                }
                                else if (aTypeManager.BaseType.ToString() == "System.Decimal")
                                {
                                    // The format keeps exactly SqlPrecision decimals. With a
                                    // precision of 2 it becomes "0.00", and 3.456 is written
                                    // "3.46".
                                    aValue_Fields_Info_FieldRuleNumeric_Value = Convert.ToDecimal(aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName)).ToString("0." + "".PadRight(((FieldRuleNumeric)aFieldRule).SqlPrecision, '0'));
                                }

                                // The numeric Value is always attached, whatever the stored value
                                // was.
                                aXmlNode_Fields_Info_Value.InnerText = aValue_Fields_Info_FieldRuleNumeric_Value;
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                break;

                            // Plain and nullable DateTime fields both use FieldRuleDate, while the
                            // numeric and boolean cases list only their plain types.
                            case "System.DateTime":
                            case "System.Nullable`1[System.DateTime]":
                                XmlNode aXmlNode_Fields_Info_FieldRuleDate = theXmlDocument.CreateElement("FieldRuleDate");
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldRuleDate);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleDate_RuleCode = theXmlDocument.CreateAttribute("RuleCode");
                                aXmlAttribute_Fields_Info_FieldRuleDate_RuleCode.Value = (aFieldRule.RuleCode.ToString());
                                aXmlNode_Fields_Info_FieldRuleDate.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleDate_RuleCode);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleDate_InitialValue = theXmlDocument.CreateAttribute("InitialValue");
                                aXmlAttribute_Fields_Info_FieldRuleDate_InitialValue.Value = (((FieldRuleDate)aFieldRule).InitialValue.ToString());
                                aXmlNode_Fields_Info_FieldRuleDate.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleDate_InitialValue);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleDate_IsRequired = theXmlDocument.CreateAttribute("IsRequired");
                                // Boolean.ToString gives "True" or "False", so ToLower turns them
                                // into "true" and "false" for IsRequired, as it does for UseTime
                                // below.
                                aXmlAttribute_Fields_Info_FieldRuleDate_IsRequired.Value = (((FieldRuleDate)aFieldRule).IsRequired.ToString()).ToLower();
                                aXmlNode_Fields_Info_FieldRuleDate.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleDate_IsRequired);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleDate_MinDateTime = theXmlDocument.CreateAttribute("MinDateTime");
                                // The "s" format is sortable ISO 8601 without a time-zone
                                // designator, for example 2020-01-31T13:05:00.
                                aXmlAttribute_Fields_Info_FieldRuleDate_MinDateTime.Value = (((FieldRuleDate)aFieldRule).MinDateTime.ToString("s"));
                                aXmlNode_Fields_Info_FieldRuleDate.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleDate_MinDateTime);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleDate_MaxDateTime = theXmlDocument.CreateAttribute("MaxDateTime");
                                aXmlAttribute_Fields_Info_FieldRuleDate_MaxDateTime.Value = (((FieldRuleDate)aFieldRule).MaxDateTime.ToString("s"));
                                aXmlNode_Fields_Info_FieldRuleDate.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleDate_MaxDateTime);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleDate_UseTime = theXmlDocument.CreateAttribute("UseTime");
                                aXmlAttribute_Fields_Info_FieldRuleDate_UseTime.Value = (((FieldRuleDate)aFieldRule).UseTime.ToString()).ToLower();
                                aXmlNode_Fields_Info_FieldRuleDate.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleDate_UseTime);

                                string aValue_Fields_Info_FieldRuleDate_Value = "";

                                // GetFieldValue is called twice, once to test for null and once to
                                // convert.
                                if (aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName) != null)
                                {
                                    // Convert.ToDateTime throws when the stored value is not
                                    // convertible, and the whole export then fails.
                                    aValue_Fields_Info_FieldRuleDate_Value = Convert.ToDateTime(aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName)).ToString("s");
                                }

                                // A null date leaves out the Value element entirely, unlike the
                                // numeric and boolean cases.
                                if (aValue_Fields_Info_FieldRuleDate_Value != "")
                                {
                                    aXmlNode_Fields_Info_Value.InnerText = aValue_Fields_Info_FieldRuleDate_Value;
                                    aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                }
                                break;

                            // String fields write FieldRuleString, then a Value whose shape
                            // depends on the type code: a reference, a file pointer, an error
                            // reference or plain text.
                            case "System.String":
                                XmlNode aXmlNode_Fields_Info_FieldRuleString = theXmlDocument.CreateElement("FieldRuleString");
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldRuleString);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleString_RuleCode = theXmlDocument.CreateAttribute("RuleCode");
                                aXmlAttribute_Fields_Info_FieldRuleString_RuleCode.Value = aFieldRule.RuleCode.ToString();
                                aXmlNode_Fields_Info_FieldRuleString.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleString_RuleCode);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleString_InitialValue = theXmlDocument.CreateAttribute("InitialValue");
                                // Null InitialValue and RegExpr become empty attributes. MinLength
                                // and MaxLength are written with ToString.
                                aXmlAttribute_Fields_Info_FieldRuleString_InitialValue.Value = (((FieldRuleString)aFieldRule).InitialValue == null ? "" : ((FieldRuleString)aFieldRule).InitialValue.ToString());
                                aXmlNode_Fields_Info_FieldRuleString.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleString_InitialValue);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleString_IsRequired = theXmlDocument.CreateAttribute("IsRequired");
                                aXmlAttribute_Fields_Info_FieldRuleString_IsRequired.Value = (((FieldRuleString)aFieldRule).IsRequired.ToString()).ToLower();
                                aXmlNode_Fields_Info_FieldRuleString.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleString_IsRequired);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleString_MinLength = theXmlDocument.CreateAttribute("MinLength");
                                aXmlAttribute_Fields_Info_FieldRuleString_MinLength.Value = (((FieldRuleString)aFieldRule).MinLength.ToString());
                                aXmlNode_Fields_Info_FieldRuleString.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleString_MinLength);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleString_MaxLength = theXmlDocument.CreateAttribute("MaxLength");
                                aXmlAttribute_Fields_Info_FieldRuleString_MaxLength.Value = (((FieldRuleString)aFieldRule).MaxLength.ToString());
                                aXmlNode_Fields_Info_FieldRuleString.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleString_MaxLength);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleString_RegExpr = theXmlDocument.CreateAttribute("RegExpr");
                                aXmlAttribute_Fields_Info_FieldRuleString_RegExpr.Value = (((FieldRuleString)aFieldRule).RegExpr == null ? "" : ((FieldRuleString)aFieldRule).RegExpr.ToString());
                                aXmlNode_Fields_Info_FieldRuleString.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleString_RegExpr);

                                // A null field value leaves this empty. From here on, an empty
                                // string and a null value are treated the same way by every
                                // branch.
                                string aValue_Fields_Info_FieldRuleString_Value = "";

                                if (aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName) != null)
                                {
                                    aValue_Fields_Info_FieldRuleString_Value = aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName).ToString();
                                }

                                // These hold the results of resolving a referenced id. aErrId and
                                // aErrMd are set together when the referenced record cannot be
                                // read or resolved. The branches below test aErrId to choose
                                // between a normal reference and an error reference.
                                BoundEntity aRequestedFieldValueBoundEntity = null;
                                string aRequestedFieldSummary = null;
                                Fd.FILE aFile = null;
                                string aErrId = null;
                                string aErrMd = null;

                                if (aValue_Fields_Info_FieldRuleString_Value != "")
                                {
                                    // Only these four type codes hold record ids that need
                                    // resolving. Other string fields are written as plain text in
                                    // the default case.
                                    if (aTypeManager.TypeCode == "COW" || aTypeManager.TypeCode == "OWN" || aTypeManager.TypeCode == "UID" || aTypeManager.TypeCode == "FLG")
                                    {
                                        // The value is read as a generic RECO first, the same
                                        // two-step resolution the recursion uses, so a field can
                                        // reference any record type.
                                        RECO aRecoRequestedFieldValue = new RECO();
                                        aRecoRequestedFieldValue.ID_RGD = aValue_Fields_Info_FieldRuleString_Value;

                                        // A failed read of a referenced id does not abort the
                                        // export. The id and message are recorded and written as
                                        // an Error attribute on the reference node instead.
                                        if (!aRecoRequestedFieldValue.Read(theSqlTransaction, out theErrorMessage))
                                        {
                                            aErrId = aValue_Fields_Info_FieldRuleString_Value;
                                            // theErrorMessage is overwritten by later calls, so
                                            // its message text is copied into aErrMd at once.
                                            aErrMd = theErrorMessage.Message.ToString();
                                        }

                                        // A failed read skips resolving the concrete entity, so
                                        // aRequestedFieldValueBoundEntity stays null whenever
                                        // aErrId is set.
                                        if (aErrId == null)
                                        {
                                            // This is the second failure point: the record exists
                                            // but its concrete entity cannot be resolved. It is
                                            // recorded the same way as a failed read.
                                            if (!aRecoRequestedFieldValue.GetBoundEntityInstance(theSqlTransaction, out aRequestedFieldValueBoundEntity, out theErrorMessage))
                                            {
                                                aErrId = aValue_Fields_Info_FieldRuleString_Value;
                                                aErrMd = theErrorMessage.Message.ToString();
                                            }

                                            if (aErrId == null)
                                            {
                                                // Once the referenced entity has been resolved, a
                                                // summary failure is treated as fatal, unlike the
                                                // read failures above.
                                                if (!aRequestedFieldValueBoundEntity.GetSummary(theSqlTransaction, out aRequestedFieldSummary, out theErrorMessage))
                                                {
                                                    throw new ErrorMessageException(theErrorMessage);
                                                }

                                                // && binds tighter than ||, so this reads as FLG, or
                                                // (UID with a parent binding whose foreign model
                                                // number is MSTSYS-PRJ-ERP-DMS-FPTR). For FLG the
                                                // file is loaded with no check on the parent
                                                // binding. The casts to Fd.FPTR here and in the FLG
                                                // case below depend on that entity being a file
                                                // pointer.
                                                if (aTypeManager.TypeCode == "FLG" || aTypeManager.TypeCode == "UID" && aParentBinding != null && aForeignModelNumber.ToUpper() == "MSTSYS-PRJ-ERP-DMS-FPTR")
                                                {
                                                    // The file is read by the pointer's IDFILE_UID, and
                                                    // a failed read is fatal. aFile then supplies the
                                                    // size, date, name and hash used in the file
                                                    // branches.
                                                    aFile = new Fd.FILE();
                                                    aFile.ID_RGD = ((Fd.FPTR)aRequestedFieldValueBoundEntity).IDFILE_UID;

                                                    if (!aFile.Read(theSqlTransaction, out theErrorMessage))
                                                    {
                                                        throw new ErrorMessageException(theErrorMessage);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // A missing file gives a size of 0 and a null date. The file
                                // branches below read aFileDate.Value and aFile fields, so they
                                // rely on aFile having been loaded.
                                long aFileSize = aFile != null ? aFile.DIMENS_ING : 0;
                                DateTime? aFileDate = aFile != null ? aFile.DATA_DTC : null;

                                // The inner switch writes the Value of a string field by type
                                // code. Type codes not listed fall to the default plain-text case.
                                switch (aTypeManager.TypeCode)
                                {
                                    // COW and OWN values are always labelled "Utente", whatever
                                    // model number the referenced entity turns out to have.
                                    case "COW":
                                    case "OWN":

                                        if (aValue_Fields_Info_FieldRuleString_Value != "")
                                        {
                                            // For COW and OWN, a non-empty value always produces
                                            // one reference. It is either filled from the resolved
                                            // entity or holds only Id and Error.
                                            XmlNode aXmlNode_Value_Info = aXmlNode_Ref.Clone();

                                            if (aErrId == null)
                                            {
                                                aXmlNode_Value_Info.Attributes["Id"].Value = (aValue_Fields_Info_FieldRuleString_Value.ToUpper());
                                                // The model number here comes from the resolved
                                                // entity, not the fixed user model number used for
                                                // owners. A null summary becomes empty.
                                                aXmlNode_Value_Info.Attributes["ModelNumber"].Value = (aRequestedFieldValueBoundEntity.BindingFigures.ModelNumber.ToString());
                                                aXmlNode_Value_Info.Attributes["Name"].Value = "Utente";
                                                aXmlNode_Value_Info.Attributes["Summary"].Value = (aRequestedFieldSummary == null ? "" : aRequestedFieldSummary);
                                            }
                                            else
                                            {
                                                aXmlNode_Value_Info.Attributes["Id"].Value = (aErrId.ToUpper());
                                                // In the error form only Id and Error are filled.
                                                // ModelNumber, Name and Summary stay empty, as on
                                                // the template.
                                                aXmlNode_Value_Info.Attributes["Error"].Value = (aErrMd);
                                            }

                                            aXmlNode_Fields_Info_Value.AppendChild(aXmlNode_Value_Info);
                                            aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                        }
                                        break;

                                    case "UID":
                                        if (aValue_Fields_Info_FieldRuleString_Value != "")
                                        {
                                            // This test repeats the file-pointer part of the
                                            // earlier condition and adds aErrId == null. It is
                                            // true exactly when aFile was loaded for a UID value.
                                            // aParentBinding is tested before ToUpper, so
                                            // aForeignModelNumber is never null when ToUpper runs.
                                            if (aErrId == null && aParentBinding != null && aForeignModelNumber.ToUpper() == "MSTSYS-PRJ-ERP-DMS-FPTR")
                                            {
                                                XmlNode aXmlNode_FilePointer_UID = aXmlNode_FilePointer.Clone();
                                                XmlNode aXmlNode_File_UID = aXmlNode_File.Clone();

                                                // The pointer's Note falls back to empty when null.
                                                // On the nested File, Name must be non-null and Hash
                                                // falls back to empty.
                                                aXmlNode_FilePointer_UID.Attributes["Id"].Value = (((Fd.FPTR)aRequestedFieldValueBoundEntity).ID_RGD.ToUpper());
                                                aXmlNode_FilePointer_UID.Attributes["Note"].Value = (((Fd.FPTR)aRequestedFieldValueBoundEntity).NOTE_TXG == null ? "" : ((Fd.FPTR)aRequestedFieldValueBoundEntity).NOTE_TXG.ToString());
                                                // Index and Role are removed for pointers that come
                                                // from field values. Only attachments found by
                                                // identity carry those attributes.
                                                aXmlNode_FilePointer_UID.Attributes.Remove(aXmlNode_FilePointer_UID.Attributes["Index"]);
                                                aXmlNode_FilePointer_UID.Attributes.Remove(aXmlNode_FilePointer_UID.Attributes["Role"]);
                                                aXmlNode_File_UID.Attributes["Id"].Value = (aFile.ID_RGD.ToUpper());
                                                // aFileDate.Value throws if the file has no date, so
                                                // every file reached here must carry DATA_DTC.
                                                aXmlNode_File_UID.Attributes["Date"].Value = (aFileDate.Value.ToString("s"));
                                                aXmlNode_File_UID.Attributes["Name"].Value = (aFile.NOME_TXG.ToString());
                                                aXmlNode_File_UID.Attributes["Size"].Value = (aFileSize.ToString());
                                                aXmlNode_File_UID.Attributes["Hash"].Value = (aFile.HASH_TXG == null ? "" : aFile.HASH_TXG.ToString());
                                                aXmlNode_FilePointer_UID.AppendChild(aXmlNode_File_UID);
                                                aXmlNode_Fields_Info_Value.AppendChild(aXmlNode_FilePointer_UID);
                                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);

                                                // The ContainsKey guard is needed because
                                                // SortedList.Add throws on a duplicate key. The same
                                                // pointer can be reached from several fields or from
                                                // several records in the tree.
                                                if (!theListFilesToSave.ContainsKey(((Fd.FPTR)aRequestedFieldValueBoundEntity).ID_RGD.ToUpper()))
                                                {
                                                    // The list maps the upper-cased pointer id to the
                                                    // upper-cased file id. Two pointers to the same file
                                                    // therefore give two entries with the same value.
                                                    theListFilesToSave.Add(((Fd.FPTR)aRequestedFieldValueBoundEntity).ID_RGD.ToUpper(), ((Fd.FPTR)aRequestedFieldValueBoundEntity).IDFILE_UID.ToUpper());
                                                }
                                            }
                                            else
                                            {
                                                // This branch covers a UID value that failed to
                                                // resolve and a UID value that resolved to something
                                                // other than a file pointer.
                                                XmlNode aXmlNode_Value_Info = aXmlNode_Ref.Clone();

                                                if (aErrId == null)
                                                {
                                                    aXmlNode_Value_Info.Attributes["Id"].Value = (aValue_Fields_Info_FieldRuleString_Value.ToUpper());
                                                    aXmlNode_Value_Info.Attributes["ModelNumber"].Value = (aRequestedFieldValueBoundEntity.BindingFigures.ModelNumber.ToString());
                                                    // A generic UID reference gets an empty Name because
                                                    // the referenced kind is not known here.
                                                    aXmlNode_Value_Info.Attributes["Name"].Value = "";
                                                    aXmlNode_Value_Info.Attributes["Summary"].Value = (aRequestedFieldSummary == null ? "" : aRequestedFieldSummary);
                                                }
                                                else
                                                {
                                                    aXmlNode_Value_Info.Attributes["Id"].Value = (aErrId.ToUpper());
                                                    aXmlNode_Value_Info.Attributes["Error"].Value = (aErrMd);
                                                }

                                                aXmlNode_Fields_Info_Value.AppendChild(aXmlNode_Value_Info);
                                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                            }
                                        }
                                        break;

                                    case "FLG":
                                        // An FLG value whose lookup failed gets an error reference
                                        // instead of a FileReference, so no file is collected for
                                        // it.
                                        if (aValue_Fields_Info_FieldRuleString_Value != "" && aErrId != null)
                                        {
                                            XmlNode aXmlNode_Value_Info_FLG = aXmlNode_Ref.Clone();
                                            aXmlNode_Value_Info_FLG.Attributes["Id"].Value = (aErrId.ToUpper());
                                            aXmlNode_Value_Info_FLG.Attributes["Error"].Value = (aErrMd);
                                            aXmlNode_Fields_Info_Value.AppendChild(aXmlNode_Value_Info_FLG);
                                            aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                        }
                                        else if (aValue_Fields_Info_FieldRuleString_Value != "")
                                        {
                                            XmlNode aXmlNode_FilePointer_FLG = aXmlNode_FilePointer.Clone();
                                            XmlNode aXmlNode_File_FLG = aXmlNode_File.Clone();

                                            aXmlNode_FilePointer_FLG.Attributes["Id"].Value = (((Fd.FPTR)aRequestedFieldValueBoundEntity).ID_RGD.ToUpper());
                                            aXmlNode_FilePointer_FLG.Attributes["Note"].Value = (((Fd.FPTR)aRequestedFieldValueBoundEntity).NOTE_TXG == null ? "" : ((Fd.FPTR)aRequestedFieldValueBoundEntity).NOTE_TXG.ToString());
                                            // As for UID, Index and Role are removed from the
                                            // pointer copy, and the file details fill the nested
                                            // File copy.
                                            aXmlNode_FilePointer_FLG.Attributes.Remove(aXmlNode_FilePointer_FLG.Attributes["Index"]);
                                            aXmlNode_FilePointer_FLG.Attributes.Remove(aXmlNode_FilePointer_FLG.Attributes["Role"]);
                                            aXmlNode_File_FLG.Attributes["Id"].Value = (aFile.ID_RGD.ToUpper());
                                            aXmlNode_File_FLG.Attributes["Date"].Value = (aFileDate.Value.ToString("s"));
                                            aXmlNode_File_FLG.Attributes["Name"].Value = (aFile.NOME_TXG.ToString());
                                            aXmlNode_File_FLG.Attributes["Size"].Value = (aFileSize.ToString());
                                            aXmlNode_File_FLG.Attributes["Hash"].Value = (aFile.HASH_TXG == null ? "" : aFile.HASH_TXG.ToString());
                                            aXmlNode_FilePointer_FLG.AppendChild(aXmlNode_File_FLG);
                                            aXmlNode_Fields_Info_Value.AppendChild(aXmlNode_FilePointer_FLG);
                                            aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);

                                            if (!theListFilesToSave.ContainsKey(((Fd.FPTR)aRequestedFieldValueBoundEntity).ID_RGD.ToUpper()))
                                            {
                                                theListFilesToSave.Add(((Fd.FPTR)aRequestedFieldValueBoundEntity).ID_RGD.ToUpper(), ((Fd.FPTR)aRequestedFieldValueBoundEntity).IDFILE_UID.ToUpper());
                                            }
                                        }
                                        break;

                                    // For plain strings the Value element is omitted when the
                                    // value is empty, so empty and null cannot be told apart in
                                    // the output.
                                    default:
                                        if (aValue_Fields_Info_FieldRuleString_Value != "")
                                        {
                                            aXmlNode_Fields_Info_Value.InnerText = aValue_Fields_Info_FieldRuleString_Value;
                                            aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                        }
                                        break;
                                }
                                break;

                            case "System.Boolean":
                                // Boolean fields write FieldRuleBoolean with only RuleCode and
                                // InitialValue, and their Value is always attached.
                                XmlNode aXmlNode_Fields_Info_FieldRuleBoolean = theXmlDocument.CreateElement("FieldRuleBoolean");
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_FieldRuleBoolean);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleBoolean_RuleCode = theXmlDocument.CreateAttribute("RuleCode");
                                aXmlAttribute_Fields_Info_FieldRuleBoolean_RuleCode.Value = (aFieldRule.RuleCode.ToString());
                                aXmlNode_Fields_Info_FieldRuleBoolean.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleBoolean_RuleCode);

                                XmlAttribute aXmlAttribute_Fields_Info_FieldRuleBoolean_InitialValue = theXmlDocument.CreateAttribute("InitialValue");
                                aXmlAttribute_Fields_Info_FieldRuleBoolean_InitialValue.Value = (((FieldRuleBoolean)aFieldRule).InitialValue.ToString());
                                aXmlNode_Fields_Info_FieldRuleBoolean.Attributes.Append(aXmlAttribute_Fields_Info_FieldRuleBoolean_InitialValue);

                                // Convert.ToBoolean turns null into false. The value is
                                // lower-cased to match the "true"/"false" style used elsewhere.
                                string aValue_Fields_Info_FieldRuleBoolean_Value = (Convert.ToBoolean(aBoundEntity.BindingFigures.GetFieldValue(aFieldBinding.FieldName)).ToString()).ToLower();

                                aXmlNode_Fields_Info_Value.InnerText = aValue_Fields_Info_FieldRuleBoolean_Value;
                                aXmlNode_Fields_Info.AppendChild(aXmlNode_Fields_Info_Value);
                                break;
                        }
                    }
                    XmlNode aXmlNode_Attachments = theXmlDocument.CreateElement("Attachments");

                    bool aFlagAttachment = false;
                    // The custom query fills this table. Its object initializer sets Value on the
                    // query's existing INPUT_ID_IDENTITY member, passing the concrete entity's id
                    // rather than this record's id.
                    DataTable aDataTable_FPTR_FILE_ROLE_ON_IDENTITY_UID = null;

                    // Attachments are found by the entity's identity id through a custom query,
                    // independently of the field-level file pointers above.
                    if (!(SqlServerDriver.ReadCustomTable(new Mds.GETFPTRWITHROLEBYIDENTITY() { INPUT_ID_IDENTITY = { Value = aBoundEntity.ID_RGD } }, theSqlTransaction, out aDataTable_FPTR_FILE_ROLE_ON_IDENTITY_UID, out theErrorMessage)))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Rows are processed in the order the query returns them. Each row is loaded
                    // directly into an FPTR, and its file is read by IDFILE_UID. A failed file
                    // read fails the export.
                    foreach (DataRow aDataRow in aDataTable_FPTR_FILE_ROLE_ON_IDENTITY_UID.Rows)
                    {
                        Fd.FPTR anFPTR = new Fd.FPTR();
                        anFPTR.LoadFromDataRow(aDataRow);
                        Fd.FILE aFILE = new Fd.FILE();
                        aFILE.ID_RGD = anFPTR.IDFILE_UID;
                        if (!aFILE.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Index, size and date come from the pointer and the file. DATA_DTC must
                        // hold a value, because .Value is taken for the Date attribute.
                        Int64 aIndex = anFPTR.INDEX_ING;
                        Int64 aFileSize = aFILE.DIMENS_ING;
                        DateTime? aFileDate = aFILE.DATA_DTC;

                        XmlNode aXmlNode_FilePointerOnIdentity = aXmlNode_FilePointer.Clone();
                        XmlNode aXmlNode_FileOnIdentity = aXmlNode_File.Clone();

                        aXmlNode_FilePointerOnIdentity.Attributes["Id"].Value = (anFPTR.ID_RGD.ToUpper());
                        aXmlNode_FilePointerOnIdentity.Attributes["Note"].Value = (anFPTR.NOTE_TXG == null ? "" : anFPTR.NOTE_TXG.ToString());
                        // Unlike pointers from field values, attachments keep Index and Role and
                        // fill both.
                        aXmlNode_FilePointerOnIdentity.Attributes["Index"].Value = (aIndex.ToString());
                        // RUOLO_TXC must be non-null for every attachment row.
                        aXmlNode_FilePointerOnIdentity.Attributes["Role"].Value = (anFPTR.RUOLO_TXC.ToString());
                        aXmlNode_FileOnIdentity.Attributes["Id"].Value = (aFILE.ID_RGD.ToUpper());
                        aXmlNode_FileOnIdentity.Attributes["Date"].Value = (aFileDate.Value.ToString("s"));
                        aXmlNode_FileOnIdentity.Attributes["Name"].Value = (aFILE.NOME_TXG.ToString());
                        aXmlNode_FileOnIdentity.Attributes["Size"].Value = (aFileSize.ToString());
                        aXmlNode_FileOnIdentity.Attributes["Hash"].Value = (aFILE.HASH_TXG == null ? "" : aFILE.HASH_TXG.ToString());
                        aXmlNode_FilePointerOnIdentity.AppendChild(aXmlNode_FileOnIdentity);

                        // The Attachments element is attached lazily, on the first row, so records
                        // with no attachments get no empty Attachments node.
                        if (!aFlagAttachment)
                        {
                            theXmlNodeEntity.AppendChild(aXmlNode_Attachments);
                            aFlagAttachment = true;
                        }

                        // Each attachment's FileReference, with its File child, is added under
                        // Attachments in query row order.
                        aXmlNode_Attachments.AppendChild(aXmlNode_FilePointerOnIdentity);

                        // The guard here prevents a duplicate-key throw when an attachment was
                        // already collected from a field value or from another record.
                        if (!theListFilesToSave.ContainsKey(anFPTR.ID_RGD.ToUpper()))
                        {
                            theListFilesToSave.Add(anFPTR.ID_RGD.ToUpper(), anFPTR.IDFILE_UID.ToUpper());
                        }
                    }

                    // theMapXmlNode was already dereferenced above for Name, so this check never
                    // changes the outcome here.
                    if (theMapXmlNode != null)
                    {
                        // SelectSingleNode with a plain name finds the first direct child element
                        // of that name, so only one ChildEntities block per map node is used.
                        XmlNode aXmlNode_ChildEntities = theMapXmlNode.SelectSingleNode("ChildEntities");

                        if (aXmlNode_ChildEntities != null)
                        {
                            // The output ChildEntities element is built in theXmlDocument. It
                            // collects every child Entity found by any map entry.
                            XmlNode aXmlNode = theXmlDocument.CreateElement("ChildEntities");
                            XmlNodeList aXmlNodeList = aXmlNode_ChildEntities.ChildNodes;
                            bool isNodeAddedChildEntities = false;

                            // ChildNodes includes every node kind. Each entry must carry
                            // ModelNumber, Name and ReferenceFieldName: a missing attribute, or a
                            // node without attributes such as a comment, throws and fails the
                            // export.
                            foreach (XmlNode aXmlNode_ChildEntity in aXmlNodeList)
                            {
                                string aChildEntityModelNumber = aXmlNode_ChildEntity.Attributes["ModelNumber"].Value;
                                string aChildEntityName = aXmlNode_ChildEntity.Attributes["Name"].Value;
                                string aChildEntityReference = aXmlNode_ChildEntity.Attributes["ReferenceFieldName"].Value;
                                string aTargetEntityString = "";

                                // The map's model number is turned into a table name, from which
                                // the entity type is found below. A failed lookup is fatal.
                                if (!this.GetNomeTabellaByModelNumber(aChildEntityModelNumber, out aTargetEntityString, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                // An empty table name stops the export with a message rather than
                                // an exception. The same message is used for parents.
                                if (aTargetEntityString == "")
                                {
                                    theErrorMessage = new ErrorMessage("ATTENZIONE! Il Model Number inserito non è compatibile per la ricerca di una Tabella SQL.");
                                    // This return bypasses the catch, so theXmlNodeEntity keeps
                                    // the partly built element and the file list keeps its
                                    // entries. A recursive caller turns the false into a throw,
                                    // which then nulls both at its own level.
                                    return false;
                                }

                                else
                                {
                                    Type aType = null;

                                    // Table names that start with MDL, SYS or ERP are looked up in
                                    // the assembly that defines BoundEntity.
                                    if (aTargetEntityString.StartsWith("MDL") || aTargetEntityString.StartsWith("SYS") || aTargetEntityString.StartsWith("ERP"))
                                    {
                                        // The table name is split by fixed positions into module
                                        // and class. For "SYS_SEC_RECO", Substring(4, 3) gives
                                        // "SEC" and Substring(8, 4) gives "RECO", which yields
                                        // "Beltevan.SDK.Core.Modules.SEC.Classes.RECO". Names
                                        // shorter than 12 characters throw here.
                                        aType = typeof(BoundEntity).Assembly.GetType("Beltevan.SDK.Core.Modules." + aTargetEntityString.Substring(4, 3) + ".Classes." + aTargetEntityString.Substring(8, 4));
                                    }

                                    else
                                    {
                                        // Prefixes other than MDL, SYS and ERP are looked up in
                                        // the custom core assembly. The namespace root there is
                                        // the assembly's own name, and the same fixed positions
                                        // pick out the module and class.
                                        aType = BoundApplication.Current.CustomCoreAssembly.GetType(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + aTargetEntityString.Substring(4, 3) + ".Classes." + aTargetEntityString.Substring(8, 4));
                                    }

                                    // If GetType found no type, aType is null and CreateInstance
                                    // throws. The catch below then turns that into a failed
                                    // export.
                                    BoundEntity aChildEntity = (BoundEntity)Activator.CreateInstance(aType);
                                    DataTable aDataTable = new DataTable();

                                    // The child query uses a parent reference on this record's
                                    // concrete entity, with the field named by the map entry's
                                    // ReferenceFieldName.
                                    if (!aChildEntity.Read(new BoundEntity.ParentReference(aBoundEntity, aChildEntityReference), aDataTable, theSqlTransaction, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }

                                    // ChildEntities is appended only if at least one map entry
                                    // found rows.
                                    if (aDataTable.Rows.Count > 0)
                                    {
                                        isNodeAddedChildEntities = true;
                                    }

                                    foreach (DataRow aDataRow in aDataTable.Rows)
                                    {
                                        // Each child row is reloaded as a RECO by its
                                        // ID_______RGD. This makes the recursion start from the
                                        // generic record, whose GetBoundEntityInstance resolves
                                        // the concrete entity again.
                                        string anId = aDataRow["ID_______RGD"].ToString();
                                        RECO aRecoEntity = new RECO();
                                        aRecoEntity.ID_RGD = anId;

                                        if (!aRecoEntity.Read(theSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        XmlNode aXmlNodeChildEntity = null;

                                        // This recurses into the same method with the child's map
                                        // node, so each child applies its own ChildEntities and
                                        // ParentEntities from the map. It shares the same
                                        // document, policy, transaction and file list. A failure
                                        // in any nested record throws here and fails the whole
                                        // export.
                                        if (!aRecoEntity.GetEntityNode(theSqlTransaction, thePLCY, theXmlDocument, aXmlNode_ChildEntity, out aXmlNodeChildEntity, ref theListFilesToSave, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        // Child Entity nodes are appended in row order, grouped by
                                        // map entry in map order.
                                        aXmlNode.AppendChild(aXmlNodeChildEntity);
                                    }
                                }
                            }

                            if (isNodeAddedChildEntities)
                            {
                                theXmlNodeEntity.AppendChild(aXmlNode);
                            }
                        }

                        // Parents are handled after children, so ParentEntities follows
                        // ChildEntities in the Entity element.
                        XmlNode aXmlNode_ParentEntities = theMapXmlNode.SelectSingleNode("ParentEntities");

                        if (aXmlNode_ParentEntities != null)
                        {
                            XmlNode aXmlNode = theXmlDocument.CreateElement("ParentEntities");
                            XmlNodeList aXmlNodeList = aXmlNode_ParentEntities.ChildNodes;
                            bool isNodeAddedParentEntities = false;

                            foreach (XmlNode aXmlNode_ParentEntity in aXmlNodeList)
                            {
                                string aParentEntityModelNumber = aXmlNode_ParentEntity.Attributes["ModelNumber"].Value;
                                string aParentEntityName = aXmlNode_ParentEntity.Attributes["Name"].Value;
                                string aParentEntityReference = aXmlNode_ParentEntity.Attributes["ReferenceFieldName"].Value;

                                // The parent id is read from this record's concrete entity, using
                                // the field named by the map entry's ReferenceFieldName.
                                object aReferenceVal = aBoundEntity.BindingFigures.GetFieldValue(aParentEntityReference);

                                // A null reference field means there is no parent, so that map
                                // entry is skipped silently.
                                if (aReferenceVal != null)
                                {
                                    // The flag is set before the table lookup. A ParentEntities
                                    // element can therefore be appended even if a later step
                                    // returns or throws, although in those cases the whole node is
                                    // discarded anyway.
                                    isNodeAddedParentEntities = true;

                                    string aTargetEntityString = "";

                                    // This is the same model-number-to-table lookup as for
                                    // children, and a failed lookup is fatal here too.
                                    if (!this.GetNomeTabellaByModelNumber(aParentEntityModelNumber, out aTargetEntityString, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }

                                    if (aTargetEntityString == "")
                                    {
                                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Model Number inserito non è compatibile per la ricerca di una Tabella SQL.");
                                        return false;
                                    }
                                    else
                                    {
                                        Type aType = null;

                                        // The same prefix rule and fixed positions as for children
                                        // apply, so short table names throw here as well.
                                        if (aTargetEntityString.StartsWith("MDL") || aTargetEntityString.StartsWith("SYS") || aTargetEntityString.StartsWith("ERP"))
                                        {
                                            aType = typeof(BoundEntity).Assembly.GetType("Beltevan.SDK.Core.Modules." + aTargetEntityString.Substring(4, 3) + ".Classes." + aTargetEntityString.Substring(8, 4));
                                        }

                                        else
                                        {
                                            aType = BoundApplication.Current.CustomCoreAssembly.GetType(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + aTargetEntityString.Substring(4, 3) + ".Classes." + aTargetEntityString.Substring(8, 4));
                                        }

                                        // The parent is read as a RECO by the referenced id, not
                                        // through aType. aType is resolved but not used after this
                                        // point.
                                        RECO aParentEntity = new RECO();
                                        // The field value is turned into text with ToString and
                                        // used directly as the generic record's id.
                                        aParentEntity.ID_RGD = aReferenceVal.ToString();

                                        if (!aParentEntity.Read(theSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        XmlNode aXmlNodeParentEntity = null;

                                        // This recurses for the parent record with the parent's
                                        // map node, sharing the file list. Nothing here tracks
                                        // records already visited, so the map's nesting alone
                                        // decides how deep the walk goes.
                                        if (!aParentEntity.GetEntityNode(theSqlTransaction, thePLCY, theXmlDocument, aXmlNode_ParentEntity, out aXmlNodeParentEntity, ref theListFilesToSave, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        // Each map entry yields at most one parent, since the
                                        // reference field holds one id. Parents are appended in
                                        // map order.
                                        aXmlNode.AppendChild(aXmlNodeParentEntity);
                                    }
                                }
                            }

                            if (isNodeAddedParentEntities)
                            {
                                theXmlNodeEntity.AppendChild(aXmlNode);
                            }
                        }
                    }
                }

                // Success returns the finished Entity element, still unattached, for the caller to
                // place.
                return true;
            }
            catch (Exception anException)
            {
                // On any failure the out node and the shared file list are both nulled. Because
                // the list is passed by ref through every recursive call, the caller's list is
                // discarded as well, and a partial export cannot be mistaken for a complete one.
                theErrorMessage = new ErrorMessage(anException);
                // The partly built Entity is dropped. Any nodes already created stay unattached in
                // theXmlDocument.
                theXmlNodeEntity = null;
                // Callers must re-create the list before retrying, because a null list is only
                // replaced at the start of this method.
                theListFilesToSave = null;
                return false;
            }
        }
    }
}
