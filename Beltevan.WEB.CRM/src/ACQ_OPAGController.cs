/*
 * Serves the order payment form. The action returns the default view, and the form definition
 * names OPAG as the entity type and hooks a title callback that reads the bound entity.
 */
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Form of a purchase order's payment (ACQ OPAG), opened from the order-payment link of an invoice's payment (CNT_FPPG).
    /// </summary>
    public class ACQ_OPAGController : ControllerFormBase
    {
        public ActionResult ACQ_OPAG()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(OPAG);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
            return myFormDefinition;
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // The title gets the "Nuovo" prefix only while the bound entity's RequireCreate is
            // true; otherwise it is the plain payment title.
            return theBoundEntity.RequireCreate() ? "Nuovo Pagamento dell'Ordine" : "Pagamento dell'Ordine";
        }
    }
}
