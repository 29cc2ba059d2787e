/*
 * Holds one set of study-level attributes, each stored as a typed value object, and converts them
 * to and from a Dataset. An instance is filled either from seven strings, with every other
 * attribute left null, or by reading all 31 tags from an existing Dataset. After construction the
 * attributes are read-only, because there are no setters. ToDataset checks the values first and
 * throws ModuleValidationException with the full error list. Only when every check passes does it
 * build a new Dataset holding just the attributes that are not null.
 */
using System;
using System.Collections.Generic;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.ApplicationEntity.DIMSE.InformationModel
{
	/// <summary>
	/// Each attribute is kept in three matching parts: a tag constant, a private field with its
	/// read-only property, and one line in each of the read, write and validate methods. Adding an
	/// attribute means touching all of them.
	/// </summary>
	public class StudyLevelKeys
	{
		/// <summary>
		/// Tags are written as "group,element" hex strings and passed to the DataElementTag
		/// constructor. Both ReadModuleAttributesFromDataset and GetDatasetFromModuleAttributes use
		/// these constants, so editing one value changes both the tag that is read and the tag that
		/// is written.
		/// </summary>
		public const string TAG_StudyDate = "0008,0020";
		public const string TAG_StudyTime = "0008,0030";
		public const string TAG_AccessionNumber = "0008,0050";
		public const string TAG_PatientsName = "0010,0010";
		public const string TAG_PatientsID = "0010,0020";
		public const string TAG_StudyId = "0020,0010";
		public const string TAG_StudyInstanceUID = "0020,000D";
		public const string TAG_ModalitiesInStudy = "0008,0061";
		public const string TAG_SOPClassesInStudy = "0008,0062";
		public const string TAG_ReferringPhysicianName = "0008,0090";
		public const string TAG_StudyDescription = "0008,1030";
		public const string TAG_NameOfPhysiciansReadingStudy = "0008,1060";
		public const string TAG_AdmittingDiagnosesDescription = "0008,1080";
		public const string TAG_IssuerOfPatientId = "0010,0021";
		public const string TAG_PatientsBirthDate = "0010,0030";
		public const string TAG_PatientsBirthTime = "0010,0032";
		public const string TAG_PatientsSex = "0010,0040";
		public const string TAG_OtherPatientIds = "0010,1000";
		public const string TAG_OtherPatientNames = "0010,1001";
		public const string TAG_PatientsAge = "0010,1010";
		public const string TAG_PatiensSize = "0010,1020";
		public const string TAG_PatientsWeight = "0010,1030";
		public const string TAG_EthnicGroup = "0010,2160";
		public const string TAG_Occupation = "0010,2180";
		public const string TAG_AdditionalPatientHistory = "0010,21B0";
		public const string TAG_PatientsComments = "0010,4000";
		public const string TAG_NumberOfPatientRelatedStudies = "0020,1200";
		public const string TAG_NumberOfPatientRelatedSeries = "0020,1202";
		public const string TAG_NumberOfPatientRelatedInstances = "0020,1204";
		public const string TAG_NumberOfStudyRelatedSeries = "0020,1206";
		public const string TAG_NumberOfStudyRelatedInstances = "0020,1208";
		
		/// <summary>
		/// A null field means the attribute is absent. Only the constructors assign these fields,
		/// so after construction the values cannot be replaced through this class.
		/// </summary>
		private DA _StudyDate;
		public DA StudyDate => _StudyDate;
		private TM _StudyTime;
		public TM StudyTime => _StudyTime;
		private SH _AccessionNumber;
		public SH AccessionNumber => _AccessionNumber;
		private PN _PatientsName;
		public PN PatientsName => _PatientsName;
		private LO _PatientsID;
		public LO PatientsID => _PatientsID;
		private SH _StudyId;
		public SH StudyId => _StudyId;
		private UI _StudyInstanceUID;
		public UI StudyInstanceUID => _StudyInstanceUID;
		private CS _ModalitiesInStudy;
		public CS ModalitiesInStudy => _ModalitiesInStudy;
		private UI _SOPClassesInStudy;
		public UI SOPClassesInStudy => _SOPClassesInStudy;
		private PN _ReferringPhysicianName;
		public PN ReferringPhysicianName => _ReferringPhysicianName;
		private LO _StudyDescription;
		public LO StudyDescription => _StudyDescription;
		private PN _NameOfPhysiciansReadingStudy;
		public PN NameOfPhysiciansReadingStudy => _NameOfPhysiciansReadingStudy;
		private LO _AdmittingDiagnosesDescription;
		public LO AdmittingDiagnosesDescription => _AdmittingDiagnosesDescription;
		private LO _IssuerOfPatientId;
		public LO IssuerOfPatientId => _IssuerOfPatientId;
		private DA _PatientsBirthDate;
		public DA PatientsBirthDate => _PatientsBirthDate;
		private TM _PatientsBirthTime;
		public TM PatientsBirthTime => _PatientsBirthTime;
		private CS _PatientsSex;
		public CS PatientsSex => _PatientsSex;
		private LO _OtherPatientIds;
		public LO OtherPatientIds => _OtherPatientIds;
		private PN _OtherPatientNames;
		public PN OtherPatientNames => _OtherPatientNames;
		private AS _PatientsAge;
		public AS PatientsAge => _PatientsAge;
		private DS _PatiensSize;
		public DS PatiensSize => _PatiensSize;
		private DS _PatientsWeight;
		public DS PatientsWeight => _PatientsWeight;
		private SH _EthnicGroup;
		public SH EthnicGroup => _EthnicGroup;
		private SH _Occupation;
		public SH Occupation => _Occupation;
		private LT _AdditionalPatientHistory;
		public LT AdditionalPatientHistory => _AdditionalPatientHistory;
		private LT _PatientsComments;
		public LT PatientsComments => _PatientsComments;
		private IS _NumberOfPatientRelatedStudies;
		public IS NumberOfPatientRelatedStudies => _NumberOfPatientRelatedStudies;
		private IS _NumberOfPatientRelatedSeries;
		public IS NumberOfPatientRelatedSeries => _NumberOfPatientRelatedSeries;
		private IS _NumberOfPatientRelatedInstances;
		public IS NumberOfPatientRelatedInstances => _NumberOfPatientRelatedInstances;
		private IS _NumberOfStudyRelatedSeries;
		public IS NumberOfStudyRelatedSeries => _NumberOfStudyRelatedSeries;
		private IS _NumberOfStudyRelatedInstances;
		public IS NumberOfStudyRelatedInstances => _NumberOfStudyRelatedInstances;
		
		/// <summary>
		/// Builds the keys from raw strings. A null argument leaves its attribute null, so that
		/// attribute fails the "has not been set" check later. Any non-null string is wrapped in
		/// its value type, such as DA for the date or UI for the instance UID.
		/// </summary>
		public StudyLevelKeys(
			string theStudyDate
			, string theStudyTime
			, string theAccessionNumber
			, string thePatientsName
			, string thePatientId
			, string theStudyId
			, string theStudyInstanceUID
			)
		{
			//Type 1,2,3
            _StudyDate = theStudyDate != null ? new DA(theStudyDate) : null;
            // Each argument is wrapped in the value type that matches its tag. The same types come
            // back from the Dataset getters, so both constructors produce fields of identical
            // types.
            _StudyTime = theStudyTime != null ? new TM(theStudyTime) : null;
            _AccessionNumber = theAccessionNumber != null ? new SH(theAccessionNumber) : null;
            _PatientsName = thePatientsName != null ? new PN(thePatientsName) : null;
            _PatientsID = thePatientId != null ? new LO(thePatientId) : null;
            _StudyId = theStudyId != null ? new SH(theStudyId) : null;
            _StudyInstanceUID = theStudyInstanceUID != null ? new UI(theStudyInstanceUID) : null;
			// The remaining 24 attributes start as null, the same as the default for reference
			// fields. An object built by this constructor can therefore put at most the seven tags
			// above into ToDataset's output.
			_ModalitiesInStudy = null;
			_SOPClassesInStudy = null;
			_ReferringPhysicianName = null;
			_StudyDescription = null;
			_NameOfPhysiciansReadingStudy = null;
			_AdmittingDiagnosesDescription = null;
			_IssuerOfPatientId = null;
			_PatientsBirthDate = null;
			_PatientsBirthTime = null;
			_PatientsSex = null;
			_OtherPatientIds = null;
			_OtherPatientNames = null;
			_PatientsAge = null;
			_PatiensSize = null;
			_PatientsWeight = null;
			_EthnicGroup = null;
			_Occupation = null;
			_AdditionalPatientHistory = null;
			_PatientsComments = null;
			_NumberOfPatientRelatedStudies = null;
			_NumberOfPatientRelatedSeries = null;
			_NumberOfPatientRelatedInstances = null;
			_NumberOfStudyRelatedSeries = null;
			_NumberOfStudyRelatedInstances = null;
		}
		
		/// <summary>
		/// Fills every attribute from the dataset and does no checking at this point. theDataset is
		/// dereferenced directly, so it must not be null. Call ValidateModule afterwards to find
		/// out whether the result is complete.
		/// </summary>
		public StudyLevelKeys(Dataset theDataset)
		{
			ReadModuleAttributesFromDataset(theDataset);
		}
		
		/// <summary>
		/// Reads all 31 tags, and each tag is fetched with the getter for its field's value type.
		/// For example, AccessionNumber, StudyId, EthnicGroup and Occupation all use
		/// GetDataElementSHValue. If a field's type changes, the getter on its line has to change
		/// with it.
		/// </summary>
		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			// Every read assigns its field unconditionally, so whatever the getter returns for a
			// tag replaces the field's value.
			_StudyDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_StudyDate));
			_StudyTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_StudyTime));
			_AccessionNumber = theDataset.GetDataElementSHValue(new DataElementTag(TAG_AccessionNumber));
			_PatientsName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_PatientsName));
			_PatientsID = theDataset.GetDataElementLOValue(new DataElementTag(TAG_PatientsID));
			_StudyId = theDataset.GetDataElementSHValue(new DataElementTag(TAG_StudyId));
			_StudyInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_StudyInstanceUID));
			_ModalitiesInStudy = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ModalitiesInStudy));
			_SOPClassesInStudy = theDataset.GetDataElementUIValue(new DataElementTag(TAG_SOPClassesInStudy));
			_ReferringPhysicianName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_ReferringPhysicianName));
			_StudyDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_StudyDescription));
			_NameOfPhysiciansReadingStudy = theDataset.GetDataElementPNValue(new DataElementTag(TAG_NameOfPhysiciansReadingStudy));
			_AdmittingDiagnosesDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_AdmittingDiagnosesDescription));
			_IssuerOfPatientId = theDataset.GetDataElementLOValue(new DataElementTag(TAG_IssuerOfPatientId));
			_PatientsBirthDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_PatientsBirthDate));
			_PatientsBirthTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_PatientsBirthTime));
			_PatientsSex = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PatientsSex));
			_OtherPatientIds = theDataset.GetDataElementLOValue(new DataElementTag(TAG_OtherPatientIds));
			_OtherPatientNames = theDataset.GetDataElementPNValue(new DataElementTag(TAG_OtherPatientNames));
			_PatientsAge = theDataset.GetDataElementASValue(new DataElementTag(TAG_PatientsAge));
			_PatiensSize = theDataset.GetDataElementDSValue(new DataElementTag(TAG_PatiensSize));
			_PatientsWeight = theDataset.GetDataElementDSValue(new DataElementTag(TAG_PatientsWeight));
			_EthnicGroup = theDataset.GetDataElementSHValue(new DataElementTag(TAG_EthnicGroup));
			_Occupation = theDataset.GetDataElementSHValue(new DataElementTag(TAG_Occupation));
			_AdditionalPatientHistory = theDataset.GetDataElementLTValue(new DataElementTag(TAG_AdditionalPatientHistory));
			_PatientsComments = theDataset.GetDataElementLTValue(new DataElementTag(TAG_PatientsComments));
			_NumberOfPatientRelatedStudies = theDataset.GetDataElementISValue(new DataElementTag(TAG_NumberOfPatientRelatedStudies));
			_NumberOfPatientRelatedSeries = theDataset.GetDataElementISValue(new DataElementTag(TAG_NumberOfPatientRelatedSeries));
			_NumberOfPatientRelatedInstances = theDataset.GetDataElementISValue(new DataElementTag(TAG_NumberOfPatientRelatedInstances));
			_NumberOfStudyRelatedSeries = theDataset.GetDataElementISValue(new DataElementTag(TAG_NumberOfStudyRelatedSeries));
			_NumberOfStudyRelatedInstances = theDataset.GetDataElementISValue(new DataElementTag(TAG_NumberOfStudyRelatedInstances));
		}
		
		/// <summary>
		/// Creates a new Dataset on every call and adds one DataElement for each attribute that is
		/// not null. Null attributes are skipped, not written as empty elements. An object built
		/// from the seven-string constructor therefore yields at most seven elements.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset ret = new Dataset();
			
			// Type 1,2,3
			if (StudyDate != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_StudyDate), StudyDate)); }
			if (StudyTime != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_StudyTime), StudyTime)); }
			if (AccessionNumber != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_AccessionNumber), AccessionNumber)); }
			if (PatientsName != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsName), PatientsName)); }
			if (PatientsID != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsID), PatientsID)); }
			if (StudyId != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_StudyId), StudyId)); }
			if (StudyInstanceUID != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_StudyInstanceUID), StudyInstanceUID)); }
			// From here on the attributes can only be non-null when the object came from the
			// Dataset constructor, because the string constructor sets them all to null.
			if (ModalitiesInStudy != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_ModalitiesInStudy), ModalitiesInStudy)); }
			if (SOPClassesInStudy != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_SOPClassesInStudy), SOPClassesInStudy)); }
			if (ReferringPhysicianName != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_ReferringPhysicianName), ReferringPhysicianName)); }
			if (StudyDescription != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_StudyDescription), StudyDescription)); }
			if (NameOfPhysiciansReadingStudy != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_NameOfPhysiciansReadingStudy), NameOfPhysiciansReadingStudy)); }
			if (AdmittingDiagnosesDescription != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_AdmittingDiagnosesDescription), AdmittingDiagnosesDescription)); }
			if (IssuerOfPatientId != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_IssuerOfPatientId), IssuerOfPatientId)); }
			if (PatientsBirthDate != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthDate), PatientsBirthDate)); }
			if (PatientsBirthTime != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthTime), PatientsBirthTime)); }
			if (PatientsSex != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsSex), PatientsSex)); }
			if (OtherPatientIds != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_OtherPatientIds), OtherPatientIds)); }
			if (OtherPatientNames != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_OtherPatientNames), OtherPatientNames)); }
			if (PatientsAge != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsAge), PatientsAge)); }
			if (PatiensSize != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatiensSize), PatiensSize)); }
			if (PatientsWeight != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsWeight), PatientsWeight)); }
			if (EthnicGroup != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_EthnicGroup), EthnicGroup)); }
			if (Occupation != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_Occupation), Occupation)); }
			if (AdditionalPatientHistory != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_AdditionalPatientHistory), AdditionalPatientHistory)); }
			if (PatientsComments != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsComments), PatientsComments)); }
			if (NumberOfPatientRelatedStudies != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPatientRelatedStudies), NumberOfPatientRelatedStudies)); }
			if (NumberOfPatientRelatedSeries != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPatientRelatedSeries), NumberOfPatientRelatedSeries)); }
			if (NumberOfPatientRelatedInstances != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPatientRelatedInstances), NumberOfPatientRelatedInstances)); }
			if (NumberOfStudyRelatedSeries != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfStudyRelatedSeries), NumberOfStudyRelatedSeries)); }
			if (NumberOfStudyRelatedInstances != null) { ret.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfStudyRelatedInstances), NumberOfStudyRelatedInstances)); }
			return ret;
		}
		
		/// <summary>
		/// Validation runs before the Dataset is built. An incomplete or multi-valued object
		/// therefore throws instead of producing partial output.
		/// </summary>
		public Dataset ToDataset()
		{
			ValidateModule();
			return GetDatasetFromModuleAttributes();
		}
		
		/// <summary>
		/// This is the throwing form of the check. The exception receives the whole list of
		/// messages, not just the first failure.
		/// </summary>
		public void ValidateModule()
		{
			// The null initializer is always replaced, because the out parameter is assigned a new
			// list before the overload returns.
			List<string> errors = null;
			if (!ValidateModule(out errors))
			{
				throw new ModuleValidationException(errors);
			}
		}
		
		/// <summary>
		/// Collects every problem instead of stopping at the first one. It returns true only when
		/// no message was added. For example, if StudyTime is null and StudyDate holds two values,
		/// the list gets "StudyTime has not been set" and "StudyDate value multiplicity shall be
		/// equal to 1", and the method returns false.
		/// </summary>
		public bool ValidateModule(out List<string> theValidationErrors)
		{
			// A new list is created on each call, so a valid object hands the caller an empty list
			// rather than null.
			theValidationErrors = new List<string>();
			
			// Type 1,2,3
			if (StudyDate == null) { theValidationErrors.Add(@"StudyDate has not been set"); }
			// The presence checks cover exactly the seven attributes that the string constructor
			// accepts. That constructor passes all of them whenever none of its arguments is null.
			if (StudyTime == null) { theValidationErrors.Add(@"StudyTime has not been set"); }
			if (AccessionNumber == null) { theValidationErrors.Add(@"AccessionNumber has not been set"); }
			if (PatientsName == null) { theValidationErrors.Add(@"PatientsName has not been set"); }
			if (PatientsID == null) { theValidationErrors.Add(@"PatientsID has not been set"); }
			if (StudyId == null) { theValidationErrors.Add(@"StudyId has not been set"); }
			if (StudyInstanceUID == null) { theValidationErrors.Add(@"StudyInstanceUID has not been set"); }
			
			// Multiplicity is checked only for values that are set. A missing attribute therefore
			// reports only "has not been set" and never a second message about its VM.
			if (StudyDate != null && StudyDate.VM != 1) { theValidationErrors.Add(@"StudyDate value multiplicity shall be equal to 1"); }
			if (StudyTime != null && StudyTime.VM != 1) { theValidationErrors.Add(@"StudyTime value multiplicity shall be equal to 1"); }
			if (AccessionNumber != null && AccessionNumber.VM != 1) { theValidationErrors.Add(@"AccessionNumber value multiplicity shall be equal to 1"); }
			if (PatientsName != null && PatientsName.VM != 1) { theValidationErrors.Add(@"PatientsName value multiplicity shall be equal to 1"); }
			if (PatientsID != null && PatientsID.VM != 1) { theValidationErrors.Add(@"PatientsID value multiplicity shall be equal to 1"); }
			if (StudyId != null && StudyId.VM != 1) { theValidationErrors.Add(@"StudyId value multiplicity shall be equal to 1"); }
			if (StudyInstanceUID != null && StudyInstanceUID.VM != 1) { theValidationErrors.Add(@"StudyInstanceUID value multiplicity shall be equal to 1"); }
			// Optional attributes are checked only for multiplicity, and a null optional value is
			// accepted. ModalitiesInStudy, SOPClassesInStudy, AdmittingDiagnosesDescription,
			// OtherPatientIds and OtherPatientNames have no check here, so they pass with any
			// number of values.
			if (ReferringPhysicianName != null && ReferringPhysicianName.VM != 1) { theValidationErrors.Add(@"ReferringPhysicianName value multiplicity shall be equal to 1"); }
			if (StudyDescription != null && StudyDescription.VM != 1) { theValidationErrors.Add(@"StudyDescription value multiplicity shall be equal to 1"); }
			if (NameOfPhysiciansReadingStudy != null && NameOfPhysiciansReadingStudy.VM != 1) { theValidationErrors.Add(@"NameOfPhysiciansReadingStudy value multiplicity shall be equal to 1"); }
			if (IssuerOfPatientId != null && IssuerOfPatientId.VM != 1) { theValidationErrors.Add(@"IssuerOfPatientId value multiplicity shall be equal to 1"); }
			if (PatientsBirthDate != null && PatientsBirthDate.VM != 1) { theValidationErrors.Add(@"PatientsBirthDate value multiplicity shall be equal to 1"); }
			if (PatientsBirthTime != null && PatientsBirthTime.VM != 1) { theValidationErrors.Add(@"PatientsBirthTime value multiplicity shall be equal to 1"); }
			if (PatientsSex != null && PatientsSex.VM != 1) { theValidationErrors.Add(@"PatientsSex value multiplicity shall be equal to 1"); }
			if (PatientsAge != null && PatientsAge.VM != 1) { theValidationErrors.Add(@"PatientsAge value multiplicity shall be equal to 1"); }
			if (PatiensSize != null && PatiensSize.VM != 1) { theValidationErrors.Add(@"PatiensSize value multiplicity shall be equal to 1"); }
			if (PatientsWeight != null && PatientsWeight.VM != 1) { theValidationErrors.Add(@"PatientsWeight value multiplicity shall be equal to 1"); }
			if (EthnicGroup != null && EthnicGroup.VM != 1) { theValidationErrors.Add(@"EthnicGroup value multiplicity shall be equal to 1"); }
			if (Occupation != null && Occupation.VM != 1) { theValidationErrors.Add(@"Occupation value multiplicity shall be equal to 1"); }
			if (AdditionalPatientHistory != null && AdditionalPatientHistory.VM != 1) { theValidationErrors.Add(@"AdditionalPatientHistory value multiplicity shall be equal to 1"); }
			if (PatientsComments != null && PatientsComments.VM != 1) { theValidationErrors.Add(@"PatientsComments value multiplicity shall be equal to 1"); }
			// The count attributes are held as IS values, and only their multiplicity is checked.
			// Their numeric content is never compared with anything in this class.
			if (NumberOfPatientRelatedStudies != null && NumberOfPatientRelatedStudies.VM != 1) { theValidationErrors.Add(@"NumberOfPatientRelatedStudies value multiplicity shall be equal to 1"); }
			if (NumberOfPatientRelatedSeries != null && NumberOfPatientRelatedSeries.VM != 1) { theValidationErrors.Add(@"NumberOfPatientRelatedSeries value multiplicity shall be equal to 1"); }
			if (NumberOfPatientRelatedInstances != null && NumberOfPatientRelatedInstances.VM != 1) { theValidationErrors.Add(@"NumberOfPatientRelatedInstances value multiplicity shall be equal to 1"); }
			if (NumberOfStudyRelatedSeries != null && NumberOfStudyRelatedSeries.VM != 1) { theValidationErrors.Add(@"NumberOfStudyRelatedSeries value multiplicity shall be equal to 1"); }
			if (NumberOfStudyRelatedInstances != null && NumberOfStudyRelatedInstances.VM != 1) { theValidationErrors.Add(@"NumberOfStudyRelatedInstances value multiplicity shall be equal to 1"); }
			// The result depends only on whether the list is empty, so adding a new check requires
			// nothing more than adding its message.
			return theValidationErrors.Count == 0;
		}
	}
}
