/*
 * Serves the purchase order form. The action returns the default view, and the form definition
 * names ORDN as the entity type, with a callback that picks the title from the bound entity.
 */
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Form of a purchase order (ACQ ORDN), opened from the order link of an invoice's payment (CNT_FPPG).
    /// </summary>
    public class ACQ_ORDNController : ControllerFormBase
    {
        public ActionResult ACQ_ORDN()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(ORDN);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
            return myFormDefinition;
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // RequireCreate true gives "Nuovo Ordine di Acquisto" and false gives "Ordine di
            // Acquisto"; the title is worked out again from the entity on each call.
            return theBoundEntity.RequireCreate() ? "Nuovo Ordine di Acquisto" : "Ordine di Acquisto";
        }
    }
}
