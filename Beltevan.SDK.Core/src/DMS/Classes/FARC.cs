/*
 * Binds SYS_DMS_FARC to a BoundEntity with a required code and a required name; FCOL rows refer to
 * it through IDFARC_UID.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FARC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FARC")]
    public class FARC : BoundEntity
    {
        [FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [PartNumber("CN9366PD")]
        [FieldRuleString("TXG", true)]
        public string CODICE_TXG;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("CN8366PD")]
        [FieldRuleString("TXG", true)]
        public string NOME_TXG;
    }
}
