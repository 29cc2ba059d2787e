/*
 * Persists one row of the ERP_HIS_PRES table through the attribute-driven BoundEntity base, and
 * hooks that base's create and delete lifecycle to keep related rows in step. Before insert the
 * row gets its NUMERO_ING from a query. After insert, preparatory items are copied from the type's
 * templates into PRTE rows, the DCMTXTIE_TXC summary text is built, and missing PRTI rows are
 * added for the booking reached through RICT. On delete, PRTE children go first and surplus PRTI
 * rows are pruned afterwards. All of these steps share the caller's SqlTransaction. The remaining
 * members serve a modality worklist query, a lookup by patient and admission, and the creation of
 * a report with an attached file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.HIS.Queries;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
	#region PRES
	/// <summary>
	/// Prestazione
	/// </summary>
	[TableBinding("ERP_HIS_PRES", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-PRES")]
	public class PRES: BoundEntity
	{
		#region Instance Variables
		/// <summary>
		/// Id Ricetta
		/// </summary>
		[FieldBinding("IDRICT___UID", (string)null, true, true, "Id Ricetta")]
		[FieldRuleString("UID", true, (string)null)]
		[ParentBinding(typeof(RICT))]
		[PartNumber("EN7396FD")]
		public String		IDRICT_UID;
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", (string)null, true, true, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, (string)null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("EN8396FD")]
		public String		IDTPRS_UID;
		/// <summary>
		/// Id Medico
		/// </summary>
		[FieldBinding("IDMEDI___UID", (string)null, true, true, "Id Medico")]
		[FieldRuleString("UID", false, (string)null)]
		[ParentBinding(typeof(MEDI))]
		[PartNumber("EN9396FD")]
		public String		IDMEDI_UID;
		/// <summary>
		/// Id Tipo Luogo esecuzione
		/// </summary>
		[FieldBinding("IDTLES___UID", (string)null, true, true, "Id Tipo Luogo esecuzione")]
		[FieldRuleString("UID", false, (string)null)]
		[ParentBinding(typeof(TLES))]
		[PartNumber("YN1396FD")]
		public String		IDTLES_UID;
		/// <summary>
		/// Id Tipo Mezzo di contrasto
		/// </summary>
		[FieldBinding("IDTMZC___UID", (string)null, true, true, "Id Tipo Mezzo di contrasto")]
		[FieldRuleString("UID", false, (string)null)]
		[ParentBinding(typeof(TMZC))]
		[PartNumber("ZN2396FD")]
		public String		IDTMZC_UID;
		/// <summary>
		/// Id Tecnico
		/// </summary>
		[FieldBinding("IDTECN___UID", (string)null, true, true, "Id Tecnico")]
		[FieldRuleString("UID", false, (string)null)]
		[ParentBinding(typeof(TECN))]
		[PartNumber("GN7396GD")]
		public String		IDTECN_UID;
		/// <summary>
		/// Posizione
		/// </summary>
		[FieldBinding("POSIZION_ING", (string)null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("FN0396FD")]
		public Int64		POSIZION_ING;
		/// <summary>
		/// Data e Ora di Inizio
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", (string)null, true, true, "Data e Ora di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("FN1396FD")]
		public DateTime?	DATAINIZ_DTC;
		/// <summary>
		/// Richiede Referto
		/// </summary>
		[FieldBinding("RICREFER_SNG", (string)null, true, true, "Richiede Referto")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN2396FD")]
		public Boolean		RICREFER_SNG;
		/// <summary>
		/// Data Da eseguire
		/// </summary>
		[FieldBinding("DTDAESEG_DTC", "GETDATE()", true, true, "Data Da eseguire")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN3396FD")]
		[FieldStatusBinding("Da eseguire", "DAESE")]
		[FieldStatusTransition(null, (ushort)10, "Da eseguire")]
		[FieldStatusTransition("ESEGU", (ushort)20, "Da rieseguire")]
		public DateTime?	DTDAESEG_DTC;
		/// <summary>
		/// Data In esecuzione
		/// </summary>
		[FieldBinding("DTINESEC_DTC", (string)null, true, true, "Data In esecuzione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN4396FD")]
		[FieldStatusBinding("In esecuzione", "INESE")]
		[FieldStatusTransition("DAESE", (ushort)10, "Metti in esecuzione")]
		public DateTime?	DTINESEC_DTC;
		/// <summary>
		/// Data di esecuzione
		/// </summary>
		[FieldBinding("DTESEGUI_DTC", (string)null, true, true, "Data di esecuzione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN5396FD")]
		[FieldStatusBinding("Eseguita", "ESEGU")]
		[FieldStatusTransition("INESE", (ushort)10, "Eseguita")]
		public DateTime?	DTESEGUI_DTC;
		/// <summary>
		/// Data In refertazione
		/// </summary>
		[FieldBinding("DTINREFE_DTC", (string)null, true, true, "Data In refertazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN6396FD")]
		[FieldStatusBinding("In refertazione", "INREF")]
		[FieldStatusTransition("ESEGU", (ushort)10, "In refertazione")]
		public DateTime?	DTINREFE_DTC;
		/// <summary>
		/// Data refertazione
		/// </summary>
		[FieldBinding("DTREFERT_DTC", (string)null, true, true, "Data refertazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN7396FD")]
		[FieldStatusBinding("Refertata", "REFER")]
		[FieldStatusTransition("INREF", (ushort)10, "Refertata")]
		[FieldStatusTransition("ESEGU", (ushort)20, "Refertata")]
		public DateTime?	DTREFERT_DTC;
		/// <summary>
		/// Data di completamento
		/// </summary>
		[FieldBinding("DTCOMPLE_DTC", (string)null, true, true, "Data di completamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN8396FD")]
		[FieldStatusBinding("Completata", "COMPL")]
		[FieldStatusTransition("REFER", (ushort)10, "Completa")]
		[FieldStatusTransition("ESEGU", (ushort)20, "Completa")]
		public DateTime?	DTCOMPLE_DTC;
		/// <summary>
		/// Data di annullamento
		/// </summary>
		[FieldBinding("DTANNULL_DTC", (string)null, true, true, "Data di annullamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN9396FD")]
		[FieldStatusBinding("Annullata", "ANNUL")]
		[FieldStatusTransition("DAESE", (ushort)10, "Annulla")]
		[FieldStatusTransition("INESE", (ushort)20, "Annulla")]
		[FieldStatusTransition("ESEGU", (ushort)30, "Annulla")]
		[FieldStatusTransition("INREF", (ushort)40, "Annulla")]
		[FieldStatusTransition("REFER", (ushort)50, "Annulla")]
		[FieldStatusTransition("COMPL", (ushort)60, "Annulla")]
		public DateTime?	DTANNULL_DTC;
		/// <summary>
		/// Altre Note per Info preparatorie esecuzione
		/// </summary>
		[FieldBinding("NOTEINFE_TXX", (string)null, true, true, "Altre Note per Info preparatorie esecuzione")]
		[FieldRuleString("TXX", false, (string)null)]
		[PartNumber("VN6396FD")]
		public String		NOTEINFE_TXX;
		/// <summary>
		/// Testo DICOM per Info preparatorie esecuzione
		/// </summary>
		[FieldBinding("DCMTXTIE_TXC", (string)null, true, true, "Testo DICOM per Info preparatorie esecuzione")]
		[FieldRuleString(0, 64, (string)null, false, (string)null)]
		[PartNumber("VN7396FD")]
		public String		DCMTXTIE_TXC;
		/// <summary>
		/// Numero
		/// </summary>
		[FieldBinding("NUMERO___ING", (string)null, false, false, "Numero")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("ZN3396FD")]
		public Int64		NUMERO_ING;
		/// <summary>
		/// Priorità
		/// </summary>
		[FieldBinding("PRIORITA_ING", (string)null, true, true, "Priorità")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("ZN4396FD")]
		public Int64		PRIORITA_ING;
		#endregion

		#region Instance Methods
		/// <summary>
		/// Builds text of the form "&lt;TPRS NOME_TXG&gt; (Data: &lt;short date&gt; HH:mm - Ricetta
		/// n. &lt;RICT NUMERO_TXC&gt;)" by reading the two parents named by IDTPRS_UID and
		/// IDRICT_UID. Each failure, whether a read error or an exception, ends in the catch, which
		/// returns false with a null summary.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Starts empty so that the two appends below can use +=.
				theSummaryText = "";

				// Only the parent's number goes into the text, but the read must succeed or the
				// whole summary fails.
				RICT lRICT = new RICT();
				lRICT.ID_RGD = IDRICT_UID;
				if (!lRICT.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				TPRS lTPRS = new TPRS();
				lTPRS.ID_RGD = IDTPRS_UID;
				if (!lTPRS.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Hour and minute are padded to two digits, so 7:05 prints as "07:05". If
				// DATAINIZ_DTC is null, .Value throws, and the catch turns that into a false
				// result.
				theSummaryText += lTPRS.NOME_TXG + " (Data: " + DATAINIZ_DTC.Value.ToShortDateString() + " " + DATAINIZ_DTC.Value.Hour.ToString("00") + ":" + DATAINIZ_DTC.Value.Minute.ToString("00");
				theSummaryText += " - Ricetta n. " + lRICT.NUMERO_TXC + ")";

				// The success path clears the message that the reads left behind.
				theErrorMessage = null;
				return true;
			}
			catch (Exception lE)
			{
				// The summary is reset to null so callers never see partially built text on
				// failure.
				theErrorMessage = new ErrorMessage(lE);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Checks one cross-entity rule: if the TPRS named by IDTPRS_UID has RICHMZCN_SNG set,
		/// IDTMZC_UID must be filled. A violation returns false with a LogicalViolation message,
		/// while read failures return false with the exception's message.
		/// </summary>
		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				TPRS lTPRS = new TPRS();
				lTPRS.ID_RGD = IDTPRS_UID;
				if (!lTPRS.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				// Only null counts as missing here, so an empty string would pass this check.
				if (lTPRS.RICHMZCN_SNG && IDTMZC_UID == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Il Tipo di prestazione richiede obbligatoriamente la selezione di un Mezzo di contrasto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Runs before the insert, so the row is written with the value fetched by
		/// GetUltimoNumeroPrestazione already in NUMERO_ING. The value is stored exactly as the
		/// query returns it, with no increment applied here.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// #################################################################################################
				// Assegnazione del numero della prestazione che deve essere univoco e progressivo (non azzerabile)
				Int64 lUltimoNumeroPrestazione = 0;
				// If the lookup fails, the create is stopped by returning false, and no row is
				// inserted with a zero number.
				if (!GetUltimoNumeroPrestazione(theSqlTransaction, out lUltimoNumeroPrestazione, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				NUMERO_ING = lUltimoNumeroPrestazione;
				// #################################################################################################

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Runs after the insert, so ID_RGD is available to serve as IDPRES_UID on the child rows.
		/// First the per-type preparatory items and the DICOM text for this row are handled, then
		/// the booking-level PRTI rows. theNeedReload is left as the caller passed it.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// This step may itself call UpdateRaw on this row to store DCMTXTIE_TXC.
				if (!AggiungiInfoPreliminariEsecuzione(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Allineo l'elenco delle informazioni preparatorie per l'utente alle informazioni preparatorie per la prenotazione
				if (!AggiungiInfoPreparatoriePazientePrenotazioneMancanti(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Reached only when both alignment steps succeeded. Any failure from them ends in
				// the catch below.
				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Removes every PRTE row whose IDPRES___UID points at this row before the row itself is
		/// deleted, so no child keeps a reference to a missing parent. theCausal is not passed on
		/// to the child delete.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// =================================================================
				// Eliminazione delle informazioni preparatorie per l'utente correlate
				PRTE lPRTE = new PRTE();
				// The delete is scoped through a ParentReference to this entity on the
				// IDPRES___UID column, rather than by loading each child.
				if (!lPRTE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDPRES___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// =================================================================

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Runs after the row is gone, so the query used inside sees the booking without this row
		/// when it picks which PRTI rows to remove.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Allineo l'elenco delle informazioni preparatorie per la prenotazione eliminando le info non più correlate alla prestazione
				if (!EliminaInfoPreparatoriePazientePrenotazioneInEccesso(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// For the TPRS of this row, loads its TPTE links, reads the TPPE each one names, and
		/// creates one PRTE copy per link, carrying the TPPE text and pointing back at this row.
		/// The non-null DCMTESTO_TXC values are joined with ", ", cut to 64 characters, and saved
		/// into DCMTXTIE_TXC. For example, "A" and "B" become "A, B".
		/// </summary>
		private bool AggiungiInfoPreliminariEsecuzione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Leggura dell'elenco delle informazioni preparatorie per l'utente correlate alla tipologia della prestazione
				TPTE lTPTE;
				TPRS lTPRS;
				TPPE lTPPE;
				lTPRS = new TPRS();
				lTPRS.ID_RGD = IDTPRS_UID;
				if (!lTPRS.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// This instance serves only as the reader for the parent-scoped query. It is
				// replaced by a fresh TPTE for each row inside the loop.
				lTPTE = new TPTE();
				DataTable lTPTEs = new DataTable();
				// The rows come back in a DataTable and are loaded one by one with LoadFromDataRow
				// below.
				if (!lTPTE.Read(new BoundEntity.ParentReference(lTPRS, "IDTPRS___UID"), lTPTEs, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Se ci sono dei paragono correlati, li copio nella prestazione corrente
				if (lTPTEs.Rows.Count > 0)
				{
					string lTestoDicom = "";
					// lI counts every TPTE row, including those whose TPPE has no DICOM text. The
					// separator test below relies on this count.
					int lI = 0;
					foreach (DataRow lTPTERow in lTPTEs.Rows)
					{
						lTPTE = new TPTE();
						lTPTE.LoadFromDataRow(lTPTERow);
						lI += 1;
						lTPPE = new TPPE();
						lTPPE.ID_RGD = lTPTE.IDTPPE_UID;
						if (!lTPPE.Read(theSqlTransaction, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						PRTE lNewPRTE = new PRTE();
						// A null ID_RGD lets the create assign the new row's key.
						lNewPRTE.ID_RGD = null;
						lNewPRTE.DISABIL_SNG = false;
						lNewPRTE.TESTO_TXX = lTPPE.TESTO_TXX;
						lNewPRTE.IDPRES_UID = ID_RGD;
						lNewPRTE.IDTPPE_UID = lTPPE.ID_RGD;
						// CreateRaw is required to return CreateResult.Success. Any other result
						// is treated as a failure.
						if (lNewPRTE.CreateRaw(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);

						// A TPPE without DICOM text still gets its PRTE copy, but it adds nothing
						// to the joined text.
						if (lTPPE.DCMTESTO_TXC != null)
						{
							lTestoDicom += lTPPE.DCMTESTO_TXC;
							// The separator is appended after each text except the one from the
							// last TPTE row.
							if (lI < lTPTEs.Rows.Count)
								lTestoDicom += ", ";
						}

					}
					// When no TPPE had DICOM text, DCMTXTIE_TXC keeps its current value and no
					// update is issued.
					if (lTestoDicom != "")
					{
						// ***********************************************************************************************
						// Il campo ha una dimensione di max 64 caratteri.
						if (lTestoDicom.Length > 64)
							lTestoDicom = lTestoDicom.Substring(0, 64);
						// ***********************************************************************************************
						this.DCMTXTIE_TXC = lTestoDicom;
						// This row is saved a second time here, because it was already inserted
						// before this hook ran.
						if (UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Rebuilds DCMTXTIE_TXC from the current PRTE rows of this row, skipping those with
		/// DISABIL__SNG set, and joins the DICOM text of each row's TPPE. Unlike the create-time
		/// version, the field is cleared first and Update is always called, even when nothing
		/// changed.
		/// </summary>
		public bool AggiornaTestoDicomPreparazione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Leggura le informazioni preparatorie correlate alla prestazione corrente
				PRTE lPRTE = new PRTE();
				// All PRTE rows for this row are loaded, and the disabled ones are filtered out in
				// memory below.
				DataTable lPRTEs = new DataTable();
				if (!lPRTE.Read(new BoundEntity.ParentReference(this, "IDPRES___UID"), lPRTEs, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Cleared up front, so if there are no PRTE rows, every row is disabled, or no
				// TPPE has text, the saved value is null.
				this.DCMTXTIE_TXC = null;
				// Se ci sono dei paragono correlati, li copio nella prestazione corrente
				if (lPRTEs.Rows.Count > 0)
				{
					string lTestoDicom = "";
					int lI = 0;
					// The filtered array's length, not the table's row count, drives the separator
					// check below.
					DataRow[] lPRTERows = lPRTEs.Select("DISABIL__SNG = 0");
					foreach (DataRow lPRTERow in lPRTERows)
					{
						lPRTE = new PRTE();
						lPRTE.LoadFromDataRow(lPRTERow);
						lI += 1;
						// Leggo l'informazione preparatoria utente Predefinita
						TPPE lTPPE = new TPPE();
						lTPPE.ID_RGD = lPRTE.IDTPPE_UID;
						if (!lTPPE.Read(theSqlTransaction, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						if (lTPPE.DCMTESTO_TXC != null)
						{
							lTestoDicom += lTPPE.DCMTESTO_TXC;
							// The separator is added unless this is the last enabled row. For
							// example, enabled texts "X" and "Y" give "X, Y".
							if (lI < lPRTERows.Length)
								lTestoDicom += ", ";
						}
					}
					if (lTestoDicom != "")
					{
						// ***********************************************************************************************
						// Il campo ha una dimensione di max 64 caratteri.
						if (lTestoDicom.Length > 64)
							lTestoDicom = lTestoDicom.Substring(0, 64);
						// ***********************************************************************************************
						this.DCMTXTIE_TXC = lTestoDicom;
					}
				}
				// This is the only write in the method. On failure, the error from Update is
				// returned through the catch.
				if (Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success)
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Uses the IDPREN_UID of the RICT named by IDRICT_UID to run
		/// GETTIPIINFOPAZIENTEPRENOTDAAGG, then creates one PRTI per returned TIPP row. Each PRTI
		/// is linked to that booking and copies the TIPP text. An empty result creates nothing.
		/// </summary>
		private bool AggiungiInfoPreparatoriePazientePrenotazioneMancanti(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				RICT lRICT = new RICT();
				lRICT.ID_RGD = IDRICT_UID;
				if (!lRICT.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Filled by ReadCustomTable through its out parameter.
				DataTable lTIPPTable = null;
				GETTIPIINFOPAZIENTEPRENOTDAAGG lQuery = new GETTIPIINFOPAZIENTEPRENOTDAAGG();
				// The booking id is the only input, so which TIPP rows come back is decided
				// entirely by the query.
				lQuery.INPUT_ID_PRENOTAZIONE.Value = lRICT.IDPREN_UID;
				if (!SqlServerDriver.ReadCustomTable(lQuery, theSqlTransaction, out lTIPPTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				foreach(DataRow lRow in lTIPPTable.Rows)
				{
					// Leggo il record corrente
					TIPP lTIPP = new TIPP();
					lTIPP.LoadFromDataRow(lRow);
					
					// Creo l'informazione preparatoria per il paziente di tipo Predefinita
					PRTI lPRTI = new PRTI();
					lPRTI.ID_RGD = null;
					lPRTI.DISABIL_SNG = false;
					lPRTI.TESTO_TXX = lTIPP.TESTO_TXX;
					lPRTI.IDPREN_UID = lRICT.IDPREN_UID;
					lPRTI.IDTIPP_UID = lTIPP.ID_RGD;
					// Create is used here, not CreateRaw, and anything other than Success stops
					// the loop and fails the create hook.
					if (lPRTI.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Mirror of the add step, run after delete: GETTIPIINFOPAZIENTEPRENOTDAELI returns the
		/// TIPP rows to drop for the booking of this row's RICT. Every PRTI of that booking whose
		/// IDTIPP___UID matches one of them is deleted.
		/// </summary>
		private bool EliminaInfoPreparatoriePazientePrenotazioneInEccesso(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				RICT lRICT = new RICT();
				lRICT.ID_RGD = IDRICT_UID;
				if (!lRICT.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				DataTable lTIPPTable = null;
				GETTIPIINFOPAZIENTEPRENOTDAELI lQuery = new GETTIPIINFOPAZIENTEPRENOTDAELI();
				lQuery.INPUT_ID_PRENOTAZIONE.Value = lRICT.IDPREN_UID;
				if (!SqlServerDriver.ReadCustomTable(lQuery, theSqlTransaction, out lTIPPTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// The PREN and its PRTI rows are read only when there is something to remove.
				if (lTIPPTable.Rows.Count > 0)
				{
					// Leggo la prenotazione
					PREN lPREN = new PREN();
					lPREN.ID_RGD = lRICT.IDPREN_UID;
					if (!lPREN.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Leggo le informazioni preparatorie per il paziente prenotazione correlate
					PRTI lPRTI = new PRTI();
					DataTable lPRTIs = new DataTable();
					// All PRTI rows of the booking are loaded once and then matched in memory for
					// each TIPP.
					if (!lPRTI.Read(new BoundEntity.ParentReference(lPREN, "IDPREN___UID"), lPRTIs, theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow lRow in lTIPPTable.Rows)
					{
						// Leggo il record corrente
						TIPP lTIPP = new TIPP();
						lTIPP.LoadFromDataRow(lRow);
					
						// Matching is exact on the IDTIPP___UID text. No match deletes nothing,
						// and several matches are all deleted.
						DataRow[] lPRTIRows = lPRTIs.Select("IDTIPP___UID = '" + lTIPP.ID_RGD + "'");
						foreach (DataRow lPRTIRow in lPRTIRows)
						{
							// Leggo l'informazione preparatoria per il paziente corrente
							lPRTI = new PRTI();
							lPRTI.LoadFromDataRow(lPRTIRow);

							// La elimino
							if (!lPRTI.Delete(theSqlTransaction, null, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Returns the first cell of the GETULTIMONUMEROPRESTAZIONE result, cast to Int64. This
		/// overload of ReadCustomTable is not given theSqlTransaction. An empty result or a
		/// non-Int64 cell throws, and the method then returns false with 0.
		/// </summary>
		private bool GetUltimoNumeroPrestazione(SqlTransaction theSqlTransaction, out Int64 theUltimoNumeroPrestazione, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable lTable = null;
				if (!SqlServerDriver.ReadCustomTable(new GETULTIMONUMEROPRESTAZIONE(), out lTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// The cast requires the query to return a bigint value. For example, a cell
				// holding 42L makes 42 the number.
				theUltimoNumeroPrestazione = (Int64)lTable.Rows[0][0];

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				theUltimoNumeroPrestazione = 0;
				return false;
			}
		}
		#endregion

		#region User Interface
		/// <summary>
		/// Returns a fixed list of priority choices, keyed 1L to 5L from "Bassa" to "Urgente", with
		/// no default value. The keys are boxed as long so they compare equal to the Int64
		/// PRIORITA_ING. The custom data and parent keys do not affect the result.
		/// </summary>
		public bool UIGetListaPriorita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPriorita, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaPriorita = new List<KeyValuePair<object, string>>();
				theListaPriorita.Add(new KeyValuePair<object, string>(1L, "Bassa"));
				theListaPriorita.Add(new KeyValuePair<object, string>(2L, "Media"));
				theListaPriorita.Add(new KeyValuePair<object, string>(3L, "Routine"));
				theListaPriorita.Add(new KeyValuePair<object, string>(4L, "Alta"));
				theListaPriorita.Add(new KeyValuePair<object, string>(5L, "Urgente"));

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				theListaPriorita = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion

		#region Modality WorkList
		/// <summary>
		/// Maps the 18 filter values of theWorklistQuery to named, typed parameters and runs
		/// HIS_QUERYMODALITYWORKLIST. The resulting rows are returned as they come. No field of
		/// this instance and no outside transaction is used. A null theWorklistQuery throws, which
		/// results in false with null items.
		/// </summary>
		public bool TELNEREXPerformModalityWorklistQuery(WorklistQuery theWorklistQuery, out DataTable theWorklistItems, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Initialized first, but the out argument of ReadCustomTable replaces it.
				theWorklistItems = new DataTable();

				List<SqlParameter> lParameters = new List<SqlParameter>();

				// The parameter names must match the ones the database routine declares. The
				// values come straight from the query object, nulls included.
				lParameters.Add(SqlServerDriver.GetTypedParameter("@AccessionNumber", theWorklistQuery.AccessionNumber));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@PatientName", theWorklistQuery.PatientName));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@PatientId", theWorklistQuery.PatientId));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@PatientBirthdateStart", theWorklistQuery.PatientBirthdateStart));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@PatientBirthdateEnd", theWorklistQuery.PatientBirthdateEnd));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@PatientSex", theWorklistQuery.PatientSex));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ReferringPhysicianName", theWorklistQuery.ReferringPhysicianName));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@AdmissionID", theWorklistQuery.AdmissionID));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@RequestingPhysician", theWorklistQuery.RequestingPhysician));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@RequestedProcedureID", theWorklistQuery.RequestedProcedureID));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@RequestedProcedurePriority", theWorklistQuery.RequestedProcedurePriority));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ScheduledStationAETitle", theWorklistQuery.ScheduledStationAETitle));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ScheduledProcedureStepStartDateStart", theWorklistQuery.ScheduledProcedureStepStartDateStart));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ScheduledProcedureStepStartDateEnd", theWorklistQuery.ScheduledProcedureStepStartDateEnd));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ScheduledProcedureStepStartTimeStart", theWorklistQuery.ScheduledProcedureStepStartTimeStart));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ScheduledProcedureStepStartTimeEnd", theWorklistQuery.ScheduledProcedureStepStartTimeEnd));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@Modality", theWorklistQuery.Modality));
				lParameters.Add(SqlServerDriver.GetTypedParameter("@ScheduledPerformingPhysiciansName", theWorklistQuery.ScheduledPerformingPhysiciansName));

				// The routine is named by string here, instead of through a query class as
				// elsewhere in the class.
				if (!SqlServerDriver.ReadCustomTable("HIS_QUERYMODALITYWORKLIST", lParameters, out theWorklistItems, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception lE)
			{
				theWorklistItems = null;
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}

		/// <summary>
		/// Looks up a row through FINDPRESTAZIONEPERCSTORE using the patient id and admission id. A
		/// return of true means only that the query ran. thePRES is set only when exactly one row
		/// matches, so zero or several matches both yield null.
		/// </summary>
		public bool TELNEREXFindPrestazione(string thePatientId, string theAdmissionId, out PRES thePRES, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable lPRESTable = new DataTable();
				FINDPRESTAZIONEPERCSTORE lQuery = new FINDPRESTAZIONEPERCSTORE();
				lQuery.INPUT_PATIENTID.Value = thePatientId;
				lQuery.INPUT_ADMISSIONID.Value = theAdmissionId;
				if (!SqlServerDriver.ReadCustomTable(lQuery, out lPRESTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// With more than one match the result stays null, rather than picking any one of
				// the rows.
				if (lPRESTable.Rows.Count == 1)
				{
					thePRES = new PRES();
					thePRES.LoadFromDataRow(lPRESTable.Rows[0]);
				}
				else
				{
					thePRES = null;
				}

				return true;
			}
			catch (Exception lE)
			{
				thePRES = null;
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}
		#endregion

		#region Modality Store
		/// <summary>
		/// Opens its own transaction. It creates a REFT header for the booking of this row's RICT,
		/// then an FPTR that links the file to that header. It stores the FPTR id back on the
		/// header and finally creates a PRRF linking this row to the header. All four writes are
		/// committed together or rolled back together, and this row must already have an ID_RGD.
		/// </summary>
		public bool TELNEREXCreateReportFromDicomFile(string theSubject, string theFileId, out ErrorMessage theErrorMessage)
		{
			try
			{
				// This transaction is separate from any caller's transaction, so the commit here
				// is final regardless of what the caller does afterwards.
				SqlTransaction lSqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					// ================================================================================
					// Leggo la richiesta di visita perché mi serve l'Id della prenotazione in testatina.
					// ================================================================================
					RICT lRICT = new RICT();
					lRICT.ID_RGD = IDRICT_UID;
					if (!lRICT.Read(lSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// ========================
					// Creo la testatina del referto
					// ========================
					REFT lREFT = new REFT();
					// The header belongs to the booking, not directly to this row. The PRRF
					// created below provides the link back to this row.
					lREFT.IDPREN_UID = lRICT.IDPREN_UID;
					lREFT.OGGETTO_TXG = theSubject;
					lREFT.TESTO_TXX = "Vedi documento allegato";
					if (lREFT.Create(lSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw new ErrorMessageException(theErrorMessage);

					// ==========================
					// Creo il documento allegato
					// ==========================
					Modules.DMS.Classes.FPTR lFPTR = new Modules.DMS.Classes.FPTR();
					// The header must have been created first, because its new ID_RGD is the owner
					// id stored on the FPTR.
					lFPTR.IDENTITY_UID = lREFT.ID_RGD;
					lFPTR.IDFILE_UID = theFileId;
					// Names the IDDOCUM__UID field, which matches the header field filled in just
					// below.
					lFPTR.CMPONOME_TXC = "IDDOCUM__UID";
					if (lFPTR.Create(lSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw new ErrorMessageException(theErrorMessage);

					// ============================================
					// Aggiorno la testatina sul documento allegato
					// ============================================
					lREFT.IDDOCUM_UID = lFPTR.ID_RGD;
					if (lREFT.Update(lSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						throw new ErrorMessageException(theErrorMessage);

					// ====================================================
					// Creo la relazione fra il referto e la prestazione
					// ====================================================
					PRRF lPRRF = new PRRF();
					// Uses this row's key, so calling this on an unsaved instance links the report
					// to a null id.
					lPRRF.IDPRES_UID = this.ID_RGD;
					lPRRF.IDREFT_UID = lREFT.ID_RGD;
					if (lPRRF.Create(lSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw new ErrorMessageException(theErrorMessage);

					// ================
					// Committo le modifiche
					// ================
					SqlServerDriver.CommitTransaction(lSqlTransaction);
				}
				catch (Exception lE)
				{
					// Rolls back and rethrows, so the outer catch builds the ErrorMessage and
					// returns false.
					SqlServerDriver.RollbackTransaction(lSqlTransaction);
					throw lE;
				}

				return true;
			}
			catch (Exception lE)
			{
				theErrorMessage = new ErrorMessage(lE);
				return false;
			}
		}
		#endregion

		#region WorkList Query Class
		/// <summary>
		/// Holds the filter values for the worklist query. They are set once in the constructor and
		/// exposed only through getters, so an instance never changes after construction. Nullable
		/// dates and times let each bound be left unset.
		/// </summary>
		[Serializable]
		public class WorklistQuery
		{
			#region Instance Variables
			/// <summary>
			/// Each field backs one read-only property of the same name and becomes one database
			/// parameter.
			/// </summary>
			private string ourAccessionNumber;
			private string ourPatientName;
			private string ourPatientId;
			/// <summary>
			/// The birthdate bounds form a start and end pair. Any range semantics apply only in
			/// the database routine, not here.
			/// </summary>
			private DateTime? ourPatientBirthdateStart;
			private DateTime? ourPatientBirthdateEnd;
			private string ourPatientSex;
			private string ourReferringPhysicianName;
			private string ourAdmissionID;
			private string ourRequestingPhysician;
			private string ourRequestedProcedureID;
			private string ourRequestedProcedurePriority;
			private string ourScheduledStationAETitle;
			private DateTime? ourScheduledProcedureStepStartDateStart;
			private DateTime? ourScheduledProcedureStepStartDateEnd;
			/// <summary>
			/// The start-time bounds are kept as TimeSpan, apart from the start-date bounds, and
			/// are passed to the routine as separate parameters.
			/// </summary>
			private TimeSpan? ourScheduledProcedureStepStartTimeStart;
			private TimeSpan? ourScheduledProcedureStepStartTimeEnd;
			private string ourModality;
			private string ourScheduledPerformingPhysiciansName;
			#endregion

			#region Instance Properties
			/// <summary>
			/// Each property only returns its field. There are no setters, and no checks or
			/// conversions happen on read.
			/// </summary>
			public string AccessionNumber
			{
				get { return this.ourAccessionNumber; }
			}

			public string PatientName
			{
				get { return this.ourPatientName; }
			}

			public string PatientId
			{
				get { return this.ourPatientId; }
			}

			public DateTime? PatientBirthdateStart
			{
				get { return this.ourPatientBirthdateStart; }
			}

			public DateTime? PatientBirthdateEnd
			{
				get { return this.ourPatientBirthdateEnd; }
			}

			public string PatientSex
			{
				get { return this.ourPatientSex; }
			}

			public string ReferringPhysicianName
			{
				get { return this.ourReferringPhysicianName; }
			}

			public string AdmissionID
			{
				get { return this.ourAdmissionID; }
			}

			public string RequestingPhysician
			{
				get { return this.ourRequestingPhysician; }
			}

			public string RequestedProcedureID
			{
				get { return this.ourRequestedProcedureID; }
			}

			public string RequestedProcedurePriority
			{
				get { return this.ourRequestedProcedurePriority; }
			}

			public string ScheduledStationAETitle
			{
				get { return this.ourScheduledStationAETitle; }
			}

			public DateTime? ScheduledProcedureStepStartDateStart
			{
				get { return this.ourScheduledProcedureStepStartDateStart; }
			}

			public DateTime? ScheduledProcedureStepStartDateEnd
			{
				get { return this.ourScheduledProcedureStepStartDateEnd; }
			}

			public TimeSpan? ScheduledProcedureStepStartTimeStart
			{
				get { return this.ourScheduledProcedureStepStartTimeStart; }
			}

			public TimeSpan? ScheduledProcedureStepStartTimeEnd
			{
				get { return this.ourScheduledProcedureStepStartTimeEnd; }
			}

			public string Modality
			{
				get { return this.ourModality; }
			}

			public string ScheduledPerformingPhysiciansName
			{
				get { return this.ourScheduledPerformingPhysiciansName; }
			}
			#endregion

			#region Contructors
			/// <summary>
			/// Takes all 18 values by position, in the same order as the fields. Many neighbouring
			/// arguments are strings, so a swapped argument still compiles.
			/// </summary>
			public WorklistQuery(string theAccessionNumber, string thePatientName, string thePatientId, DateTime? thePatientBirthdateStart, DateTime? thePatientBirthdateEnd, string thePatientSex, string theReferringPhysicianName, string theAdmissionID, string theRequestingPhysician, string theRequestedProcedureID, string theRequestedProcedurePriority, string theScheduledStationAETitle, DateTime? theScheduledProcedureStepStartDateStart, DateTime? theScheduledProcedureStepStartDateEnd, TimeSpan? theScheduledProcedureStepStartTimeStart, TimeSpan? theScheduledProcedureStepStartTimeEnd, string theModality, string theScheduledPerformingPhysiciansName)
			{
				this.ourAccessionNumber = theAccessionNumber;
				this.ourPatientName = thePatientName;
				this.ourPatientId = thePatientId;
				this.ourPatientBirthdateStart = thePatientBirthdateStart;
				this.ourPatientBirthdateEnd = thePatientBirthdateEnd;
				this.ourPatientSex = thePatientSex;
				this.ourReferringPhysicianName = theReferringPhysicianName;
				this.ourAdmissionID = theAdmissionID;
				this.ourRequestingPhysician = theRequestingPhysician;
				this.ourRequestedProcedureID = theRequestedProcedureID;
				this.ourRequestedProcedurePriority = theRequestedProcedurePriority;
				this.ourScheduledStationAETitle = theScheduledStationAETitle;
				this.ourScheduledProcedureStepStartDateStart = theScheduledProcedureStepStartDateStart;
				this.ourScheduledProcedureStepStartDateEnd = theScheduledProcedureStepStartDateEnd;
				this.ourScheduledProcedureStepStartTimeStart = theScheduledProcedureStepStartTimeStart;
				this.ourScheduledProcedureStepStartTimeEnd = theScheduledProcedureStepStartTimeEnd;
				this.ourModality = theModality;
				this.ourScheduledPerformingPhysiciansName = theScheduledPerformingPhysiciansName;
			}
			#endregion

			#region Instance Methods
			/// <summary>
			/// True only when all 18 values are null. An empty string or any set date or time
			/// counts as a filter.
			/// </summary>
			public bool IsEmpty
			{
				get 
				{
					return this.ourAccessionNumber == null &&
						this.ourPatientName == null &&
						this.ourPatientId == null &&
						this.ourPatientBirthdateStart == null &&
						this.ourPatientBirthdateEnd == null &&
						this.ourPatientSex == null &&
						this.ourReferringPhysicianName == null &&
						this.ourAdmissionID == null &&
						this.ourRequestingPhysician == null &&
						this.ourRequestedProcedureID == null &&
						this.ourRequestedProcedurePriority == null &&
						this.ourScheduledStationAETitle == null &&
						this.ourScheduledProcedureStepStartDateStart == null &&
						this.ourScheduledProcedureStepStartDateEnd == null &&
						this.ourScheduledProcedureStepStartTimeStart == null &&
						this.ourScheduledProcedureStepStartTimeEnd == null &&
						this.ourModality == null &&
						this.ourScheduledPerformingPhysiciansName == null;
				}
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
