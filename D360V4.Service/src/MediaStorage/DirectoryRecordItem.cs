/*
 * Wraps one directory record: a set of group-0004 attributes that describe the record and its
 * referenced file, plus any other attributes kept as selection keys. The dataset constructor pulls
 * each fixed attribute out with a typed getter and copies every element whose group number is
 * above 4 into RecordSelectionKeys. ToDataset first runs ValidateModule, which throws
 * ModuleValidationException if any check fails, and only then rebuilds a dataset from the non-null
 * fields followed by the selection keys. The boolean ValidateModule overload collects every error
 * into a list instead of stopping at the first one.
 */
using System;
using System.Collections.Generic;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

using D360V4.Service.Modules;

namespace D360V4.Service.MediaStorage
{
	/// <summary>
	/// Built from a parsed dataset and written back through ToDataset; the TAG_ constants are
	/// shared by the reading, writing and validation steps, so changing one changes all three.
	/// </summary>
	public class DirectoryRecordItem
	{
		/// <summary>
		/// (0004,1400)VR=UL VM=1 Offset of the Next Directory Record
		/// </summary>
		public const string TAG_OffsetOfTheNextDirectoryRecord = "0004,1400";

		/// <summary>
		/// (0004,1410)VR=US VM=1 Record In-use Flag	
		/// </summary>
		public const string TAG_RecordInUseFlag = "0004,1410";

		/// <summary>
		/// (0004,1420)VR=UL VM=1 Offset of Referenced Lower-Level Directory Entity
		/// </summary>
		public const string TAG_OffsetOfReferencedLowerLevelDirectoryEntity = "0004,1420";

		/// <summary>
		/// (0004,1430)VR=CS VM=1 Directory Record Type
		/// </summary>
		public const string TAG_DirectoryRecordType = "0004,1430";

		/// <summary>
		/// (0004,1432)VR=UI VM=1 Private Record UID
		/// </summary>
		public const string TAG_PrivateRecordUID = "0004,1432";

		/// <summary>
		/// (0004,1500)VR=CS VM=1-8 Referenced File ID
		/// </summary>
		public const string TAG_ReferencedFileID = "0004,1500";

		/// <summary>
		/// (0004,1510)VR=UI VM=1	Referenced SOP Class UID in File
		/// </summary>
		public const string TAG_ReferencedSOPClassUIDInFile = "0004,1510";

		/// <summary>
		/// (0004,1511)VR=UI VM=1	Referenced SOP Instance UID in File
		/// </summary>
		public const string TAG_ReferencedSOPInstanceUIDInFile = "0004,1511";

		/// <summary>
		/// (0004,1512)VR=UI VM=1	Referenced Transfer Syntax UID in File
		/// </summary>
		public const string TAG_ReferencedTransferSyntaxUIDInFile = "0004,1512";

		/// <summary>
		/// (0004,151A)VR=UI VM=1	Referenced Related General SOP Class UID in File
		/// </summary>
		public const string TAG_ReferencedRelatedGeneralSOPClassUIDInFile = "0004,151A";

		/// <summary>
		/// Each field holds one attribute as its typed value wrapper, and a null field means the
		/// attribute is left out when the dataset is rebuilt.
		/// </summary>
		private UL _OffsetOfTheNextDirectoryRecord;
		private US _RecordInUseFlag;
		private UL _OffsetOfReferencedLowerLevelDirectoryEntity;
		private CS _DirectoryRecordType;
		private UI _PrivateRecordUID;
		private CS _ReferencedFileID;
		private UI _ReferencedSOPClassUIDInFile;
		private UI _ReferencedSOPInstanceUIDInFile;
		private UI _ReferencedTransferSyntaxUIDInFile;
		private UI _ReferencedRelatedGeneralSOPClassUIDInFile;
		
		/// <summary>
		/// Holds every element with group number above 4 from the source dataset; it is null only
		/// after the parameterless constructor.
		/// </summary>
		private Dataset _RecordSelectionKeys;

		/// <summary>
		/// The only value that validation accepts for the in-use flag is 0xFFFF, because the check
		/// tests membership in this enum.
		/// </summary>
		public enum RecordInUseFlags
		{
			RECORD_IN_USE = 0xFFFF
		}

		/// <summary>
		/// Member names are matched against the record type text after each space is replaced with
		/// an underscore, so "RT DOSE" matches RT_DOSE and "HL7 STRUC DOC" matches HL7_STRUC_DOC.
		/// </summary>
		public enum DirectoryRecordTypes
		{
			PATIENT,
			STUDY,
			SERIES,
			IMAGE,
			RT_DOSE,
			RT_STRUCTURE_SET,
			RT_PLAN,
			RT_TREAT_RECORD,
			PRESENTATION,
			WAVEFORM,
			SR_DOCUMENT,
			KEY_OBJECT_DOC,
			SPECTROSCOPY,
			RAW_DATA,
			REGISTRATION,
			FIDUCIAL,
			HANGING_PROTOCOL,
			ENCAP_DOC,
			HL7_STRUC_DOC,
			VALUE_MAP,
			STEREOMETRIC,
			PALETTE,
			IMPLANT,
			IMPLANT_GROUP,
			IMPLANT_ASSY,
			MEASUREMENT,
			SURFACE,
			PLAN,
			PRIVATE
		}

		public UL OffsetOfTheNextDirectoryRecord
		{
			get { return this._OffsetOfTheNextDirectoryRecord; }
		}

		public US RecordInUseFlag
		{
			get { return this._RecordInUseFlag; }
		}

		public UL OffsetOfReferencedLowerLevelDirectoryEntity
		{
			get { return this._OffsetOfReferencedLowerLevelDirectoryEntity; }
		}

		public CS DirectoryRecordType 
		{
			get { return this._DirectoryRecordType; }
		}

		public UI PrivateRecordUID 
		{
			get { return this._PrivateRecordUID; }
		}

		public CS ReferencedFileID 
		{
			get { return this._ReferencedFileID; }
		}

		public UI ReferencedSOPClassUIDInFile 
		{
			get { return this._ReferencedSOPClassUIDInFile; }
		}

		public UI ReferencedSOPInstanceUIDInFile
		{
			get { return this._ReferencedSOPInstanceUIDInFile; }
		}

		public UI ReferencedTransferSyntaxUIDInFile
		{
			get { return this._ReferencedTransferSyntaxUIDInFile; }
		}

		public UI ReferencedRelatedGeneralSOPClassUIDInFile
		{
			get { return this._ReferencedRelatedGeneralSOPClassUIDInFile; }
		}

		public Dataset RecordSelectionKeys
		{
			get { return this._RecordSelectionKeys; }
		}

		/// <summary>
		/// Leaves every attribute null, so validation reports the four required attributes as not
		/// set and ToDataset throws for a record built this way.
		/// </summary>
		public DirectoryRecordItem()
		{
			_OffsetOfTheNextDirectoryRecord = null;
			_RecordInUseFlag = null;
			_OffsetOfReferencedLowerLevelDirectoryEntity = null;
			_DirectoryRecordType = null;
			_PrivateRecordUID = null;
			_ReferencedFileID = null;
			_ReferencedSOPClassUIDInFile = null;
			_ReferencedSOPInstanceUIDInFile = null;
			_ReferencedTransferSyntaxUIDInFile = null;
			_ReferencedRelatedGeneralSOPClassUIDInFile = null;
			_RecordSelectionKeys = null;
		}

		/// <summary>
		/// theDataset must not be null, because the read dereferences it immediately.
		/// </summary>
		public DirectoryRecordItem(Dataset theDataset)
		{
			this.ReadModuleAttributesFromDataset(theDataset);
		}

		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			// The four attributes read first are the ones validation treats as required; the
			// remaining ones are optional apart from the PRIVATE rule.
			_OffsetOfTheNextDirectoryRecord = theDataset.GetDataElementULValue(new DataElementTag(TAG_OffsetOfTheNextDirectoryRecord));
			_RecordInUseFlag = theDataset.GetDataElementUSValue(new DataElementTag(TAG_RecordInUseFlag));
			_OffsetOfReferencedLowerLevelDirectoryEntity = theDataset.GetDataElementULValue(new DataElementTag(TAG_OffsetOfReferencedLowerLevelDirectoryEntity));
			_DirectoryRecordType = theDataset.GetDataElementCSValue(new DataElementTag(TAG_DirectoryRecordType));
	
			_PrivateRecordUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_PrivateRecordUID));
			_ReferencedFileID = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ReferencedFileID));
			_ReferencedSOPClassUIDInFile = theDataset.GetDataElementUIValue(new DataElementTag(TAG_ReferencedSOPClassUIDInFile));
			_ReferencedSOPInstanceUIDInFile = theDataset.GetDataElementUIValue(new DataElementTag(TAG_ReferencedSOPInstanceUIDInFile));
			_ReferencedTransferSyntaxUIDInFile = theDataset.GetDataElementUIValue(new DataElementTag(TAG_ReferencedTransferSyntaxUIDInFile));
			_ReferencedRelatedGeneralSOPClassUIDInFile = theDataset.GetDataElementUIValue(new DataElementTag(TAG_ReferencedRelatedGeneralSOPClassUIDInFile));

			// A fresh dataset is always created here, so a record read from a dataset has a
			// non-null RecordSelectionKeys even when nothing qualifies.
			_RecordSelectionKeys = new Dataset();
			foreach (DataElement de in theDataset.DataElements)
			{
				// Groups 0002 and 0004 are excluded and everything later is kept; for example
				// (0010,0010) has group 0x0010, which is 16 and so is kept, while (0004,1430) has
				// group 4 and is skipped. Because group 4 is excluded, the fixed attributes are
				// never copied twice when the record is written back.
				if (de.Tag.GroupNumber > 4)
					_RecordSelectionKeys.AddDataElement(de);
			}
		}

		/// <summary>
		/// Each fixed attribute is added only when its field is non-null, and the selection keys
		/// are appended afterwards as the same element objects rather than new copies.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset theDataset = new Dataset();

			if (this.OffsetOfTheNextDirectoryRecord != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OffsetOfTheNextDirectoryRecord), this.OffsetOfTheNextDirectoryRecord));

			if (this.RecordInUseFlag != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RecordInUseFlag), this.RecordInUseFlag));

			if (this.OffsetOfReferencedLowerLevelDirectoryEntity != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OffsetOfReferencedLowerLevelDirectoryEntity), this.OffsetOfReferencedLowerLevelDirectoryEntity));

			if (this.DirectoryRecordType != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DirectoryRecordType), this.DirectoryRecordType));

			if (this.PrivateRecordUID != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PrivateRecordUID), this.PrivateRecordUID));

			if (this.ReferencedFileID != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedFileID), this.ReferencedFileID));

			if (this.ReferencedSOPClassUIDInFile != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPClassUIDInFile), this.ReferencedSOPClassUIDInFile));

			if (this.ReferencedSOPInstanceUIDInFile != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPInstanceUIDInFile), this.ReferencedSOPInstanceUIDInFile));

			if (this.ReferencedTransferSyntaxUIDInFile != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedTransferSyntaxUIDInFile), this.ReferencedTransferSyntaxUIDInFile));

			if (this.ReferencedRelatedGeneralSOPClassUIDInFile != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedRelatedGeneralSOPClassUIDInFile), this.ReferencedRelatedGeneralSOPClassUIDInFile));

			// This guard matters only for a record made with the parameterless constructor, since
			// the dataset constructor always sets the keys.
			if (this.RecordSelectionKeys != null)
			{
				foreach (DataElement de in RecordSelectionKeys.DataElements)
				{
					theDataset.AddDataElement(de);
				}
			}

			return theDataset;
		}

		/// <summary>
		/// Validate the module values and return the module as a dataset
		/// </summary>
		/// <returns></returns>
		public Dataset ToDataset()
		{
			// Validation runs first, so an invalid record throws ModuleValidationException and no
			// partial dataset is ever returned.
			this.ValidateModule();

			return this.GetDatasetFromModuleAttributes();
		}

		/// <summary>
		/// Validate the module state and throw an exception if the module state is invalid
		/// </summary>
		public void ValidateModule()
		{
			// The list is filled by the out overload and passed to the exception, so the caller
			// sees every failed check at once.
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
			// A new list is created on every call, so errors from an earlier validation never
			// carry over.
			theValidationErrors = new List<string>();

			// A required attribute fails both when it is absent (null) and when it is present but
			// empty.
			if (this.OffsetOfTheNextDirectoryRecord == null || this.OffsetOfTheNextDirectoryRecord.IsEmpty)
				theValidationErrors.Add("OffsetOfTheNextDirectoryRecord has not been set");

			if (this.RecordInUseFlag == null || this.RecordInUseFlag.IsEmpty)
				theValidationErrors.Add("RecordInUseFlag has not been set");

			if (this.OffsetOfReferencedLowerLevelDirectoryEntity == null || this.OffsetOfReferencedLowerLevelDirectoryEntity.IsEmpty)
				theValidationErrors.Add("OffsetOfReferencedLowerLevelDirectoryEntity has not been set");

			if (this.DirectoryRecordType == null || this.DirectoryRecordType.IsEmpty)
				theValidationErrors.Add("DirectoryRecordType has not been set");

			// For a PRIVATE record type a PrivateRecordUID must also be present; this check tests
			// only for null, so an empty UID passes it.
			if (this.DirectoryRecordType != null && DirectoryRecordType.ToString().Replace(" ", "_") == DirectoryRecordTypes.PRIVATE.ToString() &&
				this.PrivateRecordUID == null)
				theValidationErrors.Add("PrivateRecordUID shell set when DirectoryRecordType is PRIVATE");

			// The multiplicity checks run only on non-null attributes, so an absent optional
			// attribute passes while a present one must hold exactly one value.
			if (this.OffsetOfTheNextDirectoryRecord != null && this.OffsetOfTheNextDirectoryRecord.VM != 1)
				theValidationErrors.Add("OffsetOfTheNextDirectoryRecord value multiplicity shall be equal to 1");

			if (this.RecordInUseFlag != null && this.RecordInUseFlag.VM != 1)
				theValidationErrors.Add("RecordInUseFlag value multiplicity shall be equal to 1");

			if (this.OffsetOfReferencedLowerLevelDirectoryEntity != null && this.OffsetOfReferencedLowerLevelDirectoryEntity.VM != 1)
				theValidationErrors.Add("OffsetOfReferencedLowerLevelDirectoryEntity value multiplicity shall be equal to 1");

			if (this.DirectoryRecordType != null && this.DirectoryRecordType.VM != 1)
				theValidationErrors.Add("DirectoryRecordType value multiplicity shall be equal to 1");

			if (this.PrivateRecordUID != null && this.PrivateRecordUID.VM != 1)
				theValidationErrors.Add("PrivateRecordUID value multiplicity shall be equal to 1");

			// Referenced File ID may hold up to eight values, one per path component; a VM of 9 is
			// rejected, and any count from 0 to 8 passes.
			if (this.ReferencedFileID != null && this.ReferencedFileID.VM > 8)
				theValidationErrors.Add("ReferencedFileID value multiplicity shall be minor than 9");

			if (this.ReferencedSOPClassUIDInFile != null && this.ReferencedSOPClassUIDInFile.VM != 1)
				theValidationErrors.Add("ReferencedSOPClassUIDInFile value multiplicity shall be equal to 1");

			if (this.ReferencedSOPInstanceUIDInFile != null && this.ReferencedSOPInstanceUIDInFile.VM != 1)
				theValidationErrors.Add("ReferencedSOPInstanceUIDInFile value multiplicity shall be equal to 1");

			if (this.ReferencedTransferSyntaxUIDInFile != null && this.ReferencedTransferSyntaxUIDInFile.VM != 1)
				theValidationErrors.Add("ReferencedTransferSyntaxUIDInFile value multiplicity shall be equal to 1");


						// check the enumerated values
			if (this.RecordInUseFlag != null && !Enum.IsDefined(typeof(DirectoryRecordItem.RecordInUseFlags), (int)RecordInUseFlag.ToUShort()))
				theValidationErrors.Add("RecordInUseFlag invalid value");

			// The text is normalised the same way as the PRIVATE check above. The string form of
			// Enum.IsDefined is case-sensitive, so "SR DOCUMENT" is accepted while "sr document"
			// is rejected.
			if (this.DirectoryRecordType != null && !Enum.IsDefined(typeof(DirectoryRecordItem.DirectoryRecordTypes), DirectoryRecordType.ToString().Replace(" ", "_")))
				theValidationErrors.Add("DirectoryRecordType invalid value");

			// Returns true only when no check added an error, and the out list is empty in that
			// case.
			return theValidationErrors.Count == 0;
		}
	}
}
