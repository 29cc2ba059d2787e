/*
 * Links a nomination treatment (NOSC parent) to a data type (TDAT) in table MDL_PRI_NDPE, together
 * with a free text column. The class defines no hooks, so saving and validation rest entirely on
 * BoundEntity and the attributes on each field.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_NDPE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-NDPE")]
	public class NDPE: BoundEntity
	{
        [FieldBinding("IDTDAT___UID", null, true, true, "Id Tipologia di Dato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TDAT))]
        [PartNumber("LN0376OD")]
        public string IDTDAT_UID;
        
        [FieldBinding("IDNOSC___UID", null, false, false, "Id Trattamento della Nomina")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NOSC))]
        [PartNumber("LN1376OD")]
        public string IDNOSC_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("KN9376OD")]
        public string TESTO_TXX;
	}
}
