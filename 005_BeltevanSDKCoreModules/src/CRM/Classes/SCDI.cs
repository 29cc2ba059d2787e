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
        [FieldBinding(dbColumnName: "REGDATA__DTR", queryCoding: "GETDATE()", required: false, updatable: false, description: "Data Creazione Record")]
        [FieldRuleDate(format: "DTR", isRequired: true)]
        [PartNumber("CN7366ID")]
        public System.DateTime? REGDATA_DTR;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'CODICE___TXG'.
        /// </summary>
        [FieldBinding(dbColumnName: "CODICE___TXG", description: "Codice", required: true, updatable: true)]
        [FieldRuleString(format: "TXG")]
        [PartNumber("CN8366ID")]
        public string CODICE_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DESCRIZ__TXG'.
        /// </summary>
        [FieldBinding(dbColumnName: "DESCRIZ__TXG", description: "Descrizione", required: true, updatable: true)]
        [FieldRuleString(format: "TXG", isMandatory: false)]
        [PartNumber("CN9366ID")]
        public string DESCRIZ_TXG;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CRM_CDIT'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDCODIFI_UID", description: "Id Codifica Interna", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(CDIT))]
        [PartNumber("DN0366ID")]
        public string IDCODIFI_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'CHIUSA___SNG'.
        /// </summary>
        [FieldBinding(dbColumnName: "CHIUSA___SNG", description: "Chiusa", required: true, updatable: true)]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("VN1366JD")]
        public bool CHIUSA_SNG;
    }
}
