namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    /// <summary>
    /// Field names of the purchase order assignment (FPIO) form (table MDL_CNT_FPIO), as the forms bind them; each FieldName is a
    /// constant, so it can stand in a case label.
    /// </summary>
    public static class TAB_FPIO_IMPUTAZO
    {
        /// <summary>
        /// Id Riga di Ordine di Acquisto.
        /// </summary>
        public static class IDORRGAC_UID
        {
            public const string FieldName = "IDORRGAC_UID";
        }
    }
}
