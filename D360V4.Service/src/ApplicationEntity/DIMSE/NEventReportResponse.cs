/*
 * Represents an N-EVENT-REPORT response command. For sending, it is built from UIDs, an event type
 * ID, optional data and a status object. On receipt, it is parsed from a command dataset, where
 * each recognised status code maps to its own INEventReportStatus type and any other code leaves
 * the status object null. ToDataset writes the fixed command field, the optional UIDs, the message
 * ID and the event type. It marks whether a data set follows according to Data, adds the status
 * elements, and finishes with a group length over everything before it.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal class NEventReportResponse
    {
        // General Command Set Elements
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_CommandDataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";

        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        public const string TAG_EventTypeID = "0000,1002";

        // DIMSE Message Statuses
        public const ushort STATUS_SUCCESS = (ushort)0x0000;
        public const ushort STATUS_FAILURE_CLASS_INSTANCE_CONFLICT = (ushort)0x0119;
        public const ushort STATUS_FAILURE_DUPLICATE_INVOCATION = (ushort)0x0210;
        public const ushort STATUS_FAILURE_INVALID_ARGUMENT_VALUE = (ushort)0x0115;
        public const ushort STATUS_FAILURE_INVALID_OBJECT_INSTANCE = (ushort)0x0117;
        public const ushort STATUS_FAILURE_MISTYPED_ARGUMENT = (ushort)0x0212;
        public const ushort STATUS_FAILURE_NO_SUCH_ARGUMENT = (ushort)0x0114;
        public const ushort STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE = (ushort)0x0112;
        public const ushort STATUS_FAILURE_NO_SUCH_SOP_CLASS = (ushort)0x0118;
        public const ushort STATUS_FAILURE_PROCESSING_FAILURE = (ushort)0x0110;
        public const ushort STATUS_FAILURE_RESOURCE_LIMITATION = (ushort)0x0213;
        public const ushort STATUS_FAILURE_UNRECOGNIZED_OPERATION = (ushort)0x0211;
        public const ushort STATUS_FAILURE_NO_SUCH_ACTION_TYPE = (ushort)0x0123;


        // General Dataset Elements
        UI ourAffectedSOPClassUID;
        public UI AffectedSOPClassUID { get { return ourAffectedSOPClassUID; } }

        public US CommandField { get { return new US((ushort)MessageCommand.DIMSEOperationTypes.N_EVENT_REPORT_RSP); } }

        US ourMessageIDBeingRespondeTo;
        public US MessageIDBeingRespondeTo { get { return ourMessageIDBeingRespondeTo; } }

        /// <summary>
        /// Evaluated at each call from Data: 0x0101 when Data is null, 0x0000 otherwise. Assigning
        /// Data after construction therefore changes what ToDataset writes.
        /// </summary>
        public US CommandDataSetType { get { return ourData == null ? new US((ushort)0x0101) : new US((ushort)0x0000); } }

        /// <summary>
        /// Holds the raw code even when a status object exists. ToDataset writes it directly only
        /// when that object is null.
        /// </summary>
        US ourStatus;
        public US Status { get { return ourStatus; } }

        UI ourAffectedSOPInstanceUID;
        public UI AffectedSOPInstanceUID { get { return ourAffectedSOPInstanceUID; } }

        US ourEventTypeID;
        public US EventTypeID { get { return ourEventTypeID; } }
        
        Dataset ourData;
        public Dataset Data { get { return ourData; } set { ourData = value; } }


        /// <summary>
        /// Null when a parsed status code has no case in the switch. ToDataset then writes
        /// ourStatus as a bare Status element instead.
        /// </summary>
        INEventReportStatus ourNEventReportStatus;
        public INEventReportStatus NEventReportStatus { get { return ourNEventReportStatus; } }

       

        /// <summary>
        /// theNEventReportStatus must not be null, since its Status is copied. Null UIDs are left
        /// out of ToDataset. The message ID and event type ID are always wrapped and always
        /// written.
        /// </summary>
        public NEventReportResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, string theAffectedSOPInstanceUID, ushort theEventTypeID, Dataset theData, INEventReportStatus theNEventReportStatus)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new UI(theAffectedSOPClassUID) : null;
            ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID != null ? new UI(theAffectedSOPInstanceUID) : null;
            ourEventTypeID = new US(theEventTypeID);
            ourData = theData;
            ourStatus = theNEventReportStatus.Status;
            ourNEventReportStatus = theNEventReportStatus;
        }

        /// <summary>
        /// Reads every field from the command dataset and leaves Data null, so CommandDataSetType
        /// reports 0x0101 until Data is assigned. ourStatus is dereferenced by the switch below, so
        /// the dataset must supply a Status value.
        /// </summary>
        public NEventReportResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
            ourEventTypeID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_EventTypeID));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));

            switch (ourStatus.ToUShort())
            {
                // Success, duplicate invocation, mistyped argument, resource limitation and
                // unrecognised operation are built without the dataset. Every other listed status
                // is given it.
                case NEventReportResponse.STATUS_SUCCESS:
                    ourNEventReportStatus = new StatusSuccess();
                    break;
                case NEventReportResponse.STATUS_FAILURE_CLASS_INSTANCE_CONFLICT:
                    ourNEventReportStatus = new StatusClassInstanceConflict(theDataset);
                    break;
                case NEventReportResponse.STATUS_FAILURE_DUPLICATE_INVOCATION:
                    ourNEventReportStatus = new StatusDuplicateInvocation();
                    break;
                case NEventReportResponse.STATUS_FAILURE_INVALID_ARGUMENT_VALUE:
                    ourNEventReportStatus = new StatusInvalidArgumentValue(theDataset, false);
                    break;
                case NEventReportResponse.STATUS_FAILURE_INVALID_OBJECT_INSTANCE:
                    ourNEventReportStatus = new StatusInvalidObjectInstance(theDataset);
                    break;
                case NEventReportResponse.STATUS_FAILURE_MISTYPED_ARGUMENT:
                    ourNEventReportStatus = new StatusMistypedArgument();
                    break;
                case NEventReportResponse.STATUS_FAILURE_NO_SUCH_ARGUMENT:
                    ourNEventReportStatus = new StatusNoSuchArgument(theDataset);
                    break;
                case NEventReportResponse.STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE:
                    ourNEventReportStatus = new StatusNoSuchObjectInstance(theDataset);
                    break;
                case NEventReportResponse.STATUS_FAILURE_NO_SUCH_SOP_CLASS:
                    ourNEventReportStatus = new StatusNoSuchSOPClass(theDataset);
                    break;
                case NEventReportResponse.STATUS_FAILURE_PROCESSING_FAILURE:
                    ourNEventReportStatus = new StatusProcessingFailure(theDataset);
                    break;
                case NEventReportResponse.STATUS_FAILURE_RESOURCE_LIMITATION:
                    ourNEventReportStatus = new StatusResourceLimitation();
                    break;
                case NEventReportResponse.STATUS_FAILURE_UNRECOGNIZED_OPERATION:
                    ourNEventReportStatus = new StatusUnrecognizedOperation();
                    break;
                case NEventReportResponse.STATUS_FAILURE_NO_SUCH_ACTION_TYPE:
                    ourNEventReportStatus = new StatusNoSuchActionType(theDataset);
                    break;
                // Any code not listed, for example 0x0111, leaves the status object null. Unlike
                // the C-GET response parsing, there is no catch-all branch for a whole range of
                // codes.
                default:
                    break;

            }
        }

        #region DIMSE MESSAGE IMPLEMENTATION
        /// <summary>
        /// Only command elements are written. Data affects just the data-set type value and is not
        /// itself included.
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
            // The value reflects Data at the moment this runs, not at construction.
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_CommandDataSetType), CommandDataSetType));
            if (ourAffectedSOPInstanceUID != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPInstanceUID), ourAffectedSOPInstanceUID));
            }
            if (ourEventTypeID != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_EventTypeID), ourEventTypeID));
            }

            // Exactly one branch adds status content: either every element of the status object's
            // dataset, copied in its order, or the bare ourStatus element.
            if (ourNEventReportStatus != null)
            {
                foreach (DataElement d in ourNEventReportStatus.ToDataset().DataElements)
                {
                    aResult.AddDataElement(d);
                }
            }
            else if (ourStatus != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_Status), ourStatus));
            }
            // Computed after all other elements and before its own element exists, so the length
            // excludes itself. BitConverter.GetBytes uses the machine's byte order. Elements added
            // later would not be counted.
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(aResult.GetLength(DataElementStructures.ExplicitVR))));
            return aResult;
        }
        #endregion

       
    }
}
