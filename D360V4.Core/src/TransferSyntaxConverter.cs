namespace D360V4.Core.Data
{
    /// <summary>
    /// Gives the element structure and byte order a transfer syntax UID stands for.
    /// </summary>
    public static class TransferSyntaxConverter
    {
        /// <summary>
        /// Implicit VR for the implicit little endian syntax (1.2.840.10008.1.2); every other
        /// syntax, compressed ones included, uses explicit VR. A trailing pad (NUL or space) is ignored.
        /// </summary>
        public static DataElementStructures GetDataElementStructure(string theTransferSyntaxUID)
        {
            if (theTransferSyntaxUID.TrimEnd('\0', ' ') == DICOM.IMPLICIT_LITTLE_ENDIAN_TRANSFER_SYNTAX)
            {
                return DataElementStructures.ImplicitVR;
            }

            return DataElementStructures.ExplicitVR;
        }

        /// <summary>
        /// Big endian for the explicit big endian syntax (1.2.840.10008.1.2.2); every other
        /// syntax is little endian.
        /// </summary>
        public static DataElementEncodings GetDataElementEncoding(string theTransferSyntaxUID)
        {
            if (theTransferSyntaxUID.TrimEnd('\0', ' ') == DICOM.EXPLICIT_BIG_ENDIAN_TRANSFER_SYNTAX)
            {
                return DataElementEncodings.BigEndian;
            }

            return DataElementEncodings.LittleEndian;
        }
    }
}
