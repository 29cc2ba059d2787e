/*
 * Links a resource type (TRIS) to a contact in the SEG module. It carries only the two bound ids,
 * and TRIS deletes these rows when it is itself deleted.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_TRCN.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-TRCN")]
    public class TRCN : BoundEntity
    {
        [FieldBinding("IDTRIS___UID", null, false, false, "Id Tipo di Risorsa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TRIS))]
        [PartNumber("ON2376GD")]
        public string IDTRIS_UID;

        /// <summary>
        /// Contact id from the SEG module rather than from BMS.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Modules.SEG.Classes.CONT))]
        [PartNumber("ON3376GD")]
        public string IDCONT_UID;
    }
}
