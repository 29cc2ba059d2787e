/*
 * Holds a BolloVirtuale string and a non-nullable ImportoBollo amount, which defaults to zero.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiBollo
    {
        public string BolloVirtuale { get; set; }
        public decimal ImportoBollo { get; set; }
    }
}
