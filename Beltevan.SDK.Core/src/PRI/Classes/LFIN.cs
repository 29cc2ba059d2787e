/*
 * Links an authorization letter (LAUT parent) to an SCTR row, labelled as a processing purpose, in
 * table MDL_PRI_LFIN, together with a free text column. No hooks are overridden, so saving and
 * validation rest entirely on BoundEntity and the attributes on each field.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_LFIN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-LFIN")]
	public class LFIN: BoundEntity
	{
        [FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SCTR))]
        [PartNumber("ON8376OD")]
        public string IDSCTR_UID;
        
        [FieldBinding("IDLAUT___UID", null, false, false, "Id Lettera di Autorizzazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(LAUT))]
        [PartNumber("ON9376OD")]
        public string IDLAUT_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("ON7376OD")]
        public string TESTO_TXX;
	}
}
