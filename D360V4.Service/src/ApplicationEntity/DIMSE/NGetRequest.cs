/*
 * Builds or parses the command set of a DIMSE N-GET request. The request names a requested SOP
 * class and instance, a message ID, and optionally a list of attribute tags. ToDataset writes the
 * non-null elements, then appends the command group length. DataSetType is fixed at 0x0101 because
 * the class has no data set to carry.
 */
using D360V4.Core.Data;
using VR = D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;
using System;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Class representing a N-GET or DIMSE service request doesn't have a specifc element tag order.
    /// </summary>
    internal class NGetRequest
    {
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_RequestedSOPClassUID = "0000,0003";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_RequestedSOPInstanceUID = "0000,1001";
        public const string TAG_AttributeIdentifierList = "0000,1005";

        private VR.UI ourRequestedSOPClassUID;
        private VR.UI ourRequestedSOPInstanceUID;

        private VR.US ourMessageID;

        /// <summary>
        /// Stays null when the caller passes a null list, and ToDataset then omits the element.
        /// </summary>
        private VR.AT ourAttributeIdentifierList;

        public VR.UI RequestedSOPClassUID
        {
            get { return ourRequestedSOPClassUID; }
        }

        public VR.UI RequestedSOPInstanceUID
        {
            get { return ourRequestedSOPInstanceUID; }
        }

        public VR.US CommandField
        {
            // Computed on each read, so the written command field always names an N-GET request.
            get { return new VR.US((ushort)MessageCommand.DIMSEOperationTypes.N_GET_RQ); }
        }

        public VR.US MessageID
        {
            get { return ourMessageID; }
        }

        public VR.US DataSetType
        {
            // Constant, since there is no Data property that could change it.
            get { return new VR.US(0x0101); }
        }

        public VR.AT AttributeIdentifierList
        {
            get { return ourAttributeIdentifierList; }
        }

        /// <summary>
        /// Builds an outgoing request. Null UIDs and a null attribute list are kept as null; the
        /// ushort values of the list go straight into VR.AT.
        /// </summary>
        public NGetRequest(string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, ushort theMessageID, ushort[] theAttributeIdentifierList)
        {
            ourRequestedSOPClassUID = theRequestedSOPClassUID != null ? new VR.UI(theRequestedSOPClassUID) : null;
            ourRequestedSOPInstanceUID = theRequestedSOPInstanceUID != null ? new VR.UI(theRequestedSOPInstanceUID) : null;
            ourMessageID = new VR.US(theMessageID);
            ourAttributeIdentifierList = theAttributeIdentifierList != null ? new VR.AT(theAttributeIdentifierList) : null;
        }

        /// <summary>
        /// Parses a received request's command set into the four fields; nothing else in the
        /// dataset is read.
        /// </summary>
        public NGetRequest(Dataset theDataset)
        {
            ourRequestedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_RequestedSOPClassUID));
            ourRequestedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_RequestedSOPInstanceUID));
            ourMessageID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
            ourAttributeIdentifierList = theDataset.GetDataElementATValue(new DataElementTag(TAG_AttributeIdentifierList));
        }

        /// <summary>
        /// Serialises the request. CommandField and DataSetType are always written; the remaining
        /// elements appear only when their fields are non-null.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset result = new Dataset();

            if (ourRequestedSOPClassUID != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_RequestedSOPClassUID),
                    ourRequestedSOPClassUID));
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

            if (ourRequestedSOPInstanceUID != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_RequestedSOPInstanceUID),
                    ourRequestedSOPInstanceUID));
            }

            if (ourAttributeIdentifierList != null)
            {
                result.AddDataElement(new DataElement(
                    new DataElementTag(TAG_AttributeIdentifierList),
                    ourAttributeIdentifierList));
            }

            // Appended after every other element so GetLength in explicit VR form covers them but
            // not itself; BitConverter encodes the value in the platform's byte order.
            result.AddDataElement(new DataElement(
                new DataElementTag(TAG_CommandGroupLength),
                VR.ValueRepresentations.UL,
                BitConverter.GetBytes(result.GetLength(DataElementStructures.ExplicitVR))));
            return result;
        }
    }
}
