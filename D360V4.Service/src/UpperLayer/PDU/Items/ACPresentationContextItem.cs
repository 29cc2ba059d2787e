/*
 * Holds a presentation context result item: an identifier byte, a result/reason code and nested
 * sub-items. Its length is either supplied or summed from the sub-items' lengths, and Dump prints
 * the item's fields followed by each sub-item's own lines.
 */
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class ACPresentationContextItem : IPDUAItem
    {
        public enum ResultReasonTypes
        {
            ACCEPTANCE = 0,
            USER_REJECTION = 1,
            NO_REASON = 2,
            ABSTRACT_SYNTAX_NOT_SUPPORTED = 3,
            TRANSFER_SYNTAX_NOT_SUPPORTED = 4
        }
        private ushort _Length = (ushort)0;
        public PDUAItemTypes PDUAItemType
        {
            get {
                return PDUAItemTypes.AC_PRESENTATION_CONTEXT;
            }
        }
        public ushort Length
        {
            get
            {
                return _Length;
            }
        }
        private byte _PresentationContextId = 0;
        public byte PresentationContextId
        {
            get
            {
                return _PresentationContextId;
            }
        }
        private ResultReasonTypes _ResultReasonType = ResultReasonTypes.ACCEPTANCE;
        public ResultReasonTypes ResultReasonType
        {
            get
            {
                return _ResultReasonType;
            }
        }
        private List<IPDUAItem> _Items = new List<IPDUAItem>();
        public List<IPDUAItem> Items
        {
            get
            {
                return _Items;
            }
        }
        /// <summary>
        /// Keeps the given length unchecked against the sub-items; the list is held by reference,
        /// so later changes to it show in Items and Dump but not in Length.
        /// </summary>
        public ACPresentationContextItem(ushort theLenght,byte thePresentationContextId,ResultReasonTypes theResultReasonType,List<IPDUAItem> theItems)
        {
            _Length = theLenght;
            _PresentationContextId = thePresentationContextId;
            _ResultReasonType = theResultReasonType;
            _Items = theItems;
        }
        /// <summary>
        /// Sub-items must be in the list before this call, since Length is computed only once here;
        /// a null list makes ComputeLength throw.
        /// </summary>
        public ACPresentationContextItem(byte thePresentationContextId, ResultReasonTypes theResultReasonType, List<IPDUAItem> theItems)
        {
            _PresentationContextId = thePresentationContextId;
            _ResultReasonType = theResultReasonType;
            _Items = theItems;
            _Length = ComputeLength();
        }
        /// <summary>
        /// Adds 4 plus each sub-item's Length to a base of 4, so sub-items of lengths 17 and 4 give
        /// 4 + 21 + 8 = 33. In an unchecked context the ushort casts wrap totals above 65535.
        /// </summary>
        private ushort ComputeLength()
        {
            ushort lLength = 4;
            foreach (IPDUAItem lItem in _Items)
            {
                lLength = (ushort)(lLength + 4);
                lLength = (ushort)(lLength + lItem.Length);
            }
            return lLength;
        }
        public List<string> Dump()
        {
            List<string> lReturn = new List<string>();
            lReturn.Add("SubItem");
            lReturn.Add("  Item-type                    : " + PDUAItemType.ToString());
            lReturn.Add("  Item-length                  : " + _Length.ToString());
            lReturn.Add("  Presentation-context-ID      : " + _PresentationContextId.ToString());
            lReturn.Add("  Result/Reason                : " + _ResultReasonType.ToString());
            // Each sub-item appends its own, more deeply indented lines after this item's header,
            // in list order.
            foreach (IPDUAItem lItem in _Items)
            {
                lReturn.AddRange(lItem.Dump());
            }
            return lReturn;
        }
    }
}
