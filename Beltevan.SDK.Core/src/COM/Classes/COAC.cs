/*
 * Maps table MDL_COM_COAC, a link entity that ties a COMM to an ACCN from the CMS module through
 * two id fields. It adds no methods, so validation and saving rely on the bound attributes and
 * BoundEntity alone.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_COAC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-COAC")]
    public class COAC : BoundEntity
    {

        [FieldBinding("IDCOMM___UID", null, false, false, "Id Commessa")]
        [ParentBinding(typeof(COMM))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("ON9396ED")]
        public string IDCOMM_UID;

        [FieldBinding("IDACCN___UID", null, false, true, "Id Account CMS")]
        [ParentBinding(typeof(Modules.CMS.Classes.ACCN))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("PN0396ED")]
        public string IDACCN_UID;

    }


}
