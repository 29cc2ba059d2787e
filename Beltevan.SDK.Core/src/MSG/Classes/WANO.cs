/*
 * Maps a WhatsApp notification row of table ERP_MSG_WANO onto a BoundEntity, tied to its endpoint
 * through the IDWAEP_UID parent binding to WAEP. Its status follows the dates: DTACQUIS_DTR
 * defaults to GETDATE() and marks a new row as received (RECEV). From RECEV a transition sets
 * either DTELAB_DTC for processed (ELABO, order 10) or DTERROR_DTC for failed (ERROR, order 20),
 * and ERRORE_TXX holds the failure text. No transition starts from ELABO or ERROR, so both are
 * final states. Unlike WAEP and WAME, it does not override GetSummary.
 */
using System;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.MSG;
using Beltevan.SDK.Core.Modules.MSG.Queries;
using Beltevan.SDK.Core.Modules.MSG.Classes;
using Beltevan.SDK.Core.Modules.DMS;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.MSG.Classes
{
  // TABELLA ERP_MSG_WANO - Notifiche
  [TableBinding("ERP_MSG_WANO", false, true, false)]
  [ModelNumber("TELNEREX-PRJ-ERP-MSG-WANO")]
  public class WANO : BoundEntity
  {
    // NOME INTERNO ERP_MSG_WANO.IDWAEP.UID (NAME COLUMN IDWAEP_UID)
    [FieldBinding("IDWAEP___UID", null, false, false, "Id Endpoint WhatsApp")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(WAEP))]
    [PartNumber("GN4396QD")]
    public string IDWAEP_UID;

    /// <summary>
    /// Holds the notification body in column BODY_____TXX; both binding flags are false here, as
    /// for IDWAEP_UID, whereas WAME binds its BODY_TXX with both flags true.
    /// </summary>
    [FieldBinding("BODY_____TXX", null, false, false, "Corpo della notifica")]
    [FieldRuleString("TXX", true, null)]
    [PartNumber("FN9396QD")]
    public string BODY_TXX;

    // NOME INTERNO ERP_MSG_WANO.DTACQUIS.DTR (NAME COLUMN DTACQUIS_DTR)
    [FieldBinding("DTACQUIS_DTR", "GETDATE()", false, false, "Data acquisizione")]
    [FieldRuleDate("DTR", true, 0L)]
    [PartNumber("GN0396QD")]
    [FieldStatusBinding("Ricevuta", "RECEV")]
    [FieldStatusTransition(null, 10, "Crea come ricevuto")]
    public Nullable<DateTime> DTACQUIS_DTR;

    // NOME INTERNO ERP_MSG_WANO.DTELAB.DTC (NAME COLUMN DTELAB_DTC)
    [FieldBinding("DTELAB___DTC", null, true, false, "Data di elaborazione")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("GN1396QD")]
    [FieldStatusBinding("Elaborata", "ELABO")]
    [FieldStatusTransition("RECEV", 10, "Imposta come elaborata")]
    public Nullable<DateTime> DTELAB_DTC;

    // NOME INTERNO ERP_MSG_WANO.DTERROR.DTC (NAME COLUMN DTERROR_DTC)
    [FieldBinding("DTERROR__DTC", null, true, false, "Data di errore")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("GN2396QD")]
    [FieldStatusBinding("Elaborazione fallita", "ERROR")]
    [FieldStatusTransition("RECEV", 20, "Imposta come fallita")]
    public Nullable<DateTime> DTERROR_DTC;

    // NOME INTERNO ERP_MSG_WANO.ERRORE.TXX (NAME COLUMN ERRORE_TXX)
    [FieldBinding("ERRORE___TXX", null, true, false, "Errore elaborazione")]
    [FieldRuleString("TXX", false, null)]
    [PartNumber("GN3396QD")]
    public string ERRORE_TXX;
  }
}
