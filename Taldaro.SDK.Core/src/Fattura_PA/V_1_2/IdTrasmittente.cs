/*
 * Same shape as IdFiscaleIVA: a country code and an identifier code, both plain strings with no
 * logic.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class IdTrasmittente
    {
        #region Properties
        public string IdPaese { get; set; }
        public string IdCodice { get; set; }
        #endregion
    }
}
