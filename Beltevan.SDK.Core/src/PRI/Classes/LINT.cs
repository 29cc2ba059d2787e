/*
 * Links an authorization letter (LAUT parent) to a TCIN row, labelled as a category of data
 * subject, in table MDL_PRI_LINT, plus a free text column. The class defines no hooks, so saving
 * and validation come from BoundEntity and the field attributes alone.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_LINT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-LINT")]
	public class LINT: BoundEntity
	{
        [FieldBinding("IDLAUT___UID", null, false, false, "Id Lettera di Autorizzazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(LAUT))]
        [PartNumber("PN2376OD")]
        public string IDLAUT_UID;
        
        [FieldBinding("IDTCIN___UID", null, true, true, "Id Tipo di Categoria di Interessato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TCIN))]
        [PartNumber("PN3376OD")]
        public string IDTCIN_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("PN1376OD")]
        public string TESTO_TXX;
	}
}
