using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	/// <summary>
	/// Contatto
	/// </summary>
	/// //
	//---------------------------------------------
	// The bound data class.
	//---------------------------------------------
	//
	public partial class CONT : BoundEntity
	{
		/// <summary>
		/// Metodo di verifica della Cancellazione del Contatto.
		/// </summary>
		/// <param name="theContainsData">Flag di presenza di relazioni con la tabella.</param>
		/// <param name="theInfoMessage">Messaggio di danger da presentare in caso di  presenza di relazioni con la tabella.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool VerificaCancellazione(out bool theContainsData, out string theInfoMessage, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theInfoMessage = null;
				theContainsData = false;

				System.Data.DataTable wDT_Contatti = new System.Data.DataTable();
				Queries.VERIFICACANCELLAZIONECONTATTO wG_Query = new Queries.VERIFICACANCELLAZIONECONTATTO();
				wG_Query.INPUT_ID_CONTATTO.Value = this.ID_RGD;
				if (!SqlServerDriver.ReadCustomTable(wG_Query, out wDT_Contatti, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				Hashtable wG_GruppiHT = new Hashtable();
				Hashtable wG_ListeDiDistribuzioneHT = new Hashtable();
				Hashtable wG_OrganiHT = new Hashtable();
				Hashtable wG_RapportiProfessionaliHT = new Hashtable();
				Hashtable wG_CMSAccountHT = new Hashtable();
				// The query can return one contact link several times, so each hashtable keeps
				// distinct ids per category. The counts in the message are distinct links, not
				// rows.
				foreach (System.Data.DataRow wDR_Row in wDT_Contatti.Rows)
				{
					// DBNull.ToString() gives an empty string, so null columns are skipped by the
					// empty check below.
					string wIDGruppo = wDR_Row[0].ToString();
					string wIDListaDi = wDR_Row[1].ToString();
					string wIDOrgano = wDR_Row[2].ToString();
					string wIDRapportoProfess = wDR_Row[3].ToString();
					string wIDCMSAccount = wDR_Row[4].ToString();

					//Verifica dei Gruppi
					if (wIDGruppo != null && wIDGruppo != "" && !wG_GruppiHT.Contains(wIDGruppo))
					{
						wG_GruppiHT.Add(wIDGruppo, wIDGruppo);
					}
					//Verifica delle Liste di distribuzione
					if (wIDListaDi != null && wIDListaDi != "" && !wG_ListeDiDistribuzioneHT.Contains(wIDListaDi))
					{
						wG_ListeDiDistribuzioneHT.Add(wIDListaDi, wIDListaDi);
					}
					//Verifica degli Organi
					if (wIDOrgano != null && wIDOrgano != "" && !wG_OrganiHT.Contains(wIDOrgano))
					{
						wG_OrganiHT.Add(wIDOrgano, wIDOrgano);
					}
					//Verifica dei Rapporti Professionali
					if (wIDRapportoProfess != null && wIDRapportoProfess != "" && !wG_RapportiProfessionaliHT.Contains(wIDRapportoProfess))
					{
						wG_RapportiProfessionaliHT.Add(wIDRapportoProfess, wIDRapportoProfess);
					}
					//Verifica dei CMS Account
					if (wIDCMSAccount != null && wIDCMSAccount != "" && !wG_CMSAccountHT.Contains(wIDCMSAccount))
					{
						wG_CMSAccountHT.Add(wIDCMSAccount, wIDCMSAccount);
					}
				}

				// A warning is built only when at least one link exists. The method still returns
				// true, and theContainsData tells the caller to ask for confirmation.
				if (wG_GruppiHT.Count > 0 || wG_ListeDiDistribuzioneHT.Count > 0 || wG_OrganiHT.Count > 0 || wG_RapportiProfessionaliHT.Count > 0 || wG_CMSAccountHT.Count > 0)
				{
					theInfoMessage = "Attenzione! Il Contatto risulta essere inserito in";
					theInfoMessage = theInfoMessage + Environment.NewLine;
					if (wG_GruppiHT.Count > 0)
					{
						theInfoMessage = theInfoMessage + " n. " + wG_GruppiHT.Count.ToString() + " Gruppi";
						theInfoMessage = theInfoMessage + Environment.NewLine;
					}
					if (wG_ListeDiDistribuzioneHT.Count > 0)
					{
						theInfoMessage = theInfoMessage + " n. " + wG_ListeDiDistribuzioneHT.Count.ToString() + " Liste di distribuzione";
						theInfoMessage = theInfoMessage + Environment.NewLine;
					}
					if (wG_OrganiHT.Count > 0)
					{
						theInfoMessage = theInfoMessage + " n. " + wG_OrganiHT.Count.ToString() + " Organi";
						theInfoMessage = theInfoMessage + Environment.NewLine;
					}
					if (wG_RapportiProfessionaliHT.Count > 0)
					{
						theInfoMessage = theInfoMessage + " n. " + wG_RapportiProfessionaliHT.Count.ToString() + " Rapporti professionali";
						theInfoMessage = theInfoMessage + Environment.NewLine;
					}
					if (wG_CMSAccountHT.Count > 0)
					{
						theInfoMessage = theInfoMessage + " n. " + wG_CMSAccountHT.Count.ToString() + " Account CMS";
						theInfoMessage = theInfoMessage + Environment.NewLine;
					}
					theInfoMessage = theInfoMessage + "Si desidera proseguire nella cancellazione?";
					theContainsData = true;
				}

				// True means the check ran, not that deletion is free of links.
				return true;
			}
			catch(Exception theException)
			{
				// On failure the outputs are reset, so a caller never acts on a partial warning.
				theInfoMessage = null;
				theContainsData = false;
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}		

		/// <summary>
		/// Metodo di verifica degli Omonimi del Contatto.
		/// </summary>
		/// <param name="thePresenzaOmonimi">Flag di presenza omonimi.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool TELNEREXVerificaOmonimi(out bool thePresenzaOmonimiOblio, out bool thePresenzaOmonimiAttivi, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				System.Data.DataTable wG_OmonimiDT = new System.Data.DataTable();
				Queries.GETCONTATTIOMONIMI wG_Query = new Queries.GETCONTATTIOMONIMI();
				// A missing surname or name is sent as DBNull rather than null, so the query
				// parameter always has a value.
				wG_Query.INPUT_COGNOME.Value = this.PERSCOGN_COG == null ? (object)System.DBNull.Value : (object)this.PERSCOGN_COG;
				wG_Query.INPUT_NOME.Value = this.PERSNOME_NOM == null ? (object)System.DBNull.Value : (object)this.PERSNOME_NOM;
				if (!SqlServerDriver.ReadCustomTable(wG_Query, out wG_OmonimiDT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (wG_OmonimiDT.Rows.Count == 0)
				{
					thePresenzaOmonimiOblio = false;
					thePresenzaOmonimiAttivi = false;
				}
				else if (this.RequireCreate())
				{
					// For a contact not yet created, every row with the same name counts as a
					// homonym, split by whether it has a forget date.
					thePresenzaOmonimiOblio = wG_OmonimiDT.Select("NOT DATOBLIO_DTC IS NULL").Length > 0;
					thePresenzaOmonimiAttivi = wG_OmonimiDT.Select("DATOBLIO_DTC IS NULL").Length > 0;
				}
				else
				{
					// An existing contact matches its own row, so its ID is excluded. The ID is
					// written into the DataTable filter between single quotes.
					thePresenzaOmonimiOblio = wG_OmonimiDT.Select("NOT DATOBLIO_DTC IS NULL AND ID_______RGD <> '" + this.ID_RGD + "'").Length > 0;
					thePresenzaOmonimiAttivi = wG_OmonimiDT.Select("DATOBLIO_DTC IS NULL AND ID_______RGD <> '" + this.ID_RGD + "'").Length > 0;
				}
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				thePresenzaOmonimiOblio = false;
				thePresenzaOmonimiAttivi = false;
				return false;
			}
		}

		/// <summary>
		/// Metodo di verifica degli Omonimi del Contatto.
		/// </summary>
		/// <param name="theSessionId">SessionId dell'utente.</param>
		/// <param name="theUsername">Username dell'utente.</param>
		/// <param name="thePresenzaOmonimi">Flag di presenza omonimi.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool TELNEREXVerificaOmonimiWithCRMContext(string theSessionId, string theUsername, out bool thePresenzaOmonimi, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				System.Data.DataTable wG_OmonimiDT = new System.Data.DataTable();
				Queries.GETCONTATTIOMONIMIVISIBILI wG_Query = new Queries.GETCONTATTIOMONIMIVISIBILI();
				wG_Query.INPUT_COGNOME.Value = this.PERSCOGN_COG == null ? (object)System.DBNull.Value : (object)this.PERSCOGN_COG;
				wG_Query.INPUT_NOME.Value = this.PERSNOME_NOM == null ? (object)System.DBNull.Value : (object)this.PERSNOME_NOM;
				wG_Query.INPUT_USERNAME.Value = theUsername;
				wG_Query.INPUT_ID_SESSIONE.Value = theSessionId;
				if (!SqlServerDriver.ReadCustomTable(wG_Query, out wG_OmonimiDT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (wG_OmonimiDT.Rows.Count == 0)
				{
					thePresenzaOmonimi = false;
				}
				else if (this.RequireCreate())
				{
					// A contact not yet created cannot be among the rows, so any visible row means
					// a homonym.
					thePresenzaOmonimi = true;
				}
				else
				{
					// An existing contact excludes itself by ID. A result made only of its own row
					// means no homonyms.
					thePresenzaOmonimi = wG_OmonimiDT.Select("ID_______RGD <> '" + this.ID_RGD + "'").Length > 0;
				}
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				thePresenzaOmonimi = false;
				return false;
			}
		}

		/// <summary>
		/// Restituisce i contatti a partire dal cognome e nome e/o email della persona
		/// </summary>
		/// <param name="theCognome"></param>
		/// <param name="theNome"></param>
		/// <param name="theEmail"></param>
		/// <param name="theIncludiOblio"></param>
		/// <param name="theContatti"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool IndividuaContattiPersona(string theCognome, string theNome, string theEmail, bool theIncludiOblio, out List<CONT> theContatti, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				// The wrapper owns its transaction: it commits on success and rolls back on any
				// failure, including a false return from the inner overload.
				System.Data.SqlClient.SqlTransaction wG_SqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					if (!this.IndividuaContattiPersona(wG_SqlTransaction, theCognome, theNome, theEmail, theIncludiOblio, out theContatti, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				catch (Exception theException)
				{
					SqlServerDriver.RollbackTransaction(wG_SqlTransaction);
					throw theException;
				}
				SqlServerDriver.CommitTransaction(wG_SqlTransaction);
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theContatti = null;
				return false;
			}
		}

		/// <summary>
		/// Restituisce i contatti a partire dal cognome e nome e/o email della persona
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theCognome"></param>
		/// <param name="theNome"></param>
		/// <param name="theEmail"></param>
		/// <param name="theIncludiOblio"></param>
		/// <param name="theContatti"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool IndividuaContattiPersona(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCognome, string theNome, string theEmail, bool theIncludiOblio, out List<CONT> theContatti, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				System.Data.DataTable wG_DT = new System.Data.DataTable();
				Queries.GETCONTATTIPERSONABYDATI wQ_GETCONTATTIPERSONABYDATI = new Queries.GETCONTATTIPERSONABYDATI();
				wQ_GETCONTATTIPERSONABYDATI.INPUT_PERSONA_COGNOME.Value = theCognome;
				wQ_GETCONTATTIPERSONABYDATI.INPUT_PERSONA_NOME.Value = theNome;
				wQ_GETCONTATTIPERSONABYDATI.INPUT_PERSONA_EMAIL.Value = theEmail;
				wQ_GETCONTATTIPERSONABYDATI.INPUT_INCLUDI_OBLIO.Value = theIncludiOblio;
				if (!SqlServerDriver.ReadCustomTable(wQ_GETCONTATTIPERSONABYDATI, theSqlTransaction, out wG_DT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// When nothing matches, the list is empty, not null. It is null only on failure.
				theContatti = new List<CONT>();
				foreach (System.Data.DataRow wG_DR in wG_DT.Rows)
				{
					CONT wG_Cont = new CONT();
					// Each row becomes a separate CONT instance. This instance is not changed.
					wG_Cont.LoadFromDataRow(wG_DR);
					theContatti.Add(wG_Cont);
				}
				return true;
			}
			catch (Exception theException)
			{
				theContatti = null;
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Gestisce l'inserimento degli eventuali trattamenti opzionali del contatto.
		/// </summary>
		/// <param name="theMezzo">Mezzo per il quale ha acconsentito il contatto.</param>
		/// <param name="theIdInformativa">Id dell'informativa.</param>
		/// <param name="theTrattamentiOpzionali">Id dei trattamenti opzionali acconsentiti.</param>
		/// <param name="theGruppi">Gruppi di appartenenza del contatto.</param>
		/// <param name="theTransactionData">Metadati dell'operazione.</param>
		/// <param name="theTestoProcedimentoOblio">Testo da impostare nella registrazione del procedimento relativo alla rimozione dall'oblio del contatto.</param>
		/// <param name="theEmailAddress">Email del contatto.</param>
		/// <param name="theBlackList">Blacklist.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool ManageContactSubscription(string theMezzo, string theIdInformativa, List<string> theTrattamentiOpzionali, List<string> theGruppi, string theTransactionData, string theTestoProcedimentoOblio, string theEmailAddress, string theBlackList, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				// This uses the same transaction pattern as the lookup wrapper. The inner overload
				// never commits or rolls back itself.
				System.Data.SqlClient.SqlTransaction wG_SqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					if (!this.ManageContactSubscription(wG_SqlTransaction, theMezzo, theIdInformativa, theTrattamentiOpzionali, theGruppi, theTransactionData, theTestoProcedimentoOblio, theEmailAddress, theBlackList, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				catch (Exception theException)
				{
					SqlServerDriver.RollbackTransaction(wG_SqlTransaction);
					throw theException;
				}
				SqlServerDriver.CommitTransaction(wG_SqlTransaction);
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Gestisce l'inserimento degli eventuali trattamenti opzionali del contatto.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theMezzo">Mezzo per il quale ha acconsentito il contatto.</param>
		/// <param name="theIdInformativa">Id dell'informativa.</param>
		/// <param name="theTrattamentiOpzionali">Id dei trattamenti opzionali acconsentiti.</param>
		/// <param name="theGruppi">Gruppi di appartenenza del contatto.</param>
		/// <param name="theTransactionData">Metadati dell'operazione.</param>
		/// <param name="theTestoProcedimentoOblio">Testo da impostare nella registrazione del procedimento relativo alla rimozione dall'oblio del contatto.</param>
		/// <param name="theEmailAddress">Email del contatto.</param>
		/// <param name="theBlackList">Blacklist.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool ManageContactSubscription(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theMezzo, string theIdInformativa, List<string> theTrattamentiOpzionali, List<string> theGruppi, string theTransactionData, string theTestoProcedimentoOblio, string theEmailAddress, string theBlackList, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				DateTime? wG_Dta;
				// A contact already in the forgotten state is brought back first, so the consents
				// and memberships below are never attached to a forgotten contact. Each step runs
				// in the caller's transaction, so any failure rolls the whole subscription back.
				if (this.DATOBLIO_DTC != null)
				{
					wG_Dta = null;
					if (!SqlServerDriver.GetServerDate(out wG_Dta, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// The "OBREV" procedure records the exit from the forgotten state. It gets its
					// start date now and its end date only after RiesumaDaStatoOblio succeeds.
					Modules.PRI.Classes.PROC wG_CRPR = new Modules.PRI.Classes.PROC();
					wG_CRPR.IDCONT_UID = this.ID_RGD;
					wG_CRPR.TIPO_TXC = "OBREV";
					wG_CRPR.DATAINIZ_DTC = wG_Dta;
					if(wG_CRPR.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					Modules.PRI.Classes.PFAS wG_CPFA = new Modules.PRI.Classes.PFAS();
					wG_CPFA.IDPROC_UID = wG_CRPR.ID_RGD;
					wG_CPFA.DATA_DTC = wG_Dta;
					wG_CPFA.TESTO_TXX = theTestoProcedimentoOblio;
					if(wG_CPFA.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					if (!this.RiesumaDaStatoOblio(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// The server date is read again so the end date comes from after the resume,
					// never from before the start.
					wG_Dta = null;
					if(!SqlServerDriver.GetServerDate(out wG_Dta, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					wG_CRPR.DATAFINE_DTC = wG_Dta;
					if(wG_CRPR.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				System.Data.DataTable wG_DT = new System.Data.DataTable();
				if (!SqlServerDriver.ReadCustomTable(new Queries.GETSOTTOSCRIZIONIVALIDE()
				{
					INPUT_ID_INFORMATIVA = {Value = theIdInformativa},
					INPUT_ID_CONTATTO = {Value = this.ID_RGD}
				}, theSqlTransaction, out wG_DT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// A subscription, its consents and its optional treatments are created only when
				// no valid subscription to this notice exists. Calling this again for the same
				// notice adds nothing and does not re-record optional treatments.
				if (wG_DT.Rows.Count == 0)
				{
					wG_Dta = null;
					if(!SqlServerDriver.GetServerDate(out wG_Dta, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					Modules.PRI.Classes.SOTT wG_SOTT = new Modules.PRI.Classes.SOTT();
					wG_SOTT.DATASOTT_DTC = wG_Dta;
					wG_SOTT.MEZZO_TXG = theMezzo;
					wG_SOTT.DATITRAN_TXG = theTransactionData;
					wG_SOTT.IDCONTAT_UID = this.ID_RGD;
					wG_SOTT.IDINFO_UID = theIdInformativa;
					if(wG_SOTT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					if(!wG_SOTT.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					//Create del consenso sull'informativa per ogni trattamento opzionale accettato
					if (theTrattamentiOpzionali != null)
					{
						foreach (string wG_IdTrattamento in theTrattamentiOpzionali)
						{
							// Every optional consent gets the subscription's own server date, so
							// they all share one timestamp.
							if (new Modules.PRI.Classes.SAUT()
							    {
								    ID_RGD = null, IDSOTT_UID = wG_SOTT.ID_RGD, IDINSC_UID = wG_IdTrattamento,
								    DATAAUTO_DTC = wG_Dta.Value
							    }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}

				//Verifica se ci sono gruppi di appartenenza e creazione adeguata
				if (theGruppi != null)
				{
					foreach (string wG_IDGruppo in theGruppi)
					{
						wG_DT = new System.Data.DataTable();
						if (!SqlServerDriver.ReadCustomTable(new Queries.VERIFICACONTATTOINGRUPPO()
						{
							INPUT_ID_CONTATTO = {Value = this.ID_RGD},
							INPUT_ID_GRUPPO = {Value = wG_IDGruppo}
						}, theSqlTransaction, out wG_DT, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						// Existing memberships are skipped, so a group listed twice or already
						// joined creates no duplicate link.
						if (wG_DT.Rows.Count == 0)
						{
							//Create del Contatto in un gruppo
							if (new CNGR()
							    {
								    ID_RGD = null, 
								    CONTID_UID = this.ID_RGD, 
								    GRUPID_UID = wG_IDGruppo
							    }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}
				//Rimozione dalla Blacklist
				if (theBlackList != null && this.EMAIL1_EML != null)
				{
					Modules.EML.Classes.BLKL wG_BLKL = new Modules.EML.Classes.BLKL();
					wG_BLKL.ID_RGD = theBlackList;
					// These failures return false instead of throwing. The wrapper turns false
					// into an exception, and that rolls back everything above.
					if(!wG_BLKL.Read(theSqlTransaction, out theErrorMessage))
						return false;
					if (!wG_BLKL.DeleteEmailRecords(theSqlTransaction, theEmailAddress, out theErrorMessage))
						return false;
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Gestisce l'inserimento degli eventuali trattamenti opzionali del contatto.
		/// </summary>
		/// <param name="theIdTrattamento">Id del trattamento da revocare.</param>
		/// <param name="theIdGruppi">Gruppi da cui rimuovere il contatto.</param>
		/// <param name="theMettiInOblioSeUnicoTrattamento">Mette il contatto al oblio se è l'unico consenso a rimanere attivo.</param>
		/// <param name="theTestoProcedimentoOblio">Testo da impostare nella registrazione del procedimento relativo alla rimozione dall'oblio del contatto.</param>
		/// <param name="theBlackList">Blacklist.</param>
		/// <param name="theBlackListNota">Gestisce la nota da inserire per la registrazione all'interno della Blacklist.</param>
		/// <param name="theBlackListEmail">Gestisce la email da inserire per la registrazione all'interno della Blacklist.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool ManageContactUnsubscription(string theIdTrattamento, List<string> theIdGruppi, bool theMettiInOblioSeUnicoTrattamento, string theTestoProcedimentoOblio, string theBlackList, string theBlackListNota, string theBlackListEmail, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				// Revocation, the forget step, group removals and the blacklist entry commit
				// together or not at all.
				System.Data.SqlClient.SqlTransaction wG_SqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					if (!this.ManageContactUnsubscription(wG_SqlTransaction, theIdTrattamento, theIdGruppi, theMettiInOblioSeUnicoTrattamento, theTestoProcedimentoOblio, theBlackList, theBlackListNota, theBlackListEmail, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				catch (Exception theException)
				{
					SqlServerDriver.RollbackTransaction(wG_SqlTransaction);
					throw theException;
				}
				SqlServerDriver.CommitTransaction(wG_SqlTransaction);

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Gestisce l'inserimento degli eventuali trattamenti opzionali del contatto.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theIdTrattamento">Id del trattamento da revocare.</param>
		/// <param name="theIdGruppi">Gruppi da cui rimuovere il contatto.</param>
		/// <param name="theMettiInOblioSeUnicoTrattamento">Mette il contatto al oblio se è l'unico consenso a rimanere attivo.</param>
		/// <param name="theTestoProcedimentoOblio">Testo da impostare nella registrazione del procedimento relativo alla rimozione dall'oblio del contatto.</param>
		/// <param name="theBlackList">Gestisce l'id della blacklist.</param>
		/// <param name="theBlackListNota">Gestisce la nota da inserire per la registrazione all'interno della Blacklist.</param>
		/// <param name="theBlackListEmail">Gestisce la email da inserire per la registrazione all'interno della Blacklist.</param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool ManageContactUnsubscription(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theIdTrattamento, List<string> theIdGruppi, bool theMettiInOblioSeUnicoTrattamento, string theTestoProcedimentoOblio,  string theBlackList, string theBlackListNota, string theBlackListEmail, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				System.Data.DataTable wG_DT = new System.Data.DataTable();
				// The privacy state is taken before any revocation, because the Read below reloads
				// this entity. The oblio check needs the before and after values.
				long wG_PRISTATO_ING = this.PRISTATO_ING;
				Modules.PRI.Classes.SOTT wG_SOTT = new Modules.PRI.Classes.SOTT();
				if (!wG_SOTT.Read(new BoundEntity.ParentReference(this, "IDCONTAT_UID"), wG_DT, theSqlTransaction, out theErrorMessage))
				{
					return false;
				}
				DateTime? wG_Dta = null;
				if (!SqlServerDriver.GetServerDate(out wG_Dta, theSqlTransaction, out theErrorMessage))
				{
					return false;
				}
				//Logica di revoca
				foreach (System.Data.DataRow wG_DR in wG_DT.Rows)
				{
					wG_SOTT = new Modules.PRI.Classes.SOTT();
					wG_SOTT.LoadFromDataRow(wG_DR);
					DateTime? wG_DATASOTT_DTC = wG_SOTT.DATASOTT_DTC;
					// A subscription with no date stops the whole revocation, and the transaction
					// is rolled back.
					if (wG_DATASOTT_DTC == null)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					Modules.PRI.Classes.INFO wG_INFO = new Modules.PRI.Classes.INFO();
					wG_INFO.ID_RGD = wG_SOTT.IDINFO_UID;
					if (!wG_INFO.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					System.Data.DataTable wG_INSCDT = new System.Data.DataTable();
					Modules.PRI.Classes.INSC wG_INSC = new Modules.PRI.Classes.INSC();
					// The notice's treatments are loaded to find those matching theIdTrattamento
					// and whether they are mandatory.
					if (!wG_INSC.Read(new BoundEntity.ParentReference(wG_INFO, "IDINFO___UID"), wG_INSCDT, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					//Loop sui trattamenti
					//Verifica se il contatto possiede un consenso specifico non revocato che si riferisce l'id trattamento in parametro
					foreach (System.Data.DataRow wG_ConsensoDR in wG_INSCDT.Rows)
					{
						wG_INSC = new Modules.PRI.Classes.INSC();
						wG_INSC.LoadFromDataRow(wG_ConsensoDR);
						//Verifica se il trattamento è obbligatorio (non revocabile), garantisce che non venga effettuato altro sul contatto
						//L'utente deve rifare una sottoscrizione con i trattamenti opzionali minimi
						if (wG_INSC.IDSCTR_UID.ToLower() == theIdTrattamento.ToLower())
						{
							// Revoking a mandatory treatment revokes every consent of this
							// subscription. The contact then has to subscribe again.
							if (wG_INSC.OBBLIGAT_SNG)
							{
								//Revoca di tutti i consensi sottoscritti
								if (!wG_SOTT.RevocaConsensi(theSqlTransaction, null, null, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								// This break only leaves this subscription's treatment loop. The
								// remaining subscriptions are still examined.
								break;
							}
							else
							{
								//Revoca del consenso del trattamento catturato
								if (!wG_SOTT.RevocaConsenso(theSqlTransaction, wG_INSC.ID_RGD, null, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}
							}
						}
					}
				}

				// The reload is needed so PRISTATO_ING shows the state stored after the
				// revocations above.
				if (!this.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				//Verifica se il contatto è in stato attivo con almeno un consenso attivo all'informativa e pone il contatto in oblio se richiesto
				if (theMettiInOblioSeUnicoTrattamento)
				{
					// The oblio procedure starts only on a transition: the reloaded state is one
					// of these four values, the state before was none of them, and no oblio date
					// is set yet. Repeated calls therefore do not open a second procedure. The
					// same four values must stay in both lists.
					if (this.PRISTATO_ING == 15L ||
					    this.PRISTATO_ING == 3015L ||
					    this.PRISTATO_ING == 90L ||
					    this.PRISTATO_ING == 3090L)
					{
						if (wG_PRISTATO_ING != 15L &&
						    wG_PRISTATO_ING != 3015L &&
						    wG_PRISTATO_ING != 90L &&
						    wG_PRISTATO_ING != 3090L &&
						    this.DATOBLIO_DTC == null)
						{
							Modules.PRI.Classes.PROC wG_CRPR = new Modules.PRI.Classes.PROC();
							wG_CRPR.IDCONT_UID = this.ID_RGD;
							wG_CRPR.TIPO_TXC = "OBLIO";
							// The procedure start uses the server date read before the revocation
							// loop. The end date is read again after MettiInStatoOblio.
							wG_CRPR.DATAINIZ_DTC = wG_Dta;
							if(wG_CRPR.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							Modules.PRI.Classes.PFAS wG_CPFA = new Modules.PRI.Classes.PFAS();
							wG_CPFA.IDPROC_UID = wG_CRPR.ID_RGD;
							wG_CPFA.DATA_DTC = wG_Dta;
							wG_CPFA.TESTO_TXX = theTestoProcedimentoOblio;
							if(wG_CPFA.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							// The procedure and phase rows are created before MettiInStatoOblio,
							// so a failure there rolls them back along with the state change.
							if (!this.MettiInStatoOblio(theSqlTransaction, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							wG_Dta = null;
							if(!SqlServerDriver.GetServerDate(out wG_Dta, theSqlTransaction, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							wG_CRPR.DATAFINE_DTC = wG_Dta;
							if(wG_CRPR.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}

				//Verifica se il contatto fa parte del gruppo e cancellazione, inserimento in Blacklist
				if (theIdGruppi != null)
				foreach (string wG_IDGruppo in theIdGruppi)
				{
					wG_DT = new System.Data.DataTable();
					if (!SqlServerDriver.ReadCustomTable(new Queries.VERIFICACONTATTOINGRUPPO()
					{
						INPUT_ID_CONTATTO = {Value = this.ID_RGD},
						INPUT_ID_GRUPPO = {Value = wG_IDGruppo}
					}, theSqlTransaction, out wG_DT, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// A membership is deleted only when exactly one row matches. With zero or
					// several rows the group is left as it is.
					if (wG_DT.Rows.Count == 1)
					{
						//Delete del Contatto in un gruppo
						if (!new CNGR()
						    {
							    ID_RGD = wG_DT.Rows[0][0].ToString()
						    }.Delete(theSqlTransaction,null, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}
				//Gestione nota
				if (theBlackListEmail != null && theBlackList != null && this.PERSCOGN_COG != null && this.PERSNOME_NOM != null)
				{
					Modules.EML.Classes.BLKI wG_BLKI = new Modules.EML.Classes.BLKI();
					wG_BLKI.IDBLKL_UID = theBlackList;
					// The address is stored lowercased.
					wG_BLKI.INDIRIZ_EML = theBlackListEmail.ToLower();
					// If the oblio path ran, wG_Dta holds the date after forgetting, otherwise the
					// date read at the start. An example note is "Disiscrizione di Rossi Mario del
					// 05/03/2024", with theBlackListNota inserted before " del " when given.
					wG_BLKI.NOTA_TXX =
						"Disiscrizione di " + this.PERSCOGN_COG + " " + this.PERSNOME_NOM +
						(theBlackListNota == null ? "" : " " + theBlackListNota) + " del " +
						wG_Dta.Value.ToString("dd/MM/yyyy");
					if (wG_BLKI.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}
	}

	
} //End Of Namespace Beltevan.SDK.Core.Modules.SEG.Classes
