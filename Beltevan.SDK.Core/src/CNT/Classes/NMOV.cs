using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Classe che rappresenta un record dell'entità NMOV.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-NMOV")]
    [TableBinding("MDL_CNT_NMOV")]
    public class NMOV : BoundEntity
    {
        /// <summary>
        /// Codice.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [PartNumber("RN4366RD")]
        [FieldRuleString(0, 50, null, true, null)]
        public string  CODICE_TXC;
        
        /// <summary>
        /// Id Conto.
        /// </summary>
        [FieldBinding("IDCONTO__UID", null, false, false, "Id Conto")]
        [PartNumber("RN5366RD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.NCNT))]
        public string  IDCONTO_UID;
        
        /// <summary>
        /// Id Tipo Movimento.
        /// </summary>
        [FieldBinding("IDTIPMOV_UID", null, true, true, "Id Tipo Movimento")]
        [PartNumber("RN6366RD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.TMOV))]
        public string  IDTIPMOV_UID;
        
    }
}
