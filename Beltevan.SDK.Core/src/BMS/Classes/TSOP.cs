/*
 * Maps a row of table MDL_BMS_TSOP holding a name, a default flag and IDTSOG_UID, which ties the
 * row to a TSOG parent. TSOG's delete hook finds these rows by that column and deletes them along
 * with the parent.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;




using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_TSOP")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-TSOP")]
    public class TSOP : BoundEntity
    {
        [FieldBinding("IDTSOG___UID", null, false, false, "Id Gruppo di Opzioni del Tipo di Servizio"),  FieldRuleString("UID", true, null), ParentBinding(typeof(Beltevan.SDK.Core.Modules.BMS.Classes.TSOG)), PartNumber("IN9376HD")]
        public string IDTSOG_UID;

        [FieldBinding("DEFAULT__SNG", null, true, true, "Default"),  FieldRuleBoolean("SNG", false), PartNumber("LN0376HD")]
        public Boolean DEFAULT_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome"),  FieldRuleString("TXG", true, null), PartNumber("JN0376HD")]
        public string NOME_TXG;

    }
}
