/*
 * Holds a content label and a content description, built from a label string or read from a
 * Dataset, and written back through ToDataset after ValidateModule. Validation requires a
 * non-empty label but only a non-null description, so an empty description is accepted and
 * written.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// ColorPallette Module
    /// </summary>
    public class ColorPaletteModule
    {
        private CS _ContentLabel;
        private LO _ContentDescription;

        public const string TAG_ContentLabel = "0070,0080";
        public const string TAG_ContentDescription = "0070,0081";


        public CS ContentLabel
        {
            get { return _ContentLabel; }
        }
        public LO ContentDescription
        {
            get { return _ContentDescription; }
        }

        /// <summary>
        /// The description starts as an empty LO rather than null, so a module built from just a
        /// label passes the description check. A null label leaves the field null and fails
        /// validation.
        /// </summary>
        public ColorPaletteModule(string theContentLabel)
        {
            _ContentLabel = theContentLabel != null ? new CS(theContentLabel) : null;
            _ContentDescription = new LO();
        }

        public ColorPaletteModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #region Private methods
        /// <summary>
        /// Both fields take what the dataset getters return. If the description getter yields null,
        /// validation reports it as required and ToDataset throws.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ContentLabel = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ContentLabel));
            _ContentDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ContentDescription));
        }
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            // Each non-null field is written under its tag. After ToDataset's validation both
            // fields are non-null, so both elements appear, and the description may be empty.
            if (ContentLabel != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentLabel), ContentLabel));
            }
            if (ContentDescription != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDescription), ContentDescription));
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
        /// The label and description are checked differently: the label fails when null or empty,
        /// the description only when null.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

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
