/*
 * Lets the signed-in user change their password or PIN through an ASP.NET MVC controller. Each
 * change has a GET action that shows the form and a POST action that does the work. The POST reads
 * three form fields and checks that the new value matches its confirmation. It then loads the user
 * entity bound to the session's connection, sets its ID_RGD from the session's user id and reads
 * it before asking it to change the value. Failures and rejected outcomes go back to the same view
 * through ViewBag, while success redirects to a separate GET page.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Every action calls View() with no name, so MVC renders the view named after the action;
    /// ChangePWD and ChangePWDSuccess each need their own view.
    /// </summary>
    public class SEC_USERController : ControllerFormBase
    {
        // ---------------- //
        // Default          //
        // ---------------- //

        public ActionResult SEC_USER()
        {
            return View();
        }


        // ---------------- //
        // ChangePassword   //
        // ---------------- //

        [HttpGet]
        public ActionResult ChangePWD()
        {
            return View();
        }

        [HttpPost]
        public ActionResult ChangePWD(Guid? theId)
        {
            // These keys must match the input names in the view. Request.Form returns null for a
            // missing key, and two nulls compare equal in the check below.
            string pPasswordOld = Request.Form["txtPasswordOld"];
            string pPasswordNew = Request.Form["txtPasswordNew"];
            string pPasswordConfirm = Request.Form["txtPasswordConfirm"];

            // This is an ordinal, case-sensitive string comparison: "abc1" against "Abc1" shows
            // the warning. A mismatch returns before the session or the database is touched.
            if (pPasswordNew != pPasswordConfirm)
            {
                ViewBag.WarningMessage = "La nuova password e quella di conferma non coincidono!";
                ViewBag.ErrorMessage = "";

                return View();
            }

            // The entity comes from the connection stored in the session rather than from a new
            // instance.
            USER pUSER = (USER)SessionManager.GetConnection(Session).GetBoundEntity(typeof(USER));

            USER.ChangePasswordResultTypes pResult = USER.ChangePasswordResultTypes.Error;
            Beltevan.SDK.Core.Platform.ErrorMessage pMessage = null;

            // ID_RGD is set from the session before Read, so the record read and changed is the
            // logged-in user's, not one taken from the form or from theId.
            pUSER.ID_RGD = SessionManager.GetUserId(Session);

            // Every return sets both ViewBag keys, one of them empty, so the view always receives
            // both.
            if (!pUSER.Read(out pMessage))
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = pMessage.Message;

                return View();
            }

            // A false return means the call itself failed and its message is shown as an error. A
            // true return leaves the business outcome in pResult for the switch below.
            if (!pUSER.ChangePassword(pPasswordOld, pPasswordNew, out pResult, out pMessage))
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = pMessage.Message;

                return View();
            }

            // Any result not listed here, including Error if it is left unchanged, falls to
            // default and redirects to the success page.
            switch (pResult)
            {
                case USER.ChangePasswordResultTypes.NotDifferent:
                    ViewBag.WarningMessage = "La nuova password è uguale alla precedente oppure è già stata usata recentemente!";
                    ViewBag.ErrorMessage = "";

                    return View();
                case USER.ChangePasswordResultTypes.WeakPassword:
                    ViewBag.WarningMessage = "La nuova password non soddisfa i requisiti minimi di sicurezza!";
                    ViewBag.ErrorMessage = "";

                    return View();
                case USER.ChangePasswordResultTypes.PasswordWrong:
                    ViewBag.WarningMessage = "La password attuale non è corretta!";
                    ViewBag.ErrorMessage = "";

                    return View();
                default:
                    // Redirecting after a successful POST means refreshing the success page does
                    // not submit the change again.
                    return RedirectToAction("ChangePWDSuccess", "SEC_USER");
            }
        }

        [HttpGet]
        public ActionResult ChangePWDSuccess()
        {
            return View();
        }


        // ---------------- //
        // ChangePIN        //
        // ---------------- //

        [HttpGet]
        public ActionResult ChangePIN()
        {
            return View();
        }

        [HttpPost]
        public ActionResult ChangePIN(Guid? theId)
        {
            // Follows the same steps as the password change, with its own field names, its own
            // result enum and its own messages.
            string pPINOld = Request.Form["txtPINOld"];
            string pPINNew = Request.Form["txtPINNew"];
            string pPINConfirm = Request.Form["txtPINConfirm"];

            if (pPINNew != pPINConfirm)
            {
                ViewBag.WarningMessage = "Il nuovo PIN e quello di conferma non coincidono!";
                ViewBag.ErrorMessage = "";

                return View();
            }

            USER pUSER = (USER)SessionManager.GetConnection(Session).GetBoundEntity(typeof(USER));

            USER.ChangePINResultTypes pResult = USER.ChangePINResultTypes.Error;
            Beltevan.SDK.Core.Platform.ErrorMessage pMessage = null;

            pUSER.ID_RGD = SessionManager.GetUserId(Session);

            if (!pUSER.Read(out pMessage))
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = pMessage.Message;

                return View();
            }

            // As with passwords, false signals a failed call, and pResult holds the outcome only
            // when the call returns true.
            if (!pUSER.ChangePIN(pPINOld, pPINNew, out pResult, out pMessage))
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = pMessage.Message;

                return View();
            }

            switch (pResult)
            {
                case USER.ChangePINResultTypes.NotDifferent:
                    ViewBag.WarningMessage = "Il nuovo PIN è uguale al precedente!";
                    ViewBag.ErrorMessage = "";

                    return View();
                case USER.ChangePINResultTypes.WeakPIN:
                    ViewBag.WarningMessage = "Il nuovo PIN non soddisfa i requisiti minimi di sicurezza!";
                    ViewBag.ErrorMessage = "";

                    return View();
                case USER.ChangePINResultTypes.PINWrong:
                    ViewBag.WarningMessage = "Il PIN attuale non è corretto!";
                    ViewBag.ErrorMessage = "";

                    return View();
                default:
                    // As with passwords, any unlisted result, including an unchanged Error,
                    // redirects to the PIN success page.
                    return RedirectToAction("ChangePINSuccess", "SEC_USER");
            }
        }

        /// <summary>
        /// Target of the redirect after a successful PIN change; it only renders the confirmation
        /// view.
        /// </summary>
        [HttpGet]
        public ActionResult ChangePINSuccess()
        {
            return View();
        }
    }
}
