/*
 * Models a C-MOVE request command. The first constructor builds one from caller values for
 * sending, and the second reads one back from a received command dataset together with its
 * presentation context id. ToDataset writes the held fields out as a command dataset, skipping the
 * ones that are null. The command field and data set type are fixed values from properties. The
 * command group length is measured last over what was added. Beyond C-FIND, it carries a move
 * destination naming the application entity that is to receive the matched instances.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class CMoveRequest
    {
        #region Constants

        #region Tags
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_Priority = "0000,0700";
        public const string TAG_DataSetType = "0000,0800";
        /// <summary>
        /// Move Destination holds an AE title, the application entity name the moved instances are
        /// sent to.
        /// </summary>
        public const string TAG_MoveDestination = "0000,0600";
        #endregion

        #region Priority
        /// <summary>
        /// Same DICOM priority codes as C-FIND: medium 0, high 1, low 2.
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
        private AE ourMoveDestination;

        private Dataset ourData;

        /// <summary>
        /// Only the parsing constructor sets this. A request built from caller values keeps the
        /// byte default of 0.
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
                return new US((ushort)MessageCommand.DIMSEOperationTypes.C_MOVE_RQ);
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
                // Always 0x0000, meaning the command is followed by the identifier that selects
                // what to move.
                return new US((ushort)0x0000);
            }
        }

        public AE MoveDestination
        {
            get
            {
                return ourMoveDestination;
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

        #region C-Move Request Construction
        /// <summary>
        /// The UID may be null and is then left out of ToDataset. The destination is always wrapped
        /// in a new AE, so a request built here never has a null ourMoveDestination.
        /// </summary>
        public CMoveRequest(string theAffectedSOPClassUID, ushort theMessageID, ushort thePriority, string theMoveDestination, Dataset theData)
        {
            ourAffectedSOPClassUID = (theAffectedSOPClassUID == null) ? null : new UI(theAffectedSOPClassUID);
            ourMessageID = new US(theMessageID);
            ourPriority = new US(thePriority);
            ourMoveDestination = new AE(theMoveDestination);
            ourData = theData;
        }

        /// <summary>
        /// Reads the command elements from a received dataset. Data is not filled here and must be
        /// assigned through the setter if the identifier is needed.
        /// </summary>
        public CMoveRequest(Dataset theRequestDataset, byte thePresentationContextId)
        {
            ourAffectedSOPClassUID = theRequestDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageID = theRequestDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
            ourPriority = theRequestDataset.GetDataElementUSValue(new DataElementTag(TAG_Priority));
            ourMoveDestination = theRequestDataset.GetDataElementAEValue(new DataElementTag(TAG_MoveDestination));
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

            // The command field is taken from the property, so a parsed request always writes
            // C_MOVE_RQ.
            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));

            if ( ourMessageID != null )
                ds.AddDataElement( new DataElement( new DataElementTag( TAG_MessageID ), ourMessageID ) );

            if (ourPriority != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Priority), ourPriority));

            ds.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));

            // This null case can arise only for a parsed request, since the other constructor
            // always creates an AE.
            if (ourMoveDestination != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_MoveDestination), ourMoveDestination));

            // The group length is computed before it is added, so it counts only the elements
            // above and must stay the final addition. The bytes come from BitConverter in host
            // byte order.
            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(ds.GetLength(DataElementStructures.ImplicitVR))));
            return ds;
        }
        #endregion       
    }
}
