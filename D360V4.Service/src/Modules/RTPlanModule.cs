/*
 * Carries an RT plan's label, date and time under tags 300A,0002, 300A,0006 and 300A,0007. Reading
 * takes whatever the Dataset holds without checking it. Writing goes through ToDataset, which
 * first validates and throws ModuleValidationException with every problem found, then copies only
 * the non-null values into a new Dataset.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class RTPlanModule
    {
        public const string TAG_RTPlanLabel = "300A,0002";
        public const string TAG_RTPlanDate = "300A,0006";
        public const string TAG_RTPlanTime = "300A,0007";

         SH _RTPlanLabel;
        public SH RTPlanLabel { get {return _RTPlanLabel; } }
         DA _RTPlanDate;
        public DA RTPlanDate { get {return _RTPlanDate; } }
         TM _RTPlanTime;
        public TM RTPlanTime { get {return _RTPlanTime; } }

        
        /// <summary>
        /// Date and time start null and the class offers no other way to set them. An instance made
        /// here therefore fails validation and its ToDataset throws, so only the Dataset
        /// constructor can yield a complete module.
        /// </summary>
        public RTPlanModule(string theRTPlanLabel)
        {
            _RTPlanLabel = theRTPlanLabel != null ? new SH(theRTPlanLabel) : null;
             _RTPlanDate = null;
 
             _RTPlanTime = null;
 
        }

        public RTPlanModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _RTPlanLabel  = theDataset.GetDataElementSHValue(new DataElementTag(TAG_RTPlanLabel));
            _RTPlanDate  = theDataset.GetDataElementDAValue(new DataElementTag(TAG_RTPlanDate));
            _RTPlanTime  = theDataset.GetDataElementTMValue(new DataElementTag(TAG_RTPlanTime));
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            // Elements are added in ascending tag order: label, date, time. A null attribute is
            // skipped rather than written empty.
            Dataset dataset = new Dataset();
            {if (RTPlanLabel != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_RTPlanLabel), RTPlanLabel));}
            {if (RTPlanDate != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_RTPlanDate), RTPlanDate));}
            {if (RTPlanTime != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_RTPlanTime), RTPlanTime));}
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
            
            // Every check runs, so a module with nothing set returns three messages. The label
            // must also be non-empty, while date and time are only tested for null.
            if ((RTPlanLabel == null) || RTPlanLabel.IsEmpty) theValidationErrors.Add("RTPlanLabel has not been set");
            if (RTPlanDate == null) theValidationErrors.Add("RTPlanDate is required");
            if (RTPlanTime == null) theValidationErrors.Add("RTPlanTime is required");
            return theValidationErrors.Count == 0;
        }
    }
}
