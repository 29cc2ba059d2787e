/*
 * Before each portal action, fills the ViewBag with CRM configuration for the request's endpoint
 * and redirects plain HTTP requests to HTTPS when the host requires it. Derived controllers can
 * also ask for the home page to show after login, chosen from the session or the application menu.
 */
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Beltevan.SDK.Web.Platform.MVC.Portal
{
    public class ControllerBase : Platform.MVC.ControllerBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // CRMVersion is set together with the other CRM values, so it marks whether they are
            // already loaded.
            if (ViewBag.CRMVersion == null)
            {
                TELNEREXSetCRMViewBag();
            }

            if (Request.Url.Scheme.ToLower() == Uri.UriSchemeHttp.ToLower() &&
                HostHeaderManager.GetHttpsIsRequired(Request))
            {
                var url = "https" + Request.Url.ToString().Remove(0, 4);
                // alcuni provider riportano la porta anche in caso di porta standard
                url = url.Replace(":80/", "/");
                // A result set here stops the action from running; the base handler is still
                // called below.
                filterContext.Result = Redirect(url);
            }

            base.OnActionExecuting(filterContext);
        }

        private void TELNEREXSetCRMViewBag()
        {
            SDK.Core.Platform.ErrorMessage errorMessage = null;

            var wbcf = (SDK.Core.Modules.CRM.Classes.WBCF)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),
                       typeof(SDK.Core.Modules.CRM.Classes.WBCF), null);
            // Loads the "it-it" configuration and throws its error message if loading fails.
            if (!wbcf.GetCurrentConfiguration("it-it", out wbcf, out errorMessage))
            {
                throw new Exception(errorMessage.Message);
            }

            ViewBag.CRMTitle = wbcf.TITOLO_TXG;
            ViewBag.CRMLogo = wbcf.IMGHEAD_FLG;
            // GetType() is the runtime controller, so this is the version of the derived
            // controller's assembly.
            ViewBag.CRMVersion = GetType().Assembly.GetName().Version.ToString();
            ViewBag.CRMTerms = wbcf.TERMS_TXX;
            ViewBag.CRMPrivacy = wbcf.PRIVACY_TXX;
            ViewBag.CRMToolTipLockedFields = wbcf.TTFLDLO_TXC;
            ViewBag.CRMMessageOmonymousPersons = wbcf.MSGOMONI_TXC;
        }

        protected string TELNEREXGetSecuredHomePage()
        {
            if (SessionManager.AfterLoginReturnToTargetUrl(Session))
            {
                return SessionManager.GetTargetUrlBeforeLogin(Session);
            }
            else
            {
                var boundApplication = Endpoints.GetBoundApplication(HostHeaderManager.GetEndPointName(Request));
                var xdocMenu = new System.Xml.XmlDocument();
                xdocMenu.LoadXml(boundApplication.Menu);
                // Links are checked in document order; the first with empty Roles or a role held
                // in the session wins.
                foreach (System.Xml.XmlNode linkNode in xdocMenu.SelectNodes("//Link"))
                {
                    var roles = SDK.Core.Platform.Utility.TELNEREX_GetXmlAttributeValue(linkNode.Attributes["Roles"]);

                    if (roles == string.Empty ||
                        SessionManager.HasAtLeastARoleCode(Session, roles))
                    {
                        return linkNode.Attributes["Target"].Value;
                    }
                }

                // Used when no menu link fits the session's roles.
                return "/Login/Login";
            }
        }

    }
}
