using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
namespace D360V4.Service.Modules
{
    /// <summary>
    /// KeyObjectDocument Module
    /// </summary>
    /// <remarks>
    /// Module describing the DICOM key object document elements
    /// </remarks>
    public class KeyObjectDocument
    {
        #region Constants    
        public const String TAG_ContentDate = "0008,0023";
        public const String TAG_ContentTime = "0008,0033";
        public const String TAG_InstanceNumber = "0020,0013";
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
        public IS InstanceNumber
        {
            get { return _InstanceNumber; }
        }
        #endregion
        #region Private Variables
        private DA _ContentDate;
        private TM _ContentTime;
        private IS _InstanceNumber;
        #endregion
        #region Constructors

        /// <summary>
        /// Constructor for a Key Object Document Module
        /// </summary>
        public KeyObjectDocument(String theInstanceNumber, DateTime theContentDate, TimeSpan theContentTime)
        {
            // A null instance number stays null and makes the module invalid. The date and time
            // are value types, so they are always set here.
            _InstanceNumber = theInstanceNumber != null ? new IS(theInstanceNumber) : null;
            // Only the date part is used, and only the time-of-day span is used for the time, each
            // in its own element.
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
        }

        /// <summary>
        ///  Constructor for a Key Object Document Module to be read from Dataset
        /// </summary>
        /// <param name="theDataset">Dataset</param>
        public KeyObjectDocument(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// When read from a dataset, any of the three values may come back missing, and validation
        /// then rejects the module.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
            _InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_InstanceNumber));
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

            if (InstanceNumber != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstanceNumber), InstanceNumber));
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
            // An invalid module throws ModuleValidationException before the dataset is built.
            ValidateModule();
            return GetDatasetFromModuleAttributes();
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

            // All three values must be non-null and non-empty. Every missing one is listed.
            if (InstanceNumber == null || InstanceNumber.IsEmpty)
            {
                theValidationErrors.Add("InstanceNumber has not been set");
            }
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
