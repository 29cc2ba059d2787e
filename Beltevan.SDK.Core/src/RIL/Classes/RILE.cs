/*
 * Holds one RILE record, tied to a QUES questionnaire, an optional ACCN account and a CONT
 * contact, and runs the work around it: delete and update hooks, contact and privacy linking,
 * answer reads, a PDF report and a compiled HTML report. OnBeforeUpdate compares the stored row
 * with the pending values. The first time DATAVRFC_DTC gets a value, it links a contact and then
 * creates SOTT and CNGR rows through the Verifica and Associa helpers. CompilaReport drives the
 * HTML report: it finds or resets one RREP, has PreparaDati build SqlParameter tables, lets the
 * condition and indicator steps write RRCO and RRIN rows, then has CompilaTestoHTMLReport read
 * those rows back to pick what to show. Failures surface as a false return with an ErrorMessage;
 * inner steps throw ErrorMessageException, which each method's catch turns back into that pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Microsoft.Reporting.WinForms;


namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[TableBinding("MDL_RIL_RILE")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-RILE")]
	public class RILE : BoundEntity
	{
		/// <summary>
		/// When an update clears this id while the stored row still has one, OnBeforeUpdate also
		/// clears both download dates in the pending values.
		/// </summary>
		[FieldBinding("IDELABOR_UID", null, true, true, "Id FPTR Elaborazione della Rilevazione")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
		[PartNumber("JN1376FD")]
		public string IDELABOR_UID;

		/// <summary>
		/// Optional account. OnBeforeUpdate reads its IDCONTUT_UID contact to choose the privacy
		/// path, and PreparaDati reads its IDCONTAT_UID contact to find responses to referenced
		/// questionnaires. When this field is null, neither lookup runs and PreparaDati adds no
		/// referenced-questionnaire parameters.
		/// </summary>
		[FieldBinding("IDACCCMS_UID", null, true, true, "Id Account CMS")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(Modules.CMS.Classes.ACCN))]
		[PartNumber("ZN3366YD")]
		public string IDACCCMS_UID;

		[FieldBinding("IDSEZION_UID", null, true, false, "Id Sezione del Questionario")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(SEZN))]
		[PartNumber("QN4376CD")]
		public string IDSEZION_UID;

		/// <summary>
		/// Questionnaire of this record, read by OnBeforeUpdate, GeneraReport and GetMappaSQL. The
		/// compile steps compare it in lower case with the IDQUESTIONARIO column of SPDS rows to
		/// tell this record's answers from referenced ones. It must therefore be set before
		/// CompilaReport reaches a DIRETTA condition or a DIRETTO indicator.
		/// </summary>
		[FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(QUES))]
		[PartNumber("ZN2366YD")]
		public string IDQUEST_UID;

		/// <summary>
		/// Set by GeneraReport to the id of the FPTR returned for the newly stored PDF, then saved
		/// with Update; each run overwrites the previous value.
		/// </summary>
		[FieldBinding("IDREPORT_UID", null, true, true, "Id FPTR Report della Rilevazione")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
		[PartNumber("NN9376CD")]
		public string IDREPORT_UID;

		/// <summary>
		/// Contact of this record. While it is null, AssociaContattoReferenteCompilazione can fill
		/// it from surname, name and email, using either a matching CONT or a new one. The privacy
		/// and group helpers do nothing while it stays null.
		/// </summary>
		[FieldBinding("IDCONT___UID", null, true, true, "Id Contatto")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(Modules.SEG.Classes.CONT))]
		[PartNumber("AN9376ID")]
		public string IDCONT_UID;

		[FieldBinding("TELEFONO_TEL", null, true, true, "Telefono")]
		[FieldRuleString("TEL", true)]
		[PartNumber("ZN7366YD")]
		public string TELEFONO_TEL;

		/// <summary>
		/// Surname. Together with NOME_NOM and EMAIL_EML it forms the lookup key for matching or
		/// creating a CONT, and it opens the text built by GetSummary.
		/// </summary>
		[FieldBinding("COGNOME__COG", null, true, false, "Cognome")]
		[FieldRuleString("COG", true)]
		[PartNumber("ZN5366YD")]
		public string COGNOME_COG;

		[FieldBinding("RUOLO____TXG", null, true, true, "Ruolo")]
		[FieldRuleString("TXG", false)]
		[PartNumber("TN1376DD")]
		public string RUOLO_TXG;

		[FieldBinding("DATACHIU_DTC", null, true, true, "Data di Chiusura della Rilevazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("XN4376AD")]
		public DateTime? DATACHIU_DTC;

		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false)]
		[PartNumber("ZN1366YD")]
		public string NOTE_TXX;

		/// <summary>
		/// Last download date. AggiornaDateDownload overwrites it with server time on every call.
		/// </summary>
		[FieldBinding("DTULDOWN_DTC", null, true, false, "Data Ultimo Download")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("BN1376GD")]
		public DateTime? DTULDOWN_DTC;

		/// <summary>
		/// Email. All three of surname, name and email must be set before a contact can be matched
		/// or created.
		/// </summary>
		[FieldBinding("EMAIL____EML", null, true, false, "Email")]
		[FieldRuleString("EML", true)]
		[PartNumber("ZN8366YD")]
		public string EMAIL_EML;

		/// <summary>
		/// When not null, the company is appended in brackets to the summary text.
		/// </summary>
		[FieldBinding("AZIENDA__DNM", null, true, true, "Azienda")]
		[FieldRuleString("DNM", false)]
		[PartNumber("BN3366ZD")]
		public string AZIENDA_DNM;

		[FieldBinding("NOME_____NOM", null, true, false, "Nome")]
		[FieldRuleString("NOM", true)]
		[PartNumber("ZN4366YD")]
		public string NOME_NOM;

		[FieldBinding("CITTA____CIT", null, true, true, "Città")]
		[FieldRuleString("CIT", true)]
		[PartNumber("ZN6366YD")]
		public string CITTA_CIT;

		/// <summary>
		/// First download date. It is set once, on the first AggiornaDateDownload call that finds
		/// it null, to the same server time as DTULDOWN_DTC.
		/// </summary>
		[FieldBinding("DTPRDOWN_DTC", null, true, false, "Data Primo Download")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("BN0376GD")]
		public DateTime? DTPRDOWN_DTC;

		/// <summary>
		/// The step from null in the stored row to a value in this instance is what starts the
		/// contact, privacy and group work in OnBeforeUpdate. Later updates that keep a value do
		/// not repeat that work.
		/// </summary>
		[FieldBinding("DATAVRFC_DTC", null, true, false, "Data di Verifica")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("BN2376ID")]
		public DateTime? DATAVRFC_DTC;

		/// <summary>
		/// Builds the text from fields already in memory, so the transaction goes unused and the
		/// call always returns true. Surname and name are joined directly; for example, surname
		/// "AB" and name "CD" give "Rilevazione effettuata da: ABCD".
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			theSummaryText = "Rilevazione effettuata da: " + this.COGNOME_COG + this.NOME_NOM;
			// A null company adds nothing, so the summary then ends right after the name.
			if (this.AZIENDA_DNM != null) theSummaryText += " (" + this.AZIENDA_DNM + ")";

			theErrorMessage = null;
			return true;
		}

		/// <summary>
		/// Deletes the SPEC rows whose IDRILEV__UID points at this record before the base hook
		/// runs, inside the same transaction, so the children go first. If that delete fails, the
		/// base hook is skipped and false is returned with the SPEC error.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// cancellazione delle specifiche associate
				SPEC theSPEC = new SPEC();
				if (!theSPEC.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDRILEV__UID"), out theErrorMessage)) return false;

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception e)
			{
				// An exception from either delete becomes the error message, and false stops the
				// delete.
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Loads the stored copy of this record and its questionnaire, then applies two independent
		/// rules to the pending values: clearing IDELABOR_UID resets the download dates, and a
		/// first verification date runs the contact, privacy and group work. Returning true lets
		/// the update continue. Any failure, including one from the helpers, is returned as false
		/// with its message.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// A fresh instance with the same ID_RGD holds the values as they are stored,
				// before this update is written, which is what both rules compare against.
				RILE theOldRILE = new RILE();
				theOldRILE.ID_RGD = this.ID_RGD;
				if (!theOldRILE.Read(out theErrorMessage)) return false;

				QUES theQUES = new QUES();
				theQUES.ID_RGD = this.IDQUEST_UID;
				// The questionnaire is read on every update, even when neither rule applies, so an
				// IDQUEST_UID that cannot be read makes the whole update fail.
				if (!theQUES.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// caso di rilevazione "fredda"
				if ((theOldRILE.IDELABOR_UID != null) && (this.IDELABOR_UID == null))
				{
					// Example: the stored row has IDELABOR_UID set, the new value is null, and
					// both dates are set. Both dates then become null in this instance, and the
					// update carries the cleared values.
					if (this.DTPRDOWN_DTC != null) this.DTPRDOWN_DTC = null;
					if (this.DTULDOWN_DTC != null) this.DTULDOWN_DTC = null;
				}

				// caso di rilevazione in verifica
				if ((theOldRILE.DATAVRFC_DTC == null) && (this.DATAVRFC_DTC != null))
				{
					// associazione della rilevazione al corretto Contatto di riferimento
					if (!this.AssociaContattoReferenteCompilazione(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// lettura del Contatto della rilevazione
					CONT theCONT = new CONT();
					// AssociaContattoReferenteCompilazione has just had the chance to fill
					// IDCONT_UID, so this read uses the possibly new contact. With IDCONT_UID
					// still null, theCONT is not read and keeps ID_RGD null.
					theCONT.ID_RGD = this.IDCONT_UID;
					if ((this.IDCONT_UID != null) && !theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// lettura del Contatto referente dell'Account
					ACCN theACCN = null;
					// theACCN and theCONTUT stay null unless the record has an account and that
					// account has a user contact. The first branch below needs both.
					CONT theCONTUT = null;
					if (this.IDACCCMS_UID != null) // Se esiste un Account associato a questa rilevazione
					{
						theACCN = new ACCN();
						theACCN.ID_RGD = this.IDACCCMS_UID;
						if (!theACCN.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						if (theACCN.IDCONTUT_UID != null) // Se esiste un Contatto utente associato all'Account
						{
							theCONTUT = new CONT();
							theCONTUT.ID_RGD = theACCN.IDCONTUT_UID;
							if (!theCONTUT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}
					}

					// First branch: the account has a user contact, and this record's contact is
					// missing or differs from it (compared case-insensitively). Only a bare
					// privacy subscription is created there. Otherwise (no account, no user
					// contact, or the same contact) the full path dates the subscription, sets
					// channel WEB and creates consents. Both branches add the contact to the
					// questionnaire's IDGRUPRC_UID group when that group is set.
					if ((theACCN != null) && (theCONTUT != null) && ((theCONT.ID_RGD == null) || (theCONTUT.ID_RGD.ToLower() != theCONT.ID_RGD.ToLower())))
					{
						// la rilevazione non era associata all'utente Account
						if (theQUES.IDINFORC_UID != null)
						{
							if (!this.VerificaPrivacyReferenteCompilazioneSenzaInvio(theSqlTransaction, theQUES.IDINFORC_UID, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}

						if (theQUES.IDGRUPRC_UID != null)
						{
							if (!this.AssociaReferenteCompilazioneAiGruppi(theSqlTransaction, theQUES.IDGRUPRC_UID, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}
					}
					else
					{
						// la rilevazione era associata all'utente Account
						if (theQUES.IDINFORC_UID != null)
						{
							if (!this.VerificaPrivacyReferenteCompilazioneCompleta(theSqlTransaction, theQUES.IDINFORC_UID, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}

						if (theQUES.IDGRUPRC_UID != null)
						{
							if (!this.AssociaReferenteCompilazioneAiGruppi(theSqlTransaction, theQUES.IDGRUPRC_UID, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				// Also reached when DATAVRFC_DTC was already set or is still null. In that case
				// only the download-date rule above has applied.
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// When IDCONT_UID is empty and surname, name and email are all present, points IDCONT_UID
		/// at a matching CONT or at a newly created one; otherwise it returns true and changes
		/// nothing. Only IDCONT_UID of this instance changes. Called from OnBeforeUpdate, where the
		/// pending update carries the new value to the database.
		/// </summary>
		public bool AssociaContattoReferenteCompilazione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// If any one of the three values is null, matching is skipped and IDCONT_UID stays
				// null, which in turn makes the privacy and group helpers do nothing.
				if ((this.IDCONT_UID == null) && (this.COGNOME_COG != null) && (this.NOME_NOM != null) && (this.EMAIL_EML != null))
				{
					string theCONTID = null;

					DataTable theDataTable_CONT = null;
					GETCONTATTOPERSONABYDATI theGETCONTATTOPERSONABYDATI = new GETCONTATTOPERSONABYDATI();
					theGETCONTATTOPERSONABYDATI.INPUT_PERSONA_COGNOME.Value = this.COGNOME_COG;
					theGETCONTATTOPERSONABYDATI.INPUT_PERSONA_NOME.Value = this.NOME_NOM;
					theGETCONTATTOPERSONABYDATI.INPUT_PERSONA_EMAIL.Value = this.EMAIL_EML;
					// GETCONTATTOPERSONABYDATI receives the three values inside the transaction.
					// The ID_______RGD column of a single hit becomes the contact id.
					if (!SqlServerDriver.ReadCustomTable(theGETCONTATTOPERSONABYDATI, theSqlTransaction, out theDataTable_CONT, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					// More than one match is refused because no single contact can be chosen. The
					// method returns a user-facing message and leaves IDCONT_UID null.
					if (theDataTable_CONT.Rows.Count > 1)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati. Contattare il fornitore del Servizio.");
						return (false);
					}
					if (theDataTable_CONT.Rows.Count == 1) theCONTID = theDataTable_CONT.Rows[0]["ID_______RGD"].ToString();

					if (theCONTID != null)
					{
						// IDCONT_UID is assigned before the DATOBLIO_DTC check, so after that
						// refusal this instance still holds the matched id even though false is
						// returned.
						this.IDCONT_UID = theCONTID;

						CONT theCONT = new CONT();
						theCONT.ID_RGD = theCONTID;
						if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						// A matched contact with DATOBLIO_DTC set is refused with the same message
						// as the duplicate case.
						if (theCONT.DATOBLIO_DTC != null)
						{
							theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati. Contattare il fornitore del Servizio.");
							return false;
						}
					}
					else
					{
						// No match: a person contact (TIPO_TXC "P") is created in the same
						// transaction from the three values. Its ID_RGD, read after Create reports
						// success, becomes IDCONT_UID.
						CONT theCONT = new CONT();
						theCONT.ID_RGD = null;
						theCONT.TIPO_TXC = "P";
						theCONT.PERSCOGN_COG = this.COGNOME_COG;
						theCONT.PERSNOME_NOM = this.NOME_NOM;
						theCONT.EMAIL1_EML = this.EMAIL_EML;

						if (theCONT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);

						this.IDCONT_UID = theCONT.ID_RGD;
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Ensures this record's contact has a privacy subscription for the given INFO, complete
		/// with date, channel and consents. The INFO is read first, so an unreadable id fails even
		/// when IDCONT_UID is null; with a null contact nothing else happens. If no valid
		/// subscription is returned, a new SOTT with consents is created. Otherwise consents are
		/// created for each returned subscription of this same INFO.
		/// </summary>
		public bool VerificaPrivacyReferenteCompilazioneCompleta(SqlTransaction theSqlTransaction, string theIdInformativa, out ErrorMessage theErrorMessage)
		{
			try
			{
				// lettura coordinate dell'informativa
				INFO theINFO = new INFO();
				theINFO.ID_RGD = theIdInformativa;
				if (!theINFO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				if (this.IDCONT_UID != null)
				{
					// verifica presenza sottoscrizione privacy
					CONT theCONT = new CONT();
					theCONT.ID_RGD = this.IDCONT_UID;
					if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					DataTable theDataTable = new DataTable();
					List<SqlParameter> theSqlParameters = new List<SqlParameter>();
					// RIL_GETSOTTOSCRIZIONIVALIDE decides validity from the INFO id, its category,
					// its priority and the contact. This code only counts and scans the rows it
					// returns.
					theSqlParameters.Add(new SqlParameter("@ID_INFORMATIVA", theINFO.ID_RGD));
					theSqlParameters.Add(new SqlParameter("@ID_CATEGORIA_INFORMATIVA", theINFO.IDICAT_UID));
					theSqlParameters.Add(new SqlParameter("@PRIORITA_INFORMATIVA", theINFO.PRIORITA_ING));
					theSqlParameters.Add(new SqlParameter("@ID_CONTATTO", theCONT.ID_RGD));

					if (!SqlServerDriver.ReadCustomTable("RIL_GETSOTTOSCRIZIONIVALIDE", theSqlParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					if (theDataTable.Rows.Count == 0)
					{
						// GESTIONE DELLA PRIVACY

						// ricavo dati della privacy sul server
						DateTime? theServerDate = null;
						// Server time, read inside the transaction, dates the new subscription. A
						// failure here returns false directly instead of throwing, which has the
						// same effect for the caller.
						if (!SqlServerDriver.GetServerDate(out theServerDate, theSqlTransaction, out theErrorMessage)) return false;

						// creazione della nuova privacy
						SOTT theSOTT = new SOTT();
						theSOTT.ID_RGD = null;
						theSOTT.DATASOTT_DTC = theServerDate;
						theSOTT.MEZZO_TXG = "WEB";
						theSOTT.DATITRAN_TXG = null;
						theSOTT.IDCONTAT_UID = theCONT.ID_RGD;
						theSOTT.IDINFO_UID = theINFO.ID_RGD;
						theSOTT.IDFPTR_UID = null;

						// Create must succeed before CreaConsensi is called on the same instance,
						// with null as its second argument and the same transaction.
						if (theSOTT.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);

						// creazione dei consensi
						if (!theSOTT.CreaConsensi(theSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					}
					else
					{
						// controllo completamento associazione privacy
						foreach (DataRow theDataRow in theDataTable.Rows)
						{
							// Rows whose IDINFO___UID differs from this INFO, compared
							// case-insensitively, get no consents here.
							if (theDataRow["IDINFO___UID"].ToString().ToLower() == theINFO.ID_RGD.ToLower())
							{
								SOTT theSOTT_INTERNO = new SOTT();
								// Each matching row is reloaded as a full SOTT before CreaConsensi
								// runs, so every matching subscription is completed, not only the
								// first.
								theSOTT_INTERNO.ID_RGD = theDataRow["ID_______RGD"].ToString();

								if (!theSOTT_INTERNO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

								if (!theSOTT_INTERNO.CreaConsensi(theSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Uses the same lookup as the full variant. When no valid subscription exists, it creates
		/// a SOTT with only contact and INFO set: no date, no channel and no consents. When one
		/// already exists, nothing changes, whereas the full variant would still complete its
		/// consents.
		/// </summary>
		public bool VerificaPrivacyReferenteCompilazioneSenzaInvio(SqlTransaction theSqlTransaction, string theIdInformativa, out ErrorMessage theErrorMessage)
		{
			try
			{
				// lettura coordinate dell'informativa
				INFO theINFO = new INFO();
				theINFO.ID_RGD = theIdInformativa;
				if (!theINFO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				if (this.IDCONT_UID != null)
				{
					// verifica presenza sottoscrizione privacy
					CONT theCONT = new CONT();
					theCONT.ID_RGD = this.IDCONT_UID;
					if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					DataTable theDataTable = new DataTable();
					List<SqlParameter> theSqlParameters = new List<SqlParameter>();
					theSqlParameters.Add(new SqlParameter("@ID_INFORMATIVA", theINFO.ID_RGD));
					theSqlParameters.Add(new SqlParameter("@ID_CATEGORIA_INFORMATIVA", theINFO.IDICAT_UID));
					theSqlParameters.Add(new SqlParameter("@PRIORITA_INFORMATIVA", theINFO.PRIORITA_ING));
					theSqlParameters.Add(new SqlParameter("@ID_CONTATTO", theCONT.ID_RGD));

					if (!SqlServerDriver.ReadCustomTable("RIL_GETSOTTOSCRIZIONIVALIDE", theSqlParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					if (theDataTable.Rows.Count == 0)
					{
						// GESTIONE DELLA PRIVACY
						// creazione della nuova privacy
						SOTT theSOTT = new SOTT();
						theSOTT.ID_RGD = null;
						// DATASOTT_DTC and MEZZO_TXG stay null here; the full variant fills them
						// with server time and WEB.
						theSOTT.DATASOTT_DTC = null;
						theSOTT.MEZZO_TXG = null;
						theSOTT.DATITRAN_TXG = null;
						theSOTT.IDCONTAT_UID = theCONT.ID_RGD;
						theSOTT.IDINFO_UID = theINFO.ID_RGD;
						theSOTT.IDFPTR_UID = null;

						if (theSOTT.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Adds this record's contact to the GRUP theIdGruppo by creating a CNGR row, unless
		/// VERIFICACONTATTOINGRUPPO already returns a row for that pair, so repeated calls link the
		/// contact once. The group is read first, so an unreadable group id fails even when
		/// IDCONT_UID is null.
		/// </summary>
		public bool AssociaReferenteCompilazioneAiGruppi(SqlTransaction theSqlTransaction, string theIdGruppo, out ErrorMessage theErrorMessage)
		{
			try
			{
				GRUP theGRUP = new GRUP();
				theGRUP.ID_RGD = theIdGruppo;
				if (!theGRUP.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				if (this.IDCONT_UID != null)
				{
					CONT theCONT = new CONT();
					theCONT.ID_RGD = this.IDCONT_UID;
					if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					DataTable theDataTable = new DataTable();
					VERIFICACONTATTOINGRUPPO theVERIFICACONTATTOINGRUPPO = new VERIFICACONTATTOINGRUPPO();
					theVERIFICACONTATTOINGRUPPO.INPUT_ID_CONTATTO.Value = theCONT.ID_RGD;
					theVERIFICACONTATTOINGRUPPO.INPUT_ID_GRUPPO.Value = theIdGruppo;

					if (!SqlServerDriver.ReadCustomTable(theVERIFICACONTATTOINGRUPPO, theSqlTransaction, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Zero rows means no membership yet; any higher count is taken as already
					// linked and creates nothing.
					if (theDataTable.Rows.Count == 0)
					{
						CNGR theCNGR = new CNGR();
						theCNGR.ID_RGD = null;
						theCNGR.CONTID_UID = theCONT.ID_RGD;
						theCNGR.GRUPID_UID = theIdGruppo;

						if (theCNGR.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Returns every SPEC row whose IDRILEV__UID points at this record, each loaded into its
		/// own SPEC, without a transaction. An empty table gives an empty list, not null; on
		/// failure the list is null.
		/// </summary>
		public bool GetListaValori(out List<SPEC> theSPECList, out ErrorMessage theErrorMessage)
		{
			try
			{
				SPEC theSPEC = new SPEC();
				DataTable theDataTable = new DataTable();
				if (!theSPEC.Read(new BoundEntity.ParentReference(this, "IDRILEV__UID"), theDataTable, out theErrorMessage))
				{
					theSPECList = null;
					return false;
				}

				theSPECList = new List<SPEC>();
				foreach (DataRow theDataRow in theDataTable.Rows)
				{
					// A new SPEC per row is needed; reusing one instance would leave the list
					// holding the same object several times.
					theSPEC = new SPEC();
					theSPEC.LoadFromDataRow(theDataRow);
					theSPECList.Add(theSPEC);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSPECList = null;
				return false;
			}
		}

		/// <summary>
		/// Like GetListaValori, but limited to the rows RIL_LISTVALORISEZIONE returns for this
		/// record and the given section id. Those rows are loaded through SPEC.LoadFromDataRow, so
		/// they must carry the columns it reads.
		/// </summary>
		public bool GetListaValoriSezione(string theIdSezione, out List<SPEC> theSPECList, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTable = new DataTable();
				List<SqlParameter> theSqlParameters = new List<SqlParameter>();
				theSqlParameters.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));
				theSqlParameters.Add(new SqlParameter("@ID_SEZIONE", theIdSezione));

				if (!SqlServerDriver.ReadCustomTable("RIL_LISTVALORISEZIONE", theSqlParameters, out theDataTable, out theErrorMessage))
				{
					theSPECList = null;
					return false;
				}

				theSPECList = new List<SPEC>();
				foreach (DataRow theDataRow in theDataTable.Rows)
				{
					SPEC theSPEC = new SPEC();
					theSPEC.LoadFromDataRow(theDataRow);
					theSPECList.Add(theSPEC);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSPECList = null;
				return false;
			}
		}

		/// <summary>
		/// Builds a PDF of this record and links it through IDREPORT_UID. In order: read the
		/// questionnaire, fetch the header rows and the answer rows, flatten the HTML in
		/// GRUPPO_TESTO to plain text, render the RIL_REPORT template with the ENTE parameter as
		/// PDF, store the bytes as FILE REPORT.PDF, get an FPTR for it, and save this record. Each
		/// step stops the method on failure.
		/// </summary>
		public bool GeneraReport(out ErrorMessage theErrorMessage)
		{
			try
			{
				QUES theQUES = new QUES();
				theQUES.ID_RGD = IDQUEST_UID;
				if (!theQUES.Read(out theErrorMessage)) return false;

				DataTable theDataTable_RILEVAZIONE = new DataTable();
				List<SqlParameter> theSqlParameters_RILEVAZIONE = new List<SqlParameter>();
				theSqlParameters_RILEVAZIONE.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));
				if (!SqlServerDriver.ReadCustomTable("RIL_REPORTRILEVAZIONE", theSqlParameters_RILEVAZIONE, out theDataTable_RILEVAZIONE, out theErrorMessage)) return false;

				DataTable theDataTable_RILEVAZIONE_SPECIFICHE = new DataTable();
				List<SqlParameter> theSqlParameters_RILEVAZIONE_SPECIFICHE = new List<SqlParameter>();
				theSqlParameters_RILEVAZIONE_SPECIFICHE.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));
				theSqlParameters_RILEVAZIONE_SPECIFICHE.Add(new SqlParameter("@ID_QUESTIONARIO", theQUES.ID_RGD));
				if (!SqlServerDriver.ReadCustomTable("RIL_REPORTRILEVAZIONE_SPECIFICHE", theSqlParameters_RILEVAZIONE_SPECIFICHE, out theDataTable_RILEVAZIONE_SPECIFICHE, out theErrorMessage)) return false;

                foreach (DataRow theRowSpec in theDataTable_RILEVAZIONE_SPECIFICHE.Rows)
                {
					if (theRowSpec["GRUPPO_TESTO"] != DBNull.Value)
					{
						// Existing line breaks are removed first, so that only closing paragraph
						// and break tags produce new lines; every remaining tag is then stripped.
						// Example, with NL for Environment.NewLine: "<p>One</p>NL<p>Two</p>"
						// becomes "<p>One</p><p>Two</p>", then "<p>OneNL<p>TwoNL", then
						// "OneNLTwoNL".
						string theGRUPPO_TESTO = theRowSpec["GRUPPO_TESTO"].ToString();

						theGRUPPO_TESTO = theGRUPPO_TESTO.Replace(Environment.NewLine, "");
						theGRUPPO_TESTO = theGRUPPO_TESTO.Replace("</p>", Environment.NewLine);
						theGRUPPO_TESTO = theGRUPPO_TESTO.Replace("</P>", Environment.NewLine);
						theGRUPPO_TESTO = theGRUPPO_TESTO.Replace("</br>", Environment.NewLine);
						theGRUPPO_TESTO = theGRUPPO_TESTO.Replace("</BR>", Environment.NewLine);
						theGRUPPO_TESTO = theGRUPPO_TESTO.Replace("</BR>", Environment.NewLine);
						// The lazy pattern removes each tag on its own, from a "<" to the nearest
						// ">", so text between tags survives.
						theGRUPPO_TESTO = System.Text.RegularExpressions.Regex.Replace(theGRUPPO_TESTO, "<.*?>", String.Empty);
						// Entities are decoded only after the tags are stripped. Decoded "<" and
						// ">" characters therefore stay in the text. For example, "<p>A &lt;
						// B</p>" becomes "A < B" followed by a line break.
						theGRUPPO_TESTO = System.Web.HttpUtility.HtmlDecode(theGRUPPO_TESTO);

						// The cleaned text is written back into the DataTable row, which is the
						// data source handed to the report below.
						theRowSpec["GRUPPO_TESTO"] = theGRUPPO_TESTO;
					}
				}

				string theDENTE;
				// The DMS_ENTE value from PARM feeds the ENTE report parameter; a null value is
				// sent as an empty string.
				if (!PARM.StaticGetValore("DMS_ENTE", out theDENTE, out theErrorMessage)) return false;

				List<ReportParameter> theListOfReportParameters = new List<ReportParameter>();
				theListOfReportParameters.Add(new ReportParameter("ENTE", theDENTE == null ? "" : theDENTE));

				// The data source names must match the dataset names in the RIL_REPORT template,
				// or the report viewer cannot bind the two tables.
				List<ReportDataSource> theListOfReportDataSources = new List<ReportDataSource>();
				theListOfReportDataSources.Add(new ReportDataSource("MDL_RIL_REPORT_DataTable_RILEVAZIONE", theDataTable_RILEVAZIONE));
				theListOfReportDataSources.Add(new ReportDataSource("MDL_RIL_REPORT_DataTable_RILEVAZIONE_SPECIFICHE", theDataTable_RILEVAZIONE_SPECIFICHE));

				Stream theReportingStream = null;
				if (!ReportsManager.GetReportStream("RIL_REPORT", out theReportingStream, out theErrorMessage)) return false;

				ReportViewer theReportViewer = null;
				if (!ReportsManager.PrepareReportViewer(theReportingStream, theListOfReportParameters, theListOfReportDataSources, ref theReportViewer, out theErrorMessage))
					return false;

				byte[] theDocumentBytes = null;
				if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, theReportViewer, out theDocumentBytes, out theErrorMessage))
					return false;

				FILE theFILE = new FILE();
				// le date sono in locale
				if (!theFILE.Create(theDocumentBytes, "REPORT.PDF", DateTime.Now, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				FPTR theFPTR = null;
				// FPTR.Prepare receives this record, the field name IDREPORT_UID and the new FILE
				// id, and returns the FPTR whose id is then stored and saved. An earlier report
				// pointer in IDREPORT_UID is overwritten.
				if (!FPTR.Prepare(null, this, "IDREPORT_UID", theFILE.ID_RGD, out theFPTR, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				IDREPORT_UID = theFPTR.ID_RGD;
				if (this.Update(out theErrorMessage) != UpdateResult.Success) return false;

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Looks up a RILE id for a questionnaire and account through RIL_FINDRILEVAZIONE, without
		/// reading or changing this instance's fields. The lookup succeeding and an id being found
		/// are separate outcomes, so callers must check both the return value and the id.
		/// </summary>
		public bool FindByAccount(string theQuestionarioId, string theAccountId, out string theRilevazioneId, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				DataTable theDataTable = new DataTable();
				List<SqlParameter> theSqlParameters = new List<SqlParameter>();
				theSqlParameters.Add(new SqlParameter("@IDQUESTIONARIO", theQuestionarioId));
				theSqlParameters.Add(new SqlParameter("@IDACCOUNT", theAccountId));

				if (!SqlServerDriver.ReadCustomTable("RIL_FINDRILEVAZIONE", theSqlParameters, out theDataTable, out theErrorMessage))
				{
					theRilevazioneId = null;
					return false;
				}

				// Exactly one row gives its first column as the id. Zero rows and several rows
				// both give null while the method still returns true.
				if (theDataTable.Rows.Count == 1)
				{
					theRilevazioneId = theDataTable.Rows[0][0].ToString();
				}
				else
				{
					theRilevazioneId = null;
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theRilevazioneId = null;
				return false;
			}
		}

		public bool GetMappaSQL(out List<SEZN> theListaSezioniQuestionario, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// The list exists before any read; a failure then replaces it with null in the
				// catch, so a partial list is never returned.
				theListaSezioniQuestionario = new List<SEZN>();

				QUES theQUES = new QUES();
				theQUES.ID_RGD = this.IDQUEST_UID;
				if (!theQUES.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				DataTable theDataTable = new DataTable();
				List<SqlParameter> theSqlParameters = new List<SqlParameter>();
				theSqlParameters.Add(new SqlParameter("@ID_QUESTIONARIO", theQUES.ID_RGD));
				theSqlParameters.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));

				// With no MAPPASQL_TXX, the built-in RIL_GETSEZIONIQUESTIONARIOBYPOSIZIONE is
				// used. Otherwise the text stored on the questionnaire runs in its place with the
				// same parameters.
				if (theQUES.MAPPASQL_TXX == null)
				{
					if (!SqlServerDriver.ReadCustomTable("RIL_GETSEZIONIQUESTIONARIOBYPOSIZIONE", theSqlParameters, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}
				else
				{
					if (!SqlServerDriver.ReadCustomTable(theQUES.MAPPASQL_TXX, theSqlParameters, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow theDataRow in theDataTable.Rows)
				{
					SEZN theSEZN = new SEZN();
					theSEZN.LoadFromDataRow(theDataRow);

					theListaSezioniQuestionario.Add(theSEZN);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaSezioniQuestionario = null;
				return false;
			}
		}

		/// <summary>
		/// Records a download using server time and saves the record at once. Example: a first call
		/// at T1 sets both dates to T1; a later call at T2 keeps DTPRDOWN_DTC at T1 and moves
		/// DTULDOWN_DTC to T2. The result is that of Update, so a failed save gives false with its
		/// message.
		/// </summary>
		public bool AggiornaDateDownload(out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// ricavo della data corrente dal server
				DateTime? theServerDate = null;
				if (!SqlServerDriver.GetServerDate(out theServerDate, out theErrorMessage)) return false;

				if ((this.DTPRDOWN_DTC == null))
				{
					this.DTPRDOWN_DTC = theServerDate;
					this.DTULDOWN_DTC = theServerDate;
				}
				else
				{
					this.DTULDOWN_DTC = theServerDate;
				}

				return (this.Update(out theErrorMessage) == UpdateResult.Success);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Rebuilds this record's RREP for the REPO theIdReport. RIL_GETREPORTRILEVAZIONE finds the
		/// existing RREP. With none, one is created; with exactly one, its RRCO and RRIN rows and
		/// its HTML are cleared; with more than one, the method fails. Then PreparaDati, the
		/// condition step, the indicator step and the HTML step run in that order, since each later
		/// step reads what the earlier ones produced. Last, the compile date, the collected SQL
		/// errors and the HTML are saved on the RREP.
		/// </summary>
		public bool CompilaReport(string theIdReport, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Every later step keys on the report id, so a null id is refused before any read.
				if (theIdReport == null) throw new ErrorMessageException(new ErrorMessage("Attenzione! Non è stato indicato il Report da associare alla Rilevazione."));

				DataTable theREPORTRILEVAZIONE = new DataTable();
				List<SqlParameter> theSqlParameters_REPORTRILEVAZIONE = new List<SqlParameter>();
				theSqlParameters_REPORTRILEVAZIONE.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));
				theSqlParameters_REPORTRILEVAZIONE.Add(new SqlParameter("@ID_REPORT", theIdReport));
				if (!SqlServerDriver.ReadCustomTable("RIL_GETREPORTRILEVAZIONE", theSqlParameters_REPORTRILEVAZIONE, out theREPORTRILEVAZIONE, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				string theIdReportRilevazione = null;
				if (theREPORTRILEVAZIONE.Rows.Count == 0)
				{
					// New RREP with no HTML, linked to the report and to this record. Its
					// generated id is kept for the compile below.
					RREP theRREP = new RREP();
					theRREP.ID_RGD = null;
					theRREP.TXTHTML_TXX = null;
					theRREP.IDREPO_UID = theIdReport;
					theRREP.IDRILE_UID = this.ID_RGD;
					if (theRREP.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
					theIdReportRilevazione = theRREP.ID_RGD;

				}
				else if (theREPORTRILEVAZIONE.Rows.Count == 1)
				{
					// Existing RREP: its id is the first column of the single returned row.
					theIdReportRilevazione = theREPORTRILEVAZIONE.Rows[0][0].ToString();

					// pulizia report rilevazione
					RREP theRREP = new RREP();
					theRREP.ID_RGD = theIdReportRilevazione;
					if (!theRREP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					RRCO theRRCO = new RRCO();
					// Old RRCO and RRIN rows must go before compiling. Otherwise, conditions and
					// indicators from an earlier run would still be read back as verified or
					// present by the HTML step.
					if (!theRRCO.DeleteBulk(new BoundEntity.ParentReference(theRREP, "IDRREP___UID"), out theErrorMessage)) return false;

					RRIN theRRIN = new RRIN();
					if (!theRRIN.DeleteBulk(new BoundEntity.ParentReference(theRREP, "IDRREP___UID"), out theErrorMessage)) return false;

					theRREP.TXTHTML_TXX = null;
					// The cleared HTML is saved now, so if a later step fails, the RREP holds no
					// text from an earlier compile.
					if (theRREP.Update(out theErrorMessage) != UpdateResult.Success) return false;
				}
				else
				{
					throw new ErrorMessageException(new ErrorMessage("Attenzione! Non può esistere più di uno stesso Report per la Rilevazione."));
				}

				if (theIdReportRilevazione != null)
				{
					RREP theRREP = new RREP();
					// The RREP is read again by id, so the compile works from stored values
					// whether it was just created or reset.
					theRREP.ID_RGD = theIdReportRilevazione;
					if (!theRREP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					REPO theREPO = new REPO();
					// The questionnaire used for parameters is the report's own (REPO.IDQUES_UID),
					// which may differ from this record's IDQUEST_UID. DIRETTA and DIRETTO items
					// later compare against IDQUEST_UID to choose their answer table.
					theREPO.ID_RGD = theRREP.IDREPO_UID;
					if (!theREPO.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					QUES theQUES = new QUES();
					theQUES.ID_RGD = theREPO.IDQUES_UID;
					if (!theQUES.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					Hashtable theParametersHashtable_INFO = null;
					Hashtable theParametersHashtable_VALORE = null;
					Hashtable theListaParameters_RQRF_INFO = null;
					Hashtable theListaParameters_RQRF_VALORE = null;
					// PreparaDati fills these five tables. Two hold state and value SqlParameters
					// for this record's answers, keyed by SPEC code. Two hold, per referenced
					// questionnaire, the same kind of tables keyed by upper-case RQRF code. The
					// fifth holds each referenced response's SPEC DataTable, keyed by the
					// lower-case questionnaire id.
					Hashtable theListaDataTable_SPEC_Rif = null;

					// prepara i dati
					if (!this.PreparaDati(theRREP, theREPO, theQUES,
						out theParametersHashtable_INFO, out theParametersHashtable_VALORE, out theListaParameters_RQRF_INFO, out theListaParameters_RQRF_VALORE, out theListaDataTable_SPEC_Rif, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// lettura dati delle Specifiche di rilevazione
					SPEC theSPEC = new SPEC();
					// This record's SPEC rows are read again here and passed to both compile steps
					// for the DIRETTA and DIRETTO lookups.
					DataTable theDataTable_SPEC = new DataTable();
					if (!theSPEC.Read(new BoundEntity.ParentReference(this, "IDRILEV__UID"), theDataTable_SPEC, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// lettura dati delle Specifiche Descrittive del Report associate al Questionario corrente
					DataTable theDataTable_SPDS = new DataTable();
					// RIL_GETSPECIFICHEDESCRITTIVEDIRETTE, called with the report id, returns the
					// SPDS rows that DIRETTA and DIRETTO items point at. Each row's IDQUESTIONARIO
					// column tells whose answers apply.
					List<SqlParameter> theSqlParameters_SPDS = new List<SqlParameter>();
					theSqlParameters_SPDS.Add(new SqlParameter("@IDREPORT", theREPO.ID_RGD));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETSPECIFICHEDESCRITTIVEDIRETTE", theSqlParameters_SPDS, out theDataTable_SPDS, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// compilazione condizioni verificate
					string theTestoErroriCondizioni = null;
					// Conditions must be compiled before the HTML, which decides visibility from
					// the RRCO rows this step writes. SQL errors in FORMULA conditions come back
					// as text instead of stopping the run.
					if (!CompilaCondizioniVerificateReport(theRREP, theREPO, theDataTable_SPEC, theDataTable_SPDS, theListaDataTable_SPEC_Rif,
						theParametersHashtable_INFO, theParametersHashtable_VALORE, theListaParameters_RQRF_INFO, theListaParameters_RQRF_VALORE,
						out theTestoErroriCondizioni, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// compilazione valori indicatori
					string theTestoErroriIndicatori = null;
					// Indicator values become RRIN rows that INDICATORE segments read back. As
					// with conditions, FORMULA failures are collected as text.
					if (!CompilaValoriIndicatoriReport(theRREP, theREPO, theDataTable_SPEC, theDataTable_SPDS, theListaDataTable_SPEC_Rif,
						theParametersHashtable_INFO, theParametersHashtable_VALORE, theListaParameters_RQRF_INFO, theListaParameters_RQRF_VALORE,
						out theTestoErroriIndicatori, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// compila il testo HTML da una serie di report sezione
					string theTestoHTML = null;
					// Reads RRCO and RRIN rows by RREP id, so it sees the rows created just above.
					if (!CompilaTestoHTMLReport(theIdReportRilevazione, out theTestoHTML, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// ricavo della data corrente dal server
					DateTime? theServerDate = null;
					if (!SqlServerDriver.GetServerDate(out theServerDate, out theErrorMessage)) return false;

					// The two error texts are joined in order, conditions first. With no errors,
					// the empty result is stored as null in TXTERROR_TXX.
					string theFullError = "";
					if (theTestoErroriCondizioni != null) theFullError += theTestoErroriCondizioni;
					if (theTestoErroriIndicatori != null) theFullError += theTestoErroriIndicatori;

					theRREP.DATACOMP_DTC = theServerDate;
					theRREP.TXTERROR_TXX = theFullError == "" ? null : theFullError;
					theRREP.TXTHTML_TXX = theTestoHTML;
					if (theRREP.Update(out theErrorMessage) != UpdateResult.Success) return false;
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		private bool PreparaDati(RREP theRREP, REPO theREPO, QUES theQUES, out Hashtable theSqlParameters_Info, out Hashtable theSqlParameters_Valore,
			out Hashtable theListaSqlParameters_RQRF_Info, out Hashtable theListaSqlParameters_RQRF_Valore, out Hashtable theListaDataTable_SPEC_Rif,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				// ricavo ed elenco delle specifiche dinamiche
				RCON theRCON = new RCON();
				DataTable theDataTable_RCON = new DataTable();
				if (!theRCON.Read(new BoundEntity.ParentReference(theREPO, "IDREPO___UID"), theDataTable_RCON, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// lettura dati delle Specifiche di rilevazione
				SPEC theSPEC = new SPEC();
				DataTable theDataTable_SPEC = new DataTable();
				if (!theSPEC.Read(new BoundEntity.ParentReference(this, "IDRILEV__UID"), theDataTable_SPEC, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// lettura dati delle specifiche di rilevazione contenute nel questionario del report
				DataTable theDataTable_SPDS = new DataTable();
				List<SqlParameter> theSqlParameters_SPDS = new List<SqlParameter>();
				theSqlParameters_SPDS.Add(new SqlParameter("@ID_QUESTIONARIO", theQUES.ID_RGD));
				// Lists the SPDS rows of the report's questionnaire. Each row yields a parameter
				// pair whether it was answered or not.
				if (!SqlServerDriver.ReadCustomTable("RIL_GETSPECIFICHEDESCRITTIVEQUESTIONARIO", theSqlParameters_SPDS, out theDataTable_SPDS, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// ricavo ed elenco dei questionari rif
				RQRF theRQRF = new RQRF();
				DataTable theDataTable_RQRF = new DataTable();
				if (!theRQRF.Read(new BoundEntity.ParentReference(theREPO, "IDREPO___UID"), theDataTable_RQRF, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// compilazione tabelle parametri
				// variabili per le condizioni verificate
				theSqlParameters_Info = new Hashtable();
				theSqlParameters_Valore = new Hashtable();

				foreach (DataRow theDataRow_SPDS in theDataTable_SPDS.Rows)
				{
					DataRow[] theDataRows = null;

					// codice della specifica
					string theID_SPDS = theDataRow_SPDS["ID_______RGD"].ToString();
					string theSPEC_CODICE = theDataRow_SPDS["CODICE___TXC"].ToString();

					// tipo della specifica
					long theSPEC_TIPO = (long)theDataRow_SPDS["TIPO_____ING"];

					// ricavo i dati della Specifica corrispondente alla Specifica Descrittiva corrente (solo eventuali valori da Specifiche del corrente Questionario)
					theDataRows = theDataTable_SPEC.Select("IDSPDS___UID = '" + theID_SPDS + "'");
					// More than one SPEC for the same SPDS in this record aborts the whole
					// preparation, with the questionnaire and SPEC code in the message.
					if ((theDataRows != null) && theDataRows.Length > 1)
						throw new Exception("Il questionario ' " + theQUES.CODICE_TXG + " ' contiene più di una specifica con codice '" + theSPEC_CODICE + "'");

					// Dots in the code become underscores in the parameter names, while the table
					// key keeps the code unchanged. Example: code "A.1" gives key "A.1" and
					// parameters @SPEC_A_1_INFO and @SPEC_A_1.
					string theParameterName_Info = "@SPEC_" + theSPEC_CODICE.Replace(".", "_") + "_INFO";
					string theParameterName_Valore = "@SPEC_" + theSPEC_CODICE.Replace(".", "_");

					// Unanswered SPDS: the state is the literal text NULL and the value is a
					// database null. The ContainsKey guards keep the first entry when two SPDS
					// share a code, so Add never sees a duplicate key.
					if ((theDataRows != null) && (theDataRows.Length == 0))
					{
						// caso non trovata la specifica dinamica -> imposto l' SqlParameter a NULL
						// variabile di stato
						if (!theSqlParameters_Info.ContainsKey(theSPEC_CODICE)) theSqlParameters_Info.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Info, "NULL"));
						// variabile SqlServer
						if (!theSqlParameters_Valore.ContainsKey(theSPEC_CODICE)) theSqlParameters_Valore.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Valore, DBNull.Value));
					}
					else if ((theDataRows != null) && (theDataRows.Length == 1))
					{
						// valore niente di dichiarato
						bool theNotApplicable_BOOL = (bool)theDataRows[0]["NOTAPPLI_SNG"];
						// NOTAPPLI_SNG is checked before NOTAVAIL_SNG, so an answer with both
						// flags set gets N/A. VALORE applies only when neither flag is set.
						bool theNotAvailable_BOOL = (bool)theDataRows[0]["NOTAVAIL_SNG"];

						// variabile di stato
						if (theNotApplicable_BOOL)
						{
							if (!theSqlParameters_Info.ContainsKey(theSPEC_CODICE)) theSqlParameters_Info.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Info, "N/A"));
						}
						else if (theNotAvailable_BOOL)
						{
							if (!theSqlParameters_Info.ContainsKey(theSPEC_CODICE)) theSqlParameters_Info.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Info, "N/D"));
						}
						else
						{
							if (!theSqlParameters_Info.ContainsKey(theSPEC_CODICE)) theSqlParameters_Info.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Info, "VALORE"));
						}

						// The SPDS type picks the SPEC column and CLR type: 1 is VALTESTO_TXX as
						// string, 2 is VALINTER_ING as long, 3 is VALIMPOR_IMP as decimal, 4 is
						// VALPERC__NMC as decimal, and 5 is VALSINO__SNG as bool. Any other type
						// gets a state parameter but no value parameter. The casts for types 2 to
						// 5 need a non-null cell; otherwise they throw and the preparation fails.
						switch (theSPEC_TIPO)
						{
							case 1:
								// variabile SqlServer
								if (!theSqlParameters_Valore.ContainsKey(theSPEC_CODICE)) theSqlParameters_Valore.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Valore, theDataRows[0]["VALTESTO_TXX"].ToString()));
								break;
							case 2:
								// variabile SqlServer
								if (!theSqlParameters_Valore.ContainsKey(theSPEC_CODICE)) theSqlParameters_Valore.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Valore, (long)theDataRows[0]["VALINTER_ING"]));
								break;
							case 3:
								// variabile SqlServer
								if (!theSqlParameters_Valore.ContainsKey(theSPEC_CODICE)) theSqlParameters_Valore.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Valore, (decimal)theDataRows[0]["VALIMPOR_IMP"]));
								break;
							case 4:
								// variabile SqlServer
								if (!theSqlParameters_Valore.ContainsKey(theSPEC_CODICE)) theSqlParameters_Valore.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Valore, (decimal)theDataRows[0]["VALPERC__NMC"]));
								break;
							case 5:
								// variabile SqlServer
								if (!theSqlParameters_Valore.ContainsKey(theSPEC_CODICE)) theSqlParameters_Valore.Add(theSPEC_CODICE, new SqlParameter(theParameterName_Valore, (bool)theDataRows[0]["VALSINO__SNG"]));
								break;
						}
					}
				}

				// per ottenere i valori dei questionari rif
				theListaSqlParameters_RQRF_Info = new Hashtable();
				// Both tables are keyed by upper-case RQRF code. Each entry is a Hashtable of
				// parameters keyed by that code, an underscore and the SPEC code.
				theListaSqlParameters_RQRF_Valore = new Hashtable();

				// per ottenere le specifiche dei questionari rif
				Hashtable theListaRILEVAZIONI = new Hashtable();

				// per ottenere i valori delle specifiche dei questionari rif
				theListaDataTable_SPEC_Rif = new Hashtable();

				// One pass per RQRF of the report. When this record has no account, the pass only
				// reads the referenced QUES, so FORMULA names that point at referenced
				// questionnaires then find no table.
				foreach (DataRow theDataRow_RQRF in theDataTable_RQRF.Rows)
				{
					theRQRF = new RQRF();
					theRQRF.LoadFromDataRow(theDataRow_RQRF);

					QUES theQUES_RIF = new QUES();
					theQUES_RIF.ID_RGD = theRQRF.IDQUES_UID;
					if (!theQUES_RIF.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// ricavo ed elenco delle rilevazioni rif
					if (this.IDACCCMS_UID != null)
					{
						ACCN theACCN = new ACCN();
						theACCN.ID_RGD = this.IDACCCMS_UID;
						if (!theACCN.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						CONT theCONT = new CONT();
						// The responses searched are those of the account's IDCONTAT_UID contact,
						// not this record's IDCONT_UID. OnBeforeUpdate uses the account's
						// IDCONTUT_UID instead.
						theCONT.ID_RGD = theACCN.IDCONTAT_UID;
						if (!theCONT.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						DataTable theDataTable_RILEVAZIONI = new DataTable();
						List<SqlParameter> theSqlParameters_RILEVAZIONI = new List<SqlParameter>();
						theSqlParameters_RILEVAZIONI.Add(new SqlParameter("@ID_QUESTIONARIO", theQUES_RIF.ID_RGD));
						theSqlParameters_RILEVAZIONI.Add(new SqlParameter("@ID_CONTATTO", theCONT.ID_RGD));
						if (!SqlServerDriver.ReadCustomTable("RIL_GETRILEVAZIONIQUESTIONARIOBYCONTATTO", theSqlParameters_RILEVAZIONI, out theDataTable_RILEVAZIONI, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						// Only the first returned response is used when the contact has several
						// for that questionnaire, taken in the order the procedure returns them.
						if (theDataTable_RILEVAZIONI.Rows.Count > 0)
						{
							RILE theRILE = new RILE();
							theRILE.LoadFromDataRow(theDataTable_RILEVAZIONI.Rows[0]);

							if (!theListaRILEVAZIONI.ContainsKey(theQUES_RIF.ID_RGD.ToLower())) theListaRILEVAZIONI.Add(theQUES_RIF.ID_RGD.ToLower(), theRILE);

							// lettura dati delle specifiche di rilevazione rif
							SPEC theSPEC_Interna = new SPEC();
							DataTable theDataTable_SPEC_Rif = new DataTable();
							if (!theSPEC_Interna.Read(new BoundEntity.ParentReference(theRILE, "IDRILEV__UID"), theDataTable_SPEC_Rif, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							// The key is the lower-case questionnaire id, matching the
							// lower-casing of IDQUESTIONARIO in the compile steps. A second RQRF
							// for the same questionnaire makes Add throw, which fails the
							// preparation.
							theListaDataTable_SPEC_Rif.Add(theQUES_RIF.ID_RGD.ToLower(), theDataTable_SPEC_Rif);

							// lettura dati delle specifiche di rilevazione rif contenute nel questionario del Report corrente
							DataTable theDataTable_SPDS_Rif = new DataTable();
							List<SqlParameter> theSqlParameters_SPDS_Rif = new List<SqlParameter>();
							theSqlParameters_SPDS_Rif.Add(new SqlParameter("@ID_QUESTIONARIO", theQUES_RIF.ID_RGD));
							if (!SqlServerDriver.ReadCustomTable("RIL_GETSPECIFICHEDESCRITTIVEQUESTIONARIO", theSqlParameters_SPDS_Rif, out theDataTable_SPDS_Rif, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							// compilazione tabelle parametri
							Hashtable theParametersHashtable_INFO_Rif = new Hashtable();
							Hashtable theParametersHashtable_VALORE_Rif = new Hashtable();

							foreach (DataRow theDataRow_SPDS in theDataTable_SPDS_Rif.Rows)
							{
								DataRow[] theDataRows = null;

								// codice della specifica
								string theID_SPDS = theDataRow_SPDS["ID_______RGD"].ToString();
								string theSPEC_CODICE = theDataRow_SPDS["CODICE___TXC"].ToString();

								// tipo della specifica
								long theSPEC_TIPO = (long)theDataRow_SPDS["TIPO_____ING"];

								// ricavo i dati della Specifica corrispondente alla Specifica Descrittiva corrente (solo eventuali valori da Specifiche del Questionario RIF)
								theDataRows = theDataTable_SPEC_Rif.Select("IDSPDS___UID = '" + theID_SPDS + "'");

								// Names put the upper-case RQRF code before the SPEC code.
								// Example: RQRF code "prev" and SPEC code "A.1" give
								// @SPEC_PREV_A_1_INFO and @SPEC_PREV_A_1.
								string theParameterName_Info = "@SPEC_" + (theRQRF.CODICE_TXC.ToUpper()) + "_" + (theSPEC_CODICE.Replace(".", "_")) + "_INFO";
								string theParameterName_Valore = "@SPEC_" + (theRQRF.CODICE_TXC.ToUpper()) + "_" + (theSPEC_CODICE.Replace(".", "_"));

								if ((theDataRows != null) && (theDataRows.Length == 0))
								{
									// caso non trovata la specifica dinamica -> imposto l' SqlParameter a NULL
									// variabile di stato
									if (!theParametersHashtable_INFO_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE))
										theParametersHashtable_INFO_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE), new SqlParameter(theParameterName_Info, "NULL"));
									// variabile SqlServer
									if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE))
										theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE), new SqlParameter(theParameterName_Valore, DBNull.Value));
								}
								else if ((theDataRows != null) && (theDataRows.Length == 1))
								{
									// valore niente di dichiarato
									bool theNotApplicable_BOOL = (bool)theDataRows[0]["NOTAPPLI_SNG"];
									bool theNotAvailable_BOOL = (bool)theDataRows[0]["NOTAVAIL_SNG"];

									// variabile di stato
									if (theNotApplicable_BOOL)
									{
										if (!theParametersHashtable_INFO_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE))
											theParametersHashtable_INFO_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Info, "N/A"));
									}
									else if (theNotAvailable_BOOL)
									{
										if (!theParametersHashtable_INFO_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
											theParametersHashtable_INFO_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Info, "N/D"));
									}
									else
									{
										if (!theParametersHashtable_INFO_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
											theParametersHashtable_INFO_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Info, "VALORE"));
									}

									switch (theSPEC_TIPO)
									{
										case 1:
											// variabile SqlServer
											if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
												theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Valore, theDataRows[0]["VALTESTO_TXX"].ToString()));
											break;
										case 2:
											// variabile SqlServer
											if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
												theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Valore, (long)theDataRows[0]["VALINTER_ING"]));
											break;
										case 3:
											// variabile SqlServer
											if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
												theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Valore, (decimal)theDataRows[0]["VALIMPOR_IMP"]));
											break;
										case 4:
											// variabile SqlServer
											if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
												theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Valore, (decimal)theDataRows[0]["VALPERC__NMC"]));
											break;
										case 5:
											// variabile SqlServer
											if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()))
												theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE.ToUpper()), new SqlParameter(theParameterName_Valore, (bool)theDataRows[0]["VALSINO__SNG"]));
											break;
									}
								}
							}

							// The per-RQRF tables are stored under the upper-case code that
							// FORMULA names carry before their #; two RQRF codes equal apart from
							// case make Add throw.
							theListaSqlParameters_RQRF_Info.Add(theRQRF.CODICE_TXC.ToUpper(), theParametersHashtable_INFO_Rif);
							theListaSqlParameters_RQRF_Valore.Add(theRQRF.CODICE_TXC.ToUpper(), theParametersHashtable_VALORE_Rif);
						}
						// se NON è presente una rilevazione corrente
						else
						{
							// lettura dati delle specifiche di rilevazione rif contenute nel questionario del Report corrente
							DataTable theDataTable_SPDS_Rif = new DataTable();
							List<SqlParameter> theSqlParameters_SPDS_Rif = new List<SqlParameter>();
							theSqlParameters_SPDS_Rif.Add(new SqlParameter("@ID_QUESTIONARIO", theQUES_RIF.ID_RGD));
							if (!SqlServerDriver.ReadCustomTable("RIL_GETSPECIFICHEDESCRITTIVEQUESTIONARIO", theSqlParameters_SPDS_Rif, out theDataTable_SPDS_Rif, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							// compilazione tabelle parametri
							Hashtable theParametersHashtable_INFO_Rif = new Hashtable();
							Hashtable theParametersHashtable_VALORE_Rif = new Hashtable();

							foreach (DataRow theDataRow_SPDS in theDataTable_SPDS_Rif.Rows)
							{
								// codice della specifica
								string theID_SPDS = theDataRow_SPDS["ID_______RGD"].ToString();
								string theSPEC_CODICE = theDataRow_SPDS["CODICE___TXC"].ToString();

								// tipo della specifica
								long theSPEC_TIPO = (long)theDataRow_SPDS["TIPO_____ING"];

								string theParameterName_Info = "@SPEC_" + (theRQRF.CODICE_TXC.ToUpper()) + "_" + (theSPEC_CODICE.Replace(".", "_")) + "_INFO";
								string theParameterName_Valore = "@SPEC_" + (theRQRF.CODICE_TXC.ToUpper()) + "_" + (theSPEC_CODICE.Replace(".", "_"));

								// variabile di stato
								if (!theParametersHashtable_INFO_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE))
									theParametersHashtable_INFO_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE), new SqlParameter(theParameterName_Info, "NULL"));
								// variabile SqlServer
								if (!theParametersHashtable_VALORE_Rif.ContainsKey(theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE))
									theParametersHashtable_VALORE_Rif.Add((theRQRF.CODICE_TXC.ToUpper() + "_" + theSPEC_CODICE), new SqlParameter(theParameterName_Valore, DBNull.Value));
							}

							theListaSqlParameters_RQRF_Info.Add(theRQRF.CODICE_TXC.ToUpper(), theParametersHashtable_INFO_Rif);
							theListaSqlParameters_RQRF_Valore.Add(theRQRF.CODICE_TXC.ToUpper(), theParametersHashtable_VALORE_Rif);
						}
					}
				}

				return true;
			}
			catch (Exception e)
			{
				// All outputs are nulled, so a failed preparation never hands back half-built
				// tables.
				theErrorMessage = new ErrorMessage(e);
				theSqlParameters_Info = null;
				theSqlParameters_Valore = null;
				theListaSqlParameters_RQRF_Info = null;
				theListaSqlParameters_RQRF_Valore = null;
				theListaDataTable_SPEC_Rif = null;
				return false;
			}
		}

		/// <summary>
		/// Evaluates each RCON of the report and creates one RRCO row, linking the condition to the
		/// RREP, for each condition that holds. Conditions that do not hold leave no row, which is
		/// how CompilaTestoHTMLReport tells them apart. DIRETTA tests the stored SPEC answer;
		/// FORMULA runs the condition's SQL text and tests its result. A failing FORMULA query adds
		/// a line to theTestoErrori and the loop goes on, while other failures stop the method.
		/// </summary>
		public bool CompilaCondizioniVerificateReport(RREP theRREP, REPO theREPO, DataTable theDataTable_SPEC,
			DataTable theDataTable_SPDS, Hashtable theListaDataTable_SPEC_Rif, Hashtable theSqlParameters_Info, Hashtable theSqlParameters_Valore,
			Hashtable theListaSqlParameters_RQRF_Info, Hashtable theListaSqlParameters_RQRF_Valore, out string theTestoErrori, out ErrorMessage theErrorMessage)
		{
			try
			{
				theTestoErrori = "";

				// ricavo ed elenco delle condizioni del report
				RCON theRCON = new RCON();
				DataTable theDataTable_RCON = new DataTable();
				if (!theRCON.Read(new BoundEntity.ParentReference(theREPO, "IDREPO___UID"), theDataTable_RCON, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// per ogni condizione del Report verificare se verificata o meno
				foreach (DataRow theDataRow_RCON in theDataTable_RCON.Rows)
				{
					theRCON = new RCON();
					theRCON.LoadFromDataRow(theDataRow_RCON);

					// se tipo DIRETTA
					if (theRCON.TIPO_TXC == "DIRETTA")
					{
						// lettura dati delle Specifiche Descrittive della condizione del Report corrente
						DataRow[] theDataRows_SPDS = theDataTable_SPDS.Select("ID_______RGD = '" + theRCON.IDSPDS_UID + "'");
						SPDS theSPDS = new SPDS();
						// The condition's IDSPDS_UID must match a row from
						// RIL_GETSPECIFICHEDESCRITTIVEDIRETTE, because the [0] index needs at
						// least one such row.
						theSPDS.LoadFromDataRow(theDataRows_SPDS[0]);

						// controllo se la Specifica appartiene al Questionario del Report o ad un Questionario RIF
						bool isDelQuestionarioDelReport = (IDQUEST_UID.ToLower() == theDataRows_SPDS[0]["IDQUESTIONARIO"].ToString().ToLower()) ? true : false;

						// ricavo dati della Specifica corrispondente alla Specifica Descrittiva corrente (solo eventuali valori da Specifiche del corrente Questionario)
						DataRow[] theDataRows_SPEC = null;
						// Answers come from this record's SPEC table when the SPDS belongs to
						// IDQUEST_UID. Otherwise they come from the referenced response
						// PreparaDati stored under the lower-case questionnaire id. Without such a
						// response, theDataRows_SPEC stays null and the condition counts as
						// unanswered.
						if (isDelQuestionarioDelReport)
						{
							theDataRows_SPEC = theDataTable_SPEC.Select("IDSPDS___UID = '" + theSPDS.ID_RGD.ToString() + "'");
						}
						else
						{
							if (theListaDataTable_SPEC_Rif.Contains(theDataRows_SPDS[0]["IDQUESTIONARIO"].ToString().ToLower()))
							{
								theDataRows_SPEC = ((DataTable) theListaDataTable_SPEC_Rif[theDataRows_SPDS[0]["IDQUESTIONARIO"].ToString().ToLower()]).Select("IDSPDS___UID = '" + theSPDS.ID_RGD.ToString() + "'");
							}
						}

						bool isConditionVerified = false;

						// caso in cui ho trovato la specifica dinamica
						if ((theDataRows_SPEC != null) && (theDataRows_SPEC.Length == 1))
						{
							// The checks run in a fixed order and the first that applies decides:
							// VALPRES_SNG (any answer row counts, even N/A or N/D), then
							// VALNOAPP_SNG with an N/A answer, then VALNODIS_SNG with an N/D
							// answer, then VALVALUT_SNG on the value itself.
							if (theRCON.VALPRES_SNG) // caso in cui verificare la presenza del valore
							{
								isConditionVerified = true;
							}
							else
							{
								SPEC theSPEC = new SPEC();
								theSPEC.LoadFromDataRow(theDataRows_SPEC[0]);

								if (theRCON.VALNOAPP_SNG && theSPEC.NOTAPPLI_SNG) // caso in cui verificare la mancanza per non applicabilità
								{
									isConditionVerified = true;
								}
								else if (theRCON.VALNODIS_SNG && theSPEC.NOTAVAIL_SNG) // caso in cui verificare la mancanza per non disponibilità
								{
									isConditionVerified = true;
								}
								else if (theRCON.VALVALUT_SNG) // caso in cui verificare il valore
								{
									// The SPDS type picks the compared column. Text must match
									// exactly, ignoring case, and both sides must be non-null.
									switch (theSPDS.TIPO_ING)
									{
										case 1:
											if ((theRCON.VALTESTO_TXX != null) && (theSPEC.VALTESTO_TXX != null) && theRCON.VALTESTO_TXX.ToLower() == theSPEC.VALTESTO_TXX.ToLower()) isConditionVerified = true;

											break;
										case 2:
											// VALMAGZE_SNG only asks for a value above zero.
											// Otherwise the value must lie between VALMINNM_NMC
											// and VALMAXNM_NMC, both bounds included. Example:
											// bounds 10 and 20 accept 10, 15 and 20, but not 21.
											if (theRCON.VALMAGZE_SNG)
											{
												if (theSPEC.VALINTER_ING > 0) isConditionVerified = true;
											}
											else
											{
												if ((theSPEC.VALINTER_ING >= theRCON.VALMINNM_NMC) && (theSPEC.VALINTER_ING <= theRCON.VALMAXNM_NMC))
													isConditionVerified = true;
											}

											break;
										case 3:
											if (theRCON.VALMAGZE_SNG)
											{
												if (theSPEC.VALIMPOR_IMP > 0) isConditionVerified = true;
											}
											else
											{
												if ((theSPEC.VALIMPOR_IMP >= theRCON.VALMINNM_NMC) && (theSPEC.VALIMPOR_IMP <= theRCON.VALMAXNM_NMC))
													isConditionVerified = true;
											}

											break;
										case 4:
											if (theRCON.VALMAGZE_SNG)
											{
												if (theSPEC.VALPERC_NMC > 0) isConditionVerified = true;
											}
											else
											{
												if ((theSPEC.VALPERC_NMC >= theRCON.VALMINNM_NMC) && (theSPEC.VALPERC_NMC <= theRCON.VALMAXNM_NMC))
													isConditionVerified = true;
											}

											break;
										case 5:
											// A yes/no condition holds when the answer and
											// VALBOOL_SNG agree: true with true, or false with
											// false.
											if (theRCON.VALBOOL_SNG == true && theSPEC.VALSINO_SNG == true)
											{
												isConditionVerified = true;
											}
											else if (theRCON.VALBOOL_SNG == false && theSPEC.VALSINO_SNG == false)
											{
												isConditionVerified = true;
											}

											break;
									}
								}
							}
						}
						// se NON esiste la specifica nella rilevazione
						else
						{
							// No answer row, or more than one, counts as unanswered, and only
							// VALNOPRE_SNG turns that into a verified condition.
							if (theRCON.VALNOPRE_SNG) // caso in cui verificare la mancanza per mancato inserimento della risposta
							{
								isConditionVerified = true;
							}
						}

						if (isConditionVerified)
						{
							// One RRCO per verified condition, created without a transaction.
							// CompilaReport deletes these rows before each run so they do not
							// accumulate.
							RRCO theRRCO = new RRCO();
							theRRCO.ID_RGD = null;
							theRRCO.IDRCON_UID = theRCON.ID_RGD;
							theRRCO.IDRREP_UID = theRREP.ID_RGD;
							if (theRRCO.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
						}
					}

					// se tipo FORMULA
					if (theRCON.TIPO_TXC == "FORMULA")
					{
						// A FORMULA condition without SQL text aborts the whole compile, unlike a
						// query that fails when run, which is only recorded.
						if ((theRCON.TXTSQL_TXX == null) || (theRCON.TXTSQL_TXX == ""))
							throw new ErrorMessageException(new ErrorMessage("Attenzione! Per la Condizione non è stato trovato nessun testo SQL da eseguire."));

						// ricavo dati in base alla specifica condizione
						List<SqlParameter> theSqlParameters = new List<SqlParameter>();
						// @ID_RILEVAZIONE is always passed. Further parameters come from the
						// comma-separated names in PARSQL_TXX.
						theSqlParameters.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));

						if (theRCON.PARSQL_TXX != null)
						{
							// Each name is looked up unchanged in this record's tables and adds
							// both its state and value parameters. Example: "A.1" adds
							// @SPEC_A_1_INFO and @SPEC_A_1. Names are not trimmed, so in "A.1,
							// B.2" the second name is " B.2" with its leading space.
							string[] theArray_PARAMETERS = theRCON.PARSQL_TXX.Split(',');
							if (theArray_PARAMETERS.Length == 0) theArray_PARAMETERS = (new List<string>() { theRCON.PARSQL_TXX }).ToArray();

							foreach (string theParameter in theArray_PARAMETERS)
							{
								// Questionario corrente
								if (theSqlParameters_Info.ContainsKey(theParameter)) theSqlParameters.Add((SqlParameter)theSqlParameters_Info[theParameter]);
								if (theSqlParameters_Valore.ContainsKey(theParameter)) theSqlParameters.Add((SqlParameter)theSqlParameters_Valore[theParameter]);

								// Questionario Rif
								if (theParameter.Contains("#"))
								{
									// A name containing # means RQRFcode#SPECcode. Example:
									// "prev#A.1" looks up key "PREV_A.1" in the PREV tables and
									// adds @SPEC_PREV_A_1_INFO and @SPEC_PREV_A_1.
									string[] theQUESTIONARIORIF_PARAMETER_NAME = theParameter.Split('#');
									string QUESTIONARIORIF = null;
									string PARAMETER = null;
									if (theQUESTIONARIORIF_PARAMETER_NAME.Length > 0)
									{
										QUESTIONARIORIF = theQUESTIONARIORIF_PARAMETER_NAME[0];
										PARAMETER = theQUESTIONARIORIF_PARAMETER_NAME[1];
									}

									// INFO
									if (theListaSqlParameters_RQRF_Info.Contains(QUESTIONARIORIF.ToUpper()))
									{
										Hashtable theHashtable_INFO = (Hashtable)theListaSqlParameters_RQRF_Info[QUESTIONARIORIF.ToUpper()];
										if (theHashtable_INFO.Contains(QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()))
											theSqlParameters.Add((SqlParameter)theHashtable_INFO[QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()]);
									}

									// VALORE
									if (theListaSqlParameters_RQRF_Valore.Contains(QUESTIONARIORIF.ToUpper()))
									{
										Hashtable theHashtable_VALORE = (Hashtable)theListaSqlParameters_RQRF_Valore[QUESTIONARIORIF.ToUpper()];
										if (theHashtable_VALORE.Contains(QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()))
											theSqlParameters.Add((SqlParameter)theHashtable_VALORE[QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()]);
									}
								}
							}
						}


						DataTable theDataTable_CONDIZIONE = new DataTable();
						// The SQL text runs with the collected parameters, outside any
						// transaction. On failure, the condition name and message become one line
						// of theTestoErrori, and the condition counts as not verified.
						if (!SqlServerDriver.ReadCustomTable(theRCON.TXTSQL_TXX, theSqlParameters, out theDataTable_CONDIZIONE, out theErrorMessage))
						{
							string theError1 = "Condizione: " + theRCON.NOME_TXG + " - Errore: " + theErrorMessage.Message + Environment.NewLine;
							theTestoErrori += theError1;
						}
						else
						{
							// verifica
							bool isConditionVerified = false;
							// Only a one-row result is inspected. Its columns are read by
							// position: 0 is the value, 1 the not-applicable flag and 2 the
							// not-available flag, so the N/A and N/D checks need at least three
							// columns.
							if (theDataTable_CONDIZIONE.Rows.Count == 1)
							{
								// The order is presence, absence (null value), N/A flag equal to
								// "True", N/D flag equal to "True", and then the value test. The
								// first that applies decides.
								if (theRCON.VALPRES_SNG && theDataTable_CONDIZIONE.Rows[0][0] != DBNull.Value) // caso in cui verificare la presenza del valore
								{
									isConditionVerified = true;
								}
								else if (theRCON.VALNOPRE_SNG && (theDataTable_CONDIZIONE.Rows[0][0] == DBNull.Value)) // caso in cui verificare la mancanza della condizione per mancato inserimento della risposta
								{
									isConditionVerified = true;
								}
								else if (theRCON.VALNOAPP_SNG && theDataTable_CONDIZIONE.Rows[0][1] != DBNull.Value && Convert.ToString(theDataTable_CONDIZIONE.Rows[0][1]) == "True") // caso in cui verificare la mancanza per non applicabilità
								{
									isConditionVerified = true;
								}
								else if (theRCON.VALNODIS_SNG && theDataTable_CONDIZIONE.Rows[0][2] != DBNull.Value && Convert.ToString(theDataTable_CONDIZIONE.Rows[0][2]) == "True") // caso in cui verificare la mancanza per non disponibilità
								{
									isConditionVerified = true;
								}
								else if (theRCON.VALVALUT_SNG && theDataTable_CONDIZIONE.Rows[0][0] != DBNull.Value) // caso in cui verificare il valore
								{
									// The value test follows the CLR type of column 0. String must
									// equal VALTESTO_TXX ignoring case. Int32, Int64 and Decimal
									// use the zero or range rule of DIRETTA. Boolean must match
									// VALBOOL_SNG. Other column types, such as Double, never
									// verify.
									switch (theDataTable_CONDIZIONE.Columns[0].DataType.Name)
									{
										case "String":
												string theCONDIZIONE_TESTO = theDataTable_CONDIZIONE.Rows[0][0].ToString();
												if ((theRCON.VALTESTO_TXX != null) && (theRCON.VALTESTO_TXX.ToLower() == theCONDIZIONE_TESTO.ToLower())) isConditionVerified = true;
												break;
										case "Int32":
										case "Int64":
												long theCONDIZIONE_INTERO = Convert.ToInt64(theDataTable_CONDIZIONE.Rows[0][0]);
												if (theRCON.VALMAGZE_SNG)
												{
													if (theCONDIZIONE_INTERO > 0) isConditionVerified = true;
												}
												else
												{
													if ((theCONDIZIONE_INTERO >= theRCON.VALMINNM_NMC) && (theCONDIZIONE_INTERO <= theRCON.VALMAXNM_NMC))
														isConditionVerified = true;
												}
												break;
										case "Decimal":
												decimal theCONDIZIONE_IMPORTO = Convert.ToDecimal(theDataTable_CONDIZIONE.Rows[0][0]);
												if (theRCON.VALMAGZE_SNG)
												{
													if (theCONDIZIONE_IMPORTO > 0) isConditionVerified = true;
												}
												else
												{
													if ((theCONDIZIONE_IMPORTO >= theRCON.VALMINNM_NMC) && (theCONDIZIONE_IMPORTO <= theRCON.VALMAXNM_NMC))
														isConditionVerified = true;
												}
												break;
										case "Boolean":
												bool theCONDIZIONE_BOOL = Convert.ToBoolean(theDataTable_CONDIZIONE.Rows[0][0]);

												if ((theRCON.VALBOOL_SNG == true) && (theCONDIZIONE_BOOL == true))
												{
													isConditionVerified = true;
												}
												else if ((theRCON.VALBOOL_SNG == false) && (theCONDIZIONE_BOOL == false))
												{
													isConditionVerified = true;
												}
												break;
									}
								}
							}
							else if ((theDataTable_CONDIZIONE.Rows.Count == 0) && theRCON.VALNOPRE_SNG)
							{
								// An empty result counts as no answer and verifies only under
								// VALNOPRE_SNG; two or more rows never verify.
								isConditionVerified = true;
							}

							if (isConditionVerified)
							{
								RRCO theRRCO = new RRCO();
								theRRCO.ID_RGD = null;
								theRRCO.IDRCON_UID = theRCON.ID_RGD;
								theRRCO.IDRREP_UID = theRREP.ID_RGD;
								if (theRRCO.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}

				// An empty error text is returned as null, which is what CompilaReport tests
				// before joining the texts.
				if (theTestoErrori == "") theTestoErrori = null;

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theTestoErrori = null;
				return false;
			}
		}

		/// <summary>
		/// Computes a display text for each RIND of the report and stores it in an RRIN row linked
		/// to the RREP. An indicator that yields no text gets no row, and INDICATORE segments then
		/// treat it as empty. DIRETTO formats the stored SPEC answer. FORMULA runs the SQL text
		/// with the same parameter rules as FORMULA conditions and formats column 0 of its single
		/// row. Query failures are collected in theTestoErrori.
		/// </summary>
		public bool CompilaValoriIndicatoriReport(RREP theRREP, REPO theREPO, DataTable theDataTable_SPEC, DataTable theDataTable_SPDS,
			Hashtable theListaDataTable_SPEC_Rif, Hashtable theSqlParameters_Info, Hashtable theSqlParameters_Valore, Hashtable theListaSqlParameters_RQRF_Info,
			Hashtable theListaSqlParameters_RQRF_Valore, out string theTestoErrori, out ErrorMessage theErrorMessage)
		{
			try
			{
				theTestoErrori = "";

				// ricavo ed elenco degli indicatori del report
				RIND theRIND = new RIND();
				DataTable theDataTable_RIND = new DataTable();
				if (!theRIND.Read(new BoundEntity.ParentReference(theREPO, "IDREPO___UID"), theDataTable_RIND, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// per ogni indicatore del Report ricavare i valori
				foreach (DataRow theDataRow_RIND in theDataTable_RIND.Rows)
				{
					theRIND = new RIND();
					theRIND.LoadFromDataRow(theDataRow_RIND);

					// se tipo DIRETTO
					if (theRIND.TIPO_TXC == "DIRETTO")
					{
						// lettura dati delle Specifiche Descrittive dell'indicatore del Report corrente
						DataRow[] theDataRows_SPDS = theDataTable_SPDS.Select("ID_______RGD = '" + theRIND.IDSPDS_UID + "'");
						SPDS theSPDS = new SPDS();
						// The SPDS lookup and the choice between own and referenced answers work
						// as for DIRETTA conditions.
						theSPDS.LoadFromDataRow(theDataRows_SPDS[0]);

						// controllo se la Specifica appartiene al Questionario del Report o ad un Questionario RIF
						bool isDelQuestionarioDelReport = (IDQUEST_UID.ToLower() == theDataRows_SPDS[0]["IDQUESTIONARIO"].ToString().ToLower()) ? true : false;

						// ricavo dati della Specifica corrispondente alla Specifica Descrittiva corrente (solo eventuali valori da Specifiche del corrente Questionario)
						DataRow[] theDataRows_SPEC = null;
						// When no single answer row is found, including when there is no
						// referenced response, the indicator gets no RRIN row.
						if (isDelQuestionarioDelReport)
						{
							theDataRows_SPEC = theDataTable_SPEC.Select("IDSPDS___UID = '" + theSPDS.ID_RGD.ToString() + "'");
						}
						else
						{
							if (theListaDataTable_SPEC_Rif.Contains(theDataRows_SPDS[0]["IDQUESTIONARIO"].ToString().ToLower()))
							{
								theDataRows_SPEC = ((DataTable)theListaDataTable_SPEC_Rif[theDataRows_SPDS[0]["IDQUESTIONARIO"].ToString().ToLower()]).Select("IDSPDS___UID = '" + theSPDS.ID_RGD.ToString() + "'");
							}
						}

						// caso in cui ho trovato la specifica dinamica
						if ((theDataRows_SPEC != null) && (theDataRows_SPEC.Length == 1))
						{
							// valori da visualizzare nell'indicatore del Report
							string theVALORE = null;

							// se nd o na -> non si visualizza l'indicatore
							if ((bool)theDataRows_SPEC[0]["NOTAPPLI_SNG"])
							{
								// N/A is checked before N/D, as in PreparaDati. Both are visible
								// texts, so such indicators still get an RRIN row.
								theVALORE = "N/A";
							}
							else if ((bool)theDataRows_SPEC[0]["NOTAVAIL_SNG"])
							{
								theVALORE = "N/D";
							}
							else
							{
								switch (theSPDS.TIPO_ING)
								{
									case 1:
										theVALORE = theDataRows_SPEC[0]["VALTESTO_TXX"].ToString();
										break;
									case 2:
										// FORMATO_TXG is a .NET format string, applied with the
										// current culture. Example: "N2" turns 1234 into
										// "1,234.00" under an English culture. Without a format,
										// plain ToString is used.
										if (theRIND.FORMATO_TXG != null) theVALORE = ((long)theDataRows_SPEC[0]["VALINTER_ING"]).ToString(theRIND.FORMATO_TXG);
										else theVALORE = ((long)theDataRows_SPEC[0]["VALINTER_ING"]).ToString();
										break;
									case 3:
										if (theRIND.FORMATO_TXG != null) theVALORE = ((decimal)theDataRows_SPEC[0]["VALIMPOR_IMP"]).ToString(theRIND.FORMATO_TXG);
										else theVALORE = ((decimal)theDataRows_SPEC[0]["VALIMPOR_IMP"]).ToString();
										break;
									case 4:
										if (theRIND.FORMATO_TXG != null) theVALORE = ((decimal)theDataRows_SPEC[0]["VALPERC__NMC"]).ToString(theRIND.FORMATO_TXG);
										else theVALORE = ((decimal)theDataRows_SPEC[0]["VALPERC__NMC"]).ToString();
										break;
									case 5:
										// Yes/no answers become the texts Si and No.
										if ((bool)theDataRows_SPEC[0]["VALSINO__SNG"]) theVALORE = "Si";
										else theVALORE = "No";
										break;
								}
							}

							// theVALORE stays null only for an SPDS type outside 1 to 5, and then
							// no row is written.
							if (theVALORE != null)
							{
								RRIN theRRIN = new RRIN();
								theRRIN.ID_RGD = null;
								theRRIN.VALTESTO_TXX = theVALORE;
								theRRIN.IDRIND_UID = theRIND.ID_RGD;
								theRRIN.IDRREP_UID = theRREP.ID_RGD;
								if (theRRIN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
							}
						}
					}

					// se tipo FORMULA
					if (theRIND.TIPO_TXC == "FORMULA")
					{
						if ((theRIND.TXTSQL_TXX == null) || (theRIND.TXTSQL_TXX == ""))
							throw new ErrorMessageException(new ErrorMessage("Attenzione! Per l'Indicatore non è stato trovato nessun testo SQL da eseguire."));

						// ricavo ed elenco dei parametri campo form
						List<SqlParameter> theSqlParameters = new List<SqlParameter>();
						// Parameters are gathered exactly as for FORMULA conditions:
						// @ID_RILEVAZIONE plus the state and value pairs named in PARSQL_TXX, with
						// # for referenced questionnaires.
						theSqlParameters.Add(new SqlParameter("@ID_RILEVAZIONE", this.ID_RGD));

						if (theRIND.PARSQL_TXX != null)
						{
							string[] theArray_PARAMETERS = theRIND.PARSQL_TXX.Split(',');
							if (theArray_PARAMETERS.Length == 0) theArray_PARAMETERS = (new List<string>() { theRIND.PARSQL_TXX }).ToArray();

							foreach (string theParameter in theArray_PARAMETERS)
							{
								// Questionario corrente
								if (theSqlParameters_Info.ContainsKey(theParameter)) theSqlParameters.Add((SqlParameter)theSqlParameters_Info[theParameter]);
								if (theSqlParameters_Valore.ContainsKey(theParameter)) theSqlParameters.Add((SqlParameter)theSqlParameters_Valore[theParameter]);

								// Questionario Rif
								if (theParameter.Contains("#"))
								{
									string[] theQUESTIONARIORIF_PARAMETER_NAME = theParameter.Split('#');
									string QUESTIONARIORIF = null;
									string PARAMETER = null;
									if (theQUESTIONARIORIF_PARAMETER_NAME.Length > 0)
									{
										QUESTIONARIORIF = theQUESTIONARIORIF_PARAMETER_NAME[0];
										PARAMETER = theQUESTIONARIORIF_PARAMETER_NAME[1];
									}

									// INFO
									if (theListaSqlParameters_RQRF_Info.Contains(QUESTIONARIORIF.ToUpper()))
									{
										Hashtable theHashtable_INFO = (Hashtable)theListaSqlParameters_RQRF_Info[QUESTIONARIORIF.ToUpper()];
										if (theHashtable_INFO.Contains(QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()))
											theSqlParameters.Add((SqlParameter)theHashtable_INFO[QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()]);
									}
									// VALORE
									if (theListaSqlParameters_RQRF_Valore.Contains(QUESTIONARIORIF.ToUpper()))
									{
										Hashtable theHashtable_VALORE = (Hashtable)theListaSqlParameters_RQRF_Valore[QUESTIONARIORIF.ToUpper()];
										if (theHashtable_VALORE.Contains(QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()))
											theSqlParameters.Add((SqlParameter)theHashtable_VALORE[QUESTIONARIORIF.ToUpper() + "_" + PARAMETER.ToUpper()]);
									}
								}
							}
						}

						DataTable theDataTable_INDICATORE = new DataTable();
						// A failing query adds "Indicatore: name - Errore: message" and a new line
						// to theTestoErrori, and no row is written.
						if (!SqlServerDriver.ReadCustomTable(theRIND.TXTSQL_TXX, theSqlParameters, out theDataTable_INDICATORE, out theErrorMessage))
						{
							string theError1 = "Indicatore: " + theRIND.NOME_TXG + " - Errore: " + theErrorMessage.Message + Environment.NewLine;
							theTestoErrori += theError1;
						}
						else
						{
							// verifica valore indicatore
							string theVALORE = null;

							// A null first cell, or a row count other than one, gives no text. The
							// CLR type of column 0 picks the formatting, and other types such as
							// Double also give no text.
							if ((theDataTable_INDICATORE.Rows.Count == 1) && (theDataTable_INDICATORE.Rows[0][0] != DBNull.Value))
							{
								switch (theDataTable_INDICATORE.Columns[0].DataType.Name)
								{
									case "String":
										theVALORE = theDataTable_INDICATORE.Rows[0][0].ToString();
										break;
									case "Int32":
									case "Int64":
										if (theRIND.FORMATO_TXG != null)
										{
											long theINTERO = Convert.ToInt64(theDataTable_INDICATORE.Rows[0][0]);
											theVALORE = theINTERO.ToString(theRIND.FORMATO_TXG);
										}
										else
										{
											theVALORE = theDataTable_INDICATORE.Rows[0][0].ToString();
										}
										break;
									case "Decimal":
										if (theRIND.FORMATO_TXG != null)
										{
											theVALORE = (Convert.ToDecimal(theDataTable_INDICATORE.Rows[0][0])).ToString(theRIND.FORMATO_TXG);
										}
										else
										{
											theVALORE = theDataTable_INDICATORE.Rows[0][0].ToString();
										}
										break;
									case "Boolean":
										// Booleans are compared through their string form, so only
										// a true value gives Si.
										if (Convert.ToString(theDataTable_INDICATORE.Rows[0][0]) == "True")
										{
											theVALORE = "Si";
										}
										else
										{
											theVALORE = "No";
										}
										break;
								}
							}

							if (theVALORE != null)
							{
								RRIN theRRIN = new RRIN();
								theRRIN.ID_RGD = null;
								theRRIN.VALTESTO_TXX = theVALORE;
								theRRIN.IDRIND_UID = theRIND.ID_RGD;
								theRRIN.IDRREP_UID = theRREP.ID_RGD;
								if (theRRIN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}

				if (theTestoErrori == "") theTestoErrori = null;

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theTestoErrori = null;
				return false;
			}
		}

		/// <summary>
		/// Assembles the HTML for one RREP from its REPO's RSEZ sections, their RCAP chapters and
		/// their RSEG segments. An item with no linked conditions is always shown. For the others,
		/// a linked condition counts as verified when RIL_GETCONDIZIONEVERIFICATAREPORT returns a
		/// row for it in this RREP, and CDZAND_SNG chooses AND or OR. A hidden section hides its
		/// chapters, and a hidden chapter its segments. Only stored rows are read, so RRCO and RRIN
		/// must already be compiled.
		/// </summary>
		public bool CompilaTestoHTMLReport(string theIdReportRilevazione, out string theTestoHTML, out ErrorMessage theErrorMessage)
		{
			try
			{
				theTestoHTML = "";

				RREP theRREP = new RREP();
				theRREP.ID_RGD = theIdReportRilevazione;
				if (!theRREP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				REPO theREPO = new REPO();
				theREPO.ID_RGD = theRREP.IDREPO_UID;
				if (!theREPO.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// ricavo ed elenco delle sezioni di questionario
				RSEZ theRSEZ = new RSEZ();
				DataTable theDataTable_RSEZ = new DataTable();
				// The Select calls below use an empty filter and a sort on POSIZION_ING, so every
				// level is written in configured position order, whatever order the read returned.
				if (!theRSEZ.Read(new BoundEntity.ParentReference(theREPO, "IDREPO___UID"), theDataTable_RSEZ, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// per ogni sezione ricavare il testo HTML di uscita
				foreach (DataRow theDataRow_RSEZ in theDataTable_RSEZ.Select("", "POSIZION_ING ASC"))
				{
					theRSEZ = new RSEZ();
					theRSEZ.LoadFromDataRow(theDataRow_RSEZ);

					// ricavo ed elenco delle condizioni associate alla sezione del Report
					RCSZ theRCSZ = new RCSZ();
					DataTable theDataTable_RCSZ = new DataTable();
					if (!theRCSZ.Read(new BoundEntity.ParentReference(theRSEZ, "IDRSEZ___UID"), theDataTable_RCSZ, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Starts false, but an item with no linked conditions is set to shown below.
					bool isSezioneToShow = false;
					if (theDataTable_RCSZ.Rows.Count > 0)
					{
						// se ci sono condizioni associate
						foreach (DataRow theRow_RCSZ in theDataTable_RCSZ.Rows)
						{
							theRCSZ = new RCSZ();
							theRCSZ.LoadFromDataRow(theRow_RCSZ);

							// lettura della condizione associata
							DataTable theRCONTable = new DataTable();
							List<SqlParameter> theSqlParameters_RCON = new List<SqlParameter>();
							theSqlParameters_RCON.Add(new SqlParameter("@ID_CONDIZIONE_REPORT", theRCSZ.IDRCON_UID));
							theSqlParameters_RCON.Add(new SqlParameter("@ID_REPORT_RILEVAZIONE", theRREP.ID_RGD));
							if (!SqlServerDriver.ReadCustomTable("RIL_GETCONDIZIONEVERIFICATAREPORT", theSqlParameters_RCON, out theRCONTable, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							// AND: the first unverified condition stops the loop with false; if
							// none is unverified, a verified one sets true. Example: verified,
							// verified, unverified gives false. OR: the first verified condition
							// stops with true; if none is verified, the result is false. A
							// condition returning two or more rows leaves the current value
							// unchanged.
							if (theRSEZ.CDZAND_SNG) // se sono in AND
							{
								// caso in cui la condizione è stata verificata
								if (theRCONTable.Rows.Count == 1)
								{
									isSezioneToShow = true;
								}
								// caso in cui la condizione non è stata verificata
								else if (theRCONTable.Rows.Count == 0)
								{
									isSezioneToShow = false;
									// tanto basta che una sola non è verificata per escludere la visualizzazione della sezione
									break;
								}
							}
							else // se sono in OR
							{
								// caso in cui la condizione è stata verificata
								if (theRCONTable.Rows.Count == 1)
								{
									isSezioneToShow = true;
									// tanto basta che una sola sia verificata per includere la visualizzazione della sezione
									break;
								}
								// caso in cui la condizione non è stata verificata
								else if (theRCONTable.Rows.Count == 0)
								{
									isSezioneToShow = false;
								}
							}
						}
					}
					else
					{
						// se NON ci sono condizioni associate
						isSezioneToShow = true;
					}

					// A shown section is written as OUTPREF_TXX, the title in an h2, INNPREF_TXX,
					// the shown chapters, INNSUFF_TXX and OUTSUFF_TXX. Each text that is set is
					// followed by a new line. The title goes in as stored, without HTML encoding.
					if (isSezioneToShow)
					{
						// testo in uscita prima della sezione del report
						if (theRSEZ.OUTPREF_TXX != null) theTestoHTML += theRSEZ.OUTPREF_TXX + Environment.NewLine;

						// intestazione di sezione nel report
						theTestoHTML += "<h2>" + theRSEZ.TITOLO_TXG + "</h2>" + Environment.NewLine;

						// ricavo ed elenco dei capitoli della sezione del Report
						RCAP theRCAP = new RCAP();
						DataTable theDataTable_RCAP = new DataTable();
						if (!theRCAP.Read(new BoundEntity.ParentReference(theRSEZ, "IDRSEZ___UID"), theDataTable_RCAP, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						// testo in entrata prima dei capitoli della sezione del report
						if (theRSEZ.INNPREF_TXX != null) theTestoHTML += theRSEZ.INNPREF_TXX + Environment.NewLine;

						foreach (DataRow theDataRow_RCAP in theDataTable_RCAP.Select("", "POSIZION_ING ASC"))
						{
							theRCAP = new RCAP();
							theRCAP.LoadFromDataRow(theDataRow_RCAP);

							// ricavo ed elenco delle condizioni associate al capitolo del Report
							RCCP theRCCP = new RCCP();
							DataTable theDataTable_RCCP = new DataTable();
							if (!theRCCP.Read(new BoundEntity.ParentReference(theRCAP, "IDRCAP___UID"), theDataTable_RCCP, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							bool isCapitoloToShow = false;
							// Same visibility rule as for sections, applied to the conditions
							// linked to this chapter.
							if (theDataTable_RCCP.Rows.Count > 0)
							{
								// se ci sono condizioni associate
								foreach (DataRow theRow_RCCP in theDataTable_RCCP.Rows)
								{
									theRCCP = new RCCP();
									theRCCP.LoadFromDataRow(theRow_RCCP);

									// lettura della condizione associata
									DataTable theRCONTable = new DataTable();
									List<SqlParameter> theSqlParameters_RCON = new List<SqlParameter>();
									theSqlParameters_RCON.Add(new SqlParameter("@ID_CONDIZIONE_REPORT", theRCCP.IDRCON_UID));
									theSqlParameters_RCON.Add(new SqlParameter("@ID_REPORT_RILEVAZIONE", theRREP.ID_RGD));
									if (!SqlServerDriver.ReadCustomTable("RIL_GETCONDIZIONEVERIFICATAREPORT", theSqlParameters_RCON, out theRCONTable, out theErrorMessage))
										throw new ErrorMessageException(theErrorMessage);

									// AND or OR here follows the chapter's own CDZAND_SNG, not the
									// section's.
									if (theRCAP.CDZAND_SNG) // se sono in AND
									{
										// caso in cui la condizione è stata verificata
										if (theRCONTable.Rows.Count == 1)
										{
											isCapitoloToShow = true;
										}
										// caso in cui la condizione non è stata verificata
										else if (theRCONTable.Rows.Count == 0)
										{
											isCapitoloToShow = false;
											// tanto basta che una sola non è verificata per escludere la visualizzazione del capitolo
											break;
										}
									}
									else // se sono in OR
									{
										// caso in cui la condizione è stata verificata
										if (theRCONTable.Rows.Count == 1)
										{
											isCapitoloToShow = true;
											// tanto basta che una sola sia verificata per includere la visualizzazione del capitolo
											break;
										}
										// caso in cui la condizione non è stata verificata
										else if (theRCONTable.Rows.Count == 0)
										{
											isCapitoloToShow = false;
										}
									}
								}
							}
							else
							{
								// se NON ci sono condizioni associate
								isCapitoloToShow = true;
							}

							// A shown chapter follows the section pattern with an h3 title.
							// INVISIB_SNG leaves only the title out; the prefix and suffix texts
							// are still written.
							if (isCapitoloToShow)
							{
								// testo in uscita prima del capitolo del report
								if (theRCAP.OUTPREF_TXX != null) theTestoHTML += theRCAP.OUTPREF_TXX + Environment.NewLine;

								// intestazione di capitolo nel report
								if (!theRCAP.INVISIB_SNG) theTestoHTML += "<h3>" + theRCAP.TITOLO_TXG + "</h3>" + Environment.NewLine;

								// ricavo ed elenco dei sotto capitoli (segmenti) del capitolo del Report
								RSEG theRSEG = new RSEG();
								DataTable theDataTable_RSEG = new DataTable();
								if (!theRSEG.Read(new BoundEntity.ParentReference(theRCAP, "IDRCAP___UID"), theDataTable_RSEG, out theErrorMessage))
									throw new ErrorMessageException(theErrorMessage);

								// testo in entrata prima dei segmenti del capitolo
								if (theRCAP.INNPREF_TXX != null) theTestoHTML += theRCAP.INNPREF_TXX + Environment.NewLine;

								foreach (DataRow theDataRow_RSEG in theDataTable_RSEG.Select("", "POSIZION_ING ASC"))
								{
									theRSEG = new RSEG();
									theRSEG.LoadFromDataRow(theDataRow_RSEG);

									// ricavo ed elenco delle condizioni associate al segmento del Report
									RCSG theRCSG = new RCSG();
									DataTable theDataTable_RCSG = new DataTable();
									if (!theRCSG.Read(new BoundEntity.ParentReference(theRSEG, "IDRSEG___UID"), theDataTable_RCSG, out theErrorMessage))
										throw new ErrorMessageException(theErrorMessage);

									// Segments use the same visibility rule, with their own RCSG
									// conditions and CDZAND_SNG.
									bool isSegmentoToShow = false;
									if (theDataTable_RCSG.Rows.Count > 0)
									{
										foreach (DataRow theRow_RCSG in theDataTable_RCSG.Rows)
										{
											theRCSG = new RCSG();
											theRCSG.LoadFromDataRow(theRow_RCSG);

											// lettura della condizione associata
											DataTable theRCONTable = new DataTable();
											List<SqlParameter> theSqlParameters_RCON = new List<SqlParameter>();
											theSqlParameters_RCON.Add(new SqlParameter("@ID_CONDIZIONE_REPORT", theRCSG.IDRCON_UID));
											theSqlParameters_RCON.Add(new SqlParameter("@ID_REPORT_RILEVAZIONE", theRREP.ID_RGD));
											if (!SqlServerDriver.ReadCustomTable("RIL_GETCONDIZIONEVERIFICATAREPORT", theSqlParameters_RCON, out theRCONTable, out theErrorMessage))
												throw new ErrorMessageException(theErrorMessage);

											if (theRSEG.CDZAND_SNG) // se sono in AND
											{
												// caso in cui la condizione è stata verificata
												if (theRCONTable.Rows.Count == 1)
												{
													isSegmentoToShow = true;
												}
												// caso in cui la condizione non è stata verificata
												else if (theRCONTable.Rows.Count == 0)
												{
													isSegmentoToShow = false;
													// tanto basta che una sola non è verificata per escludere la visualizzazione del segmento
													break;
												}
											}
											else // se sono in OR
											{
												// caso in cui la condizione è stata verificata
												if (theRCONTable.Rows.Count == 1)
												{
													isSegmentoToShow = true;
													// tanto basta che una sola sia verificata per includere la visualizzazione del segmento
													break;
												}
												// caso in cui la condizione non è stata verificata
												else if (theRCONTable.Rows.Count == 0)
												{
													isSegmentoToShow = false;
												}
											}
										}
									}
									else
									{
										isSegmentoToShow = true;
									}

									if (isSegmentoToShow)
									{
										// Segments add no line breaks of their own, and
										// PREFISSO_TXX and SUFFISSO_TXX wrap the content of every
										// kind. An unknown TIPO_TXC adds nothing.
										switch (theRSEG.TIPO_TXC)
										{
											case "TESTOHTML": // tipo testo html
												if (theRSEG.PREFISSO_TXX != null) theTestoHTML += theRSEG.PREFISSO_TXX;
												theTestoHTML += theRSEG.TXTHTML_TXX;
												if (theRSEG.SUFFISSO_TXX != null) theTestoHTML += theRSEG.SUFFISSO_TXX;
												break;
											case "INDICATORE": // tipo indicatore
												// continue skips to the next segment, prefix and
												// suffix included, when the segment lacks what its
												// kind needs.
												if (theRSEG.IDRIND_UID == null) continue;

												DataTable theINDICATORERIL = new DataTable();
												List<SqlParameter> theSqlParameters_INDICATORERIL = new List<SqlParameter>();
												theSqlParameters_INDICATORERIL.Add(new SqlParameter("@ID_INDICATORE_REPORT", theRSEG.IDRIND_UID));
												theSqlParameters_INDICATORERIL.Add(new SqlParameter("@ID_REPORT_RILEVAZIONE", theRREP.ID_RGD));
												if (!SqlServerDriver.ReadCustomTable("RIL_GETINDICATOREVERIFICATOREPORT", theSqlParameters_INDICATORERIL, out theINDICATORERIL, out theErrorMessage))
													throw new ErrorMessageException(theErrorMessage);

												// One RRIN row gives the encoded value, plus a space
												// and UNITAMIS_TXC when the value is not empty.
												// Example: value 12 and unit kg give "12 kg". With
												// no RRIN row, VISPRESU_SNG still writes the prefix
												// and suffix with nothing between them.
												if (theINDICATORERIL.Rows.Count == 1)
												{
													string theVALORE = theINDICATORERIL.Rows[0]["VALTESTO_TXX"].ToString();

													// caso di visualizzazione indicatore non nullo
													if (theRSEG.PREFISSO_TXX != null) theTestoHTML += theRSEG.PREFISSO_TXX;
													// Only indicator values are HTML-encoded; configured
													// texts such as TXTHTML_TXX, titles and prefixes go
													// in as markup.
													theTestoHTML += System.Web.HttpUtility.HtmlEncode(theVALORE);
													if ((theVALORE != null) && (theVALORE != "") && (theRSEG.UNITAMIS_TXC != null)) theTestoHTML += " " + theRSEG.UNITAMIS_TXC;
													if (theRSEG.SUFFISSO_TXX != null) theTestoHTML += theRSEG.SUFFISSO_TXX;
												}
												else if ((theINDICATORERIL.Rows.Count == 0) && (theRSEG.VISPRESU_SNG))
												{
													// caso di visualizzazione indicatore nullo!
													if (theRSEG.PREFISSO_TXX != null) theTestoHTML += theRSEG.PREFISSO_TXX;
													if (theRSEG.SUFFISSO_TXX != null) theTestoHTML += theRSEG.SUFFISSO_TXX;
												}
												break;
											// A GRAFICO segment writes only its DIDASCAL_TXG
											// caption between prefix and suffix.
											case "GRAFICO": // tipo grafico
												if (theRSEG.DIDASCAL_TXG == null) continue;

												if (theRSEG.PREFISSO_TXX != null) theTestoHTML += theRSEG.PREFISSO_TXX;
												theTestoHTML += theRSEG.DIDASCAL_TXG;
												if (theRSEG.SUFFISSO_TXX != null) theTestoHTML += theRSEG.SUFFISSO_TXX;
												break;
											case "IMMAGINE": // tipo immagine
												// The image is reached through FPTR and then FILE.
												// The FILE's NOME_TXG becomes the src, and the
												// caption is used for both title and alt.
												if ((theRSEG.DIDASCAL_TXG == null) || (theRSEG.IDFPTRIM_UID == null)) continue;

												FPTR theFPTR = new FPTR();
												theFPTR.ID_RGD = theRSEG.IDFPTRIM_UID;
												if (!theFPTR.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

												FILE theFILE = new FILE();
												theFILE.ID_RGD = theFPTR.IDFILE_UID;
												if (!theFILE.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

												if (theRSEG.PREFISSO_TXX != null) theTestoHTML += theRSEG.PREFISSO_TXX;
												theTestoHTML += "<img src=\"" + theFILE.NOME_TXG + "\" title=\"" + theRSEG.DIDASCAL_TXG + "\" alt=\"" + theRSEG.DIDASCAL_TXG + "\" />";
												if (theRSEG.SUFFISSO_TXX != null) theTestoHTML += theRSEG.SUFFISSO_TXX;
												break;
										}
									}
								}

								// testo in uscita dopo i segmenti del capitolo
								if (theRCAP.INNSUFF_TXX != null) theTestoHTML += theRCAP.INNSUFF_TXX + Environment.NewLine;

								// testo in uscita dopo il capitolo del report
								if (theRCAP.OUTSUFF_TXX != null) theTestoHTML += theRCAP.OUTSUFF_TXX + Environment.NewLine;
							}
						}

						// testo in entrata dopo i capitoli della sezione del report
						if (theRSEZ.INNSUFF_TXX != null) theTestoHTML += theRSEZ.INNSUFF_TXX + Environment.NewLine;

						// testo in uscita dopo la sezione del report
						if (theRSEZ.OUTSUFF_TXX != null) theTestoHTML += theRSEZ.OUTSUFF_TXX + Environment.NewLine;
					}
				}

				// A final replace turns ", ." into "."; for example "a, b, ." becomes "a, b.".
				theTestoHTML = theTestoHTML.Replace(", .", ".");

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				// On failure the HTML is null, not the partial text built so far.
				theTestoHTML = null;
				return false;
			}
		}
	}
}
