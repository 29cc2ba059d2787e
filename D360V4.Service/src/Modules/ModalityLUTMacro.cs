/*
 * Models the modality LUT attributes of a dataset in one of two forms: a sequence of lookup-table
 * items, or a linear rescale given by intercept, slope and type. The nested
 * ModalityLUTSequenceItem reads and writes one table item with its descriptor, explanation, type
 * and data. The outer class reads the sequence by turning each item's Dataset into one of these,
 * then reads the three rescale values. ToDataset on both classes writes whatever is set without
 * running validation. ValidateModule separately checks that the outer class uses exactly one form,
 * and that an item has descriptor, type and data with a known type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Modality LUT Macro
    /// </summary>
    /// <remarks>
    /// Macro describing the modality LUT elements
    /// </remarks>
    public class ModalityLUTMacro
    {
        #region Enums
        /// <summary>
        /// Standard LUT Type values
        ///  RescaleType as defined in https://dicom.innolitics.com/ciods/ct-image/voi-lut/00281054
        /// </summary>
        public enum RescaleTypeStandardValues
        {
            OD,
            HU,
            US
        }

        /// <summary>
        /// One item of the modality LUT sequence. The parameterless constructor leaves every
        /// attribute null and the class has no setters, so only items read from a Dataset carry
        /// values.
        /// </summary>
        public class ModalityLUTSequenceItem
        {
            #region Enums
            /// <summary>
            /// Standard LUT Type values
            ///  ModalityLUTType as defined in https://dicom.innolitics.com/ciods/ct-image/modality-lut/00283004
            /// </summary>
            public enum ModalityLUTTypeValues
            {
                OD,
                HU,
                US
            }
            #endregion
            #region Constants    
            public const string TAG_LUTDescriptor = "0028,3002";
            public const string TAG_LUTExplanation = "0028,3003";
            public const string TAG_ModalityLUTType = "0028,3004";
            public const string TAG_LUTData = "0028,3006";
            #endregion        
            #region Public Properties    
            public US LUTDescriptor
            {
                get { return _LUTDescriptor; }
            }
            public LO LUTExplanation
            {
                get { return _LUTExplanation; }
            }
            public LO ModalityLUTType
            {
                get { return _ModalityLUTType; }
            }
            public US LUTData
            {
                get { return _LUTData; }
            }
            #endregion

            #region Private Variables

            private US _LUTDescriptor;
            private LO _LUTExplanation;
            private LO _ModalityLUTType;
            private US _LUTData;

            #endregion

            #region Constructors

            /// <summary>
            /// Constructor for a new Modality LUT Sequence Item
            /// </summary>
            public ModalityLUTSequenceItem()
            {
                // With all four null, ToDataset on a fresh item returns an empty Dataset, and
                // ValidateModule reports descriptor, type and data as not set while skipping the
                // type value check.
                _LUTDescriptor = null;
                _LUTExplanation = null;
                _ModalityLUTType = null;
                _LUTData = null;
            }

            /// <summary>
            ///  Constructor for a new Modality LUT Sequence Item to be read from Dataset
            /// </summary>
            /// <param name="theDataset">Dataset</param>
            public ModalityLUTSequenceItem(Dataset theDataset)
            {
                ReadModuleAttributesFromDataset(theDataset);
            }

            #endregion

            #region Private Methods

            private void ReadModuleAttributesFromDataset(Dataset theDataset)
            {
                // Descriptor and data are both read as US values, while LUTExplanation is optional
                // and is left out of every validation check.
                _LUTDescriptor = theDataset.GetDataElementUSValue(new DataElementTag(TAG_LUTDescriptor));
                _LUTExplanation = theDataset.GetDataElementLOValue(new DataElementTag(TAG_LUTExplanation));
                _ModalityLUTType = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ModalityLUTType));
                _LUTData = theDataset.GetDataElementUSValue(new DataElementTag(TAG_LUTData));
            }

            private Dataset GetDatasetFromModuleAttributes()
            {
                Dataset aDataset = new Dataset();
                // Each attribute is written only when non-null, so unset values are omitted rather
                // than written empty.
                if (LUTDescriptor != null)
                {
                    aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_LUTDescriptor), LUTDescriptor));
                }
                if (LUTExplanation != null)
                {
                    aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_LUTExplanation), LUTExplanation));
                }
                if (ModalityLUTType != null)
                {
                    aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ModalityLUTType), ModalityLUTType));
                }
                if (LUTData != null)
                {
                    aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_LUTData), LUTData));
                }

                return aDataset;
            }

            #endregion

            #region Public Interface
            /// <summary>
            /// Get the <see cref="Dataset"/> from the module
            /// </summary>
            /// <returns>The <see cref="Dataset"/></returns>
            public Dataset ToDataset()
            {
                // The item is serialized as it stands; the checks in ValidateModule apply only
                // when that method is called.
                return GetDatasetFromModuleAttributes();
            }


            /// <summary>
            /// Validates the module
            /// </summary>
            /// <exception cref="ModuleValidationException">Thrown if the module is not valid</exception>
            /// <remarks>If the module is not valid the exception's ValidationErrors property holds a list of descriptions of the validation failures.</remarks>
            public void ValidateModule()
            {
                List<String> aValidationErrors;
                if (!ValidateModule(out aValidationErrors)) { var ex = new ModuleValidationException(aValidationErrors); throw ex; }
            }

            /// <summary>
            /// Validate the module
            /// </summary>
            /// <param name="theValidationErrors">List of descriptions of validation failures</param>
            /// <returns>Result</returns>
            public Boolean ValidateModule(out List<String> theValidationErrors)
            {
                theValidationErrors = new List<String>();

                if (LUTDescriptor == null || LUTDescriptor.IsEmpty)
                {
                    theValidationErrors.Add("LUTDescriptor has not been set");
                }

                if (ModalityLUTType == null || ModalityLUTType.IsEmpty)
                {
                    theValidationErrors.Add("ModalityLUTType has not been set"); ;
                }

                if (LUTData == null || LUTData.IsEmpty)
                {
                    theValidationErrors.Add("LUTData has not been set");
                }

                // The text from ModalityLUTType.ToString() is matched against the enum member
                // names, and Enum.IsDefined with a string is case-sensitive, so "HU" passes while
                // "hu" fails. A null type skips this check because the earlier test already
                // reported it.
                if (ModalityLUTType != null && !Enum.IsDefined(typeof(ModalityLUTTypeValues), ModalityLUTType.ToString()))
                {
                    theValidationErrors.Add("ModalityLUTType invalid value");
                }
                return theValidationErrors.Count == 0;

            }
            #endregion
        }
        #endregion      

        #region Constants    
        public const string TAG_ModalityLUTSequence = "0028,3000";
        public const string TAG_RescaleIntercept = "0028,1052";
        public const string TAG_RescaleSlope = "0028,1053";
        public const string TAG_RescaleType = "0028,1054";
        #endregion        
        #region Public Properties    
        public List<ModalityLUTSequenceItem> ModalityLUTSequence
        {
            get { return _ModalityLUTSequence; }
        }

        public DS RescaleIntercept
        {
            get { return _RescaleIntercept; }
        }

        public DS RescaleSlope
        {
            get { return _RescaleSlope; }
        }

        public LO RescaleType
        {
            get { return _RescaleType; }
        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Initialised at the declaration so both constructors start with an empty list. Nothing in
        /// this class replaces the list, which lets the Count checks below run without a null test.
        /// </summary>
        private List<ModalityLUTSequenceItem> _ModalityLUTSequence = new List<ModalityLUTSequenceItem>();
        private DS _RescaleIntercept;
        private DS _RescaleSlope;
        private LO _RescaleType;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a new Modality LUT Macro
        /// </summary>
        public ModalityLUTMacro()
        {
            _RescaleIntercept = null;
            _RescaleSlope = null;
            _RescaleType = null;
        }

        /// <summary>
        ///  Constructor for a Modality LUT Macro to be read from Dataset
        /// </summary>
        /// <param name="theDataset">Dataset</param>
        public ModalityLUTMacro(Dataset theDataset)
        {
            // The field initializer has already created the empty list, so items read here are
            // appended to it.
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion

        #region Private Methods

        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Each sequence item's Dataset becomes one ModalityLUTSequenceItem, in item order;
            // when the call yields null the list stays empty.
            List<SequenceItem> aModalityLUTSequenceSequenceItemList = theDataset.GetDataElementSQValue(new DataElementTag(TAG_ModalityLUTSequence));
            if (aModalityLUTSequenceSequenceItemList != null)
            {
                foreach (SequenceItem aModalityLUTSequenceSequenceItem in aModalityLUTSequenceSequenceItemList)
                {
                    _ModalityLUTSequence.Add(new ModalityLUTSequenceItem(aModalityLUTSequenceSequenceItem.Dataset));
                }
            }
            // The rescale values are read whether or not a sequence was found. A Dataset holding
            // both forms therefore loads both, and only ValidateModule flags the conflict.
            _RescaleIntercept = theDataset.GetDataElementDSValue(new DataElementTag(TAG_RescaleIntercept));
            _RescaleSlope = theDataset.GetDataElementDSValue(new DataElementTag(TAG_RescaleSlope));
            _RescaleType = theDataset.GetDataElementLOValue(new DataElementTag(TAG_RescaleType));
        }

        /// <summary>
        /// Writes the modality LUT sequence when it has items, and the rescale intercept, slope and
        /// type, each only when set.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();
            // The sequence is written only when it has items, so an empty list produces no
            // sequence element. Each item is converted through its own ToDataset, which does not
            // validate.
            if (ModalityLUTSequence.Count > 0)
            {
                List<SequenceItem> aModalityLUTSequenceSequenceItemList = new List<SequenceItem>();
                foreach (ModalityLUTSequenceItem aModalityLUTSequenceItem in ModalityLUTSequence)
                {
                    aModalityLUTSequenceSequenceItemList.Add(new SequenceItem(aModalityLUTSequenceItem.ToDataset()));
                }
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ModalityLUTSequence), aModalityLUTSequenceSequenceItemList));
            }
            if (RescaleIntercept != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RescaleIntercept), RescaleIntercept));
            }
            if (RescaleSlope != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RescaleSlope), RescaleSlope));
            }
            if (RescaleType != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RescaleType), RescaleType));
            }
     
            return aDataset;
        }

        #endregion

        #region Public Interface
        /// <summary>
        /// Get the <see cref="Dataset"/> from the module
        /// </summary>
        /// <returns>The <see cref="Dataset"/></returns>
        public Dataset ToDataset()
        {
            // Returns the attributes as they stand without calling ValidateModule, so a macro
            // holding both forms, or neither, is written unchanged. A fresh macro gives an empty
            // Dataset.
            return GetDatasetFromModuleAttributes();
        }


        /// <summary>
        /// Validates the module
        /// </summary>
        /// <exception cref="ModuleValidationException">Thrown if the module is not valid</exception>
        /// <remarks>If the module is not valid the exception's ValidationErrors property holds a list of descriptions of the validation failures.</remarks>
        public void ValidateModule()
        {
            List<String> aValidationErrors;
            if (!ValidateModule(out aValidationErrors)) { var ex = new ModuleValidationException(aValidationErrors); throw ex; }
        }

        /// <summary>
        /// Checks which of the two forms is in use. One item with no intercept passes. No items
        /// with intercept, slope and type passes. No items and nothing set gives one error. One
        /// item plus intercept, slope and type gives one error. Two items plus all three rescale
        /// values hits only the more-than-one rule, because the conflict check matches a count of
        /// exactly one.
        /// </summary>
        public Boolean ValidateModule(out List<String> theValidationErrors)
        {
            theValidationErrors = new List<String>();

            /*
             * The Modality LUT module either contains the Modality LUT Sequence (0028,3000), 
             * or with the Rescale Intercept (0028,1052) and Rescale Slope (0028,1053) and Rescale Type (0028,1054) 
             * as the linear equation parameters.
            */
            if (ModalityLUTSequence.Count == 1 && RescaleIntercept != null)
            {
                theValidationErrors.Add("ModalityLUTSequence shell not be present if RescaleIntercept is present");
            }

            if (RescaleIntercept == null && ModalityLUTSequence.Count == 0)
            {
                theValidationErrors.Add("RescaleIntercept must be set if ModalityLUTSequence is not present");
            }

            // Slope and type are demanded only once an intercept exists, so a slope or type set
            // without an intercept is not reported.
            if (RescaleSlope == null && RescaleIntercept != null)
            {
                theValidationErrors.Add("RescaleSlope must be set if RescaleIntercept is present");
            }

            if (RescaleType == null && RescaleIntercept != null)
            {
                theValidationErrors.Add("RescaleType must be set if RescaleIntercept is present");
            }

            // This rule fires for any count above one, regardless of the rescale values.
            if (ModalityLUTSequence.Count > 1)
            {
                theValidationErrors.Add("ModalityLUTSequence shall contains only a single item");
            }

            return theValidationErrors.Count == 0;

        }
        #endregion

    }
}
