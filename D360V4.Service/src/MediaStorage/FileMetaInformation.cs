using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.MediaStorage
{
/// <summary>
/// Represents a FileMetaInformation module as defined by PS 3.10
/// </summary>
public class FileMetaInformation
{
#region DEFINITIONS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>The tag for the FileMetaInformationGroupLength attribute</summary>
	public const string TAG_FileMetaInformationGroupLength = "0002,0000";
	/// <summary>The tag for the FileMetaInformationVersion attribute</summary>
	public const string TAG_FileMetaInformationVersion = "0002,0001";
	/// <summary>The tag for the MediaStorageSOPClassUID attribute</summary>
	public const string TAG_MediaStorageSOPClassUID = "0002,0002";
	/// <summary>The tag for the MediaStorageSOPInstanceUID attribute</summary>
	public const string TAG_MediaStorageSOPInstanceUID = "0002,0003";
	/// <summary>The tag for the TransferSyntaxUID attribute</summary>
	public const string TAG_TransferSyntaxUID = "0002,0010";
	/// <summary>The tag for the ImplementationClassUID attribute</summary>
	public const string TAG_ImplementationClassUID = "0002,0012";
	/// <summary>The tag for the ImplementationVersionName attribute</summary>
	public const string TAG_ImplementationVersionName = "0002,0013";
	/// <summary>The tag for the SourceApplicationEntityTitle attribute</summary>
	public const string TAG_SourceApplicationEntityTitle = "0002,0016";
	/// <summary>The tag for the PrivateInformationCreatorUID attribute</summary>
	public const string TAG_PrivateInformationCreatorUID = "0002,0100";
	/// <summary>The tag for the PrivateInformation attribute</summary>
	public const string TAG_PrivateInformation = "0002,0102";
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
#region PRIVATE_FIELDS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>Stores the FileMetaInformationGroupLength</summary>
	private UL _FileMetaInformationGroupLength;
	/// <summary>Stores the FileMetaInformationVersion</summary>
	private OB _FileMetaInformationVersion;
	/// <summary>Stores the MediaStorageSOPClassUID</summary>
	private UI _MediaStorageSOPClassUID;
	/// <summary>Stores the MediaStorageSOPInstanceUID</summary>
	private UI _MediaStorageSOPInstanceUID;
	/// <summary>Stores the TransferSyntaxUID</summary>
	private UI _TransferSyntaxUID;
	/// <summary>Stores the ImplementationClassUID</summary>
	private UI _ImplementationClassUID;
	/// <summary>Stores the ImplementationVersionName</summary>
	private SH _ImplementationVersionName;
	/// <summary>Stores the SourceApplicationEntityTitle</summary>
	private AE _SourceApplicationEntityTitle;
	/// <summary>Stores the PrivateInformationCreatorUID</summary>
	private UI _PrivateInformationCreatorUID;
	/// <summary>Stores the PrivateInformation</summary>
	private OB _PrivateInformation;
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
#region PUBLIC_METHODS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>The FileMetaInformationGroupLength attribute</summary>
public UL FileMetaInformationGroupLength { get { return _FileMetaInformationGroupLength; } }
/// <summary>The FileMetaInformationVersion attribute</summary>
public OB FileMetaInformationVersion { get { return _FileMetaInformationVersion; } }
/// <summary>The MediaStorageSOPClassUID attribute</summary>
public UI MediaStorageSOPClassUID { get { return _MediaStorageSOPClassUID; } }
/// <summary>The MediaStorageSOPInstanceUID attribute</summary>
public UI MediaStorageSOPInstanceUID { get { return _MediaStorageSOPInstanceUID; } }
/// <summary>The TransferSyntaxUID attribute</summary>
public UI TransferSyntaxUID { get { return _TransferSyntaxUID; } }
/// <summary>The ImplementationClassUID attribute</summary>
public UI ImplementationClassUID { get { return _ImplementationClassUID; } }
/// <summary>The ImplementationVersionName attribute</summary>
public SH ImplementationVersionName { get { return _ImplementationVersionName; } }
/// <summary>The SourceApplicationEntityTitle attribute</summary>
public AE SourceApplicationEntityTitle { get { return _SourceApplicationEntityTitle; } }
/// <summary>The PrivateInformationCreatorUID attribute</summary>
public UI PrivateInformationCreatorUID { get { return _PrivateInformationCreatorUID; } }
/// <summary>The PrivateInformation attribute</summary>
public OB PrivateInformation { get { return _PrivateInformation; } }
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>Initializes an instance of a FileMetaInformation dataset without any private information</summary>
/// <param name="theMediaStorageSOPClassUID">The MediaStorageSOPClassUID attribute</param> 
/// <param name="theMediaStorageSOPInstanceUID">The MediaStorageSOPInstanceUID attribute</param> 
/// <param name="theTransferSyntaxUID">The TransferSyntaxUID attribute</param> 
/// <param name="theSourceApplicationEntityTitle">The SourceApplicationEntityTitle module attribute</param> 
public FileMetaInformation(
	string theMediaStorageSOPClassUID,
	string theMediaStorageSOPInstanceUID,
	string theTransferSyntaxUID,
	string theSourceApplicationEntityTitle)
{
	// Version bytes 00 01 are the only value ValidateModule accepts.
	_FileMetaInformationVersion = new OB(new byte[]{0X00, 0X01});
	_MediaStorageSOPClassUID = theMediaStorageSOPClassUID != null ? new UI(theMediaStorageSOPClassUID) : null;
	_MediaStorageSOPInstanceUID = theMediaStorageSOPInstanceUID != null ? new UI(theMediaStorageSOPInstanceUID) : null;
	_TransferSyntaxUID = theTransferSyntaxUID != null ? new UI(theTransferSyntaxUID) : null;
	_ImplementationClassUID = new UI("1.3.6.1.4.1.35672.0.4.20.0");
	_ImplementationVersionName = new SH("D360-4-30-0");
	_SourceApplicationEntityTitle = theSourceApplicationEntityTitle != null ? new AE(theSourceApplicationEntityTitle) : null;
	_PrivateInformationCreatorUID = null;
	_PrivateInformation = null;
	// The group length is computed last, once every other attribute it covers is set.
	_FileMetaInformationGroupLength = new UL(ComputeLength());
}

/// <summary>Initializes an instance of a FileMetaInformation dataset with private information</summary>
/// <param name="theMediaStorageSOPClassUID">The MediaStorageSOPClassUID attribute</param> 
/// <param name="theMediaStorageSOPInstanceUID">The MediaStorageSOPInstanceUID attribute</param> 
/// <param name="theTransferSyntaxUID">The TransferSyntaxUID attribute</param> 
/// <param name="theSourceApplicationEntityTitle">The SourceApplicationEntityTitle module attribute</param> 
/// <param name="thePrivateInformationCreatorUID">The PrivateInformationCreatorUID attribute</param> 
/// <param name="thePrivateInformation">The PrivateInformation attribute</param> 
public FileMetaInformation(
	string theMediaStorageSOPClassUID,
	string theMediaStorageSOPInstanceUID,
	string theTransferSyntaxUID,
	string theSourceApplicationEntityTitle,
	string thePrivateInformationCreatorUID,
	byte[] thePrivateInformation)
{
	_FileMetaInformationVersion = new OB(new byte[]{0X00, 0X01});
	_MediaStorageSOPClassUID = theMediaStorageSOPClassUID != null ? new UI(theMediaStorageSOPClassUID) : null;
	_MediaStorageSOPInstanceUID = theMediaStorageSOPInstanceUID != null ? new UI(theMediaStorageSOPInstanceUID) : null;
	_TransferSyntaxUID = theTransferSyntaxUID != null ? new UI(theTransferSyntaxUID) : null;
	_ImplementationClassUID = new UI("1.3.6.1.4.1.35672.0.4.20.0");
	_ImplementationVersionName = new SH("D360-4-30-0");
	_SourceApplicationEntityTitle = theSourceApplicationEntityTitle != null ? new AE(theSourceApplicationEntityTitle) : null;
	_PrivateInformationCreatorUID = thePrivateInformationCreatorUID != null ? new UI(thePrivateInformationCreatorUID) : null;
	_PrivateInformation = thePrivateInformation != null ? new OB(thePrivateInformation) : null;
	_FileMetaInformationGroupLength = new UL(ComputeLength());
}
/// <summary>Computes the length of the FileMetaInformation dataset</summary>
private uint ComputeLength()
{
	// The group length element itself is excluded, since the value counts only the elements that
	// follow it; the header is always sized as explicit VR.
	return this.GetDatasetFromModuleAttributes(true).GetLength(DataElementStructures.ExplicitVR);
}

/// <summary>Initializes an instance of a FileMetaInformation from a Dataset</summary>
/// <param name="theDataset">The dataset to load from</param>
/// <param name="theRecomputeFileMetaInformationGroupLength">If true recomputes the group length attribute, otherwise uses the existing</param>
public FileMetaInformation(Dataset theDataset, bool theRecomputeFileMetaInformationGroupLength)
{
	// The group length is taken from the dataset first and only replaced if recompute is
	// requested.
	ReadModuleAttributesFromDataset(theDataset);
	
	// CHECK IF WE SHOULD RECOMPUTE THE MODULE LENGHT
	if(theRecomputeFileMetaInformationGroupLength)
	{
		_FileMetaInformationGroupLength = new UL(ComputeLength());
	}
}

/// <summary>Initializes an instance of a FileMetaInformation from a Dataset</summary>
/// <param name="theDataset">The dataset to load from</param>
public FileMetaInformation(Dataset theDataset)
{
	// The stored group length is kept as read, so a wrong value surfaces only at validation.
	ReadModuleAttributesFromDataset(theDataset);
}

private void ReadModuleAttributesFromDataset(Dataset theDataset)
{
	// Each getter's result for a missing tag becomes the field value, and absent attributes are
	// then skipped when writing.
	_FileMetaInformationGroupLength = theDataset.GetDataElementULValue(new DataElementTag(FileMetaInformation.TAG_FileMetaInformationGroupLength));
	_FileMetaInformationVersion = theDataset.GetDataElementOBValue(new DataElementTag(FileMetaInformation.TAG_FileMetaInformationVersion));
	_MediaStorageSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(FileMetaInformation.TAG_MediaStorageSOPClassUID));
	_MediaStorageSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(FileMetaInformation.TAG_MediaStorageSOPInstanceUID));
	_TransferSyntaxUID = theDataset.GetDataElementUIValue(new DataElementTag(FileMetaInformation.TAG_TransferSyntaxUID));
	_ImplementationClassUID = theDataset.GetDataElementUIValue(new DataElementTag(FileMetaInformation.TAG_ImplementationClassUID));
	_ImplementationVersionName = theDataset.GetDataElementSHValue(new DataElementTag(FileMetaInformation.TAG_ImplementationVersionName));
	_SourceApplicationEntityTitle = theDataset.GetDataElementAEValue(new DataElementTag(FileMetaInformation.TAG_SourceApplicationEntityTitle));
	_PrivateInformationCreatorUID = theDataset.GetDataElementUIValue(new DataElementTag(FileMetaInformation.TAG_PrivateInformationCreatorUID));
	_PrivateInformation = theDataset.GetDataElementOBValue(new DataElementTag(FileMetaInformation.TAG_PrivateInformation));
}

/// <summary>Returns a DataSet with the FileMetaInformation module attributes</summary>
/// <param name="theExcludeGroupLength">Set to true to exclude the GroupLength attribute</param>
private Dataset GetDatasetFromModuleAttributes(bool theExcludeGroupLength)
{
	Dataset dataSet = new Dataset();
	// Excluding the group length here is what lets ComputeLength avoid counting itself.
	if(FileMetaInformationGroupLength != null && this.FileMetaInformationGroupLength != null && !theExcludeGroupLength)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_FileMetaInformationGroupLength), this.FileMetaInformationGroupLength));
	}
	if(FileMetaInformationVersion != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_FileMetaInformationVersion), this.FileMetaInformationVersion));
	}
	if(MediaStorageSOPClassUID != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_MediaStorageSOPClassUID), this.MediaStorageSOPClassUID));
	}
	if(MediaStorageSOPInstanceUID != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_MediaStorageSOPInstanceUID), this.MediaStorageSOPInstanceUID));
	}
	if(TransferSyntaxUID != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_TransferSyntaxUID), this.TransferSyntaxUID));
	}
	if(ImplementationClassUID != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_ImplementationClassUID), this.ImplementationClassUID));
	}
	if(ImplementationVersionName != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_ImplementationVersionName), this.ImplementationVersionName));
	}
	if(SourceApplicationEntityTitle != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_SourceApplicationEntityTitle), this.SourceApplicationEntityTitle));
	}
	if(PrivateInformationCreatorUID != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_PrivateInformationCreatorUID), this.PrivateInformationCreatorUID));
	}
	if(PrivateInformation != null)
	{
		dataSet.DataElements.Add(new DataElement(new DataElementTag(FileMetaInformation.TAG_PrivateInformation), this.PrivateInformation));
	}
	return dataSet;
}

/// <summary>Generates a DataSet from the module attributes</summary>
public Dataset ToDataset()
{
	// Validation runs first, so an incomplete or unsupported header can never be turned into a
	// dataset or written.
	this.ValidateModule();
	return GetDatasetFromModuleAttributes(false);
}

/// <summary>Validates the module attributes; throws a ModuleValidationException if an error is found</summary>
public void ValidateModule()
{
	List<string> validationErrors = null;
	if(!ValidateModule(out validationErrors))
	{
		throw new ModuleValidationException(validationErrors);
	}
}

/// <summary>Validates the Dataset, populates theValidationErrors with any error encountered, returns true on success, otherwise false</summary>
/// <param name="theValidationErrors">The validation errors encountered</param>
public bool ValidateModule(out List<string> theValidationErrors)
{
	// All errors are collected rather than stopping at the first, so one exception reports every
	// problem.
	theValidationErrors = new List<string>();
	// VALIDATE TYPE 1 ATTRIBUTES
	if(FileMetaInformationVersion == null || FileMetaInformationVersion.IsEmpty)
		theValidationErrors.Add("FileMetaInformationVersion has not been set");
	if(MediaStorageSOPClassUID == null || MediaStorageSOPClassUID.IsEmpty)
		theValidationErrors.Add("MediaStorageSOPClassUID has not been set");
	if(MediaStorageSOPInstanceUID == null || MediaStorageSOPInstanceUID.IsEmpty)
		theValidationErrors.Add("MediaStorageSOPInstanceUID has not been set");
	if(TransferSyntaxUID == null || TransferSyntaxUID.IsEmpty)
		theValidationErrors.Add("TransferSyntaxUID has not been set");
	if(ImplementationClassUID == null || ImplementationClassUID.IsEmpty)
		theValidationErrors.Add("ImplementationClassUID has not been set");

	// VALIDATE TYPE 1C ATTRIBUTES
	if(PrivateInformationCreatorUID != null && PrivateInformation == null)
		theValidationErrors.Add("PrivateInformation has not been set");

	// VALIDATE VM
	if(FileMetaInformationVersion != null && FileMetaInformationVersion.VM != 1)
		theValidationErrors.Add("FileMetaInformationVersion value multiplicity shall be equal to 1");
	if(MediaStorageSOPClassUID != null && MediaStorageSOPClassUID.VM != 1)
		theValidationErrors.Add("MediaStorageSOPClassUID value multiplicity shall be equal to 1");
	if(MediaStorageSOPInstanceUID != null && MediaStorageSOPInstanceUID.VM != 1)
		theValidationErrors.Add("MediaStorageSOPInstanceUID value multiplicity shall be equal to 1");
	if(TransferSyntaxUID != null && TransferSyntaxUID.VM != 1)
		theValidationErrors.Add("TransferSyntaxUID value multiplicity shall be equal to 1");
	if(ImplementationClassUID != null && ImplementationClassUID.VM != 1)
		theValidationErrors.Add("ImplementationClassUID value multiplicity shall be equal to 1");
	if(ImplementationVersionName != null && ImplementationVersionName.VM != 1)
		theValidationErrors.Add("ImplementationVersionName value multiplicity shall be equal to 1");
	if(SourceApplicationEntityTitle != null && SourceApplicationEntityTitle.VM != 1)
		theValidationErrors.Add("SourceApplicationEntityTitle value multiplicity shall be equal to 1");
	if(PrivateInformationCreatorUID != null && PrivateInformationCreatorUID.VM != 1)
		theValidationErrors.Add("PrivateInformationCreatorUID value multiplicity shall be equal to 1");
	if(PrivateInformation != null && PrivateInformation.VM != 1)
		theValidationErrors.Add("PrivateInformation value multiplicity shall be equal to 1");
	
	// VALIDATE RELATIONSHIPS
	if(FileMetaInformationGroupLength != null && this.FileMetaInformationGroupLength.ToUInt() != ComputeLength())
		theValidationErrors.Add("FileMetaInformationGroupLength value is wrong");
	if(this._FileMetaInformationVersion != null)
	{
		// Indexing assumes at least two bytes; a shorter value throws instead of adding an error.
		if(this._FileMetaInformationVersion.Value[0] != 0X00 || this._FileMetaInformationVersion.Value[1] != 0X01)
			theValidationErrors.Add("FileMetaInformationVersion is not supported");
	}
	// Only SOP classes accepted by Conformance may be stored, so a readable file of another class
	// fails validation on save.
	if(this._MediaStorageSOPClassUID != null && !Conformance.MediaStorageSOPClassIsSupported(this._MediaStorageSOPClassUID.ToString()))
		theValidationErrors.Add("MediaStorageSOPClassUID is not supported");

	return theValidationErrors.Count == 0;
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
}
}
