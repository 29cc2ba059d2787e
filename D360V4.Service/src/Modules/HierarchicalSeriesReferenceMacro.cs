using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
 
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Interfice object for AttributesModuleTemplate aka (Hierarchical Series).
    /// </summary>
    public class HierarchicalSeriesReferenceMacro
    {   
        /// <summary>
        /// Element tag for SeriesInstanceUID (UI).
        /// </summary>
        public const string TAG_SeriesInstanceUID = "0020,000E";

        /// <summary>
        /// Element tag for ReferencedSOPSequence (SQ).
        /// </summary>
        public const string TAG_ReferencedSOPSequence = "0008,1199";

        /// <summary>
        /// Null marks an absent element. The list keeps the referenced SOP items in dataset order.
        /// </summary>
        private UI _SeriesInstanceUID;
        private List<ReferencedSOPItem> _ReferencedSOPSequence;

        /// <summary>
        /// Gets the IVR object for SeriesInstanceUIDField.
        /// </summary>
        public UI SeriesInstanceUID => _SeriesInstanceUID as UI;

        /// <summary>
        /// Gets the settable List of ReferencedSOPItem objects to the ReferencedSOPSequenceField.
        /// </summary>
        public List<ReferencedSOPItem> ReferencedSOPSequence => _ReferencedSOPSequence;

        /// <summary>
        /// Constructor which sets all fields.
        /// </summary>		
        /// 
        /// <param name="theSeriesInstanceUID">When supplied sets the SeriesInstanceUID, otherwise null</param>
        /// 
        /// <param name="theReferencedSOPSequence">When supplied sets the ReferencedSOPSequence, otherwise null</param>
        public HierarchicalSeriesReferenceMacro(
            string theSeriesInstanceUID, 
            List<ReferencedSOPItem> theReferencedSOPSequence)
        { 
 			// A null UID string leaves the field null and fails validation. The list is stored as
 			// given, not copied.
 			_SeriesInstanceUID = theSeriesInstanceUID != null ? new UI(theSeriesInstanceUID) : null;
            _ReferencedSOPSequence = theReferencedSOPSequence;
        }
     
        /// <summary>
        /// Constructor which takes a Dataset to load values from.
        /// </summary>
        /// <param name="theDataset">A Dataset to load element values from.</param>
        /// 
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// 
        /// <exception cref="Core.Exceptions.InvalidVRStateException">Thrown if one of the instantiated VR objects does (not) have the correct state.</exception>
        public HierarchicalSeriesReferenceMacro(Dataset theDataset)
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
            // Per the lookup's contract, a missing SeriesInstanceUID tag throws
            // TagNotFoundException.
            _SeriesInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_SeriesInstanceUID));
            
            // An absent element leaves the list null. A present element with no items gives an
            // empty list, which validation still rejects.
            var de1c = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedSOPSequence));
            if (de1c != null)
            {
                _ReferencedSOPSequence = new List<ReferencedSOPItem>();
                foreach (SequenceItem item in de1c.ItemSequenceField)
                {
                    _ReferencedSOPSequence.Add(new ReferencedSOPItem(item.Dataset));
                }		
            }
        }

        /// <summary>
        /// Gets a Dataset of all contained field values.
        /// </summary>
        /// <returns>Dataset of content values in this object.</returns>
        private Dataset GetDatasetFromModuleAttributes(bool theOnlyRequiredElements)
        {
            // Null fields are skipped, so only values that were set are written.
            var ds = new Dataset();
            if (SeriesInstanceUID != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesInstanceUID), SeriesInstanceUID as IVR));
            }
            
            if (ReferencedSOPSequence != null)
            {
                var referencedsopsequence1sq = new List<SequenceItem>();
                foreach (ReferencedSOPItem item1sq in ReferencedSOPSequence)
                {
                    // Each ReferencedSOPItem is written through its own ToDataset, so anything it
                    // throws stops this conversion.
                    referencedsopsequence1sq.Add(new SequenceItem(item1sq.ToDataset()));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPSequence), referencedsopsequence1sq));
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
        public Dataset ToDataset(bool theOnlyRequiredElements)
        {
            // Validation runs before any element is written.
            ValidateModule();
            return GetDatasetFromModuleAttributes(theOnlyRequiredElements);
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
            // Both checks always run, so both failures can be reported together.
            theValidationErrors = new List<string>();
            
            
            if (SeriesInstanceUID == null || SeriesInstanceUID.IsEmpty)
            {
                theValidationErrors.Add("SeriesInstanceUID has not been set");
            }
            
            // At least one item is required. Null and an empty list both fail.
            if (ReferencedSOPSequence == null || ReferencedSOPSequence.Count == 0)
            {
                theValidationErrors.Add("ReferencedSOPSequence has not been set with at least one item");
            }

            return theValidationErrors.Count == 0;
        }
    }
}
