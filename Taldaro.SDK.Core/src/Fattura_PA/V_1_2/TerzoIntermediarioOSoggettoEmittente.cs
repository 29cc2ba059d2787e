/*
 * Wraps a single DatiAnagrafici reference, with no logic of its own.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class TerzoIntermediarioOSoggettoEmittente
    {
        #region Properties
        public DatiAnagrafici DatiAnagrafici { get; set; }
        #endregion
    }
}
