/*
 * Groups the DatiAnagraficiCedente, Sede, StabileOrganizzazione, IscrizioneREA and ContattiCedente
 * blocks plus a RiferimentoAmministrazione string, holding references only with no checks.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class CedentePrestatore
    {
        public DatiAnagraficiCedente DatiAnagraficiCedente { get; set; }
        public Sede Sede { get; set; }
        public StabileOrganizzazione StabileOrganizzazione { get; set; }
        public IscrizioneREA IscrizioneREA { get; set; }
        public ContattiCedente ContattiCedente { get; set; }
        public string RiferimentoAmministrazione { get; set; }
    }
}
