/*
 * Holds the Pixel Data Provider URL and Pixel Padding Range Limit attributes together with an
 * ImagePixelMacro, and moves them between a Dataset and typed fields. The dataset constructor
 * builds the macro from the same dataset before it reads the module's own two attributes.
 * ToDataset writes the module's attributes first and then appends every element the macro
 * produces. It does not run validation itself. ValidateModule checks the value multiplicity of
 * each attribute that is present and adds the macro's errors, and the parameterless overload turns
 * a failed check into a ModuleValidationException.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;

namespace D360V4.Service.Modules
{
    #region Module definition
    public class ImagePixelModule
    {
        /// <summary>
        /// (0028,7FE0)Pixel Data Provider URL.
        /// </summary>
        public const string TAG_PixelDataProviderURL = "0028,7FE0";
        /// <summary>
        /// (0028,0121)Pixel Padding Range Limit.
        /// </summary>
        public const string TAG_PixelPaddingRangeLimit = "0028,0121";

        /// <summary>
        /// Null stands for an absent attribute. GetDatasetFromModuleAttributes skips null fields,
        /// and ValidateModule checks a value only when one is present.
        /// </summary>
        private D360V4.Core.Data.VR.UT _PixelDataProviderURL;
        private D360V4.Core.Data.VR.SS _PixelPaddingRangeLimit;
        /// <summary>
        /// Both constructors set this, so the property and ToDataset use it without a null check.
        /// </summary>
        private ImagePixelMacro _ImagePixelMacro;
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.UT PixelDataProviderURL
        {
            get { return _PixelDataProviderURL; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.SS PixelPaddingRangeLimit
        {
            get { return _PixelPaddingRangeLimit; }
        }
        // -----------------------------------------------------
        public ImagePixelMacro ImagePixelMacro
        {
            get { return _ImagePixelMacro; }
        }
        // -----------------------------------------------------
        public ImagePixelModule()
        {
            // An empty module has a fresh macro and both optional attributes absent, so ToDataset
            // emits only what the macro returns.
            _ImagePixelMacro = new ImagePixelMacro();
            _PixelDataProviderURL = null;
            _PixelPaddingRangeLimit = null;
        }

        // -----------------------------------------------------
        public ImagePixelModule(D360V4.Core.Data.Dataset theDataset, bool theExcludePixelData)
        {
            // The exclusion flag is passed straight to the macro; this class does not read it.
            _ImagePixelMacro = new ImagePixelMacro(theDataset, theExcludePixelData);
            ReadModuleAttributesFromDataset(theDataset);
        }
        // -----------------------------------------------------
        private void ReadModuleAttributesFromDataset(D360V4.Core.Data.Dataset theDataset)
        {
            _PixelDataProviderURL = theDataset.GetDataElementUTValue(new DataElementTag(TAG_PixelDataProviderURL));
            _PixelPaddingRangeLimit = theDataset.GetDataElementSSValue(new DataElementTag(TAG_PixelPaddingRangeLimit));
        }
        // -----------------------------------------------------
        private D360V4.Core.Data.Dataset GetDatasetFromModuleAttributes()
        {
            D360V4.Core.Data.Dataset attributeDs = new Dataset();

            if (PixelDataProviderURL != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_PixelDataProviderURL), PixelDataProviderURL));
            }
            if (PixelPaddingRangeLimit != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_PixelPaddingRangeLimit), PixelPaddingRangeLimit));
            }
            return attributeDs;
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.Dataset ToDataset()
        {
            // Module attributes go in first, then each macro element is copied across one by one,
            // so the result holds both sets in that order.
            D360V4.Core.Data.Dataset result = GetDatasetFromModuleAttributes();

            foreach (DataElement elem in _ImagePixelMacro.ToDataset().DataElements)
            {
                result.AddDataElement(elem);
            }
            return result;
        }
        // -----------------------------------------------------
        public void ValidateModule()
        {
            System.Collections.Generic.List<string> validationErrors = null;

            if (!ValidateModule(out validationErrors))
                throw new ModuleValidationException(validationErrors);
        }
        // -----------------------------------------------------
        public bool ValidateModule(out System.Collections.Generic.List<string> theValidationErrors)
        {
            // A new list is made on every call, so errors never carry over from an earlier
            // validation.
            theValidationErrors = new System.Collections.Generic.List<string>();

            // Type 1C (conditional) Data Elements
            if (PixelDataProviderURL != null && PixelDataProviderURL.VM != 1)
                theValidationErrors.Add("PixelDataProviderURL value multiplicity shall be equal to 1");
            // A multiplicity other than 1, for example two values, adds one message. A null
            // attribute adds none.
            if (PixelPaddingRangeLimit != null && PixelPaddingRangeLimit.VM != 1)
                theValidationErrors.Add("PixelPaddingRangeLimit value multiplicity shall be equal to 1");

            // Validate macro
            System.Collections.Generic.List<string> macroValidationErrors = null;
            // The macro's boolean result is not needed because its messages are appended and the
            // count check below covers them.
            ImagePixelMacro.ValidateModule(out macroValidationErrors);
            theValidationErrors.AddRange(macroValidationErrors);
            return theValidationErrors.Count == 0;
        }
    }
    #endregion
}
