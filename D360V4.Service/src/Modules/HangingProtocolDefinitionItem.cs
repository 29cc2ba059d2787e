using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
 
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Interfice object for AttributesModuleTemplate aka (Item Attributes).
    /// </summary>
    public class HangingProtocolDefinitionItem
    {   
        /// <summary>
        /// Element tag for Modality (CS).
        /// </summary>
        public const string TAG_Modality = "0008,0060";

        /// <summary>
        /// Element tag for AnatomicRegionSequence (SQ).
        /// </summary>
        public const string TAG_AnatomicRegionSequence = "0008,2218";

        /// <summary>
        /// Element tag for Laterality (CS).
        /// </summary>
        public const string TAG_Laterality = "0020,0060";

        /// <summary>
        /// Element tag for ProcedureCodeSequence (SQ).
        /// </summary>
        public const string TAG_ProcedureCodeSequence = "0008,1032";

        /// <summary>
        /// Element tag for ReasonForRequestedProcedureCodeSequence (SQ).
        /// </summary>
        public const string TAG_ReasonForRequestedProcedureCodeSequence = "0040,100A";

        /// <summary>
        /// Null means the element is absent. An empty list means the sequence is present but has no
        /// items, and validation treats that as present.
        /// </summary>
        private CS _Modality;
        private CS _Laterality;
        private List<CodeItem> _AnatomicRegionSequence;
        private List<CodeItem> _ProcedureCodeSequence;
        private List<CodeItem> _ReasonForRequestedProcedureCodeSequence;

        /// <summary>
        /// Gets the IVR object for ModalityField.
        /// </summary>
        public CS Modality => _Modality as CS;

        /// <summary>
        /// Gets the IVR object for LateralityField.
        /// </summary>
        public CS Laterality => _Laterality as CS;

        /// <summary>
        /// Gets the settable List of CodeItem objects to the AnatomicRegionSequenceField.
        /// </summary>
        public List<CodeItem> AnatomicRegionSequence => _AnatomicRegionSequence;

        /// <summary>
        /// Gets the settable List of CodeItem objects to the ProcedureCodeSequenceField.
        /// </summary>
        public List<CodeItem> ProcedureCodeSequence => _ProcedureCodeSequence;

        /// <summary>
        /// Gets the settable List of CodeItem objects to the ReasonForRequestedProcedureCodeSequenceField.
        /// </summary>
        public List<CodeItem> ReasonForRequestedProcedureCodeSequence => _ReasonForRequestedProcedureCodeSequence;

        /// <summary>
        /// Constructor which sets all fields.
        /// </summary>
        public HangingProtocolDefinitionItem()
        { 

            // Every field starts absent. As built here, validation reports both required code
            // sequences missing, because those lists stay null.
            _Modality = null;
            _AnatomicRegionSequence = null;
            _Laterality = null;
            _ProcedureCodeSequence = null;
            _ReasonForRequestedProcedureCodeSequence = null;
        }
     
        /// <summary>
        /// Constructor which takes a Dataset to load values from.
        /// </summary>
        /// <param name="theDataset">A Dataset to load element values from.</param>
        /// 
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// 
        /// <exception cref="Core.Exceptions.InvalidVRStateException">Thrown if one of the instantiated VR objects does (not) have the correct state.</exception>
        public HangingProtocolDefinitionItem(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        /// <summary>
        /// Reads values from an Dataset into this object.
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// </summary>
        /// <param name="theDataset">The Dataset to load values from</param>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // CS values come straight from the dataset lookups and are not checked until
            // validation.
            _Modality = theDataset.GetDataElementCSValue(new DataElementTag(TAG_Modality));
            _Laterality = theDataset.GetDataElementCSValue(new DataElementTag(TAG_Laterality));
            
            // An absent element leaves the list null. A present element with zero items gives an
            // empty list, which counts as present in validation.
            var de1c = theDataset.GetDataElement(new DataElementTag(TAG_AnatomicRegionSequence));
            if (de1c != null)
            {
                _AnatomicRegionSequence = new List<CodeItem>();
                // Items keep the dataset's order. Each item's dataset is parsed into its own
                // CodeItem.
                foreach (SequenceItem item in de1c.ItemSequenceField)
                {
                    _AnatomicRegionSequence.Add(new CodeItem(item.Dataset));
                }		
            }
            
            var de2c = theDataset.GetDataElement(new DataElementTag(TAG_ProcedureCodeSequence));
            if (de2c != null)
            {
                _ProcedureCodeSequence = new List<CodeItem>();
                foreach (SequenceItem item in de2c.ItemSequenceField)
                {
                    _ProcedureCodeSequence.Add(new CodeItem(item.Dataset));
                }		
            }
            
            var de3c = theDataset.GetDataElement(new DataElementTag(TAG_ReasonForRequestedProcedureCodeSequence));
            if (de3c != null)
            {
                _ReasonForRequestedProcedureCodeSequence = new List<CodeItem>();
                foreach (SequenceItem item in de3c.ItemSequenceField)
                {
                    _ReasonForRequestedProcedureCodeSequence.Add(new CodeItem(item.Dataset));
                }		
            }
        }

        /// <summary>
        /// Gets a Dataset of all contained field values.
        /// </summary>
        /// <returns>Dataset of content values in this object.</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            var ds = new Dataset();
            if (Modality != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Modality), Modality as IVR));
            }
            
            if (Laterality != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Laterality), Laterality as IVR));
            }
            
            // An empty list is still written as a sequence element with zero items, so an empty
            // sequence round-trips as present.
            if (AnatomicRegionSequence != null)
            {
                var anatomicregionsequence1sq = new List<SequenceItem>();
                foreach (CodeItem item1sq in AnatomicRegionSequence)
                {
                    // Each CodeItem is converted through its own ToDataset, so anything that
                    // method throws stops the whole conversion.
                    anatomicregionsequence1sq.Add(new SequenceItem(item1sq.ToDataset()));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_AnatomicRegionSequence), anatomicregionsequence1sq));
            }
            
            if (ProcedureCodeSequence != null)
            {
                var procedurecodesequence2sq = new List<SequenceItem>();
                foreach (CodeItem item2sq in ProcedureCodeSequence)
                {
                    procedurecodesequence2sq.Add(new SequenceItem(item2sq.ToDataset()));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ProcedureCodeSequence), procedurecodesequence2sq));
            }
            
            if (ReasonForRequestedProcedureCodeSequence != null)
            {
                var reasonforrequestedprocedurecodesequence3sq = new List<SequenceItem>();
                foreach (CodeItem item3sq in ReasonForRequestedProcedureCodeSequence)
                {
                    reasonforrequestedprocedurecodesequence3sq.Add(new SequenceItem(item3sq.ToDataset()));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ReasonForRequestedProcedureCodeSequence), reasonforrequestedprocedurecodesequence3sq));
            }

            return ds;
        }

        /// <summary>
        /// Gets a Dataset of contained elements asserted with the module being valid first.
        /// </summary>
        /// <returns>Dataset of contained field values in this object</returns>
        /// 
        /// <exception cref="ModuleValidationException">Thrown if the validation for the module fails.
        /// </exception>
        public Dataset ToDataset()
        {
            // Validation runs first, so the conditional rules below are enforced before any
            // element is written.
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validates the Module upon call.
        /// </summary>
        /// <exception cref="ModuleValidationException">Thrown if the validation for the module fails</exception>
        public void ValidateModule()
        {
            // All messages from the out overload are carried together in one exception.
            if (! ValidateModule(out List<string> validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }
        
        /// <summary>
        /// Validates the internal representation of the Dataset.
        /// </summary>
        /// <param name="theValidationErrors">When returning false, this parameter will hold the validation messages.
        ///
        /// </param>
        /// <returns>True if the validation succeeds, False otherwise.</returns>
		public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            
            
            // Modality is required only while AnatomicRegionSequence is absent.
            if (AnatomicRegionSequence == null)
            {
                if (Modality == null || Modality.IsEmpty)
                {
                    theValidationErrors.Add("Modality shell be set when AnatomicRegionSequence is not present");
                }
            }
            
            
            if (AnatomicRegionSequence == null)
            {
                if (Modality == null || Modality.IsEmpty)
                {
                    theValidationErrors.Add("AnatomicRegionSequence shell be set when Modality is not present");
                }
            }
            
            
            // Laterality is required whenever AnatomicRegionSequence is present, even when that
            // list has no items.
            if (AnatomicRegionSequence != null)
            {
                if (Laterality == null || Laterality.IsEmpty)
                {
                    theValidationErrors.Add("Laterality shell be set when AnatomicRegionSequence is present");
                }
            }
            
            // Only presence is checked here. An empty list passes for both required code
            // sequences.
            if (ProcedureCodeSequence == null)
            {
                theValidationErrors.Add("ProcedureCodeSequence is required");
            }
            
            if (ReasonForRequestedProcedureCodeSequence == null)
            {
                theValidationErrors.Add("ReasonForRequestedProcedureCodeSequence is required");
            }

            return theValidationErrors.Count == 0;
        }
    }
}
