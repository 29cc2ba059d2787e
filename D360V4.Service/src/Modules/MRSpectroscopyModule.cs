using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class MRImageAndSpectroscopyInstanceMacro
    {
        public const string TAG_ReferencedImageEvidenceSequence = "0008,9092";
        
        private List<ReferencedImageEvidenceItem> _ReferencedImageEvidenceSequence;

        public List<ReferencedImageEvidenceItem> ReferencedImageEvidenceSequence
        {
            get
            {
                return _ReferencedImageEvidenceSequence;
            }
        }

        /// <summary>
        /// The caller's list is stored as given, not copied, so later changes to it show up in the
        /// written dataset.
        /// </summary>
        public MRImageAndSpectroscopyInstanceMacro(List<ReferencedImageEvidenceItem> theReferencedImageEvidenceSequence)
        {
            _ReferencedImageEvidenceSequence = theReferencedImageEvidenceSequence;
        }

        public MRImageAndSpectroscopyInstanceMacro(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            DataElement referencedImageEvidenceSequenceElement = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedImageEvidenceSequence));
            // When the sequence element is absent the list stays null, and an absent sequence is
            // written back as absent rather than as an empty sequence. A present but empty
            // sequence gives an empty list.
            if(referencedImageEvidenceSequenceElement != null)
            {
                _ReferencedImageEvidenceSequence = new List<ReferencedImageEvidenceItem>();

                foreach (SequenceItem seqItem in referencedImageEvidenceSequenceElement.ItemSequenceField)
                {
                    _ReferencedImageEvidenceSequence.Add(new ReferencedImageEvidenceItem(seqItem.Dataset));
                }
            }
        }

        private Dataset GetDatasetFromModuleAttributes(bool theOnlyRequiredElements)
        {
            Dataset newDataset = new Dataset();

            // A null list writes no element. An empty list writes the sequence element with no
            // items.
            if(ReferencedImageEvidenceSequence != null)
            {
                List<SequenceItem> referencedImageEvidenceSequenceItems = new List<SequenceItem>();

                foreach (ReferencedImageEvidenceItem referencedImageEvidenceItem in ReferencedImageEvidenceSequence)
                {
                    // The required-only flag is passed down to each item, so items may drop their
                    // optional values while the sequence itself is always written.
                    referencedImageEvidenceSequenceItems.Add(new SequenceItem(referencedImageEvidenceItem.ToDataset(theOnlyRequiredElements)));
                }

                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedImageEvidenceSequence), referencedImageEvidenceSequenceItems));
            }


            return newDataset;
        }

        public Dataset ToDataset(bool theOnlyRequiredElements)
        {
            // This always passes for this macro; it is kept so that ToDataset has the same shape
            // as the other modules.
            ValidateModule();
            return GetDatasetFromModuleAttributes(theOnlyRequiredElements);
        }

        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// No rule is checked for this macro, so validation always succeeds, even with a null
        /// reference list.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            return theValidationErrors.Count == 0;
        }
    }

    public class MRSpectroscopyDataModule
    {
        public const string TAG_Rows = "0028,0010";
        public const string TAG_Columns = "0028,0011";
        public const string TAG_DataPointRows = "0028,9001";
        public const string TAG_DataPointColumns = "0028,9002";

        private US _Rows;
        private US _Columns;
        private UL _DataPointRows;
        private UL _DataPointColumns;

        public US Rows
        {
            get
            {
                return _Rows;
            }
        }

        public US Columns
        {
            get
            {
                return _Columns;
            }
        }

        public UL DataPointRows
        {
            get
            {
                return _DataPointRows;
            }
        }

        public UL DataPointColumns
        {
            get
            {
                return _DataPointColumns;
            }
        }

        /// <summary>
        /// Constructor that creates a MRSpectroscopyDataModule data element in a dataset from all required parameters
        /// </summary>
        public MRSpectroscopyDataModule(
            ushort theRows,
            ushort theColumns,
            uint theDataPointRows,
            uint theDataPointColumns)
        {
            // Each value is wrapped at once, so a module built this way always has all four fields
            // non-null. IsEmpty is the only check left for ValidateModule.
            _Rows = new US(theRows);
            _Columns = new US(theColumns);
            _DataPointRows = new UL(theDataPointRows);
            _DataPointColumns = new UL(theDataPointColumns);
        }

        /// <summary>
        /// Constructor that creates a MRSpectroscopyDataModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public MRSpectroscopyDataModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Missing tags leave the matching field as whatever the dataset getter returns. The
            // null checks in GetDatasetFromModuleAttributes and ValidateModule handle both null
            // and empty values.
            _Rows = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Rows));
            _Columns = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Columns));
            _DataPointRows = theDataset.GetDataElementULValue(new DataElementTag(TAG_DataPointRows));
            _DataPointColumns = theDataset.GetDataElementULValue(new DataElementTag(TAG_DataPointColumns));
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            // Only non-null values are written, but ToDataset validates first, so on that path all
            // four fields are present.
            if(Rows != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Rows), Rows));
            }
          
            if(Columns != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Columns), Columns));
            }
      
            if(DataPointRows != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataPointRows), DataPointRows));
            }
          
            if(DataPointColumns != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DataPointColumns), DataPointColumns));
            }
           
            return newDataset;
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <param name="theValidationErrors">a string list with the validation erros</param>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            // Every missing field adds its own error, so the exception carries the full list
            // rather than only the first problem.
            if (this.Rows == null || this.Rows.IsEmpty)
            {
                theValidationErrors.Add("Rows has not been set");
            }

            if (this.Columns == null || this.Columns.IsEmpty)
            {
                theValidationErrors.Add("Columns has not been set");
            }

            if (this.DataPointRows == null || this.DataPointRows.IsEmpty)
            {
                theValidationErrors.Add("DataPointRows has not been set");
            }

            if (this.DataPointColumns == null || this.DataPointColumns.IsEmpty)
            {
                theValidationErrors.Add("DataPointColumns has not been set");
            }
        
            return theValidationErrors.Count == 0;
        }
    }

    public class MRSpectroscopyModule
    {
        public const string TAG_ImageType = "0008,0008";
        private MRImageAndSpectroscopyInstanceMacro _MRImageAndSpectroscopyInstanceMacro;

        public enum ImageTypeImageFlavorValues
        {
            SPECTROSCOPY
        }

        public enum ImageTypeDerivedPixelContrastValues
        {
            ADDITION,
            DIVISION,
            MAXIMUM,
            MEAN,
            MINIMUM,
            MULTIPLICATION,
            STD_DEVIATION,
            SUBTRACTION,
            NONE,
            MIXED
        }

        private CS _ImageType;

        public CS ImageType
        {
            get
            {
                return _ImageType;
            }
        }

        public MRImageAndSpectroscopyInstanceMacro MRImageAndSpectroscopyInstanceMacro
        {
            get
            {
                return _MRImageAndSpectroscopyInstanceMacro;
            }
        }

        /// <summary>
        /// Constructor that creates a MRSpectroscopyModule data element in a dataset from all required parameters
        /// </summary>
        public MRSpectroscopyModule(
            string theImageType,
            List<ReferencedImageEvidenceItem> theReferencedImageEvidenceSequence)
        {
            // A null image type is kept as null rather than wrapped, so ValidateModule reports it
            // as not set instead of failing here.
            _ImageType = theImageType == null ? null : new CS(theImageType);
            _MRImageAndSpectroscopyInstanceMacro = new MRImageAndSpectroscopyInstanceMacro(theReferencedImageEvidenceSequence);
        }

        /// <summary>
        /// Constructor that creates a MRSpectroscopyModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public MRSpectroscopyModule(Dataset theDataset)
        {
            // The macro is read from the same dataset as the module. It builds its own reference
            // list and leaves the module's ImageType to ReadModuleAttributesFromDataset.
            _MRImageAndSpectroscopyInstanceMacro = new MRImageAndSpectroscopyInstanceMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ImageType = theDataset.GetDataElementCSValue(new DataElementTag(MRSpectroscopyModule.TAG_ImageType));
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            if (ImageType != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(MRSpectroscopyModule.TAG_ImageType), ImageType));
            }

            return newDataset;
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <param name="theOnlyRequiredElements">flag used to determine if only required elements should be added to dataset</param>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset(bool theOnlyRequiredElements)
        {
            ValidateModule();

            Dataset ds = GetDatasetFromModuleAttributes();
            // The macro's elements are added after the module's own ImageType, and the macro's
            // ToDataset validates the macro again, so either part can throw
            // ModuleValidationException.
            foreach (DataElement de in this._MRImageAndSpectroscopyInstanceMacro.ToDataset(theOnlyRequiredElements).DataElements)
            {
                ds.AddDataElement(de);
            }
            return ds;
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            if (ImageType == null || ImageType.IsEmpty)
            {
                theValidationErrors.Add("ImageType has not been set");
            }

            // A value multiplicity below 2 is reported on its own, and a one-valued ImageType also
            // fails the third-value check below, so it yields two errors. An empty ImageType can
            // also collect two errors, from the emptiness check and possibly this one.
            if (ImageType != null && ImageType.VM < 2)
            {
                theValidationErrors.Add("ImageType value multiplicity shall be equal to 2 or greater");
            }

            if (ImageType != null && !ImageType.IsEmpty)
            {
                string[] imageTypeValues = CS.ToStringArray(ImageType.Value);
                // ImageType values are read by index, so the third value (index 2) must name an
                // ImageTypeImageFlavorValues member, compared case-sensitively against the enum
                // names. For example "ORIGINAL\PRIMARY\SPECTROSCOPY\NONE" passes and
                // "ORIGINAL\PRIMARY" fails here. The Length checks run first, so a short value
                // adds an error and never indexes past the end.
                if (imageTypeValues.Length < 3 || !Enum.IsDefined(typeof(ImageTypeImageFlavorValues), imageTypeValues[2]))
                {
                    theValidationErrors.Add("ImageType invalid third value");
                }
                else if (imageTypeValues.Length < 4 || !Enum.IsDefined(typeof(ImageTypeDerivedPixelContrastValues), imageTypeValues[3]))
                {
                    theValidationErrors.Add("ImageType invalid fourth value");
                }
            }

            return theValidationErrors.Count == 0;
        }
    }

    public class MultiFrameFunctionalGroupsModule
    {
        public const string TAG_InstanceNumber = "0020,0013";
        public const string TAG_ContentDate = "0008,0023";
        public const string TAG_ContentTime = "0008,0033";
        public const string TAG_NumberOfFrames = "0028,0008";

        private IS _InstanceNumber;
        private DA _ContentDate;
        private TM _ContentTime;
        private IS _NumberOfFrames;

        public IS InstanceNumber
        {
            get
            {
                return _InstanceNumber;
            }
        }

        public DA ContentDate
        {
            get
            {
                return _ContentDate;
            }
        }

        public TM ContentTime
        {
            get
            {
                return _ContentTime;
            }
        }

        public IS NumberOfFrames
        {
            get
            {
                return _NumberOfFrames;
            }
        }

        /// <summary>
        /// Constructor that creates a MultiFrameFunctionalGroupsModule data element in a dataset from all required parameters
        /// </summary>
        public MultiFrameFunctionalGroupsModule(
            string theInstanceNumber,
            DateTime theContentDate,
            TimeSpan theContentTime,
            string theNumberOfFrames)
        {
            // Instance number and frame count arrive as strings and become null when null is
            // passed. Date and time are value types and are always wrapped.
            _InstanceNumber = theInstanceNumber == null ? null : new IS(theInstanceNumber);
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
            _NumberOfFrames = theNumberOfFrames == null ? null : new IS(theNumberOfFrames);
        }

        /// <summary>
        /// Constructor that creates a MultiFrameFunctionalGroupsModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public MultiFrameFunctionalGroupsModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_InstanceNumber));
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
            _NumberOfFrames = theDataset.GetDataElementISValue(new DataElementTag(TAG_NumberOfFrames));
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            if (InstanceNumber != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstanceNumber), InstanceNumber));
            }

            if (ContentDate != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }

            if (ContentTime != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
            }

            if (NumberOfFrames != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfFrames), NumberOfFrames));
            }

            return newDataset;
        }

        /// <summary>
        /// Returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset.</returns>
        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            // All four values are required, and each missing one adds its own error to the list.
            if (InstanceNumber == null || InstanceNumber.IsEmpty)
            {
                theValidationErrors.Add("InstanceNumber is required");
            }


            if (ContentDate == null || ContentDate.IsEmpty)
            {
                theValidationErrors.Add("ContentDate is required");
            }

            if (ContentTime == null || ContentTime.IsEmpty)
            {
                theValidationErrors.Add("ContentTime is required");
            }

            if (NumberOfFrames == null || NumberOfFrames.IsEmpty)
            {
                theValidationErrors.Add("NumberOfFrames is required");
            }

            return theValidationErrors.Count == 0;
        }
    }

    public class PresentationStateBlendingModule
    {
        public const string TAG_BlendingSequence = "0070,0402";

        private List<BlendingItem> _BlendingSequence;

        public List<BlendingItem> BlendingSequence
        {
            get
            {
                return _BlendingSequence;
            }
        }

        /// <summary>
        /// Constructor that creates a PresentationStateBlendingModule data element in a dataset from all required parameters
        /// </summary>
        public PresentationStateBlendingModule(
            List<BlendingItem> theBlendingSequence)
        {
            // The list is stored by reference. ToDataset later rejects a null or empty list.
            _BlendingSequence = theBlendingSequence;
        }

        /// <summary>
        /// Constructor that creates a PresentationStateBlendingModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public PresentationStateBlendingModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            DataElement BlendingSequenceElement = theDataset.GetDataElement(new DataElementTag(TAG_BlendingSequence));
            // As with the other sequences, an absent Blending Sequence leaves the list null, which
            // later fails validation as missing.
            if (BlendingSequenceElement != null)
            {
                _BlendingSequence = new List<BlendingItem>();

                foreach (SequenceItem seqItem in BlendingSequenceElement.ItemSequenceField)
                {
                    _BlendingSequence.Add(new BlendingItem(seqItem.Dataset));
                }
            }
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            if (BlendingSequence != null)
            {
                List<SequenceItem> BlendingSequenceItems = new List<SequenceItem>();

                foreach (BlendingItem BlendingItem in BlendingSequence)
                {
                    // Each item is turned into a dataset with its own ToDataset, so a failure in
                    // one item stops the whole module from being written.
                    BlendingSequenceItems.Add(new SequenceItem(BlendingItem.ToDataset()));
                }

                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_BlendingSequence), BlendingSequenceItems));
            }

            return newDataset;
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            // At least one blending item is required. Both null and zero items are reported with
            // the same message.
            if (BlendingSequence == null || BlendingSequence.Count == 0)
            {
                theValidationErrors.Add("BlendingSequence has not been with at least one item");
            }

            return theValidationErrors.Count == 0;
        }
    }

    public class PresentationStateIdentificationModule
    {
        public const string TAG_PresentationCreationDate = "0070,0082";
        public const string TAG_PresentationCreationTime = "0070,0083";

        private DA _PresentationCreationDate;
        private TM _PresentationCreationTime;

        ContentIdentificationMacro _ContentIdentificationMacro;

        public DA PresentationCreationDate
        {
            get
            {
                return _PresentationCreationDate;
            }
        }

        public TM PresentationCreationTime
        {
            get
            {
                return _PresentationCreationTime;
            }
        }

        public ContentIdentificationMacro ContentIdentificationMacro
        {
            get
            {
                return _ContentIdentificationMacro;
            }
        }

        /// <summary>
        /// Constructor that creates a PresentationStateIdentificationModule data element in a dataset from all required parameters
        /// </summary>
        public PresentationStateIdentificationModule(
            DateTime thePresentationCreationDate,
            TimeSpan thePresentationCreationTime,
            string theInstanceNumber,
            string theContentLabel)
        {
            // The content identification macro is built from the same instance number and content
            // label. Its own ToDataset is called when this module is written.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theInstanceNumber, theContentLabel);
            _PresentationCreationDate = new DA(thePresentationCreationDate);
            _PresentationCreationTime = new TM(thePresentationCreationTime);
        }

        /// <summary>
        /// Constructor that creates a PresentationStateIdentificationModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public PresentationStateIdentificationModule(Dataset theDataset)
        {
            // The macro and the module read disjoint tags from the same dataset, so the order of
            // these two calls does not affect the result.
            _ContentIdentificationMacro = new ContentIdentificationMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _PresentationCreationDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_PresentationCreationDate));
            _PresentationCreationTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_PresentationCreationTime));
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            if (PresentationCreationDate != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PresentationCreationDate), PresentationCreationDate));
            }

            if (PresentationCreationTime != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PresentationCreationTime), PresentationCreationTime));
            }

            return newDataset;
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset()
        {
            // Only the creation date and time are checked here. The macro's ToDataset checks its
            // own values when its elements are merged below.
            ValidateModule();

            Dataset ds = GetDatasetFromModuleAttributes();
            // The module's own date and time are added before the macro's elements.
            foreach (DataElement de in this._ContentIdentificationMacro.ToDataset().DataElements)
            {
                ds.AddDataElement(de);
            }
            return ds;
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            if (PresentationCreationDate == null || PresentationCreationDate.IsEmpty)
            {
                theValidationErrors.Add("PresentationCreationDate has not been set");
            }

            if (PresentationCreationTime == null || PresentationCreationTime.IsEmpty)
            {
                theValidationErrors.Add("PresentationCreationTime has not been set");
            }

            return theValidationErrors.Count == 0;
        }
    }

    public class PresentationStateRelationshipMacro
    {
        public const string TAG_ReferencedSeriesSequence = "0008,1115";

        private List<ReferencedSeriesItem2> _ReferencedSeriesSequence;

        public List<ReferencedSeriesItem2> ReferencedSeriesSequence
        {
            get
            {
                return _ReferencedSeriesSequence;
            }
        }

        /// <summary>
        /// Constructor that creates a PresentationStateRelationshipMacro data element in a dataset from all required parameters
        /// </summary>
        public PresentationStateRelationshipMacro(List<ReferencedSeriesItem2> theReferencedSeriesSequence)
        {
            _ReferencedSeriesSequence = theReferencedSeriesSequence;
        }

        /// <summary>
        /// Constructor that creates a PresentationStateRelationshipMacro data element in a dataset from information contained in a input dataset
        /// </summary>
        public PresentationStateRelationshipMacro(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // The local shares the class name but holds only the Referenced Series Sequence
            // element.
            DataElement PresentationStateRelationshipMacro = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedSeriesSequence));
            if (PresentationStateRelationshipMacro != null)
            {
                _ReferencedSeriesSequence = new List<ReferencedSeriesItem2>();

                foreach (SequenceItem seqItem in PresentationStateRelationshipMacro.ItemSequenceField)
                {
                    _ReferencedSeriesSequence.Add(new ReferencedSeriesItem2(seqItem.Dataset));
                }
            }
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            if (ReferencedSeriesSequence != null)
            {
                List<SequenceItem> referencedSeriesSequenceItems = new List<SequenceItem>();

                foreach (ReferencedSeriesItem2 ReferencedSeriesItem in ReferencedSeriesSequence)
                {
                    referencedSeriesSequenceItems.Add(new SequenceItem(ReferencedSeriesItem.ToDataset()));
                }

                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSeriesSequence), referencedSeriesSequenceItems));
            }

            return newDataset;
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            // At least one referenced series is required. Null and empty lists give the same
            // error.
            if (ReferencedSeriesSequence == null || ReferencedSeriesSequence.Count == 0)
            {
                theValidationErrors.Add("ReferencedSeriesSequence has not been with at least one item");
            }

            return theValidationErrors.Count == 0;
        }
    }

    public class PresentationStateRelationshipModule
    {

        private PresentationStateRelationshipMacro _PresentationStateRelationshipMacro;
        public PresentationStateRelationshipMacro PresentationStateRelationshipMacro
        {
            get
            {
                return _PresentationStateRelationshipMacro;
            }
        }

        /// <summary>
        /// Constructor that creates a PresentationStateRelationshipModule data element in a dataset from all required parameters
        /// </summary>
        public PresentationStateRelationshipModule(
            PresentationStateRelationshipMacro thePresentationStateRelationshipMacro)
        {
            // The macro is stored as passed. ToDataset dereferences it without a null check, so a
            // null macro throws NullReferenceException there rather than a validation error.
            _PresentationStateRelationshipMacro = thePresentationStateRelationshipMacro;
        }

        /// <summary>
        /// Constructor that creates a PresentationStateRelationshipModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public PresentationStateRelationshipModule(Dataset theDataset)
        {
            // All of this module's content comes from the macro. ReadModuleAttributesFromDataset
            // has nothing of its own to read.
            _PresentationStateRelationshipMacro = new PresentationStateRelationshipMacro(theDataset);
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {

        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            return new Dataset();
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset()
        {
            // The module itself has no required values. The macro's own ToDataset does the real
            // validation of the series list.
            ValidateModule();

            Dataset ds = GetDatasetFromModuleAttributes();
            foreach (DataElement de in this._PresentationStateRelationshipMacro.ToDataset().DataElements)
            {
                ds.AddDataElement(de);
            }
            return ds;
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            // No rule is checked at module level, so this always succeeds.
            theValidationErrors = new List<string>();
            return theValidationErrors.Count == 0;
        }

    }

    public class RawDataModule
    {
        /// <summary>
        /// These tags have the same values as the content date and time in
        /// MultiFrameFunctionalGroupsModule. Writing both modules into one dataset would add the
        /// same tags twice.
        /// </summary>
        public const string TAG_ContentDate = "0008,0023";
        public const string TAG_ContentTime = "0008,0033";

        private DA _ContentDate;
        private TM _ContentTime;

        public DA ContentDate
        {
            get
            {
                return _ContentDate;
            }
        }

        public TM ContentTime
        {
            get
            {
                return _ContentTime;
            }
        }

        /// <summary>
        /// Constructor that creates a RawDataModule data element in a dataset from all required parameters
        /// </summary>
        public RawDataModule(DateTime theContentDate, TimeSpan theContentTime)
        {
            // DateTime and TimeSpan are value types, so both fields are always non-null here. Only
            // the Dataset constructor can leave them null.
            _ContentDate = new DA(theContentDate);
            _ContentTime = new TM(theContentTime);
        }

        /// <summary>
        /// Constructor that creates a RawDataModule data element in a dataset from information contained in a input dataset
        /// </summary>
        public RawDataModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Read attributes from a Dataset object
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
        }

        /// <summary>
        /// Generates a Dataset from module parameters
        /// </summary>
        /// <returns>dataset</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset newDataset = new Dataset();

            if (ContentDate != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }

            if (ContentTime != null)
            {
                newDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
            }

            return newDataset;
        }

        /// <summary>
        /// Validates the module and returns the Dataset
        /// </summary>
        /// <returns>Returns the Dataset. Throws ModuleValidationException if validation fails.</returns>
        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validate the relevant module according to the standard. Throws ModuleValidationException if any field is null or invalid.
        /// </summary>
        public void ValidateModule()
        {
            List<string> validationErrors = null;
            if (!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }

        /// <summary>
        /// Validate the relevant module according to the standard
        /// </summary>
        /// <returns>true of module is valid. false otherwise</returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            // Date and time are each required and reported separately.
            if (ContentDate == null || ContentDate.IsEmpty)
            {
                theValidationErrors.Add("ContentDate has not been set");
            }

            if (ContentTime == null || ContentTime.IsEmpty)
            {
                theValidationErrors.Add("ContentTime has not been set");
            }

            return theValidationErrors.Count == 0;
        }
    }
}
