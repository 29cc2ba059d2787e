/*
 * Holds the command part of an N-SET request and converts it to and from a Dataset. The first
 * constructor takes values from the caller. The second reads the requested SOP class UID,
 * requested SOP instance UID and message ID from a received command set, leaving Data for the
 * caller to attach. ToDataset adds the elements that are present in tag order, then adds the
 * command group length, which is computed last over those elements.
 */
using System;
using System.Text;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class NSetRequest
    {
        #region public constants

        /// <summary>
        /// Tags are written as group,element in hex, and all of them belong to group 0000, the
        /// command group.
        /// </summary>
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_RequestedSOPClassUID = "0000,0003";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_RequestedSOPInstanceUID = "0000,1001";

        #endregion

        #region private member variables

        /// <summary>
        /// Null UIDs are allowed; ToDataset simply leaves out their elements.
        /// </summary>
        private UI ourRequestedSOPClassUID = null;
        private UI ourRequestedSOPInstanceUID = null;
        private US ourMessageID = null;
        private Dataset ourData = null;

        #endregion

        #region public static member methods
        #endregion

        #region public properties

        public UI RequestedSOPClassUID
        {
            get
            {
                return ourRequestedSOPClassUID;
            }
        }

        public UI RequestedSOPInstanceUID
        {
            get
            {
                return ourRequestedSOPInstanceUID;
            }
        }

        /// <summary>
        /// N_SET_RQ is 0x0120. A new instance is built on every read, so callers can hold it without
        /// sharing state.
        /// </summary>
        public US CommandField
        {
            get
            {
                return new US((ushort)MessageCommand.DIMSEOperationTypes.N_SET_RQ);
            }
        }

        public US MessageID
        {
            get
            {
                return ourMessageID;
            }
        }

        /// <summary>
        /// This is always 0, whatever Data holds. In the command set, 0 marks that a data set
        /// follows the command.
        /// </summary>
        public US DataSetType
        {
            get
            {
                return new US((ushort)0);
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

        #endregion

        #region public constructors

        public NSetRequest(string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, ushort theMessageID, Dataset theData)
        {
            // A null UID string stays null instead of becoming a UI, which is what lets ToDataset
            // omit that element.
            ourRequestedSOPClassUID = theRequestedSOPClassUID != null ? new UI(theRequestedSOPClassUID) : null;
            ourRequestedSOPInstanceUID = theRequestedSOPInstanceUID != null ? new UI(theRequestedSOPInstanceUID) : null;
            ourMessageID = new US(theMessageID);
            ourData = theData;
        }

        /// <summary>
        /// Data is not read here because it is not part of the command set; it has to be attached
        /// through the Data setter.
        /// </summary>
        public NSetRequest(Dataset theDataset)
        {
            ourRequestedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_RequestedSOPClassUID));
            ourRequestedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_RequestedSOPInstanceUID));
            ourMessageID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
        }

        #endregion

        #region public methods

        public Dataset ToDataset()
        {
            Dataset myDataset = new Dataset();

            if (ourRequestedSOPClassUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedSOPClassUID), ourRequestedSOPClassUID));
            }

            // Command Field and Data Set Type are always written, unlike the optional elements
            // around them.
            myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));

            if (ourMessageID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MessageID), ourMessageID));
            }

            myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));

            if (ourRequestedSOPInstanceUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedSOPInstanceUID), ourRequestedSOPInstanceUID));
            }

            // The group length is added last, so the measured length covers every element already
            // present but not this one. It is measured in implicit VR form, and BitConverter
            // writes the number in the machine's byte order.
            myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UN, BitConverter.GetBytes(myDataset.GetLength(DataElementStructures.ImplicitVR))));

            return myDataset;
        }

        #endregion
    }
}
