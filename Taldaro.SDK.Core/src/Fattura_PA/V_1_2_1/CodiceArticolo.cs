/*
 * Holds an article code as a pair of strings: its type and its value.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class CodiceArticolo
    {
        public string CodiceTipo { get; set; }
        public string CodiceValore { get; set; }
    }
}
