/*
 * Holds a named text entry with a public flag, belonging to a test plan (PNTS) through IDPNTS_UID.
 * It adds no behavior beyond its field bindings.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_PNES", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PNES")]
    public class PNES : BoundEntity
    {
        [FieldBinding("IDPNTS___UID", null, false, false, "Id Piano di Test")]
        [PartNumber("WN3376KD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PNTS))]
        public string IDPNTS_UID;

        [FieldBinding("PUBBLICO_SNG", null, true, true, "Pubblico")]
        [PartNumber("WN0376KD")]
        [FieldRuleBoolean("SNG", false)]
        public bool PUBBLICO_SNG = false;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("WN1376KD")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [PartNumber("WN2376KD")]
        [FieldRuleString("TXX", true, null)]
        public string TESTO_TXX;
    }
}
