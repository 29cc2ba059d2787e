/*
 * Links a nomination treatment (NOSC parent) to a term type (TTER) in table MDL_PRI_NCAN, together
 * with a free text column. No hooks are overridden here, so save and validation behaviour come
 * entirely from BoundEntity and the field attributes.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_NCAN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-NCAN")]
	public class NCAN: BoundEntity
	{
        [FieldBinding("IDTTER___UID", null, true, true, "Id Tipo di Termine")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TTER))]
        [PartNumber("LN4376OD")]
        public string IDTTER_UID;
        
        [FieldBinding("IDNOSC___UID", null, false, false, "Id Trattamento della Nomina")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NOSC))]
        [PartNumber("LN5376OD")]
        public string IDNOSC_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("LN3376OD")]
        public string TESTO_TXX;
	}
}
