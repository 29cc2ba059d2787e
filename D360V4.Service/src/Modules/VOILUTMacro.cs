/*
 * Models the VOI LUT attributes and converts them to and from a Dataset: a list of lookup table
 * items, window center and width, their explanation and the VOI LUT function. The nested
 * VOILUTSequenceItem does the same for one table's descriptor, explanation and data, and is used
 * for each entry of the sequence when reading and when writing. Neither class validates inside
 * ToDataset; callers run ValidateModule for that. The macro's validation requires either that the
 * sequence has items or that window center and width are present, and that the function holds a
 * single value.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    #region Macro definition

    #region VOILUTSequenceItem
    public class VOILUTMacro
    {
        /// <summary>
        /// Holds one lookup table entry. The macro builds one per sequence item and writes each
        /// back through ToDataset.
        /// </summary>
        public class VOILUTSequenceItem
        {
            public const string TAG_LUTDescriptor = "0028,3002";
            public const string TAG_LUTExplanation = "0028,3003";
            public const string TAG_LUTData = "0028,3006";

            /// <summary>
            /// Descriptor and data are both US values. Null means the element was absent, and it is
            /// then omitted on output.
            /// </summary>
            private D360V4.Core.Data.VR.US _LUTDescriptor;
            private D360V4.Core.Data.VR.LO _LUTExplanation;
            private D360V4.Core.Data.VR.US _LUTData;

            // -----------------------------------------------------
            public D360V4.Core.Data.VR.US LUTDescriptor
            {
                get { return _LUTDescriptor; }
            }

            // -----------------------------------------------------
            public D360V4.Core.Data.VR.LO LUTExplanation
            {
                get { return _LUTExplanation; }
            }

            // -----------------------------------------------------
            public D360V4.Core.Data.VR.US LUTData
            {
                get { return _LUTData; }
            }

            // -----------------------------------------------------
            public VOILUTSequenceItem()
            {
                // All three values are created empty rather than null. ToDataset then writes all
                // three elements, and validation of descriptor and data rests on IsEmpty.
                _LUTDescriptor = new D360V4.Core.Data.VR.US();
                _LUTExplanation = new D360V4.Core.Data.VR.LO();
                _LUTData = new D360V4.Core.Data.VR.US();
            }

            // -----------------------------------------------------
            public VOILUTSequenceItem(D360V4.Core.Data.Dataset theDataset)
            {
                // Each field gets whatever the dataset getter returns for its tag.
                ReadModuleAttributesFromDataset(theDataset);
            }

            // -----------------------------------------------------
            private void ReadModuleAttributesFromDataset(D360V4.Core.Data.Dataset theDataset)
            {
                _LUTDescriptor = theDataset.GetDataElementUSValue(new DataElementTag(TAG_LUTDescriptor));
                _LUTExplanation = theDataset.GetDataElementLOValue(new DataElementTag(TAG_LUTExplanation));
                _LUTData = theDataset.GetDataElementUSValue(new DataElementTag(TAG_LUTData));
            }

            // -----------------------------------------------------
            private D360V4.Core.Data.Dataset GetDatasetFromModuleAttributes()
            {
                // Each non-null value becomes one element, in the order descriptor, explanation,
                // data.
                D360V4.Core.Data.Dataset attributeDs = new Dataset();

                if (LUTDescriptor != null)
                {
                    attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_LUTDescriptor), LUTDescriptor));
                }
                if (LUTExplanation != null)
                {
                    attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_LUTExplanation), LUTExplanation));
                }
                if (LUTData != null)
                {
                    attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_LUTData), LUTData));
                }
                return attributeDs;
            }

            // -----------------------------------------------------
            public D360V4.Core.Data.Dataset ToDataset()
            {
                // No validation runs here, so an item without a descriptor is still written.
                return GetDatasetFromModuleAttributes();
            }

            // -----------------------------------------------------
            public void ValidateModule()
            {
                System.Collections.Generic.List<string> validationErrors = null;

                if (!ValidateModule(out validationErrors))
                    throw new ModuleValidationException(validationErrors);
            }

            // -----------------------------------------------------
            public bool ValidateModule(out System.Collections.Generic.List<string> theValidationErrors)
            {
                // Descriptor and data are mandatory, and a null or empty value adds one message
                // each. The explanation is not checked.
                theValidationErrors = new System.Collections.Generic.List<string>();
                // Type 1 (mandatory) Data Elements
                if (LUTDescriptor == null || LUTDescriptor.IsEmpty)
                    theValidationErrors.Add("LUTDescriptor has not been set");
                // Type 1 (mandatory) Data Elements
                if (LUTData == null || LUTData.IsEmpty)
                    theValidationErrors.Add("LUTData has not been set");
                return theValidationErrors.Count == 0;
            }
        }
        #endregion

        /// <summary>
        /// (0028,3010)Voilut Sequence
        /// </summary>
        public const string TAG_VOILUTSequence = "0028,3010";
        /// <summary>
        /// (0028,1050)Window Center
        /// </summary>
        public const string TAG_WindowCenter = "0028,1050";
        /// <summary>
        /// (0028,1051)Window Width
        /// </summary>
        public const string TAG_WindowWidth = "0028,1051";
        /// <summary>
        /// (0028,1055)Window Center And Width Explanation
        /// </summary>
        public const string TAG_WindowCenterAndWidthExplanation = "0028,1055";
        /// <summary>
        /// (0028,1056)Voilut Function
        /// </summary>
        public const string TAG_VOILUTFunction = "0028,1056";

        private D360V4.Core.Data.VR.DS _WindowCenter;
        private D360V4.Core.Data.VR.DS _WindowWidth;
        private D360V4.Core.Data.VR.LO _WindowCenterAndWidthExplanation;
        private D360V4.Core.Data.VR.CS _VOILUTFunction;

        /// <summary>
        /// This list is created at declaration, so neither constructor leaves it null, and the
        /// dataset constructor only appends to it.
        /// </summary>
        private System.Collections.Generic.List<VOILUTSequenceItem> _VOILUTSequence = new System.Collections.Generic.List<VOILUTSequenceItem>();

        /// <summary>
        /// Text values for the VOI LUT function. ValidateModule checks only the function's value
        /// count, not these names.
        /// </summary>
        public const string VOILUTFUNCTION_LINEAR = "LINEAR";
        public const string VOILUTFUNCTION_SIGMOID = "SIGMOID";

        // -----------------------------------------------------
        public System.Collections.Generic.List<VOILUTSequenceItem> VOILUTSequence
        {
            get { return _VOILUTSequence; }
        }

        // -----------------------------------------------------
        public D360V4.Core.Data.VR.DS WindowCenter
        {
            get { return _WindowCenter; }
        }

        // -----------------------------------------------------
        public D360V4.Core.Data.VR.DS WindowWidth
        {
            get { return _WindowWidth; }
        }

        // -----------------------------------------------------
        public D360V4.Core.Data.VR.LO WindowCenterAndWidthExplanation
        {
            get { return _WindowCenterAndWidthExplanation; }
        }

        // -----------------------------------------------------
        public D360V4.Core.Data.VR.CS VOILUTFunction
        {
            get { return _VOILUTFunction; }
        }

        // -----------------------------------------------------
        public VOILUTMacro()
        {
            // These values are empty but non-null. ToDataset writes all four elements, and the
            // null tests in ValidateModule treat window center and width as present even though
            // they hold no value.
            _WindowCenter = new D360V4.Core.Data.VR.DS();
            _WindowWidth = new D360V4.Core.Data.VR.DS();
            _WindowCenterAndWidthExplanation = new D360V4.Core.Data.VR.LO();
            _VOILUTFunction = new D360V4.Core.Data.VR.CS();
        }
        // -----------------------------------------------------
        public VOILUTMacro(D360V4.Core.Data.Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        // -----------------------------------------------------
        private void ReadModuleAttributesFromDataset(D360V4.Core.Data.Dataset theDataset)
        {
            // A null result, meaning there is no sequence element, leaves the list empty.
            System.Collections.Generic.List<SequenceItem> items = theDataset.GetDataElementSQValue(new DataElementTag(TAG_VOILUTSequence));
            if (items != null)
            {
                foreach (SequenceItem item in items)
                {
                    // Each item's nested dataset becomes one VOILUTSequenceItem, in sequence
                    // order.
                    _VOILUTSequence.Add(new VOILUTSequenceItem(item.Dataset));
                } 
            }
            // Scalar attributes are read after the sequence, and each field takes the getter's
            // result for its tag.
            _WindowCenter = theDataset.GetDataElementDSValue(new DataElementTag(TAG_WindowCenter));
            _WindowWidth = theDataset.GetDataElementDSValue(new DataElementTag(TAG_WindowWidth));
            _WindowCenterAndWidthExplanation = theDataset.GetDataElementLOValue(new DataElementTag(TAG_WindowCenterAndWidthExplanation));
            _VOILUTFunction = theDataset.GetDataElementCSValue(new DataElementTag(TAG_VOILUTFunction));
        }

        // -----------------------------------------------------
        private D360V4.Core.Data.Dataset GetDatasetFromModuleAttributes()
        {
            // The lookup table sequence is written only when it has items, as it is read.
            D360V4.Core.Data.Dataset attributeDs = new Dataset();

            if (VOILUTSequence.Count > 0)
            {
                // Each entry is converted through its own ToDataset and wrapped as a SequenceItem.
                System.Collections.Generic.List<SequenceItem> items = new System.Collections.Generic.List<SequenceItem>();
                foreach (VOILUTSequenceItem item in VOILUTSequence)
                {
                    items.Add(new SequenceItem(item.ToDataset()));
                }
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_VOILUTSequence), items));
            }

            // Conditional data elements
            if (WindowCenter != null)
            {
                // Null fields are skipped. A macro read from a dataset holding only a lookup table
                // writes the sequence plus only those scalars whose getters returned non-null.
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_WindowCenter), WindowCenter));
            }
            if (WindowWidth != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_WindowWidth), WindowWidth));
            }
            if (WindowCenterAndWidthExplanation != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_WindowCenterAndWidthExplanation), WindowCenterAndWidthExplanation));
            }
            if (VOILUTFunction != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_VOILUTFunction), VOILUTFunction));
            }
            return attributeDs;
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.Dataset ToDataset()
        {
            // Returns the attribute dataset without running ValidateModule.
            return GetDatasetFromModuleAttributes();
        }

        // -----------------------------------------------------
        public void ValidateModule()
        {
            System.Collections.Generic.List<string> validationErrors = null;

            // Throws ModuleValidationException carrying all collected messages.
            if (!ValidateModule(out validationErrors))
                throw new ModuleValidationException(validationErrors);
        }

        // -----------------------------------------------------
        public bool ValidateModule(out System.Collections.Generic.List<string> theValidationErrors)
        {
            // Worked case: with an empty sequence and null window center and width, the checks
            // below add three messages, two of them for the missing center. With one or more
            // sequence items, none of those three fire, whatever the window values are.
            theValidationErrors = new System.Collections.Generic.List<string>();

            // Conditional data elements
            if (VOILUTSequence.Count == 0 && WindowCenter == null)
                theValidationErrors.Add("VOILUTSequence must be set if WindowCenter is not present");
            if (WindowCenter == null && VOILUTSequence.Count == 0)
                theValidationErrors.Add("WindowCenter must be set if VOILUTSequence is not present");
            if (WindowWidth == null && VOILUTSequence.Count == 0)
                theValidationErrors.Add("WindowWidth must be set if VOILUTSequence is not present");
            // The function may be absent, but if present it must hold exactly one value; two
            // values add one message.
            if (VOILUTFunction != null && VOILUTFunction.VM != 1)
                theValidationErrors.Add("VOILUTFunction value multiplicity shall be equal to 1");
            // True only when no conditional or multiplicity check added a message.
            return theValidationErrors.Count == 0;
        }
    }
    #endregion
}
