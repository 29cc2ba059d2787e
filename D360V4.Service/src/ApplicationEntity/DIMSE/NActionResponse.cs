/*
 * Represents a DIMSE N-ACTION response command set for both sending and receiving. One constructor
 * takes values from the caller plus a status object; the other reads them from a received command
 * dataset and picks a status class from the Status code. ToDataset writes the command elements
 * back out and asks the status object for its own elements. It finishes with the command group
 * length, computed over everything already added. The data set is never part of the command
 * dataset: DataSetType reflects it, and it is carried alongside through Data.
 */
using D360V4.Core.Data;
using VR = D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;
using System;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Class representing a N-ACTION or DIMSE service response datasets are supposed to be in specific element tag order.
    /// </summary>
    internal class NActionResponse
    {
        /// <summary>
        /// Tag strings in group 0000, the DICOM command group; each one is turned into a
        /// DataElementTag whenever an element is read or written.
        /// </summary>
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        public const string TAG_ActionTypeID = "0000,1008";
        /// <summary>
        /// Status codes tested by the receiving constructor's switch; each listed code has its own
        /// case there, and a received code not in this list leaves NActionStatus null.
        /// </summary>
        public const ushort STATUS_SUCCESS = 0x0000;
        public const ushort STATUS_FAILURE_CLASS_INSTANCE_CONFLICT = 0x0119;
        public const ushort STATUS_FAILURE_DUPLICATE_INVOCATION = 0x0210;
        public const ushort STATUS_FAILURE_INVALID_ARGUMENT_VALUE = 0x0115;
        public const ushort STATUS_FAILURE_INVALID_OBJECT_INSTANCE = 0x0117;
        public const ushort STATUS_FAILURE_MISTYPED_ARGUMENT = 0x0212;
        public const ushort STATUS_FAILURE_NO_SUCH_ARGUMENT = 0x0114;
        public const ushort STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE = 0x0112;
        public const ushort STATUS_FAILURE_NO_SUCH_SOP_CLASS = 0x0118;
        public const ushort STATUS_FAILURE_PROCESSING_FAILURE = 0x0110;
        public const ushort STATUS_FAILURE_RESOURCE_LIMITATION = 0x0213;
        public const ushort STATUS_FAILURE_UNRECOGNIZED_OPERATION = 0x0211;
        public const ushort STATUS_FAILURE_NO_SUCH_ACTION_TYPE = 0x0123;

        /// <summary>
        /// The UID fields stay null when the caller passes null, and ToDataset skips any null field
        /// instead of writing an empty element.
        /// </summary>
        private VR.UI ourAffectedSOPClassUID;
        private VR.US ourMessageIDBeingRespondeTo;
        private VR.US ourStatus;
        private VR.UI ourAffectedSOPInstanceUID;
        private VR.US ourActionTypeID;
        private Dataset ourData;
        /// <summary>
        /// Set only by the receiving constructor, so it stays false for a response built locally.
        /// </summary>
        private bool ourDataSetFollows;

        /// <summary>
        /// Supplies the Status element on output; null only when a received code matched none of
        /// the switch cases.
        /// </summary>
        private INActionStatus ourNActionStatus;

        public VR.UI AffectedSOPClassUID
        {
            get { return ourAffectedSOPClassUID; }
        }

        /// <summary>
        /// Computed on every read rather than stored, so the command field written out always
        /// matches this class.
        /// </summary>
        public VR.US CommandField
        {
            get { return new VR.US((ushort)MessageCommand.DIMSEOperationTypes.N_ACTION_RSP); }
        }

        public VR.US MessageIDBeingRespondeTo
        {
            get { return ourMessageIDBeingRespondeTo; }
        }

        public VR.US DataSetType
        {
            get
            {
                // Derived from Data alone: 0x0000 when Data is attached, 0x0101 when it is null. A
                // response built with theData null and later given Data through the setter writes
                // 0x0000 at the next ToDataset.
                if (ourData != null)
                {
                    return new VR.US(0x0000);
                }
                return new VR.US(0x0101);
            }
        }

        public VR.US Status
        {
            get { return ourStatus; }
        }

        public VR.UI AffectedSOPInstanceUID
        {
            get { return ourAffectedSOPInstanceUID; }
        }

        public VR.US ActionTypeID
        {
            get { return ourActionTypeID; }
        }

        /// <summary>
        /// Settable after construction so that a data set arriving in a later message can be
        /// attached to a parsed response; assigning it changes DataSetType at once.
        /// </summary>
        public Dataset Data
        {
            get { return ourData; }
            set { ourData = value; }
        }

        /// <summary>
        /// True when the received command set announced a data set (any type other than 0x0101);
        /// the data set itself comes in a later message and is attached through Data.
        /// </summary>
        public bool DataSetFollows
        {
            get { return ourDataSetFollows; }
        }

        public INActionStatus NActionStatus
        {
            get { return ourNActionStatus; }
        }

        /// <summary>
        /// Builds an outgoing response. theNActionStatus must not be null because its Status is
        /// read immediately; taking the code from that object keeps Status and NActionStatus
        /// consistent.
        /// </summary>
        public NActionResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, string theAffectedSOPInstanceUID, ushort theActionTypeID, Dataset theData, INActionStatus theNActionStatus)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new VR.UI(theAffectedSOPClassUID) : null;
            ourMessageIDBeingRespondeTo = new VR.US(theMessageIDBeingRespondeTo);
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID != null ? new VR.UI(theAffectedSOPInstanceUID) : null;
            ourActionTypeID = new VR.US(theActionTypeID);
            ourData = theData;
            ourStatus = theNActionStatus.Status;
            ourNActionStatus = theNActionStatus;
        }

        /// <summary>
        /// Parses a received command dataset. Data is left null and must be attached later, with
        /// DataSetFollows recording whether that is expected. The Status element is required, since
        /// the switch calls ToUShort on it directly.
        /// </summary>
        public NActionResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
            ourActionTypeID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_ActionTypeID));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
            VR.US aDataSetType = theDataset.GetDataElementUSValue(new DataElementTag(TAG_DataSetType));
            // Example: a received type of 0x0102 gives true, 0x0101 gives false, and a missing
            // element gives false.
            ourDataSetFollows = (aDataSetType != null) && (aDataSetType.ToUShort() != 0x101);

            switch (ourStatus.ToUShort())
            {
                // Success reads nothing further; the failure cases that receive theDataset can
                // pull their extra detail elements from the same command set.
                case STATUS_SUCCESS:
                    ourNActionStatus = new StatusSuccess();
                    break;
                case STATUS_FAILURE_CLASS_INSTANCE_CONFLICT:
                    ourNActionStatus = new StatusClassInstanceConflict(theDataset);
                    break;
                case STATUS_FAILURE_INVALID_OBJECT_INSTANCE:
                    ourNActionStatus = new StatusInvalidObjectInstance(theDataset);
                    break;
                case STATUS_FAILURE_NO_SUCH_ARGUMENT:
                    ourNActionStatus = new StatusNoSuchArgument(theDataset);
                    break;
                // This code builds its own StatusNoSuchObjectInstance type.
                case STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE:
                    ourNActionStatus = new StatusNoSuchObjectInstance(theDataset);
                    break;
                case STATUS_FAILURE_NO_SUCH_SOP_CLASS:
                    ourNActionStatus = new StatusNoSuchSOPClass(theDataset);
                    break;
                case STATUS_FAILURE_PROCESSING_FAILURE:
                    ourNActionStatus = new StatusProcessingFailure(theDataset);
                    break;
                case STATUS_FAILURE_INVALID_ARGUMENT_VALUE:
                    ourNActionStatus = new StatusInvalidArgumentValue(theDataset, false);
                    break;
                // These statuses are built without the dataset, so no further response elements
                // are consulted for them.
                case STATUS_FAILURE_DUPLICATE_INVOCATION:
                    ourNActionStatus = new StatusDuplicateInvocation();
                    break;
                case STATUS_FAILURE_MISTYPED_ARGUMENT:
                    ourNActionStatus = new StatusMistypedArgument();
                    break;
                case STATUS_FAILURE_RESOURCE_LIMITATION:
                    ourNActionStatus = new StatusResourceLimitation();
                    break;
                case STATUS_FAILURE_UNRECOGNIZED_OPERATION:
                    ourNActionStatus = new StatusUnrecognizedOperation();
                    break;
                case STATUS_FAILURE_NO_SUCH_ACTION_TYPE:
                    ourNActionStatus = new StatusNoSuchActionType(theDataset);
                    break;
            }
        }

        /// <summary>
        /// Serialises the command set. Optional elements whose fields are null are omitted, while
        /// CommandField and DataSetType are always written because they are computed rather than
        /// stored.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset result = new Dataset();

            if (ourAffectedSOPClassUID != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_AffectedSOPClassUID),
                    ourAffectedSOPClassUID));
            }
            result.AddDataElement(new DataElement(
                new DataElementTag(TAG_CommandField),
                CommandField));
            if (ourMessageIDBeingRespondeTo != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_MessageIDBeingRespondeTo),
                    ourMessageIDBeingRespondeTo));
            }
            result.AddDataElement(new DataElement(
                new DataElementTag(TAG_DataSetType),
                DataSetType));

            if (ourAffectedSOPInstanceUID != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_AffectedSOPInstanceUID),
                    ourAffectedSOPInstanceUID));
            }
            if (ourActionTypeID != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_ActionTypeID),
                    ourActionTypeID));
            }
            // Every element of the status object's own dataset is copied, so anything it carries
            // beyond the code goes out too. The raw ourStatus is written only as a fallback when
            // no status object exists.
            if (ourNActionStatus != null)
            {
                foreach (DataElement element in ourNActionStatus.ToDataset().DataElements)
                {
                    result.AddDataElement(element);
                }
            }
            else if (ourStatus != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_Status),
                    ourStatus));
            }
            // Added last so that GetLength measures exactly the elements before it, in explicit VR
            // form, excluding the length element itself; BitConverter encodes the value in the
            // platform's byte order.
            result.AddDataElement(new DataElement(
                new DataElementTag(TAG_CommandGroupLength),
                VR.ValueRepresentations.UL,
                BitConverter.GetBytes(result.GetLength(DataElementStructures.ExplicitVR))));
            return result;
        }
    }
}
