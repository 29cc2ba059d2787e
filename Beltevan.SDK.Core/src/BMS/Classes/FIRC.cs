/*
 * Entity bound to table MDL_BMS_FIRC that pairs an RCNF record with a FINA record through two
 * parent-bound UID fields; it has no behaviour of its own, and FINA.OnBeforeDelete removes these
 * rows by IDFINA___UID before the FINA row goes.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_FIRC")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-FIRC")]
    public class FIRC : BoundEntity
    {
        [FieldBinding("IDRCNF___UID", null, false, true, "Id Configurazione Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCNF))]
        [PartNumber("WN3376GD")]
        public string IDRCNF_UID;

        [FieldBinding("IDFINA___UID", null, false, false, "Id Finalità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FINA))]
        [PartNumber("WN2376GD")]
        public string IDFINA_UID;
    }
}
