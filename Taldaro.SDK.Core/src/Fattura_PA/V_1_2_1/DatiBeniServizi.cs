/*
 * Holds two lists, line details and summary rows. Neither is created here, so both start null.
 */
using System.Collections.Generic;


namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiBeniServizi
    {
        public List<DettaglioLinee> ListaDettaglioLinee { get; set; }
        public List<DatiRiepilogo> ListaDatiRiepilogo { get; set; }
    }
}
