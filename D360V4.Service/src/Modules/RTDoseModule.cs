/*
 * Holds the dose summation type code of an RT dose object and moves it between a Dataset and a
 * typed CS value under tag 3004,000A. A value comes from a string or is read from an existing
 * Dataset. ToDataset runs ValidateModule first, so an unset code or one outside DoseSummationTypes
 * throws ModuleValidationException and no Dataset is produced. Only after validation passes does
 * it build a fresh Dataset.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;
using System;

namespace D360V4.Service.Modules
{
    public class RTDoseModule
    {
        public const string TAG_DoseSummationType = "3004,000A";

         /// <summary>
         /// Stays null when the string constructor gets null, and validation then reports it as not
         /// set.
         /// </summary>
         CS _DoseSummationType;
        public CS DoseSummationType { get {return _DoseSummationType; } }

        
        public RTDoseModule(string theDoseSummationType)
        {
            _DoseSummationType = theDoseSummationType != null ? new CS(theDoseSummationType) : null;
        }

        public RTDoseModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _DoseSummationType  = theDataset.GetDataElementCSValue(new DataElementTag(TAG_DoseSummationType));
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            Dataset dataset = new Dataset();
            {if (DoseSummationType != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_DoseSummationType), DoseSummationType));}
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
            
            if ((DoseSummationType == null) || DoseSummationType.IsEmpty) theValidationErrors.Add("DoseSummationType has not been set");
            {
                // This check runs only when the one above found a non-empty value, so at most one
                // message is added. Enum.IsDefined compares member names case-sensitively, so
                // "BEAM_SESSION" passes while "beam_session" fails.
                if ((DoseSummationType != null) && (!DoseSummationType.IsEmpty) && !Enum.IsDefined(typeof(DoseSummationTypes), DoseSummationType.ToString())) theValidationErrors.Add("DoseSummationType invalid value"); 
            }
            return theValidationErrors.Count == 0;
        }

        /// <summary>
        /// These member names are the only codes validation accepts, so adding a member widens what
        /// ToDataset will write.
        /// </summary>
        public enum DoseSummationTypes
        {
            PLAN,
            MULTI_PLAN,
            FRACTION,
            BEAM,
            BRACHY,
            CONTROL,
            CONTROL_POINT,
            FRACTION_SESSION,
            BEAM_SESSION,
            BRACHY_SESSION,
        }
    }
}
