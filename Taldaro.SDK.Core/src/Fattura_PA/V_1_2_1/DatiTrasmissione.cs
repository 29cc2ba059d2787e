using Newtonsoft.Json;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Transmission header. IdTrasmittente and CodiceDestinatario are Required.Always for Json.NET;
    /// FormatoTrasmissione is nullable and may be absent.
    /// </summary>
    public class DatiTrasmissione
    {
        /// <summary>
        /// Dati Identificativi del Trasmittente
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public IdTrasmittente IdTrasmittente { get; set; }
        /// <summary>
        /// Progressivo Invio
        /// </summary>
        public string ProgressivoInvio { get; set; }
        /// <summary>
        /// Codice Destinatario SDI
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string CodiceDestinatario { get; set; }
        /// <summary>
        /// Contatti del Trasmittente
        /// </summary>
        public ContattiTrasmittente ContattiTrasmittente { get; set; }
        /// <summary>
        /// Indirizzo PEC mittente per l'invio da parte del SdI della notifica di esito
        /// </summary>
        public string PECDestinatario { get; set; }
        /// <summary>
        /// Formato Trasmissione File
        /// </summary>
        public FormatiTrasmissione? FormatoTrasmissione { get; set; }

        /// <summary>
        /// Converte l'EnumFormatoTrasmissione in stringa
        /// </summary>
        /// <param name="theFormatoTrasmissione"></param>
        /// <returns></returns>
        public static string ConvertiFormatoTrasmissione(FormatiTrasmissione theFormatoTrasmissione)
        {
            // Only the two declared formats have codes; a value cast from an integer outside the
            // enum returns null.
            switch (theFormatoTrasmissione)
            {
                case FormatiTrasmissione.PubblicaAmministrazione:
                    return "FPA12";
                case FormatiTrasmissione.SoggettoPrivato:
                    return "FPR12";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converte la Stringa in EnumFormatoTrasmissione
        /// </summary>
        /// <param name="theFormatoTrasmissione"></param>
        /// <returns></returns>
        public static FormatiTrasmissione? ConvertiStringaFormatoTrasmissione(string theFormatoTrasmissione)
        {
            // Exact, case-sensitive match; "fpa12", any other format string and null all return
            // null.
            switch (theFormatoTrasmissione)
            {
                case "FPA12":
                    return FormatiTrasmissione.PubblicaAmministrazione;
                case "FPR12":
                    return FormatiTrasmissione.SoggettoPrivato;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Anagrafica dei FormatiTrasmissione
        /// </summary>
        public enum FormatiTrasmissione
        {
            /// <summary>
            /// Fattura verso Pubblica Amministrazione
            /// </summary>
            PubblicaAmministrazione,
            /// <summary>
            /// Fattura verso Soggetto Privato
            /// </summary>
            SoggettoPrivato
        }
    }
}
