/*
 * Binds one row of MDL_ACQ_RIMB that links a parent RRIM, through IDRRIM_UID, to one NTSP record,
 * through IDNTSP_UID. RRIM.PreparaRimborsi creates these rows, and RRIM deletes them before
 * deleting itself.
 */
using Beltevan.SDK.Core.Platform;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Microsoft.Reporting.WinForms;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [TableBinding("MDL_ACQ_RIMB")]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-RIMB")]
    public class RIMB : BoundEntity
    {
        /// <summary>
        /// RRIM reads and deletes its children by this column name, IDRRIM___UID.
        /// </summary>
        [FieldBinding("IDRRIM___UID", null, false, false, "Id Riepilogo Rimborsi")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RRIM))]
        [PartNumber("XN5396BD")]
        public string IDRRIM_UID;

        [FieldBinding("IDNTSP___UID", null, false, true, "Id Nota Spese")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(NTSP))]
        [PartNumber("XN3396BD")]
        public string IDNTSP_UID;
    }
}
