/*
 * Holds content date and time under tags 0008,0023 and 0008,0033 with a
 * ContentIdentificationMacro, and joins them into one Dataset for a spatial fiducial object. The
 * macro is filled first in both constructors, from the same inputs as the module's own fields.
 * ToDataset checks only the date and time, then writes them and appends every element the macro
 * produces.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;
using System;

namespace D360V4.Service.Modules
{
    public class SpatialFiducialModule
    {
        public const string TAG_ContentDate = "0008,0023";
        public const string TAG_ContentTime = "0008,0033";

         DA _ContentDate;
        public DA ContentDate { get {return _ContentDate; } }
         TM _ContentTime;
        public TM ContentTime { get {return _ContentTime; } }

         ContentIdentificationMacro _ContentIdentificationMacro;
        public ContentIdentificationMacro ContentIdentificationMacro { get {return _ContentIdentificationMacro; } }

        
        /// <summary>
        /// The date and time are always wrapped, so neither field is null after this constructor,
        /// and validation can reject them only when IsEmpty is true.
        /// </summary>
        public SpatialFiducialModule(DateTime theContentDate, TimeSpan theContentTime, string theInstanceNumber, string theContentLabel)
        {
            _ContentIdentificationMacro = new ContentIdentificationMacro(theInstanceNumber, theContentLabel);
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
        }

        public SpatialFiducialModule(Dataset theDataset)
        {
            // One Dataset feeds both the macro and this module; each reads only its own tags from
            // it.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ContentDate  = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime  = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            Dataset dataset = new Dataset();
            {if (ContentDate != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));}
            {if (ContentTime != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));}
            return dataset;
        }

        public Dataset ToDataset()
        {
            ValidateModule();
            Dataset dataset = GetDatasetFromModuleAttributes();
            // The macro's elements follow the date and time in the result. If this module's
            // validation throws, the macro's ToDataset is never called.
            foreach(DataElement element in _ContentIdentificationMacro.ToDataset().DataElements)
            {  dataset.AddDataElement(element); }
            return dataset;
        }

        public void ValidateModule()
        {
            List<string> ValidationErrors = null;
            if (!ValidateModule(out ValidationErrors))
                throw new ModuleValidationException(ValidationErrors);
        }

        public bool ValidateModule(out List<string> theValidationErrors)
        { 
            theValidationErrors = new List<string>();
            
            // Both checks run, so a Dataset lacking date and time yields two messages rather than
            // stopping at the first.
            if ((ContentDate == null) || ContentDate.IsEmpty) theValidationErrors.Add("ContentDate has not been set");
            if ((ContentTime == null) || ContentTime.IsEmpty) theValidationErrors.Add("ContentTime has not been set");
            return theValidationErrors.Count == 0;
        }
    }
}
