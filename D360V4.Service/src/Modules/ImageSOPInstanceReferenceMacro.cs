using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// A reference to one image instance: the SOP instance reference plus an optional frame number
    /// and an optional segment number.
    /// </summary>
    public class ImageSOPInstanceReferenceMacro
    {
        public const string TAG_ReferencedFrameNumber = "0008,1160";
        public const string TAG_ReferencedSegmentNumber = "0062,000B";

        private SOPInstanceReferenceMacro _SOPInstanceReferenceMacro;

        private IS _ReferencedFrameNumber;
        private US _ReferencedSegmentNumber;


        public SOPInstanceReferenceMacro SOPInstanceReferenceMacro
        {
            get { return _SOPInstanceReferenceMacro; }
        }

        public IS ReferencedFrameNumber
        {
            get { return _ReferencedFrameNumber; }
        }

        public US ReferencedSegmentNumber
        {
            get { return _ReferencedSegmentNumber; }
        }

        /// <summary>
        /// Constructor for a new <see cref="ImageSOPInstanceReferenceMacro"/>
        /// </summary>
        public ImageSOPInstanceReferenceMacro(string theReferencedSOPClassUID, string theReferencedSOPInstanceUID)
        {
            // The frame and segment numbers start unset, so ToDataset writes only the SOP class
            // and instance elements until they are read from a dataset.
            _SOPInstanceReferenceMacro = new SOPInstanceReferenceMacro(theReferencedSOPClassUID, theReferencedSOPInstanceUID);
            _ReferencedFrameNumber = null;
            _ReferencedSegmentNumber = null;
        }

        /// <summary>
        /// Constructor for a <see cref="ImageSOPInstanceReferenceMacro"/> to be read from Dataset
        /// </summary>
        public ImageSOPInstanceReferenceMacro(Dataset theDataset)
        {
            // The inner reference reads its own elements from the same dataset; this class reads
            // only the frame and segment numbers.
            _SOPInstanceReferenceMacro = new SOPInstanceReferenceMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }
        #region Private Methods
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ReferencedFrameNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_ReferencedFrameNumber));
            _ReferencedSegmentNumber = theDataset.GetDataElementUSValue(new DataElementTag(TAG_ReferencedSegmentNumber));
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            // Only non-null values are written, so an absent frame or segment number leaves no
            // element behind.
            if (ReferencedFrameNumber != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedFrameNumber), ReferencedFrameNumber));
            }

            if (ReferencedSegmentNumber != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSegmentNumber), ReferencedSegmentNumber));
            }

            return aDataset;
        }

        #endregion
        #region Public Interface
        /// <summary>
        /// Get the <see cref="Dataset"/> from the module
        /// </summary>
        /// <returns>The <see cref="Dataset"/></returns>
        public Dataset ToDataset()
        {
            // Validation runs before any element is built, so an invalid module throws
            // ModuleValidationException and returns no dataset.
            ValidateModule();
            Dataset aDataset = GetDatasetFromModuleAttributes();
            // The inner reference's elements are appended after the frame and segment numbers,
            // into the same dataset.
            foreach (DataElement aDataElement in _SOPInstanceReferenceMacro.ToDataset().DataElements)
            {
                aDataset.AddDataElement(aDataElement);
            }
            return aDataset;
        }

        /// <summary>
        /// Validates the module
        /// </summary>
        /// <exception cref="ModuleValidationException">Thrown if the module is not valid</exception>
        /// <remarks>If the module is not valid the exception's ValidationErrors property holds a list of descriptions of the validation failures.</remarks>
        public void ValidateModule()
        {
            List<string> aValidationErrors;
            if (!ValidateModule(out aValidationErrors)) { var ex = new ModuleValidationException(aValidationErrors); throw ex; }
        }

        /// <summary>
        /// Validate the module
        /// </summary>
        /// <param name="theValidationErrors">List of descriptions of validation failures</param>
        /// <returns>Result</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            return theValidationErrors.Count == 0;
        }
        #endregion

    }
}
