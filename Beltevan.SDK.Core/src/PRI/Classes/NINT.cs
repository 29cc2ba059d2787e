/*
 * Links a nomination treatment (NOSC parent) to a TCIN row, labelled as a category of data
 * subject, in table MDL_PRI_NINT, plus free text. The class defines no hooks, so saving and
 * validation come entirely from BoundEntity and the field attributes.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_NINT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-NINT")]
	public class NINT: BoundEntity
	{
        [FieldBinding("IDTCIN___UID", null, true, true, "Id Tipo di Categoria Interessato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TCIN))]
        [PartNumber("KN6376OD")]
        public string IDTCIN_UID;
        
        [FieldBinding("IDNOSC___UID", null, false, false, "Id Trattamento della Nomina")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NOSC))]
        [PartNumber("KN7376OD")]
        public string IDNOSC_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("KN5376OD")]
        public string TESTO_TXX;
	}
}
