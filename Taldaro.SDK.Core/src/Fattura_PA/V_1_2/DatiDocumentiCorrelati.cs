namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    /// <summary>
    /// Reference to a related document (order, linked invoice) in the 1.2 format: the same fields
    /// as in 1.2.1.
    /// </summary>
    public class DatiDocumentiCorrelati : V_1_2_1.DatiDocumentiCorrelati
    {
    }
}
