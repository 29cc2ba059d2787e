/*
 * Links a data type record (TDAT) to a privacy notice record (INFO) as a row of MDL_PRI_IDAT, with
 * one identifier field bound to each parent through ParentBinding. The class adds no methods, so
 * create, read, update and delete all come from BoundEntity.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Dati messi a disposizione con un informativa
    /// </summary>
    [TableBinding("MDL_PRI_IDAT", false, true, false)]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-IDAT")]
    public class IDAT : BoundEntity
    {
        [FieldBinding("IDTDAT___UID", null, true, true, "Id Tipologia Dato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TDAT))]
        [PartNumber("ON6366XD")]
        public String IDTDAT_UID;
		
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("ON5366XD")]
        public String IDINFO_UID;
    }
}
