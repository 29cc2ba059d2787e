using D360V4.Core.Data.IO;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using Taldaro.Logger.Core;

namespace D360V4.Service.MediaStorage
{
/// <summary>
/// Writes the FileMetaInformation part of a DICOM file
/// </summary>
public class FileMetaInformationWriter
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

/// <summary>Initializes an instance of a FileMetaInformationWriter</summary>
/// <param name="theStream">The stream to write to</param>
public FileMetaInformationWriter(GenericStream theStream)
{
	_ActiveStream = theStream;
}

/// <summary>
/// Writes the FileMetaInformation preamble to the open stream
/// </summary>
/// <param name="theFileMetaInformation">The FileMetaInformation to write</param>
public void WriteFileMetaInformation(FileMetaInformation theFileMetaInformation)
{
	//////////////////////////////////////////////////////////////////////////////
	// WRITE 128 BYTE PREAMBLE PREAMBLE
	//////////////////////////////////////////////////////////////////////////////
	// FILL THE PREAMBLE WITH NULL
	byte[] preamble = new byte[128];
	ActiveStream.Write(preamble);
	//////////////////////////////////////////////////////////////////////////////
	// WRITE THE MAGIC STRING 'DICM'
	//////////////////////////////////////////////////////////////////////////////
	byte[] magicWord = Utility.GetBytesFromString("DICM");
	ActiveStream.Write(magicWord);
	//////////////////////////////////////////////////////////////////////////////
	// WRITE THE GROUP 0x0002 DATASET
	//////////////////////////////////////////////////////////////////////////////
	Dataset fileMetaInformationDataset = theFileMetaInformation.ToDataset();
	DatasetWriter fileMetaInformationDatasetWriter = new DatasetWriter(
			this.ActiveStream, 
			DataElementStructures.ExplicitVR, 
			DataElementEncodings.LittleEndian);
	fileMetaInformationDatasetWriter.WriteDataset(fileMetaInformationDataset);
}
////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
#endregion
}
}
