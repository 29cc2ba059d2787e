/*
 * Represents the command part of a DIMSE C-STORE request in both directions: the first constructor
 * takes plain values for an outgoing request, and the second pulls the same fields out of a
 * received command dataset and keeps the presentation context id it arrived on. Either way the
 * values are held as VR wrapper objects. ToDataset turns them back into a command dataset,
 * skipping null fields and closing with the command group length. CommandField and DataSetType
 * come from fixed getters rather than stored state, so a received request reports the C-STORE
 * request values whatever its dataset held.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Text;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Builds a C-STORE request for sending, or reads one received together with the presentation
    /// context it arrived on.
    /// </summary>
    internal class CStoreRequest
    {
        #region TAGs
        /// <summary>
        /// Tags are written as group,element in hex and parsed into a DataElementTag at each use;
        /// every one of them is in the command group 0000.
        /// </summary>
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_Priority = "0000,0700";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        public const string TAG_MoveOriginatorAET = "0000,1030";
        public const string TAG_MoveOriginatorMessageID = "0000,1031";
        #endregion



        #region private variables

        private UI ourAffectedSOPClassUID;
        private US ourMessageID;
        private US ourPriority;
        private UI ourAffectedSOPInstanceUID;
        private AE ourMoveOriginatorAET;
        private US ourMoveOriginatorMessageID;
        /// <summary>
        /// Only the Dataset constructor sets this; a request built for sending keeps the byte
        /// default of 0.
        /// </summary>
        private byte ourPresentationContextId;

        #endregion


        #region public properties


        //returned not sent by the send service
        public byte PresentationContextId
        {
            get { return ourPresentationContextId; }
        }

        public UI AffectedSOPClassUID
        {
            get { return ourAffectedSOPClassUID; }
        }
        public US CommandField
        {
            // Built fresh on each call from the C-STORE request operation type, so it never
            // depends on stored state or on a received dataset.
            get { return new US((ushort)MessageCommand.DIMSEOperationTypes.C_STORE_RQ); }
        }
        public US MessageID
        {
            get { return ourMessageID; }
        }
        public US Priority
        {
            get { return ourPriority; }
        }
        public US DataSetType
        {
            // Always 0: a C-STORE request is always followed by a dataset.
            get { return new US((ushort)0); }
        }
        public UI AffectedSOPInstanceUID
        {
            get { return ourAffectedSOPInstanceUID; }
        }
        public AE MoveOriginatorAET
        {
            get { return ourMoveOriginatorAET; }
        }
        public US MoveOriginatorMessageID
        {
            get { return ourMoveOriginatorMessageID; }
        }
        #endregion

        #region constructors
        /// <summary>
        /// The move originator fields are optional and are added only for C-STORE requests made on
        /// behalf of a C-MOVE; pass null to leave them out.
        /// </summary>
        public CStoreRequest(string theAffectedSOPClassUID, ushort theMessageID, ushort thePriority, string theAffectedSOPInstanceUID, string theMoveOriginatorAET, ushort? theMoveOriginatorMessageID)
        {
            // A null UID stays null here and ToDataset then leaves its element out, while the
            // message id and priority are always wrapped.
            ourAffectedSOPClassUID = theAffectedSOPClassUID == null ? null : new UI(theAffectedSOPClassUID);
            ourMessageID = new US(theMessageID);
            ourPriority = new US(thePriority);
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID == null ? null : new UI(theAffectedSOPInstanceUID);
            ourMoveOriginatorAET = theMoveOriginatorAET == null ? null : new AE(theMoveOriginatorAET);
            // The nullable id is wrapped only when it has a value; ToDataset checks each move
            // originator field for null on its own, so one can be written without the other.
            ourMoveOriginatorMessageID = theMoveOriginatorMessageID == null ? null : new US((ushort)theMoveOriginatorMessageID);
        }
        /// <summary>
        /// Reads the command fields of a received request; absent optional elements come back as
        /// whatever the Dataset getters return for a missing tag.
        /// </summary>
        public CStoreRequest(Dataset theDataset, byte thePresentationContextId)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageID));
            ourPriority = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Priority));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
            ourMoveOriginatorAET = theDataset.GetDataElementAEValue(new DataElementTag(TAG_MoveOriginatorAET));
            ourMoveOriginatorMessageID = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MoveOriginatorMessageID ));
            // Stored as given and exposed through PresentationContextId; it is not part of the
            // command dataset, and ToDataset never writes it.
            ourPresentationContextId = thePresentationContextId;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Adds the elements in ascending tag order and only then the group length, whose value is
        /// the implicit VR encoded length of every element already in the dataset; anything added
        /// after it would not be counted in that length.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset aDataset = new Dataset();

            //always present
            if (ourAffectedSOPClassUID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), this.CommandField));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MessageID), ourMessageID));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Priority), ourPriority));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), this.DataSetType));

            //always present
            if (ourAffectedSOPInstanceUID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPInstanceUID), ourAffectedSOPInstanceUID));

            //not always present
            if (ourMoveOriginatorAET != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MoveOriginatorAET), ourMoveOriginatorAET));

            //not always present
            if (ourMoveOriginatorMessageID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MoveOriginatorMessageID), ourMoveOriginatorMessageID));

            //always present, must be last
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, System.BitConverter.GetBytes(aDataset.GetLength(DataElementStructures.ImplicitVR))));
            return aDataset;
        }
        #endregion
    }
}
