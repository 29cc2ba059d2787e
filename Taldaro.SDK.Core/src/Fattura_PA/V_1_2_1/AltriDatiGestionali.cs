/*
 * Holds a TipoDato label plus text, number and date references. Number and date are nullable, so
 * absent values stay null.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class AltriDatiGestionali
    {
        public string TipoDato { get; set; }
        public string RiferimentoTesto { get; set; }
        public decimal? RiferimentoNumero { get; set; }
        public DateTime? RiferimentoData { get; set; }
    }
}
