/*
 * Holds the withholding-tax data of an invoice and converts the withholding type between the Tipo
 * enum, its "RT01"–"RT06" code string and a readable description. NonRiconosciuto is the sentinel
 * for any unknown type. Parsing an unknown code yields the sentinel, while formatting the sentinel
 * yields null, so a bad code read in and written back out, such as "RT07", comes out as null
 * rather than a string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiRitenuta
    {
        /// <summary>
        /// Tipo Ritenuta
        /// </summary>
        public Tipo TipoRitenuta { get; set; }
        /// <summary>
        /// Importo ritenuta [€]
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public decimal ImportoRitenuta { get; set; }
        /// <summary>
        /// Aliquota ritenuta [%]
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public decimal AliquotaRitenuta { get; set; }
        /// <summary>
        /// Causale pagamento
        /// </summary>
        public string CausalePagamento { get; set; }

        /// <summary>
        /// Converte l'EnumTipoRitenuta in stringa
        /// </summary>
        /// <param name="theTipoRitenuta"></param>
        /// <returns></returns>
        public static string ConvertiTipoRitenuta(Tipo theTipoRitenuta)
        {
            switch (theTipoRitenuta)
            {
                case Tipo.RT01:
                    return "RT01";
                case Tipo.RT02:
                    return "RT02";
                case Tipo.RT03:
                    return "RT03";
                case Tipo.RT04:
                    return "RT04";
                case Tipo.RT05:
                    return "RT05";
                case Tipo.RT06:
                    return "RT06";
                // Reached for NonRiconosciuto and for any integer cast to Tipo outside the
                // declared members, so callers must handle a null code.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converte la Stringa in EnumTipoRitenuta
        /// </summary>
        /// <param name="theTipoRitenuta"></param>
        /// <returns></returns>
        public static Tipo ConvertiStringaTipoRitenuta(string theTipoRitenuta)
        {
            // Matching is exact and case-sensitive, so "rt01" or " RT01" is not recognised.
            switch (theTipoRitenuta)
            {
                case "RT01":
                    return Tipo.RT01;
                case "RT02":
                    return Tipo.RT02;
                case "RT03":
                    return Tipo.RT03;
                case "RT04":
                    return Tipo.RT04;
                case "RT05":
                    return Tipo.RT05;
                case "RT06":
                    return Tipo.RT06;
                // Null, empty and unknown strings all land here; a switch on a null string goes to
                // default rather than throwing.
                default:
                    return Tipo.NonRiconosciuto;
            }
        }

        /// <summary>
        /// Restituisce tutti i TipiRitenuta
        /// </summary>
        /// <returns></returns>
        public static List<Tipo> GetTipiRitenuta()
        {
            List<Tipo> listaTipiRitenuta = new List<Tipo>();
            // Enum.GetValues returns the members in ascending numeric order, so the list keeps
            // declaration order, RT01 through RT06.
            foreach (Tipo tipoRitenuta in System.Enum.GetValues(typeof(Tipo)))
            {
                listaTipiRitenuta.Add(tipoRitenuta);
            }
            // Drops the sentinel so that only the six real types are offered; with a single
            // NonRiconosciuto member, Remove takes out exactly one entry.
            listaTipiRitenuta.Remove(Tipo.NonRiconosciuto);
            return listaTipiRitenuta;
        }
            /// <summary>
            /// Restituisce la spiegazione dell'EnumTipoRitenuta
            /// </summary>
            /// <param name="theTipoRitenuta"></param>
            /// <returns></returns>
            public static string InfoTipoRitenuta(Tipo theTipoRitenuta)
        {
            switch (theTipoRitenuta)
            {
                case Tipo.RT01:
                    return "Ritenuta persone fisiche";
                case Tipo.RT02:
                    return "Ritenuta persone giuridiche";
                case Tipo.RT03:
                    return "Contributo INPS";
                case Tipo.RT04:
                    return "Contributo ENASARCO";
                case Tipo.RT05:
                    return "Contributo ENPAM";
                case Tipo.RT06:
                    return "Altro contributo previdenziale";
                // Unlike ConvertiTipoRitenuta, this returns a description text rather than null
                // for the sentinel and for out-of-range values.
                default:
                    return "Tipo Ritenuta non riconosciuto";
            }
        }
        /// <summary>
        /// Anagrafica dei tipi Ritenuta
        /// </summary>
        public enum Tipo
        {
            /// <summary>
            /// As the first member it has value 0, so it is also the default of Tipo. A
            /// DatiRitenuta whose TipoRitenuta was never set holds this value, and TipoRitenuta has
            /// no Required attribute to reject a missing value during JSON reading.
            /// </summary>
            NonRiconosciuto,
            /// <summary>
            /// Ritenuta persone fisiche
            /// </summary>
            RT01,
            /// <summary>
            /// Ritenuta persone giuridiche
            /// </summary>
            RT02,
            /// <summary>
            /// Contributo INPS
            /// </summary>
            RT03,
            /// <summary>
            /// Contributo ENASARCO
            /// </summary>
            RT04,
            /// <summary>
            /// Contributo ENPAM
            /// </summary>
            RT05,
            /// <summary>
            /// Altro contributo previdenziale
            /// </summary>
            RT06
        }
    }
}
