/*
 * Serves a password-change form for the signed-in account. The GET action stores the referring
 * page's path in the session when one is present, and passes the stored target URL to the view.
 * The POST action reads three form fields and rejects a new password that differs from its
 * confirmation. Otherwise it loads the session's account, asks it to change the password, and maps
 * the outcome onto the success, warning and error ViewBag messages. Every POST path sets
 * ChangePasswordReferrer first and returns the same view.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using System;
using System.Web;
using System.Web.Mvc;
namespace Beltevan.WEB.CRM.Controllers
{
    public class ChangePasswordController : ControllerSecureBase
    {
        #region REST functions

        [HttpGet]
        public ActionResult ChangePassword()
        {
            // Without a Referer header nothing is saved, so the view gets whatever target URL the
            // session already holds.
            if (Request.UrlReferrer != null)
                SessionManager.SaveTargetUrlBeforeLogin(Session, Request.UrlReferrer.AbsolutePath);
            ViewBag.ChangePasswordReferrer = SessionManager.GetTargetUrlBeforeLogin(Session);
            return View();
        }

        [HttpPost]
        public ActionResult ChangePassword(Guid? theId)
        {
            string _OldPassword = Request.Form["txtPassword"];
            string _NewPassword = Request.Form["txtNewPassword"];
            string _ConfirmPassword = Request.Form["txtConfirmPassword"];

            ViewBag.ChangePasswordReferrer = SessionManager.GetTargetUrlBeforeLogin(Session);

            // This is plain string equality, so if both fields are missing (both null) the check
            // passes and processing continues.
            if (_NewPassword != _ConfirmPassword)
            {
                ViewBag.SuccessMessage = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = "La nuova password e quella di conferma non corrispondono";

                return View();
            }

            ErrorMessage _Error = null;

            // The session's account id is used both to bind the entity and as its ID_RGD. Read
            // then loads the account before ChangePassword runs.
            var _MyAccount = (ACCN)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(this.Request), typeof(ACCN), SessionManager.GetAccountId(this.Session));
            _MyAccount.ID_RGD = SessionManager.GetAccountId(this.Session);

            if (!_MyAccount.Read(out _Error))
            {
                ViewBag.SuccessMessage = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = _Error.Message;

                return View();

            }

            // Error is only a starting value, because ChangePassword assigns it through the out
            // parameter.
            ACCN.ChangePaswordResultTypes _ChangedPassword = ACCN.ChangePaswordResultTypes.Error;
            // A false return is shown as an error. The outcomes handled below, which come with a
            // true return, are shown as a success or a warning.
            if (!_MyAccount.ChangePassword(_OldPassword, _NewPassword, out _ChangedPassword, out _Error))
            {
                ViewBag.SuccessMessage = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = _Error.Message;

                return View();
            }

            // A result with no case here leaves all three ViewBag messages unset.
            switch (_ChangedPassword)
            {
                case ACCN.ChangePaswordResultTypes.Changed:
                    {
                        ViewBag.SuccessMessage = "Password cambiata con successo";
                        ViewBag.WarningMessage = "";
                        ViewBag.ErrorMessage = "";
                        break;
                    }

                // WeakPassword and PasswordWrong both show the account's own error text as a warning, so
                // ChangePassword is expected to fill _Error even when it returns true.
                case ACCN.ChangePaswordResultTypes.WeakPassword:
                    {
                        ViewBag.SuccessMessage = "";
                        ViewBag.WarningMessage = _Error.Message;
                        ViewBag.ErrorMessage = "";
                        break;
                    }

                case ACCN.ChangePaswordResultTypes.PasswordWrong:
                    {
                        ViewBag.SuccessMessage = "";
                        ViewBag.WarningMessage = _Error.Message;
                        ViewBag.ErrorMessage = "";
                        break;
                    }
            }

            return View();
        }

        #endregion
    }
}
