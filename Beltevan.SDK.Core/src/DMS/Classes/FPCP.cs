/*
 * Publishes DMS files to an external channel and removes them again, driven by one channel record
 * whose fields hold a selection query, a channel type (WS or CONS), a body format, endpoint text
 * and an optional metadata query. ExportToProvider queues the rows returned by the selection query
 * as FPTP entries, moves stale in-flight entries to an error status, then sends each pending entry
 * through UploadFile. UploadFile clones shared files, gathers metadata, dispatches on TIPO_TXC and
 * commits the publishing on the FILE. RemoveFromProvider runs the same three-phase cycle with FPTD
 * entries and DeleteFile. WS paths build HTTP requests from the lines of ENDPOINT_TXX, while CONS
 * paths locate the archived file on disk, in the main folder or its copies.
 */
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FPCP", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FPCP")]
    public class FPCP : BoundEntity
    {
        [PartNumber("ZN8396DD")] [FieldBinding("NOME_____TXG", null, true, true, "Nome")] [FieldRuleString("TXG", true, null)] public string NOME_TXG;
        [PartNumber("ZN9396DD")] [FieldBinding("ATTIVO___SNG", null, true, true, "Atiivo")] [FieldRuleBoolean("SNG", false)] public bool ATTIVO_SNG;
        /// <summary>
        /// Channel type. UploadFile, DownloadFile and DeleteFile switch on it and handle only "WS"
        /// and "CONS", the two keys offered by UIGetListaTipi. Any other value makes those methods
        /// fail with "Tipo canale non implementato".
        /// </summary>
        [PartNumber("AN0396ED")] [FieldBinding("TIPO_____TXC", null, true, true, "Tipo")] [FieldRuleString(0, 50, null, true, null)] public string TIPO_TXC;
        /// <summary>
        /// Only "JSON" is handled by the web-service methods. Any other value makes each of them
        /// fail with "Tipo formato non implementato", either before the request is sent (POST, PUT)
        /// or after the response arrives (GET).
        /// </summary>
        [PartNumber("AN1396ED")] [FieldBinding("FORMATO__TXC", null, true, true, "Formato")] [FieldRuleString(0, 50, null, false, null)] public string FORMATO_TXC;
        /// <summary>
        /// For WS channels this is multi-line text: the first non-blank line is the address, a
        /// "-className" line and a "-deletionType" line give parameters, and "-h" lines give
        /// request headers. For CONS channels the whole value is passed as the conservation profile
        /// code to GETDATIUPLOADPROFILOCONS.
        /// </summary>
        [PartNumber("AN2396ED")] [FieldBinding("ENDPOINT_TXX", null, true, true, "Endpoint")] [FieldRuleString("TXX", false, null)] public string ENDPOINT_TXX;
        [PartNumber("AN3396ED")] [FieldBinding("CREDENZ__TXX", null, true, true, "Credenziali")] [FieldRuleString("TXX", false, null)] public string CREDENZ_TXX;
        /// <summary>
        /// ExportToProvider runs this text with an empty parameter list. Each result row must
        /// expose an ID_FPTR column, and each row becomes one new queue entry for this channel.
        /// </summary>
        [PartNumber("AN4396ED")] [FieldBinding("QRYSELEZ_SQL", null, true, true, "Query di selezione")] [FieldRuleString("SQL", true, null)] public string QRYSELEZ_SQL;
        [PartNumber("AN5396ED")] [FieldBinding("PRIOCODA_ING", null, true, true, "Priorità Coda")] [FieldRuleNumeric("ING", 0)] public Int64 PRIOCODA_ING;
        [PartNumber("AN6396ED")] [FieldBinding("RETRYMAX_ING", null, true, true, "Retry Max")] [FieldRuleNumeric("ING", 0)] public Int64 RETRYMAX_ING;
        [PartNumber("AN7396ED")] [FieldBinding("TMOUTINV_ING", null, true, true, "Time Out Invio")] [FieldRuleNumeric("ING", 0)] public Int64 TMOUTINV_ING;
        [PartNumber("ON8396FD")] [FieldBinding("QRYMETA__SQL", null, true, true, "Query lettura metadati")] [FieldRuleString("SQL", false, null)] public string QRYMETA_SQL;
        [PartNumber("RN1396FD")] [FieldBinding("MODMOVE__SNG", null, true, true, "Modalità Move")] [FieldRuleBoolean("SNG", false)] public bool MODMOVE_SNG;



        /// <summary>
        /// The summary is just the channel name. The try/catch follows the class convention of
        /// returning false with an ErrorMessage instead of throwing.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = this.NOME_TXG;
                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); theSummaryText = null; return false; }
        }

        /// <summary>
        /// Supplies the selectable TIPO_TXC values as key/label pairs. The keys are the exact
        /// strings matched by the switch statements below. No default value is proposed, so
        /// theDefaultValue is always null.
        /// </summary>
        public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipi = new List<KeyValuePair<object, string>>();
                theListaTipi.Add(new KeyValuePair<object, string>("WS", "Web Service"));
                theListaTipi.Add(new KeyValuePair<object, string>("CONS", "Conservazione"));

                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); theListaTipi = null; theDefaultValue = null; return false; }

        }

        /// <summary>
        /// Supplies the selectable FORMATO_TXC values. JSON is the only format the web-service
        /// methods can serialize or parse, so it is the only entry.
        /// </summary>
        public bool UIGetListaFormati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaFormati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaFormati = new List<KeyValuePair<object, string>>();
                theListaFormati.Add(new KeyValuePair<object, string>("JSON", "JSON"));

                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); theListaFormati = null; theDefaultValue = null; return false; }

        }


        /// <summary>
        /// Runs one publish cycle for this channel in three phases, in a fixed order: enqueue new
        /// rows, time out stale sends, then process pending entries. A per-entry upload failure is
        /// recorded on that entry and does not stop the loop. Any other failure (a query, a Create
        /// or a status change) ends the cycle with false. This method does not roll back entries
        /// created or updated before that point.
        /// </summary>
        public bool ExportToProvider(out ErrorMessage theErrorMessage)
        {
            try
            {

                //Inserimento dei FILE in coda
                var myFILEToUpload = new System.Data.DataTable();
                var myInputParameters = new List<SqlParameter>();

                // The selection query gets no parameters, so it must be self-contained. If it
                // fails, the method aborts before anything is queued.
                if (!SqlServerDriver.ReadCustomTable(QRYSELEZ_SQL, myInputParameters, out myFILEToUpload, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Inserisco i pacchetti da caricare nella coda
                foreach (System.Data.DataRow myItem in myFILEToUpload.Rows)
                {
                    // ID_FPTR is read by column name. If the query lacks that column, the lookup
                    // throws and the catch turns it into a false return.
                    string myID_FILE = myItem["ID_FPTR"].ToString();

                    FPTP myRecord = new FPTP();
                    // A new entry starts with a null id, null dates, no note and zero retries. It
                    // is linked to the pointer row from the query and to this channel through
                    // ID_RGD.
                    myRecord.ID_RGD = null;
                    myRecord.DTSELEZ_DTR = null;
                    myRecord.DTINIINV_DTC = null;
                    myRecord.DTFININV_DTC = null;
                    myRecord.DTERRINV_DTC = null;
                    myRecord.NUMRETRY_ING = 0;
                    myRecord.ERRNOTA_TXX = null;
                    myRecord.IDFPTR_UID = myID_FILE;
                    myRecord.IDFPCP_UID = this.ID_RGD;


                    // Any Create result other than Success aborts the whole cycle, so rows after
                    // the failing one are not queued in this run.
                    if (myRecord.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Metto in errore gli elementi che sono rimasti troppo tempo in INVIO
                var myToTimeOutPackages = new System.Data.DataTable();

                // Entries returned by GETFPTPINTIMEOUTINVIO for this channel are moved to EINVI
                // with a fixed note. This phase runs before the pending list is read, so the
                // pending query already sees them in their new status.
                if (!SqlServerDriver.ReadCustomTable(new GETFPTPINTIMEOUTINVIO { INPUT_ID_CANALE = { Value = this.ID_RGD } }, out myToTimeOutPackages, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (System.Data.DataRow myItem in myToTimeOutPackages.Rows)
                {
                    FPTP myPackage = new FPTP();
                    myPackage.LoadFromDataRow(myItem);
                    myPackage.ERRNOTA_TXX = "Superato timeout canale";
                    // SetNativeStatus is called after the note is assigned, so the note is stored
                    // together with the status change. If the status change fails, the cycle
                    // aborts.
                    if (myPackage.SetNativeStatus("EINVI", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Esecuzione elementi della coda che non questo canale deve lavorare
                var myPackagesToUpload = new System.Data.DataTable();

                // Reads the entries this channel must process now. Each entry is marked, sent and
                // then marked again with the outcome.
                if (!SqlServerDriver.ReadCustomTable(new GETFPTPDALAVORARE { INPUT_ID_CANALE = { Value = this.ID_RGD } }, out myPackagesToUpload, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (System.Data.DataRow myItem in myPackagesToUpload.Rows)
                {
                    FPTP myPackage = new FPTP();
                    // The entry is moved to IINVI before UploadFile runs. If that status change
                    // fails, the cycle aborts and the file is not sent.
                    myPackage.LoadFromDataRow(myItem);
                    //in realtà potrebbe ripetersi l'elaborazione di un pacchetto non andato a buon fine perchè rimasto troppo tempo in INVIO, meglio non prevenire la cosa perchè il pacchetto è stato ugualmente inviato

                    if (myPackage.SetNativeStatus("IINVI", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // An upload failure does not stop the loop. The failure message is copied into
                    // the entry's note, the entry is set to EINVI, and processing continues with
                    // the next entry. Only a failure of that status change aborts the cycle.
                    if (!this.UploadFile(myPackage, out theErrorMessage))
                    {
                        myPackage.ERRNOTA_TXX = theErrorMessage.Message;
                        if (myPackage.SetNativeStatus("EINVI", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    else
                    {
                        // After a successful upload, FINVI closes the entry. UploadFile has
                        // already committed the publishing on the FILE by this point.
                        if (myPackage.SetNativeStatus("FINVI", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Removal counterpart of ExportToProvider. It runs the same three phases with FPTD
        /// entries, uses the statuses EELIM, IELIM and FELIM, and calls DeleteFile with the stored
        /// endpoint id instead of UploadFile.
        /// </summary>
        public bool RemoveFromProvider(out ErrorMessage theErrorMessage)
        {
            try
            {
                //Inserimento dei pacchetti da rimuovere in coda

                var myFILECPToDelete = new System.Data.DataTable();

                // Unlike the export cycle, candidates come from the fixed query GETFPTDDACREARE
                // filtered by this channel, not from a configurable SQL text. Each returned row
                // must expose an IDFILECP column.
                if (!SqlServerDriver.ReadCustomTable(new GETFPTDDACREARE { INPUT_ID_CANALE = { Value = this.ID_RGD } }, out myFILECPToDelete, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Inserisco i pacchetti da cancellare nella coda
                foreach (System.Data.DataRow myItem in myFILECPToDelete.Rows)
                {
                    // The value is the id the endpoint returned at publish time. It is stored as
                    // text and later passed unchanged to DeleteFile.
                    string myIDFILECP = myItem["IDFILECP"].ToString();

                    FPTD myRecord = new FPTD();
                    myRecord.ID_RGD = null;
                    myRecord.DTSELEZ_DTR = null;
                    myRecord.DTINIELI_DTC = null;
                    myRecord.DTFINELI_DTC = null;
                    myRecord.DTERRELI_DTC = null;
                    myRecord.NUMRETRY_ING = 0;
                    myRecord.ERRNOTA_TXX = null;
                    // Besides the endpoint file id, the entry is linked to this channel. As in the
                    // export cycle, it starts with null dates and zero retries.
                    myRecord.IDFILECP_TXG = myIDFILECP;
                    myRecord.IDFPCP_UID = this.ID_RGD;


                    // A failed Create aborts the cycle, so candidates after the failing row are
                    // not queued in this run.
                    if (myRecord.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Metto in errore gli elementi che sono rimasti troppo tempo in INVIO
                var myToTimeOutPackages = new System.Data.DataTable();

                // Removal entries of this channel that GETFPTDINTIMEOUTINVIO returns are set to
                // EELIM with a fixed note. This runs before the pending list is read.
                if (!SqlServerDriver.ReadCustomTable(new GETFPTDINTIMEOUTINVIO { INPUT_ID_CANALE = { Value = this.ID_RGD } }, out myToTimeOutPackages, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (System.Data.DataRow myItem in myToTimeOutPackages.Rows)
                {
                    FPTD myPackage = new FPTD();
                    myPackage.LoadFromDataRow(myItem);
                    myPackage.ERRNOTA_TXX = "Superato timeout canale";
                    if (myPackage.SetNativeStatus("EELIM", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Esecuzione elementi della coda che non questo canale deve lavorare
                var myPackagesToUpload = new System.Data.DataTable();

                // Pending removal entries are processed one at a time, in the order the query
                // returns them.
                if (!SqlServerDriver.ReadCustomTable(new GETFPTDDALAVORARE { INPUT_ID_CANALE = { Value = this.ID_RGD } }, out myPackagesToUpload, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (System.Data.DataRow myItem in myPackagesToUpload.Rows)
                {
                    FPTD myPackage = new FPTD();
                    myPackage.LoadFromDataRow(myItem);

                    // The entry is moved to IELIM before DeleteFile runs. If this status change
                    // fails, the cycle aborts and the remote delete is not attempted.
                    if (myPackage.SetNativeStatus("IELIM", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // For CONS channels DeleteFile always returns false. Every removal entry of
                    // such a channel therefore ends in EELIM, with the "cannot be removed" message
                    // as its note.
                    if (!this.DeleteFile(myPackage.IDFILECP_TXG, out theErrorMessage))
                    {
                        myPackage.ERRNOTA_TXX = theErrorMessage.Message;
                        if (myPackage.SetNativeStatus("EELIM", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    else
                    {
                        // A successful remote delete closes the entry with FELIM.
                        if (myPackage.SetNativeStatus("FELIM", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Sends the file behind one queue entry and records the publication. Any failure returns
        /// false with the message, which ExportToProvider stores on the entry. The steps run in
        /// order: read the pointer, reject an already processed pointer, clone the file if it is
        /// shared, collect metadata, transfer by channel type, then commit publishing on the FILE
        /// the pointer references at that moment.
        /// </summary>
        private bool UploadFile(FPTP theFPTP, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                FPTR fptr = new FPTR();
                fptr.ID_RGD = theFPTP.IDFPTR_UID;
                // The pointer row is loaded by the id held on the queue entry. A missing row
                // aborts the upload.
                if (!fptr.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A pointer whose IDFPCP_UID is already set is treated as already processed. It is
                // rejected with a LogicalViolation, which becomes the queue entry's note.
                if(fptr.IDFPCP_UID != null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Il puntatore file risulta già elaborato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                //Se il puntatore è il 'riferimento originario' del file viene eseguito uno spostamento del file nell'archiviazione , se non è il puntatore originario viene duplicato il file
                System.Data.DataTable myDati = null;
                // GETNUMEROPUNTATORISTESSOFILE must return at least one row with an int count in
                // its first cell. Rows[0][0] is read and cast without a row check, so any other
                // shape throws.
                if (!SqlServerDriver.ReadCustomTable(new GETNUMEROPUNTATORISTESSOFILE { INPUT_IDFILE = { Value = fptr.IDFILE_UID } }, out myDati, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Example: if three pointers reference the same file, the count is 3, so this
                // pointer is moved to its own clone while the others keep the original. With a
                // count of 1, the original file is used as is.
                if ((int)myDati.Rows[0][0] > 1)
                {
                    //Duplico il file
                    FILE originalFILE = new FILE();
                    originalFILE.ID_RGD = fptr.IDFILE_UID;
                    if (!originalFILE.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string myFileClonato = null;
                    if (!originalFILE.Clone(out myFileClonato, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Attacco il puntatore a quello nuovo
                    fptr.IDFILE_UID = myFileClonato;

                    // UpdateRaw saves the new IDFILE_UID before any transfer is attempted. Nothing
                    // in this method undoes it, so the clone stays attached to the pointer even if
                    // the upload later fails.
                    if (fptr.UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }


                // Determinazione dei meta
                List<KeyValuePair<string, object>> myMetaData = null;


                // When no metadata query is configured, myMetaData stays null and is passed on as
                // null to the transfer method.
                if (this.QRYMETA_SQL != null)
                {
                    myDati = new System.Data.DataTable();
                    var myInputParameters = new List<SqlParameter>();

                    myInputParameters = new List<SqlParameter>();
                    // The pointer id is the only value the metadata query receives, and only under
                    // the name @ID_FPTR.
                    myInputParameters.Add(new SqlParameter("@ID_FPTR", fptr.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable(this.QRYMETA_SQL, myInputParameters, out myDati, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Exactly one row is required. Its columns become name/value pairs in column
                    // order. For example, columns RELATIVE_PATH and S4 give two pairs in that
                    // order. Zero rows and several rows abort the upload, each with its own
                    // LogicalViolation message.
                    if (myDati.Rows.Count == 1)
                    {
                        myMetaData = new List<KeyValuePair<string, object>>();
                        for (int myIdx = 0; myIdx < myDati.Columns.Count; myIdx++)
                        {
                            myMetaData.Add(new KeyValuePair<string, object>(myDati.Columns[myIdx].ColumnName, myDati.Rows[0][myIdx]));
                        }
                    }
                    else if (myDati.Rows.Count == 0)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Non sono stati trovati i metadati richiesti", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    else
                    {
                        throw new ErrorMessageException(new ErrorMessage("La query per i metadati ha restituito più record", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                }


                string myEndpointFileID = null;

                //Esecuzione upload cpoia file
                switch (this.TIPO_TXC)
                {
                    case "WS":
                        // The async web-service call is waited on synchronously through Result. On
                        // success its OutputData holds the documentID returned by the service,
                        // which becomes the endpoint file id.
                        var myTaskResult1 = this.UploadToWebService(fptr.IDFILE_UID, myMetaData);
                        if (!myTaskResult1.Result.Success)
                        {
                            throw new ErrorMessageException(myTaskResult1.Result.ErrorMessage);
                        }
                        myEndpointFileID = myTaskResult1.Result.OutputData.ToString();
                        break;
                    case "CONS":
                        // The CONS path transfers no bytes. It only verifies that the archived
                        // copy exists and matches the DMS hash, and it builds the endpoint id from
                        // the archive location.
                        if (!this.UploadToConservazione(fptr.IDFILE_UID, myMetaData, out myEndpointFileID, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        break;
                    default:
                        throw new ErrorMessageException(new ErrorMessage("Tipo canale non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                }

                //Se va a buon fine il trasferimento del file il file del DMS può essere segnato come pubblicato
                FILE myFILE = new FILE();
                // The FILE is read again by the pointer's current IDFILE_UID. After cloning that
                // is the clone, so the publication is recorded on the copy that was actually sent.
                myFILE.ID_RGD = fptr.IDFILE_UID;
                if (!myFILE.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reached only after a successful transfer. It stores this channel's id and the
                // endpoint id on the FILE.
                if (!myFILE.CommitPublishing(this.ID_RGD, myEndpointFileID, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }




        /// <summary>
        /// Returns a published file's bytes from the endpoint id stored at upload time, choosing
        /// the source by TIPO_TXC. The CONS case returns from inside the switch because
        /// DownloadFromConservazione already fills theBytes. The WS case breaks out of the switch
        /// to unpack OutputData.
        /// </summary>
        internal bool DownloadFile(string theEndpointFileId, out byte[] theBytes, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                Task<TaskResult> myTaskResult;
                switch (this.TIPO_TXC)
                {
                    case "WS":
                        // Blocks on the async download through Result. Its failure message is
                        // rethrown so the catch below converts it into a false return with null
                        // bytes.
                        myTaskResult = this.DownloadFromWebService(theEndpointFileId);
                        if (!myTaskResult.Result.Success)
                        {
                            throw new ErrorMessageException(myTaskResult.Result.ErrorMessage);
                        }                        
                        break;
                    case "CONS":
                        if (!this.DownloadFromConservazione(theEndpointFileId, out theBytes, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        return true;
                    default:
                        throw new ErrorMessageException(new ErrorMessage("Tipo canale non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                }
                // Only the WS case reaches this line, since the other cases return or throw. The
                // cast expects the byte array that DownloadFromWebService places in OutputData.
                theBytes = (byte[])myTaskResult.Result.OutputData;

                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); theBytes = null; return false; }
        }

        /// <summary>
        /// Removes a published file from the channel. Only WS channels can succeed. CONS always
        /// fails with a message saying the channel does not allow removal, and other types fail as
        /// not implemented.
        /// </summary>
        internal bool DeleteFile(string theEndpointFileId, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                switch (this.TIPO_TXC)
                {
                    case "WS":
                        // The async delete is awaited synchronously through Result. A failed
                        // TaskResult is rethrown and then returned as false by the catch.
                        var myTaskResult = this.DeleteFromWebService(theEndpointFileId);
                        if (!myTaskResult.Result.Success)
                        {
                            throw new ErrorMessageException(myTaskResult.Result.ErrorMessage);
                        }
                        break;

                    case "CONS":
                        throw new ErrorMessageException(new ErrorMessage("Il file non può essere eliminato in quanto pubblicato su un canale che non ammette la rimozione", ErrorMessage.ErrorMessageTypes.Exception));


                    default:
                        throw new ErrorMessageException(new ErrorMessage("Tipo canale non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                }



                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Confirms that the DMS file is archived under the conservation profile named in
        /// ENDPOINT_TXX and that the copy found on disk matches its stored hash. It then returns an
        /// endpoint id of the form CLOTID|relativePath. Nothing is written to disk.
        /// </summary>
        private bool UploadToConservazione(string theIdFile, List<KeyValuePair<string, object>> theMetaData, out string theEndpointFileId, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Entity reads report through this local, while the driver call reports through
                // the out parameter. Either failure is rethrown and ends in the catch.
                ErrorMessage myErrorMessage = null;

                //Lettura del file
                FILE f = new FILE();
                f.ID_RGD = theIdFile;
                if (!f.Read(out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                //Controllo che il file sul profilo di conservazione indicato sia effettivamente archiviato secondo quel profilo
                string myClotId = null;
                string myGsdcId = null;
                System.Data.DataTable myDati = null;
                // The profile code comes from ENDPOINT_TXX, so on CONS channels that field holds a
                // profile code rather than an address.
                if (!SqlServerDriver.ReadCustomTable(new GETDATIUPLOADPROFILOCONS { INPUT_FILEID = { Value = theIdFile }, INPUT_CODICECPRO = { Value = this.ENDPOINT_TXX } }, out myDati, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Exactly one matching row is needed to get the CLOTID and GSDCID values. Zero
                // rows and several rows are both reported as "not archived under the profile".
                if (myDati.Rows.Count == 1)
                {
                    myClotId = myDati.Rows[0]["CLOTID"].ToString();
                    myGsdcId = myDati.Rows[0]["GSDCID"].ToString();
                }
                else
                {
                    throw new ErrorMessageException(new ErrorMessage("Il file non risulta archiviato seconto il profilo di conservazione indicato nel profilo di pubblicazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                //lettura di parametri cottura e archiviatura
                CLOT myCottura = new CLOT();
                myCottura.ID_RGD = myClotId;
                if (!myCottura.Read(out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                string myAbsolutePath = null;
                // This base folder is combined with the relative path to get the primary location
                // of the file.
                if (!myCottura.GetPercorsoConservazioneBase(out myAbsolutePath, out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                string myRelativePath = null;

                //Nei meta (query costruita ad-hoc) posso avere la propietà RELATIVE_PATH
                if (theMetaData != null)
                {
                    // The first RELATIVE_PATH pair wins and replaces the default layout computed
                    // below.
                    foreach (KeyValuePair<string, object> myVrm in theMetaData)
                    {
                        if (myVrm.Key == "RELATIVE_PATH")
                        {
                            myRelativePath = myVrm.Value.ToString();
                            break;
                        }
                    }
                }

                // Default layout under the relative conservation folder is folder, then "Files",
                // then the uppercased FILE id, then the file name. Example: folder A\B, id ab12
                // and name x.pdf give A\B\Files\AB12\x.pdf.
                if (myRelativePath == null)
                {
                    string myFilesFolderRelativePath = null;
                    if (!myCottura.GetPercorsoConservazioneRelativo(myGsdcId, out myFilesFolderRelativePath, out myErrorMessage))
                    {
                        throw new ErrorMessageException(myErrorMessage);
                    }
                    myRelativePath = Path.Combine(myFilesFolderRelativePath, "Files");
                    myRelativePath = Path.Combine(myRelativePath, f.ID_RGD.ToUpper());
                    myRelativePath = Path.Combine(myRelativePath, f.NOME_TXG);
                }

                //verifico se il file è effettivamente presemte della cartella principale di deposito
                string myCompletePath = Path.Combine(myAbsolutePath, myRelativePath);
                string myDetermineCompletePath = null;
                // The main storage folder is checked first. The copies are searched only when the
                // file is missing there.
                if (File.Exists(myCompletePath))
                {
                    myDetermineCompletePath = myCompletePath;
                }
                else
                {
                    //Cerco nelle copie
                    CCOP myCopie = new CCOP();
                    List<BoundEntity> myArchiviazioni = null;
                    // Reads this CLOT's copies using the filter DTARCHIV_DTC > DTCREAZ__DTC. The
                    // relative path is tried under each copy's PERCORSO_TXG in the returned order,
                    // and the first existing file is used.
                    if (!myCopie.Read(new BoundEntity.ParentReference(myCottura, "IDCLOT___UID"), "DTARCHIV_DTC > DTCREAZ__DTC", "NUMERO___ING", out myArchiviazioni, out myErrorMessage))
                    {
                        throw new ErrorMessageException(myErrorMessage);
                    }

                    foreach (CCOP myRecord in myArchiviazioni)
                    {
                        string myCandidatePath = myRecord.PERCORSO_TXG;
                        myCandidatePath = Path.Combine(myCandidatePath, myRelativePath);

                        if (File.Exists(myCandidatePath))
                        {
                            myDetermineCompletePath = myCandidatePath;
                            break;
                        }
                    }

                }

                // Neither the main folder nor any copy holds the file, so the error message names
                // the relative path that was looked for.
                if (myDetermineCompletePath == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Il file " + myRelativePath + " non è presente nella cartella di archiviazione né nelle copie disponibili", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                // The SHA-256 of the found file is compared as a string with HASH_TXG. If they
                // differ, the upload fails even though the file exists.
                if (Utility.GetFileHashSHA256(myDetermineCompletePath) != f.HASH_TXG)
                {
                    throw new ErrorMessageException(new ErrorMessage("Il file nella cartella di archiviazione non corrisponde al file presente nel DMS", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                // Example: CLOT id ab-1 and relative path X\Files\F\n.pdf give
                // "AB-1|X\Files\F\n.pdf". DownloadFromConservazione splits this value on '|' to
                // recover both parts.
                theEndpointFileId = myClotId.ToUpper() + "|" + myRelativePath;

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); theEndpointFileId = null; return false; }
        }

        /// <summary>
        /// Reverses the endpoint id built by UploadToConservazione. The part before '|' is the CLOT
        /// id and the part after it is the relative path. The base folder is rebuilt from the CPRO
        /// work folder plus the CLOT number, and then the same main-then-copies search is applied
        /// before the bytes are read.
        /// </summary>
        private bool DownloadFromConservazione(string theEndpointIdFile, out byte[] theFileData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // An id without '|' makes index 1 throw, which the catch reports as a failure with
                // null bytes.
                string myEndpointClotId = theEndpointIdFile.Split('|')[0];
                string myRelativePath = theEndpointIdFile.Split('|')[1];

                //Lettura del profilo di conservazione
                ErrorMessage myErrorMessage = null;
                CLOT myCLOT = new CLOT();
                myCLOT.ID_RGD = myEndpointClotId;
                if (!myCLOT.Read(out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                CPRO myCPRO = new CPRO();
                // The work folder comes from the CPRO referenced by the CLOT, not from the channel
                // record.
                myCPRO.ID_RGD = myCLOT.IDCPRO_UID;
                if (!myCPRO.Read(out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }


                //determinazione path fisico in cui operare
                string myCompletePath = Path.Combine(myCPRO.WORKFOLD_TXG, myCLOT.PROGPROF_ING.ToString("00000"));
                // Example: work folder D:\W and PROGPROF_ING 7 give D:\W\00007, and the relative
                // path is then appended to that.
                myCompletePath = Path.Combine(myCompletePath, myRelativePath);

                //verifico se il file è effettivamente presemte della cartella principale di deposito
                string myDetermineCompletePath = null;
                // The main folder is checked first, and only if the file is missing there are the
                // copies searched, using the same filter as on upload.
                if (File.Exists(myCompletePath))
                {
                    myDetermineCompletePath = myCompletePath;
                }
                else
                {
                    //Cerco nelle copie
                    CCOP myCopie = new CCOP();
                    List<BoundEntity> myArchiviazioni = null;
                    // The copies are read as children of this CLOT. The first one in the returned
                    // list that contains the file is used.
                    if (!myCopie.Read(new BoundEntity.ParentReference(myCLOT, "IDCLOT___UID"), "DTARCHIV_DTC > DTCREAZ__DTC", "NUMERO___ING", out myArchiviazioni, out myErrorMessage))
                    {
                        throw new ErrorMessageException(myErrorMessage);
                    }

                    foreach (CCOP myRecord in myArchiviazioni)
                    {
                        string myCandidatePath = myRecord.PERCORSO_TXG;
                        myCandidatePath = Path.Combine(myCandidatePath, myRelativePath);

                        if (File.Exists(myCandidatePath))
                        {
                            myDetermineCompletePath = myCandidatePath;
                            break;
                        }
                    }

                }

                if (myDetermineCompletePath == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Il file " + myRelativePath + " non è presente nella cartella di archiviazione né nelle copie disponibili", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }


                //Copia del file di memoria
                //Creo il file stream da cui leggere il segnale digitale (rimane aperto)
                using (FileStream myFileToDownloadStream = new FileStream(myDetermineCompletePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BinaryReader myBinaryReader = new BinaryReader(myFileToDownloadStream))
                    {
                        // The whole file is read into memory in one call. Because the stream
                        // length is cast to int, the file size must fit in an int.
                        theFileData = myBinaryReader.ReadBytes((int)myFileToDownloadStream.Length);
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); theFileData = null; return false; }
        }

        /// <summary>
        /// POSTs the file as base64 plus metadata indexes in a JSON body, using the address,
        /// className and headers taken from ENDPOINT_TXX. The service's documentID is returned as
        /// OutputData. Failures, including HTTP error statuses, are returned in the TaskResult
        /// rather than thrown.
        /// </summary>
        private async Task<TaskResult> UploadToWebService(string theIdFile, List<KeyValuePair<string, object>> theMetaData)
        {
            try
            {
                string myEndpointInfoAddress = null;
                string myEndpointInfoClassName = null;
                string myEndpointInfoDeletionType = null;
                // Throws if ENDPOINT_TXX is missing or lacks an address or className. The
                // exception is caught below and returned as a failed TaskResult.
                this.GetEndPointInfoForWebService(out myEndpointInfoAddress, out myEndpointInfoClassName, out myEndpointInfoDeletionType);

                using (HttpClient myHttpClient = this.GetHttpClientForWebService(myEndpointInfoAddress))
                {
                    using (HttpRequestMessage myHttpRequestMessage = this.GetHttpRequestForWebService(myEndpointInfoAddress, "POST"))
                    {
                        ErrorMessage myErrorMessage = null;
                        FILE myFile = new FILE();
                        myFile.ID_RGD = theIdFile;
                        if (!myFile.Read(out myErrorMessage))
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }

                        byte[] myFileData = null;
                        // Open supplies the file bytes, which are base64-encoded into the contents
                        // property of the request.
                        if (!myFile.Open(out myFileData, out myErrorMessage))
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }


                        WebServicePostInputParameters myRequest = new WebServicePostInputParameters();
                        myRequest.className = myEndpointInfoClassName;
                        myRequest.fileName = myFile.NOME_TXG;
                        myRequest.mimeType = myFile.GetContentType();
                        myRequest.contents = Convert.ToBase64String(myFileData);

                        myRequest.indexes = new List<WebServicePostInputParameters.index>();
                        // Each metadata pair with a non-null value becomes one index. The first
                        // letter of the pair's name chooses the type and the rest of the name is
                        // the field number.
                        foreach (KeyValuePair<string, object> myVrm in theMetaData)
                        {
                            if (myVrm.Value != null)
                            {
                                WebServicePostInputParameters.index mIndice = new WebServicePostInputParameters.index();

                                // Example: key S12 with value ABC gives fieldNum 12, type String
                                // and value ABC, while key D3 gives type Date. A non-numeric tail
                                // throws, failing the upload, and any other first letter leaves
                                // type null.
                                mIndice.fieldNum = Convert.ToInt32(myVrm.Key.Remove(0, 1));
                                switch (myVrm.Key.Substring(0, 1))
                                {
                                    case "S": mIndice.type = "String"; break;
                                    case "D": mIndice.type = "Date"; break;
                                }
                                mIndice.value = myVrm.Value.ToString();

                                myRequest.indexes.Add(mIndice);
                            }

                        }

                        // The format is checked before anything is sent, so an unsupported format
                        // never reaches the network.
                        if (FORMATO_TXC == "JSON")
                        {
                            var mySerializer = new JavaScriptSerializer();
                            mySerializer.MaxJsonLength = 2147483644; // Set a larger max length
                            string mySerializedRequest = mySerializer.Serialize(myRequest);
                            myHttpRequestMessage.Content = new StringContent(mySerializedRequest, Encoding.UTF8, "application/json");
                        }
                        else
                        {
                            throw new ErrorMessageException(new ErrorMessage("Tipo formato non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                        }


                        // ConfigureAwait(false) keeps the continuation off the caller's
                        // synchronization context. This matters because callers block on Result.
                        var myResponse = await myHttpClient.SendAsync(myHttpRequestMessage).ConfigureAwait(false);

                        // The body is read even on failure so it can be appended to the error
                        // text.
                        string myResponseToString = (myResponse.Content != null) ? myResponse.Content.ReadAsStringAsync().Result : null;

                        if (!myResponse.IsSuccessStatusCode)
                        {
                            // Example: a 400 response with reason "Bad Request" and body "err"
                            // yields "BadRequest - Bad Request - err". The reason and body parts
                            // are left out when they are null.
                            return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(myResponse.StatusCode.ToString() + ((myResponse.ReasonPhrase != null) ? " - " + myResponse.ReasonPhrase : "") + ((myResponseToString != null) ? " - " + myResponseToString : "")), OutputData = null };
                        }

                        string myEndpointFileID = null;
                        if (FORMATO_TXC == "JSON")
                        {
                            // The response must deserialize into an object with documentID. That
                            // string becomes the endpoint file id committed on the FILE.
                            WebServicePostOutputParameters myJSONResponse = new JavaScriptSerializer() { MaxJsonLength = 2147483644 }.Deserialize<WebServicePostOutputParameters>(myResponseToString);
                            myEndpointFileID = myJSONResponse.documentID;
                        }
                        else
                        {
                            throw new ErrorMessageException(new ErrorMessage("Tipo formato non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                        }

                        return new TaskResult { Success = true, ErrorMessage = null, OutputData = myEndpointFileID };
                    }
                }
            }
            catch (Exception ex) { return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(ex), OutputData = null }; }
        }

        /// <summary>
        /// GETs the document by appending documentId to the endpoint address and decodes the base64
        /// contents field into bytes. Exceptions are written to the log before they are returned as
        /// a failed TaskResult.
        /// </summary>
        private async Task<TaskResult> DownloadFromWebService(string theEndpointFileId)
        {
            try
            {
                string myEndpointInfoAddress = null;
                string myEndpointInfoClassName = null;
                string myEndpointInfoDeletionType = null;
                this.GetEndPointInfoForWebService(out myEndpointInfoAddress, out myEndpointInfoClassName, out myEndpointInfoDeletionType);

                using (HttpClient myHttpClient = this.GetHttpClientForWebService(myEndpointInfoAddress))
                {
                    // The id is appended as is, without URL encoding, so it must already be valid
                    // inside a query string.
                    using (HttpRequestMessage myHttpRequestMessage = this.GetHttpRequestForWebService(myEndpointInfoAddress + "?documentId=" + theEndpointFileId, "GET"))
                    {
                        var myResponse = await myHttpClient.SendAsync(myHttpRequestMessage).ConfigureAwait(false);

                        string myResponseToString = (myResponse.Content != null) ? myResponse.Content.ReadAsStringAsync().Result : null;

                        if (!myResponse.IsSuccessStatusCode)
                        {
                            return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(myResponse.StatusCode.ToString() + ((myResponse.ReasonPhrase != null) ? " - " + myResponse.ReasonPhrase : "") + ((myResponseToString != null) ? " - " + myResponseToString : "")), OutputData = null };
                        }

                        byte[] myFileData = null;
                        if (FORMATO_TXC == "JSON")
                        {
                            WebServiceGetOutputParameters myJSONResponse = new JavaScriptSerializer() { MaxJsonLength = 2147483644 }.Deserialize<WebServiceGetOutputParameters>(myResponseToString);
                            // Only contents is used. The other fields of the response are
                            // deserialized but not read here.
                            myFileData = Convert.FromBase64String(myJSONResponse.contents);

                        }
                        else
                        {
                            throw new ErrorMessageException(new ErrorMessage("Tipo formato non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                        }

                        return new TaskResult { Success = true, ErrorMessage = null, OutputData = myFileData };
                    }
                }
            }
            catch (Exception ex) { Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Error, "{482D03F9-0328-4C82-B1FE-95832EE725FE}", 9000, "FPCP", ex.Message); return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(ex), OutputData = null }; }
        }

        /// <summary>
        /// Acts according to the -deletionType value. "P" sends a DELETE with the id in the query
        /// string. A value starting with "L" sends a PUT that writes today's server date into a
        /// Date index of the document. Any other value fails as not implemented.
        /// </summary>
        private async Task<TaskResult> DeleteFromWebService(string theEndpointFileId)
        {
            try
            {
                string myEndpointInfoAddress = null;
                string myEndpointInfoClassName = null;
                string myEndpointInfoDeletionType = null;
                this.GetEndPointInfoForWebService(out myEndpointInfoAddress, out myEndpointInfoClassName, out myEndpointInfoDeletionType);

                using (HttpClient myHttpClient = this.GetHttpClientForWebService(myEndpointInfoAddress))
                {
                    //Basati su query string
                    if (myEndpointInfoDeletionType == "P")
                    {
                        // The DELETE request has no body. Success depends only on the status code.
                        using (HttpRequestMessage myHttpRequestMessage = this.GetHttpRequestForWebService(myEndpointInfoAddress + "?documentId=" + theEndpointFileId, "DELETE"))
                        {
                            var myResponse = await myHttpClient.SendAsync(myHttpRequestMessage).ConfigureAwait(false);

                            string myResponseToString = (myResponse.Content != null) ? myResponse.Content.ReadAsStringAsync().Result : null;

                            if (!myResponse.IsSuccessStatusCode)
                            {
                                return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(myResponse.StatusCode.ToString() + ((myResponse.ReasonPhrase != null) ? " - " + myResponse.ReasonPhrase : "") + ((myResponseToString != null) ? " - " + myResponseToString : "")), OutputData = null };
                            }
                        }

                        return new TaskResult { Success = true, ErrorMessage = null, OutputData = null };
                    }
                    else if (myEndpointInfoDeletionType.StartsWith("L"))
                    {
                        using (HttpRequestMessage myHttpRequestMessage = this.GetHttpRequestForWebService(myEndpointInfoAddress, "PUT"))
                        {
                            //Determino la data odierna
                            ErrorMessage myErrorMessage = null;
                            DateTime? myServerDateTime = null;
                            // The date comes from the database server through SqlServerDriver, not
                            // from the local clock.
                            if (!SqlServerDriver.GetServerDate(out myServerDateTime, out myErrorMessage))
                            {
                                throw new ErrorMessageException(myErrorMessage);
                            }


                            WebServicePutInputParameters myRequest = new WebServicePutInputParameters();
                            myRequest.documentIDs = new List<string>() { theEndpointFileId };
                            myRequest.indexes = new List<WebServicePutInputParameters.index>();

                            WebServicePutInputParameters.index mIndice = new WebServicePutInputParameters.index();

                            mIndice.type = "Date";
                            // Example: deletionType L7 gives fieldNum 7. The value is the server
                            // date formatted as yyyy-MM-dd.
                            mIndice.fieldNum = Convert.ToInt32(myEndpointInfoDeletionType.Remove(0, 1));
                            mIndice.value = ((DateTime)myServerDateTime).ToString("yyyy-MM-dd");

                            myRequest.indexes.Add(mIndice);
                            if (FORMATO_TXC == "JSON")
                            {
                                var mySerializer = new JavaScriptSerializer();
                                mySerializer.MaxJsonLength = 2147483644; // Set a larger max length
                                string mySerializedRequest = mySerializer.Serialize(myRequest);
                                // The PUT body lists a single document id and a single index.
                                myHttpRequestMessage.Content = new StringContent(mySerializedRequest, Encoding.UTF8, "application/json");
                            }
                            else
                            {
                                throw new ErrorMessageException(new ErrorMessage("Tipo formato non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                            }

                            var myResponse = await myHttpClient.SendAsync(myHttpRequestMessage).ConfigureAwait(false);

                            string myResponseToString = (myResponse.Content != null) ? myResponse.Content.ReadAsStringAsync().Result : null;

                            if (!myResponse.IsSuccessStatusCode)
                            {
                                return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(myResponse.StatusCode.ToString() + ((myResponse.ReasonPhrase != null) ? " - " + myResponse.ReasonPhrase : "") + ((myResponseToString != null) ? " - " + myResponseToString : "")), OutputData = null };
                            }
                        }

                        return new TaskResult { Success = true, ErrorMessage = null, OutputData = null };
                    }
                    else
                    {
                        throw new ErrorMessageException(new ErrorMessage("Tipo cancellazione non implementato", ErrorMessage.ErrorMessageTypes.Exception));
                    }
                }
            }
            catch (Exception ex) { return new TaskResult { Success = false, ErrorMessage = new ErrorMessage(ex), OutputData = null }; }
        }


        /// <summary>
        /// Parses ENDPOINT_TXX line by line and skips blank lines. The first non-blank line is
        /// taken untrimmed as the address. Later lines starting with -className or -deletionType
        /// supply those values, and the last occurrence wins. Other lines, such as -h headers, are
        /// ignored here. Errors are thrown, not returned, so each caller's try/catch handles them.
        /// </summary>
        private void GetEndPointInfoForWebService(out string theAddress, out string theClassName, out string theDeletionType)
        {
            theAddress = null;
            theClassName = null;
            theDeletionType = null;


            if (this.ENDPOINT_TXX == null)
            {
                throw new ErrorMessageException(new ErrorMessage("Dati endpoint non presenti", ErrorMessage.ErrorMessageTypes.LogicalViolation));
            }

            using (StringReader myEndpointInfoReader = new StringReader(this.ENDPOINT_TXX))
            {
                string myLine;
                while ((myLine = myEndpointInfoReader.ReadLine()) != null)
                {
                    if (myLine.Trim() != "")
                    {
                        if (theAddress == null)
                        {
                            theAddress = myLine;
                        }
                        else
                        {
                            if (myLine.StartsWith("-className"))
                            {
                                // Replace strips the prefix and Trim removes the surrounding
                                // spaces. For example, "-className  Invoice" gives Invoice.
                                theClassName = myLine.Replace("-className", "").Trim();
                            }
                            else if (myLine.StartsWith("-deletionType"))
                            {
                                theDeletionType = myLine.Replace("-deletionType", "").Trim();
                            }
                        }
                    }
                }
            }
            if (theAddress == null)
            {
                throw new ErrorMessageException(new ErrorMessage("Indirizzo endpoint non specificato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
            }
            // A missing className fails every web-service operation, including download and
            // delete, because they all call this method. A missing deletionType is not checked
            // here.
            if (theClassName == null)
            {
                throw new ErrorMessageException(new ErrorMessage("Parametro -className per l'endpoint non specificato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
            }
        }

        /// <summary>
        /// Each call creates a new client with its own handler, which the caller disposes through
        /// its using block. Every request asks for JSON responses through the Accept header.
        /// </summary>
        private HttpClient GetHttpClientForWebService(string theAddress)
        {
            HttpClientHandler myHttpClientHandler = new HttpClientHandler();
            HttpClient myHttpClient = new HttpClient(myHttpClientHandler);

            myHttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return myHttpClient;
        }

        /// <summary>
        /// Builds the request and adds every line of ENDPOINT_TXX that starts with -h as a header.
        /// TryAddWithoutValidation skips headers it cannot add to request headers, such as content
        /// headers, without raising an error.
        /// </summary>
        private HttpRequestMessage GetHttpRequestForWebService(string theAddress, string theMethod)
        {
            HttpRequestMessage myHttpRequestMessage = new HttpRequestMessage(new HttpMethod(theMethod), theAddress);

            using (StringReader myEndpointInfoReader = new StringReader(this.ENDPOINT_TXX))
            {
                string myLine;
                while ((myLine = myEndpointInfoReader.ReadLine()) != null)
                {
                    if (myLine.StartsWith("-h"))
                    {
                        // Example: "-h X-Key: abc" gives key X-Key and value abc, splitting at the
                        // first colon so the value may contain further colons. A -h line without a
                        // colon throws.
                        string myHeader = myLine.Remove(0, 2).Trim();
                        string myKey = myHeader.Split(':')[0];
                        string myValue = myHeader.Remove(0, myKey.Length + 1).Trim();

                        myHttpRequestMessage.Headers.TryAddWithoutValidation(myKey, myValue);
                    }
                }
            }

            return myHttpRequestMessage;
        }










        /// <summary>
        /// Result carrier for the async web-service methods, which report failure here instead of
        /// throwing. OutputData is the documentID string for an upload, a byte array for a download
        /// and null for a delete.
        /// </summary>
        internal class TaskResult
        {
            public bool Success { get; set; }
            public ErrorMessage ErrorMessage { get; set; }
            public object OutputData { get; set; }
        }




        /// <summary>
        /// Request body for the POST upload. The property names are serialized as they are, so they
        /// define the JSON keys sent to the service.
        /// </summary>
        internal class WebServicePostInputParameters
        {
            public string className { get; set; }
            public string fileName { get; set; }
            public string contents { get; set; }
            public string mimeType { get; set; }
            public List<index> indexes { get; set; }


            /// <summary>
            /// One metadata index: a field number, its value as text and a type of String or Date.
            /// </summary>
            public class index
            {
                public int fieldNum { get; set; }
                public string value { get; set; }
                public string type { get; set; }
            }
        }

        /// <summary>
        /// Upload response. documentID is the id stored as the endpoint file id.
        /// </summary>
        internal class WebServicePostOutputParameters
        {
            public string documentID { get; set; }
        }

        /// <summary>
        /// Request body for the PUT used by deletion type L. It carries the document ids and the
        /// date index to write.
        /// </summary>
        internal class WebServicePutInputParameters
        {
            public List<string> documentIDs { get; set; }
            public List<index> indexes { get; set; }


            public class index
            {
                public int fieldNum { get; set; }
                public string value { get; set; }
                public string type { get; set; }
            }
        }

        /// <summary>
        /// Download response. Only contents is read, as base64 file data.
        /// </summary>
        internal class WebServiceGetOutputParameters
        {
            public string creationDate { get; set; }
            public string fileName { get; set; }
            public string contents { get; set; }
            public string mimeType { get; set; }
            public List<index> indexes { get; set; }


            public class index
            {
                public string fieldName { get; set; }
                public int fieldNum { get; set; }
                public string value { get; set; }
                public string type { get; set; }
            }
        }
    }
}
