/*
 * Maps a row of MDL_PRI_ICAT that holds only a name field, with no behaviour beyond its attributes
 * and the BoundEntity base.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_ICAT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-ICAT")]
    public class ICAT : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("FN9376HD")]
        public string NOME_TXG;
    }
}
