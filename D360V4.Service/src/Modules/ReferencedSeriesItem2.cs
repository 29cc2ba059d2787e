/*
 * Represents one referenced series as a series instance UID plus a list of ReferencedImageItem
 * entries, stored under tags 0020,000E and 0008,1140. Reading rebuilds each nested entry from its
 * SequenceItem's Dataset. Writing validates first, then turns each entry back into a SequenceItem
 * through its own ToDataset, keeping list order.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class ReferencedSeriesItem2
    {
        public const string TAG_SeriesInstanceUID = "0020,000E";
        public const string TAG_ReferencedImageSequence = "0008,1140";

         UI _SeriesInstanceUID;
        public UI SeriesInstanceUID { get {return _SeriesInstanceUID; } }
         /// <summary>
         /// Null means the sequence element was absent or never given, while an empty list means it
         /// was present with no items. Validation rejects both.
         /// </summary>
         List<ReferencedImageItem> _ReferencedImageSequence;
        public List<ReferencedImageItem> ReferencedImageSequence { get {return _ReferencedImageSequence; } }

        
        public ReferencedSeriesItem2(string theSeriesInstanceUID, List<ReferencedImageItem> theReferencedImageSequence)
        {
            _SeriesInstanceUID = theSeriesInstanceUID != null ? new UI(theSeriesInstanceUID) : null;
            // The caller's list is stored by reference, so items the caller adds or removes later
            // show up here and in the output.
            _ReferencedImageSequence = theReferencedImageSequence;
        }

        public ReferencedSeriesItem2(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _SeriesInstanceUID  = theDataset.GetDataElementUIValue(new DataElementTag(TAG_SeriesInstanceUID));
            DataElement element_ReferencedImageSequence = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedImageSequence));
            // Without this element the field stays null rather than becoming an empty list.
            if (element_ReferencedImageSequence != null)
            {
                _ReferencedImageSequence  = new List<ReferencedImageItem>();
                foreach(SequenceItem item in element_ReferencedImageSequence.ItemSequenceField)
                {
                    // Each item is rebuilt from its own nested Dataset, in the order the sequence
                    // holds them.
                    _ReferencedImageSequence.Add(new ReferencedImageItem(item.Dataset));
                }
            }
        }

        Dataset GetDatasetFromModuleAttributes()
        {
            Dataset dataset = new Dataset();
            {if (SeriesInstanceUID != null) dataset.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesInstanceUID), SeriesInstanceUID));}
            if (ReferencedImageSequence != null)
            { List<SequenceItem> items_ReferencedImageSequence = new List<SequenceItem>();
                // List order is kept, so the first entry becomes the first SequenceItem; for
                // example, three entries give a sequence element with three items.
                foreach(ReferencedImageItem item in ReferencedImageSequence)
                {
                    items_ReferencedImageSequence.Add(new SequenceItem(item.ToDataset()));
                }
            { dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedImageSequence), items_ReferencedImageSequence)); }}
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
            
            if ((SeriesInstanceUID == null) || SeriesInstanceUID.IsEmpty) theValidationErrors.Add("SeriesInstanceUID has not been set");
            // A list with zero items counts as not set, so ToDataset never writes an empty
            // sequence.
            if ((ReferencedImageSequence == null) || (ReferencedImageSequence.Count == 0)) theValidationErrors.Add("ReferencedImageSequence has not been set with at least one Item");
            return theValidationErrors.Count == 0;
        }
    }
}
