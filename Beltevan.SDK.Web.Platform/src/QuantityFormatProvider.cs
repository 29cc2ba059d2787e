namespace Beltevan.SDK.Web.Platform
{
    /// <summary>
    /// Quantity formats by the rule code a numeric field rule takes (FieldRuleNumeric), so a form
    /// can format a computed value as the bound fields of that kind are formatted.
    /// </summary>
    public class QuantityFormatProvider
    {
        /// <summary>
        /// Rule codes; the name is the code (IMP: amounts).
        /// </summary>
        public enum QuantityFormats
        {
            IMP
        }
    }
}
