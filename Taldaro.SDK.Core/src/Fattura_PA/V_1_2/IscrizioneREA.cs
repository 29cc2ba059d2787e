/*
 * Holds a company's registration details and translates its two enums to and from short string
 * codes and readable Italian labels. The properties are plain data. SocioUnico and
 * StatoLiquidazione are nullable, so an absent value can be kept apart from either enum member.
 * The Converti methods turn an enum into its code, the ConvertiStringa methods turn a code back
 * into a nullable enum, and the Info methods give a display label. All of them return null rather
 * than throw on an unmatched input.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class IscrizioneREA
    {
        #region Properties
        public string Ufficio { get; set; }
        public string NumeroREA { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null instead of reading as zero.
        /// </summary>
        public decimal? CapitaleSociale { get; set; }
        public SociUnici? SocioUnico { get; set; }
        public StatiLiquidazione? StatoLiquidazione { get; set; }
        #endregion

        #region Metodi di Conversione
        /// <summary>
        /// Maps SocioUnico to "SU" and PiuSoci to "SM". Null comes back only for a value cast from
        /// an int outside the two members.
        /// </summary>
        public static string ConvertiSocioUnico(SociUnici theSocioUnico)
        {
            switch (theSocioUnico)
            {
                case SociUnici.SocioUnico:
                    return "SU";
                case SociUnici.PiuSoci:
                    return "SM";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Inverse of ConvertiSocioUnico. Matching is exact and case-sensitive, so "su", null or
        /// any other text gives null rather than an exception.
        /// </summary>
        public static SociUnici? ConvertiStringaSocioUnico(string theSocioUnico)
        {
            switch(theSocioUnico)
            {
                case "SU":
                    return SociUnici.SocioUnico;
                case "SM":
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
                    return "Socio Unico";
                case SociUnici.PiuSoci:
                    return "Più Soci";
                default:
                    return null;
            }
        }

        public static string ConvertiStatoLiquidazione(StatiLiquidazione theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case StatiLiquidazione.InLiquidazione:
                    return "LS";
                case StatiLiquidazione.NonInLiquidazione:
                    return "LN";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same exact, case-sensitive matching as ConvertiStringaSocioUnico: only "LS" and "LN" map
        /// to a member, and anything else, including null, returns null.
        /// </summary>
        public static StatiLiquidazione? ConvertiStringaStatoLiquidazione(string theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case "LS":
                    return StatiLiquidazione.InLiquidazione;
                case "LN":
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
                    return "In liquidazione";
                case StatiLiquidazione.NonInLiquidazione:
                    return "Non in liquidazione";
                default:
                    return null;
            }
        }
        #endregion

        #region Enum
        public enum SociUnici
        {
            SocioUnico,
            PiuSoci
        }

        public enum StatiLiquidazione
        {
            InLiquidazione,
            NonInLiquidazione
        }
        #endregion
    }
}
