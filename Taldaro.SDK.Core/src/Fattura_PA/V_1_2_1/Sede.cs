namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per l'elemento Sede
    /// </summary>
    public class Sede
    {
        /// <summary>
        /// Plain holder with no validation; Sede and StabileOrganizzazione share this layout but
        /// are separate types.
        /// </summary>
        public string Indirizzo { get; set; }
        public string NumeroCivico { get; set; }
        public string CAP { get; set; }
        public string Comune { get; set; }
        public string Provincia { get; set; }
        public string Nazione { get; set; }
    }
}
