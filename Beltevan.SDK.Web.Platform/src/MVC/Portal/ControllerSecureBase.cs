/*
 * Lets only requests with a verified portal session reach the action. Otherwise it saves the
 * requested path in the session and redirects to Login/Login, unless the result is already that
 * login redirect. A verified session fills the session ViewBag instead.
 */
using System.Web.Mvc;

using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Web.Platform.Portal;
using Microsoft.SqlServer.Server;

namespace Beltevan.SDK.Web.Platform.MVC.Portal
{
    public class ControllerSecureBase : ControllerBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!SessionManager.VerifySession(Session))
            {
                // NOTE 14/11/2023: Fixed an endless loop after login
                if (filterContext.Result is RedirectToRouteResult)
                {
                    RedirectToRouteResult theResult = (RedirectToRouteResult)filterContext.Result;
                    // RedirectToAction("Login", "Login", new { id = "" }) yields exactly three
                    // route values (action, controller and id), so this matches the redirect set
                    // below and keeps it instead of replacing it and saving the target again.
                    if (theResult.RouteValues.Count == 3 && theResult.RouteValues["action"].ToString() == "Login")
                    {
                        base.OnActionExecuting(filterContext);
                        return;
                    }
                }
                // ------
                // NOTE 07/12/2023: Save Target URL
                if (HttpContext != null && HttpContext.Request != null)
                {
                    // Only the path is saved, without the query string.
                    string theTargetUrl = HttpContext.Request.Path;
                    SessionManager.SaveTargetUrlBeforeLogin(Session, theTargetUrl);
                }
                // ------
                filterContext.Result = RedirectToAction("Login", "Login", new { id = "" });
            }
            else
            {
                TELNEREXSetSessionViewBag();
            }

            base.OnActionExecuting(filterContext);
        }
    }
}
