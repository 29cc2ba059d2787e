/*
 * Holds an instance number, content label, content description and creator's name, built from the
 * first two as strings or read from a Dataset, and written back through ToDataset after
 * ValidateModule. Validation requires a non-empty instance number and label and a non-null
 * description. The creator's name is written when non-null but never checked. The string
 * constructor fills the two optional fields with empty values, so such a macro validates on the
 * number and label alone.
 */
using System.Collections.Generic;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// ContentIdentification Macro
    /// </summary>
    public class ContentIdentificationMacro
    {
        private IS _InstanceNumber;
        private CS _ContentLabel;
        private LO _ContentDescription;
        private PN _ContentCreatorsName;

        public const string TAG_InstanceNumber = "0020,0013";
        public const string TAG_ContentLabel = "0070,0080";
        public const string TAG_ContentDescription = "0070,0081";
        public const string TAG_ContentCreatorsName = "0070,0084";

        public IS InstanceNumber
        {
            get { return _InstanceNumber; }
        }
        public CS ContentLabel
        {
            get { return _ContentLabel; }
        }
        public LO ContentDescription
        {
            get { return _ContentDescription; }
        }
        public PN ContentCreatorsName
        {
            get { return _ContentCreatorsName; }
        }

        /// <summary>
        /// The instance number text is wrapped as IS as given. The description and creator's name
        /// start as empty values, not null, so ToDataset writes both as empty elements. A null
        /// number or label leaves that field null and fails validation.
        /// </summary>
        public ContentIdentificationMacro(string theInstanceNumber,
                                          string theContentLabel)
        {
            _InstanceNumber = theInstanceNumber != null ? new IS(theInstanceNumber) : null;
            _ContentLabel = theContentLabel != null ? new CS(theContentLabel) : null;
            _ContentDescription = new LO();
            _ContentCreatorsName = new PN();
        }

        public ContentIdentificationMacro(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #region Private methods
        /// <summary>
        /// Each field takes what the dataset getter returns for its tag. A null description from
        /// the getter fails validation, while a null creator's name only drops that element from
        /// the output.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_InstanceNumber));
            _ContentLabel = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ContentLabel));
            _ContentDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ContentDescription));
            _ContentCreatorsName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_ContentCreatorsName));
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            // Only non-null fields are written, in this order. Through ToDataset the number, label
            // and description are already non-null, so only the creator's name can be left out.
            if (InstanceNumber != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstanceNumber), InstanceNumber));
            }
            if (ContentLabel != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentLabel), ContentLabel));
            }
            if (ContentDescription != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDescription), ContentDescription));
            }
            if (ContentCreatorsName != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentCreatorsName), ContentCreatorsName));
            }
            return aDataset;
        }
        #endregion

        #region Public methods
        public Dataset ToDataset()
        {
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
        /// Each check adds its own message, so all problems are reported together. For example, a
        /// macro built from (null, "LABEL") yields one message, for the instance number, and
        /// returns false.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            if (InstanceNumber == null || InstanceNumber.IsEmpty)
            {
                theValidationErrors.Add("InstanceNumber has not been set");
            }
            if (ContentLabel == null || ContentLabel.IsEmpty)
            {
                theValidationErrors.Add("ContentLabel has not been set");
            }
            if(ContentDescription == null)
            {
                theValidationErrors.Add("ContentDescription is required");
            }
            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
