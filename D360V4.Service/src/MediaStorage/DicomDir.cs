/*
 * Builds a DICOMDIR-style directory from a folder tree of DICOM files and writes it to a new file.
 * ScanFolders walks the tree recursively, loads each file whose relative path passes
 * CheckFileName, classifies it by SOP Class UID through GetDirectoryEntityDepth and
 * GetDirectoryRecordType, and files its modules into sorted lists: one nested by patient, study,
 * series and instance, and five flat workstation-level lists. ScanFolder then merges optional HL7
 * document entries, walks those lists in key order to emit one flat sequence of directory record
 * datasets, and pairs it with a file-set identification in a DicomDir. Save writes file meta
 * information, file-set identification and directory information, in that order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using System.Text.RegularExpressions;

using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Core.Data.IO;
using static D360V4.Core.DICOM;
using D360V4.Service.Modules;

using Taldaro.Logger;

namespace D360V4.Service.MediaStorage
{
	/// <summary>
	///Summary Description for DicomDir's FilesetIdentification and DirectoryInformation transactions
	/// </summary>
	public class DicomDir
	{
		/// <summary>
		/// Both parts are set only by the constructors and exposed through read-only properties.
		/// Save serializes them as they stand, so a DicomDir returned by ScanFolder carries exactly
		/// the datasets assembled there and nothing later adjusts them.
		/// </summary>
		private FilesetIdentification _FilesetIdentification;
		private DirectoryInformation _DirectoryInformation;

		public FilesetIdentification FilesetIdentification
		{
			get{ return _FilesetIdentification;}
		}

		public DirectoryInformation DirectoryInformation
		{
			get{ return _DirectoryInformation;}
		}

		/// <summary>
		/// Hands the same dataset to both the FilesetIdentification and the DirectoryInformation
		/// constructors; how each of them picks out its own elements is decided by those types.
		/// Licensing.Grant runs before either part is built, as in the other constructor.
		/// </summary>
		public DicomDir(Dataset theDataset)
		{
			Licensing.Grant(Licensing.Modules.Serlib);
			_FilesetIdentification = new FilesetIdentification(theDataset);
			_DirectoryInformation = new DirectoryInformation(theDataset);
		}

		/// <summary>
		/// Stores the two references as given, with no null check; ScanFolder uses this form to
		/// return its result. A null part is only noticed when Save passes it to its writer.
		/// </summary>
		public DicomDir(FilesetIdentification theFilesetIdentification, DirectoryInformation theDirectoryInformation)
		{
			Licensing.Grant(Licensing.Modules.Serlib);
			_FilesetIdentification =  theFilesetIdentification;
			_DirectoryInformation = theDirectoryInformation;
		}

		/// <summary>
		/// FileMode.CreateNew makes the FileStream constructor throw an IOException when
		/// theFileName already exists, so an existing DICOMDIR must be removed before saving again.
		/// theSOPInstanceUID is passed to FileMetaInformation together with two fixed UID strings
		/// and null. The stream is opened for reading and writing with no sharing, so no other
		/// handle can open the file while the save runs.
		/// </summary>
		public void Save(string theFileName, string theSOPInstanceUID)
		{
    		//You must first create the DICOMDIR file
    		FileStream wFileStream = new FileStream(theFileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
    
    		// The three writers each wrap the same FileStream in their own GenericStream and are
    		// used strictly one after another, so meta header, file-set identification and
    		// directory information land in the file in that order. Reordering the calls changes
    		// the file layout that any reader of the file depends on.
    		try
    		{
				//************************************
				//Creates the FileMetaInformation Table
				FileMetaInformation wFileMetaInformationTable = new FileMetaInformation("1.2.840.10008.1.3.10", theSOPInstanceUID, "1.2.840.10008.1.2.1", null);

    			// The meta information must be written first because every later writer appends at
    			// the stream's current position, right after it.
    			FileMetaInformationWriter wFileMetaInformationFile = new FileMetaInformationWriter(new GenericStream(wFileStream));
    			wFileMetaInformationFile.WriteFileMetaInformation(wFileMetaInformationTable);  
          
				//Creates the FilesetIdentification record
				FilesetIdentificationWriter wFilesetIdentification = new FilesetIdentificationWriter(new GenericStream(wFileStream));
				wFilesetIdentification.WriteFilesetIdentification(_FilesetIdentification);

				//Creates the DirectoryInformationTable (DirectorySequence)
				DirectoryInformationWriter wDirectoryInformation = new DirectoryInformationWriter(new GenericStream(wFileStream));
				wDirectoryInformation.WriteDirectoryInformation(_DirectoryInformation);
    		}
    		finally
    		{
    			// The finally block closes the stream even when a writer throws. A failed save
    			// therefore leaves a partially written file on disk rather than an open handle,
    			// and that file makes the next CreateNew call fail until it is removed.
    			wFileStream.Close();
    		}
		}

		/// <summary>
		/// Scans the folder for files, skips over files with names greater than 8 characters
		/// </summary>
		/// <param name="theFolder">The folder to be scanned</param>
		/// <param name="theApplicationProfile">The Profile to use, typically STD_GEN_DVD_JPEG</param>
		/// <param name="theBuildWithMinimalSelectionKeys">True to reduce the size of the DicomDir by remove many KeySelectionTags</param>
		/// <returns>A DicomDir object</returns>
		public static DicomDir ScanFolder(string theFolder, MediaStorageApplicationProfiles theApplicationProfile, bool theBuildWithMinimalSelectionKeys)
		{
			// Convenience overload: passes null for the three file-set identification values and
			// for the HL7 document list. The file-set identification dataset therefore stays empty
			// and only files found by the scan appear in the directory.
			return ScanFolder(theFolder, theApplicationProfile, theBuildWithMinimalSelectionKeys, null, null, null, null);
		}


		/// <summary>
		/// Scans the folder for files, skips over files with names greater than 8 characters
		/// </summary>
		/// <param name="theFolder">The folder to be scanned</param>
		/// <param name="theApplicationProfile">The Profile to use, typically STD_GEN_DVD_JPEG</param>
		/// <param name="theBuildWithMinimalSelectionKeys">True to reduce the size of the DicomDir by remove many KeySelectionTags</param>
		/// <param name="theFileSetID">File-set ID that is recorded in the File-set Identification Module or null</param>
		/// <param name="theFilesetDescriptorFileID">File-set Descriptor File ID that is recorded in the File-set Identification Module or null</param>
		/// <param name="theSpecificCharacterSetOfFilesetDescriptorFile">Specific Character Set of File-set Descriptor File that is recorded in the File-set Identification Module or null</param>
		/// <returns>A DicomDir object</returns>
		public static DicomDir ScanFolder(string theFolder, MediaStorageApplicationProfiles theApplicationProfile, bool theBuildWithMinimalSelectionKeys, string theFileSetID, string theFilesetDescriptorFileID, string theSpecificCharacterSetOfFilesetDescriptorFile, List<HL7DocumentFile> theHL7DocumentFiles)
		{
			// All work sits inside one try whose catch rethrows, so any failure reaches the
			// caller: a folder that Directory.GetDirectories cannot read, an HL7 FileName shorter
			// than theFolder, or a module or sequence that a record block below reads while it is
			// null. Files that fail while being loaded or classified never get here, because
			// ScanFolders catches those one file at a time.
			try
			{
				//Creates the FilesetIdentification record
				Dataset wFilesetIdentificationDataset = new Dataset();
				// Each of the three optional values becomes a CS element only when it is not null.
				// FilesetIdentification is then built from whatever this dataset holds, so with
				// the short overload it receives a dataset with no elements.
				if (theFileSetID != null) wFilesetIdentificationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1130"), new CS(theFileSetID)));
				if (theFilesetDescriptorFileID != null) wFilesetIdentificationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1141"), new CS(theFilesetDescriptorFileID)));
				if (theSpecificCharacterSetOfFilesetDescriptorFile != null) wFilesetIdentificationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1142"), new CS(theSpecificCharacterSetOfFilesetDescriptorFile)));
				FilesetIdentification wFilesetIdentification = new FilesetIdentification(wFilesetIdentificationDataset);

				//Creates the DirectoryInformationTable (DirectorySequence)
				SortedList wPatientsList = new SortedList();
				SortedList wHangingProtocolList = new SortedList();
				SortedList wPaletteList = new SortedList();
				SortedList wImplantList = new SortedList();
				SortedList wImplantAssyList = new SortedList();
				SortedList wImplantGroupList = new SortedList();

				// ScanFolders fills all six lists in place. Starting with an empty prefix makes
				// every stored file name relative to theFolder: a file at theFolder\P1\IMG1 is
				// recorded as "P1\IMG1", with no leading separator.
				ScanFolders(theFolder, wPatientsList, wHangingProtocolList, wPaletteList, wImplantList, wImplantAssyList, wImplantGroupList, "");

 				// HL7 documents are merged after the scan so that a document whose PatientId
 				// matches a scanned patient joins that existing entry. For an unknown patient a
 				// new entry is created with null in slots 0 and 1, empty study and document lists
 				// in slots 2 and 3, and the character set, ID, name, sex and birth date in slots 4
 				// to 8; the build loop reads those slots whenever slot 0 is null.
 				if (theHL7DocumentFiles != null)
				{
					foreach (HL7DocumentFile wHL7DocumentFile in theHL7DocumentFiles)
					{
						if (!wPatientsList.ContainsKey(wHL7DocumentFile.PatientId)) wPatientsList.Add(wHL7DocumentFile.PatientId, new object[]{null, null, new SortedList(), new SortedList(), wHL7DocumentFile.SpecificCharacterSet, wHL7DocumentFile.PatientId, wHL7DocumentFile.PatientsName, wHL7DocumentFile.PatientsSex, wHL7DocumentFile.PatientsBirthDate});
						// A document is skipped when its HL7 instance identifier, taken as a
						// string, is already in this patient's document list, so the first of any
						// duplicates wins and later ones are ignored without notice.
						if (!((SortedList)((object[])wPatientsList[wHL7DocumentFile.PatientId])[3]).Contains(wHL7DocumentFile.HL7StructuredDocumentDirectoryRecordItem.HL7InstanceIdentifier.ToString()))
						{
							// The stored name is made relative by cutting theFolder.Length
							// characters off the front and then one leading backslash. With
							// theFolder "C:\Media" and FileName "C:\Media\HL7\DOC1" this gives
							// "\HL7\DOC1" and then "HL7\DOC1". The cut goes by length alone and
							// never compares the text, so every FileName has to begin with
							// theFolder for the result to make sense.
							string wFileName = wHL7DocumentFile.FileName;
							wFileName = wFileName.Remove(0, theFolder.Length);
							if (wFileName.StartsWith(@"\")) {wFileName = wFileName.Remove(0, 1);}
							// A name that fails CheckFileName, for example one with a component
							// longer than eight characters, drops the document silently. The
							// patient entry created above for it stays, so that patient can still
							// appear in the directory with no records of its own below it.
							if (CheckFileName(wFileName)) ((SortedList)((object[])wPatientsList[wHL7DocumentFile.PatientId])[3]).Add(wHL7DocumentFile.HL7StructuredDocumentDirectoryRecordItem.HL7InstanceIdentifier.ToString(), new object[]{wHL7DocumentFile.HL7StructuredDocumentDirectoryRecordItem, wFileName});
						}
					}
				}

				// The directory information dataset starts with three header elements, all set to
				// zero, and nothing in this method updates them afterwards. The record sequence is
				// appended as its last element only once every record has been built.
				Dataset wDirectoryInformationDataset = new Dataset();
				wDirectoryInformationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1200"), new UL((UInt32)0)));	//Offset of First Directory Record
				wDirectoryInformationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1202"), new UL((UInt32)0)));	//Offset of Last Directory Record
				wDirectoryInformationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1212"), new US((UInt16)0)));	//File Set Consistency Flag

				// Records go into one flat list and the hierarchy is expressed only by their
				// order. Each patient record is followed by its studies, each study by its series,
				// each series by its instances, and after all studies come the patient's HL7
				// document records. Palettes, implants, implant groups, implant assemblies and
				// hanging protocols follow once all patients are done, in that order.
				List<SequenceItem> wDirectoryRecordsSequence = new List<SequenceItem>();

				//*******************************
				//Adds the Patient Level of files
				for (int wPatientsLoop = 0; wPatientsLoop < wPatientsList.Count; wPatientsLoop++)
				{
					// Slot layout of a patient entry: 0 PatientModule, 1 SOPCommonModule of the
					// first file seen for that patient, 2 SortedList of studies keyed by Study
					// Instance UID, 3 SortedList of HL7 documents. Entries made from HL7 documents
					// alone have null in slots 0 and 1 and extra values in slots 4 to 8.
					PatientModule wPatientModule = (PatientModule)((object[])wPatientsList.GetByIndex(wPatientsLoop))[0];
					SOPCommonModule wSOPCommonModulePatient = (SOPCommonModule)((object[])wPatientsList.GetByIndex(wPatientsLoop))[1];

					//Patiens

					Dataset wPatientDataset = new Dataset();
					// Every record built in this method starts with the same three elements
					// holding 0, 0xFFFF and 0, followed by the record type as a CS string. The
					// pattern is repeated by hand in each record block, so a change to it has to
					// be made in all of them to keep records uniform.
					wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
					wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
					wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
					wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.PATIENT.ToString())));
					// A patient found by scanning takes its values from the modules of the first
					// file seen; one known only from an HL7 document takes them from the raw
					// slots. Both paths write ID and name unconditionally and add sex and birth
					// date only when theBuildWithMinimalSelectionKeys is false.
					if (wPatientModule != null)
					{
						// The character set element is added only when present and not empty; the
						// same test is repeated for each record kind that writes one below.
						if (wSOPCommonModulePatient.SpecificCharacterSet != null && !wSOPCommonModulePatient.SpecificCharacterSet.IsEmpty) wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModulePatient.SpecificCharacterSet));
						wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0020"), wPatientModule.PatientID));

						wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0010"), wPatientModule.PatientsName));
						if (!theBuildWithMinimalSelectionKeys)
						{
							wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0040"), wPatientModule.PatientsSex));
							wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0030"), wPatientModule.PatientsBirthDate));
						}
					}
					else
					{
						// Slots 4, 7 and 8 may be null and are then skipped; slots 5 and 6 are
						// converted with ToString unconditionally. Slot 8 is cast to DateTime, so
						// PatientsBirthDate on an HL7 document must be a boxed DateTime whenever
						// it is not null.
						if (((object[])wPatientsList.GetByIndex(wPatientsLoop))[4] != null) wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), new CS(((object[])wPatientsList.GetByIndex(wPatientsLoop))[4].ToString())));
						wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0020"), new LO(((object[])wPatientsList.GetByIndex(wPatientsLoop))[5].ToString())));

						wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0010"), new PN(((object[])wPatientsList.GetByIndex(wPatientsLoop))[6].ToString())));
						if (!theBuildWithMinimalSelectionKeys)
						{
							if (((object[])wPatientsList.GetByIndex(wPatientsLoop))[7] != null) wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0040"), new CS(((object[])wPatientsList.GetByIndex(wPatientsLoop))[7].ToString())));
							if (((object[])wPatientsList.GetByIndex(wPatientsLoop))[8] != null)  wPatientDataset.AddDataElement(new DataElement(new DataElementTag("0010,0030"), new DA((DateTime)((object[])wPatientsList.GetByIndex(wPatientsLoop))[8])));
						}
					}
					// The patient record is added before its studies are visited, which is what
					// places every study record after its patient in the flat list.
					wDirectoryRecordsSequence.Add(new SequenceItem(wPatientDataset));

					//Studies
					SortedList wPatient = (SortedList)((object[])wPatientsList.GetByIndex(wPatientsLoop))[2];
					for (int wStudyLoop = 0; wStudyLoop < wPatient.Count; wStudyLoop++)
					{
						StudyModule wStudyModule =  (StudyModule)((object[])wPatient.GetByIndex(wStudyLoop))[0];
						SOPCommonModule wSOPCommonModuleStudy = (SOPCommonModule)((object[])wPatient.GetByIndex(wStudyLoop))[1];

						Dataset wStudyDataset = new Dataset();
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.STUDY.ToString())));
						// The SOPCommonModule of the study's first file supplies its character
						// set. Study description and accession number fall back to empty LO and SH
						// values when null, so those two elements are always present; date, time,
						// instance UID and study ID are passed on exactly as the module holds
						// them.
						if (wSOPCommonModuleStudy.SpecificCharacterSet != null && !wSOPCommonModuleStudy.SpecificCharacterSet.IsEmpty) wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleStudy.SpecificCharacterSet));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0008,0020"), wStudyModule.StudyDate));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0008,0030"), wStudyModule.StudyTime));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0008,1030"), wStudyModule.StudyDescription == null ? new LO() : wStudyModule.StudyDescription));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0020,000D"), wStudyModule.StudyInstanceUID));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0020,0010"), wStudyModule.StudyId));
						wStudyDataset.AddDataElement(new DataElement(new DataElementTag("0008,0050"), wStudyModule.AccessionNumber == null ? new SH() : wStudyModule.AccessionNumber));
						wDirectoryRecordsSequence.Add(new SequenceItem(wStudyDataset));

						//Series
						SortedList wStudy = (SortedList)((object[])wPatient.GetByIndex(wStudyLoop))[2];
						for (int wSeriesLoop = 0; wSeriesLoop < wStudy.Count; wSeriesLoop++)
						{
							GeneralSeriesModule wGeneralSeriesModule =  (GeneralSeriesModule)((object[])wStudy.GetByIndex(wSeriesLoop))[0];
							SOPCommonModule wSOPCommonModuleSeries = (SOPCommonModule)((object[])wStudy.GetByIndex(wSeriesLoop))[1];

							Dataset wSeriesDataset = new Dataset();
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.SERIES.ToString())));
							if (wSOPCommonModuleSeries.SpecificCharacterSet != null && !wSOPCommonModuleSeries.SpecificCharacterSet.IsEmpty) wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleSeries.SpecificCharacterSet));
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0060"), wGeneralSeriesModule.Modality));
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0020,000E"), wGeneralSeriesModule.SeriesInstanceUID));
							wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0011"), wGeneralSeriesModule.SeriesNumber));
							// Series description is the only series element dropped in minimal
							// mode; modality, instance UID and series number are written in both
							// modes.
							if (!theBuildWithMinimalSelectionKeys)
							{
								wSeriesDataset.AddDataElement(new DataElement(new DataElementTag("0008,103E"), wGeneralSeriesModule.SeriesDescription));
							}
							wDirectoryRecordsSequence.Add(new SequenceItem(wSeriesDataset));

							//Images, RT Objects, etc.
							SortedList wSeries = (SortedList)((object[])wStudy.GetByIndex(wSeriesLoop))[2];
							for (int wImagesLoop = 0; wImagesLoop < wSeries.Count; wImagesLoop++)
							{
								FileMetaInformation wFileMetaInformation =  (FileMetaInformation)((object[])wSeries.GetByIndex(wImagesLoop))[0];
								SOPCommonModule wSOPCommonModuleImage = (SOPCommonModule)((object[])wSeries.GetByIndex(wImagesLoop))[1];
								string wFileName = ((object[])wSeries.GetByIndex(wImagesLoop))[3].ToString();
                                // The record type is worked out again from the SOP Class UID with
                                // the same level-4 call ScanFolders used, so it matches the object
                                // stored in slot 2 and the casts in the switch below line up with
                                // it. Every UID stored here already passed this call during the
                                // scan, so it does not throw at this point.
                                DirectoryRecordItem.DirectoryRecordTypes wDirectoryRecordType = GetDirectoryRecordType(4, wSOPCommonModuleImage.SOPClassUID.ToString());

								Dataset wImagesDataset = new Dataset();
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
								// Underscores in the enum name become spaces, so RT_STRUCTURE_SET
								// is written as "RT STRUCTURE SET" and KEY_OBJECT_DOC as "KEY
								// OBJECT DOC"; IMAGE and other single-word names pass through
								// unchanged.
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"), new CS(wDirectoryRecordType.ToString().Replace("_", " "))));
								// The relative path from the scan is written as is, with backslash
								// separators, followed by the SOP class, SOP instance and transfer
								// syntax UIDs taken from the file itself.
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1510"), wSOPCommonModuleImage.SOPClassUID));
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1511"), wSOPCommonModuleImage.SOPInstanceUID));
								wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0004,1512"), wFileMetaInformation.TransferSyntaxUID));
								// Adds the keys specific to each record type. The IMAGE, RT,
								// WAVEFORM, SR_DOCUMENT, RAW_DATA and ENCAP_DOC cases take the
								// instance number from SOPCommonModule; PRESENTATION,
								// REGISTRATION, FIDUCIAL, VALUE_MAP, MEASUREMENT and SURFACE take
								// it from a ContentIdentificationMacro; KEY_OBJECT_DOC takes it
								// from KeyObjectDocument and SPECTROSCOPY from
								// MultiFrameFunctionalGroupsModule. STEREOMETRIC and PLAN add
								// none.
								switch (wDirectoryRecordType)
								{
									case DirectoryRecordItem.DirectoryRecordTypes.IMAGE:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										// Only the STD_GEN_DVD_JPEG profile adds image type and
										// the referenced image sequence to image records; with any
										// other profile an image record carries just the instance
										// number and character set beyond the common elements.
										// This is the only place theApplicationProfile is read.
										if (theApplicationProfile == MediaStorageApplicationProfiles.STD_GEN_DVD_JPEG)
										{
											GeneralImageModule wGeneralImageModule = (GeneralImageModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
											if (wGeneralImageModule.ImageType != null && !wGeneralImageModule.ImageType.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0008"), wGeneralImageModule.ImageType));
											// Each referenced image item is turned into its own
											// dataset and wrapped as a sequence item. A sequence
											// that is present but holds no items still produces
											// the element, with no items in it.
											if (wGeneralImageModule.ReferencedImageSequence != null)
											{
												List<SequenceItem> wReferencedImageSequenceList = new List<SequenceItem>();
												foreach (ReferencedImageItem wReferencedImageItem in wGeneralImageModule.ReferencedImageSequence)
												{
													wReferencedImageSequenceList.Add(new SequenceItem(wReferencedImageItem.ToDataset()));
												}
												wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,1140"), wReferencedImageSequenceList));
											}
										}
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.RT_DOSE:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										RTDoseModule wRTDoseModule = (RTDoseModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										// Only the dose summation type is taken from RTDoseModule;
										// nothing else from the dose object reaches the record.
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("3004,000A"), wRTDoseModule.DoseSummationType));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.RT_STRUCTURE_SET:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										RTStructureSetModule wRTStructureSetModule = (RTStructureSetModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("3006,0002"), wRTStructureSetModule.StructureSetLabel));
										// A missing structure set date or time is written as an
										// empty DA or TM value rather than left out. The RT_PLAN
										// and RT_TREAT_RECORD cases below do the same for their
										// own dates and times, while the label is passed as the
										// module holds it.
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("3006,0008"), wRTStructureSetModule.StructureSetDate == null ? new DA() : wRTStructureSetModule.StructureSetDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("3006,0009"), wRTStructureSetModule.StructureSetTime == null ? new TM() : wRTStructureSetModule.StructureSetTime));
										break;

									// The level-4 mapping also returns RT_PLAN for the ion plan
									// class, so those files take this branch too; ScanFolders
									// gives them an RTPlanModule in slot 2 like ordinary plans.
									case DirectoryRecordItem.DirectoryRecordTypes.RT_PLAN:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										RTPlanModule wRTPlanModule = (RTPlanModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("300A,0002"), wRTPlanModule.RTPlanLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("300A,0006"), wRTPlanModule.RTPlanDate == null ? new DA() : wRTPlanModule.RTPlanDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("300A,0007"), wRTPlanModule.RTPlanTime == null ? new TM() : wRTPlanModule.RTPlanTime));
										break;

									// Four treatment record classes share this case, and each
									// reads its date and time from an RTTreatmentRecordModule
									// built in ScanFolders.
									case DirectoryRecordItem.DirectoryRecordTypes.RT_TREAT_RECORD:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										RTTreatmentRecordModule wRTTreatmentRecordModule = (RTTreatmentRecordModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("3008,0250"), wRTTreatmentRecordModule.TreatmentDate == null ? new DA() : wRTTreatmentRecordModule.TreatmentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("3008,0251"), wRTTreatmentRecordModule.TreatmentTime == null ? new TM() : wRTTreatmentRecordModule.TreatmentTime));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.PRESENTATION:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										// Slot 2 here is an object array of three modules in a
										// fixed order: identification, relationship, blending,
										// exactly as ScanFolders builds it. Changing that order on
										// either side breaks these casts.
										PresentationStateIdentificationModule wPresentationStateIdentificationModule = (PresentationStateIdentificationModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[0];
										PresentationStateRelationshipModule wPresentationStateRelationshipModule = (PresentationStateRelationshipModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[1];
										PresentationStateBlendingModule wPresentationStateBlendingModule = (PresentationStateBlendingModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[2];
										// Creation date, creation time, instance number, label and
										// description are written without null checks, straight
										// from the identification module and its content macro.
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0082"), wPresentationStateIdentificationModule.PresentationCreationDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0083"), wPresentationStateIdentificationModule.PresentationCreationTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wPresentationStateIdentificationModule.ContentIdentificationMacro.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wPresentationStateIdentificationModule.ContentIdentificationMacro.ContentLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wPresentationStateIdentificationModule.ContentIdentificationMacro.ContentDescription));
										// The referenced series and blending sequences are each
										// added only when they hold at least one item. The list
										// variable is reused, so it is replaced with a new list
										// before the blending items are gathered; otherwise
										// referenced series items would leak into the blending
										// sequence.
										List<SequenceItem> wSequenceItemList = new List<SequenceItem>();
										if (wPresentationStateRelationshipModule.PresentationStateRelationshipMacro.ReferencedSeriesSequence != null)
										{
											foreach (ReferencedSeriesItem2 wReferencedSeriesItem2 in wPresentationStateRelationshipModule.PresentationStateRelationshipMacro.ReferencedSeriesSequence)
											{
												wSequenceItemList.Add(new SequenceItem(wReferencedSeriesItem2.ToDataset()));
											}
										}
										if (wSequenceItemList.Count > 0) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,1115"), wSequenceItemList));
										wSequenceItemList = new List<SequenceItem>();
										if (wPresentationStateBlendingModule.BlendingSequence != null)
										{
											foreach (BlendingItem wBlendingItem in wPresentationStateBlendingModule.BlendingSequence)
											{
												// Each blending item becomes one dataset holding its
												// Study Instance UID followed by the elements of its
												// relationship macro, merged in with AddDataset
												// rather than nested as a sequence.
												Dataset wSequenceItemDataset = new Dataset();
												wSequenceItemDataset.AddDataElement(new DataElement(new DataElementTag("0020,000D"), wBlendingItem.StudyInstanceUID));
												wSequenceItemDataset.AddDataset(wBlendingItem.PresentationStateRelationshipMacro.ToDataset());
                                                wSequenceItemList.Add(new SequenceItem(wSequenceItemDataset));
											}
										}
                                        if (wSequenceItemList.Count > 0) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0402"), wSequenceItemList));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.WAVEFORM:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										WaveformModule wWaveformModule = (WaveformModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wWaveformModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wWaveformModule.ContentTime));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.SR_DOCUMENT:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										SRDocumentGeneralModule wSRDocumentGeneralModule = (SRDocumentGeneralModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										// Completion flag, verification flag, content date and
										// content time are written without null checks; the
										// verification date-time further down is the only
										// conditional key.
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A491"), wSRDocumentGeneralModule.CompletionFlag));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A493"), wSRDocumentGeneralModule.VerificationFlag));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wSRDocumentGeneralModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wSRDocumentGeneralModule.ContentTime));
										// Verification date-time is added only when the
										// verification flag is present, not empty and equal to the
										// text of VerificationFlags.VERIFIED; any other flag value
										// leaves it out.
										if (wSRDocumentGeneralModule.VerificationFlag != null && !wSRDocumentGeneralModule.VerificationFlag.IsEmpty)
										{
											if (wSRDocumentGeneralModule.VerificationFlag.ToString() == SRDocumentGeneralModule.VerificationFlags.VERIFIED.ToString()) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A030"), wSRDocumentGeneralModule.VerificationDateTime));
										}
										//at the Instance level of Document...Concept Name has 2 optional and 1 mandatory attribute
										wSequenceItemList = new List<SequenceItem>();
										// The concept name sequence is added even when it has no
										// items, while the concept modifier sequence below is
										// added only when at least one content item qualifies.
										// Both loops enumerate their sequences directly, so the
										// module has to supply them non-null.
										foreach (CodeItem wCodeItem in wSRDocumentGeneralModule.ConceptNameCodeSequence)
										{
											wSequenceItemList.Add(new SequenceItem(wCodeItem.ToDataset()));
										}
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A043"), wSequenceItemList));
										//we create the Concept Modifier Code Sequence
										wSequenceItemList = new List<SequenceItem>();
										foreach (ContentItem wContentItem in wSRDocumentGeneralModule.ContentSequence)
										{
											// Relationship types are compared by their string form
											// against the HAS_CONCEPT_MOD enum name, and only the
											// direct items of ContentSequence are examined.
											if (wContentItem.RelationshipType.ToString() == ContentItem.RelationshipTypes.HAS_CONCEPT_MOD.ToString())
											{
												wSequenceItemList.Add(new SequenceItem(wContentItem.ToDataset()));
											}
										}
										if (wSequenceItemList.Count > 0) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A730"), wSequenceItemList));
										// only if value
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.KEY_OBJECT_DOC:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										// Slot 2 is a two-element array: KeyObjectDocument, then
										// SRDocumentGeneralModule. Instance number and content
										// date and time come from the first; the concept name and
										// concept modifier sequences come from the second, built
										// the same way as for SR documents.
										KeyObjectDocument wKeyObjectDocument = (KeyObjectDocument)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[0];
										wSRDocumentGeneralModule = (SRDocumentGeneralModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[1];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wKeyObjectDocument.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wKeyObjectDocument.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wKeyObjectDocument.ContentTime));
										//at the Instance level of Document...Concept Name has 2 optional and 1 mandatory attribute
										wSequenceItemList = new List<SequenceItem>();
										foreach (CodeItem wCodeItem in wSRDocumentGeneralModule.ConceptNameCodeSequence)
										{
											wSequenceItemList.Add(new SequenceItem(wCodeItem.ToDataset()));
										}
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A043"), wSequenceItemList));
										//we create the Concept Modifier Code Sequence
										wSequenceItemList = new List<SequenceItem>();
										foreach (ContentItem wContentItem in wSRDocumentGeneralModule.ContentSequence)
										{
											if (wContentItem.RelationshipType.ToString() == ContentItem.RelationshipTypes.HAS_CONCEPT_MOD.ToString())
											{
												wSequenceItemList.Add(new SequenceItem(wContentItem.ToDataset()));
											}
										}
										if (wSequenceItemList.Count > 0) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A730"), wSequenceItemList));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.SPECTROSCOPY:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										// Slot 2 is a three-element array in the order MR
										// spectroscopy, spectroscopy data, multi-frame functional
										// groups. Image type, rows, columns and data point counts
										// are written without null checks, and the evidence
										// sequence is enumerated directly, so it must not be null;
										// an empty one still adds the element.
										MRSpectroscopyModule wMRSpectroscopyModule = (MRSpectroscopyModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[0];
										MRSpectroscopyDataModule wMRSpectroscopyDataModule = (MRSpectroscopyDataModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[1];
										MultiFrameFunctionalGroupsModule wMultiFrameFunctionalGroupsModule = (MultiFrameFunctionalGroupsModule)((object[])((object[])wSeries.GetByIndex(wImagesLoop))[2])[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0008"), wMRSpectroscopyModule.ImageType));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wMultiFrameFunctionalGroupsModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wMultiFrameFunctionalGroupsModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wMultiFrameFunctionalGroupsModule.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0028,0008"), wMultiFrameFunctionalGroupsModule.NumberOfFrames));
										List<SequenceItem> wReferencedImageEvidenceSequenceList = new List<SequenceItem>();
										foreach (ReferencedImageEvidenceItem wReferencedImageEvidenceItem in wMRSpectroscopyModule.MRImageAndSpectroscopyInstanceMacro.ReferencedImageEvidenceSequence)
										{
											// Each evidence item is turned into a dataset through
											// ToDataset(true), unlike the other item conversions
											// here, which take no argument.
											wReferencedImageEvidenceSequenceList.Add(new SequenceItem(wReferencedImageEvidenceItem.ToDataset(true)));
										}
										
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,9092"), wReferencedImageEvidenceSequenceList));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0028,0010"), wMRSpectroscopyDataModule.Rows));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0028,0011"), wMRSpectroscopyDataModule.Columns));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0028,9001"), wMRSpectroscopyDataModule.DataPointRows));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0028,9002"), wMRSpectroscopyDataModule.DataPointColumns));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.RAW_DATA:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										// This is the only case that substitutes an empty IS when
										// SOPCommonModule has no instance number; the other cases
										// pass the value through even when it is null.
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber == null ? new IS() : wSOPCommonModuleImage.InstanceNumber));	//Made Conditional
										RawDataModule wRawDataModule = (RawDataModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wRawDataModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wRawDataModule.ContentTime));
										break;

									// Registration covers both the spatial registration and the
									// deformable spatial registration classes. Instance number,
									// label, description and creator's name come from the content
									// identification macro, the date and time from the module
									// itself.
									case DirectoryRecordItem.DirectoryRecordTypes.REGISTRATION:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										SpatialRegistrationModule wSpatialRegistrationModule = (SpatialRegistrationModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wSpatialRegistrationModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wSpatialRegistrationModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSpatialRegistrationModule.ContentIdentificationMacro.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wSpatialRegistrationModule.ContentIdentificationMacro.ContentLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wSpatialRegistrationModule.ContentIdentificationMacro.ContentDescription));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0084"), wSpatialRegistrationModule.ContentIdentificationMacro.ContentCreatorsName));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.FIDUCIAL:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										SpatialFiducialModule wSpatialFiducialModule = (SpatialFiducialModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wSpatialFiducialModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wSpatialFiducialModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSpatialFiducialModule.ContentIdentificationMacro.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wSpatialFiducialModule.ContentIdentificationMacro.ContentLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wSpatialFiducialModule.ContentIdentificationMacro.ContentDescription));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0084"), wSpatialFiducialModule.ContentIdentificationMacro.ContentCreatorsName));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.ENCAP_DOC:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSOPCommonModuleImage.InstanceNumber));
										EncapsulatedDocumentModule wEncapsulatedDocumentModule = (EncapsulatedDocumentModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wEncapsulatedDocumentModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wEncapsulatedDocumentModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0042,0010"), wEncapsulatedDocumentModule.DocumentTitle));
										// An encapsulated document record also carries the HL7
										// instance identifier and the MIME type read from the
										// module, and its concept name sequence is always added,
										// even with no items.
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,E001"), wEncapsulatedDocumentModule.HL7InstanceIdentifier));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0042,0012"), wEncapsulatedDocumentModule.MIMETypeOfEncapsulatedDocument));
										//at the Instance level of Document...Concept Name has 2 optional and 1 mandatory attribute
										wSequenceItemList = new List<SequenceItem>();
										foreach (CodeItem wCodeItem in wEncapsulatedDocumentModule.ConceptNameCodeSequence)
										{
											wSequenceItemList.Add(new SequenceItem(wCodeItem.ToDataset()));
										}
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0040,A043"), wSequenceItemList));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.VALUE_MAP:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										RealWorldValueMappingModule wRealWorldValueMappingModule = (RealWorldValueMappingModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wRealWorldValueMappingModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wRealWorldValueMappingModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wRealWorldValueMappingModule.ContentIdentificationMacro.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wRealWorldValueMappingModule.ContentIdentificationMacro.ContentLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wRealWorldValueMappingModule.ContentIdentificationMacro.ContentDescription));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0084"), wRealWorldValueMappingModule.ContentIdentificationMacro.ContentCreatorsName));
										break;

									// Stereometric and plan records carry nothing beyond the
									// common elements and the character set; their slot 2 is null
									// and is never read.
									case DirectoryRecordItem.DirectoryRecordTypes.STEREOMETRIC:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.PLAN:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.MEASUREMENT:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										MeasurementModule wMeasurementModule = (MeasurementModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wMeasurementModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wMeasurementModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wMeasurementModule.ContentIdentificationMacro.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wMeasurementModule.ContentIdentificationMacro.ContentLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wMeasurementModule.ContentIdentificationMacro.ContentDescription));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0084"), wMeasurementModule.ContentIdentificationMacro.ContentCreatorsName));
										break;

									case DirectoryRecordItem.DirectoryRecordTypes.SURFACE:
										if (wSOPCommonModuleImage.SpecificCharacterSet != null && !wSOPCommonModuleImage.SpecificCharacterSet.IsEmpty) wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModuleImage.SpecificCharacterSet));
										SurfaceModule wSurfaceModule = (SurfaceModule)((object[])wSeries.GetByIndex(wImagesLoop))[2];
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0023"), wSurfaceModule.ContentDate));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0008,0033"), wSurfaceModule.ContentTime));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), wSurfaceModule.ContentIdentificationMacro.InstanceNumber));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wSurfaceModule.ContentIdentificationMacro.ContentLabel));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wSurfaceModule.ContentIdentificationMacro.ContentDescription));
										wImagesDataset.AddDataElement(new DataElement(new DataElementTag("0070,0084"), wSurfaceModule.ContentIdentificationMacro.ContentCreatorsName));
										break;
								}

								// The instance record goes right after its series record and its
								// earlier siblings, keeping the order of the instance SortedList.
								wDirectoryRecordsSequence.Add(new SequenceItem(wImagesDataset));
							}
						}
					}

					// HL7 document records are appended after all of this patient's studies. Each
					// entry's slot 0 is the HL7StructuredDocumentDirectoryRecordItem and slot 1
					// its relative file name; patients created only by the scan have an empty list
					// here and add nothing.
					SortedList wHL7StructuredDocuments = (SortedList)((object[])wPatientsList.GetByIndex(wPatientsLoop))[3];
					for (int wHL7StructuredDocumentsLoop = 0; wHL7StructuredDocumentsLoop < wHL7StructuredDocuments.Count; wHL7StructuredDocumentsLoop++)
					{
						HL7StructuredDocumentDirectoryRecordItem wHL7StructuredDocumentDirectoryRecordItem = (HL7StructuredDocumentDirectoryRecordItem)((object[])wHL7StructuredDocuments.GetByIndex(wHL7StructuredDocumentsLoop))[0];
						string wFileName = ((object[])wHL7StructuredDocuments.GetByIndex(wHL7StructuredDocumentsLoop))[1].ToString();

						Dataset wHL7StructuredDocumentDataset = new Dataset();
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
						// The record type HL7_STRUC_DOC is written as "HL7 STRUC DOC". Character
						// set, document type code sequence and document title are added only when
						// set; instance identifier and effective time are always written.
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.HL7_STRUC_DOC.ToString().Replace("_", " "))));
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
						if (wHL7StructuredDocumentDirectoryRecordItem.SpecificCharacterSet != null && !wHL7StructuredDocumentDirectoryRecordItem.SpecificCharacterSet.IsEmpty) wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wHL7StructuredDocumentDirectoryRecordItem.SpecificCharacterSet));
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0040,E001"), wHL7StructuredDocumentDirectoryRecordItem.HL7InstanceIdentifier));
						wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0040,E004"), wHL7StructuredDocumentDirectoryRecordItem.HL7DocumentEffectiveTime));
						if (wHL7StructuredDocumentDirectoryRecordItem.HL7DocumentTypeCodeSequence != null)
						{
							List<SequenceItem> wDocumentTypeCodeSequenceList = new List<SequenceItem>();
							foreach (CodeItem wCodeItem in wHL7StructuredDocumentDirectoryRecordItem.HL7DocumentTypeCodeSequence)
							{
								wDocumentTypeCodeSequenceList.Add(new SequenceItem(wCodeItem.ToDataset()));
							}
							wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0040,E006"), wDocumentTypeCodeSequenceList));
						}
						if (wHL7StructuredDocumentDirectoryRecordItem.DocumentTitle != null) wHL7StructuredDocumentDataset.AddDataElement(new DataElement(new DataElementTag("0042,0010"), wHL7StructuredDocumentDirectoryRecordItem.DocumentTitle));
						wDirectoryRecordsSequence.Add(new SequenceItem(wHL7StructuredDocumentDataset));
					}
				}



				//********************************
				//Adds the Palette Level of files
				for (int wPalettesLoop = 0; wPalettesLoop < wPaletteList.Count; wPalettesLoop++)
				{
					// Palette, implant, group, assembly and hanging protocol entries share one
					// layout: 0 the type's module, 1 SOPCommonModule, 2 relative file name. They
					// become top-level records after all patient records, each list emitted in
					// order of SOP Instance UID.
					ColorPaletteModule wColorPaletteModule = (ColorPaletteModule)((object[])wPaletteList.GetByIndex(wPalettesLoop))[0];
					SOPCommonModule wSOPCommonModulePalette = (SOPCommonModule)((object[])wPaletteList.GetByIndex(wPalettesLoop))[1];
					string wFileName = ((object[])wPaletteList.GetByIndex(wPalettesLoop))[2].ToString();

					Dataset wPaletteDataset = new Dataset();
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.PALETTE.ToString())));
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
					if (wSOPCommonModulePalette.SpecificCharacterSet != null && !wSOPCommonModulePalette.SpecificCharacterSet.IsEmpty) wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModulePalette.SpecificCharacterSet));
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0070,0080"), wColorPaletteModule.ContentLabel));
					// A missing content description becomes an empty LO, while the content label
					// is written as the module holds it.
					wPaletteDataset.AddDataElement(new DataElement(new DataElementTag("0070,0081"), wColorPaletteModule.ContentDescription == null ? new LO() : wColorPaletteModule.ContentDescription));
					wDirectoryRecordsSequence.Add(new SequenceItem(wPaletteDataset));
				}

				//*************************************
				//Adds the Implants Level of files
				for (int wImplantsLoop = 0; wImplantsLoop < wImplantList.Count; wImplantsLoop++)
				{
					GenericImplantTemplateModule wGenericImplantTemplateModule = (GenericImplantTemplateModule)((object[])wImplantList.GetByIndex(wImplantsLoop))[0];
					// Implant records carry no character set element. Implant name is included
					// only when present and not empty; manufacturer, size and part number are
					// written without checks.
					SOPCommonModule wSOPCommonModulePalette = (SOPCommonModule)((object[])wImplantList.GetByIndex(wImplantsLoop))[1];
					string wFileName = ((object[])wImplantList.GetByIndex(wImplantsLoop))[2].ToString();

					Dataset wImplantDataset = new Dataset();
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.IMPLANT.ToString())));
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
                    wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0008,0070"), wGenericImplantTemplateModule.Manufacturer));
                    if (wGenericImplantTemplateModule.ImplantName != null && !wGenericImplantTemplateModule.ImplantName.IsEmpty) wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0022,1095"), wGenericImplantTemplateModule.ImplantName));
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0068,6210"), wGenericImplantTemplateModule.ImplantSize));
					wImplantDataset.AddDataElement(new DataElement(new DataElementTag("0022,1097"), wGenericImplantTemplateModule.ImplantPartNumber));
					wDirectoryRecordsSequence.Add(new SequenceItem(wImplantDataset));
				}

				//************************************************
				//Adds the Implant Groups Level of files
				for (int wImplantGroupsLoop = 0; wImplantGroupsLoop < wImplantGroupList.Count; wImplantGroupsLoop++)
				{
					// Implant group records come before implant assembly records in the output,
					// even though ScanFolders receives the two lists the other way round. The
					// group description is the only key dropped in minimal mode.
					ImplantTemplateGroupModule wImplantTemplateGroupModule = (ImplantTemplateGroupModule)((object[])wImplantGroupList.GetByIndex(wImplantGroupsLoop))[0];
					SOPCommonModule wSOPCommonModulePalette = (SOPCommonModule)((object[])wImplantGroupList.GetByIndex(wImplantGroupsLoop))[1];
					string wFileName = ((object[])wImplantGroupList.GetByIndex(wImplantGroupsLoop))[2].ToString();

					Dataset wImplantGroupDataset = new Dataset();
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_GROUP.ToString().Replace("_", " "))));
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0078,0001"), wImplantTemplateGroupModule.ImplantTemplateGroupName));
					wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0078,0020"), wImplantTemplateGroupModule.ImplantTemplateGroupIssuer));
					if (!theBuildWithMinimalSelectionKeys) wImplantGroupDataset.AddDataElement(new DataElement(new DataElementTag("0078,0010"), wImplantTemplateGroupModule.ImplantTemplateGroupDescription));
					wDirectoryRecordsSequence.Add(new SequenceItem(wImplantGroupDataset));
				}

				//************************************************
				//Adds the Implant Assemblies Level of files
				for (int wImplantAssysLoop = 0; wImplantAssysLoop < wImplantAssyList.Count; wImplantAssysLoop++)
				{
					// The procedure type code sequence is enumerated directly and always written,
					// even with no items, so the module must supply it non-null.
					ImplantAssemblyTemplateModule wImplantAssemblyTemplateModule = (ImplantAssemblyTemplateModule)((object[])wImplantAssyList.GetByIndex(wImplantAssysLoop))[0];
					SOPCommonModule wSOPCommonModulePalette = (SOPCommonModule)((object[])wImplantAssyList.GetByIndex(wImplantAssysLoop))[1];
					string wFileName = ((object[])wImplantAssyList.GetByIndex(wImplantAssysLoop))[2].ToString();

					Dataset wImplantAssyDataset = new Dataset();
					wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
					wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
					wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
					wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_ASSY.ToString().Replace("_", " "))));
					wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
                    wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0076,0001"), wImplantAssemblyTemplateModule.ImplantAssemblyTemplateName));
                    wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0008,0070"), wImplantAssemblyTemplateModule.Manufacturer));
					List<SequenceItem> wLST001List = new List<SequenceItem>();
					foreach (CodeItem wCodeItem in wImplantAssemblyTemplateModule.ProcedureTypeCodeSequence)
					{
						wLST001List.Add(new SequenceItem(wCodeItem.ToDataset()));
					}
					wImplantAssyDataset.AddDataElement(new DataElement(new DataElementTag("0076,0020"), wLST001List));
					wDirectoryRecordsSequence.Add(new SequenceItem(wImplantAssyDataset));
				}

				//***************************************
				//Adds the Hanging Protocol Level of files
				for (int wHangingProtocolsLoop = 0; wHangingProtocolsLoop < wHangingProtocolList.Count; wHangingProtocolsLoop++)
				{
					// The hanging protocol record writes name, description, level, creator,
					// creation date-time and number of priors without null checks. Both of its
					// code sequences are enumerated directly and always written, so the module has
					// to provide them non-null.
					HangingProtocolDefinitionModule wHangingProtocolDefinitionModule = (HangingProtocolDefinitionModule)((object[])wHangingProtocolList.GetByIndex(wHangingProtocolsLoop))[0];
					SOPCommonModule wSOPCommonModulePalette = (SOPCommonModule)((object[])wHangingProtocolList.GetByIndex(wHangingProtocolsLoop))[1];
					string wFileName = ((object[])wHangingProtocolList.GetByIndex(wHangingProtocolsLoop))[2].ToString();

					Dataset wHangingProtocolDataset = new Dataset();
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0004,1400"), new UL((UInt32)0)));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0004,1410"), new US((UInt16)0xFFFF)));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0004,1420"), new UL((UInt32)0)));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0004,1430"),new CS(DirectoryRecordItem.DirectoryRecordTypes.HANGING_PROTOCOL.ToString().Replace("_", " "))));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0004,1500"), new CS(wFileName)));
					if (wSOPCommonModulePalette.SpecificCharacterSet != null && !wSOPCommonModulePalette.SpecificCharacterSet.IsEmpty) wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), wSOPCommonModulePalette.SpecificCharacterSet));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,0002"), wHangingProtocolDefinitionModule.HangingProtocolName));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,0004"), wHangingProtocolDefinitionModule.HangingProtocolDescription));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,0006"), wHangingProtocolDefinitionModule.HangingProtocolLevel));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,0008"), wHangingProtocolDefinitionModule.HangingProtocolCreator));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,000A"), wHangingProtocolDefinitionModule.HangingProtocolCreationDateTime));
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,0014"), wHangingProtocolDefinitionModule.NumberOfPriorsReferenced));
					List<SequenceItem> wLST001List = new List<SequenceItem>();
					foreach (HangingProtocolDefinitionItem wHangingProtocolDefinitionItem in wHangingProtocolDefinitionModule.HangingProtocolDefinitionSequence)
					{
						wLST001List.Add(new SequenceItem(wHangingProtocolDefinitionItem.ToDataset()));
					}
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,000C"), wLST001List));
					wLST001List = new List<SequenceItem>();
					foreach (CodeItem wCodeItem in wHangingProtocolDefinitionModule.HangingProtocolUserIdentificationCodeSequence)
					{
						wLST001List.Add(new SequenceItem(wCodeItem.ToDataset()));
					}
					wHangingProtocolDataset.AddDataElement(new DataElement(new DataElementTag("0072,000E"), wLST001List));
					wDirectoryRecordsSequence.Add(new SequenceItem(wHangingProtocolDataset));
				}

				//**********************************
				//Finishes the DicomDir file off.....
				wDirectoryInformationDataset.AddDataElement(new DataElement(new DataElementTag("0004,1220"), wDirectoryRecordsSequence));
				// DirectoryInformation is built from the finished dataset, with the record
				// sequence as its last element, and is paired with the file-set identification
				// made at the start.
				DirectoryInformation wDirectoryInformation = new DirectoryInformation(wDirectoryInformationDataset);
				return new DicomDir(wFilesetIdentification, wDirectoryInformation);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// This function checks to see if a filename is less than 8 characters as DICOMDirs need to be.
		/// </summary>
		/// <param name="theFileName"></param>
		/// <returns></returns>
		static private Boolean CheckFileName(string theFileName)
		{
			// Accepts a relative path only when it has at most eight components separated by
			// backslash, character 92, the separator ScanFolders joins with, and each component is
			// at most eight characters long. The extension counts toward the length:
			// "A\B\IMG00001" passes with components of 1, 1 and 8 characters, while
			// "IMAGE0001.DCM" fails at 13. The characters themselves are not checked.
			if (theFileName.Split((char)92).Length > 8) return false;
			foreach (String wFolderOrFile in theFileName.Split((char)92))
			{
				if (wFolderOrFile.Length > 8)return false;
			}
			return true;
		}

		/// <summary>
		/// Recursive function that scans the folder and subfolders
		/// </summary>
		/// <param name="theFolderToScan"></param>
		/// <param name="thePatientsList"></param>
		/// <param name="theFilePrefix"></param>
		static private void ScanFolders(string theFolderToScan, SortedList thePatientsList, SortedList theHangingProtocolList, SortedList thePaletteList, SortedList theImplantList, SortedList theImplantAssyList, SortedList theImplantGroupList, string theFilePrefix)
		{
			// Recurses into every subdirectory before handling the files of the current folder,
			// extending the prefix with the subdirectory name; the prefix is joined with a
			// backslash except at the top, where it is empty. Exceptions from
			// Directory.GetDirectories and GetFiles are outside the per-file try and reach
			// ScanFolder.
			foreach (string wSubDirectory in Directory.GetDirectories(theFolderToScan))
			{
				ScanFolders(wSubDirectory, thePatientsList, theHangingProtocolList, thePaletteList, theImplantList, theImplantAssyList, theImplantGroupList, theFilePrefix + ((theFilePrefix == "") ?  "" : @"\") + Path.GetFileName(wSubDirectory));
			}

			foreach (string wFile  in Directory.GetFiles(theFolderToScan))
			{
                // Each file is handled inside its own try with an empty catch, so a file that
                // cannot be loaded, whose SOP class GetDirectoryEntityDepth or
                // GetDirectoryRecordType rejects, or whose modules fail to build is left out
                // without notice and the scan goes on. Any change that makes more cases throw
                // drops more files silently.
                try
                {
                    // The relative name checked here is the one stored later in the record, so a
                    // file below a folder whose name is longer than eight characters is never
                    // loaded at all.
                    string wImageFileName = theFilePrefix + ((theFilePrefix == "") ? "" : @"\") + Path.GetFileName(wFile);
                    if (CheckFileName(wImageFileName))
                    {
                        // LoadFile is called with true as its second argument; only the dataset
                        // and the file meta information of the result are used.
                        DicomFile wDicomFile = DicomFile.LoadFile(wFile, true);
						SOPCommonModule wSOPCommonModule = new SOPCommonModule(wDicomFile.Dataset);
                        string wSOPInstanceUID = wSOPCommonModule.SOPInstanceUID.ToString();

                        // Depth 1 marks workstation objects kept in their own lists, depth 4
                        // objects placed under patient, study and series. No other value comes
                        // back, because unknown classes throw.
                        int wDirectoryEntityType = GetDirectoryEntityDepth(wSOPCommonModule.SOPClassUID.ToString());
                        switch (wDirectoryEntityType)
                        {
                            case 1:
                                // The protocol and inventory classes rated depth 1 are not in the
                                // level-1 mapping, so this call throws for them and the catch
                                // skips the file. The five listed types each go to their own list.
                                switch (GetDirectoryRecordType(1, wSOPCommonModule.SOPClassUID.ToString()))
                                {
                                    case DirectoryRecordItem.DirectoryRecordTypes.IMPLANT:
                                        GenericImplantTemplateModule wImplant = new GenericImplantTemplateModule(wDicomFile.Dataset);
                                        // Only the first file seen with a given SOP Instance UID
                                        // is kept; a later duplicate is ignored, as in each list
                                        // filled here.
                                        if (!theImplantList.ContainsKey(wSOPInstanceUID)) theImplantList.Add(wSOPInstanceUID, new object[] { wImplant, wSOPCommonModule, wImageFileName });
                                        break;
									case DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_ASSY:
										ImplantAssemblyTemplateModule wImplantAssembly = new ImplantAssemblyTemplateModule(wDicomFile.Dataset);
										if (!theImplantAssyList.ContainsKey(wSOPInstanceUID)) theImplantAssyList.Add(wSOPInstanceUID, new object[] { wImplantAssembly, wSOPCommonModule, wImageFileName });
										break;
									case DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_GROUP:
										ImplantTemplateGroupModule wImplantTemplateGroup = new ImplantTemplateGroupModule(wDicomFile.Dataset);
										if (!theImplantGroupList.ContainsKey(wSOPInstanceUID)) theImplantGroupList.Add(wSOPInstanceUID, new object[] { wImplantTemplateGroup, wSOPCommonModule, wImageFileName });
										break;
									case DirectoryRecordItem.DirectoryRecordTypes.PALETTE:
                                        ColorPaletteModule wPaletteModule = new ColorPaletteModule(wDicomFile.Dataset);
										if (!thePaletteList.ContainsKey(wSOPInstanceUID))thePaletteList.Add(wSOPInstanceUID, new object[]{wPaletteModule, wSOPCommonModule, wImageFileName});
										break;
									case DirectoryRecordItem.DirectoryRecordTypes.HANGING_PROTOCOL:
                                        HangingProtocolDefinitionModule wHangingProtocolDefinitionModule = new HangingProtocolDefinitionModule(wDicomFile.Dataset);
										if (!theHangingProtocolList.ContainsKey(wSOPInstanceUID)) theHangingProtocolList.Add(wSOPInstanceUID, new object[] { wHangingProtocolDefinitionModule, wSOPCommonModule, wImageFileName });
                                        break;
                                }
                                break;

                            case 4:
                                // The record type is resolved before any list is touched, so a
                                // depth-4 class that the level-4 mapping does not know, such as
                                // the unlabelled 481.10 to 481.25 classes, throws here and leaves
                                // no empty patient, study or series behind.
                                DirectoryRecordItem.DirectoryRecordTypes wDirectoryRecordType = GetDirectoryRecordType(4, wSOPCommonModule.SOPClassUID.ToString());
                                PatientModule wPatientModule = new PatientModule(wDicomFile.Dataset);
                                string wPatientId = wPatientModule.PatientID.ToString();
                                // Patient, study and series entries are created on first sight and
                                // then reused, so their modules, and the SOPCommonModule whose
                                // character set they report, come from the first file seen in scan
                                // order. Patients are keyed by Patient ID alone, so two patients
                                // sharing an ID are merged into one entry.
                                if (!thePatientsList.ContainsKey(wPatientId)) thePatientsList.Add(wPatientId, new object[] { wPatientModule, wSOPCommonModule, new SortedList(), new SortedList() });
                                StudyModule wStudyModule = new StudyModule(wDicomFile.Dataset);
                                GeneralSeriesModule wGeneralSeriesModule = new GeneralSeriesModule(wDicomFile.Dataset);
                                string wStudyInstanceUID = wStudyModule.StudyInstanceUID.ToString();
                                string wSeriesInstanceUID = wGeneralSeriesModule.SeriesInstanceUID.ToString();
                                SortedList wPatient = (SortedList)((object[])thePatientsList[wPatientId])[2];
                                if (!wPatient.ContainsKey(wStudyInstanceUID)) wPatient.Add(wStudyInstanceUID, new object[] { wStudyModule, wSOPCommonModule, new SortedList() });
                                SortedList wStudy = (SortedList)((object[])wPatient[wStudyInstanceUID])[2];
                                if (!wStudy.ContainsKey(wSeriesInstanceUID)) wStudy.Add(wSeriesInstanceUID, new object[] { wGeneralSeriesModule, wSOPCommonModule, new SortedList() });
                                SortedList wSeries = (SortedList)((object[])wStudy[wSeriesInstanceUID])[2];
                                // An instance already present under the same series is skipped, so
                                // the first file wins and the later one leaves no trace in the
                                // directory.
                                if (!wSeries.ContainsKey(wSOPInstanceUID))
                                {
                                    // The object stored in slot 2 must match what the build switch
                                    // in ScanFolder casts it to: one module for most types, an
                                    // array in a fixed order for PRESENTATION, KEY_OBJECT_DOC and
                                    // SPECTROSCOPY, and null for STEREOMETRIC and PLAN. Changing
                                    // an entry here means changing the matching case there.
                                    object wDirectoryRecordItem = null;
                                    switch (wDirectoryRecordType)
                                    {
                                        case DirectoryRecordItem.DirectoryRecordTypes.IMAGE:
                                            wDirectoryRecordItem = new GeneralImageModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.RT_DOSE:
                                            wDirectoryRecordItem = new RTDoseModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.RT_STRUCTURE_SET:
                                            wDirectoryRecordItem = new RTStructureSetModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.RT_PLAN:
                                            wDirectoryRecordItem = new RTPlanModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.RT_TREAT_RECORD:
                                            wDirectoryRecordItem = new RTTreatmentRecordModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.PRESENTATION:
                                            wDirectoryRecordItem = new object[] { new PresentationStateIdentificationModule(wDicomFile.Dataset), new PresentationStateRelationshipModule(wDicomFile.Dataset), new PresentationStateBlendingModule(wDicomFile.Dataset) };
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.WAVEFORM:
                                            wDirectoryRecordItem = new WaveformModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.SR_DOCUMENT:
                                            wDirectoryRecordItem = new SRDocumentGeneralModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.KEY_OBJECT_DOC:
                                            wDirectoryRecordItem = new object[] { new KeyObjectDocument(wDicomFile.Dataset), new SRDocumentGeneralModule(wDicomFile.Dataset) };
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.SPECTROSCOPY:
                                            wDirectoryRecordItem = new object[] { new MRSpectroscopyModule(wDicomFile.Dataset), new MRSpectroscopyDataModule(wDicomFile.Dataset), new MultiFrameFunctionalGroupsModule(wDicomFile.Dataset) };
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.RAW_DATA:
                                            wDirectoryRecordItem = new RawDataModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.REGISTRATION:
                                            wDirectoryRecordItem = new SpatialRegistrationModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.FIDUCIAL:
                                            wDirectoryRecordItem = new SpatialFiducialModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.ENCAP_DOC:
                                            wDirectoryRecordItem = new EncapsulatedDocumentModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.VALUE_MAP:
                                            wDirectoryRecordItem = new RealWorldValueMappingModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.STEREOMETRIC:
                                            wDirectoryRecordItem = null;
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.PLAN:
                                            wDirectoryRecordItem = null;
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.MEASUREMENT:
                                            wDirectoryRecordItem = new MeasurementModule(wDicomFile.Dataset);
                                            break;
                                        case DirectoryRecordItem.DirectoryRecordTypes.SURFACE:
                                            wDirectoryRecordItem = new SurfaceModule(wDicomFile.Dataset);
                                            break;
                                    }
                                    // The FileMetaInformation kept in slot 0 supplies the transfer
                                    // syntax UID for the record, and the relative name in slot 3
                                    // becomes its file reference.
                                    wSeries.Add(wSOPInstanceUID, new object[] { wDicomFile.FileMetaInformation, wSOPCommonModule, wDirectoryRecordItem, wImageFileName });
                                }
                                break;
                        }
                    }
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Don't allow None Term here
		/// </summary>
		/// <param name="theSOPClassUID"></param>
		/// <returns></returns>
		static private int GetDirectoryEntityDepth(string theSOPClassUID)
		{
			// Sorts a SOP Class UID into one of two depths by exact string match: 1 for hanging
			// protocol, palette, implant template and protocol or inventory classes, which sit
			// outside any patient, and 4 for classes placed under patient, study and series. Any
			// other UID throws InvalidOperationException, which ScanFolders turns into skipping
			// the file. A class added here must also be added to the matching branch of
			// GetDirectoryRecordType, or its files are still skipped.
			switch (theSOPClassUID)
			{
                //Workstation
                case "1.2.840.10008.5.1.4.38.1":	//Hanging Protocol Object
				case "1.2.840.10008.5.1.4.39.1":	//Color Palette Storage 
                case "1.2.840.10008.5.1.4.43.1":	//Generic Implant Template SOP Class
                case "1.2.840.10008.5.1.4.44.1":	//Implant Assembly Template SOP Class
                case "1.2.840.10008.5.1.4.45.1":	//Implant Template Group SOP Class

                case "1.2.840.10008.5.1.4.1.1.200.1":	//CT Defined Procedure Protocol Storage
                case "1.2.840.10008.5.1.4.1.1.200.3":	//Protocol Approval Storage
                case "1.2.840.10008.5.1.4.1.1.200.7":	//XA Defined Procedure Protocol Storage
                case "1.2.840.10008.5.1.4.1.1.201.1":	//Inventory Storage
                    return 1;

				case "1.2.840.10008.5.1.4.1.1.1":	//Computed Radiography Image Storage
				case "1.2.840.10008.5.1.4.1.1.1.1":	//Digital X-Ray Image Storage - For Presentation
				case "1.2.840.10008.5.1.4.1.1.1.1.1"://Digital X-Ray Image Storage - For Processing
				case "1.2.840.10008.5.1.4.1.1.1.2":	//Digital Mammography X-Ray Image Storage - For Presentation 
				case "1.2.840.10008.5.1.4.1.1.1.2.1":	//Digital Mammography X-Ray Image Storage - For Processing 
				case "1.2.840.10008.5.1.4.1.1.1.3":	//Digital Intra-Oral X-Ray Image Storage - For Presentation
				case "1.2.840.10008.5.1.4.1.1.1.3.1":	//Digital Intra-Oral X-Ray Image Storage - For Processing
				case "1.2.840.10008.5.1.4.1.1.2":	//CT Image Storage
				case "1.2.840.10008.5.1.4.1.1.2.1":	//Enhanced CT Image Storage
				case "1.2.840.10008.5.1.4.1.1.2.2":	//Legacy Converted Enhanced Computed Tomography Image Storage
				case "1.2.840.10008.5.1.4.1.1.3.1":	//Ultrasound Multi-frame Image Storage
				case "1.2.840.10008.5.1.4.1.1.4":	//MR Image Storage
				case "1.2.840.10008.5.1.4.1.1.4.1":	//Enhanced MR Image Storage
				case "1.2.840.10008.5.1.4.1.1.4.2":	//MR Spectroscopy Storage
				case "1.2.840.10008.5.1.4.1.1.4.3":	//Enhanced MR Color Image Storage
				case "1.2.840.10008.5.1.4.1.1.4.4":	//Legacy Converted Enhanced MR Image Storage
				case "1.2.840.10008.5.1.4.1.1.6.1":	//Ultrasound Image Storage
				case "1.2.840.10008.5.1.4.1.1.6.2":	//Enhanced US Volume Storage
				case "1.2.840.10008.5.1.4.1.1.6.3":	//Photoacoustic Image Storage
				case "1.2.840.10008.5.1.4.1.1.7":	//Secondary Capture Image Storage
				case "1.2.840.10008.5.1.4.1.1.7.1":	//Multi-frame Single Bit Secondary Capture Image Storage
				case "1.2.840.10008.5.1.4.1.1.7.2":	//Multi-frame Grayscale Byte Secondary Capture Image Storage
				case "1.2.840.10008.5.1.4.1.1.7.3":	//Multi-frame Grayscale Word Secondary Capture Image Storage      
				case "1.2.840.10008.5.1.4.1.1.7.4":	//Multi-frame True Color Secondary Capture Image Storage 
				case "1.2.840.10008.5.1.4.1.1.9.1.1":	//12-Lead ECG Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.1.2":	//General ECG Waveform Storage 
				case "1.2.840.10008.5.1.4.1.1.9.1.3":	//Ambulatory ECG Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.1.4":	//General 32-bit ECG Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.2.1":	//Hemodynamic Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.3.1":	//Cardiac Electrophysiology Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.4.1":	//Basic Voice Audio Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.4.2":	//General Audio Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.5.1":	//Arterial Pulse Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.6.1":	//Respiratory Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.6.2":	//Multi-channel Respiratory Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.7.1":	//Routine Scalp Electroencephalogram Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.7.2":	//Electromyogram Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.7.3":	//Electrooculogram Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.7.4":	//Sleep Electroencephalogram Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.9.8.1":	//Body Position Waveform Storage
				case "1.2.840.10008.5.1.4.1.1.11.1":	//Grayscale Softcopy Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.2":	//Color Softcopy Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.3":	//Pseudo-Color Softcopy Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.4":	//Blending Softcopy Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.5":	//XA/XRF Grayscale Softcopy Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.6":	//Grayscale Planar MPR Volumetric Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.7":	//Compositing Planar MPR Volumetric Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.8":	//Advanced Blending Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.9":	//Volume Rendering Volumetric Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.10":	//Segmented Volume Rendering Volumetric Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.11":	//Multiple Volume Rendering Volumetric Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.11.12":	//Variable Modality LUT Softcopy Presentation State Storage
				case "1.2.840.10008.5.1.4.1.1.12.1":	//X-Ray Angiographic Image Storage
				case "1.2.840.10008.5.1.4.1.1.12.1.1":	//Enhanced XA Image Storage
				case "1.2.840.10008.5.1.4.1.1.12.2":	//X-Ray Radiofluoroscopic Image Storage
				case "1.2.840.10008.5.1.4.1.1.12.2.1":	//Enhanced XRF Image Storage 
				case "1.2.840.10008.5.1.4.1.1.13.1.1": //X-Ray 3D Angiographic Image Storage
				case "1.2.840.10008.5.1.4.1.1.13.1.2":	//X-Ray 3D Craniofacial Image Storage
				case "1.2.840.10008.5.1.4.1.1.13.1.3":	//Breast Tomosynthesis Image Storage
				case "1.2.840.10008.5.1.4.1.1.13.1.4":	//Breast Projection X-Ray Image Storage - For Presentation
				case "1.2.840.10008.5.1.4.1.1.13.1.5":	//Breast Projection X-Ray Image Storage - For Processing
				case "1.2.840.10008.5.1.4.1.1.14.1":	//Intravascular Optical Coherence Tomography Image Storage - For Presentation
				case "1.2.840.10008.5.1.4.1.1.14.2":	//Intravascular Optical Coherence Tomography Image Storage - For Processing
				case "1.2.840.10008.5.1.4.1.1.20":	//Nuclear Medicine Image Storage
				case "1.2.840.10008.5.1.4.1.1.30":	//Parametric Map Storage
				case "1.2.840.10008.5.1.4.1.1.66":	//Raw Data Storage
				case "1.2.840.10008.5.1.4.1.1.66.1":	//Spatial Registration Storage 
				case "1.2.840.10008.5.1.4.1.1.66.2":	//Spatial Fiducials Storage
				case "1.2.840.10008.5.1.4.1.1.66.3":	//Deformable Spatial Registration Storage
				case "1.2.840.10008.5.1.4.1.1.66.4":	//Segmentation Storage 
				case "1.2.840.10008.5.1.4.1.1.66.5":	//Surface Segmentation Storage
				case "1.2.840.10008.5.1.4.1.1.66.6":	//Tractography Results Storage
				case "1.2.840.10008.5.1.4.1.1.67":	//Real World Value Mapping Storage
				case "1.2.840.10008.5.1.4.1.1.68.1":	//Surface Scan Mesh Storage
				case "1.2.840.10008.5.1.4.1.1.68.2":	//Surface Scan Point Cloud Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.1":	//VL Endoscopic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.1.1":	//Video Endoscopic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.2":	//VL Microscopic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.2.1":	//Video Microscopic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.3":	//VL Slide-Coordinates Microscopic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.4":	//VL Photographic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.4.1":	//Video Photographic Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.5.1":	//Ophthalmic Photography 8 Bit Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.5.2":	//Ophthalmic Photography 16 Bit Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.5.3":	//Stereometric Relationship Storage 
				case "1.2.840.10008.5.1.4.1.1.77.1.5.4":	//Ophthalmic Tomography Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.5.5":	//Wide Field Ophthalmic Photography Stereographic Projection Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.5.6":	//Wide Field Ophthalmic Photography 3D Coordinates Image Storage 
				case "1.2.840.10008.5.1.4.1.1.77.1.5.7":	//Ophthalmic Optical Coherence Tomography En Face Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.5.8":	//Ophthalmic Optical Coherence Tomography B-scan Volume Analysis Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.6":	//VL Whole Slide Microscopy Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.7":	//Dermoscopic Photography Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.8":	//Confocal Microscopy Image Storage
				case "1.2.840.10008.5.1.4.1.1.77.1.9":	//Confocal Microscopy Tiled Pyramidal Image Storage
				case "1.2.840.10008.5.1.4.1.1.78.1":	//Lensometry Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.78.2":	//Autorefraction Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.78.3":	//Keratometry Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.78.4":	//Subjective Refraction Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.78.5":	//Visual Acuity Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.78.6":	//Spectacle Prescription Report Storage 
				case "1.2.840.10008.5.1.4.1.1.78.7":	//Ophthalmic Axial Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.78.8":	//Intraocular Lens Calculations Storage
				case "1.2.840.10008.5.1.4.1.1.79.1":	//Macular Grid Thickness and Volume Report Storage 
				case "1.2.840.10008.5.1.4.1.1.80.1":	//Ophthalmic Visual Field Static Perimetry Measurements Storage
				case "1.2.840.10008.5.1.4.1.1.81.1":	//Ophthalmic Thickness Map Storage
				case "1.2.840.10008.5.1.4.1.1.82.1":	//Corneal Topography Map Storage
				case "1.2.840.10008.5.1.4.1.1.88.11":	//Basic Text SR
				case "1.2.840.10008.5.1.4.1.1.88.22":	//Enhanced SR
				case "1.2.840.10008.5.1.4.1.1.88.33":	//Comprehensive SR
				case "1.2.840.10008.5.1.4.1.1.88.34":	//Comprehensive 3D SR 
				case "1.2.840.10008.5.1.4.1.1.88.35":	//Extensible SR
				case "1.2.840.10008.5.1.4.1.1.88.40":	//Procedure Log Storage 
				case "1.2.840.10008.5.1.4.1.1.88.50":	//Mammography CAD SR
				case "1.2.840.10008.5.1.4.1.1.88.59":	//Key Object Selection Document
				case "1.2.840.10008.5.1.4.1.1.88.65":	//Chest CAD SR	
				case "1.2.840.10008.5.1.4.1.1.88.67":	//X-Ray Radiation Dose SR 
				case "1.2.840.10008.5.1.4.1.1.88.68":	//Radiopharmaceutical Radiation Dose SR
				case "1.2.840.10008.5.1.4.1.1.88.69":	//Colon CAD SR
				case "1.2.840.10008.5.1.4.1.1.88.70":	//Implantation Plan SR Document 
				case "1.2.840.10008.5.1.4.1.1.88.71":	//Acquisition Context SR
				case "1.2.840.10008.5.1.4.1.1.88.72":	//Simplified Adult Echo SR 
				case "1.2.840.10008.5.1.4.1.1.88.73":	//Patient Radiation Dose SR 
				case "1.2.840.10008.5.1.4.1.1.88.74":	//Planned Imaging Agent Administration SR
				case "1.2.840.10008.5.1.4.1.1.88.75":	//Performed Imaging Agent Administration SR
				case "1.2.840.10008.5.1.4.1.1.88.76":	//Enhanced X-Ray Radiation Dose SR

				case "1.2.840.10008.5.1.4.1.1.90.1":	//Content Assessment Results Storage
				case "1.2.840.10008.5.1.4.1.1.91.1":	//Microscopy Bulk Simple Annotations Storage 
				case "1.2.840.10008.5.1.4.1.1.104.1":	//Encapsulated PDF Storage
				case "1.2.840.10008.5.1.4.1.1.104.2":	//Encapsulated CDA Storage
				case "1.2.840.10008.5.1.4.1.1.104.3":	//Encapsulated STL Storage
				case "1.2.840.10008.5.1.4.1.1.104.4":	//Encapsulated OBJ Storage
				case "1.2.840.10008.5.1.4.1.1.104.5":	//Encapsulated MTL Storage
				case "1.2.840.10008.5.1.4.1.1.128":	//Positron Emission Tomography Image Storage
				case "1.2.840.10008.5.1.4.1.1.130":	//Enhanced PET Image Storage 
				case "1.2.840.10008.5.1.4.1.1.128.1":	//Legacy Converted Enhanced PET Image Storage 
				case "1.2.840.10008.5.1.4.1.1.131":	//Basic Structured Display Storage
				case "1.2.840.10008.5.1.4.1.1.200.2":	//CT Performed Procedure Protocol Storage
				case "1.2.840.10008.5.1.4.1.1.200.8":	//XA Performed Procedure Protocol Storage
				case "1.2.840.10008.5.1.4.1.1.481.1":	//RT Image Storage
				case "1.2.840.10008.5.1.4.1.1.481.2":	//RT Dose Storage
				case "1.2.840.10008.5.1.4.1.1.481.3":	//RT Structure Set Storage
				case "1.2.840.10008.5.1.4.1.1.481.4":	//RT Beams Treatment Record Storage 
				case "1.2.840.10008.5.1.4.1.1.481.5":	//RT Plan Storage
				case "1.2.840.10008.5.1.4.1.1.481.6":	//RT Brachy Treatment Record Storage 
				case "1.2.840.10008.5.1.4.1.1.481.7":	//RT Treatment Summary Record Storage
				case "1.2.840.10008.5.1.4.1.1.481.8":	//RT Ion Plan Storage
				case "1.2.840.10008.5.1.4.1.1.481.9":	//RT Ion Beams Treatment Record Storage
				// These classes and a few others in the depth-4 list have no level-4 record type,
				// so their files pass this check but are skipped once GetDirectoryRecordType
				// throws.
				case "1.2.840.10008.5.1.4.1.1.481.10":
				case "1.2.840.10008.5.1.4.1.1.481.11":
				case "1.2.840.10008.5.1.4.1.1.481.12":
				case "1.2.840.10008.5.1.4.1.1.481.13":
				case "1.2.840.10008.5.1.4.1.1.481.14":
				case "1.2.840.10008.5.1.4.1.1.481.15":
				case "1.2.840.10008.5.1.4.1.1.481.16":
				case "1.2.840.10008.5.1.4.1.1.481.17":
				case "1.2.840.10008.5.1.4.1.1.481.18":
				case "1.2.840.10008.5.1.4.1.1.481.19":
				case "1.2.840.10008.5.1.4.1.1.481.20":
				case "1.2.840.10008.5.1.4.1.1.481.21":
				case "1.2.840.10008.5.1.4.1.1.481.22":
				case "1.2.840.10008.5.1.4.1.1.481.23":
				case "1.2.840.10008.5.1.4.1.1.481.24":
				case "1.2.840.10008.5.1.4.1.1.481.25":
				case "1.2.840.10008.5.1.4.34.7":	//RT Beams Delivery Instruction Storage
                case "1.2.840.10008.5.1.4.34.10":	//RT Brachy Application Setups Delivery Instruction Storage
					return 4;

				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Maps a directory level and a SOP Class UID to the record type for that level by exact
		/// string match. Level 1 returns PATIENT for patient-bound classes and a dedicated type for
		/// each of the five workstation classes; levels 2 and 3 return STUDY and SERIES for a
		/// similar patient-bound list; level 4 picks the instance record type. Unknown UIDs and
		/// levels outside 1 to 4 throw InvalidOperationException.
		/// </summary>
		static private DirectoryRecordItem.DirectoryRecordTypes GetDirectoryRecordType(int theDirectoryLevelType, string theSOPClassUID)
		{
			switch (theDirectoryLevelType)
			{
				case 1:
					switch (theSOPClassUID)
					{
						case "1.2.840.10008.5.1.4.1.1.1":	//Computed Radiography Image Storage
						case "1.2.840.10008.5.1.4.1.1.1.1.1":	//Digital X-Ray Image Storage - For Processing
						case "1.2.840.10008.5.1.4.1.1.1.2":	//Digital Mammography X-Ray Image Storage - For Presentation 
						case "1.2.840.10008.5.1.4.1.1.1.2.1":	//Digital Mammography X-Ray Image Storage - For Processing 
						case "1.2.840.10008.5.1.4.1.1.1.3.1":	//Digital Intra-Oral X-Ray Image Storage - For Processing
						case "1.2.840.10008.5.1.4.1.1.2":	//CT Image Storage
						case "1.2.840.10008.5.1.4.1.1.2.1":	//Enhanced CT Image Storage
						case "1.2.840.10008.5.1.4.1.1.3.1":	//Ultrasound Multi-frame Image Storage
						case "1.2.840.10008.5.1.4.1.1.4":	//MR Image Storage
						case "1.2.840.10008.5.1.4.1.1.4.1":	//Enhanced MR Image Storage
						case "1.2.840.10008.5.1.4.1.1.4.3":	//Enhanced MR Color Image Storage
						case "1.2.840.10008.5.1.4.1.1.6.1":	//Ultrasound Image Storage
						case "1.2.840.10008.5.1.4.1.1.6.2":	//Enhanced US Volume Storage
						case "1.2.840.10008.5.1.4.1.1.7":	//Secondary Capture Image Storage
						case "1.2.840.10008.5.1.4.1.1.7.1":	//Multi-frame Single Bit Secondary Capture Image Storage
						case "1.2.840.10008.5.1.4.1.1.7.2":	//Multi-frame Grayscale Byte Secondary Capture Image Storage
						case "1.2.840.10008.5.1.4.1.1.7.3":	//Multi-frame Grayscale Word Secondary Capture Image Storage      
						case "1.2.840.10008.5.1.4.1.1.7.4":	//Multi-frame True Color Secondary Capture Image Storage 
						case "1.2.840.10008.5.1.4.1.1.12.1":	//X-Ray Angiographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.12.1.1":	//Enhanced XA Image Storage
						case "1.2.840.10008.5.1.4.1.1.12.2":	//X-Ray Radiofluoroscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.12.2.1":	//Enhanced XRF Image Storage 
						case "1.2.840.10008.5.1.4.1.1.13.1.1": //X-Ray 3D Angiographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.13.1.2":	//X-Ray 3D Craniofacial Image Storage
						case "1.2.840.10008.5.1.4.1.1.13.1.3":	//Breast Tomosynthesis Image Storage
						case "1.2.840.10008.5.1.4.1.1.14.2":	//Intravascular Optical Coherence Tomography Image Storage - For Processing
						case "1.2.840.10008.5.1.4.1.1.20":	//Nuclear Medicine Image Storage
						case "1.2.840.10008.5.1.4.1.1.66.4":	//Segmentation Storage 
						case "1.2.840.10008.5.1.4.1.1.77.1.1":	//VL Endoscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.1.1":	//Video Endoscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.2":	//VL Microscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.2.1":	//Video Microscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.3":	//VL Slide-Coordinates Microscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.4":	//VL Photographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.4.1":	//Video Photographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.1":	//Ophthalmic Photography 8 Bit Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.2":	//Ophthalmic Photography 16 Bit Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.4":	//Ophthalmic Tomography Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.6":	//VL Whole Slide Microscopy Image Storage
						case "1.2.840.10008.5.1.4.1.1.78.6":	//Spectacle Prescription Report Storage 
						case "1.2.840.10008.5.1.4.1.1.78.8":	//Intraocular Lens Calculations Storage
						case "1.2.840.10008.5.1.4.1.1.79.1":	//Macular Grid Thickness and Volume Report Storage 
						case "1.2.840.10008.5.1.4.1.1.88.40":	//Procedure Log Storage 
						case "1.2.840.10008.5.1.4.1.1.128":	//Positron Emission Tomography Image Storage
						case "1.2.840.10008.5.1.4.1.1.130":	//Enhanced PET Image Storage 
						case "1.2.840.10008.5.1.4.1.1.131":	//Basic Structured Display Storage
						case "1.2.840.10008.5.1.4.1.1.481.1":	//RT Image Storage
						case "1.2.840.10008.5.1.4.34.7":	//RT Beams Delivery Instruction Storage
						case "1.2.840.10008.5.1.4.1.1.66.5":	//Surface Segmentation Storage
						case "1.2.840.10008.5.1.4.1.1.78.1":	//Lensometry Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.2":	//Autorefraction Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.3":	//Keratometry Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.4":	//Subjective Refraction Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.5":	//Visual Acuity Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.7":	//Ophthalmic Axial Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.80.1":	//Ophthalmic Visual Field Static Perimetry Measurements Storage
                        case "1.2.840.10008.5.1.4.1.1.481.8":	//RT Ion Plan Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.3":	//Stereometric Relationship Storage 
						case "1.2.840.10008.5.1.4.1.1.67":	//Real World Value Mapping Storage
						case "1.2.840.10008.5.1.4.1.1.104.1":	//Encapsulated PDF Storage
						case "1.2.840.10008.5.1.4.1.1.104.2":	//Encapsulated CDA Storage
						case "1.2.840.10008.5.1.4.1.1.66.2":	//Spatial Fiducials Storage
						case "1.2.840.10008.5.1.4.1.1.66.1":	//Spatial Registration Storage 
						case "1.2.840.10008.5.1.4.1.1.66.3":	//Deformable Spatial Registration Storage
						case "1.2.840.10008.5.1.4.1.1.66":	//Raw Data Storage
						case "1.2.840.10008.5.1.4.1.1.4.2":  //MR Spectroscopy Storage
						case "1.2.840.10008.5.1.4.1.1.88.59":	//Key Object Selection Document
						case "1.2.840.10008.5.1.4.1.1.88.11":	//Basic Text SR
						case "1.2.840.10008.5.1.4.1.1.88.22":	//Enhanced SR
						case "1.2.840.10008.5.1.4.1.1.88.33":	//Comprehensive SR
						case "1.2.840.10008.5.1.4.1.1.88.50":	//Mammography CAD SR
						case "1.2.840.10008.5.1.4.1.1.88.65":	//Chest CAD SR	
						case "1.2.840.10008.5.1.4.1.1.88.67":	//X-Ray Radiation Dose SR 
						case "1.2.840.10008.5.1.4.1.1.88.69":	//Colon CAD SR
						case "1.2.840.10008.5.1.4.1.1.88.70":	//Implantation Plan SR Document 
						case "1.2.840.10008.5.1.4.1.1.9.1.1":	//12-Lead ECG Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.1.2":	//General ECG Waveform Storage 
						case "1.2.840.10008.5.1.4.1.1.9.1.3":	//Ambulatory ECG Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.2.1":	//Hemodynamic Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.3.1":	//Cardiac Electrophysiology Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.4.1":	//Basic Voice Audio Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.4.2":	//General Audio Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.5.1":	//Arterial Pulse Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.6.1":	//Respiratory Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.1.1":	//Digital X-Ray Image Storage - For Presentation
						case "1.2.840.10008.5.1.4.1.1.1.3":	//Digital Intra-Oral X-Ray Image Storage - For Presentation
						case "1.2.840.10008.5.1.4.1.1.11.1":	//Grayscale Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.2":	//Color Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.3":	//Pseudo-Color Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.4":	//Blending Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.5":	//XA/XRF Grayscale Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.14.1":	//Intravascular Optical Coherence Tomography Image Storage - For Presentation
                        case "1.2.840.10008.5.1.4.1.1.481.4":	//RT Beams Treatment Record Storage 
                        case "1.2.840.10008.5.1.4.1.1.481.6":	//RT Brachy Treatment Record Storage 
                        case "1.2.840.10008.5.1.4.1.1.481.9":	//RT Ion Beams Treatment Record Storage
                        case "1.2.840.10008.5.1.4.1.1.481.7":	//RT Treatment Summary Record Storage
						case "1.2.840.10008.5.1.4.1.1.481.5":	//RT Plan Storage
						case "1.2.840.10008.5.1.4.1.1.481.3":	//RT Structure Set Storage
						case "1.2.840.10008.5.1.4.1.1.481.2":	//RT Dose Storage
							// At level 1 every patient-bound class listed maps to PATIENT, the top
							// of its hierarchy, whatever kind of instance it is.
							return DirectoryRecordItem.DirectoryRecordTypes.PATIENT;

						case "1.2.840.10008.5.1.4.43.1":	//Generic Implant Template SOP Class
							return DirectoryRecordItem.DirectoryRecordTypes.IMPLANT;

						case "1.2.840.10008.5.1.4.44.1":	//Implant Assembly Template SOP Class
							return DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_ASSY;

						case "1.2.840.10008.5.1.4.45.1":	//Implant Template Group SOP Class
							return DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_GROUP;

						case "1.2.840.10008.5.1.4.39.1":	//Color Palette Storage
							return DirectoryRecordItem.DirectoryRecordTypes.PALETTE;

						case "1.2.840.10008.5.1.4.38.1":	//Hanging Protocol Object
							return DirectoryRecordItem.DirectoryRecordTypes.HANGING_PROTOCOL;

						default:
							throw (new InvalidOperationException());
					}

				case 2:
					switch (theSOPClassUID)
					{
						case "1.2.840.10008.5.1.4.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.1.2":
						case "1.2.840.10008.5.1.4.1.1.1.2.1":
						case "1.2.840.10008.5.1.4.1.1.1.3.1":
						case "1.2.840.10008.5.1.4.1.1.2":
						case "1.2.840.10008.5.1.4.1.1.2.1":
						case "1.2.840.10008.5.1.4.1.1.3.1":
						case "1.2.840.10008.5.1.4.1.1.4":
						case "1.2.840.10008.5.1.4.1.1.4.1":
						case "1.2.840.10008.5.1.4.1.1.4.3":
						case "1.2.840.10008.5.1.4.1.1.6.1":
						case "1.2.840.10008.5.1.4.1.1.6.2":
						case "1.2.840.10008.5.1.4.1.1.7":
						case "1.2.840.10008.5.1.4.1.1.7.1":
						case "1.2.840.10008.5.1.4.1.1.7.2":
						case "1.2.840.10008.5.1.4.1.1.7.3":
						case "1.2.840.10008.5.1.4.1.1.7.4":
						case "1.2.840.10008.5.1.4.1.1.12.1":
						case "1.2.840.10008.5.1.4.1.1.12.1.1":
						case "1.2.840.10008.5.1.4.1.1.12.2":
						case "1.2.840.10008.5.1.4.1.1.12.2.1":
						case "1.2.840.10008.5.1.4.1.1.13.1.1":
						case "1.2.840.10008.5.1.4.1.1.13.1.2":
						case "1.2.840.10008.5.1.4.1.1.13.1.3":
						case "1.2.840.10008.5.1.4.1.1.14.2":
						case "1.2.840.10008.5.1.4.1.1.20":
						case "1.2.840.10008.5.1.4.1.1.66.4":
						case "1.2.840.10008.5.1.4.1.1.77.1.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.2":
						case "1.2.840.10008.5.1.4.1.1.77.1.2.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.3":
						case "1.2.840.10008.5.1.4.1.1.77.1.4":
						case "1.2.840.10008.5.1.4.1.1.77.1.4.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.2":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.4":
						case "1.2.840.10008.5.1.4.1.1.77.1.6":
						case "1.2.840.10008.5.1.4.1.1.78.6":
						case "1.2.840.10008.5.1.4.1.1.78.8":
						case "1.2.840.10008.5.1.4.1.1.79.1":
						case "1.2.840.10008.5.1.4.1.1.88.40":
						case "1.2.840.10008.5.1.4.1.1.128":
						case "1.2.840.10008.5.1.4.1.1.130":
						case "1.2.840.10008.5.1.4.1.1.131":
						case "1.2.840.10008.5.1.4.1.1.481.1":
						case "1.2.840.10008.5.1.4.34.7":
						case "1.2.840.10008.5.1.4.1.1.66.5":
						case "1.2.840.10008.5.1.4.1.1.78.1":
						case "1.2.840.10008.5.1.4.1.1.78.2":
						case "1.2.840.10008.5.1.4.1.1.78.3":
						case "1.2.840.10008.5.1.4.1.1.78.4":
						case "1.2.840.10008.5.1.4.1.1.78.5":
						case "1.2.840.10008.5.1.4.1.1.78.7":
						case "1.2.840.10008.5.1.4.1.1.80.1":
						case "1.2.840.10008.5.1.4.1.1.481.8":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.3":
						case "1.2.840.10008.5.1.4.1.1.67":
						case "1.2.840.10008.5.1.4.1.1.104.1":
						case "1.2.840.10008.5.1.4.1.1.66.2":
						case "1.2.840.10008.5.1.4.1.1.66.1":
						case "1.2.840.10008.5.1.4.1.1.66.3":
						case "1.2.840.10008.5.1.4.1.1.66":
						case "1.2.840.10008.5.1.4.1.1.4.2":
						case "1.2.840.10008.5.1.4.1.1.88.59":
						case "1.2.840.10008.5.1.4.1.1.88.11":
						case "1.2.840.10008.5.1.4.1.1.88.22":
						case "1.2.840.10008.5.1.4.1.1.88.33":
						case "1.2.840.10008.5.1.4.1.1.88.50":
						case "1.2.840.10008.5.1.4.1.1.88.65":
						case "1.2.840.10008.5.1.4.1.1.88.67":
						case "1.2.840.10008.5.1.4.1.1.88.69":
						case "1.2.840.10008.5.1.4.1.1.88.70":
						case "1.2.840.10008.5.1.4.1.1.9.1.1":
						case "1.2.840.10008.5.1.4.1.1.9.1.2":
						case "1.2.840.10008.5.1.4.1.1.9.1.3":
						case "1.2.840.10008.5.1.4.1.1.9.2.1":
						case "1.2.840.10008.5.1.4.1.1.9.3.1":
						case "1.2.840.10008.5.1.4.1.1.9.4.1":
						case "1.2.840.10008.5.1.4.1.1.9.4.2":
						case "1.2.840.10008.5.1.4.1.1.9.5.1":
						case "1.2.840.10008.5.1.4.1.1.9.6.1":
						case "1.2.840.10008.5.1.4.1.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.1.3":
						case "1.2.840.10008.5.1.4.1.1.11.1":
						case "1.2.840.10008.5.1.4.1.1.11.2":
						case "1.2.840.10008.5.1.4.1.1.11.3":
						case "1.2.840.10008.5.1.4.1.1.11.4":
						case "1.2.840.10008.5.1.4.1.1.11.5":
						case "1.2.840.10008.5.1.4.1.1.14.1":
						case "1.2.840.10008.5.1.4.1.1.481.4":
						case "1.2.840.10008.5.1.4.1.1.481.6":
						case "1.2.840.10008.5.1.4.1.1.481.9":
						case "1.2.840.10008.5.1.4.1.1.481.7":
						case "1.2.840.10008.5.1.4.1.1.481.5":
						case "1.2.840.10008.5.1.4.1.1.481.3":
						case "1.2.840.10008.5.1.4.1.1.481.2":
							return DirectoryRecordItem.DirectoryRecordTypes.STUDY;

						default:
							throw (new InvalidOperationException());
					}

				case 3:
					switch (theSOPClassUID)
					{
						case "1.2.840.10008.5.1.4.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.1.2":
						case "1.2.840.10008.5.1.4.1.1.1.2.1":
						case "1.2.840.10008.5.1.4.1.1.1.3.1":
						case "1.2.840.10008.5.1.4.1.1.2":
						case "1.2.840.10008.5.1.4.1.1.2.1":
						case "1.2.840.10008.5.1.4.1.1.3.1":
						case "1.2.840.10008.5.1.4.1.1.4":
						case "1.2.840.10008.5.1.4.1.1.4.1":
						case "1.2.840.10008.5.1.4.1.1.4.3":
						case "1.2.840.10008.5.1.4.1.1.6.1":
						case "1.2.840.10008.5.1.4.1.1.6.2":
						case "1.2.840.10008.5.1.4.1.1.7":
						case "1.2.840.10008.5.1.4.1.1.7.1":
						case "1.2.840.10008.5.1.4.1.1.7.2":
						case "1.2.840.10008.5.1.4.1.1.7.3":
						case "1.2.840.10008.5.1.4.1.1.7.4":
						case "1.2.840.10008.5.1.4.1.1.12.1":
						case "1.2.840.10008.5.1.4.1.1.12.1.1":
						case "1.2.840.10008.5.1.4.1.1.12.2":
						case "1.2.840.10008.5.1.4.1.1.12.2.1":
						case "1.2.840.10008.5.1.4.1.1.13.1.1":
						case "1.2.840.10008.5.1.4.1.1.13.1.2":
						case "1.2.840.10008.5.1.4.1.1.13.1.3":
						case "1.2.840.10008.5.1.4.1.1.14.2":
						case "1.2.840.10008.5.1.4.1.1.20":
						case "1.2.840.10008.5.1.4.1.1.66.4":
						case "1.2.840.10008.5.1.4.1.1.77.1.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.2":
						case "1.2.840.10008.5.1.4.1.1.77.1.2.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.3":
						case "1.2.840.10008.5.1.4.1.1.77.1.4":
						case "1.2.840.10008.5.1.4.1.1.77.1.4.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.1":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.2":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.4":
						case "1.2.840.10008.5.1.4.1.1.77.1.6":
						case "1.2.840.10008.5.1.4.1.1.78.6":
						case "1.2.840.10008.5.1.4.1.1.78.8":
						case "1.2.840.10008.5.1.4.1.1.79.1":
						case "1.2.840.10008.5.1.4.1.1.88.40":
						case "1.2.840.10008.5.1.4.1.1.128":
						case "1.2.840.10008.5.1.4.1.1.130":
						case "1.2.840.10008.5.1.4.1.1.131":
						case "1.2.840.10008.5.1.4.1.1.481.1":
						case "1.2.840.10008.5.1.4.34.7":
						case "1.2.840.10008.5.1.4.1.1.66.5":
						case "1.2.840.10008.5.1.4.1.1.78.1":
						case "1.2.840.10008.5.1.4.1.1.78.2":
						case "1.2.840.10008.5.1.4.1.1.78.3":
						case "1.2.840.10008.5.1.4.1.1.78.4":
						case "1.2.840.10008.5.1.4.1.1.78.5":
						case "1.2.840.10008.5.1.4.1.1.78.7":
						case "1.2.840.10008.5.1.4.1.1.80.1":
						case "1.2.840.10008.5.1.4.1.1.481.8":
						case "1.2.840.10008.5.1.4.1.1.77.1.5.3":
						case "1.2.840.10008.5.1.4.1.1.67":
						case "1.2.840.10008.5.1.4.1.1.104.1":
						case "1.2.840.10008.5.1.4.1.1.66.2":
						case "1.2.840.10008.5.1.4.1.1.66.1":
						case "1.2.840.10008.5.1.4.1.1.66.3":
						case "1.2.840.10008.5.1.4.1.1.66":
						case "1.2.840.10008.5.1.4.1.1.4.2":
						case "1.2.840.10008.5.1.4.1.1.88.59":
						case "1.2.840.10008.5.1.4.1.1.88.11":
						case "1.2.840.10008.5.1.4.1.1.88.22":
						case "1.2.840.10008.5.1.4.1.1.88.33":
						case "1.2.840.10008.5.1.4.1.1.88.50":
						case "1.2.840.10008.5.1.4.1.1.88.65":
						case "1.2.840.10008.5.1.4.1.1.88.67":
						case "1.2.840.10008.5.1.4.1.1.88.69":
						case "1.2.840.10008.5.1.4.1.1.88.70":
						case "1.2.840.10008.5.1.4.1.1.9.1.1":
						case "1.2.840.10008.5.1.4.1.1.9.1.2":
						case "1.2.840.10008.5.1.4.1.1.9.1.3":
						case "1.2.840.10008.5.1.4.1.1.9.2.1":
						case "1.2.840.10008.5.1.4.1.1.9.3.1":
						case "1.2.840.10008.5.1.4.1.1.9.4.1":
						case "1.2.840.10008.5.1.4.1.1.9.4.2":
						case "1.2.840.10008.5.1.4.1.1.9.5.1":
						case "1.2.840.10008.5.1.4.1.1.9.6.1":
						case "1.2.840.10008.5.1.4.1.1.1.1":
						case "1.2.840.10008.5.1.4.1.1.1.3":
						case "1.2.840.10008.5.1.4.1.1.11.1":
						case "1.2.840.10008.5.1.4.1.1.11.2":
						case "1.2.840.10008.5.1.4.1.1.11.3":
						case "1.2.840.10008.5.1.4.1.1.11.4":
						case "1.2.840.10008.5.1.4.1.1.11.5":
						case "1.2.840.10008.5.1.4.1.1.14.1":
						case "1.2.840.10008.5.1.4.1.1.481.4":
						case "1.2.840.10008.5.1.4.1.1.481.6":
						case "1.2.840.10008.5.1.4.1.1.481.9":
						case "1.2.840.10008.5.1.4.1.1.481.7":
						case "1.2.840.10008.5.1.4.1.1.481.5":
						case "1.2.840.10008.5.1.4.1.1.481.3":
						case "1.2.840.10008.5.1.4.1.1.481.2":
							return DirectoryRecordItem.DirectoryRecordTypes.SERIES;

						default:
							throw (new InvalidOperationException());
					}

				// Level 4 decides how ScanFolders loads a file and how ScanFolder builds its
				// record, so each type returned here needs a matching case in both switches. Ion
				// plans share RT_PLAN with ordinary plans, and the PDF and CDA classes share
				// ENCAP_DOC.
				case 4:
					switch (theSOPClassUID)
					{
						case "1.2.840.10008.5.1.4.1.1.1":	//Computed Radiography Image Storage
						case "1.2.840.10008.5.1.4.1.1.1.1.1":	//Digital X-Ray Image Storage - For Processing
						case "1.2.840.10008.5.1.4.1.1.1.2":	//Digital Mammography X-Ray Image Storage - For Presentation 
						case "1.2.840.10008.5.1.4.1.1.1.2.1":	//Digital Mammography X-Ray Image Storage - For Processing 
						case "1.2.840.10008.5.1.4.1.1.1.3.1":	//Digital Intra-Oral X-Ray Image Storage - For Processing
						case "1.2.840.10008.5.1.4.1.1.2":	//CT Image Storage
						case "1.2.840.10008.5.1.4.1.1.2.1":	//Enhanced CT Image Storage
						case "1.2.840.10008.5.1.4.1.1.3.1":	//Ultrasound Multi-frame Image Storage
						case "1.2.840.10008.5.1.4.1.1.4":	//MR Image Storage
						case "1.2.840.10008.5.1.4.1.1.4.1":	//Enhanced MR Image Storage
						case "1.2.840.10008.5.1.4.1.1.4.3":	//Enhanced MR Color Image Storage
						case "1.2.840.10008.5.1.4.1.1.6.1":	//Ultrasound Image Storage
						case "1.2.840.10008.5.1.4.1.1.6.2":	//Enhanced US Volume Storage
						case "1.2.840.10008.5.1.4.1.1.7":	//Secondary Capture Image Storage
						case "1.2.840.10008.5.1.4.1.1.7.1":	//Multi-frame Single Bit Secondary Capture Image Storage
						case "1.2.840.10008.5.1.4.1.1.7.2":	//Multi-frame Grayscale Byte Secondary Capture Image Storage
						case "1.2.840.10008.5.1.4.1.1.7.3":	//Multi-frame Grayscale Word Secondary Capture Image Storage      
						case "1.2.840.10008.5.1.4.1.1.7.4":	//Multi-frame True Color Secondary Capture Image Storage 
						case "1.2.840.10008.5.1.4.1.1.12.1":	//X-Ray Angiographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.12.1.1":	//Enhanced XA Image Storage
						case "1.2.840.10008.5.1.4.1.1.12.2":	//X-Ray Radiofluoroscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.12.2.1":	//Enhanced XRF Image Storage 
						case "1.2.840.10008.5.1.4.1.1.13.1.1": //X-Ray 3D Angiographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.13.1.2":	//X-Ray 3D Craniofacial Image Storage
						case "1.2.840.10008.5.1.4.1.1.13.1.3":	//Breast Tomosynthesis Image Storage
						case "1.2.840.10008.5.1.4.1.1.14.2":	//Intravascular Optical Coherence Tomography Image Storage - For Processing
						case "1.2.840.10008.5.1.4.1.1.20":	//Nuclear Medicine Image Storage
						case "1.2.840.10008.5.1.4.1.1.66.4":	//Segmentation Storage 
						case "1.2.840.10008.5.1.4.1.1.77.1.1":	//VL Endoscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.1.1":	//Video Endoscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.2":	//VL Microscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.2.1":	//Video Microscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.3":	//VL Slide-Coordinates Microscopic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.4":	//VL Photographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.4.1":	//Video Photographic Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.1":	//Ophthalmic Photography 8 Bit Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.2":	//Ophthalmic Photography 16 Bit Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.5.4":	//Ophthalmic Tomography Image Storage
						case "1.2.840.10008.5.1.4.1.1.77.1.6":	//VL Whole Slide Microscopy Image Storage
						case "1.2.840.10008.5.1.4.1.1.78.6":	//Spectacle Prescription Report Storage 
						case "1.2.840.10008.5.1.4.1.1.78.8":	//Intraocular Lens Calculations Storage
						case "1.2.840.10008.5.1.4.1.1.79.1":	//Macular Grid Thickness and Volume Report Storage 
						case "1.2.840.10008.5.1.4.1.1.88.40":	//Procedure Log Storage 
						case "1.2.840.10008.5.1.4.1.1.128":	//Positron Emission Tomography Image Storage
						case "1.2.840.10008.5.1.4.1.1.130":	//Enhanced PET Image Storage 
						case "1.2.840.10008.5.1.4.1.1.131":	//Basic Structured Display Storage
                        case "1.2.840.10008.5.1.4.1.1.481.1":	//RT Image Storage
						case "1.2.840.10008.5.1.4.34.7":	//RT Beams Delivery Instruction Storage
						case "1.2.840.10008.5.1.4.1.1.1.1":	//Digital X-Ray Image Storage - For Presentation
						case "1.2.840.10008.5.1.4.1.1.1.3":	//Digital Intra-Oral X-Ray Image Storage - For Presentation
						case "1.2.840.10008.5.1.4.1.1.14.1":	//Intravascular Optical Coherence Tomography Image Storage - For Presentation
							return DirectoryRecordItem.DirectoryRecordTypes.IMAGE;

						case "1.2.840.10008.5.1.4.1.1.66.5":	//Surface Segmentation Storage
							return DirectoryRecordItem.DirectoryRecordTypes.SURFACE;

						case "1.2.840.10008.5.1.4.1.1.78.1":	//Lensometry Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.2":	//Autorefraction Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.3":	//Keratometry Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.4":	//Subjective Refraction Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.5":	//Visual Acuity Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.78.7":	//Ophthalmic Axial Measurements Storage
						case "1.2.840.10008.5.1.4.1.1.80.1":	//Ophthalmic Visual Field Static Perimetry Measurements Storage
							// The measurement classes all map to MEASUREMENT, so their files must
							// yield a MeasurementModule with a content identification macro.
							return DirectoryRecordItem.DirectoryRecordTypes.MEASUREMENT;

						case "1.2.840.10008.5.1.4.1.1.481.8":	//RT Ion Plan Storage
							return DirectoryRecordItem.DirectoryRecordTypes.RT_PLAN;

						case "1.2.840.10008.5.1.4.1.1.77.1.5.3":	//Stereometric Relationship Storage 
							return DirectoryRecordItem.DirectoryRecordTypes.STEREOMETRIC;

						case "1.2.840.10008.5.1.4.1.1.67":	//Real World Value Mapping Storage
							return DirectoryRecordItem.DirectoryRecordTypes.VALUE_MAP;

						case "1.2.840.10008.5.1.4.1.1.104.1":	//Encapsulated PDF Storage
						case "1.2.840.10008.5.1.4.1.1.104.2":	//Encapsulated CDA Storage
							return DirectoryRecordItem.DirectoryRecordTypes.ENCAP_DOC;

						case "1.2.840.10008.5.1.4.1.1.66.2":	//Spatial Fiducials Storage
							return DirectoryRecordItem.DirectoryRecordTypes.FIDUCIAL;

						case "1.2.840.10008.5.1.4.1.1.66.1":	//Spatial Registration Storage 
						case "1.2.840.10008.5.1.4.1.1.66.3":	//Deformable Spatial Registration Storage
							return DirectoryRecordItem.DirectoryRecordTypes.REGISTRATION;

						case "1.2.840.10008.5.1.4.1.1.66":	//Raw Data Storage
							return DirectoryRecordItem.DirectoryRecordTypes.RAW_DATA;

						case "1.2.840.10008.5.1.4.1.1.4.2":  //MR Spectroscopy Storage
							return DirectoryRecordItem.DirectoryRecordTypes.SPECTROSCOPY;

						case "1.2.840.10008.5.1.4.1.1.88.59":	//Key Object Selection Document
							return DirectoryRecordItem.DirectoryRecordTypes.KEY_OBJECT_DOC;

						case "1.2.840.10008.5.1.4.1.1.88.11":	//Basic Text SR
						case "1.2.840.10008.5.1.4.1.1.88.22":	//Enhanced SR
						case "1.2.840.10008.5.1.4.1.1.88.33":	//Comprehensive SR
						case "1.2.840.10008.5.1.4.1.1.88.50":	//Mammography CAD SR
						case "1.2.840.10008.5.1.4.1.1.88.65":	//Chest CAD SR	
						case "1.2.840.10008.5.1.4.1.1.88.67":	//X-Ray Radiation Dose SR 
						case "1.2.840.10008.5.1.4.1.1.88.69":	//Colon CAD SR
						case "1.2.840.10008.5.1.4.1.1.88.70":	//Implantation Plan SR Document 
							return DirectoryRecordItem.DirectoryRecordTypes.SR_DOCUMENT;

						case "1.2.840.10008.5.1.4.1.1.9.1.1":	//12-Lead ECG Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.1.2":	//General ECG Waveform Storage 
						case "1.2.840.10008.5.1.4.1.1.9.1.3":	//Ambulatory ECG Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.2.1":	//Hemodynamic Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.3.1":	//Cardiac Electrophysiology Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.4.1":	//Basic Voice Audio Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.4.2":	//General Audio Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.5.1":	//Arterial Pulse Waveform Storage
						case "1.2.840.10008.5.1.4.1.1.9.6.1":	//Respiratory Waveform Storage
							return DirectoryRecordItem.DirectoryRecordTypes.WAVEFORM;

						case "1.2.840.10008.5.1.4.1.1.11.1":	//Grayscale Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.2":	//Color Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.3":	//Pseudo-Color Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.4":	//Blending Softcopy Presentation State Storage
						case "1.2.840.10008.5.1.4.1.1.11.5":	//XA/XRF Grayscale Softcopy Presentation State Storage
							return DirectoryRecordItem.DirectoryRecordTypes.PRESENTATION;

                        case "1.2.840.10008.5.1.4.1.1.481.4":	//RT Beams Treatment Record Storage 
                        case "1.2.840.10008.5.1.4.1.1.481.6":	//RT Brachy Treatment Record Storage 
                        case "1.2.840.10008.5.1.4.1.1.481.9":	//RT Ion Beams Treatment Record Storage
                        case "1.2.840.10008.5.1.4.1.1.481.7":	//RT Treatment Summary Record Storage
                            return DirectoryRecordItem.DirectoryRecordTypes.RT_TREAT_RECORD;

						case "1.2.840.10008.5.1.4.1.1.481.5":	//RT Plan Storage
							return DirectoryRecordItem.DirectoryRecordTypes.RT_PLAN;

						case "1.2.840.10008.5.1.4.1.1.481.3":	//RT Structure Set Storage
							return DirectoryRecordItem.DirectoryRecordTypes.RT_STRUCTURE_SET;

						case "1.2.840.10008.5.1.4.1.1.481.2":	//RT Dose Storage
							return DirectoryRecordItem.DirectoryRecordTypes.RT_DOSE;

						default:
							throw (new InvalidOperationException());
					}

				// A level outside 1 to 4 throws just like an unknown UID.
				default:
					throw new InvalidOperationException();
			}
		}
	}
}
