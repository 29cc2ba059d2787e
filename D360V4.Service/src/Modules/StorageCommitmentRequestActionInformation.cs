/*
 * Holds a transaction UID and a list of ReferencedSOPItem entries, read from a Dataset or built
 * from a UID string and a list. It is written back as the UID element plus a sequence element with
 * one item per entry. ToDataset calls ValidateModule first, which throws ModuleValidationException
 * if the UID is missing or empty or the list is null. That check lets the write step walk the list
 * without its own null test.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    public class StorageCommitmentRequestActionInformation
    {
        public UI _TransactionUID;
        private List<ReferencedSOPItem> _ReferencedSOPSequence;

        public const string TAG_TransactionUID = "0008,1195";
        public const string TAG_ReferencedSOPSequence = "0008,1199";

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
        public StorageCommitmentRequestActionInformation(Dataset theDataset)
        {
            ReadModuleAttributes(theDataset);
        }

        /// <summary>
        /// The list is stored by reference, so later changes the caller makes to it show up in
        /// ToDataset's output. The UID string is wrapped without a null test.
        /// </summary>
        public StorageCommitmentRequestActionInformation(string theTransactionUID, 
                                                  List<ReferencedSOPItem> theReferencedSOPSequence)
        {
            _TransactionUID = new UI(theTransactionUID);
            _ReferencedSOPSequence = theReferencedSOPSequence;
        }

        #region Private methods
        private void ReadModuleAttributes(Dataset theDataset)
        {
            // The list is created before reading. So a dataset without the sequence element gives
            // an empty, non-null list, which passes validation and is written back as an empty
            // sequence.
            _ReferencedSOPSequence = new List<ReferencedSOPItem>();

            _TransactionUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_TransactionUID));
             
            DataElement aDataElement = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedSOPSequence));
            if (aDataElement != null)
            {
                // Each sequence item's own dataset becomes one ReferencedSOPItem, in the same
                // order as the items.
                foreach (SequenceItem anItem in aDataElement.ItemSequenceField)
                {
                    _ReferencedSOPSequence.Add(new ReferencedSOPItem(anItem.Dataset));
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

            // Each entry is turned into its own dataset and wrapped as a SequenceItem. The
            // sequence element is added even when the list is empty: zero entries give an element
            // with zero items.
            List<SequenceItem> tmpReferencedSOPPsequence = new List<SequenceItem>();
            foreach (ReferencedSOPItem aReferencedSOPItem in ReferencedSOPSequence)
            {
                tmpReferencedSOPPsequence.Add(new SequenceItem(aReferencedSOPItem.ToDataset()));
            }
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPSequence), tmpReferencedSOPPsequence));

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

        /// <summary>
        /// Both problems are collected before returning, so a null UID and a null list give two
        /// messages.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            if (TransactionUID == null || TransactionUID.IsEmpty)
            {
                theValidationErrors.Add("TransactionUID has not been set");
            }
            if (ReferencedSOPSequence == null)
            {
                theValidationErrors.Add("ReferencedSOPSequence has not been set");
            }

            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
