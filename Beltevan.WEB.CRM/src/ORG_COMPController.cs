/*
 * Drives the form for a COMP record shown as a representative. The framework asks this controller
 * for the form definition, then calls back into it for the edit alert, field formatting, the
 * contact link lookup and the two dependent combos. The formatting callback and the alert both run
 * the same session privilege check on the COMP, so they agree on whether the record can be
 * changed. Each entity is built from Endpoints for the request's endpoint and the session account,
 * gets its ID_RGD set, and is then read; a failed read is turned into an ErrorMessageException
 * rather than continuing with a partial record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SRV.Core;

namespace Beltevan.WEB.CRM.Controllers
{
	public class ORG_COMPController : ControllerFormBase
    {
		/// <summary>
		/// MVC entry action; it only renders the view.
		/// </summary>
		public System.Web.Mvc.ActionResult ORG_COMP()
		{
			return View();
		}

		/// <summary>
		/// Builds a new definition on each call, bound to COMP, and hands the framework the
		/// formatting and title callbacks defined further down; the owner and entity ids are not
		/// used here.
		/// </summary>
		protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
		{
			FormDefinition myFormDefinition = new FormDefinition();

			myFormDefinition.TELNEREXEntityType = typeof(COMP);
			myFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = new FormDefinition.TELNEREXOnFormattingBoundFieldsFunctionHandler(myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction);
			myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition_TELNEREXOnRetrieveFormTitleFunction);

			// Declares the alert so the framework asks TELNEREXOnRetrieveAlertDefinition for
			// "ALERT_RUOLI"; the name must match the check there.
			myFormDefinition.TELNEREXAlertDeclarations = new List<string>(new string[] { "ALERT_RUOLI" });

			return myFormDefinition;
		}

		protected override AlertDefinition TELNEREXOnRetrieveAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
		{
			// Any other alert name falls through to the base class.
			if (theAlertName == "ALERT_RUOLI")
			{
				// Starts true so that a new record, which has no entity id, skips the check and
				// gets an empty alert text.
				bool isEditable = true;

				if (!string.IsNullOrEmpty(theEntityId))
				{
					ErrorMessage theErrorMessage = null;
					COMP myCOMP = (COMP)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
					myCOMP.ID_RGD = theEntityId;

					if (!myCOMP.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Passes isEditable as out; the call sets it, and the alert text
					// below depends on that result.
					if (!myCOMP.VerificaPrivilegiByCommissioneAndRuoliSessione(SessionManager.GetSessionId(Session), out isEditable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				AlertDefinition myAlertDefinition = new AlertDefinition();
				// The alert always comes back with status warning; only its text carries the
				// result, and it is empty when the record is editable.
				myAlertDefinition.TELNEREXText = isEditable ? "" : "Questo rappresentante non può essere modificato";
				myAlertDefinition.TELNEREXStatus = "warning";
				myAlertDefinition.TELNEREXName = theAlertName;

				return myAlertDefinition;
			}
			else
			{
				return base.TELNEREXOnRetrieveAlertDefinition(theAlertName, theOwnerEntityId, theEntityId);
			}
		}

		/// <summary>
		/// Sets edit rights on three fields: IDFUNZ___UID and IDCONPER_UID in a first pass,
		/// IDRAPPER_UID in a second. The second pass needs the IDCONPER_UID value captured by the
		/// first, so the two loops must stay in this order whatever the order of theFormFields.
		/// </summary>
		void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
		{
			ErrorMessage theErrorMessage = null;
			string strIDFUNZ = null;
			COMP myCOMP = (COMP)theBoundEntity;
			// The account is read here so that its IDCONTAT_UID can be used when prefilling the
			// relationship of a new record.
			ACCN myAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), SessionManager.GetAccountId(Session));
			myAccount.ID_RGD = SessionManager.GetAccountId(Session);

			if (!myAccount.Read(out theErrorMessage))
			{
				throw new ErrorMessageException(theErrorMessage);
			}

			//ORGANO
			bool isEditMode = false;
			if (!myCOMP.VerificaPrivilegiByCommissioneAndRuoliSessione(SessionManager.GetSessionId(Session), out isEditMode, out theErrorMessage))
			{
				throw new ErrorMessageException(theErrorMessage);
			}

			// Without the session privilege, edit mode is still granted when the owning COMM,
			// found through IDCOMMIS_UID, has CONGESCM_SNG set.
			if (!isEditMode)
			{
				COMM myCOMM = (COMM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMM), SessionManager.GetAccountId(Session));
				myCOMM.ID_RGD = myCOMP.IDCOMMIS_UID;

				if (!myCOMM.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (myCOMM.CONGESCM_SNG)
				{
					isEditMode = true;
				}
			}


			foreach (formField myFormField in theFormFields)
			{
				switch (myFormField.boundFieldName)
				{
					case "IDFUNZ___UID":
						if (!isEditMode)
						{
							myFormField.forceReadOnly = true;
						}
						else
						{
							myFormField.editable = true;
						}
						break;

					case "IDCONPER_UID":
						// IDCONPER_UID can be changed only while creating and in edit mode; an
						// existing record always keeps it read-only.
						if (!myCOMP.RequireCreate() || !isEditMode)
						{
							myFormField.forceReadOnly = true;
						}
						else
						{
							myFormField.editable = true;
						}
						// Captured for the second pass; if the field list has no IDCONPER_UID,
						// strIDFUNZ is still null when it is passed to GetIdRapporto.
						strIDFUNZ = myFormField.value;
						break;
				}
			}


			//RAPPORTO
			foreach (formField myFormField in theFormFields)
			{
				switch (myFormField.boundFieldName)
				{
					case "IDRAPPER_UID":
						// Puts the session company on the COMP before the existence check, which
						// runs on this same object.
						myCOMP.ourIdAzienda = SessionManager.GetCompanyId(Session);

						bool esistenzaRapportiProfessionali = false;

						// The check runs only for existing records; on create,
						// esistenzaRapportiProfessionali stays false.
						if ((!myCOMP.RequireCreate()) && (!myCOMP.UIEsistenzaRapportiProfessionaliByCRM(out esistenzaRapportiProfessionali, out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						// Hidden when an existing record has no relationship and the check found no
						// professional relationship in the CRM. A new record is always shown so the
						// relationship can be prefilled and set.
						if ((!myCOMP.RequireCreate()) && (myCOMP.IDRAPPER_UID == null) && (!esistenzaRapportiProfessionali))
						{
							myFormField.visible = false;
						}
						else
						{
							// On create, the field value is replaced by the relationship id that
							// GetIdRapporto returns for the account's contact and the IDCONPER_UID
							// value captured earlier.
							if (myCOMP.RequireCreate())
							{
								string strIDCONTAT = myAccount.IDCONTAT_UID;
								string strID_RGD = null;
								RAPP myRAPP = (RAPP)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(RAPP), SessionManager.GetAccountId(Session));
								if (!myRAPP.GetIdRapporto(strIDCONTAT, strIDFUNZ, out strID_RGD, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								myFormField.value = strID_RGD;
							}

							if (!isEditMode)
							{
								myFormField.forceReadOnly = true;
							}
							else
							{
								myFormField.editable = true;
							}

						}
						break;
				}
			}

		}

		protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
		{
			string ourIdAzienda = null;

			if (theFieldName == "IDCONPER_UID")
			{
				ErrorMessage theErrorMessage = null;
				ACCN myAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), SessionManager.GetAccountId(Session));
				myAccount.ID_RGD = SessionManager.GetAccountId(Session);

				// A failed account read aborts with an exception before any definition is built.
				if (!myAccount.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				ourIdAzienda = SessionManager.GetCompanyId(Session);
			}


			LinkFieldDefinition theLinkFieldDefinition = null;
			if (theFieldName == "IDCONPER_UID")
			{
				theLinkFieldDefinition = new LinkFieldDefinition();
				theLinkFieldDefinition.TELNEREXParentHtmlControls.Add("IDCOMMIS_UID");

				theLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
				// When the session has no company id, a newly generated GUID is bound instead of
				// null, so the parameter always holds a value.
				theLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_AZIENDA", (ourIdAzienda != null) ? ourIdAzienda : System.Guid.NewGuid().ToString());
				theLinkFieldDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@USERNAME", "beltevan.crm");


				theLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "ORG_WEBCRM_CONT_COMP_QRY1";

				theLinkFieldDefinition.TELNEREXTargetFormName = "SEG_CONTP";
			}

			return theLinkFieldDefinition;
		}

		/// <summary>
		/// Each combo depends on a parent control: the functions list on IDCOMMIS_UID and the
		/// relationship list on IDCONPER_UID. Any other name gives null.
		/// </summary>
		protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
		{
			ComboFieldDefinition theComboFieldDefinition = null;

			switch (theFieldName)
			{
				case "IDFUNZ___UID":
					theComboFieldDefinition = new ComboFieldDefinition();
					theComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDCOMMIS_UID");
					theComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = new ComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunctionHandler(UIGetListaFunzioniOrgano);
					break;

				case "IDRAPPER_UID":
					theComboFieldDefinition = new ComboFieldDefinition();
					theComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDCONPER_UID");
					theComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = new ComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunctionHandler(UIGetListaRapportiProfessionali);
					break;
			}

			return theComboFieldDefinition;
		}

		/// <summary>
		/// Adds the session id to the parent keys before delegating to the COMP. SortedList.Add
		/// throws if IDSESSIONE is already present; that exception, like any other, is caught and
		/// turned into a false result with null items and a null default.
		/// </summary>
		bool UIGetListaFunzioniOrgano(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				COMP myCOMP = (COMP)theBoundEntity;
				theParentKeys.Add("IDSESSIONE", SessionManager.GetSessionId(Session));
				return ((COMP)theBoundEntity).UIWebCrmGetListaFunzioniOrgano(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theItems = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Reads the session account and sets its contact id, not the company id, as ourIdAzienda
		/// before asking the COMP for the list. A failure in either the read or the list call is
		/// rethrown and caught below, so the method returns false with null outputs instead of
		/// throwing.
		/// </summary>
		bool UIGetListaRapportiProfessionali(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				COMP myCOMP = (COMP)theBoundEntity;
				ErrorMessage myErrorMessage = null;
				ACCN myAccount = (ACCN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ACCN), SessionManager.GetAccountId(Session));
				myAccount.ID_RGD = SessionManager.GetAccountId(Session);

				if (!myAccount.Read(out myErrorMessage))
				{
					throw new ErrorMessageException(myErrorMessage);
				}

				myCOMP.ourIdAzienda = myAccount.IDCONTAT_UID;

				// The out parameters are cleared before the list call.
				theItems = null;
				theDefaultValue = null;
				if (!myCOMP.UIGetListaRapportiProfessionaliByCRM(theCustomData, theParentKeys, out theItems, out theDefaultValue, out myErrorMessage))
				{
					throw new ErrorMessageException(myErrorMessage);
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theItems = null;
				theDefaultValue = null;
				return false;
			}
		}

		public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
		{
			// The title depends only on whether the bound entity is being created.
			return theBoundEntity.RequireCreate() ? "Nuovo Rappresentante" : "Rappresentante";
		}
	}

}
