/*
 * Carries the requestor's user identity negotiation subitem: an identity type and a byte asking
 * for a positive response. It also holds primary and secondary fields, each stored as raw bytes
 * with a separate declared length. The constructor takes every value as given without checking
 * lengths against arrays. Dump prints the fields, showing array sizes rather than contents.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data.IO;
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class UserIdentityNegotiationRQSubItem:IPDUAItem
    {
        private ushort _Length;
        private byte _UserIdentityType;
        /// <summary>
        /// A single byte stored as given; Dump prints its numeric value, not a yes or no.
        /// </summary>
        private byte _PositiveResponseRequested;
        private ushort _PrimaryFieldLength;
        private byte[] _PrimaryField;
        private ushort _SecondaryFieldLength;
        private byte[] _SecondaryField;

        public PDUAItemTypes PDUAItemType{get{
            return PDUAItemTypes.USER_IDENTITY_NEGOTIATION_SUBITEM_RQ;
        }}

        public ushort Length{ get{
            return _Length;
        }}
        public byte UserIdentityType{ get{
            return _UserIdentityType;
        } }
        public byte PositiveResponseRequested{ get{
            return _PositiveResponseRequested;
        }}
        public ushort PrimaryFieldLength{ get{
            return _PrimaryFieldLength;
        }}
        public byte[] PrimaryField{ get{
            return _PrimaryField;
        }}
        public ushort SecondaryFieldLength{ get{
            return _SecondaryFieldLength;
        }}
        public byte[] SecondaryField{ get{
            return _SecondaryField;
        }}

        /// <summary>
        /// Both byte arrays are held by reference. Dump needs both to be non-null; an empty
        /// secondary array with declared length 0 prints as 0 bytes.
        /// </summary>
        public UserIdentityNegotiationRQSubItem(ushort theLength ,byte theUserIdentityType, byte thePositiveResponseRequested, ushort thePrimaryFieldLength, byte[] thePrimaryField, ushort theSecondaryFieldLength, byte[] theSecondaryField)
        {
            _Length = theLength;
            _UserIdentityType = theUserIdentityType;
            _PositiveResponseRequested = thePositiveResponseRequested;
            _PrimaryFieldLength = thePrimaryFieldLength;
            _PrimaryField = thePrimaryField;
            _SecondaryFieldLength = theSecondaryFieldLength;
            _SecondaryField = theSecondaryField;
    
        }

        /// <summary>
        /// Adds one byte each for the identity type and the response flag, then a 2-byte length
        /// field before each of the two fields plus their declared lengths. A 5-byte primary field
        /// and an empty secondary give 1+1+2+5+2+0 = 11.
        /// </summary>
        private ushort ComputeLength()
        {

         ushort theLength = 0;

         theLength += 1;

         theLength += 1;

         theLength += 2;

         // Uses the declared lengths, not the arrays' sizes, so the two must match for the sum to
         // describe the stored bytes.
         theLength += _PrimaryFieldLength;

         theLength += 2;

         theLength += _SecondaryFieldLength;

            return theLength;
    }





        public  List<string> Dump()
        {
            var aDump = new List<string>() {"  SubItem",
                                            "    Item-type                    : " +PDUAItemType.ToString(),
                                            "    Item-length                  : " +_Length.ToString(),
                                            "    User-Identity-Type           : " +_UserIdentityType.ToString(),
                                            "    Positive-Response-Requested  : " +_PositiveResponseRequested.ToString(),
                                            "    Primary-field-length         : " +_PrimaryFieldLength.ToString(),
                                            "    Primary-field                : " +_PrimaryField.Length.ToString() + " bytes",
                                            "    Secondary-field-length       : " +_SecondaryFieldLength.ToString(),
                                            "    Secondary-field              : " +_SecondaryField.Length.ToString() + " bytes"};

            return aDump;
        }
    }
}
