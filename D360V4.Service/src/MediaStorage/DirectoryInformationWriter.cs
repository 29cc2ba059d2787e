/*
 * Writes a directory information module to a stream, then patches its offset elements in place so
 * they point at the stream positions where the directory records actually landed.
 * WriteDirectoryInformation writes the whole dataset once, while traps report the position of each
 * directory record item and of each offset or record-type element. The handlers store these
 * positions in fields and in a per-record list. OvverideOffsets then walks the records from last
 * to first, ranks each one with GetDirectoryEntityLevel and lets FindRecordReference link it from
 * its previous sibling, its parent or the root. Each patch seeks back and rewrites one element
 * through OvverrideDataElement.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;

namespace D360V4.Service.MediaStorage
{
    /// <summary>
    /// Represents a directory information writer
    /// </summary>
    public class DirectoryInformationWriter
    {

        #region Private Data / Types

        /// <summary>
        /// DataElement for offset of the first directory record of the root directory entity
        /// </summary>
        private DataElement ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity = null;
        /// <summary>
        /// Data element for offset of the last directory record of the root directory entity
        /// </summary>
        private DataElement ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity = null;

        /// <summary>
        /// Stream position reported by the trap for the first-root-record offset element;
        /// OvverrideDataElement seeks here to rewrite that element.
        /// </summary>
        private long ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntityPosition;
        /// <summary>
        /// Stream position reported by the trap for the last-root-record offset element; it is used
        /// in the same way as the field above.
        /// </summary>
        private long ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntityPosition;

        /// <summary>
        /// Stream used in order to write
        /// </summary>
        private GenericStream _ActiveStream;


        /// <summary>
        /// Contains info on directory record initial and content position
        /// </summary>
        private class DirectoryRecordInfo
        {
            /// <summary>
            /// Position of the directory record tag inside the stream
            /// </summary>
            public uint ourPosition = 0;

            /// <summary>
            /// Data element directory record
            /// </summary>
            public DataElement ourDirectoryRecordType = null;
            /// <summary>
            /// Trapped stream position of the record-type element. It is stored but not read again
            /// in this class.
            /// </summary>
            public uint ourDirectoryRecordTypePosition = 0;

            /// <summary>
            /// Data element for offset of referenced lower level directory entity
            /// </summary>
            public DataElement ourOffsetOfReferencedLowerLevelDirectoryEntity = null;
            /// <summary>
            /// Trapped position where the lower-level offset element is rewritten once this
            /// record's first child is known.
            /// </summary>
            public uint ourOffsetOfReferencedLowerLevelDirectoryEntityPosition = 0;

            /// <summary>
            /// Data element for offset of the next directory record
            /// </summary>
            public DataElement ourOffsetOfTheNextDirectoryRecord = null;
            /// <summary>
            /// Trapped position where the next-record offset element is rewritten once this
            /// record's following sibling is known.
            /// </summary>
            public uint ourOffsetOfTheNextDirectoryRecordPosition = 0;
           
        }

        /// <summary>
        /// List of the directory records iconsistently processed       
        /// </summary>
        private List<DirectoryRecordInfo> ourDirectoryRecordInfos = new List<DirectoryRecordInfo>();

        #endregion

        #region Properties

        /// <summary>
        /// Stream used in order to write
        /// </summary>
        public GenericStream ActiveStream
        {
            get { return _ActiveStream; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a directory information writer
        /// </summary>
        /// <param name="theStream">Stream to use in order to write</param>
        public DirectoryInformationWriter(GenericStream theStream)
        {
            // The stream is kept, not copied. The writer later sets its Position to seek
            // backwards, so the stream must allow repositioning.
            _ActiveStream = theStream;
        }
        #endregion

        /// <summary>
        /// Writes the dataset representing the directory information module
        /// </summary>
        /// <param name="theDirectoryInformation">The directory information module</param>
        public void WriteDirectoryInformation(DirectoryInformation theDirectoryInformation)
        {

            // ToDataset validates first and throws ModuleValidationException on a missing offset,
            // flag or sequence, so nothing is written to the stream for an invalid module.
            Dataset theDataset = theDirectoryInformation.ToDataset();

            // The writer uses the same transfer syntax UID as OvverrideDataElement. The rewritten
            // elements must encode exactly as they were first written, or the in-place patches
            // would overwrite neighbouring bytes.
            DatasetWriter theDatasetWriter = new DatasetWriter(ActiveStream, TransferSyntaxConverter.GetDataElementStructure("1.2.840.10008.1.2.1"), TransferSyntaxConverter.GetDataElementEncoding("1.2.840.10008.1.2.1"));

            // Traps
            List<SequenceItemWriterTrap> theSequenceItemWriterTrapList = new List<SequenceItemWriterTrap>();
            // Fires once for each item in the directory record sequence, before that item's
            // elements are written, and opens a new DirectoryRecordInfo for it.
            theSequenceItemWriterTrapList.Add(new SequenceItemWriterTrap(new DataElementTag(DirectoryInformation.TAG_DirectoryRecordSequence), SequenceItemWriterTrapManagerHandler));

            // Traps the two root offsets plus the three per-record tags that this class reads back
            // as record type, lower-level offset and next-record offset.
            List<DataElementWriterTrap> theDataElementWriterTrapList = new List<DataElementWriterTrap>();
            theDataElementWriterTrapList.Add(new DataElementWriterTrap(new DataElementTag(DirectoryInformation.TAG_OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity), DataElementWriterTrapManagerHandler));
            theDataElementWriterTrapList.Add(new DataElementWriterTrap(new DataElementTag(DirectoryInformation.TAG_OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity), DataElementWriterTrapManagerHandler));
            theDataElementWriterTrapList.Add(new DataElementWriterTrap(new DataElementTag("0004,1430"), DataElementWriterTrapManagerHandler));
            theDataElementWriterTrapList.Add(new DataElementWriterTrap(new DataElementTag("0004,1420"), DataElementWriterTrapManagerHandler));
            theDataElementWriterTrapList.Add(new DataElementWriterTrap(new DataElementTag("0004,1400"), DataElementWriterTrapManagerHandler));

            // The handlers run in stream order while the dataset is written.
            // ourDirectoryRecordInfos is not cleared, so a second call on the same instance
            // appends to the records of the first.
            theDatasetWriter.WriteDataset(theDataset, theDataElementWriterTrapList, theSequenceItemWriterTrapList);

            // Patching must wait until the whole dataset is written, because a record's offsets
            // point forward to records whose positions are only known afterwards.
            OvverideOffsets();
        }

        private void DataElementWriterTrapManagerHandler(UInt32 thePosition, DataElement theDataElement)
        {
            // Matches by the tag's string form, compared with the same text used to build the
            // traps.
            switch (theDataElement.Tag.ToString())
            {
                case "0004,1200":
                    ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity = theDataElement;
                    ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntityPosition = (long)thePosition;
                    break;
                case "0004,1202":
                    ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity = theDataElement;
                    ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntityPosition = (long)thePosition;
                    break;
                case "0004,1430":
                    // The per-record tags always go to the last entry, so they rely on the
                    // sequence item trap having fired first for the enclosing item; with an empty
                    // list the index would be -1.
                    ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourDirectoryRecordType = theDataElement;
                    ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourDirectoryRecordTypePosition = thePosition;
                    break;
                case "0004,1420":
                    ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourOffsetOfReferencedLowerLevelDirectoryEntity = theDataElement;
                    ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourOffsetOfReferencedLowerLevelDirectoryEntityPosition = thePosition;
                    break;
                case "0004,1400":
                    ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourOffsetOfTheNextDirectoryRecord = theDataElement;
                    ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourOffsetOfTheNextDirectoryRecordPosition = thePosition;
                    break;

            }
        }

        private void SequenceItemWriterTrapManagerHandler(UInt32 thePosition, SequenceItem theSequenceItem)
        {
            // Each directory record item gets one entry, in stream order, so list indexes follow
            // the order of the records in the file.
            ourDirectoryRecordInfos.Add(new DirectoryRecordInfo());
            ourDirectoryRecordInfos[ourDirectoryRecordInfos.Count - 1].ourPosition = thePosition;
        }

        // Ovveride Offsets to refer the concistent position
        private void OvverideOffsets()
        {
            // Walking backwards means the first level-1 record met is the last root record. Each
            // call to FindRecordReference only has to look at earlier entries.
            for (int i = ourDirectoryRecordInfos.Count - 1; i >= 0; i--)
            {
                DirectoryRecordInfo cDirectoryRecord = ourDirectoryRecordInfos[i];

                // Record-type text is turned into an enum name by replacing spaces with
                // underscores, e.g. "HL7 STRUC DOC" becomes HL7_STRUC_DOC. Enum.Parse throws
                // ArgumentException for text that names no member.
                DirectoryRecordItem.DirectoryRecordTypes cDirectoryRecordType = (DirectoryRecordItem.DirectoryRecordTypes)Enum.Parse(typeof(DirectoryRecordItem.DirectoryRecordTypes), cDirectoryRecord.ourDirectoryRecordType.Value.ToString().Replace(" ", "_"));

                // Searches the earlier records for this record's parent (one level up) or its
                // previous sibling (same level).
                FindRecordReference(i - 1, cDirectoryRecord.ourPosition, GetDirectoryEntityLevel(cDirectoryRecordType) - 1, GetDirectoryEntityLevel(cDirectoryRecordType));

                // The zero test makes only the first level-1 record met on this backward walk set
                // the last-root offset. It relies on the value written from the module being 0;
                // any nonzero value is never replaced.
                if ((GetDirectoryEntityLevel(cDirectoryRecordType) == 1) && ((uint)ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity.Value==0))
                {
                    // Offsets are the trapped position minus 8, e.g. a record trapped at 500 is
                    // stored as 492.
                    ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity.UpdateValue(UL.FromUInt(cDirectoryRecord.ourPosition-8));
                    this.OvverrideDataElement(this.ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntityPosition, this.ourOffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity);
                }
            }
        }

        /// <summary>
        /// Scans backwards from theStartIndex. The nearest earlier record at the sibling level gets
        /// its next-record offset set. The nearest earlier record at the parent level, met with no
        /// sibling between, is this record's parent and gets its lower-level offset set. Example
        /// with PATIENT, STUDY, SERIES, IMAGE@600, IMAGE@700: the IMAGE at 700 sets the first
        /// IMAGE's next offset to 692, and the IMAGE at 600 sets SERIES's lower-level offset to
        /// 592.
        /// </summary>
        private void FindRecordReference(int theStartIndex, uint theRecordPosition, int theParentEntityLevel, int theBrotherEntityLevel)
        {
            for (int i = theStartIndex; i >= 0; i--)
            {
                DirectoryRecordInfo cDirectoryRecord = ourDirectoryRecordInfos[i];
                DirectoryRecordItem.DirectoryRecordTypes cDirectoryRecordType = (DirectoryRecordItem.DirectoryRecordTypes)Enum.Parse(typeof(DirectoryRecordItem.DirectoryRecordTypes), cDirectoryRecord.ourDirectoryRecordType.Value.ToString().Replace(" ", "_"));

                // A parent level of 0 means a level-1 record, which has no parent to look for.
                if (theParentEntityLevel > 0)
                {
                    if (GetDirectoryEntityLevel(cDirectoryRecordType) == theParentEntityLevel)
                    {
                        cDirectoryRecord.ourOffsetOfReferencedLowerLevelDirectoryEntity.UpdateValue(UL.FromUInt(theRecordPosition - 8));
                        this.OvverrideDataElement(cDirectoryRecord.ourOffsetOfReferencedLowerLevelDirectoryEntityPosition, cDirectoryRecord.ourOffsetOfReferencedLowerLevelDirectoryEntity);

                        return;
                    }
                }

                // Parent and sibling levels differ by one, so at most one of the two tests can
                // match a given record.
                if (GetDirectoryEntityLevel(cDirectoryRecordType) == theBrotherEntityLevel)
                {
                    cDirectoryRecord.ourOffsetOfTheNextDirectoryRecord.UpdateValue(UL.FromUInt(theRecordPosition - 8));
                    this.OvverrideDataElement(cDirectoryRecord.ourOffsetOfTheNextDirectoryRecordPosition, cDirectoryRecord.ourOffsetOfTheNextDirectoryRecord);
                    return;
                }
            }

            // A level-1 record with no earlier level-1 record is the first root record, so it sets
            // the root's first-record offset.
            if (theParentEntityLevel == 0)
            {
                ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity.UpdateValue(UL.FromUInt(theRecordPosition - 8));
                this.OvverrideDataElement(this.ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntityPosition, this.ourOffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity);
                return;
            }

            // Reached when a record below level 1 has neither an earlier sibling nor an earlier
            // parent.
            throw new InvalidOperationException();
        }

        private void OvverrideDataElement(long thePosition, DataElement theDataElement)
        {
            // The stream is left just after the rewritten element and is not moved back to its
            // previous end.
            _ActiveStream.Position = thePosition;
            DataElementWriter theDataElementWriter = new DataElementWriter(_ActiveStream, TransferSyntaxConverter.GetDataElementStructure("1.2.840.10008.1.2.1"), TransferSyntaxConverter.GetDataElementEncoding("1.2.840.10008.1.2.1"));
            // The element is rewritten over its old bytes, so it must keep its encoded length. A
            // single UL value does, since UL values are four bytes each.
            theDataElementWriter.WriteDataElement(theDataElement);
        }

        /// <summary>
        /// Maps a record type to its depth in the directory tree, from 1 at the root to 4 for leaf
        /// records. Callers derive the parent level as depth minus one, e.g. STUDY is 2, so its
        /// parent is a level-1 record such as PATIENT.
        /// </summary>
        private int GetDirectoryEntityLevel(DirectoryRecordItem.DirectoryRecordTypes theDirectoryRecordType)
        {
            switch (theDirectoryRecordType)
            {

                case DirectoryRecordItem.DirectoryRecordTypes.PATIENT:
                case DirectoryRecordItem.DirectoryRecordTypes.HANGING_PROTOCOL:                
                case DirectoryRecordItem.DirectoryRecordTypes.PALETTE:
                case DirectoryRecordItem.DirectoryRecordTypes.IMPLANT:
                case DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_GROUP:
                case DirectoryRecordItem.DirectoryRecordTypes.IMPLANT_ASSY:
                    {
                        return 1;
                    }
                case DirectoryRecordItem.DirectoryRecordTypes.STUDY:
                case DirectoryRecordItem.DirectoryRecordTypes.HL7_STRUC_DOC:
                    {
                        return 2;
                    }
                case DirectoryRecordItem.DirectoryRecordTypes.SERIES:
                    {
                        return 3;
                    }
                case DirectoryRecordItem.DirectoryRecordTypes.RAW_DATA:
                case DirectoryRecordItem.DirectoryRecordTypes.IMAGE:
                case DirectoryRecordItem.DirectoryRecordTypes.SPECTROSCOPY:
                case DirectoryRecordItem.DirectoryRecordTypes.STEREOMETRIC:
                case DirectoryRecordItem.DirectoryRecordTypes.MEASUREMENT:
                case DirectoryRecordItem.DirectoryRecordTypes.SURFACE:
                case DirectoryRecordItem.DirectoryRecordTypes.SR_DOCUMENT:
                case DirectoryRecordItem.DirectoryRecordTypes.KEY_OBJECT_DOC:
                case DirectoryRecordItem.DirectoryRecordTypes.REGISTRATION:
                case DirectoryRecordItem.DirectoryRecordTypes.FIDUCIAL:
                case DirectoryRecordItem.DirectoryRecordTypes.RT_DOSE:
                case DirectoryRecordItem.DirectoryRecordTypes.RT_STRUCTURE_SET:
                case DirectoryRecordItem.DirectoryRecordTypes.RT_PLAN:
                case DirectoryRecordItem.DirectoryRecordTypes.RT_TREAT_RECORD:
                case DirectoryRecordItem.DirectoryRecordTypes.PRESENTATION:
                case DirectoryRecordItem.DirectoryRecordTypes.WAVEFORM:
                case DirectoryRecordItem.DirectoryRecordTypes.ENCAP_DOC:
                case DirectoryRecordItem.DirectoryRecordTypes.VALUE_MAP:
                case DirectoryRecordItem.DirectoryRecordTypes.PLAN:
                    {
                        return 4;
                    }
            };

            // Record types not listed above have no level and stop the offset patching with this
            // exception.
            throw new InvalidOperationException();
        }
    }
}
