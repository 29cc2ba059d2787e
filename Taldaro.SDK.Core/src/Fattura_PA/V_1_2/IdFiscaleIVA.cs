/*
 * Holds a country code and an identifier code as two plain settable strings.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class IdFiscaleIVA
    {
        #region Properties
        public string IdPaese { get; set; }
        public string IdCodice { get; set; }
        #endregion
    }
}
