using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    /// <summary>
    /// Classe che contiene le associazioni tra le tipologie di firma associata a ciascun gruppo
    /// </summary>
    [TableBinding(@"SYS_SEC_PRFG", false, true, false)]
    [ModelNumber(@"MSTSYS-PRJ-ERP-SEC-PRFG")]
    public class PRFG : BoundEntity
    {
        /// <summary>
        /// Id Gruppo
        /// </summary>
        [FieldBinding(@"IDGRUP___UID", null, false, true, @"Id Gruppo")]
        [FieldRuleString(@"UID", true, null)]
        [PartNumber(@"VN0396OD")]
        [ParentBinding(typeof(GRUP))]
        public string IDGRUP_UID;

        /// <summary>
        /// Id Profilo di firma
        /// </summary>
        [FieldBinding(@"IDPRFI___UID", null, false, false, @"Id Profilo di firma")]
        [FieldRuleString(@"UID", true, null)]
        [PartNumber(@"VN1396OD")]
        [ParentBinding(typeof(PRFI))]
        public string IDPRFI_UID;
    }
}
