/*
 * A plain bound row under a TENT that records a name, a method name, custom data text, a numeric
 * position and an enabled flag. It declares no methods, so reading and saving it rest on
 * BoundEntity and the binding attributes.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    [TableBinding("SYS_WKF_TEMS", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-TEMS")]
    public class TEMS : BoundEntity
    {
        [FieldBinding("IDTENT___UID", "Id Transizione ammessa per lo Stato dell'Entità")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TENT))]
        [PartNumber("AN0396DD")]
        public string IDTENT_UID;

        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("ZN5396CD")]
        public string NOME_TXG;

        [FieldBinding("METODO___TXG", "Metodo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("ZN6396CD")]
        public string METODO_TXG;

        [FieldBinding("CUSTDATA_TXX", "Custom Data")]
        [FieldRuleString("TXX", false)]
        [PartNumber("ZN7396CD")]
        public string CUSTDATA_TXX;

        [FieldBinding("POSIZION_ING", "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN8396CD")]
        public long POSIZION_ING;

        [FieldBinding("ABILITAT_SNG", "Abilitato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ZN9396CD")]
        public bool ABILITAT_SNG;
    }
}
