using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
 
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Interfice object for AttributesModuleTemplate aka (Hanging Protocol Definition).
    /// </summary>
    public class HangingProtocolDefinitionModule
    {   
        /// <summary>
        /// Element tag for HangingProtocolName (SH).
        /// </summary>
        public const string TAG_HangingProtocolName = "0072,0002";

        /// <summary>
        /// Element tag for HangingProtocolDescription (LO).
        /// </summary>
        public const string TAG_HangingProtocolDescription = "0072,0004";

        /// <summary>
        /// Element tag for HangingProtocolLevel (CS).
        /// </summary>
        public const string TAG_HangingProtocolLevel = "0072,0006";

        /// <summary>
        /// Element tag for HangingProtocolCreator (LO).
        /// </summary>
        public const string TAG_HangingProtocolCreator = "0072,0008";

        /// <summary>
        /// Element tag for HangingProtocolCreationDateTime (DT).
        /// </summary>
        public const string TAG_HangingProtocolCreationDateTime = "0072,000A";

        /// <summary>
        /// Element tag for HangingProtocolDefinitionSequence (SQ).
        /// </summary>
        public const string TAG_HangingProtocolDefinitionSequence = "0072,000C";

        /// <summary>
        /// Element tag for NumberOfPriorsReferenced (US).
        /// </summary>
        public const string TAG_NumberOfPriorsReferenced = "0072,0014";

        /// <summary>
        /// Element tag for HangingProtocolUserIdentificationCodeSequence (SQ).
        /// </summary>
        public const string TAG_HangingProtocolUserIdentificationCodeSequence = "0072,000E";

        /// <summary>
        /// Null marks an absent element. The two list fields keep the nested items in dataset
        /// order.
        /// </summary>
        private SH _HangingProtocolName;
        private LO _HangingProtocolDescription;
        private CS _HangingProtocolLevel;
        private LO _HangingProtocolCreator;
        private DT _HangingProtocolCreationDateTime;
        private US _NumberOfPriorsReferenced;
        private List<HangingProtocolDefinitionItem> _HangingProtocolDefinitionSequence;
        private List<CodeItem> _HangingProtocolUserIdentificationCodeSequence;

        /// <summary>
        /// Gets the IVR object for HangingProtocolNameField.
        /// </summary>
        public SH HangingProtocolName => _HangingProtocolName as SH;

        /// <summary>
        /// Gets the IVR object for HangingProtocolDescriptionField.
        /// </summary>
        public LO HangingProtocolDescription => _HangingProtocolDescription as LO;

        /// <summary>
        /// Gets the IVR object for HangingProtocolLevelField.
        /// </summary>
        public CS HangingProtocolLevel => _HangingProtocolLevel as CS;

        /// <summary>
        /// Gets the IVR object for HangingProtocolCreatorField.
        /// </summary>
        public LO HangingProtocolCreator => _HangingProtocolCreator as LO;

        /// <summary>
        /// Gets the IVR object for HangingProtocolCreationDateTimeField.
        /// </summary>
        public DT HangingProtocolCreationDateTime => _HangingProtocolCreationDateTime as DT;

        /// <summary>
        /// Gets the IVR object for NumberOfPriorsReferencedField.
        /// </summary>
        public US NumberOfPriorsReferenced => _NumberOfPriorsReferenced as US;

        /// <summary>
        /// Gets the settable List of HangingProtocolDefinitionItem objects to the HangingProtocolDefinitionSequenceField.
        /// </summary>
        public List<HangingProtocolDefinitionItem> HangingProtocolDefinitionSequence => _HangingProtocolDefinitionSequence;

        /// <summary>
        /// Gets the settable List of CodeItem objects to the HangingProtocolUserIdentificationCodeSequenceField.
        /// </summary>
        public List<CodeItem> HangingProtocolUserIdentificationCodeSequence => _HangingProtocolUserIdentificationCodeSequence;

        /// <summary>
        /// Constructor which sets all fields.
        /// </summary>		
        /// 
        /// <param name="theHangingProtocolName">When supplied sets the HangingProtocolName, otherwise null</param>
        /// 
        /// <param name="theHangingProtocolDescription">When supplied sets the HangingProtocolDescription, otherwise null</param>
        /// 
        /// <param name="theHangingProtocolLevel">When supplied sets the HangingProtocolLevel, otherwise null</param>
        /// 
        /// <param name="theHangingProtocolCreator">When supplied sets the HangingProtocolCreator, otherwise null</param>
        /// 
        /// <param name="theHangingProtocolCreationDateTime">When supplied sets the HangingProtocolCreationDateTime, otherwise null</param>
        /// 
        /// <param name="theHangingProtocolDefinitionSequence">
        ///     When supplied sets the HangingProtocolDefinitionSequence, otherwise null.
        /// </param>
        /// 
        /// <param name="theNumberOfPriorsReferenced">When supplied sets the NumberOfPriorsReferenced, otherwise null</param>
        public HangingProtocolDefinitionModule(
            string theHangingProtocolName, 
            string theHangingProtocolDescription, 
            string theHangingProtocolLevel, 
            string theHangingProtocolCreator, 
            DateTime theHangingProtocolCreationDateTime, 
            List<HangingProtocolDefinitionItem> theHangingProtocolDefinitionSequence, 
            ushort theNumberOfPriorsReferenced)
        { 
 			// Null string arguments leave their field null, so the element is omitted and
 			// validation reports it.
 			_HangingProtocolName = theHangingProtocolName != null ? new SH(theHangingProtocolName) : null;
            _HangingProtocolDescription = theHangingProtocolDescription != null ? new LO(theHangingProtocolDescription) : null;
            _HangingProtocolLevel = theHangingProtocolLevel != null ? new CS(theHangingProtocolLevel) : null;
            _HangingProtocolCreator = theHangingProtocolCreator != null ? new LO(theHangingProtocolCreator) : null;
            // DateTime is a value type, so the creation date-time is always built into a DT object
            // here. Whether a default DateTime counts as empty depends on DT.
            _HangingProtocolCreationDateTime = new DT(theHangingProtocolCreationDateTime);
            // ushort cannot be null, so zero priors still yields a US object and is written out as
            // a value.
            _NumberOfPriorsReferenced = new US(theNumberOfPriorsReferenced);
            // The caller's list is stored as given, not copied, so later changes to it show up in
            // the output.
            _HangingProtocolDefinitionSequence = theHangingProtocolDefinitionSequence;
            // The user identification code sequence has no constructor parameter and starts null
            // here.
            _HangingProtocolUserIdentificationCodeSequence = null;
        }
     
        /// <summary>
        /// Constructor which takes a Dataset to load values from.
        /// </summary>
        /// <param name="theDataset">A Dataset to load element values from.</param>
        /// 
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// 
        /// <exception cref="Core.Exceptions.InvalidVRStateException">Thrown if one of the instantiated VR objects does (not) have the correct state.</exception>
        public HangingProtocolDefinitionModule(Dataset theDataset)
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
            // Each scalar comes from its typed lookup. Per the lookup's contract, a missing tag
            // throws TagNotFoundException.
            _HangingProtocolName = theDataset.GetDataElementSHValue(new DataElementTag(TAG_HangingProtocolName));
            _HangingProtocolDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_HangingProtocolDescription));
            _HangingProtocolLevel = theDataset.GetDataElementCSValue(new DataElementTag(TAG_HangingProtocolLevel));
            _HangingProtocolCreator = theDataset.GetDataElementLOValue(new DataElementTag(TAG_HangingProtocolCreator));
            _HangingProtocolCreationDateTime = theDataset.GetDataElementDTValue(new DataElementTag(TAG_HangingProtocolCreationDateTime));
            _NumberOfPriorsReferenced = theDataset.GetDataElementUSValue(new DataElementTag(TAG_NumberOfPriorsReferenced));
            
            // Each sequence item is parsed through HangingProtocolDefinitionItem's dataset
            // constructor, so lookup failures inside an item also end this load.
            var de6c = theDataset.GetDataElement(new DataElementTag(TAG_HangingProtocolDefinitionSequence));
            if (de6c != null)
            {
                _HangingProtocolDefinitionSequence = new List<HangingProtocolDefinitionItem>();
                foreach (SequenceItem item in de6c.ItemSequenceField)
                {
                    _HangingProtocolDefinitionSequence.Add(new HangingProtocolDefinitionItem(item.Dataset));
                }		
            }
            
            // An absent element leaves the list null. A present element with no items gives an
            // empty list.
            var de7c = theDataset.GetDataElement(new DataElementTag(TAG_HangingProtocolUserIdentificationCodeSequence));
            if (de7c != null)
            {
                _HangingProtocolUserIdentificationCodeSequence = new List<CodeItem>();
                foreach (SequenceItem item in de7c.ItemSequenceField)
                {
                    _HangingProtocolUserIdentificationCodeSequence.Add(new CodeItem(item.Dataset));
                }		
            }
        }

        /// <summary>
        /// Gets a Dataset of all contained field values.
        /// </summary>
        /// <returns>Dataset of content values in this object.</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            // Elements with a null field are left out. Everything else is written, including empty
            // values.
            var ds = new Dataset();
            if (HangingProtocolName != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolName), HangingProtocolName as IVR));
            }
            
            if (HangingProtocolDescription != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolDescription), HangingProtocolDescription as IVR));
            }
            
            if (HangingProtocolLevel != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolLevel), HangingProtocolLevel as IVR));
            }
            
            if (HangingProtocolCreator != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolCreator), HangingProtocolCreator as IVR));
            }
            
            if (HangingProtocolCreationDateTime != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolCreationDateTime), HangingProtocolCreationDateTime as IVR));
            }
            
            if (NumberOfPriorsReferenced != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPriorsReferenced), NumberOfPriorsReferenced as IVR));
            }
            
            // Each definition item runs its own validating ToDataset. An invalid item throws
            // ModuleValidationException here, even after this module's own checks passed.
            if (HangingProtocolDefinitionSequence != null)
            {
                var hangingprotocoldefinitionsequence6sq = new List<SequenceItem>();
                foreach (HangingProtocolDefinitionItem item6sq in HangingProtocolDefinitionSequence)
                {
                    hangingprotocoldefinitionsequence6sq.Add(new SequenceItem(item6sq.ToDataset()));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolDefinitionSequence), hangingprotocoldefinitionsequence6sq));
            }
            
            if (HangingProtocolUserIdentificationCodeSequence != null)
            {
                var hangingprotocoluseridentificationcodesequence7sq = new List<SequenceItem>();
                foreach (CodeItem item7sq in HangingProtocolUserIdentificationCodeSequence)
                {
                    hangingprotocoluseridentificationcodesequence7sq.Add(new SequenceItem(item7sq.ToDataset()));
                }
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_HangingProtocolUserIdentificationCodeSequence), hangingprotocoluseridentificationcodesequence7sq));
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
            // Only this module's rules are checked first. Nested item rules are enforced while the
            // items are written.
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
            // Every rule runs before returning, so all problems are reported together.
            theValidationErrors = new List<string>();
            
            
            // Null and empty both count as not set for the text and date-time values.
            if (HangingProtocolName == null || HangingProtocolName.IsEmpty)
            {
                theValidationErrors.Add("HangingProtocolName has not been set");
            }
            
            
            if (HangingProtocolDescription == null || HangingProtocolDescription.IsEmpty)
            {
                theValidationErrors.Add("HangingProtocolDescription has not been set");
            }
            
            
            if (HangingProtocolLevel == null || HangingProtocolLevel.IsEmpty)
            {
                theValidationErrors.Add("HangingProtocolLevel has not been set");
            }
            
            
            if (HangingProtocolCreator == null || HangingProtocolCreator.IsEmpty)
            {
                theValidationErrors.Add("HangingProtocolCreator has not been set");
            }
            
            
            if (HangingProtocolCreationDateTime == null || HangingProtocolCreationDateTime.IsEmpty)
            {
                theValidationErrors.Add("HangingProtocolCreationDateTime has not been set");
            }
            
            // The sequence must hold one or more items. For example, a count of 0 fails, while
            // counts of 1 or more pass.
            if (HangingProtocolDefinitionSequence == null || HangingProtocolDefinitionSequence.Count < 1)
            {
                theValidationErrors.Add("HangingProtocolDefinitionSequence has not been set with at least one Item");
            }
            
            
            // A stored value of zero is not null, so whether it passes depends only on US.IsEmpty.
            if (NumberOfPriorsReferenced == null || NumberOfPriorsReferenced.IsEmpty)
            {
                theValidationErrors.Add("NumberOfPriorsReferenced has not been set");
            }
            
			// Only presence is checked. An empty list passes.
			if (HangingProtocolUserIdentificationCodeSequence == null)
			{
				theValidationErrors.Add("HangingProtocolUserIdentificationCodeSequence has not been set");                
			}

            return theValidationErrors.Count == 0;
        }
    }
}
