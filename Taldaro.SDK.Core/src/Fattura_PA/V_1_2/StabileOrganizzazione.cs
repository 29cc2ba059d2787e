/*
 * Address record with the same six string fields as Sede, from Indirizzo to Nazione, kept as given
 * without validation or logic.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class StabileOrganizzazione
    {
        #region Properties
        public string Indirizzo { get; set; }
        public string NumeroCivico { get; set; }
        public string CAP { get; set; }
        public string Comune { get; set; }
        public string Provincia { get; set; }
        public string Nazione { get; set; }
        #endregion
    }
}
