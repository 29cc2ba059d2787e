/*
 * Fills the view bag before each action and works out where a logged-in user should land.
 * `OnActionExecuting` fills the bag once per request with the server and site info from session
 * and the client assembly version. `TELNEREXGetSecuredHomePage` returns, for a connected session,
 * either the URL requested before login or the first menu link's target, and otherwise the login
 * route.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Client;
using System;
using System.Web.Mvc;
using System.Xml;

namespace Beltevan.SDK.Web.Platform.MVC.Client
{
    public class ControllerBase : Beltevan.SDK.Web.Platform.MVC.ControllerBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The version is set last in TELNEREXSetClientViewBag, so a non-null ClientVersion means
            // the bag was already filled for this request.
            if (ViewBag.ClientVersion == null)
                TELNEREXSetClientViewBag();

            base.OnActionExecuting(filterContext);
        }

        /// <summary>
        /// Server and site info are copied from session only when the session is connected; the
        /// version is written in every case.
        /// </summary>
        private void TELNEREXSetClientViewBag()
        {

            if (Multiplexer.SessionIsConnected(Session))
            {
                ViewBag.ServerInfo = Session["BELTEVAN_SERVER_INFO"].ToString();
                ViewBag.SiteInfo = Session["BELTEVAN_SITE_INFO"].ToString();
            }

            // This is the version of the assembly that declares the runtime type, so a derived
            // controller in another assembly reports its own version.
            ViewBag.ClientVersion = GetType().Assembly.GetName().Version.ToString();
        }


        /// <summary>
        /// Derived controllers call this to pick a redirect target; a URL saved before login takes
        /// priority over the menu.
        /// </summary>
        protected string TELNEREXGetSecuredHomePage()
        {
            if (Multiplexer.SessionIsConnected(Session))
            {
                if (SessionManager.AfterLoginReturnToTargetUrl(Session))
                    return SessionManager.GetTargetUrlBeforeLogin(Session);

                Connection cCC = SessionManager.GetConnection(Session);
                
                string BELTEVAN_MENU = cCC.GetBoundApplication().Menu;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(BELTEVAN_MENU);

                // The menu is XML, and the `//Link` XPath picks the first `Link` element at any
                // depth in document order; its `Target` attribute is the home page.
                return doc.SelectNodes("//Link")[0].Attributes["Target"].Value;
            }
            return "/Login/Login";
        }
    }
}
