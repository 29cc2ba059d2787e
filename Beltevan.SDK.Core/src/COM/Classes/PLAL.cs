using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Linea di Produzione - Allegato
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Linea di Produzione - Allegato.</remarks>
    [TableBinding("MDL_COM_PLAL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-PLAL")]
    public class PLAL : BoundEntity
    {
        /// <summary>
        /// Id Linea del Produttore 
        /// </summary>
        [FieldBinding("IDPLIN___UID", null, false, false, "Id Linea del Produttore")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PLIN))]
        [PartNumber("BN2376MD")]
        public string IDPLIN_UID;
       
        /// <summary>
        /// Id Puntatore al File
        /// </summary>
        [FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("BN8376MD")]
        public string IDFPTR_UID;

        /// <summary>
        /// Descrizione        
        /// </summary>
        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("BN1376MD")]
        public string DESCRIZ_TXG;
    }
}
