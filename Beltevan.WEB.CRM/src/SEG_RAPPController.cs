/*
 * Configures the form for RAPP records and checks them before saving. The constructor hooks a
 * pre-save check that rejects a record with no profile, or with no function and no "other
 * function" text. The form definition uses a formatting callback that sets which fields are
 * editable or required and fills the company from the session. Three combos form a chain, profile,
 * then function, then sector, linked through parent controls. Each combo callback calls a method
 * of the same name on the entity and turns any failure into a false result with an ErrorMessage.
 */
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Beltevan.WEB.CRM.Controllers
{
    public class SEG_RAPPController : ControllerFormBase
    {
        public SEG_RAPPController()
        {
            // Attaching the handler in the constructor puts the check in place before any save
            // this controller instance handles.
            TELNEREXOnBeforeSave += SEG_RAPPController_TELNEREXOnBeforeSave;
        }

        /// <summary>
        /// Runs before every save. The profile is always required. The function may be left empty
        /// only if the free-text "other function" holds something besides whitespace.
        /// </summary>
        private void SEG_RAPPController_TELNEREXOnBeforeSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarning)
        {
            // The cast relies on the form's entity type being RAPP, as set in the form definition;
            // any other entity throws InvalidCastException.
            var myEntity = (RAPP)theBoundEntity;

            var myObbligatorio = myEntity.IDPRCL_UID;
            var myFunzione = myEntity.IDFUNZ_UID;
            var myFunzioneAltro = myEntity.NOTE_TXX;
            // Null and "" both count as missing here. Unlike NOTE_TXX below, no Trim is applied,
            // so a whitespace-only id passes.
            if (myObbligatorio == null || myObbligatorio == "")
                throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Profilo funzione\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));

            // Both conditions must hold to throw. With IDFUNZ_UID empty, NOTE_TXX "  " throws,
            // while NOTE_TXX "Legale" passes.
            if (myFunzione == null || myFunzione == "")
                if (myFunzioneAltro == null || myFunzioneAltro.Trim() == "")
                    throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Funzione\". Se la funzione svolta dalla persona fisica non è presente in elenco, indicarla nel campo \"Altra funzione/settore\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
        }

        public ActionResult SEG_RAPP()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            // No title function or buttons are set, so only the entity type and field formatting
            // are customised.
            FormDefinition myFormDefinition = new FormDefinition
            {
                TELNEREXEntityType = typeof(RAPP),
                TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction
            };

            return myFormDefinition;
        }

        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition myDefinition = null;
            // Each case returns at once. An unknown field name reaches the final return with null.
            switch (theFieldName)
            {
                case "IDPRCL___UID":
                    myDefinition = new ComboFieldDefinition();
                    myDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIWebCrmGetListaProfiliClassificazione;
                    return myDefinition;

                case "IDFUNZ___UID":
                    myDefinition = new ComboFieldDefinition();
                    // The function list reloads when the profile changes. Sectors depend on both
                    // profile and function.
                    myDefinition.TELNEREXParentHtmlControls.Add("IDPRCL___UID");
                    myDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaFunzioniProfilo;
                    return myDefinition;

                case "IDSETT___UID":
                    myDefinition = new ComboFieldDefinition();
                    myDefinition.TELNEREXParentHtmlControls.Add("IDPRCL___UID");
                    myDefinition.TELNEREXParentHtmlControls.Add("IDFUNZ___UID");
                    myDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaSettoriFunzione;
                    return myDefinition;
            }
            return myDefinition;
        }

        private bool UIWebCrmGetListaProfiliClassificazione(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                RAPP myEntity = (RAPP)theBoundEntity;

                // The incoming parent keys are discarded and replaced by a list holding only the
                // session id, so this combo never depends on other form fields.
                theParentKeys = new SortedList();
                theParentKeys.Add("ID_SESSIONE", SessionManager.GetSessionId(Session));

                // A false result is turned into an exception so it takes the same path as any
                // other failure. The catch then rebuilds the error from that exception.
                if (!myEntity.UIWebCrmGetListaProfiliClassificazione(theParentKeys, out theItems, out theDefaultValue, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch(Exception ex)
            {
                // C# requires every out parameter to be assigned before returning, so items and
                // default are set to null.
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        private bool UIGetListaFunzioniProfilo(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Unlike the profile combo, the parent keys are passed on exactly as received.
                if (!((RAPP)theBoundEntity).UIGetListaFunzioniProfilo(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The empty-key "(Altro)" entry is appended last. Choosing it leaves IDFUNZ_UID
                // empty, which the save check accepts only with text in NOTE_TXX.
                theItems.Add(new KeyValuePair<object, string>("", "(Altro)"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        private bool UIGetListaSettoriFunzione(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!((RAPP)theBoundEntity).UIGetListaSettoriFunzione(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // On a new record with exactly one sector, that sector is preselected. Its key is
                // upper-cased so it matches the stored value format. Existing records keep their
                // saved value.
                if (theBoundEntity.RequireCreate() && theItems.Count == 1)
                {
                    theDefaultValue = theItems[0].Key.ToString().ToUpper();
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            var myEntity = (RAPP)theBoundEntity;

            // Only the four named fields are changed. All others keep the settings they arrive
            // with.
            foreach (var myFormField in theFormFields)
            {
                switch (myFormField.boundFieldName)
                {
                    // The company is always read-only. On creation it is filled from the session
                    // only if the entity has none yet.
                    case "IDAZIEND_UID":
                        myFormField.forceReadOnly = true;
                        // A company already set on a new entity is kept. Existing records show
                        // their stored value.
                        if (myEntity.RequireCreate() && myEntity.IDAZIEND_UID == null)
                        {
                            myFormField.value = SessionManager.GetCompanyId(Session);
                        }
                        break;
                    case "IDPRCL___UID":
                        // Marking the profile required on the form matches the save check, which
                        // rejects an empty profile.
                        myFormField.editable = true;
                        myFormField.required = true;
                        break;
                    case "IDFUNZ___UID":
                        // The function is left optional on the form because the save check accepts
                        // text in NOTE_TXX as an alternative.
                        myFormField.editable = true;
                        myFormField.required = false;
                        break;
                    // Sector is optional, unlike profile. Function is checked at save.
                    case "IDSETT___UID":
                        myFormField.editable = true;
                        myFormField.required = false;
                        break;
                }
            }
        }
    }
}
