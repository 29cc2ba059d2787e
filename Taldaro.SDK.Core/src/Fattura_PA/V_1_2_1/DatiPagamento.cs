/*
 * Holds a payment condition with its detail and converts CondizioniPagamento to and from the codes
 * "TP01", "TP02" and "TP03" and to a readable label. The three members map in declaration order:
 * PagamentoRate to "TP01", PagamentoCompleto to "TP02" and Anticipo to "TP03". Every converter
 * throws NotImplementedException on unmatched input, so an unknown or null code stops parsing
 * instead of yielding a default.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiPagamento
    {
        #region Properties
        /// <summary>
        /// PagamentoRate is the first member, so a new instance holds it until a value is assigned.
        /// </summary>
        public CondizioniPagamento CondizionePagamento { get; set; }
        public DettaglioPagamento DettagliPagamento { get; set; }
        #endregion

        #region Metodi
        public static string ConvertiCondizioniPagamento(CondizioniPagamento theCondizionePagamento)
        {
            switch (theCondizionePagamento)
            {
                case CondizioniPagamento.PagamentoRate:
                    return "TP01";
                case CondizioniPagamento.PagamentoCompleto:
                    return "TP02";
                case CondizioniPagamento.Anticipo:
                    return "TP03";
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match: "tp01" throws just like an unknown code, unlike
        /// ConvertiStringaTipoCassa, which falls back to a member.
        /// </summary>
        public static CondizioniPagamento ConvertiStringaCondizioniPagamento(string theCondizionePagamento)
        {
            switch (theCondizionePagamento)
            {
                case "TP01":
                    return CondizioniPagamento.PagamentoRate;
                case "TP02":
                    return CondizioniPagamento.PagamentoCompleto;
                case "TP03":
                    return CondizioniPagamento.Anticipo;
                default:
                    throw new NotImplementedException();
            }
        }

        public static string InfoCondizioniPagamento(CondizioniPagamento theCondizionePagamento)
        {
            switch (theCondizionePagamento)
            {
                case CondizioniPagamento.PagamentoRate:
                    return "Pagamento a rate";
                case CondizioniPagamento.PagamentoCompleto:
                    return "Pagamento completo";
                case CondizioniPagamento.Anticipo:
                    return "Anticipo";
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion

        #region Enum
        public enum CondizioniPagamento
        {
            PagamentoRate,
            PagamentoCompleto,
            Anticipo
        }
        #endregion
    }
}
