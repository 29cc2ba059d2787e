/*
 * A plain bound row under a TENT with a name, an SQL query text and a numeric priority. It
 * declares no methods, so reading and saving it rest entirely on BoundEntity and the binding
 * attributes.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    [TableBinding("SYS_WKF_TELP", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-TELP")]
    public class TELP : BoundEntity
    {
        [FieldBinding("IDTENT___UID", "Id Transizione ammessa per lo Stato dell'Entità")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TENT))]
        [PartNumber("EN7376PD")]
        public string IDTENT_UID;

        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("EN4376PD")]
        public string NOME_TXG;

        [FieldBinding("QRYPRCDM_SQL", "Query per la ricerca del Procedimento")]
        [FieldRuleString("SQL", true)]
        [PartNumber("EN5376PD")]
        public string QRYPRCDM_SQL;

        [FieldBinding("PRIORITA_ING", "Priorità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("EN6376PD")]
        public long PRIORITA_ING;
    }
}
