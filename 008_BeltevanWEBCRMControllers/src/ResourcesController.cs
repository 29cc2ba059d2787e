using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Extensions;
using Beltevan.SDK.Web.Platform.MVC.Client;
using Beltevan.SDK.Core.Modules.COR.Classes;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Has no members of its own; all behaviour comes from ControllerResourceBase.
    /// </summary>
    public class ResourcesController : ControllerResourceBase
	{
    }
}
