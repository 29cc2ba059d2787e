/*
 * Decodes DICOM upper-layer PDUs from a GenericStream into typed PDU objects. ReadPDU reads the
 * one-byte PDU type and hands off to a per-type reader. Each reader takes the fixed header fields
 * and then the variable-length items in wire order, with lengths read big-endian. Item lists are
 * read by loops that subtract each item's Length plus its 4-byte header from the declared length
 * until nothing remains, dispatching on the item type byte to nested readers for presentation
 * contexts and user information. P-DATA-TF items are checked against the remaining PDU length and
 * split into command datasets or raw data fragments. A lost connection yields null, while an
 * unknown PDU type or another exception raised during parsing yields Unrecognized.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net.Sockets;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Service.UpperLayer.PDU.Items;
using Taldaro.Logger.Core;

namespace D360V4.Service.UpperLayer.PDU
{    
    /// <summary>
    /// Holds no state apart from the stream, and every read consumes bytes strictly in wire order.
    /// ReadPDU, or any of the public item readers, must therefore be called only when the stream
    /// sits at the start of the matching structure.
    /// </summary>
    public class PDUReader
    {
        //------------------------------------------------------------------------
        // PRIVATE FIELDS
        //------------------------------------------------------------------------
        GenericStream ourStream;

        //------------------------------------------------------------------------
        // CONSTRUCTORS
        //------------------------------------------------------------------------
        internal PDUReader(GenericStream theStream)
        {
            // The reader keeps no buffer of its own and every read goes straight to this stream.
            // Anything else that reads from the same stream between calls shifts where the next
            // PDU is taken to begin.
            this.ourStream = theStream;
        }

        //------------------------------------------------------------------------
        // (Internal) - Call this one to read all types of PDU, including limited CMD and RSP types
        //------------------------------------------------------------------------
        internal IPDU ReadPDU()
        {
            //Disconnect will happen when our code at a higher level (e.g. AEngine) closes the underlying
            //networkStream due to all processing having finished. Also can happen if our half of the 
            //network exchange had a problem and deliberately closed the stream rather than waiting for 
            //the client to disconnect.

            //Note also that we can't differentiate between a stream which ended while waiting for the
            //next Fragment to process (in which case we would fail to deliver the End-Of-Sequence notification)
            //and a stream which ends having finished processing all Fragments (in which case we make the
            //notification only to be disregarded). We need to be able to handle both possibilities.

            try
            {
                //Here is where we read from the underlying stream.
                byte[] leadBytes;
                // A result shorter than one byte is treated as the end of the stream, and the
                // length check below turns it into null.
                leadBytes = this.ourStream.Read(1);

                if (leadBytes.Length == 1)
                {
                    // The first byte is the PDU type, and each case's reader consumes the rest of
                    // that PDU. The cases are matched by value, so their order in the switch has
                    // no effect.
                    switch (leadBytes[0])
                    {
                        case 0X01:
                            return this.ReadAAssociateRQ();
                        case 0X03:
                            return this.ReadAAssociateRJ();
                        case 0X02:
                            return this.ReadAAssociateAC();
                        case 0X04:
                            return this.ReadPDataTF();
                        case 0X05:
                            return this.ReadAReleaseRQ();
                        case 0X06:
                            return this.ReadAReleaseRP();
                        case 0X07:
                            return this.ReadAAbort();
                        default:
                            // Only the type byte has been consumed at this point, so the rest of
                            // the unknown PDU stays in the stream.
                            return new Unrecognized();
                    }
                }
                else
                {
                    // Zero bytes returned means the stream has ended. The caller gets null, the
                    // same result as for the dropped-connection socket errors below.
                    return null;
                }
            }
            catch (IOException e)
            {
                // Socket errors 10054 and 10053 are mapped to null, the same signal as end of
                // stream, so a peer disconnect ends reading without raising an error.
                if (e.InnerException != null && e.InnerException is SocketException)
                {
                    if (((SocketException)e.InnerException).ErrorCode == 10054 || ((SocketException)e.InnerException).ErrorCode == 10053)
                    {
                        //Socket broken or An established connection was aborted
                        return null;
                    }
                }

                // Error 10004 is handled the same way. Any IOException that lacks one of these
                // three socket codes, including one with no inner exception, falls through and is
                // rethrown.
                if (e.InnerException != null && e.InnerException is SocketException && ((SocketException)e.InnerException).ErrorCode == 10004)
                {
                    //Is closed
                    return null;
                }

                //Throw The Rest
                throw e;
            }
            catch (InvalidOperationException)
            {
                // This also yields null, so the caller cannot tell it apart from a normal end of
                // stream.
                return null;
            }
            catch (Exception e)
            {
                if (e is IOException) throw e;

                // Any other exception becomes Unrecognized instead of propagating. Examples are
                // NotSupportedException from ReadProtocolVersion and InvalidDataException from the
                // P-DATA length checks.
                return new Unrecognized();
            }
        }

        //------------------------------------------------------------------------
        // (Private) PDU read methods - one for each PDU type
        //------------------------------------------------------------------------
        private AAssociateRQ ReadAAssociateRQ()
        {
            //Finish reading rest of the TCP Stream as necessary
            //We've already read 1 byte, the AAssociateRQ PDU Type; we must read from byte 2 ahead:
            this.ReadUntestedReservedBytes(1);

            // After the type byte and one reserved byte come: a 4-byte length, a 2-byte version, 2
            // reserved bytes, the 16-byte called AE title, the 16-byte calling AE title, 32
            // reserved bytes, then the items. The reads below follow exactly that order.
            uint pduLength = this.ReadLength32();
            ushort protocolVersion = this.ReadProtocolVersion();
            this.ReadUntestedReservedBytes(2);

            string calledAET = this.ReadCalledAET();
            string callingAET = this.ReadCallingAET();

            // These 32 reserved bytes close the fixed 68-byte part that ReadAAssociateRQItems
            // subtracts from pduLength.
            this.ReadUntestedReservedBytes(32);

            // pduLength counts everything after the length field itself, so the items are whatever
            // remains once the fixed fields are removed.
            List<IPDUAItem> pduAItems = this.ReadAAssociateRQItems(pduLength);

            return new AAssociateRQ(pduLength, protocolVersion, calledAET, callingAET, pduAItems);
        }

        /// <summary>
        /// The accept uses the same layout as the request and shares its item loop. The loop's
        /// dispatch on 0x20 versus 0x21 picks request or accept presentation context items by their
        /// type byte.
        /// </summary>
        private AAssociateAC ReadAAssociateAC()
        {
            //Finish reading rest of the TCP Stream as necessary
            //We've already read 1 byte, the AAssociateAC PDU Type; we must read from byte 2 ahead:
            this.ReadUntestedReservedBytes(1);

            uint pduLength = this.ReadLength32();
            ushort protocolVersion = this.ReadProtocolVersion();
            this.ReadUntestedReservedBytes(2);

            string calledAET = this.ReadCalledAET();
            string callingAET = this.ReadCallingAET();

            this.ReadUntestedReservedBytes(32);

            List<IPDUAItem> pduAItems = this.ReadAAssociateRQItems(pduLength);

            return new AAssociateAC(pduLength, protocolVersion, calledAET, callingAET, pduAItems);
        }

        private ushort ReadProtocolVersion()
        {
            // Read as a big-endian 16-bit value. Any value other than 1 throws
            // NotSupportedException, which ReadPDU reports as Unrecognized.
            ushort protocolVersion = Utility.GetUInt16FromBytes(this.ourStream.Read(2), DataElementEncodings.BigEndian);

            if (protocolVersion != 1)
            {
                throw new NotSupportedException();
            }

            return protocolVersion;
        }

        private string ReadCalledAET()
        {
            // AE titles are fixed 16-byte fields, and trimming spaces and NUL characters from both
            // ends leaves only the title text. For example, "ARCHIVE" followed by nine spaces
            // becomes "ARCHIVE".
            return Utility.GetStringFromBytes(this.ourStream.Read(16)).Trim(new char[] { ' ', '\0' });
        }

        private string ReadCallingAET()
        {
            // Decoded the same way as the called AE title, and read immediately after it.
            return Utility.GetStringFromBytes(this.ourStream.Read(16)).Trim(new char[] { ' ', '\0' });
        }

        private List<IPDUAItem> ReadAAssociateRQItems(uint theLength)
        {
            List<IPDUAItem> returnList = new List<IPDUAItem>();
            // The 68 bytes removed are the version (2), reserved (2), the two AE titles (16 each)
            // and reserved (32). For example, a pduLength of 200 leaves 132 bytes of items.
            long remainderLength = theLength - 2 - 2 - 16 - 16 - 32;

            // Each item costs its Length plus 4 header bytes (type, reserved, 2-byte length). The
            // loop ends once the remainder reaches zero or below, so it depends on the item
            // lengths adding up to the declared total.
            while (remainderLength > 0)
            {
                IPDUAItem pduAItem = this.ReadAAssociateRQItem();
                returnList.Add(pduAItem);
                remainderLength -= (pduAItem.Length + 4);
            }

            return returnList;
        }

        private IPDUAItem ReadAAssociateRQItem()
        {
            // The type byte is consumed here, so each item reader starts at the item's reserved
            // byte.
            byte[] itemType = this.ourStream.Read(1);
            switch (itemType[0])
            {
                case 0X10:
                    return this.ReadApplicationContextItem();
                case 0X20:
                    return this.ReadRQPresentationContextItem();
                case 0X21:
                    return this.ReadACPresentationContextItem();
                case 0X50:
                    return this.ReadUserInfoItem();
                default:
                    // An unrecognised item type returns null after only its type byte has been
                    // consumed.
                    return null;
            }
        }

        private ApplicationContextItem ReadApplicationContextItem()
        {
            this.ReadUntestedReservedBytes(1);
            // The item length covers only the name bytes that follow, so it is passed straight
            // through as the name length.
            ushort pduItemLength = this.ReadLength16();
            string applicationContextName = this.ReadApplicationContextName(pduItemLength);

            return new ApplicationContextItem(pduItemLength, applicationContextName);
        }

        private string ReadApplicationContextName(ushort theLength)
        {
            // No trimming is applied here, unlike the AE titles.
            return Utility.GetStringFromBytes(this.ourStream.Read(theLength));
        }

        public RQPresentationContextItem ReadRQPresentationContextItem()
        {
            // The reserved byte and length are followed by the context id and three reserved
            // bytes. The sub-item loop subtracts those four bytes from the item length.
            this.ReadUntestedReservedBytes(1);
            ushort pduItemLength = this.ReadLength16();
            byte presentationContextId = this.ReadPresentationContextId();
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);

            // The sub-items are read until the item's length is used up.
            List<IPDUAItem> presentationContextItemSubItems = this.ReadPresentationContextItemSubItems(pduItemLength);

            return new RQPresentationContextItem(pduItemLength, presentationContextId, presentationContextItemSubItems);
        }

        public ACPresentationContextItem ReadACPresentationContextItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort pduItemLength = this.ReadLength16();
            byte presentationContextId = this.ReadPresentationContextId();
            this.ReadUntestedReservedBytes(1);
            // In the accept form, the second of the three bytes after the id holds the
            // result/reason. It is cast directly to the enum, so a byte outside the named values
            // is kept as a number.
            ACPresentationContextItem.ResultReasonTypes resultReasonType = this.ReadResultReason();
            this.ReadUntestedReservedBytes(1);

            List<IPDUAItem> presentationContextItemSubItems = this.ReadPresentationContextItemSubItems(pduItemLength);

            return new ACPresentationContextItem(pduItemLength, presentationContextId, resultReasonType, presentationContextItemSubItems);
        }

        private byte ReadPresentationContextId()
        {
            // A single byte, used as-is.
            return this.ourStream.Read(1)[0];
        }

        private ACPresentationContextItem.ResultReasonTypes ReadResultReason()
        {
            return (ACPresentationContextItem.ResultReasonTypes)this.ourStream.Read(1)[0];
        }

        private List<IPDUAItem> ReadPresentationContextItemSubItems(ushort theLength)
        {
            //4 = 1 + 1 + 1 + 1 = present context item type field + (reserved) + (sub-item) length + presentation con text id
            List<IPDUAItem> returnList = new List<IPDUAItem>();
            // For example, an item length of 60 leaves 56 bytes of sub-items. An abstract syntax
            // sub-item with Length 17 then uses 21 of them.
            long remainderLength = theLength - 1 - 1 - 1 - 1;

            while (remainderLength > 0)
            {
                IPDUAItem pduAItem = this.ReadPresentationContextItemSubItem();
                returnList.Add(pduAItem);
                remainderLength -= (pduAItem.Length + 4);
            }

            return returnList;
        }

        private IPDUAItem ReadPresentationContextItemSubItem()
        {
            // Only 0x30 and 0x40 are recognised, and any other type byte returns null.
            byte[] itemType = this.ourStream.Read(1);
            switch (itemType[0])
            {
                case 0X30:
                    return this.ReadAbstractSyntaxSubItem();
                case 0X40:
                    return this.ReadTransferSyntaxSubItem();
                default:
                    return null;
            }
        }

        private AbstractSyntaxSubItem ReadAbstractSyntaxSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            // The sub-item length is exactly the number of name bytes.
            ushort pduItemLength = this.ReadLength16();
            string abstractSyntaxName = this.ReadAbstractSyntaxName(pduItemLength);

            return new AbstractSyntaxSubItem(pduItemLength, abstractSyntaxName);
        }

        private string ReadAbstractSyntaxName(ushort theLength)
        {
            // Reads exactly theLength bytes, which leaves the stream at the next sub-item.
            return Utility.GetStringFromBytes(this.ourStream.Read(theLength));
        }

        public TransferSyntaxSubItem ReadTransferSyntaxSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort pduItemLength = this.ReadLength16();
            // Shares the abstract syntax layout: a reserved byte, the length, then that many name
            // bytes.
            string transferSyntaxName = this.ReadTransferSyntaxName(pduItemLength);

            return new TransferSyntaxSubItem(pduItemLength, transferSyntaxName);
        }

        private string ReadTransferSyntaxName(ushort theLength)
        {
            return Utility.GetStringFromBytes(this.ourStream.Read(theLength));
        }

        public UserInfoItem ReadUserInfoItem()
        {
            this.ReadUntestedReservedBytes(1);
            // The user information item has no fixed fields after its length, so the whole length
            // goes to its sub-items.
            ushort pduItemLength = this.ReadLength16();

            List<IPDUAItem> userInformationItemSubItems = this.ReadUserInfoItemSubItems(pduItemLength);

            return new UserInfoItem(pduItemLength, userInformationItemSubItems);
        }

        private List<IPDUAItem> ReadUserInfoItemSubItems(ushort theLength)
        {
            List<IPDUAItem> returnList = new List<IPDUAItem>();
            // Unlike the presentation context loop, nothing is subtracted up front. For example, a
            // length of 58 holding a maximum-length sub-item (Length 4) and a class UID sub-item
            // (Length 46) consumes 8 + 50 = 58.
            long remainderLength = theLength;

            while (remainderLength > 0)
            {
                IPDUAItem pduAItem = this.ReadUserInfoItemSubItem(theLength);
                returnList.Add(pduAItem);
                remainderLength -= (pduAItem.Length + 4);
            }

            return returnList;
        }

        private IPDUAItem ReadUserInfoItemSubItem(ushort theLenght)
        {
            // Cases are matched by value, so their out-of-order listing has no effect. Unknown
            // types return null.
            byte[] itemType = this.ourStream.Read(1);
            switch (itemType[0])
            {
                case 0X51:
                    return this.ReadMaximumLengthSubItem();
                case 0X52:
                    return this.ReadImplementationClassUIDSubItem();
                case 0X55:
                    return this.ReadImplementationVersionNameSubItem();
                case 0X54:
                    return this.ReadSCPSCURoleSelectionSubItem();
                case 0X53:
                    return this.ReadAsynchronousOperationsWindowSubItem();
                case 0X56:
                    return this.ReadSOPClassExtendedNegotiationSubItem();
                case 0X57:
                    return this.ReadSOPClassCommonExtendedNegotiationSubItem();
                case 0X58:
                    return this.ReadUserIdentityNegotiationRQSubItem();
                case 0X59:
                    return this.ReadUserIdentityNegotiationACSubItem();
                default:
                    return null;
            }
        }

        public MaximumLengthSubItem ReadMaximumLengthSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort pduItemLength = this.ReadLength16();
            // The item length decides how many bytes are read, and those bytes are converted
            // big-endian into a 32-bit value.
            uint maximumLengthReceived = this.ReadMaximumLengthReceived(pduItemLength);

            return new MaximumLengthSubItem(pduItemLength, maximumLengthReceived);
        }

        private uint ReadMaximumLengthReceived(ushort theLength)
        {
            return Utility.GetUInt32FromBytes(this.ourStream.Read(theLength), DataElementEncodings.BigEndian);
        }

        public ImplementationClassUIDSubItem ReadImplementationClassUIDSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort itemLength = this.ReadLength16();
            // The item length equals the UID length, and the UID string is decoded without
            // trimming.
            string implementationClassUID = this.ReadImplementationClassUID(itemLength);

            return new ImplementationClassUIDSubItem(itemLength, implementationClassUID);
        }

        private string ReadImplementationClassUID(ushort theLength)
        {
            return Utility.GetStringFromBytes(this.ourStream.Read(theLength));
        }

        public ImplementationVersionNameSubItem ReadImplementationVersionNameSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort itemLength = this.ReadLength16();
            // Read the same way as the class UID, with the item length giving the byte count of
            // the name.
            string implementationVersionName = this.ReadImplementationVersionName(itemLength);

            return new ImplementationVersionNameSubItem(itemLength, implementationVersionName);
        }

        private string ReadImplementationVersionName(ushort theLenght)
        {
            return Utility.GetStringFromBytes(this.ourStream.Read(theLenght));
        }

        private SCPSCURoleSelectionSubItem ReadSCPSCURoleSelectionSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort pduItemLength = this.ReadLength16();
            // Besides the item length, this sub-item carries its own 2-byte UID length. That is
            // followed by the UID and one byte each for the SCP and SCU roles.
            ushort uidLength = this.ReadLength16();
            string sopClassUID = this.ReadUID(uidLength);
            bool scpRole = this.ReadSCPRole();
            bool scuRole = this.ReadSCURole();

            return new SCPSCURoleSelectionSubItem(pduItemLength, sopClassUID, scpRole, scuRole);
        }

        private bool ReadSCPRole()
        {
            // Only a byte of exactly 0x01 yields true; 0x00 and any other value give false.
            return (this.ourStream.Read(1)[0] == 0X01);
        }

        private bool ReadSCURole()
        {
            // Read directly after the SCP role byte, so the two role reads must stay in this
            // order.
            return (this.ourStream.Read(1)[0] == 0X01);
        }

        private AsynchronousOperationsWindowSubItem ReadAsynchronousOperationsWindowSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort itemLength = this.ReadLength16();
            // ReadLength16 is reused to read the two big-endian 16-bit counts, invoked first and
            // then performed.
            ushort maximumNumberOperationsInvokedByAE = this.ReadLength16();
            ushort maximumNumberOperationsPerformedByAE = this.ReadLength16();

            return new AsynchronousOperationsWindowSubItem(itemLength, maximumNumberOperationsInvokedByAE, maximumNumberOperationsPerformedByAE);
        }

        private SOPClassExtendedNegotiationSubItem ReadSOPClassExtendedNegotiationSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort itemLength = this.ReadLength16();
            ushort SOPClassUIDLength = this.ReadLength16();
            string SOPClassUID = this.ReadUID(SOPClassUIDLength);

            // The application information fills the rest of the item after the 2-byte UID length
            // and the UID. For example, an item length of 30 with a 20-byte UID leaves 8 bytes.
            byte[] serviceClassApplicationInformation = this.ReadServiceClassApplicationInformation(itemLength - 2 - SOPClassUIDLength);

            return new SOPClassExtendedNegotiationSubItem(itemLength, SOPClassUIDLength, SOPClassUID, serviceClassApplicationInformation);
        }

        private byte[] ReadServiceClassApplicationInformation(int theLength)
        {
            return this.ourStream.Read(theLength);
        }

        private SOPClassCommonExtendedNegotiationSubItem ReadSOPClassCommonExtendedNegotiationSubItem()
        {
            // This sub-item has a version byte where the other sub-items have a reserved byte, so
            // that byte is read instead of skipped.
            byte version = this.ReadVersion();
            ushort itemLength = this.ReadLength16();
            ushort SOPClassUIDLength = this.ReadLength16();
            string SOPClassUID = this.ReadUID(SOPClassUIDLength);
            // The fields follow in wire order: SOP class UID length and UID, service class UID
            // length and UID, then the length of the related class list.
            ushort serviceClassUIDLength = this.ReadLength16();
            string serviceClassUID = this.ReadUID(serviceClassUIDLength);
            ushort relatedGeneralSOPClassIdentificationLength = this.ReadLength16();

            // The loop is bounded by this list length rather than by the item length.
            List<RelatedGeneralSOPClassIdentificationSubField> relatedGeneralSOPClassIdentification = this.ReadRelatedGeneralSOPClassIdentification(relatedGeneralSOPClassIdentificationLength);

            return new SOPClassCommonExtendedNegotiationSubItem(
                version,
                itemLength,
                SOPClassUIDLength,
                SOPClassUID,
                serviceClassUIDLength,
                serviceClassUID,
                relatedGeneralSOPClassIdentificationLength,
                relatedGeneralSOPClassIdentification);
        }

        private byte ReadVersion()
        {
            return this.ourStream.Read(1)[0];
        }

        private List<RelatedGeneralSOPClassIdentificationSubField> ReadRelatedGeneralSOPClassIdentification(int theLength)
        {
            List<RelatedGeneralSOPClassIdentificationSubField> returnList = new List<RelatedGeneralSOPClassIdentificationSubField>();
            ushort remainLength = 0;

            // Each entry is a 2-byte length plus that many UID bytes, so it advances the count by
            // length + 2, and reading stops once the count reaches theLength. For example,
            // theLength 26 with UIDs of 10 and 12 bytes gives 12 + 14 = 26 and two entries.
            while (remainLength < theLength)
            {
                ushort relatedGeneralSOPClassUIDLength = this.ReadLength16();
                string relatedGeneralSOPClassUID = this.ReadUID(relatedGeneralSOPClassUIDLength);

                returnList.Add(new RelatedGeneralSOPClassIdentificationSubField(relatedGeneralSOPClassUIDLength, relatedGeneralSOPClassUID));
                remainLength += (ushort)(relatedGeneralSOPClassUIDLength + 2);
            }

            return returnList;
        }

        private UserIdentityNegotiationRQSubItem ReadUserIdentityNegotiationRQSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort itemLength = this.ReadLength16();
            // The type and positive-response bytes are kept raw. The primary and secondary fields
            // are each preceded by their own 2-byte length and are returned as bytes.
            byte userIdentityType = this.ReadUserIdentityType();
            byte positiveResponseRequested = this.ReadPositiveResponseRequested();
            ushort primaryFieldLength = this.ReadLength16();
            byte[] primaryField = this.ReadUserIdentityField(primaryFieldLength);
            ushort secondaryFieldLength = this.ReadLength16();
            byte[] secondaryField = this.ReadUserIdentityField(secondaryFieldLength);

            return new UserIdentityNegotiationRQSubItem(itemLength, userIdentityType, positiveResponseRequested, primaryFieldLength, primaryField, secondaryFieldLength, secondaryField);
        }

        private byte ReadUserIdentityType()
        {
            return this.ourStream.Read(1)[0];
        }

        private byte ReadPositiveResponseRequested()
        {
            return this.ourStream.Read(1)[0];
        }

        private byte[] ReadUserIdentityField(int theLength)
        {
            return this.ourStream.Read(theLength);
        }

        private UserIdentityNegotiationACSubItem ReadUserIdentityNegotiationACSubItem()
        {
            this.ReadUntestedReservedBytes(1);
            ushort itemLength = this.ReadLength16();
            // The accept form carries only a 2-byte length and that many server response bytes.
            ushort serverResponseLength = this.ReadLength16();
            byte[] serverResponse = this.ReadServerResponse(serverResponseLength);

            return new UserIdentityNegotiationACSubItem(itemLength, serverResponseLength, serverResponse);
        }

        private byte[] ReadServerResponse(int theLength)
        {
            return this.ourStream.Read(theLength);
        }

        private AAssociateRJ ReadAAssociateRJ()
        {
            // After the reserved byte and the 4-byte length come one more reserved byte, then the
            // result, source and reason bytes, in that order.
            this.ReadUntestedReservedBytes(1);
            uint pduLength = this.ReadLength32();
            this.ReadUntestedReservedBytes(1);
            AAssociateService.ResultTypes result = this.ReadResult();
            AAssociateService.SourceTypes source = this.ReadSource();
            // The reason stays a raw byte, while result and source are cast to enums.
            byte reason = this.ReadReason();

            return new AAssociateRJ(pduLength, result, source, reason);
        }

        private AAssociateService.ResultTypes ReadResult()
        {
            return (AAssociateService.ResultTypes)this.ourStream.Read(1)[0];
        }

        private AAssociateService.SourceTypes ReadSource()
        {
            return (AAssociateService.SourceTypes)this.ourStream.Read(1)[0];
        }

        private byte ReadReason()
        {
            return this.ourStream.Read(1)[0];
        }

        private AReleaseRQ ReadAReleaseRQ()
        {
            // The release request body is four reserved bytes after the length. They are skipped
            // so that the stream lands on the next PDU.
            this.ReadUntestedReservedBytes(1);
            uint pduLength = this.ReadLength32();
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);

            return new AReleaseRQ(pduLength);
        }

        private AReleaseRP ReadAReleaseRP()
        {
            // Same layout as the release request.
            this.ReadUntestedReservedBytes(1);
            uint pduLength = this.ReadLength32();
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);

            return new AReleaseRP(pduLength);
        }

        private PDataTF ReadPDataTF()
        {
            // P-DATA-TF has no fixed fields after the length, so the whole length is the sequence
            // of presentation data value items.
            this.ReadUntestedReservedBytes(1);
            uint pduLength = this.ReadLength32();
            List<PresentationDataValueItem> pduItems = this.ReadPresentationDataValueItems(pduLength);

            return new PDataTF(pduLength, pduItems);
        }

        private List<PresentationDataValueItem> ReadPresentationDataValueItems(uint theLength)
        {
            List<PresentationDataValueItem> retList = new List<PresentationDataValueItem>();
            long retListContentLength = theLength;

            while (retListContentLength > 0)
            {
                // Each item's 4-byte length field counts against the remainder but not against its
                // own length, so an item may claim at most the remainder minus 4. For example, a
                // pduLength of 100 lets the first item claim up to 96. With Length 40 the
                // remainder drops to 56, and the next item may claim up to 52.
                PresentationDataValueItem pduItem = this.ReadPresentationDataValueItem(retListContentLength - 4);
                retList.Add(pduItem);
                retListContentLength -= (pduItem.Length + 4);
            }

            return retList;
        }

        public PresentationDataValueItem ReadPresentationDataValueItem()
        {
            // With no enclosing PDU, the upper limit is uint.MaxValue, so in practice only the
            // lower bound of 2 is enforced.
            return this.ReadPresentationDataValueItem(uint.MaxValue);
        }

        private PresentationDataValueItem ReadPresentationDataValueItem(long theMaximumLength)
        {
            uint pduItemLength = this.ReadLength32();
            // At least 2 bytes are needed for the context id and the message control header. A
            // length outside the range throws InvalidDataException, which ReadPDU reports as
            // Unrecognized.
            if (pduItemLength < 2 || pduItemLength > theMaximumLength)
            {
                throw new InvalidDataException("Presentation data value item length is out of range.");
            }

            byte presentationContextId = this.ReadPresentationContextId();
            // The full item length is passed on, and the value reader subtracts the id and header
            // bytes itself.
            IPresentationDataValue value = this.ReadPresentationDataValue(pduItemLength);

            return new PresentationDataValueItem(pduItemLength, presentationContextId, value);
        }

        /// <summary>
        /// Contain a piece of Command or Dataset
        /// This Value that wraps
        /// </summary>
        public IPresentationDataValue ReadPresentationDataValue(uint theLength)
        {
            //The message control header can have one of two values 0X00 or 0X02: 
            //0xxxxxx0B Another message fragment shall follow this message fragment (for assembly)
            //0xxxxxx1B The last message fragment of a message shall follow this message fragment
            //Bits 2 through 7 are always set to 0 by the sender but they shall not be tested by
            //the receiver

            //Example = "0101 1000 - 0101 & 1000"

            if (theLength < 2)
            {
                throw new InvalidDataException("Presentation data value length is out of range.");
            }

            // The header byte becomes an 8-character binary string, so index 7 is bit 0 and index
            // 6 is bit 1. For example, 0x03 gives "00000011", a command that is the last fragment,
            // while 0x00 gives a data fragment with more to follow.
            string messageControlHeader = Convert.ToString(this.ourStream.Read(1)[0], 2).PadLeft(8, '0');

            bool isLastFragment;
            PresentationDataValueTypes presentationDataValueType;

            // Bit 0 set means a command, and bit 0 clear means data.
            if (messageControlHeader.Substring(7, 1) == "0")
            {
                presentationDataValueType = PresentationDataValueTypes.Data;
            }
            else
            {
                presentationDataValueType = PresentationDataValueTypes.Command;
            }

            if (messageControlHeader.Substring(6, 1) == "0")
            {
                isLastFragment = false;
            }
            else
            {
                isLastFragment = true;
            }

            // Nonzero upper bits are logged as a warning and otherwise ignored, so the fragment is
            // still parsed.
            if (messageControlHeader.Substring(0, 6) != "000000")
            {
                Logger.LogEvent(LogLevels.Warning, "{672C4BB9-A44A-4593-A7F9-6791D19F7450}", LogCodes.WARNING_CONDITION_INFO, LogModules.SERVICE_UL, "Message Control Header violates the rule 'Bits 2 through 7 are always set to 0 by the sender'");
            }

            IPresentationDataValue pduValue;

            if (presentationDataValueType == PresentationDataValueTypes.Command)
            {
                // Command fragments are parsed at once as an implicit VR little-endian dataset of
                // theLength - 2 bytes. The 2 covers the context id already read and the control
                // header.
                Dataset dataset = new DatasetReader(this.ourStream, DataElementStructures.ImplicitVR, DataElementEncodings.LittleEndian).ReadDataset(theLength - 2, true);

                pduValue = new MessageCommand(isLastFragment, dataset);
            }
            else
            {
                //This path will be used for C STROE
                byte[] rawDatasetFragmentBytes = this.ourStream.Read(theLength - 2);

                // Data fragments are kept as raw bytes of the same theLength - 2 size, and nothing
                // here joins them with later fragments.
                pduValue = new MessageData(isLastFragment, rawDatasetFragmentBytes);
            }

            return pduValue;
        }

        private AAbortRQ ReadAAbort()
        {
            // Abort layout: a reserved byte, the 4-byte length, two reserved bytes, then the
            // source and reason.
            this.ReadUntestedReservedBytes(1);
            uint length = this.ReadLength32();
            this.ReadUntestedReservedBytes(1);
            this.ReadUntestedReservedBytes(1);
            AAbortService.SourceTypes abortSource = this.ReadAbortSourceType();
            AAbortService.ReasonTypes reason = this.ReadAbortReasonType();

            // The constructor takes the reason before the source, the reverse of the order in
            // which they were read.
            return new AAbortRQ(length, reason, abortSource);
        }

        private AAbortService.SourceTypes ReadAbortSourceType()
        {
            return (AAbortService.SourceTypes)this.ourStream.Read(1)[0];
        }

        private AAbortService.ReasonTypes ReadAbortReasonType()
        {
            return (AAbortService.ReasonTypes)this.ourStream.Read(1)[0];
        }

        //------------------------------------------------------------------------
        // HELPERS
        //------------------------------------------------------------------------
        private uint ReadLength32()
        {
            // All PDU and item lengths are big-endian on the wire, which is why both length
            // helpers use a fixed encoding.
            return Utility.GetUInt32FromBytes(this.ourStream.Read(4), DataElementEncodings.BigEndian);
        }

        private ushort ReadLength16()
        {
            return Utility.GetUInt16FromBytes(this.ourStream.Read(2), DataElementEncodings.BigEndian);
        }

        private void ReadUntestedReservedBytes(int theLength)
        {
            // Reserved bytes are discarded without checking their values. They still have to be
            // consumed to keep every later field aligned.
            this.ourStream.Read(theLength);
        }

        private string ReadUID(ushort theLenght)
        {
            // No trimming is applied, so the string holds whatever the given number of bytes
            // decode to.
            return Utility.GetStringFromBytes(this.ourStream.Read(theLenght));
        }
    }
}
