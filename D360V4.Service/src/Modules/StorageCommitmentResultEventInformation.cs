/*
 * Holds a transaction UID with two lists of ReferencedSOPItem entries, one under the
 * referenced-SOP tag and one under the failed-SOP tag. It is read from a Dataset or built from a
 * UID string and two lists. ToDataset validates first, throwing ModuleValidationException unless
 * the UID is set and at least one list is non-null, then writes the UID and one sequence element
 * per non-null list. A list absent from the dataset stays null, so on the way back out absence
 * stays distinct from an empty sequence.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Storage commitment result event information module 
    /// </summary>
    public class StorageCommitmentResultEventInformation
    {
        public UI _TransactionUID;
        private List<ReferencedSOPItem> _ReferencedSOPSequence;
        private List<ReferencedSOPItem> _FailedSOPSequence;

        public const string TAG_TransactionUID = "0008,1195";
        public const string TAG_ReferencedSOPSequence = "0008,1199";
        public const string TAG_FailedSOPSequence= "0008,1198";

        public UI TransactionUID
        {
            get { return _TransactionUID; }
            set { _TransactionUID = value; }
        }
        public List<ReferencedSOPItem> ReferencedSOPSequence
        {
            get { return _ReferencedSOPSequence; }
            set { _ReferencedSOPSequence = value; }
        }

        public List<ReferencedSOPItem> FailedSOPSequence
        {
            get { return _FailedSOPSequence; }
            set { _FailedSOPSequence = value; }
        }

        public StorageCommitmentResultEventInformation(Dataset theDataset)
        {
            ReadModuleAttributes(theDataset);
        }

        /// <summary>
        /// Both lists are stored by reference and either may be null, which leaves that sequence
        /// out of the output. Passing an empty list instead writes an element with zero items.
        /// </summary>
        public StorageCommitmentResultEventInformation(string theTransactionUID,
                                              List<ReferencedSOPItem> theReferencedSOPSequence,
                                              List<ReferencedSOPItem> theFailedSOPSequence)
        {
            _TransactionUID = new UI(theTransactionUID);
            _ReferencedSOPSequence = theReferencedSOPSequence;
            _FailedSOPSequence = theFailedSOPSequence;
        }

        #region Private methods
        private void ReadModuleAttributes(Dataset theDataset)
        {          
            // The UID is read first. The two sequences are then read the same way, each under its
            // own tag.
            _TransactionUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_TransactionUID));

            DataElement aDataElement = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedSOPSequence));
            if (aDataElement != null)
            {
                // The list is created only when the element exists, so a missing referenced
                // sequence leaves the property null rather than empty.
                _ReferencedSOPSequence = new List<ReferencedSOPItem>();
                foreach (SequenceItem anItem in aDataElement.ItemSequenceField)
                {
                    _ReferencedSOPSequence.Add(new ReferencedSOPItem(anItem.Dataset));
                }
            }

            aDataElement = theDataset.GetDataElement(new DataElementTag(TAG_FailedSOPSequence));
            if (aDataElement != null)
            {
                // The same rule applies to failures. For example, a dataset holding only a failed
                // sequence with two items gives a FailedSOPSequence with two entries and a null
                // ReferencedSOPSequence, and it still validates.
                _FailedSOPSequence = new List<ReferencedSOPItem>();
                foreach (SequenceItem anItem in aDataElement.ItemSequenceField)
                {
                    _FailedSOPSequence.Add(new ReferencedSOPItem(anItem.Dataset));
                }
            }
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            if (TransactionUID != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_TransactionUID), TransactionUID));
            }

            // Each list is written only when non-null, so the output mirrors what was read.
            // Sequences absent on input stay absent, and an empty list still produces an element.
            if (ReferencedSOPSequence != null)
            {
                List<SequenceItem> tmpReferencedSOPsequence = new List<SequenceItem>();
                foreach (ReferencedSOPItem aReferencedSOPItem in ReferencedSOPSequence)
                {
                    tmpReferencedSOPsequence.Add(new SequenceItem(aReferencedSOPItem.ToDataset()));
                }
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPSequence),tmpReferencedSOPsequence));
            }

            if (FailedSOPSequence != null)
            {
                List<SequenceItem> tmpFailedSOPsequence = new List<SequenceItem>();
                foreach (ReferencedSOPItem aFailedSOPItem in FailedSOPSequence)
                {
                    // Failed entries go through the same ReferencedSOPItem.ToDataset path as
                    // referenced entries; only the tag differs.
                    tmpFailedSOPsequence.Add(new SequenceItem(aFailedSOPItem.ToDataset()));
                }
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_FailedSOPSequence), tmpFailedSOPsequence));
            }
            return aDataset;
        }
        #endregion


        #region Public methods
        public Dataset ToDataset()
        {
            ValidateModule();

            return GetDatasetFromModuleAttributes();
        }

        public void ValidateModule()
        {
            List<string> theValidationErrors = null;
            if (ValidateModule(out theValidationErrors) == false)
            {
                throw new ModuleValidationException(theValidationErrors);
            }
        }

        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            if (TransactionUID == null || TransactionUID.IsEmpty)
            {
                theValidationErrors.Add("TransactionUID has not been set");
            }
            // Only both lists being null is an error; one null list, or two empty ones, passes. A
            // single message covers both lists.
            if (ReferencedSOPSequence == null && FailedSOPSequence == null)
            {
                theValidationErrors.Add("ReferencedSOPSequence and FailedSOPSequence has not been set");
            }

            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
