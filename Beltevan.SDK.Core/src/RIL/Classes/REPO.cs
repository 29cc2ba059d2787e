using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using D360V4.Core;
using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    /// <summary>
    /// Questa classe rappresenta un report da rilevazione a tema.
    /// </summary>
    [TableBinding("MDL_RIL_REPO")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-REPO")]
    public class REPO : BoundEntity
    {
        /// <summary>
        /// The UniqueIdentifier of the related QUES.
        /// </summary>
        [FieldBinding("IDQUES___UID", null, false, false, "Id Questionario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(QUES))]
        [PartNumber("BN6376ID")]
        public String IDQUES_UID;

        /// <summary>
        /// The old datatype(TXC) of the related database table record
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("BN4376ID")]
        public String CODICE_TXC;

        /// <summary>
        /// The old datatype(TXG) of the related database table record
        /// </summary>
        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("BN5376ID")]
        public String TITOLO_TXG;

        /// <summary>
        /// The old datatype(TXG) of the related database table record
        /// </summary>
        [FieldBinding("URL______TXG", null, true, true, "Url apertura report su web")]
        [FieldRuleString("TXG", false)]
        [PartNumber("KN9376KD")]
        public String URL_TXG;

        #region Subordinate class methods
        //Autogeneration Begin
        /// <summary>
        /// Verifica se vi sono subordinazioni o collegamenti ad altri records in altre tabelle. Se si, restituisce un testo che descrive l'oggetto.
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL da usare per l'accesso al database.</param>
        /// <param name="theSummaryText">Il testo di riepilogo da restituire se l'oggetto è ancora in uso.</param>
        /// <param name="theErrorMessage">Un attributo contenente un messaggio di errore, se l'operazione non è eseguita correttamente.</param>
        /// <returns>Un valore Boolean che indica se l'operazione è stata eseguita con successo.</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            // The summary is the title, plus a code suffix only when CODICE_TXC is not null. For
            // example, "Clima" with "C01" gives "Clima (Codice: 'C01')", and an empty code gives
            // "Clima (Codice: '')".
            try
            {
                theSummaryText = TITOLO_TXG;

                if (CODICE_TXC != null)
                {
                    theSummaryText += " (Codice: '" + CODICE_TXC + "')";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                theSummaryText = null;
                return false;
            }
        }

        //Autogeneration End
        #endregion

        #region Report querying methods

        //Autogeneration Begin

        /// <summary>
        /// Compila tutte le rilevazioni del questionario associato.
        /// </summary>
        /// <param name="theProgressManager">Il pannello che implementa l'interfaccia per la gestione dell'avanzamento.</param>
        /// <param name="theErrorMessage">Un attributo contenente un messaggio di errore, se l'operazione non è eseguita correttamente.</param>
        /// <returns>Risultato booleano che indica se l'operazione è andata a buon fine o meno.</returns>
        public bool CompilaTutteLeRilevazioni(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The parent questionnaire is read first so that its surveys can be listed through
                // the IDQUEST__UID parent link.
                QUES i_QUES = new QUES();
                i_QUES.ID_RGD = IDQUES_UID;
                if (!i_QUES.Read(out theErrorMessage))
                {
                    return false;
                }

                RILE i_RILE = new RILE();
                DataTable i_RILETable = new DataTable();
                if (!i_RILE.Read(new ParentReference(i_QUES, "IDQUEST__UID"), i_RILETable, out theErrorMessage))
                {
                    return false;
                }

                // Only surveys with a closing date are compiled, and they are processed in order
                // of that date from oldest to newest. Open surveys are skipped.
                DataRow[] i_RILERows = i_RILETable.Select("NOT DATACHIU_DTC IS NULL", "DATACHIU_DTC");

                // The progress total is the number of closed surveys. With none, the loop body
                // never runs and the method returns true.
                theProgressManager.StartProgress("Compilazione report", i_RILERows.Length);
                try
                {
                    foreach (DataRow i_RILERow in i_RILERows)
                    {
                        RILE i_CurrentRILE = new RILE();
                        i_CurrentRILE.LoadFromDataRow(i_RILERow);
                        // Each survey is compiled for this report. The first failure stops the
                        // loop and fails the whole method, but surveys already compiled are not
                        // rolled back.
                        if (!i_CurrentRILE.CompilaReport(this.ID_RGD, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // When the progress manager reports that the user cancelled, the loop
                        // stops early and the method still returns true, leaving the remaining
                        // surveys uncompiled.
                        if (!theProgressManager.ProgressAndContinue())
                        {
                            break;
                        }
                    }
                }
                catch (Exception E)
                {
                    //Se occorre un'eccezione sollevata dal metodo 'CompilaReport' allora questa viene rilanciata nuovamente
                    throw E;
                }
                finally
                {
                    // EndProgress runs on every exit path, whether the loop completes, is
                    // cancelled or throws.
                    theProgressManager.EndProgress();
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception E)
            {
                theErrorMessage = new ErrorMessage(E);
                return false;
            }
        }
        //Autogeneration End

        #endregion
    }
}
