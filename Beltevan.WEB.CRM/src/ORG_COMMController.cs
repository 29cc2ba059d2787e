/*
 * Supplies the form, data-list and alert definitions for the committee (COMM) form to the
 * ControllerFormBase framework, which calls these overrides by list or alert name. Each lookup
 * builds a fresh bound entity on the endpoint named by the request's host header and uses the
 * account, company and session ids held in the web session. The two member lists split a
 * committee's members by the session company. The list for the user's own company gets its buttons
 * only when the user has committee roles and organ functions, or when the committee is a congress.
 * The alerts re-read the committee on each call.
 */
namespace Beltevan.WEB.CRM.Controllers
{
    using Beltevan.SDK.Core.Modules.CMS.Classes;
    using Beltevan.SDK.Core.Modules.ORG.Classes;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Web.Platform;
    using Beltevan.SDK.Web.Platform.MVC.Portal;
    using Beltevan.SDK.Web.Platform.Portal;
    using Beltevan.SDK.Web.Platform.UI.Definitions;
    using Beltevan.SRV.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.Mvc;

    /// <summary>
    /// Committee form. The page is read-only because create and update validation always fail. It
    /// also builds the member lists and the role and requirement notices.
    /// </summary>
    public class ORG_COMMController : ControllerFormBase
    {
        // GET: ORG_COMM
        public ActionResult ORG_COMM()
        {
            return View();
        }

        /// <summary>
        /// Wires the field-formatting callback and declares two alerts. Their names must match the
        /// cases in TELNEREXOnRetrieveAlertDefinition, or they fall through to the base
        /// implementation.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition theFormDefinition = new()
            {
                TELNEREXEntityType = typeof(COMM),
                TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction,
                TELNEREXAlertDeclarations = new List<string>() { "ALERT_RUOLI", "ALERT_REQUISITI" }
            };

            return theFormDefinition;
        }

        /// <summary>
        /// The framework calls this once per data list. Any name other than the two handled here
        /// returns null, because no case assigns a definition.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            // Ottiene le informazioni dell'azienda corrente
            string theCompanyId = null;
            // Stays false for unhandled list names, and for both lists unless the gates below turn
            // it on.
            bool showButtons = false;

            // The account, committee, roles and functions are looked up only for the two member
            // lists.
            if (theDataListName == "datalist_comp" || theDataListName == "datalist_comp_other")
            {
                ErrorMessage theErrorMessage = null;
                // A failed read of the session's account throws, so neither list is built when
                // that account cannot be read.
                ACCN theAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), SessionManager.GetAccountId(Session));
                theAccount.ID_RGD = SessionManager.GetAccountId(Session);
                if (!theAccount.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theCompanyId = SessionManager.GetCompanyId(Session);// null se nessuno

                COMM theOwnerCOMM = (COMM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMM), SessionManager.GetAccountId(Session));
                // The parent record id of the list is the committee id, so this reads the
                // committee that owns the members.
                theOwnerCOMM.ID_RGD = theParentRecordId;
                if (!theOwnerCOMM.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Fa in modo che il pulsante di aggiungi/elimina venga visualizzato solo se ci sono ruoli di commissione disponibili
                List<RUOL> theAvailableRoles = null;
                if (!theOwnerCOMM.GetRuoliCommissioneBySession(SessionManager.GetSessionId(Session), out theAvailableRoles, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Mostra comunque i pulsanti (anche se disabilitati) se il parent è un congresso
                showButtons = theAvailableRoles.Count > 0 || theOwnerCOMM.CONGESCM_SNG;

                if (showButtons)
                {
                    List<KeyValuePair<object, string>> theAvailableFunctions = null;

                    // The committee id and the session id filter the organ functions that the
                    // component lookup returns.
                    SortedList theOffsetWhereClauseParameters = new SortedList();
                    theOffsetWhereClauseParameters.Add("IDCOMMIS_UID", theParentRecordId);
                    theOffsetWhereClauseParameters.Add("IDSESSIONE", SessionManager.GetSessionId(Session));

                    object theChosenFunctionId = null;

                    COMP theDummyComponent = (COMP)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
                    // A second gate: with roles available, the buttons also need at least one
                    // organ function for this committee and session.
                    if (!theDummyComponent.UIWebCrmGetListaFunzioniOrgano(null, theOffsetWhereClauseParameters, out theAvailableFunctions, out theChosenFunctionId, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Example: with 2 roles, 0 functions and CONGESCM_SNG false, the buttons are
                    // hidden. With CONGESCM_SNG true they show whatever the counts are.
                    showButtons = theAvailableFunctions.Count > 0 || theOwnerCOMM.CONGESCM_SNG;
                }
            }

            // definitions
            DatalistDefinition theDatalistDefinition = null;
            // Builds the definition for the requested list. The filter values come from the checks
            // above.
            switch (theDataListName)
            {
                case "datalist_comp":
                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.TELNEREXShowEditButton = showButtons;
                    theDatalistDefinition.TELNEREXShowAddButton = showButtons;
                    // Delete stays off even when the other buttons show. Removal goes only through
                    // the custom ELIMINACOMPONENTE button added below.
                    theDatalistDefinition.TELNEREXShowDeleteButton = false;
                    theDatalistDefinition.TELNEREXTargetFormName = "ORG_COMP";
                    theDatalistDefinition.MSTDBViewName = "ORG_WEBCRM_COMP_LIST";
                    // New members opened in ORG_COMP get their IDCOMMIS_UID set from the parent
                    // record, which the where clause binds as @ID.
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDCOMMIS_UID";
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_COMMISSIONE = @ID AND ID_AZIENDA = @ID_AZIENDA";
                    theDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    // With no company in the session, a fresh random GUID matches no row, so the
                    // list comes back empty instead of being unfiltered.
                    theDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_AZIENDA", theCompanyId == null ? Guid.NewGuid().ToString() : theCompanyId);

                    if (showButtons)
                    {
                        DatalistButtonDefinition theRemoveComponentDatalistButtonDefinition = new DatalistButtonDefinition();
                        theRemoveComponentDatalistButtonDefinition.TELNEREXButtonName = "ELIMINACOMPONENTE";
                        theRemoveComponentDatalistButtonDefinition.TELNEREXRequireExistingParentEntity = false;
                        theRemoveComponentDatalistButtonDefinition.TELNEREXSaveParentFormBeforeExecution = false;
                        // The button needs exactly one selected row. It opens ORG_TOOL1 without
                        // saving the parent form and without requiring an existing parent entity.
                        theRemoveComponentDatalistButtonDefinition.TELNEREXRequireSelectedRow = true;
                        theRemoveComponentDatalistButtonDefinition.TELNEREXAllowMultipleSelectedRows = false;
                        theRemoveComponentDatalistButtonDefinition.TELNEREXToolTip = "Elimina Componente";
                        theRemoveComponentDatalistButtonDefinition.TELNEREXIcon = "garbage_can";
                        theRemoveComponentDatalistButtonDefinition.TELNEREXColor = "primary";
                        theRemoveComponentDatalistButtonDefinition.TELNEREXCustomFormToOpen = "ORG_TOOL1";

                        theDatalistDefinition.TELNEREXDatalistButtons.Add(theRemoveComponentDatalistButtonDefinition);
                    }
                    break;

                case "datalist_comp_other":
                    theDatalistDefinition = new DatalistDefinition();
                    // Read-only view: no edit, add or delete buttons, and no target form is set.
                    theDatalistDefinition.TELNEREXShowEditButton = false;
                    theDatalistDefinition.TELNEREXShowAddButton = false;
                    theDatalistDefinition.TELNEREXShowDeleteButton = false;
                    theDatalistDefinition.MSTDBViewName = "ORG_WEBCRM_COMP_AZND_LIST";
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDCOMMIS_UID";
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    // This list shows the members of the other companies. The random GUID used
                    // when no company is set makes it include every company.
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_COMMISSIONE = @ID AND ID_AZIENDA <> @ID_AZIENDA";
                    theDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    theDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_AZIENDA", theCompanyId == null ? Guid.NewGuid().ToString() : theCompanyId);
                    break;
            }

            return theDatalistDefinition;
        }

        /// <summary>
        /// The committee is read before the switch, so a failed read throws even for alert names
        /// that are handed to the base class.
        /// </summary>
        protected override AlertDefinition TELNEREXOnRetrieveAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
        {
            // leggo la commissione
            ErrorMessage theErrorMessage = null;
            COMM theCommittee = (COMM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMM), SessionManager.GetAccountId(Session));
            theCommittee.ID_RGD = theEntityId;
            if (!theCommittee.Read(out theErrorMessage))
                throw new ErrorMessageException(theErrorMessage);

            AlertDefinition theAlertDefinition = new AlertDefinition();

            switch (theAlertName)
            {
                case "ALERT_RUOLI":
                    List<RUOL> theAvailableRoles = null;
                    // Uses the same session-based role lookup as the member list, so this warning
                    // and the buttons in datalist_comp share the role gate.
                    if (!theCommittee.GetRuoliCommissioneBySession(SessionManager.GetSessionId(Session), out theAvailableRoles, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // An empty text hides the warning. The warning appears only when the user has
                    // no committee roles and the committee is not a congress.
                    theAlertDefinition.TELNEREXText = theAvailableRoles.Count > 0 || theCommittee.CONGESCM_SNG ? "" : "Per questo organo non è possibile modificare i propri rappresentanti";
                    theAlertDefinition.TELNEREXStatus = "warning";
                    theAlertDefinition.TELNEREXName = theAlertName;
                    break;


                case "ALERT_REQUISITI":
                    // Starting from an empty string lets the separator below be added only when
                    // both parts are present.
                    theAlertDefinition.TELNEREXText = "";
                    // The parent-membership rule applies only when the committee has a parent and
                    // RICHCOMP_SNG is set.
                    if (theCommittee.IDCOMMIS_UID != null && theCommittee.RICHCOMP_SNG)
                    {
                        COMM theParentCommittee = (COMM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMM), SessionManager.GetAccountId(Session));
                        theParentCommittee.ID_RGD = theCommittee.IDCOMMIS_UID;
                        if (!theParentCommittee.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theAlertDefinition.TELNEREXText += "I componenti possono essere scelti solo tra i membri di " + theParentCommittee.NOME_TXG;
                    }
                    if (theCommittee.REQUICOM_TXX != null)
                        theAlertDefinition.TELNEREXText += (theAlertDefinition.TELNEREXText != "" ? "<br/>" : "") + theCommittee.REQUICOM_TXX;

                    theAlertDefinition.TELNEREXStatus = "info";
                    theAlertDefinition.TELNEREXName = theAlertName;
                    break;

                default:
                    // The base definition replaces the one created above for any other alert name.
                    theAlertDefinition = base.TELNEREXOnRetrieveAlertDefinition(theAlertName, theOwnerEntityId, theEntityId);
                    break;
            }
            return theAlertDefinition;
        }

        /// <summary>
        /// The form calls this with its bound COMM and the list of fields it will send. Only
        /// NOME_____TXG is changed, and every other field keeps its settings.
        /// </summary>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<Beltevan.SDK.Web.Platform.Json.formField> theFormFields)
        {
            COMM theEntity = (COMM)theBoundEntity;
            foreach (Beltevan.SDK.Web.Platform.Json.formField theFormField in theFormFields)
            {
                switch (theFormField.boundFieldName)
                {
                    case "NOME_____TXG":
                        // impone la sola lettura, per evitare di monitorare quella descizione anzichè i vari campi principali
                        theFormField.forceReadOnly = true;
                        break;
                }
            }
        }

        #region OVERRIDE

        /// <summary>
        /// Always false, so this form can never create or update a committee.
        /// </summary>
        protected override bool TELNEREXOnValidateForCreate()
        {
            return false;
        }

        /// <summary>
        /// Like the create check, returning false rejects every update submitted through this form.
        /// </summary>
        protected override bool TELNEREXOnValidateForUpdate()
        {
            return false;
        }

        #endregion

    }
}
