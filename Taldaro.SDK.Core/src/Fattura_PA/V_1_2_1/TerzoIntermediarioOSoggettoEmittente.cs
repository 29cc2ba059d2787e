namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per l'elemento TerzoIntermediarioOSoggettoEmittente
    /// </summary>
    public class TerzoIntermediarioOSoggettoEmittente
    {
        /// <summary>
        /// Obbligatoria
        /// </summary>
        public DatiAnagrafici DatiAnagrafici { get; set; }
    }
}
