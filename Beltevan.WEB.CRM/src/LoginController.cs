/*
 * Handles portal sign-in and sign-out for the CRM web front end. The GET login action sends users
 * who already have a session to the secured home page. Otherwise it loads the site configuration
 * for the endpoint named by the request host header, so the view knows whether to ask for an OTP.
 * The POST action repeats that configuration load, checks the posted credentials with the account
 * entity, and, when OTP is enabled, also checks the posted code. It opens a portal session only
 * after both checks pass. Logout closes the stored account session on the server, then clears the
 * web session.
 */
using System;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.WEB.CRM.Controllers
{
    public class LoginController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerBase
    {
        [HttpGet]
        public ActionResult Login()
        {
            // A visitor with a valid session never sees the form, and the configuration lookup
            // below is skipped.
            if (Beltevan.SDK.Web.Platform.Portal.SessionManager.VerifySession(Session))
            {
                return Redirect(TELNEREXGetSecuredHomePage());
            }

            ErrorMessage message = null;
            // The configuration entity is bound to the endpoint resolved from the host header.
            // GetCurrentConfiguration then replaces the wBCF variable through its out parameter
            // with the configuration for the "it-it" culture.
            WBCF wBCF = (WBCF)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(WBCF), null);
            if (!wBCF.GetCurrentConfiguration("it-it", out wBCF, out message))
            {
                // This action has no try block, so a failed configuration load surfaces as an
                // unhandled exception rather than a rendered form.
                throw new Exception(message.Message);
            }
            // The view reads this flag to decide whether to show the OTP input.
            ViewBag.OTPRequired = wBCF.OTPWEB_SNG;
            return View();
        }

        [HttpPost]
        public ActionResult Login(Guid? theId)
        {
            try
            {
                string Username = Request.Form["txtUsername"];
                string Password = Request.Form["txtPassword"];
                string OTP = Request.Form["txtOTP"];
                bool FirstLogin = false;
                // The client address and user agent are passed to Login with the credentials.
                // ClientServiceToken is passed as null.
                string ClientIPv4 = Request.UserHostAddress;
                string UserAgent = Request.UserAgent;
                string ClientServiceToken = null;
                string RoleCodes = null;
                string RoleIds = null;

                ACCN acount = (ACCN)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), null);
                ACCN.LoginResultTypes resultType = ACCN.LoginResultTypes.None;
                ACSS accountSession = null;
                ErrorMessage message = null;
                // The configuration is loaded again before Login so that every later View() return
                // still carries the OTPRequired flag.
                WBCF wBCF = (WBCF)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(WBCF), null);
                if (!wBCF.GetCurrentConfiguration("it-it", out wBCF, out message))
                {
                    throw new Exception(message.Message);
                }
                ViewBag.OTPRequired = wBCF.OTPWEB_SNG;

                // When Login returns false, the form is shown again with the username kept and the
                // message Login returned.
                if (!acount.Login(Username, Password, ClientIPv4, UserAgent, ClientServiceToken, out resultType, out FirstLogin, out accountSession, out RoleCodes, out RoleIds, out message))
                {
                    ViewBag.Username = Username;
                    ViewBag.WarningMessage = "";
                    ViewBag.ErrorMessage = message.Message;
                    return View();
                }

                switch (resultType)
                {
                    // The PasswordExpired result sends the user to the login-with-password-change page
                    // instead of opening a session.
                    case ACCN.LoginResultTypes.PasswordExpired:
                        ViewBag.Username = Username;
                        return Redirect("/LoginAndChangePassword/Login");
                    case ACCN.LoginResultTypes.Error:
                        // An Error result that came with a true return from Login shows the
                        // message from that same call.
                        ViewBag.Username = Username;
                        ViewBag.WarningMessage = "";
                        ViewBag.ErrorMessage = message.Message;
                        return View();
                    // Reached only when Login returned true with an Authenticated result. If the site
                    // configuration does not require an OTP, the code check is skipped and a
                    // session is created straight away.
                    case ACCN.LoginResultTypes.Authenticated:
                        if (wBCF.OTPWEB_SNG)
                        {
                            // The OTP entity is bound and checked using the account's ID_RGD, read
                            // after Login has run.
                            OTPA otpAccount = (OTPA)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(OTPA), acount.ID_RGD);
                            OTPA.TELNEREX_OTPVerificationResultTypes TELNEREX_OTPVerificationResultTypes = OTPA.TELNEREX_OTPVerificationResultTypes.UserNotFound;
                            // A false return here is turned into an exception. The general catch
                            // below then renders the form with the username cleared.
                            if (!otpAccount.TELNEREX_VerifyOTP(acount.ID_RGD, OTP, out TELNEREX_OTPVerificationResultTypes, out message))
                            {
                                throw new Exception(message.Message);
                            }
                            switch (TELNEREX_OTPVerificationResultTypes)
                            {
                                case OTPA.TELNEREX_OTPVerificationResultTypes.UserNotFound:
                                    ViewBag.Username = Username;
                                    ViewBag.WarningMessage = "";
                                    // UserNotFound may arrive without a message, so a fixed text
                                    // replaces a null one.
                                    ViewBag.ErrorMessage = message != null ? message.Message : "Errore sconosciuto durante la verifica dell'OTP";
                                    return View();
                                case OTPA.TELNEREX_OTPVerificationResultTypes.OTPUsed:
                                    ViewBag.Username = Username;
                                    ViewBag.WarningMessage = "Password temporanea già utilizzata. Attendere che venga generata una nuova password";
                                    ViewBag.ErrorMessage = "";
                                    return View();
                                case OTPA.TELNEREX_OTPVerificationResultTypes.SecretCodeExpired:
                                    // An expired secret does not open a session. The account ID is
                                    // kept in the web session for renewal, and RenewOTP tells the
                                    // view to offer it.
                                    ViewBag.RenewOTP = true;
                                    SessionManager.SetAccountToOTPRenew(Session, acount.ID_RGD);
                                    return View();
                                // Success is the only outcome that leaves this switch without
                                // returning, so it is the only way the OTP branch reaches
                                // CreateSession.
                                case OTPA.TELNEREX_OTPVerificationResultTypes.Success:
                                    break;
                                case OTPA.TELNEREX_OTPVerificationResultTypes.OTPWrong:
                                    ViewBag.Username = Username;
                                    ViewBag.WarningMessage = "Password temporanea non corretta";
                                    ViewBag.ErrorMessage = "";
                                    return View();
                                case OTPA.TELNEREX_OTPVerificationResultTypes.Unverified:
                                    ViewBag.Username = Username;
                                    ViewBag.WarningMessage = "";
                                    ViewBag.ErrorMessage = "Account OTP non trovato";
                                    return View();
                            }
                        }
                        // The session is built from values filled in by Login through out
                        // parameters: the account session ID, client ID and client name. It is
                        // created only on the Authenticated path.
                        SessionManager.CreateSession(Session, accountSession.ID_RGD, acount.ID_RGD, RoleCodes, RoleIds, acount.FullName, acount.USERNAME_TXG, acount.EMAIL_EML);
                        break;
                    case ACCN.LoginResultTypes.UsernameOrPasswordWrong:
                    default:
                        break;
                }



            }
            catch (ErrorMessageException ee)
            {
                ViewBag.Username = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = ee.ErrorMessage.Message;
                return View();
            }
            catch (Exception e)
            {
                ViewBag.Username = "";
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = e.Message;
                return View();
            }
            // Reached only when the switch breaks. On the Authenticated path, that happens right
            // after CreateSession.
            return Redirect("/Session/SelectCompany");
        }

        [HttpGet]
        public ActionResult Logout(Guid? theId)
        {
            // Without a valid session, logout only redirects.
            if (SessionManager.VerifySession(Session))
            {
                string sessionId = SessionManager.GetSessionId(Session);
                // The session entity is bound with the account ID from the web session. Its ID_RGD
                // is then set to the stored session ID, so Read and Logout act on that particular
                // session record.
                ACSS aCSS = (ACSS)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACSS), SessionManager.GetAccountId(Session));
                aCSS.ID_RGD = sessionId;
                ErrorMessage message = null;
                // Read's boolean result is discarded, and Logout runs whatever it returns.
                _ = aCSS.Read(out message);
                aCSS.Logout(out message);
                // The session ID and account ID are read from the web session earlier in this
                // block. The local session state is cleared only after the server-side logout
                // call.
                SessionManager.RemoveSession(Session);
                TELNEREXClearSessionViewBag();
            }
            // Both paths end on the secured home page, which the now-anonymous visitor is
            // redirected to.
            return Redirect(TELNEREXGetSecuredHomePage());
        }
    }
}
