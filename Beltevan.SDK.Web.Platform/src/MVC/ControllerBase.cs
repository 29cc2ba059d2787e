/*
 * Base MVC controller that copies the user's full name, user name and company name from
 * SessionManager into the ViewBag, or sets the user name entries back to null. The
 * action-executing override only forwards to the base controller.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using System.Web;
using System.Web.Mvc;

// Definisce il controller base di ogni webapplication
namespace Beltevan.SDK.Web.Platform.MVC
{
    public class ControllerBase : System.Web.Mvc.Controller
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
        }

        /// <summary>
        /// Each value is read through the current request's Session, so views rendered after this
        /// call can show them.
        /// </summary>
        protected void TELNEREXSetSessionViewBag()
        {
            ViewBag.UserFullName = SessionManager.GetUserFullName(Session);
            ViewBag.UserName = SessionManager.GetUserName(Session);
            ViewBag.CompanyName = SessionManager.GetCompanyName(Session);
        }

        protected void TELNEREXClearSessionViewBag()
        {
            ViewBag.UserFullName = null;
            ViewBag.UserName = null;
        }
    }
}
