/*
 * Keeps one SOTT row and its related rows consistent through the BoundEntity create, update and
 * delete hooks, each of which works on the SqlTransaction it is given. Before a create or an
 * update, the same checks tie MEZZO_TXG, DATASOTT_DTC and DATATERM_DTC together and may derive
 * DATATERM_DTC from the linked INFO. After a create, other SOTT rows that a stored procedure
 * returns for the same contact are deleted or terminated, and the terminated ones are linked back
 * through IDSOTTTR_UID. After an update, each SAUT child gets its DATASCAD_DTC recomputed, and
 * every after-hook calls CONT.AggiornaStatoPrivacy when a contact is set. The public methods
 * create and revoke SAUT rows, opening their own transaction when none is passed, and build a MESS
 * with FPTR attachments and a SINV log entry, with each method reporting failure as false plus an
 * ErrorMessage.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	/// <summary>
	/// Bound to MDL_PRI_SOTT, with field attributes mapping each public field to a column; the
	/// ParentBinding attributes mark IDINFO_UID, IDFPTR_UID, IDCONTAT_UID and IDSOTTTR_UID as
	/// references to INFO, FPTR, CONT and SOTT, the last one pointing back into the same table.
	/// </summary>
	[TableBinding("MDL_PRI_SOTT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-SOTT")]
	public class SOTT : BoundEntity
	{
		/// <summary>
		/// Both validation hooks and CreaConsensi read the INFO row by this id and fail when that
		/// read fails; the row's GGTERMIN_ING, IDICAT_UID, PRIORITA_ING and IDMODELL_UID then drive
		/// term dates, the termination lookup and message attachments.
		/// </summary>
		[FieldBinding("IDINFO___UID", null, false, true, "Id Informativa")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(INFO))]
		[PartNumber("ON9366XD")]
		public string IDINFO_UID;

		[FieldBinding("IDFPTR___UID", null, true, true, "Id Documento FPTR")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("WN7366ZD")]
		public string IDFPTR_UID;

		/// <summary>
		/// When this is null, OnAfterCreate terminates no other rows, and no after-hook recomputes
		/// a privacy state.
		/// </summary>
		[FieldBinding("IDCONTAT_UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("PN0366XD")]
		public string IDCONTAT_UID;

		/// <summary>
		/// Holds the ID_RGD of the SOTT row that terminated this one. OnAfterCreate of that row
		/// sets it together with DATATERM_DTC, and OnBeforeDelete of that row sets it back to null
		/// before that row goes away.
		/// </summary>
		[FieldBinding("IDSOTTTR_UID", null, true, false, "Id Sottoscrizione Terminante")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SOTT))]
		[PartNumber("RN0376HD")]
		public string IDSOTTTR_UID;

		/// <summary>
		/// Defaults to "T", which is also the first key that UIGetListaRuoli offers; the only other
		/// key offered there is "A".
		/// </summary>
		[FieldBinding("RUOLOTIT_TXC", null, true, true, "Ruolo del Titolare")]
		[FieldRuleString(1, 1, null, true, "T")]
		[PartNumber("GN1376OD")]
		public string RUOLOTIT_TXC = "T";

		/// <summary>
		/// The validation hooks require this to be set exactly when DATASOTT_DTC is set; either one
		/// without the other rejects the create or update.
		/// </summary>
		[FieldBinding("MEZZO____TXG", null, true, true, "Mezzo")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("QN5376FD")]
		public string MEZZO_TXG;

		/// <summary>
		/// The validation hooks and OnAfterCreate both branch on this being null. With a value, the
		/// row needs MEZZO_TXG and may get a derived term date; without one, a row matched by a
		/// newer SOTT for the same contact is deleted instead of terminated.
		/// </summary>
		[FieldBinding("DATASOTT_DTC", null, true, true, "Data Sottoscrizione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("PN2366XD")]
		public Nullable<DateTime> DATASOTT_DTC;

		[FieldBinding("DATITRAN_TXG", null, true, true, "Dati della Transazione")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("PN3366XD")]
		public string DATITRAN_TXG;

		/// <summary>
		/// Must not be earlier than DATASOTT_DTC and may only be set when DATASOTT_DTC is set.
		/// OnAfterUpdate uses it as the base for each child SAUT's DATASCAD_DTC, and a null value
		/// here clears them all.
		/// </summary>
		[FieldBinding("DATATERM_DTC", null, true, true, "Data di Termine")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("QN8376HD")]
		public Nullable<DateTime> DATATERM_DTC;

		//==========================================================================================================
		//==========================================================================================================
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// The text is the INFO name followed by " fornita il " and the subscription date,
			// formatted by DateTime.ToString under the current culture. Trim drops the leading
			// space when IDINFO_UID is null, so a row with only a date yields text starting with
			// "fornita il", and a row with neither yields an empty string. A failed INFO read
			// gives false and a null summary.
			try
			{
				theSummaryText = "";

				if (IDINFO_UID != null)
				{
					INFO myINFO = new INFO();
					myINFO.ID_RGD = IDINFO_UID;
					if (!myINFO.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					theSummaryText = theSummaryText + myINFO.NOME_TXG;
				}

				if (DATASOTT_DTC != null)
				{
					theSummaryText = theSummaryText + " fornita il " + DATASOTT_DTC;
				}

				theSummaryText = theSummaryText.Trim();

				theErrorMessage = null;
				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theSummaryText = null;
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// The INFO read comes first and fails the create even when no date is set. The checks
			// then accept three states: no date, no means and no term date; a date and a means
			// with a term date not before the date; or a date and a means with no term date, which
			// is filled from GGTERMIN_ING when that value is positive.
			try
			{
				INFO myINFO = new INFO();
				myINFO.ID_RGD = IDINFO_UID;
				if (!myINFO.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (DATASOTT_DTC != null)
				{
					if (MEZZO_TXG == null)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Se è presente la Data di Sottoscrizione deve essere presente obbligatoriamente anche il Mezzo di Invio.");
						return false;
					}


					//DATA TERMINE
					if (DATATERM_DTC != null)
					{
						if (DATATERM_DTC < DATASOTT_DTC)
						{
							theErrorMessage = new ErrorMessage("Attenzione! La Data di Termine non può essere precedente alla Data di Sottoscrizione.");
							return false;
						}
					}
					//ELSEIF DURATA INFO > ZERO CALCOLA DATA TERM = DATASOTT + DURATA
					//ELSEIF DURATA INFO = ZERO NULLA.
					else if (myINFO.GGTERMIN_ING > 0)
					{
						// Example: with GGTERMIN_ING of 30, the term date becomes exactly 30 days
						// after DATASOTT_DTC, keeping the time of day. A value of zero or less
						// leaves the term date null.
						DATATERM_DTC = DATASOTT_DTC.Value.AddDays(myINFO.GGTERMIN_ING);
					}
				}
				else if (MEZZO_TXG != null) //(DATASOTT_DTC == null && MEZZO != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Se è presente il Mezzo di Invio deve essere presente obbligatoriamente anche la Data di Sottoscrizione.");
					return false;
				}
				else if (DATATERM_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! La Data di Termine non può essere valorizzata se non c'è la Data di Sottoscrizione.");
					return false;
				}

				// The base hook runs only after every check passes, and by then the derived
				// DATATERM_DTC is already set on the instance.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Runs the same checks and derivation as OnBeforeCreate, so the two stay in step only
			// if they are changed together. On update, a term date that is still null is derived
			// again, while an existing term date is only checked against DATASOTT_DTC.
			try
			{
				INFO myINFO = new INFO();
				myINFO.ID_RGD = IDINFO_UID;
				if (!myINFO.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (DATASOTT_DTC != null)
				{
					if (MEZZO_TXG == null)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Se è presente la Data di Sottoscrizione deve essere presente obbligatoriamente anche il Mezzo di Invio.");
						return false;
					}


					//DATA TERMINE
					if (DATATERM_DTC != null)
					{
						if (DATATERM_DTC < DATASOTT_DTC)
						{
							theErrorMessage = new ErrorMessage("Attenzione! La Data di Termine non può essere precedente alla Data di Sottoscrizione.");
							return false;
						}
					}
					//ELSEIF DURATA INFO > ZERO CALCOLA DATA TERM = DATASOTT + DURATA
					//ELSEIF DURATA INFO = ZERO NULLA.
					else if (myINFO.GGTERMIN_ING > 0)
					{
						DATATERM_DTC = DATASOTT_DTC.Value.AddDays(myINFO.GGTERMIN_ING);
					}
				}
				else if (MEZZO_TXG != null) //(DATASOTT_DTC == null && MEZZO != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Se è presente il Mezzo di Invio deve essere presente obbligatoriamente anche la Data di Sottoscrizione.");
					return false;
				}
				else if (DATATERM_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! La Data di Termine non può essere valorizzata se non c'è la Data di Sottoscrizione.");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			// Clears dependents before the base delete. SAUT and SINV rows whose IDSOTT___UID
			// points here are deleted through ParentReference. Then each SOTT row that
			// PRI_GETSOTTOSCRIZIONITERMINATE returns for this ID_RGD has IDSOTTTR_UID set to null
			// and is updated. Every step throws on failure, so the first error becomes false,
			// later steps are skipped, and the base hook is reached only when all steps succeed.
			try
			{
				SAUT mySAUT = new SAUT();
				if (!mySAUT.Delete(theSqlTransaction, new ParentReference(this, "IDSOTT___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				SINV mySINV = new SINV();
				if (!mySINV.Delete(theSqlTransaction, new ParentReference(this, "IDSOTT___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				//SELF REFERENCE
				DataTable myChildren = new DataTable();
				List<SqlParameter> myParameters = new List<SqlParameter>();
				myParameters.Add(new SqlParameter("@ID_SOTT_TERMINANTE", ID_RGD));
				if (!SqlServerDriver.ReadCustomTable("PRI_GETSOTTOSCRIZIONITERMINATE", myParameters, theSqlTransaction, out myChildren, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow myChild in myChildren.Rows)
				{
					SOTT mySOTT = new SOTT();
					mySOTT.LoadFromDataRow(myChild);

					mySOTT.IDSOTTTR_UID = null;

					if (mySOTT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			// Does nothing unless a contact is set. INFO supplies IDICAT_UID and PRIORITA_ING,
			// which go to PRI_GETSOTTOSCRIZIONILIVELLOMINORE along with the contact and this row's
			// id. Each returned row without DATASOTT_DTC is deleted; each other row has its
			// consents revoked, is closed at the server time and is linked here through
			// IDSOTTTR_UID. The contact's privacy state is recomputed once, after the loop.
			try
			{
				theErrorMessage = null;

				if (IDCONTAT_UID != null)
				{
					INFO myINFO = new INFO();
					myINFO.ID_RGD = IDINFO_UID;
					if (!myINFO.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}


					CONT myCONT = new CONT();
					myCONT.ID_RGD = IDCONTAT_UID;
					if (!myCONT.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}


					//DERIVAZIONI IDICAT E PRIOR SU SOTT
					DataTable myChildren = new DataTable();
					List<SqlParameter> myParameters = new List<SqlParameter>();
					myParameters.Add(new SqlParameter("@ID_CATEGORIA_INFORMATIVA", myINFO.IDICAT_UID));
					myParameters.Add(new SqlParameter("@PRIORITA_INFORMATIVA", myINFO.PRIORITA_ING));
					myParameters.Add(new SqlParameter("@ID_CONTATTO", IDCONTAT_UID));
					myParameters.Add(new SqlParameter("@ID_SOTTOSCRIZIONE", ID_RGD));
					//Seleziona le sottoscrizioni coinvolgibili nella terminazione per il Contatto escluso se stesso alla data odierna distinguendo per Id Categoria Informativa e Priorita.
					//La stored procedure determina se invalidarle o validarle a seconda se sono ancora in essere o meno.
					if (!SqlServerDriver.ReadCustomTable("PRI_GETSOTTOSCRIZIONILIVELLOMINORE", myParameters, theSqlTransaction, out myChildren, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					foreach (DataRow myChild in myChildren.Rows)
					{
						// Only the ID_______RGD column is taken from the result; each SOTT is read
						// again by that id before it is deleted or updated.
						string myChildIdSOTT = myChild["ID_______RGD"].ToString();

						SOTT mySOTT = new SOTT();
						mySOTT.ID_RGD = myChildIdSOTT;
						if (!mySOTT.Read(theSqlTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						if (mySOTT.DATASOTT_DTC == null) //validazione
						{
							if (!mySOTT.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
						else //invalidazione
						{
							// The server date is fetched again for every row, so rows closed in
							// one call can carry slightly different times. For each row the same
							// value serves as the revocation date and as the new DATATERM_DTC.
							// RevocaConsensi gets this hook's transaction, so it neither commits
							// nor rolls back, and with no progress manager it never stops early.
							DateTime? myNow = null;
							if (!SqlServerDriver.GetServerDate(out myNow, theSqlTransaction, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							//DERIVAZIONE CONSENSI
							if (!mySOTT.RevocaConsensi(theSqlTransaction, null, myNow, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}


							// The back-link stores this row's ID_RGD, the same value
							// OnBeforeDelete passes as @ID_SOTT_TERMINANTE when this row is later
							// deleted.
							mySOTT.DATATERM_DTC = myNow;
							mySOTT.IDSOTTTR_UID = ID_RGD;
							if (mySOTT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}

						}
					}


					//CALCOLO DI CONTAT.STACONSE_TXC
					if (!myCONT.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				// theNeedReload is left as received, and the base OnAfterCreate is not called.
				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			// First recomputes DATASCAD_DTC for every SAUT whose IDSOTT___UID points here, using
			// the INSC each one references. It then rereads the contact, when one is set, and
			// recomputes its privacy state.
			try
			{
				theErrorMessage = null;


				//CALCOLO DI SAUT.DATASCAD
				DataTable mySAUTs = new DataTable();
				if (!new SAUT().Read(new ParentReference(this, "IDSOTT___UID"), mySAUTs, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow eachSAUT in mySAUTs.Rows)
				{
					SAUT mySAUT = new SAUT();
					mySAUT.LoadFromDataRow(eachSAUT);

					INSC myINSC = new INSC();
					myINSC.ID_RGD = mySAUT.IDINSC_UID;
					if (!myINSC.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}


					// Example: DURATAGG_ING of 365 sets DATASCAD_DTC to 365 days after
					// DATATERM_DTC, and 0 sets it to the term date itself. A value of -1 clears
					// it, while any value below -1 leaves the loaded DATASCAD_DTC unchanged even
					// though the row is still updated.
					if (DATATERM_DTC != null)
					{
						if (myINSC.DURATAGG_ING >= 0)
						{
							mySAUT.DATASCAD_DTC = DATATERM_DTC.Value.AddDays(myINSC.DURATAGG_ING);
						}
						else if (myINSC.DURATAGG_ING == -1)
						{
							mySAUT.DATASCAD_DTC = null;
						}
					}
					else //DATASCAD = null
					{
						mySAUT.DATASCAD_DTC = null;
					}

					if (mySAUT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}


				//CALCOLO DI CONTAT.STACONSE_TXC
				if (IDCONTAT_UID != null)
				{
					// The contact is read by id before AggiornaStatoPrivacy is called on it; this
					// runs after every update, whether or not any SAUT rows were found.
					CONT myCONT = new CONT();
					myCONT.ID_RGD = IDCONTAT_UID;
					if (!myCONT.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (!myCONT.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Only recomputes the contact's privacy state, because the SAUT and SINV children were
			// already deleted in OnBeforeDelete.
			try
			{
				theErrorMessage = null;

				//CALCOLO DI CONTAT.STACONSE_TXC
				if (IDCONTAT_UID != null)
				{
					CONT myCONT = new CONT();
					myCONT.ID_RGD = IDCONTAT_UID;
					if (!myCONT.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (!myCONT.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool CreaConsensi(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
		{
			// Passing a null transaction makes the overload below open, commit or roll back a
			// transaction of its own.
			return this.CreaConsensi(null, theProgressManager, out theErrorMessage);
		}
		/// <summary>
		/// Creates one SAUT for each row that PRI_GETCONSENSIDAGENERARE returns for this ID_RGD,
		/// taking the INSC id from the first column and using the server time as DATAAUTO_DTC.
		/// Without a caller transaction it opens one, commits after the loop and rolls back on any
		/// exception. With a caller transaction it neither commits nor rolls back, leaving that to
		/// the caller.
		/// </summary>
		public bool CreaConsensi(SqlTransaction theSqlTransaction, IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				SqlTransaction myTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
				{
					myTransaction = SqlServerDriver.GetTransaction();
				}

				try
				{
					INFO myINFO = new INFO();
					myINFO.ID_RGD = IDINFO_UID;
					if (!myINFO.Read(myTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}


					DataTable myReferents = null;
					List<SqlParameter> myParameters = new List<SqlParameter>();
					myParameters.Add(new SqlParameter("@ID_SOTTOSCRIZIONE", ID_RGD));
					if (!SqlServerDriver.ReadCustomTable("PRI_GETCONSENSIDAGENERARE", myParameters, myTransaction, out myReferents, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// With no rows, no server date is fetched and no progress is reported, but a
					// transaction opened here is still committed.
					if (myReferents.Rows.Count > 0)
					{
						DateTime? myNow = null;
						if (!SqlServerDriver.GetServerDate(out myNow, myTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}


						// Progress is counted in rows: StartProgress receives the row count, and
						// each SAUT created advances it once.
						if (theProgressManager != null)
						{
							theProgressManager.StartProgress("Registrazione consensi", myReferents.Rows.Count);
						}

						try
						{
							foreach (DataRow eachReferent in myReferents.Rows)
							{
								if (new SAUT
								{
									ID_RGD = null,
									IDSOTT_UID = this.ID_RGD,
									IDINSC_UID = eachReferent[0].ToString(),
									DATAAUTO_DTC = myNow.Value
								}
								.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								// When ProgressAndContinue returns false the loop stops, but the
								// SAUT rows already created remain and are committed if the
								// transaction was opened here. EndProgress runs in the finally
								// block whether the loop ends, breaks or throws.
								if (theProgressManager != null && !theProgressManager.ProgressAndContinue())
								{
									break;
								}
							}
						}
						catch (Exception exc)
						{
							throw exc;
						}
						finally
						{
							if (theProgressManager != null)
							{
								theProgressManager.EndProgress();
							}
						}
					}


					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(myTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(myTransaction);
					}
					throw;
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool RevocaConsensi(IProgressManager theProgressManager, DateTime? theDataRevoca, out ErrorMessage theErrorMessage)
		{
			// A null transaction makes the overload below manage its own transaction.
			return this.RevocaConsensi(null, theProgressManager, theDataRevoca, out theErrorMessage);
		}
		/// <summary>
		/// Closes the consents for each row that PRI_GETCONSENSIDAREVOCARE returns for this ID_RGD,
		/// dated theDataRevoca or, when that is null, the server date. Transactions are handled as
		/// in CreaConsensi: a transaction opened here is committed on success and rolled back on
		/// failure, while a caller's transaction is left open.
		/// </summary>
		public bool RevocaConsensi(SqlTransaction theSqlTransaction, IProgressManager theProgressManager, DateTime? theDataRevoca, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				SqlTransaction myTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
				{
					myTransaction = SqlServerDriver.GetTransaction();
				}

				try
				{
					DataTable myReferents = null;
					List<SqlParameter> myParameters = new List<SqlParameter>();
					myParameters.Add(new SqlParameter("@ID_SOTTOSCRIZIONE", ID_RGD));
					if (!SqlServerDriver.ReadCustomTable("PRI_GETCONSENSIDAREVOCARE", myParameters, myTransaction, out myReferents, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (myReferents.Rows.Count > 0)
					{
						DateTime? myDataRevoca = theDataRevoca;
						if (theDataRevoca == null)
						{
							if (!SqlServerDriver.GetServerDate(out myDataRevoca, myTransaction, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}


						if (theProgressManager != null)
						{
							theProgressManager.StartProgress("Revoca consensi", myReferents.Rows.Count);
						}

						try
						{
							foreach (DataRow eachReferent in myReferents.Rows)
							{
								// Column 0 holds the INSC id and column 1 the SAUT id. A database
								// null in column 1 becomes an empty string through ToString, which
								// selects the create branch.
								string myIdReferent = eachReferent[0].ToString();
								string myIdSAUT = eachReferent[1].ToString();

                                if (myIdSAUT == null || myIdSAUT == "")
                                {
                                    // With no existing SAUT, a new one records the consent as
                                    // given and revoked at the same moment, with DATAAUTO_DTC and
                                    // DATACANC_DTC both set to the revocation date.
                                    if (new SAUT
                                    {
                                        ID_RGD = null,
                                        IDSOTT_UID = this.ID_RGD,
                                        IDINSC_UID = myIdReferent,
                                        DATAAUTO_DTC = myDataRevoca.Value,
                                        DATACANC_DTC = myDataRevoca.Value
                                    }
                                    .Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                                else
                                {
                                    SAUT mySAUT = new SAUT();
                                    mySAUT.ID_RGD = myIdSAUT;
                                    if (!mySAUT.Read(myTransaction, out theErrorMessage))
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }

                                    // An existing SAUT has DATACANC_DTC overwritten with the
                                    // revocation date whether or not it already had one.
                                    mySAUT.DATACANC_DTC = myDataRevoca.Value;

                                    if (mySAUT.Update(myTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    {
                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }

								// Breaking on ProgressAndContinue keeps the rows already revoked,
								// and they are committed if the transaction was opened here.
								if (theProgressManager != null && !theProgressManager.ProgressAndContinue())
								{
									break;
								}
							}
						}
						catch (Exception exc)
						{
							throw exc;
						}
						finally
						{
							if (theProgressManager != null)
							{
								theProgressManager.EndProgress();
							}
						}
					}


					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(myTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(myTransaction);
					}
					throw;
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool RevocaConsenso(string theIdTrattamentoInformativa, DateTime? theDataRevoca, out ErrorMessage theErrorMessage)
		{
			// Runs the transactional overload inside a new transaction and commits on success. A
			// false result is turned into an exception so that the rollback runs, and the outer
			// catch turns it back into false with the error message.
			try
			{
				SqlTransaction myTransaction = SqlServerDriver.GetTransaction();
				try
				{
					if (!this.RevocaConsenso(myTransaction, theIdTrattamentoInformativa, theDataRevoca, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					SqlServerDriver.CommitTransaction(myTransaction);
				}
				catch (Exception exc)
				{
					SqlServerDriver.RollbackTransaction(myTransaction);
					throw exc;
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
		/// <summary>
		/// Searches this row's SAUT children for the first whose IDINSC_UID, lowercased, equals
		/// theIdTrattamentoInformativa as passed. The argument itself is not lowercased, so it must
		/// already be lowercase to match. The method returns true whether it updated, created or
		/// wrote nothing.
		/// </summary>
		public bool RevocaConsenso(SqlTransaction theSqlTransaction, string theIdTrattamentoInformativa, DateTime? theDataRevoca, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The revocation date defaults to the server date only when the caller passes
				// null, and the same value is used for both the update and any new SAUT.
				DateTime? myDataRevoca = theDataRevoca;
				if (myDataRevoca == null)
				{
					if (!SqlServerDriver.GetServerDate(out myDataRevoca, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}


				bool myRichiesto = false;
				INSC myINSC = new INSC();
				myINSC.ID_RGD = theIdTrattamentoInformativa;
				if (!myINSC.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// RICHIEST_SNG decides the no-match case below. The INSC is read before the SAUT
				// search, so a failed read ends the call even when a matching SAUT exists.
				myRichiesto = myINSC.RICHIEST_SNG;


				DataTable mySAUTs = new DataTable();
				SAUT mySAUT = new SAUT();
				if (!mySAUT.Read(new ParentReference(this, "IDSOTT___UID"), mySAUTs, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow eachSAUT in mySAUTs.Rows)
				{
					mySAUT = new SAUT();
					mySAUT.LoadFromDataRow(eachSAUT);

					DateTime? mySAUTDataCanc = mySAUT.DATACANC_DTC;
					// The first matching SAUT ends the method with true: an open one gets
					// DATACANC_DTC set, one already revoked is left unchanged, and no further rows
					// are checked.
					if (mySAUT.IDINSC_UID.ToLower() == theIdTrattamentoInformativa)
					{
						if (mySAUTDataCanc == null)
						{
							mySAUT.DATACANC_DTC = myDataRevoca.Value;
							if (mySAUT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}

						return true;
					}
				}


				// Reached only when nothing matched. When RICHIEST_SNG is false, a SAUT is created
				// as given and revoked on the same date; when it is true, nothing is written.
				if (!myRichiesto)
				{
					mySAUT = new SAUT();
					mySAUT.IDSOTT_UID = ID_RGD;
					mySAUT.IDINSC_UID = theIdTrattamentoInformativa;
					mySAUT.DATAAUTO_DTC = myDataRevoca.Value;
					mySAUT.DATACANC_DTC = myDataRevoca.Value;

					if (mySAUT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}



				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool MessaggioInvioInformativa(bool theMessaggioTest, long myTipoInvio, bool theCheckAllegato, string theNome, string theCognome, string theEmailDestinazione, MODL theModelloPrivacy, out ErrorMessage theErrorMessage)
		{
			// Builds and stores one MESS using only the overloads that take no SqlTransaction.
			// Nothing here removes the rows already created when a later step fails.
			// theModelloPrivacy supplies the body, subject and sender, and theEmailDestinazione
			// becomes the recipient.
			try
			{
				FPTR myPTRInformativa = null;
				if (!GetPuntatoreUltimaVersioneInformativa(out myPTRInformativa, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				//Ptr possono essere nulli perchè no obbligatori
				List<FPTR> myPTRsRMs = null; //PTRs delle risorse del Modello per i Messaggi
				if (!GetPuntatoriRisorseModello(out myPTRsRMs, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				// The initial state decides whether attachments are added. It is READY when
				// theCheckAllegato is false or when both lookups found nothing; otherwise it stays
				// null and the flow enters the attachment block below. Example: theCheckAllegato
				// true with a PDF pointer found gives null, so an ALMS FPTR is created and the
				// message is then set to READY.
				string myIniStatoMessaggio = null;
				if (!theCheckAllegato)
				{
					myIniStatoMessaggio = "READY";
				}

				// The null test relies on GetPuntatoriRisorseModello returning null, never an
				// empty list, when no resources exist.
				if (myPTRInformativa == null && myPTRsRMs == null)
				{
					myIniStatoMessaggio = "READY"; //se non ci sono allegati possibili il messaggio è pronto ad essere inviato
				}



				//generazione messaggio
				string myMessageBody = theModelloPrivacy.TESTO_TXX;
				// Replace is case-sensitive and replaces every occurrence; a null name removes the
				// placeholder, and a null template text throws and ends the call with false.
				myMessageBody = myMessageBody.Replace("[NOME]", theNome);
				myMessageBody = myMessageBody.Replace("[COGNOME]", theCognome);

				string myMessageObject = theModelloPrivacy.OGGETTO_TXG;
				myMessageObject = myMessageObject.Replace("[NOME]", theNome);
				myMessageObject = myMessageObject.Replace("[COGNOME]", theCognome);

				MESS myMESS = new MESS();
				myMESS.ID_RGD = null;
				myMESS.IDENTITY_UID = ID_RGD;
				myMESS.MAILDEST_EML = theEmailDestinazione;
				myMESS.MAILMITT_EML = theModelloPrivacy.MITTENTE_TXG;
				myMESS.OGGETTO_TXG = myMessageObject;
				myMESS.TESTO_TXX = myMessageBody;
				myMESS.MAILREPL_EML = null;
				myMESS.HTML_SNG = true;
				myMESS.PRIORITA_NMC = 3;
				myMESS.STATO_TXC = myIniStatoMessaggio;
				if (myMESS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				//log messaggio - invio informativa
				if (!theMessaggioTest)
				{
					// Test messages get no SINV entry. Real ones log the message id, the
					// recipient, the subject and myTipoInvio at the server time.
					DateTime? myNow = null;
					if (!SqlServerDriver.GetServerDate(out myNow, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					SINV mySINV = new SINV();
					mySINV.ID_RGD = null;
					mySINV.IDMESS_UID = myMESS.ID_RGD;
					mySINV.IDSOTT_UID = ID_RGD;
					mySINV.DATAMESS_DTC = myNow;
					mySINV.EMAILDES_EML = theEmailDestinazione;
					mySINV.OGGMODEL_TXG = myMessageObject;
					mySINV.TIPO_ING = myTipoInvio;
					if (mySINV.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				//istanziamento fptrs per allegati messaggio
				if (myIniStatoMessaggio == null)
				{
					// Each attachment is a new FPTR that points at the same IDFILE_UID as its
					// source pointer but is owned by the MESS through IDENTITY_UID. The role is
					// ALMS for the INFO PDF and RIME for each model resource, and every one has
					// INDEX_ING 0.
					if (myPTRInformativa != null)
					{
						FPTR myFPTR = new FPTR();
						myFPTR.ID_RGD = null;
						myFPTR.IDENTITY_UID = myMESS.ID_RGD;
						myFPTR.IDFILE_UID = myPTRInformativa.IDFILE_UID;
						myFPTR.RUOLO_TXC = "ALMS";
						myFPTR.NOTE_TXG = null;
						myFPTR.INDEX_ING = 0;
						myFPTR.CMPONOME_TXC = null;
						if (myFPTR.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}

					if (myPTRsRMs != null)
					{
						foreach (FPTR eachFPTR in myPTRsRMs)
						{
							FPTR myFPTR = new FPTR();
							myFPTR.ID_RGD = null;
							myFPTR.IDENTITY_UID = myMESS.ID_RGD;
							myFPTR.IDFILE_UID = eachFPTR.IDFILE_UID;
							myFPTR.RUOLO_TXC = "RIME";
							myFPTR.NOTE_TXG = null;
							myFPTR.INDEX_ING = 0;
							myFPTR.CMPONOME_TXC = null;
							if (myFPTR.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}

					// The state moves to READY only after every attachment pointer exists; if one
					// fails, the MESS keeps its null state.
					myMESS.STATO_TXC = "READY";
					if (myMESS.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool GetPuntatoreUltimaVersioneInformativa(out FPTR thePuntatoreInformativaPDF, out ErrorMessage theErrorMessage)
		{
			// The output stays null when the INFO has no versions or its newest version has no
			// IDFPTR_UID. Only the first row of PRI_LISTVERSIONIINFORMATIVA is used, and every
			// read here runs outside any transaction.
			try
			{
				thePuntatoreInformativaPDF = null;

				INFO myINFO = new INFO();
				myINFO.ID_RGD = IDINFO_UID;
				if (!myINFO.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}


				DataTable myChildren = new DataTable();
				List<SqlParameter> myParameters = new List<SqlParameter>();
				myParameters.Add(new SqlParameter("@ID_INFORMATIVA", myINFO.ID_RGD));
				// Questa stored procedure ritorna tutte le versioni della data informativa elencandole dalla piu recente alla meno recente ed aggiungendo un campo
				// contenente il ptr associato al file pdf.
				if (!SqlServerDriver.ReadCustomTable("PRI_LISTVERSIONIINFORMATIVA", myParameters, out myChildren, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				//first elemetn of table is the most recent version
				if (myChildren.Rows.Count > 0)
				{
					INFV myVersioneINFO = new INFV();
					myVersioneINFO.LoadFromDataRow(myChildren.Rows[0]);

					if (myVersioneINFO.IDFPTR_UID != null)
					{
						thePuntatoreInformativaPDF = new FPTR();
						thePuntatoreInformativaPDF.ID_RGD = myVersioneINFO.IDFPTR_UID;
						if (!thePuntatoreInformativaPDF.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				thePuntatoreInformativaPDF = null;
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool GetPuntatoriRisorseModello(out List<FPTR> theListPuntatoriRM, out ErrorMessage theErrorMessage)
		{
			// The output is null, not an empty list, when the INFO has no IDMODELL_UID or the
			// procedure returns no rows. Otherwise it holds one FPTR per row, loaded straight from
			// the row with no further read.
			try
			{
				theListPuntatoriRM = null;

				INFO myINFO = new INFO();
				myINFO.ID_RGD = IDINFO_UID;
				if (!myINFO.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (myINFO.IDMODELL_UID != null)
				{
					// The MODL read fails the call when the model id does not lead to a readable
					// row; only its ID_RGD is then passed to the procedure.
					MODL myMODL = new MODL();
					myMODL.ID_RGD = myINFO.IDMODELL_UID;
					if (!myMODL.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					DataTable myParentsTable = new DataTable();
					List<SqlParameter> myParameters = new List<SqlParameter>();
					myParameters.Add(new SqlParameter("@ID_MODELLO", myMODL.ID_RGD));
					if (!SqlServerDriver.ReadCustomTable("PRI_GETPUNTATORIRISORSEMODELLOPRIVACY", myParameters, out myParentsTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (myParentsTable.Rows.Count > 0)
					{
						theListPuntatoriRM = new List<FPTR>();

						foreach (DataRow myRow in myParentsTable.Rows)
						{
							FPTR myFPTR = new FPTR();
							myFPTR.LoadFromDataRow(myRow);

							theListPuntatoriRM.Add(myFPTR);
						}
					}
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theListPuntatoriRM = null;
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool UIGetListaMezziInvio(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMezziInvio, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			// Returns the same eight code and label pairs on every call regardless of the
			// arguments, with a null default value.
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaMezziInvio = new List<KeyValuePair<object, string>>();
				theListaMezziInvio.Add(new KeyValuePair<object, string>("MANO", "A mano"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("EMAIL", "E-mail"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("EMAIL_BELTEVAN", "E-mail Beltevan"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("PEC", "Pec"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("FAX", "Fax"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("WEB", "Web"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("POSTA", "Posta"));
				theListaMezziInvio.Add(new KeyValuePair<object, string>("RACCOMANDATA", "Raccomandata"));

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theListaMezziInvio = null;
				theDefaultValue = null;
				return false;
			}
		}

		//==========================================================================================================
		//==========================================================================================================
		public bool UIGetListaRuoli(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuoli, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			// Returns two fixed pairs, T and A, with a null default value; T equals the initial
			// value of RUOLOTIT_TXC.
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaRuoli = new List<KeyValuePair<object, string>>();
				theListaRuoli.Add(new KeyValuePair<object, string>("T", "Diretta"));
				theListaRuoli.Add(new KeyValuePair<object, string>("A", "Assunta per diniego nomina a responsabile"));

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theListaRuoli = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
