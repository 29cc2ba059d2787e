/*
 * Maps a row of MDL_PRI_ICAN with a parent link declared against INFO, a second parent link
 * declared against TTER, and a free text field. Like LATT, it relies only on its attributes and
 * the BoundEntity base and adds no behaviour of its own.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_ICAN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-ICAN")]
    public class ICAN : BoundEntity
    {
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("NN0376OD")]
        public string IDINFO_UID;

        [FieldBinding("IDTTER___UID", null, true, true, "Id Tipo di Termine di Durata")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TTER))]
        [PartNumber("NN1376OD")]
        public string IDTTER_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("MN9376OD")]
        public string TESTO_TXX;
    }
}
