/*
 * Gates derived controllers' actions on a connected session, redirecting unconnected requests to
 * the SEC_SMARTPIN Login action and otherwise filling ViewBag with the user's names.
 */
using System;
using System.Security.Cryptography;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.Client;

namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    public class ControllerSmartBase : ControllerDataBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!Multiplexer.SessionIsConnected(Session))
            {
                // The token is the text after the last slash of RawUrl, query string included, so
                // a trailing slash or a query string leaves a non-GUID and takes the plain login
                // redirect.
                string[] arrURL = filterContext.HttpContext.Request.RawUrl.Split('/');
                string URL = arrURL[arrURL.Length - 1];
                Guid SMRToken;
                bool isTokenValid = Guid.TryParse(URL, out SMRToken);
                if (isTokenValid)
                {
                    // Remembers the requested controller and action in session before the token
                    // redirect.
                    Session["BELTEVAN_CONTROLLER_BEFORELOGIN"] = this.ControllerContext.RouteData.Values["controller"];
                    Session["BELTEVAN_ACTION_BEFORELOGIN"] = this.ControllerContext.RouteData.Values["action"];
                    filterContext.Result = RedirectToAction("Login", "SEC_SMARTPIN", new { smrtoken = URL });
                }
                else
                {
                    filterContext.Result = RedirectToAction("Login", "SEC_SMARTPIN");
                }
            }
            else
            {
                ViewBag.UserFullName = SessionManager.GetUserFullName(Session);
                ViewBag.UserName = SessionManager.GetUserName(Session);
                ViewBag.UserWindowsUserName = SessionManager.GetUserWindowsUserName(Session);

            }
            // The base handler runs even after a redirect Result has been set.
            base.OnActionExecuting(filterContext);
        }
    }
}
