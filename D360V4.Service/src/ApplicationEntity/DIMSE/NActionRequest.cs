/*
 * Holds the command fields of an N-ACTION request, which are either given by the caller through
 * the first constructor or read from a received command dataset by the second, and writes them
 * back out with ToDataset. CommandField and DataSetType are not stored but derived on each read,
 * from the N_ACTION_RQ operation type and from whether Data is set.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Text;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal class NActionRequest
    {
        #region TAGs
        /// <summary>
        /// Tags are written as group,element strings and turned into DataElementTag objects both
        /// when parsing and when building the dataset.
        /// </summary>
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_RequestedSOPClassUID = "0000,0003";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_RequestedSOPInstanceUID = "0000,1001";
        public const string TAG_ActionTypeID = "0000,1008";
        #endregion



        #region private variables
        private UI ourRequestedSOPClassUID;
        private US ourMessageID;
        private UI ourRequestedSOPInstanceUID;
        private US ourActionTypeID;
        private Dataset ourData;
        private byte ourPresentationContextId;
        #endregion

        #region public properties

        /// <summary>
        /// Only the parsing constructor sets this; a request built from values reports 0.
        /// </summary>
        public byte PresentationContextId
        {
            get { return ourPresentationContextId; }
        }

        public UI RequestedSOPClassUID
        {
            get { return ourRequestedSOPClassUID; }
        }
        public US CommandField
        {
            get { return new US((ushort)MessageCommand.DIMSEOperationTypes.N_ACTION_RQ); }
        }
        public US MessageID
        {
            get { return ourMessageID; }
        }
        /// <summary>
        /// Reports 0x0101 while Data is null and 0 once a dataset is attached, so assigning Data
        /// later changes what ToDataset writes.
        /// </summary>
        public US DataSetType
        {
            get 
            {
                if (ourData != null)
                    return new US((ushort)0);
                else
                    return new US((ushort)0x0101);
            }
        }
        public UI RequestedSOPInstanceUID
        {
            get { return ourRequestedSOPInstanceUID; }
        }
        public US ActionTypeID
        {
            get { return ourActionTypeID; }
        }
        public Dataset Data
        {
            get { return ourData; }
            set { ourData = value; }
        }
        #endregion

        #region constructor methods
        /// <summary>
        /// Null UIDs stay null, and ToDataset then omits their elements. The message and action
        /// type ids are always wrapped, so they are always written.
        /// </summary>
        public NActionRequest(string theRequestedSOPClassUID, ushort theMessageID, string theRequestedSOPInstanceUID, ushort theActionTypeID, Dataset theData)
        {
            ourRequestedSOPClassUID = theRequestedSOPClassUID == null ? null : new UI(theRequestedSOPClassUID);
            ourMessageID = new US(theMessageID);
            ourRequestedSOPInstanceUID = theRequestedSOPInstanceUID == null ? null : new UI(theRequestedSOPInstanceUID);
            ourActionTypeID = new US(theActionTypeID);
            ourData = theData;
        }
        /// <summary>
        /// Takes each field from the command dataset by tag. Data is not set here, so DataSetType
        /// reports 0x0101 until the caller assigns the dataset that follows.
        /// </summary>
        public NActionRequest(Dataset theRequestDataset, byte thePresentationContextId)
        {
            ourRequestedSOPClassUID = theRequestDataset.GetDataElementUIValue(new DataElementTag(NActionRequest.TAG_RequestedSOPClassUID));
            ourMessageID = theRequestDataset.GetDataElementUSValue(new DataElementTag(NActionRequest.TAG_MessageID));
            ourRequestedSOPInstanceUID = theRequestDataset.GetDataElementUIValue(new DataElementTag(NActionRequest.TAG_RequestedSOPInstanceUID));
            ourActionTypeID = theRequestDataset.GetDataElementUSValue(new DataElementTag(NActionRequest.TAG_ActionTypeID));
            ourPresentationContextId = thePresentationContextId;
        }
        #endregion



        #region public methods
        /// <summary>
        /// Writes the fields in ascending tag order and skips any that are null, except
        /// CommandField and DataSetType, which are computed and always written. The group length
        /// element is added after all the others so that GetLength, measured with implicit VR,
        /// covers every element but itself.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset aDataset = new Dataset();

            //always present
            if (ourRequestedSOPClassUID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedSOPClassUID), ourRequestedSOPClassUID));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), this.CommandField));

            //always present
            if (ourMessageID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MessageID), ourMessageID));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), this.DataSetType));

            //always present
            if (ourRequestedSOPInstanceUID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedSOPInstanceUID), ourRequestedSOPInstanceUID));

            //always present
            if (ourActionTypeID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ActionTypeID), ourActionTypeID));

            //always present, must be last
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, System.BitConverter.GetBytes(aDataset.GetLength(DataElementStructures.ImplicitVR))));
            return aDataset;
        }
        #endregion
    }
}
