/*
 * Adds workflow advancement and archive restore to RECO. PerformWorkflow runs in one SQL
 * transaction: it reads the current thread and status record and finds the transition to the
 * target status. If that transition has an active questionnaire, it checks the supplied votes,
 * then writes a new status record and one SQTR row per indicator; any failure rolls all of it
 * back. GetFilesToNofiy collects distinct file ids from up to three sources configured on a NOTI.
 * VerificaRipristinoDaCartella checks the record's volume and returns the
 * year/month/day/ID/data.xml path, which is the input RipristinaDaCartella expects: it rebuilds
 * the entity from that XML, shrinks the volume size, clears the archive fields and deletes the
 * folders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
	public partial class RECO : Beltevan.SDK.Core.Platform.Data.BoundEntity
	{
		/// <summary>
		/// Avanza del workflow
		/// </summary>
		/// <param name="theStatusId">Id dello stato di destinazione</param>
		/// <param name="theNote">note dello stato</param>
		/// <param name="theAlert">Alert dello stato</param>
		/// <returns></returns>
		public bool PerformWorkflow(string theStatusId, string theNote, string theAlert, Hashtable theRanks, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			// The outer try turns every exception into a false return with theErrorMessage set,
			// including the ErrorMessageException values thrown inside; the inner try owns the
			// transaction.
			try
			{
				// Every read and write below is given this transaction, so the new status record
				// and its questionnaire rows are committed or rolled back together.
				SqlTransaction theTransaction = Beltevan.SDK.Core.Platform.Data.SqlServerDriver.GetTransaction();
				try
				{
					//Leggo il tread per ottenere lo stato corrente
					THRD theThrd = null;
					if (!this.GetThread(theTransaction, out theThrd, out theErrorMessage))
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					//Leggo lo stato origine
					Beltevan.SDK.Core.Modules.WKF.Classes.SREC theSREC = new Beltevan.SDK.Core.Modules.WKF.Classes.SREC();
					// The thread's IDSRECUL_UID points to the current status record, and that
					// record's IDSTTO_UID becomes the origin status of the record created below.
					theSREC.ID_RGD = theThrd.IDSRECUL_UID;
					if (!theSREC.Read(theTransaction, out theErrorMessage))
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					//Se esiste un questionario richiamato nella transizione verso lo stato di destinazione ne verifico la compilazione
					DataTable tableQuestions = new DataTable();
					List<SqlParameter> theParameters1 = new List<SqlParameter>();
					theParameters1.Add(new SqlParameter("@MODEL_NUMBER", this.SCHDMODN_TXG));
					// A missing current status is sent as DBNull rather than null, so the
					// parameter still carries a value to the procedure.
					theParameters1.Add(new SqlParameter("@ID_STATO_PROVENIENZA", this.IDSTTOUL_UID != null ? (object)this.IDSTTOUL_UID : DBNull.Value));
					theParameters1.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", theStatusId));
					//Leggo la transizione dallo stato di origine allo stato di destinazione
					if (!Beltevan.SDK.Core.Platform.Data.SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_3", theParameters1, theTransaction, out tableQuestions, out theErrorMessage))
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					DataTable tableQamb = new DataTable();
					// The questionnaire checks run only when exactly one transition row comes
					// back. With zero or several rows they are skipped and tableQamb stays empty,
					// so no SQTR rows are written later.
					if (tableQuestions.Rows.Count == 1)
					{
						TENT theTent = new TENT();
						theTent.ID_RGD = tableQuestions.Rows[0]["ID_TRANSIZIONE"].ToString();
						if (!theTent.Read(theTransaction, out theErrorMessage))
							throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

						if (theTent.IDQMOD_UID != null)
						{
							QMOD theQmod = new QMOD();
							theQmod.ID_RGD = theTent.IDQMOD_UID;
							if (!theQmod.Read(theTransaction, out theErrorMessage))
								throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

							if (theQmod.ATTIVO_SNG == true)
							{
								// An active questionnaire makes theRanks mandatory; a null table
								// stops the advance before anything is written.
								if (theRanks == null)
									throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("Per avanzare di stato è necessario compilare il questionario \"" + theQmod.NOME_TXG + "\"", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));

								QMCT theQmct = new QMCT();
								// Loads every indicator of the questionnaire into tableQamb. The
								// same table drives both this validation loop and the SQTR
								// creation after the status record.
								if (!theQmct.Read(new Beltevan.SDK.Core.Platform.Data.BoundEntity.ParentReference(theQmod,"IDQMOD___UID"), tableQamb, theTransaction, out theErrorMessage))
									throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
								foreach (DataRow theQamb in tableQamb.Rows)
								{
									theQmct = new QMCT();
									theQmct.LoadFromDataRow(theQamb);
									// Keys of theRanks are lower-cased indicator ids, and each
									// value is an object[] holding the integer vote at index 0 and
									// the note at index 1. Any indicator without a key fails the
									// whole advance.
									if (!theRanks.ContainsKey(theQmct.ID_RGD.ToLower()))
										throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("Il questionario \"" + theQmod.NOME_TXG + "\" non contiene un voto per l'indicatore \"" + theQmct.NOME_TXG + "\"", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
									Int32 theValue = (Int32)((object[])theRanks[theQmct.ID_RGD.ToLower()])[0];
									String theNote1 = (String)((object[])theRanks[theQmct.ID_RGD.ToLower()])[1];
									// For a mandatory indicator, a vote of 0 counts as not given.
									if (theQmct.OBBLIGAT_SNG == true && theValue == 0)
										throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("Nel questionario \"" + theQmod.NOME_TXG + "\", il voto per l'indicatore \"" + theQmct.NOME_TXG + "\" è obbligatorio e deve essere maggiore di zero", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
									if (theQmct.NOTAOBBL_SNG == true)
									{
										if (theNote1 == "" || theNote1 == null)
											throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("Nel questionario \"" + theQmod.NOME_TXG + "\", il voto per l'indicatore \"" + theQmct.NOME_TXG + "\" è deve essere accompagnato da un commento", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
									}
									// The threshold is inclusive: with SOGLNEG_ING 2, a vote of 2
									// counts as negative and needs a note, while a vote of 3 does
									// not.
									if (theQmct.NOTOBNEG_SNG == true && theValue <= theQmct.SOGLNEG_ING)
									{
										if (theNote1 == "" || theNote1 == null)
											throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("Nel questionario \"" + theQmod.NOME_TXG + "\", il voto per l'indicatore \"" + theQmct.NOME_TXG + "\",  in caso di valutazione negativa, deve essere accompagnato da un commento", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
									}
								}
							}
						}
					}

					//creo il record di stato
					Beltevan.SDK.Core.Modules.WKF.Classes.SREC theSREC2 = new Beltevan.SDK.Core.Modules.WKF.Classes.SREC();
					// The new status record links this RECO, takes the origin status from the
					// record read above and the destination from theStatusId.
					theSREC2.IDRECO_UID = ID_RGD;
					theSREC2.IDSTTOPR_UID = theSREC.IDSTTO_UID;
					theSREC2.IDSTTO_UID = theStatusId;
					theSREC2.NOTE_TXX = theNote;
					theSREC2.MESALERT_TXX = theAlert;
					if (theSREC2.Create(theTransaction, out theErrorMessage) != CreateResult.Success)
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					// The vote lookups below skip the ContainsKey check because the validation
					// loop has already failed on any indicator missing from theRanks. When no
					// questionnaire applied, tableQamb is empty and this loop writes nothing.
					if (theRanks != null)
					{
						foreach (DataRow theQamba in tableQamb.Rows)
						{
							QMCT theQmct = new QMCT();
							theQmct.LoadFromDataRow(theQamba);
							Int32 theValue = (Int32)((object[])theRanks[theQmct.ID_RGD.ToLower()])[0];
							String theNote1 = (String)((object[])theRanks[theQmct.ID_RGD.ToLower()])[1];
							QAMB theQamba2 = new QAMB();
							theQamba2.ID_RGD = theQmct.IDQAMB_UID;
							if (!theQamba2.Read(theTransaction, out theErrorMessage))
								throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
							// Each SQTR stores the vote and note together with the indicator's
							// name, description, position, negative threshold and maximum, plus
							// the area code read from QAMB, and links to the new status record.
							SQTR theSqtr = new SQTR();
							theSqtr.CODAMBIT_TXC = theQamba2.CODICE_TXC;
							theSqtr.DESCRIZ_TXX = theQmct.DESCRIZ_TXX;
							theSqtr.IDSREC_UID = theSREC2.ID_RGD;
							theSqtr.NOME_TXG = theQmct.NOME_TXG;
							theSqtr.NOTA_TXX = theNote1;
							theSqtr.POSIZ_ING = theQmct.POSIZ_ING;
							theSqtr.SOGLNEG_ING = theQmct.SOGLNEG_ING;
							theSqtr.VALMAX_ING = theQmct.VALMAX_ING;
							theSqtr.VALORE_ING = theValue;
							if (theSqtr.Create(theTransaction, out theErrorMessage) != CreateResult.Success)
								throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
						}
					}

					// The commit comes only after the status record and all SQTR rows were
					// created.
					Beltevan.SDK.Core.Platform.Data.SqlServerDriver.CommitTransaction(theTransaction);
				}
				catch (Exception ex)
				{
					//In caso di errore faccio il roll back
					Beltevan.SDK.Core.Platform.Data.SqlServerDriver.RollbackTransaction(theTransaction);
					// The rollback runs before the exception is rethrown, so the outer catches
					// only build the error message.
					throw ex;
				}
				// Reached only after a successful commit.
				return true;
			}
			catch (Beltevan.SDK.Core.Platform.ErrorMessageException ex)
			{
				// An ErrorMessageException keeps its own ErrorMessage, including the
				// LogicalViolation type set by the questionnaire checks.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
				return false;
			}
			catch (Exception ex)
			{
				// Any other exception keeps only its message text.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Restituisce la lista di file da notificare
		/// </summary>
		/// <param name="theNOTI"></param>
		/// <param name="theFiles"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool GetFilesToNofiy(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, NOTI theNOTI, out List<string> theFiles, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				// Collects lower-cased file ids from up to three sources, each id added once.
				theFiles = new List<string>();
				// FPTRCAMP_TXG names the fields of theBoundEntity whose values are file pointer
				// ids.
				if (theNOTI.FPTRCAMP_TXG != null)
				{
					foreach (Beltevan.SDK.Core.Platform.Data.FieldBinding theFieldBinding in theBoundEntity.BindingFigures.FieldDefinitions)
					{
						String theFieldValue = "";
						Beltevan.SDK.Core.Platform.Data.FieldRule theFieldRule = theBoundEntity.BindingFigures.GetFieldRule(theFieldBinding.FieldName);
						Beltevan.SDK.Core.Platform.Data.TypeManager theTypeManager = new Beltevan.SDK.Core.Platform.Data.TypeManager(theFieldRule.RuleCode);

						// A field qualifies when its value is not null, its base type is string
						// and its name occurs in FPTRCAMP_TXG. This is substring containment, so a
						// field name found inside a longer listed name also qualifies.
						if (theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName) != null && theNOTI.FPTRCAMP_TXG.Contains(theFieldBinding.FieldName) && theTypeManager.BaseType.ToString() == "System.String")
						{
							// Only values with rule code UID or FLG are read as FPTR ids. The file
							// id of the FPTR read here is what gets collected.
							if (theFieldRule.RuleCode == "UID" || theFieldRule.RuleCode == "FLG")
							{
								theFieldValue = theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName).ToString();
								FPTR theFPTR = new FPTR();
								theFPTR.ID_RGD = theFieldValue;

								if (!theFPTR.Read(out theErrorMessage))
									throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
								// Lower-casing before the check makes ids that differ only in case
								// count as one.
								if (!theFiles.Contains(theFPTR.IDFILE_UID.ToLower()))
									theFiles.Add(theFPTR.IDFILE_UID.ToLower());
							}//FILE ID
						}//IF HAS VALUE
					}
				}

				if (theNOTI.FPTRRUOL_TXG != null)
				{
					// FPTRRUOL_TXG is a comma-separated list of roles; each one is trimmed and
					// queried separately.
					String[] theRUOLs = theNOTI.FPTRRUOL_TXG.Split(',');
					foreach (String theRUOL in theRUOLs)
					{
						List<SqlParameter> theValues = new List<SqlParameter>();
						theValues.Add(new SqlParameter("@ID_IDENTITY", theBoundEntity.ID_RGD));
						theValues.Add(new SqlParameter("@RUOLO", theRUOL.Trim()));
						DataTable theFPTRs = new DataTable();
						// For each role, the procedure returns FPTR rows tied to this entity id,
						// and their file ids are added.
						if (!Beltevan.SDK.Core.Platform.Data.SqlServerDriver.ReadCustomTable("WKF_GETPUNTATORIFILEBYIDENTITYANDRUOLO", theValues, out theFPTRs, out theErrorMessage))
							throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

						foreach (DataRow theFPTRDataRow in theFPTRs.Rows)
						{
							FPTR theFPTR = new FPTR();
							theFPTR.LoadFromDataRow(theFPTRDataRow);
							if (!theFiles.Contains(theFPTR.IDFILE_UID.ToLower()))
								theFiles.Add(theFPTR.IDFILE_UID.ToLower());
						}
					}
				}

				// FPTRSQL_TXX is passed as the command to ReadCustomTable with the entity id as
				// @ID, and its result must have a FILE_ID column.
				if (theNOTI.FPTRSQL_TXX != null)
				{
					List<SqlParameter> theValues = new List<SqlParameter>();
					theValues.Add(new SqlParameter("@ID", theBoundEntity.ID_RGD));
					DataTable theFiles2 = new DataTable();
					if (!Beltevan.SDK.Core.Platform.Data.SqlServerDriver.ReadCustomTable(theNOTI.FPTRSQL_TXX, theValues, out theFiles2, out theErrorMessage))
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					foreach (DataRow theRow in theFiles2.Rows)
					{
						String theFID = theRow["FILE_ID"].ToString();
						// These ids are added as returned, not lower-cased, so the duplicate check
						// compares them exactly as the query gives them.
						if (!theFiles.Contains(theFID))
							theFiles.Add(theFID);
					}
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
				// On failure the caller gets null rather than a partial list.
				theFiles = null;
				return false;
			}
		}

		/// <summary>
		/// Verifica la possibilità di ripristinare un record dal filesystem
		/// </summary>
		/// <param name="theXmlFilePath"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool VerificaRipristinoDaCartella(out String theXmlFilePath, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				// Both outs are set first, so each early return below leaves theXmlFilePath null.
				theErrorMessage = null;
				theXmlFilePath = null;

				PLCY thePLCY = new PLCY();
				thePLCY.ID_RGD = this.IDPLCY_UID;
				if (!thePLCY.Read(out theErrorMessage))
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

				VOLU theVOLU = new VOLU();
				theVOLU.ID_RGD = this.IDVOLU_UID;
				if (!theVOLU.Read(out theErrorMessage))
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

				// The volume checks run in order: maintenance state "M", then closed, then whether
				// its folder can be reached. The first one that fails returns its message.
				if (theVOLU.STATO_TXC == "M")
				{
					theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Attenzione! L'importazione non è possibile perché il Volume di Archiviazione è attualmente in manutenzione. Contattare l'Amministratore per l'apertura del Volume.");
					return false;
				}

				if (theVOLU.CHIUSO_SNG == true)
				{
					theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Attenzione! L'importazione non è possibile perché il Volume di Archiviazione è attualmente chiuso. Contattare l'Amministratore per l'apertura del Volume.");
					return false;
				}
				//Controllo l'esistenza della cartella del volume corrente
				if (!System.IO.Directory.Exists(theVOLU.PERCORSO_TXG))
				{
					theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Percorso del Volume di Archiviazione non raggiungibile (" + theVOLU.PERCORSO_TXG + ")");
					return false;
				}

				//Verifico la cartella contenitore (ANNO/MESE/GIORNO)
				String theYear = this.REGDATA_DTR.Value.Year.ToString();
				String theMonth = this.REGDATA_DTR.Value.Month.ToString();
				String theDay = this.REGDATA_DTR.Value.Day.ToString();
				String theFilePath = System.IO.Path.Combine(theVOLU.PERCORSO_TXG, theYear);
				// Missing year, month or day folders are created here, even when the record folder
				// check below then fails.
				if (!System.IO.Directory.Exists(theFilePath))
					System.IO.Directory.CreateDirectory(theFilePath);
				theFilePath = System.IO.Path.Combine(theFilePath, theMonth);
				if (!System.IO.Directory.Exists(theFilePath))
					System.IO.Directory.CreateDirectory(theFilePath);
				theFilePath = System.IO.Path.Combine(theFilePath, theDay);
				if (!System.IO.Directory.Exists(theFilePath))
					System.IO.Directory.CreateDirectory(theFilePath);

				// The record folder is named after the upper-cased record id.
				theFilePath = System.IO.Path.Combine(theFilePath, this.ID_RGD.ToString().ToUpper());
				if (!System.IO.Directory.Exists(theFilePath))
				{
					theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Percorso di Archiviazione del Record non raggiungibile (" + theFilePath + ")");
					return false;
				}

				//Verifico l'esistenza del file .xml
				String theEnvelopeFileName = "data.xml";
				// The restore source is data.xml inside the record folder.
				theXmlFilePath = System.IO.Path.Combine(theFilePath, theEnvelopeFileName);
				if (!System.IO.File.Exists(theXmlFilePath))
				{
					theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Il File del Percorso di Archiviazione del Record non esiste." + theXmlFilePath + ")");
					return false;
				}

				// On success theXmlFilePath points to an existing file.
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
				theXmlFilePath = null;
				return false;
			}
		}

		/// <summary>
		/// Ripristina un RECO da cartella
		/// </summary>
		/// <param name="theXmlFilePath"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public bool RipristinaDaCartella(String theXmlFilePath, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// The absolute folder holding data.xml. It is deleted after the restore succeeds.
				String theFilePath = Path.GetFullPath(Path.GetDirectoryName(theXmlFilePath));

				// The policy decides, through USETRANS_SNG, whether the restore runs in a
				// transaction.
				PLCY thePLCY = new PLCY();
				thePLCY.ID_RGD = this.IDPLCY_UID;
				if (!thePLCY.Read(out theErrorMessage))
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

				//Carico il documento xml
				XmlDocument theXmlDocument = new XmlDocument();
				theXmlDocument.Load(theXmlFilePath);

				// The first child of the root element must carry an Id attribute equal to this
				// record's id, compared case-insensitively. Otherwise nothing is written. A
				// missing attribute throws, and the outer catch reports it.
				XmlNode theTopElement = theXmlDocument.DocumentElement.ChildNodes[0];
				if (theTopElement.Attributes["Id"].Value.ToString().ToUpper() != this.ID_RGD.ToUpper())
				{
					theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Compilazione del Documento XML errata.");
					return false;
				}

				// When USETRANS_SNG is not true, theTrans stays null, and that null is what the
				// calls below receive.
				SqlTransaction theTrans = null;
				if (thePLCY.USETRANS_SNG == true)
					theTrans = Beltevan.SDK.Core.Platform.Data.SqlServerDriver.GetTransaction();

				try
				{
					//Ricreo l'entità dal documento xml
					Int64 lenContent = 0;
					// CreateEntityFromXmlNode adds the size of the content it restores to
					// lenContent through the ref parameter.
					if (!this.CreateEntityFromXmlNode(theTrans, theFilePath, theTopElement, ref lenContent, out theErrorMessage))
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					//Calcolo la dimensione ocupata del volume e la aggiorno
					VOLU theVOLU = new VOLU();
					theVOLU.ID_RGD = this.IDVOLU_UID;
					if (!theVOLU.Read(theTrans, out theErrorMessage))
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
					// The XML text length is added to the restored content before it is
					// subtracted. For example, content of 10000 plus an XML of 2000 characters
					// lowers DIMENS_ING by 12000.
					lenContent += theXmlDocument.OuterXml.Length;
					theVOLU.DIMENS_ING = theVOLU.DIMENS_ING - lenContent;
					if (theVOLU.Update(theTrans, out theErrorMessage) != UpdateResult.Success)
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					//Azzero i campi di status del record
					this.ARCSUMRY_TXX = null;
					this.ARCERROR_TXX = null;
					this.IDARCENV_UID = null;
					this.IDVOLU_UID = null;
					this.IDPLCY_UID = null;
					// UpdateRaw saves the cleared archive fields in the same transaction as the
					// volume update.
					if (this.UpdateRaw(theTrans, out theErrorMessage) != UpdateResult.Success)
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);

					if (theTrans != null)
						Beltevan.SDK.Core.Platform.Data.SqlServerDriver.CommitTransaction(theTrans);
				}
				catch (Exception)
				{
					// After a rollback the rethrow skips the folder deletion, so data.xml stays on
					// disk.
					if (theTrans != null)
						Beltevan.SDK.Core.Platform.Data.SqlServerDriver.RollbackTransaction(theTrans);
					// Rethrows the failure as it came; the outer catch turns it into the returned error.
					throw;
				}

				//Cancello la cartella del record ripristinato
				System.IO.DirectoryInfo ParentDirs = System.IO.Directory.GetParent(theFilePath);
				System.IO.DirectoryInfo Month = System.IO.Directory.GetParent(ParentDirs.FullName);
				System.IO.DirectoryInfo Year = System.IO.Directory.GetParent(Month.FullName);
				// The record folder is deleted recursively, including data.xml.
				System.IO.Directory.Delete(theFilePath, true);
				// Each ancestor is deleted only when it holds no files and no subfolders. Deletion
				// stops at the first non-empty folder, and the volume root above the year folder
				// is never touched.
				if (System.IO.Directory.GetFiles(ParentDirs.FullName).Length == 0 && System.IO.Directory.GetDirectories(ParentDirs.FullName).Length == 0)
				{
					System.IO.Directory.Delete(ParentDirs.FullName, false);
					if (System.IO.Directory.GetFiles(Month.FullName).Length == 0 && System.IO.Directory.GetDirectories(Month.FullName).Length == 0)
					{
						System.IO.Directory.Delete(Month.FullName, false);
						if (System.IO.Directory.GetFiles(Year.FullName).Length == 0 && System.IO.Directory.GetDirectories(Year.FullName).Length == 0)
						{
							System.IO.Directory.Delete(Year.FullName, false);
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				// Any failure, including a folder deletion error after a commit, is returned as
				// false with the exception's error message.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
				return false;
			}
		}
	}
}
