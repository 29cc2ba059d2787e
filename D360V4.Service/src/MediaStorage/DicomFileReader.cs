using System;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using Taldaro.Logger.Core;
using Taldaro.Licence.Core;

namespace D360V4.Service.MediaStorage
{
/// <summary>
/// Reads a DICOM file from a stream.
/// </summary>
public class DicomFileReader
{
#region PRIVATE_FIELDS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>Stores the ActiveStream</summary>
	private GenericStream _ActiveStream;
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
#region PUBLIC_METHODS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>Returns the active stream</summary>
public  GenericStream ActiveStream { get { return _ActiveStream; } }

/// <summary>Initializes an instance of a DicomFileReader</summary>
/// <param name="theStream">The stream containing the DICOM file to read</param>
public DicomFileReader(GenericStream theStream)
{
	_ActiveStream = theStream;
}

/// <summary>
/// Reads the DicomFile from the open stream
/// </summary>
/// <param name="theExcludePixelData">Set to true to exclude the PixelData DataElement</param>
public DicomFile ReadDicomFile(bool theExcludePixelData)
{
	// GET THE DEFAULT CASE, WILL WORK IF STREAM IS FILESTREAM
	return ReadDicomFile(theExcludePixelData, (int)(ActiveStream.BaseStream.Length-ActiveStream.Position-1));
}

public DicomFile ReadDicomFile(bool theExcludePixelData, int theLength)
{
	try
	{
		Logger.LogEvent(LogLevels.logINFORMATIONAL, "{2E75B943-CDB2-4dea-B622-D9A6DC7D5FD7}",
			LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Reading DICOM file", "theExcludePixelData=" + theExcludePixelData);
		// The header length is measured from here so the remaining dataset length can be derived.
		long initialPosition = ActiveStream.Position;
		
		// READ THE FILE META INFORMATION
		FileMetaInformationReader metaReader = new FileMetaInformationReader(ActiveStream);
		
		FileMetaInformation meta = metaReader.ReadFileMetaInformtion();
		
		// Example: a 1000-byte file whose header ends at position 300 leaves 999 - 300 = 699 bytes
		// for the dataset.
		int metaLength = (int)(ActiveStream.Position - initialPosition);
		
		// The dumps are built only at debug level because they walk every element.
		if(Logger.LogLevel == LogLevels.logDEBUG)
		{
			foreach(string fileMetaInformationData in meta.ToDataset().Dump())
			{
				Logger.LogEvent(LogLevels.logDEBUG, "{715F74CF-ABCF-4214-AF16-2B0CF50B5E9F}",
					LogCodes.METHOD_PROCESS_DATA, LogModules.MEDIA_STORAGE, fileMetaInformationData);
			}
		}
		Logger.LogEvent(LogLevels.logINFORMATIONAL, "{CB29ABE4-3E0A-4f6d-B6CB-F289C203FCA8}",
			LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Reading Dataset");

		// READ THE DATA SET
		Dataset dataSet = new DatasetReader(
			ActiveStream, 
			TransferSyntaxConverter.GetDataElementStructure(meta.TransferSyntaxUID.ToString()), 
			TransferSyntaxConverter.GetDataElementEncoding(meta.TransferSyntaxUID.ToString())).ReadDataset((long)theLength - metaLength, theExcludePixelData);
		
		if(Logger.LogLevel == LogLevels.logDEBUG)
		{
			foreach(string dataSetString in dataSet.Dump())
			{
				Logger.LogEvent(LogLevels.logDEBUG, "{B368D4C3-C7FE-40ad-BBA7-34079F7F65B7}",
					LogCodes.METHOD_PROCESS_DATA, LogModules.MEDIA_STORAGE, dataSetString);
			}
		}

		// CREATE THE DICOM FILE
		DicomFile dicomFile = new DicomFile(meta, dataSet);
		
		return dicomFile;
	}
	catch(LicenceException licenceException)
	{
		// Licence failures pass through unchanged so callers can tell them apart from bad files.
		throw licenceException;
	}
	catch(Exception exception)
	{
		Logger.LogEvent(LogLevels.logERROR, "{27F6A4BF-957F-48b0-954C-6E1540EE8168}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.MEDIA_STORAGE, exception.Message);
		// Every other failure, including I/O errors, is reported as an invalid DICOM file and the
		// original exception is kept only in the log.
		throw new InvalidDICOMFileException();
	}
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
}
}
