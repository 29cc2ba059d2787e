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
        [FieldBinding("IDSOTTOS_UID", null, false, false, "Id Sottoscrizione")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SOTT))]
        [PartNumber("NN7366YD")]
        public string IDSOTTOS_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_MODL'.
        /// </summary>
        [FieldBinding("IDMNATTI_UID", null, false, false, "Id Model Number dell'Attività")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PDM.Classes.MODL))]
        [PartNumber("NN8366YD")]
        public string IDMNATTI_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_SERL'.
        /// </summary>
        [FieldBinding("IDSERNUM_UID", null, false, false, "Id Serial Number")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PDM.Classes.SERL))]
        [PartNumber("ON0366YD")]
        public string IDSERNUM_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_PDM_PART'.
        /// </summary>
        [FieldBinding("IDPNPAAT_UID", null, false, false, "Id Part Number dell'Attività nel Package")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(PDM.Classes.PART))]
        [PartNumber("NN9366YD")]
        public string IDPNPAAT_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'TERMERAT_TXX'.
        /// </summary>
        [FieldBinding("TERMERAT_TXX", null, false, false, "Termini del Mercato dell'Attività")]
        [FieldRuleString("TXX", false)]
        [PartNumber("VN9366HD")]
        public string TERMERAT_TXX;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATASCAD_DTC'.
        /// </summary>
        [FieldBinding("DATASCAD_DTC", null, false, false, "Data Scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("KN6366SD")]
        public System.DateTime? DATASCAD_DTC;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'ATTINAME_TXG'.
        /// </summary>
        [FieldBinding("ATTINAME_TXG", null, false, false, "Nome")]
        [FieldRuleString("TXG", false)]
        [PartNumber("VN8366HD")]
        public string ATTINAME_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DURATA___ING'.
        /// </summary>
        [FieldBinding("DURATA___ING", null, false, false, "Durata Attività nel Package")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("WN1366HD")]
        public Int64 DURATA_ING;
    }
}
