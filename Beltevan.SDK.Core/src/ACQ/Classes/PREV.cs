/*
 * Holds a supplier quote row bound to MDL_ACQ_PREV and keeps its amounts, its payment plan and its
 * parent purchase request consistent. Before create and update the parent request is read and
 * checked, and the supplier fields are normalised according to FORNOPRE_SNG. Before delete, the
 * payment-plan and detail rows are removed, and OnBeforeDelete records in an instance field
 * whether the quote was in the APPRV state; OnAfterDelete must then run on the same instance to
 * recalculate the request. Amount methods sum detail rows (PRRG) and payment rows (PPAG), store
 * the result and call the request's AggiornaImportiDaPreventiviApprovati, while the plan builders
 * get the residual from CalcolaFigurePagamentiResidui, which relies on UIGetImportoPagamenti and
 * GetCodiceIvaFornitoreImporto. Each method turns any exception into a false return with an
 * ErrorMessage, and several take an optional SqlTransaction, opening, committing and rolling back
 * their own when it is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
//Model: ERP

//Module: ACQ

/// <summary>
/// Preventivi da Fornitori
/// </summary>
[TableBinding("MDL_ACQ_PREV", false, true, false)]
[ModelNumber("MSTMDL-PRJ-ERP-ACQ-PREV")]
public class PREV : BoundEntity
{
	/// <summary>
	/// Id della richiesta di acquisto.
	/// </summary>
	[FieldBinding("IDRDAC___UID", null, false, false, "Id Richiesta di Acquisto")]
	[FieldRuleString("UID", true)]
	[ParentBinding(typeof(RDAC))]
	[PartNumber("AN6376KD")]
	public string IDRDAC_UID;

	/// <summary>
	/// Id del protocollo.
	/// </summary>
	[FieldBinding("IDPROT___UID", null, true, true, "Id Protocollo")]
	[FieldRuleString("UID", false)]
	[ParentBinding(typeof(PROT))]
	[PartNumber("AN7376KD")]
	public string IDPROT_UID;

	/// <summary>
	/// Id del Fornitore.
	/// </summary>
	[FieldBinding("IDFORN___UID", null, true, true, "Id Fornitore")]
	[FieldRuleString("UID", false)]
	[ParentBinding(typeof(FORN))]
	[PartNumber("AN8376KD")]
	public string IDFORN_UID;

	/// <summary>
	/// Id del Contratto del Fornitore per cui è stato richiesto il Preventivo.
	/// </summary>
	[FieldBinding("IDCNTR___UID", null, true, true, "Id Contratto del Fornitore")]
	[FieldRuleString("UID", false)]
	[ParentBinding(typeof(CNTR))]
	[PartNumber("FN7376KD")]
	public string IDCNTR_UID;

	/// <summary>
	/// Numero del preventivo.
	/// </summary>
	[FieldBinding("NUMERO___TXC", null, true, true, "Numero")]
	[FieldRuleString(0, 50, null, false, null)]
	[PartNumber("AN9376KD")]
	public string NUMERO_TXC;

	/// <summary>
	/// Data del preventivo.
	/// </summary>
	[FieldBinding("DATA_____DTC", null, true, true, "Data")]
	[FieldRuleDate(0, 3155378112000000000L, false, false, 0)]
	[PartNumber("BN0376KD")]
	public DateTime? DATA_DTC;

	/// <summary>
	/// Descrizione sintetica della merce o dei servizi oggetto del preventivo.
	/// </summary>
	[FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
	[FieldRuleString("TXX", true)]
	[PartNumber("BN1376KD")]
	public string DESCRIZ_TXX;

	/// <summary>
	/// Data di fine validità del preventivo.
	/// </summary>
	[FieldBinding("DATAFVAL_DTC", null, true, true, "Data di Fine Validità")]
	[FieldRuleDate(0, 3155378112000000000L, false, false, 0)]
	[PartNumber("BN5376KD")]
	public DateTime? DATAFVAL_DTC;

	/// <summary>
	/// Indica se il fornitore non è presente nell'anagrafica di sistema.
	/// </summary>
	[FieldBinding("FORNOPRE_SNG", null, true, true, "Fornitore non presente in anagrafica")]
	[FieldRuleBoolean("SNG", false)]
	[PartNumber("GN8376PD")]
	public bool FORNOPRE_SNG;

	/// <summary>
	/// Descrizione del fornitore non presente nell'anagrafica di sistema.
	/// </summary>
	[FieldBinding("FORNDESC_TXX", null, true, true, "Descrizione del Fornitore non presente in anagrafica")]
	[FieldRuleString("TXX", false)]
	[PartNumber("GN9376PD")]
	public string FORNDESC_TXX;

	/// <summary>
	/// Importo totale del preventivo, calcolato come somma di IMPNETTO_IMP, IMPIVA_IMP e DIFFIVA_IMP.
	/// </summary>
	[FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale")]
	[FieldRuleNumeric("IMP", 0)]
	[PartNumber("BN2376KD")]
	public decimal IMPTOTAL_IMP = 0.000000M;

	/// <summary>
	/// Importo dell'ordine generato a partire da questo preventivo (se è stato generato un ordine).
	/// </summary>
	[FieldBinding("IMPORDIN_IMP", null, true, false, "Importo Ordinato")]
	[FieldRuleNumeric("IMP", 0)]
	[PartNumber("NN9386XD")]
	public decimal IMPORDIN_IMP = 0.000000M;

	/// <summary>
	/// Importo netto del preventivo.
	/// </summary>
	[FieldBinding("IMPNETTO_IMP", null, true, false, "Importo Netto")]
	[FieldRuleNumeric("IMP", 0)]
	[PartNumber("IN4386ZD")]
	public decimal IMPNETTO_IMP = 0.000000M;

	/// <summary>
	/// Importo dell'IVA del preventivo.
	/// </summary>
	[FieldBinding("IMPIVA___IMP", null, true, false, "Importo IVA")]
	[FieldRuleNumeric("IMP", 0)]
	[PartNumber("IN5386ZD")]
	public decimal IMPIVA_IMP = 0.000000M;

	/// <summary>
	/// Importo differenziale dell'IVA.
	/// </summary>
	[FieldBinding("DIFFIVA__IMP", null, true, false, "Importo Differenziale IVA")]
	[FieldRuleNumeric("IMP", 0)]
	[PartNumber("IN6386ZD")]
	public decimal DIFFIVA_IMP = 0.000000M;

	/// <summary>
	/// Set to true by OnBeforeDelete when the quote's current state has code APPRV, and read by
	/// OnAfterDelete, which then recalculates the parent request and resets it. Nothing else sets
	/// it to false, so the two hooks must run in that order on the same instance.
	/// </summary>
	private bool ourDeleteApprovato = false;

	//==========================================

	/// <summary>
	/// Restituisce la descrizione.
	/// </summary>
	public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
	{
		// The outer try turns any exception into a false return with an ErrorMessage built from it
		// and a null summary. This includes exceptions rethrown by the inner block after its
		// rollback. The same two-level pattern recurs in the other transactional methods.
		try
		{
		theErrorMessage = null;
		theSummaryText = "";

		// Uses the caller's transaction when one is given. Otherwise it opens one here, and only
		// this method commits or rolls it back.
		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (theSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		try
		{
			//Cerco il fornitore
			if (this.IDFORN_UID != null)
			{
				// Only a quote with a registered supplier gets a supplier prefix. The supplier row
				// is read first because it holds the id of the contact that carries the display
				// name.
				FORN ourFornitore = new FORN();
				ourFornitore.ID_RGD = this.IDFORN_UID;
				if (ourFornitore.Read(ourSqlTransaction, out theErrorMessage) == false)
				{
					theSummaryText = null;
					throw new ErrorMessageException(theErrorMessage);
				}

				CONT ourContatto = new CONT();
				ourContatto.ID_RGD = ourFornitore.IDCONTAT_UID;
				if (ourContatto.Read(ourSqlTransaction, out theErrorMessage) == false)
				{
					theSummaryText = null;
					throw new ErrorMessageException(theErrorMessage);
				}

				// A contact whose TIPO_TXC is P, in either case, is shown as surname, a space and
				// first name; any other type uses AZNDNOME_DNM. The text ends with " - ", giving
				// for example "<surname> <name> - <description>".
				theSummaryText += ((ourContatto.TIPO_TXC.ToUpper() == "P") ? (ourContatto.PERSCOGN_COG + " " + ourContatto.PERSNOME_NOM) : (ourContatto.AZNDNOME_DNM)) + " - ";
			}

			// Without a supplier the summary is only the description, as returned by
			// Utility.TroncaTestoLungo with the argument 50.
			theSummaryText += Utility.TroncaTestoLungo(this.DESCRIZ_TXX, 50);

			// Commits only when the transaction was opened here; a transaction passed in is left
			// for the caller to finish.
			if (theSqlTransaction == null)
				SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception e)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);

			// A bare throw keeps the original exception, so the outer catch builds the
			// ErrorMessage from it.
			throw;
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
	/// Questo metodo viene chiamato subito prima di trasformare la versione attualmente resa persistente dell'entità 
	/// in un record della base dati.
	/// </summary>
	/// <param name="theSqlTransaction">SqlTransaction da adoperare per eventuali query di ricerca.</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		//Cerco la richiesta di acquisto
		RDAC ourRdac = new RDAC();
		// The quote must point at an existing purchase request; a failed read aborts the creation.
		// ValidateRight is then called on that request with UPDATE before any field of the quote
		// is examined.
		ourRdac.ID_RGD = this.IDRDAC_UID;
		if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		ourRdac.ValidateRight(theSqlTransaction, "UPDATE");

		// With FORNOPRE_SNG false the supplier is a registered one, so any free-text supplier
		// description is cleared and IDFORN_UID becomes mandatory.
		if (this.FORNOPRE_SNG == false)
		{
			if (this.FORNDESC_TXX != null)
				this.FORNDESC_TXX = null;

			if (this.IDFORN_UID == null)
			{
				// The message is returned rather than thrown, so it keeps its LogicalViolation
				// type instead of being wrapped by the catch. By this point the description has
				// already been cleared on the instance.
				theErrorMessage = new ErrorMessage("Se si indica che il Fornitore è presente in anagrafica è obbligatorio indicarlo come 'Contatto'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
				return false;
			}
		}
		else
		{
			// With FORNOPRE_SNG true the supplier is free text, so the supplier link and the
			// contract link are both cleared. Only FORNDESC_TXX then identifies the supplier.
			if ((this.IDFORN_UID != null) || (this.IDCNTR_UID != null))
			{
				this.IDFORN_UID = null;
				this.IDCNTR_UID = null;
			}

			// Only null counts as missing, so an empty string passes this check. Example:
			// FORNOPRE_SNG true, IDFORN_UID set and FORNDESC_TXX null ends with both links cleared
			// and false returned.
			if (this.FORNDESC_TXX == null)
			{
				theErrorMessage = new ErrorMessage("Se si indica che il Fornitore non è presente in anagrafica è obbligatorio fornire una 'Descrizione'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
				return false;
			}
		}

		// The base checks run only after these normalisations, so they see the cleaned fields.
		return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Questo metodo viene chiamato subito prima di aggiornare il record di questa entità con la versione attualmente resa persistente.
	/// </summary>
	/// <param name="theSqlTransaction">SqlTransaction da adoperare per eventuali query di ricerca.</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		//Cerco la richiesta di acquisto
		RDAC ourRdac = new RDAC();
		// Applies the same request check and supplier normalisation as OnBeforeCreate. The two
		// bodies must be changed together when either rule changes.
		ourRdac.ID_RGD = this.IDRDAC_UID;
		if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		ourRdac.ValidateRight(theSqlTransaction, "UPDATE");

		// Example: switching a stored quote from a registered supplier to free text clears
		// IDFORN_UID and IDCNTR_UID here. A contract link set by TELNEREXCreaContratto is
		// therefore dropped on save.
		if (this.FORNOPRE_SNG == false)
		{
			if (this.FORNDESC_TXX != null)
				this.FORNDESC_TXX = null;

			if (this.IDFORN_UID == null)
			{
				theErrorMessage = new ErrorMessage("Se si indica che il Fornitore è presente in anagrafica è obbligatorio indicarlo come 'Contatto'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
				return false;
			}
		}
		else
		{
			if ((this.IDFORN_UID != null) || (this.IDCNTR_UID != null))
			{
				this.IDFORN_UID = null;
				this.IDCNTR_UID = null;
			}

			if (this.FORNDESC_TXX == null)
			{
				theErrorMessage = new ErrorMessage("Se si indica che il Fornitore non è presente in anagrafica è obbligatorio fornire una 'Descrizione'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
				return false;
			}
		}

		return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Prima di eliminare il dato.
	/// </summary>
	protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
	{
		try
		{
		//Cerco la richiesta di acquisto
		RDAC ourRdac = new RDAC();
		// Deleting a quote makes the same UPDATE call on its purchase request as creating or
		// changing one.
		ourRdac.ID_RGD = this.IDRDAC_UID;
		if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		ourRdac.ValidateRight(theSqlTransaction, "UPDATE");

		RECO ourReco = new RECO();
		// RECO is read with the quote's own ID_RGD to reach the workflow state fields of this
		// quote.
		ourReco.ID_RGD = this.ID_RGD;
		if (ourReco.Read(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		// IDSTTOUL_UID is used when set, with IDSTTARB_UID as the fallback. When both are null no
		// state is read and the flag is left as it is.
		string ourAbstractStatoId = (ourReco.IDSTTOUL_UID != null) ? ourReco.IDSTTOUL_UID : ourReco.IDSTTARB_UID;
		WKF.Classes.STTO ourStato = null;
		if (ourAbstractStatoId != null)
		{
			ourStato = new WKF.Classes.STTO();
			ourStato.ID_RGD = ourAbstractStatoId;
			if (ourStato.Read(theSqlTransaction, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);
		}
		// Only the state code APPRV marks the deletion for the post-delete recalculation. The
		// state is read here because the quote row still exists at this point.
		if ((ourStato != null) && (ourStato.CODICE_TXC == "APPRV"))
			ourDeleteApprovato = true;

		PPAG ourPianoPagam = new PPAG();
		// Payment-plan rows (PPAG) and then detail rows (PRRG) linked through IDPREV___UID are
		// deleted in the same transaction before the base delete. A failure in either aborts the
		// whole delete.
		if (ourPianoPagam.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDPREV___UID"), out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		PRRG ourRigheDett = new PRRG();
		if (ourRigheDett.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDPREV___UID"), out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Dopo aver eliminato il dato.
	/// </summary>
	protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		// The request is recalculated only when OnBeforeDelete found the quote in state APPRV. The
		// request is read afresh here, after the quote row is gone.
		if (ourDeleteApprovato == true)
		{
			//Cerco la richiesta di acquisto
			RDAC ourRdac = new RDAC();
			ourRdac.ID_RGD = this.IDRDAC_UID;
			if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);

			//Aggiorno gli importi nella RDAC basati sugli Importi dei Preventivi
			if (ourRdac.AggiornaImportiDaPreventiviApprovati(theSqlTransaction, out theErrorMessage) == false)
                throw new ErrorMessageException(theErrorMessage);
		}

		// Cleared so that a later delete on this same instance starts from false, since
		// OnBeforeDelete only ever sets it to true.
		if (ourDeleteApprovato == true)
			ourDeleteApprovato = false;
		
		return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Questo metodo viene richiamato dopo che l'attributo di stato è stato modificato dall'esterno.
	/// </summary>
	/// <param name="theSqlTransaction">SqlTransaction da adoperare per eventuali query di ricerca.</param>
	/// <param name="theStateId">Nuovo attributo di stato.</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	protected override bool OnAfterStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage)
	{
		try
		{
		//Cerco la richiesta di acquisto
		RDAC ourRdac = new RDAC();
		// Runs on every state change, whatever theStateId is. The new state is only passed on to
		// the base, and the request is always recalculated.
		ourRdac.ID_RGD = this.IDRDAC_UID;
		if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		//Aggiorno gli importi nella RDAC basati sugli Importi dei Preventivi

		if (ourRdac.AggiornaImportiDaPreventiviApprovati(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		return base.OnAfterStateChanged(theSqlTransaction, theStateId, out theErrorMessage);
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Aggiorna l'importo del preventivo.
	/// </summary>
	public bool AggiornaImportoTotalePreventivo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		//Righe dettaglio
		DataTable ourDettaglio = new DataTable();
		PRRG ourDettagliViewer = new PRRG();
		// Detail rows are read into a DataTable and loaded one at a time into a fresh PRRG, so
		// their typed fields can be summed.
		if (ourDettagliViewer.Read(new BoundEntity.ParentReference(this, "IDPREV___UID"), ourDettaglio, theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		decimal ourPrezziTotali = 0;
		decimal ourIvaTotale = 0;
		decimal ourImportiTotali = 0;

		//Calcolo imponibile 
		foreach (DataRow ourRow in ourDettaglio.Rows)
		{
			ourDettagliViewer = new PRRG();
			ourDettagliViewer.LoadFromDataRow(ourRow);

			// Net is rebuilt from unit price times quantity, not from each row's stored total,
			// while VAT comes from each row's IVATOTAL_IMP. Example: rows 2 × 50.00 and 1 × 100.00
			// with VAT 22.00 each give net 200.00 and VAT 44.00.
			ourPrezziTotali = ourPrezziTotali + (ourDettagliViewer.IMPUNIT_IMP * ourDettagliViewer.QUANTITA_NMC);
			ourIvaTotale = ourIvaTotale + ourDettagliViewer.IVATOTAL_IMP;
			ourImportiTotali = ourImportiTotali + ourDettagliViewer.IMPTOTAL_IMP;
		}

		//Piano pagamenti
		DataTable ourPianoPagam = new DataTable();
		PPAG ourPianoViewer = new PPAG();
		// Payment-plan rows are summed the same way, but only their VAT sum feeds the quote's
		// amounts below.
		if (ourPianoViewer.Read(new BoundEntity.ParentReference(this, "IDPREV___UID"), ourPianoPagam, theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		decimal ourPianoImponibile = 0;
		decimal ourPianoIva = 0;
		decimal ourPianoImporti = 0;

		//Calcolo imponibile 
		foreach (DataRow ourRow in ourPianoPagam.Rows)
		{
			ourPianoViewer = new PPAG();
			ourPianoViewer.LoadFromDataRow(ourRow);

			ourPianoImponibile = ourPianoImponibile + ourPianoViewer.IMPNETTO_IMP;
			ourPianoIva = ourPianoIva + ourPianoViewer.IVATOTAL_IMP;
			ourPianoImporti = ourPianoImporti + ourPianoViewer.IMPORTO_IMP;
		}

		this.IMPNETTO_IMP = ourPrezziTotali;
		this.IMPIVA_IMP = ourIvaTotale;
		this.DIFFIVA_IMP = 0;
		// DIFFIVA_IMP holds the plan VAT minus the detail VAT, and stays zero unless both sets
		// have at least one row. Example: detail VAT 44.00 and plan VAT 44.01 give 0.01; with no
		// plan rows it stays 0.
		if ((ourDettaglio.Rows.Count > 0) && (ourPianoPagam.Rows.Count > 0))
			this.DIFFIVA_IMP = ourPianoIva - ourIvaTotale;
		// When both sets are present, the total equals net plus the plan's VAT. Continuing the
		// example, 200.00 + 44.00 + 0.01 = 244.01.
		this.IMPTOTAL_IMP = this.IMPNETTO_IMP + this.IMPIVA_IMP + this.DIFFIVA_IMP;
			
		//Aggiorno il preventivo
		if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
			throw new ErrorMessageException(theErrorMessage);

		//Cerco la richiesta di acquisto
		RDAC ourRdac = new RDAC();
		// The quote is stored first. The request is then read again and recalculated in the same
		// transaction, after this quote's new amounts are written.
		ourRdac.ID_RGD = this.IDRDAC_UID;
		if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);
		
		//Aggiorno gli importi nella RDAC basati sugli Importi dei Preventivi
		if (ourRdac.AggiornaImportiDaPreventiviApprovati(theSqlTransaction, out theErrorMessage) == false)
		    throw new ErrorMessageException(theErrorMessage);

		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}
	/// <summary>
	/// Aggiorna l'importo degli ordini generati da questo preventivo.
	/// </summary>
	public bool CalcolaImportoOrdinato(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		DataTable ourDataTable = null;
		// GETIMPORTOORDINATORIGHE is run for this quote's id, and the IMPORTO_ORDINATO column of
		// its first row is used.
		if (SqlServerDriver.ReadCustomTable(new GETIMPORTOORDINATORIGHE() { INPUT_ID_PREVENTIVO = {Value = this.ID_RGD}}, theSqlTransaction, out ourDataTable, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		// If the query returns no row, or the column holds DBNull, this line throws and the method
		// returns false without writing anything.
		decimal ourImportoOrdinato = Convert.ToDecimal(ourDataTable.Rows[0]["IMPORTO_ORDINATO"]);
		// Nothing is written when the amount is unchanged, so a repeated call costs only the
		// query. On a change, the quote is saved and the request recalculated.
		if (ourImportoOrdinato != this.IMPORDIN_IMP)
		{
			this.IMPORDIN_IMP = ourImportoOrdinato;

			//Aggiorno il preventivo
			if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
				throw new ErrorMessageException(theErrorMessage);

			//Cerco la richiesta di acquisto
			RDAC ourRdac = new RDAC();
			ourRdac.ID_RGD = this.IDRDAC_UID;
			if (ourRdac.Read(theSqlTransaction, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);

			//Aggiorno gli importi nella RDAC basati sugli Importi dei Preventivi
			if (ourRdac.AggiornaImportiDaPreventiviApprovati(theSqlTransaction, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);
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
	/// Metodo utilizzato per stabilire se un utente abbia il consenso di poter visualizzare il contratto associato ad un preventivo.
	/// </summary>
	public bool ConsentiVisualizzazioneContratto(out bool theConsenso, out ErrorMessage theErrorMessage)
	{
		try
		{
		theErrorMessage = null;
		theConsenso = false;

		// A quote without a contract yields success with theConsenso false. The boolean result
		// only reports that the check ran; theConsenso carries the answer.
		if (this.IDCNTR_UID == null)
			return true;
	
		CNTR ourContratto = new CNTR();
		ourContratto.ID_RGD = this.IDCNTR_UID;
		if (ourContratto.Read(out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		CNAR ourArea = new CNAR();
		DataTable ourDataTable = new DataTable();
		// Reads the areas linked to the contract through IDCNTR___UID. A contract with no areas
		// grants consent at once, without looking at the user.
		if (ourArea.Read(new BoundEntity.ParentReference(ourContratto, "IDCNTR___UID"), ourDataTable, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);
		if (ourDataTable.Rows.Count == 0)
		{
			theConsenso = true;
			return true;
		}

		string ourUtenteId = null;
		// For a quote that RequireCreate reports as needing creation, the current session user is
		// checked. Otherwise it is the OWNER_OWN of the RECO read with the quote's id, and the
		// session user is not consulted.
		if (this.RequireCreate() == true)
			ourUtenteId = SESS.ActiveSession.IDUSER_UID;
		else
		{
			//Carico la richiesta di acquisto
			RECO ourReco = new RECO();
			ourReco.ID_RGD = this.ID_RGD;
			if (ourReco.Read(out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);

			ourUtenteId = ourReco.OWNER_OWN;
		}

		//Carico l'utente del preventivo
		USER ourUtente = new USER();
		ourUtente.ID_RGD = ourUtenteId;
		// The user row is read before its id is used in the queries; a failed read ends the method
		// with false.
		if (ourUtente.Read(out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		//Verifico se l'utente sia presente in una delle aree del contratto.
		DataTable ourDataConsenso = new DataTable();
		// First test: the user belongs directly to one of the contract's areas.
		if (SqlServerDriver.ReadCustomTable(new LISTAREECONTRATTOBYUSER() {INPUT_ID_CONTRATTO = { Value = ourContratto.ID_RGD }, INPUT_ID_USER = { Value = ourUtente.ID_RGD } }, out ourDataConsenso, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		if (ourDataConsenso.Rows.Count > 0)
		{
			theConsenso = true;
			return true;
		}

		//Verifico se l'utente possegga delle deleghe per uffici che abbiano accesso all'area.
		DataTable ourDataConsensoInteresseArea = new DataTable();
		// Second test, reached only when the first finds nothing. LISTUFFICICONTRATTOBYUSER is
		// given only the user's id, and any returned row grants consent.
		if (SqlServerDriver.ReadCustomTable(new LISTUFFICICONTRATTOBYUSER() { INPUT_ID_USER = { Value = ourUtente.ID_RGD } }, out ourDataConsensoInteresseArea, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		if (ourDataConsensoInteresseArea.Rows.Count > 0)
		{
			theConsenso = true;
			return true;
		}

		// When both tests find nothing, the method reports success with theConsenso still false.
		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			theConsenso = false;
			return false;
		}
	}
	/// <summary>
	/// Crea un piano di fatturazione automatico.
	/// </summary>
	public bool CreaPianoFatturazione(string theCodiceIva, bool theEliminaPianoFatt, string theModFatturazione, string theIdSAL, bool theFattPosticipata, string theIdTipoPagamento, long theDurataIntervallo, long theNumeroRate, bool thePagamentiPrevisionali, out ErrorMessage theErrorMessage)
	{
		try
		{
		theErrorMessage = null;
		// Mode S needs a SAL id, and this is checked before anything is deleted or written. Modes
		// C and O do not use theIdSAL.
		if ((theModFatturazione == "S") && (theIdSAL == null))
		{
			theErrorMessage = new ErrorMessage("Per creare un Piano di Fatturazione di tipo 'SAL' occorre indicare il SAL di riferimento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
			return false;
		}
		
		// When requested, this quote's existing payment plan is deleted before the residual is
		// computed below.
		if (theEliminaPianoFatt == true)
		{
			PPAG ourPPAG = new PPAG();
			if (ourPPAG.Delete(new BoundEntity.ParentReference(this, "IDPREV___UID"), out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);
		}

		//Leggo la richiesta di acquisto
		RDAC ourRdac = new RDAC();
		ourRdac.ID_RGD = this.IDRDAC_UID;
		// The purchase request is read for its delivery date CONSDATA_DTC, which is used in the
		// installment descriptions.
		if (ourRdac.Read(out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		string ourEffectiveCodIva = null;
		decimal ourTotaleResiduo = 0;
		decimal ourRata = 0;
		// The residual and the per-installment amount come from CalcolaFigurePagamentiResidui with
		// theNumeroRate. A theNumeroRate of 0 makes that call fail, so false is returned before
		// any plan row is created. The VAT code put on the installments is the caller's
		// theCodiceIva.
		if (this.CalcolaFigurePagamentiResidui(null, false, theNumeroRate, out ourEffectiveCodIva, out ourTotaleResiduo, out ourRata, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);
		/*
		 * Devo calcolare:
		 * - le % dell'IVA (sui pagamenti).
		 * - SALDESCR_TXG (sui pagamenti).
		 */
		decimal ourAliquotaIva = 0;

		string ourDescrizSottoAliquotaIva = null;
		FACI ourIva = new FACI();
		DataTable ourIvaTable = new DataTable();
		// All VAT codes are loaded and filtered in memory. Rate and description are taken only
		// when exactly one row matches; otherwise the installments get rate 0, VAT 0 and a null
		// description.
		if (ourIva.Read(new BoundEntity.ParentReference(null, null), ourIvaTable, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		DataRow[] ourSearchList = ourIvaTable.Select("CODIVA___TXG = '" + theCodiceIva + "'");
		if (ourSearchList.Length == 1)
		{
			FACI ourIvaTmp = new FACI();
			ourIvaTmp.LoadFromDataRow(ourSearchList[0]);

			ourAliquotaIva = ourIvaTmp.ALIQIVA_ALI;
			ourDescrizSottoAliquotaIva = ourIvaTmp.DECSRIVA_TXG;
		}

		// Creates one PPAG per installment, each offset by theDurataIntervallo months times its
		// index. Example: interval 3 with 4 installments gives offsets 0, 3, 6 and 9; interval 0
		// gives offset 0 to all.
		for (int i = 0; i < theNumeroRate; i++)
		{
			PPAG ourPPAG = new PPAG();
			ourPPAG.ID_RGD = null;
			ourPPAG.MODFATT_TXC = theModFatturazione;
			ourPPAG.IDTPAG_UID = theIdTipoPagamento;
			ourPPAG.POSTICIP_SNG = theFattPosticipata;
			ourPPAG.PERMESI_ING = theDurataIntervallo * i;

			//Gestisco la descrizione dello stato di avanzamento.
			string ourSALDescr = null;
			// The description depends on the offset and the mode: C counts from the request's
			// delivery date, O from the quote's DATA_DTC, and S gets none. A known date is shown
			// as month and year; a missing one gives text such as "Alla consegna" or "3 mesi
			// dall'ordine".
			DateTime? ourConsegne = ourRdac.CONSDATA_DTC;
			if (ourPPAG.PERMESI_ING == 0)
			{
				if (ourPPAG.MODFATT_TXC == "C")
				{
					// The format "MMMM yyyy" writes the full month name in the thread's current
					// culture, so the text follows that culture's language.
					if (ourConsegne == null)
						ourSALDescr = "Alla consegna";
					else
						ourSALDescr = ourConsegne.Value.ToString("MMMM yyyy");
				}
				else if (ourPPAG.MODFATT_TXC == "O")
				{
					if (this.DATA_DTC == null)
						ourSALDescr = "All'ordine";
					else
						ourSALDescr = this.DATA_DTC.Value.ToString("MMMM yyyy");
				}
			}
			else if (ourPPAG.PERMESI_ING == 1)
			{
				// Offset 1 differs from the general branch only in the singular wording of the
				// fallback text.
				if (ourPPAG.MODFATT_TXC == "C")
				{
					if (ourConsegne == null)
						ourSALDescr = "1 mese dalla consegna";
					else
						ourSALDescr = ourConsegne.Value.AddMonths(1).ToString("MMMM yyyy");
				}
				else if (ourPPAG.MODFATT_TXC == "O")
				{
					if (this.DATA_DTC == null)
						ourSALDescr = "1 mese dall'ordine";
					else
						ourSALDescr = this.DATA_DTC.Value.AddMonths(1).ToString("MMMM yyyy");
				}
			}
			else
			{
				// The offset is cast to int for AddMonths. Example: offset 6 in mode O gives the
				// month six months after the quote's date, or "6 mesi dall'ordine" when the quote
				// has no date.
				long ourMesiDaAdd = ourPPAG.PERMESI_ING;

				if (ourPPAG.MODFATT_TXC == "C")
				{
					if (ourConsegne == null)
						ourSALDescr = ourMesiDaAdd.ToString() + " mesi dalla consegna";
					else
						ourSALDescr = ourConsegne.Value.AddMonths((int)ourMesiDaAdd).ToString("MMMM yyyy");
				}
				else if (ourPPAG.MODFATT_TXC == "O")
				{
					if (this.DATA_DTC == null)
						ourSALDescr = ourMesiDaAdd.ToString() + " mesi dall'ordine";
					else
						ourSALDescr = this.DATA_DTC.Value.AddMonths((int)ourMesiDaAdd).ToString("MMMM yyyy");
				}
			}

			ourPPAG.SALDESCR_TXG = ourSALDescr;
			ourPPAG.IDPSAL_UID = null;
			// Only mode S links the installment to the SAL; the other modes leave IDPSAL_UID null.
			if (theModFatturazione == "S")
				ourPPAG.IDPSAL_UID = theIdSAL;
			
			// The installment with index 1 takes the rounding remainder on top of the base amount.
			// Example: a residual of 100.00 over 3 installments gives a base of 33.33. Indexes 0
			// and 2 get 33.33 and index 1 gets 33.33 + (100.00 − 99.99) = 33.34, for a sum of
			// 100.00.
			if (i == 1)
				ourPPAG.IMPNETTO_IMP = ourRata + (ourTotaleResiduo - ((decimal)theNumeroRate) * ourRata);
			else
				ourPPAG.IMPNETTO_IMP = ourRata;
			ourPPAG.CODICIVA_TXG = theCodiceIva;
			ourPPAG.DESCRIVA_TXG = ourDescrizSottoAliquotaIva;
			ourPPAG.RATEOIVA_ALI = ourAliquotaIva;
			// Installment VAT is rounded to two decimals with Math.Round's default to-even rule.
			// Example: 33.34 at 22 gives 7.3348, rounded to 7.33, so IMPORTO_IMP is 40.67.
			ourPPAG.IVATOTAL_IMP = Math.Round((ourPPAG.IMPNETTO_IMP * (ourPPAG.RATEOIVA_ALI / 100)), 2);
			ourPPAG.IMPORTO_IMP = ourPPAG.IMPNETTO_IMP + ourPPAG.IVATOTAL_IMP;
			ourPPAG.PREVIS_SNG = thePagamentiPrevisionali;
			ourPPAG.IDPREV_UID = this.ID_RGD;
			if (ourPPAG.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
				throw new ErrorMessageException(theErrorMessage);
		}

		PPAG ourPPAGRules = new PPAG();
		DataTable ourPianoPagam = new DataTable();
		// Second pass over every payment row of the quote, including rows kept when the old plan
		// was not deleted. CalcolaDate derives the reference period and payment date, which are
		// written back with UpdateRaw.
		if (ourPPAGRules.Read(new BoundEntity.ParentReference(this, "IDPREV___UID"), ourPianoPagam, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		foreach (DataRow ourRow in ourPianoPagam.Rows)
		{
			PPAG ourPPAG = new PPAG();
			ourPPAG.LoadFromDataRow(ourRow);

			DateTime? ourDTINIRIF_DTC = null;
			DateTime? ourDTFINRIF_DTC = null;
			DateTime? ourDTPAGAM_DTC = null;
			if (ourPPAG.CalcolaDate(null, out ourDTINIRIF_DTC, out ourDTFINRIF_DTC, out ourDTPAGAM_DTC, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);

			ourPPAG.DTINIRIF_DTC = ourDTINIRIF_DTC;
			ourPPAG.DTFINRIF_DTC = ourDTFINRIF_DTC;
			ourPPAG.DTPAGAM_DTC = ourDTPAGAM_DTC;
			if (ourPPAG.UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success)
				throw new ErrorMessageException(theErrorMessage);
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
	/// Crea un pagamento con il residuo dei pagamenti del preventivo.
	/// </summary>
	public bool CreaPagamentoImportoResiduo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		ErrorMessage ourErrorMessageMSTMDL;
		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (ourSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		try
		{
		decimal ourTotaleResiduo = 0.0M;
		string ourEffectiveCodIva = null;
		decimal ourRataResidua = 0.0M;
		// The residual is requested for one installment, so ourRataResidua equals the residual
		// floored to cents. Only ourTotaleResiduo and the VAT code are used below.
		if (this.CalcolaFigurePagamentiResidui(ourSqlTransaction, false, 1, out ourEffectiveCodIva, out ourTotaleResiduo, out ourRataResidua, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);

		// Only a residual of exactly zero is refused; a negative residual is not rejected here.
		if (ourTotaleResiduo == 0.0000M)
			throw new ErrorMessageException(new ErrorMessage("Nessun pagamento generato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
		if (ourEffectiveCodIva == null)
			throw new ErrorMessageException(new ErrorMessage("La funzione non è utilizzabile perchè l'aliquota IVA da applicare non è stata configurata", ErrorMessage.ErrorMessageTypes.LogicalViolation));

		//Controllo se esista un parametro globale chiamato CNT_MOD_FATT_PRED
		string ourModFatturazionePagamenti = null;
		// The global parameter CNT_MOD_FATT_PRED sets the billing mode of the new payment, with C
		// when the parameter is absent. UIGetListaModalitaFatturazionePagamenti applies the same
		// default.
		if (PARM.StaticGetValore(ourSqlTransaction, "CNT_MOD_FATT_PRED", out ourModFatturazionePagamenti, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);
		if (ourModFatturazionePagamenti == null)
			ourModFatturazionePagamenti = "C";

		string ourModPagamentoFornitore = null;
		FORN ourFornitore = null;
		// The payment type is the registered supplier's IDTPAG_UID when it has one. Otherwise
		// GETTIPOPAGAMENTOPREDEFINITO is queried and only a single returned row counts; zero or
		// several rows leave it null and lead to the error below.
		if (this.IDFORN_UID != null)
		{
			ourFornitore = new FORN();
			ourFornitore.ID_RGD = this.IDFORN_UID;
			if (ourFornitore.Read(ourSqlTransaction, out ourErrorMessageMSTMDL) == false)
				throw new ErrorMessageException(ourErrorMessageMSTMDL);

			if (ourFornitore.IDTPAG_UID != null)
				ourModPagamentoFornitore = ourFornitore.IDTPAG_UID;
		}
		if (ourModPagamentoFornitore == null)
		{
			//Modalità di default
			DataTable ourModalitaPagamento = new DataTable();
			if (SqlServerDriver.ReadCustomTable(new GETTIPOPAGAMENTOPREDEFINITO(), ourSqlTransaction, out ourModalitaPagamento, out ourErrorMessageMSTMDL) == false)
				throw new ErrorMessageException(ourErrorMessageMSTMDL);

			if (ourModalitaPagamento.Rows.Count == 1)
				ourModPagamentoFornitore = ourModalitaPagamento.Rows[0][0].ToString();
		}
		if (ourModPagamentoFornitore == null)
			throw new ErrorMessageException(new ErrorMessage("La funzione non è utilizzabile perchè la modalità di pagamento predefinita non è stata configurata", ErrorMessage.ErrorMessageTypes.LogicalViolation));
		
		//Cerco l'aliquota IVA
		decimal ourAliquotaIva = 0;
		string ourDescrizSottoAliquotaIva = null;
		FACI ourIva = new FACI();
		DataTable ourIvaTable = new DataTable();
		if (ourIva.Read(new BoundEntity.ParentReference(null, null), ourIvaTable, ourSqlTransaction, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);
		// Unlike CreaPianoFatturazione, a VAT code that matches no row or several rows is an error
		// here rather than rate 0.
		DataRow[] ourSearchList = ourIvaTable.Select("CODIVA___TXG = '" + ourEffectiveCodIva + "'");
		if (ourSearchList.Length == 1)
		{
			FACI ourIvaTmp = new FACI();
			ourIvaTmp.LoadFromDataRow(ourSearchList[0]);
			ourAliquotaIva = ourIvaTmp.ALIQIVA_ALI;
			ourDescrizSottoAliquotaIva = ourIvaTmp.DECSRIVA_TXG;
		}
		else
			throw new ErrorMessageException(new ErrorMessage("La funzione non è utilizzabile perchè l'aliquota IVA da applicare non è stata configurata", ErrorMessage.ErrorMessageTypes.LogicalViolation));

		
		//A questo punto creo il nuovo pagamento.
		PPAG ourPPAG = new PPAG();
		// Builds a single payment with offset 0, not deferred and without a SAL description, for
		// the whole residual.
		ourPPAG.ID_RGD = null;
		ourPPAG.MODFATT_TXC = ourModFatturazionePagamenti;
		ourPPAG.IDTPAG_UID = ourModPagamentoFornitore;
		ourPPAG.POSTICIP_SNG = false;
		ourPPAG.PERMESI_ING = 0;
		ourPPAG.SALDESCR_TXG = null;
		ourPPAG.IMPNETTO_IMP = ourTotaleResiduo;
		ourPPAG.CODICIVA_TXG = ourEffectiveCodIva;
		ourPPAG.DESCRIVA_TXG = ourDescrizSottoAliquotaIva;
		ourPPAG.RATEOIVA_ALI = ourAliquotaIva;
		// VAT is the residual divided by 100 times the rate, rounded to two decimals. Example: a
		// residual of 250.00 at 22 gives 55.00, so IMPORTO_IMP is 305.00.
		ourPPAG.IVATOTAL_IMP = Math.Round(((ourTotaleResiduo / 100) * ourAliquotaIva), 2);
		ourPPAG.IMPORTO_IMP = ourTotaleResiduo + ourPPAG.IVATOTAL_IMP;
		ourPPAG.IDPREV_UID = this.ID_RGD;
		// After the payment is created, the quote is read back in the same transaction, so this
		// instance reflects what the database now holds for it.
		if (ourPPAG.Create(ourSqlTransaction, out ourErrorMessageMSTMDL) != BoundEntity.CreateResult.Success)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);

		//Ricarico l'entità
		if (this.Read(ourSqlTransaction, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);

		if (theSqlTransaction == null)
			SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception exception)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);
			// Rethrown after the rollback so the outer catch can report it.
			throw exception;
		}

		theErrorMessage = null;
		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Calcola i pagamenti residui per un dato preventivo.
	/// </summary>
	public bool CalcolaFigurePagamentiResidui(SqlTransaction theSqlTransaction, bool theEliminaPiano, long theNumeroRate, out string theCodiceIva, out decimal theImportoResiduo, out decimal theImportoRata, out ErrorMessage theErrorMessage)
	{
		try
		{
		ErrorMessage ourErrorMessageMSTMDL;

		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (ourSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		try
		{
		decimal ourImportoPersentoNetto = 0;
		decimal ourImportoIvaPersento = 0;
		decimal ourImportoTotalePersento = 0;
		
		// With theEliminaPiano true, the existing payments are treated as already gone. Nothing is
		// subtracted and the residual is the whole IMPNETTO_IMP.
		if (theEliminaPiano == false)
		{
			if (this.UIGetImportoPagamenti(ourSqlTransaction, out ourImportoPersentoNetto, out ourImportoIvaPersento, out ourImportoTotalePersento, out ourErrorMessageMSTMDL) == false)
				throw new ErrorMessageException(ourErrorMessageMSTMDL);
		}

		// ourFornitore is filled from the database only when the quote has a registered supplier,
		// but the instance is passed on in both cases.
		FORN ourFornitore = new FORN();
		if (this.IDFORN_UID != null)
		{
			ourFornitore.ID_RGD = this.IDFORN_UID;
			if (ourFornitore.Read(ourSqlTransaction, out ourErrorMessageMSTMDL) == false)
				throw new ErrorMessageException(ourErrorMessageMSTMDL);
		}
		
		// The residual is the quote's net minus the net already planned in payments. Example: net
		// 1000.00 with 400.00 planned leaves 600.00.
		theImportoResiduo = this.IMPNETTO_IMP - ourImportoPersentoNetto;
		// The installment amount is the residual divided by theNumeroRate, floored to cents.
		// Example: 600.00 over 7 gives 85.714..., floored to 85.71, leaving 0.03 for the caller to
		// place. A theNumeroRate of 0 throws a division by zero, which is reported as false.
		theImportoRata = Math.Floor((theImportoResiduo / theNumeroRate) * 100) / 100;

		// The VAT code is chosen from the installment amount, not the whole residual. Splitting
		// into more installments can therefore move the amount below a threshold and change the
		// code.
		if (this.GetCodiceIvaFornitoreImporto(ourSqlTransaction, ourFornitore, theImportoRata, out theCodiceIva, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);

		if (theSqlTransaction == null)
			SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception exception)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);
			throw exception;
		}

		theErrorMessage = null;
		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			theImportoResiduo = 0;
			theImportoRata = 0;
			theCodiceIva = null;
			return false;
		}
	}

	/// <summary>
	/// Calcola gli importi dei pagamenti del preventivo.
	/// </summary>
	public bool UIGetImportoPagamenti(SqlTransaction theSqlTransaction, out decimal theImportoNettoPagamenti, out decimal theImportoIvaPagamenti, out decimal theImportoTotalePagamenti, out ErrorMessage theErrorMessage)
	{
		try
		{
		ErrorMessage ourErrorMessageMSTMDL;

		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (ourSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		try
		{
		//Righe piano di pagamento
		DataTable ourPianoPagam = new DataTable();
		PPAG ourPianoViewer = new PPAG();
		// Sums the net, VAT and gross of every payment row of the quote; with no rows all three
		// stay 0.
		if (ourPianoViewer.Read(new BoundEntity.ParentReference(this, "IDPREV___UID"), ourPianoPagam, ourSqlTransaction, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);

		theImportoNettoPagamenti = 0;
		theImportoIvaPagamenti = 0;
		theImportoTotalePagamenti = 0;
		foreach (DataRow ourRow in ourPianoPagam.Rows)
		{
			ourPianoViewer = new PPAG();
			ourPianoViewer.LoadFromDataRow(ourRow);

			theImportoNettoPagamenti = theImportoNettoPagamenti + ourPianoViewer.IMPNETTO_IMP;
			theImportoIvaPagamenti = theImportoIvaPagamenti + ourPianoViewer.IVATOTAL_IMP;
			theImportoTotalePagamenti = theImportoTotalePagamenti + ourPianoViewer.IMPORTO_IMP;
		}

		if (theSqlTransaction == null)
			SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception exception)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);
			throw exception;
		}

		theErrorMessage = null;
		return true;
		}
		catch (Exception exception)
		{
			theImportoNettoPagamenti = 0;
			theImportoIvaPagamenti = 0;
			theImportoTotalePagamenti = 0;
			
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Restituisce il codice IVA da applicare in base al paese del fornitore e all'importo.
	/// </summary>
	public bool GetCodiceIvaFornitoreImporto(SqlTransaction theSqlTransaction, FORN theFORN, decimal theImporto, out string theCodiceIva, out ErrorMessage theErrorMessage)
	{
		try
		{
		ErrorMessage ourErrorMessageMSTMDL;

		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (ourSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		try
		{
		//Fornitore
		string ourCountryFORNSigla = "";
		// With no supplier, or a contact without IDPAESE_TXC, the country code stays empty. The
		// country key then becomes ACQ_IVA__SOGLIA with two underscores.
		if (theFORN != null)
		{
			CONT ourContFornitore = new CONT();
			ourContFornitore.ID_RGD = theFORN.IDCONTAT_UID;
			if (ourContFornitore.Read(ourSqlTransaction, out ourErrorMessageMSTMDL) == false)
				throw new ErrorMessageException(ourErrorMessageMSTMDL);

			ourCountryFORNSigla = (ourContFornitore.IDPAESE_TXC == null) ? "" : ourContFornitore.IDPAESE_TXC;
		}

		//Info per IVA
		string ourIVASoglia = null;
		// Both the general and the country threshold are read first. The country threshold, when
		// set, takes precedence.
		if (PARM.StaticGetValore(ourSqlTransaction, "ACQ_IVA_SOGLIA", out ourIVASoglia, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);

		string ourIvaCountrySoglia = null;
		if (PARM.StaticGetValore(ourSqlTransaction, "ACQ_IVA_" + ourCountryFORNSigla + "_SOGLIA", out ourIvaCountrySoglia, out ourErrorMessageMSTMDL) == false)
			throw new ErrorMessageException(ourErrorMessageMSTMDL);
		decimal ourEffectiveSogliaIVA = 0;
		if (ourIvaCountrySoglia != null)
		{
			// Parameter text is parsed with Convert.ToDecimal in the current culture. A value that
			// does not parse throws, and the method returns false.
			ourEffectiveSogliaIVA = Convert.ToDecimal(ourIvaCountrySoglia);

			// An amount strictly greater than the threshold selects the SOPRA_SOGLIA code; an
			// equal or lower one selects the SOTTOUGUALE code. Example: with threshold 1000, an
			// amount of 1000.00 gives the SOTTOUGUALE code and 1000.01 the SOPRA one.
			if (theImporto > ourEffectiveSogliaIVA)
			{
				if (PARM.StaticGetValore(ourSqlTransaction, "ACQ_IVA_" + ourCountryFORNSigla + "_SOPRA_SOGLIA_CODICE", out theCodiceIva, out ourErrorMessageMSTMDL) == false)
					throw new ErrorMessageException(ourErrorMessageMSTMDL);
			}
			else
			{
				if (PARM.StaticGetValore(ourSqlTransaction, "ACQ_IVA_" + ourCountryFORNSigla + "_SOTTOUGUALE_SOGLIA_CODICE", out theCodiceIva, out ourErrorMessageMSTMDL) == false)
					throw new ErrorMessageException(ourErrorMessageMSTMDL);
			}
		}
		else if (ourIVASoglia != null)
		{
			// Same comparison against the general threshold, used when the supplier's country has
			// none of its own. With neither threshold configured, the code is null.
			ourEffectiveSogliaIVA = Convert.ToDecimal(ourIVASoglia);

			if (theImporto > ourEffectiveSogliaIVA)
			{
				if (PARM.StaticGetValore(ourSqlTransaction, "ACQ_IVA_SOPRA_SOGLIA_CODICE", out theCodiceIva, out ourErrorMessageMSTMDL) == false)
					throw new ErrorMessageException(ourErrorMessageMSTMDL);
			}
			else
			{
				if (PARM.StaticGetValore(ourSqlTransaction, "ACQ_IVA_SOTTOUGUALE_SOGLIA_CODICE", out theCodiceIva, out ourErrorMessageMSTMDL) == false)
					throw new ErrorMessageException(ourErrorMessageMSTMDL);
			}
		}
		else
			theCodiceIva = null;

		if (theSqlTransaction == null)
			SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception exception)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);
			throw exception;
		}

		theErrorMessage = null;
		return true;
		}
		catch (Exception exception)
		{
			theCodiceIva = null;

			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}

	/// <summary>
	/// Metodo utilizzato per il caricamento della lista delle modalità di fatturazione.
	/// </summary>
	/// <param name="theCustomData">Dati utente utilizzati per il caricamento della lista.</param>
	/// <param name="theListaModalitaFatturazione">Lista delle modalità di fatturazione.</param>
	/// <param name="theDefaultValue">Valore dell'attributo da dare come Default.</param>
	/// <param name="theParentKeys">Chiavi di UID degli oggetti padre (Presentazione a cascata).</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	public bool UIGetListaModalitaFatturazionePagamenti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModalitaFatturazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
	{
		try
		{
		theErrorMessage = null;
		theDefaultValue = null;

		// Fixed list of the three billing modes, keyed by the codes C, O and S that
		// CreaPianoFatturazione tests.
		theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();
		theListaModalitaFatturazione.Add(new KeyValuePair<object,string>("C", "Alla Consegna"));
		theListaModalitaFatturazione.Add(new KeyValuePair<object,string>("O", "All'Ordine"));
		theListaModalitaFatturazione.Add(new KeyValuePair<object,string>("S", "SAL (Stato avanzamento lavori)"));

		//Controllo se esista un parametro globale chiamato CNT_MOD_FATT_PRED
		string ourModPurchase = null;
		// The default is the value of CNT_MOD_FATT_PRED, taken as it is when set, else C.
		if (PARM.StaticGetValore("CNT_MOD_FATT_PRED", out ourModPurchase, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);
		if (ourModPurchase == null)
			theDefaultValue = "C";
		else
			theDefaultValue = ourModPurchase;

		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			theListaModalitaFatturazione = null;
			theDefaultValue = null;
			return false;
		}
	}

	/// <summary>
	/// Metodo utilizzato per il caricamento della lista dei tipi di pagamento disponibili.
	/// </summary>
	/// <param name="theCustomData">Dati utente utilizzati per il caricamento della lista.</param>
	/// <param name="theListaTipiPagamento">Lista dei tipi di pagamento disponibili.</param>
	/// <param name="theParentKeys">Chiavi di UID degli oggetti padre (Presentazione a cascata).</param>
	/// <param name="theDefaultValue">Valore dell'attributo da dare come Default.</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	public bool UIGetListaTipiPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
	{
		try
		{
		theErrorMessage = null;
		theDefaultValue = null;

		theListaTipiPagamento = new List<KeyValuePair<object, string>>();

		// The default is the registered supplier's payment type, which may itself be null. Quotes
		// without a supplier get no default.
		if (this.IDFORN_UID != null)
		{
			FORN ourFornitore = new FORN();
			ourFornitore.ID_RGD = this.IDFORN_UID;
			if (ourFornitore.Read(out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);

			theDefaultValue = ourFornitore.IDTPAG_UID;
		}
		

		TPAG ourTPAG = new TPAG();
		DataTable ourDataTable = new DataTable();
		// Every payment type is listed as id mapped to NOME_TXG, in the order the read returns
		// them. theCustomData and theParentKeys do not filter the list.
		if (ourTPAG.Read(new BoundEntity.ParentReference(null, ""), ourDataTable, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		foreach (DataRow ourRow in ourDataTable.Rows)
		{
			ourTPAG = new TPAG();
			ourTPAG.LoadFromDataRow(ourRow);

			theListaTipiPagamento.Add(new KeyValuePair<object, string>(ourTPAG.ID_RGD, ourTPAG.NOME_TXG));
		}

		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			theListaTipiPagamento = null;
			theDefaultValue = null;
			return false;
		}
	}

	/// <summary>
	/// Restituisce i file allegati al preventivo.
	/// </summary>
	/// <param name="theSqlTransaction">SqlTransaction da adoperare per eventuali query di ricerca.</param>
	/// <param name="theFiles">File allegati.</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	public bool GetFilesAllegati(SqlTransaction theSqlTransaction, out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
	{
		try
		{
		theErrorMessage = null;
		
		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (theSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		DataTable ourDataTable = new DataTable();

		try
		{
		// Files come from GETFILESALLEGATIPREVENTIVO for this quote's id. The FPTR objects are
		// built after the transaction is finished, from rows already in memory.
		if (SqlServerDriver.ReadCustomTable(new GETFILESALLEGATIPREVENTIVO() { INPUT_ID = { Value = this.ID_RGD } }, ourSqlTransaction, out ourDataTable, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		if (theSqlTransaction == null)
			SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception exception)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);
			throw;
		}

		// theFiles is assigned only on success; on failure it is null.
		theFiles = new List<FPTR>();
		foreach (DataRow fileRow in ourDataTable.Rows)
		{
			FPTR ourFile = new FPTR();
			ourFile.LoadFromDataRow(fileRow);

			theFiles.Add(ourFile);
		}

		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			theFiles = null;
			return false;
		}
	}

	/// <summary>
	/// Crea un contratto con il fornitore a partire dal preventivo, copiandone i file allegati.
	/// </summary>
	/// <param name="theSqlTransaction">SqlTransaction da adoperare per eventuali query di ricerca.</param>
	/// <param name="theErrorMessage">Messaggio di errore dettagliato.</param>
	public bool TELNEREXCreaContratto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
	{
		try
		{
		theErrorMessage = null;

		// Three preconditions are checked before a transaction is opened, so a refused call writes
		// nothing. The quote must be stored, must have a registered supplier and must not already
		// have a contract.
		if (this.RequireCreate() == true)
		    throw new ErrorMessageException(new ErrorMessage("Prima di poter procedere occorre salvare il Preventivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
			
		if (this.IDFORN_UID == null)			    	
			throw new ErrorMessageException(new ErrorMessage("Prima di poter procedere occorre selezionare un fornitore.", ErrorMessage.ErrorMessageTypes.LogicalViolation));

        if (this.IDCNTR_UID != null)
		    throw new ErrorMessageException(new ErrorMessage("Questo preventivo dipone già di un contratto.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
        
		SqlTransaction ourSqlTransaction = theSqlTransaction;
		if (ourSqlTransaction == null)
			ourSqlTransaction = SqlServerDriver.GetTransaction();

		try
		{
		DateTime? ourIE_NOW = null;
		// The contract dates use the database server's date, not the local clock.
		if (SqlServerDriver.GetServerDate(out ourIE_NOW, ourSqlTransaction, out theErrorMessage) == false)
		    throw new ErrorMessageException(theErrorMessage);
		
		RECO ourRequisizione = new RECO();
		// RECO is read with the purchase request's id, and its OWNER_OWN becomes the contract's
		// requesting user.
		ourRequisizione.ID_RGD = this.IDRDAC_UID;
		if (ourRequisizione.Read(ourSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		//Creo il nuovo contratto
		CNTR ourContratto = new CNTR();
		ourContratto.ID_RGD = null;
		// The contract name is the quote description passed through Utility.TELNEREX_StringLeft
		// with 255.
		ourContratto.NOME_TXG = Utility.TELNEREX_StringLeft(this.DESCRIZ_TXX, 255);
		ourContratto.IDFORN_UID = this.IDFORN_UID;
		ourContratto.DATAINIZ_DTC = ourIE_NOW;
		// The contract runs for one year less one day from the server date; starting on the 10th
		// of a month, it ends on the 9th of that month a year later. Its amount is net plus VAT,
		// without DIFFIVA_IMP.
		ourContratto.DATAFINE_DTC = ourIE_NOW.Value.AddYears(1).AddDays(-1);
		ourContratto.IDUSRICH_UID = ourRequisizione.OWNER_OWN;
		ourContratto.TIPO_TXC = "CN";
		ourContratto.IMPORTO_IMP = this.IMPNETTO_IMP + this.IMPIVA_IMP;
		if (ourContratto.Create(ourSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
			throw new ErrorMessageException(theErrorMessage);
			
		//Prelevo i file allegati
		FPTR ourPropFPTR = new FPTR();
    	DataTable ourDataTableFiles = new DataTable();
		// The quote's attachments are the FPTR rows whose IDENTITY_UID points at it. Each is
		// copied as an ALCN of type C on the new contract.
		if (ourPropFPTR.Read(new BoundEntity.ParentReference(this, "IDENTITY_UID"), ourDataTableFiles, ourSqlTransaction, out theErrorMessage) == false)
			throw new ErrorMessageException(theErrorMessage);

		foreach (DataRow ourRow in ourDataTableFiles.Rows)
		{
			ourPropFPTR = new FPTR();
			ourPropFPTR.LoadFromDataRow(ourRow);

			ALCN ourALCN = new ALCN();
			ourALCN.TIPO_TXC = "C";
			ourALCN.IDCNTR_UID = ourContratto.ID_RGD;    

			// The attachment name is the pointer's note when present, otherwise the stored file's
			// NOME_TXG.
			if (ourPropFPTR.NOTE_TXG == null)
			{
			    FILE ourFILE = new FILE();
			    ourFILE.ID_RGD = ourPropFPTR.IDFILE_UID;
			    if (ourFILE.Read(ourSqlTransaction, out theErrorMessage) == false)
			        throw new ErrorMessageException(theErrorMessage);

			    ourALCN.NOME_TXG = ourFILE.NOME_TXG;
			}
			else
			    ourALCN.NOME_TXG = ourPropFPTR.NOTE_TXG;

			FPTR ourFPTR = null;
			// The order matters: Prepare supplies the FPTR whose id the ALCN must hold before it
			// is created, and Complete receives the ALCN only after it exists.
			if (FPTR.Prepare(ourSqlTransaction, ourALCN, "IDFPTR___UID", ourPropFPTR.IDFILE_UID, out ourFPTR, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);

			ourALCN.IDFPTR_UID = ourFPTR.ID_RGD;
			if (ourALCN.Create(ourSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
				throw new ErrorMessageException(theErrorMessage);
            
			if (ourFPTR.Complete(ourSqlTransaction, ourALCN, out theErrorMessage) == false)
				throw new ErrorMessageException(theErrorMessage);
		}	
		
		// The quote is linked to the new contract last, inside the same transaction. When the
		// transaction was opened here, a failure anywhere above rolls back the contract and its
		// attachments.
		this.IDCNTR_UID = ourContratto.ID_RGD;
		if (this.Update(ourSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
			throw new ErrorMessageException(theErrorMessage);

		if (theSqlTransaction == null)
			SqlServerDriver.CommitTransaction(ourSqlTransaction);
		}
		catch (Exception exception)
		{
			if (theSqlTransaction == null)
				SqlServerDriver.RollbackTransaction(ourSqlTransaction);
			throw exception;
		}

		return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);
			return false;
		}
	}
}

}
