using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta un Contatto di un Ordine.
    /// </summary>
    [TableBinding("MDL_COM_CORF", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CORF")]
    public class CORF : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Id Ordine.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CORD))]
        [PartNumber("WN0396ED")]
        [FieldBinding("IDCORD___UID", "Id Ordine della Commessa")]
        [FieldRuleString("UID", true)]
        public string IDCORD_UID;

        /// <summary>
        /// Id Contatto.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
        [PartNumber("WN1396ED")]
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true)]
        public string IDCONT_UID;
    }
}
