/*
 * Holds a coded concept as a code value, coding scheme designator, coding scheme version and code
 * meaning, filled from strings or read from a Dataset by tag. ToDataset calls ValidateModule
 * first, which throws ModuleValidationException unless the value, designator and meaning are all
 * non-null and non-empty. It then writes each non-null field under its tag constant. The version
 * is carried and written but never validated, so it may be empty or absent.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Code sequence macro
    /// </summary>
    public class CodeSequenceMacro
    {
        private SH _CodeValue;
        private SH _CodingSchemeDesignator;
        private SH _CodingSchemeVersion;
        private LO _CodeMeaning;

        public const string TAG_CodeValue = "0008,0100";
        public const string TAG_CodingSchemeDesignator = "0008,0102";
        public const string TAG_CodingSchemeVersion = "0008,0103";
        public const string TAG_CodeMeaning = "0008,0104";

        public SH CodeValue
        {
            get { return _CodeValue; }
        }
        public SH CodingSchemeDesignator
        {
            get { return _CodingSchemeDesignator; }
        }
        public SH CodingSchemeVersion
        {
            get { return _CodingSchemeVersion; }
        }
        public LO CodeMeaning
        {
            get { return _CodeMeaning; }
        }

        /// <summary>
        /// Null strings leave the matching field null, which validation reports as not set. The
        /// version is always set to an empty SH here, so a macro built this way has a non-null
        /// version, and GetDatasetFromModuleAttributes writes that empty value alongside the other
        /// three.
        /// </summary>
        public CodeSequenceMacro(string theCodeValue,
                                 string theCodingSchemeDesignator,
                                 string theCodeMeaning)
        {
            _CodeValue = theCodeValue != null ? new SH(theCodeValue) : null;
            _CodingSchemeDesignator = theCodingSchemeDesignator != null ? new SH(theCodingSchemeDesignator) : null; ;
            _CodingSchemeVersion = new SH();
            _CodeMeaning = theCodeMeaning != null ? new LO(theCodeMeaning) : null; ;
        }

        public CodeSequenceMacro(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #region Private methods
        /// <summary>
        /// Each field takes whatever the dataset getter returns for its tag. If the getter yields
        /// null for the version, that element is left out on write.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _CodeValue = theDataset.GetDataElementSHValue(new DataElementTag(TAG_CodeValue));
            _CodingSchemeDesignator = theDataset.GetDataElementSHValue(new DataElementTag(TAG_CodingSchemeDesignator));
            _CodingSchemeVersion = theDataset.GetDataElementSHValue(new DataElementTag(TAG_CodingSchemeVersion));
            _CodeMeaning = theDataset.GetDataElementLOValue(new DataElementTag(TAG_CodeMeaning));
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            // Null checks keep unset fields out of the output. Through ToDataset the value,
            // designator and meaning are already non-null, so only the version check can drop an
            // element.
            if (CodeValue != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CodeValue), CodeValue));
            }
            if (CodingSchemeDesignator != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CodingSchemeDesignator), CodingSchemeDesignator));
            }
            if (CodingSchemeVersion != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CodingSchemeVersion), CodingSchemeVersion));
            }
            if (CodeMeaning != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_CodeMeaning), CodeMeaning));
            }
            return aDataset;
        }
        #endregion


        #region Public methods
        public Dataset ToDataset()
        {
            // Validation comes first, so an incomplete code throws before any dataset is built.
            ValidateModule();

            return GetDatasetFromModuleAttributes();
        }

        public void ValidateModule()
        {
            List<string> theValidationErrors = null;
            if (ValidateModule(out theValidationErrors) == false)
            {
                throw new ModuleValidationException(theValidationErrors);
            }
        }

        /// <summary>
        /// Checks the three required fields in order and records a message for each failure. For
        /// example, a macro built with ("T-1", null, null) gets two messages, one for the
        /// designator and one for the meaning, and returns false.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            if (CodeValue == null || CodeValue.IsEmpty)
            {
                theValidationErrors.Add("CodeValue has not been set");
            }
            if (CodingSchemeDesignator == null || CodingSchemeDesignator.IsEmpty)
            {
                theValidationErrors.Add("CodingSchemeDesignator has not been set");
            }
            if (CodeMeaning == null || CodeMeaning.IsEmpty)
            {
                theValidationErrors.Add("CodeMeaning has not been set");
            }

            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
