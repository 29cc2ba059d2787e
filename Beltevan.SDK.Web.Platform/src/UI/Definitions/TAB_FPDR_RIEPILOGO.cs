namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    /// <summary>
    /// Field names of the summary tab of the invoice VAT summary (FPDR) form (table MDL_CNT_FPDR), as the forms bind them; each FieldName is a
    /// constant, so it can stand in a case label.
    /// </summary>
    public static class TAB_FPDR_RIEPILOGO
    {
        /// <summary>
        /// Esigibilità IVA.
        /// </summary>
        public static class ESIGIVA__TXC
        {
            public const string FieldName = "ESIGIVA__TXC";
        }

        /// <summary>
        /// Descrizione della natura (campo calcolato del form).
        /// </summary>
        public static class CUSTOM_DESCRIZIONE_NATURA
        {
            public const string FieldName = "CUSTOM_DESCRIZIONE_NATURA";
        }
    }
}
