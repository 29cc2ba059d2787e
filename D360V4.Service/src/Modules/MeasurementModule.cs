using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Measurement Module
    /// </summary>
    /// <remarks>
    /// Module describing the DICOM measurement elements
    /// </remarks>
    public class MeasurementModule
    {
        #region Constants

        public const String TAG_ContentDate = "0008,0023";
        public const String TAG_ContentTime = "0008,0033";

        #endregion

        #region Public Properties

        public DA ContentDate
        {
            get { return _ContentDate; }
        }
        public TM ContentTime
        {
            get { return _ContentTime; }
        }
        
        public ContentIdentificationMacro ContentIdentificationMacro
        {
            get { return _ContentIdentificationMacro; }
        }
        #endregion

        #region Private Variables
        private DA _ContentDate;
        private TM _ContentTime;
        private ContentIdentificationMacro _ContentIdentificationMacro;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a new Measurement Module
        /// </summary>
        public MeasurementModule(System.DateTime theContentDate, TimeSpan theContentTime, string theInstanceNumber, string theContentLabel)
        {
            // The instance number and label are handed to the macro. This class keeps only the
            // date and time.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theInstanceNumber, theContentLabel);
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
        }

        /// <summary>
        ///  Constructor for a new Measurement Module to be read from Dataset
        /// </summary>
        /// <param name="theDataset">Dataset</param>
        public MeasurementModule(Dataset theDataset)
        {
            // The macro reads its own elements from the same dataset before the date and time are
            // read here.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }
        #endregion

        #region Private Methods
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();
            if (ContentDate != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }

            if (ContentTime != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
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
            // Only the date and time are checked here, and an invalid module throws before
            // anything is built.
            ValidateModule();
            Dataset aDataset = GetDatasetFromModuleAttributes();
            // The macro's elements are appended after the date and time, into one dataset.
            foreach (DataElement theDataElement in _ContentIdentificationMacro.ToDataset().DataElements)
            {
                aDataset.AddDataElement(theDataElement);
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

            // The date and time must each be non-null and non-empty. Both failures are reported
            // together.
            if (ContentDate == null || ContentDate.IsEmpty)
            {
                theValidationErrors.Add("ContentDate has not been set");
            }

            if (ContentTime == null || ContentTime.IsEmpty)
            {
                theValidationErrors.Add("ContentTime has not been set");
            }

            return theValidationErrors.Count == 0;
        }
        #endregion

    }
}
