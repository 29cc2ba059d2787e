/*
 * Holds phone, fax and email contact strings, stored as given with no format checks.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class ContattiCedente
    {
        #region Properties
        public string Telefono { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        #endregion
    }
}
