/*
 * Maps rows of MDL_EML_PSES onto a BoundEntity, with attributes tying each public field to a
 * column and a validation rule. The record hangs under a session record (SESS) through IDSESS_UID.
 * The class declares no methods, so reading and writing go through what it inherits from
 * BoundEntity.
 */
using System.Data.SqlClient;

using D360V4.Service;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.EML.Queries;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
    /// <summary>
    /// Priority record linking a sending session to a name, an active flag and a numeric priority.
    /// </summary>
    [TableBinding("MDL_EML_PSES", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-PSES")]
    public class PSES : BoundEntity
    {
        /// <summary>
        /// Parent key: the ParentBinding to SESS marks this UID as the owning session's ID.
        /// </summary>
        [FieldBinding("IDSESS___UID", null, true, true, "Id Sessione di Invii")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SESS))]
        [PartNumber("YN3396GD")]
        public string IDSESS_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("YN0396GD")]
        public string NOME_TXG;

        /// <summary>
        /// A plain bool, so an unset flag reads as false rather than null.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN1396GD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Defaults to 0 when not set.
        /// </summary>
        [FieldBinding("PRIORITA_ING", null, true, true, "Priorità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("YN2396GD")]
        public long PRIORITA_ING;

    }
}
