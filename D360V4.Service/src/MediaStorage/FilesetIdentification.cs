using System.Collections.Generic;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Core.Data.IO;

using D360V4.Service.Modules;


namespace D360V4.Service.MediaStorage
{
	/// <summary>
	/// Identification of a file set: the File-set ID is required; the other two values are optional
	/// but limited to one value each.
	/// </summary>
	public class FilesetIdentification
	{
		/// <summary>
		/// (0004,1130)VR=CS VM=1 File-set ID
		/// </summary>
		public const string TAG_FilesetID = "0004,1130";

		/// <summary>
		/// (0004,1141)VR=CS VM=1 File-set Descriptor File ID
		/// </summary>
		public const string TAG_FilesetDescriptorFileID = "0004,1141";

		/// <summary>
		/// (0004,1142)VR=CS VM=1 Specific Character Set of File-set Descriptor File
		/// </summary>
		public const string TAG_SpecificCharacterSetOfFilesetDescriptorFile = "0004,1142";

		private CS _FilesetID;
		private CS _FilesetDescriptorFileID;
		private CS _SpecificCharacterSetOfFilesetDescriptorFile;

		public CS FilesetID
		{
			get { return this._FilesetID; }
		}

		public CS FilesetDescriptorFileID
		{
			get { return this._FilesetDescriptorFileID; }
		}

		public CS SpecificCharacterSetOfFilesetDescriptorFile
		{
			get { return this._SpecificCharacterSetOfFilesetDescriptorFile; }
		}

		/// <summary>
		/// With every field null and no setters, validation fails on the missing FilesetID.
		/// </summary>
		public FilesetIdentification()
		{
			_FilesetID = null;
			_FilesetDescriptorFileID = null;
			_SpecificCharacterSetOfFilesetDescriptorFile = null;
		}

		public FilesetIdentification(Dataset theDataset)
		{
			this.ReadModuleAttributesFromDataset(theDataset);
		}

		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			_FilesetID = theDataset.GetDataElementCSValue(new DataElementTag(TAG_FilesetID));
			_FilesetDescriptorFileID = theDataset.GetDataElementCSValue(new DataElementTag(TAG_FilesetDescriptorFileID));
			_SpecificCharacterSetOfFilesetDescriptorFile = theDataset.GetDataElementCSValue(new DataElementTag(TAG_SpecificCharacterSetOfFilesetDescriptorFile));
		}

		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset theDataset = new Dataset();

			if (this.FilesetID != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_FilesetID), this.FilesetID));

			if (this.FilesetDescriptorFileID != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_FilesetDescriptorFileID), this.FilesetDescriptorFileID));

			if (this.SpecificCharacterSetOfFilesetDescriptorFile != null)
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SpecificCharacterSetOfFilesetDescriptorFile), this.SpecificCharacterSetOfFilesetDescriptorFile));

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
			theValidationErrors = new List<string>();
			
			// Only a null FilesetID is reported, so an empty value passes.
			if (this.FilesetID == null)
				theValidationErrors.Add("FilesetID is required");

			if (this.FilesetID != null && this.FilesetID.VM != 1)
				theValidationErrors.Add("FilesetID value multiplicity shall be equal to 1");

			if (this.FilesetDescriptorFileID != null && this.FilesetDescriptorFileID.VM != 1)
				theValidationErrors.Add("FilesetDescriptorFileID value multiplicity shall be equal to 1");

			if (this.SpecificCharacterSetOfFilesetDescriptorFile != null && this.SpecificCharacterSetOfFilesetDescriptorFile.VM != 1)
				theValidationErrors.Add("SpecificCharacterSetOfFilesetDescriptorFile value multiplicity shall be equal to 1");

			return theValidationErrors.Count == 0;
		}
	}

	/// <summary>
	/// Writes a validated identification to the stream given at construction; the stream is not
	/// opened or closed here.
	/// </summary>
	public class FilesetIdentificationWriter
	{
		private GenericStream _ActiveStream;

		public GenericStream ActiveStream
		{
			get { return this._ActiveStream; }
		}

		public FilesetIdentificationWriter(GenericStream theStream)
		{
			this._ActiveStream = theStream;
		}

		public void WriteFilesetIdentification(FilesetIdentification theFilesetIdentification)
		{
			// ToDataset validates first, so an invalid identification throws before anything is
			// written to the stream.
			Dataset module = theFilesetIdentification.ToDataset();
			// Always writes with the explicit VR little endian transfer syntax, whatever the
			// stream held before.
			DatasetWriter dsw = new DatasetWriter(this.ActiveStream, TransferSyntaxConverter.GetDataElementStructure("1.2.840.10008.1.2.1"), TransferSyntaxConverter.GetDataElementEncoding("1.2.840.10008.1.2.1"));
			dsw.WriteDataset(module);
		}
	}

}
