/*
 * Serves the AJAX actions behind an entity-bound data-entry form: building the form description,
 * saving posted values, answering control value changes, combo item lists, link-field browse
 * dialogs, button clicks, and workflow status, transition and thread queries. Each action reads
 * its inputs from posted form fields, asks overridable hooks for the form, field, combo, button
 * and alert definitions, and resolves the working entity, mostly through GetContextBoundEntity.
 * Every action is POST-only, wraps its reply in an ajaxResult serialized as JSON with GET denied,
 * and routes any exception to TELNEREXUtilityGetExceptionResult. Subclasses customise behaviour by
 * overriding the virtual hooks and by subscribing to the before-save, after-create and after-save
 * events, which the save action raises in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.SDK.Web.Platform.MVC.Portal
{
    /// <summary>
    /// Base controller for entity forms. Every definition hook here returns null and every
    /// permission hook returns true, so a subclass that overrides nothing passes the permission
    /// checks but fails with "definition not found" in most actions; GetComboItems instead returns
    /// an empty item list.
    /// </summary>
    public class ControllerFormBase : ControllerDataBase
    {
        /// <summary>
        /// Adds no behaviour of its own; only the base handling runs before each action.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
        }
       

        /// <summary>
        /// Resolves the entity a request works on. With a form definition it builds an empty entity
        /// of the form's entity type for the session's account, session and company, then either
        /// writes the record id into a reroute field or loads the record by id, and for a new
        /// record with a parent id it links the parent. Without a definition it resolves a record
        /// id through RECO into whatever typed entity that record maps to. It returns null when the
        /// record no longer exists, or when there is neither a definition nor a record id.
        /// </summary>
        private BoundEntity GetContextBoundEntity(FormDefinition theFormDefinition,
                                                  string theRecordId,
                                                  string theParentRecordId,
                                                  string theParentFieldName)
        {
            Type aBoundEntityType = null;
            BoundEntity rBoundEntity = null;

            ErrorMessage aErrorMessage = null;

            if (theFormDefinition != null)
            {
                aBoundEntityType = theFormDefinition.TELNEREXEntityType;
                // This overload also receives the session id and the company id, while the other
                // entity lookups in this controller pass only the account id.
                rBoundEntity = Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),aBoundEntityType,
                                                        SessionManager.GetAccountId(Session),
                                                        SessionManager.GetSessionId(Session),
                                                        SessionManager.GetCompanyId(Session));
                // With a reroute field name the record id is not placed in ID_RGD: it is written
                // in upper case into that field (for example "ab12" becomes "AB12"), and no
                // existence check or read is done, so the entity keeps the state GetBoundEntity
                // gave it.
                if (theFormDefinition.TELNEREXRerouteRecordIdFieldName != null && theFormDefinition.TELNEREXRerouteRecordIdFieldName != "")
                {
                    rBoundEntity.BindingFigures.SetFieldValue(theFormDefinition.TELNEREXRerouteRecordIdFieldName, theRecordId.ToUpper());

                }
                else
                {
                    // A null or empty record id skips loading entirely, which leaves a fresh
                    // entity that the rest of the controller treats as a record still to be
                    // created.
                    if (theRecordId != "" && theRecordId != null)
                    {
                        rBoundEntity.ID_RGD = theRecordId;
                        if (!rBoundEntity.Exists(out aErrorMessage))
                        {
                            return null;    // Prima di genare un errore ritorno il processo in quanto potrebbe accadere che il record è stato appena cancellato
                        }
                        
                        // Read runs only after Exists has confirmed the record; a failing read
                        // becomes an ErrorMessageException carrying the data layer's message,
                        // which the calling action turns into an error reply.
                        if (!rBoundEntity.Read(out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                    }
                }

                // Parent linking applies only while the entity still needs creating; SaveForm
                // chooses Create over Update on the same RequireCreate test. An empty parent field
                // name is refused here because the parent id would have nowhere to go.
                if (rBoundEntity.RequireCreate() && theParentRecordId != null && theParentRecordId != "")
                {
                    if (theParentFieldName == "")
                    {
                        throw new Exception("Non è stato specificato il campo per la relazione con l'entità padre");
                    }
                    rBoundEntity.BindingFigures.SetFieldValue(theParentFieldName, theParentRecordId);

                    // Esamino se l'entità padre è un'entità principale e decido quale tipo di entità recuperare: quella master o quella detail.
                    RECO aParentRECO = (RECO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(RECO), SessionManager.GetAccountId(Session));
                    // The parent is read generically through RECO and then converted by
                    // GetBoundEntityInstance into its typed entity, so the parent's entity type
                    // never has to be known by this controller.
                    aParentRECO.ID_RGD = theParentRecordId;
                    if (!aParentRECO.Read(out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    BoundEntity aParentBoundEntity = null;
                    if (!aParentRECO.GetBoundEntityInstance(null, out aParentBoundEntity, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // OwnerEntity gives the new record access to its parent entity while the form
                    // is being prepared or saved.
                    rBoundEntity.OwnerEntity = aParentBoundEntity;
                }
            }
            else
            {
                // Dal record id devo riuscire a recuperare il tipo di entità da collegare alla form. Se non ci riesco leggo un master reco e restituisco
                // il tipo detail corrispondente
                if (theRecordId != null)
                {
                    // Reached only when the caller has no form definition: the RECO record stored
                    // under this id decides which entity type is returned, and a failed read or
                    // conversion throws.
                    RECO aRECO = (RECO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(RECO), SessionManager.GetAccountId(Session));
                    aRECO.ID_RGD = theRecordId;
                    if (!aRECO.Read(out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }

                    // GetBoundEntityInstance fills rBoundEntity directly, so on success the typed
                    // entity becomes the method's result.
                    if (!aRECO.GetBoundEntityInstance(null, out rBoundEntity, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                }
            }
            // Callers must handle null: PrepareForm and ButtonClick answer with the neutral [0,
            // null, null] payload when it comes back null.
            return rBoundEntity;
        }

            /// <summary>
            /// Builds everything the client needs to render the form: the field list, title, server
            /// field data, buttons, workflow status, alerts and the updatable flag. The reply's
            /// data array starts with 2 on success and with 0 when the record vanished. Controllers
            /// deriving from ControllerCustomFormBase are handed over entirely to their own
            /// preparation routine.
            /// </summary>
            [HttpPost]
        public ActionResult TELNEREXPrepareForm()
        {
            try
            {
                // The type test makes the custom-form subclass take over before any posted value
                // is read or any permission checked here.
                if (this is ControllerCustomFormBase)
                {
                    return ((ControllerCustomFormBase)this).TELNEREXPrepareCustomForm();
                }

                // Request.Form yields null for a key that was not posted, which is why the id
                // checks below test both null and empty.
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aParentField = Request.Form["BELTEVAN_PARENT_FIELD"];
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                bool aUpdatable = true;


                // A non-empty record id means an existing record: read permission is mandatory,
                // while update permission only sets aUpdatable, so a user who may read but not
                // update gets a read-only form instead of an error. An empty id means a new record
                // and needs create permission.
                if (aRecordId != null && aRecordId != "")
                {
                    if (!TELNEREXOnValidateForRead())
                    {
                        throw new NotAuthorizedException("READ", "CRM_DMS");
                    }

                    aUpdatable = TELNEREXOnValidateForUpdate();
                }
                else
                {
                    if (!TELNEREXOnValidateForCreate())
                    {
                        throw new NotAuthorizedException("CREATE", "CRM_DMS");
                    }
                }

                // The definition is chosen from the parent and record ids, so one controller can
                // serve different form layouts for different records.
                FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                if (aFormDefinition != null)
                {
                    BoundEntity aBoundEntity = this.GetContextBoundEntity(aFormDefinition, aRecordId, aParentRecordId, aParentField);
                 
                    ErrorMessage aErrorMessage = null;

                    List<serverFieldData> aListServerFieldData = new List<serverFieldData>();
                    List<formField> aListFormFields = new List<formField>();


                    // With a definition present, a null entity can only mean the record
                    // disappeared between Exists and this call; the leading 0 in the data array
                    // distinguishes this reply from a normal one.
                    if (aBoundEntity == null)
                    {   // Se il record non esiste più presumo sia stato cancellato da altri utenti: ritorno un messaggio neutro affinchè venga rimosso il dialog in
                        // cui viene visualizzato
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { 0, null, null}), JsonRequestBehavior.DenyGet);
                    }

                    //+++++++++++++++++++++++++++++++++++++++++++++
                    // Costruisco la sequenza dei field da presentare nella Form
                    //+++++++++++++++++++++++++++++++++++++++++++++
                    foreach(FieldBinding aFieldBinding in aBoundEntity.BindingFigures.FieldDefinitions)
                    {
                        // One formField is created per field definition of the entity, in the
                        // order the binding enumerates them. The -1 limits, the DateTime extremes
                        // and the empty value are the neutral settings kept when no numeric,
                        // string or date rule overrides them below.
                        formField aFormField = new formField();
                        FieldRule aFieldRule = aBoundEntity.BindingFigures.GetFieldRule(aFieldBinding.FieldName);
                        aFormField.boundFieldName = aFieldBinding.FieldName;
                        // The conditional binds looser than ||, so this reads as aUpdatable AND
                        // (if the entity is new or the field is updatable, then user-editable or
                        // part number YN3366JD, else false). For example, an existing record whose
                        // field is not updatable gives false; a new record with a user-editable
                        // field gives true as long as aUpdatable is true.
                        aFormField.editable = aUpdatable && (aBoundEntity.RequireCreate() || aFieldBinding.IsUpdatable ? 
                                                            (aFieldBinding.IsUserEditable ? true : aBoundEntity.BindingFigures.GetPartNumber(aFieldBinding.FieldName) == "YN3366JD") : false);
                        // The rule's required flag is the starting point; the numeric branch below
                        // clears it again for numeric fields.
                        aFormField.required = aFieldRule.IsRequired;
                        aFormField.align = "left";
                        aFormField.maxLength = -1;
                        aFormField.minValue = -1;
                        aFormField.maxValue = -1;
                        aFormField.useTime = false;
                        aFormField.minDate = DateTime.MinValue;
                        aFormField.maxDate = DateTime.MaxValue;
                        aFormField.value = "";
                        aFormField.serverEvents = "";
                        aFormField.visible = true;
                        aListFormFields.Add(aFormField);

                        // Leggo le informazioni sulle caratteristiche della form in base alla regola del binding

                        if (aFieldRule is FieldRuleNumeric)
                        {
                            
                            // Numeric fields take their bounds (converted to decimal), right
                            // alignment and SqlPrecision from the rule, and are never flagged
                            // required on the form.
                            FieldRuleNumeric aFieldRuleNumeric = (FieldRuleNumeric)aFieldRule;
                            aFormField.minValue = (decimal)aFieldRuleNumeric.MinValue;
                            aFormField.maxValue = (decimal)aFieldRuleNumeric.MaxValue;
                            aFormField.align = "right";
                            aFormField.precision = aFieldRuleNumeric.SqlPrecision;
                            aFormField.required = false;
                            aFormField.value = "0";
                        }
                        else if (aFieldRule is FieldRuleString)
                        {
                            // String rules contribute only the maximum length.
                            FieldRuleString aFieldRuleString = (FieldRuleString)aFieldRule;
                            
                            // Esamino se il campo può essere inserito in una textbox semplice oppure necessita di una TEXTAREA...
                            aFormField.maxLength = aFieldRuleString.MaxLength;
                        }
                        else if (aFieldRule is FieldRuleDate)
                        {
                            // Date rules give the allowed range and whether the control shows a
                            // time part as well as the date.
                            FieldRuleDate aFieldRuleDate = (FieldRuleDate)aFieldRule;
                            aFormField.minDate = aFieldRuleDate.MinDateTime;
                            aFormField.maxDate = aFieldRuleDate.MaxDateTime;
                            aFormField.useTime = aFieldRuleDate.UseTime;
                        }
                        //---------------------------------------------------------------
                        // Carico eventuali valori combo definiti nella form
                        //---------------------------------------------------------------

                        ComboFieldDefinition aComboFieldDefinition = GetComboFieldDefinition(aFieldBinding.FieldName, aParentRecordId,aRecordId);
                        // A combo definition takes precedence: link-field handling is looked up
                        // only when no combo exists for the field.
                        // ApplyComboFieldPropertiesOnFormField also receives the list built so
                        // far, so a parent control that is not an entity field can be found only
                        // if it was built earlier.
                        if (aComboFieldDefinition != null)
                        {
                            // The helper reports failures through its return value and error
                            // message; rethrowing here lets the action's catch turn them into an
                            // error reply.
                            if (!this.ApplyComboFieldPropertiesOnFormField(aBoundEntity, aCustomData, aParentRecordId, aComboFieldDefinition, aListFormFields, ref aFormField,ref aListServerFieldData, out aErrorMessage))
                            {
                                throw new ErrorMessageException(aErrorMessage);
                            }
                            
                        }
                        else
                        {
                            // The link-field lookup here passes null custom data, whereas the
                            // value-change action passes the posted custom data for the same kind
                            // of lookup.
                            LinkFieldDefinition aLinkFieldDefinition = GetLinkFieldDefinition(aFieldBinding.FieldName,null,aParentRecordId,aRecordId);
                            if (aLinkFieldDefinition != null)
                            {
                                // parentFields is only assigned when the definition lists parent
                                // controls, so fields without parents keep whatever default the
                                // formField has.
                                if (aLinkFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                                {
                                    aFormField.parentFields = aLinkFieldDefinition.TELNEREXParentHtmlControls;
                                }

                                if (aLinkFieldDefinition.TELNEREXTargetFormName != null)
                                {
                                    aFormField.targetForm = aLinkFieldDefinition.TELNEREXTargetFormName;
                                }

                                // The "c" flag asks the client to report value changes to the
                                // server. The handler is invoked right away with the entity's
                                // current text for the field, no custom data and no client data,
                                // so dependent controls start out consistent with the stored
                                // value.
                                if (aLinkFieldDefinition.TELNEREXAfterValueChangeIsManaged())
                                {   // Il campo deve avere comunque l'azione Change definita in quanto viene utilizzato per allineare la combo dei linkfield quando 
                                    // il campo varia a causa di operazioni automatiche in corso in background
                                    aFormField.serverEvents += "c";

                                    serverFieldData aServerFieldData = null;    // I dati custom ritornati dalla routine di evento lato server registrato
                                    // Imposto il campo prima di aver impostato la definizione completa del campo stesso 
                                    // per permettere alla routine di applicare eventuali modifiche applicate 
                                    // prima dell'esecuzione della routine anche al client.
                                    if (!aLinkFieldDefinition.RaiseTELNEREXAfterValueChange(aBoundEntity, aParentRecordId,null, aBoundEntity.BindingFigures.GetTextFromFieldValue(aFormField.boundFieldName), null, out aServerFieldData, out aErrorMessage))
                                    {
                                        throw new ErrorMessageException(aErrorMessage);
                                    }

                                    // The returned data is tagged with the bound field name so the
                                    // client can tell which control it belongs to among the
                                    // collected entries.
                                    aServerFieldData.fieldName = aFormField.boundFieldName;
                                    aListServerFieldData.Add(aServerFieldData);  // Dati delle guid dei linkfield necessarie per far comparire le combo dei campi dipendenti dei linkfield
                                }
                                // Link fields take their visibility from the definition; combo
                                // fields get theirs inside ApplyComboFieldPropertiesOnFormField.
                                aFormField.visible = aLinkFieldDefinition.Visible;
                            }
                        }

                        // Assegno il valore trattenuto dall'entity ai fini della visualizzazione

                        if (!aBoundEntity.RequireCreate() && aBoundEntity.BindingFigures.GetPartNumber(aFormField.boundFieldName) == "YN3366JD")
                        {
                            // Se il campo di riferimento del binding è il campo identity devo decidere se mostrarlo come guid oppure se fare prima una
                            // interrogazione al database per andare a ricreare la descrizione del record di collegamento di riferimento
                            aFormField.value = aBoundEntity.ID_RGD;
                            // The value assigned just above is the entity's own ID_RGD, shown only
                            // for records that already exist.
                            aFormField.editable = false;     // Il record identity non deve mai poter apparire sulla form in editing
                        }
                        else
                        {
                            // Because the combo helper has already run, a default it wrote into a
                            // new entity's empty field is the text read here; this also replaces
                            // the "0" placed on numeric fields earlier.
                            aFormField.value = aBoundEntity.BindingFigures.GetTextFromFieldValue(aFormField.boundFieldName);
                        }
                    }

                    //+++++++++++++++++++++++++++++++++++++++++++
                    // Modifico i campi sulla form sulla base
                    // di implementazioni personalizzate
                    //+++++++++++++++++++++++++++++++++++++++++++
                    if (aFormDefinition.TELNEREXOnRetrieveDataOnFormInitializationFunction != null)
                    {
                        // The initialization hook may add one extra server data entry for the
                        // whole form; a null result adds nothing, and a failing hook aborts the
                        // preparation.
                        serverFieldData aServerFieldData = null;
                        //+++ Evento OnRetrieveFormDataDefinition +++
                        if (!aFormDefinition.TELNEREXOnRetrieveDataOnFormInitializationFunction(aBoundEntity,out aServerFieldData, out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                        if (aServerFieldData != null)
                        {
                            aListServerFieldData.Add(aServerFieldData);
                        }                        
                    }

                    // The formatting hook runs after every bound field is built but before
                    // computed fields are appended, so it sees and may edit only the bound fields,
                    // and may replace the list itself because it is passed by reference.
                    if(aFormDefinition.TELNEREXOnFormattingBoundFieldsFunction != null)
                    {
                        //+++ Evento OnFormattingFieldsFunction +++
                        aFormDefinition.TELNEREXOnFormattingBoundFieldsFunction(aBoundEntity,ref aListFormFields);
                    }

                    //+++++++++++++++++++++++++++++++++++++++++++
                    // Genero i campi che sono presenti sulla form
                    // come caratteristiche di campi calcolati.
                    //+++++++++++++++++++++++++++++++++++++++++++
                    if (aFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction != null)
                    {
                        //+++ Evento OnRetrieveComputedFields +++
                        foreach (formField aComputedFormField in aFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction(aBoundEntity))
                        {
                            // Computed fields come fully formed from the hook; only combo
                            // properties are applied to them, with the bound fields already in the
                            // list available as parent controls, and each is appended after the
                            // bound fields.
                            formField aFormField = aComputedFormField;
                            ComboFieldDefinition aComboFieldDefinition = GetComboFieldDefinition(aComputedFormField.boundFieldName,aParentRecordId, aRecordId);
                            if (aComboFieldDefinition != null)
                            {
                                if (!this.ApplyComboFieldPropertiesOnFormField(aBoundEntity, aCustomData, aParentRecordId, aComboFieldDefinition, aListFormFields, ref aFormField, ref aListServerFieldData, out aErrorMessage))
                                {
                                    throw new ErrorMessageException(aErrorMessage);
                                }
                            }
                            aListFormFields.Add(aFormField);
                        }
                    }


                    //+++++++++++++++++++++++++++++++++++++++++++++
                    // Costruisco la sequenza dei pulsanti da presentare nella Form
                    //+++++++++++++++++++++++++++++++++++++++++++++                    
                    List<button> aButtonsToShow = new List<button>();
                    // Buttons are produced in declaration order, with custom data passed to the
                    // lookup. A button that requires an existing entity is disabled while the
                    // entity is still new; disabled buttons get no confirmation question and never
                    // save the form first.
                    foreach (string aButtonName in aFormDefinition.TELNEREXButtonDeclarations)
                    {
                        ButtonDefinition aButtonDefinition = GetButtonDefinition(aButtonName, aParentRecordId, aRecordId, aCustomData);
                        button aButton = new button();
                        aButton.name = aButtonName;
                        aButton.customFormToOpen = aButtonDefinition.TELNEREXCustomFormToOpen;
                        aButton.customData = aButtonDefinition.TELNEREXCustomData;
                        aButton.entityFormToOpen = aButtonDefinition.TELNEREXEntityFormToOpen;
                        aButton.entityIdToOpen = aButtonDefinition.TELNEREXEntityIdToOpen;
                        aButton.parentField = aButtonDefinition.TELNEREXParentField;
                        aButton.visible = aButtonDefinition.TELNEREXVisible;
                        if (aButtonDefinition.TELNEREXRequireExistingEntity && aBoundEntity.RequireCreate())
                        {
                            aButton.disabled = true;
                        }
                        else
                        {
                            aButton.disabled = false;
                        }
                        if (aButton.disabled == false)  
                        {   // Se il button è disabilitato non necessito di inserire ulteriori informazioni nei bottoni da non inviare al client
                            aButton.question = aButtonDefinition.TELNEREXQuestionBeforeExecution;
                            aButton.saveBefore = aButtonDefinition.TELNEREXSaveFormBeforeExecution;
                        }
                        else
                        {
                            aButton.saveBefore = false;
                        }
                        // Status is set before the formatting hook so the hook can change it along
                        // with any other button property; the hook also sees the final field list
                        // including computed fields.
                        aButton.status = "ready";

                        if (aFormDefinition.TELNEREXOnFormattingButtonFunction != null)
                        {
                            //+++ Evento OnFormattingButton +++
                            aFormDefinition.TELNEREXOnFormattingButtonFunction(aBoundEntity, aListFormFields, ref aButton);
                        }

                        aButtonsToShow.Add(aButton);
                    }

                    //+++++++++++++++++++++++++++++++++++++++++++++
                    // Costruisco la sequenza degli Alert da presentare nella Form
                    //+++++++++++++++++++++++++++++++++++++++++++++                    
                    List<alert> aAlertToShow = new List<alert>();
                    // Alerts are built in declaration order, carrying only name, text and status
                    // from their definitions.
                    foreach (string aAlertName in aFormDefinition.TELNEREXAlertDeclarations)
                    {
                        AlertDefinition aAlertDefinition = GetAlertDefinition(aAlertName, aParentRecordId, aRecordId);
                        alert aAlert = new alert();
                        aAlert.name = aAlertName;
                        aAlert.text = aAlertDefinition.TELNEREXText;
                        aAlert.status = aAlertDefinition.TELNEREXStatus;                        
                        aAlertToShow.Add(aAlert);
                    }
                    //+++++++++++++++++++++++++++++++++++++++++++++
                    // Costruisco il titolo della form
                    //+++++++++++++++++++++++++++++++++++++++++++++
                    
                    string aFormTitle = "";
                    // Without a title hook the title stays an empty string.
                    if(aFormDefinition.TELNEREXOnRetrieveFormTitleFunction != null)
                    {
                        //+++ Evento OnRetrieveFormTitle +++
                        aFormTitle = aFormDefinition.TELNEREXOnRetrieveFormTitleFunction(aBoundEntity);
                    }
                    //+++++++++++++++++++++++++++++++++++++++++++++
                    // Costruisco lo stato del workflow
                    //+++++++++++++++++++++++++++++++++++++++++++++
                    workflowStatus aWorkflowStatus = null;

                    // Workflow information exists only for saved records; for a new record
                    // aWorkflowStatus stays null and is sent as null. A failure from either
                    // FindMasterRecord or GetStatusInfo aborts the whole preparation.
                    if (!aBoundEntity.RequireCreate())
                    {
                        BoundEntity.StatusInfo aStatusInfo = null;
                        RECO aMasterRECO = null;
                        if (!aBoundEntity.FindMasterRecord(out aMasterRECO, out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                        if (!aBoundEntity.GetStatusInfo(out aStatusInfo,out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                        // A null status info means the record has no workflow status, and the
                        // reply then carries null in the workflow position.
                        if(aStatusInfo != null)
                        {
                            aWorkflowStatus = new workflowStatus();

                            aWorkflowStatus.statusId = aStatusInfo.StatusId;
                            aWorkflowStatus.statusName = aStatusInfo.StatusName;
                            aWorkflowStatus.statusDescription = aStatusInfo.StatusDescription;
                            // Icon and color codes are mapped through ResourceManager into the
                            // classes the client applies, instead of being sent raw.
                            aWorkflowStatus.statusIcon = ResourceManager.GetWorkflowStatusIconClass(aStatusInfo.StatusIcon);
                            aWorkflowStatus.statusColor = ResourceManager.GetWorkflowStatusColorClass(aStatusInfo.StatusColor);
                            // The status date is sent as text with two-digit day and month, a
                            // four-digit year and a 24-hour time.
                            aWorkflowStatus.statusDate = aStatusInfo.StatusDate.ToString("dd/MM/yyyy HH:mm");
                            aWorkflowStatus.statusNote = aStatusInfo.StatusNote;
                            aWorkflowStatus.statusIsTerminal = aStatusInfo.StatusIsTerminal;
                            aWorkflowStatus.statusAlert = aStatusInfo.StatusAlert;
                            aWorkflowStatus.userId = aStatusInfo.UserId;
                            aWorkflowStatus.userFullName = aStatusInfo.UserFullName;
                            aWorkflowStatus.inChargeName = aStatusInfo.InChargeName;
                            aWorkflowStatus.inChargeType = aStatusInfo.InChargeType;
                            aWorkflowStatus.transitionId = aStatusInfo.TransitionId;
                            aWorkflowStatus.transitions = new List<workflowTransition>();
                            // Each available transition is mapped field by field;
                            // GetTransitionInfo performs the same mapping for a single transition,
                            // so a new field must be added in both places.
                            foreach (BoundEntity.StatusInfo.TransitionInfo aTransitionInfo in aStatusInfo.TransitionsInfo)
                            {
                                workflowTransition aWorkflowTransition = new workflowTransition();
                                aWorkflowTransition.targetStatusId = aTransitionInfo.TargetStatusId;
                                aWorkflowTransition.transitionName = aTransitionInfo.TransitionName;
                                aWorkflowTransition.transitionDescription = aTransitionInfo.TransitionDescription;
                                aWorkflowTransition.transitionNoteRequired = aTransitionInfo.TransitionNoteRequired;
                                aWorkflowTransition.transitionAlert = aTransitionInfo.TransitionAlert;
                                aWorkflowTransition.transitionFeedbackId = aTransitionInfo.TransitionFeedbackId;
                                aWorkflowTransition.targetStatusName = aTransitionInfo.TargetStatusName;
                                aWorkflowTransition.targetStatusColor = ResourceManager.GetWorkflowStatusColorClass(aTransitionInfo.TargetStatusColor);
                                aWorkflowTransition.targetStatusDescription = aTransitionInfo.TargetStatusDescription;
                                aWorkflowTransition.targetStatusIcon = ResourceManager.GetWorkflowStatusIconClass(aTransitionInfo.TargetStatusIcon);                                
                                aWorkflowTransition.targetStatusCode = aTransitionInfo.TargetStatusCode;
                                aWorkflowTransition.targetStatusIsTerminal = aTransitionInfo.TargetStatusIsTerminal;
                                aWorkflowStatus.transitions.Add(aWorkflowTransition);
                            }

                        }
                     }

                   // Data array positions: 0 is the marker 2, 1 the fields, 2 the title, 3 the
                   // server field data, 4 the buttons, 5 the workflow status or null, 6 the
                   // alerts, 7 whether the user may update.
                   return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { 2, aListFormFields, aFormTitle, aListServerFieldData, aButtonsToShow, aWorkflowStatus,aAlertToShow,aUpdatable}), JsonRequestBehavior.DenyGet);

                }
                else
                {
                    // A null definition is reported as an error through the shared exception
                    // handler.
                    throw new Exception("Definizione non trovata per la Form");
                }

            }
            catch (Exception aException)
            {
                // Permission refusals, missing definitions and data errors all arrive here and are
                // converted into the reply by the shared helper.
                return TELNEREXUtilityGetExceptionResult(aException);
            }
            
        }

        /// <summary>
        /// Applies the posted form values to the entity and persists it: permission check,
        /// definition lookup, entity resolution, value mapping including file uploads, the
        /// before-save event, Update or Create, linking of deferred file pointers, the after-create
        /// event for new records, the after-save event, and a reply carrying the record id and any
        /// warning.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXSaveForm()
        {
            try
            {
                string aParentField = Request.Form["BELTEVAN_PARENT_FIELD"];
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string aFormValues = Request.Form["BELTEVAN_FORM_VALUES"];
     

                // Unlike PrepareForm, where missing update permission only makes the form
                // read-only, saving an existing record without update permission is refused
                // outright.
                if (aRecordId != null && aRecordId != "")
                {
                    if (!TELNEREXOnValidateForUpdate())
                    {
                        throw new NotAuthorizedException("UPDATE", "CRM_DMS");
                    }
                }
                else
                {
                    if (!TELNEREXOnValidateForCreate())
                    {
                        throw new NotAuthorizedException("CREATE", "CRM_DMS");
                    }
                }

                FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                if (aFormDefinition == null){
                    throw new Exception("Definizione non trovata per la Form");
                }

                ErrorMessage aErrorMessage = null;

                // The entity is resolved before the posted values are applied, so an existing
                // record's stored values are loaded first and only the posted fields overwrite
                // them.
                BoundEntity theEntityBoundToTheForm = GetContextBoundEntity(aFormDefinition, aRecordId, aParentRecordId,aParentField);


                // DeserializeObject gives nested arrays as object[], as the casts below expect (Mono's Deserialize to object[] leaves them ArrayList).
                object[] aFormValuesList = (object[])new System.Web.Script.Serialization.JavaScriptSerializer() { MaxJsonLength = 2147483644 }.DeserializeObject(aFormValues);

                // Collects file pointers created while the entity has no id yet; they receive the
                // entity id after Create further down.
                List<FPTR> aFilesToCreate = new List<FPTR>();

                // Holds posted fields that have no part number in the binding, for the before-save
                // and after-save handlers to process.
                List<KeyValuePair<string, string>> aCustomValues = new List<KeyValuePair<string, string>>();
                // Each posted item is itself an array: index 0 the field name, index 1 the value,
                // where a null value becomes an empty string. The raised MaxJsonLength lets whole
                // base64 file contents travel inside these values.
                foreach (object[] aFormItem in aFormValuesList)
                {
                    string aFieldName = aFormItem[0].ToString();
                    string aFieldValue = aFormItem[1] == null ? "" : aFormItem[1].ToString();
                    
                    // A non-empty, non-GUID value for a field with part number YN3366JD is treated
                    // as a new upload, split on ';'. For example
                    // "C:\docs\a.pdf;data:application/pdf;base64,AAAA" gives file name "a.pdf",
                    // content type "application/pdf" after removing 5 characters, and payload
                    // "AAAA" after removing 7. A GUID or empty value for such a field assigns
                    // nothing further down, so the stored value stays.
                    if(aFieldValue != "" && theEntityBoundToTheForm.BindingFigures.GetPartNumber(aFieldName) == "YN3366JD" && !Guid.TryParse(aFieldValue,out Guid aFakeGuid))
                    {   // Campo file ma non ancora inserito come file...
                        string aFileName = Path.GetFileName(aFieldValue.Split(';')[0]);
                        string aContentType = aFieldValue.Split(';')[1].Remove(0, 5);
                        string aB64 = aFieldValue.Split(';')[2].Remove(0, 7);

                        FILE aFILE = (FILE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(FILE), SessionManager.GetAccountId(Session));
                        if (!aFILE.Create(System.Convert.FromBase64String(aB64), aFileName, DateTime.Now,out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                        // The field receives the new FILE record's id directly, unlike the
                        // _UID/_FLG path below, which stores the id of a file pointer.
                        theEntityBoundToTheForm.BindingFigures.SetFieldValue(aFieldName, aFILE.ID_RGD);

                    }
                    else
                    {
                        // Names ending in _UID or _FLG, compared case-insensitively, holding a
                        // non-empty value that is not a GUID, are candidates for a file upload;
                        // when none of the checks below confirms a file, the value is stored as
                        // text.
                        if (aFieldValue != "" && (aFieldName.ToUpper().EndsWith("_UID") || aFieldName.ToUpper().EndsWith("_FLG")) && !Guid.TryParse(aFieldValue, out aFakeGuid))
                        {   // Se il campo è un guid ma non ha il valore impostato presumo si stia in realtà caricando un file -> creo il record per il file e collego il fptr   
                            bool aIndirectFileConnection = false; // Se true significa che il campo da valorizzare non è un campo di collegamento ad un FPTR bensì un campo collegato ad un altro
                            // A _UID field counts as a file link only when a parent binding
                            // targets its upper-cased name with FPTR as the foreign key entity;
                            // the comparison uses the upper-cased field name, so the binding's
                            // target name must be upper case to match.
                            if (aFieldName.ToUpper().EndsWith("_UID"))
                            {
                                foreach (ParentBinding aParentBinding in theEntityBoundToTheForm.BindingFigures.GetParentBindings())
                                {
                                    if (aParentBinding.TargetFieldName == aFieldName.ToUpper() && aParentBinding.ForeignKeyEntity.Equals(typeof(FPTR)))
                                    {
                                        aIndirectFileConnection = true;
                                        break;
                                    }
                                }
                            }
                            if (aIndirectFileConnection || aFieldName.ToUpper().EndsWith("_FLG"))
                            {
                                // Estraggo il file e il relativo fptr
                                string aFileName = Path.GetFileName(aFieldValue.Split(';')[0]);
                                // An empty file name, for instance from a value that starts with
                                // ';', clears the field and skips the rest of the upload steps.
                                if(aFileName == "")
                                {
                                    theEntityBoundToTheForm.BindingFigures.SetTextualFieldValue(aFieldName, "");
                                    continue;
                                }
                                string aContentType = aFieldValue.Split(';')[1].Remove(0, 5);
                                string aB64 = aFieldValue.Split(';')[2].Remove(0, 7);

                                // Creo l'oggetto File
                                FILE aFILE = (FILE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(FILE), SessionManager.GetAccountId(Session));
                                byte[] aByteFile = System.Convert.FromBase64String(aB64);
                                // The decoded bytes and the file name create the FILE record
                                // first, because the file pointer below needs its id.
                                if (!aFILE.Create(aByteFile, aFileName, DateTime.Now, out aErrorMessage))
                                {
                                    throw new ErrorMessageException(aErrorMessage);
                                }

                                // Creo l'oggetto fptr tra l'oggetto File ed il documento rappresentato dall'entity passata alla routine
                                // L'oggetto FPTR deve però entrare in battuta dopo il salvataggio dell'entity passata alla routine se la stessa non possiede un
                                // ID_RGD in quanto il fptr potrebbe essere acceduto dall'entity dopo essere stata creata e quindi va prima inserita e poi linkata con il FPTR.

                                // Creo il fptr a video
                                FPTR aFPTR = (FPTR)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(FPTR), SessionManager.GetAccountId(Session));
                                aFPTR.IDFILE_UID = aFILE.ID_RGD;

                                // The pointer records the file's id and the form field name it
                                // belongs to, so several file fields of one entity each get their
                                // own pointer.
                                aFPTR.CMPONOME_TXC = aFieldName;

                                // For a saved entity the pointer is linked to it at once; for a
                                // new entity the pointer is created unlinked and kept in
                                // aFilesToCreate, to be linked after Create.
                                if (!theEntityBoundToTheForm.RequireCreate())
                                {
                                    aFPTR.IDENTITY_UID = theEntityBoundToTheForm.ID_RGD;
                                }
                                else
                                {
                                    aFilesToCreate.Add(aFPTR); // Il FPTR lo creerò dopo per linkarlo correttamente all'entity
                                }
                              
                                if (aFPTR.Create(out aErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(aErrorMessage);
                                }
                                // The field stores the pointer's id, and continue skips the
                                // part-number mapping that follows.
                                theEntityBoundToTheForm.BindingFigures.SetFieldValue(aFieldName, aFPTR.ID_RGD);
                                continue;

                            }
                            theEntityBoundToTheForm.BindingFigures.SetTextualFieldValue(aFieldName, aFieldValue);
                            continue;
                       }
                        // Non Campo File..                        
                      
                        if (theEntityBoundToTheForm.BindingFigures.GetPartNumber(aFieldName) != null)
                        {   // Il campo ha un part number assegnato. Se non è il campo identity lo assegno con i valori
                            // impostati dalla form, mentre se è il campo identity non faccio nulla, in quanto l'entity bound verrà creata per assegnare il corretto id
                            if (theEntityBoundToTheForm.BindingFigures.GetPartNumber(aFieldName) != "YN3366JD")
                            {
                                theEntityBoundToTheForm.BindingFigures.SetTextualFieldValue(aFieldName, aFieldValue);
                            }
                        }
                        else
                        {   // Il campo non ha un partnumber assegnato e quindi non fa parte del bindingfigures, di seguito esamino se campo
                            // determinato da una configurazione di aclasse. Se il campo non fa parte del binding dell'entity bound
                            // lo inserisco nella collection dei custom values che la routine onbeforeupdate/onbeforecreate può 
                            // recuperare per gestire al volo la faccenda. La gestione specifica deve ovviamente essere personalizzata.
                            aCustomValues.Add(new KeyValuePair<string, string>(aFieldName, aFieldValue));
                        }
                    }

                }
                // Handlers receive the entity and the warning by reference, so they may replace
                // the entity or set a warning before it is persisted.
                string aWarningMessage = null;
                TELNEREXRaiseOnBeforeSave(ref theEntityBoundToTheForm, aCustomData,aCustomValues,ref aWarningMessage);
                // Salvo ora l'entity e gestisco l'eventuali FPTR creati
                if (!theEntityBoundToTheForm.RequireCreate())
                {
                    if (theEntityBoundToTheForm.Update(out aErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }

                }
                else
                {
                    // The parent id is written after all posted values, so a posted value for the
                    // parent field cannot override the relation; an empty parent field name is
                    // refused because the id would have nowhere to go.
                    if (aParentRecordId != null && aParentRecordId != "")
                    {
                        if(aParentField == "")
                        {
                            throw new Exception("Non è stato specificato il campo per la relazione con l'entità padre");
                        }
                        theEntityBoundToTheForm.BindingFigures.SetFieldValue(aParentField, aParentRecordId);
                    }
                    if (theEntityBoundToTheForm.Create(out aErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // Each deferred pointer gets the id that Create has just assigned and is
                    // updated; any failure stops the loop and produces an error reply.
                    foreach(FPTR aFPTR in aFilesToCreate)
                    {
                        aFPTR.IDENTITY_UID = theEntityBoundToTheForm.ID_RGD;
                        if(aFPTR.Update(out aErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                    }
                    // Raised only for newly created records, after the pointers are linked and
                    // before the after-save event.
                    TELNEREXRaiseOnAfterCreate(theEntityBoundToTheForm,ref aWarningMessage);
                }
                TELNEREXRaiseOnAfterSave(ref theEntityBoundToTheForm, aCustomData, aCustomValues, ref aWarningMessage);

                // The entity's own last warning takes priority over a handler's warning: if a
                // handler set "x" and the entity holds "y", the reply carries "y". All three
                // outcomes are success replies carrying the record id.
                if(theEntityBoundToTheForm.TELNEREX_CORE_LastWarning != null)
                {
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, theEntityBoundToTheForm.TELNEREX_CORE_LastWarning, new object[] { theEntityBoundToTheForm.ID_RGD }), JsonRequestBehavior.DenyGet);
                }
                else
                {
                    if (aWarningMessage != null)
                    {
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, aWarningMessage, new object[] { theEntityBoundToTheForm.ID_RGD }), JsonRequestBehavior.DenyGet);
                    }
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { theEntityBoundToTheForm.ID_RGD }), JsonRequestBehavior.DenyGet);
                }

            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }


        /// <summary>
        /// Returns the summary text of any record given only its id: RECO resolves the id to its
        /// typed entity, which then produces the summary. No form definition or permission hook is
        /// involved.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXGetEntitySummary()
        {
            try
            {
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];

                RECO aRECO = (RECO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(RECO), SessionManager.GetAccountId(Session));
                aRECO.ID_RGD = aRecordId;
                ErrorMessage aErrorMessage = null;
                if (!aRECO.Read(out aErrorMessage))
                {
                    throw new ErrorMessageException(aErrorMessage);
                }
                BoundEntity aBoundEntity = null;
                if (!aRECO.GetBoundEntityInstance(null, out aBoundEntity, out aErrorMessage))
                {
                    throw new ErrorMessageException(aErrorMessage);
                }

                string aRecordSummary = null;
                if (!aBoundEntity.GetSummary(out aRecordSummary,out aErrorMessage))
                {
                    throw new ErrorMessageException(aErrorMessage);
                }

                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { aRecordSummary }), JsonRequestBehavior.DenyGet);

            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }
        /// <summary>
        /// Answers a control's value change. The posted client data is parsed from JSON as an
        /// object array; the control is looked up as a link field, then a combo, then a custom
        /// field, and the first definition found decides, even if it does not manage value changes.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXGetDataForControlValueChange()
        {

            try
            {
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aParentField = Request.Form["BELTEVAN_PARENT_FIELD"];
                string aControlName = Request.Form["BELTEVAN_CONTROL_NAME"];
                string aControlValue = Request.Form["BELTEVAN_CONTROL_VALUE"];
                string aCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                object[] aClientData = (object[])(new System.Web.Script.Serialization.JavaScriptSerializer()).Deserialize(Request.Form["BELTEVAN_CLIENT_DATA"], typeof(object[]));

                FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                // The definition may be null here, in which case GetContextBoundEntity resolves
                // the entity from the record id through RECO.
                BoundEntity aEntityBoundToTheForm = GetContextBoundEntity(aFormDefinition, aRecordId, aParentRecordId, aParentField);

                ErrorMessage aErrorMessage = null;
                serverFieldData aServerFieldData = null;


                // Verifico l'azione legata al campo di linkfield o se si tratta di una combo di valori o se si tratta di un campo custom
                LinkFieldDefinition aLinkFieldDefinition = GetLinkFieldDefinition(aControlName, aCustomData, aParentRecordId, aRecordId);
                if (aLinkFieldDefinition != null)
                {
                    // The handler runs only when the definition manages value changes; otherwise
                    // aServerFieldData stays null and the warning reply below is sent.
                    if (aLinkFieldDefinition.TELNEREXAfterValueChangeIsManaged() && !aLinkFieldDefinition.RaiseTELNEREXAfterValueChange(aEntityBoundToTheForm, aParentRecordId,aCustomData, aControlValue, aClientData, out aServerFieldData, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                }
                else
                {   // Not Linkfield
                    ComboFieldDefinition aComboFieldDefinition = GetComboFieldDefinition(aControlName, aParentRecordId, aRecordId);
                    if (aComboFieldDefinition != null)
                    {
                        // Combo handlers receive null custom data, while link and custom field
                        // handlers receive the posted custom data.
                        if (aComboFieldDefinition.TELNEREXAfterValueChangeIsManaged() && !aComboFieldDefinition.RaiseTELNEREXAfterValueChange(aEntityBoundToTheForm,aParentRecordId,null, aControlValue, aClientData, out aServerFieldData, out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                    }
                    else
                    {   // Not Internal Control
                        CustomFieldDefinition aCustomFieldDefinition = GetCustomFieldDefinition(aControlName,aCustomData, aParentRecordId, aRecordId);
                        if (aCustomFieldDefinition != null)
                        {
                            if (aCustomFieldDefinition.TELNEREXAfterValueChangeIsManaged() && !aCustomFieldDefinition.RaiseTELNEREXAfterValueChange(aEntityBoundToTheForm, aParentRecordId, aCustomData, aControlValue, aClientData, out aServerFieldData, out aErrorMessage))
                            {
                                throw new ErrorMessageException(aErrorMessage);
                            }
                        }
                    }
                }

                // The returned data is tagged with the control name before being sent; a null
                // result gives a warning-level reply naming the control that has no server
                // handler.
                if (aServerFieldData != null)
                {
                    aServerFieldData.fieldName = aControlName;
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", aServerFieldData), JsonRequestBehavior.DenyGet);
                }
                else
                {
                    return Json(new ajaxResult(ajaxResult.resultLevels.warning, "Funzione per il recupero dei dati dal server non implementata per il campo " +aControlName, null), JsonRequestBehavior.DenyGet);
                }
            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }

        /// <summary>
        /// Prepares the browse dialog of a link field: looks up the definition, adds any extra
        /// query parameters supplied by the definition's hook, and returns the dialog's columns,
        /// its button and paging options, and a title made from "Selezione " plus the posted label.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXPrepareLinkFieldListDialog()
        {
            try
            {

                string aLinkFieldName = Request.Form["BELTEVAN_CONTROL_NAME"];
                string aLinkFieldLabel = Request.Form["BELTEVAN_CONTROL_LABEL"];
                string aParentFormFieldName = Request.Form["BELTEVAN_LINKFIELD_NAME"];
                string aLinkFieldOwnerEntityId = Request.Form["BELTEVAN_LINKFIELD_ENTITY_ID"];
                string aParentFormEntityId = Request.Form["BELTEVAN_LINKFIELD_OWNER_ENTITY_ID"];
                string aCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                object[] aParentKeys = (object[])(new System.Web.Script.Serialization.JavaScriptSerializer()).DeserializeObject(Request.Form["BELTEVAN_PARENT_KEYS"]);

                LinkFieldDefinition aLinkFieldDefinition = GetLinkFieldDefinition(aLinkFieldName, aCustomData, aParentFormEntityId, aLinkFieldOwnerEntityId);

                if (aLinkFieldDefinition != null)
                {
                    // Se c'è la routine che recupera i dati della query estraggo pure i parametri
                    if (aLinkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction != null)
                    {
                        ErrorMessage aErrorMessage = null;
                        List<System.Data.SqlClient.SqlParameter> aOffsetWhereClauseSqlParameters = null;
                        // The hook returns SQL parameters for the list query based on the parent
                        // and owner entity ids; a failing hook aborts the dialog.
                        if (!aLinkFieldDefinition.TELNEREXOnRetrieveParametersBeforeBrowseFunction(aParentFormEntityId, aLinkFieldOwnerEntityId, out aOffsetWhereClauseSqlParameters, out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                        if (aOffsetWhereClauseSqlParameters != null && aOffsetWhereClauseSqlParameters.Count > 0)
                        {
                            // The parameter list is created only on first need; parameters are
                            // then added to the list held by the definition itself.
                            if (aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters == null)
                            {
                                aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                            }
                            foreach (System.Data.SqlClient.SqlParameter aSqlParameter in aOffsetWhereClauseSqlParameters)
                            {
                                // SortedList.Add throws ArgumentException when the key already
                                // exists, so every parameter name must be distinct from those
                                // already in the list.
                                aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add(aSqlParameter.ParameterName, aSqlParameter.Value);
                            }
                        }
                    }


                    // Column layout comes from the datalist definition combined with the posted
                    // parent keys.
                    List<dataTablesColumn> aDataTablesColumns = GetDataTablesColumns(aLinkFieldDefinition.TELNEREXDatalistDefinition, aParentKeys);

                    dataListOptions aDatalistOptions = new dataListOptions();
                    aDatalistOptions.showAddButton = aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowAddButton;
                    aDatalistOptions.showDeleteButton = aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowDeleteButton;
                    aDatalistOptions.showEditButton = aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowEditButton;
                    aDatalistOptions.showRefreshButton = aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXShowRefreshButton;
                    aDatalistOptions.selectOnlyOneRecord = aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXSelectOnlyOneRecord;
                    aDatalistOptions.pageLength = aLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXPageLength;

                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { aDataTablesColumns, aDatalistOptions, "Selezione " + aLinkFieldLabel }), JsonRequestBehavior.DenyGet);
                }
                else
                {
                    throw new Exception("Definizione non trovata per il linkfield di '" + aLinkFieldName + "'");
                }

            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }

        /// <summary>
        /// Runs a form button's click handler on the current entity. Controllers deriving from
        /// ControllerCustomFormBase skip the form definition, so their entity is resolved from the
        /// record id through RECO; other controllers need a definition.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXButtonClick()
        {
            try
            {

                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string aButtonName = "";

                ErrorMessage aErrorMessage = null;
                FormDefinition aFormDefinition = null;

                if (!(this is ControllerCustomFormBase))
                {
                    aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                    if (aFormDefinition == null)
                    {
                        throw new Exception("Definizione non trovata per la Form");
                    }
                }
                aButtonName = Request.Form["BELTEVAN_BUTTON_NAME"];



                // No parent field name is passed, because clicking a button does not create the
                // parent relation.
                BoundEntity aEntityBoundToTheForm = GetContextBoundEntity(aFormDefinition, aRecordId, aParentRecordId,null);
                // A null entity means the record disappeared meanwhile; the same neutral [0, null,
                // null] payload as PrepareForm is returned instead of an error.
                if(aEntityBoundToTheForm == null)
                {   // Il record è stato cancellato a scrivania durante l'operazione
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { 0, null, null }), JsonRequestBehavior.DenyGet);
                }

                ButtonDefinition aButtonDefinition = GetButtonDefinition(aButtonName, aParentRecordId, aRecordId, aCustomData);
                if (aButtonDefinition == null)
                {
                    throw new Exception("Definizione non trovata per il bottone " + aButtonName);
                }
                else
                {
                    buttonResult aButtonResult = null;

                    // A button without a click handler still succeeds, returning a null button
                    // result; a handler that returns false aborts with its error message.
                    if (aButtonDefinition.TELNEREXOnClickFunction != null && !aButtonDefinition.TELNEREXOnClickFunction(aEntityBoundToTheForm, out aButtonResult, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { aButtonResult }), JsonRequestBehavior.DenyGet);
                }
            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }

        /// <summary>
        /// Describes one workflow transition of the record toward the posted status id, mapped the
        /// same way as the transitions in PrepareForm. When GetTransitionInfo yields nothing the
        /// reply is an error-level "Transizione non percorribile" message rather than an exception.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXGetTransitionInfo()
        {

            try
            {
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aStatusId = Request.Form["BELTEVAN_STATUS_ID"];

                FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                
                if (aFormDefinition != null)
                {
                    ErrorMessage aErrorMessage = null;

                    // The entity is built with the form's entity type and read directly by id,
                    // without GetContextBoundEntity, so there is no existence check and a missing
                    // record surfaces as a read error.
                    BoundEntity aBoundEntity = Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),aFormDefinition.TELNEREXEntityType, SessionManager.GetAccountId(Session));
                    
                    aBoundEntity.ID_RGD = aRecordId;
                    if (!aBoundEntity.Read(out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    BoundEntity.StatusInfo.TransitionInfo aTransitionInfo = null;
                    if (!aBoundEntity.GetTransitionInfo(aStatusId, out aTransitionInfo, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    if (aTransitionInfo != null)
                    {
                        workflowTransition aWorkflowTransition = new workflowTransition();
                        aWorkflowTransition.targetStatusId = aTransitionInfo.TargetStatusId;
                        aWorkflowTransition.transitionName = aTransitionInfo.TransitionName;
                        aWorkflowTransition.transitionDescription = aTransitionInfo.TransitionDescription;
                        aWorkflowTransition.transitionNoteRequired = aTransitionInfo.TransitionNoteRequired;
                        aWorkflowTransition.transitionAlert = aTransitionInfo.TransitionAlert;
                        aWorkflowTransition.transitionFeedbackId = aTransitionInfo.TransitionFeedbackId;
                        aWorkflowTransition.targetStatusName = aTransitionInfo.TargetStatusName;
                        aWorkflowTransition.targetStatusColor = ResourceManager.GetWorkflowStatusColorClass(aTransitionInfo.TargetStatusColor);
                        aWorkflowTransition.targetStatusDescription = aTransitionInfo.TargetStatusDescription;
                        aWorkflowTransition.targetStatusIcon = ResourceManager.GetWorkflowStatusIconClass(aTransitionInfo.TargetStatusIcon);
                        aWorkflowTransition.targetStatusCode = aTransitionInfo.TargetStatusCode;
                        aWorkflowTransition.targetStatusIsTerminal = aTransitionInfo.TargetStatusIsTerminal;

                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { aWorkflowTransition }), JsonRequestBehavior.DenyGet);
                    }
                    else
                    {
                        return Json(new ajaxResult(ajaxResult.resultLevels.error, "Transizione non percorribile", null), JsonRequestBehavior.DenyGet);
                    }
                }
                else
                {
                    throw new Exception("Definizione non trovata per la Form");
                }
            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }


        /// <summary>
        /// Returns the history of the record's workflow as a thread of steps, each with status
        /// name, color and icon classes, alert, formatted date, note and user; a record without a
        /// thread gets an error-level "Workflow non avviato" reply.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXGetThreadInfo()
        {

            try
            {
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];

                FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                
                if (aFormDefinition != null)
                {
                    ErrorMessage aErrorMessage = null;

                    BoundEntity aBoundEntity = Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),aFormDefinition.TELNEREXEntityType, SessionManager.GetAccountId(Session));
                    
                    aBoundEntity.ID_RGD = aRecordId;
                    if (!aBoundEntity.Read(out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    BoundEntity.ThreadInfo aThreadInfo = null;
                    if (!aBoundEntity.GetThreadInfo(out aThreadInfo, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    if (aThreadInfo != null)
                    {
                        thread aThreadToReturn = new thread();
                        aThreadToReturn.name = aThreadInfo.Name;
                        aThreadToReturn.steps = new List<threadStep>();
                        foreach (BoundEntity.ThreadInfo.StepInfo aStepInfo in aThreadInfo.StepsInfo)
                        {
                            threadStep aThreadStep = new threadStep();
                            aThreadStep.statusName = aStepInfo.StatusName;
                            aThreadStep.statusColor = ResourceManager.GetWorkflowStatusColorClass(aStepInfo.StatusColor);
                            aThreadStep.statusIcon = ResourceManager.GetWorkflowStatusIconClass(aStepInfo.StatusIcon);
                            aThreadStep.stepAlert = aStepInfo.StepAlert;
                            // Step dates use the same day/month/year and 24-hour time text format
                            // as the status date in PrepareForm.
                            aThreadStep.stepDate = aStepInfo.StepDate.ToString("dd/MM/yyyy HH:mm");
                            aThreadStep.stepNote = aStepInfo.StepNote;
                            aThreadStep.userFullName = aStepInfo.UserFullName;

                            aThreadToReturn.steps.Add(aThreadStep);
                        }
                        return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] {aThreadToReturn}), JsonRequestBehavior.DenyGet);
                    }
                    else
                    {
                        return Json(new ajaxResult(ajaxResult.resultLevels.error, "Workflow non avviato", null), JsonRequestBehavior.DenyGet);
                    }
                }
                else
                {
                    throw new Exception("Definizione non trovata per la Form");
                }
            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }



        /// <summary>
        /// Moves the record to the posted target status with the posted note and alert. The form
        /// definition acts only as a gate; the record itself is read through RECO and
        /// PerformWorkflow carries out the move.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXCreateTransition()
        {

            try
            {
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aTargetStatusId = Request.Form["BELTEVAN_STATUS_ID"];
                string aWorkflowNote = Request.Form["BELTEVAN_WORKFLOW_NOTE"];

                string aWorkflowAlert = Request.Form["BELTEVAN_WORKFLOW_ALERT"];

                FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);

                ErrorMessage aErrorMessage = null;

                if (aFormDefinition != null)
                {
                    RECO aRECO = (RECO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),typeof(RECO), SessionManager.GetAccountId(Session));
                    aRECO.ID_RGD = aRecordId;
                    if (!aRECO.Read(out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }

                    // PerformWorkflow receives null as its fourth argument; its failure message
                    // reaches the client through the shared exception handler.
                    if (!aRECO.PerformWorkflow(aTargetStatusId, aWorkflowNote, aWorkflowAlert, null,out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }

                    // Success carries no data, so the client has to request status information
                    // again if it needs it.
                    return Json(new ajaxResult(ajaxResult.resultLevels.success, "", null), JsonRequestBehavior.DenyGet);                    
                }
                else
                {
                    throw new Exception("Definizione non trovata per la Form");
                }
            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }

        /// <summary>
        /// Returns a combo's items and default value on request, using the posted parent control
        /// values. Only combos with a retrieval function produce items here; for any other combo,
        /// or when no definition exists, the reply holds an empty list and a null default.
        /// </summary>
        [HttpPost]
        public ActionResult TELNEREXGetComboItems()
        {
            try
            {
                string aCustomData = Request.Form["BELTEVAN_CUSTOM_DATA"];
                string aRecordId = Request.Form["BELTEVAN_RECORD_ID"];
                string aParentRecordId = Request.Form["BELTEVAN_PARENT_RECORD_ID"];
                string aParentField = Request.Form["BELTEVAN_PARENT_FIELD"];
                string aFieldName = Request.Form["BELTEVAN_CONTROL_NAME"];
                object[] aParentFields = (object[])(new System.Web.Script.Serialization.JavaScriptSerializer()).DeserializeObject(Request.Form["BELTEVAN_PARENT_KEYS"]);

                ErrorMessage aErrorMessage = null;

                ComboFieldDefinition aComboFieldDefinition = null;

                if (this is ControllerCustomFormBase)
                {
                    // Custom-form controllers resolve combos by field name and custom data through
                    // their own lookup instead of by record ids.
                    aComboFieldDefinition = ((ControllerCustomFormBase)this).GetComboFieldDefinition(aFieldName, aCustomData);
                }
                else
                {
                    aComboFieldDefinition = GetComboFieldDefinition(aFieldName, aParentRecordId, aRecordId);
                }
                List<KeyValuePair<object, string>> aFieldValues = new List<KeyValuePair<object, string>>();
                object aDefaultValue = null;
                if (aComboFieldDefinition != null)
                {

                    if (aComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction != null)
                    {
                        FormDefinition aFormDefinition = TELNEREXOnRetrieveFormDefinition(aParentRecordId, aRecordId);
                        BoundEntity aEntityBoundToTheForm = GetContextBoundEntity(aFormDefinition, aRecordId, aParentRecordId, aParentField);
                        
                        SortedList aParentFormFields = null;
                        // Parent keys arrive as a JSON array of [name, value] pairs; empty values
                        // become null, and a repeated name makes SortedList.Add throw, which ends
                        // in an error reply.
                        if (aParentFields != null && aParentFields.Length > 0)
                        {
                            aParentFormFields = new SortedList();
                            foreach (object[] aParentKey in aParentFields)
                            {
                                object aParentFieldName = aParentKey[0].ToString();
                                object aParentFieldValue = aParentKey[1];
                                aParentFormFields.Add(aParentFieldName, aParentFieldValue == null || aParentFieldValue.ToString() == "" ? null : aParentFieldValue.ToString());
                            }
                        }
                        List<KeyValuePair<object, string>> aTmpFieldValues = null;
                        object aTmpDefaultValue = null;
                        // The retrieval function receives null custom data here, whereas during
                        // form preparation it receives the posted custom data.
                        if (!aComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction(aEntityBoundToTheForm, null, aParentFormFields, out aTmpFieldValues, out aTmpDefaultValue, out aErrorMessage))
                        {
                            throw new ErrorMessageException(aErrorMessage);
                        }
                        foreach(KeyValuePair<object,string>aKeyValuePair in aTmpFieldValues)
                        {
                            // String keys and a string default are upper-cased and null keys
                            // become "", the same normalisation as during form preparation: key
                            // "ab" becomes "AB", key 5 stays 5.
                            aFieldValues.Add(new KeyValuePair<object, string>(aKeyValuePair.Key is string ? aKeyValuePair.Key.ToString().ToUpper() : (aKeyValuePair.Key ?? ""), aKeyValuePair.Value));
                        }
                        aDefaultValue = aTmpDefaultValue is string ? aTmpDefaultValue.ToString().ToUpper() : aTmpDefaultValue;
                    }

                }
                
                return Json(new ajaxResult(ajaxResult.resultLevels.success, "", new object[] { aFieldValues, aDefaultValue }), JsonRequestBehavior.DenyGet);

            }
            catch (Exception aException)
            {
                return TELNEREXUtilityGetExceptionResult(aException);
            }
        }

        /// <summary>
        /// Restituisce, se presente, la definizione della form ad uso interno alla Form module.
        /// </summary>
        protected virtual FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            // The default null makes the actions that require a definition throw "definition not
            // found", and sends the value-change and combo actions down GetContextBoundEntity's
            // RECO path.
            return null;
        }

        protected CustomFieldDefinition GetCustomFieldDefinition(string theFieldName,string theCustomData,string theOwnerEntityId, string theEntityId)
        {
            // Forwards to the overridable hook, so callers use one name whatever the subclass
            // does.
            return TELNEREXOnRetrieveCustomFieldDefinition(theFieldName,theCustomData, theOwnerEntityId, theEntityId);
        }

        protected virtual CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(string theFieldName,string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            // Null by default, meaning no control is treated as a custom field in the value-change
            // action.
            return null;
        }

        protected virtual List<CustomFieldDefinition>TELNEREXOnRetrieveCustomFields(string theCustomData,string theOwnerEntityId,string theEntityId)
        {
            // Null by default.
            return null;
        }

        /// <summary>
        /// Overrides the base lookup, so any base-class code that asks for a link field also gets
        /// this controller's hook result.
        /// </summary>
        protected override LinkFieldDefinition GetLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            return TELNEREXOnRetrieveLinkFieldDefinition(theFieldName,theCustomData, theOwnerEntityId, theEntityId);
        }

        protected virtual LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName,string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            // Null by default, meaning no field is treated as a link field.
            return null;
        }

        protected ComboFieldDefinition GetComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            // Forwards to the overridable hook; used both while preparing the form and when
            // answering value changes and item requests.
            return TELNEREXOnRetrieveComboFieldDefinition(theFieldName, theOwnerEntityId, theEntityId);
        }

        protected virtual ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            // Null by default, meaning no field becomes a combo.
            return null;
        }

        protected ButtonDefinition GetButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId,string theCustomData)
        {
            // Forwards to the hook; PrepareForm and ButtonClick both pass custom data so a button
            // can depend on it.
            return TELNEREXOnRetrieveButtonDefinition(theButtonName, theOwnerEntityId, theEntityId,theCustomData);
        }

        protected virtual ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId,string theCustomData)
        {
            // Null by default; ButtonClick then reports that the button has no definition.
            return null;
        }

        protected AlertDefinition GetAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
        {
            // Forwards to the overridable alert hook.
            return TELNEREXOnRetrieveAlertDefinition(theAlertName, theOwnerEntityId, theEntityId);
        }

        protected virtual AlertDefinition TELNEREXOnRetrieveAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
        {
            // Null by default.
            return null;
        }



        protected delegate void TELNEREXOnBeforeSaveHandler(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarningMessage);
        /// <summary>
        /// Subscribers receive the entity by reference, so a handler may replace it and the save
        /// continues with the replacement; the warning is also by reference, so handlers may set or
        /// overwrite it.
        /// </summary>
        protected event TELNEREXOnBeforeSaveHandler TELNEREXOnBeforeSave;

        protected delegate void TELNEREXOnAfterSaveHandler(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarningMessage);
        /// <summary>
        /// Raised after Update or Create has succeeded, with the same arguments as the before-save
        /// event.
        /// </summary>
        protected event TELNEREXOnAfterSaveHandler TELNEREXOnAfterSave;

        protected delegate void TELNEREXOnAfterCreateHandler(BoundEntity theBoundEntity, ref string theWarningMessage);
        /// <summary>
        /// Receives the entity by value, so handlers may change its state but cannot replace the
        /// instance the save continues with.
        /// </summary>
        protected event TELNEREXOnAfterCreateHandler TELNEREXOnAfterCreate;


        /// <summary>
        /// Genera un evento verso le implementazione programmate nelle estensioni.
        /// Utilizzato per gestire il salvataggio di dati aggiuntivi sia su entity collegate all'entity principale 
        /// che valori custom per update di chiavi esterene non inserite come entity bound risultati di attributi quali multivaluesd e simili.
        /// </summary>
        private void TELNEREXRaiseOnBeforeSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues,ref string theWarningMessage)
        {
            // With no subscribers nothing runs; with several, each runs in subscription order and
            // sees any entity or warning that an earlier handler assigned through the shared
            // reference parameters.
            if (TELNEREXOnBeforeSave != null)
            {
                TELNEREXOnBeforeSave(ref theBoundEntity, theCustomData, theCustomValues, ref theWarningMessage);
            }
        }

        private void TELNEREXRaiseOnAfterSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarningMessage)
        {
            // Same null guard and reference behaviour as the before-save event.
            if (TELNEREXOnAfterSave != null)
            {
                TELNEREXOnAfterSave(ref theBoundEntity, theCustomData, theCustomValues, ref theWarningMessage);
            }
        }

        private void TELNEREXRaiseOnAfterCreate(BoundEntity theBoundEntity, ref string theWarningMessage)
        {
            // Same null guard; only the warning is shared by reference between subscribers.
            if (TELNEREXOnAfterCreate != null)
            {
                TELNEREXOnAfterCreate(theBoundEntity, ref theWarningMessage);
            }
        }


        /// <summary>
        /// Verifica se l'utente ha accesso alla pagina corrente in modalità READ.
        /// Soprescrivibile per specializzare lo specifico stato
        /// </summary>
        /// <returns>True se l'utente ha accesso alla pagina corrente</returns>
        protected virtual bool TELNEREXOnValidateForRead()
        {
            // Default allows reading; PrepareForm refuses to open an existing record when an
            // override returns false.
            return true;
        }

        /// <summary>
        /// Verifica se l'utente ha accesso alla pagina corrente in modalità CREATE -> INSERT
        /// Soprescrivibile per specializzare lo specifico stato
        /// </summary>
        /// <returns>True se l'utente ha accesso alla pagina corrente</returns>
        protected virtual bool TELNEREXOnValidateForCreate()
        {
            // Default allows creation; both PrepareForm and SaveForm refuse new records when an
            // override returns false.
            return true;
        }

        /// <summary>
        /// Verifica se l'utente ha accesso alla pagina corrente in modalità UPDATE
        /// Soprescrivibile per specializzare lo specifico stato
        /// </summary>
        /// <returns>True se l'utente ha accesso alla pagina corrente</returns>
        protected virtual bool TELNEREXOnValidateForUpdate()
        {
            // Default allows updating; with false, PrepareForm shows a read-only form and SaveForm
            // refuses to save an existing record.
            return true;
        }
        /// <summary>
        /// Fills one combo formField: its items and default, parent controls, value-change flag
        /// with the initial server data, and visibility. Items come from the definition's retrieval
        /// function or, failing that, from a query on a configured entity type. Errors are returned
        /// as false with an ErrorMessage instead of thrown, so callers decide how to report them.
        /// </summary>
        private bool ApplyComboFieldPropertiesOnFormField(BoundEntity theBoundEntity, 
                                                          string theCustomData, 
                                                          string theParentRecordId, 
                                                          ComboFieldDefinition theComboFieldDefinition,
                                                          List<formField> theFormFields, 
                                                          ref formField theFormField,
                                                          ref List<serverFieldData> theServerFieldsData, 
                                                          out ErrorMessage theErrorMessage)
        {
            try
            {

                if (theComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction != null)
                {
                    // Recupero i campi del parent su cui devono scattare gli eventi e li formatto automaticamente in una sorted list
                    // annesso tutti i valori nella caratteristiche dei binding fields
                    SortedList aParentFormFields = null;
                    // Parent values come from the entity when the control is one of its fields,
                    // otherwise from any field already in the list with that name; empty values
                    // become null. A parent found nowhere is left out of the list, and a name
                    // matched by two list fields makes SortedList.Add throw, ending in false.
                    if (theComboFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                    {
                        aParentFormFields = new SortedList();
                        foreach (string aHtmlFieldName in theComboFieldDefinition.TELNEREXParentHtmlControls)
                        {
                            if (theBoundEntity != null && theBoundEntity.BindingFigures.ContainsFieldDefinition(aHtmlFieldName))
                            {
                                string aValue = theBoundEntity.BindingFigures.GetTextFromFieldValue(aHtmlFieldName);
                                aParentFormFields.Add(aHtmlFieldName, (aValue == "" || aValue == null ? null : aValue));
                            }
                            else
                            {
                                // Recupero il campo dalla collection dei campi non presenti nell'entity
                                foreach (formField aFormField in theFormFields)
                                {
                                    if (aFormField.boundFieldName == aHtmlFieldName)
                                    {
                                        string aValue = aFormField.value;
                                        aParentFormFields.Add(aHtmlFieldName, (aValue == "" || aValue == null ? null : aValue));
                                    }
                                }
                            }
                        }
                    }

                   
                    List<KeyValuePair<object, string>> aTmpFieldValues = null;
                    object aTmpDefaultValue = null;
                    // Unlike GetComboItems, this call passes the posted custom data to the
                    // retrieval function.
                    if (!theComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction(theBoundEntity,theCustomData, aParentFormFields, out aTmpFieldValues, out aTmpDefaultValue, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theFormField.values = new List<KeyValuePair<object, string>>();
                    foreach (KeyValuePair<object, string> aKeyValuePair in aTmpFieldValues)
                    {
                        // String keys are upper-cased and null keys become "", so values compare
                        // equal to the upper-cased record ids the client uses.
                        theFormField.values.Add(new KeyValuePair<object, string>(aKeyValuePair.Key is string ? aKeyValuePair.Key.ToString().ToUpper() : (aKeyValuePair.Key ?? ""), aKeyValuePair.Value));
                    }
                    theFormField.defaultValue = aTmpDefaultValue is string ? aTmpDefaultValue.ToString().ToUpper() : aTmpDefaultValue;
                    // For an entity field, the default is written into a new entity whose field is
                    // still empty, so the display value read later shows it; saved records keep
                    // their value. For a field outside the entity, the default fills the form
                    // value only when that is empty.
                    if (theBoundEntity != null && theBoundEntity.BindingFigures.ContainsFieldDefinition(theFormField.boundFieldName))
                    {   // E' un campo dell'entity bound
                        if (theBoundEntity.RequireCreate() && theBoundEntity.BindingFigures.GetTextFromFieldValue(theFormField.boundFieldName) == "" && theFormField.defaultValue != null && theFormField.defaultValue.ToString() != "")
                        {   // Nella combo è definito un valore di default
                            theBoundEntity.BindingFigures.SetTextualFieldValue(theFormField.boundFieldName, theFormField.defaultValue.ToString());
                        }
                    }
                    else
                    {   // Non è un campo dell'entity bound ed allina semplicemente il suo valore di default.
                        if ((theFormField.value == "" || theFormField.value == null) && (theFormField.defaultValue != null && theFormField.defaultValue.ToString() != ""))
                        {
                            theFormField.value = theFormField.defaultValue.ToString();

                        }
                    }
                }
                else
                {
                    // Il valore della combo non è generabile con Eventi Server delle Form, allora verifico se è
                    // configurato per vedere se può essere automaticamente generato caricando i valori dall'entity di riferimento
                    if (theComboFieldDefinition.TELNEREXBoundEntityType != null )
                    {
                        // Query-based items: the configured entity type is read with an optional
                        // parent reference and filter, and each record becomes an item whose text
                        // is the display field.
                        BoundEntity aBoundEntity = Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),theComboFieldDefinition.TELNEREXBoundEntityType, SessionManager.GetAccountId(Session));
                        List<BoundEntity> aBoundEntities = null;

                        // Ordinamento sulla base della configurazione prevista
                        string aOrderField = "";
                        // ByText orders by the display field, ByValue by the identity column,
                        // Descending by the display field in reverse; any other order type passes
                        // an empty order clause.
                        if (theComboFieldDefinition.TELNEREXBoundEntityOrderType == Web.Platform.UI.Definitions.ComboFieldDefinition.OrderTypes.ByText)
                        {
                            aOrderField = theComboFieldDefinition.TELNEREXBoundEntityDisplayFieldName;
                        }
                        else
                        {
                            if (theComboFieldDefinition.TELNEREXBoundEntityOrderType == Web.Platform.UI.Definitions.ComboFieldDefinition.OrderTypes.ByValue)
                            {
                                aOrderField = "ID_______RGD";
                            }
                            else if (theComboFieldDefinition.TELNEREXBoundEntityOrderType == Web.Platform.UI.Definitions.ComboFieldDefinition.OrderTypes.Descending)
                            {
                                aOrderField = theComboFieldDefinition.TELNEREXBoundEntityDisplayFieldName + " DESC";
                            }
                        }

                        // Parent dell'entity (se prevista nella definizione..)
                        BoundEntity.ParentReference aParentReference = theComboFieldDefinition.TELNEREXBoundEntityParentReference == null ? 
                                                                        new BoundEntity.ParentReference(null, "") : 
                                                                        theComboFieldDefinition.TELNEREXBoundEntityParentReference;

                        // Lettura dei dati dall'entity
                        theErrorMessage = null;
                        if (aBoundEntity.Read(aParentReference, theComboFieldDefinition.TELNEREXBoundEntityFilterCondition, aOrderField, out aBoundEntities, out theErrorMessage))
                        {
                            List<KeyValuePair<object, string>> aTmpFieldValues = new List<KeyValuePair<object, string>>();
                            foreach (BoundEntity aFoundBoundEntity in aBoundEntities)
                            {
                                // Compongo la descrizione
                                object aDescriptionObject = aFoundBoundEntity.BindingFigures.GetTextFromFieldValue(theComboFieldDefinition.TELNEREXBoundEntityDisplayFieldName);
                                string aDescription = aDescriptionObject == null ? "" : aDescriptionObject.ToString();                                
                                // The item value is either the display text itself or the record's
                                // upper-cased id, depending on the definition.
                                string aValue = theComboFieldDefinition.TELNEREXBoundEntityUseDisplayFieldAsValue ? aDescription : aFoundBoundEntity.ID_RGD.ToUpper();
                                aTmpFieldValues.Add(new KeyValuePair<object, string>(aValue,aDescription));                                
                                
                            }
                            theFormField.values = aTmpFieldValues;
                        }
                    }
                }


                // parentFields is set only when parent controls exist, whichever item source was
                // used.
                if(theComboFieldDefinition.TELNEREXParentHtmlControls.Count > 0)
                {
                    theFormField.parentFields = theComboFieldDefinition.TELNEREXParentHtmlControls;
                }

                // The initial value passed to the change handler is the entity's current text, or
                // the combo default when that is empty; without an entity an empty string is
                // passed. The result is tagged with the field name and added to the shared server
                // data list.
                if(theComboFieldDefinition.TELNEREXAfterValueChangeIsManaged())
                {   // Il campo deve avere comunque l'azione Change definita in quanto viene utilizzato per allineare la combo dei linkfield quando 
                    // il campo varia a causa di operazioni automatiche in corso in background
                    theFormField.serverEvents += "c";

                    serverFieldData aServerFieldData = null;    // I dati custom ritornati dalla routine di evento lato server registrato
                    // Imposto il campo prima di aver impostato la definizione completa del campo stesso 
                    // per permettere alla routine di applicare eventuali modifiche applicate 
                    // prima dell'esecuzione della routine anche al client.
                    string aFieldValue = "";
                    if(theBoundEntity != null)
                    {
                        aFieldValue = theBoundEntity.BindingFigures.GetTextFromFieldValue(theFormField.boundFieldName);
                        if(aFieldValue == "" || aFieldValue == null)
                        {
                            if (theFormField.defaultValue != null)
                            {
                                aFieldValue = theFormField.defaultValue.ToString();
                            }

                        }
                    }
                    if (!theComboFieldDefinition.RaiseTELNEREXAfterValueChange(theBoundEntity, theParentRecordId, null, aFieldValue, null, out aServerFieldData, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    aServerFieldData.fieldName = theFormField.boundFieldName;
                    theServerFieldsData.Add(aServerFieldData);
                }

                // Visibility is copied last, after any earlier default, so the definition always
                // decides it.
                theFormField.visible = theComboFieldDefinition.Visible;

                // The error message is reset because the retrieval function or Read may have
                // assigned one; a true return always comes with a null message.
                theErrorMessage = null;
                return true;
            }
            catch (Exception aException)
            {
                // Any exception, including those thrown above for failed callbacks, is wrapped
                // into an ErrorMessage; callers rethrow it as an ErrorMessageException.
                theErrorMessage = new ErrorMessage(aException);
                return false;
            }
        
        }
    }
}
