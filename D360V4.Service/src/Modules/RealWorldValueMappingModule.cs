/*
 * Holds content date and time under tags 0008,0023 and 0008,0033 together with a
 * ContentIdentificationMacro, and flattens them into one Dataset. Both constructors fill the macro
 * first, from the same arguments or the same Dataset as the module's own fields. ToDataset
 * validates only the date and time, writes them, then appends every element from the macro's own
 * ToDataset to that Dataset.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;
using System;

namespace D360V4.Service.Modules
{
    public class RealWorldValueMappingModule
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
        /// The DateTime and TimeSpan are always wrapped, so ContentDate and ContentTime are never
        /// null on this path and validation can fail here only through IsEmpty.
        /// </summary>
        public RealWorldValueMappingModule(DateTime theContentDate, TimeSpan theContentTime, string theInstanceNumber, string theContentLabel)
        {
            _ContentIdentificationMacro = new ContentIdentificationMacro(theInstanceNumber, theContentLabel);
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
        }

        public RealWorldValueMappingModule(Dataset theDataset)
        {
            // The macro and this module read from one Dataset, each picking its own tags, so a
            // single source Dataset fills both.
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
            // The macro's elements go after the date and time. Its ToDataset is reached only once
            // this module's own validation has passed, so a missing date or time throws before the
            // macro is touched.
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
            
            // Checks run independently, so a Dataset lacking both values yields two messages.
            if ((ContentDate == null) || ContentDate.IsEmpty) theValidationErrors.Add("ContentDate has not been set");
            if ((ContentTime == null) || ContentTime.IsEmpty) theValidationErrors.Add("ContentTime has not been set");
            return theValidationErrors.Count == 0;
        }
    }
}
