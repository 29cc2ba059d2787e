namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    using System;
    using Platform;
    using Platform.Data;

    /// <summary>
    /// Classe di convenienza modello SCDI.
    /// </summary>
    [TableBinding("MDL_CRM_SCDI")]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-SCDI")]
    public class SCDI : BoundEntity
    {
        /// <summary>
        /// Restituisce il valore della Data di registrazione del Record.
        /// </summary>
        [FieldBinding("REGDATA__DTR", null, false, false, "Data Creazione Record")]
        [FieldRuleDate("DTC", true, 0L)]
        [PartNumber("CN7366ID")]
        public System.DateTime? REGDATA_DTR;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'CODICE___TXG'.
        /// </summary>
        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN8366ID")]
        public string CODICE_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DESCRIZ__TXG'.
        /// </summary>
        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN9366ID")]
        public string DESCRIZ_TXG;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CRM_CDIT'.
        /// </summary>
        [FieldBinding("IDCODIFI_UID", null, false, false, "Id Codifica Interna")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CDIT))]
        [PartNumber("DN0366ID")]
        public string IDCODIFI_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'CHIUSA___SNG'.
        /// </summary>
        [FieldBinding("CHIUSA___SNG", null, true, true, "Chiusa")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("VN1366JD")]
        public bool CHIUSA_SNG;
    }
}
