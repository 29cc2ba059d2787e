/*
 * Carries the treatment date and time of an RT treatment record under tags 3008,0250 and
 * 3008,0251. Values arrive only by reading a Dataset. ToDataset validates that both are present,
 * throwing ModuleValidationException otherwise, and then writes the non-null ones into a new
 * Dataset.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class RTTreatmentRecordModule
    {
        public const string TAG_TreatmentDate = "3008,0250";
        public const string TAG_TreatmentTime = "3008,0251";

         DA _TreatmentDate;
        public DA TreatmentDate { get {return _TreatmentDate; } }
         TM _TreatmentTime;
        public TM TreatmentTime { get {return _TreatmentTime; } }

        
        /// <summary>
        /// Both values begin null and nothing else here sets them. An instance from this
        /// constructor fails validation, and its ToDataset throws with two messages.
        /// </summary>
        public RTTreatmentRecordModule()
        {
             _TreatmentDate = null;
 
             _TreatmentTime = null;
 
        }

        public RTTreatmentRecordModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _TreatmentDate  = theDataset.GetDataElementDAValue(new DataElementTag(TAG_TreatmentDate));
            _TreatmentTime  = theDataset.GetDataElementTMValue(new DataElementTag(TAG_TreatmentTime));
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            Dataset dataset = new Dataset();
            {if (TreatmentDate != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_TreatmentDate), TreatmentDate));}
            {if (TreatmentTime != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_TreatmentTime), TreatmentTime));}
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
            // Only null is tested here. Unlike the label checks in the other modules, an empty DA
            // or TM passes.
            if (TreatmentDate == null) theValidationErrors.Add("TreatmentDate is required");
            if (TreatmentTime == null) theValidationErrors.Add("TreatmentTime is required");
            return theValidationErrors.Count == 0;
        }
    }
}
