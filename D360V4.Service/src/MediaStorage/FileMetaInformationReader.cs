using System;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using Taldaro.Logger.Core;

namespace D360V4.Service.MediaStorage
{
/// <summary>
/// Reads a FileMetaInformation header from a stream.
/// </summary>
public class FileMetaInformationReader
{
#region PRIVATE_FIELDS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>Stores the ActiveStream</summary>
	private GenericStream ActiveStream;
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
#region PUBLIC_METHODS
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>Initializes an instance of a FileMetaInformationReader</summary>
/// <param name="theStream">The stream to read from</param>
public FileMetaInformationReader(GenericStream theStream)
{
	ActiveStream = theStream;
}

/// <summary>
/// Reads the FileMetaInformation preamble from the open stream
/// </summary>
public FileMetaInformation ReadFileMetaInformtion()
{
	try
	{
		Logger.LogEvent(LogLevels.logINFORMATIONAL, "{BF18866E-FE9C-4cff-A0D1-87028FA1FD1E}",
			LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Reading FileMetaInformtion");
		// READ 128 BYTE PREAMBLE
		this.ActiveStream.Read(128);
		// READ THE MAGIC STRING 'DICM'
		if(Utility.GetStringFromBytes(this.ActiveStream.Read(4)) != "DICM") { throw new InvalidDICOMFileException(); }
		// READ THE GROUP LENGTH DATA ELEMENT 0x0000
		DataElement groupLengthDataElement = new DataElementReader(
			ActiveStream, 
			DataElementStructures.ExplicitVR, 
			DataElementEncodings.LittleEndian).ReadDataElement(true);
		
		// READ THE REMAINING GROUP 0x0002 DATASET
		Dataset fileMetaInformationDataset = new DatasetReader(
			ActiveStream, 
			DataElementStructures.ExplicitVR, 
			DataElementEncodings.LittleEndian).ReadDataset((uint)(object)groupLengthDataElement.Value, true);
		
		// INSERT THE GROUP LENGTH DATAELEMENT
		fileMetaInformationDataset.DataElements.Insert(0, groupLengthDataElement);
		// CONSTRUCT THE FILE META INFORMATION
		FileMetaInformation fileMetaInformation = new FileMetaInformation(fileMetaInformationDataset);
		
		return fileMetaInformation;
	}
	catch(Exception exception)
	{
		Logger.LogEvent(LogLevels.logERROR, "{5AD8AB05-5C90-462b-AF79-EC6CCE6B0C40}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.MEDIA_STORAGE, exception.Message);
		throw exception;
	}
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
}
}
