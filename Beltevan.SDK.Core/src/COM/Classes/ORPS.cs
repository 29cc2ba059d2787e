using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Pacchetto Offerto nella Riga - Riferimenti Servizi
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Pacchetto Offerto nella Riga - Riferimenti Servizi.</remarks>
    [TableBinding("MDL_COM_ORPS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ORPS")]
    public class ORPS : BoundEntity
    {
        /// <summary>
        /// Id Servizio
        /// </summary>
        [FieldBinding("IDSERV___UID", null, true, false, "Id Servizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SERV))]
        [PartNumber("DN5376ND")]
        public string IDSERV_UID;

        /// <summary>
        /// Id Pacchetto Offerto nella Riga (Campo Chiave)
        /// </summary>
        [FieldBinding("IDORGP___UID", null, false, false, "Id Pacchetto Offerto nella Riga")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ORGP))]
        [PartNumber("DN6376ND")]
        public string IDORGP_UID;

        /// <summary>
        /// Id Riferimento Servizio del Pacchetto Offerto nella Riga
        /// </summary>
        [FieldBinding("IDORPSRF_UID", null, true, false, "Id Riferimento Servizio del Pacchetto Offerto nella Riga")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(ORPS))]
        [PartNumber("DN7376ND")]
        public string IDORPSRF_UID;

        /// <summary>
        /// Codice di Alternatività 
        /// </summary>
        [FieldBinding("CODALTER_TXC", null, true, false, "Codice di Alternatività")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("DN1376ND")]
        public string CODALTER_TXC;

        /// <summary>
        /// Codice Opzione
        /// </summary>
        [FieldBinding("CODOPZ___TXC", null, true, false, "Codice Opzione")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("DN2376ND")]
        public string CODOPZ_TXC;

        /// <summary>
        /// Codice di Opzionalità per le Opzioni
        /// </summary>
        [FieldBinding("CODOPZNL_TXC", null, true, false, "Codice di Opzionalità per le Opzioni")]
        [FieldRuleString(0, 255, null, false, null)]
        [PartNumber("DN3376ND")]
        public string CODOPZNL_TXC;

        /// <summary>
        /// Quantità
        /// </summary>
        [FieldBinding("QUANTITA_NMC", null, true, false, "Quantità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("DN4376ND")]
        public decimal QUANTITA_NMC = 0.000000m;
    }
}
