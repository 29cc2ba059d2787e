/*
 * Stores one bulk-email session row and runs its lifecycle. A session is either a template
 * (MODELLO_SNG) or a real send. CreaInvioMassivo copies a template's settings, list links,
 * recipients and file pointers into a new non-template session, which it can send at once.
 * PreparaInviiMancanti builds the session's recipient rows (INVI) from its linked lists and static
 * contacts. It removes duplicates and flags candidates excluded by processing purpose or
 * blacklist. Spedisci stamps the server date as the send date, and from then on OnBeforeUpdate
 * refuses any change to the row. CreaMessaggio turns the subject and text into one outgoing MESS
 * per recipient, filling in placeholders and copying attachment and resource pointers.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Queries;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	/// <summary>
	/// Session
	/// </summary>
	[TableBinding("MDL_EML_SESS", false, true, false)]
	[ModelNumber("NORVARIX-PRJ-ERP-EML-SESS")]
	public class SESS : BoundEntity 
	{
		/// <summary>
		/// Id Scopo Informativa
		/// </summary>
		[ParentBinding(typeof(INSC))]
		[FieldBinding("IDINSC___UID", null, true, true, "Id Scopo Informativa")]
		[FieldRuleString("UID", false)]	
		[PartNumber("QN6366XD")]	
		public string IDINSC_UID;
		
		/// <summary>
		/// Id Finalità del Trattamento
		/// </summary>
		[ParentBinding(typeof(SCTR))]
		[FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
		[FieldRuleString("UID", false)]	
		[PartNumber("PN5376KD")]	
		public string IDSCTR_UID;
		
		/// <summary>
		/// Id Blacklist
		/// </summary>
		[ParentBinding(typeof(BLKL))]
		[FieldBinding("IDBLKL___UID", null, true, true, "Id Blacklist")]
		[FieldRuleString("UID", false)]	
		[PartNumber("LN7386ZD")]	
		public string IDBLKL_UID;
		
		/// <summary>
		/// Data Spedizione
		/// </summary>
		[FieldBinding("DATASPED_DTC", null, true, false, "Data Spedizione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]	
		[PartNumber("TN5366SD")]	
		public DateTime? DATASPED_DTC;
		
		/// <summary>
		/// Oggetto
		/// </summary>
		[FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
		[FieldRuleString("TXG", false)]	
		[PartNumber("BN0366MD")]	
		public string OGGETTO_TXG;
		
		/// <summary>
		/// Testo
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false)]	
		[PartNumber("BN1366MD")]	
		public string TESTO_TXX;
		
		/// <summary>
		/// Reply To per Invio Email
		/// </summary>
		[FieldBinding("REPLYTO__SNG", null, true, true, "Reply To per Invio Email")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ZN9366PD")]	
		public bool REPLYTO_SNG;
		
		/// <summary>
		/// Data Creazione Record
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("AN5366MD")]	
		public DateTime? REGDATA_DTR;
		
		/// <summary>
		/// Email Mittente
		/// </summary>
		[FieldBinding("EMLMITT__EML", null, true, true, "Email Mittente")]
		[FieldRuleString("EML", false)]	
		[PartNumber("BN2366MD")]	
		public string EMLMITT_EML;
		
		/// <summary>
		/// Modello
		/// </summary>
		[FieldBinding("MODELLO__SNG", null, false, true, "Modello")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("XN8396GD")]	
		public bool MODELLO_SNG;
		
		/// <summary>
		/// Indirizzo per le risposte
		/// </summary>
		[FieldBinding("REPLINDI_EML", null, true, true, "Indirizzo per le risposte")]
		[FieldRuleString("EML", false)]	
		[PartNumber("CN6396PD")]	
		public string REPLINDI_EML;
		
		
		/// <summary>
		/// HTML o Testo
		/// </summary>
		[FieldBinding("HTMLTEXT_SNG", null, true, true, "HTML o Testo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("BN3366MD")]	
		public bool HTMLTEXT_SNG = true;
		
		/// <summary>
		/// Priorità
		/// </summary>
		[FieldBinding("PRIORITA_NMC", null, true, true, "Priorità")]
		[FieldRuleNumeric(1, 3, 0, 2)]
		[PartNumber("LN4366XD")]	
		public decimal PRIORITA_NMC = 2;
		
		/// <summary>
		/// Un solo invio per indirizzo email
		/// </summary>
		[FieldBinding("UNICOEML_SNG", null, true, true, "Un solo invio per indirizzo email")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("QN3376KD")]	
		public bool UNICOEML_SNG = true;
		
		/// <summary>
		/// Get summary
		/// </summary>
		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// The summary is the subject, plus a sent suffix when a send date exists. With subject
			// "News" and a date set, the result is "News - Spedito il " followed by the date's
			// ToString in the current culture. With a null subject and no date, the summary is
			// null and the method still returns true.
			try
			{
				theSummaryText = OGGETTO_TXG;
				if (DATASPED_DTC.HasValue)
				{
					// ToString on a nullable DateTime with a value formats the underlying
					// DateTime, so the date text follows the thread's current culture.
					theSummaryText += " - Spedito il " + DATASPED_DTC.ToString();
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Validate
		/// </summary>
		public override bool Validate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Only the combination of template flag and send date is rejected. Spedisci and
			// CreaInvioMassivo depend on a template never carrying a send date.
			try
			{
				theErrorMessage = null;

				if (MODELLO_SNG && DATASPED_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile spedire un invio massivo quando è impostato come 'Modello'.");
					return false;
				}
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		/// <summary>
		/// OnBeforeUpdate
		/// </summary>
		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The stored row is read into a separate instance so the check sees the persisted
				// send date, not the value just assigned in memory. Spedisci can therefore set
				// DATASPED_DTC and pass this check once, because the stored row has no date yet.
				// Every later update of a sent session is refused.
				SESS sess = new SESS();
				sess.ID_RGD = ID_RGD;
				if (!sess.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (sess.DATASPED_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiornare l'invio massivo perché risulta già spedito.");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		/// <summary>
		/// OnBeforeDelete
		/// </summary>
		protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Child rows are removed in the caller's transaction before the base delete:
				// recipients in bulk first, then list links, then the SECO rows. SECO rows are
				// matched on SESSID___UID rather than IDSESS___UID. Any failure is thrown, caught
				// below and returned as false, so the base delete does not run.
				INVI invi = new INVI();
				if (!invi.DeleteBulk(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSESS___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				SELI seli = new SELI();
				if (!seli.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSESS___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				SECO seco = new SECO();
				if (!seco.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "SESSID___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);	
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		/// <summary>
		/// Crea Invio Massivo
		/// </summary>
		public bool CreaInvioMassivo(IProgressManager theProgressManager, bool theInviaSubito, out ErrorMessage theErrorMessage)
		{
			// Clones a template into a new, sendable session. It reads all sources first, then
			// creates the session, list links, recipients, attachment pointers and resource
			// pointers in that order, reporting one progress step per created item. It optionally
			// sends the clone at the end.
			try
			{
				theErrorMessage = null;
				
				// Only a template may serve as the source. A non-template session returns false
				// with a message, not an exception.
				if (!MODELLO_SNG)
				{
					theErrorMessage = new ErrorMessage("Attenzione! E' possibile creare un'invio massivo solo da una Sessione impostata come 'Modello'.");
					return false;
				}
				
				// Lettura Liste connesse alla sessione
				DataTable dtSELI = new DataTable();
				// All four sources are read before anything is written, so a read failure returns
				// false without creating any record.
				SELI seli = new SELI();
				if (!seli.Read(new BoundEntity.ParentReference(this, "IDSESS___UID"), dtSELI, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				// Lettura Contatti Singoli connesse alla sessione
				DataTable dtINVI = new DataTable();
				INVI invi = new INVI();
				if (!invi.Read(new BoundEntity.ParentReference(this, "IDSESS___UID"), dtINVI, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				// Lettura Puntatori Allegati connessi alla sessione
				DataTable dtALSS = new DataTable();
				if (!GetPuntatoriAllegati(out dtALSS, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				// Lettura Puntatori Risorse connessi alla sessione
				DataTable dtRISS = new DataTable();
				if (!GetPuntatoriRisorse(out dtRISS, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (theProgressManager != null)
				{
					// One step for the session itself plus one per copied row. With 2 lists, 3
					// recipients, 1 attachment and 0 resources, totalWork is 1 + 2 + 3 + 1 + 0 =
					// 7. Progress is optional here, so a null manager is allowed throughout this
					// method.
					int totalWork = 1 + dtSELI.Rows.Count + dtINVI.Rows.Count + dtALSS.Rows.Count + dtRISS.Rows.Count;
					theProgressManager.StartProgress("Creazione Invio massivo", totalWork);
				}

				SESS sess = new SESS();
				try
				{
					// Cruscotto Invio
					sess.ID_RGD = null;
					sess.REGDATA_DTR = null;
					sess.MODELLO_SNG = false;
					sess.DATASPED_DTC = null;
					sess.OGGETTO_TXG = this.OGGETTO_TXG;
					sess.TESTO_TXX = this.TESTO_TXX;
					sess.EMLMITT_EML = this.EMLMITT_EML;
					sess.HTMLTEXT_SNG = this.HTMLTEXT_SNG;
					sess.REPLYTO_SNG = this.REPLYTO_SNG;
					sess.REPLINDI_EML = this.REPLINDI_EML;
					sess.PRIORITA_NMC = this.PRIORITA_NMC;
					sess.UNICOEML_SNG = this.UNICOEML_SNG;
					sess.IDINSC_UID = this.IDINSC_UID;
					sess.IDSCTR_UID = this.IDSCTR_UID;
					sess.IDBLKL_UID = this.IDBLKL_UID;
					if (sess.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					
					theProgressManager?.ProgressAndContinue();

					// Connessioni Liste
					foreach (DataRow dr in dtSELI.Rows)
					{
						// Only the list id is copied. The link points to sess.ID_RGD, which exists
						// only after the Create above succeeded, so that create must come first.
						seli = new SELI();
						seli.LoadFromDataRow(dr);
						SELI newSELI = new SELI();
						newSELI.ID_RGD = null;
						newSELI.REGDATA_DTR = null;
						newSELI.IDLISTA_UID = seli.IDLISTA_UID;
						newSELI.IDSESS_UID = sess.ID_RGD;
						if (newSELI.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						theProgressManager?.ProgressAndContinue();
					}

					// Connessioni Contatti
					foreach (DataRow dr in dtINVI.Rows)
					{
						// Recipients are copied with their exclusion and state flags (LAVORATO,
						// FALLITO, SUCCESS) exactly as they stand on the template. The only change
						// is that they now belong to the new session.
						invi = new INVI();
						invi.LoadFromDataRow(dr);
						INVI newINVI = new INVI();
						newINVI.ID_RGD = null;
						newINVI.DESTTITL_TXG = invi.DESTTITL_TXG;
						newINVI.DESTNOME_NOM = invi.DESTNOME_NOM;
						newINVI.DESTCOGN_COG = invi.DESTCOGN_COG;
						newINVI.DESTQUAL_TXG = invi.DESTQUAL_TXG;
						newINVI.DESTSETT_TXG = invi.DESTSETT_TXG;
						newINVI.DESTMAIL_EML = invi.DESTMAIL_EML;
						newINVI.AZIENDA_DNM = invi.AZIENDA_DNM;
						newINVI.AZCITTA_CIT = invi.AZCITTA_CIT;
						newINVI.ESCPRI_SNG = invi.ESCPRI_SNG;
						newINVI.ESCTRATT_SNG = invi.ESCTRATT_SNG;
						newINVI.ESCBLKL_SNG = invi.ESCBLKL_SNG;
						newINVI.LAVORATO_SNG = invi.LAVORATO_SNG;
						newINVI.FALLITO_SNG = invi.FALLITO_SNG;
						newINVI.SUCCESS_SNG = invi.SUCCESS_SNG;
						newINVI.IDCONT_UID = invi.IDCONT_UID;
						newINVI.IDSESS_UID = sess.ID_RGD;
						if (newINVI.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						theProgressManager?.ProgressAndContinue();
					}

					// Connessioni Allegati
					foreach (DataRow dr in dtALSS.Rows)
					{
						FPTR alss = new FPTR();
						alss.LoadFromDataRow(dr);
						FPTR newALSS = null;
						// The new pointer refers to the same file id, attached to the new session
						// under the pointer type "ALSS". Resources below use "RISS" in the same
						// way.
						if (!FPTR.Prepare(null, sess.ID_RGD, "ALSS", alss.IDFILE_UID, out newALSS, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						
						theProgressManager?.ProgressAndContinue();
					}

					// Connessioni Risorse
					foreach (DataRow dr in dtRISS.Rows)
					{
						FPTR riss = new FPTR();
						riss.LoadFromDataRow(dr);
						FPTR newRISS = null;
						if (!FPTR.Prepare(null, sess.ID_RGD, "RISS", riss.IDFILE_UID, out newRISS, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						
						theProgressManager?.ProgressAndContinue();
					}
				}
				catch(Exception ex)
				{
					throw ex;
				}
				finally
				{
					// EndProgress runs on both success and failure, so a started progress is
					// always closed before any send or error return.
					theProgressManager?.EndProgress();
				}

				// Sending happens after progress has ended. If Spedisci fails, the cloned session
				// and its children remain created, and the method returns false.
				if (theInviaSubito)
				{
					if (!sess.Spedisci(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// EliminaInviiSenzaMessaggio
		/// </summary>
		public bool EliminaInviiSenzaMessaggio(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Removes recipient rows of this session that have no outgoing message. The
				// CONTAINVIICONMESSAGGI count decides between one bulk delete and row-by-row
				// deletion.
				DataTable dtCOUNT = null;
				if (!SqlServerDriver.ReadCustomTable(new CONTAINVIICONMESSAGGI() { INPUT_IDSESS___UID = { Value = this.ID_RGD }}, out dtCOUNT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				// The first cell of the first row is parsed as an integer. A zero means no
				// recipient of this session has a message yet, so every INVI of the session is
				// deleted in bulk.
				if (int.Parse(dtCOUNT.Rows[0][0].ToString()) == 0)
				{
					INVI invi = new INVI();
					if (!invi.DeleteBulk(new BoundEntity.ParentReference(this, "IDSESS___UID"), out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					DataTable dtINVI = null;
					if (!SqlServerDriver.ReadCustomTable(new GETINVIISENZAMESSAGGI() { INPUT_IDSESS___UID = { Value = this.ID_RGD } }, out dtINVI, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					
					// This branch calls the progress manager without a null check.
					// PreparaInviiMancanti does the same, so callers of both pass a non-null
					// manager.
					theProgressManager.StartProgress("Eliminazione invii senza messaggi", dtINVI.Rows.Count);
					try
					{
						foreach (DataRow dr in dtINVI.Rows)
						{
							INVI invi = new INVI();
							invi.LoadFromDataRow(dr);
							// Each row listed by GETINVIISENZAMESSAGGI is loaded into an INVI and
							// deleted on its own, with a null parent reference.
							if (!invi.Delete((BoundEntity.ParentReference)null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							// If ProgressAndContinue returns false, the loop stops. The remaining
							// rows stay, and the method still returns true.
							if (!theProgressManager.ProgressAndContinue())
							{
								break;
							}
						}
					}
					catch (Exception ex)
					{
						throw ex;
					}
					finally
					{
						theProgressManager.EndProgress();
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Prepara Invii Mancanti
		/// </summary>
		public bool PreparaInviiMancanti(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
		{
			// Builds the missing recipient rows. It first removes recipients without messages,
			// then gathers candidates, removes duplicates, flags exclusions and creates all kept
			// candidates in one batch. Existing recipients are never duplicated, because
			// candidates already in dtINVI are skipped.
			try
			{
				// Cancellazione invii senza messaggi
				if (!EliminaInviiSenzaMessaggio(theProgressManager, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Lista contatti da escludere se il contatto appartiene a scopo di trattamento esclusivo
				theProgressManager.StartProgress("Generazione Messaggi", 2);
				try
				{
					SortedList listaDaEscludereScopiTrattamento = null;
					// The set holds the lowercase ids of contacts authorized for the processing
					// purpose. It stays null when no purpose is set, and the exclusion step below
					// runs only under the same condition.
					if (this.IDSCTR_UID != null)
					{
						listaDaEscludereScopiTrattamento = new SortedList();
						SCTR eSCTR = new SCTR();
						eSCTR.ID_RGD = this.IDSCTR_UID;
						if (!eSCTR.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						List<string> lContattiAutorizzati = null;
						if (!eSCTR.ListaContattiAutorizzati(out lContattiAutorizzati, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						foreach (var idCont in lContattiAutorizzati)
						{
							// SortedList.Add throws on a duplicate key. An id returned twice, in
							// any letter case, would end the whole method with an error.
							listaDaEscludereScopiTrattamento.Add(idCont.ToLower(), null);
						}
					}


					// Lettura Liste connesse alla sessione
					DataTable dtSELI = new DataTable();
					SELI parseSELI = new SELI();
					if (!parseSELI.Read(new BoundEntity.ParentReference(this, "IDSESS___UID"), dtSELI, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Lettura Contatti Singoli connesse alla sessione
					DataTable dtINVI = new DataTable();
					INVI parseINVI = new INVI();
					if (!parseINVI.Read(new BoundEntity.ParentReference(this, "IDSESS___UID"), dtINVI, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Popolazione lista potenziali invii e lista contatti da escludere se dalle liste è escluso a priori il contatto
					SortedList slPotenzialiInvii = new SortedList();
					List<INVI> listaPotenzialiInvii = new List<INVI>();
					// Each list appends its candidates to the shared list by ref. Static contacts
					// are appended after all lists, so list candidates come first and win when
					// duplicates are removed.
					foreach (DataRow dr in dtSELI.Rows)
					{
						// Informazioni dalle liste selezionate
						SELI seli = new SELI();
						seli.LoadFromDataRow(dr);
						string idLista = seli.IDLISTA_UID;
						LIST eLIST = new LIST();
						eLIST.ID_RGD = idLista;
						if (!eLIST.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						// Lista dei potenziali invii
						if (!eLIST.GetListaPotenzialiInvii(ref listaPotenzialiInvii, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}

					// Lista dei potenziali invii per contatti statici
					if (!GetListaPotenzialiInviiContattiStatici(ref listaPotenzialiInvii, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					
					// Lista potenziali invii di un singolo scopo di trattamento e un singolo indirizzo di posta elettronica
					foreach (var inv in listaPotenzialiInvii)
					{
						if (this.UNICOEML_SNG)
						{
							if (inv.DESTMAIL_EML != null && !slPotenzialiInvii.Contains(inv.DESTMAIL_EML.ToLower().Trim()))
							{
								if (dtINVI.Select("DESTMAIL_EML = '" + inv.DESTMAIL_EML.Trim().Replace("'", "''") + "'", "").Length == 0)
								{
									slPotenzialiInvii.Add(inv.DESTMAIL_EML.ToLower().Trim(), inv);
								}
							}
						}
						else
						{
							if (inv.IDCONT_UID != null && !slPotenzialiInvii.Contains(inv.IDCONT_UID.ToLower() + inv.DESTMAIL_EML.ToLower().Trim()))
							{
								// In per-contact mode, the existing-row check also requires the
								// same contact id, so the same address may appear once per
								// contact.
								if (dtINVI.Select("DESTMAIL_EML = '" + inv.DESTMAIL_EML.Trim().Replace("'", "''") + "' AND IDCONT___UID = '" + inv.IDCONT_UID + "'", "").Length == 0)
								{
									slPotenzialiInvii.Add(inv.IDCONT_UID.ToLower() + inv.DESTMAIL_EML.ToLower().Trim(), inv);
								}
							}
						}
					}
					

					// Esclusioni di scopi di trattamento esclusivi
					if (this.IDSCTR_UID != null)
					{
						// A candidate with both a surname and a first name whose contact id is not
						// in the authorized set is flagged as excluded. Candidates without a name,
						// such as companies, are never flagged here. Flagged candidates are still
						// created, only marked.
						for (int i = 0; i < slPotenzialiInvii.Count; i++)
						{
							parseINVI = (INVI)slPotenzialiInvii.GetByIndex(i);
							if (parseINVI.DESTCOGN_COG != null && parseINVI.DESTNOME_NOM != null && !listaDaEscludereScopiTrattamento.Contains(parseINVI.IDCONT_UID.ToLower()))
							{
								parseINVI.ESCPRI_SNG = true;
								parseINVI.ESCTRATT_SNG = true;
							}
						}
					}

					// Escluso per blacklist
					if (this.IDBLKL_UID != null)
					{
						BLKL eBLKL = new BLKL();
						eBLKL.ID_RGD = this.IDBLKL_UID;
						if (!eBLKL.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						DataTable dtBLKI = new DataTable();
						BLKI parseBLKI = new BLKI();
						if (!parseBLKI.Read(new BoundEntity.ParentReference(eBLKL, "IDBLKL___UID"), dtBLKI, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						// Blacklisted addresses are stored lowercase and trimmed. The Contains
						// check avoids the duplicate-key exception when the blacklist repeats an
						// address.
						SortedList listaEmailInBlackList = new SortedList();
						foreach (DataRow dr in dtBLKI.Rows)
						{
							parseBLKI = new BLKI();
							parseBLKI.LoadFromDataRow(dr);
							if (!listaEmailInBlackList.Contains(parseBLKI.INDIRIZ_EML.ToLower().Trim()))
							{
								listaEmailInBlackList.Add(parseBLKI.INDIRIZ_EML.ToLower().Trim(), parseBLKI.INDIRIZ_EML.ToLower().Trim());
							}
						}
						for (int i = 0; i < slPotenzialiInvii.Count; i++)
						{
							parseINVI = (INVI)slPotenzialiInvii.GetByIndex(i);
							// Matching ignores case and surrounding spaces. A hit sets both the
							// general exclusion flag and the blacklist flag.
							if (parseINVI.DESTMAIL_EML != null && listaEmailInBlackList.Contains(parseINVI.DESTMAIL_EML.ToLower().Trim()))
							{
								parseINVI.ESCPRI_SNG = true;
								parseINVI.ESCBLKL_SNG = true;
							}
						}
					}
					
					// Creazione invii
					theProgressManager.StartProgress("Predisposizione Invii", slPotenzialiInvii.Count);
					// SortedList index order is key order, so the batch is built in key order.
					// Every kept candidate is given this session's id here, just before creation.
					List<BoundEntity> listaInviiBulk = new List<BoundEntity>();
					for (int i = 0; i < slPotenzialiInvii.Count; i++)
					{
						INVI invi = (INVI)slPotenzialiInvii.GetByIndex(i);
						invi.IDSESS_UID = this.ID_RGD;
						listaInviiBulk.Add(invi);
					}
					INVI newInvi = new INVI();
					newInvi.SetProgressManager(theProgressManager);
					// All candidates are inserted by one CreateBatch call with a null transaction.
					// The progress manager is attached to the INVI used to run the batch.
					if (newInvi.CreateBatch(null, listaInviiBulk, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
				finally
				{
					theProgressManager.EndProgress();
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Appends one candidate per non-empty email of each static contact returned by
		/// GETCONTATTISTATICIINVIO for this session. It returns true with nothing added when the
		/// query has no rows. On failure it sets the caller's list to null.
		/// </summary>
		private bool GetListaPotenzialiInviiContattiStatici(ref List<INVI> theListaPotenzialiInvii, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				GETCONTATTISTATICIINVIO query = new GETCONTATTISTATICIINVIO();
				query.INPUT_SESSID.Value = this.ID_RGD;
				DataTable dtInvii = new DataTable();
				if (!SqlServerDriver.ReadCustomTable(query, out dtInvii, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow dr in dtInvii.Rows)
				{
					// DBNull.ToString returns an empty string, so these values are never null. The
					// empty-string checks are what filter out missing columns.
					string idContatto = dr["ID_______RGD"].ToString();
					string tipoCont = dr["TIPO"].ToString();
					string personaTitolo = dr["PERSONA_TITOLO"].ToString();
					string personaNome = dr["PERSONA_NOME"].ToString();
					string personaCognome = dr["PERSONA_COGNOME"].ToString();
					string aziendaNome = dr["AZIENDA_NOME"].ToString();
					string aziendaCitta = dr["AZIENDA_CITTA"].ToString();
					string personaEmail1 = dr["EMAIL1"].ToString();
					string personaEmail2 = dr["EMAIL2"].ToString();
					string personaEmail3 = dr["EMAIL3"].ToString();

					// A person ("P") needs both a first name and a surname. It then gets up to
					// three candidates, one for each of EMAIL1 to EMAIL3 that is filled.
					if (tipoCont == "P" && personaNome != null && personaNome != "" && personaCognome != null && personaCognome != "")
					{
						if (personaEmail1 != null && personaEmail1 != "")
						{
							INVI invi = new INVI();
							invi.DESTMAIL_EML = personaEmail1;
							invi.DESTNOME_NOM = personaNome;
							invi.DESTCOGN_COG = personaCognome;
							invi.DESTTITL_TXG = personaTitolo;
							invi.IDCONT_UID = idContatto;
							invi.TIPOCONTATTO = tipoCont;
							theListaPotenzialiInvii.Add(invi);
						}

						if (personaEmail2 != null && personaEmail2 != "")
						{
							INVI invi = new INVI();
							invi.DESTMAIL_EML = personaEmail2;
							invi.DESTNOME_NOM = personaNome;
							invi.DESTCOGN_COG = personaCognome;
							invi.DESTTITL_TXG = personaTitolo;
							invi.IDCONT_UID = idContatto;
							invi.TIPOCONTATTO = tipoCont;
							theListaPotenzialiInvii.Add(invi);
						}

						if (personaEmail3 != null && personaEmail3 != "")
						{
							INVI invi = new INVI();
							invi.DESTMAIL_EML = personaEmail3;
							invi.DESTNOME_NOM = personaNome;
							invi.DESTCOGN_COG = personaCognome;
							invi.DESTTITL_TXG = personaTitolo;
							invi.IDCONT_UID = idContatto;
							invi.TIPOCONTATTO = tipoCont;
							theListaPotenzialiInvii.Add(invi);
						}
					}
					// A company ("A") needs a company name only for EMAIL1. EMAIL2 and EMAIL3 are
					// added whenever they are filled, carrying whatever company name and city the
					// row has.
					if (tipoCont == "A")
					{
						if (aziendaNome != null && aziendaNome != "" && personaEmail1 != null && personaEmail1 != "")
						{
							INVI invi = new INVI();
							invi.DESTMAIL_EML = personaEmail1;
							invi.AZIENDA_DNM = aziendaNome;
							invi.AZCITTA_CIT = aziendaCitta;
							invi.IDCONT_UID = idContatto;
							invi.TIPOCONTATTO = tipoCont;
							theListaPotenzialiInvii.Add(invi);
						}

						if (personaEmail2 != null && personaEmail2 != "")
						{
							INVI invi = new INVI();
							invi.DESTMAIL_EML = personaEmail2;
							invi.AZIENDA_DNM = aziendaNome;
							invi.AZCITTA_CIT = aziendaCitta;
							invi.IDCONT_UID = idContatto;
							invi.TIPOCONTATTO = tipoCont;
							theListaPotenzialiInvii.Add(invi);
						}

						if (personaEmail3 != null && personaEmail3 != "")
						{
							INVI invi = new INVI();
							invi.DESTMAIL_EML = personaEmail3;
							invi.AZIENDA_DNM = aziendaNome;
							invi.AZCITTA_CIT = aziendaCitta;
							invi.IDCONT_UID = idContatto;
							invi.TIPOCONTATTO = tipoCont;
							theListaPotenzialiInvii.Add(invi);
						}
					}
				}

				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaPotenzialiInvii = null;
				return false;
			}
		}

		/// <summary>
		/// Invia Messaggio Test
		/// </summary>
		public bool InviaMessaggioTest(string theIdContatto, string theEmailDestinazione, string theNomeDestinazione, string theCognomeDestinazione, string theDenominazione, out ErrorMessage theErrorMessage)
		{
			try
			{
				// A test message is created with this session's own id as the source entity, using
				// the recipient data passed in.
				return CreaMessaggio(this.ID_RGD, theIdContatto, theEmailDestinazione, theNomeDestinazione, theCognomeDestinazione, theDenominazione, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		/// <summary>
		/// Spedisci
		/// </summary>
		public bool Spedisci(out ErrorMessage theErrorMessage)
		{
			try
			{
				// A template cannot be sent. This mirrors the check in Validate.
				if (this.MODELLO_SNG)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile spedire l'invio massivo perché è impostato come 'Modello'.");
					return false;
				}
				
				DateTime? serverDate = null;
				// The database server's date is used, so the send date does not depend on the
				// client clock.
				if (!SqlServerDriver.GetServerDate(out serverDate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				DATASPED_DTC = serverDate;
				// Update runs OnBeforeUpdate, which passes the first time because the stored row
				// has no date yet. Calling Spedisci again on a sent session fails there.
				if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		/// <summary>
		/// Ottiene i puntatori allegati della sessione
		/// </summary>
		private bool GetPuntatoriAllegati(out DataTable theDataTable, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The pointer rows come from GETPUNTATORIALLEGATISESSIONE, keyed by this session's
				// id. On failure the table is set to null.
				if (!SqlServerDriver.ReadCustomTable(new GETPUNTATORIALLEGATISESSIONE() { INPUT_IDSESS___UID = { Value = this.ID_RGD}}, out theDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theDataTable = null;
				return false;
			}
		}

		/// <summary>
		/// Ottiene i puntatori risorse della sessione
		/// </summary>
		private bool GetPuntatoriRisorse(out DataTable theDataTable, out ErrorMessage theErrorMessage)
		{
			try
			{
				// This works like GetPuntatoriAllegati, but reads resource pointers through
				// GETPUNTATORIRISORSESESSIONE.
				if (!SqlServerDriver.ReadCustomTable(new GETPUNTATORIRISORSESESSIONE() { INPUT_IDSESS___UID = { Value = this.ID_RGD } }, out theDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theDataTable = null;
				return false;
			}
		}

		/// <summary>
		/// Ottiene i file allegati alla sessione collegati a puntatori di tipo risorse
		/// </summary>
		public bool GetFilesRisorse(out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable dtReso = new DataTable();
				// Each row of GETFILESRISORSESESSIONE is loaded into an FPTR. No rows yields an
				// empty list, and a failure yields null.
				if (!SqlServerDriver.ReadCustomTable(new GETFILESRISORSESESSIONE() { INPUT_ID_SESSIONE = { Value = this.ID_RGD } }, out dtReso, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				theFiles = new List<FPTR>();
				foreach (DataRow dr in dtReso.Rows)
				{
					FPTR fptr = new FPTR();
					fptr.LoadFromDataRow(dr);
					theFiles.Add(fptr);
				}
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theFiles = null;
				return false;
			}
		}

		/// <summary>
		/// Crea un nuovo messaggio per l'invio
		/// </summary>
		public bool CreaMessaggio(string theSourceEntityId, string theIdContatto, string theDestinatoryEmail, string theDestinatoryFirstName, string theDestinatoryLastName, string theDestinatoryCompanyName, out ErrorMessage theErrorMessage)
		{
			// Creates one outgoing MESS from this session's subject and text. The message stays
			// without a status until all attachment and resource pointers are copied, and only
			// then is marked READY.
			try
			{
				// Lettura dei dati degli allegati
				DataTable dtALSS = null;
				if (!GetPuntatoriAllegati(out dtALSS, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				DataTable dtRISS = new DataTable();
				if (!GetPuntatoriRisorse(out dtRISS, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Calcolo testo e oggetto della mail con variabili
				string testoMail = this.TESTO_TXX;
				// Placeholders are replaced in the order [NOME], [COGNOME], [EMAIL],
				// [DENOMINAZIONE], [IDCONTATTO]. string.Replace with a null replacement removes
				// the placeholder. A null TESTO_TXX throws here and the method returns false.
				testoMail = testoMail.Replace("[NOME]", theDestinatoryFirstName);
				testoMail = testoMail.Replace("[COGNOME]", theDestinatoryLastName);
				testoMail = testoMail.Replace("[EMAIL]", theDestinatoryEmail);
				testoMail = testoMail.Replace("[DENOMINAZIONE]", theDestinatoryCompanyName);
				if (theIdContatto != null)
				{
					testoMail = testoMail.Replace("[IDCONTATTO]", theIdContatto);
				}
				else
				{
					testoMail = testoMail.Replace("[IDCONTATTO]", "");
				}
				
				string oggettoMail = this.OGGETTO_TXG;
				oggettoMail = oggettoMail.Replace("[NOME]", theDestinatoryFirstName);
				oggettoMail = oggettoMail.Replace("[COGNOME]", theDestinatoryLastName);
				oggettoMail = oggettoMail.Replace("[EMAIL]", theDestinatoryEmail);
				oggettoMail = oggettoMail.Replace("[DENOMINAZIONE]", theDestinatoryCompanyName);
				if (theIdContatto != null)
				{
					oggettoMail = oggettoMail.Replace("[IDCONTATTO]", theIdContatto);
				}
				else
				{
					oggettoMail = oggettoMail.Replace("[IDCONTATTO]", "");
				}

				// Creazione messaggio
				Modules.SMT.Classes.MESS mess = new Modules.SMT.Classes.MESS();
				mess.IDENTITY_UID = theSourceEntityId;
				mess.MAILMITT_EML = this.EMLMITT_EML;
				mess.MAILDEST_EML = theDestinatoryEmail;
				mess.HTML_SNG = this.HTMLTEXT_SNG;
				// The session priority maps to the message priority as 1 to 2, 2 to 3, and 3 or
				// any other value to 4. The default priority 2 therefore becomes 3.
				mess.PRIORITA_NMC = (decimal)(this.PRIORITA_NMC == 1 ? 2 : (this.PRIORITA_NMC == 2 ? 3 : 4));
				mess.OGGETTO_TXG = oggettoMail;
				// A null status while pointers are being attached keeps the message from counting
				// as ready. A failure midway leaves it with a null status.
				mess.STATO_TXC = null;
				mess.TESTO_TXX = testoMail;
				mess.MAILREPL_EML = this.REPLINDI_EML;
				if (mess.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Allegati
				foreach (DataRow dr in dtALSS.Rows)
				{
					FPTR alss = new FPTR();
					alss.LoadFromDataRow(dr);
					FPTR newALSS = null;
					// Attachments are re-pointed to the message under type "ALMS" and resources
					// under "RIME", each referring to the same file id as the session pointer.
					if (!FPTR.Prepare(null, mess.ID_RGD, "ALMS", alss.IDFILE_UID, out newALSS, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				// Risorse
				foreach (DataRow dr in dtRISS.Rows)
				{
					FPTR riss = new FPTR();
					riss.LoadFromDataRow(dr);
					FPTR newRISS = null;
					if (!FPTR.Prepare(null, mess.ID_RGD, "RIME", riss.IDFILE_UID, out newRISS, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				// READY is set only after every pointer was prepared.
				mess.STATO_TXC = "READY";
				if (mess.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// UIGetListaPriorita
		/// </summary>
		public bool UIGetListaPriorita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPriorita, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaPriorita = new List<KeyValuePair<object, string>>();
				// Keys are decimals so they compare with PRIORITA_NMC, which is a decimal
				// restricted to 1 to 3. No default is offered, so the field's own default of 2
				// applies.
				theListaPriorita.Add(new KeyValuePair<object, string>(1m, "Bassa"));
				theListaPriorita.Add(new KeyValuePair<object, string>(2m, "Media"));
				theListaPriorita.Add(new KeyValuePair<object, string>(3m, "Alta"));
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListaPriorita = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// UIGetListaMittenti
		/// </summary>
		public bool UIGetListaMittenti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theLista, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theLista = new List<KeyValuePair<object, string>>();

				// Queries enabled mailboxes, preferring default one
				DataTable dtMITT = new DataTable();
				Modules.EML.Classes.MITT mitt = new MITT();
				// A parent reference of (null, null) reads every sender mailbox. Filtering and
				// ordering happen below on the DataTable.
				if (!mitt.Read(new BoundEntity.ParentReference(null, null), dtMITT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				string defaultMittente = null;
				// The filter expression becomes "ATTIVO___SNG = 1". Rows are sorted by address, so
				// when several mailboxes are marked default, the alphabetically first one wins.
				foreach (DataRow dr in dtMITT.Select("ATTIVO___SNG = " + 1 /*true*/, "INDIRIZZ_EML ASC"))
				{
					mitt = new MITT();
					mitt.LoadFromDataRow(dr);
					theLista.Add(new KeyValuePair<object, string>(mitt.INDIRIZZ_EML.ToLower(), mitt.INDIRIZZ_EML));
					if (mitt.PREDEFIN_SNG)
					{
						if (defaultMittente == null)
						{
							defaultMittente = mitt.INDIRIZZ_EML.ToLower();
						}
					}
				}

				// Check and maybe adds the single value 
				if (!this.RequireCreate())
				{
					// For a record that RequireCreate reports as not needing creation, the stored
					// sender is added if it is missing from the active list, compared without
					// case. This keeps an inactive or removed sender selectable.
					if (this.EMLMITT_EML != null)
					{
						bool foundMittente = false;
						foreach (KeyValuePair<object, string> kvp in theLista)
						{
							if (kvp.Key.ToString().ToLower() == this.EMLMITT_EML.ToLower())
							{
								foundMittente = true;
								break;
							}
						}
						if (!foundMittente)
						{
							theLista.Add(new KeyValuePair<object, string>(this.EMLMITT_EML.ToLower(), this.EMLMITT_EML));
						}
					}
				}

				// Set default
				if (defaultMittente != null)
				{
					// The default is the lowercase address, matching the lowercase keys of the
					// list. It stays null when no active mailbox is marked default.
					theDefaultValue = defaultMittente;
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theLista = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// UIGetListaIndirizziRisposte
		/// </summary>
		public bool UIGetListaIndirizziRisposte(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theLista, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theLista = new List<KeyValuePair<object, string>>();

				// Queries enabled mailboxes, preferring default one
				DataTable dtREPL = new DataTable();
				REPL repl = new REPL();
				// Reply-to addresses follow the same rules as UIGetListaMittenti: all rows are
				// read, then only active ones are kept, sorted by address, with the first default
				// winning.
				if (!repl.Read(new BoundEntity.ParentReference(null, null), dtREPL, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				string defaultRisposte = null;
				foreach (DataRow dr in dtREPL.Select("ATTIVO___SNG = " + 1 /*true*/, "INDIRIZZ_EML ASC"))
				{
					repl = new REPL();
					repl.LoadFromDataRow(dr);
					theLista.Add(new KeyValuePair<object, string>(repl.INDIRIZZ_EML.ToLower(), repl.INDIRIZZ_EML));
					if (repl.PREDEFIN_SNG)
					{
						if (defaultRisposte == null)
						{
							defaultRisposte = repl.INDIRIZZ_EML.ToLower();
						}
					}
				}

				// Check and maybe adds the single value 
				if (!this.RequireCreate())
				{
					// The stored reply address is appended when it is not among the active ones,
					// so an existing session still shows its current value.
					if (this.REPLINDI_EML != null)
					{
						bool foundRisposte = false;
						foreach (KeyValuePair<object, string> kvp in theLista)
						{
							if (kvp.Key.ToString().ToLower() == this.REPLINDI_EML.ToLower())
							{
								foundRisposte = true;
								break;
							}
						}
						if (!foundRisposte)
						{
							theLista.Add(new KeyValuePair<object, string>(this.REPLINDI_EML.ToLower(), this.REPLINDI_EML));
						}
					}
				}

				// Set default
				if (defaultRisposte != null)
				{
					theDefaultValue = defaultRisposte;
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theLista = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
