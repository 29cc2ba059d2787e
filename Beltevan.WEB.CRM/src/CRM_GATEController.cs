/*
 * Gate controller whose Support action redirects the browser to the HOME action of the CRM
 * controller.
 */
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CRM_GATEController : ControllerGateBase
    {
        public ActionResult Support()
        {
            return RedirectToAction("HOME", "CRM");
        }
    }
}
