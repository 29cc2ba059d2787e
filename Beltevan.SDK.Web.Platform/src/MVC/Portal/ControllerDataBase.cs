/*
 * Serves the server side of a browser data grid built on the DataTables jQuery plugin, along with
 * record deletion, custom grid buttons, file summaries and file download. Each action reads its
 * inputs from posted form fields or the route id, asks the overridable hooks for a
 * DatalistDefinition and for rights, and answers with JSON. The prepare action returns grid
 * options and the column layout from GetDataTablesColumns. The page action returns the rows for
 * one DataTables draw through GetDataPage, which formats each cell with GetPageRowValue.
 * Subclasses supply definitions and rights by overriding the virtual TELNEREXOn... methods.
 * Failures become JSON through TELNEREXUtilityGetExceptionResult, except in the page action, which
 * answers HTTP 500.
 */
#pragma warning disable 1591

namespace Beltevan.SDK.Web.Platform.MVC.Portal
{
  using System;
  using System.IO;
  using System.Net;
  using System.Net.Mime;
  using System.Web;
  using System.Web.Mvc;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.SqlClient;
  using System.Xml.Xsl;

  using Beltevan.SRV.Core;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform.Data;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Modules.CMS.Classes;
  using Beltevan.SDK.Core.Modules.SEC.Classes;
  using Beltevan.SDK.Core.Modules.DMS.Classes;

  using Beltevan.SDK.Web.Platform.UI.Definitions;
  using Beltevan.SDK.Web.Platform.Json;
  using Beltevan.SDK.Web.Platform.Portal;



  /// <summary>
  /// A subclass must override at least TELNEREXOnRetrieveDatalistDefinition; with the defaults,
  /// every definition lookup returns null and each action that needs a definition ends in a
  /// not-found error.
  /// </summary>
  public class ControllerDataBase : ControllerSecureBase
  {

    /// <summary>
    /// Only defers to ControllerSecureBase, so whatever that class does before an action still runs
    /// for every action here.
    /// </summary>
    protected override void OnActionExecuting(ActionExecutingContext filterContext)
    {
      base.OnActionExecuting(filterContext);
    }


    // ============== Page prepare methods ==============

    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXPrepareDatalist()
    {
      try
      {
        // Both values come straight from the posted form and are null when the client omits them;
        // the parent id decides below whether the client gets the full layout or only the short
        // answer.
        string datalistName = Request.Form["BELTEVAN_DATALIST_NAME"];
        string parentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];

        // The listing right is checked before any definition is built, so an unauthorised caller
        // gets the security answer from TELNEREXUtilityGetExceptionResult.
        if (!TELNEREXOnValidateForList(datalistName))
        {
          throw new NotAuthorizedException("LIST", "CRM_DMS");
        }

        DatalistDefinition datalistDef = this.TELNEREXOnRetrieveDatalistDefinition(datalistName, parentRecordId);

        if (datalistDef != null)
        {
          // With the default hooks, each of these calls returns the flag already on the
          // definition, so the assignment changes nothing; an override can change them per caller,
          // and the results are copied into the client options below.
          datalistDef.TELNEREXShowAddButton = this.TELNEREXOnValidateForCreate(datalistDef);
          datalistDef.TELNEREXShowEditButton = this.TELNEREXOnValidateForUpdate(datalistDef);
          datalistDef.TELNEREXShowDeleteButton = this.TELNEREXOnValidateForDelete(datalistDef);

          //passaggio del parent id
          if (datalistDef.TELNEREXOffsetParentRecordId != null && datalistDef.TELNEREXOffsetParentRecordId != "")
          {
            parentRecordId = datalistDef.TELNEREXOffsetParentRecordId;
          }
          // When a grid is bound to a parent but no parent id is known, the answer is success with
          // code 1 and no layout at all; the full answer below uses code 2.
          if (datalistDef.TELNEREXParentRecordIdParameterName != null && (parentRecordId == "" || parentRecordId == null))
          {
            return Json(new ajaxResult(ajaxResult.resultLevels.success, "", 1, null, null, null, null, null, null), JsonRequestBehavior.AllowGet);
          }

          // Passing null filter parameters means the columns are read with only the definition's
          // own offset parameters.
          List<dataTablesColumn> columns = this.GetDataTablesColumns(datalistDef, null);

          dataListOptions dataListOptions = new dataListOptions();
          dataListOptions.showAddButton = datalistDef.TELNEREXShowAddButton;
          dataListOptions.showDeleteButton = datalistDef.TELNEREXShowDeleteButton;
          dataListOptions.showEditButton = datalistDef.TELNEREXShowEditButton;
          dataListOptions.showRefreshButton = datalistDef.TELNEREXShowRefreshButton;
          dataListOptions.giveFeedBackToParent = datalistDef.TELNEREXGiveFeedBackToParent;
          dataListOptions.pageLength = datalistDef.TELNEREXPageLength;
          dataListOptions.scrollToElementOnClick = datalistDef.TELNEREXScrollToElementOnClick;
          dataListOptions.selectFirstRowAfterInitialize = datalistDef.TELNEREXSelectFirstRowAfterInitialize;
          dataListOptions.selectLastRowAfterInitialize = datalistDef.TELNEREXSelectLastRowAfterInitialize;
          dataListOptions.enableChildNavigation = datalistDef.TELNEREXEnableChildNavigation;
          dataListOptions.showBreadCrumb = datalistDef.TELNEREXShowBreadCrumb;
          dataListOptions.requireSecondConfirmation = datalistDef.TELNEREXRequireSecondConfirmation;

          // Buttons, checks and breadcrumbs are copied property by property into the client-side
          // types, so the JSON carries those objects rather than the definitions.
          List<dataListButton> dataListButtons = new List<dataListButton>();

          foreach (DatalistButtonDefinition currentDatalistButtonDef in datalistDef.TELNEREXDatalistButtons)
          {
            dataListButton currentDataListButton = new dataListButton();

            currentDataListButton.buttonName = currentDatalistButtonDef.TELNEREXButtonName;
            currentDataListButton.customData = currentDatalistButtonDef.TELNEREXCustomData;
            currentDataListButton.allowMultipleSelectedRows = currentDatalistButtonDef.TELNEREXAllowMultipleSelectedRows;
            currentDataListButton.customFormToOpen = currentDatalistButtonDef.TELNEREXCustomFormToOpen;
            currentDataListButton.icon = currentDatalistButtonDef.TELNEREXIcon;
            currentDataListButton.color = currentDatalistButtonDef.TELNEREXColor;
            currentDataListButton.questionBeforeExecution = currentDatalistButtonDef.TELNEREXQuestionBeforeExecution;
            currentDataListButton.requireExistingParentEntity = currentDatalistButtonDef.TELNEREXRequireExistingParentEntity;
            currentDataListButton.requireSelectedRow = currentDatalistButtonDef.TELNEREXRequireSelectedRow;
            currentDataListButton.toolTip = currentDatalistButtonDef.TELNEREXToolTip;
            currentDataListButton.saveParentFormBeforeExecution = currentDatalistButtonDef.TELNEREXSaveParentFormBeforeExecution;

            dataListButtons.Add(currentDataListButton);
          }

          List<dataListCheck> dataListChecks = new List<dataListCheck>();
          foreach (DatalistCheckGroupDefinition currentDatalistCheckGroupDef in datalistDef.TELNEREXDatalistCheckGroups)
          {
            // Checks from all groups are flattened into one list, and isFirstOfGroup marks where
            // each group starts. For example, groups of 2 and 3 checks give 5 entries, with the
            // flag set on entries 1 and 3; a group with no checks adds no entry.
            bool firstCheckOfGroup = true;
            foreach (DatalistCheckDefinition currentDatalistCheckDef in currentDatalistCheckGroupDef.TELNEREXDatalistChecks)
            {
              dataListCheck currentDataListCheck = new dataListCheck();

              currentDataListCheck.caption = currentDatalistCheckDef.TELNEREXCaption;
              currentDataListCheck.checkName = currentDatalistCheckDef.TELNEREXCheckName;
              currentDataListCheck.isChecked = currentDatalistCheckDef.TELNEREXIsChecked;
              currentDataListCheck.isFirstOfGroup = firstCheckOfGroup;

              dataListChecks.Add(currentDataListCheck);
              firstCheckOfGroup = false;
            }
          }

          List<string> childDatalistNames = datalistDef.TELNEREXChildDataLists;
          List<string> formNames = datalistDef.TELNEREXBoundForms;

          List<dataListBreadCrumb> breadCrumbItems = new List<dataListBreadCrumb>();
          foreach (DataListBreadCrumbDefinition currentDataListBreadCrumbDefinition in datalistDef.TELNEREXDataListBreadCrumbDefinitions)
          {
            dataListBreadCrumb currentDataListBreadCrumb = new dataListBreadCrumb();
            currentDataListBreadCrumb.name = currentDataListBreadCrumbDefinition.TELNEREXName;
            currentDataListBreadCrumb.id = currentDataListBreadCrumbDefinition.TELNEREXId;
            breadCrumbItems.Add(currentDataListBreadCrumb);
          }

          // The resolved parentRecordId is sent back, so the client receives any offset parent id
          // that the definition substituted for the posted one.
          return Json(new ajaxResult(
              ajaxResult.resultLevels.success, "",
              2,
              dataListOptions,
              columns,
              childDatalistNames,
              formNames,
              datalistDef.TELNEREXCustomData,
              dataListButtons,
              dataListChecks,
              breadCrumbItems,
              parentRecordId,
              datalistDef.TELNEREXAlert
            ), JsonRequestBehavior.AllowGet);
        }
        // This line is reached only when the hook returned null; the catch turns the exception
        // into an error-level JSON answer.
        throw new Exception("Definizione non trovata per la Datalist '" + datalistName + "'");
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXGetDatalistPage()
    {
      try
      {
        // Either a datalist name or a link-field name identifies the grid; the link-field entity
        // ids and the custom data are used only on the link-field path.
        string datalistName = Request.Form["BELTEVAN_DATALIST_NAME"];
        string parentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
        string linkfieldName = Request.Form["BELTEVAN_LINKFIELD_NAME"];
        string linkfieldEntityId = Request.Form["BELTEVAN_LINKFIELD_ENTITY_ID"];
        string linkfieldOwnerEntityId = Request.Form["BELTEVAN_LINKFIELD_OWNER_ENTITY_ID"];
        // Parent keys arrive as a JSON array of [name, value] pairs, and GetDataPage adds each
        // pair as an '@'-prefixed where-clause parameter.
        string serializedParentKeys = Request.Form["BELTEVAN_PARENT_KEYS"];
        // DeserializeObject gives nested arrays as object[], as the casts below expect (Mono's Deserialize to object[] leaves them ArrayList).
        Object[] parentKeys = (serializedParentKeys == null) ? null : (Object[])new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(serializedParentKeys);
        string serializedcustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
        string serializedCustomChecks = Request.Form["BELTEVAN_CUSTOM_CHECKS"];
        // Ticked check names arrive as a JSON array; GetDataPage matches them exactly against each
        // group's check names.
        Object[] customChecks = (serializedCustomChecks == null) ? null : (Object[])new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(serializedCustomChecks);

        if (!TELNEREXOnValidateForList(datalistName))
        {
          throw new NotAuthorizedException("LIST", "CRM_DMS");
        }

        // These are the DataTables server-side request fields. GetValues(...)[0] throws if a field
        // is missing, and the catch answers that with HTTP 500. Example: start 20 and length 10
        // ask GetDataPage for the range 20 to 30.
        string nDraw = Request.Form.GetValues("draw")[0];
        int nStart = Convert.ToInt32(Request.Form.GetValues("start")[0]);
        int nLength = Convert.ToInt32(Request.Form.GetValues("length")[0]);
        int nSortColumn = Convert.ToInt32(Request.Form.GetValues("order[0][column]")[0]);
        string sSortDir = Request.Form.GetValues("order[0][dir]")[0];
        string search = Request.Form.GetValues("search[value]")[0];

        // The datalist name wins when both it and a link-field name are posted; with neither, the
        // definition stays null and the request ends in the not-found exception.
        DatalistDefinition datalistDef = null;
        if (datalistName != null && datalistName != "")
        {
          datalistDef = TELNEREXOnRetrieveDatalistDefinition(datalistName, parentRecordId);
        }
        else if (linkfieldName != null && linkfieldName != "")
        {
          LinkFieldDefinition linkFieldDefinition = GetLinkFieldDefinition(linkfieldName, serializedcustomData, linkfieldOwnerEntityId, linkfieldEntityId);
          if (linkFieldDefinition != null)
          {
            datalistDef = linkFieldDefinition.TELNEREXDatalistDefinition;
            // The link field's callback can refuse the browse, which is raised as an
            // ErrorMessageException, or return extra SQL parameters that are merged into the
            // offset parameters. SortedList.Add throws on a name that is already present, so a
            // returned parameter cannot repeat one the definition holds.
            if (linkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction != null)
            {
              ErrorMessage errorMessage;
              List<SqlParameter> additionalParameters;
              if (!linkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction(linkfieldOwnerEntityId, linkfieldEntityId, out additionalParameters, out errorMessage))
              {
                throw new ErrorMessageException(errorMessage);
              }
              if (additionalParameters != null && additionalParameters.Count > 0)
              {
                if (datalistDef.TELNEREXOffsetWhereClauseParameters == null)
                {
                  datalistDef.TELNEREXOffsetWhereClauseParameters = new SortedList();
                }
                foreach (SqlParameter additionalParameter in additionalParameters)
                {
                  datalistDef.TELNEREXOffsetWhereClauseParameters.Add(additionalParameter.ParameterName, additionalParameter.Value);
                }
              }
            }
          }
        }

        if (datalistDef != null)
        {
          if (datalistDef.TELNEREXParentRecordIdParameterName != null)
          {
            //se manca l'id del record padre, gli passo un Guid nuovo, in modo che la datalist non carichi alcun record
            if (datalistDef.TELNEREXOffsetWhereClauseParameters == null)
            {
              datalistDef.TELNEREXOffsetWhereClauseParameters = new SortedList();
            }
            // The parameter name is used exactly as stored in the definition, with no '@' added,
            // unlike the parent keys handled in GetDataPage.
            datalistDef.TELNEREXOffsetWhereClauseParameters.Add(datalistDef.TELNEREXParentRecordIdParameterName, (parentRecordId == "" || parentRecordId == null) ? Guid.NewGuid().ToString() : parentRecordId);
          }

          int recordCount;
          // The last argument before the count is start plus length, so the engine receives an end
          // position rather than a page size.
          List<List<object>> dataPage = GetDataPage(
            datalistDef,
            customChecks,
            parentKeys,
            search,
            nStart,
            nStart + nLength,
            nSortColumn,
            sSortDir,
            out recordCount);

          // The object follows the DataTables response shape: draw is echoed back as a number so
          // the client can match the reply to its request, and both totals get the same count from
          // the engine.
          var page = new
          {
            draw = Convert.ToInt32(nDraw),
            recordsTotal = recordCount,
            recordsFiltered = recordCount,
            data = dataPage
          };

          return Json(page, JsonRequestBehavior.AllowGet);
        }
        throw new Exception("Definizione datalist non trovata");
      }
      catch (Exception ex)
      {
        // This action alone answers a failure with HTTP 500 and the exception text instead of an
        // ajaxResult.
        return new HttpStatusCodeResult((int)HttpStatusCode.InternalServerError, ex.Message);
      }
    }

    /// <summary>
    /// Runs a custom grid button: finds the button by name in the definition and raises its click
    /// with the parent entity, the custom data and the selected row keys, then returns whatever
    /// buttonResult the handler produced.
    /// </summary>
    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXCustomDatalistButtonClick()
    {
      try
      {
        string accountId = SessionManager.GetAccountId(this.Session);
        string endPointName = HostHeaderManager.GetEndPointName(Request);

        string parentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
        string datalistName = Request.Form["BELTEVAN_DATALIST_NAME"];
        string buttonName = Request.Form["BELTEVAN_BUTTON_NAME"];
        string customData = Request.Form["BELTEVAN_CUSTOM_DATA"];

        if (!TELNEREXOnValidateForList(datalistName))
        {
          throw new NotAuthorizedException("LIST", "CRM_DMS");
        }

        string serializedSelectedKeys = Request.Form["BELTEVAN_SELECTED_KEYS"];
        // Selected keys arrive as a JSON array of strings; when the field is missing they stay
        // null and are passed to the handler as null.
        string[] selectedKeys = (serializedSelectedKeys == null) ? null : (string[])new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize(serializedSelectedKeys, typeof(string[]));

        BoundEntity parentForm = null;
        ErrorMessage errorMessage = null;
        // The parent is loaded only when a parent id is given: the RECO record is read first and
        // then resolved to its concrete bound entity, which is what the handler receives.
        // Otherwise parentForm stays null.
        if (parentRecordId != "" && parentRecordId != null)
        {
          RECO _record = (RECO)Endpoints.GetBoundEntity(
            HostHeaderManager.GetEndPointName(Request),
            typeof(RECO),
            SessionManager.GetAccountId(Session)
            );
          _record.ID_RGD = parentRecordId;
          if (!_record.Read(out errorMessage))
          {
            throw new ErrorMessageException(errorMessage);
          }

          if (!_record.GetBoundEntityInstance(null, out parentForm, out errorMessage))
          {
            throw new ErrorMessageException(errorMessage);
          }
        }

        buttonResult myResult = null;

        DatalistDefinition datalistDef = TELNEREXOnRetrieveDatalistDefinition(datalistName, parentRecordId);
        // Only the first button whose name matches is raised. If none matches, myResult stays null
        // and the action still answers success.
        foreach (DatalistButtonDefinition currentDatalistButtonDef in datalistDef.TELNEREXDatalistButtons)
        {
          if (currentDatalistButtonDef.TELNEREXButtonName == buttonName)
          {
            if (!currentDatalistButtonDef.TELNEREXRaiseDatalistButtonClick(parentForm, customData, selectedKeys, out myResult, out errorMessage))
            {
              throw new ErrorMessageException(errorMessage);
            }
            break;
          }
        }

        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", myResult), JsonRequestBehavior.AllowGet);
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    /// <summary>
    /// Asks the definition's optional callback for the text of a second delete confirmation for one
    /// record, looking the definition up with no parent id. Without a callback, the answer is
    /// success with a null message.
    /// </summary>
    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXDeleteSecondConfirmation()
    {
      try
      {
        string datalistName = Request.Form["BELTEVAN_DATALIST_NAME"];
        string theRecordId = Request.Form["BELTEVAN_RECORD_ID"];
        DatalistDefinition dataListDef = TELNEREXOnRetrieveDatalistDefinition(datalistName, null);
        if (dataListDef != null)
        {
          string Message = null;
          if (dataListDef.TELNEREXOnPrepareSecondConfirmation != null)
          {
            dataListDef.TELNEREXOnPrepareSecondConfirmation(dataListDef, theRecordId, out Message);
          }
          return Json(new ajaxResult(ajaxResult.resultLevels.success, "", Message), JsonRequestBehavior.AllowGet);
        }
        throw new Exception("Definizione non trovata per la datalist '" + datalistName + "'");
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    /// <summary>
    /// Deletes one record after two checks, in this order: the list right for the grid, then the
    /// delete right for its definition. The record is read as a RECO and resolved to its concrete
    /// bound entity, and Delete is called on that instance.
    /// </summary>
    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXDeleteRecord()
    {
      try
      {
        string accountId = SessionManager.GetAccountId(this.Session);
        string endPointName = HostHeaderManager.GetEndPointName(Request);

        string theDatalistName = Request.Form["BELTEVAN_DATALIST_NAME"];
        string theRecordId = Request.Form["BELTEVAN_RECORD_ID"];
        string theParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];

        if (!TELNEREXOnValidateForList(theDatalistName))
        {
          throw new NotAuthorizedException("LIST", "CRM_DMS");
        }

        DatalistDefinition dataListDef = TELNEREXOnRetrieveDatalistDefinition(theDatalistName, theParentRecordId);
        if (dataListDef == null)
        {
          throw new Exception("Definizione non trovata per la datalist '" + theDatalistName + "'");
        }
        if (!TELNEREXOnValidateForDelete(dataListDef))
        {
          throw new NotAuthorizedException("DELETE", "CRM_DMS");
        }

        RECO _record = (RECO)Endpoints.GetBoundEntity(endPointName, typeof(RECO), accountId);
        _record.ID_RGD = theRecordId;
        ErrorMessage errorMessage = null;
        if (!_record.Read(out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }

        BoundEntity currentEntity = null;
        if (!_record.GetBoundEntityInstance(null, out currentEntity, out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }

        if (!currentEntity.Delete(null, out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }

        return Json(new ajaxResult(ajaxResult.resultLevels.success, ""), JsonRequestBehavior.AllowGet);
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    /// <summary>
    /// Returns only what the client needs to open the grid's target form: the form's name, its
    /// parent field name, and the definition's custom data.
    /// </summary>
    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXPrepareDatalistFormDialog()
    {
      try
      {
        string datalistName = Request.Form["BELTEVAN_DATALIST_NAME"];
        string parentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
        DatalistDefinition datalistDef = TELNEREXOnRetrieveDatalistDefinition(datalistName, parentRecordId);

        if (datalistDef != null)
        {
          return Json(new ajaxResult(ajaxResult.resultLevels.success, "",
            datalistDef.TELNEREXTargetFormName,
            datalistDef.TELNEREXTargetFormParentFieldName,
            datalistDef.TELNEREXCustomData), JsonRequestBehavior.AllowGet);
        }
        throw new Exception("Definizione non trovata per la datalist '" + datalistName + "'");
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    /// <summary>
    /// Builds a short file description and a version number. With a record id, it reads the record
    /// and, for the fixed FPTR model, also reads the FPTR row to add its note and take
    /// versionNumber from TELNEREXVersioniPrecedenti. With only an entity id and a field name, it
    /// takes the number through FPTR without reading a record. With neither, it answers an empty
    /// description and zero.
    /// </summary>
    [System.Web.Mvc.HttpPost]
    public ActionResult TELNEREXGetFileSummary()
    {
      try
      {
        string recordId = Request.Form["BELTEVAN_RECORD_ID"];
        string entityId = Request.Form["BELTEVAN_ENTITY_ID"];
        string fieldName = Request.Form["BELTEVAN_FIELD_NAME"];

        string fileDescription = "";
        int versionNumber = 0;
        ErrorMessage errorMessage = null;

        if (recordId != null && recordId != "")
        {
          RECO fileRecord = (RECO)Endpoints.GetBoundEntity(
            HostHeaderManager.GetEndPointName(Request),
            typeof(RECO),
            SessionManager.GetAccountId(Session)
            );
          fileRecord.ID_RGD = recordId;
          if (!fileRecord.Read(out errorMessage))
          {
            throw new ErrorMessageException(errorMessage);
          }

          FPTR fptrRecord = null;
          // Only this model value routes through an FPTR row, whose file id then points to the
          // FILE row; for any other record, the record id itself is used as the FILE id.
          if (fileRecord.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-DMS-FPTR")
          {
            fptrRecord = (FPTR)Endpoints.GetBoundEntity(
              HostHeaderManager.GetEndPointName(Request),
              typeof(FPTR),
              SessionManager.GetAccountId(Session)
              );
            fptrRecord.ID_RGD = recordId;
            if (!fptrRecord.Read(out errorMessage))
            {
              throw new ErrorMessageException(errorMessage);
            }
          }

          FILE fileRecordData = (FILE)Endpoints.GetBoundEntity(
              HostHeaderManager.GetEndPointName(Request),
              typeof(FILE),
              SessionManager.GetAccountId(Session)
              );
          fileRecordData.ID_RGD = (fptrRecord != null) ? fptrRecord.IDFILE_UID : recordId;
          if (!fileRecordData.Read(out errorMessage))
          {
            throw new ErrorMessageException(errorMessage);
          }
          fileDescription = fileRecordData.NOME_TXG;
          if (fptrRecord != null)
          {
            // Example: a file named report.pdf with the note draft is described as "report.pdf
            // (draft)"; without a note, the name stands alone.
            fileDescription += ((fptrRecord != null) && (fptrRecord.NOTE_TXG != null) ? " (" + fptrRecord.NOTE_TXG + ")" : "");

            if (!fptrRecord.TELNEREXVersioniPrecedenti(out versionNumber, out errorMessage))
            {
              throw new ErrorMessageException(errorMessage);
            }
          }
        }
        else if (entityId != null && entityId != "" && fieldName != null && fieldName != "")
        {
          FPTR fileRecord = (FPTR)Endpoints.GetBoundEntity(
            HostHeaderManager.GetEndPointName(Request),
            typeof(FPTR),
            SessionManager.GetAccountId(Session)
            );

          if (!fileRecord.TELNEREXVersioniPrecedenti(entityId, fieldName, out versionNumber, out errorMessage))
          {
            throw new ErrorMessageException(errorMessage);
          }
        }

        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", fileDescription, versionNumber), JsonRequestBehavior.AllowGet);
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    /// <summary>
    /// Shows the file inline in the browser; TELNEREXDownloadFile differs only in asking for an
    /// attachment. Any failure, including a refused access rule, comes back as a JSON ajaxResult
    /// rather than a file.
    /// </summary>
    [System.Web.Mvc.HttpGetAttribute]
    public ActionResult TELNEREXOpenFile(string id)
    {
      try
      {
        return this.GetFileStream(id, false);
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    [System.Web.Mvc.HttpGetAttribute]
    public ActionResult TELNEREXDownloadFile(string id)
    {
      try
      {
        return this.GetFileStream(id, true);
      }
      catch (Exception ex)
      {
        return this.TELNEREXUtilityGetExceptionResult(ex);
      }
    }

    /// <summary>
    /// Resolves a record id to a stored file, applies the file access rule, and streams the
    /// content. The steps run in order: read the record, map it to an FPTR id by its model, read
    /// the FPTR, re-read the owning record when the FPTR belongs to another one, apply the FFRU
    /// rule, then read and open the FILE. Exceptions go back to the calling action, which turns
    /// them into JSON.
    /// </summary>
    private FileStreamResult GetFileStream(string theId, bool thePerformDownload)
    {
      try
      {
        RECO _record = (RECO)Endpoints.GetBoundEntity(
          HostHeaderManager.GetEndPointName(Request),
          typeof(RECO),
          SessionManager.GetAccountId(Session)
          );
        _record.ID_RGD = theId;
        ErrorMessage errorMessage = null;
        if (!_record.Read(out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }

        string ModelName = _record.SCHDNOME_TXG;
        string idFile = null;
        // The model name decides where the FPTR id comes from: two models hold it in a field of
        // their own row, and an FPTR record is its own id. Any other model leaves idFile null and
        // ends in the error below.
        switch (_record.SCHDNOME_TXG)
        {
          case "SYS_DMS_GSDC":
            GSDC gsdcRecord = (GSDC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(GSDC), SessionManager.GetAccountId(Session));
            gsdcRecord.ID_RGD = theId;
            if (!gsdcRecord.Read(out errorMessage))
            {
              throw new ErrorMessageException(errorMessage);
            }
            idFile = gsdcRecord.DOCFILID_FLG;
            break;
          case "SYS_DMS_VADC":
            VADC vadcRecord = (VADC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(VADC), SessionManager.GetAccountId(Session));
            vadcRecord.ID_RGD = theId;
            if (!vadcRecord.Read(out errorMessage))
            {
              throw new ErrorMessageException(errorMessage);
            }
            idFile = vadcRecord.VALFILE_UID;
            break;
          case "SYS_DMS_FPTR":
            idFile = theId;
            break;
        }

        if (idFile == null)
        {
          //nessun documento allegato al record in oggetto
          throw new ErrorMessageException(new ErrorMessage("Il file indicato non esiste"));
        }

        FPTR fptrRecord = (FPTR)Endpoints.GetBoundEntity(
          HostHeaderManager.GetEndPointName(Request),
          typeof(FPTR),
          SessionManager.GetAccountId(Session)
          );
        fptrRecord.ID_RGD = idFile;
        if (!fptrRecord.Read(out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }

        //Verifica l'esistenza del record passato (se idFile <> theId significa che l'ho trovata in una tabella di appoggio => non c'è problema di accessi ai livelli record level)
        if (fptrRecord.IDENTITY_UID.ToLower() != theId.ToLower())
        {
          // The comparison ignores case, so ids that differ only in letter case count as the same
          // record. When they differ, _record is replaced by the FPTR's owning record, so the
          // access rule below is judged against that owner.
          _record = (RECO)Endpoints.GetBoundEntity(
          HostHeaderManager.GetEndPointName(Request),
          typeof(RECO),
          SessionManager.GetAccountId(Session)
          );
          _record.ID_RGD = fptrRecord.IDENTITY_UID;
          if (!_record.Read(out errorMessage))
          {
            throw new ErrorMessageException(errorMessage);
          }
        }

        bool requiresAuthentication;
        bool isAllowedAccess;

        FFRU freezerFormAccessRU = (FFRU)Endpoints.GetBoundEntity(
          HostHeaderManager.GetEndPointName(Request),
          typeof(FFRU),
          SessionManager.GetAccountId(Session)
          );
        // The rule receives the FPTR, the record, the site, the account and the role ids. A failed
        // evaluation throws, and the two out flags are read only after the rule has succeeded.
        if (!freezerFormAccessRU.ApplyRuleToRequest(
          fptrRecord,
          _record,
          HostHeaderManager.GetSiteId(Request),
          SessionManager.GetAccountId(Session),
          SessionManager.GetRoleIds(Session),
          out isAllowedAccess,
          out requiresAuthentication,
          out errorMessage
          ))
        {
          throw new ErrorMessageException(errorMessage);
        }

        // A refusal is split by the second flag: one message when the caller must sign in, another
        // when a signed-in caller lacks the right. Both use LogicalViolation, so
        // TELNEREXUtilityGetExceptionResult reports them as warnings.
        if (!isAllowedAccess)
        {
          if (requiresAuthentication)
          {
            throw new ErrorMessageException(new ErrorMessage("Accesso anonimo non consentito", ErrorMessage.ErrorMessageTypes.LogicalViolation));
          }
          throw new ErrorMessageException(new ErrorMessage("Privilegi insufficienti", ErrorMessage.ErrorMessageTypes.LogicalViolation));
        }

        FILE fileRecord = (FILE)Endpoints.GetBoundEntity(
          HostHeaderManager.GetEndPointName(Request),
          typeof(FILE),
          SessionManager.GetAccountId(Session)
          );
        // fptrRecord is always set by this point, so the FILE id always comes from the FPTR row.
        fileRecord.ID_RGD = (fptrRecord != null) ? fptrRecord.IDFILE_UID : theId;
        if (!fileRecord.Read(out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }

        // The whole file is read into memory and rewound to position 0; without the rewind,
        // FileStreamResult would start reading at the end and send an empty body.
        MemoryStream outputStream = new MemoryStream();
        if (!fileRecord.Open(outputStream, out errorMessage))
        {
          throw new ErrorMessageException(errorMessage);
        }
        outputStream.Position = 0;

        // ContentDisposition writes "inline" or "attachment" together with the file name, which
        // makes the browser either show the file or save it.
        var cd = new ContentDisposition();
        cd.FileName = fileRecord.NOME_TXG;
        cd.Inline = !thePerformDownload;
        Response.AppendHeader("Content-Disposition", cd.ToString());

        return File(outputStream, fileRecord.GetContentType());
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    // ============== Page get data methods ==============

    /// <summary>
    /// Metodo da overridare nel gestore della pagina
    /// </summary>
    /// <param name="theDataListName"></param>
    /// <param name="theParentRecordId"></param>
    /// <returns></returns>
    protected virtual DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
    {
      // With this default there is no definition, so every action that needs one reports it as not
      // found.
      return null;
    }

    /// <summary>
    /// This is the hook for the link-field path of TELNEREXGetDatalistPage; the default null leaves
    /// that path without a definition.
    /// </summary>
    protected virtual LinkFieldDefinition GetLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
    {
      return null;
    }

    /// <summary>
    /// Builds one DataTables column descriptor per raw view column, matched to the engine field
    /// with the same name. The engine is started with an empty search only to read the column
    /// metadata.
    /// </summary>
    protected List<dataTablesColumn> GetDataTablesColumns(DatalistDefinition theDataListDefinition, Object[] theFilterParameters)
    {
      IDataViewEngine dataViewEngine;
      if (theFilterParameters != null && theFilterParameters.Length > 0)
      {
        if (theDataListDefinition.TELNEREXOffsetWhereClauseParameters == null)
        {
          theDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
        }

        foreach (Object filterParameter in theFilterParameters)
        {
          // Each filter parameter is a two-element array of name then value, and the name gets an
          // '@' prefix. Example: ["ID", 5] becomes @ID = "5". SortedList.Add throws if that name
          // is already present.
          theDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add(("@" + ((Object[])filterParameter)[0].ToString()), ((Object[])filterParameter)[1].ToString());
        }
      }
      dataViewEngine = Endpoints.GetDataViewEngine(
        HostHeaderManager.GetEndPointName(Request),
        theDataListDefinition.MSTDBViewName,
        theDataListDefinition.TELNEREXOffsetWhereClauseParameters,
        null,
        null,
        theDataListDefinition.TELNEREXBoundEntityToValidate,
        theDataListDefinition.TELNEREXBoundEntityForWorkflow);

      dataViewEngine.Start("",
        null,
        null,
        null,
        null,
        null,
        null);


      List<dataTablesColumn> columns = new List<dataTablesColumn>();
      foreach (String dataRowColumnCaption in dataViewEngine.RawDataColumns)
      {
        dataTablesColumn column = new dataTablesColumn();
        // These defaults make a raw column with no field of the same name invisible, with an empty
        // title and type.
        column.visible = false;
        column.width = "";
        column.type = "";
        column.title = "";
        for (int i = 0; i < dataViewEngine.Fields.Count; i++)
        {
          DataListColumn rowColumn = dataViewEngine.Fields[i];
          if (rowColumn.Name == dataRowColumnCaption)
          {
            // Icon columns are chosen by the field's index in Fields, and so are the hidden
            // columns below. Fields of the three listed types always become narrow, centred,
            // untitled HTML columns.
            if (theDataListDefinition.TELNEREXIconColumns.Contains(i)
              || rowColumn.ColumnDataType == DataListColumnType.ContactType
              || rowColumn.ColumnDataType == DataListColumnType.BoundEntityIconAndText
              || rowColumn.ColumnDataType == DataListColumnType.WorkflowStatus)
            {
              column.visible = true;
              column.width = "1px";
              column.type = "html";
              column.className = "text-center";
              if (!theDataListDefinition.TELNEREXIconColumns.Contains(i))
              {
                switch (rowColumn.ColumnDataType)
                {
                  case DataListColumnType.ContactType:
                    break;
                  case DataListColumnType.BoundEntityIconAndText:
                    break;
                  case DataListColumnType.WorkflowStatus:
                    break;
                }
              }
            }
            else if (rowColumn.ColumnDataType == DataListColumnType.WorkflowStatusExt)
            {
              column.title = rowColumn.Caption;
              column.visible = true;
              column.type = "html";
              column.className = "text-left";
            }
            else
            {
              // An ordinary field shows its caption as string data, with its alignment mapped to a
              // CSS class; any alignment other than center or left falls to text-right.
              column.title = rowColumn.Caption;
              column.visible = true;
              column.type = "string";
              column.className = (rowColumn.Align == DataListAlignment.Center) ?
                                 "text-center" : ((rowColumn.Align == DataListAlignment.Left) ? "text-left" : "text-right");
            }
            // The hidden list is applied last, so it overrides the visibility set by every branch
            // above.
            if (theDataListDefinition.TELNEREXHiddenColumns.Contains(i))
            {
              column.visible = false;
            }
            // The loop stops at the first matching field, so when a field name repeats, only the
            // first one is used.
            break;
          }
        }
        columns.Add(column);
      }
      return columns;
    }

    /// <summary>
    /// Loads one page of rows for the grid. It first folds the filter parameters and check-group
    /// conditions into the definition, changing the definition for this request in place. It then
    /// asks the view engine for the page and turns each row into a list of display values.
    /// </summary>
    private List<List<object>> GetDataPage(
      DatalistDefinition theDataListDefinition,
      Object[] theCustomChecks,
      Object[] theFilterParameters,
      string theFullTextSearch,
      int theFirstRecordIndex,
      int theLastRecordIndex,
      int theSortColumn,
      string theSortDirection,
      out int theRecordCount
      )
    {
      IDataViewEngine dataViewEngine;
      if (theFilterParameters != null && theFilterParameters.Length > 0)
      {
        if (theDataListDefinition.TELNEREXOffsetWhereClauseParameters == null)
        {
          theDataListDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
        }

        foreach (Object filterParameter in theFilterParameters)
        {
          theDataListDefinition.TELNEREXOffsetWhereClauseParameters.Add(("@" + ((Object[])filterParameter)[0].ToString()), ((Object[])filterParameter)[1].ToString());
        }
      }

      // Each check group becomes one parenthesised condition, and the groups are ANDed together;
      // within a group, the conditions of the ticked checks are ORed. A group with
      // TELNEREXChecksOpen and nothing ticked yields (1=0) and removes every row, while any other
      // group with nothing ticked yields (1=1) and filters nothing.
      if (theDataListDefinition.TELNEREXDatalistCheckGroups.Count > 0)
      {
        string groupFilterWhereClause = "";
        foreach (DatalistCheckGroupDefinition dataListCheckGroupDefinition in theDataListDefinition.TELNEREXDatalistCheckGroups)
        {
          string checkFilterWhereClause = "";
          if (theCustomChecks != null && theCustomChecks.Length > 0)
          {
            foreach (Object checkName in theCustomChecks)
            {
              foreach (DatalistCheckDefinition dataListCheckDefinition in dataListCheckGroupDefinition.TELNEREXDatalistChecks)
              {
                // Names are compared exactly, case included; a ticked name that matches no check
                // in this group adds nothing to it.
                if (checkName.ToString() == dataListCheckDefinition.TELNEREXCheckName)
                {
                  checkFilterWhereClause += ((checkFilterWhereClause == "") ? "" : " OR ") + dataListCheckDefinition.TELNEREXSqlWhereCondition;
                }
              }
            }
          }
          if (dataListCheckGroupDefinition.TELNEREXChecksOpen)
          {
            if (checkFilterWhereClause == "")
            {
              checkFilterWhereClause = "(1=0)";
            }
            else
            {
              checkFilterWhereClause = "(1=0 OR (" + checkFilterWhereClause + "))";
            }
          }
          else
          {
            if (checkFilterWhereClause == "")
            {
              checkFilterWhereClause = "(1=1)";
            }
            else
            {
              checkFilterWhereClause = "(1=1 AND (" + checkFilterWhereClause + "))";
            }
          }
          // Example: a group without TELNEREXChecksOpen with ticked conditions c1 and c2, followed
          // by an open group with nothing ticked, gives ((1=1 AND (c1 OR c2)) AND (1=0)) once the
          // closing bracket is added below.
          groupFilterWhereClause = (groupFilterWhereClause == "") ? "(" + checkFilterWhereClause : groupFilterWhereClause + " AND " + checkFilterWhereClause;
        }
        groupFilterWhereClause += ")";

        // The group filter is ANDed onto any existing offset clause; when there is none, it
        // becomes the clause.
        theDataListDefinition.TELNEREXOffsetWhereClause = (theDataListDefinition.TELNEREXOffsetWhereClause == null)
          ? theDataListDefinition.TELNEREXOffsetWhereClause = groupFilterWhereClause
          : theDataListDefinition.TELNEREXOffsetWhereClause + " AND " + groupFilterWhereClause;
      }

      dataViewEngine = Endpoints.GetDataViewEngine(
        HostHeaderManager.GetEndPointName(Request),
        theDataListDefinition.MSTDBViewName,
        theDataListDefinition.TELNEREXOffsetWhereClauseParameters,
        theDataListDefinition.TELNEREXOffsetWhereClause,
        null,
        theDataListDefinition.TELNEREXBoundEntityToValidate,
        theDataListDefinition.TELNEREXBoundEntityForWorkflow);

      // The search box text is passed to Start as the full-text search.
      dataViewEngine.Start(theFullTextSearch,
        null,
        null,
        null,
        null,
        null,
        null);

      //gestione ordinamento del datatable (parte dal colonna 1)
      if (theSortColumn > 0)
      {
        // Grid column 0 is the raw first value of each row (see the row loop below), so sort
        // column n maps to Fields[n - 1], and column 0 keeps the engine's own order. Example:
        // column 3 with "desc" gives ORDER BY [name of Fields[2]] DESC; any other direction sorts
        // ascending.
        string sortDirection = (theSortDirection != null && theSortDirection.Trim().ToLower() == "desc") ? "DESC" : "ASC";
        string orderByClause = "ORDER BY [" + dataViewEngine.Fields[theSortColumn - 1].Name + "] " + sortDirection;
        dataViewEngine.TELNEREXCustomOrderByClause = orderByClause;
      }

      theRecordCount = 0;
      DataTable datalistPage = dataViewEngine.GetDataPage(theFirstRecordIndex, theLastRecordIndex, false, out theRecordCount);

      List<List<object>> dataPage = new List<List<object>>();

      foreach (DataRow datalistRow in datalistPage.Rows)
      {

        // The model number is resolved per row: from the workflow bound entity when the definition
        // has one, otherwise from that row's SCHEDA_ATTO column when the page has it, else null.
        // It affects only workflow status cells.
        var modelNumber = (theDataListDefinition.TELNEREXBoundEntityForWorkflow == null) ? null : BindingFigures.GetModelNumber(theDataListDefinition.TELNEREXBoundEntityForWorkflow).MN;
        if (modelNumber == null && datalistPage.Columns.Contains("SCHEDA_ATTO"))
        {
          modelNumber = datalistRow["SCHEDA_ATTO"].ToString();
        }


        List<object> row = new List<object>();
        object[] rowItems = datalistRow.ItemArray;
        for (int index = 0; index < rowItems.Length; index++)
        {
          // Raw value 0 and any value past the engine's fields pass through unformatted, while
          // value i in between is formatted by the type of Fields[i - 1]. Example: with 3 fields,
          // values 1 to 3 are formatted and values 0 and 4 are not.
          if (index == 0 || index > dataViewEngine.Fields.Count)
          {
            row.Add(rowItems[index]);
          }
          else
          {
            string value = GetPageRowValue(rowItems[index], dataViewEngine.Fields[index - 1].ColumnDataType, modelNumber);
            row.Add(value);
          }
        }

        // The optional row callback sees the raw DataRow and the formatted list, and it may
        // replace the list, since the list is passed by ref.
        if (theDataListDefinition.TELNEREXOnFormattingRowFunction != null)
        {
          theDataListDefinition.TELNEREXOnFormattingRowFunction(theDataListDefinition, datalistRow, ref row);
        }

        dataPage.Add(row);
      }

      return dataPage;
    }

    /// <summary>
    /// Turns one raw cell into display text by column type. DBNull becomes an empty string, as does
    /// any type not listed. The casts unbox, so the value must be exactly the expected type, such
    /// as decimal for Amount, Double and Quota or DateTime for the date types. Otherwise an
    /// InvalidCastException reaches the page action's 500 answer.
    /// </summary>
    private string GetPageRowValue(Object theValue, DataListColumnType theDataListColumnType, string theModelNumber)
    {
      try
      {
        if (theValue == DBNull.Value)
        {
          return ("");
        }

        switch (theDataListColumnType)
        {
          case DataListColumnType.Date:
            return ((DateTime)theValue).ToString("dd/MM/yyyy");
          case DataListColumnType.DateTime:
            return ((DateTime)theValue).ToString("dd/MM/yyyy HH:mm:ss");
          case DataListColumnType.Amount:
            // Number formats use the current culture's separators. With a dot decimal and comma
            // grouping, 1234.5 shows as 1,234.50 here and as 1,234.50000 for Double, and 0.5 shows
            // as 0.500 for Quota.
            return ((decimal)theValue).ToString("#,##0.00");
          case DataListColumnType.Boolean:
            return ((bool)theValue) ? "Si" : "No";
          case DataListColumnType.Double:
            return ((decimal)theValue).ToString("#,##0.00000");
          case DataListColumnType.Int:
            return Convert.ToInt64(theValue).ToString("#,##0");
          case DataListColumnType.Quota:
            return ((decimal)theValue).ToString("##0.000");
          case DataListColumnType.String:
            // The ampersand is escaped first so the entities added after it are not escaped again.
            // Only Environment.NewLine sequences become <br/> tags.
            return theValue.ToString().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace(Environment.NewLine, @"<br/>");
          case DataListColumnType.WorkflowStatus:
            return (TELNEREXUtilityGetStateIcon(theValue.ToString(), theModelNumber));
          case DataListColumnType.WorkflowStatusExt:
            return (TELNEREXUtilityGetStateIconAndText(theValue.ToString(), theModelNumber));
          case DataListColumnType.ContactType:
            return (TELNEREXUtilityGetContactTypeIcon(theValue.ToString()));
          default:
            return ("");
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    protected string TELNEREXUtilityGetStateIcon(string theStateId, string theModelNumber)
    {
      return "";
    }

    /// <summary>
    /// Builds a status cell from ResourceManager lookups: the status colour becomes a CSS class
    /// used on both the span and the icon, followed by the status text for the given model number.
    /// </summary>
    protected string TELNEREXUtilityGetStateIconAndText(string theStateId, string theModelNumber)
    {
      string workFlowStatusColorClass = ResourceManager.GetWorkflowStatusColorClass(ResourceManager.GetWorkflowStatusColor(this.Session, theStateId));
      return "<span class=\"" + workFlowStatusColorClass + "\"><i class=\"telnerex-icon " + ResourceManager.GetWorkflowStatusIconClass(this.Session, theStateId) + " " + workFlowStatusColorClass + "\" style=\"float:left; margin-right:0.1em\"></i>" + ResourceManager.GetWorkflowStatusText(this.Session, theStateId, theModelNumber) + "</span>";
    }

    protected string TELNEREXUtilityGetContactTypeIcon(string theContactType)
    {
      // Contact type "p", in any letter case, shows a person icon and title; every other value
      // shows the building icon.
      return "<i class=\"telnerex-icon " + ((theContactType.ToLower() == "p") ? "telnerex-icon-user" : "telnerex-icon-office_building") + " \" title=\"" + ((theContactType.ToLower() == "p") ? "Persona fisica" : "Persona giuridica") + "\"></i>";
    }

    protected string TELNEREXUtilityGetIcon(string theIconName)
    {
      // Example: "save" gives <i class="telnerex-icon telnerex-icon-save"></i>.
      return "<i class=\"telnerex-icon telnerex-icon-" + theIconName + "\"></i>";
    }

    /// <summary>
    /// Maps an exception to an ajaxResult level. For an ErrorMessageException, the checks run in
    /// this order: the LogicalViolation type gives a warning, an inner NotAuthorizedException gives
    /// the security answer, and anything else gives an error. A bare NotAuthorizedException gives
    /// the security answer, and any other exception gives an error carrying its message.
    /// </summary>
    protected ActionResult TELNEREXUtilityGetExceptionResult(Exception theException)
    {
      if (theException is ErrorMessageException)
      {
        ErrorMessageException ErrorMessageException = (ErrorMessageException)theException;
        if (ErrorMessageException.ErrorMessage.ErrorMessageType == ErrorMessage.ErrorMessageTypes.LogicalViolation)
        {
          return Json(new ajaxResult(ajaxResult.resultLevels.warning, ErrorMessageException.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
        }
        if ((ErrorMessageException.ErrorMessage.Exception != null) && (ErrorMessageException.ErrorMessage.Exception is NotAuthorizedException))
        {
          return this.GetSecurityExceptionResult((NotAuthorizedException)ErrorMessageException.ErrorMessage.Exception);
        }
        return Json(new ajaxResult(ajaxResult.resultLevels.error, ErrorMessageException.ErrorMessage.Message, null), JsonRequestBehavior.AllowGet);
      }
      if (theException is NotAuthorizedException)
      {
        return this.GetSecurityExceptionResult((NotAuthorizedException)theException);
      }
      return Json(new ajaxResult(ajaxResult.resultLevels.error, theException.Message, null), JsonRequestBehavior.AllowGet);
    }

    private ActionResult GetSecurityExceptionResult(NotAuthorizedException theNotAuthorizedException)
    {
      // The text shows both codes carried by the exception, for example the two strings that
      // TELNEREXDeleteRecord passes when the delete right is refused.
      string Message = "L'utente corrente non è autorizzato ad eseguire l'operazione richiesta!<br/><br/>" +
                       "Codice privilegio: " + theNotAuthorizedException.RightCode + "<br/>" +
                       "Codice oggetto: " + theNotAuthorizedException.ObjectCode;
      return Json(new ajaxResult(ajaxResult.resultLevels.security, Message, null), JsonRequestBehavior.AllowGet);
    }

    /// <summary>
    /// The default grants listing for every datalist. The prepare, page, button and delete actions
    /// call this before loading the definition.
    /// </summary>
    protected virtual bool TELNEREXOnValidateForList(string theDatalistName)
    {
      return true;
    }

    protected virtual bool TELNEREXOnValidateForRead(string theDatalistName)
    {
      return true;
    }

    /// <summary>
    /// The create, update and delete defaults return the definition's own Show flag. Without an
    /// override, the buttons show exactly as configured, and TELNEREXDeleteRecord allows a delete
    /// only where the delete button is shown.
    /// </summary>
    protected virtual bool TELNEREXOnValidateForCreate(DatalistDefinition theDatalistDefinition)
    {
      return theDatalistDefinition.TELNEREXShowAddButton;
    }

    protected virtual bool TELNEREXOnValidateForUpdate(DatalistDefinition theDatalistDefinition)
    {
      return theDatalistDefinition.TELNEREXShowEditButton;
    }

    protected virtual bool TELNEREXOnValidateForDelete(DatalistDefinition theDatalistDefinition)
    {
      return theDatalistDefinition.TELNEREXShowDeleteButton;
    }

  }
}
