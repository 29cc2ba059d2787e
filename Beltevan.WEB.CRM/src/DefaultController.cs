/*
 * A GET request to Default redirects to the secured home page returned by
 * TELNEREXGetSecuredHomePage.
 */
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
	public class DefaultController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerBase
	{
		[HttpGet]
		public ActionResult Default()
		{
			return Redirect(TELNEREXGetSecuredHomePage());
		}
	}
}
