using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.Client;

namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    /// <summary>
    /// Base for protected controllers: every action first checks the session and sends signed-out
    /// visitors to the login page.
    /// </summary>
    public class ControllerSecureBase : ControllerBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Only the SEC_SMARTPIN/Login redirect is let through without a session; any other
            // request is redirected.
            if (Multiplexer.SessionIsConnected(Session) == false)
            {
                /*
                 This part is invoked whenever your users does not have a sessione 
                 1) if user call SEC_SMARTPIN/Login, the request is passed through
                 2) otherwise, the users is redirected to login page. 
                 
                 Before redirecting, this code save the url of the target request so after the
                 login we can return the user to the url he was traying to reach
                */

                if (filterContext.Result is RedirectToRouteResult)
                {
                    RedirectToRouteResult redirect = (RedirectToRouteResult)filterContext.Result;
                    // The pass-through needs exactly three route values, so a redirect carrying
                    // any extra value still goes to login.
                    if (redirect.RouteValues.Count == 3)
                    {
                        if (redirect.RouteValues["action"].ToString() == "Login")
                        {
                            if (redirect.RouteValues["controller"].ToString() == "SEC_SMARTPIN")
                            {
                                base.OnActionExecuting(filterContext);
                                return;
                            }
                        }
                    }
                }

                if (HttpContext != null && HttpContext.Request != null)
                {
                    // Path holds no query string, so after login the user returns to the page
                    // without its query parameters.
                    string targetUrl = HttpContext.Request.Path;
                    SessionManager.SaveTargetUrlBeforeLogin(Session, targetUrl);
                }

                // The redirect target is Login/Login, which differs from the SEC_SMARTPIN/Login
                // route allowed above.
                filterContext.Result = RedirectToAction("Login", "Login", new { message = "" });  //redirecting to login page
            }
            else
            {

                /*
                 This part is invoked whenever your users does have a sessione and called a protected area
                */
                ViewBag.UserFullName = SessionManager.GetUserFullName(Session);
                // These getters return an empty string rather than null, so views can print them
                // without checks.
                ViewBag.UserName = SessionManager.GetUserName(Session);
                ViewBag.UserWindowsUserName = SessionManager.GetUserWindowsUserName(Session);
            }

            // Still runs after the result has been replaced; MVC then skips the action and
            // executes the redirect.
            base.OnActionExecuting(filterContext);
        }
    }
   

}
