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
        [FieldBinding("IDPNPABE_UID", null, false, false, "Id Part Number del Benefit nel Package")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PDM.Classes.PART))]
        [PartNumber("ON4366YD")]
        public string IDPNPABE_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_MODL'.
        /// </summary>
        [FieldBinding("IDMNBENE_UID", null, false, false, "Id Model Number del Benefit")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PDM.Classes.MODL))]
        [PartNumber("ON3366YD")]
        public string IDMNBENE_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_SERL'.
        /// </summary>
        [FieldBinding("IDSERNUM_UID", null, false, false, "Id Serial Number")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PDM.Classes.SERL))]
        [PartNumber("ON5366YD")]
        public string IDSERNUM_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CRM_SOTT'.
        /// </summary>
        [FieldBinding("IDSOTTOS_UID", null, false, false, "Id Sottoscrizione")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SOTT))]
        [PartNumber("ON2366YD")]
        public string IDSOTTOS_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'TERMERBE_TXG'.
        /// </summary>
        [FieldBinding("TERMERBE_TXG", null, false, false, "Termini del Mercato del Benefit")]
        [FieldRuleString("TXG", false)]
        [PartNumber("WN9366HD")]
        public string TERMERBE_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'BENENAME_TXG'.
        /// </summary>
        [FieldBinding("BENENAME_TXG", null, false, false, "Nome")]
        [FieldRuleString("TXG", false)]
        [PartNumber("WN6366HD")]
        public string BENENAME_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATASCAD_DTC'.
        /// </summary>
        [FieldBinding("DATASCAD_DTC", null, false, false, "Data Scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("KN7366SD")]
        public System.DateTime? DATASCAD_DTC;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DURATA___ING'.
        /// </summary>
        [FieldBinding("DURATA___ING", null, false, false, "Durata Benefit nel Package")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("WN7366HD")]
        public Int64 DURATA_ING;
    }
}
