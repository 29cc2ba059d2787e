/*
 * Holds the attributes of a DICOM study module as typed values keyed by tag strings, fixed once
 * constructed because the properties have no setters. Values come from one of three constructors:
 * plain strings and a nullable DateTime with or without a text encoding, or a Dataset. ToDataset
 * writes the non-null attributes into a new Dataset. ValidateModule collects errors for a missing
 * or empty StudyInstanceUID, for an absent referring physician, study id or accession number, and
 * for several attributes holding more than one value. Its parameterless overload throws
 * ModuleValidationException instead of returning the list.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class StudyModule
    {
        #region " Public Constant Fields "

        /// <summary>
        /// Each tag string serves both ReadModuleAttributesFromDataset and
        /// GetDatasetFromModuleAttributes. Changing one here moves the attribute for reading and
        /// writing alike.
        /// </summary>
        public const string TAG_StudyInstanceUID                = "0020,000D";
        public const string TAG_StudyDate                       = "0008,0020";
        public const string TAG_StudyTime                       = "0008,0030";
        public const string TAG_ReferringPhysicianName          = "0008,0090";
        public const string TAG_StudyId                         = "0020,0010";
        public const string TAG_AccessionNumber                 = "0008,0050";
        public const string TAG_StudyDescription                = "0008,1030";
        public const string TAG_PhysiciansOfRecord              = "0008,1048";
        public const string TAG_NameOfPhysiciansReadingStudy    = "0008,1060";
        #endregion

        #region Private attributes
        /// <summary>
        /// A null field means the attribute is absent. ToDataset skips it and the multiplicity
        /// checks ignore it, but ValidateModule reports it when the attribute is one of the
        /// required ones.
        /// </summary>
        private UI _StudyInstanceUID;
        private DA _StudyDate;
        private TM _StudyTime;
        private PN _ReferringPhysicianName;
        private SH _AccessionNumber;
        private SH _StudyId;
        private LO _StudyDescription;
        private PN _PhysiciansOfRecord;
        private PN _NameOfPhysiciansReadingStudy;
        #endregion

        #region public attributes
        /// <summary>
        /// The properties are get-only, so a module's values can only be chosen through a
        /// constructor. A different value needs a new instance.
        /// </summary>
        public UI StudyInstanceUID
        {
            get { return _StudyInstanceUID; }
        }
        public DA StudyDate
        {
            get { return _StudyDate; }
        }
        public TM StudyTime
        {
            get { return _StudyTime; }
        }
        public PN ReferringPhysicianName
        {
            get { return _ReferringPhysicianName; }
        }
        public SH AccessionNumber
        {
            get { return _AccessionNumber; }
        }
        public SH StudyId
        {
            get { return _StudyId; }
        }
        public LO StudyDescription
        {
            get { return _StudyDescription; }
        }
        public PN PhysiciansOfRecord
        {
            get { return _PhysiciansOfRecord; }
        }
        public PN NameOfPhysiciansReadingStudy
        {
            get { return _NameOfPhysiciansReadingStudy; }
        }
        #endregion
        #region " Constructors "
        /// <summary>
        ///   Sets the Study attributes in the module. 
        /// </summary>
        /// <param name="theStudyInstanceUID">
        ///   Unique identifier for the Study.
        /// </param>
        /// <param name="theStudyDateTime">
        ///   Date/time the Study started.
        /// </param>
        /// <param name="theReferringPhysicianName">
        ///   Name of the patient's referring physician.
        /// </param>
        /// <param name="theStudyId">
        ///   User or equipment generated Study identifier.
        /// </param>
        /// <param name="theAccessionNumber">
        ///   A RIS generated number that identifies the order for the Study.
        /// </param>
        /// <param name="theStudyDescription">
        ///   Institution-generated description or classification of the Study.
        /// </param>
        /// <param name="thePhysiciansOfRecord">
        ///   Name(s) of the physician(s) responsible for the Patient.
        /// </param>
        /// <param name="theNameOfPhysiciansReadingStudy">
        ///   Name(s) of the physician(s) reading the Study.
        /// </param>
        /// <param name="theEncoding">
        ///   Character encoding to be used for the text string attributes.
        /// </param>
        public StudyModule(string theStudyInstanceUID, DateTime? theStudyDateTime,string theReferringPhysicianName,string theStudyId, string theAccessionNumber,string theStudyDescription, string thePhysiciansOfRecord, string theNameOfPhysiciansReadingStudy, string theEncoding)
        {
            // Each null string leaves its attribute absent. The encoding is passed only to the
            // text values (PN, SH, LO), not to the UID, date or time.
            _StudyInstanceUID = (theStudyInstanceUID == null) ? null : new UI(theStudyInstanceUID);
            // One DateTime feeds both StudyDate and StudyTime, so the two are either both present
            // or both absent. A null argument leaves both out of ToDataset's output, and a value
            // is passed unchanged to both DA and TM.
            _StudyDate = (theStudyDateTime.HasValue) ? new DA(theStudyDateTime.Value) : null;
            _StudyTime = (theStudyDateTime.HasValue) ? new TM(theStudyDateTime.Value) : null;
            _ReferringPhysicianName = (theReferringPhysicianName == null) ? null : new PN(theReferringPhysicianName, theEncoding);
            _StudyId = (theStudyId == null) ? null : new SH(theStudyId, theEncoding);
            _AccessionNumber = (theAccessionNumber == null) ? null : new SH(theAccessionNumber, theEncoding);
            _StudyDescription = (theStudyDescription == null) ? null : new LO(theStudyDescription, theEncoding);
            _PhysiciansOfRecord = (thePhysiciansOfRecord == null) ? null : new PN(thePhysiciansOfRecord, theEncoding);
            _NameOfPhysiciansReadingStudy = (theNameOfPhysiciansReadingStudy == null) ? null : new PN(theNameOfPhysiciansReadingStudy, theEncoding);
        }

        /// <summary>
        /// Same null handling as the constructor above, but the text values are built with their
        /// single-argument constructors and no encoding.
        /// </summary>
        public StudyModule(string theStudyInstanceUID, DateTime? theStudyDateTime,string theReferringPhysicianName,string theStudyId, string theAccessionNumber,string theStudyDescription, string thePhysiciansOfRecord, string theNameOfPhysiciansReadingStudy)
        {
            _StudyInstanceUID = (theStudyInstanceUID == null) ? null : new UI(theStudyInstanceUID);
            _StudyDate = (theStudyDateTime.HasValue) ? new DA(theStudyDateTime.Value) : null;
            _StudyTime = (theStudyDateTime.HasValue) ? new TM(theStudyDateTime.Value) : null;
            _ReferringPhysicianName = (theReferringPhysicianName == null) ? null : new PN(theReferringPhysicianName);
            _StudyId = (theStudyId == null) ? null : new SH(theStudyId);
            _AccessionNumber = (theAccessionNumber == null) ? null : new SH(theAccessionNumber);
            _StudyDescription = (theStudyDescription == null) ? null : new LO(theStudyDescription);
            _PhysiciansOfRecord = (thePhysiciansOfRecord == null) ? null : new PN(thePhysiciansOfRecord);
            _NameOfPhysiciansReadingStudy = (theNameOfPhysiciansReadingStudy == null) ? null : new PN(theNameOfPhysiciansReadingStudy);
        }

        /// <summary>
        ///   This constructor is used to construct the module data from a
        ///   Dataset containing the module attributes.  
        /// </summary>
        /// <param name="theDataset">
        ///   Dataset containing the module attributes.  
        /// </param>
        public StudyModule(Dataset theDataset)
        {
            // The values are taken exactly as the dataset supplies them. Nothing is checked until
            // ValidateModule is called.
            ReadModuleAttributesFromDataset(theDataset);
        }

        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Each getter matches the field's value type. PN is used for all three name
            // attributes, and SH for both StudyId and AccessionNumber.
            _StudyInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_StudyInstanceUID));
            _StudyDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_StudyDate));
            _StudyTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_StudyTime));
            _ReferringPhysicianName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_ReferringPhysicianName));
            _StudyId = theDataset.GetDataElementSHValue(new DataElementTag(TAG_StudyId));
            _AccessionNumber = theDataset.GetDataElementSHValue(new DataElementTag(TAG_AccessionNumber));
            _StudyDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_StudyDescription));
            _PhysiciansOfRecord = theDataset.GetDataElementPNValue(new DataElementTag(TAG_PhysiciansOfRecord));
            _NameOfPhysiciansReadingStudy = theDataset.GetDataElementPNValue(new DataElementTag(TAG_NameOfPhysiciansReadingStudy));
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            // Creates a new Dataset on every call and adds only the non-null attributes. StudyId
            // is added before AccessionNumber, the reverse of the constant declarations.
            Dataset dataset = new Dataset();
            if (this.StudyInstanceUID != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_StudyInstanceUID), this.StudyInstanceUID));
            }
            if (this.StudyDate != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_StudyDate), this.StudyDate));
            }
            if (this.StudyTime != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_StudyTime), this.StudyTime));
            }
            if (this.ReferringPhysicianName != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_ReferringPhysicianName), this.ReferringPhysicianName));
            }
            if (this.StudyId != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_StudyId), this.StudyId));
            }
            if (this.AccessionNumber != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_AccessionNumber), this.AccessionNumber));
            }
            if (this.StudyDescription != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_StudyDescription), this.StudyDescription));
            }
            if (this.PhysiciansOfRecord != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_PhysiciansOfRecord), this.PhysiciansOfRecord));
            }
            if (this.NameOfPhysiciansReadingStudy != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(StudyModule.TAG_NameOfPhysiciansReadingStudy), this.NameOfPhysiciansReadingStudy));
            }
            return dataset;
        }

        #endregion

        /// <summary>
        ///   Creates a  Dataset  from the data in this Module and return this dataset. 
        /// </summary>
        /// <returns> The created Dataset instance. </returns>
        public Dataset ToDataset()
        {
            // Every call returns a new Dataset built from the current field values.
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        ///   Validates the module to make sure all attributes have valid values.
        /// </summary>
        /// <exception>
        ///   The method will throw a ModuleValidationException if a validation
        ///   error is found in the Module.
        /// </exception>
        public void ValidateModule()
        {
            // Runs the list-returning overload and throws one ModuleValidationException listing
            // every collected error when validation fails.
            List<string> validationErrors = null;

            if(!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }
        
        /// <summary>
        ///   Validates the module to make sure all attributes have valid values.
        /// </summary>
        ///  <param name="theValidationErrors">
        ///   In case of validation errors this list contains a list of errormessages
        ///   describing all the validation errors found. 
        /// </param>
        /// <returns>
        ///   true if valid. false if invalid.
        /// </returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            // The list is always non-null, and every check runs so all errors are reported
            // together.
            theValidationErrors = new List<string>();
                
            if(this.StudyInstanceUID == null || this.StudyInstanceUID.IsEmpty)
            {
                // StudyInstanceUID counts as not set when it is null or when its IsEmpty is true.
                theValidationErrors.Add("StudyInstanceUID has not been set");
            }
            // These three checks test presence only: a non-null object passes whatever its
            // content. For example, constructing with theStudyId as "" creates an SH and raises no
            // "StudyId is required" error, unlike an empty StudyInstanceUID.
            if (this.ReferringPhysicianName == null)
            {
                theValidationErrors.Add("ReferringPhysicianName is required");
            }
            if (this.StudyId == null)
            {
                theValidationErrors.Add("StudyId is required");
            }
            if (this.AccessionNumber == null)
            {
                theValidationErrors.Add("AccessionNumber is required");
            }
            // Multiplicity checks apply only to present attributes. PhysiciansOfRecord and
            // NameOfPhysiciansReadingStudy are not checked, so they may hold several names.
            if (this.StudyInstanceUID != null && this.StudyInstanceUID.VM != 1)
            {
                theValidationErrors.Add("StudyInstanceUID value multiplicity shall be equal to 1");
            }
            // StudyDate and StudyTime are optional. When both are absent they pass, and when
            // present each must hold exactly one value.
            if (this.StudyDate != null && this.StudyDate.VM != 1)
            {
                theValidationErrors.Add("StudyDate value multiplicity shall be equal to 1");
            }
            if (this.StudyTime != null && this.StudyTime.VM != 1)
            {
                theValidationErrors.Add("StudyTime value multiplicity shall be equal to 1");
            }
            if (this.ReferringPhysicianName != null && this.ReferringPhysicianName.VM != 1)
            {
                theValidationErrors.Add("ReferringPhysicianName value multiplicity shall be equal to 1");
            }
            if (this.StudyId != null && this.StudyId.VM != 1)
            {
                theValidationErrors.Add("StudyId value multiplicity shall be equal to 1");
            }
            if (this.AccessionNumber != null && this.AccessionNumber.VM != 1)
            {
                theValidationErrors.Add("AccessionNumber value multiplicity shall be equal to 1");
            }
            if (this.StudyDescription != null && this.StudyDescription.VM != 1)
            {
                theValidationErrors.Add("StudyDescription value multiplicity shall be equal to 1");
            }

            // True exactly when no check added a message.
            return (theValidationErrors.Count == 0);
        }
    }
}
