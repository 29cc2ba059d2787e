/*
 * Models a SOP class common extended negotiation subitem: a version byte, a total length, and the
 * SOP class UID and service class UID, each with its own length field. It also holds a list of
 * related general SOP class UIDs. Every field, lengths included, comes in through the constructor
 * as given, so a built or parsed item must already carry consistent lengths. Dump produces the
 * item's header lines and then appends each related subfield's lines one level deeper, giving a
 * nested text view for logging.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data.IO;
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class SOPClassCommonExtendedNegotiationSubItem:IPDUAItem
    {
        /// <summary>
        /// Printed by Dump as Item-version but not counted in ComputeLength.
        /// </summary>
        private byte _Version;
        private ushort _Length;
        private ushort _SOPClassUIDLength;
        private string _SOPClassUID;
        private ushort _ServiceClassUIDLength;
        private string _ServiceClassUID;
        private ushort _RelatedGeneralSOPClassIdentificationLength;
        private List<RelatedGeneralSOPClassIdentificationSubField> _RelatedGeneralSOPClassIdentification;

        public PDUAItemTypes PDUAItemType{get{
            return PDUAItemTypes.SOP_CLASS_COMMON_EXTENDED_NEGOTIATION_SUBITEM;
        }}

        public byte Version{ get{
            return _Version;
        }}
        public ushort Length{ get{
            return _Length;
        } }
        public ushort SOPClassUIDLength{ get{
            return _SOPClassUIDLength;
        }}
        public string SOPClassUID{ get{
            return _SOPClassUID;
        }}
        public ushort ServiceClassUIDLength{ get{
            return _ServiceClassUIDLength;
        }}
        public string ServiceClassUID{ get{
            return _ServiceClassUID;
        }}
        public ushort RelatedGeneralSOPClassIdentificationLength{ get{
            return _RelatedGeneralSOPClassIdentificationLength;
        }}
        public List<RelatedGeneralSOPClassIdentificationSubField> RelatedGeneralSOPClassIdentification{ get{
            return _RelatedGeneralSOPClassIdentification;
        }}

        /// <summary>
        /// Keeps the list reference itself, so later changes to the caller's list show through
        /// RelatedGeneralSOPClassIdentification and Dump.
        /// </summary>
        public SOPClassCommonExtendedNegotiationSubItem(byte theVersion ,ushort theLength, ushort theSOPClassUIDLength, string theSOPClassUID, ushort theServiceClassUIDLength, string theServiceClassUID, ushort theRelatedGeneralSOPClassIdentificationLength, List<RelatedGeneralSOPClassIdentificationSubField> theRelatedGeneralSOPClassIdentification)
        {
            _Version = theVersion;
            _Length = theLength;
            _SOPClassUIDLength = theSOPClassUIDLength;
            _SOPClassUID = theSOPClassUID;
            _ServiceClassUIDLength = theServiceClassUIDLength;
            _ServiceClassUID = theServiceClassUID;
            _RelatedGeneralSOPClassIdentificationLength = theRelatedGeneralSOPClassIdentificationLength;
            _RelatedGeneralSOPClassIdentification = theRelatedGeneralSOPClassIdentification;
        }

        /// <summary>
        /// Sums three 2-byte length fields, the two UID character counts and the stored
        /// related-identification length. A 10-character SOP class UID, an 8-character service
        /// class UID and no related entries give 2+10+2+8+2+0 = 24.
        /// </summary>
        private ushort ComputeLength()
        {

            ushort theLength = 0;

            theLength += 2;

            theLength += (ushort)_SOPClassUID.Length;

            theLength += 2;

            theLength += (ushort)_ServiceClassUID.Length;

            theLength += 2;

            // The related part comes from its stored length field rather than from the list
            // contents, so the two must agree for the sum to match what the list holds.
            theLength += _RelatedGeneralSOPClassIdentificationLength;

            return theLength;
        }

        public  List<string> Dump()
        {
            var aDump = new List<string>() {"  SubItem",
                                            "    Item-type                                       : " + PDUAItemType.ToString(),
                                            "    Item-version                                    : " + Version.ToString(),
                                            "    Item-length                                     : " + _Length.ToString(),
                                            "    SOP-class-uid-length                            : " + _SOPClassUIDLength.ToString(),
                                            "    SOP-class-uid                                   : " +_SOPClassUID,
                                            "    Service-class-uid-length                        : " +_ServiceClassUIDLength.ToString(),
                                            "    Service-class-uid                               : " +_ServiceClassUID,
                                            "    Related-general-sop-class-identification-length : " +_RelatedGeneralSOPClassIdentificationLength.ToString(),
                                            "    Related-general-sop-class-identification        :"
            };

            // Foreach needs a non-null list. An empty list leaves the section heading with no
            // entries beneath it.
            foreach (RelatedGeneralSOPClassIdentificationSubField aRGSCI in _RelatedGeneralSOPClassIdentification){
                aDump.AddRange(aRGSCI.Dump());
            }

            return aDump;
        }
    }

    /// <summary>
    /// One entry of the related list: a UID and the length stored with it, both kept exactly as
    /// passed.
    /// </summary>
    public class RelatedGeneralSOPClassIdentificationSubField
    {
        private ushort _RalatedGeneralSOPClassUIDLength;
        private string _RalatedGeneralSOPClassUID;

        public ushort RalatedGeneralSOPClassUIDLength{ get{
            return _RalatedGeneralSOPClassUIDLength;
        }}
        public string RalatedGeneralSOPClassUID{ get{
            return _RalatedGeneralSOPClassUID;
        }}

        public RelatedGeneralSOPClassIdentificationSubField(ushort theRalatedGeneralSOPClassUIDLength, string theRalatedGeneralSOPClassUID)
        {
            _RalatedGeneralSOPClassUIDLength = theRalatedGeneralSOPClassUIDLength;
            _RalatedGeneralSOPClassUID = theRalatedGeneralSOPClassUID;
    
        }

        public  List<string> Dump()
        {
            // These lines start six or eight spaces in, so they sit under the parent item's
            // section heading in its dump.
            var aDump = new List<string>() {"      SubField",
                                            "        Related-general-sop-class-uid-length : " +_RalatedGeneralSOPClassUIDLength.ToString(),
                                            "        Related-general-sop-class-uid        : " +_RalatedGeneralSOPClassUID};

            return aDump;
        }
    }
}
