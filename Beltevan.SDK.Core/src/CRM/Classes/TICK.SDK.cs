/*
 * Binds a ticket record to table MDL_CRM_TICK through BoundEntity and adds the ticket's business
 * rules on top of the platform's persistence hooks. Several nullable date fields each mark when
 * the ticket entered a native status, and the status codes in their attributes are the same codes
 * the SetNativeStatus hooks switch on. OnBeforeCreate numbers the ticket, and OnBeforeUpdate
 * checks the text and the commessa/costo variabile pair. The status hooks veto transitions using
 * the CVAR and EVEN data, then recompute deadlines through CalcolaDataInterventoEChiusura and
 * write them back. The UI* methods build key/text lists for selectors and show the ticket's stored
 * value once the ticket has left BOZZA.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
	/// <summary>
	/// Each public field maps to the column named by the first FieldBinding argument, which can
	/// differ from the field name: IDLINT_UID binds to IDLINT___UID and TESTO_TXC to TESTO____TXC.
	/// </summary>
	[TableBinding("MDL_CRM_TICK", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CRM-TICK")]
	public class TICK : BoundEntity
	{
		[PartNumber("EN7376CD")]
		[FieldBinding("IDACCCMS_UID", null, true, true, "Id Account CMS")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.ACCN))]
		public string IDACCCMS_UID;

		/// <summary>
		/// OnBeforeUpdate checks this value together with IDCOSVAR_UID through
		/// VERIFICACOSTOVARIABILECOMMESSA. UIWebCrmGetListaCommesse offers the candidate values.
		/// </summary>
		[PartNumber("IN6366ED")]
		[FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(COMM))]
		public string IDCOMMES_UID;

		/// <summary>
		/// OnBeforeSetNativeStatus reads this CVAR on every status change. Its STIMA_SNG flag
		/// decides whether a ticket in ATTES may move to STIMA or to INLAV.
		/// </summary>
		[PartNumber("UN4376AD")]
		[FieldBinding("IDCOSVAR_UID", null, true, true, "Id Costo Variabile del Piano Tariffario della Commessa")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(CVAR))]
		public string IDCOSVAR_UID;

		/// <summary>
		/// When this is null, GetSummary adds no client name and both codifica selectors return
		/// empty lists without querying.
		/// </summary>
		[PartNumber("EN8376CD")]
		[FieldBinding("IDCLIENT_UID", null, false, true, "Id Cliente Contabilità")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.CUST))]
		public string IDCLIENT_UID;

		/// <summary>
		/// It is the only UID field here whose FieldRuleString flag is false.
		/// CalcolaDataInterventoEChiusura returns true and does nothing when it is null.
		/// </summary>
		[PartNumber("EN6396HD")]
		[FieldBinding("IDLINT___UID", null, true, true, "Id Livello di Intervento del Ticketing")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(LINT))]
		public string IDLINT_UID;

		/// <summary>
		/// Chosen from UIGetListaCodificheInterneCliente. The sub-code selector receives it as the
		/// CODIFINT_TXG parent key.
		/// </summary>
		[PartNumber("DN1366ID")]
		[FieldBinding("CODIFINT_TXG", null, true, true, "Codifica interna del Ticket")]
		[FieldRuleString("TXG", false)]
		public string CODIFINT_TXG;

		/// <summary>
		/// Entering COMPL from INLAV first has to pass the event tariff check in
		/// OnBeforeSetNativeStatus.
		/// </summary>
		[PartNumber("AN2366DD")]
		[FieldBinding("DATACHIU_DTC", null, true, true, "Data di Completamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("Completato", "COMPL")]
		[FieldStatusTransition("INLAV", 10, "Completa")]
		public DateTime? DATACHIU_DTC;

		[PartNumber("IN8376CD")]
		[FieldBinding("DATASTIM_DTC", null, true, true, "Data di messa in Stima")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("In stima", "STIMA")]
		[FieldStatusTransition("ATTES", 10, "Metti in stima")]
		public DateTime? DATASTIM_DTC;

		/// <summary>
		/// AggiornaTicketDaEventi rewrites it as the sum of INSMINUT_ING over the ticket's EVEN
		/// rows. For example, events of 30, 45 and 15 minutes give 90.
		/// </summary>
		[PartNumber("NN2366DD")]
		[FieldBinding("TOTMINUT_ING", null, true, false, "Conteggio Totale Minuti")]
		[FieldRuleNumeric("ING", 0)]
		public Int64 TOTMINUT_ING;

		/// <summary>
		/// Once the ticket is out of BOZZA, OnBeforeUpdate rejects any change to this text other
		/// than a change of letter case.
		/// </summary>
		[PartNumber("AN8366DD")]
		[FieldBinding("TESTO____TXC", null, true, true, "Testo")]
		[FieldRuleString(0, 900, null, true)]
		public string TESTO_TXC;

		[PartNumber("IN9376CD")]
		[FieldBinding("DATAACCE_DTC", null, true, true, "Data di messa in accettazione stima")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("In accettazione stima", "STIAC")]
		[FieldStatusTransition("STIMA", 10, "Invia per accettazione")]
		public DateTime? DATAACCE_DTC;

		[PartNumber("JN0366ED")]
		[FieldBinding("TELEFONO_TXC", null, true, true, "Contatto Telefonico")]
		[FieldRuleString(0, 50, null, true)]
		public string TELEFONO_TXC;

		[PartNumber("AN5366DD")]
		[FieldBinding("DATAULAG_DTC", null, true, false, "Data Ultimo Aggiornamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		public DateTime? DATAULAG_DTC;

		/// <summary>
		/// Set by CalcolaDataInterventoEChiusura while the status is ATTES. The calculation starts
		/// from DTACCODA_DTC and adds the level's MINPRCAR_ING minutes over its time bands.
		/// </summary>
		[PartNumber("LN9376CD")]
		[FieldBinding("DATAINTE_DTC", null, true, false, "Data di Intervento")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		public DateTime? DATAINTE_DTC;

		/// <summary>
		/// Four transitions into ANNUL share the label Annulla, one from each of ATTES, INLAV,
		/// STIMA and STIAC, with orders 10 to 40.
		/// </summary>
		[PartNumber("AN4366DD")]
		[FieldBinding("DATAANNU_DTC", null, true, true, "Data di Annullamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("Annullato", "ANNUL")]
		[FieldStatusTransition("ATTES", 10, "Annulla")]
		[FieldStatusTransition("INLAV", 20, "Annulla")]
		[FieldStatusTransition("STIMA", 30, "Annulla")]
		[FieldStatusTransition("STIAC", 40, "Annulla")]
		public DateTime? DATAANNU_DTC;

		[PartNumber("DN2366ID")]
		[FieldBinding("SUBCODIN_TXG", null, true, true, "Subcodifica Interna del Ticket")]
		[FieldRuleString("TXG", false)]
		public string SUBCODIN_TXG;

		/// <summary>
		/// OnBeforeCreate assigns it from GETLASTTICKETNUMBER. GetSummary prints it with grouping
		/// digits.
		/// </summary>
		[PartNumber("AN6366DD")]
		[FieldBinding("NUMERO___ING", null, false, false, "Numero")]
		[FieldRuleNumeric("ING", 0)]
		public Int64 NUMERO_ING;

		/// <summary>
		/// INLAV has three listed sources: ATTES, STIAC and COMPL. This date is the starting point
		/// for DTCHIMAX_DTC.
		/// </summary>
		[PartNumber("CN3396BD")]
		[FieldBinding("DTPRINC__DTC", null, true, true, "Data di messa in lavorazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("In lavorazione", "INLAV")]
		[FieldStatusTransition("ATTES", 10, "Metti in lavorazione")]
		[FieldStatusTransition("STIAC", 20, "Accetta stima")]
		[FieldStatusTransition("COMPL", 30, "Riapri")]
		public DateTime? DTPRINC_DTC;

		/// <summary>
		/// Defaults to GETDATE() in the binding. Its transition has a null source and order 0.
		/// GetSummary falls back to this date when DTACCODA_DTC is null.
		/// </summary>
		[PartNumber("PN2396CD")]
		[FieldBinding("DTBOZZA__DTC", "GETDATE()", false, false, "Data di creazione in bozza")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true)]
		[FieldStatusBinding("In Bozza", "BOZZA")]
		[FieldStatusTransition(null, 0, "Crea in bozza")]
		public DateTime? DTBOZZA_DTC;

		/// <summary>
		/// Entering ATTES from BOZZA makes OnAfterSetNativeStatus compute DATAINTE_DTC from this
		/// date.
		/// </summary>
		[PartNumber("MN4396ED")]
		[FieldBinding("DTACCODA_DTC", null, true, true, "Data di invio e messa in attesa")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("In attesa", "ATTES")]
		[FieldStatusTransition("BOZZA", 10, "Invia")]
		public DateTime? DTACCODA_DTC;

		[PartNumber("MN5396ED")]
		[FieldBinding("DTSTIRIF_DTC", null, true, true, "Data di rifiuto stima")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[FieldStatusBinding("Stima rifiutata", "STIRI")]
		[FieldStatusTransition("STIAC", 10, "Rifiuta")]
		public DateTime? DTSTIRIF_DTC;

		/// <summary>
		/// Set by CalcolaDataInterventoEChiusura while the status is INLAV, as DTPRINC_DTC plus the
		/// level's MINCHIUS_ING minutes.
		/// </summary>
		[PartNumber("EN5396HD")]
		[FieldBinding("DTCHIMAX_DTC", null, true, false, "Data chiusura massima")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		public DateTime? DTCHIMAX_DTC;

		public const string STATO_BOZZA = "In bozza";
		public const string STATO_IN_ATTESA = "In attesa";
		public const string STATO_DA_STIMARE = "Da stimare";
		public const string STATO_DA_ACCETTARE = "Da accettare";
		public const string STATO_IN_LAVORAZIONE = "In lavorazione";
		public const string STATO_CHIUSO = "Chiuso";
		public const string STATO_ANNULLATO = "Annullato";

		/// <summary>
		/// Produces text such as "N.1,234 del 05/03/2024 14:30". The grouping separator of "#,##0"
		/// follows the current culture, so 1234 may also print as "1.234". A client contact name is
		/// appended in parentheses when IDCLIENT_UID is set.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				DateTime? theDataCreazione = this.DTACCODA_DTC;
				// Prefers the date the ticket was sent; a ticket still in draft shows its creation
				// date instead.
				if (theDataCreazione == null) theDataCreazione = this.DTBOZZA_DTC;
				// If both dates are null, .Value throws, and the catch turns that into a false
				// return with a null summary.
				theSummaryText = "N." + this.NUMERO_ING.ToString("#,##0") + " del " + theDataCreazione.Value.ToString("dd/MM/yyyy HH:mm");

				if (this.IDCLIENT_UID != null)
				{
					// Two reads in the caller's transaction: first the accounting customer, then
					// the CONT contact it points to through IDCONTAT_UID. Either read failing
					// aborts the whole summary.
					Modules.CNT.Classes.CUST theCliente = new Modules.CNT.Classes.CUST();
					theCliente.ID_RGD = this.IDCLIENT_UID;
					if (theCliente.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					Modules.SEG.Classes.CONT theReferenteCliente = new Modules.SEG.Classes.CONT();
					theReferenteCliente.ID_RGD = theCliente.IDCONTAT_UID;
					if (theReferenteCliente.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					// A company name takes precedence. Otherwise the surname and first name are
					// joined by a space.
					if (theReferenteCliente.AZNDNOME_DNM != null)
					{
						theSummaryText += " (" + theReferenteCliente.AZNDNOME_DNM + ")";
					}
					else
					{
						theSummaryText += " (" + theReferenteCliente.PERSCOGN_COG + " " + theReferenteCliente.PERSNOME_NOM + ")";
					}
				}

				return true;

			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Returning false with a LogicalViolation message vetoes the status change. The CVAR read
		/// runs before the switch, so a failed read stops every transition, including pairs the
		/// switch does not list.
		/// </summary>
		protected override bool OnBeforeSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
		{
			try
			{
				CVAR theCostoVariabile = new CVAR();
				theCostoVariabile.ID_RGD = this.IDCOSVAR_UID;
				if(theCostoVariabile.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				// The key joins both codes in upper case with "-", so "attes" to "stima" becomes
				// "ATTES-STIMA". Any pair not listed below is allowed.
				switch(theCurrentNativeStatusCode.ToUpper() + "-" + theTargetNativeStatusCode.ToUpper())
				{
					// An estimate is only allowed when the ticket's costo variabile requires one.
					case "ATTES-STIMA":
						if(theCostoVariabile.STIMA_SNG == false)
						{
							theErrorMessage = new ErrorMessage("Non è possibile effettuare una Stima perché il Costo variabile selezionato nel Ticket non la prevede.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
							return false;
						}
					break;

					// This is the mirror rule: a costo variabile that requires an estimate forces
					// the ticket through STIMA before work can start.
					case "ATTES-INLAV":
						if(theCostoVariabile.STIMA_SNG == true)
						{
							theErrorMessage = new ErrorMessage("Non è possibile mettere in lavorazione il Ticket perché il Costo variabile selezionato prevede prima una Stima.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
							return false;
						}
					break;

					// Loads every EVEN row linked to this ticket through IDTICKET_UID and asks
					// each event for its applicable tariffs.
					case "INLAV-COMPL":
						EVEN theEvento;
						DataTable theEventi;
						theEvento = new EVEN();
						theEventi = new DataTable();
						if (theEvento.Read(new BoundEntity.ParentReference(this, "IDTICKET_UID"), theEventi, theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
						
						foreach (DataRow theEventoRow in theEventi.Rows)
						{
    						theEvento = new EVEN();
    						theEvento.LoadFromDataRow(theEventoRow);

    						DataTable theApplicabili = null;
    						if (theEvento.GetTariffeApplicabili(theSqlTransaction, out theApplicabili, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

    						// Completion is blocked only when an event matches more than one
    						// tariff; zero or one matching tariff passes. The first such event's
    						// summary is named in the message.
    						if(theApplicabili.Rows.Count > 1) 
    						{
								string theNomeEvento = null;
								if (theEvento.GetSummary(theSqlTransaction, out theNomeEvento, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
								
								theErrorMessage = new ErrorMessage("Non è possibile completare il Ticket perché non è stato possibile determinare la Tariffa da applicare almeno ad uno degli Eventi ("+theNomeEvento+"). Modificare la configurazione del Piano Tariffario del Ticket.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;

							}
						}
						break;
				}

				return true;

			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Runs after the status has changed and handles only two pairs. Each pair recomputes a
		/// deadline and writes the ticket back in the same transaction. Both target statuses, ATTES
		/// and INLAV, have a branch in CalcolaDataInterventoEChiusura.
		/// </summary>
		protected override bool OnAfterSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				switch(thePreviousNativeStatusCode.ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper())
				{
					case "BOZZA-ATTES":
						if(this.CalcolaDataInterventoEChiusura(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
						// A write result other than Success becomes an exception, so the hook
						// returns false with the write's error message.
						if(this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
					break;

					case "ATTES-INLAV":
						if(this.CalcolaDataInterventoEChiusura(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
						if(this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
						break;	
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// NUMERO_ING is set here so the number is in place before the record is inserted. The
		/// query runs inside the caller's transaction.
		/// </summary>
		protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Determinare il numero del Ticket leggendo il progressivo da database
				Int64 theLastTicketNumber = 0;
				if (this.GetLastTicketNumber(theSqlTransaction, out theLastTicketNumber, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				this.NUMERO_ING = theLastTicketNumber;
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Two checks run before every update. The first runs only outside BOZZA: the stored row is
		/// reloaded and its text compared with this one. The second runs in every status: the
		/// commessa/costo variabile pair is verified.
		/// </summary>
		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				if (GetNativeStatusCode() != "BOZZA")
				{
					// A fresh instance holds the stored row, leaving this instance's pending
					// values untouched for the comparison.
					TICK theTick = new TICK(){ID_RGD = ID_RGD};
					if (theTick.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					// The comparison ignores case, so changing "Stampante" to "STAMPANTE" passes
					// while any other edit throws.
					if (theTick.TESTO_TXC.ToLower() != this.TESTO_TXC.ToLower())
					{
						throw new ErrorMessageException(new ErrorMessage("Se il Ticket è in uno stato diverso dalla bozza non è possibile modificarne il testo.",ErrorMessage.ErrorMessageTypes.LogicalViolation));
					}
				}

				DataTable theDataTable = null;
				if (SqlServerDriver.ReadCustomTable(new Queries.VERIFICACOSTOVARIABILECOMMESSA { INPUT_ID_COMMESSA = { Value = this.IDCOMMES_UID }, INPUT_ID_COSTOVARIABILE = { Value = this.IDCOSVAR_UID } }, theSqlTransaction, out theDataTable, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				// An empty result from the verification query means the pair does not match, and
				// the update is refused.
				if (theDataTable.Rows.Count == 0)
				{
					throw new ErrorMessageException(new ErrorMessage("Il costo variabile selezionato non è compatibile con la commessa del ticket.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Handles children before delegating to the base hook. First it deletes the EVEN rows
		/// linked through IDTICKET_UID. Then it unlinks each INCI incident by clearing IDTICKET_UID
		/// and updating it. A failure in either step returns false before base.OnBeforeDelete runs.
		/// </summary>
		protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				EVEN theEvento;
				theEvento = new EVEN();
				if (theEvento.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTICKET_UID"), out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				Modules.PSW.Classes.INCI theIncident;
				DataTable theIncidents;
				theIncident = new Modules.PSW.Classes.INCI();
				theIncidents = new DataTable();
				if (theIncident.Read(new BoundEntity.ParentReference(this, "IDTICKET_UID"), theIncidents, theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theIncidentRow in theIncidents.Rows)
				{
					Modules.PSW.Classes.INCI theIncidentRow_INCI = new Modules.PSW.Classes.INCI();
					theIncidentRow_INCI.LoadFromDataRow(theIncidentRow);
					// Incidents are kept; only their link to this ticket is cleared.
					theIncidentRow_INCI.IDTICKET_UID = null;
					if (theIncidentRow_INCI.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Builds the code selector for the ticket's client, with the default value left null.
		/// Without a client the list stays empty and the method returns true. These reads use no
		/// transaction.
		/// </summary>
		public bool UIGetListaCodificheInterneCliente(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCodificheInterneCliente, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaCodificheInterneCliente = new List<KeyValuePair<object, string>>();

				Modules.CNT.Classes.CUST theCliente = null;
				if (IDCLIENT_UID != null)
				{
					theCliente = new Modules.CNT.Classes.CUST();
					theCliente.ID_RGD = this.IDCLIENT_UID;
					if (theCliente.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
				}

				if (theCliente != null)
				{
					DataTable theDataTable = null;
					if (SqlServerDriver.ReadCustomTable(new Queries.LISTCODIFICHETICKETCLIENTE { INPUT_ID_CLIENTE_CONTABIL = { Value = theCliente.ID_RGD } }, out theDataTable, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					bool theCodificaPresente = false;
					foreach (DataRow theCodifica in theDataTable.Rows)
					{
						CDIT theCDIT = new CDIT();
						theCDIT.LoadFromDataRow(theCodifica);

						// The display text is "CODE - DESCRIPTION", or the bare code when the
						// description is null, e.g. "A12 - Hardware" or "A12".
						string theCodificaText = (theCDIT.DESCRIZ_TXG == null) ? theCDIT.CODICE_TXG : (theCDIT.CODICE_TXG + " - " + theCDIT.DESCRIZ_TXG);

						theListaCodificheInterneCliente.Add(new KeyValuePair<object, string>(theCDIT.CODICE_TXG, theCodificaText));

						// Matching ignores case, so a stored "a12" counts as present when the
						// table has "A12".
						if (CODIFINT_TXG != null && CODIFINT_TXG.ToLower() == theCDIT.CODICE_TXG.ToLower())
						{
							theCodificaPresente = true;

						}
					}

					// A stored code that is no longer in the client's table is appended as its own
					// key and text, so the selector can still show the current value.
					if (CODIFINT_TXG != null && !theCodificaPresente)
					{
						theListaCodificheInterneCliente.Add(new KeyValuePair<object, string>(CODIFINT_TXG, CODIFINT_TXG));
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaCodificheInterneCliente = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Same pattern as UIGetListaCodificheInterneCliente, but the parent code comes from
		/// theParentKeys["CODIFINT_TXG"] rather than from the field. With no parent code the method
		/// returns an empty list.
		/// </summary>
		public bool UIGetListaSubCodificheInterneCliente(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSubCodificheInterneCliente, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaSubCodificheInterneCliente = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys["CODIFINT_TXG"] == null) return true;

				Modules.CNT.Classes.CUST theCliente = null;
				if (IDCLIENT_UID != null)
				{
					theCliente = new Modules.CNT.Classes.CUST();
					theCliente.ID_RGD = this.IDCLIENT_UID;
					if (theCliente.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
				}

				if (theCliente != null)
				{
					DataTable theDataTable = null;
					// The query filters on both the client and the parent code, so changing the
					// code in the UI changes the list of sub-codes.
					if (SqlServerDriver.ReadCustomTable(new Queries.LISTSUBCODIFICHETICKETCLIENTE { INPUT_ID_CLIENTE_CONTABIL = { Value = theCliente.ID_RGD }, INPUT_CODICE = { Value = theParentKeys["CODIFINT_TXG"].ToString() } }, out theDataTable, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					bool theSubcodificaPresente = false;
					foreach (DataRow theSubCodifica in theDataTable.Rows)
					{
						SCDI theSCDI = new SCDI();
						theSCDI.LoadFromDataRow(theSubCodifica);

						string theSubCodificaText = (theSCDI.DESCRIZ_TXG == null) ? theSCDI.CODICE_TXG : (theSCDI.CODICE_TXG + " - " + theSCDI.DESCRIZ_TXG);

						theListaSubCodificheInterneCliente.Add(new KeyValuePair<object, string>(theSCDI.CODICE_TXG, theSubCodificaText));

						if (SUBCODIN_TXG != null && SUBCODIN_TXG.ToLower() == theSCDI.CODICE_TXG.ToLower())
						{
							theSubcodificaPresente = true;
						}
					}

					if (SUBCODIN_TXG != null && !theSubcodificaPresente)
					{
						theListaSubCodificheInterneCliente.Add(new KeyValuePair<object, string>(SUBCODIN_TXG, SUBCODIN_TXG));
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaSubCodificheInterneCliente = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Recomputes one deadline depending on the current status and leaves the other deadline
		/// untouched. In any status other than ATTES or INLAV it changes nothing. It writes fields
		/// only; callers persist them, as OnAfterSetNativeStatus does with UpdateRaw.
		/// </summary>
		public bool CalcolaDataInterventoEChiusura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if (this.IDLINT_UID == null) return true;

				LINT theLivelloIntervento = new LINT();
				theLivelloIntervento.ID_RGD = this.IDLINT_UID;
				if (theLivelloIntervento.Read(theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				// The eight band strings are copied in the fixed order FSORALUN_TXG through
				// FSORAFES_TXG, and the utility receives them as one array.
				string[] theFasceOrarie = new string[8]; 
				theFasceOrarie[0] = theLivelloIntervento.FSORALUN_TXG;
				theFasceOrarie[1] = theLivelloIntervento.FSORAMAR_TXG;
				theFasceOrarie[2] = theLivelloIntervento.FSORAMER_TXG;
				theFasceOrarie[3] = theLivelloIntervento.FSORAGIO_TXG;
				theFasceOrarie[4] = theLivelloIntervento.FSORAVEN_TXG;
				theFasceOrarie[5] = theLivelloIntervento.FSORASAB_TXG;
				theFasceOrarie[6] = theLivelloIntervento.FSORADOM_TXG;
				theFasceOrarie[7] = theLivelloIntervento.FSORAFES_TXG;

				if (GetNativeStatusCode() == "ATTES")
				{
					if (theLivelloIntervento.MINPRCAR_ING != 0) //se 0 significa che non è stato ancora compilato quindi non faccio niente
					{
						DateTime? theDataCalcolata;
						theDataCalcolata = null;
						// Starts from DTACCODA_DTC and adds MINPRCAR_ING minutes (narrowed to int)
						// as counted by the utility over the bands. A null DTACCODA_DTC makes
						// .Value throw and the method return false.
						if (Utility.TELNEREX_GetElaborationDateTime(DTACCODA_DTC.Value, theFasceOrarie, (int)theLivelloIntervento.MINPRCAR_ING, out theDataCalcolata) == false) throw new ErrorMessageException(theErrorMessage);
						this.DATAINTE_DTC = theDataCalcolata;
					}

				}
				else if (GetNativeStatusCode() == "INLAV")
				{
					if (theLivelloIntervento.MINCHIUS_ING != 0) //se 0 significa che non è stato ancora compilato quindi non faccio niente
					{
						DateTime? theDataCalcolata;
						theDataCalcolata = null;
						// Starts from DTPRINC_DTC and adds MINCHIUS_ING minutes to produce
						// DTCHIMAX_DTC.
						if (Utility.TELNEREX_GetElaborationDateTime(DTPRINC_DTC.Value, theFasceOrarie, (int)theLivelloIntervento.MINCHIUS_ING, out theDataCalcolata) == false) throw new ErrorMessageException(theErrorMessage);
						this.DTCHIMAX_DTC = theDataCalcolata;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}

		}

		/// <summary>
		/// Takes the first column of the first row and unboxes it as Int64. An empty result,
		/// DBNull, or a column of another numeric type throws, which yields false and 0.
		/// </summary>
		private bool GetLastTicketNumber(SqlTransaction theSqlTransaction, out Int64 theLastTicketNumber, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTableNums = null;
				if (SqlServerDriver.ReadCustomTable(new Queries.GETLASTTICKETNUMBER(), theSqlTransaction, out theDataTableNums, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
				theLastTicketNumber = (Int64)theDataTableNums.Rows[0][0];

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theLastTicketNumber = 0;
				return false;
			}
		}

		/// <summary>
		/// TOTMINUT_ING is reset to 0 before summing, so a ticket with no events ends with 0
		/// instead of keeping a stale total. The new total is saved through Update in the caller's
		/// transaction.
		/// </summary>
		public bool AggiornaTicketDaEventi(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				EVEN theEvento;
				DataTable theEventi;

				theEvento = new EVEN();
                theEvento.IDTICKET_UID = ID_RGD;
				theEventi = new DataTable();
				if (theEvento.Read(new BoundEntity.ParentReference(this, "IDTICKET_UID"), theEventi, theSqlTransaction, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				this.TOTMINUT_ING = 0;
				foreach (DataRow theEventoRow in theEventi.Rows)
				{
					theEvento = new EVEN();
					theEvento.LoadFromDataRow(theEventoRow);
					this.TOTMINUT_ING += theEvento.INSMINUT_ING;
				}

				if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}
        
        /// <summary>
        /// Reads the CVAR with the given id and its CVAT rows linked through IDCVAR___UID, with no
        /// transaction. With no CVAT rows, both outputs stay false.
        /// </summary>
        public bool GetImpostazioniUrgenza(string theIdCostoVariabile ,out bool theValoreUrgenza, out bool theEditabilitaUrgenza, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theValoreUrgenza = false;
				theEditabilitaUrgenza = false;

				CVAR theCVAR = new CVAR();
				theCVAR.ID_RGD = theIdCostoVariabile;
				if (theCVAR.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				CVAT theCVAT = new CVAT();
				DataTable theLivelli = new DataTable();
				if (theCVAT.Read(new Platform.Data.BoundEntity.ParentReference(theCVAR, "IDCVAR___UID"), theLivelli, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
				
				if (theLivelli.Rows.Count > 0)
				{
					int numConGiusta = 0;
					int numSenzaGiusta = 0;

					foreach (DataRow theRow in theLivelli.Rows)
					{
						CVAT theLivello = new CVAT();
						theLivello.LoadFromDataRow(theRow);

					}


					// Decision table: if every level is counted as with-justification, the result
					// is urgent and locked; if every level is counted as without, it is not urgent
					// and locked; any other mix gives not urgent but editable.
					if (numConGiusta == theLivelli.Rows.Count)
					{
						theValoreUrgenza = true;
						theEditabilitaUrgenza = false;
					}
					else if (numSenzaGiusta == theLivelli.Rows.Count)
					{
						theValoreUrgenza = false;
						theEditabilitaUrgenza = false;
					}
					else if (numConGiusta != theLivelli.Rows.Count && numSenzaGiusta != theLivelli.Rows.Count)
					{
						theValoreUrgenza = false;
						theEditabilitaUrgenza = true;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theValoreUrgenza = false;
				theEditabilitaUrgenza = false;
				return false;
			}
		}

		/// <summary>
		/// Returns a number only when the query gives exactly one row; zero or several rows leave
		/// it null while still returning true. A DBNull column becomes an empty string through
		/// ToString.
		/// </summary>
		public bool GetLastTelephoneNumber(string theIdCliente, out string theLastTelephoneNumber, out ErrorMessage theErrorMessage)
		{
			try
			{
				theLastTelephoneNumber = null;
				DataTable theDataTable = null;
				if (SqlServerDriver.ReadCustomTable(new Modules.CRM.Queries.LISTLASTTICKETACCOUNT() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente } }, out theDataTable, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				if (theDataTable.Rows.Count == 1)
				{
					theLastTelephoneNumber = theDataTable.Rows[0]["LastTelephoneNumber"].ToString();
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theLastTelephoneNumber = null;
				return false;
			}
		}

		/// <summary>
		/// This wrapper adds no filtering of its own. On failure the table comes back null rather
		/// than empty.
		/// </summary>
		public bool GetCommesseTicket(string theIdCliente, out DataTable theDataTableCommesse, out ErrorMessage theErrorMessage)
		{
			try
			{				
				theDataTableCommesse = new DataTable();
				if (SqlServerDriver.ReadCustomTable(new Modules.CRM.Queries.LISTCOMMESSETICKETAPEBYCLIENTE() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente } }, out theDataTableCommesse, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);
				
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theDataTableCommesse = null;
				return false;
			}
		}

		/// <summary>
		/// The event is returned only when exactly one row matches this ticket's ID_RGD. Otherwise
		/// it is null and the method still returns true, so callers must check for null.
		/// </summary>
		public bool GetEventoInAccettazioneStima( out EVEN theEvento, out ErrorMessage theErrorMessage)
		{
			try
			{
				theEvento = null;
				DataTable theEventi = null;
				if (SqlServerDriver.ReadCustomTable(new Modules.CRM.Queries.GETEVENTOINACCETTAZIONESTIMA { INPUT_ID_TICKET = { Value = ID_RGD } }, out theEventi, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

				if (theEventi.Rows.Count == 1)
				{
					theEvento = new EVEN();
					theEvento.LoadFromDataRow(theEventi.Rows[0]);
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theEvento = null;
				return false;
			}
		}

		/// <summary>
		/// Outside BOZZA the list holds only the ticket's own commessa and has no default, so the
		/// choice cannot change. In BOZZA the list comes from the ID_AZIENDA and ID_ACCOUNT parent
		/// keys.
		/// </summary>
		public bool UIWebCrmGetListaCommesse(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaElementi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaElementi = new List<KeyValuePair<object, string>>();

				if (GetNativeStatusCode() != "BOZZA")
				{
					//se il ticket non è in bozza prelevo la commessa dal ticket stesso
					COMM theCommessaTicket = new COMM();
					theCommessaTicket.ID_RGD = this.IDCOMMES_UID;
					if (theCommessaTicket.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					theListaElementi.Add(new KeyValuePair<object, string>(theCommessaTicket.ID_RGD, theCommessaTicket.NOME_TXG));
					theDefaultValue = null;
				}
				else
				{
					if (theParentKeys == null) return true;

					string theAziendaId = null;
					string theAccountId = null;
					foreach (DictionaryEntry theDictionaryEntry in theParentKeys)
					{
						string theKey = theDictionaryEntry.Key.ToString();
						// A parent key with a null value makes ToString throw, and the method
						// returns false.
						string theValue = theDictionaryEntry.Value.ToString();

						if (theKey == "ID_AZIENDA") theAziendaId = theValue;
						if (theKey == "ID_ACCOUNT") theAccountId = theValue;
					}

					// Without ID_AZIENDA nothing is queried and the list stays empty; ID_ACCOUNT
					// is passed even when it was not found.
					if (theAziendaId != null)
					{
						//recupero da db le commesse
						DataTable theCommesse = new DataTable();
						List<SqlParameter> theSqlParameters = new List<SqlParameter>();
						theSqlParameters.Add(new SqlParameter("@ID_AZIENDA", theAziendaId));
						theSqlParameters.Add(new SqlParameter("@ID_ACCOUNT", theAccountId));

						if (SqlServerDriver.ReadCustomTable("COM_WEBCRM_LISTACOMMESSE", theSqlParameters, out theCommesse, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

						foreach (DataRow theRow in theCommesse.Rows)
						{
							COMM theCommessa = new COMM();
							theCommessa.LoadFromDataRow(theRow);

							theListaElementi.Add(new KeyValuePair<object, string>(theCommessa.ID_RGD, theCommessa.NOME_TXG));
						}

						// The default is set only when exactly one commessa is available, so the
						// UI preselects it without choosing among several.
						if (theListaElementi.Count == 1)
						{
							theDefaultValue = theListaElementi[0].Key;
						}
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaElementi = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Requires IDCOMMES_UID in the parent keys even outside BOZZA. Without it the list is
		/// empty, even though the ticket already holds a costo variabile.
		/// </summary>
		public bool UIWebCrmGetListaCostiVariabili(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaElementi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaElementi = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys["IDCOMMES_UID"] == null) return true;

				if (GetNativeStatusCode() != "BOZZA")
				{
					//se il ticket non è in bozza prelevo il costo variabile dal ticket stesso
					CVAR theDefaultCVAR = new CVAR();
					theDefaultCVAR.ID_RGD = this.IDCOSVAR_UID;
					if (theDefaultCVAR.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					theListaElementi.Add(new KeyValuePair<object, string>(theDefaultCVAR.ID_RGD, theDefaultCVAR.NOME_TXG));
					theDefaultValue = null;
				}
				else
				{
					//recupero da db i costi variabili della commessa
					DataTable theCostiVariabili = new DataTable();
					List<SqlParameter> theSqlParameters = new List<SqlParameter>();
					theSqlParameters.Add(new SqlParameter("@IDCOMMES_UID", theParentKeys["IDCOMMES_UID"]));

					if (SqlServerDriver.ReadCustomTable("COM_WEBCRM_LISTACOSTIVARIABILI", theSqlParameters, out theCostiVariabili, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow theRow in theCostiVariabili.Rows)
					{
						CVAR theCostoVariabile = new CVAR();
						theCostoVariabile.LoadFromDataRow(theRow);

						theListaElementi.Add(new KeyValuePair<object, string>(theCostoVariabile.ID_RGD, theCostoVariabile.NOME_TXG));
					}

					// As with commesse, a default is set only for a single candidate.
					if (theListaElementi.Count == 1)
					{
						theDefaultValue = theListaElementi[0].Key;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaElementi = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Requires IDCOSVAR_UID in the parent keys. Outside BOZZA the list holds the stored level,
		/// or nothing when IDLINT_UID is null.
		/// </summary>
		public bool UIWebCrmGetListaLivelliIntervento(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaElementi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaElementi = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys["IDCOSVAR_UID"] == null) return true;

				if (GetNativeStatusCode() != "BOZZA")
				{
					//se il ticket non è in bozza prelevo il livello di intervento dal ticket stesso
					if (this.IDLINT_UID != null)
					{
						LINT theDefaultLINT = new LINT();
						theDefaultLINT.ID_RGD = this.IDLINT_UID;
						if (theDefaultLINT.Read(out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

						theListaElementi.Add(new KeyValuePair<object, string>(theDefaultLINT.ID_RGD, theDefaultLINT.NOME_TXG));
					}

					theDefaultValue = null;
				}
				else
				{
					//recupero da db i livelli di intervento del costo variabile
					DataTable theLivelliIntervento = new DataTable();
					List<SqlParameter> theSqlParameters = new List<SqlParameter>();
					theSqlParameters.Add(new SqlParameter("@IDCOSVAR_UID", theParentKeys["IDCOSVAR_UID"]));

					if (SqlServerDriver.ReadCustomTable("COM_WEBCRM_LISTALIVELLIINTERVENTO", theSqlParameters, out theLivelliIntervento, out theErrorMessage) == false) throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow theRow in theLivelliIntervento.Rows)
					{
						LINT theLivelloIntervento = new LINT();
						theLivelloIntervento.LoadFromDataRow(theRow);

						theListaElementi.Add(new KeyValuePair<object, string>(theLivelloIntervento.ID_RGD, theLivelloIntervento.NOME_TXG));
					}

					// Unlike the commesse and costi variabili selectors, this one preselects even
					// when several levels exist.
					if (theListaElementi.Count > 0)// se c'è più di uno setta comunque il primo
					{
						theDefaultValue = theListaElementi[0].Key;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaElementi = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
