/*
 * Wraps a command dataset as a presentation data value. It records whether the value is the last
 * fragment and an outer length worked out once at construction. PDUWriter reads IsLast through
 * IMessageCommand to pick the control byte, and writes the dataset with implicit VR.
 */
using System;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class MessageCommand2:IPresentationDataValue,IMessageCommand
    {
        private bool ourIsLast;
        private uint ourOuterLength;
        private Dataset ourDataset = null;

        public bool IsLast { get { return ourIsLast; } }
        public uint OuterLength { get { return ourOuterLength; } }
        public PresentationDataValueTypes PresentationDataValueType
        {
            get { return PresentationDataValueTypes.Command; }
        }

        public MessageCommand2
            (bool theIsLast,
                Dataset theDataset)
        {
            ourIsLast = theIsLast;
            ourDataset = theDataset;
            ourOuterLength = ComputeOuterLength();
        }

        /// <summary>
        /// Adds one to the dataset's implicit-VR length, so a 100-byte dataset gives 101. The
        /// dataset must be non-null when the constructor runs.
        /// </summary>
        private UInt32 ComputeOuterLength()
        {
            uint theOuterLength = 0;

            theOuterLength += 1;
            theOuterLength += ourDataset.GetLength(DataElementStructures.ImplicitVR);

            return theOuterLength;
        }

        public Dataset GetDataset()
        {
            return ourDataset;
        }
    }
}
