/*
 * Serves the AJAX calls of a paged workflow wizard for notification records. A POST dispatcher
 * reads the record id, page index, page data and earlier page fields from the form and hands them
 * to one of four page handlers. Pages 1 to 3 each start again from the record id and read RECO,
 * NINV, NOTI, SREC and a target RECO through the session connection. Each of these pages also
 * requires the NINV contact to match the current user's contact. Page 1 describes the target's
 * current status and files, page 2 one transition, page 3 records a transition, and page 4 lists
 * the user's pending threads. A second POST action maps a thread id to a NINV id, and each AJAX
 * action turns errors into a result_fail ajaxResult.
 */
namespace Beltevan.WEB.CRM.Controllers
{
    using Beltevan.SDK.Core.Modules.DMS.Classes;
    using Beltevan.SDK.Core.Modules.SEC.Classes;
    using Beltevan.SDK.Core.Modules.WKF.Classes;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Web.Platform;
    using Beltevan.SDK.Web.Platform.Client;
    using Beltevan.SDK.Web.Platform.Json;
    using Beltevan.SDK.Web.Platform.MVC.Client;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Web.Mvc;
    using System.Web.Script.Serialization;

    /// <summary>
    /// No fields are kept between requests: every action reads its entities again through
    /// SessionManager.GetConnection(this.Session), so the only shared state is the session.
    /// </summary>
    public class WKF_SMART01Controller : ControllerSmartBase
    {
        /// <summary>
        /// Returns the default view for this action, with no model and no data access.
        /// </summary>
        public ActionResult START()
        {
            return View();
        }

        /// <summary>
        /// Dispatcher for the wizard pages. Only the exact strings "1" to "4" reach a handler, and
        /// the page data and previous fields are passed through unchanged. The handler's JSON
        /// result is returned as is; an unknown index gets result_fail instead of an exception.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXPreparePage()
        {
            try
            {
                // All four values come from the posted form; the record id and page data are
                // forwarded as strings without any check here.
                string page_record_id = this.Request.Form["BELTEVAN_RECORD_ID"];
                string page_index = this.Request.Form["BELTEVAN_PAGE_INDEX"];
                string page_data = this.Request.Form["BELTEVAN_PAGE_DATA"];
                // The previous fields arrive as a JSON array. Page 3 expects each element to be
                // itself a [name, value] array. Malformed JSON throws inside the try and becomes a
                // fail result through the generic catch.
                object[] prev_page_fields = (object[])(new JavaScriptSerializer().Deserialize(this.Request.Form["BELTEVAN_PREV_PAGE_FIELDS"], typeof(object[])));
                // A plain string switch, so values such as "01" or " 1" fall to the default
                // branch.
                switch (page_index)
                {
                    case "1":
                        return this.TELNEREXPreparePage1(page_record_id, page_data, prev_page_fields);
                    case "2":
                        return this.TELNEREXPreparePage2(page_record_id, page_data, prev_page_fields);
                    case "3":
                        return this.TELNEREXPreparePage3(page_record_id, page_data, prev_page_fields);
                    case "4":
                        return this.TELNEREXPreparePage4(page_record_id, page_data, prev_page_fields);
                    default:
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Pagina non disponibile", null), JsonRequestBehavior.AllowGet);
                }
            }
            catch (SDK.Core.Platform.ErrorMessageException efailure)
            {
                // An ErrorMessageException sends back the Message of its wrapped SDK error, and
                // any other exception falls to the next catch, which sends its own Message. Both
                // use result_fail, so the client gets the same failure shape for any error.
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, efailure.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception xfailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, xfailure.Message, null), JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Page 1 needs the notification's own RECO to carry the literal model code in
        /// SCHDMODN_TXG, and the user must be the NINV contact. It follows NINV to NOTI and SREC,
        /// and SREC to the target RECO. It returns success with the payload [thread name, current
        /// status with its transitions, file list]. The client relies on this position order.
        /// </summary>
        public ActionResult TELNEREXPreparePage1(string theRecordId, string thePageData, object[] thePrevPageFields)
        {
            #region #### START ####

            try
            {
                {   // Lettura schedulazioni
                    // Each entity is taken from the session connection, keyed by setting ID_RGD,
                    // and loaded with Read. A false Read is rethrown as ErrorMessageException and
                    // ends as a fail result in the catch below.
                    RECO reco = (RECO)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(RECO)));

                    (reco).ID_RGD = theRecordId;

                    SDK.Core.Platform.ErrorMessage theErrorMessage = null;

                    if ((reco).Read(out theErrorMessage) == false)
                        throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                    // Records with any other model code are answered with the same "not
                    // compatible" failure used for a contact mismatch.
                    if (reco.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-WKF-NINV")
                    {
                        // The NINV is read with the same id as the RECO above, so both entities
                        // share one ID_RGD.
                        NINV ninv = (NINV)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NINV)));
                        (ninv).ID_RGD = theRecordId;
                        if ((ninv).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        NOTI noti = (NOTI)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NOTI)));
                        (noti).ID_RGD = ninv.IDNOTIF_UID;
                        if ((noti).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        SREC srec = (SREC)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(SREC)));
                        (srec).ID_RGD = ninv.IDSREC_UID;
                        if ((srec).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // A second RECO instance, reached through SREC.IDRECO_UID; its workflow,
                        // thread and files are what the page shows, not those of the first RECO.
                        RECO reco_target = (RECO)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(RECO)));
                        (reco_target).ID_RGD = srec.IDRECO_UID;
                        if ((reco_target).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // This check runs only after all four reads have succeeded. A missing
                        // NOTI, SREC or target therefore reports a read error even when the user's
                        // contact would not match.
                        if (this.TELNEREXIsContactNotification(ninv) == false)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Identificativo non compatibile con questa funzione", null), JsonRequestBehavior.AllowGet);

                        // A target flagged as deleted returns result_info rather than result_fail,
                        // so the client can tell it apart from an error.
                        if (reco_target.DELETE_SNG == true)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_info, "L'atto oggetto della notifica non è più presente nel sistema", null), JsonRequestBehavior.AllowGet);

                        // The thread's NOME_TXG becomes the first element of the payload.
                        THRD thrd = null;
                        if (reco_target.GetThread((SqlTransaction)null, out thrd, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        BoundEntity.StatusInfo statusInfo = null;
                        if ((reco_target).GetStatusInfo(out statusInfo, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // A null status means the target has no workflow status yet, and the page
                        // stops with a failure.
                        if (statusInfo == null)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Workflow non avviato", null), JsonRequestBehavior.AllowGet);

                        // The SDK status is copied into the JSON type field by field. Icon and
                        // colour pass through ResourceManager so the client receives class names
                        // rather than raw values.
                        workflowStatus jsonStatus = new workflowStatus();
                        jsonStatus.statusId = statusInfo.StatusId;
                        jsonStatus.statusName = statusInfo.StatusName;
                        jsonStatus.statusDescription = statusInfo.StatusDescription;
                        jsonStatus.statusIcon = ResourceManager.GetWorkflowStatusIconClass(statusInfo.StatusIcon);
                        jsonStatus.statusColor = ResourceManager.GetWorkflowStatusColorClass(statusInfo.StatusColor);
                        // In this custom format '/' and ':' are replaced by the current culture's
                        // separators, so the text can differ between servers with different
                        // cultures.
                        jsonStatus.statusDate = statusInfo.StatusDate.ToString("dd/MM/yyyy HH:mm");
                        jsonStatus.statusNote = statusInfo.StatusNote;
                        jsonStatus.statusIsTerminal = statusInfo.StatusIsTerminal;
                        jsonStatus.statusAlert = statusInfo.StatusAlert;
                        jsonStatus.userId = statusInfo.UserId;
                        jsonStatus.userFullName = statusInfo.UserFullName;

                        // One JSON transition per TransitionInfo, in the order the SDK returns
                        // them; an empty list leaves transitions empty but still a list.
                        jsonStatus.transitions = new List<workflowTransition>();
                        foreach (BoundEntity.StatusInfo.TransitionInfo theTransition in statusInfo.TransitionsInfo)
                        {
                            workflowTransition jsonTransizione = new workflowTransition();
                            jsonTransizione.targetStatusId = theTransition.TargetStatusId;
                            jsonTransizione.transitionName = theTransition.TransitionName;
                            jsonTransizione.transitionDescription = theTransition.TransitionDescription;
                            jsonTransizione.transitionNoteRequired = theTransition.TransitionNoteRequired;
                            jsonTransizione.transitionAlert = theTransition.TransitionAlert;
                            jsonTransizione.transitionFeedbackId = theTransition.TransitionFeedbackId;
                            jsonTransizione.targetStatusName = theTransition.TargetStatusName;
                            jsonTransizione.targetStatusColor = ResourceManager.GetWorkflowStatusColorClass(theTransition.TargetStatusColor);
                            jsonTransizione.targetStatusDescription = theTransition.TargetStatusDescription;
                            jsonTransizione.targetStatusIcon = ResourceManager.GetWorkflowStatusIconClass(theTransition.TargetStatusIcon);
                            jsonTransizione.targetStatusCode = theTransition.TargetStatusCode;
                            jsonTransizione.targetStatusIsTerminal = theTransition.TargetStatusIsTerminal;

                            jsonStatus.transitions.Add(jsonTransizione);
                        }

                        // GetFilesToNofiy needs the target's bound entity instance as well as the
                        // NOTI, so the instance is loaded first.
                        BoundEntity recoContent = null;
                        if (reco_target.GetBoundEntityInstance((SqlTransaction)null, out recoContent, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        List<string> filesIds = null;
                        filesIds = new List<string>();

                        if (reco_target.GetFilesToNofiy(recoContent, noti, out filesIds, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        List<SDK.Web.Platform.Json.file> jsonFiles = null;
                        jsonFiles = new List<SDK.Web.Platform.Json.file>();

                        // Each file id is read one at a time. A single failed read aborts the
                        // whole page with a fail result instead of skipping that file.
                        foreach (string fileId in filesIds)
                        {
                            FILE file = (FILE)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(FILE)));
                            (file).ID_RGD = fileId;
                            if ((file).Read(out theErrorMessage) == false)
                                throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                            SDK.Web.Platform.Json.file jsonFile = new SDK.Web.Platform.Json.file();

                            jsonFile.id = (file).ID_RGD;
                            jsonFile.date = ((DateTime?)file.DATA_DTC).Value.ToString("dd/MM/yyyy");
                            jsonFile.name = file.NOME_TXG;

                            // Sizes use binary units and strict greater-than. For example
                            // 1,572,864 bytes is over 1,048,576 but not over 1,073,741,824, so it
                            // shows as "1.5 MB". 1,536 bytes shows as "1.5 KB", and exactly 1,024
                            // bytes is not over 1024, so it stays "1,024 Bytes".
                            Int64 fileSize = file.DIMENS_ING;
                            if (fileSize > 1024 * 1024 * 1024)
                                jsonFile.size = ((decimal)fileSize / (1024 * 1024 * 1024)).ToString("#,##0.#") + " GB";
                            else if (fileSize > 1024 * 1024)
                                jsonFile.size = ((decimal)fileSize / (1024 * 1024)).ToString("#,##0.#") + " MB";
                            else if (fileSize > 1024)
                                jsonFile.size = ((decimal)fileSize / (1024)).ToString("#,##0.#") + " KB";
                            else
                                jsonFile.size = fileSize.ToString("#,##0") + " Bytes";
                            // Every file gets the icon for the same key, whatever its type or
                            // name.
                            jsonFile.icon = this.TELNEREXUtilityGetIcon("document_empty");

                            jsonFiles.Add(jsonFile);
                        }

                        // The success message is empty; the client reads the three payload
                        // elements by position.
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_success, "", new object[] { thrd.NOME_TXG, jsonStatus, jsonFiles }), JsonRequestBehavior.AllowGet);
                    }
                    else
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Identificativo non compatibile con questa funzione", null), JsonRequestBehavior.AllowGet);
                }
            }
            catch (SDK.Core.Platform.ErrorMessageException efailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, efailure.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception xfailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, xfailure.Message, null), JsonRequestBehavior.AllowGet);
            }
            #endregion
        }

        /// <summary>
        /// Page 2 checks the same model code, entity chain and contact as page 1. It then looks up
        /// the transition whose target status id is thePageData. The payload is [thread name,
        /// transition]. Unlike page 1, it does not check the target's delete flag.
        /// </summary>
        public ActionResult TELNEREXPreparePage2(string theRecordId, string thePageData, object[] thePrevPageFields)
        {
            try
            {
                {   // Lettura schedulazioni
                    RECO reco = (RECO)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(RECO)));

                    (reco).ID_RGD = theRecordId;

                    SDK.Core.Platform.ErrorMessage theErrorMessage = null;

                    if ((reco).Read(out theErrorMessage) == false)
                        throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                    if (reco.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-WKF-NINV")
                    {
                        NINV ninv = (NINV)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NINV)));
                        (ninv).ID_RGD = theRecordId;
                        if ((ninv).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        NOTI noti = (NOTI)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NOTI)));
                        (noti).ID_RGD = ninv.IDNOTIF_UID;
                        if ((noti).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        SREC srec = (SREC)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(SREC)));
                        (srec).ID_RGD = ninv.IDSREC_UID;
                        if ((srec).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        RECO reco_target = (RECO)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(RECO)));
                        (reco_target).ID_RGD = srec.IDRECO_UID;
                        if ((reco_target).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        if (this.TELNEREXIsContactNotification(ninv) == false)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Identificativo non compatibile con questa funzione", null), JsonRequestBehavior.AllowGet);

                        THRD thrd = null;
                        if (reco_target.GetThread((SqlTransaction)null, out thrd, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // GetTransitionInfo receives the page data as given; the transition's
                        // target id becomes the value page 3 later posts back.
                        BoundEntity.StatusInfo.TransitionInfo transitionInfo = null;
                        if ((reco_target).GetTransitionInfo(thePageData, out transitionInfo, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // A null transition means the requested target status cannot be reached
                        // from the current one.
                        if (transitionInfo == null)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Transizione non percorribile", null), JsonRequestBehavior.AllowGet);

                        // Same field mapping as the per-transition loop in page 1, so both pages
                        // give the client one transition shape.
                        workflowTransition jsonTransizione = new workflowTransition();
                        jsonTransizione.targetStatusId = transitionInfo.TargetStatusId;
                        jsonTransizione.transitionName = transitionInfo.TransitionName;
                        jsonTransizione.transitionDescription = transitionInfo.TransitionDescription;
                        jsonTransizione.transitionNoteRequired = transitionInfo.TransitionNoteRequired;
                        jsonTransizione.transitionAlert = transitionInfo.TransitionAlert;
                        jsonTransizione.transitionFeedbackId = transitionInfo.TransitionFeedbackId;
                        jsonTransizione.targetStatusName = transitionInfo.TargetStatusName;
                        jsonTransizione.targetStatusColor = ResourceManager.GetWorkflowStatusColorClass(transitionInfo.TargetStatusColor);
                        jsonTransizione.targetStatusDescription = transitionInfo.TargetStatusDescription;
                        jsonTransizione.targetStatusIcon = ResourceManager.GetWorkflowStatusIconClass(transitionInfo.TargetStatusIcon);
                        jsonTransizione.targetStatusCode = transitionInfo.TargetStatusCode;
                        jsonTransizione.targetStatusIsTerminal = transitionInfo.TargetStatusIsTerminal;

                        // No status or file data is returned here; page 2 only confirms the chosen
                        // transition.
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_success, "", new object[] { thrd.NOME_TXG, jsonTransizione }), JsonRequestBehavior.AllowGet);
                    }
                    else
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Identificativo non compatibile con questa funzione", null), JsonRequestBehavior.AllowGet);
                }
            }
            catch (SDK.Core.Platform.ErrorMessageException efailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, efailure.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception xfailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, xfailure.Message, null), JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Page 3 performs the transition chosen on page 2. It checks that the transition still
        /// exists and that the user is the contact, and takes note and alert from the previous page
        /// fields. It then creates a new SREC for the target RECO and returns [thread name, new
        /// status].
        /// </summary>
        public ActionResult TELNEREXPreparePage3(string theRecordId, string thePageData, object[] thePrevPageFields)
        {
            try
            {
                {   // Submit transizione workflow
                    RECO reco = (RECO)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(RECO)));

                    (reco).ID_RGD = theRecordId;

                    SDK.Core.Platform.ErrorMessage theErrorMessage = null;

                    if ((reco).Read(out theErrorMessage) == false)
                        throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                    if (reco.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-WKF-NINV")
                    {
                        NINV ninv = (NINV)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NINV)));
                        (ninv).ID_RGD = theRecordId;
                        if ((ninv).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        NOTI noti = (NOTI)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NOTI)));
                        (noti).ID_RGD = ninv.IDNOTIF_UID;
                        if ((noti).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        SREC srec = (SREC)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(SREC)));
                        (srec).ID_RGD = ninv.IDSREC_UID;
                        if ((srec).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        RECO reco_target = (RECO)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(RECO)));
                        (reco_target).ID_RGD = srec.IDRECO_UID;
                        if ((reco_target).Read(out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        THRD thrd = null;
                        if (reco_target.GetThread((SqlTransaction)null, out thrd, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // The transition is checked again here, so a target status that stopped
                        // being reachable after page 2 is refused before anything is written.
                        BoundEntity.StatusInfo.TransitionInfo transitionInfo = null;
                        if ((reco_target).GetTransitionInfo(thePageData, out transitionInfo, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        if (transitionInfo == null)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Transizione non percorribile", null), JsonRequestBehavior.AllowGet);

                        // Here the contact check runs after the thread and transition lookups, the
                        // reverse of the order in pages 1 and 2.
                        if (this.TELNEREXIsContactNotification(ninv) == false)
                            return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Identificativo non compatibile con questa funzione", null), JsonRequestBehavior.AllowGet);

                        string theNote = null;
                        string theAlert = null;
                        // Field names are compared in lower case, so "Note" and "NOTE" both match.
                        // If a name occurs twice, the later value wins. If neither name is
                        // present, note and alert stay null. An element that is not an array gives
                        // a null strField, and the exception ends as a fail result.
                        foreach (object pageField in thePrevPageFields)
                        {
                            object[] strField = (pageField as object[]);
                            if ((strField[0].ToString().ToLower() == "note"))
                                theNote = strField[1].ToString();

                            if ((strField[0].ToString().ToLower() == "alert"))
                                theAlert = strField[1].ToString();
                        }

                        // A fresh SREC is built rather than the existing one changed. It links to
                        // the target RECO, and its IDSTTOPR_UID gets the IDSTTO_UID of the SREC
                        // linked from the NINV.
                        SREC recoStatusRecord = (SREC)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(SREC)));
                        recoStatusRecord.IDRECO_UID = reco_target.ID_RGD;
                        recoStatusRecord.IDSTTOPR_UID = srec.IDSTTO_UID;
                        // The new IDSTTO_UID is the same page data value that GetTransitionInfo
                        // accepted above.
                        recoStatusRecord.IDSTTO_UID = thePageData;
                        recoStatusRecord.NOTE_TXX = theNote;
                        recoStatusRecord.MESALERT_TXX = theAlert;

                        // Create reports an enum; anything other than Success aborts, and no
                        // status is returned.
                        if ((recoStatusRecord).Create(out theErrorMessage) != SDK.Core.Platform.Data.BoundEntity.CreateResult.Success)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        // The status is read only after the Create, so the payload is taken once
                        // the new SREC exists.
                        BoundEntity.StatusInfo statusInfo = null;
                        if (reco_target.GetStatusInfo(out statusInfo, out theErrorMessage) == false)
                            throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                        workflowStatus jsonStatus = new workflowStatus();
                        jsonStatus.statusId = statusInfo.StatusId;
                        jsonStatus.statusName = statusInfo.StatusName;
                        jsonStatus.statusDescription = statusInfo.StatusDescription;
                        jsonStatus.statusIcon = ResourceManager.GetWorkflowStatusIconClass(statusInfo.StatusIcon);
                        jsonStatus.statusColor = ResourceManager.GetWorkflowStatusColorClass(statusInfo.StatusColor);
                        jsonStatus.statusDate = statusInfo.StatusDate.ToString("dd/MM/yyyy HH:mm");
                        jsonStatus.statusNote = statusInfo.StatusNote;
                        jsonStatus.statusIsTerminal = statusInfo.StatusIsTerminal;
                        jsonStatus.statusAlert = statusInfo.StatusAlert;
                        jsonStatus.userId = statusInfo.UserId;
                        jsonStatus.userFullName = statusInfo.UserFullName;

                        // Unlike page 1, the returned status carries no transitions list.
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_success, "", new object[] { thrd.NOME_TXG, jsonStatus }), JsonRequestBehavior.AllowGet);
                    }
                    else
                        return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Identificativo non compatibile con questa funzione", null), JsonRequestBehavior.AllowGet);
                }
            }
            catch (SDK.Core.Platform.ErrorMessageException efailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, efailure.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception xfailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, xfailure.Message, null), JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Page 4 ignores the record id and page data. It asks a THRD entity for the pending
        /// threads of the session user and returns [thread list]. Each entry carries id, name and
        /// status but no transitions. An empty list still counts as success.
        /// </summary>
        public ActionResult TELNEREXPreparePage4(string theRecordId, string thePageData, object[] thePrevPageFields)
        {
            try
            {
                {   // Read Attesit by pending
                    SDK.Core.Platform.ErrorMessage theErrorMessage = null;

                    // The user id comes from the session, not from the form.
                    string theUserId = SessionManager.GetUserId(this.Session);

                    List<BoundEntity.ThreadInfo> attiThreadsInfo = null;

                    // The THRD entity is used only to call GetAttiPending; no ID_RGD is set and no
                    // Read is done.
                    THRD thrdAttiPending = (THRD)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(THRD)));
                    if ((thrdAttiPending).GetAttiPending(theUserId, out attiThreadsInfo, out theErrorMessage) == false)
                        throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                    List<thread> jsonAttiThreads = new List<thread>();
                    foreach (BoundEntity.ThreadInfo attoThreadInfo in attiThreadsInfo)
                    {
                        thread jsonAttoThread = new thread();
                        jsonAttoThread.id = attoThreadInfo.Id;
                        jsonAttoThread.name = attoThreadInfo.Name;
                        jsonAttoThread.status = new workflowStatus();
                        // Each thread's status is mapped like the status in page 1, with the same
                        // resource lookups and date format.
                        jsonAttoThread.status.statusId = attoThreadInfo.StatusInfo.StatusId;
                        jsonAttoThread.status.statusName = attoThreadInfo.StatusInfo.StatusName;
                        jsonAttoThread.status.statusDescription = attoThreadInfo.StatusInfo.StatusDescription;
                        jsonAttoThread.status.statusIcon = ResourceManager.GetWorkflowStatusIconClass(attoThreadInfo.StatusInfo.StatusIcon);
                        jsonAttoThread.status.statusColor = ResourceManager.GetWorkflowStatusColorClass(attoThreadInfo.StatusInfo.StatusColor);
                        jsonAttoThread.status.statusDate = attoThreadInfo.StatusInfo.StatusDate.ToString("dd/MM/yyyy HH:mm");
                        jsonAttoThread.status.statusNote = attoThreadInfo.StatusInfo.StatusNote;
                        jsonAttoThread.status.statusIsTerminal = attoThreadInfo.StatusInfo.StatusIsTerminal;
                        jsonAttoThread.status.statusAlert = attoThreadInfo.StatusInfo.StatusAlert;
                        jsonAttoThread.status.userId = attoThreadInfo.StatusInfo.UserId;
                        jsonAttoThread.status.userFullName = attoThreadInfo.StatusInfo.UserFullName;

                        jsonAttiThreads.Add(jsonAttoThread);
                    }

                    return this.Json(new ajaxResult(ajaxResult.resultLevels.result_success, "", new object[] { jsonAttiThreads }), JsonRequestBehavior.AllowGet);
                }
            }
            catch (SDK.Core.Platform.ErrorMessageException efailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, efailure.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception xfailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, xfailure.Message, null), JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Helper for pages 1 to 3. It reads the session user and compares the user's IDCONTAT_UID
        /// with the NINV's IDCONT_UID. A failed user read throws, and the caller's catch turns it
        /// into a fail result.
        /// </summary>
        private bool TELNEREXIsContactNotification(NINV ninv)
        {
            SDK.Core.Platform.ErrorMessage theErrorMessage = null;

            USER user = (USER)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(USER)));
            (user).ID_RGD = SessionManager.GetUserId(this.Session);
            if ((user).Read(out theErrorMessage) == false)
                throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

            // A user with no contact never matches. Otherwise the comparison ignores case, so ids
            // differing only in letter case count as equal. A null IDCONT_UID against a non-null
            // contact gives false.
            return (user.IDCONTAT_UID != null) && string.Equals(ninv.IDCONT_UID, user.IDCONTAT_UID, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Maps a posted thread id to one NINV id. It follows the thread's IDSRECUL_UID to an SREC
        /// and searches that SREC's NINV children for the session user's contact with the given
        /// filter. It returns the id of the first row in DATASUCC_DTC descending order.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXGetNotificationByThread()
        {
            try
            {
                string theThreadId = this.Request.Form["BELTEVAN_THREAD_ID"];

                SDK.Core.Platform.ErrorMessage theErrorMessage = null;

                // A missing or unknown thread id fails at this Read, before any other lookup.
                THRD thrd = (THRD)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(THRD)));
                (thrd).ID_RGD = theThreadId;
                if ((thrd).Read(out theErrorMessage) == false)
                    throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                // The SREC named by the thread's IDSRECUL_UID is the parent used in the child
                // query below.
                SREC srecUl = (SREC)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(SREC)));
                (srecUl).ID_RGD = thrd.IDSRECUL_UID;
                if ((srecUl).Read(out theErrorMessage) == false)
                    throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                // The user is read here, not taken from TELNEREXIsContactNotification, because the
                // contact id is needed as text for the filter.
                string theUserId = SessionManager.GetUserId(this.Session);
                USER user = (USER)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(USER)));
                (user).ID_RGD = theUserId;
                if ((user).Read(out theErrorMessage) == false)
                    throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                // A null contact is replaced before Replace is called. Each single quote is
                // doubled so the value stays inside the quoted literal, so a'b becomes a''b.
                string theContactId = (user.IDCONTAT_UID ?? "").Replace("'", "''");

                List<BoundEntity> ninvs = new List<BoundEntity>();
                NINV ninv = (NINV)(SessionManager.GetConnection(this.Session).GetBoundEntity(typeof(NINV)));
                // Reads NINV rows whose IDSREC___UID points at srecUl. The filter requires the
                // user's contact, SUCCESSO_SNG = 1 and a null IDSRAG___UID. Sorting by
                // DATASUCC_DTC descending puts the newest success date first.
                if ((ninv).Read(new SDK.Core.Platform.Data.BoundEntity.ParentReference((BoundEntity)srecUl, "IDSREC___UID"), "IDCONT___UID = '" + theContactId + "' AND SUCCESSO_SNG = 1 AND IDSRAG___UID IS NULL", "DATASUCC_DTC DESC", out ninvs, out theErrorMessage) == false)
                    throw new SDK.Core.Platform.ErrorMessageException(theErrorMessage);

                // No matching row is reported as a failure, not as an empty success.
                if (ninvs.Count == 0)
                    return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, "Atto non non più disponibile per la lavorazione", null), JsonRequestBehavior.AllowGet);

                // Only the first row's id is returned; any further matches are ignored.
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_success, "", new object[] { ninvs[0].ID_RGD }), JsonRequestBehavior.AllowGet);
            }
            catch (SDK.Core.Platform.ErrorMessageException efailure)
            {
                // Same error handling as the dispatcher: the SDK error message or the exception
                // text, always as result_fail.
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, efailure.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception xfailure)
            {
                return this.Json(new ajaxResult(ajaxResult.resultLevels.result_fail, xfailure.Message, null), JsonRequestBehavior.AllowGet);
            }
        }
    }
}
