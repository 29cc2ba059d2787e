/*
 * Configures the portal form for a support ticket (TICK) and the server-side callbacks the form
 * framework invokes while it renders and saves it. The constructor hooks a before-save handler: on
 * a new ticket it fills in the client and requesting account from the session, then requires the
 * activity type and message. The form definition registers callbacks that prefill or lock fields,
 * compute the title and requester, and show or hide four action buttons by native status code.
 * Other overrides describe the events and attachments data lists, the button actions and a
 * three-level cascade of combo fields. Two buttons change status, and two open other forms with
 * the ticket and account ids.
 */
using System;
using System.Data;
using System.Web;
using System.Security;
using System.Web.Mvc;
using System.Collections.Generic;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Web;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI;
using Beltevan.SDK.Web.Platform.UI.Definitions;

using Beltevan.SRV.Core;


namespace Beltevan.WEB.CRM.Controllers
{
    public class CRM_TICKController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerFormBase
    {
        /// <summary>
        /// Subscribes the save validation once per controller instance, so every save of a form
        /// served by this controller goes through CRM_TICKController_TELNEREXOnBeforeSave first.
        /// </summary>
        public CRM_TICKController()
        {
            this.TELNEREXOnBeforeSave += new TELNEREXOnBeforeSaveHandler(CRM_TICKController_TELNEREXOnBeforeSave);
        }
        
        /// <summary>
        /// Runs only when the entity still needs to be created; saves of existing tickets pass
        /// through untouched. It resolves the client id for the session company through a CUST
        /// entity opened on the request's endpoint and session account. It stamps that id and the
        /// session account onto the ticket, then checks the two required fields. Any failure throws
        /// ErrorMessageException, which aborts the save; theWarning is never set here.
        /// </summary>
        private void CRM_TICKController_TELNEREXOnBeforeSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarning)
        {
            if (theBoundEntity.RequireCreate())
            {
                TICK loTIK = (TICK)theBoundEntity;
                
                ErrorMessage loErrorMessage = null;
                CUST loClientManager = (CUST)Endpoints.GetBoundEntity(
                    HostHeaderManager.GetEndPointName(this.Request),
                    typeof(CUST),
                    SessionManager.GetAccountId(this.Session)
                    );
                string lsIdClient = null;
                // lsIdClient can come back null on success, and it is then written to IDCLIENT_UID
                // as null without any further check.
                if (!loClientManager.GetIdClienteByContatto(SessionManager.GetCompanyId(this.Session), out lsIdClient, out loErrorMessage)) throw new ErrorMessageException(loErrorMessage);
                loTIK.IDCLIENT_UID = lsIdClient;
                loTIK.IDACCCMS_UID = SessionManager.GetAccountId(this.Session);

                // The required-field checks come after the client and account ids are assigned, so
                // a rejected ticket already carries those values in memory when the exception is
                // thrown.
                if (loTIK.IDCOSVAR_UID == null) throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Tipo attività\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                if (loTIK.TESTO_TXC == null) throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Messaggio\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
            }
        }

        /// <summary>
        /// Returns the default view for the action; all form behaviour comes from the definition
        /// and callback overrides below.
        /// </summary>
        public ActionResult CRM_TICK()
            
        {
            return View();
        }
        
        /// <summary>
        /// Builds the form definition each time it is requested, binding it to the TICK type and
        /// wiring four callbacks: bound field formatting, computed fields, button formatting and
        /// the title.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
			FormDefinition theFormDefinition = new FormDefinition();
			theFormDefinition.TELNEREXEntityType = typeof(TICK);
			theFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
			theFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
			theFormDefinition.TELNEREXOnFormattingButtonFunction = myFormDefinition_TELNEREXOnFormattingButtonFunction;
			theFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;

				// These four names must match the case labels in
				// TELNEREXOnRetrieveButtonDefinition and the checks in
				// myFormDefinition_TELNEREXOnFormattingButtonFunction; a name missing from either
				// gets no action or no visibility rule.
				theFormDefinition.TELNEREXButtonDeclarations.Add("CMD_INVIA");
				theFormDefinition.TELNEREXButtonDeclarations.Add("CMD_ANNULLA");
				theFormDefinition.TELNEREXButtonDeclarations.Add("CMD_EVENTO");
				theFormDefinition.TELNEREXButtonDeclarations.Add("CMD_ACCSTIMA");
			return theFormDefinition;
        }
        
        /// <summary>
        /// Returns the definition of a child list shown under a ticket, or null for any unknown
        /// list name. When a parent id is given, the parent ticket is read first so its native
        /// status can decide whether attachments may be added or deleted.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            ErrorMessage loErrorMessage = null;
            DatalistDefinition theDatalistDefinition;
            string lsStatus = null;
            DateTime? lldDTPRINC_DTC = null;
            DateTime? lldDATAACCE_DTC = null;
            
            // With a null or empty parent id the read is skipped and lsStatus stays null, so the
            // attachments list falls into the branch without add and delete buttons.
            if ((theParentRecordId != null) && (theParentRecordId != ""))
            {
                TICK loParentRecord = (TICK)Endpoints.GetBoundEntity(
	                HostHeaderManager.GetEndPointName(this.Request),
                    typeof(TICK),
	                SessionManager.GetAccountId(this.Session)
                    );
                loParentRecord.ID_RGD = theParentRecordId;
                // A failed read of the parent ticket throws instead of returning null, so the list
                // is not built for a ticket that cannot be loaded.
                if (!loParentRecord.Read(out loErrorMessage)) throw new ErrorMessageException(loErrorMessage);
                lsStatus = loParentRecord.GetNativeStatusCode();
                lldDTPRINC_DTC = loParentRecord.DTPRINC_DTC;
                lldDATAACCE_DTC = loParentRecord.DATAACCE_DTC;
            }     
       
            switch (theDataListName)
			{		
	            case "datalist_even":

                    theDatalistDefinition = new DatalistDefinition();
		            theDatalistDefinition.MSTDBViewName = "CRM_WEBCRM_EVEN_LIST";
		            theDatalistDefinition.TELNEREXTargetFormName = "CRM_EVEN";
		            theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDTICKET_UID";
		            theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
		            // The parent record id is bound to @ID, so the view only yields events whose
		            // IDTICKET_UID equals the current ticket. Rows open in the CRM_EVEN form, and
		            // adding or deleting events from this list is turned off.
		            theDatalistDefinition.TELNEREXOffsetWhereClause = "IDTICKET_UID = @ID";

                    theDatalistDefinition.TELNEREXShowAddButton = false;
                    theDatalistDefinition.TELNEREXShowDeleteButton = false;

                    theDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_EVEN_TELNEREXOnFormattingRowFunction;
                    
                    return theDatalistDefinition;

	            case "datalist_altk":

                    theDatalistDefinition = new DatalistDefinition();
                    // Add and delete are offered only while the parent ticket is in status BOZZA.
                    // For example, a ticket in ATTES, or no parent at all, shows the attachment
                    // list read-only.
                    if ((lsStatus != null) && (lsStatus == "BOZZA"))
                    {
                        theDatalistDefinition.TELNEREXShowAddButton = true;
                        theDatalistDefinition.TELNEREXShowDeleteButton = true;
                    }
                    else
                    {
                        theDatalistDefinition.TELNEREXShowAddButton = false;
                        theDatalistDefinition.TELNEREXShowDeleteButton = false;
                    }
                
		            theDatalistDefinition.MSTDBViewName = "CRM_ALTK_FPTR_LIST";
		            theDatalistDefinition.TELNEREXCustomData = "ALTK";
		            theDatalistDefinition.TELNEREXTargetFormName = "DMS_FPTR";
		            theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDENTITY_UID";
		            theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
		            // Attachments are linked by IDENTITY_UID rather than by a ticket-specific
		            // column, and each row opens in the DMS_FPTR form; this list is also tagged
		            // with the custom data string ALTK.
		            theDatalistDefinition.TELNEREXOffsetWhereClause = "IDENTITY_UID = @ID";

		            theDatalistDefinition.TELNEREXShowRefreshButton = false;

		            theDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_ALTK_TELNEREXOnFormattingRowFunction;
                
                    return theDatalistDefinition;
	            default: break;

            }
            return null;
        }


        /// <summary>
        /// Maps a button name to its behaviour and returns null for any name not listed. CMD_INVIA
        /// and CMD_ANNULLA ask for confirmation, then run a server-side handler on the saved
        /// ticket. CMD_EVENTO and CMD_ACCSTIMA open another form instead of running a handler. All
        /// four require the ticket to exist already.
        /// </summary>
        protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
        {
            string lsAccountId = SessionManager.GetAccountId(this.Session);
            ButtonDefinition theButtonDefinition = null;
            
            switch (theButtonName)
            {
                case "CMD_INVIA":
                    theButtonDefinition = new ButtonDefinition();
                    theButtonDefinition.TELNEREXRequireExistingEntity = true;
                    theButtonDefinition.TELNEREXQuestionBeforeExecution = "Inviare il ticket di assistenza?";
                    theButtonDefinition.TELNEREXOnClickFunction = InviaTicket;
                    break;

                case "CMD_ANNULLA":
                    theButtonDefinition = new ButtonDefinition();
                    theButtonDefinition.TELNEREXRequireExistingEntity = true;
                    theButtonDefinition.TELNEREXQuestionBeforeExecution = "Annullare il ticket di assistenza?";
                    theButtonDefinition.TELNEREXOnClickFunction = AnnullaTicket;
                    break;

                case "CMD_EVENTO":
                    theButtonDefinition = new ButtonDefinition();
                    theButtonDefinition.TELNEREXRequireExistingEntity = true;
                    theButtonDefinition.TELNEREXCustomFormToOpen = "CRM_TOOL1";
                    // The opened form receives the ticket id and the session account id joined by
                    // a pipe; for example, entity id T1 and account A9 give "T1|A9". A receiving
                    // form must split on that character.
                    theButtonDefinition.TELNEREXCustomData = theEntityId + "|" + lsAccountId;
                    break;

                case "CMD_ACCSTIMA":
                    theButtonDefinition = new ButtonDefinition();
                    theButtonDefinition.TELNEREXRequireExistingEntity = true;
                    theButtonDefinition.TELNEREXCustomFormToOpen = "CRM_TOOL3";
                    theButtonDefinition.TELNEREXCustomData = theEntityId + "|" + lsAccountId;
                    break;

            }
            return theButtonDefinition;
        }


        /// <summary>
        /// Sets up a cascade of three combos: IDCOMMES_UID feeds IDCOSVAR_UID, which feeds
        /// IDLINT___UID. Declaring the parent control makes a child combo's values depend on the
        /// chosen parent value, which reaches the child's value function through its parent keys.
        /// Any other field name gets null.
        /// </summary>
        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition oDescriptor = null;

            switch (theFieldName)
            {
                case "IDCOMMES_UID":
                    oDescriptor = new ComboFieldDefinition();                    
                    oDescriptor.TELNEREXOnRetrieveFieldValuesFunction = GetListaCommesse;
                    break;
                case "IDCOSVAR_UID":
                    oDescriptor = new ComboFieldDefinition();
                    oDescriptor.TELNEREXParentHtmlControls.Add("IDCOMMES_UID");
                    oDescriptor.TELNEREXOnRetrieveFieldValuesFunction = GetListaPianiTariffari;
                    break;
                case "IDLINT___UID":
                    oDescriptor = new ComboFieldDefinition();
                    oDescriptor.TELNEREXParentHtmlControls.Add("IDCOSVAR_UID");
                    oDescriptor.TELNEREXOnRetrieveFieldValuesFunction = GetListaLivelliIntervento;
                    break;
            }
            return oDescriptor;
        }
        
        
        /// <summary>
        /// Moves the ticket to native status ATTES. Any result other than Success throws with the
        /// message filled in by SetNativeStatus instead of returning false. On success the form is
        /// reloaded, so the button visibility rules run again against the new status.
        /// </summary>
        private bool InviaTicket(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            TICK loTIK = (TICK)theBoundEntity;
            
            if (loTIK.SetNativeStatus("ATTES", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)            
                throw new ErrorMessageException(theErrorMessage);
            
            theButtonResult = new buttonResult();
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Ticket inviato con successo";
            return true;
        }

        /// <summary>
        /// Same pattern as InviaTicket, but with target status ANNUL and its own success message.
        /// </summary>
        private bool AnnullaTicket(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            TICK loTIK = (TICK)theBoundEntity;

            if (loTIK.SetNativeStatus("ANNUL", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                throw new ErrorMessageException(theErrorMessage);

            theButtonResult = new buttonResult();
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Ticket annullato con successo";
            return true;
        }


		/// <summary>
		/// Decides the visibility of each declared button from the ticket's native status code.
		/// Every button is hidden on a new, unsaved ticket. CMD_INVIA shows only in BOZZA, and
		/// CMD_ANNULLA in ATTES, STIMA, STIAC or INLAV. CMD_ACCSTIMA shows only in STIAC, and
		/// CMD_EVENTO in INLAV, COMPL or STIAC.
		/// </summary>
		private void myFormDefinition_TELNEREXOnFormattingButtonFunction(BoundEntity theBoundEntity, List<formField> theFormFields, ref button theButton)
		{
			TICK loEntity = (TICK)theBoundEntity;
            // lsStatus is read once here and used only by the CMD_EVENTO branch; the other
            // branches call GetNativeStatusCode again.
            string lsStatus = loEntity.GetNativeStatusCode();

			if (theButton.name == "CMD_INVIA")
			{
                if (theBoundEntity == null)
                {
                    theButton.visible = false;
                }
                else if (loEntity.RequireCreate())
                {
                    theButton.visible = false;
                }
                else if (loEntity.GetNativeStatusCode() != "BOZZA")
                {
                    theButton.visible = false;
                }
                else
                {
                    theButton.visible = true;
                }
			}

			if (theButton.name == "CMD_ANNULLA")
			{
                // The status "needed" is set on CMD_ANNULLA before visibility is decided, so it
                // applies whether the button ends up shown or hidden.
                theButton.status = "needed";
                if (theBoundEntity == null)
                {
                    theButton.visible = false;
                }
                else if (loEntity.RequireCreate())
                {
                    theButton.visible = false;
                }
                else if (loEntity.GetNativeStatusCode() == "ATTES" || loEntity.GetNativeStatusCode() == "STIMA" || loEntity.GetNativeStatusCode() == "STIAC" || loEntity.GetNativeStatusCode() == "INLAV")
                {
                    theButton.visible = true;
                }
                else
                {
                    theButton.visible = false;
                }
            }
            
            if (theButton.name == "CMD_ACCSTIMA")
			{
                if (theBoundEntity == null)
                {
                    theButton.visible = false;
                }
                else if (loEntity.RequireCreate())
                {
                    theButton.visible = false;
                }
                else if (loEntity.GetNativeStatusCode() == "STIAC")
                {
                    theButton.visible = true;
                }
                else
                {
                    theButton.visible = false;
                }
			}

			if (theButton.name == "CMD_EVENTO")
			{
                if (theBoundEntity == null)
                {
                    theButton.visible = false;
                }
                else if (loEntity.RequireCreate())
                {
                    theButton.visible = false;
                }
                else if ((lsStatus == "INLAV") || (lsStatus == "COMPL") || (lsStatus == "STIAC"))
                {
                    theButton.visible = true;
                    // The same button serves two purposes: in INLAV or STIAC it is captioned as
                    // adding a comment, and in COMPL as reopening the ticket. Both open the
                    // CRM_TOOL1 form configured in the button definition.
                    if ((lsStatus == "INLAV") || (lsStatus == "STIAC"))
                        theButton.captionOverride = "Aggiungi un commento";
                    else theButton.captionOverride = "Riapri questo ticket";
                }
                else
                {
                    theButton.visible = false;
                }
			}

		}
		
		/// <summary>
		/// A new ticket gets its TELEFONO_TXC field prefilled with the client's last known
		/// telephone number. An existing ticket outside BOZZA has six of its input fields locked.
		/// An existing ticket still in BOZZA is left fully editable.
		/// </summary>
		private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
		{
			TICK loEntity = (TICK)theBoundEntity;

            if (loEntity.RequireCreate())
            {
                ErrorMessage loErrorMessage = null;
                CUST loClientManager = (CUST)Endpoints.GetBoundEntity(
                    HostHeaderManager.GetEndPointName(this.Request),
                    typeof(CUST),
                    SessionManager.GetAccountId(this.Session)
                    );
                string lsIdClient = null;
                if (!loClientManager.GetIdClienteByContatto(SessionManager.GetCompanyId(this.Session), out lsIdClient, out loErrorMessage)) throw new ErrorMessageException(loErrorMessage);

                foreach (formField loField in theFormFields)
                {
                    string lsName = loField.boundFieldName;
                    // The phone lookup is skipped when no client id was resolved for the session
                    // company, so the field keeps whatever value the form already had.
                    if ((lsName == "TELEFONO_TXC") && (lsIdClient != null) )
                    {
                        string lsValue = null;
                        if (!loEntity.GetLastTelephoneNumber(lsIdClient, out lsValue, out loErrorMessage)) throw new ErrorMessageException(loErrorMessage);
                        // A successful lookup that finds no number leaves the field's existing
                        // value in place rather than blanking it.
                        if (lsValue != null) loField.value = lsValue;
                    }
                }
            }
            else if (loEntity.GetNativeStatusCode() != "BOZZA")
            {
                foreach (formField loField in theFormFields)
                {
                    switch (loField.boundFieldName)
                    {
                        case "IDCOMMES_UID":
                            loField.editable = false;
                            break;

                        case "IDCOSVAR_UID":
                            loField.editable = false;
                            break;

                        case "IDLINT___UID":
                            loField.editable = false;
                            break;

                        case "URGENZA__SNG":
                            loField.editable = false;
                            break;

                        case "TELEFONO_TXC":
                            loField.editable = false;
                            break;

                        case "TESTO____TXC":
                            loField.editable = false;
                            break;
                    }
                }
            }
		}
		
		/// <summary>
		/// Returns an empty title for a new ticket. Otherwise it builds the ticket number with
		/// group separators, adds the queue date as dd/MM/yyyy and HH:mm only when DTACCODA_DTC has
		/// a value, and ends with the upper-cased status name. For example, number 1234 under an
		/// en-US culture gives "Ticket n. 1,234", followed by the date part if present and " - "
		/// plus the status name.
		/// </summary>
		public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
		{

			string lsIntestazione = "";
            TICK loEntity = (TICK)theBoundEntity;

            if (!loEntity.RequireCreate())
            {
                // The "#,##0" format takes its group separator from the current culture, so the
                // rendered number varies with the request's culture settings.
                lsIntestazione = "Ticket n. " + ((Int64)loEntity.NUMERO_ING).ToString("#,##0");
                DateTime? lldDataApertura = loEntity.DTACCODA_DTC;
                if (lldDataApertura.HasValue) lsIntestazione += " aperto il " + lldDataApertura.Value.ToString("dd/MM/yyyy") + " alle " + lldDataApertura.Value.ToString("HH:mm");
                lsIntestazione += " - " + loEntity.GetNativeStatusName().ToUpper();
            }
            return lsIntestazione;
		
		}
		
		/// <summary>
		/// Returns two computed fields, CUSTOM_RICHIEDENTE and CUSTOM_VISCRON, both initialised to
		/// empty strings. For a new ticket only the requester is set, to the session user's full
		/// name. For a saved ticket, CUSTOM_VISCRON becomes "Yes" when either DTPRINC_DTC or
		/// DATAACCE_DTC has a value and "No" otherwise. The requester is then read from the account
		/// stored in IDACCCMS_UID.
		/// </summary>
		public List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
		{
            List<formField> loComputedFieldList = new List<formField>();

            formField loRichiedente;
            formField loField;
            
            loRichiedente = new formField();
            loRichiedente.boundFieldName = "CUSTOM_RICHIEDENTE";
            loRichiedente.value = "";
            loComputedFieldList.Add(loRichiedente);

            loField = new formField();
            loField.boundFieldName = "CUSTOM_VISCRON";
            loField.value = "";
            loComputedFieldList.Add(loField);

            TICK loTIK = (TICK)theBoundEntity;

            if (!loTIK.RequireCreate())
            {
                DateTime? lldDTPRINC_DTC = loTIK.DTPRINC_DTC;
                DateTime? lldDATAACCE_DTC = loTIK.DATAACCE_DTC;
                
                if (lldDTPRINC_DTC.HasValue || lldDATAACCE_DTC.HasValue)
                {
                    loField.value = "Yes";
                }
                else
                {
                    loField.value = "No";
                }

                ErrorMessage loErrorMessage = null;
                ACCN loAccount = (ACCN)Endpoints.GetBoundEntity(
                    HostHeaderManager.GetEndPointName(this.Request),
                    typeof(ACCN),
                    SessionManager.GetAccountId(this.Session)
                    );
                loAccount.ID_RGD = loTIK.IDACCCMS_UID;
                // The account is read by the id saved on the ticket, not the session account, so
                // another viewer still sees the original requester; a failed read throws.
                if (!loAccount.Read(out loErrorMessage)) throw new ErrorMessageException(loErrorMessage);
                loRichiedente.value = loAccount.FullName;
            }
            else
            {
                loRichiedente.value = SessionManager.GetUserFullName(this.Session);
            }

            return loComputedFieldList;
		}
		
        /// <summary>
        /// Fills the first combo in the cascade. The incoming parent keys are replaced by a new
        /// list holding only ID_AZIENDA, set to the session company id, and ID_ACCOUNT. An empty
        /// result counts as an error, because no ticket can be opened without a selectable item.
        /// Every exception, including the ones thrown inside the try, is caught and turned into a
        /// false return with null items and default value.
        /// </summary>
        private bool GetListaCommesse(BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                string lsAccountId = SessionManager.GetAccountId(this.Session);
                string lsEndPointName = SessionManager.GetCompanyId(this.Session);
                TICK loTIK = (TICK)theBoundEntity;
                theParentKeys = new System.Collections.SortedList();
                theParentKeys.Add("ID_AZIENDA", lsEndPointName);
                theParentKeys.Add("ID_ACCOUNT", lsAccountId);
                if (!loTIK.UIWebCrmGetListaCommesse(theParentKeys, out theItems, out theDefaultValue, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                if (theItems.Count == 0) throw new ErrorMessageException(new ErrorMessage("Non sono presenti commesse per le quali sia possibile aprire ticket", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Passes the cascade's parent keys unchanged to the entity lookup. An empty list is an
        /// error only when IDCOMMES_UID is present in the keys; a missing key makes the SortedList
        /// indexer return null, so before a parent is chosen an empty list is accepted. Exceptions
        /// are converted to a false return as in GetListaCommesse.
        /// </summary>
        private bool GetListaPianiTariffari(BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                TICK loTIK = (TICK)theBoundEntity;
                if (!loTIK.UIWebCrmGetListaCostiVariabili(theParentKeys, out theItems, out theDefaultValue, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                if (theParentKeys["IDCOMMES_UID"] != null && theItems.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non sono disponibili tipologie di attività per le quali sia possibile aprire ticket", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// The last combo in the cascade; unlike the two above it accepts an empty list without
        /// error, and it converts exceptions to a false return in the same way.
        /// </summary>
        private bool GetListaLivelliIntervento(BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                TICK loTIK = (TICK)theBoundEntity;
                if (!loTIK.UIWebCrmGetListaLivelliIntervento(theParentKeys, out theItems, out theDefaultValue, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }


        /// <summary>
        /// Replaces column 2 of each event row with HTML: the bold, HTML-encoded user name, the
        /// registration time in brackets, a line break and the HTML-encoded note taken from that
        /// same column. When DURATA is positive, a right-aligned paragraph with the time spent is
        /// appended.
        /// </summary>
        public void myDatalistDefinition_EVEN_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            string lsREGDATA = ((DateTime)theDataRow["REGDATA"]).ToString("dd/MM/yyyy ore HH:mm");
            string lsUSER_FULLNAME = HttpUtility.HtmlEncode(theDataRow["USER_FULLNAME"].ToString());
            string lsUSER_NOTE = HttpUtility.HtmlEncode(theDataRow[2].ToString());
            // The unbox to long requires the DURATA cell to hold a boxed Int64; a null or
            // differently typed value throws InvalidCastException. The value is treated as
            // minutes, so 90 becomes a TimeSpan of 1 hour 30 minutes before it is formatted.
            int durata = (int)(long)theDataRow["DURATA"];

            lsUSER_NOTE = "<strong>" + lsUSER_FULLNAME + "</strong> [" + lsREGDATA + "]<br/>" + lsUSER_NOTE;
            if (durata > 0) lsUSER_NOTE += "<br/><br/><p class=\"text-right mt-0 mb-0 pb-0 pt-0\"><small>Tempo impiegato: " + Utility.GetTestoDurata(new TimeSpan(0, durata, 0)) + "</small></p>";

            theRow[2] = lsUSER_NOTE;
        }


        /// <summary>
        /// Turns column 1 of each attachment row into a link that calls TELNEREXOpenWindowFile with
        /// the attachment id and file name. The encodings are layered in order: each argument is
        /// JavaScript-string encoded inside single quotes. The whole script is then
        /// attribute-encoded for the onclick, and the visible name is HTML-encoded. The browser
        /// undoes the attribute encoding before it runs the script, so changing the order would
        /// break the quoting.
        /// </summary>
        public void myDatalistDefinition_ALTK_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            string lsAttachmentId = theDataRow["Id"].ToString();
            string lsFileName = theDataRow[1].ToString();
            string lsOnClick = "TELNEREXOpenWindowFile('" + HttpUtility.JavaScriptStringEncode(lsAttachmentId) + "', '" + HttpUtility.JavaScriptStringEncode(lsFileName) + "');";
            theRow[1] = "<a href=\"javascript:void(0)\" onclick=\"" + HttpUtility.HtmlAttributeEncode(lsOnClick) + "\">" + HttpUtility.HtmlEncode(lsFileName) + "</a>";
        }

	}
}
