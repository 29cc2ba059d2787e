/*
 * Represents the command set of a C-ECHO request. It is either built locally from a SOP class UID
 * and a message ID, or read from a received command dataset. The command field and data set type
 * come from getters that return fixed values, while the UID and message ID are stored. ToDataset
 * writes these elements into a new Dataset and adds the command group length last, computed from
 * the elements already written.
 */
using System;

using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// This class represents a C-ECHO service designed for asking if a remote host is reacheable
    /// </summary>
    internal class CEchoRequest
    {
        /// <summary>
        /// Each tag is a "gggg,eeee" string and is turned into a DataElementTag wherever it is
        /// used.
        /// </summary>
        public const String TAG_CommandGroupLength     = "0000,0000";
        public const String TAG_AffectedSOPClassUID    = "0000,0002";
        public const String TAG_CommandField           = "0000,0100";
        public const String TAG_MessageID              = "0000,0110";
        public const String TAG_DataSetType            = "0000,0800";

        #region PrivateMemberFields

        private UI ourAffectedSOPClassUID;
        private US ourMessageID;

        /* NetDICOM Public Properties Storage */
        private Byte ourPresentationContextId;

        #endregion

        #region Properties

        /// <summary>
        /// Only the constructor that reads a received dataset sets this. A request built locally
        /// reports 0.
        /// </summary>
        public Byte PresentationContextId
        {
            get { return this.ourPresentationContextId; }
        }

        // Group 0000
        public UI AffectedSOPClassUID
        {
            get { return this.ourAffectedSOPClassUID; }
        }
        public US CommandField
        {
            // Made new on every read from the C_ECHO_RQ operation type, so it cannot differ from
            // what ToDataset writes.
            get { return new US((ushort)MessageCommand.DIMSEOperationTypes.C_ECHO_RQ); }
        }
        public US MessageID
        {
            get { return this.ourMessageID; }
        }
        public US DataSetType
        {
            get { return new US(0x101); }
        }

        #endregion

        //************************************************************
        //* Constructor 1: Build a new C-ECHO RQ
        //************************************************************
        public CEchoRequest(String theAffectedSOPClassUID, UInt16 theMessageID)
        {
            // A null UID stays null, and ToDataset then leaves out the Affected SOP Class UID
            // element.
            this.ourAffectedSOPClassUID = (theAffectedSOPClassUID == null ? null : new UI(theAffectedSOPClassUID));
            this.ourMessageID = new US(theMessageID);
        }

        //************************************************************
        //* Constructor 2: Build a C-ECHO RQ From Received Dataset
        //************************************************************
        public CEchoRequest(Dataset theDataset, Byte thePresentationContextId)
        {
            // Only the UID and the message ID are read back. The command field and data set type
            // are not, because their getters always return fixed values.
            this.ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(CEchoRequest.TAG_AffectedSOPClassUID));
            this.ourMessageID = theDataset.GetDataElementUSValue(new DataElementTag(CEchoRequest.TAG_MessageID));
            this.ourPresentationContextId = thePresentationContextId;
        }

        //************************************************************
        //* Serialize Properties in a NetDicomDataset
        //************************************************************
        public Dataset ToDataset()
        {
            Dataset dataSet = new Dataset();

            if (this.ourAffectedSOPClassUID != null)
                dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoRequest.TAG_AffectedSOPClassUID), this.ourAffectedSOPClassUID));
            dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoRequest.TAG_CommandField), this.CommandField));
            if (this.ourMessageID != null)
                dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoRequest.TAG_MessageID), this.ourMessageID));
            dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoRequest.TAG_DataSetType), this.DataSetType));
            // This is added last because the length covers the elements already in the dataset,
            // measured in explicit VR encoding. Any element added after it would not be counted.
            // BitConverter produces the value bytes in the machine's byte order.
            dataSet.AddDataElement(new DataElement(new DataElementTag(CEchoRequest.TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(dataSet.GetLength(DataElementStructures.ExplicitVR))));

            return dataSet;
        }
    }
}
