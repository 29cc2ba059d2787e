namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    using System;
    using Platform;
    using Platform.Data;
    /// <summary>
    /// Classe di convenienza modello SOTA.
    /// </summary>
    [TableBinding("MDL_CRM_SOTA")]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-SOTA")]
    public class SOTA : BoundEntity
    {
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CRM_SOTT'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDSOTTOS_UID", description: "Id Sottoscrizione", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(SOTT))]
        [PartNumber("NN7366YD")]
        public string IDSOTTOS_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_MODL'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDMNATTI_UID", description: "Id Model Number dell'Attività", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(PDM.Classes.MODL))]
        [PartNumber("NN8366YD")]
        public string IDMNATTI_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_SERL'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDSERNUM_UID", description: "Id Serial Number", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(PDM.Classes.SERL))]
        [PartNumber("ON0366YD")]
        public string IDSERNUM_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_PART'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDPNPAAT_UID", description: "Id Part Number dell'Attività nel Package", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(PDM.Classes.PART))]
        [PartNumber("NN9366YD")]
        public string IDPNPAAT_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'TERMERAT_TXX'.
        /// </summary>
        [FieldBinding(dbColumnName: "TERMERAT_TXX", description: "Termini del Mercato dell'Attività", required: false, updatable: false)]
        [FieldRuleString(format: "TXX")]
        [PartNumber("VN9366HD")]
        public string TERMERAT_TXX;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATASCAD_DTC'.
        /// </summary>
        [FieldBinding(dbColumnName: "DATASCAD_DTC", description: "Data Scadenza", required: true, updatable: false)]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("KN6366SD")]
        public System.DateTime? DATASCAD_DTC;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'ATTINAME_TXG'.
        /// </summary>
        [FieldBinding(dbColumnName: "ATTINAME_TXG", description: "Nome", required: false, updatable: false)]
        [FieldRuleString(format: "TXG")]
        [PartNumber("VN8366HD")]
        public string ATTINAME_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DURATA___ING'.
        /// </summary>
        [FieldBinding(dbColumnName: "DURATA___ING", description: "Durata Attività nel Package", required: false, updatable: false)]
        [FieldRuleNumeric(format: "ING", min: 0)]
        [PartNumber("WN1366HD")]
        public Int64 DURATA_ING;
    }
}
