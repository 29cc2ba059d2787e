/*
 * Models a C-FIND request command in two directions: the first constructor builds one from caller
 * values for sending, and the second reads one back from a received command dataset. ToDataset
 * turns the held fields back into a command dataset. The command field and data set type are
 * produced by properties rather than stored. The command group length is computed last, from the
 * elements already added. Data is held alongside the command but ToDataset never writes it.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class CFindRequest
    {
        #region Constants

        #region Tags
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_Priority = "0000,0700";
        public const string TAG_DataSetType = "0000,0800";
        #endregion

        #region Priority
        /// <summary>
        /// DICOM priority codes are medium 0, high 1 and low 2, so the numeric order does not
        /// follow urgency.
        /// </summary>
        public const ushort PRIORITY_LOW = 0x0002;
        public const ushort PRIORITY_MEDIUM = 0x0000;
        public const ushort PRIORITY_HIGH = 0x0001;
        #endregion
        #endregion

        #region Member Variables
        private UI ourAffectedSOPClassUID;
        private US ourMessageID;
        private US ourPriority;

        private Dataset ourData;

        /// <summary>
        /// Only the parsing constructor sets this. A request built from caller values leaves it at
        /// the byte default of 0.
        /// </summary>
        private byte ourPresentationContextId;
        #endregion

        #region Properties
        public byte PresentationContextId
        {
            get
            {
                return ourPresentationContextId;
            }
        }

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
                return new US((ushort)MessageCommand.DIMSEOperationTypes.C_FIND_RQ);
            }
        }

        public US MessageID
        {
            get
            {
                return ourMessageID;
            }
        }

        public US Priority
        {
            get
            {
                return ourPriority;
            }
        }

        public US DataSetType
        {
            get
            {
                // Always 0x0000, the value meaning a data set follows the command, because a
                // C-FIND request always carries its query identifier.
                return new US((ushort)0x0000);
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

        #region C-Find Request Construction
        public CFindRequest(string theAffectedSOPClassUID, ushort theMessageID, ushort thePriority, Dataset theData)
        {
            // A null UID stays null, so ToDataset omits the Affected SOP Class UID element instead
            // of writing an empty one.
            ourAffectedSOPClassUID = (theAffectedSOPClassUID == null) ? null : new UI(theAffectedSOPClassUID);
            ourMessageID = new US(theMessageID);
            ourPriority = new US(thePriority);
            ourData = theData;
        }

        /// <summary>
        /// Parses a received command set. Data is not filled here and stays null until a caller
        /// assigns the identifier through the setter.
        /// </summary>
        public CFindRequest(Dataset theRequestDataset, byte thePresentationContextId)
        {
            ourAffectedSOPClassUID = theRequestDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageID = theRequestDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
            ourPriority = theRequestDataset.GetDataElementUSValue(new DataElementTag(TAG_Priority));
            ourPresentationContextId = thePresentationContextId;
        }
        #endregion
        
        #region ToDataset Method
        public Dataset ToDataset()
        {
            Dataset ds = new Dataset();

            //Add dataset elements if they exist
            if (ourAffectedSOPClassUID != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));

            // The command field always comes from the property, so even a parsed request writes
            // C_FIND_RQ whatever the received value was.
            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));

            if (ourMessageID != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_MessageID), ourMessageID));

            if (ourPriority != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Priority), ourPriority));

            ds.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));
            // The length is measured before its own element is added, so it counts only the
            // elements above, and it must stay the last element added. BitConverter writes the
            // bytes in host byte order.
            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(ds.GetLength(DataElementStructures.ImplicitVR))));
            return ds;
        }
        #endregion
    }
}
