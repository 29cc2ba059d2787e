/*
 * Describes one attachment: name, compression algorithm, format and description strings, alongside
 * the raw content held as a byte array.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class Allegati
    {
        public string NomeAttachment { get; set; }
        public string AlgoritmoCompressione { get; set; }
        public string FormatoAttachment { get; set; }
        public string DescrizioneAttachment { get; set; }
        public byte[] Attachment { get; set; }
    }
}
