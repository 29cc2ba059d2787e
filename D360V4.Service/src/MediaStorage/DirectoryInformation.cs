using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.MediaStorage
{
    /// <summary>
    /// Represents the Directory Information Module
    /// </summary>
    public class DirectoryInformation
    {
        #region Public Constants

        /// <summary>
        /// DICOMDIR module attribute tags
        /// </summary>
        public const string TAG_OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity = "0004,1200";
        /// <summary>
        /// DICOMDIR module attribute tags
        /// </summary>
        public const string TAG_OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity = "0004,1202";
        /// <summary>
        /// DICOMDIR module attribute tags
        /// </summary>
        public const string TAG_FilesetConsistencyFlag = "0004,1212";
        /// <summary>
        /// DICOMDIR module attribute tags
        /// </summary>
        public const string TAG_DirectoryRecordSequence = "0004,1220";

        #endregion
        #region FilesetConsistencyFlags enum

        /// <summary>
        /// The possible FilesetConsistencyFlag status values
        /// </summary>
        public enum FilesetConsistencyFlags : int
        {
            /// <summary>
            /// No known inconsistencies
            /// </summary>
            NO_KNOWN_INCONSISTENCIES = 0x0000,
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity private field 
        /// </summary>
        private UL _OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity;

        /// <summary>
        /// OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity private field 
        /// </summary>
        private UL _OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity;

        /// <summary>
        /// FilesetConsistencyFlag private field 
        /// </summary>
        private US _FilesetConsistencyFlag;

        /// <summary>
        /// DirectoryRecordSequence private field
        /// </summary>
        private List<D360V4.Service.MediaStorage.DirectoryRecordItem> _DirectoryRecordSequence;

        #endregion
        #region Properties
        /// <summary>
        /// OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntityValue public readonly property
        /// </summary>
        public UL OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity
        {
            get { return _OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity; }
        }
        /// <summary>
        /// OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntityValue public readonly property
        /// </summary>
        public UL OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity
        {
            get { return _OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity; }
        }
        /// <summary>
        /// FilesetConsistencyFlagValue public readonly property
        /// </summary>
        public US FilesetConsistencyFlag
        {
            get { return _FilesetConsistencyFlag; }
        }
        /// <summary>
        /// DirectoryRecordSequenceValue public readonly property
        /// </summary>
        public List<D360V4.Service.MediaStorage.DirectoryRecordItem> DirectoryRecordSequence
        {
            get { return _DirectoryRecordSequence; }
        }

        #endregion Properties
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the Directory Information Module <see cref="DirectoryInformation"/> class.
        /// </summary>
        public DirectoryInformation()
        {
            _OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity = null;
            _OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity = null;
            _FilesetConsistencyFlag = null;
        }

        /// <summary>
        ///  Initializes a new instance of the Directory Information Module <see cref="DirectoryInformation"/> class.
        /// </summary>        
        public DirectoryInformation(Dataset theDataset)
        {
            // The constructor leaves the directory record sequence null when the dataset has no
            // 0004,1220 element, and validation then reports it as required.
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        ///  Read all the Directory Information Module Attributes from a Dataset
        /// </summary>
        /// <param name="theDataset">The Dataset to read from</param>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {            
            // Each value read here may come back null when its tag is absent, and validation
            // reports that rather than the read failing.
            _OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity = theDataset.GetDataElementULValue(new DataElementTag(TAG_OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity));
            _OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity = theDataset.GetDataElementULValue(new DataElementTag(TAG_OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity));
            _FilesetConsistencyFlag = theDataset.GetDataElementUSValue(new DataElementTag(TAG_FilesetConsistencyFlag));

            DataElement directoryRecordSequenceElement = theDataset.GetDataElement(new DataElementTag(TAG_DirectoryRecordSequence));

            // A present but empty sequence element gives an empty list, which counts as set,
            // whereas a missing element leaves the list null.
            if (directoryRecordSequenceElement != null)
            {
                _DirectoryRecordSequence = new List<DirectoryRecordItem>();
                foreach (SequenceItem si in directoryRecordSequenceElement.ItemSequenceField)
                {
                    // Items keep the order of the source sequence, and the writer relies on that
                    // order to link parents, children and siblings.
                    _DirectoryRecordSequence.Add(new D360V4.Service.MediaStorage.DirectoryRecordItem(si.Dataset));
                }
            }

        }

        /// <summary>
        ///  Builds a Dataset from all the Directory Information Module Attributes
        /// </summary>
        /// <returns>The Dataset with all the Attributes</returns> 
        private Dataset GetDatasetFromModuleAttributes()
        {
            // Null attributes are left out of the dataset rather than written empty, so this only
            // produces a complete module after validation has passed.
            Dataset theDataset = new Dataset();

            if (OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity != null)
            {
                theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity), OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity));
            }

            if (OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity != null)
            {
                theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity), OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity));
            }

            if (FilesetConsistencyFlag != null)
            {
                theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_FilesetConsistencyFlag), FilesetConsistencyFlag));
            }

            // Each record item is converted through its own ToDataset, so a failure in any item
            // stops the whole module conversion.
            if (DirectoryRecordSequence != null)
            {
                List<SequenceItem> sl = new List<SequenceItem>();
                foreach (D360V4.Service.MediaStorage.DirectoryRecordItem si in DirectoryRecordSequence)
                {
                    sl.Add(new SequenceItem(si.ToDataset()));
                }
                theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DirectoryRecordSequence), sl));
            }

            return theDataset;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///  Converts DirectoryInformation Module to a Dataset
        /// </summary>
        /// <returns>The Dataset representing all the attributes</returns>
        public Dataset ToDataset()
        {
            // Validation runs first, so a module with missing or wrongly sized attributes throws
            // ModuleValidationException instead of producing a partial dataset.
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }
        /// <summary>
        /// Validates the module, excepting an exception if it's not valid
        /// </summary>
        public void ValidateModule()
        {
            // The overload below fills the error list, and the list is passed whole into the
            // exception so callers see every problem at once.
            List<string> tmpValidationErrors = null;
            if (!ValidateModule(out tmpValidationErrors))
            {
                throw new ModuleValidationException(tmpValidationErrors);
            }
        }

        /// <summary>
        ///  Validates the module out <see cref="List&lt; string &gt;"/> the validation errors.
        /// </summary>
        /// <param name="theValidationErrors">The validation errors.</param>     
        /// <returns>Returns true if the module is valid otherwise false</returns> 
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            // All checks run and append to the list without stopping early, so one call reports
            // every error.
            theValidationErrors = new List<string>();

            #region Verify Attributes Existence

            if (OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity == null || OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity.IsEmpty)
            {
                theValidationErrors.Add("OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity has not been set");
            }

            if (OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity == null || OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity.IsEmpty)
            {
                theValidationErrors.Add("OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity has not been set");
            }

            if (FilesetConsistencyFlag == null || FilesetConsistencyFlag.IsEmpty)
            {
                theValidationErrors.Add("FilesetConsistencyFlag has not been set");
            }

            if (DirectoryRecordSequence == null)
            {
                theValidationErrors.Add("DirectoryRecordSequence is required");
            }

            #endregion

            #region Verify Attributes Value/VMs

            // The multiplicity checks skip null values because existence has already been reported
            // above, which avoids a null dereference and a duplicate message.
            if (OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity != null)
            {
                if (OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity.VM != 1)
                {
                    theValidationErrors.Add("OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity value multiplicity shall be equal to 1");
                }
            }

            if (OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity != null)
            {
                if (OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity.VM != 1)
                {
                    theValidationErrors.Add("OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity value multiplicity shall be equal to 1");
                }
            }

            if (FilesetConsistencyFlag != null)
            {
                if (FilesetConsistencyFlag.VM != 1)
                {
                    theValidationErrors.Add("FilesetConsistencyFlag value multiplicity shall be equal to 1");
                }
            }

            if (FilesetConsistencyFlag != null)
            {
                // Only values listed in FilesetConsistencyFlags pass, so with the single member
                // any flag other than 0 is rejected.
                if (!System.Enum.IsDefined(typeof(FilesetConsistencyFlags), (int)FilesetConsistencyFlag.ToUShort())) 
                {
                     theValidationErrors.Add("FilesetConsistencyFlag invalid value");
                }
            }
            #endregion Verify        

            // An empty error list is the only condition for the module being valid.
            return (theValidationErrors.Count == 0);
        }
        #endregion Public Methods
    }
}
