/*
 * Handles PIN login and logout for the smart mobile entry point through Multiplexer. A session
 * that is already connected is sent to START of WKF_SMART01, a posted PIN opens a smart session
 * for the given id, and logout returns to the login page with that id.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEC;


namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Controller per la gestione del Login Smart Mobile
    /// </summary>
    public class SEC_SMARTPINController : Beltevan.SDK.Web.Platform.MVC.ControllerBase
    {
        #region Login

        [HttpGet()]
        public ActionResult Login()
        {
            if (Multiplexer.SessionIsConnected(Session))
                return RedirectToAction("START", "WKF_SMART01");
            else
                return View();
        }

        [HttpPost()]
        public ActionResult Login(System.Guid? id)
        {
            var thePIN = Request.Form["txtPIN"];
            string myErrorMessage = null;

            // For a null id, Nullable ToString yields an empty string, so the connect call
            // receives "" instead of throwing.
            if (!Multiplexer.ConnectSmartSession(Request, Session, id.ToString(), thePIN, out myErrorMessage))
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = myErrorMessage;
                return View();
            }
            else
                return RedirectToAction("START", "WKF_SMART01", new { id = id});
        }


        [HttpGet()]
        public ActionResult Logout(System.Guid? id)
        {
            string myErrorMessage = null;
            if (!Multiplexer.DisconnectSession(Session, out myErrorMessage))
            {
                ViewBag.ErrorMessage = myErrorMessage;
            }
            // Redirects to the login page whether or not the disconnect succeeded.
            return RedirectToAction("Login", "SEC_SMARTPIN", new { id = id });
        }

        #endregion
    }
}
