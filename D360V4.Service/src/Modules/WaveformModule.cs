using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// This module represents the Waveform Module (PS 3.3 C.10.9.1)
    /// </summary>
    public class WaveformModule
    {
        #region Constants
        /// <summary>
        /// TAG_ContentDate
        /// </summary>
        public const string TAG_ContentDate = "0008,0023";
        /// <summary>
        /// TAG_ContentTime
        /// </summary>
        public const string TAG_ContentTime = "0008,0033";

        #endregion Constants
        #region Private Fields

        private DA _ContentDate;
        private TM _ContentTime;
        #endregion Private Fields
        #region Public Properties

        /// <summary>
        /// DA attribute (PS 3.3 C.10.9.1)
        /// </summary>
        public DA ContentDate
        {
            get { return _ContentDate; }
        }

        /// <summary>
        /// TM attribute (PS 3.3 C.10.9.1)
        /// </summary>
        public TM ContentTime
        {
            get { return _ContentTime; }
        }
        #endregion Public Properties

        #region Constructors
        /// <summary>
        /// Constructor using passed values
        /// </summary>
        public WaveformModule(DateTime theContentDate, TimeSpan theContentTime)
        {
            // Building from plain date and time values means both attributes are always set, so
            // validation of a module made this way passes unless the DA or TM wrapper reports
            // itself empty.
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
        }

        /// <summary>
        /// Constructor using DICOM dataset
        /// </summary>
        /// <param name="theDataset">dataset to create the WaveformModule</param>
        public WaveformModule(Dataset theDataset)
        {
            // Both values may be null here when their tags are missing from the dataset, and
            // ToDataset will then throw.
            ReadModuleAttributesFromDataset(theDataset);
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Read the attributes from a Dataset
        /// </summary>
        /// <param name="theDataset">DICOM Dataset to read from</param>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
        }

        /// <summary>
        /// Builds a DICOM dataset including all Attributes contained
        /// in the module.
        /// </summary>
        /// <returns>Dataset representing the module attributes</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset dataset = new Dataset();

            // Type 1C
            if (null != ContentDate)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }

            // Type 1C
            if (null != ContentTime)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
            }

            return dataset;
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Creates a DICOM dataset including all Attributes contained
        /// in the module.
        /// </summary>
        /// <returns>Dataset representing the module attributes</returns>
        public Dataset ToDataset()
        {
            // perform a validation of the module before
            // creating the Dataset
            ValidateModule();

            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// ValidateModule ensures that all mandatory Type 1
        /// Attributes are set and values are capable of construction.
        /// </summary>
        public void ValidateModule()
        {
            List<string> errorList = null;

            if (false == ValidateModule(out errorList))
            {
                throw new ModuleValidationException(errorList);
            }
        }

        /// <summary>
        /// ValidateModule ensures that all mandatory Type 1
        /// Attributes are set and values are capable of construction.
        /// </summary>
        /// <param name="theValidationErrors">Validation errors encountered.</param>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            // Type 1C
            if ((null == ContentDate) || (true == ContentDate.IsEmpty))
            {
                theValidationErrors.Add("ContentDate has not been set");
            }

            // Type 1C
            if ((null == ContentTime) || (true == ContentTime.IsEmpty))
            {
                theValidationErrors.Add("ContentTime has not been set");
            }

            return theValidationErrors.Count == 0;
        }
        #endregion Public Methods
    }
}
