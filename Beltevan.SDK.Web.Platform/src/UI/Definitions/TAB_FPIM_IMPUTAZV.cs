namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    /// <summary>
    /// Field names of the cost item assignment (FPIM) form (table MDL_CNT_FPIM), as the forms bind them; each FieldName is a
    /// constant, so it can stand in a case label.
    /// </summary>
    public static class TAB_FPIM_IMPUTAZV
    {
        /// <summary>
        /// Id Costi Voci.
        /// </summary>
        public static class CVOCID___UID
        {
            public const string FieldName = "CVOCID___UID";
        }

        /// <summary>
        /// Imponibile Imputazione.
        /// </summary>
        public static class IMPONIBI_IMP
        {
            public const string FieldName = "IMPONIBI_IMP";
        }

        /// <summary>
        /// IVA Imputazione.
        /// </summary>
        public static class IVA______IMP
        {
            public const string FieldName = "IVA______IMP";
        }
    }
}
