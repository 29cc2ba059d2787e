/*
 * Serves a portal contacts page and builds, on request, the definition of the "datalist_contp"
 * list it shows. The page action only returns its view, and the base controller then asks the
 * override for a list definition by name. That definition reads rows from a database view filtered
 * to the session's company and opens records in a form validated against CONT. On the first such
 * request in a session, it asks a bound CONT entity for two counts: records that are incomplete
 * and records not assigned to a technical body. It then attaches an alert text built from those
 * counts.
 */
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform;

namespace Beltevan.WEB.CRM.Controllers
{
    public class SEGController : ControllerDataBase
    {
        /// <summary>
        /// Returns the default view; the list content comes from the datalist override below.
        /// </summary>
        public ActionResult CONTP()
        {
            return View();
        }

        /// <summary>
        /// Called by the base controller with a list name; any name other than "datalist_contp"
        /// returns null, and theParentRecordId is not read.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            DatalistDefinition aDatalistDefinition = null;

            if (theDataListName == "datalist_contp")
            {

                string id_azienda = SessionManager.GetCompanyId(Session);
                string session_id = SessionManager.GetSessionId(Session);

                aDatalistDefinition = new DatalistDefinition();

                aDatalistDefinition.MSTDBViewName = "SEG_WEBCRM_PRIV_AREA";
                aDatalistDefinition.TELNEREXShowEditButton = true;
                aDatalistDefinition.TELNEREXPageLength = 20;
                aDatalistDefinition.TELNEREXTargetFormName = "SEG_CONTP";
                aDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(CONT);
                // The clause uses only @ID_AZIENDA, so rows are limited to the company id held in
                // the session; the other named parameters go into the same sorted list.
                aDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CONTATTO_AZIENDA = @ID_AZIENDA";
                aDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new System.Collections.SortedList();
                aDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_AZIENDA", SessionManager.GetCompanyId(Session));
                aDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_SESSIONE", SessionManager.GetSessionId(Session));
                aDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@USERNAME", "beltevan.crm");
                aDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@CODICECONTATTOMOBILE", "APCEL1");
                aDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@CODICECONTATTOEMAIL", "APEML1");

                // The counts are fetched only while the session's alert marker is null; the setter
                // at the end marks it, so later requests in the same session skip this block.
                if (SessionManager.GetAnagraficheAlertOk(Session) == null)
                {
                    // The entity is resolved for the endpoint named by the request's host header,
                    // using the session's account and session ids.
                    CONT aBoundEntity = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT), SessionManager.GetAccountId(Session), SessionManager.GetSessionId(Session));
                    ErrorMessage anErrorMessage = null;
                    int anagraficheNumberIncompleteCRM = 0;
                    int anagraficheNumberNoOrgTech = 0;
                    // A false return aborts the request with the entity's error message before the
                    // session marker is set, so the check runs again on the next request.
                    if (!aBoundEntity.TELNEREX_GetPresenzaAnagraficheCRMIncomplete(SessionManager.GetCompanyId(Session), out anagraficheNumberIncompleteCRM, out anagraficheNumberNoOrgTech, out anErrorMessage))
                    {
                        throw new ErrorMessageException(anErrorMessage);
                    }

                    string anagraficheIncompleteMsgS = "E' presente un'anagrafica con informazioni non complete. Ti preghiamo di provvedere quanto prima al completamento della scheda segnalata nella lista sottostante.";
                    // The plural texts are chosen only when a count exceeds 1. The "#,###" format
                    // adds group separators, so 1234 renders as 1,234 under a culture that uses
                    // commas.
                    string anagraficheIncompleteMsgP = "Sono presenti n. " + anagraficheNumberIncompleteCRM.ToString("#,###") + " anagrafiche con informazioni non complete. Ti preghiamo di provvedere quanto prima al completamento delle schede anagrafiche segnalate nella lista sottostante.";
                    string anagraficheBadOrgTechMsgS = "E' presente una anagrafica creata dal referente aziendale che attualmente non risulta assegnata ad alcun organismo tecnico. E' necessario provvedere quanto prima alla sua assegnazione o in alternativa alla sua rimozione.";
                    string anagraficheBadOrgTechMsgP = "Sono presenti n. " + anagraficheNumberNoOrgTech.ToString("#,###") + " anagrafiche create dal referente aziendale che attualmente non risultano assegnate ad alcun organismo tecnico. E' necessario provvedere quanto prima alla loro assegnazione o in alternativa alla loro rimozione.";
                    string anagraficheAlertMsg = null;

                    // The eight conditions are mutually exclusive, so at most one assigns. A count
                    // of exactly 1 gets the singular text and a larger count gets the plural text.
                    // When both counts are non-zero, the two texts are joined with an HTML line
                    // break. For example, 1 incomplete and 3 unassigned matches the (1, >1) case
                    // further down.
                    if (anagraficheNumberIncompleteCRM == 1 && anagraficheNumberNoOrgTech == 0)
                    {
                        anagraficheAlertMsg = anagraficheIncompleteMsgS;
                    }

                    if (anagraficheNumberIncompleteCRM == 0 && anagraficheNumberNoOrgTech == 1)
                    {
                        anagraficheAlertMsg = anagraficheBadOrgTechMsgS;
                    }

                    if (anagraficheNumberIncompleteCRM == 1 && anagraficheNumberNoOrgTech == 1)
                    {
                        anagraficheAlertMsg = anagraficheIncompleteMsgS + "<br />" + anagraficheBadOrgTechMsgS;
                    }

                    if (anagraficheNumberIncompleteCRM > 1 && anagraficheNumberNoOrgTech == 0)
                    {
                        anagraficheAlertMsg = anagraficheIncompleteMsgP;
                    }

                    if (anagraficheNumberIncompleteCRM == 0 && anagraficheNumberNoOrgTech > 1)
                    {
                        anagraficheAlertMsg = anagraficheBadOrgTechMsgP;
                    }

                    if (anagraficheNumberIncompleteCRM > 1 && anagraficheNumberNoOrgTech > 1)
                    {
                        anagraficheAlertMsg = anagraficheIncompleteMsgP + "<br />" + anagraficheBadOrgTechMsgP;
                    }

                    if (anagraficheNumberIncompleteCRM == 1 && anagraficheNumberNoOrgTech > 1)
                    {
                        anagraficheAlertMsg = anagraficheIncompleteMsgS + "<br />" + anagraficheBadOrgTechMsgP;
                    }

                    if (anagraficheNumberIncompleteCRM > 1 && anagraficheNumberNoOrgTech == 1)
                    {
                        anagraficheAlertMsg = anagraficheIncompleteMsgP + "<br />" + anagraficheBadOrgTechMsgS;
                    }

                    // With both counts zero no case matches, and TELNEREXAlert is left unset.
                    if (anagraficheAlertMsg != null)
                    {
                        aDatalistDefinition.TELNEREXAlert = anagraficheAlertMsg;
                    }
                    // Reached only after a successful count, whether or not an alert was attached.
                    SessionManager.SetAnagraficheAlertOk(Session);
                }
            }

            return aDatalistDefinition;
        }
    }
}
