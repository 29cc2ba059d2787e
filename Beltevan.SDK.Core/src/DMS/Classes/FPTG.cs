/*
 * Binds SYS_DMS_FPTG rows, each linking one FPTR file pointer to one FTAG tag through two
 * parent-bound id fields, with no behaviour of its own.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FPTG", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FPTG")]
    public class FPTG : BoundEntity
    {
        [FieldBinding("IDFPTR___UID", null, false, false, "Id Puntatore al File")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("UN3376DD")]
        public string IDFPTR_UID;

        [FieldBinding("IDFTAG___UID", null, false, true, "Id Tag File")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FTAG))]
        [PartNumber("UN4376DD")]
        public string IDFTAG_UID;
    }
}
