/*
 * Serves the purchasing contract form on ControllerFormBase. The action returns the default view.
 * The overrides supply a form definition that names CNTR as the entity type and adds a title
 * callback, plus combo definitions picked by field name. The two combo fields get their value
 * lists from the bound CNTR itself, through wrappers that only cast and forward. So the items and
 * the default value are decided by the entity, not by this controller.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Form of a supplier's purchasing contract (ACQ CNTR), opened from the supplier's contract list, which gives a new
    /// contract its supplier; the type and the renewal unit are chosen from the contract's own lists.
    /// </summary>
    public class ACQ_CNTRController : ControllerFormBase
    {
        public ActionResult ACQ_CNTR()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(CNTR);
            // The callback receives the bound entity, so the title follows its RequireCreate
            // state.
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
            return myFormDefinition;
        }

        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition myComboFieldDefinition = null;
            // Only TIPO_____TXC and UMRINNOV_TXC get a combo definition; any other field name,
            // null included, matches no case and leaves the result null.
            switch (theFieldName)
            {
                case "TIPO_____TXC":
                    myComboFieldDefinition = new ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaTipologie;
                    break;
                case "UMRINNOV_TXC":
                    myComboFieldDefinition = new ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaUMRinnovi;
                    break;
            }
            return myComboFieldDefinition;
        }

        private bool UIGetListaTipologie(BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // The cast assumes the bound entity is the CNTR named by the form definition; any
            // other type throws InvalidCastException. Items, default value and error message come
            // straight from the entity's method.
            return ((CNTR)theBoundEntity).UIGetListaTipologie(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
        }

        private bool UIGetListaUMRinnovi(BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            return ((CNTR)theBoundEntity).UIGetListaUMRinnovi(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            return theBoundEntity.RequireCreate() ? "Nuovo Contratto" : "Contratto";
        }
    }
}
