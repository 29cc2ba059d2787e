/*
 * Holds a registration record with company, person, contact and address fields, and turns a
 * verified registration into a contact. VerifyAndCreateContact runs every step inside one SQL
 * transaction that it opens itself. It stamps the server date and the caller's transaction data on
 * this record and updates it, then creates a CONT copied from these fields. After that come, each
 * only when asked for, a SOTT subscription with its consents and SAUT authorizations, CNGR group
 * links, and the removal of the email from a blacklist. The same server date is used for every
 * date it writes, and any failed step returns false with nothing committed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	[TableBinding("MDL_SEG_REGP")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-REGP")]
	public class REGP : BoundEntity
	{

		[FieldBinding("AZNDNOME_DNM", null, true, true, "Denominazione Azienda")]
		[FieldRuleString("DNM", false, null)]
		[PartNumber("IN1376KD")]
		public string AZNDNOME_DNM;

		[FieldBinding("EMAIL1___EML", null, true, true, "Email 1")]
		[FieldRuleString("EML", true, null)]
		[PartNumber("IN4376KD")]
		public string EMAIL1_EML;

		[FieldBinding("FAX1_____FAX", null, true, true, "Fax 1")]
		[FieldRuleString("FAX", false, null)]
		[PartNumber("IN5376KD")]
		public string FAX1_FAX;

		[FieldBinding("PEC______EML", null, true, true, "Email PEC")]
		[FieldRuleString("EML", false, null)]
		[PartNumber("IN8376KD")]
		public string PEC_EML;

		[FieldBinding("PERSCOGN_COG", null, true, true, "Cognome Persona")]
		[FieldRuleString("COG", true, null)]
		[PartNumber("IN9376KD")]
		public string PERSCOGN_COG;

		[FieldBinding("PERSDNAS_DTN", null, true, true, "Data Nascita Persona")]
		[FieldRuleDate(567709344000000000L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("JN0376KD")]
		public DateTime? PERSDNAS_DTN;

		[FieldBinding("PERSNOME_NOM", null, true, true, "Nome Persona")]
		[FieldRuleString("NOM", true, null)]
		[PartNumber("JN1376KD")]
		public string PERSNOME_NOM;

		[FieldBinding("PERSSESS_SEX", null, true, true, "Sesso Persona")]
		[FieldRuleString("SEX", false, null)]
		[PartNumber("JN2376KD")]
		public string PERSSESS_SEX;

		[FieldBinding("PERSTITL_TXG", null, true, true, "Titolo Persona")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("JN3376KD")]
		public string PERSTITL_TXG;

		[FieldBinding("TELEF1___TEL", null, true, true, "Telefono 1")]
		[FieldRuleString("TEL", false, null)]
		[PartNumber("JN4376KD")]
		public string TELEF1_TEL;

		[FieldBinding("TELEF2___TEL", null, true, true, "Telefono 2")]
		[FieldRuleString("TEL", false, null)]
		[PartNumber("JN5376KD")]
		public string TELEF2_TEL;

		[FieldBinding("CAP______CAP", null, true, true, "CAP")]
		[FieldRuleString("CAP", false, null)]
		[PartNumber("JN6376KD")]
		public string CAP_CAP;

		[FieldBinding("COMUNE___CIT", null, true, true, "Comune")]
		[FieldRuleString("CIT", false, null)]
		[PartNumber("JN7376KD")]
		public string COMUNE_CIT;

		[FieldBinding("NAZIONE__NZE", null, true, true, "Nazione")]
		[FieldRuleString("NZE", false, null)]
		[PartNumber("JN8376KD")]
		public string NAZIONE_NZE;

		[FieldBinding("PROVINC__TXC", null, true, true, "Provincia")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("JN9376KD")]
		public string PROVINC_TXC;

		[FieldBinding("REGIONE__TXC", null, true, true, "Regione")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("KN0376KD")]
		public string REGIONE_TXC;

		[FieldBinding("STATO____NZE", null, true, true, "Stato")]
		[FieldRuleString("NZE", false, null)]
		[PartNumber("KN1376KD")]
		public string STATO_NZE;

		[FieldBinding("VIAPIAZZ_IND", null, true, true, "Via-Piazza")]
		[FieldRuleString("IND", false, null)]
		[PartNumber("KN2376KD")]
		public string VIAPIAZZ_IND;

		[FieldBinding("DATAVERI_DTC", null, true, true, "Data verifica")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("KN3376KD")]
		public DateTime? DATAVERI_DTC;

		[FieldBinding("DATITRAN_TXX", null, true, true, "Dati transazione di verifica")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("KN4376KD")]
		public string DATITRAN_TXX;

		[FieldBinding("QUALIFIC_TXG", null, true, true, "Qualifica")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("KN6376KD")]
		public string QUALIFIC_TXG;

		[FieldBinding("SETTORE__TXG", null, true, true, "Settore")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("KN7376KD")]
		public string SETTORE_TXG;

		[FieldBinding("REGDATA__TXX", null, false, false, "Dati di regstrazione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("MN0376MD")]
		public string REGDATA_TXX;

		/// <summary>
		/// Returns true only after the commit; otherwise it returns false with theErrorMessage set,
		/// either from the step that failed or built from a thrown exception. Each of the four
		/// optional arguments may be null, and a null one skips its part of the work.
		/// </summary>
		public bool VerifyAndCreateContact(string theIdInformativa, List<string> theTrattamentiOpzionali, List<string> theGruppi, string theTransactionData, string theBlackList, out ErrorMessage theErrorMessage)
		{
			try
			{

				SqlTransaction aSqlTransaction = SqlServerDriver.GetTransaction();
				// The connection is kept here because SqlTransaction.Connection turns null once
				// the transaction is committed or rolled back, and the finally block still has to
				// close it.
				SqlConnection aSqlConnection = aSqlTransaction.Connection;

				try
				{
					DateTime? aServerDate = null;

					// This one server date becomes the verification date here and later the
					// subscription and authorization dates, so all records written by one call
					// share one timestamp.
					if (!SqlServerDriver.GetServerDate(out aServerDate, aSqlTransaction, out theErrorMessage))
					{
						return false;
					}

					DATAVERI_DTC = aServerDate;
					DATITRAN_TXX = theTransactionData;

					// The verification is saved first, in the same transaction, so a later failure
					// undoes it as well.
					if (Update(aSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						return false;
					}

					CONT aCont = new CONT();

					aCont.TIPO_TXC = "P";

					aCont.CAP1_CAP = CAP_CAP;
					aCont.CITTA1_CIT = COMUNE_CIT;
					aCont.EMAIL1_EML = EMAIL1_EML;
					aCont.FAX1_FAX = FAX1_FAX;
					aCont.NAZIONE1_NZE = NAZIONE_NZE;
					aCont.PEC_EML = PEC_EML;
					aCont.PERSCOGN_COG = PERSCOGN_COG;
					aCont.PERSDNAS_DTN = PERSDNAS_DTN;
					aCont.PERSNOME_NOM = PERSNOME_NOM;
					aCont.PERSSESS_SEX = PERSSESS_SEX;
					aCont.PERSTITL_TXG = PERSTITL_TXG;
					aCont.TELEF1_TEL = TELEF1_TEL;
					aCont.TELEF2_TEL = TELEF2_TEL;
					aCont.INDIR1_IND = VIAPIAZZ_IND;
					// Links the new contact back to this registration.
					aCont.IDREGP_UID = ID_RGD;

					// The note is built only when a company name exists. Company "Alfa" with
					// qualification "Tecnico" gives "Lavora presso Alfa Tecnico", and without a
					// qualification it gives "Lavora presso Alfa". With no company the note stays
					// null whatever the qualification.
					aCont.NOTE_NOT = AZNDNOME_DNM != null ? "Lavora presso " + AZNDNOME_DNM + (QUALIFIC_TXG != null ? " " + QUALIFIC_TXG : "") : null;

					if (aCont.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						return false;
					}

					// The subscription, its consents and the optional treatments are created only
					// when an informativa id is passed; treatment ids given without one are
					// ignored.
					if (theIdInformativa != null)
					{
						SOTT aSottoscrizione = new SOTT();

						aSottoscrizione.DATASOTT_DTC = aServerDate;
						aSottoscrizione.IDINFO_UID = theIdInformativa;
						// The subscription points at the contact just created, whose ID_RGD is
						// read after its Create succeeded.
						aSottoscrizione.IDCONTAT_UID = aCont.ID_RGD;

						aSottoscrizione.DATITRAN_TXG = theTransactionData;
						aSottoscrizione.MEZZO_TXG = "WEB";

						if (aSottoscrizione.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							return false;
						}

						if (!aSottoscrizione.CreaConsensi(aSqlTransaction, null, out theErrorMessage))
						{
							return false;
						}

						if (theTrattamentiOpzionali != null)
						{
							// Each entry, duplicates included, goes to its own SAUT Create under
							// this subscription, and the first failure ends the loop and the whole
							// call.
							foreach (string anId in theTrattamentiOpzionali)
							{
								SAUT anAutorizzazione = new SAUT();

								anAutorizzazione.ID_RGD = null;
								anAutorizzazione.IDSOTT_UID = aSottoscrizione.ID_RGD;
								anAutorizzazione.IDINSC_UID = anId;
								// The cast needs a value; a null server date would throw here, and
								// the outer catch would turn that into the returned error.
								anAutorizzazione.DATAAUTO_DTC = (DateTime)aServerDate;

								if (anAutorizzazione.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								{
									return false;
								}
							}
						}
					}

					if (theGruppi != null)
					{
						// One CNGR per group id links the contact to that group; the first failed
						// Create ends the call.
						foreach (string anId in theGruppi)
						{
							CNGR aContattoGruppo = new CNGR();
							aContattoGruppo.CONTID_UID = aCont.ID_RGD;
							aContattoGruppo.GRUPID_UID = anId;

							if (aContattoGruppo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								return false;
							}
						}
					}

					// Both a blacklist id and a primary email are needed. The blacklist is read by
					// its id before its records for EMAIL1_EML are deleted, and a failed read
					// stops the call.
					if (theBlackList != null  && EMAIL1_EML != null)
					{
						BLKL aBlacklist = new BLKL();
						aBlacklist.ID_RGD = theBlackList;
						if (!aBlacklist.Read(aSqlTransaction, out theErrorMessage))
						{
							return false;
						}

						if (!aBlacklist.DeleteEmailRecords(aSqlTransaction, EMAIL1_EML, out theErrorMessage))
						{
							return false;
						}
					}

					// Reached only when every step above succeeded.
					aSqlTransaction.Commit();
				}
				catch (Exception e)
				{
					// Rolled back before rethrowing; the outer catch then turns the exception into
					// the returned error.
					aSqlTransaction.Rollback();
					throw e;
				}
				finally
				{
					// A connection that is still set means neither Commit nor Rollback ran, which
					// is the case for each early return false above. The open work is rolled back
					// here, and the connection is closed on every path.
					if (aSqlTransaction.Connection != null)
					{
						aSqlTransaction.Rollback();
					}
					aSqlConnection.Close();
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
	}
}
