/*
 * Serves the SREC form. The action returns the view, the form definition binds SREC with a title
 * callback, and one link field gets its own lookup list.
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
    public class WKF_SRECController : ControllerFormBase
    {
        public ActionResult WKF_SREC()
        {
            ViewBag.FormId = "";
            return View();
        }
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition1 = new FormDefinition();
            myFormDefinition1.TELNEREXEntityType = typeof(SREC);
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
            return myFormDefinition1;
        }
        private string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // The title only tells new records from existing ones; all existing records share the
            // same text.
            if (theBoundEntity.RequireCreate()) { return "Nuova Transizione"; }
            return "Transizione";
        }
        /// <summary>
        /// Only IDUSEINC_UID gets a definition, whose datalist reads from SEC_USER_QRY4_LIST. Any
        /// other field name returns null.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkFieldDefinition = null;
            if (theFieldName == "IDUSEINC_UID")
            {
                myLinkFieldDefinition = new LinkFieldDefinition();
                // A new LinkFieldDefinition must already hold a datalist definition, since the
                // view name is set on it without creating one.
                myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "SEC_USER_QRY4_LIST";
            }
            return myLinkFieldDefinition;
        }
    }
}
