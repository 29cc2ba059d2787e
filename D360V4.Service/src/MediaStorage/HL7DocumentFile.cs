using System;
using System.Collections.Generic;
using System.Linq;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

using D360V4.Service.Modules;

namespace D360V4.Service.MediaStorage
{
	/// <summary>
	/// Represents a HL7 structured document file
	/// </summary>
	public class HL7DocumentFile
	{
		private string _FileName;
		private string _PatientId;
		private string _PatientsName;
		private string _SpecificCharacterSet;
		private System.String _PatientsSex;
		private System.Nullable<DateTime> _PatientsBirthDate;
		
		HL7StructuredDocumentDirectoryRecordItem _HL7StructuredDocumentDirectoryRecordItem;

		public string FileName
		{
			get { return this._FileName; }
		}

		public string PatientId
		{
			get { return this._PatientId; }
		}

		public string PatientsName
		{
			get { return this._PatientsName; }
		}

		public string SpecificCharacterSet 
		{
			get { return this._SpecificCharacterSet; }
		}

		public System.String PatientsSex
		{
			get { return this._PatientsSex; }
		}

		public System.Nullable<DateTime> PatientsBirthDate 
		{
			get { return this._PatientsBirthDate; }
		}

		public HL7StructuredDocumentDirectoryRecordItem HL7StructuredDocumentDirectoryRecordItem
		{
			get { return this._HL7StructuredDocumentDirectoryRecordItem; }
		}

		/// <summary>
		/// Character set, sex and birth date stay null with this overload.
		/// </summary>
		public HL7DocumentFile(string theFileName, string thePatientId, string thePatientsName,HL7StructuredDocumentDirectoryRecordItem theHL7StructuredDocumentDirectoryRecordItem)
		{
			this._FileName = theFileName;
			this._PatientId = thePatientId;
			this._PatientsName = thePatientsName;
			this._PatientsSex = null;
			this._PatientsBirthDate = null;
			this._SpecificCharacterSet = null;

			this._HL7StructuredDocumentDirectoryRecordItem = theHL7StructuredDocumentDirectoryRecordItem;
		}

		public HL7DocumentFile(string theFileName, string thePatientId, string thePatientsName, string theSpecificCharacterSet,System.String thePatientsSex, System.Nullable< DateTime> thePatientsBirthDate,  HL7StructuredDocumentDirectoryRecordItem theHL7StructuredDocumentDirectoryRecordItem)
		{
			this._FileName = theFileName;
			this._PatientId = thePatientId;
			this._PatientsName = thePatientsName;
			this._PatientsSex = thePatientsSex;
			this._PatientsBirthDate = thePatientsBirthDate;
			this._SpecificCharacterSet = theSpecificCharacterSet;

			this._HL7StructuredDocumentDirectoryRecordItem = theHL7StructuredDocumentDirectoryRecordItem;
		}
	}

	/// <summary>
	/// Represents one structured document directory record item
	/// </summary>
	public class HL7StructuredDocumentDirectoryRecordItem
	{
		/// <summary>
		/// (0008,0005)VR=CS VM=1-n Specific Character Set
		/// </summary>
		public const string TAG_SpecificCharacterSet = "0008,0005";

		/// <summary>
		/// (0040,E001)VR=ST VM=1 HL7 Instance Identifier
		/// </summary>
		public const string TAG_HL7InstanceIdentifier = "0040,E001";

		/// <summary>
		/// (0040,E004)VR=DT VM=1 HL7 Document Effective Time
		/// </summary>
		public const string TAG_HL7DocumentEffectiveTime = "0040,E004";

		/// <summary>
		/// (0040,E006)VR=SQ VM=1 HL7 Document Type Code Sequence
		/// </summary>
		public const string TAG_HL7DocumentTypeCodeSequence = "0040,E006";
		
		/// <summary>
		/// (0042,0010)VR=ST VM=1 Document Title
		/// </summary>
		public const string TAG_DocumentTitle = "0042,0010";

		private CS _SpecificCharacterSet;
		private ST _HL7InstanceIdentifier;
		private DT _HL7DocumentEffectiveTime;
		private ST _DocumentTitle;

		private List<CodeItem> _HL7DocumentTypeCodeSequence;

		public CS SpecificCharacterSet 
		{
			get { return this._SpecificCharacterSet; }
		}

		public ST HL7InstanceIdentifier 
		{
			get { return this._HL7InstanceIdentifier; }
		}

		public DT HL7DocumentEffectiveTime 
		{
			get { return this._HL7DocumentEffectiveTime; }
		}

		public ST DocumentTitle 
		{
			get { return this._DocumentTitle; }
		}

		public List<CodeItem> HL7DocumentTypeCodeSequence 
		{
			get { return this._HL7DocumentTypeCodeSequence; }
		}

		/// <summary>
		/// The effective time is a non-nullable DateTime, so it is always set here; a null
		/// identifier is kept as null and fails validation.
		/// </summary>
		public HL7StructuredDocumentDirectoryRecordItem(string theHL7InstanceIdentifier, DateTime theHL7DocumentEffectiveTime)
		{
			this._SpecificCharacterSet = null;
			this._HL7InstanceIdentifier = theHL7InstanceIdentifier != null ? new ST(theHL7InstanceIdentifier) : null;
			this._HL7DocumentEffectiveTime = new DT(theHL7DocumentEffectiveTime);
			this._DocumentTitle = null;
			this._HL7DocumentTypeCodeSequence = null;
		}

		public HL7StructuredDocumentDirectoryRecordItem(Dataset theDataset)
		{
			this.ReadModuleAttributesFromDataset(theDataset);
		}

		/// <summary>
		/// Read the module attributes from the specified dataset
		/// </summary>
		/// <param name="theDataset">dataset that contains the module attributes</param>
		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			_SpecificCharacterSet = theDataset.GetDataElementCSValue(new DataElementTag(TAG_SpecificCharacterSet));
			_HL7InstanceIdentifier = theDataset.GetDataElementSTValue(new DataElementTag(TAG_HL7InstanceIdentifier));
			_HL7DocumentEffectiveTime = theDataset.GetDataElementDTValue(new DataElementTag(TAG_HL7DocumentEffectiveTime));
			_DocumentTitle = theDataset.GetDataElementSTValue(new DataElementTag(TAG_DocumentTitle));

			// The code list is only created when the sequence element exists, so null means
			// absent, while an empty list means a present sequence with no items.
			DataElement hl7DocumentTypeCodeSequenceDataElmt = theDataset.GetDataElement(new DataElementTag(TAG_HL7DocumentTypeCodeSequence));
			if (hl7DocumentTypeCodeSequenceDataElmt != null)
			{
				this._HL7DocumentTypeCodeSequence = new List<CodeItem>();
				foreach (SequenceItem hl7DocumentTypeCodeDataSetItem in hl7DocumentTypeCodeSequenceDataElmt.ItemSequenceField)
				{
					this._HL7DocumentTypeCodeSequence.Add(new CodeItem(hl7DocumentTypeCodeDataSetItem.Dataset));
				}
			}
		}

		/// <summary>
		/// Builds a dataset from the current instance attributes
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset theDataset = new Dataset();

			if (this.SpecificCharacterSet != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SpecificCharacterSet), this.SpecificCharacterSet));

			if (this.HL7InstanceIdentifier != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_HL7InstanceIdentifier), this.HL7InstanceIdentifier));

			if (this.HL7DocumentEffectiveTime != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_HL7DocumentEffectiveTime), this.HL7DocumentEffectiveTime));

			if (this.DocumentTitle != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DocumentTitle), this.DocumentTitle));

			// Each code item is validated by its own ToDataset, so one bad code throws here even
			// though this module's own checks passed.
			if (this.HL7DocumentTypeCodeSequence != null)
			{
				List<SequenceItem> hl7DocumentTypeCodeSetItems = new List<SequenceItem>();

				foreach (CodeItem hl7DocumentTypeCodeItem in this.HL7DocumentTypeCodeSequence)
				{
					hl7DocumentTypeCodeSetItems.Add(new SequenceItem(hl7DocumentTypeCodeItem.ToDataset()));
				}

				// A non-null but empty list still writes the sequence element, with no items.
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_HL7DocumentTypeCodeSequence), hl7DocumentTypeCodeSetItems));
			}

			return theDataset;
		}

		/// <summary>
		/// Validate the module values and return the module as a dataset
		/// </summary>
		/// <returns></returns>
		public Dataset ToDataset()
		{
			this.ValidateModule();

			return this.GetDatasetFromModuleAttributes();
		}

		/// <summary>
		/// Validate the module state and throw an exception if the module state is invalid
		/// </summary>
		public void ValidateModule()
		{
			List<string> validationErrors = null;

			if (!ValidateModule(out validationErrors))
				throw new ModuleValidationException(validationErrors);
		}

		/// <summary>
		/// Validate the module state and outouts a list of validation errors
		/// </summary>
		/// <param name="validationErrors">list of the validation errors encountered</param>
		/// <returns>true if the module is valid, false if the module contains validation errors</returns>
		public bool ValidateModule(out List<string> theValidationErrors)
		{
			// Character set, title and code sequence are optional, with no multiplicity checks
			// here.
			theValidationErrors = new List<string>();

			if(this.HL7InstanceIdentifier == null || this.HL7InstanceIdentifier.IsEmpty)
				theValidationErrors.Add("HL7InstanceIdentifier has not been set");

			if (this.HL7DocumentEffectiveTime == null || this.HL7DocumentEffectiveTime.IsEmpty)
				theValidationErrors.Add("HL7DocumentEffectiveTime has not been set");

			return theValidationErrors.Count == 0;
		}
	}

	/// <summary>
	/// Represents an invalid DICOM file
	/// </summary>
	public class InvalidDICOMFileException : System.Exception
	{
		/// <summary>
		/// Create a new invalid DICOM file exception
		/// </summary>
		public InvalidDICOMFileException() : base()
		{
		}
	}
}
