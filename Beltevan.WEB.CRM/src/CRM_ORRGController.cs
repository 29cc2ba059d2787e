using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;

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
    public class CRM_ORRGController : ControllerFormBase
    {
        public ActionResult CRM_ORRG()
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

			formDefinition1.TELNEREXEntityType = typeof(ORRG);
            formDefinition1.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            formDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
			

            return formDefinition1;
        }
		#endregion

		// m50
		#region Combos

        /// <summary>
        /// Combos renderer
        /// </summary>
        /// <param name="theFieldName">Nome del combo da ridisegnare</param>
        /// <param name="theOwnerEntityId">Id della entity padre</param>
        /// <param name="theEntityId">Id della entity corrente</param>
        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(
            string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition comboFieldDefinition = null;
            switch (theFieldName)
            {
                case "TIPOARTI_TXC":
                    comboFieldDefinition = new ComboFieldDefinition();
                    comboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaTipiProdotto;
                    break;

                case "IDPRODOT_UID":
                    comboFieldDefinition = new ComboFieldDefinition();
                    // Parent controls make the combo refresh when they change, and their values
                    // reach the provider in theParentKeys: product depends on type, item on type
                    // and product, and utility on type and item.
                    comboFieldDefinition.TELNEREXParentHtmlControls.Add("TIPOARTI_TXC");
                    comboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaProdotti;
                    break;

                case "IDRECOAR_UID":
                    comboFieldDefinition = new ComboFieldDefinition();
                    comboFieldDefinition.TELNEREXParentHtmlControls.Add("TIPOARTI_TXC");
                    comboFieldDefinition.TELNEREXParentHtmlControls.Add("IDPRODOT_UID");
                    comboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaArticoli;
                    break;
                    
                case "UTENZA___UID":
                    comboFieldDefinition = new ComboFieldDefinition();
                    comboFieldDefinition.TELNEREXParentHtmlControls.Add("TIPOARTI_TXC");
                    comboFieldDefinition.TELNEREXParentHtmlControls.Add("IDRECOAR_UID");
                    comboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaUtenze;
                    break;
            }

            // A field not listed here gets null, so no custom list.
            return comboFieldDefinition;
        }

        /// <summary>
        /// Provider per la combo del campo TIPOARTI_TXC
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theCustomData">Parametro custom passato insieme alla definizione</param>
        /// <param name="theItems">I possibili valori della combo</param>
        /// <param name="theDefaultValue">L'eventuale valore di default</param>
        /// <param name="theErrorMessage">L'eventuale messaggio di errore</param>
        /// <returns>true se si ha successo, altrimenti false</returns>
        private bool UIGetListaTipiProdotto(
            BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // These providers never throw: any exception becomes a false return with null items
            // and default and the error message filled in.
            try
            {
                // The list itself comes from the order-line entity; this method only adapts the
                // delegate signature.
                return ((ORRG)theBoundEntity).UIGetListaTipiProdotto(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Provider per la combo del campo IDPRODOT_UID
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theCustomData">Parametro custom passato insieme alla definizione</param>
        /// <param name="theItems">I possibili valori della combo</param>
        /// <param name="theDefaultValue">L'eventuale valore di default</param>
        /// <param name="theErrorMessage">L'eventuale messaggio di errore</param>
        /// <returns>true se si ha successo, altrimenti false</returns>
        private bool UIGetListaProdotti(
            BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same wrapping as the type list; a product list depends on the type chosen in
                // TIPOARTI_TXC.
                return ((ORRG)theBoundEntity).UIGetListaProdotti(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Provider per la combo del campo IDRECOAR_UID
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theCustomData">Parametro custom passato insieme alla definizione</param>
        /// <param name="theItems">I possibili valori della combo</param>
        /// <param name="theDefaultValue">L'eventuale valore di default</param>
        /// <param name="theErrorMessage">L'eventuale messaggio di errore</param>
        /// <returns>true se si ha successo, altrimenti false</returns>
        private bool UIGetListaArticoli(
            BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same wrapping; the item list depends on both the type and the chosen product.
                return ((ORRG)theBoundEntity).UIGetListaArticoli(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Provider per la combo del campo UTENZA___UID
        /// </summary>
        /// <param name="theBoundEntity">La entity su cui si lavora</param>
        /// <param name="theCustomData">Parametro custom passato insieme alla definizione</param>
        /// <param name="theItems">I possibili valori della combo</param>
        /// <param name="theDefaultValue">L'eventuale valore di default</param>
        /// <param name="theErrorMessage">L'eventuale messaggio di errore</param>
        /// <returns>true se si ha successo, altrimenti false</returns>
        private bool UIGetListaUtenze(
            BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same wrapping; the utility list depends on the type and the chosen item, not on
                // the product.
                return ((ORRG)theBoundEntity).UIGetListaUtenze(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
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
            ORRG theInstance = (ORRG)theBoundEntity;
            
            if (theInstance != null)
            {
                ErrorMessage theErrorMessage = null;
                // The parent order is read so the quantity rule can use its state; a failed read
                // aborts rendering of the line form.
                ORDN theOrdine = (ORDN)Endpoints.GetBoundEntity(
                    HostHeaderManager.GetEndPointName(this.Request), typeof(ORDN), SessionManager.GetAccountId(this.Session));
                // For a new line IDORDINE_UID is expected to hold the parent order id, since the
                // orders datalist presets it.
                theOrdine.ID_RGD = theInstance.IDORDINE_UID;
                if (!theOrdine.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (var aField in theFormFields)
                {
                    switch (aField.boundFieldName)
                    {
                        case "EXTRASCO_IMP":        //Field
                            aField.forceReadOnly = true;
                            break;

                        case "QUANTITA_ING":        //Field
                            // Quantity is editable only when both the line itself and its order
                            // permit it; otherwise it is locked.
                            if (theInstance.QuantitaModificabile && theOrdine.RigheQuantitaModificabile)
                                aField.editable = true;
                            else
                                aField.editable = false;
                            break;
                    }
                }
            }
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
            // The escaped apostrophe is an ordinary quote in the title, "Nuova Riga dell'Ordine".
            if (theBoundEntity.RequireCreate())
                return "Nuova Riga dell\'Ordine";
            else
                return "Riga Ordine";
        }
		#endregion
    }
}
