using System;
using System.Collections.Generic;
using System.IO;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using Taldaro.Logger.Core;

namespace D360V4.Service.MediaStorage
{
/// <summary>
/// Represents a DICOM file that is compliant with PS 3.10
/// </summary>
public class DicomFile
{
#region PRIVATE_FIELDS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>Stores the FileMetaInformation</summary>
	private FileMetaInformation _FileMetaInformation;
	/// <summary>Stores the Dataset</summary>
	private Dataset _Dataset;
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
#region PUBLIC_METHODS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>Returns the FileMetaInformation of this DICOM file</summary>
public  FileMetaInformation FileMetaInformation 
{
	 get { return _FileMetaInformation; }
}

/// <summary>Returns the Dataset of this DICOM file</summary>
public  Dataset Dataset
{
	get { return _Dataset; }
}

/// <summary>Initializes an instance of a DicomFile</summary>
/// <param name="theFileMetaInformation">The FileMetaInformation module of this DICOM File</param>
/// <param name="theDataset">The Dataset of this DICOM file</param>
public DicomFile(FileMetaInformation theFileMetaInformation, Dataset theDataset)
{
	// The licence grant runs before the fields are set, so a refused grant leaves no half-built
	// instance and the exception propagates after logging.
	try
	{
		Logger.LogEvent(LogLevels.logINFORMATIONAL, "{2D314279-567A-4aba-A53D-8525F18B431F}", LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Initializing DICOMFile");
		Licensing.Grant(Licensing.Modules.FileMetaInformation);
		_FileMetaInformation = theFileMetaInformation;
		_Dataset = theDataset;
	}
	catch(Exception exception)
	{
		Logger.LogEvent(LogLevels.logERROR, "{89A986E5-8226-4d68-A690-6434BF8B9326}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.MEDIA_STORAGE, exception.Message);
		// Rethrowing with "throw exception" resets the stack trace to this method; callers see the
		// failure as originating here.
		throw exception;
	}
}

/// <summary>Loads a DicomFile from the Stream</summary>
/// <param name="theStream">The stream to load from</param>
/// <param name="theExcludePixelData">Controls whether or not the pixel data should be loaded (thus saving memory)</param>
public static DicomFile LoadFile(Stream theStream, bool theExcludePixelData)
{
	try
	{
		Logger.LogEvent(LogLevels.logINFORMATIONAL, "{D30B8FFB-A6E6-467c-BA1F-EC28CF728213}", 
			LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Loading DICOM file", 
			"theExcludePixelData=" + theExcludePixelData);
		Logger.LogEvent(LogLevels.logDEBUG, "{EB6E50DF-5959-483e-A706-DF0956E6B199}",
			LogCodes.METHOD_PROCESS_INFO, LogModules.MEDIA_STORAGE, "Stream length is " + (theStream != null ? theStream.Length.ToString() : "(stream is null)"));
		// The reader consumes the stream from its current position, so the caller must position it
		// at the start of the 128-byte preamble.
		DicomFileReader reader = new DicomFileReader(new GenericStream(theStream));
		return reader.ReadDicomFile(theExcludePixelData);
	}
	catch(Exception exception)
	{
		Logger.LogEvent(LogLevels.logERROR, "{5C852100-30CC-4095-BD42-2A40429BB6E4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.MEDIA_STORAGE, exception.Message);
		throw exception;
	}
}

/// <summary>Loads a DicomFile from a path</summary>
/// <param name="theFilePath">The path to the DICOM file</param>
/// <param name="theExcludePixelData">Controls whether or not the pixel data should be loaded (thus saving memory)</param>
public static DicomFile LoadFile(string theFilePath, bool theExcludePixelData)
{
	try
	{
		Logger.LogEvent(LogLevels.logINFORMATIONAL, "{F7E1982B-7F67-4f3c-886E-FF10B50A8757}", 
			LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Loading DICOM file", 
			"theFilePath=" + theFilePath,
			"theExcludePixelData=" + theExcludePixelData);
		// FileShare.Read lets other readers open the file concurrently, but blocks writers while
		// loading; the using block closes the stream once the returned DicomFile is built.
		using (FileStream stream = new FileStream(theFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			// Everything is read into memory before the stream is disposed, so the returned
			// DicomFile does not depend on the open file.
			return LoadFile(stream, theExcludePixelData);
		}
	}
	catch(Exception exception)
	{
		Logger.LogEvent(LogLevels.logERROR, "{EEF4818E-4D87-4007-8889-87B629412A0A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.MEDIA_STORAGE, exception.Message);
		throw exception;
	}
}

/// <summary>
/// Overrides the specified DataElements with the specified values in the Dataset
/// </summary>
/// <param name="theDataElements">The DataElements and their overriding value to override in the Dataset</param>
public void OverrideDataElements(List<DataElement> theDataElements)
{
	bool changed = false;
	try
	{
		foreach(DataElement overridingValue in theDataElements)
		{
			// A VR is required to decide whether the override is allowed, so an element without
			// one is rejected before any change is made.
			if(overridingValue.VR == null) { throw new UnsupportedDICOMDataOperation(); }
			switch((ValueRepresentations)overridingValue.VR)
			{
				// Binary and sequence values cannot be replaced through a plain value field, so
				// these VRs are always refused.
				case ValueRepresentations.OB:
				case ValueRepresentations.OW:
				case ValueRepresentations.SQ:
					throw new UnsupportedDICOMDataOperation();
				case ValueRepresentations.OF:
				case ValueRepresentations.UN:
					// ALLOW ONLY IF ORIGINAL FILE WAS ON AN UNCOMPRESSED TRANSFERSYNTAX
					switch(this.FileMetaInformation.TransferSyntaxUID.ToString())
					{
						// Only implicit little endian, explicit little endian and explicit big
						// endian are accepted here; any encapsulated or compressed syntax is
						// refused for OF and UN.
						case "1.2.840.10008.1.2":
						case "1.2.840.10008.1.2.1":
						case "1.2.840.10008.1.2.2":
							break;
						default:
							throw new UnsupportedDICOMDataOperation();
					}
					break;
			}
			List<DataElement> dataElements = new List<DataElement>();
			// The final argument asks for every match, so one override may update several elements
			// with the same tag, including nested ones.
			this._Dataset.FindDataElements(overridingValue.Tag, ref dataElements, true);
			foreach(DataElement dataElement in dataElements)
			{
				// A target with no VR is updated without the type check; only a known, differing
				// VR aborts.
				if(dataElement.VR != null)
				{
					ValueRepresentations targetVR = (ValueRepresentations)dataElement.VR;
					ValueRepresentations sourceVR = (ValueRepresentations)overridingValue.VR;
					// Elements updated earlier in the loop stay changed when a later mismatch
					// throws, which is why the catch discards the dataset.
					if(targetVR != sourceVR) { throw new UnsupportedDICOMDataOperation(); }
				}
				changed = true;
				dataElement.UpdateValue(overridingValue.ValueField);
			}
		}
	}
	catch(Exception exception)
	{
		// After a failure once values were changed the dataset may be partly overridden, so it is
		// dropped rather than left inconsistent; later Save calls on this instance will then fail.
		if(changed) { _Dataset = null; }
		throw exception;
	}
}

/// <summary>
/// Saves the file to the supplied file path; if the file already exists, it will be deleted first
/// </summary>
/// <param name="theFilePath">The file path to save to</param>
public void Save(string theFilePath)
{
	// A new empty AE is not null, so this overload always takes the recompute branch in Save and
	// writes an empty source title.
	Save(theFilePath, new AE());
}

/// <summary>
/// Saves the file to the supplied file path; if the file already exists, it will be deleted first
/// </summary>
/// <param name="theFilePath">The file path to save to</param>
public void Save(string theFilePath, AE theSourceAET)
{
	// CHECK TARGET DIRECTORY
	string targetDirectory = Path.GetDirectoryName(theFilePath);
	// An empty directory name means a bare file name relative to the current directory, which
	// needs no creation.
	if(!string.IsNullOrEmpty(targetDirectory) && !Directory.Exists(targetDirectory))
	{
		Directory.CreateDirectory(targetDirectory);
	}
	if(this._Dataset == null) { throw new InvalidOperationException("No dataset to save"); }
	// FILE META INFORMATION
	FileMetaInformation theFileMetaInformation = null;
	// ToDataset validates the stored header, so an invalid header throws here before the old
	// file is touched.
	Dataset theDataset = this._FileMetaInformation.ToDataset();
	if(theSourceAET != null) 
	{
		// UPDATE DATASET WITH THE NEW AE
		theDataset.SetDataElementValue(
			new DataElementTag(FileMetaInformation.TAG_SourceApplicationEntityTitle),
			theSourceAET.Value);
		// Changing the source title changes the group length, so the length is recomputed
		// before writing.
		theFileMetaInformation = new FileMetaInformation(theDataset, true);
	}
	else
	{
		// Without a new title the stored group length is kept unchanged.
		theFileMetaInformation = new FileMetaInformation(theDataset);
	}
	// CHECK TARGET FILE
	if(File.Exists(theFilePath))
	{
		// Deleting first lets FileMode.CreateNew succeed; an existing file would otherwise make it
		// throw.
		File.Delete(theFilePath);
	}
	// CREATE FILE
	using(FileStream createdFileStream = new FileStream(theFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
	{
		// CREATE STREAM SO WE CAN UTILIZE THE ADVANCED FEATURES OF GENERIC STREAM
		GenericStream stream = new GenericStream(createdFileStream);
		FileMetaInformationWriter metaInformationWriter = new FileMetaInformationWriter(stream);
		// The header is always written as explicit VR little endian, whatever syntax the dataset
		// uses.
		metaInformationWriter.WriteFileMetaInformation(theFileMetaInformation);
		// DATASET
		DatasetWriter datasetWriter = new DatasetWriter(
			stream, 
			TransferSyntaxConverter.GetDataElementStructure(this._FileMetaInformation.TransferSyntaxUID.ToString()),
			TransferSyntaxConverter.GetDataElementEncoding(this._FileMetaInformation.TransferSyntaxUID.ToString()));
		// A null dataset, left by a failed override, is refused before the old file is deleted.
		datasetWriter.WriteDataset(this._Dataset);
	}
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
}
}
