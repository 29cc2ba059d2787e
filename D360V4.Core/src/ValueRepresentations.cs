namespace D360V4.Core.Data
{
    /// <summary>Defines the Data Element Encoding types.</summary>
    public enum DataElementEncodings
    {
        /// <summary>
        /// The writers and readers both use this value to pick the byte order of tags, lengths and
        /// numeric values.
        /// </summary>
        BigEndian,
        LittleEndian
    }

    /// <summary>Defines the Data Element Structure types.</summary>
    public enum DataElementStructures
    {
        /// <summary>
        /// Explicit carries a two-byte type code after each tag; implicit takes the type from the
        /// dictionary.
        /// </summary>
        ExplicitVR,
        ImplicitVR
    }
}

namespace D360V4.Core.Data.VR
{
    /// <summary>Defines the Value Representation types.</summary>
    public enum ValueRepresentations
    {
        AE,
        AS,
        AT,
        CS,
        DA,
        DS,
        DT,
        FL,
        FD,
        IS,
        LO,
        LT,
        OB,
        OD,
        OF,
        OL,
        OV,
        OW,
        PN,
        SH,
        SL,
        SQ,
        SS,
        ST,
        SV,
        TM,
        UC,
        UI,
        UL,
        UN,
        UR,
        US,
        UT,
        UV
    }
}
