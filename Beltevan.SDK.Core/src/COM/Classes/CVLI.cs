using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta il livello di intervento attribuito a una tariffa.
    /// </summary>
    [TableBinding("MDL_COM_CVLI", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CVLI")]
    [UniqueConstraint("DN7396HD", "Univocità del Livello di intervento per la Tariffa del Costo Variabile")]
    public class CVLI : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Id Costo Variabile.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CVAT))]
        [PartNumber("DN5396HD")]
        [FieldBinding("IDCVAT___UID", "Id Tariffa del Costo Variabile")]
        [FieldRuleString("UID", true)]
        [FieldUniqueConstraint("DN7396HD")]
        public string IDCVAT_UID;

        /// <summary>
        /// Livello di intervento.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.LINT))]
        [PartNumber("DN6396HD")]
        [FieldBinding("IDLINT___UID", null, false, true, "Id Livello di Intervento")]
        [FieldRuleString("UID", true)]
        [FieldUniqueConstraint("DN7396HD")]
        public string IDLINT_UID;

        /// <summary>
        /// Indice.
        /// </summary>
        [PartNumber("DN4396HD")]
        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [FieldRuleNumeric("ING", 0)]
        public long INDICE_ING;
    }
}
