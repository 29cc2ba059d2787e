/*
 * Holds a document's header data and parses its currency code. ConvertiStringaDivisa accepts only
 * the exact text "EUR"; any other value, including null or "eur", throws NotImplementedException.
 * Because Divise has EUR as its only member, Divisa is EUR on a new instance even before it is
 * set.
 */
using System;
using System.Collections.Generic;


namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiGeneraliDocumento
    {
        #region Properties
        public Documento.Tipo TipoDocumento { get; set; }
        public Divise Divisa { get; set; }
        public DateTime Data { get; set; }
        public string Numero { get; set; }
        public DatiBollo DatiBollo { get; set; }
        /// <summary>
        /// Nullable, so an absent total stays null instead of reading as zero.
        /// </summary>
        public decimal? ImportoTotaleDocumento { get; set; }
        public decimal? Arrotondamento { get; set; }
        public List<string> Causali { get; set; }
        public string Art73 { get; set; }
        public DatiRitenuta DatiRitenuta { get; set; }
        public List<DatiCassaPrevidenziale> ListaDatiCassaPrevidenziale { get; set; }
        #endregion

        #region Metodi
        public static Divise ConvertiStringaDivisa(string theDivisa)
        {
            if (theDivisa == "EUR")
            {
                return Divise.EUR;
            } else
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region Enum
        public enum Divise
        {
            EUR
        }
        #endregion
    }
}
