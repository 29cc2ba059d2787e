/*
 * Holds the command part of an N-SET response and converts it to and from a Dataset. Building one
 * from values takes a status object and copies its Status code. Building one from a received
 * command set reads the identifiers, the Status code and the Data Set Type, then picks a status
 * class from the code. ToDataset writes the identifiers, Command Field and Data Set Type. It then
 * writes either every element of the status object's own data set or, when there is no status
 * object, the bare Status code. The command group length over everything before it comes last.
 */
using System;
using System.Text;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class NSetResponse
    {
        #region public constants

        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";

        //status codes
        public const ushort STATUS_SUCCESS = 0;
        /// <summary>
        /// The codes are written in decimal; for example, 281 is 0x0119 and 528 is 0x0210 in the
        /// hex form the standard uses. The Dataset constructor's switch maps each code to a status
        /// class.
        /// </summary>
        public const ushort STATUS_FAILURE_CLASS_INSTANCE_CONFLICT = 281;
        public const ushort STATUS_FAILURE_DUPLICATE_INVOCATION = 528;
        public const ushort STATUS_FAILURE_INVALID_ATTRIBUTE_VALUE = 262;
        public const ushort STATUS_FAILURE_INVALID_OBJECT_INSTANCE = 279;
        public const ushort STATUS_FAILURE_MISSING_ATTRIBUTE_VALUE = 289;
        public const ushort STATUS_FAILURE_MISTYPED_ARGUMENT = 530;
        public const ushort STATUS_FAILURE_NO_SUCH_ATTRIBUTE = 261;
        public const ushort STATUS_FAILURE_NO_SUCH_SOP_CLASS = 280;
        public const ushort STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE = 274;
        public const ushort STATUS_FAILURE_PROCESSING_FAILURE = 272;
        public const ushort STATUS_FAILURE_RESOURCE_LIMITATION = 531;
        public const ushort STATUS_FAILURE_UNRECOGNIZED_OPERATION = 529;
        #endregion

        #region private member variables

        private UI ourAffectedSOPClassUID = null;
        private US ourMessageIDBeingRespondeTo = null;
        private US ourStatus = null;
        private UI ourAffectedSOPInstanceUID = null;
        private Dataset ourData = null;
        /// <summary>
        /// Only the Dataset constructor sets this field, so a response built from values keeps
        /// false.
        /// </summary>
        private bool ourDataSetFollows = false;
        /// <summary>
        /// This stays null after parsing when the received code has no case in the constructor's
        /// switch; ToDataset then writes the raw ourStatus instead.
        /// </summary>
        private INSetStatus ourNSetStatus = null;

        #endregion

        #region public static member methods
        #endregion

        #region public properties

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
                // N_SET_RSP is 0x8120. It is a fresh instance on every read.
                return new US((ushort)MessageCommand.DIMSEOperationTypes.N_SET_RSP);
            }
        }

        public US MessageIDBeingRespondeTo
        {
            get
            {
                return ourMessageIDBeingRespondeTo;
            }
        }

        /// <summary>
        /// Returns 0 when Data is attached and 257 (0x0101) otherwise, the value that tells the
        /// peer no data set follows. The value written therefore depends on whether Data was set
        /// before ToDataset is called.
        /// </summary>
        public US DataSetType
        {
            get
            {
                if (ourData != null)
                {
                    return new US((ushort)0);
                }
                else
                {
                    return new US((ushort)257);
                }
            }
        }

        public US Status
        {
            get
            {
                return ourStatus;
            }
        }

        public UI AffectedSOPInstanceUID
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
        /// True when the received command set announced a data set (any type other than 257);
        /// the data set itself comes in a later message and is attached through Data.
        /// </summary>
        public bool DataSetFollows
        {
            get
            {
                return ourDataSetFollows;
            }
        }

        public INSetStatus NSetStatus
        {
            get
            {
                return ourNSetStatus;
            }
        }

        #endregion

        #region public constructors

        /// <summary>
        /// theNSetStatus must not be null, because its Status is read here. The object itself is
        /// kept so ToDataset can write its whole data set rather than only the code.
        /// </summary>
        public NSetResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, string theAffectedSOPInstanceUID, Dataset theData, INSetStatus theNSetStatus)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID != null ? new UI(theAffectedSOPClassUID) : null;
            ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID != null ? new UI(theAffectedSOPInstanceUID) : null;
            ourData = theData;
            ourStatus = theNSetStatus.Status;
            ourNSetStatus = theNSetStatus;
        }

        /// <summary>
        /// Data is not filled in from theDataset. When DataSetFollows is true, the caller attaches
        /// the data set later through Data.
        /// </summary>
        public NSetResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
            US aDataSetType = theDataset.GetDataElementUSValue(new DataElementTag(TAG_DataSetType));
            // A missing Data Set Type counts as no data set. For example, 257 gives false, while 0
            // gives true.
            ourDataSetFollows = (aDataSetType != null) && (aDataSetType.ToUShort() != 257);

            // The Status element is required: if it is absent, ourStatus is null and this call
            // throws. There is no default case, so any code without a case leaves ourNSetStatus
            // null.
            switch (ourStatus.ToUShort())
            {
                case 0: //Success
                    ourNSetStatus = new StatusSuccess();
                    break;

                // Classes given theDataset receive the whole received command set, while the
                // others are built with no arguments.
                case STATUS_FAILURE_CLASS_INSTANCE_CONFLICT: //Failure
                    ourNSetStatus = new StatusClassInstanceConflict(theDataset);
                    break;

                case STATUS_FAILURE_DUPLICATE_INVOCATION: //Failure
                    ourNSetStatus = new StatusDuplicateInvocation();
                    break;

                case STATUS_FAILURE_INVALID_OBJECT_INSTANCE: //Failure
                    ourNSetStatus = new StatusInvalidObjectInstance(theDataset);
                    break;

                case STATUS_FAILURE_MISTYPED_ARGUMENT: //Failure
                    ourNSetStatus = new StatusMistypedArgument();
                    break;

                case STATUS_FAILURE_NO_SUCH_OBJECT_INSTANCE: //Failure
                    ourNSetStatus = new StatusNoSuchObjectInstance(theDataset);
                    break;

                case STATUS_FAILURE_NO_SUCH_SOP_CLASS: //Failure
                    ourNSetStatus = new StatusNoSuchSOPClass(theDataset);
                    break;

                case STATUS_FAILURE_PROCESSING_FAILURE: //Failure
                    ourNSetStatus = new StatusProcessingFailure(theDataset);
                    break;

                case STATUS_FAILURE_RESOURCE_LIMITATION: //Failure
                    ourNSetStatus = new StatusResourceLimitation();
                    break;

                case STATUS_FAILURE_UNRECOGNIZED_OPERATION: //Failure
                    ourNSetStatus = new StatusUnrecognizedOperation();
                    break;

                case STATUS_FAILURE_INVALID_ATTRIBUTE_VALUE: //Failure
                    ourNSetStatus = new StatusInvalidAttributeValue(theDataset);
                    break;

                case STATUS_FAILURE_MISSING_ATTRIBUTE_VALUE: //Failure
                    ourNSetStatus = new StatusMissingAttributeValue(theDataset);
                    break;

                case STATUS_FAILURE_NO_SUCH_ATTRIBUTE: //Failure
                    ourNSetStatus = new StatusNoSuchAttribute(theDataset);
                    break;
            }
        }

        #endregion

        #region public methods

        public Dataset ToDataset()
        {
            Dataset myDataset = new Dataset();

            if (ourAffectedSOPClassUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));
            }

            myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));

            if (ourMessageIDBeingRespondeTo != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MessageIDBeingRespondeTo), ourMessageIDBeingRespondeTo));
            }

            myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));

            if (ourAffectedSOPInstanceUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPInstanceUID), ourAffectedSOPInstanceUID));
            }

            // The status object's elements take the place of the bare Status code, so the code
            // written comes from whatever that object's own data set contains.
            if (ourNSetStatus != null)
            {
                Dataset myStatusDataset = ourNSetStatus.ToDataset();
                foreach (DataElement myDataElement in myStatusDataset.DataElements)
                {
                    myDataset.AddDataElement(myDataElement);
                }
            }
            else if (ourStatus != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), ourStatus));
            }

            // The same rule as the request applies: the length is computed last over the elements
            // already added, in implicit VR form, and its bytes follow the machine's byte order.
            myDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UN, BitConverter.GetBytes(myDataset.GetLength(DataElementStructures.ImplicitVR))));

            return myDataset;
        }

        #endregion
    }
}
