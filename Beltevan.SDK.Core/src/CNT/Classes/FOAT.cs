/*
 * Declares a bound entity stored in table MDL_CNT_FOAT, whose rows pair one FORN record with one
 * ATEC record through two string UID keys. It adds no logic, so reading, writing and validation
 * come entirely from BoundEntity.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// ReSharper disable InconsistentNaming
// ReSharper disable UDN4001
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding(@"MDL_CNT_FOAT", false, true, false), ModelNumber(@"MSTMDL-PRJ-ERP-CNT-FOAT")]
    public class FOAT : BoundEntity
    {
        [ParentBinding(typeof(FORN)), PartNumber(@"FN1396BD"), FieldBinding(@"IDFORN___UID", null, false, false, @"Id Fornitore"), FieldRuleString(@"UID", true)]
        public string IDFORN_UID;

        [ParentBinding(typeof(ATEC)), PartNumber(@"FN2396BD"), FieldBinding(@"IDATEC___UID", null, false, true, @"Id Codice ATECO"), FieldRuleString(@"UID", true)]
        public string IDATEC_UID;
    }
}
// ReSharper restore InconsistentNaming
// ReSharper restore UDN4001
