/*
 * Pairs a DatiAnagrafici block with a Sede; both are plain references.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class CessionarioCommittente
    {
        public DatiAnagrafici DatiAnagrafici { get; set; }
        public Sede Sede { get; set; }
    }
}
