/*
 * Models a company register entry and supplies two-letter code mappings for its sole-member and
 * liquidation flags. Each enum has a converter to the code, a converter from the code, and one to
 * a readable Italian label. The properties hold these values as nullable, so an absent flag can be
 * left unset. The converters are static and share no state.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per l'elemento IscrizioneREA
    /// </summary>
    public class IscrizioneREA
    {
        public string Ufficio { get; set; }
        public string NumeroREA { get; set; }
        /// <summary>
        /// Nullable, so a missing share capital stays null rather than reading as zero.
        /// </summary>
        public decimal? CapitaleSociale { get; set; }
        public SociUnici? SocioUnico { get; set; }
        public StatiLiquidazione? StatoLiquidazione { get; set; }
        public enum SociUnici
        {
            SocioUnico = 0,     // Impresa individuale con unico socio
            PiuSoci = 1         // Impresa non individuale con più soci
        }

        /// <summary>
        /// Maps SocioUnico to SU and PiuSoci to SM; any other value, such as an integer 5 cast to
        /// the enum, returns null instead of throwing.
        /// </summary>
        public static string ConvertiSocioUnico(SociUnici theSocioUnico)
        {
            switch (theSocioUnico)
            {
                case SociUnici.SocioUnico:
                    return @"SU";
                case SociUnici.PiuSoci:
                    return @"SM";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Inverse of ConvertiSocioUnico. The match is exact and case-sensitive, so "sm", null or
        /// an unknown code all return null.
        /// </summary>
        public static SociUnici? ConvertiStringaSocioUnico(string theSocioUnico)
        {
            switch (theSocioUnico)
            {
                case @"SU":
                    return SociUnici.SocioUnico;
                case @"SM":
                    return SociUnici.PiuSoci;
                default:
                    return null;
            }
        }
        public static string InfoSocioUnico(SociUnici theSocioUnico)
        {
            switch (theSocioUnico)
            {
                case SociUnici.SocioUnico:
                    return @"Socio Unico";
                case SociUnici.PiuSoci:
                    return @"Più Soci";
                default:
                    return null;
            }
        }

        public enum StatiLiquidazione
        {
            InLiquidazione = 0,         // (LS) Società in Liquidazione
            NonInLiquidazione = 1       // (LN) Società NON in liquidazione
        }

        /// <summary>
        /// Maps InLiquidazione to LS and NonInLiquidazione to LN, and returns null for any value
        /// outside the enum.
        /// </summary>
        public static string ConvertiStatoLiquidazione(StatiLiquidazione theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case StatiLiquidazione.InLiquidazione:
                    return @"LS";
                case StatiLiquidazione.NonInLiquidazione:
                    return @"LN";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Exact-match inverse: "LN" returns NonInLiquidazione, and anything else, including
        /// lowercase or null, returns null.
        /// </summary>
        public static StatiLiquidazione? ConvertiStringaStatoLiquidazione(string theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case @"LS":
                    return StatiLiquidazione.InLiquidazione;
                case @"LN":
                    return StatiLiquidazione.NonInLiquidazione;
                default:
                    return null;
            }
        }
        public static string InfoStatoLiquidazione(StatiLiquidazione theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case StatiLiquidazione.InLiquidazione:
                    return @"In liquidazione";
                case StatiLiquidazione.NonInLiquidazione:
                    return @"Non in liquidazione";
                default:
                    return null;
            }
        }

    }
}
