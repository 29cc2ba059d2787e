/*
 * Maps a row of MDL_PRI_LATT whose IDLAUT_UID is declared as the parent link to LAUT, with a
 * second parent link declared against TATT and a free text field. It adds no behaviour beyond its
 * attributes and the BoundEntity base.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_LATT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-LATT")]
    public class LATT : BoundEntity
    {
        [FieldBinding("IDLAUT___UID", null, false, false, "Id Lettera di Autorizzazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(LAUT))]
        [PartNumber("QN0376OD")]
        public string IDLAUT_UID;

        [FieldBinding("IDTATT___UID", null, true, true, "Id Tipo di Attività")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TATT))]
        [PartNumber("QN1376OD")]
        public string IDTATT_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("PN9376OD")]
        public string TESTO_TXX;
    }
}
