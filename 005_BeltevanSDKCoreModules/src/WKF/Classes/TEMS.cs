using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// Method run on an allowed transition, with its name, optional custom data, position and
    /// enabled flag.
    /// </summary>
    [TableBinding("SYS_WKF_TEMS", parentsDeleteMode: false, isAdmin: true, isReadOnly: false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-TEMS")]
    public class TEMS : BoundEntity
    {
        [FieldBinding("IDTENT___UID", label: "Id Transizione ammessa per lo Stato dell'Entità", parentKey: false, isGrid: false)]
        [FieldRuleString("UID", isMandatory: true)]
        [ParentBinding(typeof(TENT))]
        [PartNumber("AN0396DD")]
        public string IDTENT_UID;

        [FieldBinding("NOME_____TXG", label: "Nome", parentKey: false, isGrid: true)]
        [FieldRuleString("TXG", isMandatory: true)]
        [PartNumber("ZN5396CD")]
        public string NOME_TXG;

        [FieldBinding("METODO___TXG", label: "Metodo", parentKey: false, isGrid: true)]
        [FieldRuleString("TXG", isMandatory: true)]
        [PartNumber("ZN6396CD")]
        public string METODO_TXG;

        [FieldBinding("CUSTDATA_TXX", label: "Custom Data", parentKey: false, isGrid: true)]
        [FieldRuleString("TXX", isMandatory: false)]
        [PartNumber("ZN7396CD")]
        public string CUSTDATA_TXX;

        /// <summary>
        /// Position held as a number; ordering by it happens outside this class.
        /// </summary>
        [FieldBinding("POSIZION_ING", label: "Posizione", parentKey: false, isGrid: true)]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN8396CD")]
        public long POSIZION_ING;

        [FieldBinding("ABILITAT_SNG", label: "Abilitato", parentKey: false, isGrid: true)]
        [FieldRuleBoolean("SNG", isMandatory: false)]
        [PartNumber("ZN9396CD")]
        public bool ABILITAT_SNG;
    }
}
