/*
 * Holds a main invoice's number and date as two settable properties, with no logic.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class FatturaPrincipale
    {
        #region Properties
        public string NumeroFatturaPrincipale { get; set; }
        public DateTime DataFatturaPrincipale { get; set; }
        #endregion
    }
}
