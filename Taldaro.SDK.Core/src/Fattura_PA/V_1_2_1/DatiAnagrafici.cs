/*
 * Combines an IdFiscaleIVA, a CodiceFiscale string and an Anagrafica; DatiAnagraficiCedente
 * extends it.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiAnagrafici
    {
        public IdFiscaleIVA IdFiscaleIVA { get; set; }
        public string CodiceFiscale { get; set; }
        public Anagrafica Anagrafica { get; set; }
    }
}
