/*
 * Serves a custom form to the browser as JSON and runs its submit action, with derived controllers
 * supplying every definition through virtual hooks. `TELNEREXPrepareCustomForm` reads the custom
 * data and the parent and record ids from the posted form and loads the record's bound entity when
 * an id is given. It then turns each custom field into a `formField`, filling combo, link or
 * check-list options and raising managed after-change events, and returns the fields, the
 * collected server data, the buttons and the title. `TELNEREXCustomFormExecute` loads the entity
 * the same way and passes the posted values to `TELNEREXOnCustomFormExecute`. Both actions return
 * any exception through `TELNEREXUtilityGetExceptionResult`.
 */
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    /// <summary>
    /// Builds a custom form as JSON for the browser and runs its action; derived controllers supply
    /// the definitions through the TELNEREXOnRetrieve hooks.
    /// </summary>
    public class ControllerCustomFormBase : ControllerFormBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
        }

        /// <summary>
        /// Fields are handled in the order `TELNEREXOnRetrieveCustomFields` returns them, and that
        /// order matters: a combo can only read parent values from fields already placed in
        /// `finalFormFields`.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXPrepareCustomForm()
        {
            try
            {
                // These three posted keys are shared with the execute action, so the browser must
                // send the same names to both.
                string theCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string theParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string theRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                
                // The route id is used only when the form field is absent (null). For example,
                // with no `BELTEVAN_RECORD_ID` posted and route id "42", the record id becomes
                // "42"; if the form posts "" the route is ignored and no entity is read.
                if (theRecordId == null && ControllerContext.RouteData.Values["id"] != null && ControllerContext.RouteData.Values["id"].ToString() != "")
                    theRecordId = ControllerContext.RouteData.Values["id"].ToString();

                // A null definition reaches the else branch below, which throws; the catch turns
                // that into an error result.
                CustomFormDefinition customFormDefinition = TELNEREXOnRetrieveCustomFormDefinition(theCustomData);
                if (customFormDefinition != null)
                {
                    BoundEntity BE = null;

                    ErrorMessage outErrorMessage=null;

                    // The record is loaded through a `RECO` prototype: `ID_RGD` is set and read,
                    // then `GetBoundEntityInstance` yields the concrete entity. Without a record
                    // id, `BE` stays null and every hook below receives null.
                    if (theRecordId != null && theRecordId != "")
                    {
                        RECO proto = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                        proto.ID_RGD = theRecordId;

                        if (!proto.Read(out outErrorMessage))
                            throw new ErrorMessageException(outErrorMessage);


                        if (!proto.GetBoundEntityInstance(null, out BE, out outErrorMessage))
                            throw new ErrorMessageException(outErrorMessage);
                    }

                    // Copying into a fresh list lets a null result from the hook act as an empty
                    // form, with no fields.
                    List<CustomFieldDefinition> customFieldDefinitions = new List<CustomFieldDefinition>();
                    List<formField> finalFormFields = new List<formField>();


                    List<CustomFieldDefinition> retrievedCustomFieldDefinitions = TELNEREXOnRetrieveCustomFields(theCustomData);
                    if (retrievedCustomFieldDefinitions != null)
                        customFieldDefinitions.AddRange(retrievedCustomFieldDefinitions);

                    // Collects per-field data from change events plus the form-level data from the
                    // initialization hook, all sent back in one response.
                    List<serverFieldData> serverDataCollection = new List<serverFieldData>();

                    foreach (CustomFieldDefinition customFieldDefinition in customFieldDefinitions)
                    {
                        formField formField = new formField
                        {
                            required = customFieldDefinition.Required,
                            editable = customFieldDefinition.Editable,
                            boundFieldName = customFieldDefinition.FieldName,
                            status = customFieldDefinition.Status.ToString(),
                            value = customFieldDefinition.Value
                        };

                        // Field kinds are tried in a fixed order: combo first, then link, then
                        // check list. A field with a combo definition never has its link or
                        // check-list definitions queried.
                        ComboFieldDefinition comboFieldDefinition = GetComboFieldDefinition(customFieldDefinition.FieldName, theCustomData);
                        if (comboFieldDefinition != null)
                        {
                            if (comboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction != null)
                            {
                                SortedList parentValues = null;
                                // Parent lookups are case-insensitive, skip the field itself and
                                // scan only earlier fields. A parent declared after this combo is
                                // not found and is passed as null.
                                if (comboFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                {
                                    parentValues = new SortedList();
                                    foreach (string parentFieldName in comboFieldDefinition.TELNEREXParentHtmlControls)
                                    {
                                        object theParentValue = null;

                                        foreach (formField parentFormField in finalFormFields)
                                        {
                                            if (parentFormField.boundFieldName != customFieldDefinition.FieldName && parentFormField.boundFieldName.ToLower() == parentFieldName.ToLower())
                                            {
                                                // A parent's current value wins over its default
                                                // value.
                                                theParentValue = parentFormField.value != null ? parentFormField.value : parentFormField.defaultValue != null ? parentFormField.defaultValue : null;
                                                break;
                                            }
                                        }

                                        // An empty-string parent value is passed as null.
                                        // `SortedList.Add` throws on a duplicate key, so a parent
                                        // name listed twice ends the request with an error result.
                                        parentValues.Add(parentFieldName, theParentValue == null || theParentValue.ToString() == "" ? null : theParentValue);
                                    }
                                }

                                List<KeyValuePair<object, string>> values = null;

                                object defaultValue=null;

                                // A false return from the values hook aborts the whole form with
                                // its error message.
                                if (!comboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction.Invoke(BE, theCustomData, parentValues, out values, out defaultValue, out outErrorMessage))
                                    throw new ErrorMessageException(outErrorMessage);

                                formField.values = new List<KeyValuePair<object, string>>();

                                foreach (KeyValuePair<object, string> kvp in values)
                                {
                                    // String keys are upper-cased, null keys become "", and other
                                    // key types are kept as they are. For example, key "ab12"
                                    // becomes "AB12" and key 7 stays 7. This matches the
                                    // upper-cased `ID_RGD` values used for entity-backed lists.
                                    formField.values.Add(new KeyValuePair<object, string>(kvp.Key != null && kvp.Key is string ? kvp.Key.ToString().ToUpper() : kvp.Key == null ? "" : kvp.Key, kvp.Value));
                                }

                                // A string default value is upper-cased in the same way, so it
                                // still matches the keys built above.
                                formField.defaultValue = defaultValue != null && defaultValue is string ? defaultValue.ToString().ToUpper() : defaultValue;
                            }
                            else
                            {
                                // Without a values function, options come from reading the bound
                                // entity type. If no type is set either, `formField.values` stays
                                // unset.
                                if (comboFieldDefinition.TELNEREXBoundEntityType != null)
                                {
                                    BoundEntity joinedBoundEntity = SessionManager.GetConnection(Session).GetBoundEntity(comboFieldDefinition.TELNEREXBoundEntityType);

                                    List<BoundEntity> boundEntities = null;

                                    string theSortBy = "";
                                    // ByText sorts on the display field, ByValue sorts on the
                                    // `ID_______RGD` column, and any other order type passes an
                                    // empty sort.
                                    if (comboFieldDefinition.TELNEREXBoundEntityOrderType == ComboFieldDefinition.OrderTypes.ByText)
                                        theSortBy = comboFieldDefinition.TELNEREXBoundEntityDisplayFieldName;
                                    else if (comboFieldDefinition.TELNEREXBoundEntityOrderType == ComboFieldDefinition.OrderTypes.ByValue)
                                        theSortBy = "ID_______RGD";

                                    // A missing parent reference is replaced with one built from
                                    // null and "" before the read.
                                    BoundEntity.ParentReference parentReference = comboFieldDefinition.TELNEREXBoundEntityParentReference == null ? new BoundEntity.ParentReference(null, "") : comboFieldDefinition.TELNEREXBoundEntityParentReference;
                                    // When `Read` returns false, no exception is thrown here; the
                                    // field is simply sent without values.
                                    if (joinedBoundEntity.Read(parentReference, comboFieldDefinition.TELNEREXBoundEntityFilterCondition, theSortBy, out boundEntities, out outErrorMessage))
                                    {
                                        List<KeyValuePair<object, string>> values = new List<KeyValuePair<object, string>>();
                                        foreach (BoundEntity boundEntity in boundEntities)
                                        {
                                            object theValueObj = boundEntity.BindingFigures.GetTextFromFieldValue(comboFieldDefinition.TELNEREXBoundEntityDisplayFieldName);
                                            string theDisplayValue = theValueObj == null ? "" : theValueObj.ToString();

                                            // The option value is the entity id upper-cased,
                                            // unless the definition asks to use the display text
                                            // as the value as well.
                                            string theboundFieldValue = comboFieldDefinition.TELNEREXBoundEntityUseDisplayFieldAsValue ? theDisplayValue : boundEntity.ID_RGD.ToUpper();
                                            values.Add(new KeyValuePair<object, string>(theboundFieldValue, theDisplayValue));
                                        }

                                        formField.values = values;
                                    }
                                }
                            }

                            // Sending the parent names tells the client which fields this one
                            // depends on.
                            if (comboFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                formField.parentFields = comboFieldDefinition.TELNEREXParentHtmlControls;
                        }
                        else
                        {
                            // Unlike the combo lookup, link and check-list lookups also receive
                            // the parent and record ids.
                            LinkFieldDefinition linkFieldDefinition = GetLinkFieldDefinition(formField.boundFieldName, theCustomData, theParentRecordId, theRecordId);
                            if (linkFieldDefinition != null)
                            {
                                if (linkFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                    formField.parentFields = linkFieldDefinition.TELNEREXParentHtmlControls;

                                if (linkFieldDefinition.TELNEREXTargetFormName != null)
                                    formField.targetForm = linkFieldDefinition.TELNEREXTargetFormName;

                                if (linkFieldDefinition.TELNEREXAfterValueChangeIsManaged())
                                {
                                    // Appending "c" marks the field as having a server-side change
                                    // event; `+=` on a null string yields "c". If the link and the
                                    // custom field both manage changes, the field ends up with
                                    // "cc".
                                    formField.serverEvents += "c";
                                    serverFieldData serverFieldData = null;
                                    // The link's change event is raised at load time with no
                                    // value; it may return no data on success.
                                    if (!linkFieldDefinition.RaiseTELNEREXAfterValueChange(BE, theParentRecordId, theCustomData, null, null, out serverFieldData, out outErrorMessage))
                                        throw new ErrorMessageException(outErrorMessage);

                                    if (serverFieldData != null)
                                    {
                                        // The returned data is tagged with the field name so the
                                        // client knows which field it belongs to.
                                        serverFieldData.fieldName = formField.boundFieldName;
                                        serverDataCollection.Add(serverFieldData);
                                    }
                                }
                            }
                            else
                            {
                                CheckListFieldDefinition checkListFieldDefinition = GetCheckListFieldDefinition(formField.boundFieldName, theCustomData, theParentRecordId, theRecordId);
                                if (checkListFieldDefinition != null)
                                {
                                    if (checkListFieldDefinition.TELNEREXOnRetrieveFieldItemsFunction != null)
                                    {
                                        SortedList parentValues = null;
                                        if (checkListFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                        {
                                            parentValues = new SortedList();
                                            foreach (string parentFieldName in checkListFieldDefinition.TELNEREXParentHtmlControls)
                                            {
                                                object theParentValue = null;
                                                // Unlike combos, check-list parents are looked up
                                                // among all custom field definitions, including
                                                // later ones. Only each definition's declared
                                                // `Value` is used, with no fallback to a default.
                                                foreach (CustomFieldDefinition customFieldParentDefinition in customFieldDefinitions)
                                                {
                                                    if (customFieldParentDefinition.FieldName != customFieldDefinition.FieldName && customFieldParentDefinition.FieldName.ToLower() == parentFieldName.ToLower())
                                                    {
                                                        theParentValue = customFieldParentDefinition.Value;
                                                        break;
                                                    }
                                                }

                                                parentValues.Add(parentFieldName, theParentValue == null || theParentValue.ToString() == "" ? null : theParentValue);
                                            }
                                        }

                                        List<KeyValuePair<object, string>> items = null;

                                        if (!checkListFieldDefinition.TELNEREXOnRetrieveFieldItemsFunction.Invoke(BE, theCustomData, parentValues, out items, out outErrorMessage))
                                            throw new ErrorMessageException(outErrorMessage);

                                        // Item keys are normalized the same way as combo keys;
                                        // check lists get no default value.
                                        formField.values = new List<KeyValuePair<object, string>>();

                                        foreach (KeyValuePair<object, string> kvp in items)
                                        {
                                            formField.values.Add(new KeyValuePair<object, string>(kvp.Key != null && kvp.Key is string ? kvp.Key.ToString().ToUpper() : kvp.Key == null ? "" : kvp.Key, kvp.Value));
                                        }
                                    }
                                    else
                                    {
                                        if (checkListFieldDefinition.TELNEREXBoundEntityType != null)
                                        {
                                            BoundEntity joinedBoundEntity = SessionManager.GetConnection(Session).GetBoundEntity(checkListFieldDefinition.TELNEREXBoundEntityType);

                                            List<BoundEntity> boundEntities = null;

                                            string theSortBy = "";
                                            if (checkListFieldDefinition.TELNEREXBoundEntityOrderType == CheckListFieldDefinition.OrderTypes.ByText)
                                                theSortBy = checkListFieldDefinition.TELNEREXBoundEntityDisplayFieldName;
                                            else if (checkListFieldDefinition.TELNEREXBoundEntityOrderType == CheckListFieldDefinition.OrderTypes.ByValue)
                                                theSortBy = "ID_______RGD";

                                            BoundEntity.ParentReference parentReference = checkListFieldDefinition.TELNEREXBoundEntityParentReference == null ? new BoundEntity.ParentReference(null, "") : checkListFieldDefinition.TELNEREXBoundEntityParentReference;
                                            if (joinedBoundEntity.Read(parentReference, checkListFieldDefinition.TELNEREXBoundEntityFilterCondition, theSortBy, out boundEntities, out outErrorMessage))
                                            {
                                                List<KeyValuePair<object, string>> values = new List<KeyValuePair<object, string>>();
                                                foreach (BoundEntity boundEntity in boundEntities)
                                                {
                                                    object theValueObj = boundEntity.BindingFigures.GetTextFromFieldValue(checkListFieldDefinition.TELNEREXBoundEntityDisplayFieldName);
                                                    string theDisplayValue = theValueObj == null ? "" : theValueObj.ToString();

                                                    string theboundFieldValue = checkListFieldDefinition.TELNEREXBoundEntityUseDisplayFieldAsValue ? theDisplayValue : boundEntity.ID_RGD.ToUpper();
                                                    values.Add(new KeyValuePair<object, string>(theboundFieldValue, theDisplayValue));
                                                }

                                                formField.values = values;
                                            }
                                        }
                                    }

                                    if (checkListFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                        formField.parentFields = checkListFieldDefinition.TELNEREXParentHtmlControls;
                                }
                            }
                        }

                        // The field's own change event is raised with its current value, falling
                        // back to the default value as a string, then null. For example, a null
                        // value and a default of 3 pass "3".
                        if (customFieldDefinition.TELNEREXAfterValueChangeIsManaged())
                        {
                            formField.serverEvents += "c";
                            serverFieldData serverFieldData = null;
                            if (!customFieldDefinition.RaiseTELNEREXAfterValueChange(BE, theParentRecordId, theCustomData, formField.value != null ? formField.value : formField.defaultValue != null ? formField.defaultValue.ToString() : null, null, out serverFieldData, out outErrorMessage))
                                throw new ErrorMessageException(outErrorMessage);

                            if (serverFieldData != null)
                            {
                                serverFieldData.fieldName = formField.boundFieldName;
                                serverDataCollection.Add(serverFieldData);
                            }
                        }

                        // The field is added only after processing, so it becomes visible as a
                        // parent to later combos but not to itself.
                        finalFormFields.Add(formField);
                    }

                    serverFieldData serverFormData = null;
                    // The form-level data is added after all field data and gets no field name.
                    if (!TELNEREXOnRetrieveDataOnFormInitialization(theCustomData, out serverFormData, out outErrorMessage))
                        throw new ErrorMessageException(outErrorMessage);

                    if (serverFormData != null)
                        serverDataCollection.Add(serverFormData);

                    List<button> buttons = new List<button>();

                    // Buttons keep their declaration order. Each starts enabled, with no save
                    // beforehand and status "ready", and the button's definition supplies only the
                    // confirmation question.
                    foreach (string theButtonName in customFormDefinition.TELNEREXButtonDeclarations)
                    {
                        ButtonDefinition buttonDefinition = GetButtonDefinition(theButtonName, theCustomData);

                        button button = new button
                        {
                            name = theButtonName,
                            disabled = false,
                            question = buttonDefinition.TELNEREXQuestionBeforeExecution,
                            saveBefore = false,
                            status = "ready"
                        };

                        // The formatting hook receives the button by `ref`, so it can change any
                        // of these defaults before the button is added.
                        if (customFormDefinition.TELNEREXOnFormattingButtonFunction != null)
                            customFormDefinition.TELNEREXOnFormattingButtonFunction(theCustomData, ref button);

                        buttons.Add(button);
                    }


                    string theFormTitle = "";

                    // The title stays empty unless the definition supplies a title function, which
                    // receives the loaded entity (null without a record id) and the record id.
                    if (customFormDefinition.TELNEREXOnRetrieveCustomFormTitleFunction != null)
                        theFormTitle=customFormDefinition.TELNEREXOnRetrieveCustomFormTitleFunction(theCustomData, BE, theRecordId);

                    // Fields, title, server data and buttons go back in a single success result,
                    // and GET is allowed on the JSON response.
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", 2, finalFormFields, theFormTitle, serverDataCollection, buttons), JsonRequestBehavior.AllowGet);

                }
                else
                    throw new Exception("Definizione non trovata per la Custom Form");
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }

        /// <summary>
        /// Runs the custom form's action with the values the browser collected.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXCustomFormExecute()
        {
            try
            {
                string theCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string theParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string theRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                // The posted values must be a JSON array; anything else fails the cast and comes
                // back through the exception handler. The length limit is raised close to
                // `int.MaxValue` so large payloads are not rejected by the serializer's default
                // limit.
                object[] theValues = (object[])(new JavaScriptSerializer { MaxJsonLength = int.MaxValue - 3 }).DeserializeObject(Request.Form["BELTEVAN_FORM_VALUES"]);
                
                ErrorMessage outErrorMessage = null;
                BoundEntity BE = null;
                // As in preparation, a missing or empty record id skips the read.
                if (theRecordId != null && theRecordId != "")
                {
                    RECO proto = (RECO)SessionManager.GetConnection(Session).GetBoundEntity(typeof(RECO));
                    proto.ID_RGD = theRecordId;

                    if (!proto.Read(out outErrorMessage))
                        throw new ErrorMessageException(outErrorMessage);

                    if (!proto.GetBoundEntityInstance(null, out BE, out outErrorMessage))
                        throw new ErrorMessageException(outErrorMessage);
                }

                // These out values are filled by `TELNEREXOnCustomFormExecute` below.
                object returnValue;

                string outSuccessMessage;

                // On success, the hook's message and return value are sent back together; on
                // failure, its error message is thrown and reported by the catch.
                if (!TELNEREXOnCustomFormExecute(BE, theValues, theCustomData, out returnValue, out outSuccessMessage, out outErrorMessage))
                    throw new ErrorMessageException(outErrorMessage);
                else
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, outSuccessMessage, returnValue), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }

        /// <summary>
        /// Default hooks: with no definition the prepare action fails, execution succeeds with an
        /// empty message and no data, and initialization adds no form-level data.
        /// </summary>
        protected virtual CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData) { return null; }
        protected virtual bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData, out string theSuccessMessage, out ErrorMessage theErrorMessage) { theSuccessMessage = ""; theErrorMessage = null; theServerData = null; return true; }
        protected virtual bool TELNEREXOnRetrieveDataOnFormInitialization(string theCustomData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage) { theServerFieldData = null; theErrorMessage = null; return true; }

        /// <summary>
        /// Each `Get…Definition` method forwards to a virtual hook that returns null by default,
        /// which means the name has no definition of that kind.
        /// </summary>
        protected ButtonDefinition GetButtonDefinition(string theButtonName, string theCustomData) => TELNEREXOnRetrieveButtonDefinition(theButtonName, theCustomData);
        protected virtual ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theCustomData) => null;

        /// <summary>
        /// The combo lookup is public, unlike the other lookups, so it can be called from outside
        /// the controller.
        /// </summary>
        public ComboFieldDefinition GetComboFieldDefinition(string theFieldName, string theCustomData) => TELNEREXOnRetrieveComboFieldDefinition(theFieldName, theCustomData);
        protected virtual ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theCustomData) => null;

        protected CheckListFieldDefinition GetCheckListFieldDefinition(string theFieldName, string theCustomData, string theParentRecordId, string theRecordId) => TELNEREXOnRetrieveCheckListFieldDefinition(theFieldName, theCustomData, theParentRecordId, theRecordId);
        protected virtual CheckListFieldDefinition TELNEREXOnRetrieveCheckListFieldDefinition(string theFieldName, string theCustomData, string theParentRecordId, string theRecordId) => null;
    }
}
