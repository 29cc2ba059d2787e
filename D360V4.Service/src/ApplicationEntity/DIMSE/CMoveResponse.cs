/*
 * Models a C-MOVE response command in two directions. One constructor wraps a caller-supplied
 * status object and four sub-operation counters for sending. The other parses a received command
 * dataset, reads the counters and chooses a status class from the numeric Status code. ToDataset
 * writes the command back out, taking Status and any error identifiers from the status object when
 * there is one and falling back to the raw code otherwise. The counters follow the status, and the
 * command group length is measured last over everything added.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class CMoveResponse
    {
        #region Constants

        #region Tags
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        /// <summary>
        /// The four counters report progress of the store sub-operations a move drives: remaining,
        /// completed, failed and warning.
        /// </summary>
        public const string TAG_NumberOfRemainingSubOperation = "0000,1020";
        public const string TAG_NumberOfCompleteSubOperation = "0000,1021";
        public const string TAG_NumberOfFailedSubOperation = "0000,1022";
        public const string TAG_NumberOfWarningSubOperation = "0000,1023";
        //C-MOVE Identifier Keys
        public const string TAG_FailedSOPInstanceUIDList = "0008,0058";
        #endregion

        #region Status
        //SOP Class Specific Statuses
        public const ushort STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_CALCULATE_MATCHES = 0xa701;
        /// <summary>
        /// Both out-of-resources codes, 0xA701 and 0xA702, map to the same
        /// StatusRefusedOutOfResources class when parsing.
        /// </summary>
        public const ushort STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_PERFORM_SUB_OPERATIONS = 0xa702;
        public const ushort STATUS_FAILURE_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS = 0xa900;
        public const ushort STATUS_FAILURE_MOVE_DESTINATION_UNKNOWN = 0xa801;
        public const ushort STATUS_CANCEL = 0xfe00;
        /// <summary>
        /// Unlike in C-FIND responses, the 0xB000 warning has its own case here and becomes
        /// StatusWarning.
        /// </summary>
        public const ushort STATUS_WARNING = 0xb000;
        public const ushort STATUS_PENDING = 0xff00;
        public const ushort STATUS_SUCCESS = 0x0000;
        /// <summary>
        /// No case label uses this constant. 0xC000 reaches the default branch and becomes
        /// StatusFailed through the hex check there.
        /// </summary>
        public const ushort STATUS_UNABLE_TO_PROCESS = 0xc000;
        #endregion
        #endregion

        #region Member Variables
        private UI ourAffectedSOPClassUID;
        private US ourMessageIDBeingRespondeTo;
        private US ourStatus;
        /// <summary>
        /// These stay null only after parsing a dataset that leaves them null. The sending
        /// constructor always wraps a value, including 0.
        /// </summary>
        private US ourNumberOfRemainingSubOperation;
        private US ourNumberOfCompleteSubOperation;
        private US ourNumberOfFailedSubOperation;
        private US ourNumberOfWarningSubOperation;

        private Dataset ourData;
        /// <summary>
        /// Null after parsing a status code the switch does not handle. ToDataset then writes
        /// ourStatus itself.
        /// </summary>
        private ICMoveStatus ourCMoveStatus;
        #endregion

        #region Properties
        public UI AffectedSOPClassUID
        {
            get
            {
                return ourAffectedSOPClassUID;
            }
        }

        public US CommandField
        {
            get
            {
                return new US((ushort)MessageCommand.DIMSEOperationTypes.C_MOVE_RSP);
            }
        }

        public US MessageIDBeingRespondeTo
        {
            get
            {
                return ourMessageIDBeingRespondeTo;
            }
        }

        public US DataSetType
        {
            get
            {
                // Always 0x0101, the DICOM value meaning no data set follows the command.
                return new US((ushort)0x0101);
            }
        }

        public US Status
        {
            get
            {
                return ourStatus;
            }
        }

        public US NumberOfRemainingSubOperation
        {
            get
            {
                return ourNumberOfRemainingSubOperation;
            }
        }

        public US NumberOfCompleteSubOperation
        {
            get
            {
                return ourNumberOfCompleteSubOperation;
            }
        }

        public US NumberOfFailedSubOperation
        {
            get
            {
                return ourNumberOfFailedSubOperation;
            }
        }

        public US NumberOfWarningSubOperation
        {
            get
            {
                return ourNumberOfWarningSubOperation;
            }
        }

        public Dataset Data
        {
            get
            {
                return ourData;
            }
            set
            {
                ourData = value;
            }
        }

        public ICMoveStatus CMoveStatus
        {
            get
            {
                return ourCMoveStatus;
            }
        }
        #endregion

        #region C-Move Response Construction
        /// <summary>
        /// theCMoveStatus must not be null because its Status is read here. For example, a final
        /// response after moving 5 instances with 1 failure would pass remaining 0, complete 4,
        /// failed 1, warning 0, and all four are written by ToDataset.
        /// </summary>
        public CMoveResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, ushort theNumberOfRemainingSubOperation, ushort theNumberOfCompleteSubOperation, ushort theNumberOfFailedSubOperation, ushort theNumberOfWarningSubOperation, Dataset theData, ICMoveStatus theCMoveStatus)
        {
            ourAffectedSOPClassUID = (theAffectedSOPClassUID == null) ? null : new UI(theAffectedSOPClassUID);
            ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            ourNumberOfRemainingSubOperation = new US(theNumberOfRemainingSubOperation);
            ourNumberOfCompleteSubOperation = new US(theNumberOfCompleteSubOperation);
            ourNumberOfFailedSubOperation = new US(theNumberOfFailedSubOperation);
            ourNumberOfWarningSubOperation = new US(theNumberOfWarningSubOperation);
            ourData = theData;
            ourStatus = theCMoveStatus.Status;
            ourCMoveStatus = theCMoveStatus;
        }

        /// <summary>
        /// Parses a received response. The counters and status are read, but Data is not, so it
        /// stays null until assigned.
        /// </summary>
        public CMoveResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
            ourNumberOfRemainingSubOperation = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfRemainingSubOperation));
            ourNumberOfCompleteSubOperation = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfCompleteSubOperation));
            ourNumberOfFailedSubOperation = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfFailedSubOperation));
            ourNumberOfWarningSubOperation = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfWarningSubOperation));

            // The code selects the status class. Classes that need more than the code, such as
            // pending, warning or the refusal cases, are given the whole command dataset.
            switch (ourStatus.ToUShort())
            {
                case STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_CALCULATE_MATCHES:
                case STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES_UNABLE_PERFORM_SUB_OPERATIONS:
                    ourCMoveStatus = new StatusRefusedOutOfResources(theDataset);
                    break;
                case STATUS_SUCCESS:
                    ourCMoveStatus = new StatusSuccess();
                    break;
                case STATUS_CANCEL:
                    ourCMoveStatus = new StatusCancel();
                    break;
                case STATUS_PENDING:
                    ourCMoveStatus = new StatusPending(theDataset);
                    break;
                case STATUS_FAILURE_MOVE_DESTINATION_UNKNOWN:
                    ourCMoveStatus = new StatusRefusedMoveDestinationUnknown(theDataset);
                    break;
                case STATUS_FAILURE_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                    ourCMoveStatus = new StatusErrorDataSetDoesNotMatchSOPClass(theDataset);
                    break;
                case STATUS_WARNING:
                    ourCMoveStatus = new StatusWarning(theDataset);
                    break;
                default:
                    // Fallback for codes not listed: the value is formatted as hex and
                    // upper-cased. 0xC123 gives "C123" and becomes StatusFailed, while 0xA123
                    // gives "A123" and leaves the status object null.
                    if (ourStatus.ToUShort().ToString("x").ToUpper().StartsWith("C"))
                    {
                        ourCMoveStatus = new StatusFailed(theDataset);
                    }
                    else
                    {
                        //Unknown status
                        ourCMoveStatus = null;
                    }
                    break;
            }
        }
        #endregion

        #region ToDataset Method
        public Dataset ToDataset()
        {
            Dataset ds = new Dataset();

            //Add dataset elements if they exist
            if (ourAffectedSOPClassUID != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));

            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));

            if (ourMessageIDBeingRespondeTo != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_MessageIDBeingRespondeTo), ourMessageIDBeingRespondeTo));

            ds.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));

            // A status object takes precedence, so Status is written once and never also from
            // ourStatus.
            if (ourCMoveStatus != null)
            {
                //Add status and error identifiers to dataset
                foreach (DataElement de in ourCMoveStatus.ToDataset().DataElements)
                    ds.AddDataElement(de);
            }
            else if (ourStatus != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Status), ourStatus));
            }

            // Each counter is written only when non-null. A response built by the sending
            // constructor therefore always carries all four.
            if (ourNumberOfRemainingSubOperation != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfRemainingSubOperation), ourNumberOfRemainingSubOperation));

            if (ourNumberOfCompleteSubOperation != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfCompleteSubOperation), ourNumberOfCompleteSubOperation));

            if (ourNumberOfFailedSubOperation != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfFailedSubOperation), ourNumberOfFailedSubOperation));

            if (ourNumberOfWarningSubOperation != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfWarningSubOperation), ourNumberOfWarningSubOperation));

            // Measured after all other elements, including those copied from the status object and
            // the counters, so it must stay the last addition. BitConverter gives the bytes in
            // host byte order.
            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(ds.GetLength(DataElementStructures.ImplicitVR))));
            return ds;
        }
        #endregion
    }
}
