using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Beltevan PDP BoundEntity Class
    /// </summary>
    [TableBinding("MDL_CNT_SEZN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-SEZN")]
    public class SEZN : BoundEntity
    {
        #region Fields

        /// <summary>
        /// CONT-SEZN NOME_________TXG
        /// </summary>
        /// <remarks>
        /// This feature contains the record name of the original table. Unlike the field 'NOME_CNTXT',
        /// presence of this field must be mandatory.
        /// </remarks>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("IN1396GD")]
        public string NOME_TXG = null;
        /// <summary>
        /// CONT-SEZN CODICE_________CDC
        /// </summary>
        /// <remarks>
        /// If a rule to automated code assignment is defined, this feature contains the numeric code of
        /// the record. Unlike the field 'CODICE_CNTXT', presence of this field may be optional.
        /// </remarks>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 10, null, true)]
        [PartNumber("IN2396GD")]
        public string CODICE_TXC = null;
        /// <summary>
        /// CONT-SEZN TIPIDOC_CNTXG
        /// </summary>
        /// <remarks>
        /// Il campo viene utilizzato per definire per quali tipologie di documento (del modulo FTUR) che
        ///  la sezione di analisi di magazzino è visibile nella maschera della testata.
        /// </remarks>
        [FieldBinding("TIPIDOC__TXG", null, true, true, "Validità per i Tipi di Documento elencati")]
        [FieldRuleString("TXG", false)]
        [PartNumber("IN3396GD")]
        public string TIPIDOC_TXG = null;
        /// <summary>
        /// CONT-SEZN ATTIVO_CNTSNG
        /// </summary>
        /// <remarks>
        /// Indica se la sezione di analisi di magazzino è attiva o meno.
        /// </remarks>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN5396GD")]
        public bool ATTIVO_SNG = false;

        #endregion
    }
}
