/*
 * Holds one DICOM endpoint's settings as a bound entity and carries the workflows that act on the
 * files it receives. An incoming file either attaches its encapsulated document to a matching
 * PRES, or is archived into a DMS document per study. For archiving, the study's GSDC and its VADC
 * field values are found or created inside one transaction, and the file is moved under
 * STORPATH_TXG into a shard, study and series folder tree. Closing a study renumbers that tree,
 * writes a dicomdir and a zip, links both to the GSDC, sets it to COMPL and removes the folders,
 * so archive and close must build the same folder path from the GSDC id. Every public method
 * catches exceptions and reports them as false plus an ErrorMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.HIS.Queries;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// The public fields below are the endpoint's settings, and the archiving and closing methods
    /// read them from the instance they run on. Those calls therefore need an instance loaded with
    /// IDCLDC_UID and STORPATH_TXG. TELNEREXGetActiveEndpoints reads through a fresh instance and
    /// ignores its own fields.
    /// </summary>
    [TableBinding("ERP_HIS_DEND", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-DEND")]
    public class DEND : BoundEntity
    {
        /// <summary>
        /// TELNEREXGetActiveEndpoints keeps only rows where this is true.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN5396FD")]
        public bool ATTIVO_SNG;
        [FieldBinding("IPADDRES_TXC", null, true, true, "Indirizzo IP")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("BN6396FD")]
        public string IPADDRES_TXC;
        [FieldBinding("PORTA____ING", null, true, true, "Porta")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("BN7396FD")]
        public long PORTA_ING;
        [FieldBinding("AETITLE__TXC", null, true, true, "Dicom AE Title")]
        [FieldRuleString(0, 16, null, false, null)]
        [PartNumber("BN8396FD")]
        public string AETITLE_TXC;
        [FieldBinding("MWL______SNG", null, true, true, "Attivazione Modality Worklist")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN9396FD")]
        public bool MWL_SNG;
        [FieldBinding("CSTORE___SNG", null, true, true, "Attivazione C-Store")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN0396FD")]
        public bool CSTORE_SNG;
        [FieldBinding("QR_______SNG", null, true, true, "Attivazione Query Retrieve")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN1396FD")]
        public bool QR_SNG;
        [FieldBinding("CMOVE____SNG", null, true, true, "Attivazione C-Move")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN9396GD")]
        public bool CMOVE_SNG;
        [FieldBinding("CGET_____SNG", null, true, true, "Attivazione C-Get")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN0396GD")]
        public bool CGET_SNG;
        [FieldBinding("CSTORCMT_SNG", null, true, true, "Storage Commitment")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN1396GD")]
        public bool CSTORCMT_SNG;
        /// <summary>
        /// Validate rejects 0 and accepts any other value, including values outside the 0 to 3
        /// entries that UIGetListaStrategieRicercaWorklist offers.
        /// </summary>
        [FieldBinding("MWLSTRAT_ING", null, true, true, "Strategia di ricerca della Worklist")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("EN2396GD")]
        public long MWLSTRAT_ING;
        [FieldBinding("MWLINAME_TXC", null, true, true, "Institution Name Worklist")]
        [FieldRuleString(0, 64, null, false, null)]
        [PartNumber("EN3396GD")]
        public string MWLINAME_TXC;
        [FieldBinding("MWLIADDR_TXC", null, true, true, "Institution Address Worklist")]
        [FieldRuleString(0, 1024, null, false, null)]
        [PartNumber("EN4396GD")]
        public string MWLIADDR_TXC;
        [FieldBinding("MWLCHSET_TXC", null, true, true, "Charset Worklist")]
        [FieldRuleString(0, 16, null, false, null)]
        [PartNumber("EN5396GD")]
        public string MWLCHSET_TXC;
        [FieldBinding("MWLSIUID_TXC", null, true, true, "Study Instance UID Worklist")]
        [FieldRuleString(0, 64, null, false, null)]
        [PartNumber("EN6396GD")]
        public string MWLSIUID_TXC;
        [FieldBinding("ASSREFER_SNG", null, true, true, "Associa referti a prestazioni")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN9396MD")]
        public bool ASSREFER_SNG;
        [FieldBinding("ARCHDMS__SNG", null, true, true, "Archivia su DMS")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN0396MD")]
        public bool ARCHDMS_SNG;
        /// <summary>
        /// TELNEREXArchiviaFileSuDMS fails when this is null. It selects the DICOM field bindings
        /// and the document-by-study lookup, and it becomes the class of any GSDC that the method
        /// creates.
        /// </summary>
        [FieldBinding("IDCLDC___UID", null, true, true, "Classe documentale di destinazione")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.CLDC))]
        [FieldRuleString("UID", false, null)]
        [PartNumber("UN1396MD")]
        public string IDCLDC_UID;
        /// <summary>
        /// Root of the shard tree that both TELNEREXArchiviaFileSuDMS and
        /// TELNEREXChiudiDocumentoStudio build under; the zip of a closed study is written two
        /// folder levels below it.
        /// </summary>
        [FieldBinding("STORPATH_TXG", null, true, true, "Percorso cartella di archiviazione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("UN2396MD")]
        public string STORPATH_TXG;
        [FieldBinding("DMSTIMEC_ING", null, true, true, "Timeout chiusura documento studio")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("UN3396MD")]
        public long DMSTIMEC_ING;

        /// <summary>
        /// Only the worklist strategy is checked and the transaction argument is not used. A
        /// strategy of 0 yields a LogicalViolation message and false, and any exception yields a
        /// message built from it.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (MWLSTRAT_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("E' obbligatorio indicare una strategia di ricerca per la Worklist.", ErrorMessage.ErrorMessageTypes.LogicalViolation);

                    return false;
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
        /// Supplies the fixed choices for MWLSTRAT_ING as long keys 0 to 3 with display text,
        /// ignoring theCustomData and theParentKeys. theDefaultValue stays null, so no entry is
        /// preselected. Entry 0 can be picked here, but Validate refuses it.
        /// </summary>
        public bool UIGetListaStrategieRicercaWorklist(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStrategieRicercaWorklist, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaStrategieRicercaWorklist = new List<KeyValuePair<object, string>>();
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(0L, "Nessuna strategia"));
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(1L, "Prestazioni associate al device"));
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(2L, "Prestazioni associate alle modalità del device"));
                theListaStrategieRicercaWorklist.Add(new KeyValuePair<object, string>(3L, "Prestazioni associate alle branche del device"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaStrategieRicercaWorklist = null;
                theDefaultValue = null;

                return false;
            }
        }
        /// <summary>
        /// Reads through a new DEND with a parent reference whose two parts are null, turns every
        /// row into its own DEND and keeps those with ATTIVO_SNG set. A failed Read is rethrown so
        /// the catch returns false with a null list; a read with no rows gives an empty list.
        /// </summary>
        public bool TELNEREXGetActiveEndpoints(out List<DEND> theEndpoints, out ErrorMessage theErrorMessage)
        {
            try
            {
                DEND myDend;
                DataTable myDendTable;

                myDend = new DEND();
                myDendTable = new DataTable();
                if (!myDend.Read(new BoundEntity.ParentReference(null, null), myDendTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theEndpoints = new List<DEND>();
                foreach (DataRow myRow in myDendTable.Rows)
                {
                    myDend = new DEND();
                    myDend.LoadFromDataRow(myRow);
                    if (myDend.ATTIVO_SNG)
                        theEndpoints.Add(myDend);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theEndpoints = null;

                return false;
            }
        }
        /// <summary>
        /// Attaches the document embedded in a DICOM file to the PRES found by patient ID and
        /// accession number. Files of another SOP class, files lacking either ID and files with no
        /// matching PRES all return true without writing anything. Only failures in lookup or
        /// creation return false.
        /// </summary>
        public bool TELNEREXAssociaRefertiAPrestazioni(string theFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage theErrorMessage2;
                D360V4.Service.MediaStorage.DicomFile myDicomFile;
                D360V4.Core.Data.Dataset myDataSet;
                string myPatientID;
                string myAccessionNumber;
                D360V4.Service.Modules.EncapsulatedDocumentModule myEncapsulatedDocumentModule;
                D360V4.Service.Modules.StudyModule myStudyModule;
                D360V4.Service.Modules.PatientModule myPatientModule;
                string myDocTitle;
                PRES myPRES;
                PRES myTargetPRES;
                string myReportFileName;
                DateTime myReportFileDateTime;
                FILE myReportFILE;

                theErrorMessage2 = null;

                // The file is only read here; it is neither moved nor deleted.
                myDicomFile = D360V4.Service.MediaStorage.DicomFile.LoadFile(theFile, false);
                myDataSet = myDicomFile.Dataset;
                // Only this SOP class UID is handled; any other file falls through to the success
                // return.
                if ((myDicomFile.FileMetaInformation.MediaStorageSOPClassUID).ToString() == "1.2.840.10008.5.1.4.1.1.104.1")
                {
                    myStudyModule = new D360V4.Service.Modules.StudyModule(myDataSet);
                    myPatientModule = new D360V4.Service.Modules.PatientModule(myDataSet);
                    // Absent elements become null instead of throwing, so the check below can skip
                    // files that lack them.
                    myPatientID = myPatientModule.PatientID != null ? myPatientModule.PatientID.ToString() : null;
                    myAccessionNumber = myStudyModule.AccessionNumber != null ? myStudyModule.AccessionNumber.ToString() : null;

                    if ((myPatientID != null) && (myAccessionNumber != null))
                    {
                        myEncapsulatedDocumentModule = new D360V4.Service.Modules.EncapsulatedDocumentModule(myDataSet);
                        // The title may be null and is passed on unchanged.
                        myDocTitle = myEncapsulatedDocumentModule.DocumentTitle != null ? myEncapsulatedDocumentModule.DocumentTitle.ToString() : null;
                        myPRES = new PRES();
                        // A failed lookup throws. A successful lookup with no match leaves
                        // myTargetPRES null, and the file is then ignored.
                        if (!myPRES.TELNEREXFindPrestazione(myPatientID, myAccessionNumber, out myTargetPRES, out theErrorMessage2))
                        {
                            throw new ErrorMessageException(theErrorMessage2);
                        }
                        else if (myTargetPRES != null)
                        {
                            // Named after the SOP instance UID with a .pdf suffix, e.g. instance
                            // UID 1.2.3 gives 1.2.3.pdf.
                            myReportFileName = myDicomFile.FileMetaInformation.MediaStorageSOPInstanceUID.ToString() + ".pdf";
                            // The timestamp is the content date plus the content time added as an
                            // offset. For example, a content date whose DateTime is midnight plus
                            // a content time of 10:30:00 gives 10:30 on that day.
                            myReportFileDateTime = myEncapsulatedDocumentModule.ContentDate.ToDateTime().Add(myEncapsulatedDocumentModule.ContentTime.ToTimeSpan());
                            myReportFILE = new FILE();
                            // The embedded document bytes are stored as a FILE first, because the
                            // report on the PRES is created from that FILE's ID_RGD.
                            if (!myReportFILE.Create(myEncapsulatedDocumentModule.EncapsulatedDocument.Value, myReportFileName, myReportFileDateTime, out theErrorMessage2))
                            {
                                throw new ErrorMessageException(theErrorMessage2);
                            }
                            else if (!myTargetPRES.TELNEREXCreateReportFromDicomFile(myDocTitle, myReportFILE.ID_RGD, out theErrorMessage2))
                            {
                                throw new ErrorMessageException(theErrorMessage2);
                            }
                        }
                    }
                }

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
        /// Files one incoming DICOM instance into the DMS document for its study and moves it into
        /// the study's folder tree. All database writes share one transaction, which is committed
        /// only after the file has been moved; any exception rolls it back and returns false. On
        /// success theFile no longer exists at its original path. The exception is when an
        /// identical copy is already archived: then nothing is written and the source stays where
        /// it is.
        /// </summary>
        public bool TELNEREXArchiviaFileSuDMS(string theFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                SqlTransaction mySqlTransaction;

                // Obtained before the inner try so that the inner catch can roll it back before
                // passing the exception on to the outer handler.
                mySqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    ErrorMessage theErrorMessage2;
                    D360V4.Service.MediaStorage.DicomFile myDicomFile;
                    D360V4.Core.Data.Dataset myDataSet;
                    D360V4.Service.Modules.StudyModule myStudyModule;
                    D360V4.Service.Modules.GeneralSeriesModule myGeneralSeriesModule;
                    D360V4.Service.Modules.SOPCommonModule mySOPCommonModule;
                    SortedList myCampiBinding;
                    GETCAMPICLASSESTUDIODICOM myGETCAMPICLASSESTUDIODICOM;
                    DataTable myCampiTable;
                    GSDC myGSDC;
                    string myDestinationPath;
                    bool myExists;
                    VADC myVADC;

                    theErrorMessage2 = null;

                    myDicomFile = D360V4.Service.MediaStorage.DicomFile.LoadFile(theFile, false);
                    myDataSet = myDicomFile.Dataset;
                    myStudyModule = new D360V4.Service.Modules.StudyModule(myDataSet);
                    myGeneralSeriesModule = new D360V4.Service.Modules.GeneralSeriesModule(myDataSet);
                    mySOPCommonModule = new D360V4.Service.Modules.SOPCommonModule(myDataSet);

                    // Without a document class there is no field set to map tags onto, so
                    // archiving stops here.
                    if (IDCLDC_UID == null)
                        throw new ErrorMessageException(new ErrorMessage("Classe documentale non configurata", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // Maps each tag code from CODICE___TXG, upper-cased, to the field id from
                    // ID_______RGD, e.g. key 0020,000D to the field for the study instance UID.
                    // SortedList.Add throws on a repeated key, so two fields with the same tag
                    // code make the whole call fail.
                    myCampiBinding = new SortedList();

                    myGETCAMPICLASSESTUDIODICOM = new GETCAMPICLASSESTUDIODICOM();
                    myGETCAMPICLASSESTUDIODICOM.INPUT_IDCLDC.Value = IDCLDC_UID;
                    myCampiTable = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(myGETCAMPICLASSESTUDIODICOM, mySqlTransaction, out myCampiTable, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    foreach (DataRow myRow in myCampiTable.Rows)
                        myCampiBinding.Add(myRow["CODICE___TXG"].ToString().ToUpper(), myRow["ID_______RGD"].ToString());
                    // Both UID fields are required: the study UID value identifies the document,
                    // and the series UID field holds one value per series.
                    if (!myCampiBinding.ContainsKey("0020,000D".ToUpper()))
                        throw new ErrorMessageException(new ErrorMessage("Campo per lo StudyInstanceUID non configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    if (!myCampiBinding.ContainsKey("0020,000E".ToUpper()))
                        throw new ErrorMessageException(new ErrorMessage("Campo per il SeriesInstanceUID non configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // Stays null only if the lookup below finds no document for this study within
                    // the class.
                    myGSDC = null;

                    FINDDOCBYSTUDYINSTANCEUID myFINDDOCBYSTUDYINSTANCEUID;

                    myFINDDOCBYSTUDYINSTANCEUID = new FINDDOCBYSTUDYINSTANCEUID();
                    myFINDDOCBYSTUDYINSTANCEUID.INPUT_IDCLDC.Value = IDCLDC_UID;
                    myFINDDOCBYSTUDYINSTANCEUID.INPUT_StudyInstanceUID.Value = myStudyModule.StudyInstanceUID.ToString();
                    myCampiTable = new DataTable();
                    // Exactly one match reuses that document and no match leads to creating one.
                    // More than one match is an error, because the study could not be placed
                    // unambiguously.
                    if (!SqlServerDriver.ReadCustomTable(myFINDDOCBYSTUDYINSTANCEUID, mySqlTransaction, out myCampiTable, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    else if (myCampiTable.Rows.Count == 1)
                    {
                        myGSDC = new GSDC();
                        myGSDC.LoadFromDataRow(myCampiTable.Rows[0]);
                    }
                    else if (myCampiTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Più documenti presenti per lo stesso studio", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // A new document gets its class, a value for the study UID, and one value for
                    // each other bound tag that is non-empty in this file. Tags from later files
                    // of the same study are not added, since this block runs only when the
                    // document is created.
                    if (myGSDC == null)
                    {
                        myGSDC = new GSDC();
                        myGSDC.IDCLADOC_UID = IDCLDC_UID;
                        if (myGSDC.Create(mySqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        myVADC = new VADC();
                        myVADC.IDGESDOC_UID = myGSDC.ID_RGD;
                        myVADC.IDCAMPO_UID = myCampiBinding["0020,000D".ToUpper()].ToString();
                        myVADC.VALTESTO_TXG = myStudyModule.StudyInstanceUID.ToString();
                        if (myVADC.Create(mySqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        // Keys are upper-case tag codes. The two UID tags are skipped because the
                        // study UID is stored above and series UIDs are stored per series further
                        // down.
                        foreach (string myTag in myCampiBinding.Keys)
                        {
                            if (myTag != "0020,000D" && myTag != "0020,000E")
                            {
                                D360V4.Core.Data.DataElement myDataElement;

                                // Tags absent from the dataset or holding no value are skipped, as
                                // are values that convert to an empty string.
                                myDataElement = myDataSet.GetDataElement(new D360V4.Core.Data.DataElementTag(myTag));
                                if (myDataElement != null && myDataElement.Value != null)
                                {
                                    string myValue;

                                    myValue = D360V4.Core.Data.VR.VRConverter.ToString(myDataElement);
                                    if (myValue != "")
                                    {
                                        CMPO myCMPO;

                                        // The field type code from TCMP picks the column inside
                                        // the switch: 1 writes the short text column, 6 the long
                                        // text column, and any other code sets neither there.
                                        myCMPO = CMPO.GetById(myCampiBinding[myTag].ToString());
                                        myVADC = new VADC();
                                        myVADC.IDGESDOC_UID = myGSDC.ID_RGD;
                                        myVADC.IDCAMPO_UID = myCMPO.ID_RGD;
                                        switch (TCMP.GetById(myCMPO.IDTIPCAM_UID).CODICE_ING)
                                        {
                                            case 1:
                                                myVADC.VALTESTO_TXG = myValue;
                                                break;
                                            case 6:
                                                myVADC.VALTESLU_TXX = myValue;
                                                break;
                                        }
                                        myVADC.VALTESTO_TXG = myValue;
                                        if (myVADC.Create(mySqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                                            throw new ErrorMessageException(theErrorMessage2);
                                    }
                                }
                            }
                        }
                    }

                    myDestinationPath = STORPATH_TXG;
                    // The study folder is sharded by the first and second characters of the
                    // document id, then the full id, e.g. id "ab12..." goes to
                    // STORPATH\A\B\AB12...; TELNEREXChiudiDocumentoStudio rebuilds the same path, so
                    // both must change together.
                    myDestinationPath = Path.Combine(myDestinationPath, myGSDC.ID_RGD.Substring(0, 1).ToUpper());
                    myDestinationPath = Path.Combine(myDestinationPath, myGSDC.ID_RGD.Substring(1, 1).ToUpper());
                    myDestinationPath = Path.Combine(myDestinationPath, myGSDC.ID_RGD.ToUpper());
                    // The study folder is saved before the series and instance parts are added,
                    // for the containment check below. For example, series UID 1.2.3 and SOP
                    // instance UID 4.5 give <study folder>\1.2.3\4.5.dcm.
                    string myStudyFolder = myDestinationPath;
                    myDestinationPath = Path.Combine(myDestinationPath, myGeneralSeriesModule.SeriesInstanceUID.ToString());
                    myDestinationPath = Path.Combine(myDestinationPath, mySOPCommonModule.SOPInstanceUID.ToString()) + ".dcm";
                    // Rejects UIDs that would put the file anywhere other than directly inside a
                    // series folder of this study. Examples are a series UID of ".." or a UID
                    // containing a directory separator.
                    if (!IsSeriesInstancePath(myStudyFolder, myDestinationPath))
                        throw new ErrorMessageException(new ErrorMessage("SeriesInstanceUID o SOPInstanceUID non validi per il percorso di archiviazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    myExists = false;
                    // An existing file at the target is compared by SHA-256. Identical content
                    // means the instance is already archived, so the transaction is rolled back,
                    // undoing any rows written above, and the call succeeds without moving the
                    // source. Different content is replaced further down.
                    if (File.Exists(myDestinationPath))
                    {
                        string myDestinationHash;
                        string myOriginHash;

                        myDestinationHash = Utility.GetFileHashSHA256(myDestinationPath);
                        myOriginHash = Utility.GetFileHashSHA256(theFile);
                        if (myDestinationHash == myOriginHash)
                        {
                            SqlServerDriver.RollbackTransaction(mySqlTransaction);
                            theErrorMessage = null;
                            return true;
                        }
                        else
                            myExists = true;
                    }

                    VADC myTargetVADC;

                    myTargetVADC = null;

                    FINDDOCVALUEBYSERIEINSTANCEUID myFINDDOCVALUEBYSERIEINSTANCEUID;

                    // Each series of the document has at most one value row, found by document id
                    // and series UID; more than one row for a series is an error.
                    myFINDDOCVALUEBYSERIEINSTANCEUID = new FINDDOCVALUEBYSERIEINSTANCEUID();
                    myFINDDOCVALUEBYSERIEINSTANCEUID.INPUT_IDGSDC.Value = myGSDC.ID_RGD;
                    myFINDDOCVALUEBYSERIEINSTANCEUID.INPUT_SeriesInstanceUID.Value = myGeneralSeriesModule.SeriesInstanceUID.ToString();
                    myCampiTable = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(myFINDDOCVALUEBYSERIEINSTANCEUID, mySqlTransaction, out myCampiTable, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    else if (myCampiTable.Rows.Count == 1)
                    {
                        myTargetVADC = new VADC();
                        myTargetVADC.LoadFromDataRow(myCampiTable.Rows[0]);
                    }
                    else if (myCampiTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Più valori presenti per la stessa serie", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // The first file of a new series records a value on the series UID field with
                    // six pipe-separated parts: UID, number, modality, date, time and description,
                    // with missing parts left empty. For example, UID 1.2.3, number 2, modality CT
                    // and no date, time or description give 1.2.3|2|CT|||.
                    if (myTargetVADC == null)
                    {
                        myTargetVADC = new VADC();
                        myTargetVADC.IDGESDOC_UID = myGSDC.ID_RGD;
                        myTargetVADC.IDCAMPO_UID = myCampiBinding["0020,000E"].ToString();
                        String mySeriesNumber = myGeneralSeriesModule.SeriesNumber != null ? myGeneralSeriesModule.SeriesNumber.ToString() : "";
                        String myModality = myGeneralSeriesModule.Modality != null ? myGeneralSeriesModule.Modality.ToString() : "";
                        String mySeriesDate = myGeneralSeriesModule.SeriesDate != null ? myGeneralSeriesModule.SeriesDate.ToString() : "";
                        String mySeriesTime = myGeneralSeriesModule.SeriesTime != null ? myGeneralSeriesModule.SeriesTime.ToString() : "";
                        String mySeriesDescription = myGeneralSeriesModule.SeriesDescription != null ? myGeneralSeriesModule.SeriesDescription.ToString() : "";

                        myTargetVADC.VALTESLU_TXX = myGeneralSeriesModule.SeriesInstanceUID.ToString() + "|" + mySeriesNumber + "|" + myModality + "|" + mySeriesDate + "|" + mySeriesTime + "|" + mySeriesDescription;
                        if (myTargetVADC.Create(mySqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);
                    }

                    // The series folder is created with its first file; CreateDirectory also
                    // creates any missing shard and study folders above it.
                    if (!Directory.Exists(Path.GetDirectoryName(myDestinationPath)))
                        Directory.CreateDirectory(Path.GetDirectoryName(myDestinationPath));
                    // A differing file is moved aside to .old before the new one is moved in and
                    // deleted only afterwards. If moving theFile throws, the previous copy is
                    // therefore still on disk as .old.
                    if(myExists)
                        File.Move(myDestinationPath, myDestinationPath + ".old");
                    File.Move(theFile, myDestinationPath);
                    if (myExists)
                        File.Delete(myDestinationPath + ".old");

                    // Committed only after the file is in place, so a failed move rolls back the
                    // document and value rows written above.
                    SqlServerDriver.CommitTransaction(mySqlTransaction);
                }
                catch (Exception e)
                {
                    SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    throw e;
                }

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
        /// Returns true only when the instance's parent folder, taken as the series folder, has the
        /// study folder as its own parent, compared as full paths and case-insensitively. Trailing
        /// separators are trimmed from the study path because GetDirectoryName returns paths
        /// without them. For example, study C:\S\A\B\AB12 with instance C:\S\A\B\AB12\1.2.3\4.5.dcm
        /// passes. C:\S\A\B\AB12\x\1.2.3\4.5.dcm fails, because the series folder's parent is
        /// ...\AB12\x.
        /// </summary>
        private static bool IsSeriesInstancePath(string theStudyPath, string theInstancePath)
        {
            string myStudyFullPath = Path.GetFullPath(theStudyPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string mySeriesFullPath = Path.GetDirectoryName(Path.GetFullPath(theInstancePath));

            // A null series folder returns false instead of reaching the comparison.
            return mySeriesFullPath != null && string.Equals(Path.GetDirectoryName(mySeriesFullPath), myStudyFullPath, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Runs a query keyed by this endpoint's ID_RGD, outside any transaction, and returns the
        /// first column of each row as a string. An empty result gives an empty list; a failure
        /// gives null and false.
        /// </summary>
        public bool TELNEREXGetDocumentiStudioDaChiudere(out List<string> theDocumentiDaChiudere, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage theErrorMessage2;
                GETDOCUMENTISTUDIODACHIUDERE myGETDOCUMENTISTUDIODACHIUDERE;
                DataTable myCampiTable;

                theErrorMessage2 = null;

                myGETDOCUMENTISTUDIODACHIUDERE = new GETDOCUMENTISTUDIODACHIUDERE();
                myGETDOCUMENTISTUDIODACHIUDERE.INPUT_IDDEND.Value = ID_RGD;
                myCampiTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(myGETDOCUMENTISTUDIODACHIUDERE, out myCampiTable, out theErrorMessage2))
                    throw new ErrorMessageException(theErrorMessage2);

                theDocumentiDaChiudere = new List<string>();
                foreach (DataRow myRow in myCampiTable.Rows)
                    theDocumentiDaChiudere.Add(myRow[0].ToString());

                theErrorMessage = null;

                return true;
            }
            catch (Exception ex)
            {
                theDocumentiDaChiudere = null;
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }
        /// <summary>
        /// Finalises one archived study document given its GSDC id. Inside a transaction it
        /// renumbers the study folder, writes a dicomdir, stores both the dicomdir and a zip of the
        /// folder as files linked to the document, and sets the document status to COMPL. The
        /// folder and zip are removed only after commit, so a failure before then leaves them on
        /// disk. The path is built the same way as in TELNEREXArchiviaFileSuDMS.
        /// </summary>
        public bool TELNEREXChiudiDocumentoStudio(string theGSDCId, out ErrorMessage theErrorMessage)
        {
            try
            {
                string myStudyPath;
                string myZipPath;
                SqlTransaction mySqlTransaction;

                // Declared outside the inner try because the cleanup after commit needs them.
                myStudyPath = null;
                myZipPath = null;

                mySqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    ErrorMessage theErrorMessage2;
                    GSDC myGSDC;

                    theErrorMessage2 = null;

                    myGSDC = new GSDC();
                    myGSDC.ID_RGD = theGSDCId;
                    // Read runs on an instance whose only set field is the id; a failed Read
                    // throws and the transaction is rolled back.
                    if (!myGSDC.Read(mySqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // An id shorter than two characters makes Substring throw, which rolls back
                    // the transaction and returns false.
                    myStudyPath = STORPATH_TXG;
                    myStudyPath = Path.Combine(myStudyPath, myGSDC.ID_RGD.Substring(0, 1).ToUpper());
                    myStudyPath = Path.Combine(myStudyPath, myGSDC.ID_RGD.Substring(1, 1).ToUpper());
                    myStudyPath = Path.Combine(myStudyPath, myGSDC.ID_RGD.ToUpper());

                    int mySeriesIndex;
                    string myNewSerieFolderName;

                    // Series folders are renamed to five-digit sequence numbers in the order
                    // GetDirectories returns them, e.g. folders 1.2.3 and 1.2.4 become 00001 and
                    // 00002. A folder already at its target name is left alone.
                    mySeriesIndex = 1;
                    foreach (string myFolder in Directory.GetDirectories(myStudyPath))
                    {
                        myNewSerieFolderName = Path.Combine(myStudyPath, mySeriesIndex.ToString("00000"));
                        if (myFolder != myNewSerieFolderName)
                            Directory.Move(myFolder, myNewSerieFolderName);
                        mySeriesIndex++;
                    }

                    // The folders are listed again because the loop above has renamed them. Within
                    // each folder, files get six-digit names without extension counted from 1,
                    // e.g. 4.5.dcm becomes 000001.
                    foreach (string myFolder in Directory.GetDirectories(myStudyPath))
                    {
                        int myInstanceIndex;
                        string myNewInstanceSerieFileName;

                        myInstanceIndex = 1;
                        foreach (string myFile in Directory.GetFiles(myFolder))
                        {
                            myNewInstanceSerieFileName = Path.Combine(myFolder, myInstanceIndex.ToString("000000"));
                            if (myFile != myNewInstanceSerieFileName)
                                File.Move(myFile, myNewInstanceSerieFileName);
                            myInstanceIndex++;
                        }
                    }

                    string myDicomDirPath;
                    D360V4.Service.MediaStorage.DicomDir myDicomDir;
                    string myStudyInstanceUid;
                    string myUidErrorMessage;

                    // The dicomdir is built by scanning the renumbered study folder with the
                    // GeneralPurposeDVDMedia profile. Save receives a UID from GetNewUID, and a
                    // failure to generate that UID throws. Any previous dicomdir at the same path
                    // is deleted before saving.
                    myDicomDirPath = Path.Combine(myStudyPath, "dicomdir");
                    myDicomDir = D360V4.Service.MediaStorage.DicomDir.ScanFolder(myStudyPath, D360V4.Core.DICOM.MediaStorageApplicationProfiles.GeneralPurposeDVDMedia, true);
                    myStudyInstanceUid = null;
                    myUidErrorMessage = null;
                    if (!D360V4.Core.Data.VR.UI.GetNewUID(out myStudyInstanceUid, out myUidErrorMessage))
                        throw new ErrorMessageException(new ErrorMessage(myUidErrorMessage));
                    if (File.Exists(myDicomDirPath))
                        File.Delete(myDicomDirPath);

                    try
                    {
                        myDicomDir.Save(myDicomDirPath, myStudyInstanceUid);
                    }
                    catch
                    {
                    }

                    GETCAMPODICOMDIRSTUDIODICOM myGETCAMPODICOMDIRSTUDIODICOM;
                    DataTable myCampiTable;
                    string myTag;

                    // This query by document id yields the field that holds the dicomdir. No row
                    // is an error, and only the first row's first column is used as the field id.
                    myGETCAMPODICOMDIRSTUDIODICOM = new GETCAMPODICOMDIRSTUDIODICOM();
                    myGETCAMPODICOMDIRSTUDIODICOM.INPUT_IDGSDC.Value = myGSDC.ID_RGD;
                    myCampiTable = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(myGETCAMPODICOMDIRSTUDIODICOM, mySqlTransaction, out myCampiTable, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    if (myCampiTable.Rows.Count == 0)
                        throw new ErrorMessageException(new ErrorMessage("Campo per il file dicomdir non configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    myTag = myCampiTable.Rows[0][0].ToString();

                    FILE myFILE;
                    FPTR myFPTR;
                    VADC myVADC;

                    // The dicomdir is stored as a FILE and linked to the document through a VADC
                    // on that field, whose VALFILE_UID holds an FPTR id. FPTR.Prepare receives the
                    // not-yet-created VADC and the column name and supplies that FPTR, whose id
                    // must be set before VADC.Create. Complete is then called with the created
                    // VADC.
                    myFILE = new FILE();
                    if (!myFILE.Create(myDicomDirPath, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    myVADC = new VADC();
                    myVADC.IDGESDOC_UID = myGSDC.ID_RGD;
                    myVADC.IDCAMPO_UID = myTag;
                    myFPTR = null;
                    if (!FPTR.Prepare(mySqlTransaction, myVADC, "VALFILE__UID", myFILE.ID_RGD, out myFPTR, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    myVADC.VALFILE_UID = myFPTR.ID_RGD;

                    if (myVADC.Create(mySqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    if (!myFPTR.Complete(mySqlTransaction, myVADC, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // The zip is written beside the study folder, in the second shard folder, and
                    // named by the upper-cased id, e.g. ...\A\B\AB12.zip. Its contents are the
                    // study folder after renumbering. A leftover zip is deleted first because
                    // CreateFromDirectory throws when the target file exists.
                    myZipPath = Path.Combine(Path.GetDirectoryName(myStudyPath), myGSDC.ID_RGD.ToUpper() + ".zip");
                    if (File.Exists(myZipPath))
                        File.Delete(myZipPath);
                    System.IO.Compression.ZipFile.CreateFromDirectory(myStudyPath, myZipPath);
                    myFILE = new FILE();
                    if(!myFILE.Create(myZipPath, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);
                    // Unlike the dicomdir link, this FPTR is created directly, with the document
                    // as its entity and DOCFILID_FLG as the column name. Its id is then written
                    // into that column of the document.
                    myFPTR = new FPTR();
                    myFPTR.IDFILE_UID = myFILE.ID_RGD;
                    myFPTR.IDENTITY_UID = myGSDC.ID_RGD;
                    myFPTR.CMPONOME_TXC = "DOCFILID_FLG";
                    if (myFPTR.Create(mySqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);
                    myGSDC.DOCFILID_FLG = myFPTR.ID_RGD;
                    if (myGSDC.Update(mySqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    // The status change is the last write inside the transaction, so the document
                    // becomes COMPL together with its dicomdir value and zip link.
                    if (myGSDC.SetNativeStatus("COMPL", mySqlTransaction, null, null, out theErrorMessage2) != BoundEntity.SetNativeStatusResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    SqlServerDriver.CommitTransaction(mySqlTransaction);
                }
                catch (Exception e)
                {
                    SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    throw e;
                }

                // After commit the working folder and the local zip are deleted. An exception here
                // goes to the outer catch and returns false, even though the database changes are
                // already committed.
                Directory.Delete(myStudyPath, true);
                File.Delete(myZipPath);

                string myParentPath;

                // Empty shard folders are pruned upward: the second-character folder is removed if
                // no subfolders remain, then the first-character folder in the same way, and
                // STORPATH_TXG itself is never touched. Only subfolders are counted, so a folder
                // that still holds files makes Directory.Delete throw, which is ignored.
                myParentPath = Path.GetDirectoryName(myStudyPath);
                if (Directory.GetDirectories(myParentPath).Length == 0)
                {
                    try
                    {
                        Directory.Delete(myParentPath);
                    }
                    catch
                    {
                    }
                }

                // If the folder above could not be deleted, it still counts as a subfolder here,
                // so the first-character folder is kept.
                myParentPath = Path.GetDirectoryName(myParentPath);
                if (Directory.GetDirectories(myParentPath).Length == 0)
                {
                    try
                    {
                        Directory.Delete(myParentPath);
                    }
                    catch
                    {
                    }
                }

                theErrorMessage = null;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }
    }
}
