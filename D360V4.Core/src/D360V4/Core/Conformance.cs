/*
 * Holds shared conformance constants: the default character repertoire, a protocol version, the
 * implementation class UID and version name, and the defined-term strings for specific character
 * sets. Being const, each value is copied into calling code at compile time, so a change reaches
 * other assemblies only when they are rebuilt.
 */
namespace D360V4.Core
{
    public static class Conformance
    {
        public const string DEFAULT_CHARACTER_REPERTOIRE = "ISO_IR 6";
        public const ushort PROTOCOL_VERSION = 1;
        public const string IMPLEMENTATION_CLASS_UID = "1.3.6.1.4.1.35672.0.4.20.0";

        //don't include space in the version name!
        public const string IMPLEMENTATION_VERSION_NAME = "D360-4-30-0"; 

        /// <summary>
        /// Each defined term is kept exactly as spelled here, including the space before the
        /// number, so callers can compare against these constants instead of repeating the
        /// literals.
        /// </summary>
        public const string SPECIFIC_CHARSET_LATIN_ALPHABET_1 = "ISO_IR 100";
        public const string SPECIFIC_CHARSET_LATIN_ALPHABET_2 = "ISO_IR 101";
        public const string SPECIFIC_CHARSET_LATIN_ALPHABET_3 = "ISO_IR 109";
        public const string SPECIFIC_CHARSET_LATIN_ALPHABET_4 = "ISO_IR 110";
        public const string SPECIFIC_CHARSET_CYRILLIC = "ISO_IR 144";
        public const string SPECIFIC_CHARSET_ARABIC = "ISO_IR 127";
        public const string SPECIFIC_CHARSET_GREEK = "ISO_IR 126";
        public const string SPECIFIC_CHARSET_HEBREW = "ISO_IR 138";
        public const string SPECIFIC_CHARSET_LATIN_ALPHABET_5 = "ISO_IR 148";
        public const string SPECIFIC_CHARSET_LATIN_ALPHABET_9 = "ISO_IR 203";
        public const string SPECIFIC_CHARSET_JAPANESE = "ISO_IR 13";
        public const string SPECIFIC_CHARSET_THAI = "ISO_IR 166";
        public const string SPECIFIC_CHARSET_UNICODE_UTF_8 = "ISO_IR 192";
        
        // GB18030
        public const string SPECIFIC_CHARSET_GB18030 = "GB18030";

        // For Chinese language character set, See: http://www.iana.org/assignments/charset-reg/GBK
        public const string SPECIFIC_CHARSET_GBK = "GBK";
    }
}
