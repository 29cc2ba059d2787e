using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    /// <summary>
    /// Controller da utilizzare nelle applicazioni Beltevan per gestire le funzioni
    /// di base per l' accesso ai dati (Dati di anagrafica, movimenti, ecc...)
    /// </summary>
    public class ControllerDataBase : ControllerSecureBase
    {

        //****************************************************************
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Only runs the base class's handling before each action; this override adds nothing
            // of its own.
            base.OnActionExecuting(filterContext);
        }

        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXPrepareDatalist()
        {
            // Every failure, including an unknown list name, is caught below and returned as
            // ajaxResult JSON instead of an HTTP error.
            try
            {
                // These form field names are the contract with the client script; the same names
                // are read by the other actions of this controller.
                string tDataListName = Request.Form["BELTEVAN_DATALIST_NAME"];
                string tParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];

                // Prende la definizione della datalist
                DatalistDefinition tDatalistDataListDefinition = TELNEREXOnRetrieveDatalistDefinition(tDataListName, tParentRecordId);
                // A null definition from the hook falls to the else branch, which throws with the
                // requested list name in the message.
                if (tDatalistDataListDefinition != null)
                {
                    // The definition expects a parent id parameter but the request carries none,
                    // so the reply is success with the number 1 and no layout, instead of 2 with
                    // the full layout below.
                    if ((tDatalistDataListDefinition.TELNEREXParentRecordIdParameterName != null) && ((tParentRecordId == "") || (tParentRecordId == null)))
                    {
                        // Only the number 1 and nulls are sent; the client gets no columns,
                        // options or buttons in this case.
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", 1, null, null, null, null, null), JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        // Prepara le colonne per DataTables
                        List<dataTablesColumn> tDataTablesColumn = GetDataTablesColumns(tDatalistDataListDefinition, null);

                        // Opzioni
                        dataListOptions tDataListOptions = new dataListOptions();
                        // Display flags are copied one to one from the definition into the
                        // client-side options object.
                        tDataListOptions.showAddButton = tDatalistDataListDefinition.TELNEREXShowAddButton;
                        tDataListOptions.showDeleteButton = tDatalistDataListDefinition.TELNEREXShowDeleteButton;
                        tDataListOptions.showEditButton = tDatalistDataListDefinition.TELNEREXShowEditButton;
                        tDataListOptions.showRefreshButton = tDatalistDataListDefinition.TELNEREXShowRefreshButton;
                        tDataListOptions.giveFeedBackToParent = tDatalistDataListDefinition.TELNEREXGiveFeedBackToParent;
                        tDataListOptions.pageLength = tDatalistDataListDefinition.TELNEREXPageLength;
                        tDataListOptions.groupColumn = tDatalistDataListDefinition.TELNEREXGroupColumn;
                        tDataListOptions.scrollToElementOnClick = tDatalistDataListDefinition.TELNEREXScrollToElementOnClick;
                        tDataListOptions.selectFirstRowAfterInitialize = tDatalistDataListDefinition.TELNEREXSelectFirstRowAfterInitialize;
                        tDataListOptions.selectLastRowAfterInitialize = tDatalistDataListDefinition.TELNEREXSelectLastRowAfterInitialize;
                        tDataListOptions.showExportButton = tDatalistDataListDefinition.TELNEREXShowExportButton;


                        // Bottoni della datalist
                        List<dataListButton> tDataListButtons = new List<dataListButton>();
                        // Buttons keep the definition's order; TELNEREXCustomDatalistButtonClick
                        // later finds a button by this same TELNEREXButtonName.
                        foreach (DatalistButtonDefinition tDataListDataListButtonDef in tDatalistDataListDefinition.TELNEREXDatalistButtons)
                        {
                            dataListButton tDataListButton = new dataListButton();
                            tDataListButton.buttonName = tDataListDataListButtonDef.TELNEREXButtonName;
                            tDataListButton.customData = tDataListDataListButtonDef.TELNEREXCustomData;
                            tDataListButton.allowMultipleSelectedRows = tDataListDataListButtonDef.TELNEREXAllowMultipleSelectedRows;
                            tDataListButton.customFormToOpen = tDataListDataListButtonDef.TELNEREXCustomFormToOpen;
                            tDataListButton.icon = tDataListDataListButtonDef.TELNEREXIcon;
                            tDataListButton.questionBeforeExecution = tDataListDataListButtonDef.TELNEREXQuestionBeforeExecution;
                            tDataListButton.requireExistingParentEntity = tDataListDataListButtonDef.TELNEREXRequireExistingParentEntity;
                            tDataListButton.requireSelectedRow = tDataListDataListButtonDef.TELNEREXRequireSelectedRow;
                            tDataListButton.toolTip = tDataListDataListButtonDef.TELNEREXToolTip;
                            tDataListButton.saveParentFormBeforeExecution = tDataListDataListButtonDef.TELNEREXSaveParentFormBeforeExecution;
                            tDataListButtons.Add(tDataListButton);
                        }

                        // Checkboxes
                        List<dataListCheck> tDataListChecks = new List<dataListCheck>();
                        // Check groups are flattened into one list; isFirstOfGroup marks where a
                        // group starts. For groups [A,B] and [C], the flags come out A=true,
                        // B=false, C=true.
                        foreach (DatalistCheckGroupDefinition tDatalistCheckGroupDef in tDatalistDataListDefinition.TELNEREXDatalistCheckGroups)
                        {
                            // Reset for each group, so the first check of every group gets true.
                            Boolean tIsFirstOfGroup = true;
                            foreach (DatalistCheckDefinition tDatalistCheckDef in tDatalistCheckGroupDef.TELNEREXDatalistChecks)
                            {
                                dataListCheck tDataListCheck = new dataListCheck();
                                tDataListCheck.caption = tDatalistCheckDef.TELNEREXCaption;
                                tDataListCheck.checkName = tDatalistCheckDef.TELNEREXCheckName;
                                tDataListCheck.isChecked = tDatalistCheckDef.TELNEREXIsChecked;
                                tDataListCheck.isFirstOfGroup = tIsFirstOfGroup;
                                tDataListChecks.Add(tDataListCheck);
                                tIsFirstOfGroup = false;
                            }
                        }

                        // groupColumn indexes the column list built from the view's raw columns,
                        // so 0 (the first raw column) never triggers hiding. An index past the
                        // list's end throws ArgumentOutOfRangeException, which the catch turns
                        // into an error result.
                        if (tDataListOptions.groupColumn > 0)
                        {
                            if (tDataListOptions.groupColumn > 0)
                                tDataTablesColumn[tDataListOptions.groupColumn].visible = false;
                        }

                        // Elenco datalist figlie
                        List<string> tChildDataLists = tDatalistDataListDefinition.TELNEREXChildDataLists;

                        // Elenco form figli
                        List<string> tBoundFormsNames = tDatalistDataListDefinition.TELNEREXBoundForms;

                        // Elenco delle breadcrumb in caso di datalist search
                        List<dataListBreadCrumb> tDataListBreadCrumbs = new List<dataListBreadCrumb>();
                        // Breadcrumbs are copied as name and id pairs, in the definition's order.
                        foreach (DataListBreadCrumbDefinition tDataListBreadCrumbDef in tDatalistDataListDefinition.TELNEREXDataListBreadCrumbDefinitions)
                        {
                            dataListBreadCrumb tDataListBreadCrumb = new dataListBreadCrumb();
                            tDataListBreadCrumb.name = tDataListBreadCrumbDef.TELNEREXName;
                            tDataListBreadCrumb.id = tDataListBreadCrumbDef.TELNEREXId;
                            tDataListBreadCrumbs.Add(tDataListBreadCrumb);
                        }

                        // The number 2 marks a full layout. The reply carries options, columns,
                        // child lists, bound forms, custom data, buttons, checks, breadcrumbs and
                        // the parent id as it was received.
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "",
                           2, tDataListOptions, tDataTablesColumn, tChildDataLists, tBoundFormsNames, tDatalistDataListDefinition.TELNEREXCustomData, tDataListButtons, tDataListChecks, tDataListBreadCrumbs, tParentRecordId),
                           JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    // Thrown here and caught just below, so the client sees this text at error
                    // level.
                    throw new Exception("Definizione non trovata per la Datalist '" + tDataListName + "'");
                }
            }
            catch (Exception ex)
            {
                // Maps the exception to warning, security or error JSON; see
                // TELNEREXUtilityGetExceptionResult.
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }

        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXGetDatalistPage()
        {
            // Failures here return HTTP 500 with the message as status description, not ajaxResult
            // JSON, so the grid's ajax request itself fails.
            try
            {
                string tDataListName = Request.Form["BELTEVAN_DATALIST_NAME"];
                string tParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                String tLinkFieldName = Request.Form["BELTEVAN_LINKFIELD_NAME"];
                String tLinkFieldEntityId = Request.Form["BELTEVAN_LINKFIELD_ENTITY_ID"];
                String tLinkFieldOwnerEntityId = Request.Form["BELTEVAN_LINKFIELD_OWNER_ENTITY_ID"];
                // BELTEVAN_PARENT_KEYS is a JSON array of [name, value] pairs, as
                // GetDataViewEngine reads them. For [["CODE","X1"]] it adds "@CODE" = "X1".
                // Anything that is not a JSON array becomes null through the "as" cast.
                object[] tParentKeys = Request.Form["BELTEVAN_PARENT_KEYS"] == null ? null : (new JavaScriptSerializer().DeserializeObject(Request.Form["BELTEVAN_PARENT_KEYS"]) as Object[]);
                String tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                // BELTEVAN_CUSTOM_CHECKS is a JSON array of check names; GetDataViewEngine matches
                // them against TELNEREXCheckName.
                object[] tCustomChecks = Request.Form["BELTEVAN_CUSTOM_CHECKS"] == null ? null : (new JavaScriptSerializer().Deserialize(Request.Form["BELTEVAN_CUSTOM_CHECKS"], typeof(object[])) as Object[]);
                // The following fields are DataTables' server-side parameters. GetValues returns
                // null for a missing key, so indexing [0] throws and the request ends in a 500.
                string tDraw = Request.Form.GetValues("draw")[0];
                // start is a zero-based row offset and length is the page size. For start=20 and
                // length=10, GetDataPage receives 20 and 30.
                int tFirstRecord = Convert.ToInt32(Request.Form.GetValues("start")[0]);
                int tRecordToLoad = Convert.ToInt32(Request.Form.GetValues("length")[0]);
                // Only the first sort column is used. Its index counts the raw columns, including
                // column 0, which GetDataViewEngine treats as "no custom sort".
                int tSortColumn = Convert.ToInt32(Request.Form.GetValues("order[0][column]")[0]);
                string tSortDirection = Request.Form.GetValues("order[0][dir]")[0];
                string tFullTextSearch = Request.Form.GetValues("search[value]")[0];

                // The definition comes either from a list name or from a link field; if neither
                // yields one, the exception below is thrown.
                DatalistDefinition tDatalistDataListDefinition = null;
                // A name starting with "TELNEREX_" selects a built-in definition. Only
                // TELNEREX_FILE_HISTORY is known, and any other such name gives null.
                if ((tDataListName != null) && (tDataListName != ""))
                {
                    // DATALIST NAME
                    if (tDataListName.StartsWith("TELNEREX_"))
                    {
                        // Standard
                        tDatalistDataListDefinition = this.GetStandardDatalistDefinition(tDataListName, tParentRecordId, tCustomData);
                    }
                    else
                    {
                        // Prende la definizione della datalist
                        tDatalistDataListDefinition = TELNEREXOnRetrieveDatalistDefinition(tDataListName, tParentRecordId);
                    }
                }
                else if ((tLinkFieldName != null) && (tLinkFieldName != ""))
                {
                    // LINKFIELD NAME
                    LinkFieldDefinition tLinkFieldDefinition = GetLinkFieldDefinition(tLinkFieldName, tCustomData, tLinkFieldOwnerEntityId, tLinkFieldEntityId);
                    // For a link field, the browse list is the definition held by the link field,
                    // optionally with extra SQL parameters.
                    if (tLinkFieldDefinition != null)
                    {
                        tDatalistDataListDefinition = tLinkFieldDefinition.TELNEREXDatalistDefinition;
                        // The callback builds parameters from the owner entity id and the entity
                        // id. When it returns false, its ErrorMessage is thrown and the request
                        // fails with a 500.
                        if (tLinkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction != null)
                        {
                            ErrorMessage tError = null;
                            List<SqlParameter> tParameters = null;
                            if (!tLinkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction(tLinkFieldOwnerEntityId, tLinkFieldEntityId, out tParameters, out tError)) throw new ErrorMessageException(tError);
                            // Parameters are merged by name into the definition's where-clause
                            // parameters. A name that is already present makes SortedList.Add
                            // throw.
                            if ((tParameters != null) && (tParameters.Count > 0))
                            {
                                if (tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters == null) tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                                foreach (SqlParameter tParam in tParameters)
                                {
                                    tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add(tParam.ParameterName, tParam.Value);
                                }
                            }
                        }
                    }
                }

                // Reached with null when no path produced a definition, including a link field
                // hook that returned null.
                if (tDatalistDataListDefinition != null)
                {
                    // Prepara il motore di dati    
                    IDataViewEngine tDataViewEngine = GetDataViewEngine(tDatalistDataListDefinition, tParentRecordId, tCustomChecks, tParentKeys, tFullTextSearch, tSortColumn, tSortDirection);
                    // Filled by GetDataPage through its out parameter.
                    int tRecordCount = 0;
                    // The last index is passed as first + length, so for start=0 and length=25 the
                    // engine receives 0 and 25.
                    List<List<object>> tPageData = this.GetDataPage(tDatalistDataListDefinition, tDataViewEngine, tFirstRecord, tFirstRecord + tRecordToLoad, out tRecordCount);
                    // draw is echoed back as a number so that DataTables can match the reply to
                    // its request. The same count is sent as both recordsTotal and
                    // recordsFiltered.
                    return Json(new { draw = Convert.ToInt32(tDraw), recordsTotal = tRecordCount, recordsFiltered = tRecordCount, data = tPageData }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Thrown and caught below, which turns it into the HTTP 500 reply.
                    throw new Exception("Definizione datalist non trovata");
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the HTTP status description.
                return new HttpStatusCodeResult((int)HttpStatusCode.InternalServerError,  ex.Message);
            }
        }

        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXCustomDatalistButtonClick()
        {
            try
            {
                // A JSON string array of the selected rows' keys, passed unchanged to the button
                // handler; null when the field is absent.
                string[] tSelectedKeys = Request.Form["BELTEVAN_SELECTED_KEYS"] == null ? null : (string[])new JavaScriptSerializer().Deserialize(Request.Form["BELTEVAN_SELECTED_KEYS"], typeof(string[]));
                String tParentRecordRid = Request.Form["BELTEVAN_PARENT_RECORD_ID"];

                string tDataListName = Request.Form["BELTEVAN_DATALIST_NAME"];
                string tButtonName = Request.Form["BELTEVAN_BUTTON_NAME"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];

                BoundEntity tBoundEntity = null;

                ErrorMessage tError = null;

                // With a parent id, the RECO is read to find the concrete entity that owns that
                // id. Without one, the handler receives a null bound entity.
                if ((tParentRecordRid != "") && (tParentRecordRid != null))
                {
                    // The RECO instance comes from the session's connection; its id must be set
                    // before Read.
                    RECO tReco = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                    tReco.ID_RGD = tParentRecordRid;
                    // Read fails with an ErrorMessage, for example when no record has this id, and
                    // it is rethrown for the catch below.
                    if (!tReco.Read(out tError))
                        throw new ErrorMessageException(tError);
                    // Resolves the concrete BoundEntity behind the RECO; passing null lets the
                    // method pick it.
                    if (!tReco.GetBoundEntityInstance(null, out tBoundEntity, out tError))
                        throw new ErrorMessageException(tError);
                }

                // Stays null when no button name matches, and the reply is then success with a
                // null result.
                buttonResult tResult = null;

                // Prende la definizione della datalist
                DatalistDefinition tDatalistDataListDefinition = TELNEREXOnRetrieveDatalistDefinition(tDataListName, tParentRecordRid);
                // The definition is used without a null check. A null from the hook raises
                // NullReferenceException, which the catch turns into an error result.
                foreach (DatalistButtonDefinition tDataListDataListButtonDef in tDatalistDataListDefinition.TELNEREXDatalistButtons)
                {
                    // The first button whose name matches runs; success ends the loop and failure
                    // throws its ErrorMessage.
                    if (tDataListDataListButtonDef.TELNEREXButtonName == tButtonName)
                    {
                        // The handler receives the parent entity, the custom data and the selected
                        // keys, and returns a buttonResult that goes back to the client.
                        if (tDataListDataListButtonDef.TELNEREXRaiseDatalistButtonClick(tBoundEntity, tCustomData, tSelectedKeys, out tResult, out tError))
                            break;
                        else
                            throw new ErrorMessageException(tError);
                    }
                }

                // Success level, with whatever buttonResult the handler produced.
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", tResult), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }

        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXDeleteRecord()
        {
            // Any read, resolve or delete failure becomes a warning, security or error result
            // through the catch.
            try
            {
                string tRecordId = Request.Form["BELTEVAN_RECORD_ID"];

                // Legge il RECO
                RECO tReco = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                // The generic RECO is read first because only it can tell which concrete entity
                // class owns this id.
                tReco.ID_RGD = tRecordId;
                ErrorMessage tError = null;

                // Read must succeed before GetBoundEntityInstance, which depends on the data just
                // loaded.
                if (!tReco.Read(out tError))
                    throw new ErrorMessageException(tError);

                // Ricava la classe interna
                BoundEntity tBoundEntity = null;
                // The delete runs on the concrete entity returned here, not on the RECO.
                if (!tReco.GetBoundEntityInstance(null, out tBoundEntity, out tError))
                    throw new ErrorMessageException(tError);

                // Cancella
                if (!tBoundEntity.Delete(null, out tError))
                    throw new ErrorMessageException(tError);

                // Success carries no payload; the client is expected to refresh the list itself.
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }

        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXPrepareDatalistFormDialog()
        {
            // Returns only what the client needs to open the list's edit form; no columns or data
            // are built.
            try
            {
                // Legge i parametri della maschera richiesta
                string tDataListName = Request.Form["BELTEVAN_DATALIST_NAME"];
                // Passed to the hook so that the definition can depend on the parent record.
                string tParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];

                // Prende la definizione della datalist
                DatalistDefinition tDatalistDataListDefinition = TELNEREXOnRetrieveDatalistDefinition(tDataListName, tParentRecordId);
                // A null definition throws below with the list name.
                if (tDatalistDataListDefinition != null)
                {
                    // Sends the target form name, the field on that form that takes the parent id,
                    // and the list's custom data.
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "",
                        tDatalistDataListDefinition.TELNEREXTargetFormName, tDatalistDataListDefinition.TELNEREXTargetFormParentFieldName, tDatalistDataListDefinition.TELNEREXCustomData),
                        JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Thrown and caught below, so the client sees this message at error level.
                    throw new Exception("Definizione non trovata per la datalist '" + tDataListName + "'");
                }
            }
            catch (Exception ex)
            {
                // Shared exception mapping for JSON results.
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }
        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXGetFileSummary()
        {
            // Returns a file name, a count of previous versions and a flag for applicable
            // profiles; with no usable input these stay "", 0 and false.
            try
            {
                string lFileRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string lEntityId = Request.Form["BELTEVAN_ENTITY_ID"];
                string lFieldName = Request.Form["BELTEVAN_FIELD_NAME"];
                string lFileName = "";
                Int32 lPreviousVersionCount = 0;
                ErrorMessage lError = null;
                List<KeyValuePair<string, string>> lProfiles = null;
                // There are two modes: a record id reads the file itself, while an entity id plus
                // a field name only counts previous versions.
                if ((lFileRecordId != null) && (lFileRecordId != ""))
                {
                    // Legge il RECO
                    RECO lReco = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                    lReco.ID_RGD = lFileRecordId;
                    if (!lReco.Read(out lError)) throw new ErrorMessageException(lError);
                    FPTR lFptr = null;
                    // A RECO with this model code is an FPTR record, so the FPTR is read and its
                    // IDFILE_UID names the FILE. For any other code the id itself is taken as the
                    // FILE record.
                    if (lReco.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-DMS-FPTR")
                    {
                        lFptr = (FPTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FPTR));
                        lFptr.ID_RGD = lFileRecordId;
                        if (!lFptr.Read(out lError)) throw new ErrorMessageException(lError);
                    }
                    FILE lFile = (FILE)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FILE));
                    // Either the FPTR's file id or the record id passed in, as decided above.
                    lFile.ID_RGD = lFptr != null ? lFptr.IDFILE_UID : lFileRecordId;
                    if (!lFile.Read(out lError)) throw new ErrorMessageException(lError);
                    // The base name of the file; for an FPTR it is extended below.
                    lFileName = lFile.NOME_TXG;
                    if (lFptr != null)
                    {
                        // The FPTR note is appended in parentheses when present, so "report.pdf"
                        // with the note "v2" becomes "report.pdf (v2)".
                        lFileName += (lFptr != null && lFptr.NOTE_TXG != null ? " (" + lFptr.NOTE_TXG + ")" : "");
                        // Both queries run only for FPTR records; a plain FILE keeps a count of 0
                        // and no profiles.
                        if (!lFptr.TELNEREXVersioniPrecedenti(out lPreviousVersionCount, out lError)) throw new ErrorMessageException(lError);
                        if (!lFptr.TELNEREXGetProfiliFirmaApplicabili(out lProfiles, out lError)) throw new ErrorMessageException(lError);
                    }
                }
                else
                {
                    // Both the entity id and the field name must be non-empty; otherwise the reply
                    // keeps "", 0 and false.
                    if ((lEntityId != null) && (lEntityId != "") && (lFieldName != null) && (lFieldName != ""))
                    {
                        // A fresh FPTR is used without Read, because this overload takes the
                        // entity and field directly.
                        FPTR lFptr = (FPTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FPTR));
                        if (!lFptr.TELNEREXVersioniPrecedenti(lEntityId, lFieldName, out lPreviousVersionCount, out lError))
                            throw new ErrorMessageException(lError);
                    }
                }
                // The last value is true only if TELNEREXGetProfiliFirmaApplicabili returned at
                // least one entry.
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", lFileName, lPreviousVersionCount, (lProfiles != null && lProfiles.Count > 0)), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }
        //****************************************************************
        [HttpGet]
        public ActionResult TELNEREXOpenFile(string id)
        {
            // Errors here return ajaxResult JSON, not a file, so the browser receives JSON in
            // place of the download.
            try
            {
                // The id is resolved the same way as in TELNEREXGetFileSummary: RECO first, then
                // FPTR if the model code matches, then FILE.
                RECO lReco = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                lReco.ID_RGD = id;
                ErrorMessage lError = null;
                if (!lReco.Read(out lError)) throw new ErrorMessageException(lError);
                FPTR lFptr = null;
                // Same model-code test as in TELNEREXGetFileSummary.
                if (lReco.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-DMS-FPTR")
                {
                    lFptr = (FPTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FPTR));
                    lFptr.ID_RGD = id;
                    if (!lFptr.Read(out lError)) throw new ErrorMessageException(lError);
                }
                // The FILE id is either the FPTR's IDFILE_UID or the id itself.
                FILE lFile = (FILE)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FILE));
                lFile.ID_RGD = lFptr != null ? lFptr.IDFILE_UID : id;
                if (!lFile.Read(out lError)) throw new ErrorMessageException(lError);
                // The whole file is buffered in memory before it is sent.
                MemoryStream tMemoryStream = new MemoryStream();
                // Open writes the content into the stream and leaves its position at the end.
                if (!lFile.Open(tMemoryStream, out lError)) throw new ErrorMessageException(lError);
                // Rewinds the stream; without this, the File result would read from the end and
                // send an empty body.
                tMemoryStream.Position = 0;
                // Passing a download name makes MVC send the content as an attachment named
                // NOME_TXG, with the type given by GetContentType.
                return File(tMemoryStream, lFile.GetContentType(), lFile.NOME_TXG);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }
        //****************************************************************
        [HttpGet]
        public ActionResult TELNEREXDownloadFile(string id)
        {
            // Same steps as TELNEREXOpenFile, with the same JSON reply on failure.
            try
            {
                RECO lReco = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                lReco.ID_RGD = id;
                ErrorMessage lError = null;
                // A failed RECO read stops the download with an error result.
                if (!lReco.Read(out lError)) throw new ErrorMessageException(lError);
                FPTR lFptr = null;
                // Same model-code test as in the other file actions.
                if (lReco.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-DMS-FPTR")
                {
                    lFptr = (FPTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FPTR));
                    lFptr.ID_RGD = id;
                    if (!lFptr.Read(out lError)) throw new ErrorMessageException(lError);
                }
                // The FILE is read from the FPTR's file id or from the id itself.
                FILE lFile = (FILE)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FILE));
                lFile.ID_RGD = lFptr != null ? lFptr.IDFILE_UID : id;
                if (!lFile.Read(out lError)) throw new ErrorMessageException(lError);
                // Buffered in memory, then rewound below so that it is sent from the start.
                MemoryStream tMemoryStream = new MemoryStream();
                if (!lFile.Open(tMemoryStream, out lError)) throw new ErrorMessageException(lError);
                // Without the rewind, the response body would be empty.
                tMemoryStream.Position = 0;
                // Sent as an attachment named after the stored file.
                return File(tMemoryStream, lFile.GetContentType(), lFile.NOME_TXG);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }
        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXPrepareFileHistoryListDialog()
        {
            // Builds the layout for the previous-versions dialog; the rows come later through
            // TELNEREXGetDatalistPage with the "TELNEREX_FILE_HISTORY" name.
            try
            {
                // Used only when no field name is sent.
                string lFptrRecordId = Request.Form["BELTEVAN_FPTR_ID"];
                string lEntityId = Request.Form["BELTEVAN_ENTITY_ID"];
                string lFieldName = Request.Form["BELTEVAN_FIELD_NAME"];
                DatalistDefinition tDatalistDataListDefinition = null;
                // A field name selects the entity-plus-field history; otherwise the history of a
                // single FPTR is used.
                if ((lFieldName != null) && (lFieldName != ""))
                {
                    // Gets a new definition built on the second history view, with two parameters.
                    tDatalistDataListDefinition = this.GetFileHistoryDatalistDefinition(lEntityId, lFieldName);
                }
                else
                {
                    // Gets a new definition built on the first history view, with one parameter.
                    tDatalistDataListDefinition = this.GetFileHistoryDatalistDefinition(lFptrRecordId);
                }
                // No filter pairs are passed, so only the definition's own parameters reach the
                // engine.
                List<dataTablesColumn> tDataTablesColumn = GetDataTablesColumns(tDatalistDataListDefinition, null);
                // Options are copied as in TELNEREXPrepareDatalist, plus selectOnlyOneRecord but
                // without buttons, checks or grouping.
                dataListOptions tDataListOptions = new dataListOptions();
                tDataListOptions.showAddButton = tDatalistDataListDefinition.TELNEREXShowAddButton;
                tDataListOptions.showDeleteButton = tDatalistDataListDefinition.TELNEREXShowDeleteButton;
                tDataListOptions.showEditButton = tDatalistDataListDefinition.TELNEREXShowEditButton;
                tDataListOptions.showRefreshButton = tDatalistDataListDefinition.TELNEREXShowRefreshButton;
                tDataListOptions.selectOnlyOneRecord = tDatalistDataListDefinition.TELNEREXSelectOnlyOneRecord;
                tDataListOptions.pageLength = tDatalistDataListDefinition.TELNEREXPageLength;
                tDataListOptions.showExportButton = tDatalistDataListDefinition.TELNEREXShowExportButton;
                // The reply carries the columns, the options and the dialog title "Versioni
                // precedenti".
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", tDataTablesColumn, tDataListOptions, "Versioni precedenti"), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }





        //****************************************************************
        [HttpPost]
        public ActionResult TELNEREXGetDatalistExcelExportedList()
        {
            // Failures return HTTP 500 with the message, like the page action.
            try
            {
                string tDataListName = Request.Form["BELTEVAN_DATALIST_NAME"];
                string tParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                // Same [name, value] pair format as in TELNEREXGetDatalistPage.
                object[] tParentKeys = Request.Form["BELTEVAN_PARENT_KEYS"] == null ? null : (new JavaScriptSerializer().DeserializeObject(Request.Form["BELTEVAN_PARENT_KEYS"]) as Object[]);
                String tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                object[] tCustomChecks = Request.Form["BELTEVAN_CUSTOM_CHECKS"] == null ? null : (new JavaScriptSerializer().Deserialize(Request.Form["BELTEVAN_CUSTOM_CHECKS"], typeof(object[])) as Object[]);
                // Convert.ToInt32 returns 0 for a missing field, and 0 means no custom sort order.
                int tSortColumn = Convert.ToInt32(Request.Form["BELTEVAN_ORDER_COLUMN"]);
                // Only "desc" in any case gives DESC; any other value, null included, sorts
                // ascending.
                string tSortDirection = Request.Form["BELTEVAN_ORDER_DIRECTION"]; ;
                // Passed to the engine as the full-text search, as in the page action.
                string tFullTextSearch = Request.Form["BELTEVAN_SEARCH_STRING"];

                // Only the list-name paths are supported here; a link field list cannot be
                // exported.
                DatalistDefinition tDatalistDataListDefinition = null;
                // An empty or missing name leaves the definition null and leads to the exception
                // below.
                if ((tDataListName != null) && (tDataListName != ""))
                {
                    // DATALIST NAME
                    if (tDataListName.StartsWith("TELNEREX_"))
                    {
                        // Standard
                        tDatalistDataListDefinition = this.GetStandardDatalistDefinition(tDataListName, tParentRecordId, tCustomData);
                    }
                    else
                    {
                        // Prende la definizione della datalist
                        tDatalistDataListDefinition = TELNEREXOnRetrieveDatalistDefinition(tDataListName, tParentRecordId);
                    }
                }

                // From here on the steps match the page action, but every matching row is exported
                // instead of one page.
                if (tDatalistDataListDefinition != null)
                {
                    // Prepara il motore di dati    
                    IDataViewEngine tDataViewEngine = GetDataViewEngine(tDatalistDataListDefinition, tParentRecordId, tCustomChecks, tParentKeys, tFullTextSearch, tSortColumn, tSortDirection);

                    // The header is slate blue (0x78,0x7D,0x96) with white text and borders; even
                    // rows are white and odd rows are light grey (240).
                    DataViewEngineBase.TELNEREXExcelExportSkin tExportSkin = new DataViewEngineBase.TELNEREXExcelExportSkin();
                    tExportSkin.LIST_EVENROW_BACKGROUNDCOLOR = Color.FromArgb(255, 255, 255);
                    tExportSkin.LIST_HEADER_BACKGROUNDCOLOR = Color.FromArgb(0x78, 0x7D, 0x96);
                    tExportSkin.LIST_HEADER_BORDERCOLOR = Color.FromArgb(255, 255, 255);
                    tExportSkin.LIST_HEADER_FORECOLOR = Color.FromArgb(255, 255, 255);
                    tExportSkin.LIST_ODDROW_BACKGROUNDCOLOR = Color.FromArgb(240, 240, 240);

                    // Produce il file Excel
                    Byte[] tExcelBytes = null;
                    // Set by the export call when it fails, then thrown.
                    ErrorMessage tError = null;
                    // The engine must derive from DataViewEngineBase, or the cast throws
                    // InvalidCastException and the request ends in a 500. The bytes are sent back
                    // as a Base64 string inside the JSON.
                    if (!((DataViewEngineBase)tDataViewEngine).TELNEREXGetExcelExportedList(tExportSkin, null, out tExcelBytes, out tError))
                        throw new ErrorMessageException(tError);                    

                    // Restituisce il file Excel
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", Convert.ToBase64String(tExcelBytes)), JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Thrown when the name is empty or no definition matched, and turned into a
                    // 500 by the catch.
                    throw new Exception("Definizione datalist non trovata");
                }
            }
            catch (Exception ex)
            {
                // The status description carries the message, as in TELNEREXGetDatalistPage.
                return new HttpStatusCodeResult((int)HttpStatusCode.InternalServerError,  ex.Message);
            }
        }



        //****************************************************************
        // Metodi che li control può specializzare
        //****************************************************************
        protected virtual DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            // Questo metodo può essere overloadato dai Controller in rispondenza alle datalist dichiarate nei layout
            return null;
        }

        //****************************************************************
        private DatalistDefinition GetStandardDatalistDefinition(string theDataListName, string theParentRecordId, string theCustomData)
        {
            // TELNEREX_FILE_HISTORY is the only built-in name; every other name returns null.
            if (theDataListName == "TELNEREX_FILE_HISTORY")
            {
                // Non-empty custom data is taken as a field name, with the parent id as entity id.
                // For example, parent "E1" with custom data "ALLEGATO" uses the entity-and-field
                // view.
                if ((theCustomData != null) && (theCustomData != ""))
                {
                    // Same overload as the dialog's field-name branch, so the dialog and its pages
                    // query the same view.
                    return GetFileHistoryDatalistDefinition(theParentRecordId, theCustomData);
                }
                else
                {
                    // Without custom data the parent id is taken as an FPTR id.
                    return GetFileHistoryDatalistDefinition(theParentRecordId);
                }
            }
            // A null return makes the calling action throw its "not found" error.
            return null;
        }

        //****************************************************************
        private DatalistDefinition GetFileHistoryDatalistDefinition(string theRecordId)
        {
            // A new definition is built on each call, so adding parameters to it cannot clash with
            // another request.
            DatalistDefinition tDatalistDataListDefinition = new DatalistDefinition();
            // The list is read-only (no add, delete or edit), with export on, single selection and
            // 20 rows per page.
            tDatalistDataListDefinition.MSTDBViewName = "DMS_FPTR_CRONOLOGIA_LIST";
            tDatalistDataListDefinition.TELNEREXShowAddButton = false;
            tDatalistDataListDefinition.TELNEREXShowDeleteButton = false;
            tDatalistDataListDefinition.TELNEREXShowEditButton = false;
            tDatalistDataListDefinition.TELNEREXShowExportButton = true;
            tDatalistDataListDefinition.TELNEREXAllowMultiSelect = false;
            tDatalistDataListDefinition.TELNEREXPageLength = 20;
            tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
            // The only filter is the FPTR id under the parameter name @IDFPTR___UID.
            tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add("@IDFPTR___UID",theRecordId);
            // Row formatting rewrites the size and name columns; see
            // myDatalistDefinition1_TELNEREXOnFormattingRowFunction.
            tDatalistDataListDefinition.TELNEREXOnFormattingRowFunction = new DatalistDefinition.TELNEREXOnFormattingRowFunctionHandler(myDatalistDefinition1_TELNEREXOnFormattingRowFunction);
            return tDatalistDataListDefinition;
        }

        //****************************************************************
        private DatalistDefinition GetFileHistoryDatalistDefinition(string theEntityId, string theFieldName)
        {
            // Same settings as the FPTR-id overload, but the view is filtered by entity and field.
            DatalistDefinition tDatalistDataListDefinition = new DatalistDefinition();
            // A different view from the single-FPTR overload.
            tDatalistDataListDefinition.MSTDBViewName = "DMS_FPTR_CRONOLOGIA_LIST2";
            tDatalistDataListDefinition.TELNEREXShowAddButton = false;
            tDatalistDataListDefinition.TELNEREXShowDeleteButton = false;
            tDatalistDataListDefinition.TELNEREXShowEditButton = false;
            tDatalistDataListDefinition.TELNEREXShowExportButton = true;
            tDatalistDataListDefinition.TELNEREXAllowMultiSelect = false;
            tDatalistDataListDefinition.TELNEREXPageLength = 20;
            tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
            // Two parameters, @IDENTITY_UID and @CMPONOME_TXC, carry the entity id and the field
            // name.
            tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add("@IDENTITY_UID", theEntityId);
            tDatalistDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add("@CMPONOME_TXC", theFieldName);
            // Shares the same row formatter, so both views must put id, name and size in columns
            // 0, 1 and 2.
            tDatalistDataListDefinition.TELNEREXOnFormattingRowFunction = new DatalistDefinition.TELNEREXOnFormattingRowFunctionHandler(myDatalistDefinition1_TELNEREXOnFormattingRowFunction);
            return tDatalistDataListDefinition;
        }

        //****************************************************************
        private void myDatalistDefinition1_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // The size must arrive as a boxed Int64; any other type makes the unboxing throw
            // InvalidCastException.
            Int64 tSize = (Int64)theDataRow[2];
            // Above 1048576 the value is divided by 1048576 and labelled GB, so 3,500,000 gives
            // "3.3 GB"; above 1024 it is divided by 1024 and labelled MB, so 1536 gives "1.5 MB";
            // otherwise it is shown as is, labelled KB.
            if (tSize > 1024 * 1024)
            {
                // "#,##0.#" shows at most one decimal and uses the current culture's separators.
                theRow[2] = (((Decimal)tSize) / ((Decimal)(1024 * 1024))).ToString("#,##0.#") + " GB";
            }
            else if (tSize > 1024)
            {
                // 2048 / 1024 gives "2 MB", with no trailing decimal.
                theRow[2] = (((Decimal)tSize) / ((Decimal)(1024))).ToString("#,##0.#") + " MB";
            }
            else
            {
                // Values up to 1024 are shown undivided, so 512 gives "512 KB".
                theRow[2] = (((Decimal)tSize)).ToString("#,##0.#") + " KB";
            }

            // The name is HTML-encoded because it becomes the link text.
            string tFileName = HttpUtility.HtmlEncode(theDataRow[1].ToString());
            // The id sits in a JavaScript string inside an HTML attribute. It is JS-encoded first
            // and attribute-encoded last, because the browser decodes the attribute before it runs
            // the script.
            String tId = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(theDataRow[0].ToString()));
            // The link opens the relative URL TELNEREXOpenFile/{id} in a window named after the
            // id, so opening the same file again reuses that window.
            theRow[1] = "<a href=\"javascript:void(0)\" onclick=\"window.open('TELNEREXOpenFile/" + tId + "', '" + tId + "');\">" + tFileName + "</a>";
        }

        //****************************************************************
        protected virtual LinkFieldDefinition GetLinkFieldDefinition(String theFieldName, String theCustomData, String theOwnerEntityId, String theEntityId)
        {
            // Questo metodo può essere overloadato dai Controller in rispondenza ai linkfield dei form
            return null;
        }

        //****************************************************************
        protected List<dataTablesColumn> GetDataTablesColumns(DatalistDefinition theDataListDefinition, Object[] theFilterParameters)
        {
            // Legge e formatta la definizione delle colonne da inviare a DataTables
            if ((theFilterParameters != null) && (theFilterParameters.Length > 0))
            {
                // Filter pairs become "@name" = value entries, as in GetDataViewEngine. Both
                // callers shown here pass null.
                if (theDataListDefinition.TELNEREXOffsetWhereClauseParameters == null) theDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                foreach (object[] tFilterParameter in theFilterParameters)
                {
                    theDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add("@" + tFilterParameter[0].ToString(), tFilterParameter[1].ToString());
                }
            }
            // This engine is built only to read column metadata, so no where clause is given; the
            // parameters are passed in case the view needs them.
            IDataViewEngine tDataListEngine = SessionManager.GetConnection(Session).GetDataViewEngine(theDataListDefinition.MSTDBViewName, theDataListDefinition.TELNEREXOffsetWhereClauseParameters, null, null, theDataListDefinition.TELNEREXBoundEntityToValidate, theDataListDefinition.TELNEREXBoundEntityForWorkflow);
            // Started with an empty search just to fill RawDataColumns and Fields.
            tDataListEngine.Start("", null, null, null, null, null, null);

            // Estrae le definizioni delle colonne
            List<dataTablesColumn> lDataTablesColumns = new List<dataTablesColumn>();
            // One DataTables column is made per raw column, in the same order as the row arrays
            // from GetDataPage, so indexes line up. A raw column with no matching field stays
            // hidden and untitled.
            foreach (string lColumnName in tDataListEngine.RawDataColumns)
            {
                dataTablesColumn lDataTablesColumn = new dataTablesColumn();
                lDataTablesColumn.visible = false;
                lDataTablesColumn.width = "";
                lDataTablesColumn.type = "";
                lDataTablesColumn.title = "";
                
                // The field is found by name. Its position tf is what TELNEREXIconColumns and
                // TELNEREXHiddenColumns hold, so those lists count fields, not raw columns.
                for (int tf = 0; tf < tDataListEngine.Fields.Count; tf++)
                {
                    DataListColumn lDataListColumn = tDataListEngine.Fields[tf];

                    if (lDataListColumn.Name == lColumnName)
                    {
                        // Icon-style columns are narrow (1px), centred and rendered as HTML, with
                        // no title.
                        if ((theDataListDefinition.TELNEREXIconColumns.Contains(tf) ||
                                 lDataListColumn.ColumnDataType == DataListColumnType.ContactType ||
                                 lDataListColumn.ColumnDataType == DataListColumnType.UDCAttributeDecodedColumn ||
                                 lDataListColumn.ColumnDataType == DataListColumnType.WorkflowStatus))
                        {
                            lDataTablesColumn.visible = true;
                            lDataTablesColumn.width = "1px";
                            lDataTablesColumn.type = "html";
                            lDataTablesColumn.className = "text-center";
                        }
                        else if (lDataListColumn.ColumnDataType == DataListColumnType.WorkflowStatusExt)
                        {
                            lDataTablesColumn.title = lDataListColumn.Caption;
                            lDataTablesColumn.visible = true;
                            lDataTablesColumn.type = "html";
                            lDataTablesColumn.className = "text-left";
                        }
                        else
                        {
                            lDataTablesColumn.title = lDataListColumn.Caption;
                            lDataTablesColumn.visible = true;
                            lDataTablesColumn.type = "string";
                            // Center and Left map directly; any other alignment is shown
                            // right-aligned.
                            lDataTablesColumn.className = (lDataListColumn.Align == DataListAlignment.Center ? "text-center" : (lDataListColumn.Align == DataListAlignment.Left ? "text-left" : "text-right"));
                        }
                        // Se è una colonna di elenco da non visualizzare la nasconde
                        if (theDataListDefinition.TELNEREXHiddenColumns.Contains(tf))
                        {
                            // Hiding is applied last, so it overrides the visibility set by every
                            // branch above.
                            lDataTablesColumn.visible = false;
                        }
                        // Only the first field with this name is used.
                        break;
                    }
                }
                // Every raw column is added, matched or not, so the list length equals the number
                // of raw columns.
                lDataTablesColumns.Add(lDataTablesColumn);
            }
            // The layout is returned to the Prepare actions.
            return lDataTablesColumns;
        }

        //****************************************************************
        private IDataViewEngine GetDataViewEngine(DatalistDefinition theDataListDefinition, string theParentRecordId, Object[] theCustomChecks, Object[] theFilterParameters, String theFullTextSearch, Int32 theSortColumn, String theSortDirection)
        {
            // Prepara la definizione dei dati
            if (theDataListDefinition.TELNEREXParentRecordIdParameterName != null)
            {
                // When the definition names a parent id parameter, that parameter is always added.
                if (theDataListDefinition.TELNEREXOffsetWhereClauseParameters == null) theDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                // A missing or empty parent id becomes a new GUID string, so the parameter always
                // has a value. The filter then matches only rows whose parent id equals that new
                // value.
                theDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add(theDataListDefinition.TELNEREXParentRecordIdParameterName, ((theParentRecordId == "") || (theParentRecordId == null)) ? Guid.NewGuid().ToString() : theParentRecordId);
            }

            // Prepara la definizione dei dati
            if ((theFilterParameters != null) && (theFilterParameters.Length > 0))
            {
                // Created on demand; the definition may come without a parameter list.
                if (theDataListDefinition.TELNEREXOffsetWhereClauseParameters == null) theDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                foreach (object[] tFilterParameter in theFilterParameters)
                {
                    // For [["CODE","X1"]] this adds "@CODE" = "X1". Each element must be an array
                    // with at least two items, or the cast or the index throws.
                    theDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add("@" + tFilterParameter[0].ToString(), tFilterParameter[1].ToString());
                }
            }

            // Prepara la clausola sql dei checkbox
            if (theDataListDefinition.TELNEREXDatalistCheckGroups.Count > 0)
            {
                // Check groups become one SQL condition. With open group G1 (checks a and b sent)
                // and closed group G2 (none sent), the result is "((1=0 OR (Ca OR Cb)) AND
                // (1=1))".
                string tSqlWhereConditions = "";
                foreach (DatalistCheckGroupDefinition tDatalistCheckGroupDefinition in theDataListDefinition.TELNEREXDatalistCheckGroups)
                {
                    string tSqlWhereCondition = "";
                    if ((theCustomChecks != null) && (theCustomChecks.Length > 0))
                    {
                        // The sent names form the outer loop, so the OR terms follow the request's
                        // order; a name sent twice adds its condition twice.
                        foreach (object pCheck in theCustomChecks)
                        {
                            foreach (DatalistCheckDefinition tDatalistCheckDefinition in tDatalistCheckGroupDefinition.TELNEREXDatalistChecks)
                            {
                                if (pCheck.ToString() == tDatalistCheckDefinition.TELNEREXCheckName)
                                {
                                    tSqlWhereCondition += ((tSqlWhereCondition == "") ? "" : " OR ") + tDatalistCheckDefinition.TELNEREXSqlWhereCondition;
                                }
                            }
                        }
                    }
                    // An open group with nothing checked becomes (1=0) and hides every row;
                    // otherwise rows must match at least one checked condition.
                    if (tDatalistCheckGroupDefinition.TELNEREXChecksOpen)
                    {
                        if (tSqlWhereCondition == "")
                            tSqlWhereCondition = "(1=0)";
                        else
                            tSqlWhereCondition = "(1=0 OR (" + tSqlWhereCondition + "))";
                    }
                    else
                    {
                        // A closed group with nothing checked becomes (1=1) and adds no
                        // restriction; otherwise its checked conditions are ANDed in.
                        if (tSqlWhereCondition == "")
                            tSqlWhereCondition = "(1=1)";
                        else
                            tSqlWhereCondition = "(1=1 AND (" + tSqlWhereCondition + "))";
                    }

                    // The opening parenthesis is added with the first group and closed after the
                    // loop, so that all groups are wrapped together.
                    if (tSqlWhereConditions == "")
                        tSqlWhereConditions = "(" + tSqlWhereCondition;
                    else
                        tSqlWhereConditions += " AND " + tSqlWhereCondition;
                }
                // Balances the "(" added for the first group; this only runs when at least one
                // group exists.
                tSqlWhereConditions += ")";

                // Joined with AND to any existing offset where clause; this changes the definition
                // object itself.
                if (theDataListDefinition.TELNEREXOffsetWhereClause == null)
                    theDataListDefinition.TELNEREXOffsetWhereClause = tSqlWhereConditions;
                else
                    theDataListDefinition.TELNEREXOffsetWhereClause = theDataListDefinition.TELNEREXOffsetWhereClause + " AND " + tSqlWhereConditions;
            }

            // The real engine gets the merged parameters and the where clause built above.
            IDataViewEngine tDataViewEngine = SessionManager.GetConnection(Session).GetDataViewEngine(
                theDataListDefinition.MSTDBViewName, theDataListDefinition.TELNEREXOffsetWhereClauseParameters,
                    theDataListDefinition.TELNEREXOffsetWhereClause, null, theDataListDefinition.TELNEREXBoundEntityToValidate, theDataListDefinition.TELNEREXBoundEntityForWorkflow);

            // The full-text search is applied when the engine starts; the sort is set afterwards
            // through the custom ORDER BY.
            tDataViewEngine.Start(theFullTextSearch, null, null, null, null, null, null);

            // Ordinamento custom
            if (theSortColumn > 0)
            {
                // Only DESC or ASC can reach the SQL; any other input gives ASC.
                String tSafeSortDirection = String.Equals(theSortDirection, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
                // Column 0 is the raw first column, so Fields[column - 1] is used, the same offset
                // as in GetDataPage. Sort column 3 orders by Fields[2]; the name is placed in
                // brackets.
                String tOrderBy = "ORDER BY [" + tDataViewEngine.Fields[theSortColumn - 1].Name + "] " + tSafeSortDirection;
                tDataViewEngine.TELNEREXCustomOrderByClause = tOrderBy;
            }

            // The caller reads a page from this engine, or exports it to Excel.
            return tDataViewEngine;
        }

        //****************************************************************
        private List<List<Object>> GetDataPage(DatalistDefinition theDataListDefinition, IDataViewEngine theDataViewEngine, int theFirstRecordIndex, int theLastRecordIndex, out int theRecordCount)
        {
            // Estrae la pagina di dati dal motore di dati
            theRecordCount = 0;
            // The engine returns the rows of the requested range and sets the total count through
            // the out parameter.
            DataTable lDataTable = theDataViewEngine.GetDataPage(theFirstRecordIndex, theLastRecordIndex, false, out theRecordCount);

            // Prepara un array di array da passare all' oggetto json
            List<List<object>> lPageDataArray = new List<List<object>>();
            foreach (DataRow lDataRow in lDataTable.Rows)
            {
                // Modello di business
                String lModelNumber = theDataListDefinition.TELNEREXBoundEntityForWorkflow == null ? null : BindingFigures.GetModelNumber(theDataListDefinition.TELNEREXBoundEntityForWorkflow).MN;
                // The model number comes from the definition's workflow entity (its .MN) when one
                // is set. Otherwise, if the table has a SCHEDA_ATTO column, that row's value is
                // used; it feeds the workflow status text.
                if ((lModelNumber == null) && lDataTable.Columns.Contains("SCHEDA_ATTO")) lModelNumber = lDataRow["SCHEDA_ATTO"].ToString();
                // Estrae le colonne
                List<object> lColumnData = new List<object>();
                // Each row becomes a list of cells in ItemArray order, which matches the column
                // layout sent earlier.
                object[] tItems = lDataRow.ItemArray;
                // Cell 0 and any cell past Fields.Count are passed raw; cell k in between is
                // formatted with Fields[k-1]. With 3 fields and 5 cells, cells 0 and 4 stay raw
                // and cells 1 to 3 are formatted.
                for (int lL = 0; lL < tItems.Length; lL++)
                {
                    if ((lL == 0) || (lL > theDataViewEngine.Fields.Count))  // La colonna 0 è il RID che non è sempre presente in elencazioni relazionali (N:1)
                    {
                        lColumnData.Add(tItems[lL]);
                    }
                    else
                    {
                        String tValue = GetPageRowValue(tItems[lL], theDataViewEngine.Fields[lL - 1].ColumnDataType, lModelNumber);
                        lColumnData.Add(tValue);
                    }
                }
                // The hook sees the original DataRow and can rewrite any cell of the formatted
                // list.
                if (theDataListDefinition.TELNEREXOnFormattingRowFunction != null)
                {
                    theDataListDefinition.TELNEREXOnFormattingRowFunction(theDataListDefinition, lDataRow, ref lColumnData);
                }
                // Rows keep the order of the DataTable.
                lPageDataArray.Add(lColumnData);
            }
            // A list of rows, each a list of cells, serialised as DataTables' "data" array.
            return lPageDataArray;
        }

        //****************************************************************
        private String GetPageRowValue(Object theValue, DataListColumnType theDataListColumnType, String theModelNumber)
        {
            // Cast errors, for example a Double column that is not a decimal, propagate to the
            // calling action.
            try
            {
                // Database nulls become an empty cell whatever the column type.
                if (theValue == DBNull.Value) return "";

                switch (theDataListColumnType)
                {
                    case DataListColumnType.Date:
                        // In a custom format "/" is the current culture's date separator, so the
                        // output can differ from "dd/MM/yyyy" under some cultures.
                        return ((DateTime)theValue).ToString("dd/MM/yyyy");
                    case DataListColumnType.DateTime:
                        return ((DateTime)theValue).ToString("dd/MM/yyyy HH:mm:ss");
                    // Two fixed decimals with grouping, for example 1234.5 gives "1,234.50" under
                    // the invariant culture.
                    case DataListColumnType.Amount:
                        return ((Decimal)theValue).ToString("#,##0.00");
                    // Booleans are shown as "Si" or "No".
                    case DataListColumnType.Boolean:
                        return ((Boolean)theValue) ? "Si" : "No";
                    // Double columns are unboxed as Decimal and shown with five decimals, so the
                    // value must be a boxed decimal.
                    case DataListColumnType.Double:
                        return ((Decimal)theValue).ToString("#,##0.00000");
                    // Convert.ToInt64 accepts any numeric type; the value is grouped without
                    // decimals.
                    case DataListColumnType.Int:
                        return Convert.ToInt64(theValue).ToString("#,##0");
                    // Three decimals and no thousands grouping, for example 12.5 gives "12.500".
                    case DataListColumnType.Quota:
                        return ((Decimal)theValue).ToString("##0.000");
                    // "&" is replaced first so the entities added afterwards are not escaped
                    // again. Only Environment.NewLine sequences become <br/>.
                    case DataListColumnType.String:
                        return theValue.ToString().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace(Environment.NewLine, "<br/>");
                    // Icon only; the status text goes into the icon's title.
                    case DataListColumnType.WorkflowStatus:
                        return TELNEREXUtilityGetStateIcon(theValue.ToString(), theModelNumber);
                    // Icon followed by the status text.
                    case DataListColumnType.WorkflowStatusExt:
                        return TELNEREXUtilityGetStateIconAndText(theValue.ToString(), theModelNumber);
                    // "p" selects the person icon; see TELNEREXUtilityGetContactTypeIcon.
                    case DataListColumnType.ContactType:
                        return TELNEREXUtilityGetContactTypeIcon(theValue.ToString());
                }
                // Column types not listed above produce an empty cell.
                return "";
            }
            catch (Exception ex)
            {
                // Rethrows so that the calling action's catch builds the reply.
                throw ex;
            }
        }
        
        //***************************************************************
        protected string TELNEREXUtilityGetStateIcon(string theStateId, String theModelNumber)
        {
            // Icon class, colour class and status text are all looked up from ResourceManager for
            // the session. The model number only affects the text.
            return "<i class=\"telnerex-icon " + (ResourceManager.GetWorkflowStatusIconClass(Session, theStateId)) + " " +
                        (ResourceManager.GetWorkflowStatusColorClass(ResourceManager.GetWorkflowStatusColor(Session, theStateId))) +
                        "\" title=\"" +
                         (ResourceManager.GetWorkflowStatusText(Session, theStateId, theModelNumber)) + "\"></i>";
        }

        //***************************************************************
        protected string TELNEREXUtilityGetStateIconAndText(string theStateId, String theModelNumber)
        {
            // The colour class is computed once and used on both the span and the icon.
            String tColorClass = (ResourceManager.GetWorkflowStatusColorClass(ResourceManager.GetWorkflowStatusColor(Session, theStateId)));
            return "<span class=\"" + tColorClass + "\"><i class=\"telnerex-icon " + (ResourceManager.GetWorkflowStatusIconClass(Session, theStateId)) + " " +
                           (tColorClass) + "\" style=\"float:left; margin-right:0.1em\"></i>" +
                         (ResourceManager.GetWorkflowStatusText(Session, theStateId, theModelNumber)) + "</span>";
        }

        //***************************************************************
        protected string TELNEREXUtilityGetContactTypeIcon(string theContactType)
        {
            // "p" in any case gives the user icon and "Persona fisica"; any other value gives the
            // office building icon and "Persona giuridica".
            return "<i class=\"telnerex-icon " + (theContactType.ToLower() == "p" ? "telnerex-icon-user" : "telnerex-icon-office_building") +
                        " \" title=\"" +
                         (theContactType.ToLower() == "p" ? "Persona fisica" : "Persona giuridica") + "\"></i>";
        }

        //***************************************************************
        protected string TELNEREXUtilityGetIcon(string theIconName)
        {
            // The name is appended to the "telnerex-icon-" class prefix, so "star" gives
            // "telnerex-icon-star".
            return "<i class=\"telnerex-icon telnerex-icon-" + theIconName + "\"></i>";
        }

        //****************************************************************
        protected ActionResult TELNEREXUtilityGetExceptionResult(Exception theException)
        {
            // The order of checks matters: LogicalViolation gives warning, a wrapped
            // NotAuthorizedException gives security, and any other ErrorMessageException gives
            // error.
            if (theException is ErrorMessageException)
            {
                ErrorMessageException lErrorMessageException = (ErrorMessageException)theException;
                // A LogicalViolation is a warning even when the ErrorMessage also carries an inner
                // exception.
                if (lErrorMessageException.ErrorMessage.ErrorMessageType == ErrorMessage.ErrorMessageTypes.LogicalViolation)
                {
                    // The ErrorMessage's text is shown at warning level.
                    return Json(new ajaxResult(ajaxResult.resultLevels.warning, lErrorMessageException.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
                }
                else if (lErrorMessageException.ErrorMessage.Exception != null && (lErrorMessageException.ErrorMessage.Exception is NotAuthorizedException))
                {
                    // Identifichiamo gli ExceptionType futti automaticamente dal Core
                    return GetSecurityExceptionResult((NotAuthorizedException)lErrorMessageException.ErrorMessage.Exception);
                }
                else
                {
                    // Non-logical ErrorMessages without an authorization cause are shown at error
                    // level.
                    return Json(new ajaxResult(ajaxResult.resultLevels.error, lErrorMessageException.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
                }
            }
            else if (theException is NotAuthorizedException)
            {
                // A bare NotAuthorizedException is handled like a wrapped one.
                return GetSecurityExceptionResult((NotAuthorizedException)theException);
            }

            // Any other exception shows its Message at error level.
            return Json(new ajaxResult(ajaxResult.resultLevels.error, theException.Message, null), JsonRequestBehavior.AllowGet);
        }

        //****************************************************************
        private ActionResult GetSecurityExceptionResult(NotAuthorizedException theNotAuthorizedException)
        {
            // The right code and object code come from the exception and are shown to the user.
            String lRightCode = theNotAuthorizedException.RightCode;
            String lObjectCode = theNotAuthorizedException.ObjectCode;
            // The text uses <br/> because the client shows it as HTML.
            String lErrorMessage = "L'utente corrente non è autorizzato ad eseguire l'operazione richiesta!<br/><br/>" +
                                   "Codice privilegio: " + lRightCode + "<br/>" +
                                   "Codice oggetto: " + lObjectCode;
            // The security level lets the client tell authorization failures apart from ordinary
            // errors.
            return Json(new ajaxResult(ajaxResult.resultLevels.security, lErrorMessage, null), JsonRequestBehavior.AllowGet);
        }
    }
}
