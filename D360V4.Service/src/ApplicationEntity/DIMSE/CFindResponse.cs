/*
 * Models a C-FIND response command in two directions. One constructor wraps a caller-supplied
 * status object for sending; the other parses a received command dataset and picks a status class
 * from the numeric Status code. ToDataset writes the command elements back out. It takes Status
 * and any error identifiers from the status object when one exists, and otherwise falls back to
 * the raw code. The data set type flag follows whether Data is set, so assigning or clearing Data
 * changes what is written.
 */
using System;
using System.Text;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class CFindResponse
    {
        #region Constants

        #region Tags
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        #endregion

        #region Status
        //SOP Class Specific Statuses
        public const ushort STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES = 0xA700;
        public const ushort STATUS_FAILURE_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS = 0xA900;
        /// <summary>
        /// This code has no case of its own in the parser. It reaches the default branch and,
        /// because its hex form starts with C, becomes StatusFailed.
        /// </summary>
        public const ushort STATUS_FAILURE_UNABLE_TO_PROCESS = 0xC000;
        public const ushort STATUS_CANCEL = 0xFE00;
        public const ushort STATUS_PENDING = 0xFF00;
        /// <summary>
        /// Both pending codes, 0xFF00 and 0xFF01, map to the same StatusPending class when parsing.
        /// </summary>
        public const ushort STATUS_PENDING_WARNING = 0xFF01;
        public const ushort STATUS_SUCCESS = 0x0000;
        #endregion
        #endregion

        #region Member Variables
        private UI ourAffectedSOPClassUID;
        private US ourMessageIDBeingRespondeTo;
        private US ourStatus;

        private Dataset ourData;
        /// <summary>
        /// Null after parsing a code the switch does not recognise. ToDataset then writes ourStatus
        /// directly so the code is still carried.
        /// </summary>
        private ICFindStatus ourCFindStatus;
        #endregion

        #region Properties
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
                return new US((ushort)MessageCommand.DIMSEOperationTypes.C_FIND_RSP);
            }
        }

        public US MessageIDBeingRespondeTo
        {
            get
            {
                return ourMessageIDBeingRespondeTo;
            }
        }

        public US DataSetType
        {
            get
            {
                // Derived, not stored. 0x0101 is the DICOM value for no data set present, so a
                // response without Data announces that no identifier follows.
                return (ourData != null) ? new US((ushort)0x0000) : new US((ushort)0x0101);
            }
        }
        
        public US Status
        {
            get
            {
                return ourStatus;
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
        
        public ICFindStatus CFindStatus
        {
            get
            {
                return ourCFindStatus;
            }
        }
        #endregion

        #region C-Find Response Construction
        /// <summary>
        /// theCFindStatus must not be null, because its Status is read here. ourStatus and the
        /// status object therefore start out matching.
        /// </summary>
        public CFindResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, Dataset theData, ICFindStatus theCFindStatus)
        {
            ourAffectedSOPClassUID = (theAffectedSOPClassUID == null) ? null : new UI(theAffectedSOPClassUID);
            ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            ourData = theData;
            ourStatus = theCFindStatus.Status;
            ourCFindStatus = theCFindStatus;
        }

        /// <summary>
        /// Parses a received response. Data is not read from the command set and stays null, so
        /// DataSetType reports 0x0101 until Data is assigned.
        /// </summary>
        public CFindResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));

            // Codes whose status classes need extra elements pass them the whole command dataset.
            // Success and cancel are built without it.
            switch (ourStatus.ToUShort())
            {
                case STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES:
                    ourCFindStatus = new StatusRefusedOutOfResources(theDataset);
                    break;
                case STATUS_SUCCESS:
                    ourCFindStatus = new StatusSuccess();
                    break;
                case STATUS_CANCEL:
                    ourCFindStatus = new StatusCancel();
                    break;
                
                case STATUS_PENDING:
                case STATUS_PENDING_WARNING:
                    ourCFindStatus = new StatusPending(theDataset);
                    break;
                case STATUS_FAILURE_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                    ourCFindStatus = new StatusErrorDataSetDoesNotMatchSOPClass(theDataset);
                    break;

                default:
                    // Fallback for the failure range: the code is formatted as hex and
                    // upper-cased, so 0xC001 gives "C001" and becomes StatusFailed. 0xB007 gives
                    // "B007" and leaves the status object null.
                    if (ourStatus.ToUShort().ToString("x").ToUpper().StartsWith("C"))
                    {
                        ourCFindStatus = new StatusFailed(theDataset);
                    }
                    else
                    {
                        //Unknown status
                        ourCFindStatus = null;
                    }
                    break;
            }
        }
        #endregion

        #region ToDataset Method
        public Dataset ToDataset()
        {
            Dataset ds = new Dataset();

            //Add dataset elements if they exist
            if (ourAffectedSOPClassUID != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));

            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandField), CommandField));

            if (ourMessageIDBeingRespondeTo != null)
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_MessageIDBeingRespondeTo), ourMessageIDBeingRespondeTo));

            ds.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), DataSetType));

            // When a status object exists, ourStatus is not written separately, so the command
            // never gets a second Status element.
            if (ourCFindStatus != null)
            {
                //Add status and error identifiers to dataset
                foreach (DataElement de in ourCFindStatus.ToDataset().DataElements)
                    ds.AddDataElement(de);
            }
            else if (ourStatus != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Status), ourStatus));
            }

            // Computed after all other elements, including those copied from the status object, so
            // the group length covers them. It must remain the last addition.
            ds.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(ds.GetLength(DataElementStructures.ImplicitVR))));
            return ds;
        }
        #endregion
    }
}
