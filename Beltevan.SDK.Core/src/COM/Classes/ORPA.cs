using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Pacchetto Offerto nella Riga - Riferimenti Articoli
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Pacchetto Offerto nella Riga - Riferimenti Articoli.</remarks>
    [TableBinding("MDL_COM_ORPA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ORPA")]
    public class ORPA : BoundEntity
    {
        /// <summary>
        /// Id Pacchetto Offerto nella Riga (Campo Chiave)
        /// </summary>
        [FieldBinding("IDORGP___UID", null, false, false, "Id Pacchetto Offerto nella Riga")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ORGP))]
        [PartNumber("KN7376MD")]
        public string IDORGP_UID;

        /// <summary>
        /// Id Classe di Articolo
        /// </summary>
        [FieldBinding("IDCART___UID", null, true, false, "Id Classe di Articolo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CART))]
        [PartNumber("KN8376MD")]
        public string IDCART_UID;

        /// <summary>
        /// Id Riferimento Articolo del Pacchetto Offerto nella Riga
        /// </summary>
        [FieldBinding("IDORPARF_UID", null, true, false, "Id Riferimento Articolo del Pacchetto Offerto nella Riga")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(ORPA))]
        [PartNumber("LN9376MD")]
        public string IDORPARF_UID;

        /// <summary>
        /// Codice di Alternatività 
        /// </summary>
        [FieldBinding("CODALTER_TXC", null, true, false, "Codice di Alternatività")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("LN7376MD")]
        public string CODALTER_TXC;

        /// <summary>
        /// Codice Opzione
        /// </summary>
        [FieldBinding("CODOPZ___TXC", null, true, false, "Codice Opzione")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("LN8376MD")]
        public string CODOPZ_TXC;

        /// <summary>
        /// Codice di Opzionalità per le Opzioni
        /// </summary>
        [FieldBinding("CODOPZNL_TXC", null, true, false, "Codice di Opzionalità per le Opzioni")]
        [FieldRuleString(0, 255, null, false, null)]
        [PartNumber("MN7376MD")]
        public string CODOPZNL_TXC;

        /// <summary>
        /// Quantità
        /// </summary>
        [FieldBinding("QUANTITA_NMC", null, true, false, "Quantità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("KN9376MD")]
        public decimal QUANTITA_NMC = 0.000000m;
    }
}
