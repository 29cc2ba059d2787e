/*
 * Serves the form for a purchase order line: the action returns its view, and the form definition
 * binds the ORRG entity and attaches a title callback that picks one title for a record being
 * created and another for an existing one.
 */
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Form of a purchase order's line (ACQ ORRG), opened from the order-line link of an invoice line's order allocation (CNT_FPIO).
    /// </summary>
    public class ACQ_ORRGController : ControllerFormBase
    {
        public ActionResult ACQ_ORRG()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(ORRG);
            // The title is left to the callback so it can depend on the bound record.
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
            return myFormDefinition;
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // When RequireCreate is true the title names a new order line; otherwise the plain
            // title is shown.
            return theBoundEntity.RequireCreate() ? "Nuova Riga dell'Ordine di Acquisto" : "Riga dell'Ordine di Acquisto";
        }
    }
}
