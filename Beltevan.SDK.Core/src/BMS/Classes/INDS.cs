/*
 * Maps a row of table MDL_BMS_INDS, linked to a RECO parent, that holds a start date, an end date
 * and a note. The class adds no behaviour beyond the binding attributes.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.BMS.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_INDS")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-INDS")]
    public class INDS : BoundEntity
    {
        [FieldBinding("IDRECO___UID", null, false, true, "Id Record dell'Entità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RECO))]
        [PartNumber("YN2376GD")]
        public string IDRECO_UID;

        /// <summary>
        /// Nullable, so a row can be stored without a start date; no order between DATAINIZ_DTC and
        /// DATAFINE_DTC is checked in this class.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("YN4376GD")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note sulle motivazioni dell'indisponibilità")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("YN3376GD")]
        public string NOTE_TXX;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("YN5376GD")]
        public DateTime? DATAFINE_DTC;
    }
}
