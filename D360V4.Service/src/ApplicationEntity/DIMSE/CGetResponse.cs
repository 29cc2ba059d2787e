/*
 * Represents a C-GET response command. For sending, it is built from sub-operation counts and a
 * status object. On receipt, it is parsed from a command dataset: the numeric status code selects
 * a matching ICGetStatus implementation, which stays null for codes no branch recognises.
 * ToDataset rebuilds the command group in this order: fixed fields, then the status object's own
 * elements (or the bare Status code when there is no object), then the four sub-operation counts,
 * and last the group length. Data is carried with the message but ToDataset never writes it.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal class CGetResponse
    {
        // General Dataset Elements
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";

        public const string TAG_NumberOfRemainingSubOperation = "0000,1020";
        public const string TAG_NumberOfCompleteSubOperation = "0000,1021";
        public const string TAG_NumberOfFailedSubOperation = "0000,1022";
        public const string TAG_NumberOfWarningSubOperation = "0000,1023";

        public const string TAG_FailedSOPInstanceUIDList = "0008,0058";



        // Failure/refused statuses
        public const ushort STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_CALCULATE_MATCHES = (ushort)0xA701;
        public const ushort STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_PERFORM_SUB_OPERATIONS = (ushort)0xA702;
        public const ushort STATUS_FAILURE_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS = (ushort)0xA900;

        public const ushort STATUS_CANCEL = (ushort)0xFE00;

        /// <summary>
        /// Warning: Attributes cannot be matched
        /// </summary>
        public const ushort STATUS_WARNING = (ushort)0xB000;

        /// <summary>
        /// The Service Class Provider is in the process of performing the operation. The operation continues as long as the Service Class Provider sends this
        /// response status value.
        /// </summary>
        public const ushort STATUS_PENDING = (ushort)0xFF00;

        /// <summary>
        /// Matching is complete - no final identifier is supplied
        /// </summary>
        public const ushort STATUS_SUCCESS = (ushort)0x0000;

        /// <summary>
        /// This code has no case of its own in the parsing switch. It reaches the default branch,
        /// where its hex text "C000" starts with C, so it yields StatusFailed.
        /// </summary>
        public const ushort STATUS_UNABLE_TO_PROCESS = (ushort)0xC000;

        UI ourAffectedSOPClassUID;
        public UI AffectedSOPClassUID { get { return ourAffectedSOPClassUID; } }

        public US CommandField { get { return new US((ushort)MessageCommand.DIMSEOperationTypes.C_GET_RSP); } }
        
        US ourMessageIDBeingRespondeTo;
        public US  MessageIDBeingRespondeTo { get { return ourMessageIDBeingRespondeTo; } }

        /// <summary>
        /// Constant 0x0101, not derived from Data; ToDataset writes it as is.
        /// </summary>
        public US DataSetType { get { return new US((ushort)0x0101); } } 

        /// <summary>
        /// On the sending side this is copied from the status object. On the receiving side it is
        /// read from the dataset and drives the choice of status object.
        /// </summary>
        US ourStatus;
        public US Status  { get { return ourStatus; } }


        US ourNumberOfRemainingSubOperation;
        public US  NumberOfRemainingSubOperation { get { return ourNumberOfRemainingSubOperation; } }

        US ourNumberOfCompleteSubOperation;
        public US NumberOfCompleteSubOperation { get { return ourNumberOfCompleteSubOperation; } }

        US ourNumberOfFailedSubOperation;
        public US  NumberOfFailedSubOperation { get { return ourNumberOfFailedSubOperation; } }

        US ourNumberOfWarningSubOperation;
        public US NumberOfWarningSubOperation { get { return ourNumberOfWarningSubOperation; } }


        Dataset ourData;
        public Dataset Data { get { return ourData; } set { ourData = value; } }



        /// <summary>
        /// Null after parsing any status code the switch does not map. ToDataset then falls back to
        /// writing ourStatus as a bare Status element.
        /// </summary>
        ICGetStatus ourCGetStatus;
        public ICGetStatus CGetStatus { get { return ourCGetStatus; } }

        /// <summary>
        /// theCGetStatus must not be null, because its Status is read here. All four counts are
        /// always wrapped, so ToDataset always writes them. A null UID is left out of the output.
        /// </summary>
        public CGetResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, ushort theNumberOfRemainingSubOperation, ushort theNumberOfCompleteSubOperation, ushort theNumberOfFailedSubOperation, 
            ushort theNumberOfWarningSubOperation, 
            Dataset theData, ICGetStatus theCGetStatus)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new UI(theAffectedSOPClassUID) : null;
            ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            ourNumberOfRemainingSubOperation = new US(theNumberOfRemainingSubOperation);
            ourNumberOfCompleteSubOperation = new US(theNumberOfCompleteSubOperation);
            ourNumberOfFailedSubOperation = new US(theNumberOfFailedSubOperation);
            ourNumberOfWarningSubOperation = new US(theNumberOfWarningSubOperation);
            ourData = theData;
            // Keeping Status equal to the status object's own code lets the Status property agree
            // with what the object writes in ToDataset.
            ourStatus = theCGetStatus.Status;
            ourCGetStatus = theCGetStatus;
        }

        /// <summary>
        /// Every field is read from the command dataset. ourStatus is dereferenced in the switch,
        /// so the dataset must yield a Status value or construction fails. Data stays null.
        /// </summary>
        public CGetResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID          = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo     = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourStatus                       = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
            ourNumberOfRemainingSubOperation    = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfRemainingSubOperation));
            ourNumberOfCompleteSubOperation     = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfCompleteSubOperation));
            ourNumberOfFailedSubOperation       = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfFailedSubOperation));
            ourNumberOfWarningSubOperation      = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfWarningSubOperation));


            

            switch (ourStatus.ToUShort())
            {
                // Both out-of-resources codes, 0xA701 and 0xA702, share one status type, which
                // also receives the dataset.
                case CGetResponse.STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_CALCULATE_MATCHES:
                case CGetResponse.STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_PERFORM_SUB_OPERATIONS:
                    ourCGetStatus = new StatusRefusedOutOfResources(theDataset);
                    break;
                // Success and cancel are built without the dataset. Pending, warning and the
                // failure types are each given it.
                case CGetResponse.STATUS_SUCCESS:
                    ourCGetStatus = new StatusSuccess();
                    
                    break;
                case CGetResponse.STATUS_CANCEL:
                     ourCGetStatus = new StatusCancel();
                    break;
                case CGetResponse.STATUS_PENDING:
                    ourCGetStatus = new StatusPending(theDataset);
                    break;
                case CGetResponse.STATUS_FAILURE_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                    ourCGetStatus = new StatusErrorDataSetDoesNotMatchSOPClass(theDataset);
                    break;
                case CGetResponse.STATUS_WARNING:
                    ourCGetStatus = new StatusWarning(theDataset);
                    break;
                default:
                    // Codes without a case are matched by their hexadecimal text. For example,
                    // 0xC000 formats as "c000", is uppercased to "C000", starts with C and gives
                    // StatusFailed. A code such as 0xB001 gives "B001" and leaves the status
                    // object null.
                    if (ourStatus.ToUShort().ToString("x").ToUpper().StartsWith("C")) // All C codes 
                    {
                        ourCGetStatus = new StatusFailed(theDataset);
                    }
                    else
                    {
                        ourCGetStatus = null; // Error!
                    }
                    break;
            }
        }



        #region DIMSE MESSAGE IMPLEMENTATION
        /// <summary>
        /// Only command elements are written. The attached Data is not included and must be sent
        /// separately by the caller.
        /// </summary>
        public Dataset ToDataset()
        {

            Dataset aResult = new Dataset();
            if (ourAffectedSOPClassUID != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));
            }
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));
            if (ourMessageIDBeingRespondeTo != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_MessageIDBeingRespondeTo), ourMessageIDBeingRespondeTo));
            }
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));
            // Only one of the two branches runs, so the status comes either from the status
            // object's dataset, copied element by element in its order, or from ourStatus alone.
            if (ourCGetStatus != null)
            {
                foreach (DataElement d in ourCGetStatus.ToDataset().DataElements)
                {
                    aResult.AddDataElement(d);
                }
            }
            else if (ourStatus != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_Status), ourStatus));
            }
            // Each count is written only when non-null. The sending-side constructor sets all
            // four, so they appear whenever that constructor was used.
            if (ourNumberOfRemainingSubOperation != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfRemainingSubOperation), ourNumberOfRemainingSubOperation));
            }
            if (ourNumberOfCompleteSubOperation != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfCompleteSubOperation), ourNumberOfCompleteSubOperation));
            }
            if (ourNumberOfFailedSubOperation != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfFailedSubOperation), ourNumberOfFailedSubOperation));
            }
            if (ourNumberOfWarningSubOperation != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfWarningSubOperation), ourNumberOfWarningSubOperation));
            }

            // Computed last so it covers every element above but not itself. New elements must be
            // added before this line to be counted.
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(aResult.GetLength(DataElementStructures.ExplicitVR))));
            return aResult;
        }
        #endregion

    }
}
