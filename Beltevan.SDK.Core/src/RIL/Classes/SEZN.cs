/*
 * Maps a questionnaire section to the MDL_RIL_SEZN table and manages it together with its child
 * GRUP rows, which point back to it through IDSEZION_UID. Deleting a section deletes its groups
 * first, duplicating copies the section and then asks each group to duplicate itself under the new
 * section's id, and validation combines the section's own SQL check with each group's check. Every
 * public method returns a bool with an ErrorMessage out parameter: failures inside are thrown as
 * ErrorMessageException, caught at the end of the method, and returned as false.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    /// <summary>
    /// Rappresenta la sezione di un questionario per la rilevazione
    /// </summary>
    [TableBinding("MDL_RIL_SEZN")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-SEZN")]
    public class SEZN : BoundEntity
    {
        #region public fields
        
        /// <summary>
        /// Questionario associato alla <see cref="SEZN"/>
        /// </summary>
        [FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(QUES))]
        [PartNumber("WN9366YD")]
        public string IDQUEST_UID;

        /// <summary>
        /// Posizione della <see cref="SEZN"/> all'interno del <see cref="QUES"/>
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("WN6366YD")]
        public long POSIZION_ING;

        /// <summary>
        /// Nome della <see cref="SEZN"/>
        /// </summary>
        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG")]
        [PartNumber("WN8366YD")]
        public string TITOLO_TXG;

        /// <summary>
        /// Validazione SQL
        /// </summary>
        [FieldBinding("VALIDSQL_TXX", null, true, true, "Validazione SQL")]
        [FieldRuleString("TXX", false)]
        [PartNumber("QN6376DD")]
        public string VALIDSQL_TXX;

        /// <summary>
        /// Descrizione della <see cref="SEZN"/>
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("WN7366YD")]
        public string TESTO_TXX;
        #endregion public fields

        #region overrides
        /// <summary>
        /// The summary is just the title, so it is null when TITOLO_TXG has not been set.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = TITOLO_TXG;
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
        /// Runs inside the delete's transaction and deletes every GRUP whose IDSEZION_UID
        /// references this section before the base step runs. If the group delete fails, it returns
        /// false without calling the base method, so the section delete stops before reaching the
        /// base step.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                GRUP theGRUP = new GRUP();
                if (!theGRUP.Delete(theSqlTransaction, new ParentReference(this, nameof(GRUP.IDSEZION_UID)), out theErrorMessage))
                {
                    return false;
                }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }
        #endregion overrides

        /// <summary>
        /// Creates a copy of this section under the questionnaire theIdQuestionario, then copies
        /// each of its groups. Only the top-level call should pass theEntryPoint true: the title
        /// then gets a "COPIA - " prefix (for example "Anagrafica" becomes "COPIA - Anagrafica"),
        /// while nested copies keep the original title.
        /// </summary>
        public bool DuplicaSezione(Core.Platform.IProgressManager theProgressManager, bool theEntryPoint, string theIdQuestionario, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SEZN theDuplicaSEZN = new SEZN();
                // Cleared so that Create inserts a new record instead of reusing this section's
                // id. Whatever ID_RGD holds after Create is then passed to the groups as their new
                // parent.
                theDuplicaSEZN.ID_RGD = null;
                theDuplicaSEZN.POSIZION_ING = POSIZION_ING;
                theDuplicaSEZN.TITOLO_TXG = theEntryPoint ? "COPIA - " + TITOLO_TXG : TITOLO_TXG;
                theDuplicaSEZN.TESTO_TXX = TESTO_TXX;
                theDuplicaSEZN.VALIDSQL_TXX = VALIDSQL_TXX;
                theDuplicaSEZN.IDQUEST_UID = theIdQuestionario;

                if (theDuplicaSEZN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                GRUP theGRUP = new GRUP();
                DataTable theDataTable = new DataTable();
                // Reads the groups of the source section (this), not the copy, in the order the
                // read returns them.
                if (!theGRUP.Read(new ParentReference(this, nameof(GRUP.IDSEZION_UID)), theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    GRUP theDuplicaGRUP = new GRUP();
                    theDuplicaGRUP.LoadFromDataRow(theDataRow);
                    bool isEntryPoint = false;
                    // isEntryPoint is false, so the copied groups keep their titles without the
                    // "COPIA - " prefix.
                    if (!theDuplicaGRUP.DuplicaGruppo(theProgressManager, isEntryPoint, theDuplicaSEZN.ID_RGD, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Checked after each group. When the progress manager reports a stop, the loop
                    // ends early and the method still returns true, even though only some groups
                    // were copied. The progress manager is only used inside this loop, so it is
                    // never touched for a section with no groups.
                    if (theProgressManager.Stopped)
                        break;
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
        /// Returns the section's groups as loaded GRUP objects. On failure the list is null, not
        /// empty.
        /// </summary>
        public bool GetListaGruppi(out List<GRUP> theGRUPList, out ErrorMessage theErrorMessage)
        {
            try
            {
                GRUP theGRUP = new GRUP();
                DataTable theDataTable = new DataTable();
                if (!theGRUP.Read(new ParentReference(this, nameof(GRUP.IDSEZION_UID)), theDataTable, out theErrorMessage))
                {
                    theGRUPList = null;
                    return false;
                }
                else
                {
                    theGRUPList = new List<GRUP>();
                    // An empty filter selects every row, and the sort string orders them by
                    // POSIZION_ING ascending. This sorting is done only here; the other methods
                    // walk the rows in the order the read returns them.
                    foreach (DataRow theGRUPRow in theDataTable.Select("", "POSIZION_ING"))
                    {
                        theGRUP = new GRUP();
                        theGRUP.LoadFromDataRow(theGRUPRow);
                        theGRUPList.Add(theGRUP);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theGRUPList = null;
                return false;
            }
        }

        public bool GetListaSpecifiche(out List<SPDS> theSPDSList, out ErrorMessage theErrorMessage)
        {
            try
            {
                SPDS theSPDS = new SPDS();
                DataTable theDataTable = null;


                List<SqlParameter> theSqlParameterList = new List<SqlParameter>();
                // The named query RIL_LISTSPECICHESEZIONE gets this section's id as @ID. Each row
                // it returns is loaded straight into an SPDS, so its columns must match what
                // SPDS.LoadFromDataRow expects.
                theSqlParameterList.Add(new SqlParameter("@ID", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("RIL_LISTSPECICHESEZIONE", theSqlParameterList, out theDataTable, out theErrorMessage))
                {
                    theSPDSList = null;
                    return false;
                }
                else
                {
                    theSPDSList = new List<SPDS>();
                    foreach (DataRow theSPDSRow in theDataTable.Rows)
                    {
                        theSPDS = new SPDS();
                        theSPDS.LoadFromDataRow(theSPDSRow);
                        theSPDSList.Add(theSPDS);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSPDSList = null;
                return false;
            }
        }
        /// <summary>
        /// Returns true whenever the checks themselves ran, even if they found problems. The
        /// problems are reported in theValidationError: an empty string means nothing was found,
        /// while null means the method failed, alongside a false result.
        /// </summary>
        public bool LogicalValidation(string theIdRilevazione, out string theValidationError, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theValidationError = "";
                //validare specifica txx tramite le query
                if (VALIDSQL_TXX != null)
                {
                    // VALIDSQL_TXX holds the query text itself, and it runs with @ID_QUESTIONARIO
                    // and @ID_RILEVAZIONE. A null value skips this step.
                    DataTable theDataTable = new DataTable();
                    List<SqlParameter> theSqlParameterList = new List<SqlParameter>();
                    theSqlParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", IDQUEST_UID));
                    theSqlParameterList.Add(new SqlParameter("@ID_RILEVAZIONE", theIdRilevazione));
                    if (!SqlServerDriver.ReadCustomTable(VALIDSQL_TXX, theSqlParameterList, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow theRow in theDataTable.Rows)
                    {
                        // Each returned row counts as one message, taken from its first column.
                        // For example, rows "A" and "B" give "A" + newline + "B" + newline.
                        theValidationError = theValidationError + theRow[0].ToString() + Environment.NewLine;
                    }
                }
                //read group list
                GRUP theGRUP = new GRUP();
                DataTable theDataTable1 = new DataTable();

                // A failed group read is thrown, and the catch block turns it into a false result
                // with a null theValidationError.
                if (!theGRUP.Read(new ParentReference(this, nameof(GRUP.IDSEZION_UID)), theDataTable1, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //analyze group
                foreach (DataRow theRow in theDataTable1.Rows)
                {
                    theGRUP = new GRUP();
                    theGRUP.LoadFromDataRow(theRow);
                    string theGroupValidationError = null;
                    if (!theGRUP.LogicalValidation(theIdRilevazione, out theGroupValidationError, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (theGroupValidationError != "")
                    {
                        // Prefixes each group's message with the group's code and title. For
                        // example, code "G1", title "Dati" and message "x" give: in "G1 - Dati",
                        // x. With a null code the result is: in "Dati", x.
                        theValidationError = theValidationError + "in \"" + (theGRUP.CODICE_TXC != null ? theGRUP.CODICE_TXC + " - " : "") + theGRUP.TITOLO_TXG + "\", " + theGroupValidationError + Environment.NewLine;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theValidationError = null;
                return false;
            }
        }
    }
}
