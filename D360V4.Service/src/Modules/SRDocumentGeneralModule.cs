/*
 * Holds the general attributes of a structured report document and converts them to and from a
 * Dataset: instance number, completion and verification flags, content date and time, verification
 * date-time, a concept name code sequence and a content sequence. One constructor takes explicit
 * values and leaves verification date-time and content sequence null. The other reads every
 * attribute from a dataset and turns each sequence item into a CodeItem or ContentItem. ToDataset
 * validates first, so a missing mandatory attribute raises ModuleValidationException and no
 * dataset is built. Otherwise each non-null field becomes one data element, and the two lists are
 * written back as sequences of item datasets.
 */
using D360V4.Core.Data;

namespace D360V4.Service.Modules
{
    #region Module definition
    public class SRDocumentGeneralModule
    {
        /// <summary>
        /// (0020,0013)Instance Number.
        /// </summary>
        public const string TAG_InstanceNumber = "0020,0013";
        /// <summary>
        /// (0040,A491)Completion Flag.
        /// </summary>
        public const string TAG_CompletionFlag = "0040,A491";
        /// <summary>
        /// (0040,A493)Verification Flag.
        /// </summary>
        public const string TAG_VerificationFlag = "0040,A493";
        /// <summary>
        /// (0008,0023)Content Date.
        /// </summary>
        public const string TAG_ContentDate = "0008,0023";
        /// <summary>
        /// (0008,0033)Content Time.
        /// </summary>
        public const string TAG_ContentTime = "0008,0033";
        /// <summary>
        /// (0040,A030)Verification DateTime.
        /// </summary>
        public const string TAG_VerificationDateTime = "0040,A030";
        /// <summary>
        /// (0040,A043)Concept Name Code Sequence.
        /// </summary>
        public const string TAG_ConceptNameCodeSequence = "0040,A043";
        /// <summary>
        /// (0040,A730)Content Sequence.
        /// </summary>
        public const string TAG_ContentSequence = "0040,A730";

        /// <summary>
        /// Each scalar field uses null for an absent attribute. GetDatasetFromModuleAttributes
        /// omits null fields, and ValidateModule reports the mandatory ones.
        /// </summary>
        private D360V4.Core.Data.VR.IS _InstanceNumber;
        private D360V4.Core.Data.VR.CS _CompletionFlag;
        private D360V4.Core.Data.VR.CS _VerificationFlag;
        private D360V4.Core.Data.VR.DA _ContentDate;
        private D360V4.Core.Data.VR.TM _ContentTime;
        private D360V4.Core.Data.VR.DT _VerificationDateTime;
        /// <summary>
        /// This is null when the sequence is absent. A sequence that is present but has no items
        /// gives an empty list, which validation rejects because exactly one item is required.
        /// </summary>
        private System.Collections.Generic.List<CodeItem> _ConceptNameCodeSequence;
        /// <summary>
        /// Only the dataset constructor fills this. The value constructor leaves it null, so
        /// ToDataset then writes no content sequence.
        /// </summary>
        private System.Collections.Generic.List<ContentItem> _ContentSequence;
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.IS InstanceNumber
        {
            get { return _InstanceNumber; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.CS CompletionFlag
        {
            get { return _CompletionFlag; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.CS VerificationFlag
        {
            get { return _VerificationFlag; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.DA ContentDate
        {

            get { return _ContentDate; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.TM ContentTime
        {
            get { return _ContentTime; }
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.VR.DT VerificationDateTime
        {
            get { return _VerificationDateTime; }
        }
        // -----------------------------------------------------
        public System.Collections.Generic.List<CodeItem> ConceptNameCodeSequence
        {
            get { return _ConceptNameCodeSequence; }
        }
        // -----------------------------------------------------
        public System.Collections.Generic.List<ContentItem> ContentSequence
        {
            get { return _ContentSequence; }
        }
        // -----------------------------------------------------
        public SRDocumentGeneralModule(string theInstanceNumber, string theCompletionFlag, string theVerificationFlag, System.DateTime theContentDate, System.TimeSpan theContentTime, System.Collections.Generic.List<CodeItem> theConceptNameCodeSequence)
        {
            // A null string gives a null field, which ValidateModule reports as not set. A
            // non-null string is wrapped as given, with no format check here.
            _InstanceNumber = (theInstanceNumber == null) ? null : new D360V4.Core.Data.VR.IS(theInstanceNumber);
            _CompletionFlag = (theCompletionFlag == null) ? null : new D360V4.Core.Data.VR.CS(theCompletionFlag);
            _VerificationFlag = (theVerificationFlag == null) ? null : new D360V4.Core.Data.VR.CS(theVerificationFlag);
            // Date and time are always wrapped, so neither is null after this constructor.
            _ContentDate = new D360V4.Core.Data.VR.DA(theContentDate);
            _ContentTime = new D360V4.Core.Data.VR.TM(theContentTime);
            _VerificationDateTime = null;
            // The caller's list is stored by reference, not copied, so later changes the caller
            // makes to it show up in ToDataset and in validation.
            _ConceptNameCodeSequence = theConceptNameCodeSequence;
            _ContentSequence = null;
        }
        // -----------------------------------------------------
        public SRDocumentGeneralModule(D360V4.Core.Data.Dataset theDataset)
        {
            // Every field, including both lists, comes from the dataset, and whatever the getters
            // return for a tag is stored unchanged.
            ReadModuleAttributesFromDataset(theDataset);
        }
        // -----------------------------------------------------
        private void ReadModuleAttributesFromDataset(D360V4.Core.Data.Dataset theDataset)
        {
            _InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_InstanceNumber));
            _CompletionFlag = theDataset.GetDataElementCSValue(new DataElementTag(TAG_CompletionFlag));
            _VerificationFlag = theDataset.GetDataElementCSValue(new DataElementTag(TAG_VerificationFlag));
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
            _VerificationDateTime = theDataset.GetDataElementDTValue(new DataElementTag(TAG_VerificationDateTime));
            // One local holds each sequence element in turn. A null result leaves the matching
            // list field null rather than empty.
            DataElement elem;
            elem = theDataset.GetDataElement(new DataElementTag(TAG_ConceptNameCodeSequence));
            if (elem != null)
            {
                _ConceptNameCodeSequence = new System.Collections.Generic.List<CodeItem>();
                // Each item's nested dataset becomes one CodeItem, keeping the order of the
                // sequence.
                foreach (D360V4.Core.Data.SequenceItem item in elem.ItemSequenceField)
                {
                    _ConceptNameCodeSequence.Add(new CodeItem(item.Dataset));
                }
            }
            elem = theDataset.GetDataElement(new DataElementTag(TAG_ContentSequence));
            if (elem != null)
            {
                 _ContentSequence = new System.Collections.Generic.List<ContentItem>();
                foreach (D360V4.Core.Data.SequenceItem item in elem.ItemSequenceField)
                {
                    // The content sequence follows the same pattern: one ContentItem per item, in
                    // order.
                    _ContentSequence.Add( new ContentItem(item.Dataset));
                }
            }
        }
        // -----------------------------------------------------
        private D360V4.Core.Data.Dataset GetDatasetFromModuleAttributes()
        {
            // Elements are added in field order and only for non-null fields. For example, a
            // module read from a dataset without VerificationDateTime writes it back without that
            // element.
            D360V4.Core.Data.Dataset attributeDs = new Dataset();

            if (InstanceNumber != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_InstanceNumber), InstanceNumber));
            }
            if (CompletionFlag != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_CompletionFlag), CompletionFlag));
            }
            if (VerificationFlag != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_VerificationFlag), VerificationFlag));
            }
            if (ContentDate != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }
            if (ContentTime != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
            }
            if (VerificationDateTime != null)
            {
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_VerificationDateTime), VerificationDateTime));
            }
            if (ConceptNameCodeSequence != null)
            {
                // When reached through ToDataset this list always holds exactly one item, because
                // validation runs first. Each CodeItem is turned back into a dataset and wrapped
                // as a SequenceItem.
                System.Collections.Generic.List<D360V4.Core.Data.SequenceItem> items = new System.Collections.Generic.List<SequenceItem>();
                foreach (CodeItem item in ConceptNameCodeSequence)
                {
                    items.Add(new SequenceItem(item.ToDataset()));
                }
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_ConceptNameCodeSequence), items));
            }
            if (ContentSequence != null)
            {
                System.Collections.Generic.List<D360V4.Core.Data.SequenceItem> items = new System.Collections.Generic.List<SequenceItem>();
                foreach (ContentItem item in ContentSequence)
                {
                    // Content items are written through their own ToDataset, so any nested content
                    // follows each ContentItem's conversion.
                    items.Add(new SequenceItem(item.ToDataset()));
                }
                attributeDs.AddDataElement(new DataElement(new DataElementTag(TAG_ContentSequence), items));
            }
            return attributeDs;
        }
        // -----------------------------------------------------
        public D360V4.Core.Data.Dataset ToDataset()
        {
            // A failed check throws ModuleValidationException listing every problem, so callers
            // get either a complete dataset or none.
            ValidateModule();

            return GetDatasetFromModuleAttributes();
        }
        // -----------------------------------------------------
        public void ValidateModule()
        {
            System.Collections.Generic.List<string> validationErrors = null;

            // The exception carries the whole message list, not only the first failure.
            if (!ValidateModule(out validationErrors))
                throw new ModuleValidationException(validationErrors);
        }
        // -----------------------------------------------------
        public bool ValidateModule(out System.Collections.Generic.List<string> theValidationErrors)
        {
            // Five scalar attributes must be non-null and non-empty, and the concept name list
            // must hold exactly one item. VerificationDateTime and ContentSequence are not
            // checked. The verification flag's ToString text, with spaces turned into underscores,
            // must match an enum member name exactly. So VERIFIED passes, while Verified is
            // reported as an invalid value.
            theValidationErrors = new System.Collections.Generic.List<string>();
            // Type 1 (mandatory) Data Elements
            if (InstanceNumber == null || InstanceNumber.IsEmpty)
                theValidationErrors.Add("InstanceNumber has not been set");
            // Type 1 (mandatory) Data Elements
            if (CompletionFlag == null || CompletionFlag.IsEmpty)
                theValidationErrors.Add("CompletionFlag has not been set");
            // Type 1 (mandatory) Data Elements
            if (VerificationFlag == null || VerificationFlag.IsEmpty)
                theValidationErrors.Add("VerificationFlag has not been set");
            // Type 1 (mandatory) Data Elements
            if (ContentDate == null || ContentDate.IsEmpty)
                theValidationErrors.Add("ContentDate has not been set");
            // Type 1 (mandatory) Data Elements
            if (ContentTime == null || ContentTime.IsEmpty)
                theValidationErrors.Add("ContentTime has not been set");
            // Type 1 (mandatory) Data Elements
            if (ConceptNameCodeSequence == null || ConceptNameCodeSequence.Count != 1)
                theValidationErrors.Add("ConceptNameCodeSequence has not been set with a single Item");
            // Validate enum property values
            if (VerificationFlag != null && !System.Enum.IsDefined(typeof(VerificationFlags), VerificationFlag.ToString().Replace(" ", "_")))
                theValidationErrors.Add("VerificationFlag invalid value");
            // Every check runs even after a failure. A module whose fields are all null yields six
            // "not set" messages, and the enum check is skipped because the flag is null.
            return theValidationErrors.Count == 0;
        }
        // -----------------------------------------------------
        public enum VerificationFlags
        {
            /// <summary>
            /// UNVERIFIED.
            /// </summary>
            UNVERIFIED,
            /// <summary>
            /// VERIFIED.
            /// </summary>
            VERIFIED,
        }
    }
    #endregion
}
