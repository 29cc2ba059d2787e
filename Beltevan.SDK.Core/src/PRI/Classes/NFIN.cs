/*
 * Links a nomination treatment (NOSC parent) to an SCTR row, labelled as a processing purpose, in
 * table MDL_PRI_NFIN, plus free text. No hooks are overridden, so save and validation behaviour
 * come from BoundEntity and the field attributes alone.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_NFIN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-NFIN")]
	public class NFIN: BoundEntity
	{
        [FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SCTR))]
        [PartNumber("KN2376OD")]
        public string IDSCTR_UID;
        
        [FieldBinding("IDNOSC___UID", null, false, false, "Id Trattamento della Nomina")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NOSC))]
        [PartNumber("KN3376OD")]
        public string IDNOSC_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("KN1376OD")]
        public string TESTO_TXX;
	}
}
