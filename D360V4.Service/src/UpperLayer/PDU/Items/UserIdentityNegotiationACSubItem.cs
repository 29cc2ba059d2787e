/*
 * Carries the acceptor's reply for user identity negotiation: a length, a declared server-response
 * length and the response bytes. Everything is set once by the constructor, and Dump lists the
 * fields as text.
 */
using System.Collections.Generic;
using D360V4.Core.Data.IO;
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class UserIdentityNegotiationACSubItem:IPDUAItem
    {
        private ushort _Length;
        private ushort _ServerResponseLength;
        private byte[] _ServerResponse;

        public PDUAItemTypes PDUAItemType{get{
            return PDUAItemTypes.USER_IDENTITY_NEGOTIATION_SUBITEM_AC;
        }}

        public ushort Length{ get{
            return _Length;
        }}
        public ushort ServerResponseLength{ get{
            return _ServerResponseLength;
        } }
        public byte[] ServerResponse{ get{
            return _ServerResponse;
        }}

        public UserIdentityNegotiationACSubItem(ushort theLength ,ushort theServerResponseLength, byte[] theServerResponse)
        {
            _Length = theLength;
            _ServerResponseLength = theServerResponseLength;
            _ServerResponse = theServerResponse;
    
        }

        /// <summary>
        /// Adds two bytes for the response-length field to the declared response length, not to the
        /// array's own size. A declared length of 6 gives 8.
        /// </summary>
        private ushort ComputeLength()
        {

         ushort theLength = 0;

         theLength += 2;

         theLength += _ServerResponseLength;

            return theLength;
    }





        public  List<string> Dump()
        {
            // Shows both the declared length and the real array size, so a mismatch between them
            // is visible in the output. A null response array throws.
            var aDump = new List<string>() {"  SubItem",
                                            "    Item-type               : " +PDUAItemType.ToString(),
                                            "    Item-length             : " +_Length.ToString(),
                                            "    Server-response-length  : " +_ServerResponseLength.ToString(),
                                            "    Server-response         : " +_ServerResponse.Length.ToString() + " bytes"};

            return aDump;
        }
    }
}
