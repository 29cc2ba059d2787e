/*
 * Serializes DICOM upper-layer PDUs onto a GenericStream. WritePDU picks a writer by PDU type.
 * Each writer emits the type byte, a zero reserved byte and the PDU's stored Length as four
 * big-endian bytes, then the body. Association request and accept share one fixed header layout
 * and hand their item lists to WritePDATAItems, which writes items and subitems with 2-byte
 * big-endian lengths. No length is computed here: every length field is copied from the object
 * being written, so objects must carry correct lengths before the call.
 */
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using System;
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU
{
    public  class PDUWriter
    {
        /// <summary>
        /// Every write method uses this stream. Each writes to it directly in call order, and this
        /// class keeps no buffer of its own.
        /// </summary>
        private GenericStream ourStream;

        /// <summary>
        /// Internal, so only code in the same assembly can create a writer.
        /// </summary>
        internal PDUWriter(GenericStream theStream) => ourStream = theStream;

        /// <summary>
        /// Returns true once the matching writer finishes. Returns false if any exception is
        /// thrown, whether by a cast, a null field or the stream. Nothing undoes bytes already
        /// written, so after false the stream may hold a partial PDU. A PDU type with no case
        /// writes nothing and still returns true.
        /// </summary>
        public  bool WritePDU(IPDU thePDU)
        {
            try
            {
                    // Each case casts to the concrete class for that type, so a PDU whose PDUType
                    // disagrees with its class fails the cast and yields false.
                    switch(thePDU.PDUType)
                    {
                        case PDUTypes.A_ASSOCIATE_AC:
                        WriteAASSOCIATEAC((AAssociateAC)thePDU);
                        break;
                        case PDUTypes.A_ASSOCIATE_RJ:
                        WriteAASSOCIATERJ((AAssociateRJ)thePDU);
                        break;
                        case PDUTypes.A_ASSOCIATE_RQ:
                        WriteAASSOCIATERQ((AAssociateRQ)thePDU);
                        break;
                        case PDUTypes.P_DATA_TF:
                        WritePDATATF((PDataTF)thePDU);
                        break;
                        case PDUTypes.A_ABORT:
                        // The A_ABORT type is written through the AAbortRQ class.
                        WriteAABORTRQ((AAbortRQ)thePDU);
                        break;
                        case PDUTypes.A_RELEASE_RQ:
                        WriteARELEASERQ((AReleaseRQ)thePDU);
                        break;
                        case PDUTypes.A_RELEASE_RP:
                        WriteARELEASERP((AReleaseRP)thePDU);
                        break;
                    }
                
                return true;
            }
            catch
            {
                return false;
            }
            
        }

        /// <summary>
        /// After the common header, the reject body is one reserved zero byte, then result, source
        /// and reason at one byte each, four body bytes in all.
        /// </summary>
        private void WriteAASSOCIATERJ(AAssociateRJ theAAssociateRJ)
        {
            ourStream.WriteByte((byte)theAAssociateRJ.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = new byte[4];
            // PDU header fields go out big-endian, unlike the little-endian command datasets
            // written in WritePDATATF.
            lengthBytes = Utility.GetBytesFromUInt32(theAAssociateRJ.Length,DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte((byte)theAAssociateRJ.ResultType);
            ourStream.WriteByte((byte)theAAssociateRJ.SourceType);
            ourStream.WriteByte((byte)theAAssociateRJ.ReasonType);
        }

        /// <summary>
        /// Fixed part of the request: the protocol version as two big-endian bytes and two reserved
        /// zero bytes. Then come the called and calling AE titles, each padded with spaces to 16
        /// characters, and 32 reserved zero bytes, followed by the variable items.
        /// </summary>
        private void WriteAASSOCIATERQ(AAssociateRQ theAAssociateRQ)
        {
            ourStream.WriteByte((byte)theAAssociateRQ.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = new byte[4];
            lengthBytes = Utility.GetBytesFromUInt32(theAAssociateRQ.Length, DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);
            byte[] protocolVersionBytes = new byte[2];
            protocolVersionBytes = Utility.GetBytesFromUInt16(theAAssociateRQ.ProtocolVersion, DataElementEncodings.BigEndian);
            ourStream.Write(protocolVersionBytes);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            // PadRight only lengthens, so a title must be at most 16 characters to fill exactly 16
            // bytes. A null title throws, and WritePDU then returns false.
            byte[] calledAETBytes = Utility.GetBytesFromString(theAAssociateRQ.CalledAET.PadRight(16,' '));
            ourStream.Write(calledAETBytes);
            byte[] callingAETBytes = Utility.GetBytesFromString(theAAssociateRQ.CallingAET.PadRight(16,' '));
            ourStream.Write(callingAETBytes);
            // A new byte array is zero-filled, which supplies the 32 reserved bytes.
            ourStream.Write(new byte[32]);

            // Items follow immediately, so their bytes must already be counted in the PDU Length
            // written above.
            WritePDATAItems(theAAssociateRQ.Items);
        }

        /// <summary>
        /// Same byte layout as the request, taking the version, AE titles and items from the accept
        /// object.
        /// </summary>
        private void WriteAASSOCIATEAC(AAssociateAC theAAssociateAC)
        {
            ourStream.WriteByte((byte)theAAssociateAC.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = Utility.GetBytesFromUInt32(theAAssociateAC.Length, DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);
            byte[] protocolVersionBytes = new byte[2];
            protocolVersionBytes = Utility.GetBytesFromUInt16(theAAssociateAC.ProtocolVersion, DataElementEncodings.BigEndian);
            ourStream.Write(protocolVersionBytes);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            byte[] calledAETBytes = Utility.GetBytesFromString(theAAssociateAC.CalledAET.PadRight(16, ' '));
            ourStream.Write(calledAETBytes);
            byte[] callingAETBytes = Utility.GetBytesFromString(theAAssociateAC.CallingAET.PadRight(16, ' '));
            ourStream.Write(callingAETBytes);
            ourStream.Write(new byte[32]);
            WritePDATAItems(theAAssociateAC.Items);
        }

        /// <summary>
        /// Writes the header, then each presentation data value item in list order. Each item is
        /// its 4-byte big-endian length, the presentation context ID, a control byte and the
        /// payload.
        /// </summary>
        private void WritePDATATF(PDataTF thePDataTF)
        {
            try{
            ourStream.WriteByte((byte)thePDataTF.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = Utility.GetBytesFromUInt32(thePDataTF.Length, DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);

            foreach (PresentationDataValueItem pdataItem in thePDataTF.Items){
                byte[] PDataLengthBytes = Utility.GetBytesFromUInt32(pdataItem.Length, DataElementEncodings.BigEndian);
                ourStream.Write(PDataLengthBytes);
                ourStream.WriteByte(pdataItem.PresentationContextId);
                // Bit 0 marks a command and bit 1 marks the last fragment, so a data fragment that
                // is not the last keeps 0x00.
                byte messageControlBits = 0x00;
                if (pdataItem.PresentationDataValue.PresentationDataValueType == PresentationDataValueTypes.Command){
                    if(((IMessageCommand)(pdataItem.PresentationDataValue)).IsLast){
                        messageControlBits = 0x03;

                    }else{
                        messageControlBits = 0x01;

                    }
                }else{
                    // Any value that is not a command is cast to MessageData, so any other value
                    // type here throws InvalidCastException.
                    if (((MessageData)(pdataItem.PresentationDataValue)).IsLast){
                        messageControlBits = 0x02;

                    }else{
                        messageControlBits = 0x00;
                    }
                }
                ourStream.WriteByte(messageControlBits); // 0x03 = Command and Last      , 0x01 = Command and not last             0x02 = Data and Last

                switch(pdataItem.PresentationDataValue.PresentationDataValueType){
                    case PresentationDataValueTypes.Command:
                    // Commands are encoded as implicit VR little endian, the same structure
                    // MessageCommand2 uses when it computes its outer length.
                    DatasetWriter dw = new DatasetWriter(ourStream,DataElementStructures.ImplicitVR,DataElementEncodings.LittleEndian);
                    dw.WriteDataset(((IMessageCommand)pdataItem.PresentationDataValue).GetDataset());
                    break;
                    default:
                    // Data fragments are written as the raw bytes the value already holds, with no
                    // encoding step.
                    ourStream.Write(((MessageData)pdataItem.PresentationDataValue).Data);
                    break;
                }

                

            }
            }catch (Exception ex){
                throw ex;
            }
        }

        /// <summary>
        /// The release reply body is four reserved zero bytes after the common header. The request
        /// writer below has the same layout and differs only in the object it reads.
        /// </summary>
        private void WriteARELEASERP(AReleaseRP theAReleaseRP)
        {
            ourStream.WriteByte((byte)theAReleaseRP.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = new byte[4];
            lengthBytes = Utility.GetBytesFromUInt32(theAReleaseRP.Length,DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
        }

        private void WriteARELEASERQ(AReleaseRQ theAReleaseRQ)
        {
            ourStream.WriteByte((byte)theAReleaseRQ.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = new byte[4];
            lengthBytes = Utility.GetBytesFromUInt32(theAReleaseRQ.Length,DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
        }

        /// <summary>
        /// Walks the association items in list order. Each is written as its type byte, a zero
        /// reserved byte, a 2-byte big-endian length taken from the item, then its body. Items and
        /// subitems whose type has no case write nothing at all.
        /// </summary>
        private void WritePDATAItems(List<IPDUAItem> theItems){

            byte[] lengthBytes;

            foreach(IPDUAItem pduItem in theItems){
                switch(pduItem.PDUAItemType){

                    case PDUAItemTypes.APPLICATION_CONTEXT:
                    var aclAC = (ApplicationContextItem)pduItem;
                    ourStream.WriteByte((byte)pduItem.PDUAItemType);
                    ourStream.WriteByte(0x00);
                    // Item lengths are 16-bit here, unlike the 32-bit PDU length.
                    lengthBytes = Utility.GetBytesFromUInt16(aclAC.Length,DataElementEncodings.BigEndian);
                    ourStream.Write(lengthBytes);
                    ourStream.Write(Utility.GetBytesFromString(aclAC.ApplicationContextName));
                    break;
                    // Accept presentation context body: context ID, a reserved zero, the
                    // result/reason byte and another reserved zero, then only transfer-syntax
                    // subitems.
                    case PDUAItemTypes.AC_PRESENTATION_CONTEXT:
                    var aclACPC = (ACPresentationContextItem)pduItem;
                    ourStream.WriteByte((byte)pduItem.PDUAItemType);
                    ourStream.WriteByte(0x00);
                    lengthBytes = Utility.GetBytesFromUInt16(aclACPC.Length,DataElementEncodings.BigEndian);
                    ourStream.Write(lengthBytes);
                    ourStream.WriteByte(aclACPC.PresentationContextId);
                    ourStream.WriteByte(0x00);
                    ourStream.WriteByte((byte)aclACPC.ResultReasonType);
                    ourStream.WriteByte(0x00);

                    foreach(IPDUAItem subItem in aclACPC.Items){
                        switch(subItem.PDUAItemType){
                            case PDUAItemTypes.TRANSFER_SYNTAX_SUBITEM:
                            var tssItem = (TransferSyntaxSubItem)subItem;
                            ourStream.WriteByte((byte)subItem.PDUAItemType);
                            ourStream.WriteByte(0x00);
                            lengthBytes = Utility.GetBytesFromUInt16(tssItem.Length, DataElementEncodings.BigEndian);
                            ourStream.Write(lengthBytes);
                            ourStream.Write(Utility.GetBytesFromString(tssItem.TransferSyntaxName));
                            break;
                        }
                    }
                    break;

                    // Request presentation context body: context ID and three reserved zero bytes,
                    // then abstract- and transfer-syntax subitems in list order.
                    case PDUAItemTypes.RQ_PRESENTATION_CONTEXT:
                    var rqPC =(RQPresentationContextItem)pduItem;
                    ourStream.WriteByte((byte)pduItem.PDUAItemType);
                    ourStream.WriteByte(0x00);
                    lengthBytes = Utility.GetBytesFromUInt16(rqPC.Length,DataElementEncodings.BigEndian);
                    ourStream.Write(lengthBytes);
                    ourStream.WriteByte(rqPC.PresentationContextId);
                    ourStream.WriteByte(0x00);
                    ourStream.WriteByte(0x00);
                    ourStream.WriteByte(0x00);

                    foreach(IPDUAItem RQsubItem in rqPC.Items){
                        switch(RQsubItem.PDUAItemType){
                            case PDUAItemTypes.ABSTRACT_SYNTAX_SUBITEM:
                            var RQSSItem = (AbstractSyntaxSubItem) RQsubItem;
                            ourStream.WriteByte((byte)RQsubItem.PDUAItemType);
                            ourStream.WriteByte(0x00);
                            lengthBytes = Utility.GetBytesFromUInt16(RQSSItem.Length, DataElementEncodings.BigEndian);
                            ourStream.Write(lengthBytes);
                            // The name is written without padding. An AbstractSyntaxSubItem built
                            // from just a name has Length equal to its character count, so "1.2.3"
                            // goes out as length 5 followed by the string's bytes.
                            ourStream.Write(Utility.GetBytesFromString(RQSSItem.AbstractSyntaxName));
                            break;
                            case PDUAItemTypes.TRANSFER_SYNTAX_SUBITEM:
                            var RQTSItem = (TransferSyntaxSubItem)RQsubItem;
                            ourStream.WriteByte((byte)RQsubItem.PDUAItemType);
                            ourStream.WriteByte(0x00);
                            lengthBytes = Utility.GetBytesFromUInt16(RQTSItem.Length, DataElementEncodings.BigEndian);
                            ourStream.Write(lengthBytes);
                            ourStream.Write(Utility.GetBytesFromString(RQTSItem.TransferSyntaxName));
                            break;
                        }
                    }
                    break;

                    // The user information item is its header with the item's own length, then its
                    // subitems. Only maximum-length, implementation class UID and implementation
                    // version name subitems have cases.
                    case PDUAItemTypes.USER_INFORMATION:
                    var uiItems = (UserInfoItem)pduItem;
                    ourStream.WriteByte((byte)pduItem.PDUAItemType);
                    ourStream.WriteByte(0x00);
                    // The length is read through the interface, so no cast is needed to get it.
                    lengthBytes = Utility.GetBytesFromUInt16(pduItem.Length,DataElementEncodings.BigEndian);
                    ourStream.Write(lengthBytes);

                    foreach(IPDUAItem uiSubItem in uiItems.Items){
                        switch(uiSubItem.PDUAItemType){

                            case PDUAItemTypes.MAXIMUM_LENGTH_SUBITEM:
                            var uiMSItem = (MaximumLengthSubItem)uiSubItem;
                            ourStream.WriteByte((byte)uiSubItem.PDUAItemType);
                            ourStream.WriteByte(0x00);
                            lengthBytes = Utility.GetBytesFromUInt16(uiSubItem.Length,DataElementEncodings.BigEndian);
                            ourStream.Write(lengthBytes);
                            // The maximum length received follows the 2-byte subitem length as a
                            // 4-byte big-endian value.
                            byte[] maxLengthBytes = Utility.GetBytesFromUInt32(uiMSItem.MaximumLengthReceived,DataElementEncodings.BigEndian);
                            ourStream.Write(maxLengthBytes);
                            break;

                            case PDUAItemTypes.IMPLEMENTATION_CLASS_UID_SUBITEM:
                            var uiICSItem = (ImplementationClassUIDSubItem) uiSubItem;
                            ourStream.WriteByte((byte)uiSubItem.PDUAItemType);
                            ourStream.WriteByte(0x00);
                            lengthBytes = Utility.GetBytesFromUInt16(uiSubItem.Length,DataElementEncodings.BigEndian);
                            ourStream.Write(lengthBytes);
                            byte[] impClassBytes = Utility.GetBytesFromString(uiICSItem.ImplementationClassUID);
                            ourStream.Write(impClassBytes);
                            break;

                            case PDUAItemTypes.IMPLEMENTATION_VERSION_NAME_SUBITEM:
                            var uiIVNSItem = (ImplementationVersionNameSubItem) uiSubItem;
                            ourStream.WriteByte((byte)uiSubItem.PDUAItemType);
                            ourStream.WriteByte(0x00);
                            lengthBytes = Utility.GetBytesFromUInt16(uiSubItem.Length,DataElementEncodings.BigEndian);
                            ourStream.Write(lengthBytes);
                            byte[] impVersionBytes = Utility.GetBytesFromString(uiIVNSItem.ImplementationVersionName);
                            ourStream.Write(impVersionBytes);
                            break;
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The abort body is two reserved zero bytes, then source and reason at one byte each.
        /// </summary>
        private void WriteAABORTRQ(AAbortRQ theAAbortRQ)
        {
            ourStream.WriteByte((byte)theAAbortRQ.PDUType);
            ourStream.WriteByte(0x00);
            byte[] lengthBytes = new byte[4];
            lengthBytes = Utility.GetBytesFromUInt32(theAAbortRQ.Length,DataElementEncodings.BigEndian);
            ourStream.Write(lengthBytes);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte(0x00);
            ourStream.WriteByte((byte)theAAbortRQ.SourceType);
            ourStream.WriteByte((byte)theAAbortRQ.ReasonType);
        }
    }
}
