/*
 * Holds a referenced SOP class UID and instance UID under tags 0008,1150 and 0008,1155, converting
 * between a Dataset and typed UI values. ReferencedSOPItem wraps this class. ToDataset validates
 * first, throwing ModuleValidationException when either UID is missing or empty, and only then
 * builds a new Dataset from the non-null values.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class SOPInstanceReferenceMacro
    {
        public const string TAG_ReferencedSOPClassUID = "0008,1150";
        public const string TAG_ReferencedSOPInstanceUID = "0008,1155";

         UI _ReferencedSOPClassUID;
        public UI ReferencedSOPClassUID { get {return _ReferencedSOPClassUID; } }
         UI _ReferencedSOPInstanceUID;
        public UI ReferencedSOPInstanceUID { get {return _ReferencedSOPInstanceUID; } }

        
        public SOPInstanceReferenceMacro(string theReferencedSOPClassUID, string theReferencedSOPInstanceUID)
        {
            // Both strings are handed to UI with no null test, unlike the other string
            // constructors here. Emptiness is checked later through IsEmpty during validation.
            _ReferencedSOPClassUID = new UI(theReferencedSOPClassUID);
 
             _ReferencedSOPInstanceUID = new UI(theReferencedSOPInstanceUID);
 
        }

        public SOPInstanceReferenceMacro(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Both values come straight from the Dataset, so an absent tag shows up only when
            // validation runs.
            _ReferencedSOPClassUID  = theDataset.GetDataElementUIValue(new DataElementTag(TAG_ReferencedSOPClassUID));
            _ReferencedSOPInstanceUID  = theDataset.GetDataElementUIValue(new DataElementTag(TAG_ReferencedSOPInstanceUID));
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            // The class UID is written before the instance UID, matching their tag order, and null
            // fields are left out.
            Dataset dataset = new Dataset();
            {if (ReferencedSOPClassUID != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPClassUID), ReferencedSOPClassUID));}
            {if (ReferencedSOPInstanceUID != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPInstanceUID), ReferencedSOPInstanceUID));}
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
            
            // Both checks always run, so a module with neither UID set returns two messages, and a
            // UI present but empty counts the same as a missing one.
            if ((ReferencedSOPClassUID == null) || ReferencedSOPClassUID.IsEmpty) theValidationErrors.Add("ReferencedSOPClassUID has not been set");
            if ((ReferencedSOPInstanceUID == null) || ReferencedSOPInstanceUID.IsEmpty) theValidationErrors.Add("ReferencedSOPInstanceUID has not been set");
            return theValidationErrors.Count == 0;
        }
    }
}
