using System.Text;

namespace D360V4.Core.Data.VR
{
    /// <summary>
    /// Maps a DICOM Specific Character Set term (0008,0005) to the .NET text encoding.
    /// </summary>
    public static class VREncoding
    {
        /// <summary>
        /// Only the first value of a multi-valued set is used; the ISO 2022 form of a term maps like
        /// its plain form ("ISO 2022 IR 100" like "ISO_IR 100"). The default repertoire
        /// "ISO_IR 6", an empty or null term and any term not listed give ASCII.
        /// </summary>
        public static Encoding GetEncoding(string theDicomCharset)
        {
            string aCharset = theDicomCharset == null ? "" : theDicomCharset.Split('\\')[0].Trim().ToUpperInvariant();

            if (aCharset.StartsWith("ISO 2022 IR "))
            {
                aCharset = "ISO_IR " + aCharset.Substring("ISO 2022 IR ".Length);
            }

            switch (aCharset)
            {
                case Conformance.SPECIFIC_CHARSET_LATIN_ALPHABET_1:
                    return Encoding.GetEncoding("iso-8859-1");
                case Conformance.SPECIFIC_CHARSET_LATIN_ALPHABET_2:
                    return Encoding.GetEncoding("iso-8859-2");
                case Conformance.SPECIFIC_CHARSET_LATIN_ALPHABET_3:
                    return Encoding.GetEncoding("iso-8859-3");
                case Conformance.SPECIFIC_CHARSET_LATIN_ALPHABET_4:
                    return Encoding.GetEncoding("iso-8859-4");
                case Conformance.SPECIFIC_CHARSET_CYRILLIC:
                    return Encoding.GetEncoding("iso-8859-5");
                case Conformance.SPECIFIC_CHARSET_ARABIC:
                    return Encoding.GetEncoding("iso-8859-6");
                case Conformance.SPECIFIC_CHARSET_GREEK:
                    return Encoding.GetEncoding("iso-8859-7");
                case Conformance.SPECIFIC_CHARSET_HEBREW:
                    return Encoding.GetEncoding("iso-8859-8");
                case Conformance.SPECIFIC_CHARSET_LATIN_ALPHABET_5:
                    return Encoding.GetEncoding("iso-8859-9");
                case Conformance.SPECIFIC_CHARSET_LATIN_ALPHABET_9:
                    return Encoding.GetEncoding("iso-8859-15");
                case Conformance.SPECIFIC_CHARSET_JAPANESE:
                    return Encoding.GetEncoding("shift_jis");
                case Conformance.SPECIFIC_CHARSET_THAI:
                    return Encoding.GetEncoding("windows-874");
                case Conformance.SPECIFIC_CHARSET_UNICODE_UTF_8:
                    return Encoding.UTF8;
                case Conformance.SPECIFIC_CHARSET_GB18030:
                    return Encoding.GetEncoding("gb18030");
                case Conformance.SPECIFIC_CHARSET_GBK:
                    return Encoding.GetEncoding(936);
                default:
                    return Encoding.ASCII;
            }
        }
    }
}
