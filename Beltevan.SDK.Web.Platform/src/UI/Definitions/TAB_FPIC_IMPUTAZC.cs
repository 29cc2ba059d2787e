namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    /// <summary>
    /// Field names of the cost centre assignment (FPIC) form (table MDL_CNT_FPIC), as the forms bind them; each FieldName is a
    /// constant, so it can stand in a case label.
    /// </summary>
    public static class TAB_FPIC_IMPUTAZC
    {
        /// <summary>
        /// Id Imputazione Riga Fattura Passiva.
        /// </summary>
        public static class IDFPIM___UID
        {
            public const string FieldName = "IDFPIM___UID";
        }

        /// <summary>
        /// Id Centro di Costo.
        /// </summary>
        public static class IDCNCO___UID
        {
            public const string FieldName = "IDCNCO___UID";
        }

        /// <summary>
        /// Importo.
        /// </summary>
        public static class IMPORTO__IMP
        {
            public const string FieldName = "IMPORTO__IMP";
        }
    }
}
