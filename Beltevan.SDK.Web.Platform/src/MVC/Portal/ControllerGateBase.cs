/*
 * Lets a request through either with a verified portal session or by logging in with the route id.
 * When verification fails, the account entity bound to the endpoint is asked to log in with that
 * id plus the caller's address and user agent. An Authenticated outcome creates the portal session
 * from the new login session and the account's details. Any other outcome redirects to
 * Login/Login, and a failed call throws with its error message. A verified session fills the
 * session ViewBag instead, and the base filter runs on both paths.
 */
using System;
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Web.Platform.Portal;

using Beltevan.SDK.Core.Platform;
using Beltevan.SRV.Core;

namespace Beltevan.SDK.Web.Platform.MVC.Portal
{
    public class ControllerGateBase : ControllerBase
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!SessionManager.VerifySession(Session))
            {
                // A missing id route value throws here, before any login attempt.
                string destinationId = Url.RequestContext.RouteData.Values["id"].ToString();
                bool firstLogin = false;
                string theRequestorAddress = Request.UserHostAddress;
                string theRequestorAgent = Request.UserAgent;
                string theRequestorResource = null;
                string roleCodes = null;
                // Login overwrites this starting value through the out parameter.
                ACCN.LoginResultTypes loginResultType = ACCN.LoginResultTypes.PasswordExpired;
                ACSS createdSession = null;
                ErrorMessage error = null;

                ACCN theAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), SessionManager.GetAccountId(Session));

                // A true return only means the call ran; the login outcome is in loginResultType,
                // and only Authenticated gets a portal session.
                if (theAccount.Login(destinationId, theRequestorAddress, theRequestorAgent, theRequestorResource, out loginResultType, out firstLogin, out createdSession, out roleCodes, out error))
                {
                    if (loginResultType == ACCN.LoginResultTypes.Authenticated)
                        SessionManager.CreateSession(Session, createdSession.ID_RGD, theAccount.ID_RGD, null, null, theAccount.FullName, theAccount.USERNAME_TXG, theAccount.EMAIL_EML);
                    else
                        filterContext.Result = RedirectToAction("Login", "Login", new { id = "" });
                }
                else
                {
                    throw new Exception(error.Message);
                }
            }
            else
            {
                TELNEREXSetSessionViewBag();
            }

            base.OnActionExecuting(filterContext);
        }
    }
}
