namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    /// <summary>
    /// Detail of one payment of the 1.2 format: the same fields as in 1.2.1 (beneficiary, method,
    /// terms and due date, amount, receipt signer, bank data, early-payment discount, late-payment penalty).
    /// </summary>
    public class DettaglioPagamento : V_1_2_1.DettaglioPagamento
    {
    }
}
