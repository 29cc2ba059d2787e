using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
 
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Interfice object for AttributesModuleTemplate aka (Hierarchical SOP Instance Reference).
    /// </summary>
    public class HierarchicalSOPInstanceReferenceMacro
    {   
        /// <summary>
        /// Element tag for StudyInstanceUID (UI).
        /// </summary>
        public const string TAG_StudyInstanceUID = "0020,000D";

        /// <summary>
        /// Element tag for ReferencedSeriesSequence (SQ).
        /// </summary>
        public const string TAG_ReferencedSeriesSequence = "0008,1115";

        /// <summary>
        /// Null marks an absent element. The list keeps the referenced series items in dataset
        /// order.
        /// </summary>
        private UI _StudyInstanceUID;
        private List<ReferencedSeriesItem1> _ReferencedSeriesSequence;

        /// <summary>
        /// Gets the IVR object for StudyInstanceUIDField.
        /// </summary>
        public UI StudyInstanceUID => _StudyInstanceUID as UI;

        /// <summary>
        /// Gets the settable List of ReferencedSeriesItem1 objects to the ReferencedSeriesSequenceField.
        /// </summary>
        public List<ReferencedSeriesItem1> ReferencedSeriesSequence => _ReferencedSeriesSequence;

        /// <summary>
        /// Constructor which sets all fields.
        /// </summary>		
        /// 
        /// <param name="theStudyInstanceUID">When supplied sets the StudyInstanceUID, otherwise null</param>
        /// 
        /// <param name="theReferencedSeriesSequence">When supplied sets the ReferencedSeriesSequence, otherwise null</param>
        public HierarchicalSOPInstanceReferenceMacro(
            string theStudyInstanceUID, 
            List<ReferencedSeriesItem1> theReferencedSeriesSequence)
        { 
 			// A null UID string leaves the field null and fails validation. The list is stored as
 			// given, not copied.
 			_StudyInstanceUID = theStudyInstanceUID != null ? new UI(theStudyInstanceUID) : null;
            _ReferencedSeriesSequence = theReferencedSeriesSequence;
        }
     
        /// <summary>
        /// Constructor which takes a Dataset to load values from.
        /// </summary>
        /// <param name="theDataset">A Dataset to load element values from.</param>
        /// 
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// 
        /// <exception cref="Core.Exceptions.InvalidVRStateException">Thrown if one of the instantiated VR objects does (not) have the correct state.</exception>
        public HierarchicalSOPInstanceReferenceMacro(Dataset theDataset)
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
            // Per the lookup's contract, a missing StudyInstanceUID tag throws
            // TagNotFoundException.
            _StudyInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_StudyInstanceUID));
            
            // An absent element leaves the list null. A present element with no items gives an
            // empty list, which validation still rejects.
            var de1c = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedSeriesSequence));
            if (de1c != null)
            {
                _ReferencedSeriesSequence = new List<ReferencedSeriesItem1>();
                foreach (SequenceItem item in de1c.ItemSequenceField)
                {
                    _ReferencedSeriesSequence.Add(new ReferencedSeriesItem1(item.Dataset));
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
            if (StudyInstanceUID != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_StudyInstanceUID), StudyInstanceUID as IVR));
            }
            
            if (ReferencedSeriesSequence != null)
            {
                var referencedseriessequence1sq = new List<SequenceItem>();
                foreach (ReferencedSeriesItem1 item1sq in ReferencedSeriesSequence)
                {
                    // The flag is passed on unchanged to each series item, so the nested output
                    // follows the same choice the caller made here.
                    referencedseriessequence1sq.Add(new SequenceItem(item1sq.ToDataset(theOnlyRequiredElements)));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSeriesSequence), referencedseriessequence1sq));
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
            // Only this macro's own rules are checked first. Nested series items are checked as
            // they are written.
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
            
            
            if (StudyInstanceUID == null || StudyInstanceUID.IsEmpty)
            {
                theValidationErrors.Add("StudyInstanceUID has not been set");
            }
            
            // At least one series item is required. Null and an empty list both fail.
            if (ReferencedSeriesSequence == null || ReferencedSeriesSequence.Count == 0)
            {
                theValidationErrors.Add("ReferencedSeriesSequence has not been set with at least one item");
            }

            return theValidationErrors.Count == 0;
        }
    }
}
