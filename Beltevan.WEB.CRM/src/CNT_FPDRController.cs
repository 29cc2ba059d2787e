/*
 * Runs the FPDR form: it serves the view, registers a FormDefinition bound to the FPDR entity
 * type, and supplies values for one combo field. The base ControllerFormBase calls the TELNEREX
 * overrides. The delegates they assign are called later with the bound entity, and each one casts
 * it to FPDR. One computed field turns the entity's NATURA_TXC code into a fixed, read-only
 * description.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPDRController : ControllerFormBase
    {
        public ActionResult CNT_FPDR()
        {
            return View();
        }

        /// <summary>
        /// Builds a new definition on each call with two delegates, one for the title and one for
        /// the computed field list.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(FPDR);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
            myFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
            return myFormDefinition;

        }

        /// <summary>
        /// Only the ESIGIVA__TXC field gets a combo definition; any other field name gets null.
        /// </summary>
        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition myComboField = null;

            if (theFieldName == TAB_FPDR_RIEPILOGO.ESIGIVA__TXC.FieldName)
            {
                myComboField = new ComboFieldDefinition();
                myComboField.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaEsigibilitaIVA;

            }
            return myComboField;
        }

        /// <summary>
        /// The title depends only on RequireCreate(): the "Nuovi" wording when it returns true, the
        /// plain wording otherwise.
        /// </summary>
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {

                if (theBoundEntity.RequireCreate())
                {
                    return "Nuovi Dati di riepilogo Fattura passiva";
                }
                else
                {
                    return "Dati di riepilogo Fattura passiva";
                }
        }

        /// <summary>
        /// Hands the work to the entity's own UIGetListaEsigibilitaIVA. Any exception, including a
        /// failed cast to FPDR, becomes an ErrorMessage with null items, a null default and a false
        /// result, so the error goes back through the out parameters instead of propagating.
        /// </summary>
        private bool UIGetListaEsigibilitaIVA(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                return ((FPDR)theBoundEntity).UIGetListaEsigibilitaIVA(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (System.Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /*
         * calcolo la descrizione della natura a partire da codice natura iva della fattura
         *    * */
        public List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
        {
            // Always returns exactly one field, CUSTOM_DESCRIZIONE_NATURA, which is never editable
            // and stays an empty string unless a code below matches.
            List<formField> myFormFields = new List<formField>();
            formField myFormField = new formField();
            myFormField.boundFieldName = TAB_FPDR_RIEPILOGO.CUSTOM_DESCRIZIONE_NATURA.FieldName;
            myFormField.editable = false;
            myFormField.value = "";

            FPDR oFatturaPassiva = (FPDR)theBoundEntity;
            // A null NATURA_TXC skips the switch and leaves the value empty.
            if (oFatturaPassiva.NATURA_TXC != null)
            {
                myFormField.editable = false;
                // The switch compares ordinally, so case matters. Codes N1 to N7 map to fixed
                // texts: "N4", for example, gives "Esenti". Any other value, such as "n4" or "N8",
                // falls to default and keeps the empty value.
                switch (oFatturaPassiva.NATURA_TXC)
                {
                    case "N1":
                        myFormField.value = "Escluse ex art.15";
                        break;
                    case "N2":
                        myFormField.value = "Non soggette";
                        break;

                    case "N3":
                        myFormField.value = "Non imponibili";
                        break;

                    case "N4":
                        myFormField.value = "Esenti";
                        break;

                    case "N5":
                        myFormField.value = "Regime del margine / IVA non esposta in fattura";
                        break;

                    case "N6":
                        myFormField.value = "Inversione contabile";
                        break;
                    case "N7":
                        myFormField.value = "IVA assolta in altro stato UE";
                        break;

                    default:
                        myFormField.editable = false;
                        break;
                }

            }
            else
            {
                myFormField.editable = false;
            }

            myFormFields.Add(myFormField);
            return myFormFields;
        }
    }
}
