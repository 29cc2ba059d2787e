/*
 * Holds the command part of a DIMSE C-STORE response. For sending, the caller supplies a status
 * object and the raw status is copied from it; for receiving, the fields are read from a command
 * dataset and the status code is mapped to one of the StatusTypes classes, first by exact match
 * and then by its leading hex digits. ToDataset writes the fixed fields, lets the status object
 * contribute its own elements or falls back to the raw status, and appends the command group
 * length last.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Text;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Builds a C-STORE response for sending, or reads one received and maps its status code to a
    /// status object.
    /// </summary>
    internal class CStoreResponse
    {
        #region TAGs
        /// <summary>
        /// All are command group 0000 tags; the response carries the request's message id under its
        /// own tag, 0000,0120, rather than 0000,0110.
        /// </summary>
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageIDBeingRespondeTo = "0000,0120";
        public const string TAG_DataSetType = "0000,0800";
        public const string TAG_Status = "0000,0900";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        #endregion


        #region statuses
        /// <summary>
        /// Only 0x0122, 0x0000 and the three 0xB0xx warning codes appear as case labels; 0xA700,
        /// 0xA900 and 0xC000 are reached through the prefix tests in the default branch, which also
        /// catch other codes of the same families.
        /// </summary>
        public const ushort STATUS_FAILURE_REFUSED_OUT_OF_RESOURCES = 0xA700;
        public const ushort STATUS_FAILURE_REFUSED_SOP_CLASS_NOT_SUPPORTED = 0x0122;
        public const ushort STATUS_FAILURE_ERROR_CANNOT_UNDERSTAND = 0xC000;
        public const ushort STATUS_FAILURE_ERROR_DATA_SET_DOES_NOT_MATCH_SOP_CLASS = 0xA900;
        public const ushort STATUS_WARNING_COERCION_OF_DATA_ELEMENTS = 0xB000;
        public const ushort STATUS_WARNING_DATA_SET_DOES_NOT_MATCH_SOP_CLASS = 0xB007;
        public const ushort STATUS_WARNING_ELEMENTS_DISCARDED = 0xB006;
        public const ushort STATUS_SUCCESS = 0x0000;
        #endregion


        #region private variables

        private UI ourAffectedSOPClassUID;
        private US ourMessageIDBeingRespondeTo;
        private US ourStatus;
        private UI ourAffectedSOPInstanceUID;
        /// <summary>
        /// Null after reading a status code that no branch maps; ToDataset then writes the raw
        /// ourStatus instead.
        /// </summary>
        private StatusTypes.ICStoreStatus ourCStoreStatus;

        #endregion


        #region public properties

        public UI AffectedSOPClassUID
        {
            get { return ourAffectedSOPClassUID; }
        }
        public US CommandField
        {
            // Fixed to the C-STORE response operation type and not read from a received dataset.
            get { return new US((ushort)MessageCommand.DIMSEOperationTypes.C_STORE_RSP); }
        }
        public US MessageIDBeingRespondeTo
        {
            get { return ourMessageIDBeingRespondeTo; }
        }
        /// <summary>
        /// Always 0x0101: a C-STORE response carries no dataset.
        /// </summary>
        public US DataSetType
        {
            get { return new US((ushort)0x0101); }
        }
        public US Status
        {
            get { return ourStatus; }
        }
        public UI AffectedSOPInstanceUID
        {
            get { return ourAffectedSOPInstanceUID; }
        }
        public StatusTypes.ICStoreStatus CStoreStatus
        {
            get { return ourCStoreStatus; }
        }

        #endregion


        #region constructors
        public CStoreResponse(string theAffectedSOPClassUID, ushort theMessageIDBeingRespondeTo, string theAffectedSOPInstanceUID, StatusTypes.ICStoreStatus theCStoreStatus)
        {
            ourAffectedSOPClassUID = theAffectedSOPClassUID == null ? null : new UI(theAffectedSOPClassUID);
            ourMessageIDBeingRespondeTo = new US(theMessageIDBeingRespondeTo);
            // theCStoreStatus is dereferenced, so it must not be null; its Status value becomes
            // the raw status, so both fields agree.
            ourStatus = theCStoreStatus.Status;
            ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID == null ? null : new UI(theAffectedSOPInstanceUID);
            ourCStoreStatus = theCStoreStatus;
        }
        /// <summary>
        /// Reads the command fields of a received response; the status element must be present,
        /// since ourStatus is dereferenced.
        /// </summary>
        public CStoreResponse(Dataset theDataset)
        {
            ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
            ourMessageIDBeingRespondeTo = theDataset.GetDataElementUSValue(new DataElementTag(TAG_MessageIDBeingRespondeTo));
            ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
            ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));

            // Exact codes are tried first; for example 0x0000 gives StatusSuccess with nothing
            // read from the dataset, while every other mapped status class is built from
            // theDataset.
            switch (ourStatus.ToUShort())
            {
                // 0x0122 has to be matched here: its hex form is "122", which none of the prefix
                // tests in the default branch would catch.
                case STATUS_FAILURE_REFUSED_SOP_CLASS_NOT_SUPPORTED:
                    ourCStoreStatus = new StatusTypes.StatusRefusedSOPClassNotSupported(theDataset);
                    break;
                case STATUS_SUCCESS:
                    ourCStoreStatus = new StatusTypes.StatusSuccess();
                    break;
                // The three warning codes share one StatusWarning built from the dataset; the
                // mapping itself does not tell them apart, and the exact code stays in ourStatus.
                case STATUS_WARNING_COERCION_OF_DATA_ELEMENTS:
                case STATUS_WARNING_ELEMENTS_DISCARDED:
                case STATUS_WARNING_DATA_SET_DOES_NOT_MATCH_SOP_CLASS:
                    ourCStoreStatus = new StatusTypes.StatusWarning(theDataset);
                    break;
                // Codes not matched exactly are grouped by the leading hex digits of their
                // lowercase-then-uppercased hex form, e.g. 0xA701 gives "A701" and maps to out of
                // resources. Codes such as 0x0122 that reach here give no leading zeros, so only
                // family prefixes are tested; any other code leaves CStoreStatus null.
                default:
                    // Each test formats the code again; for 0xA900 the text is "A900", which fails
                    // the A7 test and passes A9, and for 0xC123 it is "C123", which reaches the C
                    // test and gives cannot understand.
                    if (ourStatus.ToUShort().ToString("x").ToUpper().StartsWith("A7"))
                        ourCStoreStatus = new StatusTypes.StatusRefusedOutOfResources(theDataset);
                    else if (ourStatus.ToUShort().ToString("x").ToUpper().StartsWith("A9"))
                        ourCStoreStatus = new StatusTypes.StatusErrorDataSetDoesNotMatchSOPClass(theDataset);
                    else if (ourStatus.ToUShort().ToString("x").ToUpper().StartsWith("C"))
                        ourCStoreStatus = new StatusTypes.StatusErrorCannotUnderstand(theDataset);
                    else
                        ourCStoreStatus = null;
                    break;
            }
        }

        #endregion


        #region public methods
        /// <summary>
        /// Built in ascending tag order with the group length last, measured in implicit VR over
        /// everything added before it.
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
            if (ourMessageIDBeingRespondeTo != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MessageIDBeingRespondeTo), ourMessageIDBeingRespondeTo));

            //always present
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataSetType), this.DataSetType));

            //always present
            if (ourAffectedSOPInstanceUID != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPInstanceUID), ourAffectedSOPInstanceUID));

            // The status object adds its own elements, including Status and any status-specific
            // fields; the raw status is used only when no status object was mapped.
            if (ourCStoreStatus != null)
            {
                // The status object's elements are appended in the order its own ToDataset gives
                // them, after the affected SOP instance UID.
                foreach (DataElement aDataElement in ourCStoreStatus.ToDataset().DataElements)
                    aDataset.AddDataElement(aDataElement);
            }
            else if (ourStatus != null)
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), ourStatus));

            //always present, must be last
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CommandGroupLength), ValueRepresentations.UL, System.BitConverter.GetBytes(aDataset.GetLength(DataElementStructures.ImplicitVR))));
            return aDataset;
        }
        #endregion
    }
}
