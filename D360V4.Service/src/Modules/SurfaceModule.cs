/*
 * Keeps the content date and time of a surface alongside a ContentIdentificationMacro, in the same
 * layout as SpatialRegistrationModule. Values come either from the caller or from a dataset. From
 * the caller, date and time are always wrapped and the instance number and label are handed to the
 * macro. From a dataset, the macro is read first. ToDataset runs ValidateModule, which throws when
 * date or time is null or empty, then writes the two attributes followed by every macro element.
 * Only date and time are checked; nothing in this class validates the macro.
 */
using D360V4.Core.Data;

namespace D360V4.Service.Modules
{
    #region Module definition
    public class SurfaceModule
    {
        /// <summary>
        /// These tag strings are parsed into a DataElementTag on each read and write.
        /// </summary>
        public const string TAG_ContentDate = "0008,0023";
        public const string TAG_ContentTime = "0008,0033";
        private D360V4.Core.Data.VR.DA _ContentDate;
        private D360V4.Core.Data.VR.TM _ContentTime;
        /// <summary>
        /// Both constructors set this, and its elements come after date and time in ToDataset.
        /// </summary>
        private ContentIdentificationMacro _ContentIdentificationMacro;
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.DA ContentDate
        {
            get { return _ContentDate; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.TM ContentTime
        {
            get { return _ContentTime; }
        }
        // -----------------------------------------------------
        public ContentIdentificationMacro ContentIdentificationMacro
        {
            get { return _ContentIdentificationMacro; }
        }
        // -----------------------------------------------------
        public SurfaceModule(System.DateTime theContentDate, System.TimeSpan theContentTime, string theInstanceNumber, string theContentLabel)
        {
            // Only the macro receives the instance number and label.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theInstanceNumber, theContentLabel);
            _ContentDate = new D360V4.Core.Data.VR.DA(theContentDate);
            _ContentTime = new D360V4.Core.Data.VR.TM(theContentTime);
        }
        // -----------------------------------------------------
        public SurfaceModule(D360V4.Core.Data.Dataset theDataset)
        {
            // The macro and the module attributes both come from this one dataset, macro first.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }
        // -----------------------------------------------------
        private void ReadModuleAttributesFromDataset(D360V4.Core.Data.Dataset theDataset)
        {
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
        }
        // -----------------------------------------------------
        private D360V4.Core.Data.Dataset GetDatasetFromModuleAttributes()
        {
            // Date and time are written only when non-null, and in that order.
            D360V4.Core.Data.Dataset attributeDs = new Dataset();

            if (ContentDate != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }
            if (ContentTime != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
            }
            return attributeDs;
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.Dataset ToDataset()
        {
            // Validation comes first, so an incomplete module throws instead of producing a
            // partial dataset.
            ValidateModule();

            D360V4.Core.Data.Dataset result = GetDatasetFromModuleAttributes();

            // Each macro element is appended after the module's own.
            foreach (DataElement elem in _ContentIdentificationMacro.ToDataset().DataElements)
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
            // Each missing or empty value adds one message, so up to two messages can be returned.
            theValidationErrors = new System.Collections.Generic.List<string>();

            // All Attributes are Type 1 (mandatory)
            if (ContentDate == null || ContentDate.IsEmpty)
                theValidationErrors.Add("ContentDate has not been set");
            if (ContentTime == null || ContentTime.IsEmpty)
                theValidationErrors.Add("ContentTime has not been set");

            return theValidationErrors.Count == 0;
        }
    }
    #endregion
}
