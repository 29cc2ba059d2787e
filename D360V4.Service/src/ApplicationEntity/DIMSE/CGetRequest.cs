/*
 * Represents one C-GET request command in either direction. For sending, it is built from caller
 * values. On receipt, it is read from a command dataset together with the presentation context it
 * arrived on. ToDataset turns the fields back into a command dataset: the fixed command field and
 * data-set type, the optional UID, message ID and priority, and finally a group length computed
 * over everything added before it.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal class CGetRequest
    {
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_Priority = "0000,0700";
        public const string TAG_DataSetType = "0000,0800";

        /// <summary>
        /// Priority values do not rise with urgency: medium is 0, high 1 and low 2. Compare against
        /// the named constants, never by numeric size.
        /// </summary>
        public const ushort PRIORITY_LOW = (ushort)0x0002;
        public const ushort PRIORITY_MEDIUM = (ushort)0x0000;
        public const ushort PRIORITY_HIGH = (ushort)0x0001;

        UI ourAffectedSOPClassUID;
        public UI  AffectedSOPClassUID { get { return ourAffectedSOPClassUID; } }

        /// <summary>
        /// Only the dataset constructor sets this. A request built from caller values reports the
        /// default 0.
        /// </summary>
        public byte PresentationContextId => ourPresentationContextId;

        public US CommandField { get { return new US((ushort)MessageCommand.DIMSEOperationTypes.C_GET_RQ); } }
        public US MessageID { get { return ourMessageID; } }
        public US Priority { get { return ourPriority; } }
        /// <summary>
        /// Fixed at 0x0000 whether or not Data is set. ToDataset writes it unchanged.
        /// </summary>
        public US DataSetType { get { return new US((ushort)0x0000); } }
        US ourMessageID;
        US ourPriority;

        Dataset ourData;
        public Dataset Data { get { return ourData; } set { ourData = value; } }

        byte ourPresentationContextId;

        /// <summary>
        /// The sending-side constructor always wraps the message ID and priority, so ToDataset
        /// always writes them. A null UID leaves AffectedSOPClassUID null and out of the output.
        /// The presentation context ID is not set here.
        /// </summary>
        public CGetRequest(string theAffectedSOPClassUID, ushort theMessageID, ushort thePriority, Dataset theData)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new UI(theAffectedSOPClassUID) : null;
            ourMessageID = new US(theMessageID);
            ourPriority = new US(thePriority);
            ourData = theData;
        }

        /// <summary>
        /// The receiving-side constructor reads the UID, message ID and priority from the command
        /// dataset. Data stays null until assigned through its property.
        /// </summary>
        public CGetRequest(Dataset theRequestDataset, byte thePresentationContextId)
        {
            ourAffectedSOPClassUID   = theRequestDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageID    = theRequestDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
            ourPriority     = theRequestDataset.GetDataElementUSValue(new DataElementTag(TAG_Priority));
            ourPresentationContextId = thePresentationContextId;
        }

        #region DIMSE MESSAGE IMPLEMENTATION

        /// <summary>
        /// The elements depend only on the fields, so repeated calls build equal but separate
        /// datasets. Data is never part of the result.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset aResult = new Dataset();
            if (ourAffectedSOPClassUID != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));
            }
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));
            if (ourMessageID != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_MessageID), ourMessageID));
            }
            if (ourPriority != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_Priority), ourPriority));
            }
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));

            // The group length is computed after every other element is added and before its own
            // element exists, so it measures the rest of the command group in explicit VR
            // encoding. BitConverter.GetBytes encodes it in the machine's byte order. Any element
            // added after this line would not be counted.
            aResult.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(aResult.GetLength(DataElementStructures.ExplicitVR))));
            return aResult;
        }
        #endregion
    }
}
