/*
 * Maps one impact assessment to a row of MDL_PRI_DPIA through attributes alone. Each public field
 * carries a FieldBinding that names its column, a FieldRuleString that names its string rule, and
 * a PartNumber. The class declares no methods of its own, so unlike CTPR and LAUT it keeps the
 * GetSummary it inherits from BoundEntity. The register row is reached only through the UID held
 * in IDRGTT_UID, which ParentBinding ties to RGTT.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Impact assessment bound to MDL_PRI_DPIA, hung from a register row through IDRGTT_UID.
    /// </summary>
    [TableBinding("MDL_PRI_DPIA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-DPIA")]
    public class DPIA : BoundEntity
    {
        /// <summary>
        /// Unlike the other parent keys here, this UID rule passes false, and the binding's two
        /// flags are true rather than false.
        /// </summary>
        [FieldBinding("IDRGTT___UID", null, true, true, "Id Riga di Registro")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("RN3376OD")]
        public string IDRGTT_UID;

        /// <summary>
        /// Column names pad the prefix with underscores to nine characters before the three-letter
        /// suffix, so NOME_TXG binds to NOME_____TXG. The suffix also names the rule, here TXG,
        /// which is passed true, while every TXX field below passes false.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("RN4376OD")]
        public string NOME_TXG;

        /// <summary>
        /// The CON fields describe the context of the processing; all are free text bound with the
        /// TXX rule and false.
        /// </summary>
        [FieldBinding("CONRESP__TXX", null, true, true, "Responsabilità connesse al trattamento")]
        [FieldRuleString("TXX", false)]
        [PartNumber("RN5376OD")]
        public string CONRESP_TXX;

        /// <summary>
        /// CONSTAND already has eight letters, so only one underscore separates it from TXX in the
        /// column name.
        /// </summary>
        [FieldBinding("CONSTAND_TXX", null, true, true, "Standard applicabili al trattamento")]
        [FieldRuleString("TXX", false)]
        [PartNumber("RN6376OD")]
        public string CONSTAND_TXX;

        /// <summary>
        /// It has the same binding shape as the other CON fields and differs only in column,
        /// description and part number.
        /// </summary>
        [FieldBinding("CONCVITA_TXX", null, true, true, "Ciclo di vita del trattamento dei dati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("RN7376OD")]
        public string CONCVITA_TXX;

        /// <summary>
        /// This is the last of the four CON fields; the PRI fields follow with the same shape.
        /// </summary>
        [FieldBinding("CONRSUPP_TXX", null, true, true, "Risorse di supporto ai dati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("RN8376OD")]
        public string CONRSUPP_TXX;

        /// <summary>
        /// The PRI fields record, one per principle, how the processing meets it: purposes, data
        /// minimisation, accuracy, retention, information, consent, the data subject rights,
        /// processor obligations and transfers outside the European Union.
        /// </summary>
        [FieldBinding("PRISCOPI_TXX", null, true, true, "Descrizione degli scopi del trattamento se specifici, espliciti e legittimi")]
        [FieldRuleString("TXX", false)]
        [PartNumber("RN9376OD")]
        public string PRISCOPI_TXX;

        /// <summary>
        /// It covers data minimisation. Its column PRIRDATI differs from PRIEDATI below by a single
        /// letter.
        /// </summary>
        [FieldBinding("PRIRDATI_TXX", null, true, true, "Descrizione dei dati raccolti se adeguati, pertinenti e limitati a quanto è necessario")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN0376OD")]
        public string PRIRDATI_TXX;

        /// <summary>
        /// It holds how the data is kept exact and up to date.
        /// </summary>
        [FieldBinding("PRIEDATI_TXX", null, true, true, "Descrizione dei dati se esatti e aggiornati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN1376OD")]
        public string PRIEDATI_TXX;

        /// <summary>
        /// The retention period is kept as free text under the TXX rule, not as a date or a number.
        /// </summary>
        [FieldBinding("PRIPCONS_TXX", null, true, true, "Descrizione Periodo di conservazione dei dati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN2376OD")]
        public string PRIPCONS_TXX;

        /// <summary>
        /// It holds how data subjects are told about the processing.
        /// </summary>
        [FieldBinding("PRIINFOR_TXX", null, true, true, "Descrizione di come sono informati del trattamento gli interessati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN3376OD")]
        public string PRIINFOR_TXX;

        /// <summary>
        /// It holds how the data subjects' consent is obtained.
        /// </summary>
        [FieldBinding("PRICONIN_TXX", null, true, true, "Descrizione di come si ottiene il consenso degli interessati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN4376OD")]
        public string PRICONIN_TXX;

        /// <summary>
        /// It covers the rights of access and portability.
        /// </summary>
        [FieldBinding("PRIDIRAC_TXX", null, true, true, "Descrizione di come fanno gli interessati a esercitare i loro diritti di accesso e di portabilità dei dati")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN5376OD")]
        public string PRIDIRAC_TXX;

        /// <summary>
        /// It covers the rights of rectification and erasure.
        /// </summary>
        [FieldBinding("PRIDIROB_TXX", null, true, true, "Descrizione di come fanno gli interessati a esercitare i loro diritti di rettifica e di cancellazione")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN6376OD")]
        public string PRIDIROB_TXX;

        /// <summary>
        /// It covers the rights of restriction and objection.
        /// </summary>
        [FieldBinding("PRIDIRLM_TXX", null, true, true, "Descrizione di come fanno gli interessati a esercitare i loro diritti di limitazione e di opposizione")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN7376OD")]
        public string PRIDIRLM_TXX;

        /// <summary>
        /// It holds the processors' obligations and whether a contract governs them.
        /// </summary>
        [FieldBinding("PRIOBRES_TXX", null, true, true, "Descrizione Obblighi dei responsabili del trattamento se definiti con chiarezza e disciplinati da un contratto")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN8376OD")]
        public string PRIOBRES_TXX;

        /// <summary>
        /// This is the last field of the class and covers transfers of data outside the European
        /// Union.
        /// </summary>
        [FieldBinding("PRITRASF_TXX", null, true, true, "Descrizione della protezione dei dati in caso di trasferimento di dati al di fuori dell'Unione europea")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN9376OD")]
        public string PRITRASF_TXX;
    }
}
