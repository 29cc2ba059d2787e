/*
 * Sets the company for the logged-in session when the CRM configuration has a group id.
 * SelectCompany loads the session's account, its user contact and the companies offered to that
 * contact. With none, it falls back to the account's own contact if that contact's type is "A".
 * With one it picks it, and with several it renders a view of id and name pairs. SetCompany
 * rebuilds the same list, rejects any posted id not allowed by it, then stores the choice.
 * Whenever a company is settled, roles for the session's company are saved, the pre-login target
 * URL is cleared and the user is redirected to the secured home page.
 */
namespace Beltevan.WEB.CRM.Controllers
{
    using Beltevan.SDK.Core.Modules.CMS.Classes;
    using Beltevan.SDK.Core.Modules.CRM.Classes;
    using Beltevan.SDK.Core.Modules.SEG.Classes;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Web.Platform;
    using Beltevan.SDK.Web.Platform.MVC.Portal;
    using Beltevan.SDK.Web.Platform.Portal;
    using Beltevan.SRV.Core;
    using System;
    using System.Collections.Generic;
    using System.Web.Mvc;

    public class SessionController : ControllerSecureBase
    {
        [HttpGet]
        public ActionResult SelectCompany()
        {
            ErrorMessage theErrorMessage = null;

            // controlla se è abilitato il multiazienda
            WBCF theCRMConfiguration = (WBCF)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(WBCF));
            // The call runs on a bound instance and replaces the variable, through its out
            // parameter, with the loaded configuration; the culture is fixed to "it-it".
            if (!theCRMConfiguration.GetCurrentConfiguration("it-it", out theCRMConfiguration, out theErrorMessage))
                throw new Exception(theErrorMessage.Message);
            // With no group id the whole selection is skipped, and roles are saved for whatever
            // company id the session already holds.
            if (theCRMConfiguration.IDGRUORG_UID != null)
            {
                ACCN theAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN));
                // The account id comes from the session, so a logged-in session is required.
                theAccount.ID_RGD = SessionManager.GetAccountId(Session);
                if (!theAccount.Read(out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                CONT theReferent = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT));
                // IDCONTUT_UID links the account to its user contact, and the company list is
                // fetched from that contact.
                theReferent.ID_RGD = theAccount.IDCONTUT_UID;
                if (!theReferent.Read(out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                List<CONT> theAvailableCompanies = null;
                // The group id and the ORGNHOLD_SNG flag from the configuration select the
                // companies; the returned list is used without a null check.
                if (!theReferent.TELNEREX_GetCompanies(theCRMConfiguration.IDGRUORG_UID, theCRMConfiguration.ORGNHOLD_SNG, out theAvailableCompanies, out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                if (theAvailableCompanies.Count == 0)// non presenti, imposta nel caso vengano letti i dati dall'utente
                {
                    if (theAccount.IDCONTAT_UID != null)
                    {
                        theReferent = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT));
                        theReferent.ID_RGD = theAccount.IDCONTAT_UID;
                        if (!theReferent.Read(out theErrorMessage))
                            throw new Exception(theErrorMessage.Message);
                        // Only a contact of type "A" is stored as the company. Otherwise none is
                        // set, but the flow still saves roles and redirects.
                        if (theReferent.TIPO_TXC == "A")
                            SessionManager.SetCompany(Session, theReferent.ID_RGD, theReferent.AZNDNOME_DNM);
                    }
                }
                else if (theAvailableCompanies.Count == 1)// una sola presente, imposta
                    SessionManager.SetCompany(Session, theAvailableCompanies[0].ID_RGD, theAvailableCompanies[0].AZNDNOME_DNM);
                else if (theAvailableCompanies.Count > 1)// più aziende, mostra la scelta
                {
                    // Each pair holds the company id as key and its name as value; SetCompany
                    // later reads the chosen id from the optCompany form field.
                    List<KeyValuePair<string, string>> theCompanies = new();
                    foreach (CONT theCompany in theAvailableCompanies)
                        theCompanies.Add(new KeyValuePair<string, string>(theCompany.ID_RGD, theCompany.AZNDNOME_DNM));

                    ViewBag.Companies = theCompanies;

                    // Returning here skips role saving, which then happens only after SetCompany
                    // receives the choice.
                    return View();
                }
            }

            // ho la sola azienda, imposto direttamente i ruoli e sblocco la pagina iniziale
            if (!SaveRolesOnSession(out theErrorMessage))
                throw new Exception(theErrorMessage.Message);

            // Reached with zero or one company, or with no group configured.
            string theUrlHomePage = TELNEREXGetSecuredHomePage();
            // The target URL is cleared only after the home page URL has been obtained.
            SessionManager.RemoveTargetUrlBeforeLogin(Session);

            return Redirect(theUrlHomePage);
        }

        [HttpPost]
        public ActionResult SetCompany()
        {
            string theCompanyId = Request.Form["optCompany"];
            ErrorMessage theErrorMessage = null;

            // controlla che la scelta sia presente tra le possibilità, anche se superfluo
            if (theCompanyId == null || theCompanyId == "")
                throw new Exception("Azienda non valida");

            WBCF theCRMConfiguration = (WBCF)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(WBCF));
            if (!theCRMConfiguration.GetCurrentConfiguration("it-it", out theCRMConfiguration, out theErrorMessage))
                throw new Exception(theErrorMessage.Message);
            // Unlike SelectCompany, a posted choice is rejected outright when no group id is
            // configured.
            if (theCRMConfiguration.IDGRUORG_UID != null)
            {
                ACCN theAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN));
                theAccount.ID_RGD = SessionManager.GetAccountId(Session);
                if (!theAccount.Read(out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                CONT theReferent = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT));
                theReferent.ID_RGD = theAccount.IDCONTUT_UID;
                if (!theReferent.Read(out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                List<CONT> theAvailableCompanies = null;
                if (!theReferent.TELNEREX_GetCompanies(theCRMConfiguration.IDGRUORG_UID, theCRMConfiguration.ORGNHOLD_SNG, out theAvailableCompanies, out theErrorMessage))
                    throw new Exception(theErrorMessage.Message);

                // With no companies, only the account's own contact id is accepted. If that id is
                // null, no value passes this check.
                if (theAvailableCompanies.Count == 0) // non presenti, imposta nel caso vengano letti i dati dall'utente
                {
                    if (theAccount.IDCONTAT_UID != null)
                    {
                        theReferent = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT));
                        // Comparisons lower-case both sides, so "ABC-1" matches "abc-1"; the same
                        // rule applies in the branches below.
                        if (theCompanyId.ToLower() != theAccount.IDCONTAT_UID.ToLower())
                            throw new Exception("Azienda non valida");
                    }
                    else
                        throw new Exception("Azienda non valida");
                }
                else if (theAvailableCompanies.Count == 1)// una sola presente, imposta
                {
                    if (theCompanyId.ToLower() != theAvailableCompanies[0].ID_RGD.ToLower())
                        throw new Exception("Azienda non valida");
                }
                else if (theAvailableCompanies.Count > 1)// più aziende, controlla la scelta
                {
                    // The posted id must equal one of the listed ids; the loop stops at the first
                    // match.
                    bool theCompanyIsValid = false;
                    foreach (CONT theCompany in theAvailableCompanies)
                    {
                        if (theCompanyId.ToLower() == theCompany.ID_RGD.ToLower())
                        {
                            theCompanyIsValid = true;
                            break;
                        }
                    }

                    if (!theCompanyIsValid)
                        throw new Exception("Azienda non valida");
                }
            }
            else
                throw new Exception("Azienda non valida");

            // The company is read again by the posted id to get its name, even when it came from
            // the list.
            CONT theSelectedCompany = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT));
            theSelectedCompany.ID_RGD = theCompanyId;
            if (!theSelectedCompany.Read(out theErrorMessage))
                throw new Exception(theErrorMessage.Message);

            // imposta la propria scelta
            SessionManager.SetCompany(Session, theCompanyId, theSelectedCompany.AZNDNOME_DNM);

            // Roles are saved after SetCompany because SaveRolesOnSession reads the company id
            // back from the session.
            if (!SaveRolesOnSession(out theErrorMessage))
                throw new Exception(theErrorMessage.Message);

            // rimanda alla pagina iniziale
            string theUrlHomePage = TELNEREXGetSecuredHomePage();
            SessionManager.RemoveTargetUrlBeforeLogin(Session);

            return Redirect(theUrlHomePage);
        }

        /// <summary>
        /// Loads the account session record by the session id and saves roles for the session's
        /// company. Any exception becomes an ErrorMessage with a false result, which both actions
        /// rethrow as a plain Exception.
        /// </summary>
        private bool SaveRolesOnSession(out ErrorMessage theErrorMessage)
        {
            try
            {
                ACSS theAccountSession = (ACSS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACSS));
                theAccountSession.ID_RGD = SessionManager.GetSessionId(Session);
                if (!theAccountSession.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Se il salvataggio dei ruoli fallisce (per esempio perchè l'utente non appartiene al gruppo ruoli definito
                // sul crm), non deve permettere di effettuare la login e salvare di conseguenza alcun dato in sessione.
                if (!theAccountSession.SaveRolesOnCRMSession(SessionManager.GetCompanyId(Session), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // True only when both the read and the role save succeed.
                return true;
            }
            catch (Exception ex)
            {
                // The ErrorMessageException thrown above is caught here too, so its error is
                // rewrapped from the exception instead of being passed through as is.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
