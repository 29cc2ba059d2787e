/*
 * Entity bound to table ERP_RAG_CFGI that holds a date-bounded ledger configuration: account ids
 * plus customer and supplier account prefixes. Its methods find the configuration valid at a date,
 * import ledger rows from a spreadsheet into SCGI records, annotate movements and invoices of an
 * exercise, post opening balances from the previous exercise's closing, and renumber progressives.
 * Each public method returns a bool with an ErrorMessage out: inner failures are thrown as
 * ErrorMessageException and caught once at the end. Import and account lookup read this instance's
 * prefixes and account ids, so it must be loaded before they run.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using D360V4.Core;
using D360V4.Service;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.RAG.Queries;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.GES.Queries;

namespace Beltevan.SDK.Core.Modules.RAG.Classes
{
  [TableBinding("ERP_RAG_CFGI", false, true, false),ModelNumber("TELNEREX-PRJ-ERP-RAG-CFGI")]
  public class CFGI : BoundEntity
  {
    /// <summary>
    /// This field and the other IDCOGI*_UID fields carry ParentBinding to COGI, so they hold COGI
    /// record ids; their bound labels name VAT on sales, VAT on purchases, bank charges, opening
    /// balance, closing balance and economic closing balance.
    /// </summary>
    [FieldBinding("IDCOGIIV_UID", null, false, true, "Id Conto IVA su vendite"),FieldRuleString("UID", true),ParentBinding(typeof(COGI)),PartNumber("NN0396QD")]
			public string IDCOGIIV_UID;
    [FieldBinding("IDCOGIIA_UID", null, false, true, "Id Conto IVA su acquisti"),FieldRuleString("UID", true),ParentBinding(typeof(COGI)),PartNumber("NN1396QD")]
			public string IDCOGIIA_UID;
    [FieldBinding("IDCOGIOB_UID", null, false, true, "Id Conto oneri bancari"),FieldRuleString("UID", true),ParentBinding(typeof(COGI)),PartNumber("NN2396QD")]
			public string IDCOGIOB_UID;
    [FieldBinding("IDCOGIBA_UID", null, false, true, "Id Conto bilancio apertura"),FieldRuleString("UID", true),ParentBinding(typeof(COGI)),PartNumber("NN3396QD")]
			public string IDCOGIBA_UID;
    [FieldBinding("IDCOGIBC_UID", null, false, true, "Id Conto bilancio chiusura"),FieldRuleString("UID", true),ParentBinding(typeof(COGI)),PartNumber("NN4396QD")]
			public string IDCOGIBC_UID;
    /// <summary>
    /// Start and end of the validity window; GETCONFGIORNATTIVA picks the configuration by a
    /// reference date.
    /// </summary>
    [FieldBinding("DATAINIZ_DTG", null, true, true, "Data inizio validità"),FieldRuleDate("DTG", true, 0),PartNumber("MN6396QD")]
			public DateTime? DATAINIZ_DTG;
    [FieldBinding("DATAFINE_DTG", null, true, true, "Data fine validità"),FieldRuleDate("DTG", true, 0),PartNumber("MN7396QD")]
			public DateTime? DATAFINE_DTG;
    /// <summary>
    /// Only the length of this prefix and of PREFCLIE_TXG is used, in CercaConto, to cut the
    /// leading characters of "/f" and "/c" codes.
    /// </summary>
    [FieldBinding("PREFFORN_TXG", null, false, true, "Prefisso conto fornitori"),FieldRuleString("TXG", true),PartNumber("MN8396QD")]
			public string PREFFORN_TXG;
    [FieldBinding("PREFCLIE_TXG", null, false, true, "Prefisso conto clienti"),FieldRuleString("TXG", true),PartNumber("MN9396QD")]
			public string PREFCLIE_TXG;
    [FieldBinding("IDCOGISC_UID", null, false, true, "Id Conto Saldo Economico Chiusura"),FieldRuleString("UID", true),ParentBinding(typeof(COGI)),PartNumber("YN9396QD")]
			public string IDCOGISC_UID;

		/// <summary>
		/// Works only through its out parameter, not this instance. Zero rows yields theCFGI null
		/// and still returns true, so callers must check for null; more than one row for the date
		/// is a LogicalViolation. theSqlTransaction may be null, as RiportaSaldiApertura passes.
		/// </summary>
		public bool TELNEREX_GetConfigurazioneAttiva(SqlTransaction theSqlTransaction, DateTime? theDataRiferimento, out CFGI theCFGI, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage lErrorMessage = null;

				DataTable lDataTable = null;

				// A null reference date falls back to the current date and time.
				if (!SqlServerDriver.ReadCustomTable(new Queries.GETCONFGIORNATTIVA()
				{
					INPUT_DATARIF = { Value = theDataRiferimento.HasValue ? theDataRiferimento.Value : DateTime.Now },
				}, theSqlTransaction, out lDataTable, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (lDataTable.Rows.Count == 0)
					theCFGI = null;
				else if (lDataTable.Rows.Count == 1)
				{
					theCFGI = new CFGI();

					theCFGI.LoadFromDataRow(lDataTable.Rows[0]);
				}
				else
					throw new ErrorMessageException(new ErrorMessage("Sono presenti più configurazioni del libro giornale per la stessa data", ErrorMessage.ErrorMessageTypes.LogicalViolation));

				theErrorMessage = null;
				return true;
			}
			catch (Exception lEx)
			{
				// On any failure the out configuration is cleared, so callers never get a
				// half-loaded object.
				theErrorMessage = new ErrorMessage(lEx);

				theCFGI = null;

				return false;
			}
		}
		/// <summary>
		/// Reads the spreadsheet into a DataTable and passes each row to CreaScrittura. The first
		/// failing row stops the loop and the method returns false; rows handled before it are not
		/// revisited here.
		/// </summary>
		public bool TELNEREX_ImportaScritture(string theDocumentPath, out ErrorMessage theErrorMessage) 
		{
			try
      {
				ErrorMessage lErrorMessage = null;

				DataTable lDataTable = null;

				if (!ExcelProcessor.GetDataTable(theDocumentPath, out lDataTable, true, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (ProgressManager != null)
					ProgressManager.StartProgress("Importazione scritture", lDataTable.Rows.Count);

				try
				{
					foreach (DataRow lDataRow in lDataTable.Rows)
					{
						if (!CreaScrittura(lDataRow, out lErrorMessage))
							throw new ErrorMessageException(lErrorMessage);
						
						// A false from ProgressAndContinue ends the loop early, yet the method
						// still returns true, so a cancel counts as success.
						if (ProgressManager != null)
							if (!ProgressManager.ProgressAndContinue())
								break;
					}
				}
				catch (Exception lEx)
				{
					throw lEx;
				}
				finally
				{
					// EndProgress sits in finally so the progress display closes on success,
					// cancel and error alike.
					if (ProgressManager != null)
						ProgressManager.EndProgress();
				}

				theErrorMessage = null;
				return true;
      }
			catch (Exception lEx)
			{
				theErrorMessage = new ErrorMessage(lEx);
				return false;
      }
		}
		/// <summary>
		/// GETENTITADAANNOTARE returns rows with TIPO and ID for the exercise. TIPO "M" reads a
		/// MOVM, "FA" a FATT and "FP" a FPAS, then calls its TELNEREX_Annota; any other TIPO is
		/// skipped without error.
		/// </summary>
		public bool TELNEREX_AnnotaAutomaticamente(string theIdEsercizio, out ErrorMessage theErrorMessage) 
		{
			try
      {
				ErrorMessage lErrorMessage = null;

				DataTable lDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new GETENTITADAANNOTARE()
				{
					INPUT_IDESER = { Value = theIdEsercizio },
				}, out lDataTable, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (ProgressManager != null)
					ProgressManager.StartProgress("Annotazione automatica", lDataTable.Rows.Count);

				try
				{
					foreach (DataRow lDataRow in lDataTable.Rows)
					{
						string lTipo = lDataRow["TIPO"].ToString();
						string lId = lDataRow["ID"].ToString();

						switch (lTipo)
						{
							case "M":
								MOVM lMOVM = new MOVM();
								lMOVM.ID_RGD = lId;
								if (!lMOVM.Read(out lErrorMessage))
									throw new ErrorMessageException(lErrorMessage);

								// A MOVM with IDMVGIRO_UID set is first checked with
								// MOVIMANNOTATO; if that query's first cell is true the row is
								// skipped by continue, which also skips the progress step for it.
								if (lMOVM.IDMVGIRO_UID != null)
								{
									// foreach captured the outer Rows collection when the loop
									// began, so reusing lDataTable here does not change which rows
									// are iterated.
									lDataTable = null;

									if (!SqlServerDriver.ReadCustomTable(new MOVIMANNOTATO()
									{
										INPUT_IDMOVM = { Value = lMOVM.ID_RGD },
									}, out lDataTable, out lErrorMessage))
										throw new ErrorMessageException(lErrorMessage);

									if ((bool)lDataTable.Rows[0][0])
										continue;
								}

								if (!lMOVM.TELNEREX_Annota(out lErrorMessage))
									throw new ErrorMessageException(lErrorMessage);
								break;
							case "FA":
								FATT lFATT = new FATT();
								lFATT.ID_RGD = lId;
								if (!lFATT.Read(out lErrorMessage))
									throw new ErrorMessageException(lErrorMessage);

								if (!lFATT.TELNEREX_Annota(out lErrorMessage))
									throw new ErrorMessageException(lErrorMessage);
								break;
							case "FP":
								FPAS lFPAS = new FPAS();
								lFPAS.ID_RGD = lId;
								if (!lFPAS.Read(out lErrorMessage))
									throw new ErrorMessageException(lErrorMessage);

								if (!lFPAS.TELNEREX_Annota(out lErrorMessage))
									throw new ErrorMessageException(lErrorMessage);
								break;
						}

						if (ProgressManager != null)
							if (!ProgressManager.ProgressAndContinue())
								break;
					}
				}
				catch (Exception lEx)
				{
					throw lEx;
				}
				finally
				{
					if (ProgressManager != null)
						ProgressManager.EndProgress();
				}

				theErrorMessage = null;
				return true;
      }
			catch (Exception lEx)
			{
				theErrorMessage = new ErrorMessage(lEx);
				return false;
      }
		}
		/// <summary>
		/// Reads the current exercise and finds the previous one by querying at one day before its
		/// start. It loads the configuration active at the previous exercise's start and uses its
		/// IDCOGIBC_UID to read that exercise's closing entries. Each closing row becomes two SCGI
		/// entries dated on the current start date.
		/// </summary>
		public bool TELNEREX_RiportaSaldiApertura(string theIdEsercizio, out ErrorMessage theErrorMessage) 
		{
			try
			{
				ErrorMessage lErrorMessage = null;

				// prendo la data inizio esercizio

				ESER lESERCorrente = new ESER();
				lESERCorrente.ID_RGD = theIdEsercizio;

				if (!lESERCorrente.Read(out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);


				DataTable lDataTable = null;

				// DATAINIZ_DTC is cast, so the current exercise needs a start date. Subtracting 24
				// hours from a start at midnight on the 1st gives midnight on the last day of the
				// previous month.
				if (!SqlServerDriver.ReadCustomTable(new GETESERCIZIOBYDATA()
				{
					INPUT_DATARIF = { Value = ((DateTime)lESERCorrente.DATAINIZ_DTC).Subtract(new TimeSpan(24, 0, 0)) },
				}, null, out lDataTable, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (lDataTable.Rows.Count == 0)
					throw new ErrorMessageException(new ErrorMessage("Esercizio precedente non configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

				// Only the first column of the first row is used as the previous exercise id.
				string lIdESERPrecedente = lDataTable.Rows[0][0].ToString();


				ESER lESERPrecedente = new ESER();
				lESERPrecedente.ID_RGD = lIdESERPrecedente;

				if (!lESERPrecedente.Read(out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);


				CFGI lCFGI = new CFGI();

				// No transaction is passed, and the configuration is chosen by the previous
				// exercise's start date, not the current one.
				if (!lCFGI.TELNEREX_GetConfigurazioneAttiva(null, lESERPrecedente.DATAINIZ_DTC, out lCFGI, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				lDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new GETCHIUSUREESERCIZIO()
				{
					INPUT_IDESER = { Value = lIdESERPrecedente },
					INPUT_IDCOGI = { Value = lCFGI.IDCOGIBC_UID },
				}, out lDataTable, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (ProgressManager != null)
					ProgressManager.StartProgress("Annotazione saldi di apertura", lDataTable.Rows.Count);

				try
				{
					foreach (DataRow lDataRow in lDataTable.Rows)
					{
						SCGI lSCGI = new SCGI();
						lSCGI.LoadFromDataRow(lDataRow);

						SCGI lSCGI1 = new SCGI();

						// The opening account comes from this instance's IDCOGIBA_UID, not from
						// lCFGI. A closing row on account X with DARE 100 and AVERE 0 yields an
						// entry on this account with DARE 100, counter account X.
						lSCGI1.IDCOGI_UID = IDCOGIBA_UID;
						lSCGI1.IDCOGICP_UID = lSCGI.IDCOGI_UID;
						lSCGI1.DARE_IMP = lSCGI.DARE_IMP;
						lSCGI1.AVERE_IMP = lSCGI.AVERE_IMP;
						lSCGI1.DESCRIZ_TXG = "SALDO APERTURA AL " + lESERCorrente.DATAINIZ_DTC.Value.ToString("dd/MM/yyyy");
						lSCGI1.DATA_DTG = lESERCorrente.DATAINIZ_DTC;

						if (lSCGI1.Create(out lErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(lErrorMessage);


						// The mirror entry on account X swaps the amounts: from DARE 100, AVERE 0
						// it writes DARE 0, AVERE 100, with the opening account as counterpart.
						SCGI lSCGI2 = new SCGI();

						lSCGI2.IDCOGI_UID = lSCGI.IDCOGI_UID;
						lSCGI2.IDCOGICP_UID = IDCOGIBA_UID;
						lSCGI2.DARE_IMP = lSCGI.AVERE_IMP;
						lSCGI2.AVERE_IMP = lSCGI.DARE_IMP;
						lSCGI2.DESCRIZ_TXG = "SALDO APERTURA AL " + lESERCorrente.DATAINIZ_DTC.Value.ToString("dd/MM/yyyy");
						lSCGI2.DATA_DTG = lESERCorrente.DATAINIZ_DTC;

						if (lSCGI2.Create(out lErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(lErrorMessage);

						if (ProgressManager != null)
							if (!ProgressManager.ProgressAndContinue())
								break;
					}
				}
				catch (Exception lEx)
				{
					throw lEx;
				}
				finally
				{
					if (ProgressManager != null)
						ProgressManager.EndProgress();
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception lEx)
			{
				theErrorMessage = new ErrorMessage(lEx);
				return false;
			}
		}

		/// <summary>
		/// GETMOVIMENTISUCCESSIVI returns the SCGI rows after the given progressive in the
		/// exercise; they are renumbered consecutively in the query's row order. With
		/// theNumeroProgressivo 5 and three rows, they get 5, 6 and 7. theProgressManager is used
		/// without a null check, so the caller must supply one.
		/// </summary>
		public bool TELNEREX_AggiornaProgressiviPerEliminazione(IProgressManager theProgressManager, string theIdEsercizio, long theNumeroProgressivo, out ErrorMessage theErrorMessage)
		{
			try
			{
				// theErrorMessage is set first because it doubles as the out target of the calls
				// below.
				theErrorMessage = null;

				DataTable lDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTISUCCESSIVI()
				{
					INPUT_IDESER = { Value = theIdEsercizio },
					INPUT_PROGRESSIVO = { Value = theNumeroProgressivo },
				}, out lDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				theProgressManager.StartProgress("Aggiornamento Progressivi", lDataTable.Rows.Count);

				try
				{
					// Starts one below the given number so the first increment assigns
					// theNumeroProgressivo itself.
					long lNuovoProgressivo = theNumeroProgressivo - 1;

					foreach (DataRow lDataRow in lDataTable.Rows)
					{
						SCGI lSCGI = new SCGI();
						lSCGI.LoadFromDataRow(lDataRow);

						lNuovoProgressivo = lNuovoProgressivo + 1;

						lSCGI.NUMPROG_ING = lNuovoProgressivo;

						if (lSCGI.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);

						if (!theProgressManager.ProgressAndContinue())
							break;
					}
				}
				catch (Exception lEx)
				{
					throw lEx;
				}
				finally
				{
					theProgressManager.EndProgress();
				}

				return true;
			}
			catch (Exception lEx)
			{
				theErrorMessage = new ErrorMessage(lEx);
				return false;
			}
		}

		/// <summary>
		/// Reads the named spreadsheet columns through ExcelProcessor conversions and creates one
		/// SCGI entry. The main account must resolve or the row fails; the counter account is
		/// looked up only when its code is not an empty string, and once looked up it must resolve
		/// too.
		/// </summary>
		private bool CreaScrittura(DataRow theDataRowExcel, out ErrorMessage theErrorMessage) 
		{
			try
      {
				ErrorMessage lErrorMessage = null;

				long lNumProgressivo = ExcelProcessor.ExcelValueToLong(theDataRowExcel["PROGRESSIVO"].ToString());
				DateTime? lData = ExcelProcessor.ExcelValueToDateTime(theDataRowExcel["DATA"].ToString());
				string lIdContoCodice = ExcelProcessor.ExcelValueToString(theDataRowExcel["CONTO"].ToString());
				string lIdContoNome = ExcelProcessor.ExcelValueToString(theDataRowExcel["CONTO_NOME"].ToString());
				string lDescrizione = ExcelProcessor.ExcelValueToString(theDataRowExcel["DESCRIZIONE"].ToString());
				DateTime? lDataDoc = ExcelProcessor.ExcelValueToDateTime(theDataRowExcel["DATA_DOC"].ToString());
				string lNumeroDoc = ExcelProcessor.ExcelValueToString(theDataRowExcel["NUMERO_DOC"].ToString());
				decimal lDare = ExcelProcessor.ExcelValueToDecimal(theDataRowExcel["DARE"].ToString());
				decimal lAvere = ExcelProcessor.ExcelValueToDecimal(theDataRowExcel["AVERE"].ToString());
				string lIdContoContropartitaCodice = ExcelProcessor.ExcelValueToString(theDataRowExcel["CONTROPARTITA"].ToString());
				string lIdContoContropartitaNome = ExcelProcessor.ExcelValueToString(theDataRowExcel["CONTROPARTITA_NOME"].ToString());


				COGI lCont = null;
				if (!CercaConto(lIdContoCodice, lIdContoNome, out lCont, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (lCont == null)
					throw new ErrorMessageException(new ErrorMessage("Il conto \"" + lIdContoCodice + "\" non è disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));


				COGI lContContropartita = null;
				if (lIdContoContropartitaCodice != String.Empty)
				{
					if (!CercaConto(lIdContoContropartitaCodice, lIdContoContropartitaNome, out lContContropartita, out lErrorMessage))
						throw new ErrorMessageException(lErrorMessage);

					if (lContContropartita == null)
						throw new ErrorMessageException(new ErrorMessage("Il conto \"" + lIdContoContropartitaCodice + "\" non è disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}


				SCGI lSCGI = new SCGI();
				lSCGI.NUMPROG_ING = lNumProgressivo;
				lSCGI.DATA_DTG = lData;
				lSCGI.DESCRIZ_TXG = lDescrizione;
				lSCGI.AVERE_IMP = lAvere;
				lSCGI.DARE_IMP = lDare;
				lSCGI.DATADOC_DTG = lDataDoc;
				lSCGI.NUMDOC_TXG = lNumeroDoc;
				// No counter code leaves IDCOGICP_UID null.
				lSCGI.IDCOGICP_UID = lContContropartita == null ? null : lContContropartita.ID_RGD;
				lSCGI.IDCOGI_UID = lCont.ID_RGD;

				if (lSCGI.Create(out lErrorMessage) != BoundEntity.CreateResult.Success)
					throw new ErrorMessageException(lErrorMessage);

				theErrorMessage = null;
				return true;
			}
			catch (Exception lEx)
			{
				theErrorMessage = new ErrorMessage(lEx);
				return false;
			}
		}
		/// <summary>
		/// Tries TELNEREX_GetConto first. If nothing is found, a case-insensitive suffix decides
		/// the fallback: "/c" a customer account, "/f" a supplier account, "/g" a management
		/// account created under theNomeContoPerNuovo when needed. If none applies, theCOGI is null
		/// and the method still returns true; CreaScrittura turns that null into an error.
		/// </summary>
		private bool CercaConto(string theCodiceConto, string theNomeContoPerNuovo, out COGI theCOGI, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage lErrorMessage = null;
		
				COGI lCOGI = new COGI();

				if (!lCOGI.TELNEREX_GetConto(null, this, theCodiceConto, out lCOGI, out lErrorMessage))
					throw new ErrorMessageException(lErrorMessage);

				if (lCOGI == null)
				{
					// verifico i codici speciali

					if (theCodiceConto.ToLower().EndsWith("/c"))
					{
						// Dropping the two-character suffix comes before cutting the prefix: with
						// a one-character PREFCLIE_TXG, "C123/c" becomes "C123" and then "123".
						string lCodCliente = theCodiceConto.Remove(theCodiceConto.Length - 2);

						// elimino la parte del prefisso
						lCodCliente = lCodCliente.Substring(PREFCLIE_TXG.Length);

						// cerco il codice cliente
						CUST lCUST = new CUST();

						if (!lCUST.TELNEREX_GetClienteByCodiceAlfanumerico(lCodCliente, out lCUST, out lErrorMessage))
							throw new ErrorMessageException(lErrorMessage);

						// An unknown customer code leaves lCOGI null instead of raising an error.
						if (lCUST != null)
						{
							// annoto sul clienti
							lCOGI = new COGI();

							if (!lCOGI.TELNEREX_GetContoCliente(null, this, lCUST, out lCOGI, out lErrorMessage))
								throw new ErrorMessageException(lErrorMessage);
						}
					}

					// The three suffix tests are separate ifs, but a code ends in only one suffix,
					// so at most one branch runs.
					if (theCodiceConto.ToLower().EndsWith("/f"))
					{
						string lCodFornitore = theCodiceConto.Remove(theCodiceConto.Length - 2);

						// elimino la parte del prefisso
						lCodFornitore = lCodFornitore.Substring(PREFFORN_TXG.Length);

						// cerco il codice fornitore
						FORN lFORN = new FORN();

						if (!lFORN.TELNEREX_GetFornitoreByCodiceAlfanumerico(lCodFornitore, out lFORN, out lErrorMessage))
							throw new ErrorMessageException(lErrorMessage);

						if (lFORN != null)
						{
							// annoto sul fornitore
							lCOGI = new COGI();

							if (!lCOGI.TELNEREX_GetContoFornitore(null, this, lFORN, out lCOGI, out lErrorMessage))
								throw new ErrorMessageException(lErrorMessage);
						}
					}

					if (theCodiceConto.ToLower().EndsWith("/g"))
					{
						// Unlike "/c" and "/f", no prefix is cut here; the code without suffix and
						// the spreadsheet name go to TELNEREX_GetContoGestionale.
						string lCodicePerCreareNuovo = theCodiceConto.Remove(theCodiceConto.Length - 2);

						// annoto sul gestionale
						lCOGI = new COGI();

						if (!lCOGI.TELNEREX_GetContoGestionale(null, this, lCodicePerCreareNuovo, theNomeContoPerNuovo, out lCOGI, out lErrorMessage))
							throw new ErrorMessageException(lErrorMessage);
					}
				}

				theErrorMessage = null;
				theCOGI = lCOGI;
				return true;
			}
			catch (Exception lEx)
			{
				theCOGI = null;
				theErrorMessage = new ErrorMessage(lEx);
				return false;
			}
		}
  }
}
