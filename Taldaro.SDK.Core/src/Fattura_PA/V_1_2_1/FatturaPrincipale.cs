using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per l'elemento DatiGenerali.FatturaPrincipale
    /// </summary>
    public class FatturaPrincipale
    {
        /// <summary>
        /// Both fields are plain, unvalidated values; a default-constructed instance has a null
        /// number and DateTime.MinValue as its date.
        /// </summary>
        public string NumeroFatturaPrincipale { get; set; }
        public DateTime DataFatturaPrincipale { get; set; }
    }
}
