using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CRM.Classes;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta l'erogazione del servizio attribuito a una tariffa.
    /// </summary>
    [TableBinding("MDL_COM_CVER", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CVER")]
    [UniqueConstraint("DN2396HD", "Univocità del Tipo di erogazione per la Tariffa del Costo Variabile")]
    public class CVER : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Id Costo Variabile.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CVAT))]
        [PartNumber("CN9396HD")]
        [FieldBinding("IDCVAT___UID", "Id Tariffa del Costo Variabile")]
        [FieldRuleString("UID", true)]
        [FieldUniqueConstraint("DN2396HD")]
        public string IDCVAT_UID;

        /// <summary>
        /// Tipo erogazione evento.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CRM.Classes.EVER))]
        [PartNumber("DN1396HD")]
        [FieldBinding("IDEVER___UID", null, false, true, "Id Tipo di erogazione Evento CRM")]
        [FieldRuleString("UID", true)]
        [FieldUniqueConstraint("DN2396HD")]
        public string IDEVER_UID;

        /// <summary>
        /// Indice.
        /// </summary>
        [PartNumber("DN0396HD")]
        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [FieldRuleNumeric("ING", 0)]
        public long INDICE_ING;
    }
}
