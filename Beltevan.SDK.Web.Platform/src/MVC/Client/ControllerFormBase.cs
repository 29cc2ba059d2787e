/*
 * Serves the AJAX endpoints of data-bound forms. Each POST action reads Request.Form fields, gets
 * its definitions from protected virtual hooks that return null unless a subclass overrides them,
 * and works on bound entities that SessionManager creates for the current Session. It replies with
 * Json(ajaxResult), usually carrying a positional object array. TELNEREXPrepareForm describes a
 * record's fields, buttons, alerts and workflow state and hands out last-modification ticks, which
 * TELNEREXSaveForm checks before writing the posted values back and raising the save events. The
 * other actions serve value changes, combo items, list dialogs, button clicks, workflow
 * transitions, ratings and scores, and every action turns any exception into
 * TELNEREXUtilityGetExceptionResult's reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    /// <summary>
    /// Controller base for forms bound to an entity type. Subclasses override the
    /// TELNEREXOnRetrieve hooks to supply form, field, button and alert definitions, and subscribe
    /// to the protected save events. Without those overrides, the actions that need a form
    /// definition end in the exception reply.
    /// </summary>
    public class ControllerFormBase : ControllerDataBase
    {

        #region Controller Life Cycle

        /// <summary>
        /// Only forwards to ControllerDataBase, so every action here runs with the base class's
        /// pre-action behavior and nothing added.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
        }

        #endregion

        #region [ ============ Form Life Cycle Methdos ============ ]

        /// <summary>
        /// Builds the entity the form works on. With a definition, it gets a fresh bound entity of
        /// the definition's type and loads it either through the reroute field or by ID_RGD plus
        /// Read, and a new entity with a parent id also gets its parent field and OwnerEntity.
        /// Without a definition, the id is resolved through RECO to the concrete entity that the
        /// record points to. Returns null when the id names no existing row, and also when there is
        /// no definition and no record id.
        /// </summary>
        private BoundEntity GetContextBoundEntity(FormDefinition theFormDefinition, string theRecordId, string theParentRecordId, string theParentFieldName)
        {
            Type tEntityType = null;
            BoundEntity tBoundEntity = null;
            ErrorMessage tErrorMessage = null;
            if (theFormDefinition != null)
            {
                tEntityType = theFormDefinition.TELNEREXEntityType;
                tBoundEntity = SessionManager.GetConnection(Session).GetBoundEntity(tEntityType);
                // A reroute field name means the posted id goes upper-cased into that field
                // instead of ID_RGD, and neither Exists nor Read is called on this path.
                if (theFormDefinition.TELNEREXRerouteRecordIdFieldName != null && theFormDefinition.TELNEREXRerouteRecordIdFieldName != "")
                {
                    tBoundEntity.BindingFigures.SetFieldValue(theFormDefinition.TELNEREXRerouteRecordIdFieldName, theRecordId.ToUpper());
                }
                else if (theRecordId != "" && theRecordId != null)
                {
                    // Exists runs before Read so that a missing record yields null, which the
                    // callers turn into the short {0, null, null} reply. A record that exists but
                    // fails to read raises ErrorMessageException instead.
                    tBoundEntity.ID_RGD = theRecordId;
                    if (!tBoundEntity.Exists(out tErrorMessage)) return null;
                    if (!tBoundEntity.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                }
                // Only an entity that still needs creating is linked to a parent; for a stored
                // record the posted parent id is ignored here. An empty parent field name with a
                // parent id stops the request, since the id would have no field to go into.
                if (tBoundEntity.RequireCreate() && theParentRecordId != null && theParentRecordId != "")
                {
                    if (theParentFieldName == "") throw new System.Exception("Non è stato specificato il campo per la relazione con l'entità padre");
                    tBoundEntity.BindingFigures.SetFieldValue(theParentFieldName, theParentRecordId);
                    // The parent is read as a RECO by id and turned into its concrete bound entity
                    // through GetBoundEntityInstance, so OwnerEntity holds the typed parent and
                    // not the RECO row.
                    RECO tOwnerRecord = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                    tOwnerRecord.ID_RGD = theParentRecordId;
                    if (!tOwnerRecord.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    BoundEntity tOwnerEntity = null;
                    if (!tOwnerRecord.GetBoundEntityInstance(null, out tOwnerEntity, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    tBoundEntity.OwnerEntity = tOwnerEntity;
                }
            }
            else
            {
                // With no form definition, the entity type comes from the stored RECO record
                // rather than from a definition: the record is read and then resolved to its
                // concrete instance.
                if (theRecordId != null)
                {
                    RECO tRecord = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                    tRecord.ID_RGD = theRecordId;
                    if (!tRecord.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    if (!tRecord.GetBoundEntityInstance(null, out tBoundEntity, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                }
            }
            return tBoundEntity;
        }

        /// <summary>
        /// Answers the form's opening call. It resolves the definition and the entity, then
        /// describes every bound field with its rule limits and any combo or link behavior, the
        /// initial server data, buttons, alerts, title, workflow status and last modification
        /// ticks. The payload starts with 2 on success and with 0 when the record id names no
        /// existing row.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXPrepareForm()
        {
            try
            {
                // Posted identifiers and free custom data. Request.Form gives null for a field the
                // client did not send, so the later empty checks test for both null and "".
                string tParentFieldName = Request.Form["BELTEVAN_PARENT_FIELD"];
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];

                // The subclass picks the definition from the parent and record ids. With the base
                // hook's null, the request ends in the "definition not found" exception further
                // down.
                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordID);
                if (tFormDefinition != null)
                {
                    BoundEntity tBoundEntity = GetContextBoundEntity(tFormDefinition, tRecordID, tParentRecordID, tParentFieldName);
                    // A record id that matches no row gets a success reply holding only a leading
                    // 0 and two nulls, not an error, so the first element tells this case apart
                    // from a full form.
                    if (tBoundEntity == null) return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[3] { 0, null, null }), JsonRequestBehavior.AllowGet);
                    ErrorMessage tErrorMessage = null;
                    // tRemoteCallsReply collects the serverFieldData produced by value-change
                    // handlers and by the initialization hook, so the data those handlers compute
                    // for the current values is sent together with the form.
                    List<serverFieldData> tRemoteCallsReply = new List<serverFieldData>();
                    List<formField> tFormFields = new List<formField>();
                    // One formField per field definition of the entity's binding, in binding
                    // order. Computed fields are only appended after this loop and after the
                    // formatting hook.
                    foreach (FieldBinding tFieldBinding in tBoundEntity.BindingFigures.FieldDefinitions)
                    {
                        formField tFormField = new formField();
                        var tFieldRule = tBoundEntity.BindingFigures.GetFieldRule(tFieldBinding.FieldName);
                        tFormField.boundFieldName = tFieldBinding.FieldName;
                        // Editable needs the entity to be new or the field to be updatable, and
                        // also needs the field to be user-editable or bound to the part number
                        // compared here. Example: a stored entity whose field has IsUpdatable
                        // false gives false whatever the other flags are, while a new entity with
                        // IsUserEditable false is still editable when the part number matches.
                        tFormField.editable = (tBoundEntity.RequireCreate() || tFieldBinding.IsUpdatable) && (tFieldBinding.IsUserEditable || tBoundEntity.BindingFigures.GetPartNumber(tFieldBinding.FieldName) == "YN3366JD");
                        tFormField.required = tFieldRule.IsRequired;
                        // These defaults are the values sent for fields whose rule type sets
                        // nothing else. The numeric, string and date branches below overwrite only
                        // the limits that belong to their own type.
                        tFormField.align = "left";
                        tFormField.maxLength = -1;
                        tFormField.minValue = -1;
                        tFormField.maxValue = -1;
                        tFormField.useTime = false;
                        tFormField.minDate = DateTime.MinValue;
                        tFormField.maxDate = DateTime.MaxValue;
                        tFormField.value = "";
                        tFormField.serverEvents = "";
                        tFormField.visible = true;
                        tFormFields.Add(tFormField);
                        // Numeric rules set the range, right alignment and SQL precision, and send
                        // required as false even when the rule marks the field required.
                        if (tFieldRule is FieldRuleNumeric)
                        {
                            FieldRuleNumeric tRuleAsNumeric = (FieldRuleNumeric)tFieldRule;
                            tFormField.minValue = (decimal)tRuleAsNumeric.MinValue;
                            tFormField.maxValue = (decimal)tRuleAsNumeric.MaxValue;
                            tFormField.align = "right";
                            tFormField.precision = tRuleAsNumeric.SqlPrecision;
                            tFormField.required = false;
                            tFormField.value = "0";
                        }
                        else if (tFieldRule is FieldRuleString)
                        {
                            // String rules contribute only their maximum length.
                            FieldRuleString tRuleAsString = (FieldRuleString)tFieldRule;
                            tFormField.maxLength = tRuleAsString.MaxLength;
                        }
                        else if (tFieldRule is FieldRuleDate)
                        {
                            // Date rules set the allowed date range and whether a time part is
                            // entered.
                            FieldRuleDate tRuleAsDate = (FieldRuleDate)tFieldRule;
                            tFormField.minDate = tRuleAsDate.MinDateTime;
                            tFormField.maxDate = tRuleAsDate.MaxDateTime;
                            tFormField.useTime = tRuleAsDate.UseTime;
                        }

                        // A field is tried as a combo first. A link definition is looked up only
                        // when no combo definition exists, so a name that has both gets combo
                        // behavior.
                        ComboFieldDefinition tComboFieldDefinition = GetComboFieldDefinition(tFieldBinding.FieldName, tParentRecordID, tRecordID);
                        if (tComboFieldDefinition != null)
                        {
                            // Items come from the definition's function when it has one, and
                            // otherwise from a query over TELNEREXBoundEntityType. A combo with
                            // neither source leaves values unset.
                            if (tComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction != null)
                            {
                                SortedList tParentValues = null;
                                // Parent values come from the entity's current field texts, keyed
                                // by control name, with an empty text sent as null. SortedList.Add
                                // throws on a repeated control name, which ends the request in the
                                // exception reply.
                                if (tComboFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                {
                                    tParentValues = new SortedList();
                                    foreach (string tControlName in tComboFieldDefinition.TELNEREXParentHtmlControls)
                                    {
                                        string tControlText = tBoundEntity.BindingFigures.GetTextFromFieldValue(tControlName);
                                        tParentValues.Add(tControlName, tControlText == "" || tControlText == null ? null : tControlText);   // attenzione che i chcekbox partono con stringa "0" o "1"
                                    }
                                }
                                List<KeyValuePair<object, string>> tSimpleValues = null;
                                object tDefaultValue = null;
                                // A false return from the values function aborts the whole form
                                // with its error message, not just this field.
                                if (!tComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction(tBoundEntity, tCustomData, tParentValues, out tSimpleValues, out tDefaultValue, out tErrorMessage))
                                    throw new ErrorMessageException(tErrorMessage);
                                tFormField.values = new List<KeyValuePair<object, string>>();
                                // Keys are normalized before they are sent: string keys are
                                // upper-cased, a null key becomes "", and other types pass
                                // unchanged. Example: "abc" becomes "ABC", 5 stays 5, and null
                                // becomes "".
                                foreach (KeyValuePair<object, string> tItem in tSimpleValues)
                                    tFormField.values.Add(new KeyValuePair<object, string>(tItem.Key != null && tItem.Key is string ? tItem.Key.ToString().ToUpper() : tItem.Key == null ? "" : tItem.Key, tItem.Value));
                                // A string default is upper-cased to keep matching the normalized
                                // keys. A null default stays null rather than becoming "".
                                tFormField.defaultValue = tDefaultValue != null && tDefaultValue is string ? tDefaultValue.ToString().ToUpper() : tDefaultValue;
                            }
                            else if (tComboFieldDefinition.TELNEREXBoundEntityType != null)
                            {
                                // Query-backed combo: the rows of the bound type that match the
                                // parent reference and filter condition are read in one call. A
                                // false Read leaves values unset instead of raising, unlike the
                                // function branch.
                                BoundEntity tBindingEntity = SessionManager.GetConnection(Session).GetBoundEntity(tComboFieldDefinition.TELNEREXBoundEntityType);
                                List<BoundEntity> tBindingEntities = null;
                                string tOrderBy = "";
                                // ByText orders by the display field's name and ByValue by the key
                                // column name written here. Any other order type passes an empty
                                // order clause.
                                if (tComboFieldDefinition.TELNEREXBoundEntityOrderType == ComboFieldDefinition.OrderTypes.ByText)
                                    tOrderBy = tComboFieldDefinition.TELNEREXBoundEntityDisplayFieldName;
                                else if (tComboFieldDefinition.TELNEREXBoundEntityOrderType == ComboFieldDefinition.OrderTypes.ByValue)
                                    tOrderBy = "ID_______RGD";
                                // A missing parent reference is replaced by one with a null entity
                                // and an empty field name, so Read always receives an instance.
                                BoundEntity.ParentReference tParentReference = tComboFieldDefinition.TELNEREXBoundEntityParentReference == null ? new BoundEntity.ParentReference(null, "") : tComboFieldDefinition.TELNEREXBoundEntityParentReference;
                                if (tBindingEntity.Read(tParentReference, tComboFieldDefinition.TELNEREXBoundEntityFilterCondition, tOrderBy, out tBindingEntities, out tErrorMessage))
                                {
                                    List<KeyValuePair<object, string>> tValues = new List<KeyValuePair<object, string>>();
                                    foreach (BoundEntity tBoundEntityItem in tBindingEntities)
                                    {
                                        // The text is the display field's textual value, with null
                                        // mapped to "". The option value is that same text when
                                        // UseDisplayFieldAsValue is set, and otherwise the row's
                                        // upper-cased ID_RGD, which matches the upper-casing
                                        // applied to string keys in the function branch.
                                        object tTextObject = tBoundEntityItem.BindingFigures.GetTextFromFieldValue(tComboFieldDefinition.TELNEREXBoundEntityDisplayFieldName); // VALIDATO UPPER PER SORGENTE NUMERICA/STRINGA
                                        string tText = tTextObject == null ? "" : tTextObject.ToString();
                                        string tValue = tComboFieldDefinition.TELNEREXBoundEntityUseDisplayFieldAsValue ? tText : tBoundEntityItem.ID_RGD.ToUpper();
                                        tValues.Add(new KeyValuePair<object, string>(tValue, tText));
                                    }
                                    tFormField.values = tValues;
                                }
                            }
                            // Parent control names are attached only when the definition lists
                            // some; otherwise parentFields keeps whatever the new formField holds.
                            if (tComboFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                            {
                                tFormField.parentFields = tComboFieldDefinition.TELNEREXParentHtmlControls;
                            }
                            // When the definition manages value changes, "c" is appended to
                            // serverEvents and the handler runs once with the field's current
                            // text, null custom data and no client values. The initial state thus
                            // carries the same kind of server data a change would. A false return
                            // aborts the form, and the reply is tagged with the field name before
                            // it joins tRemoteCallsReply.
                            if (tComboFieldDefinition.TELNEREXAfterValueChangeIsManaged())
                            {
                                tFormField.serverEvents += "c";
                                serverFieldData tServerData = null;
                                if (!tComboFieldDefinition.RaiseTELNEREXAfterValueChange(tBoundEntity, tParentRecordID, null, tBoundEntity.BindingFigures.GetTextFromFieldValue(tFormField.boundFieldName), null, out tServerData, out tErrorMessage))
                                {
                                    throw new ErrorMessageException(tErrorMessage);
                                }
                                tServerData.fieldName = tFormField.boundFieldName;
                                tRemoteCallsReply.Add(tServerData);
                            }
                            // Visibility comes from the definition and replaces the default true
                            // set above.
                            tFormField.visible = tComboFieldDefinition.Visible;
                        }
                        else
                        {
                            // Link lookups also receive the custom data, unlike combo lookups,
                            // which get only the field name and the two ids.
                            LinkFieldDefinition tLinkFieldDefinition = GetLinkFieldDefinition(tFieldBinding.FieldName, tCustomData, tParentRecordID, tRecordID);
                            if (tLinkFieldDefinition != null)
                            {
                                if (tLinkFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                    tFormField.parentFields = tLinkFieldDefinition.TELNEREXParentHtmlControls;
                                // targetForm is set only when the link definition names a target
                                // form.
                                if (tLinkFieldDefinition.TELNEREXTargetFormName != null)
                                    tFormField.targetForm = tLinkFieldDefinition.TELNEREXTargetFormName;
                                // Same initial value-change call as for combos: "c" marks the
                                // field, and the handler's reply is tagged with the field name.
                                if (tLinkFieldDefinition.TELNEREXAfterValueChangeIsManaged())
                                {
                                    tFormField.serverEvents += "c";
                                    serverFieldData tServerData = null;
                                    if (!tLinkFieldDefinition.RaiseTELNEREXAfterValueChange(tBoundEntity, tParentRecordID, null, tBoundEntity.BindingFigures.GetTextFromFieldValue(tFormField.boundFieldName), null, out tServerData, out tErrorMessage))
                                    {
                                        throw new ErrorMessageException(tErrorMessage);
                                    }
                                    tServerData.fieldName = tFormField.boundFieldName;
                                    tRemoteCallsReply.Add(tServerData);
                                }
                                tFormField.visible = tLinkFieldDefinition.Visible;
                            }
                        }
                        // The value is assigned last, from the entity's textual field value, so it
                        // replaces the "" and "0" defaults set earlier for every field.
                        tFormField.value = tBoundEntity.BindingFigures.GetTextFromFieldValue(tFormField.boundFieldName);
                    }

                    // The initialization hook may add one more serverFieldData entry. A null reply
                    // is skipped, and a false return aborts the form.
                    if (tFormDefinition.TELNEREXOnRetrieveDataOnFormInitializationFunction != null)
                    {
                        serverFieldData tServerData = null;
                        if (!tFormDefinition.TELNEREXOnRetrieveDataOnFormInitializationFunction(tBoundEntity, out tServerData, out tErrorMessage))
                        {
                            throw new ErrorMessageException(tErrorMessage);
                        }
                        if (tServerData != null)
                            tRemoteCallsReply.Add(tServerData);
                    }

                    // The formatting hook receives the list by ref and may change or replace it.
                    // It runs before the computed fields are appended, so it sees bound fields
                    // only.
                    if (tFormDefinition.TELNEREXOnFormattingBoundFieldsFunction != null)
                    {
                        tFormDefinition.TELNEREXOnFormattingBoundFieldsFunction(tBoundEntity, ref tFormFields);
                    }

                    // Computed fields come straight from the definition and are appended after
                    // formatting, without any of the per-field processing done in the loop above.
                    if (tFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction != null)
                    {
                        List<formField> tComputedFormFields = tFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction(tBoundEntity);
                        tFormFields.AddRange(tComputedFormFields);
                    }

                    List<button> tButtons = new List<button>();
                    // Buttons follow the order of TELNEREXButtonDeclarations. Each name is
                    // resolved through GetButtonDefinition, which also receives the loaded entity,
                    // so a definition can depend on the record's values.
                    foreach (string tButtonName in tFormDefinition.TELNEREXButtonDeclarations)
                    {
                        ButtonDefinition tButtonDefinition = GetButtonDefinition(tButtonName, tParentRecordID, tRecordID, tBoundEntity);
                        button tButton = new button();
                        tButton.name = tButtonName;
                        tButton.customFormToOpen = tButtonDefinition.TELNEREXCustomFormToOpen;
                        tButton.customData = tButtonDefinition.TELNEREXCustomData;
                        tButton.entityFormToOpen = tButtonDefinition.TELNEREXEntityFormToOpen;
                        tButton.entityIdToOpen = tButtonDefinition.TELNEREXEntityIdToOpen;
                        tButton.visible = tButtonDefinition.TELNEREXVisible;
                        // A button that requires an existing entity is disabled while the entity
                        // still needs creating. A disabled button carries no question and never
                        // asks for a save first; an enabled one takes both from its definition.
                        if (tButtonDefinition.TELNEREXRequireExistingEntity == true && tBoundEntity.RequireCreate())
                            tButton.disabled = true;
                        else
                            tButton.disabled = false;
                        if (!tButton.disabled)
                        {
                            tButton.question = tButtonDefinition.TELNEREXQuestionBeforeExecution;
                            tButton.saveBefore = tButtonDefinition.TELNEREXSaveFormBeforeExecution;
                        }
                        else
                            tButton.saveBefore = false;
                        // Every button starts in status "ready". The button formatting hook then
                        // runs with the entity and the full field list, computed fields included,
                        // and may alter the button through its ref parameter.
                        tButton.status = "ready";
                        if (tFormDefinition.TELNEREXOnFormattingButtonFunction != null)
                            tFormDefinition.TELNEREXOnFormattingButtonFunction(tBoundEntity, tFormFields, ref tButton);
                        tButtons.Add(tButton);
                    }

                    List<alert> tAlerts = new List<alert>();
                    // Alerts are resolved by name in declaration order and sent with their text
                    // and status only.
                    foreach (string tAlertName in tFormDefinition.TELNEREXAlertDeclarations)
                    {
                        AlertDefinition tAlertDefinition = GetAlertDefinition(tAlertName, tParentRecordID, tRecordID);
                        alert tAlert = new alert();
                        tAlert.name = tAlertName;
                        tAlert.text = tAlertDefinition.TELNEREXText;
                        tAlert.status = tAlertDefinition.TELNEREXStatus;
                        tAlerts.Add(tAlert);
                    }

                    // The title stays empty when the definition has no title function.
                    string tFormTitle = "";
                    if (tFormDefinition.TELNEREXOnRetrieveFormTitleFunction != null)
                        tFormTitle = tFormDefinition.TELNEREXOnRetrieveFormTitleFunction(tBoundEntity);

                    //  WORKFLOW INFO
                    workflowStatus tWorkflowStatus = null;
                    // Workflow data exists only for a stored entity; a new one sends null.
                    // FindMasterRecord and GetStatusInfo must both succeed or the form aborts, and
                    // a null status info also leaves the workflow element null.
                    if (!tBoundEntity.RequireCreate())
                    {
                        BoundEntity.StatusInfo tStatusInfo = null;
                        RECO tRecord = null;
                        if (!tBoundEntity.FindMasterRecord(out tRecord, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                        if (!tBoundEntity.GetStatusInfo(out tStatusInfo, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                        if (tStatusInfo != null)
                        {
                            tWorkflowStatus = new workflowStatus();
                            tWorkflowStatus.statusId = tStatusInfo.StatusId;
                            tWorkflowStatus.statusName = tStatusInfo.StatusName;
                            tWorkflowStatus.statusDescription = tStatusInfo.StatusDescription;
                            // Icon and color are mapped to client class names through
                            // ResourceManager. The status date is sent as day/month/year with
                            // 24-hour hours and minutes.
                            tWorkflowStatus.statusIcon = ResourceManager.GetWorkflowStatusIconClass(tStatusInfo.StatusIcon);
                            tWorkflowStatus.statusColor = ResourceManager.GetWorkflowStatusColorClass(tStatusInfo.StatusColor);
                            tWorkflowStatus.statusDate = tStatusInfo.StatusDate.ToString("dd/MM/yyyy HH:mm");
                            tWorkflowStatus.statusNote = tStatusInfo.StatusNote;
                            tWorkflowStatus.statusIsTerminal = tStatusInfo.StatusIsTerminal;
                            tWorkflowStatus.statusAlert = tStatusInfo.StatusAlert;
                            tWorkflowStatus.userId = tStatusInfo.UserId;
                            tWorkflowStatus.userFullName = tStatusInfo.UserFullName;
                            tWorkflowStatus.inChargeName = tStatusInfo.InChargeName;
                            tWorkflowStatus.inChargeType = tStatusInfo.InChargeType;
                            tWorkflowStatus.transitionId = tStatusInfo.TransitionId;
                            // Each transition available from the current status is copied with its
                            // target status data, again mapping colors and icons to class names.
                            tWorkflowStatus.transitions = new List<workflowTransition>();
                            foreach (var tTransition in tStatusInfo.TransitionsInfo)
                            {
                                workflowTransition tTransitionInfo = new workflowTransition();
                                tTransitionInfo.targetStatusId = tTransition.TargetStatusId;
                                tTransitionInfo.transitionName = tTransition.TransitionName;
                                tTransitionInfo.transitionDescription = tTransition.TransitionDescription;
                                tTransitionInfo.transitionNoteRequired = tTransition.TransitionNoteRequired;
                                tTransitionInfo.transitionAlert = tTransition.TransitionAlert;
                                tTransitionInfo.transitionFeedbackId = tTransition.TransitionFeedbackId;
                                tTransitionInfo.targetStatusName = tTransition.TargetStatusName;
                                tTransitionInfo.targetStatusColor = ResourceManager.GetWorkflowStatusColorClass(tTransition.TargetStatusColor);
                                tTransitionInfo.targetStatusDescription = tTransition.TargetStatusDescription;
                                tTransitionInfo.targetStatusIcon = ResourceManager.GetWorkflowStatusIconClass(tTransition.TargetStatusIcon);
                                tTransitionInfo.targetStatusCode = tTransition.TargetStatusCode;
                                tTransitionInfo.targetStatusIsTerminal = tTransition.TargetStatusIsTerminal;
                                tWorkflowStatus.transitions.Add(tTransitionInfo);
                            }
                        }
                    }

                    // The last modification moment is sent as DateTime.Ticks in a decimal string,
                    // and TELNEREXSaveForm parses it back with new DateTime(long). Example: Ticks
                    // 123 is sent as "123" and rebuilt to a DateTime with Ticks 123, and DateTime
                    // equality compares ticks only. A new entity, or one that reports no date,
                    // sends "".
                    string tLastModificationDate = "";
                    if (!tBoundEntity.RequireCreate())
                    {
                        DateTime? tLastModificationDateObject = tBoundEntity.TELNEREXGetLastModificationDate();
                        if (tLastModificationDateObject != null)
                            tLastModificationDate = tLastModificationDateObject.Value.Ticks.ToString();
                    }
                    // Positions of the payload: 2, fields, title, server data replies, buttons,
                    // workflow status, alerts, ticks string. The array is positional, so
                    // reordering it changes what every index means to whoever reads the reply.
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { 2, tFormFields, tFormTitle, tRemoteCallsReply, tButtons, tWorkflowStatus, tAlerts, tLastModificationDate }), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per la Form");
            }
            catch (Exception eError)
            {
                // The only return inside try comes after the whole payload is built, so the reply
                // is either the complete form description or this exception result.
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        /// <summary>
        /// Writes the posted values back. After resolving the same entity as TELNEREXPrepareForm,
        /// it checks the client's ticks and applies each [name, value] row, turning file content
        /// into FILE and FPTR rows. It then raises before-save, updates or creates the entity, and
        /// links pending file pointers to a new entity. Last it raises the after-create and
        /// after-save events and replies with the entity id and a save message.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXSaveForm()
        {
            try
            {
                string tParentFieldName = Request.Form["BELTEVAN_PARENT_FIELD"];
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string tLastModificationDate = Request.Form["BELTEVAN_LASTMODIFICATION_DATE"];
                // The length limit is raised because the form values can carry whole files as
                // base64 text inside a single JSON payload.
                JavaScriptSerializer tJavaScriptSerializer = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue - 3 }; // max con scarto per evitare possibili problemi sulle somme
                // DeserializeObject gives nested arrays as object[], as the casts below expect (Mono's Deserialize to object[] leaves them ArrayList).
                object[] tFormValues = (object[])tJavaScriptSerializer.DeserializeObject(Request.Form["BELTEVAN_FORM_VALUES"]);

                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordID);
                ErrorMessage tErrorMessage = null;
                if (tFormDefinition != null)
                {
                    BoundEntity tBoundEntity = GetContextBoundEntity(tFormDefinition, tRecordID, tParentRecordID, tParentFieldName);
                    // Same short {0, null, null} reply as the prepare call when the record no
                    // longer exists, and nothing is written.
                    if (tBoundEntity == null) return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[3] { 0, null, null }), JsonRequestBehavior.AllowGet);

                    //  vvv VERIFICA CONCORRENZA PER ENTITY PIATTE (gestire concorrenza sulle master)
                    DateTime? tLastModificationDateObject = tBoundEntity.TELNEREXGetLastModificationDate();
                    // Concurrency check before any write. When the entity reports a last
                    // modification date, the client must send back the ticks it got from
                    // TELNEREXPrepareForm and they must equal the stored date exactly. Example:
                    // stored ticks 500 with "500" posted passes, while "499" or "" aborts.
                    // Non-numeric text makes long.Parse throw, and an entity that reports no date
                    // skips the check.
                    if (tLastModificationDateObject != null)
                    {
                        if (tLastModificationDate == null || tLastModificationDate == "")
                            throw new ErrorMessageException(new ErrorMessage("Errore durante la valutazione dello stato del record", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                        DateTime tLastModificationDateRead = new DateTime(long.Parse(tLastModificationDate));
                        if (tLastModificationDateObject.Value != tLastModificationDateRead)
                            throw new ErrorMessageException(new ErrorMessage("Il record che si sta provando ad aggiornare è stato modificato rispetto all'ultima lettura. Chiudere la scheda senza salvare e rieseguire la modifica.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    // File pointers made for a new entity wait in tNewForeignKeyLinks until the
                    // entity has an id. Fields without a part number collect in tCustomValues,
                    // which go to the save events instead of the entity.
                    List<FPTR> tNewForeignKeyLinks = new List<FPTR>();
                    List<KeyValuePair<string, string>> tCustomValues = new List<KeyValuePair<string, string>>();
                    // Each row is a two-element array of field name and value, and a null value is
                    // treated as "".
                    foreach (object tFieldRow in tFormValues)
                    {
                        string tFieldName = ((object[])tFieldRow)[0].ToString();
                        string tFieldValue = ((object[])tFieldRow)[1] == null ? "" : ((object[])tFieldRow)[1].ToString();
                        Guid tFile = Guid.Empty;
                        // A non-empty value for a field bound to the part number compared here,
                        // and which does not parse as a Guid, is new file content rather than a
                        // stored id. The data is decoded from base64 into a new FILE, and the
                        // field receives that FILE's ID_RGD. A value that is a Guid falls through
                        // to the else branch and is stored as it is.
                        if (tFieldValue != "" && tBoundEntity.BindingFigures.GetPartNumber(tFieldName) == "YN3366JD" && !Guid.TryParse(tFieldValue, out tFile))  // upload diretto di nuovo file su FILED. (devo spezzare per poi ricaricare)
                        {
                            // Worked split for a value such as
                            // "C:\dir\a.pdf;data:application/pdf;base64,AAAA": part 0 gives the
                            // file name "a.pdf" through Path.GetFileName, Remove(0, 5) strips
                            // "data:" and leaves "application/pdf", and Remove(0, 7) strips
                            // "base64," and leaves "AAAA". A value with fewer than three parts
                            // throws and ends the request in the exception reply.
                            string tFileName = Path.GetFileName(tFieldValue.Split(';')[0]);
                            string tContentType = tFieldValue.Split(';')[1].Remove(0, 5);
                            string tData = tFieldValue.Split(';')[2].Remove(0, 7);

                            FILE tFileEntity = (FILE)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FILE));
                            if (!tFileEntity.Create(Convert.FromBase64String(tData), tFileName, DateTime.Now, out tErrorMessage))
                                throw new ErrorMessageException(tErrorMessage);
                            tBoundEntity.BindingFigures.SetFieldValue(tFieldName, tFileEntity.ID_RGD);
                        }
                        else
                        {
                            if (tFieldValue != "")
                            {
                                // Names ending in _UID or _FLG, compared in upper case, get
                                // special handling when their value is not a Guid. A Guid value,
                                // or any other name, goes to the generic assignment below.
                                if (tFieldName.ToUpper().EndsWith("_UID") || tFieldName.ToUpper().EndsWith("_FLG"))
                                {
                                    if (!Guid.TryParse(tFieldValue, out tFile))   // UPLOAD DI ALLEGATO su FPTR
                                    {
                                        // A _UID field counts as an upload only when some parent
                                        // binding targets it with FPTR as the foreign key entity,
                                        // while names ending in _FLG are always treated as
                                        // uploads. The upper-cased field name is compared with
                                        // TargetFieldName, so only an upper-case binding name can
                                        // match.
                                        bool tFileUpload = false;
                                        if (tFieldName.ToUpper().EndsWith("_UID"))
                                        {
                                            foreach (ParentBinding t in tBoundEntity.BindingFigures.GetParentBindings())
                                            {
                                                if (t.TargetFieldName == tFieldName.ToUpper() && t.ForeignKeyEntity.Equals(typeof(FPTR)))
                                                {
                                                    tFileUpload = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (tFileUpload || tFieldName.ToUpper().EndsWith("_FLG"))
                                        {
                                            // An upload value whose first part yields no file name
                                            // clears the field and moves to the next row. Example:
                                            // ";;" gives an empty name.
                                            string tFileName = Path.GetFileName(tFieldValue.Split(';')[0]);
                                            if (tFileName == "")
                                            {
                                                tBoundEntity.BindingFigures.SetTextualFieldValue(tFieldName, "");
                                                continue;
                                            }
                                            string tContentType = tFieldValue.Split(';')[1].Remove(0, 5);
                                            string tData = tFieldValue.Split(';')[2].Remove(0, 7);

                                            // Upload path: the decoded bytes go into a new FILE,
                                            // and an FPTR is then created pointing at it, with the
                                            // field name in CMPONOME_TXC. For a stored entity, the
                                            // FPTR gets IDENTITY_UID before its Create. For a new
                                            // entity it is created without one and linked after
                                            // the entity's own Create. The field ends up holding
                                            // the FPTR's id, not the FILE's.
                                            FILE tFileEntity = (FILE)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FILE));
                                            byte[] tBytes = Convert.FromBase64String(tData);
                                            if (!tFileEntity.Create(tBytes, tFileName, DateTime.Now, out tErrorMessage))
                                                throw new ErrorMessageException(tErrorMessage);

                                            FPTR tFilePointer = (FPTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(FPTR));
                                            tFilePointer.IDFILE_UID = tFileEntity.ID_RGD;
                                            tFilePointer.CMPONOME_TXC = tFieldName;
                                            if (tBoundEntity.RequireCreate())   // nuova entity
                                                tNewForeignKeyLinks.Add(tFilePointer);   // devo creare dopo una create effettiva di alert essendoc il FK
                                            else   // entity già esistente in update
                                                tFilePointer.IDENTITY_UID = tBoundEntity.ID_RGD;
                                            if (tFilePointer.Create(out tErrorMessage) != BoundEntity.CreateResult.Success)
                                                throw new ErrorMessageException(tErrorMessage);

                                            tBoundEntity.BindingFigures.SetFieldValue(tFieldName, tFilePointer.ID_RGD);//   aggiorno valore tranquillo tanto è una read by value
                                            continue;
                                        }
                                        else
                                        {
                                            // A _UID value that is neither a Guid nor an upload
                                            // target is stored as text through
                                            // SetTextualFieldValue and skips the generic step.
                                            tBoundEntity.BindingFigures.SetTextualFieldValue(tFieldName, tFieldValue);
                                            continue;
                                        }
                                    }
                                }
                            }
                            // Generic step: fields the binding knows, those with a non-null part
                            // number, take the text through SetTextualFieldValue. Any other name
                            // goes to tCustomValues, which reach the save events but are never
                            // written to the entity by this method.
                            if (tBoundEntity.BindingFigures.GetPartNumber(tFieldName) != null)  // è un valore da database
                                tBoundEntity.BindingFigures.SetTextualFieldValue(tFieldName, tFieldValue);
                            else tCustomValues.Add(new KeyValuePair<string, string>(tFieldName, tFieldValue));
                        }
                    }

                    // Before-save handlers run after all posted values are applied and receive the
                    // entity by ref. If one assigns a different entity, that entity is the one
                    // updated or created below.
                    TELNEREXRaiseOnBeforeSave(ref tBoundEntity, tCustomData, tCustomValues);

                    //  write
                    string tSaveReply = "";
                    // A stored entity is updated, and the date it reports afterwards decides the
                    // reply message. A new entity takes the create path instead.
                    if (!tBoundEntity.RequireCreate())
                    {
                        if (tBoundEntity.Update(out tErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(tErrorMessage);
                        tLastModificationDateObject = tBoundEntity.TELNEREXGetLastModificationDate();
                        if (tLastModificationDateObject != null)
                        {
                            // A record read without a date (empty value sent back) was read before any date.
                            DateTime tLastModificationDateRead = tLastModificationDate == null || tLastModificationDate == "" ? DateTime.MinValue : new DateTime(long.Parse(tLastModificationDate));
                            // After Update, the stored date must be later than the one the client
                            // read, otherwise the save is reported as not registered. Example:
                            // read ticks 500 and stored ticks 800 give the success message with
                            // 800's time as hours:minutes:seconds, while stored ticks 500 raise
                            // the error.
                            if (tLastModificationDateObject.Value <= tLastModificationDateRead)
                                throw new ErrorMessageException(new ErrorMessage("Il record non risulta modificato rispetto all'ultima lettura", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                            tSaveReply = "Salvataggio registrato con successo alle ore " + tLastModificationDateObject.Value.ToString("HH:mm:ss");
                        }
                    }
                    else
                    {
                        // For a new entity, the parent field is set again here, after the
                        // before-save handlers, so the posted parent id wins over any value they
                        // set. An empty field name with a parent id aborts before Create.
                        if (tParentRecordID != null && tParentRecordID != "")
                        {
                            if (tParentFieldName == "") throw new System.Exception("Non è stato specificato il campo per la relazione con l'entità padre");
                            tBoundEntity.BindingFigures.SetFieldValue(tParentFieldName, tParentRecordID);
                        }
                        // Create must succeed before the pending file pointers are linked. Each
                        // pointer then receives the new ID_RGD and is updated one at a time, and a
                        // failed update aborts the request.
                        if (tBoundEntity.Create(out tErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(tErrorMessage);
                        foreach (FPTR tFilePointer in tNewForeignKeyLinks)
                        {
                            tFilePointer.IDENTITY_UID = tBoundEntity.ID_RGD;//   aggiorno valore tranquillo tanto è una read by value
                            if (tFilePointer.Update(out tErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(tErrorMessage);
                        }
                        // The after-create event fires only on this path and before after-save,
                        // which fires for both creates and updates with the same custom values.
                        TELNEREXRaiseOnAfterCreate(tBoundEntity);
                    }
                    TELNEREXRaiseOnAfterSave(ref tBoundEntity, tCustomData, tCustomValues);

                    // The reply holds the entity id and the save message. The message is empty
                    // after a create, and also when the entity reports no modification date.
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[2] { tBoundEntity.ID_RGD, tSaveReply }), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per la Form");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        //  ============================= EntitySummary =============================

        [HttpPost]
        public ActionResult TELNEREXGetEntitySummary()
        {
            try
            {
                // Summary of any stored record, with no form definition involved. The id is read
                // as a RECO, resolved to its concrete entity and asked for GetSummary, and the
                // single payload element is the summary text.
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                RECO tRecord = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                tRecord.ID_RGD = tRecordID;
                ErrorMessage tErrorMessage = null;
                if (!tRecord.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                BoundEntity tBoundEntity = null;
                if (!tRecord.GetBoundEntityInstance(null, out tBoundEntity, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                string tText = null;
                if (!tBoundEntity.GetSummary(out tText, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[1] { tText }), JsonRequestBehavior.AllowGet);
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        //  ============================= Value Changed =============================

        [HttpPost]
        public ActionResult TELNEREXGetDataForControlValueChange()
        {
            try
            {
                // Runs the server side of a field change. The control is looked up as a link field
                // first, then as a combo, then as a custom field. The first definition found is
                // used even if it does not manage value changes. Its handler gets the entity built
                // as in the prepare call, the new value and the client's current values.
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tParentFieldName = Request.Form["BELTEVAN_PARENT_FIELD"];
                string tControlName = Request.Form["BELTEVAN_CONTROL_NAME"];
                string tControlValue = Request.Form["BELTEVAN_CONTROL_VALUE"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                // BELTEVAN_CLIENT_DATA carries the form's current values, which are passed
                // unchanged to whichever handler runs.
                Object[] tClientFormValues = (object[])new JavaScriptSerializer().Deserialize(Request.Form["BELTEVAN_CLIENT_DATA"], typeof(object[]));
                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordID);
                // GetContextBoundEntity can return null here, for a missing record or for no
                // definition and no id, and the handler then receives null as its entity.
                BoundEntity tBoundEntity = GetContextBoundEntity(tFormDefinition, tRecordID, tParentRecordID, tParentFieldName);

                ErrorMessage tErrorMessage = null;
                serverFieldData tRemoteCallData = null;
                LinkFieldDefinition tLinkFieldDefinition = GetLinkFieldDefinition(tControlName, tCustomData, tParentRecordID, tRecordID);
                if (tLinkFieldDefinition != null)
                {
                    if (tLinkFieldDefinition.TELNEREXAfterValueChangeIsManaged() && !tLinkFieldDefinition.RaiseTELNEREXAfterValueChange(tBoundEntity, tParentRecordID, tCustomData, tControlValue, tClientFormValues, out tRemoteCallData, out tErrorMessage))
                    {
                        throw new ErrorMessageException(tErrorMessage);
                    }
                }
                else
                {
                    ComboFieldDefinition tComboFieldDefinition = GetComboFieldDefinition(tControlName, tParentRecordID, tRecordID);
                    if (tComboFieldDefinition != null)
                    {
                        // Combo handlers get null custom data, while link and custom field
                        // handlers get the posted custom data.
                        if (tComboFieldDefinition.TELNEREXAfterValueChangeIsManaged() && !tComboFieldDefinition.RaiseTELNEREXAfterValueChange(tBoundEntity, tParentRecordID, null, tControlValue, tClientFormValues, out tRemoteCallData, out tErrorMessage))
                        {
                            throw new ErrorMessageException(tErrorMessage);
                        }
                    }
                    else
                    {
                        CustomFieldDefinition tCustomFieldDefinition = GetCustomFieldDefinition(tControlName, tCustomData);
                        if (tCustomFieldDefinition != null)
                        {
                            if (tCustomFieldDefinition.TELNEREXAfterValueChangeIsManaged() && !tCustomFieldDefinition.RaiseTELNEREXAfterValueChange(tBoundEntity, tParentRecordID, tCustomData, tControlValue, tClientFormValues, out tRemoteCallData, out tErrorMessage))
                            {
                                throw new ErrorMessageException(tErrorMessage);
                            }
                        }
                    }
                }
                // Data from a handler is tagged with the control name and returned directly as the
                // payload. When there is no data, because no definition was found or none manages
                // changes, the reply is a warning naming the control rather than an error.
                if (tRemoteCallData != null)
                {
                    tRemoteCallData.fieldName = tControlName;
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", tRemoteCallData), JsonRequestBehavior.AllowGet);
                }
                else
                    return Json(new ajaxResult(ajaxResult.resultLevels.warning, "Funzione per il recupero dei dati dal server non implementata per il campo " + tControlName, null), JsonRequestBehavior.AllowGet);
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        //  ============================= Field Dialogs =============================

        [HttpPost]
        public ActionResult TELNEREXPrepareLinkFieldListDialog()
        {
            try
            {
                // Prepares the selection dialog of a link field. The definition is resolved from
                // the owner and entity ids the client sends, SQL parameters may be added to the
                // datalist's where clause, and the reply holds columns, list options and the title
                // "Selezione " followed by the control label.
                string tFieldName = Request.Form["BELTEVAN_CONTROL_NAME"];
                string tControlLabelText = Request.Form["BELTEVAN_CONTROL_LABEL"];
                string tLinkFieldName = Request.Form["BELTEVAN_LINKFIELD_NAME"];
                string tLinkFieldEntityId = Request.Form["BELTEVAN_LINKFIELD_ENTITY_ID"];
                string tLinkFieldOwnerEntityId = Request.Form["BELTEVAN_LINKFIELD_OWNER_ENTITY_ID"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                Object[] tParentKeys = (object[])new JavaScriptSerializer().DeserializeObject(Request.Form["BELTEVAN_PARENT_KEYS"]);

                LinkFieldDefinition tLinkFieldDefinition = GetLinkFieldDefinition(tFieldName, tCustomData, tLinkFieldOwnerEntityId, tLinkFieldEntityId);
                if (tLinkFieldDefinition != null)
                {
                    // Parameters from the browse hook are added by name to the datalist's
                    // TELNEREXOffsetWhereClauseParameters, which is created on first use. A
                    // parameter name already present in that SortedList makes Add throw, and the
                    // dialog ends in the exception reply.
                    if (tLinkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction != null)
                    {
                        ErrorMessage tErrorMessage = null;
                        List<SqlParameter> tParameters = null;
                        if (!tLinkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction(tLinkFieldOwnerEntityId, tLinkFieldEntityId, out tParameters, out tErrorMessage))
                            throw new ErrorMessageException(tErrorMessage);
                        if (tParameters != null && tParameters.Count > 0)
                        {
                            if (tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters == null)
                                tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                            foreach (SqlParameter tParameter in tParameters)
                                tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add(tParameter.ParameterName, tParameter.Value);
                        }
                    }
                    // Columns are built from the datalist definition and the parent keys posted by
                    // the client. The options copy button visibility, single-record selection and
                    // page length from the same definition.
                    List<dataTablesColumn> tColumn = GetDataTablesColumns(tLinkFieldDefinition.TELNEREXDatalistDefinition, tParentKeys);
                    dataListOptions tDataListOptions = new dataListOptions();
                    tDataListOptions.showAddButton = tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowAddButton;
                    tDataListOptions.showDeleteButton = tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowDeleteButton;
                    tDataListOptions.showEditButton = tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowEditButton;
                    tDataListOptions.showRefreshButton = tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowRefreshButton;
                    tDataListOptions.selectOnlyOneRecord = tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXSelectOnlyOneRecord;
                    tDataListOptions.pageLength = tLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXPageLength;
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[3] { tColumn, tDataListOptions, "Selezione " + tControlLabelText }), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per il linkfield di '" + tFieldName + "'");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        [HttpPost]
        public ActionResult TELNEREXPrepareTextListFieldDialog()
        {
            try
            {
                // Returns a field's fixed text options from the subclass hook. A null or empty
                // list becomes an exception saying that no options are available for the field.
                string tFieldName = Request.Form["BELTEVAN_CONTROL_NAME"];
                string tEntityId = Request.Form["BELTEVAN_ENTITY_ID"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];

                List<string> tRethrivedValues = TELNEREXOnRetrieveValuesForTextListField(tFieldName, tEntityId, tCustomData);
                if (tRethrivedValues == null || tRethrivedValues.Count == 0)
                    throw new Exception("Non sono presenti opzioni disponibili per questo campo");
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[1] { tRethrivedValues }), JsonRequestBehavior.AllowGet);
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        //  ============================= Button Click =============================

        [HttpPost]
        public ActionResult TELNEREXButtonClick()
        {
            try
            {
                // Runs a button's click function on an entity of the form's type, read by id when
                // one is posted. This path bypasses GetContextBoundEntity, so no reroute field,
                // Exists check or parent link applies. A button without a click function succeeds
                // with a null result, and a false return aborts with its error.
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                string tCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string tButtonName = Request.Form["BELTEVAN_BUTTON_NAME"];

                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordID);
                ErrorMessage tErrorMessage = null;
                if (tFormDefinition != null)
                {
                    BoundEntity tBoundEntity = SessionManager.GetConnection(Session).GetBoundEntity(tFormDefinition.TELNEREXEntityType);
                    if (tRecordID != "" && tRecordID != null)
                    {
                        tBoundEntity.ID_RGD = tRecordID;
                        if (!tBoundEntity.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    }
                    ButtonDefinition tButtonDefinition = GetButtonDefinition(tButtonName, tParentRecordID, tRecordID, tBoundEntity);
                    // An unknown button name ends the request with an exception that names the
                    // button.
                    if (tButtonDefinition == null) throw new Exception("Definizione non trovata per il bottone " + tButtonName);
                    buttonResult tButtonResult = null;
                    if (tButtonDefinition.TELNEREXOnClickFunction != null && !tButtonDefinition.TELNEREXOnClickFunction(tBoundEntity, out tButtonResult, out tErrorMessage))
                        throw new ErrorMessageException(tErrorMessage);
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[1] { tButtonResult }), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per la Form");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        //  ============================= Workflow =============================

        [HttpPost]
        public ActionResult TELNEREXGetTransitionInfo()
        {
            try
            {
                // Describes one workflow transition of a stored record toward the posted status
                // id, plus its feedback form when that form is active. A null transition info
                // means the transition cannot be taken; it is answered with an error-level reply
                // rather than thrown.
                string tRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tStatusId = Request.Form["BELTEVAN_STATUS_ID"];
                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordId);
                if (tFormDefinition != null)
                {
                    ErrorMessage tErrorMessage = null;
                    BoundEntity tBoundEntity = SessionManager.GetConnection(Session).GetBoundEntity(tFormDefinition.TELNEREXEntityType);
                    tBoundEntity.ID_RGD = tRecordId;
                    if (!tBoundEntity.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    BoundEntity.StatusInfo.TransitionInfo tTransitionInfo = null;
                    if (!tBoundEntity.GetTransitionInfo(tStatusId, out tTransitionInfo, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    if (tTransitionInfo != null)
                    {
                        workflowTransition tClientTransition = new workflowTransition();
                        tClientTransition.targetStatusId = tTransitionInfo.TargetStatusId;
                        tClientTransition.transitionName = tTransitionInfo.TransitionName;
                        tClientTransition.transitionDescription = tTransitionInfo.TransitionDescription;
                        tClientTransition.transitionNoteRequired = tTransitionInfo.TransitionNoteRequired;
                        tClientTransition.transitionAlert = tTransitionInfo.TransitionAlert;
                        tClientTransition.transitionFeedbackId = tTransitionInfo.TransitionFeedbackId;
                        tClientTransition.targetStatusName = tTransitionInfo.TargetStatusName;
                        tClientTransition.targetStatusColor = ResourceManager.GetWorkflowStatusColorClass(tTransitionInfo.TargetStatusColor);
                        tClientTransition.targetStatusDescription = tTransitionInfo.TargetStatusDescription;
                        tClientTransition.targetStatusIcon = ResourceManager.GetWorkflowStatusIconClass(tTransitionInfo.TargetStatusIcon);
                        tClientTransition.targetStatusCode = tTransitionInfo.TargetStatusCode;
                        tClientTransition.targetStatusIsTerminal = tTransitionInfo.TargetStatusIsTerminal;
                        workflowFeedback tClientFeedback = null;
                        // Feedback is loaded only when the transition names one and the QMOD row
                        // has ATTIVO_SNG set; otherwise the second payload element is null. Each
                        // QMCT returned by GetIndicatori becomes one gauge, with its max value and
                        // negative level cast to int and its required and note flags copied.
                        if (tTransitionInfo.TransitionFeedbackId != null && tTransitionInfo.TransitionFeedbackId != "")
                        {
                            QMOD tFeedback = (QMOD)SessionManager.GetConnection(Session).GetBoundEntity(typeof(QMOD));
                            tFeedback.ID_RGD = tTransitionInfo.TransitionFeedbackId;
                            if (!tFeedback.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                            if (tFeedback.ATTIVO_SNG)
                            {
                                tClientFeedback = new workflowFeedback();
                                tClientFeedback.feedbackId = tFeedback.ID_RGD;
                                tClientFeedback.feedbackName = tFeedback.NOME_TXG;
                                List<QMCT> tGauges = null;
                                if (!tFeedback.GetIndicatori(out tGauges, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                                tClientFeedback.gauges = new List<workflowGauge>();
                                foreach (QMCT tGauge in tGauges)
                                {
                                    workflowGauge tClientGauge = new workflowGauge();
                                    tClientGauge.gaugeId = tGauge.ID_RGD;
                                    tClientGauge.gaugeName = tGauge.NOME_TXG;
                                    tClientGauge.gaugeDescription = tGauge.DESCRIZ_TXX;
                                    tClientGauge.gaugeMaxValue = (int)tGauge.VALMAX_ING;
                                    tClientGauge.gaugeNegativeLevel = (int)tGauge.SOGLNEG_ING;
                                    tClientGauge.gaugeRequired = tGauge.OBBLIGAT_SNG;
                                    tClientGauge.gaugeNoteRequired = tGauge.NOTAOBBL_SNG;
                                    tClientGauge.gaugeNoteRequiredIfNegative = tGauge.NOTOBNEG_SNG;
                                    tClientFeedback.gauges.Add(tClientGauge);
                                }
                            }
                        }
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[2] { tClientTransition, tClientFeedback }), JsonRequestBehavior.AllowGet);
                    }
                    else
                        return Json(new ajaxResult(ajaxResult.resultLevels.error, "Transizione non percorribile", null), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per la Form");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        [HttpPost]
        public ActionResult TELNEREXGetThreadInfo()
        {
            try
            {
                // Returns the record's workflow history as a named list of steps. Each step
                // carries status class names, the step date as day/month/year hours:minutes, the
                // note, the alert and the user name. A null result from GetThreadInfo is answered
                // at error level with a message that the workflow has not started.
                string tRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordId);
                if (tFormDefinition != null)
                {
                    ErrorMessage tErrorMessage = null;
                    BoundEntity tBoundEntity = SessionManager.GetConnection(Session).GetBoundEntity(tFormDefinition.TELNEREXEntityType);
                    tBoundEntity.ID_RGD = tRecordId;
                    if (!tBoundEntity.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    BoundEntity.ThreadInfo tThreadInfo = null;
                    if (!tBoundEntity.GetThreadInfo(out tThreadInfo, out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    if (tThreadInfo != null)
                    {
                        thread tClientThread = new thread();
                        tClientThread.name = tThreadInfo.Name;
                        tClientThread.steps = new List<threadStep>();
                        foreach (var tStep in tThreadInfo.StepsInfo)
                        {
                            threadStep tClientStep = new threadStep();
                            tClientStep.statusName = tStep.StatusName;
                            tClientStep.statusColor = ResourceManager.GetWorkflowStatusColorClass(tStep.StatusColor);
                            tClientStep.statusIcon = ResourceManager.GetWorkflowStatusIconClass(tStep.StatusIcon);
                            tClientStep.stepAlert = tStep.StepAlert;
                            tClientStep.stepDate = tStep.StepDate.ToString("dd/MM/yyyy HH:mm");
                            tClientStep.stepNote = tStep.StepNote;
                            tClientStep.userFullName = tStep.UserFullName;
                            tClientThread.steps.Add(tClientStep);
                        }
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[1] { tClientThread }), JsonRequestBehavior.AllowGet);
                    }
                    else
                        return Json(new ajaxResult(ajaxResult.resultLevels.error, "Workflow non avviato", null), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per la Form");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }
 
        //  ============================= Rating =============================
        
        [HttpPost]
        public ActionResult TELNEREXGetRatingInfo()
        {
            try
            {
                // Rating summary for a record. The subclass supplies the definition,
                // SQTR.GetRatingInfo returns the figures for its target query and context code,
                // and the reply holds the definition's name, its subject and the figures with one
                // entry per gauge.
                string tRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                RatingDefinition tRatingDefinition = TELNEREXOnRetrieveRatingDefinition(tRecordId);
                if (tRatingDefinition != null)
                {
                    SQTR tSQTR = (SQTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(SQTR));
                    SQTR.RatingInfo tRatingInfo = null;
                    ErrorMessage tErrorMessage = null;
                    if (!tSQTR.GetRatingInfo(tRecordId, tRatingDefinition.TargetQueryName, tRatingDefinition.RatingContextCode, out tRatingInfo, out tErrorMessage))
                        throw new ErrorMessageException(tErrorMessage);
                    workflowRatingInfo tWorkflowRatingInfo = new workflowRatingInfo();
                    tWorkflowRatingInfo.cases = tRatingInfo.Cases;
                    tWorkflowRatingInfo.maxValue = tRatingInfo.MaxValue;
                    tWorkflowRatingInfo.negativeLevel = tRatingInfo.NegativeLevel;
                    tWorkflowRatingInfo.ranking = tRatingInfo.Ranking;
                    tWorkflowRatingInfo.gauges = new List<workflowRatingGauge>();
                    foreach (var tGaugeInfo in tRatingInfo.GaugesInfo)
                    {
                        workflowRatingGauge tWorkflowRatingGauge = new workflowRatingGauge();
                        tWorkflowRatingGauge.name = tGaugeInfo.Name;
                        tWorkflowRatingGauge.ranking = tGaugeInfo.Ranking;
                        tWorkflowRatingGauge.cases = tGaugeInfo.Cases;
                        tWorkflowRatingGauge.maxValue = tGaugeInfo.MaxValue;
                        tWorkflowRatingGauge.negativeLevel = tGaugeInfo.NegativeLevel;
                        tWorkflowRatingInfo.gauges.Add(tWorkflowRatingGauge);
                    }
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[3] { tRatingDefinition.Name, tRatingDefinition.Subject, tWorkflowRatingInfo }), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per il rating");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        //  ============================= Score =============================

        [HttpPost]
        public ActionResult TELNEREXGetScoreInfo()
        {
            try
            {
                // Same shape as the rating call, but SQTR.GetScoreInfo is queried by context code
                // only. The reply adds the author, the score date as day/month/year and a comment
                // for each gauge.
                string tRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                ScoreDefinition tScoreDefinition = TELNEREXOnRetrieveScoreDefinition(tRecordId);
                if (tScoreDefinition != null)
                {
                    SQTR tSQTR = (SQTR)SessionManager.GetConnection(Session).GetBoundEntity(typeof(SQTR));
                    SQTR.ScoreInfo tScoreInfo = null;
                    ErrorMessage tErrorMessage = null;
                    if (!tSQTR.GetScoreInfo(tRecordId, tScoreDefinition.RatingContextCode, out tScoreInfo, out tErrorMessage))
                        throw new ErrorMessageException(tErrorMessage);
                    workflowScoreInfo tWorkflowScoreInfo = new workflowScoreInfo();
                    tWorkflowScoreInfo.author = tScoreInfo.Author;
                    tWorkflowScoreInfo.maxValue = tScoreInfo.MaxValue;
                    tWorkflowScoreInfo.negativeLevel = tScoreInfo.NegativeLevel;
                    tWorkflowScoreInfo.score = tScoreInfo.Score;
                    tWorkflowScoreInfo.date = tScoreInfo.Date.ToString("dd/MM/yyyy");
                    tWorkflowScoreInfo.gauges = new List<workflowScoreGauge>();
                    foreach (var tGaugeInfo in tScoreInfo.GaugesInfo)
                    {
                        workflowScoreGauge tWorkflowScoreGauge = new workflowScoreGauge();
                        tWorkflowScoreGauge.name = tGaugeInfo.Name;
                        tWorkflowScoreGauge.score = tGaugeInfo.Score;
                        tWorkflowScoreGauge.comment = tGaugeInfo.Comment;
                        tWorkflowScoreGauge.maxValue = tGaugeInfo.MaxValue;
                        tWorkflowScoreGauge.negativeLevel = tGaugeInfo.NegativeLevel;
                        tWorkflowScoreInfo.gauges.Add(tWorkflowScoreGauge);
                    }
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[3] { tScoreDefinition.Name, tScoreDefinition.Subject, tWorkflowScoreInfo }), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per il punteggio");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        [HttpPost]
        public ActionResult TELNEREXCreateTransition()
        {
            try
            {
                // Moves a stored record to the posted status through RECO.PerformWorkflow, passing
                // the note, the alert and any ratings. The form definition is only checked for
                // presence, and the record itself is read as a RECO.
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                string tStatusId = Request.Form["BELTEVAN_STATUS_ID"];
                string tWorkflowNote = Request.Form["BELTEVAN_WORKFLOW_NOTE"];
                string tWorkflowAlert = Request.Form["BELTEVAN_WORKFLOW_ALERT"];
                Object[] tWorkflowRanks = (object[])new JavaScriptSerializer().DeserializeObject(Request.Form["BELTEVAN_WORKFLOW_RANKS"]);

                FormDefinition tFormDefinition = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordID);
                ErrorMessage tErrorMessage = null;
                if (tFormDefinition != null)
                {
                    RECO tRecord = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                    tRecord.ID_RGD = tRecordID;
                    if (!tRecord.Read(out tErrorMessage)) throw new ErrorMessageException(tErrorMessage);
                    Hashtable tRatings = null;
                    if (tWorkflowRanks != null)
                    {
                        tRatings = new Hashtable();
                        // Each rank row is read as three elements: the first is lower-cased into
                        // the key, the second is parsed with Convert.ToInt32 of its text, and the
                        // third is passed as it is. Example: ["AB12", "4", "x"] becomes key "ab12"
                        // with {4, "x"}. A repeated key makes Hashtable.Add throw, and a null rank
                        // list passes null ratings.
                        foreach (Object tRating in tWorkflowRanks)
                            tRatings.Add(((object[])tRating)[0].ToString().ToLower(), new Object[2] { Convert.ToInt32(((object[])tRating)[1].ToString()), ((object[])tRating)[2] });
                    }
                    if (!tRecord.PerformWorkflow(tStatusId, tWorkflowNote, tWorkflowAlert, tRatings, out tErrorMessage))
                        throw new ErrorMessageException(tErrorMessage);
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", null), JsonRequestBehavior.AllowGet);
                }
                else
                    throw new Exception("Definizione non trovata per la Form");
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }
       
        //  ============================= Combo Virtualizzate =============================

        [HttpPost]
        public ActionResult TELNEREXGetComboItems()
        {
            try
            {
                // Returns a combo's items computed from the parent key values posted by the
                // client. Only combos backed by a values function produce items; without a
                // definition or function, the reply is an empty list and a null default.
                string tRecordID = Request.Form["BELTEVAN_RECORD_ID"];
                string tParentRecordID = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string tParentFieldName = Request.Form["BELTEVAN_PARENT_FIELD"];
                string tControlName = Request.Form["BELTEVAN_CONTROL_NAME"];
                Object[] tParentKeys = (object[])new JavaScriptSerializer().DeserializeObject(Request.Form["BELTEVAN_PARENT_KEYS"]);
                ErrorMessage tErrorMessage = null;
                ComboFieldDefinition tComboFieldDef = null;
                // A ControllerCustomFormBase instance looks combo definitions up by control name
                // and record id only, so its own overload is called instead of the three-argument
                // lookup here.
                if (this is ControllerCustomFormBase)
                    tComboFieldDef = ((ControllerCustomFormBase)this).GetComboFieldDefinition(tControlName, tRecordID);
                else
                    tComboFieldDef = GetComboFieldDefinition(tControlName, tParentRecordID, tRecordID);
                List<KeyValuePair<object, string>> tSimpleValues = new List<KeyValuePair<object, string>>();
                object tDefaultValue = null;
                if (tComboFieldDef != null && tComboFieldDef.TELNEREXOnRetrieveFieldValuesFunction != null)
                {
                    FormDefinition tFormDef = TELNEREXOnRetrieveFormDefinition(tParentRecordID, tRecordID);
                    BoundEntity tBoundEntity = GetContextBoundEntity(tFormDef, tRecordID, tParentRecordID, tParentFieldName);
                    SortedList tParentValues = null;
                    // Parent keys arrive as [name, value] pairs, and null or empty values become
                    // null while others become their string form. Example: ["F1", 0] gives F1
                    // mapped to "0", and ["F2", ""] gives F2 mapped to null. A repeated name makes
                    // SortedList.Add throw.
                    if (tParentKeys != null && tParentKeys.Length > 0)
                    {
                        tParentValues = new SortedList();
                        foreach (Object tParentKey in tParentKeys)
                        {
                            Object tParentFieldName2 = ((object[])tParentKey)[0].ToString();
                            Object tParentFieldValue = ((object[])tParentKey)[1];  // attenzione che i chcekbox partono con stringa "0" o "1"
                            tParentValues.Add(tParentFieldName2, tParentFieldValue == null || tParentFieldValue.ToString() == "" ? null : tParentFieldValue.ToString());
                        }
                    }
                    List<KeyValuePair<object, string>> tSimpleValues2 = null;
                    object tDefaultValue2 = null;
                    // Custom data is passed as null here. The items get the same normalization as
                    // in the prepare call: string keys upper-cased, null keys "", and a string
                    // default upper-cased.
                    if (!tComboFieldDef.TELNEREXOnRetrieveFieldValuesFunction(tBoundEntity, null, tParentValues, out tSimpleValues2, out tDefaultValue2, out tErrorMessage))
                        throw new ErrorMessageException(tErrorMessage);
                    foreach (KeyValuePair<object, string> tItem in tSimpleValues2)
                        tSimpleValues.Add(new KeyValuePair<object, string>(tItem.Key != null && tItem.Key is string ? tItem.Key.ToString().ToUpper() : tItem.Key == null ? "" : tItem.Key, tItem.Value));
                    tDefaultValue = tDefaultValue2 != null && tDefaultValue2 is string ? tDefaultValue2.ToString().ToUpper() : tDefaultValue2;
                }
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[2] { tSimpleValues, tDefaultValue }), JsonRequestBehavior.AllowGet);
            }
            catch (Exception eError)
            {
                return TELNEREXUtilityGetExceptionResult(eError);
            }
        }

        #endregion

        #region [ ============ Protected Section ============ ]

        /// <summary>
        /// Hook for the form definition by owner and record id. The base returns null, so the
        /// actions that require a definition end with "definition not found" until a subclass
        /// overrides it.
        /// </summary>
        protected virtual FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            return null;
        }

        /// <summary>
        /// Returns null by default, so TELNEREXGetRatingInfo fails with its own "definition not
        /// found" message until this is overridden.
        /// </summary>
        protected virtual RatingDefinition TELNEREXOnRetrieveRatingDefinition(string theRecordId)
        {
            return null;
        }

        /// <summary>
        /// Returns null by default, so TELNEREXGetScoreInfo fails with its own "definition not
        /// found" message until this is overridden.
        /// </summary>
        protected virtual ScoreDefinition TELNEREXOnRetrieveScoreDefinition(string theRecordId)
        {
            return null;
        }

        /// <summary>
        /// Non-virtual wrappers such as this one route each lookup to its TELNEREXOnRetrieve hook.
        /// Subclasses override the hook, and the callers in this class keep a single entry point.
        /// </summary>
        protected CustomFieldDefinition GetCustomFieldDefinition(string theFieldName, string theCustomData)
        {
            return TELNEREXOnRetrieveCustomFieldDefinition(theFieldName, theCustomData);
        }

        protected virtual CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(string theFieldName, string theCustomData)
        {
            return null;
        }

        protected virtual List<CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData)
        {
            return null;
        }

        /// <summary>
        /// Options for a text-list field. A null or empty result makes
        /// TELNEREXPrepareTextListFieldDialog reply with an error.
        /// </summary>
        protected virtual List<string> TELNEREXOnRetrieveValuesForTextListField(string theFieldName, string theEntityId, string theCustomData)
        {
            return null;
        }

        /// <summary>
        /// Overrides the inherited GetLinkFieldDefinition, so every caller of it, the actions here
        /// included, gets the definition from TELNEREXOnRetrieveLinkFieldDefinition.
        /// </summary>
        protected override LinkFieldDefinition GetLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            return TELNEREXOnRetrieveLinkFieldDefinition(theFieldName, theCustomData, theOwnerEntityId, theEntityId);
        }

        protected virtual LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            return null;
        }

        /// <summary>
        /// Callers use different lookup orders: the prepare call tries combos before links, while
        /// the value-change action tries links before combos.
        /// </summary>
        protected ComboFieldDefinition GetComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            return TELNEREXOnRetrieveComboFieldDefinition(theFieldName, theOwnerEntityId, theEntityId);
        }

        protected virtual ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            return null;
        }

        /// <summary>
        /// The button hook also receives the loaded entity, which lets a definition depend on the
        /// record's current values.
        /// </summary>
        protected ButtonDefinition GetButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, BoundEntity theBoundEntity)
        {
            return TELNEREXOnRetrieveButtonDefinition(theButtonName, theOwnerEntityId, theEntityId, theBoundEntity);
        }

        protected virtual ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, BoundEntity theBoundEntity)
        {
            return null;
        }

        /// <summary>
        /// Alert definitions are looked up by alert name and the two ids, without the entity.
        /// </summary>
        protected AlertDefinition GetAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
        {
            return TELNEREXOnRetrieveAlertDefinition(theAlertName, theOwnerEntityId, theEntityId);
        }

        protected virtual AlertDefinition TELNEREXOnRetrieveAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
        {
            return null;
        }

        #endregion

        #region [ ============ Private Section ============ ]

        /// <summary>
        /// The save handlers take the entity by ref. An assignment inside a handler travels back
        /// through the raise method to the local in TELNEREXSaveForm, which then updates or creates
        /// that entity. With several handlers subscribed, each one sees the entity left by the
        /// previous one.
        /// </summary>
        protected delegate void TELNEREXOnBeforeSaveHandler(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues);
        protected delegate void TELNEREXOnAfterSaveHandler(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues);
        protected delegate void TELNEREXOnAfterCreateHandler(BoundEntity theBoundEntity);

        /// <summary>
        /// Protected events for subclasses. Before-save and after-save fire on each
        /// TELNEREXSaveForm call that gets as far as the write, and after-create fires only after a
        /// new entity has been created.
        /// </summary>
        protected event TELNEREXOnBeforeSaveHandler TELNEREXOnBeforeSave;
        protected event TELNEREXOnAfterSaveHandler TELNEREXOnAfterSave;
        protected event TELNEREXOnAfterCreateHandler TELNEREXOnAfterCreate;

        /// <summary>
        /// Each raise method invokes its event only when a handler is subscribed. An exception from
        /// a handler propagates into the save action's catch and becomes the exception reply.
        /// </summary>
        private void TELNEREXRaiseOnBeforeSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues)
        {
            if (TELNEREXOnBeforeSave != null) TELNEREXOnBeforeSave(ref theBoundEntity, theCustomData, theCustomValues);
        }

        private void TELNEREXRaiseOnAfterSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues)
        {
            if (TELNEREXOnAfterSave != null) TELNEREXOnAfterSave(ref theBoundEntity, theCustomData, theCustomValues);
        }

        private void TELNEREXRaiseOnAfterCreate(BoundEntity theBoundEntity)
        {
            if (TELNEREXOnAfterCreate != null) TELNEREXOnAfterCreate(theBoundEntity);
        }

        #endregion

    }
}
