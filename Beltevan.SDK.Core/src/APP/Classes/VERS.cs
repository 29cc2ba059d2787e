/*
 * Maps an entity onto SYS_APP_VERS, holding a model number string of at most 50 characters and a
 * major and a minor number stored as long values.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [TableBinding("SYS_APP_VERS")]
    [ModelNumber("MSTSYS-PRJ-ERP-APP-VERS")]
    public class VERS : BoundEntity
    {
        [FieldBinding("GSMODNUM_TXC", null, true, false, "Model Number del Gestionale")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("TN3366ZD")]
        public string GSMODNUM_TXC;

        /// <summary>
        /// MINOR_ING and MAJOR_ING are separate columns; comparing two versions means comparing
        /// MAJOR_ING first, since neither field alone orders them.
        /// </summary>
        [FieldBinding("MINOR____ING", null, true, false, "Minor della Configurazione del Gestionale")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("TN5366ZD")]
        public long MINOR_ING;

        [FieldBinding("MAJOR____ING", null, true, false, "Major della Configurazione del Gestionale")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("TN4366ZD")]
        public long MAJOR_ING;
    }
}
