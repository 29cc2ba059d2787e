/*
 * Adds no members; every action comes unchanged from ControllerResourceBase.
 */
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.MVC.Client;

namespace Beltevan.WEB.CRM.Controllers
{
    public class ResourcesController : ControllerResourceBase
	{
    }
}
