using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Detail of one payment: beneficiary, method, terms and due date, amount, the receipt
    /// signer for cash payments, the bank data, early-payment discount and late-payment penalty.
    /// </summary>
    public class DettaglioPagamento
    {
        #region Properties
        public string Beneficiario { get; set; }
        public Documento.ModalitaPagamenti? ModalitaPagamento { get; set; }
        public DateTime? DataRiferimentoTerminiPagamento { get; set; }
        public int GiorniTerminiPagamento { get; set; }
        public DateTime? DataScadenzaPagamento { get; set; }
        public decimal ImportoPagamento { get; set; }
        public string CodiceUfficioPostale { get; set; }
        public string CognomeQuietanzante { get; set; }
        public string NomeQuietanzante { get; set; }
        public string CFQuietanzante { get; set; }
        public string TitoloQuietanzante { get; set; }
        public string IstitutoFinanziario { get; set; }
        public string IBAN { get; set; }
        public string ABI { get; set; }
        public string CAB { get; set; }
        public string BIC { get; set; }
        public decimal ScontoPagamentoAnticipato { get; set; }
        public DateTime? DataLimitePagamentoAnticipato { get; set; }
        /// <summary>
        /// Zero means no penalty: GetXml then writes no PenalitaPagamentiRitardati element.
        /// </summary>
        public decimal PenalitàPagamentiRitardati { get; set; }
        public DateTime? DataDecorrenzaPenale { get; set; }
        public string CodicePagamento { get; set; }
        #endregion
    }
}
