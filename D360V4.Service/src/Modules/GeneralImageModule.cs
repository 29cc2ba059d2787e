using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// This module represents the General Image Module (PS 3.3 C.7.6.1)
    /// </summary>
    public class GeneralImageModule
    {
        #region Constants
        /// <summary>
        /// Each enum below lists the allowed terms for one coded attribute. The validator compares
        /// attribute text against the member names, so the spelling of a member is the accepted
        /// value.
        /// </summary>
        public enum PresentationLUTShapeValues
        {
            IDENTITY,
            INVERSE
        };

        public enum ImageTypePixelDataCharacteristicsValues
        {
            ORIGINAL,
            DERIVED
        }

        public enum ImageTypePatientExaminationCharacteristicsValues
        {
            PRIMARY,
            SECONDARY
        }

        public enum QualityControlImageValues
        {
            YES,
            NO
        }

        public enum BurnedInAnnotationValues
        {
            YES,
            NO
        }

        public enum RecognizableVisualFeaturesValues
        {
            YES,
            NO
        }

        /// <summary>
        /// The member names stand for the allowed compression method terms, written with
        /// underscores. The comments beside them are descriptive only and take no part in
        /// validation.
        /// </summary>
        public enum LossyImageCompressionMethodValues
        {
            ISO_10918_1,    // JPEG Lossy Compression
            ISO_14495_1,    // [DEPRECATED] JPEG-LS Lossless Image Compression
            ISO_15444_1,    //  JPEG 2000 Irreversible 
            IS0_13818_2,    //  MPEG-2 Compression 
            ISO_13818_2,    //  MPEG-2 Compression
        }

        /// <summary>
        /// The two orientation enums together form the accepted set for PatientOrientation, and a
        /// value is accepted if it names a member of either one.
        /// </summary>
        public enum BIPEDPatientOrientationValues
        {
            A,
            P,
            R,
            L,
        }

        /// <summary>
        /// "R" and "L" appear both here and in the biped list; since either list is enough, the
        /// overlap changes nothing.
        /// </summary>
        public enum QUADRUPEDPatientOrientationValues
        {
            LE,
            RT,
            D,
            V,
            CR,
            CD,
            R,
            M,
            L,
            PR,
            DI,
            PA,
            PL,
        }

        /// <summary>
        /// TAG_InstanceNumber
        /// </summary>
        public const string TAG_InstanceNumber = "0020,0013";
        /// <summary>
        /// TAG_PatientOrientation
        /// </summary>
        public const string TAG_PatientOrientation = "0020,0020";
        public const string TAG_ContentDate = "0008,0023";
        /// <summary>
        /// TAG_ContentTime
        /// </summary>
        public const string TAG_ContentTime = "0008,0033";
        /// <summary>
        /// TAG_ImageType
        /// </summary>
        public const string TAG_ImageType = "0008,0008";
        /// <summary>
        /// TAG_AcquisitionNumber
        /// </summary>
        public const string TAG_AcquisitionNumber = "0020,0012";
        /// <summary>
        /// TAG_AcquisitionDate
        /// </summary>
        public const string TAG_AcquisitionDate = "0008,0022";
        /// <summary>
        /// TAG_AcquisitionTime
        /// </summary>
        public const string TAG_AcquisitionTime = "0008,0032";
        /// <summary>
        /// TAG_AcquisitionDateTime
        /// </summary>
        public const string TAG_AcquisititionDateTime = "0008,002A";
        /// <summary>
        /// TAG_DerivationDescription
        /// </summary>
        public const string TAG_DerivationDescription = "0008,2111";
        /// <summary>
        /// TAG_ImagesInAcquisition
        /// </summary>
        public const string TAG_ImagesInAcquisition = "0020,1002";
        /// <summary>
        /// TAG_ImageComments
        /// </summary>
        public const string TAG_ImageComments = "0020,4000";
        /// <summary>
        /// TAG_QualityControlImage
        /// </summary>
        public const string TAG_QualityControlImage = "0028,0300";
        /// <summary>
        /// TAG_BurnedInAnnotation
        /// </summary>
        public const string TAG_BurnedInAnnotation = "0028,0301";
        /// <summary>
        /// TAG_RecognizableVisualFeatures
        /// </summary>
        public const string TAG_RecognizableVisualFeatures = "0028,0302";
        /// <summary>
        /// TAG_LossyImageCompression
        /// </summary>
        public const string TAG_LossyImageCompression = "0028,2110";
        /// <summary>
        /// TAG_LossyImageCompressionRatio
        /// </summary>
        public const string TAG_LossyImageCompressionRatio = "0028,2112";
        /// <summary>
        /// TAG_LossyImageCompressionMethod
        /// </summary>
        public const string TAG_LossyImageCompressionMethod = "0028,2114";
        /// <summary>
        /// TAG_PresentationLUTShape
        /// </summary>
        public const string TAG_PresentationLUTShape = "2050,0020";
        /// <summary>
        /// TAG_IrradiationEventUID
        /// </summary>
        public const string TAG_IrradiationEventUID = "0008,3010";
        /// <summary>
        /// TAG_ReferencedImageSequence
        /// </summary>
        public const string TAG_ReferencedImageSequence = "0008,1140";

        /// <summary>
        /// LOSSY_IMAGE_COMPRESSION_YES value
        /// </summary>
        public const string LOSSY_IMAGE_COMPRESSION_YES = "01";
        /// <summary>
        /// LOSSY_IMAGE_COMPRESSION_NO value
        /// </summary>
        public const string LOSSY_IMAGE_COMPRESSION_NO = "00";

        #endregion Constants
        #region Private Fields

        /// <summary>
        /// Every attribute is kept as its value-representation wrapper and stays null when absent.
        /// Null is the single marker for "not present" across reading, writing and validation.
        /// </summary>
        private IS _InstanceNumber;
        private CS _PatientOrientation;
        private DA _ContentDate;
        private TM _ContentTime;
        private CS _ImageType;
        private IS _AcquisitionNumber;
        private DA _AcquisitionDate;
        private TM _AcquisitionTime;
        private DT _AcquisititionDateTime;
        private ST _DerivationDescription;
        private IS _ImagesInAcquisition;
        private LT _ImageComments;
        private CS _QualityControlImage;
        private CS _BurnedInAnnotation;
        private CS _RecognizableVisualFeatures;
        private CS _LossyImageCompression;
        private CS _LossyImageCompressionRatio;
        private CS _LossyImageCompressionMethod;
        private CS _PresentationLUTShape;
        private UI _IrradiationEventUID;
        private List<ReferencedImageItem> _ReferencedImageSequence;
        #endregion Private Fields
        #region Public Properties

        public IS InstanceNumber
        {
            get { return _InstanceNumber; }
        }

        public CS PatientOrientation
        {
            get { return _PatientOrientation; }
        }

        /// <summary>
        /// DA attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public DA ContentDate
        {
            get { return _ContentDate; }
        }

        /// <summary>
        /// TM attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public TM ContentTime
        {
            get { return _ContentTime; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public CS ImageType
        {
            get { return _ImageType; }
        }

        /// <summary>
        /// IS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public IS AcquisitionNumber
        {
            get { return _AcquisitionNumber; }
        }

        /// <summary>
        /// DA attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public DA AcquisitionDate
        {
            get { return _AcquisitionDate; }
        }

        /// <summary>
        /// TM attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public TM AcquisitionTime
        {
            get { return _AcquisitionTime; }
        }

        /// <summary>
        /// DT attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public DT AcquisititionDateTime
        {
            get { return _AcquisititionDateTime; }
        }

        /// <summary>
        /// ST attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public ST DerivationDescription
        {
            get { return _DerivationDescription; }
        }

        /// <summary>
        /// IS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public IS ImagesInAcquisition
        {
            get { return _ImagesInAcquisition; }
        }

        /// <summary>
        /// LT attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public LT ImageComments
        {
            get { return _ImageComments; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.8.15.3)
        /// </summary>
        public CS QualityControlImage
        {
            get { return _QualityControlImage; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.8.15.3)
        /// </summary>
        public CS BurnedInAnnotation
        {
            get { return _BurnedInAnnotation; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.8.15.3)
        /// </summary>
        public CS RecognizableVisualFeatures
        {
            get { return _RecognizableVisualFeatures; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public CS LossyImageCompression
        {
            get { return _LossyImageCompression; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public CS LossyImageCompressionRatio
        {
            get { return _LossyImageCompressionRatio; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public CS LossyImageCompressionMethod
        {
            get { return _LossyImageCompressionMethod; }
        }

        /// <summary>
        /// CS attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public CS PresentationLUTShape
        {
            get { return _PresentationLUTShape; }
        }

        /// <summary>
        /// UI attribute (PS 3.3 C.7.6.1)
        /// </summary>
        public UI IrradiationEventUID
        {
            get { return _IrradiationEventUID; }
        }

        /// <summary>
        /// Sequence of ReferencedImageItem (PS 3.3 C.7.6.1)
        /// </summary>
        public List<ReferencedImageItem> ReferencedImageSequence
        {
            get { return _ReferencedImageSequence; }
        }
        #endregion Public Properties

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public GeneralImageModule()
        {
            //initialize all attributes to null within this module
            _InstanceNumber = null;
            // Starting every attribute as null makes the module write an empty dataset until
            // values are set. Validation then reports only the missing InstanceNumber.
            _PatientOrientation = null;
            _ContentDate = null;
            _ContentTime = null;
            _ImageType = null;
            _AcquisitionNumber = null;
            _AcquisitionDate = null;
            _AcquisitionTime = null;
            _AcquisititionDateTime = null;
            _DerivationDescription = null;
            _ImagesInAcquisition = null;
            _ImageComments = null;
            _QualityControlImage = null;
            _BurnedInAnnotation = null;
            _RecognizableVisualFeatures = null;
            _LossyImageCompression = null;
            _LossyImageCompressionRatio = null;
            _LossyImageCompressionMethod = null;
            _PresentationLUTShape = null;
            _IrradiationEventUID = null;
        }

        /// <summary>
        /// Constructor using DICOM dataset
        /// </summary>
        /// <param name="theDataset">dataset to create the GeneralImageModule</param>
        public GeneralImageModule(Dataset theDataset)
        {
            // All fields are filled from the dataset, so a property may be null wherever its tag
            // was missing. The dataset must not be null, since it is used without a check.
            ReadModuleAttributesFromDataset(theDataset);
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Read the attributes from a Dataset
        /// </summary>
        /// <param name="theDataset">DICOM Dataset to read from</param>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Each value comes from its own tag through the reader for its value representation.
            // Whatever these readers return for a missing tag is stored as it stands; the null
            // checks in the writer and validator treat null as absent.
            _InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_InstanceNumber));
            _PatientOrientation = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PatientOrientation));
            _ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
            _ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
            _ImageType = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ImageType));
            _AcquisitionNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_AcquisitionNumber));
            _AcquisitionDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_AcquisitionDate));
            _AcquisitionTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_AcquisitionTime));
            _AcquisititionDateTime = theDataset.GetDataElementDTValue(new DataElementTag(TAG_AcquisititionDateTime));
            _DerivationDescription = theDataset.GetDataElementSTValue(new DataElementTag(TAG_DerivationDescription));
            _ImagesInAcquisition = theDataset.GetDataElementISValue(new DataElementTag(TAG_ImagesInAcquisition));
            _ImageComments = theDataset.GetDataElementLTValue(new DataElementTag(TAG_ImageComments));
            _QualityControlImage = theDataset.GetDataElementCSValue(new DataElementTag(TAG_QualityControlImage));
            _BurnedInAnnotation = theDataset.GetDataElementCSValue(new DataElementTag(TAG_BurnedInAnnotation));
            _RecognizableVisualFeatures = theDataset.GetDataElementCSValue(new DataElementTag(TAG_RecognizableVisualFeatures));
            _LossyImageCompression = theDataset.GetDataElementCSValue(new DataElementTag(TAG_LossyImageCompression));
            _LossyImageCompressionRatio = theDataset.GetDataElementCSValue(new DataElementTag(TAG_LossyImageCompressionRatio));
            _LossyImageCompressionMethod = theDataset.GetDataElementCSValue(new DataElementTag(TAG_LossyImageCompressionMethod));
            _PresentationLUTShape = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PresentationLUTShape));
            _IrradiationEventUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_IrradiationEventUID));

            // The sequence is read as a whole element so its items can be walked one by one. When
            // the tag is absent, the list field is not assigned here and keeps its default of
            // null.
            DataElement referencedImageItemDataElement = theDataset.GetDataElement(new DataElementTag(TAG_ReferencedImageSequence));

            if (null != referencedImageItemDataElement)
            {
                _ReferencedImageSequence = new List<ReferencedImageItem>();
                // Each item's nested dataset is handed to a ReferencedImageItem. The order of the
                // items is kept, and duplicate items are kept as well.
                foreach (SequenceItem sequenceItem in referencedImageItemDataElement.ItemSequenceField)
                {
                    _ReferencedImageSequence.Add(new ReferencedImageItem(sequenceItem.Dataset));
                }
            }
        }

        /// <summary>
        /// Builds a DICOM dataset including all Attributes contained
        /// in the module.
        /// </summary>
        /// <returns>Dataset representing the module attributes</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            // A new dataset is built on each call, and only non-null attributes are added. An
            // attribute that was absent when read therefore stays absent when written, rather than
            // being written with an empty value. The attributes are added in this fixed order.
            Dataset dataset = new Dataset();

            // Type 1C
            if (null != InstanceNumber)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstanceNumber), InstanceNumber));
            }

            // Type 1C
            if (null != PatientOrientation)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientOrientation), PatientOrientation));
            }

            // Type 3
            if (null != ContentDate)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), ContentDate));
            }

            // Type 3
            if (null != ContentTime)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), ContentTime));
            }

            // Type 3
            if (null != ImageType)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImageType), ImageType));
            }

            // Type 3
            if (null != AcquisitionNumber)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_AcquisitionNumber), AcquisitionNumber));
            }

            // Type 3
            if (null != AcquisitionDate)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_AcquisitionDate), AcquisitionDate));
            }

            // Type 3
            if (null != AcquisitionTime)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_AcquisitionTime), AcquisitionTime));
            }

            // Type 3
            if (null != AcquisititionDateTime)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_AcquisititionDateTime), AcquisititionDateTime));
            }

            // Type 3
            if (null != DerivationDescription)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_DerivationDescription), DerivationDescription));
            }

            // Type 3
            if (null != ImagesInAcquisition)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImagesInAcquisition), ImagesInAcquisition));
            }

            // Type 3
            if (null != ImageComments)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImageComments), ImageComments));
            }

            // Type 3
            if (null != QualityControlImage)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_QualityControlImage), QualityControlImage));
            }

            // Type 3
            if (null != BurnedInAnnotation)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_BurnedInAnnotation), BurnedInAnnotation));
            }

            // Type 3
            if (null != RecognizableVisualFeatures)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_RecognizableVisualFeatures), RecognizableVisualFeatures));
            }

            // Type 3
            if (null != LossyImageCompression)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_LossyImageCompression), LossyImageCompression));
            }

            // Type 1C
            if (null != LossyImageCompressionRatio)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_LossyImageCompressionRatio), LossyImageCompressionRatio));
            }

            // Type 1C
            if (null != LossyImageCompressionMethod)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_LossyImageCompressionMethod), LossyImageCompressionMethod));
            }

            // Type 1C
            if (null != PresentationLUTShape)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PresentationLUTShape), PresentationLUTShape));
            }

            // Type 3
            if (null != IrradiationEventUID)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_IrradiationEventUID), IrradiationEventUID));
            }

            // Type 3
            if (null != ReferencedImageSequence)
            {
                List<SequenceItem> sequenceList = new List<SequenceItem>();

                foreach (ReferencedImageItem item in ReferencedImageSequence)
                {
                    // Each item is turned into its own dataset and wrapped as one sequence item,
                    // keeping the list order.
                    sequenceList.Add(new SequenceItem(item.ToDataset()));
                }

                dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedImageSequence), sequenceList));
            }

            return dataset;
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Creates a DICOM dataset including all Attributes contained
        /// in the module.
        /// </summary>
        /// <returns>Dataset representing the module attributes</returns>
        public Dataset ToDataset()
        {
            // Unlike WaveformModule, this does not validate before building. A module with missing
            // or out-of-range values is still written out, with the absent attributes left out.
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// ValidateModule ensures that all mandatory Type 1
        /// Attributes are set and values are capable of construction.
        /// </summary>
        public void ValidateModule()
        {
            // The out overload always assigns a new list, so this null start value is never what
            // reaches the exception.
            List<string> errorList = null;


            // The throwing form wraps the collected messages in one ModuleValidationException, so
            // callers see every problem at once.
            if (false == ValidateModule(out errorList))
            {
                throw new ModuleValidationException(errorList);
            }
        }

        /// <summary>
        /// ValidateModule ensures that all mandatory Type 1
        /// Attributes are set and values are capable of construction.
        /// </summary>
        /// <param name="theValidationErrors">Validation errors encountered.</param>
        public bool ValidateModule(out List<string> theValidationErrors)
        {

            // A fresh list is created on every call, so errors never carry over between calls. All
            // checks run and collect their messages rather than stopping at the first failure. The
            // return value is true only when the list stays empty.
            theValidationErrors = new List<string>();

            // Type 1C
            if (null == InstanceNumber)
            {
                theValidationErrors.Add("InstanceNumber is required");
            }

            // this is not required (Type 1C), but if present must conform to value multiplicity
            if ((null != InstanceNumber) && (1 != InstanceNumber.VM))
            {
                theValidationErrors.Add("InstanceNumber value multiplicity shall be equal to 1");
            }

            // this is not required (Type 1C), but if present must conform to value multiplicity
            if ((null != PatientOrientation) && (2 != PatientOrientation.VM))
            {
                theValidationErrors.Add("PatientOrientation value multiplicity shall be equal to 2");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != ContentDate) && (1 != ContentDate.VM))
            {
                theValidationErrors.Add("ContentDate value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != ContentTime) && (1 != ContentTime.VM))
            {
                theValidationErrors.Add("ContentTime value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != ImageType) && (2 > ImageType.VM))
            {
                theValidationErrors.Add("ImageType value multiplicity shall be equal to 2 or greater");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != AcquisitionNumber) && (1 != AcquisitionNumber.VM))
            {
                theValidationErrors.Add("AcquisitionNumber value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != AcquisitionDate) && (1 != AcquisitionDate.VM))
            {
                theValidationErrors.Add("AcquisitionDate value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != AcquisitionTime) && (1 != AcquisitionTime.VM))
            {
                theValidationErrors.Add("AcquisitionTime value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != AcquisititionDateTime) && (1 != AcquisititionDateTime.VM))
            {
                theValidationErrors.Add("AcquisititionDateTime value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != DerivationDescription) && (1 != DerivationDescription.VM))
            {
                theValidationErrors.Add("DerivationDescription value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != ImagesInAcquisition) && (1 != ImagesInAcquisition.VM))
            {
                theValidationErrors.Add("ImagesInAcquisition value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != ImageComments) && (1 != ImageComments.VM))
            {
                theValidationErrors.Add("ImageComments value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != QualityControlImage) && (1 != QualityControlImage.VM))
            {
                theValidationErrors.Add("QualityControlImage value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != BurnedInAnnotation) && (1 != BurnedInAnnotation.VM))
            {
                theValidationErrors.Add("BurnedInAnnotation value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != RecognizableVisualFeatures) && (1 != RecognizableVisualFeatures.VM))
            {
                theValidationErrors.Add("RecognizableVisualFeatures value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != LossyImageCompression) && (1 != LossyImageCompression.VM))
            {
                theValidationErrors.Add("LossyImageCompression value multiplicity shall be equal to 1");
            }

            // this is not required (Type 3), but if present must conform to value multiplicity
            if ((null != PresentationLUTShape) && (1 != PresentationLUTShape.VM))
            {
                theValidationErrors.Add("PresentationLUTShape value multiplicity shall be equal to 1");
            }

            // this is not required (Type 1C, but only for SR and RTIMAGE)...either way if present must conform to value multiplicity
            if ((null != IrradiationEventUID) && (1 != IrradiationEventUID.VM))
            {
                theValidationErrors.Add("IrradiationEventUID value multiplicity shall be equal to 1");
            }

            // validate enumerated values

            // this is not required (Type 3), but if present must conform to defined enumerated values
            if ((null != QualityControlImage) && (!System.Enum.IsDefined(typeof(QualityControlImageValues), QualityControlImage.ToString())))
            {
                theValidationErrors.Add("QualityControlImage invalid value");
            }

            // this is not required (Type 3), but if present must conform to defined enumerated values
            if ((null != BurnedInAnnotation) && (!System.Enum.IsDefined(typeof(BurnedInAnnotationValues), BurnedInAnnotation.ToString())))
            {
                theValidationErrors.Add("BurnedInAnnotation invalid value");
            }

            // this is not required (Type 3), but if present must conform to defined enumerated values
            if ((null != RecognizableVisualFeatures) && (!System.Enum.IsDefined(typeof(RecognizableVisualFeaturesValues), RecognizableVisualFeatures.ToString())))
            {
                theValidationErrors.Add("RecognizableVisualFeatures invalid value");
            }

            // this is not required (Type 3), but if present must conform to defined enumerated values
            if ((null != LossyImageCompression) &&
                (LossyImageCompression.ToString() != LOSSY_IMAGE_COMPRESSION_YES) &&
                (LossyImageCompression.ToString() != LOSSY_IMAGE_COMPRESSION_NO))
            {
                theValidationErrors.Add("LossyImageCompression invalid value");
            }

            // this is not required (Type 1C), but if present must conform to defined enumerated values
            // + also PS 3.3 C.7.6.1.1.5 Conditional value
            if ((null != PresentationLUTShape) && (!System.Enum.IsDefined(typeof(PresentationLUTShapeValues), PresentationLUTShape.ToString())))
            {
                theValidationErrors.Add("PresentationLUTShape invalid value");
            }

            // this is not required (Type 1C), but if present must conform to defined enumerated values
            if ((null != PatientOrientation) &&
                CS.ToStringArray(PatientOrientation.Value).Any(orientation =>
                    (!System.Enum.IsDefined(typeof(BIPEDPatientOrientationValues), orientation))
                    && (!System.Enum.IsDefined(typeof(QUADRUPEDPatientOrientationValues), orientation))))
            {
                theValidationErrors.Add("PatientOrientation invalid value");
            }

            // this is not required (Type 3), but if present must conform to defined enumerated values
            if (null != ImageType)
            {
                // The value is split into its separate strings so each position can be checked on
                // its own. Enum.IsDefined on the whole joined string would only match a
                // single-valued ImageType.
                string[] typeStringValues = CS.ToStringArray(ImageType.Value);

                // Only the first one or two values of ImageType are checked against fixed terms;
                // any further values pass unchecked. The first must name an
                // ImageTypePixelDataCharacteristicsValues member and, only when it passes, the
                // second is checked against ImageTypePatientExaminationCharacteristicsValues. So
                // for "ORIGINAL\PRIMARY\AXIAL" both checks pass, and "AXIAL" is never looked at.
                if ((!System.Enum.IsDefined(typeof(ImageTypePixelDataCharacteristicsValues), typeStringValues[0])))
                {
                    theValidationErrors.Add("ImageType invalid first value");
                }
                else if ((typeStringValues.Length > 1) && (!System.Enum.IsDefined(typeof(ImageTypePatientExaminationCharacteristicsValues), typeStringValues[1])))
                {
                    theValidationErrors.Add("ImageType invalid second value");
                }
            }

            // this is not required (Type 1C), but if present must conform to defined enumerated values
            if ((null != LossyImageCompressionMethod) &&
                (!System.Enum.IsDefined(typeof(LossyImageCompressionMethodValues), LossyImageCompressionMethod.ToString())))
            {
                theValidationErrors.Add("LossyImageCompressionMethod invalid value");
            }

            return theValidationErrors.Count == 0;
        }
        #endregion Public Methods

    }
}
