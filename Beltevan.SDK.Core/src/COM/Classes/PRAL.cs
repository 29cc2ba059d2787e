using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Classe Produttore - Allegato
    /// </summary>
    /// <remarks>Questa classe è la rappresentazione dei dati strutturali per l'entità Produttore - Allegato.</remarks>
    [TableBinding("MDL_COM_PRAL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-PRAL")]
    public class PRAL : BoundEntity
    {
        /// <summary>
        /// Id Produttore        
        /// </summary>
        [FieldBinding("IDPRDR___UID", null, false, false, "Id Produttore")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRDR))]
        [PartNumber("BN6376MD")]
        public string IDPRDR_UID;
       
        /// <summary>
        /// Id Puntatore al File
        /// </summary>
        [FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("BN7376MD")]
        public string IDFPTR_UID;

        /// <summary>
        /// Descrizione        
        /// </summary>
        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("BN5376MD")]
        public string DESCRIZ_TXG;
    }
}
