/*
 * Serves the PRCD form. The action returns the view, and the form definition binds the form to the
 * PRCD entity type and supplies a callback for its title.
 */
using System.Web.Mvc;
using Beltevan.SDK.Web;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT;
using Beltevan.SDK.Core.Modules.CRM;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Core.Modules.WKF;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Modules.COM;
namespace Beltevan.WEB.CRM.Controllers
{
    public class WKF_PRCDController : ControllerFormBase
    {
        public ActionResult WKF_PRCD()
        {
            ViewBag.FormId = "";
            return View();
        }
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition1 = new FormDefinition();
            myFormDefinition1.TELNEREXEntityType = typeof(PRCD);
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
            return myFormDefinition1;
        }
        /// <summary>
        /// A record that still needs creating is titled 'Nuovo Procedimento'. Otherwise NUMERO_ING
        /// is cast to long and padded to at least five digits: 42 gives 'Procedimento n. 00042',
        /// while 123456 is shown in full.
        /// </summary>
        private string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            if (theBoundEntity.RequireCreate()) { return "Nuovo Procedimento"; }
            PRCD TheEntity = (PRCD)theBoundEntity;
            return "Procedimento n. " + ((long)TheEntity.NUMERO_ING).ToString("00000");
        }
    }
}
