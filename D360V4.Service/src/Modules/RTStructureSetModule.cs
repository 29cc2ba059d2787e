/*
 * Carries a structure set's label, date and time under tags 3006,0002, 3006,0008 and 3006,0009,
 * converting between a Dataset and typed SH, DA and TM values. Loading from a Dataset accepts what
 * is found there. ToDataset validates before building output: any missing value throws
 * ModuleValidationException, and otherwise each non-null value is added to a new Dataset.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class RTStructureSetModule
    {
        public const string TAG_StructureSetLabel = "3006,0002";
        public const string TAG_StructureSetDate = "3006,0008";
        public const string TAG_StructureSetTime = "3006,0009";

         SH _StructureSetLabel;
        public SH StructureSetLabel { get {return _StructureSetLabel; } }
         DA _StructureSetDate;
        public DA StructureSetDate { get {return _StructureSetDate; } }
         TM _StructureSetTime;
        public TM StructureSetTime { get {return _StructureSetTime; } }

        
        /// <summary>
        /// Only the label can be given here. Date and time stay null with no setter to change them,
        /// so this instance always fails validation and cannot be written by ToDataset.
        /// </summary>
        public RTStructureSetModule(string theStructureSetLabel)
        {
            _StructureSetLabel = theStructureSetLabel != null ? new SH(theStructureSetLabel) : null;
             _StructureSetDate = null;
 
             _StructureSetTime = null;
 
        }

        public RTStructureSetModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        /// <summary>
        /// Each field takes what the Dataset gives for its tag and nothing is checked here. An
        /// incomplete Dataset is therefore accepted at load time and only fails later in
        /// ValidateModule or ToDataset.
        /// </summary>
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _StructureSetLabel  = theDataset.GetDataElementSHValue(new DataElementTag(TAG_StructureSetLabel));
            _StructureSetDate  = theDataset.GetDataElementDAValue(new DataElementTag(TAG_StructureSetDate));
            _StructureSetTime  = theDataset.GetDataElementTMValue(new DataElementTag(TAG_StructureSetTime));
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            // Label, date and time are written in that order, and null fields are left out.
            Dataset dataset = new Dataset();
            {if (StructureSetLabel != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_StructureSetLabel), StructureSetLabel));}
            {if (StructureSetDate != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_StructureSetDate), StructureSetDate));}
            {if (StructureSetTime != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_StructureSetTime), StructureSetTime));}
            return dataset;
        }

        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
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
            
            // The label must be present and non-empty, while date and time are only tested for
            // null. All three tests run, so each gap produces its own message.
            if ((StructureSetLabel == null) || StructureSetLabel.IsEmpty) theValidationErrors.Add("StructureSetLabel has not been set");
            if (StructureSetDate == null) theValidationErrors.Add("StructureSetDate is required");
            if (StructureSetTime == null) theValidationErrors.Add("StructureSetTime is required");
            return theValidationErrors.Count == 0;
        }
    }
}
