/*
 * Holds the general series attributes of a dataset as typed values and converts them to and from a
 * Dataset, following the same pattern as the equipment module. The Dataset constructor reads every
 * tag through a typed getter, and ToDataset writes only the non-null attributes. ValidateModule
 * reports problems either as a list or as ModuleValidationException. Validation here goes further,
 * checking that Modality and SeriesInstanceUID are set and non-empty and that four coded
 * attributes match the names in the nested enums. Modality has no setter, so it can only come from
 * the string constructor or the dataset being read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Unlike the other attributes, Modality is fixed at construction; every other property can be
    /// reassigned or cleared to null.
    /// </summary>
    public class GeneralSeriesModule

    {
       #region Attribute Tags

        /// <summary>
        /// Tag strings are shared by the reader and the writer below; each pairs with one property
        /// whose type decides the getter used in both places.
        /// </summary>
        public const string TAG_Modality = "0008,0060";
        public const string TAG_SeriesInstanceUID = "0020,000E";
        public const string TAG_SeriesNumber = "0020,0011";
        public const string TAG_Laterality = "0020,0060";
        public const string TAG_SeriesDate = "0008,0021";
        public const string TAG_SeriesTime = "0008,0031";
        public const string TAG_PerformingPhysiciansName = "0008,1050";
        public const string TAG_ProtocolName = "0018,1030";
        public const string TAG_SeriesDescription = "0008,103E";
        public const string TAG_OperatorsName = "0008,1070";
        public const string TAG_BodyPartExamined = "0018,0015";
        public const string TAG_PatientPosition = "0018,5100";
        public const string TAG_AnatomicalOrientationType = "0010,2210";

        #endregion

       #region Enums

        /// <summary>
        /// The enums exist for validation only: ValidateModule compares the text of an attribute
        /// with their member names through Enum.IsDefined, so the names, not the numeric values,
        /// are what matter. Adding a member makes that text accepted; renaming one rejects the old
        /// text.
        /// </summary>
        public enum AnatomicalOrientationTypeValues
        {
            BIPED,
            QUADRUPED
        }
        /// <summary>
        /// Only R and L are accepted for Laterality; an unset or empty Laterality is not checked
        /// against this list.
        /// </summary>
        public enum LateralityValues
        {
            R,
            L
        }
        /// <summary>
        /// Accepted Modality codes; a Modality whose text is not one of these member names produces
        /// "Modality invalid value".
        /// </summary>
        public enum ModalityValues
        {
            CR,
            CT,
            MR,
            NM,
            US,
            OT,
            BI,
            DG,
            ES,
            LS,
            PT,
            RG,
            TG,
            XA,
            RF,
            RTIMAGE,
            RTDOSE,
            RTSTRUCT,
            RTPLAN,
            RTRECORD,
            HC,
            DX,
            MG,
            IO,
            PX,
            GM,
            SM,
            XC,
            PR,
            AU,
            ECG,
            EPS,
            HD,
            SR,
            IVUS,
            OP,
            SMR,
            AR,
            KER,
            VA,
            SRF,
            OCT,
            LEN,
            OPV,
            OPM,
            OAM,
            RESP,
            KO,
            SEG,
            REG,
            OPT,
            BDUS,
            BMD,
            DOC,
            FID,
            PLAN,
            IOL,
            IVOCT
        }
        /// <summary>
        /// Accepted PatientPosition codes. BodyPartExamined, also typed CS, has no enum and is
        /// never value-checked.
        /// </summary>
        public enum PatientPositionValues
        {
            HFP,
            HFS,
            HFDR,
            HFDL,
            FFDR,
            FFDL,
            FFP,
            FFS
        }


       #endregion

       #region Module Attributes

        /// <summary>
        /// Read-only: there is no setter, so changing Modality means constructing a new module.
        /// </summary>
        private CS _Modality;
        public CS Modality
        {
            get { return(_Modality);}
        }
        private UI _SeriesInstanceUID;
        public UI SeriesInstanceUID
        {
            get { return(_SeriesInstanceUID);}
            set { _SeriesInstanceUID = value;}
        }
        private IS _SeriesNumber;
        public IS SeriesNumber
        {
            get { return(_SeriesNumber);}
            set { _SeriesNumber = value;}
        }
        private CS _Laterality;
        public CS Laterality
        {
            get { return(_Laterality);}
            set { _Laterality = value;}
        }
        private DA _SeriesDate;
        public DA SeriesDate
        {
            get { return(_SeriesDate);}
            set { _SeriesDate = value;}
        }
        private TM _SeriesTime;
        public TM SeriesTime
        {
            get { return(_SeriesTime);}
            set { _SeriesTime = value;}
        }
        private PN _PerformingPhysiciansName;
        public PN PerformingPhysiciansName
        {
            get { return(_PerformingPhysiciansName);}
            set { _PerformingPhysiciansName = value;}
        }
        private LO _ProtocolName;
        public LO ProtocolName
        {
            get { return(_ProtocolName);}
            set { _ProtocolName = value;}
        }
        private LO _SeriesDescription;
        public LO SeriesDescription
        {
            get { return(_SeriesDescription);}
            set { _SeriesDescription = value;}
        }
        private PN _OperatorsName;
        public PN OperatorsName
        {
            get { return(_OperatorsName);}
            set { _OperatorsName = value;}
        }
        private CS _BodyPartExamined;
        public CS BodyPartExamined
        {
            get { return(_BodyPartExamined);}
            set { _BodyPartExamined = value;}
        }
        private CS _PatientPosition;
        public CS PatientPosition
        {
            get { return(_PatientPosition);}
            set { _PatientPosition = value;}
        }
        private CS _AnatomicalOrientationType;
        public CS AnatomicalOrientationType
        {
            get { return(_AnatomicalOrientationType);}
            set { _AnatomicalOrientationType = value;}
        }

       #endregion


       #region Constructors

        /// <summary>
        /// Wraps each non-null string in a new CS or UI; a null argument leaves that attribute
        /// null, which ValidateModule later reports as not set. An empty string is still wrapped,
        /// so it is left to the IsEmpty test in ValidateModule to judge. All other attributes start
        /// null.
        /// </summary>
        public GeneralSeriesModule(string theModality, string theSeriesInstanceUID)
        {
            _Modality = theModality == null ? null : new CS(theModality);
            _SeriesInstanceUID = theSeriesInstanceUID == null ? null : new UI(theSeriesInstanceUID);
            _SeriesNumber = null;
            _Laterality = null;
            _SeriesDate = null;
            _SeriesTime = null;
            _PerformingPhysiciansName = null;
            _ProtocolName = null;
            _SeriesDescription = null;
            _OperatorsName = null;
            _BodyPartExamined = null;
            _PatientPosition = null;
            _AnatomicalOrientationType = null;
        }

        /// <summary>
        /// Reads Modality from the dataset as well, which is the only other way it gets a value; no
        /// validation runs here.
        /// </summary>
        public GeneralSeriesModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Assigns all thirteen fields, each with the getter matching its property's type; the CS
        /// getter serves five of them, so a tag moved to another type must change its getter here
        /// too.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _Modality = theDataset.GetDataElementCSValue(new DataElementTag(TAG_Modality));
            _SeriesInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_SeriesInstanceUID));
            _SeriesNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_SeriesNumber));
            _Laterality = theDataset.GetDataElementCSValue(new DataElementTag(TAG_Laterality));
            _SeriesDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_SeriesDate));
            _SeriesTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_SeriesTime));
            _PerformingPhysiciansName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_PerformingPhysiciansName));
            _ProtocolName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ProtocolName));
            _SeriesDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_SeriesDescription));
            _OperatorsName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_OperatorsName));
            _BodyPartExamined = theDataset.GetDataElementCSValue(new DataElementTag(TAG_BodyPartExamined));
            _PatientPosition = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PatientPosition));
            _AnatomicalOrientationType = theDataset.GetDataElementCSValue(new DataElementTag(TAG_AnatomicalOrientationType));
        }

        /// <summary>
        /// Creates a new Dataset per call and adds a DataElement only for each non-null attribute,
        /// in tag-constant order. Emptiness is not tested here: an attribute that is set but empty
        /// is still written, while a null one is left out. With only Modality and SeriesInstanceUID
        /// set, the result holds exactly two elements.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();
            if(Modality != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Modality), Modality));
			}
            if(SeriesInstanceUID != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesInstanceUID), SeriesInstanceUID));
			}
            if(SeriesNumber != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesNumber), SeriesNumber));
			}
            if(Laterality != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Laterality), Laterality));
			}
            if(SeriesDate != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesDate), SeriesDate));
			}
            if(SeriesTime != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesTime), SeriesTime));
			}
            if(PerformingPhysiciansName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PerformingPhysiciansName), PerformingPhysiciansName));
			}
            if(ProtocolName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ProtocolName), ProtocolName));
			}
            if(SeriesDescription != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SeriesDescription), SeriesDescription));
			}
            if(OperatorsName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OperatorsName), OperatorsName));
			}
            if(BodyPartExamined != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_BodyPartExamined), BodyPartExamined));
			}
            if(PatientPosition != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientPosition), PatientPosition));
			}
            if(AnatomicalOrientationType != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AnatomicalOrientationType), AnatomicalOrientationType));
			}
            return(aDataset);
        }

       #endregion

       #region Public Methods

        /// <summary>
        /// Exports without validating; a module built with a null Modality still exports, simply
        /// without that element.
        /// </summary>
        public Dataset ToDataset()
        {
            return(GetDatasetFromModuleAttributes());
        }

        /// <summary>
        /// Delegates to ValidateModule(out) and throws ModuleValidationException carrying all
        /// collected messages when any were found.
        /// </summary>
        public void ValidateModule()
        {
            List<string> anErrorList = null;
            if(ValidateModule(out anErrorList) == false)
                throw new ModuleValidationException(anErrorList);
        }

        /// <summary>
        /// Checks run in three passes (presence, multiplicity and allowed values), and every
        /// failing check adds its own message, so one attribute can contribute more than one.
        /// Returns true exactly when no message was added; a new list is created on each call.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

			// Modality and SeriesInstanceUID must be non-null and non-empty; SeriesNumber only has
			// to be non-null, so an empty SeriesNumber passes this pass.
			if(Modality == null || Modality.IsEmpty)
				theValidationErrors.Add("Modality has not been set");
			if(SeriesInstanceUID == null || SeriesInstanceUID.IsEmpty)
				theValidationErrors.Add("SeriesInstanceUID has not been set");
			if(SeriesNumber == null)
				theValidationErrors.Add("SeriesNumber is required");
			
            // Only set attributes are multiplicity-checked; PerformingPhysiciansName and
            // OperatorsName are left out of this pass, so any VM passes for them.
            if(Modality != null && Modality.VM != 1)
                theValidationErrors.Add("Modality value multiplicity shall be equal to 1");
            if(SeriesInstanceUID != null && SeriesInstanceUID.VM != 1)
                theValidationErrors.Add("SeriesInstanceUID value multiplicity shall be equal to 1");
            if(SeriesNumber != null && SeriesNumber.VM != 1)
                theValidationErrors.Add("SeriesNumber value multiplicity shall be equal to 1");
            if(Laterality != null && Laterality.VM != 1)
                theValidationErrors.Add("Laterality value multiplicity shall be equal to 1");
            if(SeriesDate != null && SeriesDate.VM != 1)
                theValidationErrors.Add("SeriesDate value multiplicity shall be equal to 1");
            if(SeriesTime != null && SeriesTime.VM != 1)
                theValidationErrors.Add("SeriesTime value multiplicity shall be equal to 1");
            if(ProtocolName != null && ProtocolName.VM != 1)
                theValidationErrors.Add("ProtocolName value multiplicity shall be equal to 1");
            if(SeriesDescription != null && SeriesDescription.VM != 1)
                theValidationErrors.Add("SeriesDescription value multiplicity shall be equal to 1");
            if(BodyPartExamined != null && BodyPartExamined.VM != 1)
                theValidationErrors.Add("BodyPartExamined value multiplicity shall be equal to 1");
            if(PatientPosition != null && PatientPosition.VM != 1)
                theValidationErrors.Add("PatientPosition value multiplicity shall be equal to 1");
            if(AnatomicalOrientationType != null && AnatomicalOrientationType.VM != 1)
                theValidationErrors.Add("AnatomicalOrientationType value multiplicity shall be equal to 1");

			// Value checks skip null and empty attributes, so an empty Modality gives only the
			// not-set message above, never an invalid-value one. The text from ToString must equal
			// an enum member name exactly, since Enum.IsDefined with a string is case-sensitive:
			// if ToString yields CT it passes, and if it yields ct it fails with "Modality invalid
			// value".
			if(Modality != null && !Modality.IsEmpty && !Enum.IsDefined(typeof(ModalityValues), Modality.ToString()))
				theValidationErrors.Add("Modality invalid value");
			if(Laterality != null && !Laterality.IsEmpty && !Enum.IsDefined(typeof(LateralityValues), Laterality.ToString()))
				theValidationErrors.Add("Laterality invalid value");
			if(PatientPosition != null && !PatientPosition.IsEmpty && !Enum.IsDefined(typeof(PatientPositionValues), PatientPosition.ToString()))
				theValidationErrors.Add("PatientPosition invalid value");
			if(AnatomicalOrientationType != null && !AnatomicalOrientationType.IsEmpty && !Enum.IsDefined(typeof(AnatomicalOrientationTypeValues), AnatomicalOrientationType.ToString()))
				theValidationErrors.Add("AnatomicalOrientationType invalid value");
			
            return(theValidationErrors.Count == 0);
        }

       #endregion
    }
}
