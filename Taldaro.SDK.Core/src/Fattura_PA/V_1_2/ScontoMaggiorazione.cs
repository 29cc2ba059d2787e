/*
 * Holds a Sconto-or-Maggiorazione entry and converts its Tipi enum to and from the codes "SC" and
 * "MG" and to a display label. Unlike the nullable converters in IscrizioneREA, all three methods
 * throw NotImplementedException for an unmatched input, including a null string. Because Sconto is
 * the first member, a new instance's Tipo is Sconto until it is set.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class ScontoMaggiorazione
    {
        #region Properties
        public Tipi Tipo { get; set; }
        public decimal Percentuale { get; set; }
        public decimal Importo { get; set; }
        #endregion

        #region Metodi di Conversione
        public static string ConvertiTipo(Tipi theTipo)
        {
            switch (theTipo)
            {
                case Tipi.Sconto:
                    return "SC";
                case Tipi.Maggiorazione:
                    return "MG";
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "sc" throws just like an unknown code.
        /// </summary>
        public static Tipi ConvertiStringaTipo(string theTipo)
        {
            switch(theTipo)
            {
                case "SC":
                    return Tipi.Sconto;
                case "MG":
                    return Tipi.Maggiorazione;
                default:
                    throw new NotImplementedException();
            }
        }

        public static string InfoTipo(Tipi theTipo)
        {
            switch (theTipo)
            {
                case Tipi.Sconto:
                    return "Sconto";
                case Tipi.Maggiorazione:
                    return "Maggiorazione";
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion

        #region Enum
        public enum Tipi
        {
            Sconto, 
            Maggiorazione
        }
        #endregion
    }
}
