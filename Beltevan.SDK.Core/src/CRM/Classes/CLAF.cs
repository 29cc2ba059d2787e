/*
 * Maps table MDL_CRM_CLAF as a BoundEntity that links a customer (CUST) to a contact (CONT) over a
 * period. The period is given by an optional start date and end date. The class has no logic of
 * its own and relies on the base class for persistence and for checking the field rules.
 */
using System;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-CLAF")]
    [TableBinding("MDL_CRM_CLAF", false, true, false)]
    public class CLAF : BoundEntity
    {
        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(CUST))]
        [PartNumber("FN6376CD")]
        public string IDCLICNT_UID;

        /// <summary>
        /// Second parent binding: each row ties the owning customer to one CONT record, so it
        /// depends on both parents existing.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("KN3376PD")]
        public string IDCONT_UID;

        /// <summary>
        /// The start date and end date share the same FieldRuleDate arguments; neither rule
        /// compares one date with the other.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio Rapporto"), FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("HN2366FD")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine Rapporto"), FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("HN3366FD")]
        public DateTime? DATAFINE_DTC;
    }
}
