/*
 * Runs the removal of a representative, held in a COMP record, through a custom form. The
 * framework collects seven custom field definitions, shows the ALERT_ULTIMOCOMPONENTE warning, and
 * then hands the user's choices to the execute step. CUSTOM_MONOCOMMISSIONE carries a computed
 * TRUE or FALSE, while the six option fields are plain editable fields whose checked state decides
 * which removal runs. Execution acts on at most one option, chosen by a fixed priority, and any
 * count of skipped removals changes the wording of its success text. Both the field step and the
 * alert step load the COMP from the entity id and throw on a failed read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;

namespace Beltevan.WEB.CRM.Controllers
{
	public class ORG_TOOL1Controller : ControllerCustomFormBase
    {
		/// <summary>
		/// Renders the view only.
		/// </summary>
		public System.Web.Mvc.ActionResult ORG_TOOL1()
		{
			return View();
		}

		/// <summary>
		/// Only the alert declaration is set here; the fields come from
		/// TELNEREXOnRetrieveCustomFields.
		/// </summary>
		public override CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
		{
			CustomFormDefinition myCustomFormDefinition = new CustomFormDefinition();

			// Must match the name checked in TELNEREXOnRetrieveAlertDefinition.
			myCustomFormDefinition.TELNEREXAlertDeclarations = new List<string>(new string[] { "ALERT_ULTIMOCOMPONENTE" });

			return myCustomFormDefinition;
		}

		/// <summary>
		/// Builds one field per known name. Only CUSTOM_MONOCOMMISSIONE touches data; the six
		/// option fields are returned editable, with no value set.
		/// </summary>
		protected override CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
		{
			CustomFieldDefinition theCustomFieldDefinition = null;

			switch (theFieldName)
			{
				case "CUSTOM_MONOCOMMISSIONE":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_MONOCOMMISSIONE";
					ErrorMessage myErrorMessage = null;
					COMP myCOMP = (COMP)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
					myCOMP.ID_RGD = theEntityId;

					if (!myCOMP.Read(out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}



					DataTable dtCommissioneFilteredByAzienda = null;


					// The first argument is passed as null and the company comes from the session;
					// only the row count of the returned table is used below.
					if (!myCOMP.TELNEREX_GetCommissioniPresenzaContattoByAzienda(null, SessionManager.GetCompanyId(Session), out dtCommissioneFilteredByAzienda, out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}


					// Exactly one row gives TRUE, and zero rows or two or more give FALSE; for
					// example, 3 rows gives FALSE.
					if (dtCommissioneFilteredByAzienda.Rows.Count == 1)
					{
						theCustomFieldDefinition.Value = "TRUE";
					}
					else
					{
						theCustomFieldDefinition.Value = "FALSE";
					}

					return theCustomFieldDefinition;

				case "CUSTOM_A_TERMRAPPAZIENDA":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_A_TERMRAPPAZIENDA";
					theCustomFieldDefinition.Editable = true;
					return theCustomFieldDefinition;

				case "CUSTOM_B_ALTRO":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_B_ALTRO";
					theCustomFieldDefinition.Editable = true;
					return theCustomFieldDefinition;

				case "CUSTOM_C_RIMDAQUESTOORGANO":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_C_RIMDAQUESTOORGANO";
					theCustomFieldDefinition.Editable = true;
					return theCustomFieldDefinition;

				case "CUSTOM_D_RIMDATUTTIORGANI":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_D_RIMDATUTTIORGANI";
					theCustomFieldDefinition.Editable = true;
					return theCustomFieldDefinition;

				case "CUSTOM_E_TERMRAPPAZIENDA":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_E_TERMRAPPAZIENDA";
					theCustomFieldDefinition.Editable = true;
					return theCustomFieldDefinition;

				case "CUSTOM_F_ALTRO":
					theCustomFieldDefinition = new CustomFieldDefinition();
					theCustomFieldDefinition.FieldName = "CUSTOM_F_ALTRO";
					theCustomFieldDefinition.Editable = true;
					return theCustomFieldDefinition;

				// Unknown field names give null, and TELNEREXOnRetrieveCustomFields would add that null
				// to its list.
				default:
					return theCustomFieldDefinition;
			}
		}

		/// <summary>
		/// Asks for the seven fields in a fixed order and returns them in that order. Each call
		/// goes through the override above, so the CUSTOM_MONOCOMMISSIONE entry costs a COMP read
		/// and a query every time the list is built.
		/// </summary>
		protected override List<CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData, string theOwnerEntityId, string theEntityId)
		{
			List<CustomFieldDefinition> theCustomFieldsDefinition = new List<CustomFieldDefinition>();

			CustomFieldDefinition theCustomFieldDefinition = null;


			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_MONOCOMMISSIONE", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_A_TERMRAPPAZIENDA", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_B_ALTRO", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_C_RIMDAQUESTOORGANO", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_D_RIMDATUTTIORGANI", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_E_TERMRAPPAZIENDA", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			theCustomFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_F_ALTRO", theCustomData, theOwnerEntityId, theEntityId);
			theCustomFieldsDefinition.Add(theCustomFieldDefinition);

			return theCustomFieldsDefinition;

		}

		/// <summary>
		/// Each element of theValues is cast to an object array that holds the field name at index
		/// 0 and its value at index 1. Any other shape throws and ends in the catch, which returns
		/// false with the exception as the error.
		/// </summary>
		protected override bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData, out string theSuccessMessage, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSuccessMessage = "";
				// The out values are set first so that every return path has them assigned; the
				// catch sets them again for the failure path.
				theErrorMessage = null;
				theServerData = null;

				COMP myCOMP = (COMP)theBoundEntity;
				bool isAzione1 = false;
				bool isAzione2 = false;
				bool isAzione3 = false;
				bool isAzione4 = false;
				bool isAzione5 = false;


				foreach (object theValueSingle in theValues)
				{
					object[] theSingleValue = (object[])theValueSingle;
					switch (theSingleValue[0].ToString())
					{
						case "CUSTOM_A_TERMRAPPAZIENDA":
							// Only the exact text True counts as checked, which is what a bool's
							// ToString gives; anything else, including lowercase true, leaves the
							// flag false.
							if (theSingleValue[1].ToString() == "True")
							{
								isAzione1 = true;
							}
							break;

						case "CUSTOM_B_ALTRO":
							if (theSingleValue[1].ToString() == "True")
							{
								isAzione2 = true;
							}
							break;

						case "CUSTOM_C_RIMDAQUESTOORGANO":
							if (theSingleValue[1].ToString() == "True")
							{
								isAzione3 = true;
							}
							break;

						case "CUSTOM_E_TERMRAPPAZIENDA":
							if (theSingleValue[1].ToString() == "True")
							{
								isAzione4 = true;
							}
							break;

						case "CUSTOM_F_ALTRO":
							if (theSingleValue[1].ToString() == "True")
							{
								isAzione5 = true;
							}
							break;

					}
				}


				ErrorMessage myErrorMessage = null;
				int componentiNonEliminati = 0;

				// The else-if chain runs a single action even when several boxes are checked, with
				// priority A, B, C, E, F; for example, with A and F both checked only the A batch
				// runs.
				if (isAzione1)
				{
					// A passes true then false to the batch call, while E and F below pass true,
					// true and false, true, so the three batch actions differ only in those two
					// flags.
					if (!myCOMP.TELNEREX_EliminazioneBatch(null, SessionManager.GetCompanyId(Session), true, false, out componentiNonEliminati, out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}
				}
				else if (isAzione2)
				{
					// B and C both delete the single record with the same "ALTRO" argument and
					// leave componentiNonEliminati at 0.
					if (!myCOMP.Delete(null, null, "ALTRO", out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}
				}
				else if (isAzione3)
				{
					if (!myCOMP.Delete(null, null, "ALTRO", out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}
				}
				else if (isAzione4)
				{
					if (!myCOMP.TELNEREX_EliminazioneBatch(null, SessionManager.GetCompanyId(Session), true, true, out componentiNonEliminati, out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}
				}
				else if (isAzione5)
				{
					if (!myCOMP.TELNEREX_EliminazioneBatch(null, SessionManager.GetCompanyId(Session), false, true, out componentiNonEliminati, out myErrorMessage))
					{
						throw new ErrorMessageException(myErrorMessage);
					}
				}

				// componentiNonEliminati counts bodies the removal skipped for lack of authorisation, so 0
				// means success. When nothing was checked it also stays 0, and the success text is
				// still shown.
				if (componentiNonEliminati == 0)
				{
					//PERFETTO
					theSuccessMessage = "Rappresentante eliminato con successo.";
				}
				else
				{
					//RIMOZIONE NON RIUSCITA
					theSuccessMessage = "Non è stato possibile eliminare il rappresentante da n. " + componentiNonEliminati + " organi collegiali perchè non si dispone delle autorizzazioni necessarie.";
				}


				// Returns true whenever no exception occurred, including when no option was
				// selected.
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSuccessMessage = null;
				theServerData = null;
				return false;
			}
		}

		/// <summary>
		/// A definition is always created, but it is returned only for ALERT_ULTIMOCOMPONENTE;
		/// other names go to the base class.
		/// </summary>
		protected override AlertDefinition TELNEREXOnRetrieveAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
		{

			AlertDefinition myAlertDefinition = new AlertDefinition();

			if (theAlertName == "ALERT_ULTIMOCOMPONENTE")
			{
				// The text starts empty, so the alert carries no message unless every condition
				// below holds.
				myAlertDefinition.TELNEREXText = "";
				myAlertDefinition.TELNEREXStatus = "warning";
				myAlertDefinition.TELNEREXName = theAlertName;

				ErrorMessage theErrorMessage = null;
				COMP myCOMP = (COMP)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
				myCOMP.ID_RGD = theEntityId;

				if (!myCOMP.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				// The owning COMM comes from the COMP's IDCOMMIS_UID, so the COMP read has to
				// succeed first.
				COMM myCOMM = (COMM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(COMM), SessionManager.GetAccountId(Session));
				myCOMM.ID_RGD = myCOMP.IDCOMMIS_UID;
				if (!myCOMM.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				List<RUOL> myRuoli = null;
				if (!myCOMM.GetRuoliCommissioneBySession(SessionManager.GetSessionId(Session), out myRuoli, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				// The last-member check runs only when the session holds no roles on this
				// commission and the COMM has CONGESCM_SNG set. Otherwise the text stays empty;
				// for example, a single session role is enough to skip the check.
				if (myRuoli.Count == 0 && myCOMM.CONGESCM_SNG)
				{
					bool isUltimoComponente = false;
					if (!myCOMP.TELNEREX_GetUltimoComponente(null, SessionManager.GetCompanyId(Session), out isUltimoComponente, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Only a true result from TELNEREX_GetUltimoComponente sets the warning text.
					if (isUltimoComponente)
					{
						myAlertDefinition.TELNEREXText = "Attenzione! Si sta per rimuovere l’ultimo rappresentante per questo organo collegiale. Se l’intenzione è quella di sostituire il rappresentante con un'altra persona, aggiungere prima il nuovo rappresentante e poi procedere con la rimozione del rappresentante attuale. Se questo non è il caso, allora rispondere alle domande che seguono per completare la procedura di eliminazione.";
					}
				}



				return myAlertDefinition;
			}
			else
			{
				return base.TELNEREXOnRetrieveAlertDefinition(theAlertName, theOwnerEntityId, theEntityId);
			}



		}
	}
}
