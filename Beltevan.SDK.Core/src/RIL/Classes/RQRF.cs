using System;
using System.Data.Common;
using System.Data.SqlClient;
using D360V4.Core;
using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    /// <summary>
    /// Questa classe rappresenta il questionario da compilare avendo selezionato un riferimento associato a un report.
    /// </summary>
    [TableBinding("MDL_RIL_RQRF")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RQRF")]
    public class RQRF : BoundEntity
    {
        /// <summary>
        /// The UniqueIdentifier of the related REPO.
        /// </summary>
        [FieldBinding("IDREPO___UID", null, false, false, "Id Report del Questionario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(REPO))]
        [PartNumber("WN5376JD")]
        public String IDREPO_UID;

        /// <summary>
        /// The UniqueIdentifier of the related QUES.
        /// </summary>
        [FieldBinding("IDQUES___UID", null, false, true, "Id Questionario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(QUES))]
        [PartNumber("WN6376JD")]
        public String IDQUES_UID;

        /// <summary>
        /// The old datatype(TXC) of the related database table record
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("WN4376JD")]
        public String CODICE_TXC;
    }
}
