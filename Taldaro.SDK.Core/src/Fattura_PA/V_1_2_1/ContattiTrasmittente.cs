/*
 * Holds phone and email contact strings, stored as given without format checks.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class ContattiTrasmittente
    {
        #region Properties
        public string Telefono { get; set; }
        public string Email { get; set; }
        #endregion
    }
}
