using Newtonsoft.Json;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// One VAT summary line. AliquotaIVA, ImponibileImporto and Imposta are marked Required.Always,
    /// so Json.NET deserialization fails if any is absent; the other members may be missing and
    /// stay null.
    /// </summary>
    public class DatiRiepilogo
    {
        /// <summary>
        /// Aliquota IVA [%]
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public decimal AliquotaIVA { get; set; }
        /// <summary>
        /// Natura (prevista se l'aliquota è 0%)
        /// </summary>
        public Documento.Nature? Natura { get; set; }
        /// <summary>
        /// Spese Accessorie [€]
        /// </summary>
        public decimal? SpeseAccessorie { get; set; }
        /// <summary>
        /// Arrotondamento [€]
        /// </summary>
        public decimal? Arrotondamento { get; set; }
        /// <summary>
        /// Ammontare netto [€]
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public decimal ImponibileImporto { get; set; }
        /// <summary>
        /// Imposta (decimal) € [€]
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public decimal Imposta { get; set; }
        /// <summary>
        /// Tipo Esigibilità IVA
        /// </summary>
        public EsigibilitaIVA? TipoEsigibilitaIVA { get; set; }
        /// <summary>
        /// Riferimento Normativo (obbligatorio se l'aliquota è 0% oppure N2.2, N3.3, N3.5, N6.2, N6.6 e N6.7)
        /// </summary>
        public string RiferimentoNormativo { get; set; }

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public DatiRiepilogo()
        {
        }

        /// <summary>
        /// Converte l'EnumEsigibilitaIVA in stringa
        /// </summary>
        /// <param name="theEsigibilitaIVA"></param>
        /// <returns></returns>
        public static string ConvertiEsigibilitaIVA(EsigibilitaIVA? theEsigibilitaIVA)
        {
            // A null input skips the switch and returns null, so an unset TipoEsigibilitaIVA
            // becomes no code rather than a default.
            if (theEsigibilitaIVA.HasValue)
                switch (theEsigibilitaIVA)
                {
                    // These codes must stay in step with ConvertiStringaEsigibilitaIVA, so that
                    // converting to a code and back returns the same value.
                    case EsigibilitaIVA.IVAaEsigibilitaImmediata:
                        return "I";
                    case EsigibilitaIVA.IVAaEsigibilitaDifferita:
                        return "D";
                    case EsigibilitaIVA.ScissionePagamenti:
                        return "S";
                }
            // Reached for null and for any enum value not listed above, such as a value cast from
            // an integer outside the enum.
            return null;
        }

        /// <summary>
        /// Converte la stringa in EnumEsigibilitaIVA
        /// </summary>
        /// <param name="theEsigibilitaIVA"></param>
        /// <returns></returns>
        public static EsigibilitaIVA? ConvertiStringaEsigibilitaIVA(string theEsigibilitaIVA)
        {
            // Matching is exact and case-sensitive: "i" or " I" gives null, and so does a null
            // string.
            switch (theEsigibilitaIVA)
            {
                case "I":
                    return EsigibilitaIVA.IVAaEsigibilitaImmediata;
                case "D":
                    return EsigibilitaIVA.IVAaEsigibilitaDifferita;
                case "S":
                    return EsigibilitaIVA.ScissionePagamenti;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Restituisce la spiegazione dell'EnumEsigibilitaIVA
        /// </summary>
        /// <param name="theEsigibilitaIVA"></param>
        /// <returns></returns>
        public static string InfoEsigibilitaIVA(EsigibilitaIVA? theEsigibilitaIVA)
        {
            // Null gives a null description rather than text, so callers must handle a missing
            // result.
            if (theEsigibilitaIVA.HasValue)
                switch (theEsigibilitaIVA)
                {
                    case EsigibilitaIVA.IVAaEsigibilitaImmediata:
                        return "IVA ad esigibilità immediata";
                    case EsigibilitaIVA.IVAaEsigibilitaDifferita:
                        return "IVA ad esigibilità differita";
                    case EsigibilitaIVA.ScissionePagamenti:
                        return "Scissione dei pagamenti";
                }
            return null;
        }
        /// <summary>
        /// Anagrafica dei tipi Esigibilità IVA
        /// </summary>
        public enum EsigibilitaIVA
        {
            /// <summary>
            /// Esigibilità immediata
            /// </summary>
            IVAaEsigibilitaImmediata,
            /// <summary>
            /// Esigibilità differita
            /// </summary>
            IVAaEsigibilitaDifferita,
            /// <summary>
            /// Scissione pagamenti
            /// </summary>
            ScissionePagamenti
        }
    }
}
