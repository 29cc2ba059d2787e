
/*
 * Lifecycle hooks of the CONT entity for update, delete and validation, all running inside the
 * caller's SqlTransaction. Before an update it checks the privacy state against the oblivion date
 * and reads the stored row to remember the public-person flag. When an oblivion date is newly set
 * on a "P" contact, it also deletes the linked rows and then recomputes the contact hash. After
 * the update it refreshes the privacy state if that flag changed, then syncs addresses and
 * contacts under paired flags. Before a delete it may refuse, then removes or detaches dependent
 * rows; after the delete it removes the REGP record once no CONT points to it. Every hook turns an
 * exception into an ErrorMessage and returns false.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System;
using System.Data.SqlClient;
using System.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes {
	public partial class CONT : BoundEntity {

		/// <summary>
		/// Privacy state 100 and a non-null DATOBLIO_DTC must go together. For example, a date with
		/// state 50 is rejected, and a null date with state 100 is rejected too; any other pairing
		/// passes.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {
				// Controlli dello stato
				if (DATOBLIO_DTC != null) {
					if (PRISTATO_ING != 100) {
						theErrorMessage = new ErrorMessage("Condizione dello Stato di Privacy non consentita: se la Data di Oblio è valorizzata lo Stato non può essere diverso da 100.");
						return false;
					}
				}
				else {
					if (PRISTATO_ING == 100) {
						theErrorMessage = new ErrorMessage("Condizione dello Stato di Privacy non consentita: se la Data di Oblio non è valorizzata lo Stato non può essere uguale a 100.");
						return false;
					}
				}

                //Salvataggio del flag personaggio pubblico
                CONT CONTPrec = new CONT();
                // Reads the row as currently stored under the same ID, so it can be compared with
                // the values about to be written. A failed read throws, and the catch turns it
                // into a false return.
                CONTPrec.ID_RGD = ID_RGD;
                if (!CONTPrec.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Kept in ourPersonaggioPubblico so that OnAfterUpdate can tell whether
                // PUBBLICO_SNG changed in this update.
                ourPersonaggioPubblico = CONTPrec.PUBBLICO_SNG;

				// The cascade runs only on the transition from no stored oblivion date to one, and
				// only for TIPO_TXC "P". A later update that keeps the date finds
				// CONTPrec.DATOBLIO_DTC already set and skips it.
				if (DATOBLIO_DTC != null && CONTPrec.DATOBLIO_DTC == null && this.TIPO_TXC == "P") {

					//contatore re-invii
					CNGR CNGRRecord = new CNGR();
					// Each Delete with a ParentReference targets the rows whose named column
					// refers to this contact. The first failure throws, and the deletes after it
					// are not attempted.
					if (!CNGRRecord.Delete(theSqlTransaction, new ParentReference(this, "CONTID___UID"), out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					//Marketing Evento Log
					LICO LICORecord = new LICO();
					if (!LICORecord.Delete(theSqlTransaction, new ParentReference(this, "IDCONTAT_UID"), out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					//Membri Organi Collegiali
					COMP COMPRecord = new COMP();
					if (!COMPRecord.Delete(theSqlTransaction, new ParentReference(this, "IDCONPER_UID"), out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					//Rapporti della persona fisica
					RAPP PersonaTRAPPRecord = new RAPP();
					if (!PersonaTRAPPRecord.Delete(theSqlTransaction, new ParentReference(this, "IDPRIVAT_UID"), out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				//Compiliamo AZCOMUNE_CIT in automatica per le aziende
				if (TIPO_TXC == "A" && CITTA1_CIT != null && AZCOMUNE_CIT == null) {
					// For companies CITTA1_CIT is copied only when AZCOMUNE_CIT is still null, so
					// a value already present is kept.
					AZCOMUNE_CIT = CITTA1_CIT;
				}

				//Imposta Hash del contatto
				string HashContatto = null;
				// HASH_TXG is recomputed and overwritten on every update.
				this.GetHashContatto(out HashContatto, out theErrorMessage);
				HASH_TXG = HashContatto;

				// The base hook runs only after every check and field change above.
				return base.OnBeforeUpdate(theSqlTransaction,out theErrorMessage);
			} catch(Exception ex) {
				// An exception from any step, including the ErrorMessageException thrown above,
				// ends here, so theErrorMessage is assigned on every path.
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

        /// <summary>
        /// Runs after the row is written and performs its sync steps in order; the first failure
        /// stops the rest.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // ourPersonaggioPubblico was filled in OnBeforeUpdate. The privacy state is
                // refreshed only when the stored and the new flag differ.
                if (PUBBLICO_SNG != ourPersonaggioPubblico)
                {
                    if (!AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The address sync is skipped while ourINDIHandleCONT is set, and
                // ourCONTHandleINDI stays raised while it runs.
                if (!ourINDIHandleCONT)
                {
                    ourCONTHandleINDI = true;

                    // Variabili di ritorno
                    bool AggiornaIndirizzoPrincipale = false;
                    bool AggiornaIndirizzoSecondario = false;

                    // The check reports whether the main address or the secondary one must be
                    // updated. The update call runs only when one of the two is needed.
                    if (!VerificaIndirizzarioContatto(theSqlTransaction, out AggiornaIndirizzoPrincipale, out AggiornaIndirizzoSecondario,
                                                        out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Aggiornamento indirizzario esistente
                    if (AggiornaIndirizzoPrincipale || AggiornaIndirizzoSecondario)
                    {
                        if (!AggiornaIndirizzarioContatto(theSqlTransaction, AggiornaIndirizzoPrincipale, AggiornaIndirizzoSecondario, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    // The flag is cleared here on success, and by the catch when a step throws.
                    ourCONTHandleINDI = false;
                }

                if (!ourCNTTHandleCONT)
                {
                    // This follows the same pattern as the address sync, using the CNTT pair of
                    // flags.
                    ourCONTHandleCNTT = true;

                    // verifica dei contatti telefonici e telematici
                    if (!this.VerificaEAggiornaContatti(theSqlTransaction, false, true, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    ourCONTHandleCNTT = false;
                }


                // Because of the short-circuit, TELNEREX_ImpostaStatoCompletamento is called only
                // when ourNativeStatusSettinInProgress is false. It may set theNeedReload.
                if (!ourNativeStatusSettinInProgress && !TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref theNeedReload, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Both flags are cleared here, so a failed step does not leave them raised on this
                // instance and block later syncs.
                ourCONTHandleINDI = false;
                ourCONTHandleCNTT = false;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

		/// <summary>
		/// Either refuses the delete or removes and detaches the contact's dependent rows before
		/// the base delete.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
			try {

				// CON carries only the ID and serves as the parent for the ParentReference lookups
				// and deletes below.
				CONT CON = new CONT();
				CON.ID_RGD = this.ID_RGD;
				
				// Definisce l'eliminazione contatto a vero
				ourDeleteContatto = true;

				// Controlli preliminari su integrità entità correlati al contatto
				RECO RECO = new RECO();
				// The RECO record with the same ID supplies OWNER_OWN for the ownership check and
				// acts as the parent for the INDI and CNTT deletes.
				RECO.ID_RGD = this.ID_RGD;
				if(!RECO.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				USER USER = new USER();
				// Reads the user of the active session, whose username decides whether the extra
				// checks apply.
				USER.ID_RGD = SEC.Classes.SESS.ActiveSession.IDUSER_UID;
				if(!USER.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Only for this username, the delete is refused when the record belongs to another
				// owner, or when any COMP, PROC or NINV row refers to the contact. Each refusal is
				// a LogicalViolation.
				if(USER.USERNAME_TXG == "beltevan.crm") {
					if(!Utility.TELNEREX_GuidsEquals(USER.ID_RGD, RECO.OWNER_OWN))
						throw new ErrorMessageException(new ErrorMessage("Non è possibile eliminare anagrafiche di persone fisiche già presenti nel sistema", ErrorMessage.ErrorMessageTypes.LogicalViolation));

					DataTable DataTablePers = new DataTable();
					COMP COMP = new COMP();
					if(!COMP.Read(new ParentReference(CON, "IDCONPER_UID"), DataTablePers, theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if(DataTablePers.Rows.Count > 0)
						throw new ErrorMessageException(new ErrorMessage("Non è possibile eliminare anagrafiche di persone fisiche membro di uno o più organi collegiali", ErrorMessage.ErrorMessageTypes.LogicalViolation));

					// A new DataTable for each query keeps the row count to the current query
					// alone.
					DataTablePers = new DataTable();
					PRI.Classes.PROC PROC = new PRI.Classes.PROC();
					if(!PROC.Read(new ParentReference(CON, "IDCONT___UID"), DataTablePers, theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if(DataTablePers.Rows.Count > 0)
						throw new ErrorMessageException(new ErrorMessage("Non è possibile eliminare anagrafiche di persone fisiche per le quali sono stati eseguiti procedimenti di gestione dei dati personali. In questo caso per eliminare la scheda anagrafica è necessario contattare l'amministratore del sistema", ErrorMessage.ErrorMessageTypes.LogicalViolation));

					DataTablePers = new DataTable();
					NINV NINV = new NINV();
					if(!NINV.Read(new ParentReference(CON, "IDCONT___UID"), DataTablePers, theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if(DataTablePers.Rows.Count > 0)
						throw new ErrorMessageException(new ErrorMessage("Non è possibile eliminare anagrafiche di persone fisiche alle quali sono state già inviate delle notifiche. In questo caso per eliminare la scheda anagrafica è necessario contattare l'amministratore del sistema", ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				//Conteggio re-invii
				CNGR CNGR_c = new CNGR();
				// From here on the dependent rows are removed one table at a time, and the first
				// failure stops the sequence.
				if(!CNGR_c.Delete(theSqlTransaction, new ParentReference(CON, "CONTID___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				//Letture marketing
				SOTT SOTT = new SOTT();
				if(!SOTT.Delete(theSqlTransaction, new ParentReference(CON, "IDCONTAT_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//Marketing Evento Log
				LICO LICO = new LICO();
				if(!LICO.Delete(theSqlTransaction, new ParentReference(CON, "IDCONTAT_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//Membri Organi Collegiali
				COMP COMP_5 = new COMP();
				if(!COMP_5.Delete(theSqlTransaction, new ParentReference(CON, "IDCONPER_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//Rapporti della persona fisica
				RAPP RAPP_sn = new RAPP();
				// The RAPP link column depends on the type: "A" deletes by IDAZIEND_UID, and any
				// other type deletes by IDPRIVAT_UID.
				if(this.TIPO_TXC == "A") {
					//Rapporti con l'azienda
					if(!RAPP_sn.Delete(theSqlTransaction, new ParentReference(CON, "IDAZIEND_UID"), out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				} else {
					if(!RAPP_sn.Delete(theSqlTransaction, new ParentReference(CON, "IDPRIVAT_UID"), out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				//Tabella di relazioni tra Account, Contatti e Privati
				ACCN ACCN = new ACCN();
				if(!ACCN.Delete(theSqlTransaction, new ParentReference(CON, "IDCONTAT_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//elimina informazioni su Indirizzari
				INDI INDIR = new INDI();
				// INDI and CNTT rows are reached through RECO's IDRECORD_UID link rather than
				// through CON.
				if(!INDIR.Delete(theSqlTransaction, new ParentReference(RECO, "IDRECORD_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//elimina informazioni sui Contatti telefonici e telematici
				CNTT CNTTS = new CNTT();
				if(!CNTTS.Delete(theSqlTransaction, new ParentReference(RECO, "IDRECORD_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//elimina informazioni sugli Inviti eventi
				DataTable DataTableInviti = new DataTable();
				Beltevan.SDK.Core.Modules.EML.Classes.INVI INVI_sn = new Beltevan.SDK.Core.Modules.EML.Classes.INVI();
				if(!INVI_sn.Read(new ParentReference(CON, "IDCONT___UID"), DataTableInviti, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// EML invitations are kept but detached: each row is loaded, its IDCONT_UID is set
				// to null, and the row is saved again.
				foreach(DataRow Invito in DataTableInviti.Rows) {
					Beltevan.SDK.Core.Modules.EML.Classes.INVI INVI = new Beltevan.SDK.Core.Modules.EML.Classes.INVI();
					INVI.LoadFromDataRow(Invito);
					INVI.IDCONT_UID = null;
					// An UpdateRaw that does not succeed aborts the delete.
					if(INVI.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						throw new ErrorMessageException(theErrorMessage);
				}

				//elimina informazioni sulle Webdesk del contatto
				WEBD WEBD = new WEBD();
				if(!WEBD.Delete(theSqlTransaction, new ParentReference(CON, "IDCONT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// elimina notifiche
				NINV NINV_c = new NINV();
				if(!NINV_c.Delete(theSqlTransaction, new ParentReference(CON, "IDCONT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// elimina inviti 
				Beltevan.SDK.Core.Modules.CMS.Classes.INVI INVE = new Beltevan.SDK.Core.Modules.CMS.Classes.INVI();
				// CMS invitations are deleted outright, unlike the EML invitations above.
				if(!INVE.Delete(theSqlTransaction, new ParentReference(CON, "IDCONT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				//elimina nominativi contatto
				NOMC NOMC = new NOMC();
				if(!NOMC.Delete(theSqlTransaction, new ParentReference(CON, "IDCONT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// resetta flag di eliminazione contatto
				ourDeleteContatto = false;

				// ourDeleteContatto is true only while the dependent rows are handled, and is
				// cleared before the base delete runs.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			} catch(Exception ex) {
				// The flag is also cleared on failure, so it does not stay true after an aborted
				// delete.
				ourDeleteContatto = false;
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Runs after the contact row is gone, so the count below no longer includes it.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {

				//Eliminazione ael'ID_CONT dalla tabella REGP, se presente, qualora l'oggeto REGP non faccia più parte di nessun oggetto CONT
				if(this.IDREGP_UID != null) {
					REGP REGP = new REGP();
					REGP.ID_RGD = this.IDREGP_UID;

					// Nothing is done when the contact has no IDREGP_UID or the REGP record does
					// not exist. In this method, failures return false directly instead of
					// throwing.
					if(REGP.Exists(theSqlTransaction, out theErrorMessage)) {
						if(!REGP.Read(theSqlTransaction, out theErrorMessage))
							return false;

						DataTable DataTableCont = new DataTable();
						CONT CONT = new CONT();
						// Lists the CONT rows whose IDREGP___UID still points at this REGP.
						if(!CONT.Read(new ParentReference(REGP, "IDREGP___UID"), DataTableCont, theSqlTransaction, out theErrorMessage))
							return false;

						// With zero remaining rows, Delete is called on the REGP whose ID was set
						// above. The cast picks the ParentReference overload.
						if(DataTableCont.Rows.Count == 0)
							if(!REGP.Delete(theSqlTransaction, (ParentReference)null, out theErrorMessage))
								return false;
					}
				}

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			} catch(Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		#region Overridden Methods
		/// <summary>
		/// Override OnAfterValidate to control cognoma/nome and campo denominazione.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns>True if there are no errors, false if there are errors.</returns>
		protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			// A "P" contact needs both surname and name, and an "A" contact needs the
			// denomination. Only null is tested, and any other type goes straight to the base
			// check.
			try {
				theErrorMessage = null;

				if(this.TIPO_TXC == "P") {
					// controlli su cognome e nome
					if(this.PERSCOGN_COG == null || this.PERSNOME_NOM == null) {
						theErrorMessage = new ErrorMessage("Specificare entrambi i campi 'Cognome' e 'Nome' della persona", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
				}

				if(this.TIPO_TXC == "A") {
					// controllo sul campo denominazione
					if(this.AZNDNOME_DNM == null) {
						theErrorMessage = new ErrorMessage("Specificare il campo 'Denominazione' dell'Azienda", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
				}

				// The base validation runs only after the checks above pass.
				return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
			} catch(Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		#endregion
	}
}
