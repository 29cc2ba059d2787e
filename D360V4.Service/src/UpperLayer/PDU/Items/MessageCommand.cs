/*
 * Holds the command part of a message as a set of optional fields and turns it into an encoded
 * command set and back. A command is either parsed from an incoming Dataset, with one switch case
 * per known tag, or built by one of several constructors, each of which fills a different
 * combination of fields for one request or response shape. Every constructor ends by calling
 * ComputeOuterLength, which calls GetDataset to encode all set fields and measure the result. No
 * field is assigned outside a constructor, so OuterLength is computed once and then only read
 * through the getters.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    /// <summary>
    /// This is the command part of a message. Each optional field is encoded only when it is set,
    /// and each constructor sets the combination needed for one request or response shape.
    /// </summary>
    public class MessageCommand : IPresentationDataValue
    {
        #region Enums

        #region public enum DIMSEOperationTypes

        /// <summary>
        /// Response codes are the matching request code with bit 0x8000 set.
        /// </summary>
        public enum DIMSEOperationTypes
        {
            /// <summary>
            /// These values are carried as the 16-bit value of element 0000,0100. The parsing
            /// constructor and GetDataset both cast them through ushort, and every member here fits
            /// in 16 bits. For example, C_FIND_RQ is written as 0x0020 and its response C_FIND_RSP
            /// as 0x8020.
            /// </summary>
            C_STORE_RQ = 0x0001,
            C_STORE_RSP = 0x8001,
            C_GET_RQ = 0x0010,
            C_GET_RSP = 0x8010,
            C_FIND_RQ = 0x0020,
            C_FIND_RSP = 0x8020,
            C_MOVE_RQ = 0x0021,
            C_MOVE_RSP = 0x8021,
            C_ECHO_RQ = 0x0030,
            C_ECHO_RSP = 0x8030,
            N_EVENT_REPORT_RQ = 0x0100,
            N_EVENT_REPORT_RSP = 0x8100,
            N_GET_RQ = 0x0110,
            N_GET_RSP = 0x8110,
            N_SET_RQ = 0x0120,
            N_SET_RSP = 0x8120,
            N_ACTION_RQ = 0x0130,
            N_ACTION_RSP = 0x8130,
            N_CREATE_RQ = 0x0140,
            N_CREATE_RSP = 0x8140,
            N_DELETE_RQ = 0x0150,
            N_DELETE_RSP = 0x8150,
            /// <summary>
            /// This is the only request code listed here with no matching response member.
            /// </summary>
            C_CANCEL_RQ = 0x0FFF
        }

        #endregion

        #region public enum PriorityTypes

        /// <summary>
        /// The numeric values do not follow the order of the names: MEDIUM is 0, HIGH is 1 and LOW
        /// is 2.
        /// </summary>
        public enum PriorityTypes
        {
            /// <summary>
            /// These values are written as a 2-byte US value in element 0000,0700. Parsing casts
            /// the raw number, so a priority outside these three is stored unchanged.
            /// </summary>
            LOW = 0x0002,
            MEDIUM = 0x0000,
            HIGH = 0x0001
        }
        #endregion

        #endregion

        #region Private attributes
        /// <summary>
        /// This flag is kept with the command but is never written into the command set. GetDataset
        /// does not read it.
        /// </summary>
        private bool _IsLast;
        /// <summary>
        /// This is cached at the end of each constructor. It is not recomputed later, even if the
        /// contents of an array field are changed through its getter.
        /// </summary>
        private uint _OuterLength;
        /// <summary>
        /// A null string field means its element is left out of GetDataset. Only null is tested, so
        /// an empty string still adds an element.
        /// </summary>
        private string _AffectedSOPClassUID;
        private string _RequestedSOPClassUID;
        /// <summary>
        /// A nullable field without a value means its element is left out of GetDataset.
        /// </summary>
        private DIMSEOperationTypes? _CommandField;
        private ushort? _MessageID;
        private ushort? _MessageIDBeingRespondedTo;
        private string _MoveDestination;
        private PriorityTypes? _Priority;
        /// <summary>
        /// This has three states. Null omits element 0000,0800, true encodes 0x0000 and false
        /// encodes 0x0101.
        /// </summary>
        private bool? _DatasetIsPresent;
        private ushort? _Status;
        /// <summary>
        /// This holds the caller's array by reference in the constructors that take one. Null
        /// leaves the element out.
        /// </summary>
        private DataElementTag[] _OffendingElement;
        private string _ErrorComment;
        /// <summary>
        /// Only the parsing constructor assigns this field, so only parsed commands carry it back
        /// into GetDataset.
        /// </summary>
        private ushort? _ErrorID;
        private string _AffectedSOPInstanceUID;
        private string _RequestedSOPInstanceUID;
        /// <summary>
        /// Like ErrorID, this is filled only when parsing element 0000,1002.
        /// </summary>
        private ushort? _EventTypeID;
        private ushort? _ActionTypeID;
        private ushort? _NumberOfRemainingSubOperations;
        private ushort? _NumberOfCompletedSubOperations;
        private ushort? _NumberOfFailedSubOperations;
        private ushort? _NumberOfWarningSubOperations;
        private string _MoveOriginatorAET;
        private ushort? _MoveOriginatorMessageID;
        private D360V4.Core.Data.DataElementTag[] _AttributeIdentifierList;
        #endregion

        #region Public Attributes
        /// <summary>
        /// The type is fixed to Command whatever fields are set.
        /// </summary>
        public PresentationDataValueTypes PresentationDataValueType { get { return PresentationDataValueTypes.Command; } }
        public bool IsLast { get { return _IsLast; } }
        /// <summary>
        /// This equals one header byte plus the encoded length of the whole command set, group
        /// length element included.
        /// </summary>
        public uint OuterLength { get { return _OuterLength; } }
        public string AffectedSOPClassUID { get { return _AffectedSOPClassUID; } }
        public string RequestedSOPClassUID { get { return _RequestedSOPClassUID; } }
        /// <summary>
        /// These getters return the raw fields. GetDataset reads them instead of the fields, so
        /// both paths see the same values.
        /// </summary>
        public DIMSEOperationTypes? CommandField { get { return _CommandField; } }
        public ushort? MessageID { get { return _MessageID; } }
        public ushort? MessageIDBeingRespondedTo { get { return _MessageIDBeingRespondedTo; } }
        public string MoveDestination { get { return _MoveDestination; } }
        public PriorityTypes? Priority { get { return _Priority; } }
        public bool? DatasetIsPresent { get { return _DatasetIsPresent; } }
        public ushort? Status { get { return _Status; } }
        public DataElementTag[] OffendingElement { get { return _OffendingElement; } }
        public string ErrorComment { get { return _ErrorComment; } }
        public ushort? ErrorID { get { return _ErrorID; } }
        public string AffectedSOPInstanceUID { get { return _AffectedSOPInstanceUID; } }
        public string RequestedSOPInstanceUID { get { return _RequestedSOPInstanceUID; } }
        public ushort? EventTypeID { get { return _EventTypeID; } }
        public ushort? ActionTypeID { get { return _ActionTypeID; } }
        public ushort? NumberOfRemainingSubOperations { get { return _NumberOfRemainingSubOperations; } }
        public ushort? NumberOfCompletedSubOperations { get { return _NumberOfCompletedSubOperations; } }
        public ushort? NumberOfFailedSubOperations { get { return _NumberOfFailedSubOperations; } }
        public ushort? NumberOfWarningSubOperations { get { return _NumberOfWarningSubOperations; } }
        public string MoveOriginatorAET { get { return _MoveOriginatorAET;} }
        public ushort? MoveOriginatorMessageID { get { return _MoveOriginatorMessageID;} }
        public D360V4.Core.Data.DataElementTag[] AttributeIdentifierList { get { return _AttributeIdentifierList; } }
        #endregion

        #region Require Attributes
        #endregion

        #region Constructors

        /// <summary>
        /// Tags are matched by comparing the string form of Element.Tag with the literals below.
        /// Matching therefore depends on that form having the same "gggg,eeee" shape that
        /// GetDataset passes to DataElementTag. An empty DataElements collection leaves every field
        /// unset, so GetDataset then writes only the group length element.
        /// </summary>
        public MessageCommand(bool theIsLast, Dataset theCommandSet)
        {
            _IsLast = theIsLast;

            // Elements are taken in the order the set holds them. Each known tag sets a single
            // field, and a repeated tag overwrites the earlier value.
            foreach (DataElement Element in theCommandSet.DataElements)
            {
                switch (Element.Tag.ToString())
                {
                    // The incoming group length is ignored. OuterLength is always rebuilt from the
                    // parsed fields at the end of the constructor.
                    case "0000,0000":
                        break;
                    case "0000,0002":
                        // Calling ToString on a null Value throws NullReferenceException. The same
                        // applies to the other string cases.
                        _AffectedSOPClassUID = Element.Value.ToString();
                        break;
                    case "0000,0003":
                        _RequestedSOPClassUID = Element.Value.ToString();
                        break;
                    case "0000,0100":
                        // These casts unbox to ushort and throw if the element's value holds any
                        // other boxed type. A command code outside the enum is still stored, with
                        // no range check.
                        _CommandField = (DIMSEOperationTypes)((ushort)Element.Value);
                        break;
                    case "0000,0110":
                        // A message ID of 0 is kept as a set value, because HasValue and not the
                        // number decides whether it is encoded.
                        _MessageID = (ushort)Element.Value;
                        break;
                    case "0000,0120":
                        _MessageIDBeingRespondedTo = (ushort)Element.Value;
                        break;
                    case "0000,0600":
                        // Element 0000,0600 fills MoveDestination here. Among the builder
                        // overloads, only the one that takes theMoveDestination sets it.
                        _MoveDestination = Element.Value.ToString();
                        break;
                    case "0000,0700":
                        // Element 0000,0700 for priority is cast the same way as the command
                        // field. For example, a raw 2 becomes PriorityTypes.LOW.
                        _Priority = (PriorityTypes)((ushort)Element.Value);
                        break;
                    case "0000,0800":
                        // Reading inverts the on-wire flag: 0x0101 means no dataset follows, and
                        // any other value, not only 0x0000, is taken as a dataset being present.
                        _DatasetIsPresent = !((ushort)Element.Value == 0x0101);
                        break;
                    case "0000,0900":
                        // The status is kept as the raw 16-bit number, with no mapping to named
                        // outcomes.
                        _Status = (ushort)Element.Value;
                        break;
                    case "0000,0901":
                        // An AT element may arrive as one tag or as an array. A single tag is
                        // wrapped so callers always see an array.
                        if (Element.Value is D360V4.Core.Data.DataElementTag[])
                            _OffendingElement = (D360V4.Core.Data.DataElementTag[])Element.Value;
                        else
                            _OffendingElement = new D360V4.Core.Data.DataElementTag[] { (D360V4.Core.Data.DataElementTag)Element.Value };
                        break;
                    case "0000,0902":
                        _ErrorComment = Element.Value.ToString();
                        break;
                    case "0000,0903":
                        // This is the only place ErrorID gets a value.
                        _ErrorID = (ushort)Element.Value;
                        break;
                    case "0000,1000":
                        _AffectedSOPInstanceUID = Element.Value.ToString();
                        break;
                    case "0000,1001":
                        _RequestedSOPInstanceUID = Element.Value.ToString();
                        break;
                    case "0000,1002":
                        _EventTypeID = (ushort)Element.Value;
                        break;
                    case "0000,1005":
                        // This uses the same single-or-array normalisation as OffendingElement.
                        if (Element.Value is D360V4.Core.Data.DataElementTag[])
                            _AttributeIdentifierList = (D360V4.Core.Data.DataElementTag[])Element.Value;
                        else
                            _AttributeIdentifierList = new D360V4.Core.Data.DataElementTag[] { (D360V4.Core.Data.DataElementTag)Element.Value };
                        break;
                    case "0000,1008":
                        _ActionTypeID = (ushort)Element.Value;
                        break;
                    case "0000,1020":
                        // The four sub-operation counters are read independently, so a command may
                        // carry any subset of them.
                        _NumberOfRemainingSubOperations = (ushort)Element.Value;
                        break;
                    case "0000,1021":
                        _NumberOfCompletedSubOperations = (ushort)Element.Value;
                        break;
                    case "0000,1022":
                        _NumberOfFailedSubOperations = (ushort)Element.Value;
                        break;
                    case "0000,1023":
                        _NumberOfWarningSubOperations = (ushort)Element.Value;
                        break;
                    case "0000,1030":
                        // Elements 0000,1030 and 0000,1031 also fill the move-originator fields
                        // here, besides the builder overload that takes them.
                        _MoveOriginatorAET = Element.Value.ToString();
                        break;
                    case "0000,1031":
                        _MoveOriginatorMessageID = (ushort)Element.Value;
                        break;
                    default:
                        // Any tag not listed here aborts parsing rather than being skipped. The
                        // exception type depends only on whether a dataset-present element was
                        // seen earlier in the loop, so it can change with element order.
                        if (DatasetIsPresent.HasValue == true && DatasetIsPresent.Value == true)
                            throw new System.NotImplementedException();
                        else
                            throw new System.InvalidOperationException();
                }
            }

            // This must run after every field is set, because it serialises the whole command to
            // measure it.
            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// The move-originator fields are set only through this overload. A null
        /// MoveOriginatorMessageID leaves that element out.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, DIMSEOperationTypes theCommandField, PriorityTypes thePriority, string theMoveOriginatoreAET, ushort? theMoveOriginatorMessageID, bool theDatasetIsPresent)
        {
            // The caller's strings are stored as given. A null theMoveOriginatoreAET omits element
            // 0000,1030, in the same way a null theMoveOriginatorMessageID omits 0000,1031.
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _AffectedSOPInstanceUID = theAffectedSOPInstanceUID;
            _CommandField = theCommandField;
            _Priority = thePriority;
            _MessageID = theMessageID;
            _MoveOriginatorAET = theMoveOriginatoreAET;
            _MoveOriginatorMessageID = theMoveOriginatorMessageID;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;

            // This is the last step because the length is measured from every field assigned
            // above. Calling it earlier would leave elements out of the count.
            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// This is a request shape with a priority but no SOP instance UID and no move destination.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, PriorityTypes thePriority, bool theDatasetIsPresent)
        {
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _Priority = thePriority;
            _MessageID = theMessageID;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// This shape is the only builder that sets MoveDestination. It encodes it as element
        /// 0000,0600 with an AE value.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, PriorityTypes thePriority, string theMoveDestination, bool theDatasetIsPresent)
        {
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _Priority = thePriority;
            _MoveDestination = theMoveDestination;
            _MessageID = theMessageID;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// No priority is set, so element 0000,0700 is left out of the encoded set.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, bool theDatasetIsPresent)
        {
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _MessageID = theMessageID;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// Response shapes store theMessageIDBeingRespondedTo in element 0000,0120 and leave
        /// MessageID unset, so element 0000,0110 is not written.
        /// </summary>
        public MessageCommand(bool theIsLast, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, ushort theMessageIDBeingRespondedTo, bool theDatasetIsPresent, ushort theStatus)
        {
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _MessageIDBeingRespondedTo = theMessageIDBeingRespondedTo;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;
            _Status = theStatus;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// theOffendingElement is kept by reference. A null array omits element 0000,0901, while an
        /// empty array still writes it with zero length.
        /// </summary>
        public MessageCommand(bool theIsLast, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, ushort theMessageIDBeingRespondedTo, bool theDatasetIsPresent, ushort theStatus, string theErrorComment, D360V4.Core.Data.DataElementTag[] theOffendingElement)
        {
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _MessageIDBeingRespondedTo = theMessageIDBeingRespondedTo;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;
            _Status = theStatus;
            _ErrorComment = theErrorComment;
            _OffendingElement = theOffendingElement;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// All four counters are always set here, so all four elements 0000,1020 to 0000,1023 are
        /// written, even when a count is 0. The parameter theNumberOfCompleteSubOperations fills
        /// the Completed field.
        /// </summary>
        public MessageCommand(bool theIsLast, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, ushort theMessageIDBeingRespondedTo, bool theDatasetIsPresent, ushort theStatus, ushort theNumberOfRemainingSubOperations, ushort theNumberOfCompleteSubOperations, ushort theNumberOfFailedSubOperations, ushort theNumberOfWarningSubOperations)
        {
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _MessageIDBeingRespondedTo = theMessageIDBeingRespondedTo;
            _DatasetIsPresent = theDatasetIsPresent;
            _Status = theStatus;
            _IsLast = theIsLast;
            _NumberOfRemainingSubOperations = theNumberOfRemainingSubOperations;
            _NumberOfCompletedSubOperations = theNumberOfCompleteSubOperations;
            _NumberOfFailedSubOperations = theNumberOfFailedSubOperations;
            _NumberOfWarningSubOperations = theNumberOfWarningSubOperations;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// This overload always marks that no dataset follows.
        /// </summary>
        public MessageCommand(bool theIsLast, string theAffectedSOPClassUID, DIMSEOperationTypes theCommandField, ushort theMessageIDBeingRespondedTo, string theAffectedSOPInstanceUID, ushort theStatus)
        {
            // A null theAffectedSOPInstanceUID omits element 0000,1000, but the dataset flag is
            // still written as 0x0101.
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _CommandField = theCommandField;
            _MessageIDBeingRespondedTo = theMessageIDBeingRespondedTo;
            _DatasetIsPresent = false;
            _Status = theStatus;
            _IsLast = theIsLast;
            _AffectedSOPInstanceUID = theAffectedSOPInstanceUID;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// No dataset follows, and Priority is never set here.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, D360V4.Core.Data.DataElementTag[] theAttributeIdentifierList, DIMSEOperationTypes theCommandField)
        {
            // theAttributeIdentifierList is kept by reference and packed four bytes per tag in
            // GetDataset. A null list omits element 0000,1005.
            _MessageID = theMessageID;
            _RequestedSOPClassUID = theRequestedSOPClassUID;
            _RequestedSOPInstanceUID = theRequestedSOPInstanceUID;
            _CommandField = theCommandField;
            _AttributeIdentifierList = theAttributeIdentifierList;
            _DatasetIsPresent = false;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// The order of parameters differs from the other overloads: the dataset flag comes before
        /// theCommandField.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, bool theDatasetIsPresent, DIMSEOperationTypes theCommandField)
        {
            _MessageID = theMessageID;
            _AffectedSOPClassUID = theAffectedSOPClassUID;
            _AffectedSOPInstanceUID = theAffectedSOPInstanceUID;
            _CommandField = theCommandField;
            _DatasetIsPresent = theDatasetIsPresent;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// This overload always marks that a dataset follows.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, DIMSEOperationTypes theCommandField)
        {
            // This differs from the previous overload only in forcing DatasetIsPresent to true. As
            // a result, element 0000,0800 is encoded as 0x0000.
            _MessageID = theMessageID;
            _RequestedSOPClassUID = theRequestedSOPClassUID;
            _RequestedSOPInstanceUID = theRequestedSOPInstanceUID;
            _CommandField = theCommandField;
            _DatasetIsPresent = true;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// The parameter theDatasetIdPresent fills DatasetIsPresent. theActionTypeID is written as
        /// element 0000,1008.
        /// </summary>
        public MessageCommand(bool theIsLast, ushort theMessageID, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, ushort theActionTypeID, bool theDatasetIdPresent, DIMSEOperationTypes theCommandField)
        {
            _MessageID = theMessageID;
            _RequestedSOPClassUID = theRequestedSOPClassUID;
            _RequestedSOPInstanceUID = theRequestedSOPInstanceUID;
            _CommandField = theCommandField;
            _ActionTypeID = theActionTypeID;
            _DatasetIsPresent = theDatasetIdPresent;
            _IsLast = theIsLast;

            _OuterLength = ComputeOuterLength();
        }

        #endregion

        #region Private functions

        /// <summary>
        /// The result is one byte for the header that carries the last-fragment and command/data
        /// bits, plus the full encoded command set. GetDataset already includes the group length
        /// element, so that element counts toward this total.
        /// </summary>
        private uint ComputeOuterLength()
        {
            // For example, if GetLength reports 100 bytes for the set returned by GetDataset,
            // group length element included, the result is 101.
            uint Length = 0;

            Length += 1; // 1 byte for propery bit

            // Each call builds and encodes a new set, so this costs a full encoding of the
            // command. It runs once per constructor.
            Length += GetDataset().GetLength(DataElementStructures.ImplicitVR);

            return Length;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// This builds a fresh element set on each call, so every call re-encodes all fields. Null
        /// or empty-valued fields are left out, and elements are added in ascending tag order.
        /// </summary>
        public Dataset GetDataset()
        {
            // A new set is made on every call, so a caller may change the returned Dataset without
            // affecting this command.
            D360V4.Core.Data.Dataset Dataset = new Dataset();

            // UID strings are converted to bytes by Utility.GetBytesFromString. Any padding or
            // termination is left to that helper.
            if (AffectedSOPClassUID != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0002"), D360V4.Core.Data.VR.ValueRepresentations.UI, D360V4.Core.Data.Utility.GetBytesFromString(AffectedSOPClassUID)));
            if (RequestedSOPClassUID != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0003"), D360V4.Core.Data.VR.ValueRepresentations.UI, D360V4.Core.Data.Utility.GetBytesFromString(RequestedSOPClassUID)));
            // The enum is cast to ushort so BitConverter yields exactly 2 bytes, in machine byte
            // order. For example, C_ECHO_RQ 0x0030 gives the bytes 0x30, 0x00 on a little-endian
            // machine.
            if (CommandField.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0100"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes((ushort)CommandField.Value)));
            if (MessageID.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0110"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(MessageID.Value)));
            if (MessageIDBeingRespondedTo.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0120"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(MessageIDBeingRespondedTo.Value)));
            // MoveDestination uses the AE representation, whereas the UIDs above use UI.
            if (MoveDestination != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0600"), D360V4.Core.Data.VR.ValueRepresentations.AE, D360V4.Core.Data.Utility.GetBytesFromString(MoveDestination)));
            if (Priority.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0700"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes((ushort)Priority.Value)));
            // This mapping is the reverse of the parsing constructor. true writes 0x0000 and false
            // writes 0x0101, and parsing reads 0x0101 back as false and 0x0000 as true, so a round
            // trip keeps the flag.
            if (DatasetIsPresent.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0800"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(DatasetIsPresent.Value == true ? (ushort)0x0000 : (ushort)0x0101)));
            // Status 0 is still written, because only HasValue is checked.
            if (Status.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0900"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(Status.Value)));
            if (OffendingElement != null)
            {
                // Each tag takes 4 bytes: the group then the element, each a 2-byte value in
                // BitConverter's machine byte order. For example, 3 tags give 12 bytes. An empty
                // array still emits an element with zero length.
                byte[] Data = new byte[OffendingElement.Length * 4];
                // For example, a tag with group 0x0010 and element 0x0020 becomes the bytes 10 00
                // 20 00 on a little-endian machine.
                for (int i = 0; i < OffendingElement.Length; i++)
                {
                    D360V4.Core.Data.DataElementTag Tag = OffendingElement[i];
                    // GetBytes is called once per byte taken, and each call returns a new 2-byte
                    // array from which a single index is read.
                    Data[(i * 4) + 0] = System.BitConverter.GetBytes(Tag.GroupNumber)[0];
                    Data[(i * 4) + 1] = System.BitConverter.GetBytes(Tag.GroupNumber)[1];
                    Data[(i * 4) + 2] = System.BitConverter.GetBytes(Tag.ElementNumber)[0];
                    Data[(i * 4) + 3] = System.BitConverter.GetBytes(Tag.ElementNumber)[1];
                }
                // The element is added after the loop, so its length is always four times the
                // number of tags.
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0901"), D360V4.Core.Data.VR.ValueRepresentations.AT, Data));
            }
            if (ErrorComment != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0902"), D360V4.Core.Data.VR.ValueRepresentations.LO, D360V4.Core.Data.Utility.GetBytesFromString(ErrorComment)));
            // ErrorID is written only for parsed commands, since no builder overload assigns it.
            if (ErrorID.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0903"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(ErrorID.Value)));
            if (AffectedSOPInstanceUID != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1000"), D360V4.Core.Data.VR.ValueRepresentations.UI, D360V4.Core.Data.Utility.GetBytesFromString(AffectedSOPInstanceUID)));
            if (RequestedSOPInstanceUID != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1001"), D360V4.Core.Data.VR.ValueRepresentations.UI, D360V4.Core.Data.Utility.GetBytesFromString(RequestedSOPInstanceUID)));
            if (EventTypeID.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1002"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(EventTypeID.Value)));
            // This packs AttributeIdentifierList the same way as OffendingElement, four bytes per
            // tag.
            if (AttributeIdentifierList != null)
            {
                // This uses the same 4-bytes-per-tag packing as OffendingElement.
                byte[] D = new byte[AttributeIdentifierList.Length * 4];
                for (int i = 0; i < AttributeIdentifierList.Length; i++)
                {
                    D360V4.Core.Data.DataElementTag T = AttributeIdentifierList[i];
                    D[(i * 4) + 0] = System.BitConverter.GetBytes(T.GroupNumber)[0];
                    D[(i * 4) + 1] = System.BitConverter.GetBytes(T.GroupNumber)[1];
                    D[(i * 4) + 2] = System.BitConverter.GetBytes(T.ElementNumber)[0];
                    D[(i * 4) + 3] = System.BitConverter.GetBytes(T.ElementNumber)[1];
                }
                // The AT element for the list sits between EventTypeID and ActionTypeID, in
                // keeping with ascending tag order.
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1005"), D360V4.Core.Data.VR.ValueRepresentations.AT, D));
            }
            if (ActionTypeID.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1008"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(ActionTypeID.Value)));
            // The four counters are checked one by one, so a partly filled set writes only the
            // counters that have values.
            if (NumberOfRemainingSubOperations.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1020"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(NumberOfRemainingSubOperations.Value)));
            if (NumberOfCompletedSubOperations.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1021"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(NumberOfCompletedSubOperations.Value)));
            if (NumberOfFailedSubOperations.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1022"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(NumberOfFailedSubOperations.Value)));
            if (NumberOfWarningSubOperations.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1023"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(NumberOfWarningSubOperations.Value)));
            // The originator AE title uses the AE representation, like MoveDestination.
            if (MoveOriginatorAET != null)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1030"), D360V4.Core.Data.VR.ValueRepresentations.AE, D360V4.Core.Data.Utility.GetBytesFromString(MoveOriginatorAET)));
            if (MoveOriginatorMessageID.HasValue)
                Dataset.DataElements.Add(new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,1031"), D360V4.Core.Data.VR.ValueRepresentations.US, System.BitConverter.GetBytes(MoveOriginatorMessageID.Value)));

            // The group length element goes in last but is inserted at index 0. Its value is the
            // byte length of every other element already added, so it can only be computed once
            // they are all present. It is itself excluded from that count.
            Dataset.DataElements.Insert(0, new D360V4.Core.Data.DataElement(new D360V4.Core.Data.DataElementTag("0000,0000"), D360V4.Core.Data.VR.ValueRepresentations.UL, System.BitConverter.GetBytes(Dataset.GetLength(DataElementStructures.ImplicitVR))));

            // The returned set starts with group length 0000,0000, followed by the other elements
            // in the fixed order of the checks above. No sorting takes place, so a new element
            // must be placed in tag order by hand.
            return Dataset;
        }
        #endregion

    }
}
