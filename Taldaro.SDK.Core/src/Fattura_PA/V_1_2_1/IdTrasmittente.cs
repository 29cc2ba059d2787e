namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per l'elemento IdTrasmittente
    /// </summary>
    public class IdTrasmittente
    {
        /// <summary>
        /// Same shape as IdFiscaleIVA but kept as its own type, so the two cannot be swapped by
        /// mistake at compile time.
        /// </summary>
        public string IdPaese { get; set; }
        public string IdCodice { get; set; }
    }
}
