/*
 * Models both halves of a DIMSE N-CREATE exchange as command sets that can be built from values or
 * parsed from a received dataset. NCreateRequest carries the affected SOP class and instance UIDs
 * and a message ID. NCreateResponse adds a status: it maps a received status code to a matching
 * status object, whose elements are written back in ToDataset. In both classes DataSetType is
 * derived from whether Data is attached. ToDataset appends the command group length last, computed
 * over the elements already added.
 */
using D360V4.Core.Data;
using VR = D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;
using System;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Command set for an N-CREATE request; the affected SOP instance UID is optional on both
    /// construction paths and is written only when present.
    /// </summary>
    internal class NCreateRequest
    {
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";

        /// <summary>
        /// Null fields are skipped by ToDataset, so a request built with a null UID simply lacks
        /// that element.
        /// </summary>
        private VR.UI ourAffectedSOPClassUID;
        private VR.UI ourAffectedSOPInstanceUID;
        private VR.US ourMessageID;
        private Dataset ourData;

        public VR.UI AffectedSOPClassUID
        {
            get { return ourAffectedSOPClassUID; }
        }

        public VR.UI AffectedSOPInstanceUID
        {
            get { return ourAffectedSOPInstanceUID; }
        }

        /// <summary>
        /// Recomputed on each read, so the written command field always identifies an N-CREATE
        /// request.
        /// </summary>
        public VR.US CommandField
        {
            get { return new VR.US((ushort)MessageCommand.DIMSEOperationTypes.N_CREATE_RQ); }
        }

        public VR.US MessageID
        {
            get { return ourMessageID; }
        }

        public VR.US DataSetType
        {
            get
            {
                // Example: with Data set this yields 0x0000, and with Data null it yields 0x0101,
                // the value that announces no data set.
                if (ourData != null)
                {
                    return new VR.US(0x0000);
                }
                return new VR.US(0x0101);
            }
        }

        /// <summary>
        /// Assigning Data after construction switches DataSetType from 0x0101 to 0x0000 for the
        /// next ToDataset call.
        /// </summary>
        public Dataset Data
        {
            get { return ourData;}
            set { ourData = value; }
        }

        /// <summary>
        /// Builds an outgoing request. Null UIDs are kept as null, while the message ID is always
        /// wrapped, so it is never null on this path.
        /// </summary>
        public NCreateRequest(string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, ushort theMessageID, Dataset theData)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new VR.UI(theAffectedSOPClassUID) : null;
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID != null ? new VR.UI(theAffectedSOPInstanceUID) : null;
            ourMessageID = new VR.US(theMessageID);
            ourData = theData;
        }

        /// <summary>
        /// Parses a received request's command set into the three identifying fields. Data is not
        /// touched here, so DataSetType reports 0x0101 until Data is assigned, whatever type the
        /// received command set announced.
        /// </summary>
        public NCreateRequest(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
            ourMessageID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
        }

        /// <summary>
        /// Serialises the request, writing only the non-null UID and message ID fields alongside
        /// the always-present CommandField and DataSetType.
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
            if (ourMessageID != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_MessageID),
                    ourMessageID));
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

            // Appended after every other element so GetLength in explicit VR form covers them but
            // not the length element itself; BitConverter encodes the value in the platform's byte
            // order.
            result.AddDataElement(new DataElement(
                new DataElementTag(TAG_CommandGroupLength),
                VR.ValueRepresentations.UL,
                BitConverter.GetBytes(result.GetLength(DataElementStructures.ExplicitVR))));
            return result;
        }
    }

    /// <summary>
    /// Command set for an N-CREATE response. Besides the identifying fields, it holds the raw
    /// Status value and a typed status object chosen from it.
    /// </summary>
    internal class NCreateResponse
    {
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        /// <summary>
        /// Status codes tested by the receiving constructor's switch; every code listed here has a
        /// case there. Any other received code leaves NCreateStatus null.
        /// </summary>
        public const ushort STATUS_SUCCESS = 0x0000;
        public const ushort STATUS_FAILURE_CLASS_INSTANCE_CONFLICT = 0x0119;
        public const ushort STATUS_FAILURE_DUPLICATE_INVOCATION = 0x0210;
        public const ushort STATUS_FAILURE_DUPLICATE_SOP_INSTANCE = 0x0111;
        public const ushort STATUS_FAILURE_INVALID_ATTRIBUTE_VALUE = 0x0106;
        public const ushort STATUS_FAILURE_INVALID_OBJECT_INSTANCE = 0x0117;
        public const ushort STATUS_FAILURE_MISSING_ATTRIBUTE = 0x0120;
        public const ushort STATUS_FAILURE_MISSING_ATTRIBUTE_VALUE = 0x0121;
        public const ushort STATUS_FAILURE_MISTYPED_ARGUMENT = 0x0212;
        public const ushort STATUS_FAILURE_NO_SUCH_ATTRIBUTE = 0x0105;
        public const ushort STATUS_FAILURE_NO_SUCH_SOP_CLASS = 0x0118;
        public const ushort STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE = 0x0112;
        public const ushort STATUS_FAILURE_PROCESSING_FAILURE = 0x0110;
        public const ushort STATUS_FAILURE_RESOURCE_LIMITATION = 0x0213;
        public const ushort STATUS_FAILURE_UNRECOGNIZED_OPERATION = 0x0211;

        /// <summary>
        /// The UID fields stay null when the caller passes null; ToDataset leaves out whichever of
        /// these fields is null.
        /// </summary>
        private VR.UI ourAffectedSOPClassUID;
        private VR.US ourMessageIDBeingRespondeTo;
        private VR.US ourStatus;
        private VR.UI ourAffectedSOPInstanceUID;

        private Dataset ourData;
        /// <summary>
        /// Set only by the receiving constructor from the received data set type, so a locally
        /// built response always reports false.
        /// </summary>
        private bool ourDataSetFollows;

        /// <summary>
        /// Supplies the status elements on output; null only when a received code matched none of
        /// the switch cases.
        /// </summary>
        private INCreateStatus ourNCreateStatus;

        public VR.UI AffectedSOPClassUID
        {
            get { return ourAffectedSOPClassUID; }
        }

        public VR.US CommandField
        {
            // Computed rather than stored, so it always reports the N-CREATE response command.
            get { return new VR.US((ushort)MessageCommand.DIMSEOperationTypes.N_CREATE_RSP); }
        }

        public VR.US MessageIDBeingRespondeTo
        {
            get { return ourMessageIDBeingRespondeTo; }
        }

        public VR.US DataSetType
        {
            get
            {
                // Derived from Data alone: 0x0000 when Data is attached, 0x0101 when it is null.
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

        /// <summary>
        /// Lets a data set received in a later message be attached to a parsed response; assigning
        /// it also changes DataSetType.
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

        public INCreateStatus NCreateStatus
        {
            get { return ourNCreateStatus; }
        }

        /// <summary>
        /// Builds an outgoing response. theNCreateStatus must not be null because its Status is
        /// read at once; taking the code from that object keeps Status and NCreateStatus in
        /// agreement.
        /// </summary>
        public NCreateResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, string theAffectedSOPInstanceUID, Dataset theData, INCreateStatus theNCreateStatus)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new VR.UI(theAffectedSOPClassUID) : null;
            ourMessageIDBeingRespondeTo = new VR.US(theMessageIDBeingRespondeTo);
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID != null ? new VR.UI(theAffectedSOPInstanceUID) : null;
            ourData = theData;
            ourStatus = theNCreateStatus.Status;
            ourNCreateStatus = theNCreateStatus;
        }

        /// <summary>
        /// Parses a received response command set. Data stays null until attached, and
        /// DataSetFollows says whether one was announced. The Status element is required, because
        /// the switch calls ToUShort on it directly.
        /// </summary>
        public NCreateResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));

            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
            VR.US aDataSetType = theDataset.GetDataElementUSValue(new DataElementTag(TAG_DataSetType));
            // Example: a received type of 0x0000 gives true, 0x0101 gives false, and a missing
            // element gives false.
            ourDataSetFollows = (aDataSetType != null) && (aDataSetType.ToUShort() != 0x101);

            switch (ourStatus.ToUShort())
            {
                // Success reads nothing further; the failure cases given theDataset can read their
                // detail elements from the same command set.
                case STATUS_SUCCESS:
                    ourNCreateStatus = new StatusSuccess();
                    break;
                case STATUS_FAILURE_CLASS_INSTANCE_CONFLICT:
                    ourNCreateStatus = new StatusClassInstanceConflict(theDataset);
                    break;
                case STATUS_FAILURE_INVALID_OBJECT_INSTANCE:
                    ourNCreateStatus = new StatusInvalidObjectInstance(theDataset);
                    break;
                case STATUS_FAILURE_NO_SUCH_ATTRIBUTE:
                    ourNCreateStatus = new StatusNoSuchAttribute(theDataset);
                    break;
                // The no-such-object-instance code builds its own StatusNoSuchObjectInstance type.
                case STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE:
                    ourNCreateStatus = new StatusNoSuchObjectInstance(theDataset);
                    break;
                case STATUS_FAILURE_PROCESSING_FAILURE:
                    ourNCreateStatus = new StatusProcessingFailure(theDataset);
                    break;
                case STATUS_FAILURE_DUPLICATE_SOP_INSTANCE:
                    ourNCreateStatus = new StatusDuplicateSOPInstance(theDataset);
                    break;
                case STATUS_FAILURE_INVALID_ATTRIBUTE_VALUE:
                    ourNCreateStatus = new StatusInvalidAttributeValue(theDataset);
                    break;
                case STATUS_FAILURE_MISSING_ATTRIBUTE:
                    ourNCreateStatus = new StatusMissingAttribute(theDataset);
                    break;
                case STATUS_FAILURE_NO_SUCH_SOP_CLASS:
                    ourNCreateStatus = new StatusNoSuchSOPClass(theDataset);
                    break;
                // Duplicate invocation, mistyped argument, resource limitation and unrecognized
                // operation are built without the dataset, so no further elements are consulted
                // for them.
                case STATUS_FAILURE_DUPLICATE_INVOCATION:
                    ourNCreateStatus = new StatusDuplicateInvocation();
                    break;
                case STATUS_FAILURE_MISTYPED_ARGUMENT:
                    ourNCreateStatus = new StatusMistypedArgument();
                    break;
                case STATUS_FAILURE_RESOURCE_LIMITATION:
                    ourNCreateStatus = new StatusResourceLimitation();
                    break;
                case STATUS_FAILURE_UNRECOGNIZED_OPERATION:
                    ourNCreateStatus = new StatusUnrecognizedOperation();
                    break;
                case STATUS_FAILURE_MISSING_ATTRIBUTE_VALUE:
                    ourNCreateStatus = new StatusMissingAttributeValue(theDataset);
                    break;
            }
        }

        /// <summary>
        /// Serialises the response. CommandField and DataSetType are always written; the other
        /// identifying elements appear only when their fields are non-null.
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

            // The status object's own elements are copied in, so any detail it carries goes out
            // with the code. ourStatus alone is written only when no status object exists, for
            // example after an unmatched received code.
            if (ourNCreateStatus != null)
            {
                foreach (DataElement element in ourNCreateStatus.ToDataset().DataElements)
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

            // Appended last so GetLength in explicit VR form covers exactly the preceding
            // elements; BitConverter encodes the value in the platform's byte order.
            result.AddDataElement(new DataElement(
                new DataElementTag(TAG_CommandGroupLength),
                VR.ValueRepresentations.UL,
                BitConverter.GetBytes(result.GetLength(DataElementStructures.ExplicitVR))));
            return result;
        }
    }
}
