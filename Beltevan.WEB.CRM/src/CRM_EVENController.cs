/*
 * Configures the event form bound to EVEN. The definition built here hands the form three
 * callbacks: one locks three fields once the record exists, one adds two read-only computed
 * fields, and one chooses the title. A separate hook describes the single related datalist. Each
 * callback decides on its own whether the record exists, by calling RequireCreate() on the bound
 * entity. The computed fields are filled by reading linked EVER, USER or ACCN records through
 * Endpoints.GetBoundEntity, with the endpoint name taken from the request host header and the
 * account id from the session; any failed read throws ErrorMessageException.
 */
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
    /// Overrides two retrieval hooks of ControllerFormBase and supplies the private and public
    /// callbacks that the form definition points to.
    /// </summary>
    public class CRM_EVENController : ControllerFormBase
    {
        public ActionResult CRM_EVEN()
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

            // The entity type decides which class the bound entity is, so the casts to EVEN in the
            // callbacks below depend on this assignment.
            formDefinition1.TELNEREXEntityType = typeof(EVEN);
            formDefinition1.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            formDefinition1.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
            formDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;

            return formDefinition1;
        }

        /// <summary>
        /// Per la gestione dei singoli campi
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theFormFields">Lista dei campi</param>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(
            BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            // The cast throws InvalidCastException for an entity of another type; a null entity
            // casts to null and then fails on RequireCreate().
            EVEN theInstance = (EVEN)theBoundEntity;

            // Fields are locked only for an existing record, so while RequireCreate() is true all
            // three stay as the platform configured them.
            if (!theInstance.RequireCreate())
            {
                foreach (var aField in theFormFields)
                {
					// Fields not listed here are left untouched, and the three cases do the same
					// thing.
					switch (aField.boundFieldName)
					{	
						case "DTINIATT_DTC":	//Virtual field
						aField.forceReadOnly = true;
						break;

						case "INSMINUT_ING":	//Virtual field
						aField.forceReadOnly = true;
						break;

						case "TESTO____TXC":	//Virtual field
						aField.forceReadOnly = true;
						break;
					}
                }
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
            // Any datalist name other than "datalist_alev" gets null back.
            DatalistDefinition datalist = null;

            switch (theDataListName)
            {
                case "datalist_alev":
                    datalist = new DatalistDefinition();
                    datalist.MSTDBViewName = "CRM_ALEV_FPTR_LIST";
                    datalist.TELNEREXCustomData = "ALEV";
                    datalist.TELNEREXTargetFormName = "DMS_FPTR";
                    datalist.TELNEREXTargetFormParentFieldName = "IDENTITY_UID";
                    // The parent record id is bound to @ID, so the list shows only rows whose
                    // IDENTITY_UID equals the parent id, and rows open in DMS_FPTR with that
                    // parent field.
                    datalist.TELNEREXParentRecordIdParameterName = "@ID";
                    datalist.TELNEREXOffsetWhereClause = "IDENTITY_UID = @ID";

                    // With both buttons hidden, rows can't be added or deleted from this list.
                    datalist.TELNEREXShowAddButton = false;
                    datalist.TELNEREXShowDeleteButton = false;
                    break;
            }

            return datalist;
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
			// Both fields are always returned, with an empty value unless a linked record supplies
			// one.
			var result = new List<formField>();
			var theField1 = new formField();
			theField1.boundFieldName = "CUSTOM_MODALITA";
			theField1.editable = false;
			theField1.value = "";
			
			var theField2 = new formField();
			theField2.boundFieldName = "CUSTOM_AUTORE";
			theField2.editable = false;
			theField2.value = "";
											
			EVEN theInstance = (EVEN)theBoundEntity;
            if (!theInstance.RequireCreate())
            {
                // The same error holder is reused by every read below; each failed Read throws at
                // once, so it never carries over.
                ErrorMessage theErrorMessage = null;
                if (theInstance.IDEVER_UID != null)
                {
					var theAppuntamento = (EVER)Endpoints.GetBoundEntity(
                        HostHeaderManager.GetEndPointName(this.Request),
                        typeof(EVER),
                        SessionManager.GetAccountId(this.Session));
                    // The id must be set before Read loads that record; a false result turns into
                    // an exception instead of an empty field.
                    theAppuntamento.ID_RGD = theInstance.IDEVER_UID;
                    if (!theAppuntamento.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    
					string theValue1 = theAppuntamento.NOME_TXG;
					
					theField1.value = theValue1;
                }
                
                // The owner takes precedence over the account: if OWNER_OWN is set, IDACCCMS_UID
                // is ignored, and if both are null CUSTOM_AUTORE stays "".
                if (theInstance.OWNER_OWN != null)
                {
                    var theOwner = (Beltevan.SDK.Core.Modules.SEC.Classes.USER)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(this.Request), typeof(Beltevan.SDK.Core.Modules.SEC.Classes.USER), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(this.Session));
                    theOwner.ID_RGD = theInstance.OWNER_OWN;
                    if (!theOwner.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    
					string theValue2 = theOwner.FULLNAME_TXG;
					
					theField2.value = theValue2;
                }
                else if (theInstance.IDACCCMS_UID != null)
                {
                    var theOwner = (Beltevan.SDK.Core.Modules.CMS.Classes.ACCN)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(this.Request), typeof(Beltevan.SDK.Core.Modules.CMS.Classes.ACCN), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(this.Session));
                    theOwner.ID_RGD = theInstance.IDACCCMS_UID;
                    if (!theOwner.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // If COGNOME_TXG is "A" and NOME_TXG is "B", the value is "A B". A null
                    // NOME_TXG gives "A " and a null COGNOME_TXG falls back to USERNAME_TXG.
                    string theValue2 = (theOwner.COGNOME_TXG != null) ? theOwner.COGNOME_TXG + " " + theOwner.NOME_TXG : theOwner.USERNAME_TXG;
                    
					theField2.value = theValue2;
                }
            }

            // CUSTOM_MODALITA is always first and CUSTOM_AUTORE second.
            result.Add(theField1);
            result.Add(theField2);
					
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
            // "Nuovo Evento" when RequireCreate() is true, otherwise "Evento".
            if (theBoundEntity.RequireCreate())
                return "Nuovo Evento";
            else
                return "Evento";
        }
		#endregion
    }
}
