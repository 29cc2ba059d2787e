/*
 * Runs a two-step registration page for invitations. The GET action loads the invite named by the
 * route id, then its branded profile and the invited contact, checks that the invite is still
 * usable, and fills ViewBag with what the form needs. The POST action reloads the same records
 * from the posted invite id and repeats the validity check. It then either links an account found
 * by the posted credentials or registers a new username and password through the invite. Every
 * record comes from Endpoints.GetBoundEntity, keyed by the endpoint name taken from the request's
 * host header. Failures become exceptions that the catch blocks write into one of four ViewBag
 * message slots, and every path returns the same default view.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform;

using Beltevan.SRV.Core;

using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using INVI = Beltevan.SDK.Core.Modules.CMS.Classes.INVI;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Declares no fields, so all state lives in the entities fetched during a request and in that
    /// request's ViewBag.
    /// </summary>
    public class AccountController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerBase
    {
        /// <summary>
        /// Prepares the form for the invite with the given id. Lookup failures and a Used or
        /// Expired invite all end in the catch blocks. Those blocks write the text to
        /// InvalidMessage rather than ErrorMessage, so the page reports an unusable link instead of
        /// a form error.
        /// </summary>
        [HttpGet]
        public ActionResult Registration(Guid? id)
        {
            try
            {
                ErrorMessage clsError = null;
                // The OTP title is read before the id check, so ViewBag.OTPTitle is set on every
                // branch that gets past this read, including the one with no id.
                PARM  clsParm = (PARM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(PARM));

                string strBrandOneTimePassword = null;
                if(!clsParm.GetValore("CMS_OTP_TITLE", out strBrandOneTimePassword, out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                ViewBag.OTPTitle = strBrandOneTimePassword;

                // With no id, no invite is read, and only InvalidMessage is filled.
                if (id == null)
                {
                    ViewBag.WarningMessage = "";
                    ViewBag.ErrorMessage = "";
                    ViewBag.InvalidMessage = "Link non valido";
                    ViewBag.SuccessMessage = "";
                }
                else
                {
                    // The profile key and the contact key are both taken from the invite record,
                    // so this read must succeed before either of the next two reads can be made.
                    INVI clsInvite = (INVI)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(INVI));
                    clsInvite.ID_RGD = id.ToString();
                    if (!clsInvite.Read(out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }

                    INPR clsBrandedProfile = (INPR)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(INPR));
                    clsBrandedProfile.ID_RGD = clsInvite.IDINPR_UID.ToString();
                    if(!clsBrandedProfile.Read(out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }

                    ViewBag.ProfileName = clsBrandedProfile.NOME_TXG;
                    // Privacy acceptance is required only when the profile has an IDINFO_UID; the
                    // POST action enforces the same condition before registering anything.
                    ViewBag.RequirePrivacyAcceptance = (clsBrandedProfile.IDINFO_UID != null);

                    //
                    //  Verifichiamo che l'invito sia valido
                    //

                    INVI.TELNEREX_InviteValidityVerificationResultTypes enuInviteValidityResult = INVI.TELNEREX_InviteValidityVerificationResultTypes.Unverified;
                    // Only Used and Expired block the page; Unverified and any other
                    // result fall through to the default branch and the form is shown as if the
                    // invite were valid.
                    if(!clsInvite.TELNEREX_VerifyInviteValidity(null, out enuInviteValidityResult, out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }

                    // The "Link non valido" thrown for Used or Expired is caught by the generic
                    // handler below, so it ends up in InvalidMessage.
                    switch(enuInviteValidityResult)
                    {
                        case INVI.TELNEREX_InviteValidityVerificationResultTypes.Valid:
                            break;
                        case INVI.TELNEREX_InviteValidityVerificationResultTypes.Used:
                            throw new Exception("Link non valido");
                        case INVI.TELNEREX_InviteValidityVerificationResultTypes.Expired:
                            throw new Exception("Link non valido");
                        default:
                            break;
                    }

                    //
                    //  Recuperiamo il contatto e controlliamo se sia già censito come utente
                    //

                    CONT clsContact = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(CONT));
                    clsContact.ID_RGD = clsInvite.IDCONT_UID;
                    if(!clsContact.Read(out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }

                    // The display name is the first-name field, one space, then the surname field.
                    ViewBag.UserFullName = clsContact.PERSNOME_NOM + " " + clsContact.PERSCOGN_COG;

                    List<ACCN> lstAccounts = null;
                    if(!clsContact.TELNEREX_GetAccounts(out lstAccounts, out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }

                    // The flag is true when TELNEREX_GetAccounts returns one or more accounts for
                    // the contact; the POST action recomputes it the same way.
                    if(lstAccounts.Count > 0)
                    {
                        ViewBag.AccountsExists = true;
                    }
                    else
                    {
                        ViewBag.AccountsExists = false;
                    }

                    //
                    //  Carichiamo il suggerimento dall'esterno per l'username del contatto
                    //

                    string strSuggestedUsername = null;
                    // A suggestion is requested only when the profile names an IDTCON_UID;
                    // otherwise strSuggestedUsername stays null.
                    if (clsBrandedProfile.IDTCON_UID != null)
                    {
                        if (!clsContact.TELNEREX_GetSuggestedUsername(clsBrandedProfile.IDTCON_UID, out strSuggestedUsername, out clsError))
                        {
                            throw new Exception(clsError.Message);
                        }
                    }
                    // Null and empty both mean there is no suggestion. In that case the username
                    // starts blank and editing is forced off whatever USNAFREE_SNG says. With a
                    // suggestion, whether the user may edit it follows USNAFREE_SNG.
                    if (strSuggestedUsername != null && strSuggestedUsername != "")
                    {
                        ViewBag.SuggestedUsername = strSuggestedUsername;
                        ViewBag.UserCanChangeUsername = clsBrandedProfile.USNAFREE_SNG;
                    }
                    else
                    {
                        ViewBag.SuggestedUsername = "";
                        ViewBag.UserCanChangeUsername = false;
                    }

                    // The POST action gets this id back from the txtInvitoId form field and
                    // reloads every record from it.
                    ViewBag.InviteId = id;
                    ViewBag.WarningMessage = "";
                    ViewBag.ErrorMessage = "";
                    ViewBag.InvalidMessage = "";
                    ViewBag.SuccessMessage = "";
                }
            }
            catch(ErrorMessageException exc)
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = "";
                ViewBag.InvalidMessage = exc.ErrorMessage.Message;
                ViewBag.SuccessMessage = "";
            }
            catch (Exception exc)
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = "";
                ViewBag.InvalidMessage = exc.Message;
                ViewBag.SuccessMessage = "";
            }
            // Every GET outcome renders the same view; which message slot is non-empty is what
            // tells the outcomes apart.
            return View();
        }


        /// <summary>
        /// Handles the submitted form. It reloads the invite, profile and contact from the posted
        /// invite id. It then refills ViewBag from the posted values, so that a redisplayed form
        /// keeps the chosen option and usernames. Finally it either links an existing account or
        /// registers new credentials. Password fields are never copied back into ViewBag.
        /// </summary>
        [HttpPost]
        public ActionResult Registration()
        {
            try
            {
                //
                //  Recuperiamo i parametri passati dal form
                //

                string strExistingUsername = Request.Form["txtExistingUsername"];
                // Every value is read raw from Request.Form; a field missing from the post comes
                // through as null.
                string strExistingPassword = Request.Form["txtExistingPassword"];
                string strUsername = Request.Form["txtUsername"];
                string strPassword = Request.Form["txtPassword"];
                string strConfirmPassword = Request.Form["txtConfirmPassword"];
                string strUseExisting = Request.Form["optUseExistingAccount"];
                string strInviteId = Request.Form["txtInvitoId"];
                string strAcceptPrivacy = Request.Form["chkAcceptPrivacy"];

                //
                //  Recuperiamo l'invito
                //
                ErrorMessage clsError = null;
                // The OTP title is read here, but only its success matters: a failure is thrown,
                // while the value itself is never placed into ViewBag.
                PARM clsParm = (PARM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(PARM));

                string strBrandOneTimePassword = null;
                if (!clsParm.GetValore("CMS_OTP_TITLE", out strBrandOneTimePassword, out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                INVI clsInvite = (INVI)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(INVI));
                clsInvite.ID_RGD = strInviteId;
                if (!clsInvite.Read(out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                INPR clsBrandedProfile = (INPR)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(INPR));
                clsBrandedProfile.ID_RGD = clsInvite.IDINPR_UID.ToString();
                if (!clsBrandedProfile.Read(out clsError))
                {
                    throw new Exception(clsError.Message);
                }


                //
                //  Recuperiamo il contatto
                //

                CONT clsContact = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(CONT));
                clsContact.ID_RGD = clsInvite.IDCONT_UID;
                if (!clsContact.Read(out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                List<ACCN> lstAccounts = null;
                if (!clsContact.TELNEREX_GetAccounts(out lstAccounts, out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                // Recomputed on the post because the view needs this flag again whenever the form
                // is redisplayed.
                if (lstAccounts.Count > 0)
                {
                    ViewBag.AccountsExists = true;
                }
                else
                {
                    ViewBag.AccountsExists = false;
                }

                // ViewBag is filled before the validity check, the privacy check and every later
                // early return. That way each later View(), including the catch blocks, redisplays
                // the form with the profile, user and posted values already set.
                ViewBag.ProfileName = clsBrandedProfile.NOME_TXG;
                ViewBag.RequirePrivacyAcceptance = (clsBrandedProfile.IDINFO_UID != null);
                ViewBag.UserFullName = clsContact.PERSNOME_NOM + " " + clsContact.PERSCOGN_COG;
                ViewBag.SuggestedUsername = strUsername;
                ViewBag.UserCanChangeUsername = clsBrandedProfile.USNAFREE_SNG;
                ViewBag.InviteId = strInviteId;
                // This is an exact, case-sensitive comparison with "SI". The branch further down
                // compares after ToUpper instead.
                ViewBag.UseExisting = (strUseExisting == "SI");
                ViewBag.ExistingUsername = strExistingUsername;
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = "";
                ViewBag.InvalidMessage = "";
                ViewBag.SuccessMessage = "";

                //
                //  Verifichiamo che l'invito sia valido
                //

                INVI.TELNEREX_InviteValidityVerificationResultTypes enuInviteValidityResult = INVI.TELNEREX_InviteValidityVerificationResultTypes.Unverified;
                if (!clsInvite.TELNEREX_VerifyInviteValidity(null, out enuInviteValidityResult, out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                // This is the same rule as in the GET action. Here, though, the thrown text
                // reaches ErrorMessage through the catch blocks below.
                switch (enuInviteValidityResult)
                {
                    case INVI.TELNEREX_InviteValidityVerificationResultTypes.Valid:
                        break;
                    case INVI.TELNEREX_InviteValidityVerificationResultTypes.Used:
                        throw new Exception("Link non valido");
                    case INVI.TELNEREX_InviteValidityVerificationResultTypes.Expired:
                        throw new Exception("Link non valido");
                    default:
                        break;
                }

                // An unchecked checkbox is not sent by the browser, so both null and any value
                // other than "SI" fail this check. The return happens before any account lookup or
                // registration, so nothing is changed.
                if (clsBrandedProfile.IDINFO_UID != null && strAcceptPrivacy != "SI")
                {
                    ViewBag.WarningMessage = "";
                    ViewBag.ErrorMessage = "Per procedere è necessario dichiarare di aver letto l'informativa";
                    ViewBag.InvalidMessage = "";
                    ViewBag.SuccessMessage = "";

                    return View();
                }

                ACCN clsUpdatedAccount = null;

                // GetCurrentConfiguration for "it-it" hands back the current configuration through
                // its out parameter, replacing clsWebConfig. Its OTPWEB_SNG is then passed to both
                // registration calls.
                WBCF clsWebConfig = (WBCF) Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(WBCF));
                if(!clsWebConfig.GetCurrentConfiguration("it-it", out clsWebConfig, out clsError))
                {
                    throw new Exception(clsError.Message);
                }

                // Set by TELNEREX_RegistraInvito; it picks which of the two success messages is
                // shown.
                bool bolOTPSent = false;

                // Checked for null first so that ToUpper is never called on a missing field; after
                // ToUpper, "si" and "SI" both choose this branch.
                if (strUseExisting != null && strUseExisting.ToUpper() == "SI")
                {
                    ACCN clsInviteAcc = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(ACCN));
                    // Searches for an account that matches both the posted credentials and the
                    // invite's contact. A true return with a null account means no match was
                    // found, which is handled below as a form error rather than an exception.
                    if (!clsInviteAcc.TELNEREX_FindAccountByCredentials(strExistingUsername, strExistingPassword, clsInvite.IDCONT_UID, out clsUpdatedAccount, out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }
                    
                    if(clsUpdatedAccount == null)
                    {
                        ViewBag.WarningMessage = "";
                        ViewBag.ErrorMessage = "Le credenziali fornite non corrispondono ad un account valido";
                        ViewBag.InvalidMessage = "";
                        ViewBag.SuccessMessage = "";

                        return View();
                    }

                    // This overload links the invite to the account that was found, passing that
                    // account's ID_RGD, the profile's IDTCON_UID and the OTP setting.
                    if(!clsInvite.TELNEREX_RegistraInvito(null, clsUpdatedAccount.ID_RGD, clsBrandedProfile.IDTCON_UID, clsWebConfig.OTPWEB_SNG, out bolOTPSent, out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }
                }
                else
                {
                    // Password confirmation is the only check made here; username and password
                    // rules are left to TELNEREX_RegistraInvito, whose errors surface through the catch
                    // blocks.
                    if (strPassword != strConfirmPassword)
                    {
                        throw new Exception("La nuova password non è stata correttamente confermata");
                    }

                    // This overload takes the new username and password in place of an existing
                    // account id; the other arguments are the same as in the linking call.
                    if (!clsInvite.TELNEREX_RegistraInvito(null, strUsername, strPassword, clsBrandedProfile.IDTCON_UID, clsWebConfig.OTPWEB_SNG, out bolOTPSent, out clsError))
                    {
                        throw new Exception(clsError.Message);
                    }
                }

                // When an OTP was sent, the longer success message is shown, telling the user an
                // e-mail will follow to set up the authenticator app on their device.
                if(bolOTPSent == true)
                {
                    ViewBag.WarningMessage = "";
                    ViewBag.ErrorMessage = "";
                    ViewBag.InvalidMessage = "";
                    ViewBag.SuccessMessage = "Il tuo account è stato attivato con successo. Riceverai a breve un'e-mail per attivare Google Authenticator sul tuo dispositivo così sarai in grado di generare le password temporanee di accesso.";

                    return View();
                }

                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = "";
                ViewBag.InvalidMessage = "";
                ViewBag.SuccessMessage = "Il tuo account è stato attivato con successo.";

                return View();
            }
            catch(ErrorMessageException exc)
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = exc.ErrorMessage.Message;
                ViewBag.InvalidMessage = "";
                ViewBag.SuccessMessage = "";
                return View();
            }
            catch (Exception exc)
            {
                ViewBag.WarningMessage = "";
                ViewBag.ErrorMessage = exc.Message;
                ViewBag.InvalidMessage = "";
                ViewBag.SuccessMessage = "";
                return View();
            }
        }
    }
}
