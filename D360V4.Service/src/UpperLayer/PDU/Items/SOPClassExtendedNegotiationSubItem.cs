/*
 * Represents a SOP class extended negotiation subitem: a length, a SOP class UID with its own
 * length field, and a block of service-class application information kept as raw bytes. Values are
 * fixed at construction, and Dump turns them into indented text lines for logging.
 */
using System.Collections.Generic;
using D360V4.Core.Data.IO;
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class SOPClassExtendedNegotiationSubItem:IPDUAItem
    {
        private ushort _Length;
        private ushort _SOPClassUIDLength;
        private string _SOPClassUID;
        private byte[] _ServiceClassApplicationInformation;

        public PDUAItemTypes PDUAItemType
        {
            get
            {
                return PDUAItemTypes.SOP_CLASS_EXTENDED_NEGOTIATION_SUBITEM;
            }
        }

        public ushort Length
        {
            get
            {
                return _Length;
            }
        }

        public ushort SOPClassUIDLength
        {
            get
            {
                return _SOPClassUIDLength;
            }
        }

        public string SOPClassUID
        {
            get
            {
                return _SOPClassUID;
            }
        }

        public byte[] ServiceClassApplicationInformation
        {
            get
            {
                return _ServiceClassApplicationInformation;
            }
        }

        /// <summary>
        /// The byte array is kept by reference. Neither length argument is checked against the UID
        /// or the array it describes.
        /// </summary>
        public SOPClassExtendedNegotiationSubItem(ushort theLength ,ushort theSOPClassUIDLength, string theSOPClassUID, byte[] theServiceClassApplicationInformation)
        {
            _Length = theLength;
            _SOPClassUIDLength = theSOPClassUIDLength;
            _SOPClassUID = theSOPClassUID;
            _ServiceClassApplicationInformation = theServiceClassApplicationInformation;
        }

        /// <summary>
        /// Adds two bytes for the UID length field, one per UID character, and one per information
        /// byte. A 10-character UID with 3 information bytes gives 2+10+3 = 15.
        /// </summary>
        private ushort ComputeLength()
        {

            ushort theLength = 0;

            theLength += 2;

            theLength += (ushort)_SOPClassUID.Length;

            theLength += (ushort)_ServiceClassApplicationInformation.Length;

            return theLength;
        }

        public List<string> Dump()
        {
            // Reports only the count of application-information bytes, not their values. A null
            // UID or a null array throws here.
            var aDump = new List<string>() {"  SubItem",
                                            "    Item-type                             : " + PDUAItemType.ToString(),
                                            "    Item-length                           : " + _Length.ToString(),
                                            "    SOP-class-uid-length                  : " + _SOPClassUIDLength.ToString(),
                                            "    SOP-class-uid                         : " + _SOPClassUID.ToString(),
                                            "    Service-class-application-information : " + _ServiceClassApplicationInformation.Length.ToString() + " bytes"};

            return aDump;
        }
    }
}
