/*
 * Wraps a data-kind presentation data value: a payload, a last-fragment flag and an outer length
 * fixed at construction as one flag byte plus the payload size.
 */
namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class MessageData : IPresentationDataValue
    {
        #region Private attributes
        private bool _IsLast;
        private uint _OuterLength;
        private byte[] _Data;
        #endregion

        #region Public Attributes
        public PresentationDataValueTypes PresentationDataValueType { get { return PresentationDataValueTypes.Data; } }
        public bool IsLast { get { return _IsLast; } }
        public uint OuterLength { get { return _OuterLength; } }
        public byte[] Data { get { return _Data; } }
        #endregion

        /// <summary>
        /// Drops only the payload; IsLast and OuterLength keep their values.
        /// </summary>
        internal void Clear()
        {
            _Data = null;
        }

        #region Require Attributes
        #endregion

        #region Constructors
        public MessageData(bool theIsLast, byte[] theData)
        {
            _IsLast = theIsLast;
            _Data = theData;

            // Must follow the assignment of _Data, which the length reads.
            _OuterLength = ComputeOuterLength();
        }
        #endregion

        #region Private functions

        private uint ComputeOuterLength()
        {
            uint Length = 0;

            Length += 1; // 1 byte for propery bit

            // A null payload throws here; for example, 10 bytes give an outer length of 11.
            Length += (uint)_Data.Length;

            return Length;
        }

        #endregion
    }
}
