/*
 * Backs a ticket-estimate custom form. It declares three buttons: two set the ticket's native
 * status to accept or reject the estimate and then reload the form, and the third opens another
 * custom form with the entity id and the current account id joined by '|'. Each read-only field is
 * built by reading the ticket named in the custom data, fetching its estimate-acceptance event and
 * that event's owner, and formatting dates and the duration range as text. Executing the form does
 * no work beyond reporting success.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
	/// <summary>
	/// Form CRM_TOOL3 - Controller MVC per i metodi server-side associati al relativo CustomForm
	/// </summary>
	/// <remarks>
	/// <note>
	/// Classe auto-generata dal Designer - Rilevatori di Visual Studio. Non rimuovere.
	/// </note>
	/// </remarks>
	public class CRM_TOOL3Controller : ControllerCustomFormBase
	{
		/// <summary>
		/// Renders the view for this form with no model.
		/// </summary>
		public ActionResult CRM_TOOL3()
		{
			return View();
		}

		#region ==================================================================== EVENT PROCESSING OVERRIDES
		
		/// <summary>
		/// These three buttons are declared here. Each is then resolved by name in
		/// TELNEREXOnRetrieveButtonDefinition, so the names must match exactly.
		/// </summary>
		public override CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
		{
			CustomFormDefinition retVal = new CustomFormDefinition();
			
			// These names are the keys the button switch matches, and a renamed entry gets a null
			// definition there.
			retVal.TELNEREXButtonDeclarations.Add("CMD_ACCETTA");
			retVal.TELNEREXButtonDeclarations.Add("CMD_RIFIUTA");
			retVal.TELNEREXButtonDeclarations.Add("CMD_AGGCOMMENTO");
			
			return retVal;
		}

		protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(String theButtonName, String theOwnerEntityId, String theEntityId, string theCustomData)
		{
			// Recupero l'id dell'utente corrente
			String userId = Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session);

			ButtonDefinition retVal = null;
				
			// Any name not listed falls through and returns null.
			switch (theButtonName)
			{
				case "CMD_ACCETTA":
					retVal = new ButtonDefinition();
					retVal.TELNEREXOnClickFunction = AccettaStima;
					break;

				case "CMD_RIFIUTA":
					retVal = new ButtonDefinition();
					retVal.TELNEREXOnClickFunction = RifiutaStima;
					break;

				case "CMD_AGGCOMMENTO":
					retVal = new ButtonDefinition();
					retVal.TELNEREXRequireExistingEntity = true;
					retVal.TELNEREXCustomFormToOpen = "CRM_TOOL1";
					// Packs the current entity id and account id as "entityId|userId" for the
					// opened form, e.g. "T42|U7".
					retVal.TELNEREXCustomData = $"{theEntityId}|{userId}";
					break;

			}
			return retVal;
		}

		/// <summary>
		/// Sets the bound ticket to status "INLAV". A failed status change throws instead of
		/// returning false, so the result object is only built on success.
		/// </summary>
		bool AccettaStima(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
		{
			// Effettuo il cast
			TICK ticket = (TICK)theBoundEntity;

			// Imposto lo stato 'in lavorazione'
			BoundEntity.SetNativeStatusResult retVal = ticket.SetNativeStatus("INLAV", null, null, out theErrorMessage);

			// Verifico se c'e' stato un errore
			if (retVal != BoundEntity.SetNativeStatusResult.Success)
			{
				// The error filled in by SetNativeStatus is rethrown as an exception rather than
				// passed back through the out parameter.
				throw new ErrorMessageException(theErrorMessage);
			}

			// Ritorno l'oggetto con il messaggio di esito operazione
			theButtonResult = new buttonResult();
			// Reloading lets the form show the ticket in its new status.
			theButtonResult.reloadForm = true;
			theButtonResult.successMessage = "La stima è stata accettata.";

			return true;
		}

		/// <summary>
		/// Same flow as AccettaStima, but the target status is "STIRI".
		/// </summary>
		bool RifiutaStima(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
		{
			// Effettuo il cast
			TICK ticket = (TICK)theBoundEntity;

			// Imposto lo stato di stima rifiutata
			BoundEntity.SetNativeStatusResult retVal = ticket.SetNativeStatus("STIRI", null, null, out theErrorMessage);

			// Verifico se c'e' stato un errore
			if (retVal != BoundEntity.SetNativeStatusResult.Success)
			{
				throw new ErrorMessageException(theErrorMessage);
			}

			// Ritorno l'oggetto con il messaggio di esito operazione
			theButtonResult = new buttonResult();			
			theButtonResult.reloadForm = true;
			theButtonResult.successMessage = "La stima è stata rifiutata.";

			return true;
		}

		/// <summary>
		/// Expects theCustomData as "ticketId|userId". Every call reads the ticket, the event and
		/// the owner again, whichever field is asked for.
		/// </summary>
		protected override CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(String theFieldName, String theCustomData, String theOwnerEntityId, String theEntityId)
		{
			// Recupero i parametri dalla stringa passata
			string ticketId = theCustomData.Split('|')[0];
			// If theCustomData contains no '|', indexing [1] throws IndexOutOfRangeException, and
			// a null theCustomData throws on Split.
			string userId = theCustomData.Split('|')[1];

			// Recupero il ticket
			ErrorMessage retErr = null;
			// The entity is created for the endpoint matching the request's host header and for
			// the session account, and it is then loaded by id.
			TICK actualTicket = (TICK)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(TICK), SessionManager.GetAccountId(Session));
			actualTicket.ID_RGD = ticketId;

			if (!actualTicket.Read(out retErr))
			{
				throw new ErrorMessageException(retErr);
			}

			// Recupero l'eventuale evento di accettazione stima
			EVEN actualEvent = null;
			
			// The call can succeed while leaving actualEvent null, meaning there is no acceptance
			// event. In that case every field value below stays null.
			if (!actualTicket.GetEventoInAccettazioneStima(out actualEvent, out retErr)) 
			{
				throw new ErrorMessageException(retErr);
			}

			// Se lo trovo recupero il valore delle variabili altrimenti
			// li lascio a null
			string autore = null;
			string stimaValidaFino = null;
			string stimaConsegnataInData = null;
			string tempiRealizzazione = null;
			string testo = null;

			if (actualEvent != null)
			{
				DateTime? validaFino = actualEvent.STDTSCAD_DTC;
				DateTime? consegnataInData = actualEvent.STDTRILA_DTC;
				// The minimum and maximum durations are cast to long only to build the text range.
				long minStima = (long)actualEvent.STDURMIN_ING;
				long maxStima = (long)actualEvent.STDURMAX_ING;

				// Istanzio l'owner
				USER owner = (USER)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(USER), SessionManager.GetAccountId(Session));
				// The event's owner id selects which user record supplies the author name.
				owner.ID_RGD = actualEvent.OWNER_OWN;

				// Effettuo la lettura
				if (!owner.Read(out retErr)) 
				{
					throw new ErrorMessageException(retErr);
				}

				// Recupero il nome dell'autore
				autore = owner.FULLNAME_TXG;

				// Recupero i campi di formattazione
				stimaValidaFino = validaFino.HasValue ? validaFino.Value.ToShortDateString() : null;
				// ToShortDateString follows the current thread culture, so the same date can
				// render differently per server locale.
				stimaConsegnataInData = consegnataInData.HasValue ? consegnataInData.Value.ToShortDateString() : null;
				// For example, 30 and 90 give "tra 30 e 90 minuti".
				tempiRealizzazione = $"tra {minStima.ToString()} e {maxStima.ToString()} minuti";	

				// Recupero il testo
				testo = actualEvent.TESTO_TXC;			
			}

			// Inizializzo il custom field
			CustomFieldDefinition retVal = null;

			// Each known field is returned as non-editable, with FieldName set to the requested
			// name.
			switch (theFieldName)
			{
				case "CUSTOM_AUTORE":
					retVal = new CustomFieldDefinition();
					retVal.FieldName = "CUSTOM_AUTORE";
					retVal.Editable = false;
					retVal.Value = autore;
					return retVal;

				case "CUSTOM_VALSTIMA":
					retVal = new CustomFieldDefinition();
					retVal.FieldName = "CUSTOM_VALSTIMA";
					retVal.Editable = false;
					retVal.Value = stimaValidaFino;
					return retVal;

				case "CUSTOM_CONSSTIMA":
					retVal = new CustomFieldDefinition();
					retVal.FieldName = "CUSTOM_CONSSTIMA";
					retVal.Editable = false;
					retVal.Value = stimaConsegnataInData;
					return retVal;

				case "CUSTOM_TEMPIREAL":
					retVal = new CustomFieldDefinition();
					retVal.FieldName = "CUSTOM_TEMPIREAL";
					retVal.Editable = false;
					retVal.Value = tempiRealizzazione;
					return retVal;

				case "CUSTOM_TESTO":
					retVal = new CustomFieldDefinition();
					retVal.FieldName = "CUSTOM_TESTO";
					retVal.Editable = false;
					retVal.Value = testo;
					return retVal;

				// Unknown field names return null.
				default:
					return retVal;
			}
		}

		/// <summary>
		/// Calls the per-field method once for each of the five names, so building the list reads
		/// the ticket five times. The list order set here is the order the fields are added in.
		/// </summary>
		protected override List<CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData, String theOwnerEntityId, String theEntityId)
		{
			List<CustomFieldDefinition> retVal = new List<CustomFieldDefinition>();

			CustomFieldDefinition autore = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_AUTORE", theCustomData, theOwnerEntityId, theEntityId);
			CustomFieldDefinition validitaStima = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_VALSTIMA", theCustomData, theOwnerEntityId, theEntityId);
			CustomFieldDefinition consegnataStima = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_CONSSTIMA", theCustomData, theOwnerEntityId, theEntityId);
			CustomFieldDefinition tempiRealizzazione = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_TEMPIREAL", theCustomData, theOwnerEntityId, theEntityId);
			CustomFieldDefinition testo = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_TESTO", theCustomData, theOwnerEntityId, theEntityId);

			// A null definition would be added as is, but all five names are matched by the
			// switch.
			retVal.Add(autore);
			retVal.Add(validitaStima);
			retVal.Add(consegnataStima);
			retVal.Add(tempiRealizzazione);
			retVal.Add(testo);

			return retVal;
		}

		#endregion


		#region ==================================================================== CUSTOM FORM PROCESSING

		/// <summary>
		/// Ignores the bound entity and the submitted values, clears every out parameter and
		/// reports success.
		/// </summary>
		protected override bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, Object[] theValues, String theCustomData, out Object theServerData, out String theSuccessMessage, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theSuccessMessage = null;
				theServerData = null;

				return true;
			}
			catch (Exception ex)
			{
				// The catch wraps any exception into an ErrorMessage and returns false instead of
				// rethrowing.
				theErrorMessage = new ErrorMessage(ex);
				theSuccessMessage = null;
				theServerData = null;
				return false;
			}
		}

		
		#endregion


	}
}
