/*
 * Binds a link row in SYS_DMS_CRDO that pairs a CRES record with a PDOC record through two
 * parent-bound identifier fields, with no logic beyond what BoundEntity supplies.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_CRDO")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CRDO")]
    public class CRDO : BoundEntity
    {
        [FieldBinding("IDCRES___UID", null, false, false, "Id Responsabile della Conservazione")]
        [FieldRuleString()]
        [ParentBinding(typeof(CRES))]
        [PartNumber("UN8396GD")]
        public String IDCRES_UID;

        [FieldBinding("IDPDOC___UID", null, false, true, "Id Documento rilevante Conservazione del Profilo")]
        [FieldRuleString()]
        [ParentBinding(typeof(PDOC))]
        [PartNumber("UN9396GD")]
        public String IDPDOC_UID;
    }
}
