namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    using System;
    using Beltevan.SDK.Core.Platform;
    using Platform.Data;

    /// <summary>
    /// Classe di convenienza modello SOTB.
    /// </summary>
    [TableBinding("MDL_CRM_SOTB")]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-SOTB")]
    public class SOTB : BoundEntity
    {
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_PART'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDPNPABE_UID", description: "Id Part Number del Benefit nel Package", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(PDM.Classes.PART))]
        [PartNumber("ON4366YD")]
        public string IDPNPABE_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_MODL'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDMNBENE_UID", description: "Id Model Number del Benefit", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(PDM.Classes.MODL))]
        [PartNumber("ON3366YD")]
        public string IDMNBENE_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_SERL'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDSERNUM_UID", description: "Id Serial Number", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(PDM.Classes.SERL))]
        [PartNumber("ON5366YD")]
        public string IDSERNUM_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CRM_SOTT'.
        /// </summary>
        [FieldBinding(dbColumnName: "IDSOTTOS_UID", description: "Id Sottoscrizione", required: false, updatable: false)]
        [FieldRuleString(format: "UID")]
        [ParentBinding(typeof(SOTT))]
        [PartNumber("ON2366YD")]
        public string IDSOTTOS_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'TERMERBE_TXG'.
        /// </summary>
        [FieldBinding(dbColumnName: "TERMERBE_TXG", description: "Termini del Mercato del Benefit", required: false, updatable: false)]
        [FieldRuleString(format: "TXG")]
        [PartNumber("WN9366HD")]
        public string TERMERBE_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'BENENAME_TXG'.
        /// </summary>
        [FieldBinding(dbColumnName: "BENENAME_TXG", description: "Nome", required: false, updatable: false)]
        [FieldRuleString(format: "TXG")]
        [PartNumber("WN6366HD")]
        public string BENENAME_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATASCAD_DTC'.
        /// </summary>
        [FieldBinding(dbColumnName: "DATASCAD_DTC", description: "Data Scadenza", required: true, updatable: false)]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("KN7366SD")]
        public System.DateTime? DATASCAD_DTC;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DURATA___ING'.
        /// </summary>
        [FieldBinding(dbColumnName: "DURATA___ING", description: "Durata Benefit nel Package", required: false, updatable: false)]
        [FieldRuleNumeric(format: "ING", min: 0)]
        [PartNumber("WN7366HD")]
        public Int64 DURATA_ING;
    }
}
