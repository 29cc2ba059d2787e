/*
 * Address record with six string fields, from Indirizzo to Nazione, stored as given with no
 * validation or logic.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class Sede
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
