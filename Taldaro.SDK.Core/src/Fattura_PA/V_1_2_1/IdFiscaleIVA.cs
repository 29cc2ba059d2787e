namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per gli elementi IdFiscaleIVA
    /// </summary>
    public class IdFiscaleIVA
    {
        /// <summary>
        /// IdPaese and IdCodice together identify the VAT subject; the class neither checks nor
        /// normalises either part.
        /// </summary>
        public string IdPaese { get; set; }
        public string IdCodice { get; set; }
    }
}
