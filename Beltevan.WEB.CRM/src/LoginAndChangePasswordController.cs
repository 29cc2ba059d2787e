/*
 * Handles a portal login that changes the user's password in the same form post. The GET action
 * sends a visitor whose session already verifies straight to the secured home page, and otherwise
 * shows the empty form. The POST action reads the four form fields and rejects a new password that
 * differs from its confirmation before any account call. It then passes the credentials, client IP
 * and user agent to the account's combined login-and-change call. The result code decides which
 * ViewBag messages the same view shows, and only an authenticated result creates a session.
 */
#region Using Directives

using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.UI.WebControls;

using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SRV.Core;

using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.MVC.Portal;


#endregion

namespace Beltevan.WEB.CRM.Controllers
{
    public class LoginAndChangePasswordController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerBase
    {
        #region Action Results

        /// <summary>
        /// The redirect happens only when SessionManager accepts the current session; any other
        /// visitor gets the blank form.
        /// </summary>
        [HttpGet]
        public ActionResult Login()
        {
            // verifico se esiste gia un session
            if (SessionManager.VerifySession(Session))
            {
                // ok reindirizzo alla Home Page
                return Redirect(this.TELNEREXGetSecuredHomePage());
            }

            // se lo username e la password sono nulli mostro una pagina vuota
            return View();
        }

        [HttpPost]
        public ActionResult Login(Guid? theId)
        {
            // recupero i parametri
            string pvrUsername = Request.Form["txtUsername"];
            // Fields absent from the form come back as null, so missing inputs reach the checks
            // below as null strings.
            string pvrPassword = Request.Form["txtPassword"];
            string pvrNewPassword = Request.Form["txtNewPassword"];
            string pvrConfirmPassword = Request.Form["txtConfirmPassword"];

            // parametri difolt memorizzazione cookies
            bool bFirstLogin = false;

            // The client address and user agent are not validated here; they are only forwarded to
            // the login call.
            string pvrIPAddress = Request.UserHostAddress;
            string pvrUserAgent = Request.UserAgent;

            // No access type is sent; pvrRoleCodes and pvrRoleIds are filled by the call and
            // stored in the session on success.
            string pvrAccessType = null;
            string pvrRoleCodes = null;

            string pvrRoleIds = null;

            // This is ordinal string equality, so "abc" against "abd" returns the form with the
            // username kept, while two missing fields (both null) count as equal and pass.
            if (pvrNewPassword != pvrConfirmPassword)
            {
                ViewBag.Username = pvrUsername;
                ViewBag.SuccessMessage = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = "La nuova password e quella di conferma non corrispondono";
                return View();
            }

            // recupero l'account
            ACCN pccn = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), SessionManager.GetAccountId(Session));

            // Mi connetto
            ACCN.LoginResultTypes pvrLoginResult = ACCN.LoginResultTypes.None; // non definito
            // These are filled through out parameters by the login call; pccs later supplies the
            // session identifier.
            ACSS pccs = null;
            ErrorMessage pccError = null;
            // A true return means the call completed and pvrLoginResult holds the outcome; false
            // goes to the else branch, which shows pccError as an error rather than a warning.
            if (pccn.LoginAndChangePassword(pvrUsername, pvrPassword, pvrNewPassword, pvrIPAddress, pvrUserAgent, pvrAccessType, out pvrLoginResult, out bFirstLogin, out pccs, out pvrRoleCodes, out pvrRoleIds, out pccError))
            {
                // The four rejection cases set identical ViewBag values: the username is kept and
                // the returned message appears as a warning. A result not listed here, such as
                // None, leaves ViewBag unset.
                switch (pvrLoginResult)
                {
                    case ACCN.LoginResultTypes.UsernameOrPasswordWrong: // 3 Wrong Password
                        // ritento la connessione mantenendo l'utenza
                        ViewBag.Username = pvrUsername;
                        ViewBag.SuccessMessage = "";
                        ViewBag.WarningMessage = pccError.Message;
                        ViewBag.ErrorMessage = "";
                        break;
                    case ACCN.LoginResultTypes.UserNotVerified: // 0 User Not Defined
                        // ritento la connessione mantenendo l'utenza
                        ViewBag.Username = pvrUsername;
                        ViewBag.SuccessMessage = "";
                        ViewBag.WarningMessage = pccError.Message;
                        ViewBag.ErrorMessage = "";
                        break;
                    case ACCN.LoginResultTypes.UserLocked: // 2 activeMASTERUserecompanyaccesscheckNOTallowed
                                                               // ritento la connessione mantenendo l'utenza
                        ViewBag.Username = pvrUsername;
                        ViewBag.SuccessMessage = "";
                        ViewBag.WarningMessage = pccError.Message;
                        ViewBag.ErrorMessage = "";
                        break;
                    case ACCN.LoginResultTypes.WeakPassword: // 7 utente non abilitato in una delle aziende
                                                                    // ritento la connessione mantenendo l'utenza
                        ViewBag.Username = pvrUsername;
                        ViewBag.SuccessMessage = "";
                        ViewBag.WarningMessage = pccError.Message;
                        ViewBag.ErrorMessage = "";
                        break;
                    // The session is built from pccs.ID_RGD, the account's identity fields and the
                    // role strings returned by the call. HomePage tells the view where to
                    // continue, which is company selection.
                    case ACCN.LoginResultTypes.Authenticated: // 4 activeMASTERUserecompanyaccesscheck
                                                                // rintraccio la session
                        SessionManager.CreateSession(Session, pccs.ID_RGD, pccn.ID_RGD, pvrRoleCodes, pvrRoleIds, pccn.FullName, pccn.USERNAME_TXG, pccn.EMAIL_EML);
                        ViewBag.SuccessMessage = "Password cambiata con successo";
                        ViewBag.WarningMessage = "";
                        ViewBag.ErrorMessage = "";
                        ViewBag.HomePage = "/Session/SelectCompany";
                        break;
                }

                // Every outcome of a completed call renders this same view instead of redirecting,
                // so navigation after success relies on ViewBag.HomePage.
                return View();
            }
            else // si è verificato un errore non gestito
            {
                // The username is kept so the user can retry without retyping it.
                ViewBag.Username = pvrUsername;
                ViewBag.SuccessMessage = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = pccError.Message;
                return View();
            }
        }

        #endregion
    }
}
