/*
 * Holds a bank account bound to the MDL_CNT_NCNT table and keeps the running balances of its
 * movements consistent. Each movement has a progressive number within the account. Its balance is
 * the balance stored at the previous number plus its own amount, so every update method reads that
 * previous balance again from the database for each row it rewrites. Three methods rebuild numbers
 * and balances after an amount change, a renumbering or a deletion, and each reports progress
 * through an IProgressManager. The Excel import reads a sheet, takes the row range and column
 * positions from this account's import fields, and creates one movement per row through
 * CreaMovimento.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{

	/// <summary>
	/// Entity whose public fields map to table columns through FieldBinding. ID_RGD is not declared
	/// in this class; it is the account key passed to every query below.
	/// </summary>
	[TableBinding("MDL_CNT_NCNT")]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-NCNT")]
	public class NCNT : BoundEntity
   	{
		#region FIELDS


        /// <summary>
        /// Id of the parent account type; ParentBinding ties it to TCNT.
        /// </summary>
        [FieldBinding("TCNTID___UID", null, true, true, "Id Tipo Conto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TCNT))]
        [PartNumber("NN5356WD")]
        public string TCNTID_UID;
        /// <summary>
        /// Chooses the import order. True walks the selected sheet rows from the top down, false
        /// from the bottom up. The same rows are read either way; only the order in which the
        /// movements are created changes.
        /// </summary>
        [FieldBinding("IMORDTOP_SNG", null, true, true, "Importazione dalla Prima Riga")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN9376GD")]
        public bool IMORDTOP_SNG;
        /// <summary>
        /// 1-based column of the movement description in the imported sheet; CreaMovimento
        /// subtracts 1 to index the DataRow.
        /// </summary>
        [FieldBinding("IMDESCOL_ING", null, true, true, "Importazione Descrizione Colonna")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN0366RD")]
        public long IMDESCOL_ING;
        /// <summary>
        /// GetSummary appends this value in parentheses when it is not null.
        /// </summary>
        [FieldBinding("IBAN_____TXC", null, true, true, "Codice IBAN del Conto")]
        [FieldRuleString(27, 27, null, false)]
        [PartNumber("DN0376GD")]
        public string IBAN_TXC;
        /// <summary>
        /// 1-based column of the movement code. A value of 0 or less means the sheet has no code
        /// column, and then no movement type is looked up.
        /// </summary>
        [FieldBinding("IMCODCOL_ING", null, true, true, "Importazione Codice Colonna")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN9366RD")]
        public long IMCODCOL_ING;
        /// <summary>
        /// Account name, which starts the GetSummary text.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("NN3356WD")]
        public string NOME_TXG;
        /// <summary>
        /// 1-based column of the movement date; an empty cell becomes the current time.
        /// </summary>
        [FieldBinding("IMDATCOL_ING", null, true, true, "Importazione Data Colonna")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN8366RD")]
        public long IMDATCOL_ING;
        [FieldBinding("NUMERO___TXG", null, true, true, "Numero")]
        [FieldRuleString("TXG", false)]
        [PartNumber("NN4356WD")]
        public string NUMERO_TXG;
        /// <summary>
        /// 1-based number of the first sheet row to import; a value of 3 becomes table index 2.
        /// </summary>
        [FieldBinding("IMINRIGA_ING", null, true, true, "Importazione Inizio Riga")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN1366RD")]
        public long IMINRIGA_ING;
        /// <summary>
        /// The last imported index is the row count minus this value. With 50 rows, 1 keeps index
        /// 49 (the last row) and 2 stops at index 48.
        /// </summary>
        [FieldBinding("IMULRIGA_ING", null, true, true, "Importazione Ultima Riga valida contando dalla fine")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("GN0376GD")]
        public long IMULRIGA_ING;
        /// <summary>
        /// 1-based column of the amount; an empty cell becomes 0.
        /// </summary>
        [FieldBinding("IMIMPCOL_ING", null, true, true, "Importazione Importo Colonna")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN7366RD")]
        public long IMIMPCOL_ING;
        [FieldBinding("ISTFINAN_TXG", null, true, true, "Nome Istituto Finanziario")]
        [FieldRuleString("TXG", false)]
        [PartNumber("CN9376GD")]
        public string ISTFINAN_TXG;
        [FieldBinding("BICSWIFT_TXC", null, true, true, "Codice BIC o SWIFT pagamenti internazionali")]
        [FieldRuleString(8, 11, null, false)]
        [PartNumber("DN1376GD")]
        public string BICSWIFT_TXC;
        /// <summary>
        /// Id of the parent COGI record, linked through ParentBinding.
        /// </summary>
        [FieldBinding("IDCOGI___UID", null, true, true, "Id Conto giornale")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.RAG.Classes.COGI))]
        [PartNumber("SN3396QD")]
		public string IDCOGI_UID;
		#endregion
		#region METHODS

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Concatenating a null name adds nothing, so a null name with an IBAN "X" yields "
                // (X)", while "Cassa" with "X" yields "Cassa (X)".
                theSummaryText = NOME_TXG;

                if (IBAN_TXC != null)
                {
                    theSummaryText += " (" + IBAN_TXC + ")";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception becomes an ErrorMessage, with a null text and a false return.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Aggiornamento dell'importo di un movimento e dei saldi conseguenti al cambio di importo.
        /// </summary>
        public bool AggiornaMovimentoAndSaldiByCambioImporto(IProgressManager theProgressManager, MOVM theMovimento, decimal theNuovoImporto, out ErrorMessage theErrorMessage)
        {
            // Saves the new amount and balance of one movement, then recomputes the balances of
            // the rows returned for the later progressives. For example, a previous balance of 100
            // and a new amount of 25 give 125. Any failed query or Update is thrown as
            // ErrorMessageException and handled by the outer catch, which returns false with the
            // message. Rows saved before the failure keep their new values.
            try
            {
                theErrorMessage = null;

                // ottiene il saldo del movimento precedente
                DataTable theDataTableSaldoMovimentoPrecedente = null;
                // Looks up the movement at PROGRESS_ING - 1 in this account. A failed read is
                // thrown so that the outer catch reports it.
                if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTOBYPROGRESSIVO()
                {
                    INPUT_ID_CONTO = { Value = this.ID_RGD },
                    INPUT_PROGRESSIVO = { Value = (theMovimento.PROGRESS_ING - 1) }
                }, out theDataTableSaldoMovimentoPrecedente, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // se il progressivo non è zero - e quindi esiste un movimento precedente - sommo al saldo del movimento precedente il nuovo importo del movimento e lo imposto come saldo del movimento corrente.
                // altrimenti (il progressivo è uguale a zero o il movimento è il primo del conto) lo imposto come saldo del movimento corrente.
                decimal theSaldoMovimentoPrecedente = new decimal();

                // Only exactly one row counts as a previous movement. With zero or several rows
                // the previous balance stays 0, so a first movement gets a balance equal to its
                // own amount.
                if (theDataTableSaldoMovimentoPrecedente.Rows.Count == 1)
                {
                    theSaldoMovimentoPrecedente = (decimal)theDataTableSaldoMovimentoPrecedente.Rows[0]["SALDO____IMP"];
                }

                // The amount is set before the balance because the balance adds the IMPORTO_IMP
                // just assigned.
                theMovimento.IMPORTO_IMP = theNuovoImporto;
                theMovimento.SALDO_IMP = theSaldoMovimentoPrecedente + theMovimento.IMPORTO_IMP;

                // Saved before the later rows are read, so that their previous-balance lookups see
                // this new balance.
                if (theMovimento.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // recupero i movimenti da ricalcolare
                DataTable theDataTableMovimentiDaRicalcolare = null;
                // Reads the rows GETMOVIMENTISUCCESSIVIBYPROGR returns for this account and this
                // movement's progressive number; the loop below recomputes each of them.
                if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTISUCCESSIVIBYPROGR()
                {
                    INPUT_ID_CONTO = { Value = this.ID_RGD },
                    INPUT_PROGRESSIVO = { Value = theMovimento.PROGRESS_ING }
                }, out theDataTableMovimentiDaRicalcolare, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The progress total is the row count. EndProgress in the finally block runs on
                // normal exit, on a break and on an exception.
                theProgressManager.StartProgress("Aggiornamento Progressivi e Saldi", theDataTableMovimentiDaRicalcolare.Rows.Count);
                try
                {
                    // Each row's previous balance is read from the database, not carried in
                    // memory. Every row therefore sees its predecessor's new balance only if the
                    // rows arrive in ascending progressive order. For example, 125 is written
                    // first, and the next row with amount -40 gets 85.
                    foreach (DataRow theDataRow in theDataTableMovimentiDaRicalcolare.Rows)
                    {
                        MOVM theMovimentoCorrente = new MOVM();
                        theMovimentoCorrente.LoadFromDataRow(theDataRow);

                        // ottiene il saldo del movimento precedente
                        DataTable theDataTableSaldoMovimentoPrecedenteCorrente = null;
                        if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTOBYPROGRESSIVO()
                        {
                            INPUT_ID_CONTO = { Value = this.ID_RGD },
                            INPUT_PROGRESSIVO = { Value = (theMovimentoCorrente.PROGRESS_ING - 1) }
                        }, out theDataTableSaldoMovimentoPrecedenteCorrente, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        decimal saldoMovimentoPrecedente = new decimal();

                        if (theDataTableSaldoMovimentoPrecedenteCorrente.Rows.Count == 1)
                        {
                            saldoMovimentoPrecedente = (decimal)theDataTableSaldoMovimentoPrecedenteCorrente.Rows[0]["SALDO____IMP"];
                        }

                        theMovimentoCorrente.SALDO_IMP = saldoMovimentoPrecedente + theMovimentoCorrente.IMPORTO_IMP;

                        if (theMovimentoCorrente.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // A false return stops the loop and the method still returns true. Rows
                        // after the stop keep the balances they had.
                        if (theProgressManager.ProgressAndContinue() == false)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Rethrown after the finally block has closed the progress, so the outer catch
                    // turns it into the returned ErrorMessage.
                    throw ex;
                }
                finally
                {
                    theProgressManager.EndProgress();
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
        /// Aggiornamento dei progressivi e dei saldi conseguenti alla modifica del progressivo di un movimento.
        /// </summary>
        public bool AggiornaProgressiviAndSaldiByCambioProgressivo(IProgressManager theProgressManager, MOVM theMovimento, long theNuovoNumeroProgressivo, out ErrorMessage theErrorMessage)
        {
            // Moves one movement to a new progressive number. First the rows in the range between
            // the old and new number are shifted by one toward the place the movement leaves. Then
            // the movement is saved with its new number, and the balances over the touched range
            // are recomputed. Moving 3 to 6 queries the range with bounds 3 and 7 and decrements
            // those rows, then recomputes over 2 and 7. Moving 6 to 3 uses bounds 2 and 6 and
            // increments, then recomputes over 2 and 7.
            try
            {
                theErrorMessage = null;

                // true se il progressivo aumenta, false se diminuisce
                bool theIsProgressivoIncrementato = false;
                // An equal new and old number counts as not increased and takes the decrease
                // branch.
                if (theNuovoNumeroProgressivo > theMovimento.PROGRESS_ING)
                {
                    theIsProgressivoIncrementato = true;
                }

                // The old number is kept here because theMovimento.PROGRESS_ING is overwritten
                // before the balance pass needs it.
                long theProgressivoMovimentoSelezionato = theMovimento.PROGRESS_ING;

                DataTable theDataTableMovimentiDaAggiornare = new DataTable();

                // An increase asks for bounds from the old number to the new number + 1. A
                // decrease asks for bounds from the new number - 1 to the old number.
                if (theIsProgressivoIncrementato)
                {
                    // recupero tutti i movimenti da aggiornare
                    if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTIRANGEBYPROGRESSIVI()
                    {
                        INPUT_ID_CONTO = { Value = this.ID_RGD },
                        INPUT_PROGRESSIVO_MIN = { Value = theMovimento.PROGRESS_ING },
                        INPUT_PROGRESSIVO_MAX = { Value = theNuovoNumeroProgressivo + 1 }
                    }, out theDataTableMovimentiDaAggiornare, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // recupero tutti i movimenti da aggiornare
                    if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTIRANGEBYPROGRESSIVI()
                    {
                        INPUT_ID_CONTO = { Value = this.ID_RGD },
                        INPUT_PROGRESSIVO_MIN = { Value = theNuovoNumeroProgressivo - 1 },
                        INPUT_PROGRESSIVO_MAX = { Value = theMovimento.PROGRESS_ING }
                    }, out theDataTableMovimentiDaAggiornare, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // scorro la lista dei movimenti con aggiornamento dello stato di avanzamento
                theProgressManager.StartProgress("Aggiornamento Progressivi", theDataTableMovimentiDaAggiornare.Rows.Count);
                try
                {
                    // Every fetched row is saved at once with its number moved by one, opposite to
                    // the direction of the selected movement. The rows between the two positions
                    // thereby take up the number it vacates.
                    foreach (DataRow theDataRow in theDataTableMovimentiDaAggiornare.Rows)
                    {
                        MOVM theMovimentoCorrente = new MOVM();
                        theMovimentoCorrente.LoadFromDataRow(theDataRow);

                        // decremento il progressivo se il numero del progressivo è stato incrementato e viceversa
                        if (theIsProgressivoIncrementato)
                        {
                            theMovimentoCorrente.PROGRESS_ING = theMovimentoCorrente.PROGRESS_ING - 1;

                            if (theMovimentoCorrente.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        else
                        {
                            theMovimentoCorrente.PROGRESS_ING = theMovimentoCorrente.PROGRESS_ING + 1;

                            if (theMovimentoCorrente.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                        // Cancelling here stops the shifting, but the selected movement is still
                        // renumbered and the balance pass still runs.
                        if (theProgressManager.ProgressAndContinue() == false)
                            break;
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

                // setto il nuovo numero progressivo scelto all'utente per il movimento selezionato
                theMovimento.PROGRESS_ING = theNuovoNumeroProgressivo;

                // Saved only after the shift, so the balance pass below finds the movement at its
                // new number.
                if (theMovimento.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // ricalcolo i saldi di tutti i progressivi interessati dal cambio di progressivo
                DataTable theDataTableMovimentiDaRicalcolare = null;

                // The balance range reaches one number past each end of the moved span. An
                // increase from 3 to 6 gives bounds 2 and 7; a decrease from 6 to 3 gives 2 and 7
                // as well.
                if (theIsProgressivoIncrementato)
                {
                    // recupero tutti i movimenti da cui ricalcolare i saldi
                    if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTIRANGEBYPROGRESSIVI()
                    {
                        INPUT_ID_CONTO = { Value = this.ID_RGD },
                        INPUT_PROGRESSIVO_MIN = { Value = theProgressivoMovimentoSelezionato - 1 },
                        INPUT_PROGRESSIVO_MAX = { Value = theNuovoNumeroProgressivo + 1 }
                    }, out theDataTableMovimentiDaRicalcolare, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // recupero tutti i movimenti da cui ricalcolare i saldi
                    if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTIRANGEBYPROGRESSIVI()
                    {
                        INPUT_ID_CONTO = { Value = this.ID_RGD },
                        INPUT_PROGRESSIVO_MIN = { Value = theNuovoNumeroProgressivo - 1 },
                        INPUT_PROGRESSIVO_MAX = { Value = theProgressivoMovimentoSelezionato + 1 }
                    }, out theDataTableMovimentiDaRicalcolare, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // scorro la lista dei movimenti con aggiornamento dello stato di avanzamento
                theProgressManager.StartProgress("Aggiornamento Saldi", theDataTableMovimentiDaRicalcolare.Rows.Count);
                try
                {
                    // Same rule as the amount update: the stored balance at PROGRESS_ING - 1 plus
                    // this row's amount, or just the amount when no single previous row is found.
                    foreach (DataRow theDataRow in theDataTableMovimentiDaRicalcolare.Rows)
                    {
                        MOVM theMovimentoCorrente = new MOVM();
                        theMovimentoCorrente.LoadFromDataRow(theDataRow);

                        // ottiene il saldo del movimento precedente
                        DataTable theDataTableSaldoMovimentoPrecedenteCorrente = null;

                        if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTOBYPROGRESSIVO()
                        {
                            INPUT_ID_CONTO = { Value = this.ID_RGD },
                            INPUT_PROGRESSIVO = { Value = (theMovimentoCorrente.PROGRESS_ING - 1) }
                        }, out theDataTableSaldoMovimentoPrecedenteCorrente, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        decimal theSaldoMovimentoPrecedente = new decimal();

                        if (theDataTableSaldoMovimentoPrecedenteCorrente.Rows.Count == 1)
                        {
                            theSaldoMovimentoPrecedente = (decimal)theDataTableSaldoMovimentoPrecedenteCorrente.Rows[0]["SALDO____IMP"];
                        }

                        theMovimentoCorrente.SALDO_IMP = theSaldoMovimentoPrecedente + theMovimentoCorrente.IMPORTO_IMP;

                        if (theMovimentoCorrente.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (theProgressManager.ProgressAndContinue() == false)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs also when the loop breaks or throws. StartProgress and EndProgress are
                    // called in pairs for each of the two passes.
                    theProgressManager.EndProgress();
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
        /// Aggiornamento dei progressivi e dei saldi conseguenti alla cancellazione di un movimento.
        /// </summary>
        public bool AggiornaProgressiviAndSaldiByDeleteMovimento(IProgressManager theProgressManager, long theNumeroProgressivo, out ErrorMessage theErrorMessage)
        {
            // Closes the gap left by a deleted movement. The rows GETMOVIMENTISUCCESSIVIBYPROGR
            // returns for the deleted number are renumbered one at a time, starting from that
            // number, and their balances are rebuilt. Continuing the example with 5, the second
            // row has the counter at 5, reads the balance the first row just saved at 5, and
            // becomes number 6.
            try
            {
                theErrorMessage = null;

                DataTable theDataTableMovimentiDaAggiornare = null;

                // recupero tutti i movimenti da aggiornare
                if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTISUCCESSIVIBYPROGR()
                {
                    INPUT_ID_CONTO = { Value = this.ID_RGD },
                    INPUT_PROGRESSIVO = { Value = theNumeroProgressivo }
                }, out theDataTableMovimentiDaAggiornare, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theProgressManager.StartProgress("Aggiornamento Progressivi e Saldi", theDataTableMovimentiDaAggiornare.Rows.Count);
                try
                {
                    // The counter starts two below the deleted number and increases before each
                    // row is processed. With theNumeroProgressivo = 5, the first row reads the
                    // balance stored at number 4 and is given number 5, the deleted one.
                    long contatoreProgressivi = (theNumeroProgressivo - 2);
                    foreach (DataRow theDataRow in theDataTableMovimentiDaAggiornare.Rows)
                    {
                        // recupero il movimento da aggiornare
                        string idMovimento = theDataRow["ID_______RGD"].ToString();

                        MOVM theMovimentoCorrente = new MOVM();
                        theMovimentoCorrente.ID_RGD = idMovimento;

                        if (!theMovimentoCorrente.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Incremented before the lookup, so the counter always equals the number
                        // of the predecessor of the row being rewritten.
                        contatoreProgressivi++;

                        // recupero i saldi
                        DataTable theDataTableSaldoMovimentoPrecedenteCorrente = null;
                        if (!SqlServerDriver.ReadCustomTable(new GETMOVIMENTOBYPROGRESSIVO()
                        {
                            INPUT_ID_CONTO = { Value = ID_RGD },
                            INPUT_PROGRESSIVO = { Value = contatoreProgressivi }
                        }, out theDataTableSaldoMovimentoPrecedenteCorrente, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        decimal saldoMovimentoPrecedente = new decimal();

                        // When no single row exists at the counter, for example when the deleted
                        // movement was number 1, the previous balance stays 0.
                        if (theDataTableSaldoMovimentoPrecedenteCorrente.Rows.Count == 1)
                        {
                            saldoMovimentoPrecedente = (decimal)theDataTableSaldoMovimentoPrecedenteCorrente.Rows[0]["SALDO____IMP"];
                        }


                        // Number and balance are written in one Update. The next iteration's
                        // lookup at this number then finds the new balance.
                        theMovimentoCorrente.PROGRESS_ING = contatoreProgressivi + 1;
                        theMovimentoCorrente.SALDO_IMP = saldoMovimentoPrecedente + theMovimentoCorrente.IMPORTO_IMP;

                        if (theMovimentoCorrente.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (theProgressManager.ProgressAndContinue() == false)
                            break;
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
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// importa i movimenti conto da file excel
        /// </summary>
        public bool ImportaMovimentiContoDaExcel(string theDocumentPath, out ErrorMessage theErrorMessage)
        {
            // Creates a movement for each sheet row in the range set by IMINRIGA_ING and
            // IMULRIGA_ING, in the order set by IMORDTOP_SNG. The first failing row stops the
            // import and returns false; movements already created stay.
            try
            {
                theErrorMessage = null;

                // When RequireCreate reports true, the method stops with an error message before
                // the file is opened.
                if (this.RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Conto non esistente.");
                    return false;
                }

                DataTable theTable = null;
                if (!ExcelProcessor.GetDataTable(theDocumentPath, out theTable, false, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // With 50 table rows, IMINRIGA_ING 3 and IMULRIGA_ING 2, indexes 2 through 48 are
                // imported, inclusive at both ends.
                int numeroRigaMinima = (int)this.IMINRIGA_ING - 1;
                int numeroRigaMassima = (theTable.Rows.Count - (int)this.IMULRIGA_ING);
                // True creates the movements from index 2 up to 48. False creates them from 48
                // down to 2, so the sheet's bottom row is created first.
                if (this.IMORDTOP_SNG)
                {
                    // se si chiede l'importazione partendo dall'alto l'indice della riga da considerare parte dall'alto riferito all'indice della tabella
                    for (int theIndex = numeroRigaMinima; theIndex <= numeroRigaMassima; theIndex++)
                    {
                        DataRow theRiga = theTable.Rows[theIndex];

                        // The error from CreaMovimento is thrown, which ends the loop and skips
                        // all remaining rows.
                        if (!CreaMovimento(theRiga, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                else
                {
                    // se si chiede l'importazione partendo dal basso l'indice della riga da considerare parte dal basso riferito all'indice della tabella
                    for (int theIndex = numeroRigaMassima; theIndex >= numeroRigaMinima; theIndex--)
                    {
                        DataRow theRiga = theTable.Rows[theIndex];

                        if (!CreaMovimento(theRiga, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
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
        /// crea un movimento poi chiamato da ImportaMovimentiContoDaExcel
        /// </summary>
        private bool CreaMovimento(DataRow theDataRowExcel, out ErrorMessage theErrorMessage)
        {
            // Reads the date, description, amount and optional code from the row at the 1-based
            // columns stored in this account. It converts them, resolves a movement type from the
            // code and creates one MOVM linked to this account. Any failure returns false with the
            // exception message.
            try
            {
                // Each cell is turned into text with ToString and then normalised by
                // ExcelValueToString before parsing.
                string data = ExcelProcessor.ExcelValueToString(theDataRowExcel[(int)this.IMDATCOL_ING - 1].ToString());
                string descrizione = ExcelProcessor.ExcelValueToString(theDataRowExcel[(int)this.IMDESCOL_ING - 1].ToString());
                string importo = ExcelProcessor.ExcelValueToString(theDataRowExcel[(int)this.IMIMPCOL_ING - 1].ToString());
                string codice = null;
                // Only a positive column number reads a code, so 0 leaves codice null and skips
                // the type lookup.
                if (this.IMCODCOL_ING > 0)
                {
                    codice = ExcelProcessor.ExcelValueToString(theDataRowExcel[(int)this.IMCODCOL_ING - 1].ToString());
                }

                // conversione dei campi importati

                decimal valoreImporto = importo == "" ? 0 : decimal.Parse(importo);
                // decimal.Parse and DateTime.Parse use the current culture. Text they cannot read
                // throws and is reported through the catch below.
                DateTime valoreData = data == "" ? DateTime.Now : DateTime.Parse(data);

                string theTipoMovimentoUID = null;
                // Both null and empty codes skip the lookup and leave the type id null.
                if (codice != null && codice != "")
                {
                    DataTable theGetTipoMovimento = null;
                    if (!SqlServerDriver.ReadCustomTable(new GETTIPOMOVIMENTO()
                    {
                        INPUT_ID_CONTO = { Value = this.ID_RGD },
                        INPUT_CODICE_MOVIMENTO = { Value = codice }
                    }, out theGetTipoMovimento, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The type is set only when exactly one row matches. Its id is read from the
                    // first column of that row; zero or several matches leave it null.
                    if (theGetTipoMovimento.Rows.Count == 1)
                    {
                        theTipoMovimentoUID = theGetTipoMovimento.Rows[0][0].ToString();
                    }
                }

                // creazione dell'oggetto movimento
                MOVM theMovimento = new MOVM();
                // The id is left null before Create. Transaction number and document are null, and
                // expenses are 0, for every imported movement.
                theMovimento.ID_RGD = null;
                theMovimento.DATAMOVM_DTC = valoreData;
                theMovimento.IMPORTO_IMP = valoreImporto;
                theMovimento.CAUSALE_TXC = descrizione;
                theMovimento.TMOVID_UID = theTipoMovimentoUID;
                theMovimento.NCNTID_UID = this.ID_RGD;
                theMovimento.NUMTRANS_TXG = null;
                theMovimento.DOCFILID_FLG = null;
                theMovimento.SPESE_IMP = 0;

                // Any result other than Success is thrown, so that the import loop stops at this
                // row.
                if (theMovimento.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is kept here, while the other methods wrap the whole
                // exception.
                theErrorMessage = new ErrorMessage(ex.Message);
                return false;
            }
        }

		#endregion
	}
}
