namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per l'elemento StabileOrganizzazione
    /// </summary>
    public class StabileOrganizzazione
    {
        /// <summary>
        /// Same fields as Sede; kept separate so the two elements stay distinct types.
        /// </summary>
        public string Indirizzo { get; set; }
        public string NumeroCivico { get; set; }
        public string CAP { get; set; }
        public string Comune { get; set; }
        public string Provincia { get; set; }
        public string Nazione { get; set; }
    }
}
