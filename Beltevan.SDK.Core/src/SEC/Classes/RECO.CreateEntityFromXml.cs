/*
 * Imports a tree of records from an XML node into the database through
 * RECO.CreateEntityFromXmlNode, all inside one SQL transaction. For a node, it first reuses or
 * creates each listed parent record and recurses into it. It then builds the concrete entity named
 * by ModelNumber from the Fields section, and writes co-owner links, logs, workflow threads with
 * their transitions and file attachments. Last, it recurses into each child record. The
 * transaction and the attachment byte counter are shared down the whole recursion, and only the
 * call that opened the transaction commits or rolls it back. Failures come back as a false result
 * with an ErrorMessage rather than as exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml;

using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    #region RECO
    /// <summary>Descrive la struttura dati dell'entità 'RECO'.
    /// </summary>
    public partial class RECO : BoundEntity
    {
        #region METODI CUSTOM

        /// <summary>Crea l'istanza dell'entità dal nodo xml dell'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Sql Transaction.</param>
        /// <param name="theXmlFolderPath">Percorso della cartella contenente il file xml.</param>
        /// <param name="theXmlNodeEntity">Nodo xml dell'entità.</param>
        /// <param name="theFILEsTotalBytesDimensions">Dimensione dei files contenenti gli allegati.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito dal metodo.</param>
        /// <returns>True se l'operazione ha avuto esito positivo, o False se si è verificato un errore.</returns>
        public bool CreateEntityFromXmlNode(SqlTransaction theSqlTransaction, string theXmlFolderPath, XmlNode theXmlNodeEntity, ref long theFILEsTotalBytesDimensions, out ErrorMessage theErrorMessage)
        {
            // The outer try catches any exception raised below, including the
            // ErrorMessageException used to abort after a failed call, and turns it into a false
            // return with an ErrorMessage, so failure reaches the caller through the result.
            try
            {
                // The out parameter has to be set before any path can return; each failure path
                // below overwrites it with the message to report.
                theErrorMessage = null;

                // Every Id read from the XML is upper-cased, so the values written share one case.
                // This Id is what logs, co-owner links and transitions point to, while the entity
                // row and its files take this instance's ID_RGD; in the recursive calls below the
                // two match, because ID_RGD is set from the same upper-cased Id before each call.
                string RecordId = theXmlNodeEntity.Attributes["Id"].Value.ToUpper();
                // Each attribute read in this block is required: a missing one yields a null node,
                // and reading its Value throws, which ends the import with a false return; a
                // non-numeric ReferenceLevel throws the same way.
                Int32 ReferenceLevel = System.Convert.ToInt32(theXmlNodeEntity.Attributes["ReferenceLevel"].Value);
                string schdModelNumber = theXmlNodeEntity.Attributes["ModelNumber"].Value.ToString();
                // Summary and Name serve only to build the message returned when the owner user
                // cannot be found.
                string Summary = theXmlNodeEntity.Attributes["Summary"].Value.ToString();
                string Name = theXmlNodeEntity.Attributes["Name"].Value.ToString();

                #region SEZIONI DELL'ENTITA'

                // Each section starts as null; Info and Fields are dereferenced further down
                // without a check, while attachments, parents and children are processed only when
                // their section is present.
                XmlNode xmlSectionInfo = null;
                XmlNode xmlSectionFields = null;
                XmlNode xmlSectionAttachments = null;
                XmlNode xmlSectionParentEntities = null;
                XmlNode xmlSectionChildEntities = null;

                // Sections are matched by exact node name, any other child is ignored, and if a
                // name appears twice the later node replaces the earlier one.
                foreach (XmlNode xmlFigureSection in theXmlNodeEntity.ChildNodes)
                {
                    switch (xmlFigureSection.Name)
                    {
                        case "Info":
                            xmlSectionInfo = xmlFigureSection;
                            break;

                        case "Fields":
                            xmlSectionFields = xmlFigureSection;
                            break;

                        case "Attachments":
                            xmlSectionAttachments = xmlFigureSection;
                            break;

                        case "ParentEntities":
                            xmlSectionParentEntities = xmlFigureSection;
                            break;

                        case "ChildEntities":
                            xmlSectionChildEntities = xmlFigureSection;
                            break;
                    }
                }

                #endregion SEZIONI DELL'ENTITA'

                // The caller's transaction is reused when one is given; otherwise this call opens
                // its own. That ownership decides the rest: only the owning call commits or rolls
                // back, so a whole tree of nested calls, which all receive sqlTransaction, is
                // committed or undone as one unit by the outermost call.
                SqlTransaction sqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                    sqlTransaction = SqlServerDriver.GetTransaction();

                // Any exception from here on passes through the catch below, which rolls back an
                // owned transaction, before the outer catch turns it into a false return.
                try
                {
                    #region Creo ParentEntities
                    // Parents are handled before any row of this record, each with a full
                    // recursive import, so a parent record and its whole subtree are written
                    // earlier in the same transaction.
                    if (xmlSectionParentEntities != null)
                    {
                        // Parents are keyed by their integer ReferenceLevel so they run in
                        // ascending level order: levels 3, 1, 2 in document order run as 1, 2, 3.
                        // SortedList.Add throws on a duplicate key, so two parents with the same
                        // level end the import with a false return.
                        SortedList slxmlNodeEntitiesList = new SortedList();

                        foreach (XmlNode xmlNodeEntity in xmlSectionParentEntities.ChildNodes)
                        {
                            // Only children named Entity are treated as parents; anything else in
                            // the section is skipped.
                            if (xmlNodeEntity.Name != "Entity")
                                continue;

                            Int32 entityReferenceLevel = System.Convert.ToInt32(xmlNodeEntity.Attributes["ReferenceLevel"].Value);
                            slxmlNodeEntitiesList.Add(entityReferenceLevel, xmlNodeEntity);
                        }

                        for (int i = 0; i < slxmlNodeEntitiesList.Count; i++)
                        {
                            // GetByIndex walks the list in key order, not in document order.
                            XmlNode xmlNodeEntity = (XmlNode)slxmlNodeEntitiesList.GetByIndex(i);

                            string entityId = xmlNodeEntity.Attributes["Id"].Value.ToUpper();
                            string entityModelNumber = xmlNodeEntity.Attributes["ModelNumber"].Value.ToUpper();
                            // PreserveMasterRecord is optional, and its absence counts the same as
                            // true.
                            string preserveMasterRecord = null;

                            if (xmlNodeEntity.Attributes["PreserveMasterRecord"] != null)
                                preserveMasterRecord = xmlNodeEntity.Attributes["PreserveMasterRecord"].Value.ToUpper();

                            RECO entityParent = new RECO();

                            // The value was upper-cased, so lowering it makes the test
                            // case-insensitive: "True" or "TRUE" keeps the stored record, while
                            // any other text, such as "false" or "no", creates a new one.
                            if (preserveMasterRecord == null || preserveMasterRecord.ToLower() == "true")
                            {
                                // Preserve branch: the record must already exist, since a failed
                                // Read aborts the import.
                                entityParent.ID_RGD = entityId;

                                if (entityParent.Read(sqlTransaction, out theErrorMessage) == false)
                                    throw new ErrorMessageException(theErrorMessage);

                                // Only these five fields are cleared; every other column is
                                // written back as it was read.
                                entityParent.ARCSUMRY_TXX = null;
                                entityParent.ARCERROR_TXX = null;
                                entityParent.IDARCENV_UID = null;
                                entityParent.IDVOLU_UID = null;
                                entityParent.IDPLCY_UID = null;

                                if (entityParent.UpdateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                            else
                            {
                                // Create branch: the values come from the parent node's own Info
                                // section, and each stays null when its node is absent.
                                DateTime? entityRegistrationData = null;
                                string ownerUserRuid = null;
                                string entityRecordStatus = null;
                                string entityDeleteReason = null;

                                foreach (XmlNode xmlNodeInfo in xmlNodeEntity.ChildNodes)
                                {
                                    if (xmlNodeInfo.Name != "Info")
                                        continue;

                                    // Each parameter is tested against every name, so a repeated
                                    // node overwrites the value taken from the earlier one.
                                    foreach (XmlNode xmlInfoParameter in xmlNodeInfo.ChildNodes)
                                    {
                                        if (xmlInfoParameter.Name == "RegistrationData")
                                        {
                                            // Convert.ToDateTime parses with the current culture,
                                            // so the date text must match its format; text it
                                            // cannot parse throws and fails the import.
                                            entityRegistrationData = Convert.ToDateTime(xmlInfoParameter.InnerText);
                                        }

                                        if (xmlInfoParameter.Name == "StatoNativo")
                                        {
                                            // Empty text is stored as null rather than as an empty
                                            // string; the delete reason below follows the same
                                            // rule.
                                            entityRecordStatus = xmlInfoParameter.InnerText == "" ? null : xmlInfoParameter.InnerText;
                                        }

                                        if (xmlInfoParameter.Name == "CausaleCancellazione")
                                        {
                                            entityDeleteReason = xmlInfoParameter.InnerText == "" ? null : xmlInfoParameter.InnerText;
                                        }

                                        if (xmlInfoParameter.Name == "Security")
                                        {
                                            foreach (XmlNode xmlSecurityParameter in xmlInfoParameter.ChildNodes)
                                            {
                                                if (xmlSecurityParameter.Name == "Owner")
                                                {
                                                    // The Owner node's first child carries the user Id;
                                                    // an Owner with no child throws here.
                                                    ownerUserRuid = xmlSecurityParameter.ChildNodes[0].Attributes["Id"].Value.ToUpper();
                                                }
                                            }
                                        }
                                    }
                                }

                                // The schema table name is looked up from the parent's
                                // ModelNumber, and a failed lookup aborts the import.
                                string schemaTableName = "";

                                if (!GetNomeTabellaByModelNumber(entityModelNumber, out schemaTableName, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                entityParent.ID_RGD = entityId;
                                entityParent.REGDATA_DTR = entityRegistrationData;
                                // Without an Owner in the XML, the record is owned by the user of
                                // the active session.
                                entityParent.OWNER_OWN = (ownerUserRuid != null ? ownerUserRuid : SESS.ActiveSession.IDUSER_UID);
                                entityParent.SCHDNOME_TXG = schemaTableName;
                                entityParent.SCHDMODN_TXG = entityModelNumber;
                                // Flags start false, and the workflow, garbage and archive fields
                                // start null, so the new record holds only the identity, date,
                                // owner, schema, status and delete reason taken from the XML.
                                entityParent.DELETE_SNG = false;
                                entityParent.ISACL_SNG = false;
                                entityParent.DTULTMOD_DTC = null;
                                entityParent.IDSTTOUL_UID = null;
                                entityParent.IDRECWKF_UID = null;
                                entityParent.IDSTTARB_UID = null;
                                entityParent.DTGARBAG_DTC = null;
                                entityParent.DEFAULT_SNG = false;
                                entityParent.SISTEMA_SNG = false;
                                entityParent.ARCSUMRY_TXX = null;
                                entityParent.ARCERROR_TXX = null;
                                entityParent.IDARCENV_UID = null;
                                entityParent.IDVOLU_UID = null;
                                entityParent.IDPLCY_UID = null;
                                entityParent.STNATIVO_TXC = entityRecordStatus;
                                entityParent.CAUSCANC_TXG = entityDeleteReason;

                                // A failed insert aborts the import; on success the recursive call
                                // that follows fills in the parent's concrete entity, logs and
                                // workflow.
                                if (entityParent.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }

                            // create parent entities
                            if (entityParent.CreateEntityFromXmlNode(sqlTransaction, theXmlFolderPath, xmlNodeEntity, ref theFILEsTotalBytesDimensions, out theErrorMessage) == false)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    #endregion Creo ParentEntities

                    #region CREAZIONE DELL'ISTANZA DELL'ENTITA'

                    // A blank instance of the concrete entity type named by this node's
                    // ModelNumber; its BindingFigures list the fields that the Fields section
                    // fills in below.
                    BoundEntity entityActive = null;

                    if (BoundEntity.GetBoundEntityInstance(schdModelNumber, TELNEREXAccountId, TELNEREXSessionId, out entityActive, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    #endregion CREAZIONE DELL'ISTANZA DELL'ENTITA'

                    #region Creo security
                    // Info is required: if the section is missing, xmlSectionInfo is null and this
                    // loop throws, failing the import. Its Security, Logs and Workflow children
                    // are handled one at a time, in document order.
                    foreach (XmlNode xmlSectionInfoNode in xmlSectionInfo.ChildNodes)
                    {
                        #region Security

                        if (xmlSectionInfoNode.Name == "Security")
                        {
                            foreach (XmlNode xmlSecurityNode in xmlSectionInfoNode.ChildNodes)
                            {
                                if (xmlSecurityNode.Name == "Owner")
                                {
                                    // The Owner is only checked here, not written: its user must
                                    // exist, and it is looked up through SEC_GETUSERBYID inside
                                    // the same transaction.
                                    string idUserOwner = xmlSecurityNode.ChildNodes[0].Attributes["Id"].Value.ToUpper();

                                    // retrieve owner user
                                    DataTable dataTable = null;
                                    List<SqlParameter> sqlParameters = new List<SqlParameter>();
                                    sqlParameters.Add(new SqlParameter("@ID_USER", idUserOwner));

                                    if (SqlServerDriver.ReadCustomTable("SEC_GETUSERBYID", sqlParameters, sqlTransaction, out dataTable, out theErrorMessage) == false)
                                        throw new ErrorMessageException(theErrorMessage);

                                    // A missing user returns false directly instead of throwing.
                                    // The rollback runs only when this call owns the transaction;
                                    // a nested call leaves it to its caller, which throws on the
                                    // false result, so the owning call rolls back.
                                    if (dataTable.Rows.Count == 0)
                                    {
                                        theErrorMessage = new ErrorMessage("Attenzione! Importazione fallita. Non è stato trovato l'Utente dell'Entità '" + Name + "' (Summary: " + Summary + ")");
                                        if (theSqlTransaction == null)
                                            SqlServerDriver.RollbackTransaction(sqlTransaction);
                                        return false;
                                    }
                                }
                                else if (xmlSecurityNode.Name == "CoOwner")
                                {
                                    // Each CoOwner becomes an RCOW row linking this record to one
                                    // user or one group, chosen by the ModelNumber of the
                                    // referenced entity; any other model leaves both links null.
                                    string idRecordCooperationWithEntity = xmlSecurityNode.Attributes["Id"].Value.ToUpper();
                                    XmlNode xmlReferenceEntityOfCoOwner = xmlSecurityNode.ChildNodes[0];
                                    string idReferenceEntity = xmlReferenceEntityOfCoOwner.Attributes["Id"].Value.ToUpper();
                                    string modelNumberReferenceEntity = xmlReferenceEntityOfCoOwner.Attributes["ModelNumber"].Value.ToUpper();
                                    string idUser = null;
                                    string idGroup = null;

                                    if (modelNumberReferenceEntity == "MSTSYS-PRJ-ERP-SEC-USER")
                                    {
                                        idUser = idReferenceEntity;
                                    }
                                    else if (modelNumberReferenceEntity == "MSTSYS-PRJ-ERP-SEC-GRUP")
                                    {
                                        idGroup = idReferenceEntity;
                                    }

                                    RCOW recordCooperationWithEntity = new RCOW();
                                    recordCooperationWithEntity.ID_RGD = idRecordCooperationWithEntity;
                                    recordCooperationWithEntity.USERID_UID = idUser;
                                    recordCooperationWithEntity.GRUPID_UID = idGroup;
                                    recordCooperationWithEntity.IDRECORD_UID = RecordId;

                                    if (recordCooperationWithEntity.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }

                        #endregion Security

                        #region Log

                        if (xmlSectionInfoNode.Name == "Logs")
                        {
                            foreach (XmlNode xmlInfoLogsNode in xmlSectionInfoNode.ChildNodes)
                            {
                                if (xmlInfoLogsNode.Name == "Log")
                                {
                                    // Each Log becomes an RLOG row on this record. The Id, Type,
                                    // RegistrationData and StatoNativo attributes are required; an
                                    // empty StatoNativo is stored as null and any other value is
                                    // upper-cased.
                                    string idMyLog = xmlInfoLogsNode.Attributes["Id"].Value.ToUpper();
                                    string logType = xmlInfoLogsNode.Attributes["Type"].Value.ToUpper();
                                    DateTime registrationData = Convert.ToDateTime(xmlInfoLogsNode.Attributes["RegistrationData"].Value.ToString());
                                    string statoNativo = xmlInfoLogsNode.Attributes["StatoNativo"].Value == "" ? null : xmlInfoLogsNode.Attributes["StatoNativo"].Value.ToUpper();
                                    string idOwner = null;
                                    string idAccountCMS = null;

                                    // Owner and AccountCMS are optional children: the owner Id
                                    // sits on the Owner node's first child, and the account Id on
                                    // the AccountCMS node itself.
                                    foreach (XmlNode xmlLogNode in xmlInfoLogsNode.ChildNodes)
                                    {
                                        if (xmlLogNode.Name == "Owner")
                                        {
                                            idOwner = xmlLogNode.ChildNodes[0].Attributes["Id"].Value.ToUpper();
                                        }
                                        else if (xmlLogNode.Name == "AccountCMS")
                                        {
                                            idAccountCMS = xmlLogNode.Attributes["Id"].Value.ToUpper();

                                        }
                                    }

                                    RLOG myLog = new RLOG();
                                    myLog.ID_RGD = idMyLog;
                                    myLog.TIPO_TXG = logType;
                                    myLog.DATA_DTR = registrationData;
                                    myLog.XMLDOC_TXX = null;
                                    myLog.USERID_UID = idOwner;
                                    myLog.IDRECORD_UID = RecordId;
                                    myLog.STNATIVO_TXC = statoNativo;
                                    myLog.IDACCN_UID = idAccountCMS;

                                    if (myLog.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }

                        #endregion Log

                        #region Worflow

                        // Workflow is read in two passes over the same children. The first pass
                        // handles Thread nodes, creating the thread and its management acts; the
                        // second handles Transitions, creating the rows that point to that thread.
                        // The thread's creator and last state links are written only by the update
                        // at the end, once all transitions of this node exist.
                        if (xmlSectionInfoNode.Name == "Workflow")
                        {
                            // Shared by both passes: with several Thread nodes, the last one read
                            // is the thread that transitions attach to and that the final update
                            // changes.
                            WKF.Classes.THRD thread = null;
                            string idThread = null;
                            string idSrecCreator = null;
                            string idSrecLast = null;

                            foreach (XmlNode xmlInfoWorkflowNode in xmlSectionInfoNode.ChildNodes)
                            {
                                if (xmlInfoWorkflowNode.Name == "Thread")
                                {
                                    idThread = xmlInfoWorkflowNode.Attributes["Id"].Value.ToUpper();
                                    string threadName = xmlInfoWorkflowNode.Attributes["Name"].Value.ToUpper();

                                    // retrieve record states
                                    XmlNode xmlRecordStateCreator = xmlInfoWorkflowNode.SelectSingleNode("RecordStateCreator");
                                    XmlNode xmlRecordStateLast = xmlInfoWorkflowNode.SelectSingleNode("RecordStateLast");

                                    // RecordStateCreator and RecordStateLast are optional; their
                                    // Ids are only remembered here and are written to the thread
                                    // by the final update.
                                    if (xmlRecordStateCreator != null)
                                        idSrecCreator = xmlRecordStateCreator.ChildNodes[0].Attributes["Id"].Value.ToUpper();

                                    if (xmlRecordStateLast != null)
                                        idSrecLast = xmlRecordStateLast.ChildNodes[0].Attributes["Id"].Value.ToUpper();

                                    thread = new WKF.Classes.THRD();
                                    thread.ID_RGD = idThread;
                                    thread.NOME_TXG = threadName;
                                    // Both state links start null on insert and are filled in by
                                    // the update at the end of the Workflow block.
                                    thread.IDSRECCR_UID = null;
                                    thread.IDSRECUL_UID = null;

                                    if (thread.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);

                                    // procedure management act
                                    XmlNodeList xmlManagementActList = xmlInfoWorkflowNode.SelectNodes("ManagementAct");

                                    // Each ManagementAct names a procedure through its
                                    // EntityReference child; a ManagementAct without that child
                                    // throws.
                                    if (xmlManagementActList != null)
                                    {
                                        foreach (XmlNode xmlManagementAct in xmlManagementActList)
                                        {
                                            string idManagementAct = xmlManagementAct.Attributes["Id"].Value.ToUpper();
                                            string idProcedure = xmlManagementAct.SelectSingleNode("EntityReference").Attributes["Id"].Value.ToUpper();

                                            // controllo esistenza procedimento
                                            WKF.Classes.PRCD procedure = new WKF.Classes.PRCD();
                                            // The procedure is looked up by that Id inside the
                                            // same transaction, and the result of Read alone
                                            // decides whether a management act is written.
                                            procedure.ID_RGD = idProcedure;

                                            // se il procedimento non esiste, non importo il Management Act
                                            if (procedure.Read(sqlTransaction, out theErrorMessage) == true)
                                            {
                                                // management act
                                                WKF.Classes.PRMT managementAct = new WKF.Classes.PRMT();
                                                // The PRMT row is created with a null ID_RGD and
                                                // links the procedure just read to the thread just
                                                // created.
                                                managementAct.ID_RGD = null;
                                                managementAct.IDPRCD_UID = procedure.ID_RGD;
                                                managementAct.IDTHRD_UID = thread.ID_RGD;

                                                if (managementAct.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                    throw new ErrorMessageException(theErrorMessage);
                                            }
                                        }
                                    }
                                }
                            }

                            // transitions
                            foreach (XmlNode xmlInfoWorkflowNode in xmlSectionInfoNode.ChildNodes)
                            {
                                // The second pass runs after every Thread node has been handled,
                                // so thread is already set when the first Transition is read. If
                                // the Workflow node has no Thread, thread stays null, and the
                                // first Transition throws at thread.ID_RGD, failing the import.
                                if (xmlInfoWorkflowNode.Name == "Transitions")
                                {
                                    foreach (XmlNode xmlInfoWorkflowTransNode in xmlInfoWorkflowNode.ChildNodes)
                                    {
                                        if (xmlInfoWorkflowTransNode.Name == "Transition")
                                        {
                                            // All eight attributes read here are required, and a
                                            // missing one throws.
                                            string idMyTransition = xmlInfoWorkflowTransNode.Attributes["Id"].Value.ToUpper();
                                            DateTime registrationData = Convert.ToDateTime(xmlInfoWorkflowTransNode.Attributes["RegistrationData"].Value.ToString());
                                            string note = xmlInfoWorkflowTransNode.Attributes["Note"].Value.ToString();
                                            string messageAlert = xmlInfoWorkflowTransNode.Attributes["MessageAlert"].Value.ToString();
                                            string ordinalOne = xmlInfoWorkflowTransNode.Attributes["OrdinalOne"].Value.ToString();
                                            string ordinalTwo = xmlInfoWorkflowTransNode.Attributes["OrdinalTwo"].Value.ToString();
                                            string firstPassThread = xmlInfoWorkflowTransNode.Attributes["FirstPassThread"].Value.ToString();
                                            string lastPassThread = xmlInfoWorkflowTransNode.Attributes["LastPassThread"].Value.ToString();

                                            string idUserOwner = null;
                                            string originState = null;
                                            string destinationState = null;
                                            // Owner, OriginState, DestinationState and Appointee
                                            // are optional children, and each reference Id sits on
                                            // that node's first child.
                                            XmlNode xmlOwner = xmlInfoWorkflowTransNode.SelectSingleNode("Owner");
                                            XmlNode xmlOriginState = xmlInfoWorkflowTransNode.SelectSingleNode("OriginState");
                                            XmlNode xmlDestinationState = xmlInfoWorkflowTransNode.SelectSingleNode("DestinationState");
                                            XmlNode xmlAppointee = xmlInfoWorkflowTransNode.SelectSingleNode("Appointee");

                                            if (xmlOwner != null)
                                                idUserOwner = xmlOwner.ChildNodes[0].Attributes["Id"].Value.ToUpper();

                                            if (xmlOriginState != null)
                                                originState = xmlOriginState.ChildNodes[0].Attributes["Id"].Value.ToUpper();

                                            if (xmlDestinationState != null)
                                                destinationState = xmlDestinationState.ChildNodes[0].Attributes["Id"].Value.ToUpper();

                                            string incaricatoRuolo = null;
                                            string idUffInc = null;
                                            string idGrupInc = null;
                                            string idUserInc = null;

                                            // The Appointee's first child names an office, a group
                                            // or a user by ModelNumber, and exactly one of the
                                            // three Ids is set; a RoleCode is kept only for an
                                            // office. Any other model leaves all four values null.
                                            if (xmlAppointee != null)
                                            {
                                                XmlNode xmlAppointeeRF = xmlAppointee.ChildNodes[0];
                                                string idAppointee = xmlAppointeeRF.Attributes["Id"].Value.ToUpper();
                                                string modelNumberAppointee = xmlAppointeeRF.Attributes["ModelNumber"].Value.ToUpper();

                                                if (modelNumberAppointee.ToUpper() == "MSTSYS-PRJ-ERP-SEC-UFFC")
                                                {
                                                    idUffInc = idAppointee;

                                                    XmlAttribute xmlAttributeRoleCode = xmlAppointee.Attributes["RoleCode"];
                                                    if (xmlAttributeRoleCode != null)
                                                        incaricatoRuolo = xmlAttributeRoleCode.Value.ToUpper();
                                                }
                                                else if (modelNumberAppointee.ToUpper() == "MSTSYS-PRJ-ERP-SEC-GRUP")
                                                {
                                                    idGrupInc = idAppointee;
                                                }
                                                else if (modelNumberAppointee.ToUpper() == "MSTSYS-PRJ-ERP-SEC-USER")
                                                {
                                                    idUserInc = idAppointee;
                                                }
                                            }

                                            WKF.Classes.SREC transition = new WKF.Classes.SREC();
                                            transition.ID_RGD = idMyTransition;
                                            transition.NOTE_TXX = note;
                                            transition.OWNER_OWN = idUserOwner;
                                            transition.IDRECO_UID = RecordId;
                                            transition.IDSTTO_UID = destinationState;
                                            transition.IDSTTOPR_UID = originState;
                                            transition.MESALERT_TXX = messageAlert;
                                            transition.IDTHRD_UID = thread.ID_RGD;
                                            transition.REGDATA_DTR = registrationData;
                                            // Ordinals are parsed as 64-bit integers, so "12"
                                            // becomes 12; empty or non-numeric text throws.
                                            transition.ORDINAL1_ING = System.Convert.ToInt64(ordinalOne);
                                            transition.ORDINAL2_ING = System.Convert.ToInt64(ordinalTwo);
                                            // The test ignores case: "True" gives true, and any
                                            // other text gives false without failing.
                                            transition.FIRSTSTT_SNG = (firstPassThread.ToLower() == "true" ? true : false);
                                            transition.LASTSTT_SNG = (lastPassThread.ToLower() == "true" ? true : false);
                                            transition.INCRUOLO_TXC = incaricatoRuolo;
                                            transition.IDUFFINC_UID = idUffInc;
                                            transition.IDGRUINC_UID = idGrupInc;
                                            transition.IDUSEINC_UID = idUserInc;

                                            if (transition.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                throw new ErrorMessageException(theErrorMessage);
                                        }
                                    }
                                }
                            }

                            // aggiornamento dello stato corrente e del primo stato del thread
                            if (thread != null)
                            {
                                // Runs only when a Thread was read; the state Ids remembered in
                                // the first pass are written now that the transitions exist.
                                thread.IDSRECCR_UID = idSrecCreator;
                                thread.IDSRECUL_UID = idSrecLast;

                                if (thread.UpdateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                        #endregion Worflow
                    }
                    #endregion Creo security

                    #region Figure
                    // index entity figures by part number
                    SortedList slFigures = new SortedList();
                    // Every field binding of the concrete entity must find its node in Fields.
                    // Fields is required, and a null section throws in the loop below.
                    List<FieldBinding> fieldCollection = entityActive.BindingFigures.FieldDefinitions;

                    foreach (XmlNode xmlEntityFigure in xmlSectionFields.ChildNodes)
                    {
                        // Keys are upper-cased PartNumbers, and a repeated PartNumber makes
                        // SortedList.Add throw, which fails the import.
                        string keyPartNumber = xmlEntityFigure.Attributes["PartNumber"].Value.ToUpper();
                        slFigures.Add(keyPartNumber, xmlEntityFigure);
                    }

                    // assign entity instance values
                    foreach (FieldBinding fieldBinding in fieldCollection)
                    {
                        string fieldName = fieldBinding.FieldName;
                        TypeManager tipologyRule = new TypeManager(entityActive.BindingFigures.GetFieldRule(fieldBinding.FieldName).RuleCode);
                        ParentBinding parentFieldBinding = entityActive.BindingFigures.GetParentBinding(fieldName);
                        string modelNumberReferencedEntity = null;

                        // For a field that refers to another entity, an instance of the referenced
                        // type is created only to read its ModelNumber, which decides below
                        // whether a UID value is a file reference.
                        if (parentFieldBinding != null)
                            modelNumberReferencedEntity = ((BoundEntity)Activator.CreateInstance(parentFieldBinding.ForeignKeyEntity)).BindingFigures.ModelNumber;

                        string fieldPartNumber = entityActive.BindingFigures.GetPartNumber(fieldName);
                        // The indexer returns null when no Fields node has this part number, and
                        // the next line then throws, so the XML must cover every field of the
                        // entity.
                        XmlNode xmlNodeEntityFigure = (XmlNode)slFigures[fieldPartNumber];
                        XmlNode xmlNodeFieldBinding = xmlNodeEntityFigure.SelectSingleNode("FieldBinding");
                        XmlNode xmlNodeValue = xmlNodeEntityFigure.SelectSingleNode("Value");

                        // The node found by part number must name the same field, compared without
                        // case; a mismatch returns false and rolls back only an owned transaction.
                        if (xmlNodeFieldBinding.Attributes["FieldName"].Value.ToUpper() != fieldName.ToUpper())
                        {
                            theErrorMessage = new ErrorMessage("Errore! Match negativo tra i campi dell'Entità.");
                            if (theSqlTransaction == null)
                                SqlServerDriver.RollbackTransaction(sqlTransaction);
                            return false;
                        }

                        // figure instance value is assigned
                        if (xmlNodeValue != null)
                        {
                            // Without a Value node, the field keeps whatever the blank instance
                            // holds. Otherwise every child of the field node is scanned and only
                            // the FieldRule nodes act; FieldBinding and Value fall through the
                            // switch.
                            foreach (XmlNode xmlNodeFigureContent in xmlNodeEntityFigure.ChildNodes)
                            {
                                string ruleCode = null;
                                XmlNode xmlNodeEntityReference = null;
                                XmlNode xmlNodeFileReference = null;

                                switch (xmlNodeFigureContent.Name)
                                {
                                    case "FieldRuleNumeric":
                                        ruleCode = xmlNodeFigureContent.Attributes["RuleCode"].Value.ToUpper();

                                        // The numeric rule code picks the type: ING parses to
                                        // Int64, and IMP, ALI and NMC parse to decimal using the
                                        // current culture's separator. Any other code leaves the
                                        // field unset.
                                        switch (ruleCode)
                                        {
                                            case "ING":
                                                entityActive.BindingFigures.SetFieldValue(fieldName, Convert.ToInt64(xmlNodeValue.InnerText));
                                                break;

                                            case "IMP":
                                            case "ALI":
                                            case "NMC":
                                                entityActive.BindingFigures.SetFieldValue(fieldName, Convert.ToDecimal(xmlNodeValue.InnerText));
                                                break;
                                        }

                                        break;

                                    case "FieldRuleBoolean":
                                        // Only some casing of "true" or "false" sets the field;
                                        // any other text leaves it unchanged rather than failing.
                                        if (xmlNodeValue.InnerText.ToLower() == "true")
                                        {
                                            entityActive.BindingFigures.SetFieldValue(fieldName, true);
                                        }
                                        else if (xmlNodeValue.InnerText.ToLower() == "false")
                                        {
                                            entityActive.BindingFigures.SetFieldValue(fieldName, false);
                                        }

                                        break;

                                    case "FieldRuleDate":
                                        // Parsed with the current culture, and text it cannot
                                        // parse throws.
                                        entityActive.BindingFigures.SetFieldValue(fieldName, Convert.ToDateTime(xmlNodeValue.InnerText));
                                        break;

                                    case "FieldRuleString":
                                        ruleCode = xmlNodeFigureContent.Attributes["RuleCode"].Value.ToUpper();

                                        // The string rule code decides where the value comes from:
                                        // OWN and COW take the Id of a nested EntityReference, UID
                                        // takes a file or an entity reference, FLG always takes a
                                        // file reference, and any other code takes the raw text of
                                        // Value.
                                        switch (ruleCode)
                                        {
                                            case "OWN":
                                            case "COW":
                                                xmlNodeEntityReference = xmlNodeValue.SelectSingleNode("EntityReference");
                                                entityActive.BindingFigures.SetFieldValue(fieldName, xmlNodeEntityReference.Attributes["Id"].Value.ToUpper());
                                                break;

                                            case "UID":
                                                // The && keeps the null case safe: a UID field with
                                                // no parent binding goes to the entity-reference
                                                // branch, while one whose parent model is FPTR is
                                                // handled as a file.
                                                if (parentFieldBinding != null && modelNumberReferencedEntity.ToUpper() == "MSTSYS-PRJ-ERP-DMS-FPTR")
                                                {
                                                    // reference value is FPTR model
                                                    xmlNodeFileReference = xmlNodeValue.SelectSingleNode("FileReference");

                                                    // The attached files are linked to this record's
                                                    // Id, which the entity row also takes further down. The
                                                    // byte counter is shared by reference, so it adds up
                                                    // the sizes of the files across the whole tree.
                                                    if (CreateFileAndFptrFromXmlNodeReferenceFile(sqlTransaction, xmlNodeFileReference, ID_RGD, theXmlFolderPath, ref theFILEsTotalBytesDimensions, out theErrorMessage) == false)
                                                        throw new ErrorMessageException(theErrorMessage);

                                                    entityActive.BindingFigures.SetFieldValue(fieldName, xmlNodeFileReference.Attributes["Id"].Value.ToUpper());
                                                }
                                                else
                                                {
                                                    // reference value is not FPTR model
                                                    xmlNodeEntityReference = xmlNodeValue.SelectSingleNode("EntityReference");
                                                    entityActive.BindingFigures.SetFieldValue(fieldName, xmlNodeEntityReference.Attributes["Id"].Value.ToUpper());
                                                }

                                                break;

                                            case "FLG":
                                                // FLG always creates the file and its FPTR row, just
                                                // as a UID that refers to FPTR does, and stores the
                                                // FileReference Id.
                                                xmlNodeFileReference = xmlNodeValue.SelectSingleNode("FileReference");

                                                if (CreateFileAndFptrFromXmlNodeReferenceFile(sqlTransaction, xmlNodeFileReference, ID_RGD, theXmlFolderPath, ref theFILEsTotalBytesDimensions, out theErrorMessage) == false)
                                                    throw new ErrorMessageException(theErrorMessage);

                                                entityActive.BindingFigures.SetFieldValue(fieldName, xmlNodeFileReference.Attributes["Id"].Value.ToUpper());
                                                break;

                                            default:
                                                // Unrecognised string codes store the Value text as
                                                // it is, without upper-casing.
                                                entityActive.BindingFigures.SetFieldValue(fieldName, xmlNodeValue.InnerText);
                                                break;
                                        }

                                        break;
                                }
                            }
                        }
                    }

                    // update instance properties
                    BoundEntity activeEntity = null;

                    if (BoundEntity.GetBoundEntityInstance(schdModelNumber, TELNEREXAccountId, TELNEREXSessionId, out activeEntity, out theErrorMessage) == false)
                        throw new ErrorMessageException(theErrorMessage);

                    // The entity row takes this instance's ID_RGD and is inserted only after every
                    // field has been assigned, so a single CreateRaw writes the whole row.
                    entityActive.ID_RGD = ID_RGD;

                    if (entityActive.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                    #endregion Figure

                    #region Allegati
                    // Attachments are written after the entity row and linked to its ID_RGD. Every
                    // child node is passed on, whatever its name.
                    if (xmlSectionAttachments != null)
                    {
                        foreach (XmlNode xmlNodeEntity in xmlSectionAttachments.ChildNodes)
                        {
                            if (CreateFileAndFptrFromXmlNodeReferenceFile(sqlTransaction, xmlNodeEntity, entityActive.ID_RGD, theXmlFolderPath, ref theFILEsTotalBytesDimensions, out theErrorMessage) == false)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    #endregion Allegati

                    #region Creo ChildEntities
                    // Children are handled last, after this record's rows and files, each with a
                    // full recursive import in the same transaction.
                    if (xmlSectionChildEntities != null)
                    {
                        SortedList slxmlNodeEntitiesList = new SortedList();
                        // Counts Entity nodes only, starting at 1, and gives each child its
                        // position in document order.
                        Int32 sequence = 0;

                        foreach (XmlNode xmlNodeEntity in xmlSectionChildEntities.ChildNodes)
                        {
                            if (xmlNodeEntity.Name != "Entity")
                                continue;

                            sequence++;
                            // The key appends the child's position, padded to ten digits, to its
                            // ReferenceLevel, so children sort by level and keep document order
                            // within a level; unlike parents, two children can share a level. For
                            // example, ReferenceLevel 2 on the third Entity gives "2,0000000003",
                            // which with a comma as decimal separator parses to 2.0000000003.
                            decimal entityReferenceLevel = System.Convert.ToDecimal(xmlNodeEntity.Attributes["ReferenceLevel"].Value.ToString() + "," + sequence.ToString().PadLeft(10, '0'));
                            slxmlNodeEntitiesList.Add(entityReferenceLevel, xmlNodeEntity);
                        }

                        for (int i = 0; i < slxmlNodeEntitiesList.Count; i++)
                        {
                            XmlNode xmlNodeEntity = (XmlNode)slxmlNodeEntitiesList.GetByIndex(i);

                            string entityId = xmlNodeEntity.Attributes["Id"].Value.ToUpper();
                            string entityModelNumber = xmlNodeEntity.Attributes["ModelNumber"].Value.ToUpper();
                            string preserveMasterRecord = null;

                            if (xmlNodeEntity.Attributes["PreserveMasterRecord"] != null)
                                preserveMasterRecord = xmlNodeEntity.Attributes["PreserveMasterRecord"].Value.ToUpper();

                            SEC.Classes.RECO entityChild = new SEC.Classes.RECO();

                            // Same rule as for parents: a missing or true PreserveMasterRecord
                            // reuses the stored record, and any other value creates a new one from
                            // the child's Info section.
                            if (preserveMasterRecord == null || preserveMasterRecord.ToLower() == "true")
                            {
                                entityChild.ID_RGD = entityId;

                                if (entityChild.Read(sqlTransaction, out theErrorMessage) == false)
                                    throw new ErrorMessageException(theErrorMessage);

                                entityChild.ARCSUMRY_TXX = null;
                                entityChild.ARCERROR_TXX = null;
                                entityChild.IDARCENV_UID = null;
                                entityChild.IDVOLU_UID = null;
                                entityChild.IDPLCY_UID = null;

                                if (entityChild.UpdateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                            else
                            {
                                // A child created fresh gets the same values as a new parent: Info
                                // data, the XML owner or else the session user, and all flags,
                                // workflow and archive fields reset.
                                DateTime? entityRegistrationData = null;
                                string ownerUserRuid = null;
                                string entityRecordStatus = null;
                                string entityDeleteReason = null;

                                foreach (XmlNode xmlNodeInfo in xmlNodeEntity.ChildNodes)
                                {
                                    if (xmlNodeInfo.Name != "Info")
                                        continue;

                                    foreach (XmlNode xmlInfoParameter in xmlNodeInfo.ChildNodes)
                                    {
                                        if (xmlInfoParameter.Name == "RegistrationData")
                                        {
                                            entityRegistrationData = Convert.ToDateTime(xmlInfoParameter.InnerText);
                                        }

                                        if (xmlInfoParameter.Name == "StatoNativo")
                                        {
                                            entityRecordStatus = xmlInfoParameter.InnerText == "" ? null : xmlInfoParameter.InnerText;
                                        }

                                        if (xmlInfoParameter.Name == "CausaleCancellazione")
                                        {
                                            entityDeleteReason = xmlInfoParameter.InnerText == "" ? null : xmlInfoParameter.InnerText;
                                        }

                                        if (xmlInfoParameter.Name == "Security")
                                        {
                                            foreach (XmlNode xmlSecurityParameter in xmlInfoParameter.ChildNodes)
                                            {
                                                if (xmlSecurityParameter.Name == "Owner")
                                                {
                                                    ownerUserRuid = xmlSecurityParameter.ChildNodes[0].Attributes["Id"].Value.ToUpper();
                                                }
                                            }
                                        }
                                    }
                                }

                                string schemaTableName = "";

                                if (!GetNomeTabellaByModelNumber(entityModelNumber, out schemaTableName, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                entityChild.ID_RGD = entityId;
                                entityChild.REGDATA_DTR = entityRegistrationData;
                                entityChild.OWNER_OWN = (ownerUserRuid != null ? ownerUserRuid : SESS.ActiveSession.IDUSER_UID);
                                entityChild.SCHDNOME_TXG = schemaTableName;
                                entityChild.SCHDMODN_TXG = entityModelNumber;
                                entityChild.DELETE_SNG = false;
                                entityChild.ISACL_SNG = false;
                                entityChild.DTULTMOD_DTC = null;
                                entityChild.IDSTTOUL_UID = null;
                                entityChild.IDRECWKF_UID = null;
                                entityChild.IDSTTARB_UID = null;
                                entityChild.DTGARBAG_DTC = null;
                                entityChild.DEFAULT_SNG = false;
                                entityChild.SISTEMA_SNG = false;
                                entityChild.ARCSUMRY_TXX = null;
                                entityChild.ARCERROR_TXX = null;
                                entityChild.IDARCENV_UID = null;
                                entityChild.IDVOLU_UID = null;
                                entityChild.IDPLCY_UID = null;
                                entityChild.STNATIVO_TXC = entityRecordStatus;
                                entityChild.CAUSCANC_TXG = entityDeleteReason;

                                if (entityChild.CreateRaw(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }

                            // create child entities
                            if (entityChild.CreateEntityFromXmlNode(sqlTransaction, theXmlFolderPath, xmlNodeEntity, ref theFILEsTotalBytesDimensions, out theErrorMessage) == false)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    #endregion Creo ChildEntities

                    // Commits only when this call opened the transaction; a nested call leaves its
                    // work pending for the outermost call.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(sqlTransaction);
                }
                catch (Exception)
                {
                    // On any failure, the transaction is rolled back only if this call owns it;
                    // otherwise the rollback is left to the caller. The failure is rethrown as it came.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(sqlTransaction);

                    throw;
                }

                // Reached only after every step has succeeded; in a nested call nothing has been
                // committed yet.
                return true;
            }
            catch (Exception regExc)
            {
                // Whether the exception came from a failed call's ErrorMessageException or from
                // malformed XML, it is wrapped into the returned ErrorMessage and the method
                // reports false.
                theErrorMessage = new ErrorMessage(regExc);
                return false;
            }
        }

        #endregion METODI CUSTOM
    }

    #endregion RECO
}
