/*
 * Links an authorization letter (LAUT parent) to a data type (TDAT) in table MDL_PRI_LDPE,
 * together with a free text column. The class adds no hooks of its own, so save and validation
 * behaviour come entirely from BoundEntity and the field attributes.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_LDPE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-LDPE")]
	public class LDPE: BoundEntity
	{
        [FieldBinding("IDTDAT___UID", null, true, true, "Id Tipologia di Dato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TDAT))]
        [PartNumber("PN6376OD")]
        public string IDTDAT_UID;
        
        [FieldBinding("IDLAUT___UID", null, false, false, "Id Lettera di Autorizzazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(LAUT))]
        [PartNumber("PN7376OD")]
        public string IDLAUT_UID;
        
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("PN5376OD")]
        public string TESTO_TXX;
	}
}
