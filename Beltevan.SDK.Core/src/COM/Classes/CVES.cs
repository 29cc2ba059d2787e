using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta l'esito del ticketing attributo a una tariffa.
    /// </summary>
    [TableBinding("MDL_COM_CVES", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CVES")]
    [UniqueConstraint("EN2396HD", "Univocità dell'Esito del Ticketing per la Tariffa del Costo Variabile")]
    public class CVES : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Id Costo Variabile.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CVAT))]
        [PartNumber("EN0396HD")]
        [FieldBinding("IDCVAT___UID", "Id Tariffa del Costo Variabile")]
        [FieldRuleString("UID", true)]
        [FieldUniqueConstraint("EN2396HD")]
        public string IDCVAT_UID;

        /// <summary>
        /// Esito Ticketing.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.ESIT))]
        [PartNumber("EN1396HD")]
        [FieldBinding("IDESIT___UID", null, false, true, "Id Esito Ticketing")]
        [FieldRuleString("UID", true)]
        [FieldUniqueConstraint("EN2396HD")]
        public string IDESIT_UID;

        /// <summary>
        /// Indice.
        /// </summary>
        [PartNumber("DN9396HD")]
        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [FieldRuleNumeric("ING", 0)]
        public long INDICE_ING;
    }
}
