/*
 * Configures the order form bound to ORDN. The definition wires field formatting, a computed order
 * number, the title and the CMD_ANNULLA button. The button is defined by
 * TELNEREXOnRetrieveButtonDefinition, and the form calls the formatting callback for it, which
 * enables it only for an existing order whose Annullabile and RigheAnnullabili flags are both
 * true. On click, the order is saved, the user is asked to confirm, AnnullaTutto runs and the form
 * reloads. The order-row datalist reads the parent order's STATOORD_TXC and allows add and delete
 * only in two states. The number shown in both the title and CUSTOM_NUMERO is NUMERO_ING padded to
 * five digits.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform.Data;
using static Beltevan.SDK.Core.Platform.Data.Database;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Core.Modules.CRM;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Web.Platform;
using Beltevan.SRV.Core;
using Beltevan.SDK.Core.Platform;
namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Overrides the form, button and datalist retrieval hooks of ControllerFormBase and supplies
    /// the callbacks they reference.
    /// </summary>
    public class CRM_ORDNController : ControllerFormBase
    {
        public ActionResult CRM_ORDN()
        {
            return View();
        }

		// m502
		#region Form

        /// <summary>
        /// Form renderer
        /// </summary>
        /// <param name="theOwnerEntityId">Id del record padre legato al form</param>
        /// <param name="theEntityId">Id del record corrente</param>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            var formDefinition1 = new FormDefinition();

			// Every cast to ORDN in the callbacks relies on this entity type.
			formDefinition1.TELNEREXEntityType = typeof(ORDN);
            formDefinition1.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            formDefinition1.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
            formDefinition1.TELNEREXOnFormattingButtonFunction = myFormDefinition_TELNEREXOnFormattingButtonFunction;
            formDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
			// The button must be declared here as well as defined in
			// TELNEREXOnRetrieveButtonDefinition, or the form never asks for its definition.
			formDefinition1.TELNEREXButtonDeclarations.Add("CMD_ANNULLA");

            return formDefinition1;
        }

        /// <summary>
        /// Button validator
        /// </summary>
        protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
        {
            // Any button name other than CMD_ANNULLA gets null back.
            ButtonDefinition buttonDefinition = null;
            switch (theButtonName)
            {
                case "CMD_ANNULLA":
                    buttonDefinition = new ButtonDefinition();
                    // These settings make the platform require a stored record, save the form and
                    // ask the question before the click function runs.
                    buttonDefinition.TELNEREXRequireExistingEntity = true;
                    buttonDefinition.TELNEREXSaveFormBeforeExecution = true;
                    buttonDefinition.TELNEREXQuestionBeforeExecution = "Annullare l'Ordine?";
                    buttonDefinition.TELNEREXOnClickFunction = myAnnullaOrdine_TELNEREXOnButtonClickFunction;
                    break;
            }
                
            return buttonDefinition;
        }

        /// <summary>
        /// OnClick del bottone Annulla Ordine
        /// </summary>
        /// <param name="theBoundEntity">La eventuale entity</param>
        private bool myAnnullaOrdine_TELNEREXOnButtonClickFunction(
            BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            // If AnnullaTutto fails, the method throws instead of returning false, so the outcome
            // reaches the user as an exception with its message.
            var theInstance = (ORDN)theBoundEntity;
            if (!theInstance.AnnullaTutto(out theErrorMessage))
                throw new ErrorMessageException(theErrorMessage);

            theButtonResult = new buttonResult();
            // The form reloads so that the fields and button state reflect the cancelled order.
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Ordine annullato con successo";
            return true;
        }

        /// <summary>
        /// Per la gestione dei bottoni
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theFormFields">Lista dei campi</param>
        /// <param name="theButton">Il button da gestire</param>
        private void myFormDefinition_TELNEREXOnFormattingButtonFunction(
            BoundEntity theBoundEntity, List<formField> theFormFields, ref button theButton)
        {
            // Only CMD_ANNULLA is adjusted; any other button keeps its state.
            if (theButton.name == "CMD_ANNULLA")
            {
                // A missing or not yet created order always disables the button. An existing order
                // enables it only if both flags are true; for example, Annullabile true with
                // RigheAnnullabili false leaves it disabled.
                if (theBoundEntity == null) { theButton.disabled = true; return; }
                var theInstance = (ORDN)theBoundEntity;
                if (theInstance.RequireCreate()) { theButton.disabled = true; return; }
                if (theInstance.Annullabile && theInstance.RigheAnnullabili)
                    theButton.disabled = false;
                else
                    theButton.disabled = true;
            }
        }
		#endregion

		// m14
		#region Datalists

        /// <summary>
        /// Datalists renderer
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            ErrorMessage theErrorMessage = null;
            DatalistDefinition datalist = null;
            // Stays null when there is no parent id, which hides the add and delete buttons below.
            string theSTATO = null;

            // ottenimento dello stato dell'ordine corrente
            if (!String.IsNullOrEmpty(theParentRecordId))
            {
                // The parent order is read before the datalist name is checked, so any non-empty
                // parent id costs a read, even for names that return null.
                var theParentOrdine = (ORDN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(ORDN), SessionManager.GetAccountId(this.Session));
                theParentOrdine.ID_RGD = theParentRecordId;
                if (!theParentOrdine.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theSTATO = theParentOrdine.STATOORD_TXC;
            }

            switch (theDataListName)
            {
                case "datalist_orrg":
                    datalist = new DatalistDefinition();
                    if (theSTATO != null)
                    {
                        // The comparison is exact and case-sensitive; only "In Attesa" and "In
                        // Lavorazione" allow adding and deleting rows, and every other state hides
                        // both buttons.
                        if (theSTATO == "In Attesa" || theSTATO == "In Lavorazione")
                        {
                            datalist.TELNEREXShowAddButton = true;
                            datalist.TELNEREXShowDeleteButton = true;
                        }
                        else
                        {
                            datalist.TELNEREXShowAddButton = false;
                            datalist.TELNEREXShowDeleteButton = false;
                        }
                    }
                    else
                    {
                        datalist.TELNEREXShowAddButton = false;
                        datalist.TELNEREXShowDeleteButton = false;
                    }
                    datalist.MSTDBViewName = "CRM_WEBCRM_ORRG_LIST";
                    datalist.TELNEREXTargetFormName = "CRM_ORRG";
                    datalist.TELNEREXTargetFormParentFieldName = "IDORDINE_UID";
                    datalist.TELNEREXParentRecordIdParameterName = "@ID";
                    // Rows are limited to those whose IDORDINE_UID equals the parent id bound to
                    // @ID, and new rows open in CRM_ORRG with that parent field.
                    datalist.TELNEREXOffsetWhereClause = "IDORDINE_UID = @ID";
                    break;
            }

            return datalist;
        }

		#endregion

		// m5
		#region Gestione campi

        /// <summary>
        /// Per la gestione dei singoli campi
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theFormFields">Lista dei campi</param>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(
            BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            ORDN theInstance = (ORDN)theBoundEntity;
            
            // The explicit cast yields null for a null entity, so this check skips formatting
            // instead of throwing.
            if (theInstance != null)
            {
                foreach (var aField in theFormFields)
                {
                    switch (aField.boundFieldName)
                    {
                        case "EXTRASCO_IMP":        //Field
                            // EXTRASCO_IMP is locked for every non-null order, new ones included.
                            aField.forceReadOnly = true;
                            break;
                    }
                }
            }
        }
		#endregion

		// m27
		#region Aggiuta Campi Virtuali
		/// <summary>
        /// Restituisce i campi dinamici da aggiungere al form
        /// </summary>
        /// <param name="theBoundEntity">La entity collegata al form</param>
        /// <returns>La lista dei campi dinamici</returns>
        public List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
        {
			// A single computed field, returned even for a new order with an empty value.
			var result = new List<formField>();
			var theField1 = new formField();
			theField1.boundFieldName = "CUSTOM_NUMERO";
			theField1.editable = false;
			theField1.value = "";
											
			// Unlike the formatting callback, there is no null check here, so a null entity throws
			// on RequireCreate().
			ORDN theInstance = (ORDN)theBoundEntity;
            if (!theInstance.RequireCreate())
            {
				var theValue1 = theInstance.NUMERO_ING;
				
				// The "00000" format pads to at least five digits without truncating: 42 becomes
				// "00042" and 123456 stays "123456".
				string outputString = theValue1.ToString("00000");
				
				theField1.value = outputString;
            }

            result.Add(theField1);
			return result;
        }
		#endregion

		// m29
		#region UI

		/// <summary>
        /// Restituisce il titolo della form
        /// </summary>
        /// <param name="theBoundEntity">La entity legata alla form</param>
        /// <returns>Il titolo della form</returns>
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // For an existing order with NUMERO_ING 42, the title is "Ordine N. 00042".
            if (theBoundEntity.RequireCreate())
                return "Nuovo Ordine";
            else
            {
                var theInstance = (ORDN)theBoundEntity;
                var theValue1 = theInstance.NUMERO_ING;
                string outputString = theValue1.ToString("00000");
                return "Ordine N. " + outputString;
            }
        }

		#endregion
    }
}
