/*
 * Represents an N-GET response command in both directions: built from caller values plus an
 * INGetStatus for sending, or read from a received command dataset. Reading maps the numeric
 * Status to a status object, some of which take extra fields from the same dataset, and records
 * whether a data set follows. ToDataset writes the command fields and takes the status elements
 * from the status object when one exists, or the raw Status otherwise. It appends the command
 * group length last, and the data set itself is carried separately in Data.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using VR = D360V4.Core.Data.VR;

using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal class NGetResponse
    {
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        /// <summary>
        /// Status codes are given in decimal and match the case labels of the reading switch in the
        /// dataset constructor.
        /// </summary>
        public const ushort STATUS_WARNING_ATTRIBUTE_LISTE_ERROR = 263;
        public const ushort STATUS_FAILURE_CLASS_INSTANCE_CONFLICT = 281;
        public const ushort STATUS_FAILURE_DUPLICATE_INVOCATION = 528;
        public const ushort STATUS_FAILURE_INVALID_SOP_INSTANCE = 279;
        public const ushort STATUS_FAILURE_MISTYPED_ARGUMENT = 530;
        public const ushort STATUS_FAILURE_NO_SUCH_SOP_CLASS = 280;
        public const ushort STATUS_FAILURE_NO_SUCH_SOP_INSTANCE = 274;
        public const ushort STATUS_FAILURE_PROCESSING_FAILURE = 272;
        public const ushort STATUS_FAILURE_RESOURCE_LIMITATION = 531;
        public const ushort STATUS_FAILURE_UNRECOGNIZED_OPERATION = 529;
        public const ushort STATUS_SUCCESS = 0;

        private VR.UI ourAffectedSOPClassUID;
        private VR.US ourMessageIDBeingRespondeTo;
        private VR.US ourStatus;
        private VR.UI ourAffectedSOPInstanceUID;

        private Dataset ourData;
        private bool ourDataSetFollows;
        private INGetStatus ourNGetStatus;

        public VR.UI AffectedSOPClassUID
        {
            get
            {
                return ourAffectedSOPClassUID;
            }
        }

        public VR.US CommandField
        {
            get
            {
                return new VR.US((ushort)MessageCommand.DIMSEOperationTypes.N_GET_RSP);
            }
        }

        public VR.US MessageIDBeingRespondeTo
        {
            get
            {
                return ourMessageIDBeingRespondeTo;
            }
        }

        /// <summary>
        /// Same rule as in the request: attached data yields 0, otherwise 0x0101 for no data set. A
        /// received response keeps its announced type only through DataSetFollows.
        /// </summary>
        public VR.US DataSetType
        {
            get
            {
                if (ourData != null)
                {
                    return new VR.US(0);
                }
                return new VR.US(0x101);
            }
        }

        public VR.US Status
        {
            get
            {
                return ourStatus;
            }
        }

        public VR.UI AffectedSOPInstanceUID
        {
            get
            {
                return ourAffectedSOPInstanceUID;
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

        /// <summary>
        /// True when the received command set announced a data set (any type other than 0x0101);
        /// the data set itself comes in a later message and is attached through Data.
        /// </summary>
        public bool DataSetFollows
        {
            get
            {
                return ourDataSetFollows;
            }
        }

        public INGetStatus NGetStatus
        {
            get
            {
                return ourNGetStatus;
            }
        }

        /// <summary>
        /// The status object supplies the stored Status, so theNGetStatus must not be null. Null
        /// UIDs stay null and are left out of ToDataset.
        /// </summary>
        public NGetResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, string theAffectedSOPInstanceUID, Dataset theData, INGetStatus theNGetStatus)
        {
            ourAffectedSOPClassUID = (theAffectedSOPClassUID != null) ? new VR.UI(theAffectedSOPClassUID) : null;
            ourMessageIDBeingRespondeTo = new VR.US(theMessageIDBeingRespondeTo);
            ourAffectedSOPInstanceUID = (theAffectedSOPInstanceUID != null) ? new VR.UI(theAffectedSOPInstanceUID) : null;
            ourData = theData;
            ourStatus = theNGetStatus.Status;
            ourNGetStatus = theNGetStatus;
        }

        /// <summary>
        /// Reads a received command. Data stays null until the data message is attached, while
        /// DataSetFollows records whether one was announced.
        /// </summary>
        public NGetResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(NGetResponse.TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(NGetResponse.TAG_MessageIDBeingRespondeTo));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(NGetResponse.TAG_AffectedSOPInstanceUID));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(NGetResponse.TAG_Status));
            VR.US aDataSetType = theDataset.GetDataElementUSValue(new DataElementTag(NGetResponse.TAG_DataSetType));
            // A missing DataSetType element counts as no data set. For example, a type of 0x0101
            // gives false, while 0 or 0x0001 gives true.
            ourDataSetFollows = (aDataSetType != null) && (aDataSetType.ToUShort() != 0x101);
            // Status is expected to be present, since ToUShort is called on it. A code without a
            // case leaves the status object null, and ToDataset then writes the raw Status
            // instead. Statuses that carry extra fields are built from the whole dataset.
            switch (ourStatus.ToUShort())
            {
                case 0:
                    ourNGetStatus = new StatusSuccess();
                    break;
                case 281:
                    ourNGetStatus = new StatusClassInstanceConflict(theDataset);
                    break;
                case 528:
                    ourNGetStatus = new StatusDuplicateInvocation();
                    break;
                case 530:
                    ourNGetStatus = new StatusMistypedArgument();
                    break;
                case 280:
                    ourNGetStatus = new StatusNoSuchSOPClass(theDataset);
                    break;
                case 272:
                    ourNGetStatus = new StatusProcessingFailure(theDataset);
                    break;
                case 531:
                    ourNGetStatus = new StatusResourceLimitation();
                    break;
                case 529:
                    ourNGetStatus = new StatusUnrecognizedOperation();
                    break;
                case 263:
                    ourNGetStatus = new StatusAttributeListError(theDataset);
                    break;
                case 279:
                    ourNGetStatus = new StatusInvalidObjectInstance(theDataset);
                    break;
                case 274:
                    ourNGetStatus = new StatusNoSuchObjectInstance(theDataset);
                    break;
            }
        }

        /// <summary>
        /// Field order mirrors the request's ToDataset, with null optional fields skipped and the
        /// group length added after all other elements.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset myDataset = new Dataset();
            if (ourAffectedSOPClassUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));
            }
            myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_CommandField), this.CommandField));
            if (ourMessageIDBeingRespondeTo != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_MessageIDBeingRespondeTo), ourMessageIDBeingRespondeTo));
            }
            myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_DataSetType), this.DataSetType));
            if (ourAffectedSOPInstanceUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_AffectedSOPInstanceUID), ourAffectedSOPInstanceUID));
            }
            // When a status object exists its elements are copied in and the stored Status is not
            // written on its own; only without one is the raw Status element added.
            if (ourNGetStatus != null)
            {
                foreach (DataElement myDataElement in ourNGetStatus.ToDataset().DataElements)
                {
                    myDataset.AddDataElement(myDataElement);
                }
            }
            else if (ourStatus != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_Status), ourStatus));
            }
            // The length is computed in explicit VR over the elements already added, so it
            // excludes this group length element itself.
            myDataset.AddDataElement(new DataElement(new DataElementTag(NGetResponse.TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(myDataset.GetLength(DataElementStructures.ExplicitVR))));
            return myDataset;
        }
    }
}
