namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    /// <summary>
    /// Name data of the 1.2 format: the same fields as in 1.2.1 (company name or first name and
    /// surname, title, EORI code).
    /// </summary>
    public class Anagrafica : V_1_2_1.Anagrafica
    {
    }
}
