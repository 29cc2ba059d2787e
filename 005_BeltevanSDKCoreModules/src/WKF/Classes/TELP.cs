using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// Query used on an allowed transition to find the process, with a priority value to rank
    /// several such queries.
    /// </summary>
    [TableBinding("SYS_WKF_TELP", parentsDeleteMode: false, isAdmin: true, isReadOnly: false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-TELP")]
    public class TELP : BoundEntity
    {
        [FieldBinding("IDTENT___UID", label: "Id Transizione ammessa per lo Stato dell'Entità", parentKey: false, isGrid: false)]
        [FieldRuleString("UID", isMandatory: true)]
        [ParentBinding(typeof(TENT))]
        [PartNumber("EN7376PD")]
        public string IDTENT_UID;

        [FieldBinding("NOME_____TXG", label: "Nome", parentKey: false, isGrid: true)]
        [FieldRuleString("TXG", isMandatory: true)]
        [PartNumber("EN4376PD")]
        public string NOME_TXG;

        [FieldBinding("QRYPRCDM_SQL", label: "Query per la ricerca del Procedimento", parentKey: false, isGrid: true)]
        [FieldRuleString("SQL", isMandatory: true)]
        [PartNumber("EN5376PD")]
        public string QRYPRCDM_SQL;

        /// <summary>
        /// Numeric rule given 0; a lower or higher priority is not ordered by this class.
        /// </summary>
        [FieldBinding("PRIORITA_ING", label: "Priorità", parentKey: false, isGrid: true)]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("EN6376PD")]
        public long PRIORITA_ING;
    }
}
