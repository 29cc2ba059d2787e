/*
 * Models a record with a reference date range, draft and completion dates and an Excel report
 * link. Its children are RIMB rows, each pointing at one NTSP record. PreparaRimborsi fills the
 * children from a date-range query, and the BOZZA-to-COMPL transition is refused while there are
 * none. Once that transition has happened, the Excel summary is rendered, stored as a FILE, linked
 * through FPTR and saved with UpdateRaw. Deleting the record deletes its children first, and the
 * public methods accept a caller's transaction or, given null, open, commit and roll back their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Beltevan.SDK.Core.Platform;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Microsoft.Reporting.WinForms;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [TableBinding("MDL_ACQ_RRIM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-RRIM")]
    public class RRIM : BoundEntity
    {
        /// <summary>
        /// Filled in by CreaRiepilogoRimborsiToExcelSingleSheet with the id of the FPTR that links
        /// the rendered spreadsheet to this record.
        /// </summary>
        [FieldBinding("IDDOCXLS_UID", null, true, false, "Id FPTR Report Excel")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("XN9396BD")]
        public string IDDOCXLS_UID;

        /// <summary>
        /// Start of the range passed to GETNOTESPESERIMBORSIBYDATE in PreparaRimborsi; DTFINRIF_DTC
        /// below supplies the end.
        /// </summary>
        [FieldBinding("DTINIRIF_DTC", null, true, true, "Data inizio riferimento")]
        [FieldRuleDate(0, 3155378112000000000, false, true)]
        [PartNumber("XN0396BD")]
        public DateTime? DTINIRIF_DTC;

        [FieldBinding("DTFINRIF_DTC", null, true, true, "Data fine riferimento")]
        [FieldRuleDate(0, 3155378112000000000, false, true)]
        [PartNumber("XN1396BD")]
        public DateTime? DTFINRIF_DTC;

        /// <summary>
        /// Draft date, bound to the BOZZA status code that both status hooks test when the record
        /// leaves the draft state.
        /// </summary>
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data creazione")]
        [FieldRuleDate("DTR", true)]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [PartNumber("CN3396DD")]
        public DateTime? DTBOZZA_DTR;

        /// <summary>
        /// Completion date, bound to COMPL; the transition attribute names the step from BOZZA that
        /// the hooks below check and act on.
        /// </summary>
        [FieldBinding("DTCOMPL__DTC", null, true, true, "Completato")]
        [FieldRuleDate(0, 3155378112000000000, true, false)]
        [FieldStatusBinding("Completato", "COMPL")]
        [FieldStatusTransition("BOZZA", 10, "Completa")]
        [PartNumber("CN4396DD")]
        public DateTime? DTCOMPL_DTC;

        /// <summary>
        /// Runs before the base delete; a failed or throwing step returns false with
        /// theErrorMessage set instead of throwing.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Delete dei FIGLI
                RIMB lRIMB = new RIMB();
                // Removes every RIMB whose IDRRIM___UID points at this record in the same
                // transaction, so a failure here stops the parent delete before base runs.
                if (!lRIMB.Delete(theSqlTransaction, new ParentReference(this, "IDRRIM___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Guards only the draft-to-completed step, and every other pair of status codes passes
        /// with no error. A null status code throws in ToUpper and comes back as false with an
        /// error built from the exception.
        /// </summary>
        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Case is ignored: current 'bozza' and target 'Compl' give 'BOZZA-COMPL' and take
                // this branch.
                if ((theCurrentNativeStatusCode.ToUpper() + "-" + theTargetNativeStatusCode.ToUpper()) == "BOZZA-COMPL")
                {
                    // completamento da BOZZA
                    // verifica che il nr lines non sia 0
                    RIMB lRIMB = new RIMB();
                    DataTable lLines = new DataTable();
                    // Loads the RIMB rows of this parent only to count them.
                    if (!lRIMB.Read(new ParentReference(this, "IDRRIM___UID"), lLines, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // With no rows the transition is refused as a LogicalViolation;
                    // PreparaRimborsi is the method here that adds rows.
                    if (lLines.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage(string.Format("Il riepilogo rimborsi non include note spese. Impossibile procedere con l'operazione richiesta."), ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// The arguments come as current status, then previous, so the same 'BOZZA-COMPL' key here
        /// means the step has just happened.
        /// </summary>
        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                if ((thePreviousNativeStatusCode.ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper()) == "BOZZA-COMPL")
                {
                    // completamento da BOZZA
                    // stampa
                    if (!CreaRiepilogoRimborsiToExcelSingleSheet(theSqlTransaction, out theErrorMessage))
                    {
                        // The report is built on the transaction this hook was given, and its
                        // failure comes back as false.
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Renders this record's summary to an .xlsx file, stores it, and links it through
        /// IDDOCXLS_UID. The steps run in order: query, render, server date, FILE, FPTR.Prepare,
        /// set the field, UpdateRaw, then FPTR.Complete. Each failed step throws, so one exception
        /// path handles the rollback and the error result.
        /// </summary>
        public bool CreaRiepilogoRimborsiToExcelSingleSheet(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // The caller's transaction, or one opened here when none is given, carries the data
                // query and every later write.
                SqlTransaction lSqlTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;
                try
                {
                    // query datasource report
                    DataTable lDataTable = new DataTable();
                    // The query is keyed by this record's ID_RGD, so that value must be set before
                    // the call.
                    if (!SqlServerDriver.ReadCustomTable(new Queries.REPORT_RIEPRLOGORIMBORSI()
                    {
                        INPUT_ID_RRIM = { Value = ID_RGD }
                    }, lSqlTransaction, out lDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Prepare Report
                    Stream lReportStream = null;
                    // Loads the report definition registered under ACQ_RIEP_RIMBORSI.
                    if (!ReportsManager.GetReportStream("ACQ_RIEP_RIMBORSI", out lReportStream, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // build report-file-server datasource array
                    List<ReportDataSource> lDataSourceArray = new List<ReportDataSource>();
                    // The data source name must match the dataset name in the report definition
                    // for the query rows to reach the report.
                    lDataSourceArray.Add(new ReportDataSource("ACQ_RRIM_RIMBORSO_DATIGENERALI", lDataTable));

                    ReportViewer lReportViewer = null;
                    if (!ReportsManager.PrepareReportViewer(
                        lReportStream,
                        null,
                        lDataSourceArray,
                        ref lReportViewer,
                        out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // 2) Report elaboration
                    byte[] lOutputBuffer = null;
                    if (!ReportsManager.GetDocumentFromReportViewer(
                        ReportsManager.RenderTypes.EXCELOPENXML,
                        lReportViewer,
                        out lOutputBuffer,
                        out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The file date comes from the database server's clock, not the local machine.
                    DateTime? lServerDateTime = null;
                    if (!SqlServerDriver.GetServerDate(out lServerDateTime, lSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // create file
                    FILE lFILE = new FILE();
                    // Stores the bytes under the fixed name RIEPILOGO_RIMBORSI.xlsx; the new
                    // FILE's ID_RGD is what FPTR.Prepare receives next.
                    if (!lFILE.Create(lOutputBuffer, "RIEPILOGO_RIMBORSI.xlsx", lServerDateTime.Value, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // --> create document copy to target entity
                    FPTR lFPTR = null;
                    // Prepares the link from this record's IDDOCXLS_UID field to the new file; the
                    // FPTR's ID_RGD becomes the field value.
                    if (!FPTR.Prepare(lSqlTransaction, this, "IDDOCXLS_UID", lFILE.ID_RGD, out lFPTR, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Set before UpdateRaw, so the write below stores the new link.
                    IDDOCXLS_UID = lFPTR.ID_RGD;

                    // --> update transition data
                    if (UpdateRaw(lSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // --> complete document copy (commit or rollback)
                    if (!lFPTR.Complete(lSqlTransaction, this, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A caller's transaction is left open for the caller to commit.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(lSqlTransaction);
                }
                catch (Exception exc)
                {
                    // Rolls back only a transaction this method opened; with a caller's
                    // transaction, the caller decides.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(lSqlTransaction);
                    // Rethrows the failure as it came; the outer catch turns it into the returned error.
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

        /// <summary>
        /// Creates one RIMB child for each row that GETNOTESPESERIMBORSIBYDATE returns for
        /// DTINIRIF_DTC to DTFINRIF_DTC. Existing children are neither read nor removed here, so
        /// each call adds a child for every returned row.
        /// </summary>
        public bool PreparaRimborsi(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                SqlTransaction lSqlTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;
                try
                {
                    // query
                    DataTable lDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(new Queries.GETNOTESPESERIMBORSIBYDATE()
                    {
                        INPUT_DATAINIZIO = { Value = DTINIRIF_DTC },
                        INPUT_DATAFINE = { Value = DTFINRIF_DTC },
                    }, lSqlTransaction, out lDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // CREA RIGHE
                    foreach (DataRow lDataRow in lDataTable.Rows)
                    {
                        // istanziazione
                        NTSP lNTSP = new NTSP();
                        // Only the loaded ID_RGD is used, as the child's IDNTSP_UID.
                        lNTSP.LoadFromDataRow(lDataRow);

                        // istanziazione figlio
                        RIMB lRIMB = new RIMB();

                        // dati
                        lRIMB.ID_RGD = null;
                        // The child points at this record's ID_RGD, the key OnBeforeDelete and
                        // OnBeforeSetNativeStatus use to find it through IDRRIM___UID, so that
                        // value must be set before this runs.
                        lRIMB.IDRRIM_UID = this.ID_RGD;// FK il padre
                        lRIMB.IDNTSP_UID = lNTSP.ID_RGD;

                        // create
                        if (lRIMB.Create(lSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            // One failed Create stops the loop; rows already created roll back
                            // when this method opened the transaction, and are left to the
                            // caller's transaction otherwise.
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // commit
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(lSqlTransaction);
                }
                catch (Exception exc)
                {
                    // rollback
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(lSqlTransaction);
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
    }
}
