/*
 * Describes a discount or surcharge on an invoice line and converts its kind to and from the SC
 * and MG codes and a readable label. All three converters throw ArgumentOutOfRangeException for
 * any value outside the two kinds instead of returning null.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per gli elementi Dati[Beni/Servizi].DettaglioLinee.ScontoMaggiorazione
    /// </summary>
    public class ScontoMaggiorazione
    {
        public Tipi Tipo { get; set; }
        /// <summary>
        /// Percentage and amount are plain decimals, so an unset one reads as zero rather than as
        /// absent.
        /// </summary>
        public decimal Percentuale { get; set; }
        public decimal Importo { get; set; }

        public enum Tipi
        {
            Sconto = 0,
            Maggiorazione = 1
        }

        public static string ConvertiTipo(Tipi theTipo)
        {
            switch (theTipo)
            {
                case Tipi.Sconto:
                    return @"SC";
                case Tipi.Maggiorazione:
                    return @"MG";
                default:
                    throw new ArgumentOutOfRangeException(nameof(theTipo));
            }
        }
        /// <summary>
        /// Exact, case-sensitive match: "MG" gives Maggiorazione, while "mg", null or any other
        /// code throws.
        /// </summary>
        public static Tipi ConvertiStringaTipo(string theTipo)
        {
            switch (theTipo)
            {
                case @"SC":
                    return Tipi.Sconto;
                case @"MG":
                    return Tipi.Maggiorazione;
                default:
                    throw new ArgumentOutOfRangeException(nameof(theTipo));
            }
        }
        public static string InfoTipo(Tipi theTipo)
        {
            switch (theTipo)
            {
                case Tipi.Sconto:
                    return @"Sconto";
                case Tipi.Maggiorazione:
                    return @"Maggiorazione";
                default:
                    throw new ArgumentOutOfRangeException(nameof(theTipo));
            }
        }
    }
}
