using System;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
 

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    /// <summary>
    /// DESCRIZIONE:  Contatto
    /// </summary>
    public partial class CONT : BoundEntity
    {
        #region > Data Methods <

        /// <summary>
        /// Moves every RLOG row that points at the transferred contact's master record so that it
        /// points at this contact's master record instead. Both master records are looked up first.
        /// The RLOG rows whose IDRECORD_UID references the new record are then read, and each one
        /// is rewritten with the old record's ID_RGD. Everything runs on the caller's transaction
        /// and nothing is committed or rolled back here, so after a failure partway through, the
        /// rows already updated stay pending until the caller decides.
        /// </summary>
        private bool RepointingCronology(System.Data.SqlClient.SqlTransaction theSqlTransaction, CONT theCONT_FromDataTransfer, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Ottiene il precedente recordId
                RECO oldRECO_Record;
                // FindMasterRecord fills both the record and the error; a false result is turned
                // into an exception so that the single catch below produces the false return.
                if (!FindMasterRecord(theSqlTransaction, out oldRECO_Record, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Ottiene il recordId del contatto trasferito
                RECO newRECO_Record;
                if (!theCONT_FromDataTransfer.FindMasterRecord(theSqlTransaction, out newRECO_Record, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                var theRLOGs = new RLOG();
                var theRLOGs_DataTable = new DataTable();


                // ParentReference on IDRECORD_UID selects the log rows whose IDRECORD_UID equals
                // the transferred contact's master record. With no such rows the loop does nothing
                // and the method still returns true.
                if (!theRLOGs.Read(new ParentReference(newRECO_Record, "IDRECORD_UID"), theRLOGs_DataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                //Cicla i rlogs da aggiornare
                foreach (System.Data.DataRow dr in theRLOGs_DataTable.Rows)
                {
                    // A fresh RLOG is loaded from each row, so UpdateRaw writes that row back with
                    // only IDRECORD_UID changed. The first update that does not return Success
                    // stops the loop.
                    var newRLOG = new RLOG();
                    newRLOG.LoadFromDataRow(dr);
                    newRLOG.IDRECORD_UID = oldRECO_Record.ID_RGD;

                    if (newRLOG.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                // Any exception, including the ErrorMessageException raised above, becomes the
                // error result.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        // Summary:
        //     Restituisce una copia locale dei dati privacy in   formato pdf
        //
        // Parameters:
        //   theSqlTransaction:
        //     Transazione sql
        //
        //   theDocumentData:
        //     Documento pdf
        //
        //   theErrorMessage:
        //     Oggetto di errore
        //
        // Returns:
        //     True se i dati sono stati restituiti correttamente in caso contrario false.
 
        public bool GeneraReportPrivacyDatiPersonaliPdf(
            System.Data.SqlClient.SqlTransaction theSqlTransaction,
            out byte[] theDocumentData,
            out ErrorMessage theErrorMessage)
        {
            // Builds a PDF of the contact's personal data in stages: two guards that return false
            // with a message, eight queries on one transaction, one hide flag per child table,
            // then data sources and parameters for the report definition, and finally rendering.
            // Every failure after the guards is thrown and caught at the end, which sets
            // theDocumentData to null and returns false.
            try
            {
                theErrorMessage = null;
                theDocumentData = null;

                // When RequireCreate is true, the message asks the user to save first, so the
                // report is built only after that check passes; ID_RGD then feeds every query
                // below.
                if (this.RequireCreate()) {
                    theErrorMessage = new ErrorMessage("Attenzione! Salvare i dati inseriti prima di poter creare il Report con i Dati Personali.");
                    return false;
                }

                // Only TIPO_TXC "P" passes, the type the message calls 'Persona'. A CONTA instance
                // or any other value returns false without touching the database.
                if (this.TIPO_TXC !=  "P")
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per poter creare il Report con i Dati Personali il Contatto deve essere di tipo 'Persona'.");
                    return false;
                }

                // When the caller passes null, a transaction is opened here and this method owns
                // it: it is committed after rendering and rolled back on any exception. A
                // transaction supplied by the caller is not committed or rolled back in this
                // method.
                var theSqlTransactionUsed = theSqlTransaction;
                if (theSqlTransaction == null)
                    theSqlTransactionUsed = SqlServerDriver.GetTransaction();
                try
                {
                    // Each of these tables is replaced by the out parameter of its ReadCustomTable
                    // call; the initial instances only give the variables a value.
                    System.Data.DataTable datiPers_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersIndirizzi_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersRappLav_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersEventi_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersComunMassive_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersRilevazioni_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersProtocolli_DataTable = new System.Data.DataTable();
                    System.Data.DataTable datiPersTrattamenti_DataTable = new System.Data.DataTable();


                    //Ottiene i dati di base del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPers_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }



                    //Ottiene i dati degli indirizzi del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_INDIRIZZI() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersIndirizzi_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_Ind = true;
                    // Each of the seven child tables yields a hide flag that is true when its
                    // query returned no rows and false otherwise. For example, three address rows
                    // make nascondiSub_Ind false, so NASCONDI_INDIRIZZI is later sent as "false".
                    // The base data table gets no flag.
                    if (datiPersIndirizzi_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_Ind = false;
                    }


                    //Ottiene i dati dei rapporti di lavoro del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_RAPPLAVOR() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersRappLav_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_RappLav = true;
                    if (datiPersRappLav_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_RappLav = false;
                    }


                    //Ottiene i dati degli eventi del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_EVENTI() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersEventi_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_EventiCont = true;
                    if (datiPersEventi_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_EventiCont = false;
                    }

                    //Ottiene i dati delle comunicazioni massive del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_COMUNMASS() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersComunMassive_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_ComunMass = true;
                    if (datiPersComunMassive_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_ComunMass = false;
                    }

                    //Ottiene i dati delle rilevazioni del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_RILEVAZ() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersRilevazioni_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_RilCont = true;
                    if (datiPersRilevazioni_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_RilCont = false;
                    }


                    //Ottiene i dati dei protocolli del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_PROTOCOLL() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersProtocolli_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_ProtCont = true;
                    if (datiPersProtocolli_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_ProtCont = false;
                    }

                    //Ottiene i dati dei trattamenti del contatto
                    if (!SqlServerDriver.ReadCustomTable(new REPORT_CONT_DATIPERS_TRATTAMEN() { INPUT_ID_CONTATTO = { Value = this.ID_RGD } },
                        theSqlTransactionUsed, out datiPersTrattamenti_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Se non ci sono dati imposta nascondi subreport a true
                    var nascondiSub_Trattamenti = true;
                    if (datiPersTrattamenti_DataTable.Rows.Count > 0)
                    {
                        nascondiSub_Trattamenti = false;
                    }


                    // ReportViewer binds data to datasets by name, so these names must match the
                    // dataset names inside the report definition. Renaming one side without the
                    // other leaves that dataset unbound.
                    var theReportDataSources = new List<Microsoft.Reporting.WinForms.ReportDataSource>();

                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI", datiPers_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_INDIRIZZI", datiPersIndirizzi_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_RAPPLAVORO", datiPersRappLav_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_EVENTI", datiPersEventi_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_COMUNMASSIVE", datiPersComunMassive_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_RILEVAZIONI", datiPersRilevazioni_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_PROTOCOLLI", datiPersProtocolli_DataTable));
                    theReportDataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("CONTATTO_DATIPERSONALI_TRATTAMENTI", datiPersTrattamenti_DataTable));


                    var theReportName = "SEG_DATI_PERSONALI";

                    System.IO.Stream theReportStream = null;
                    // The report definition is fetched by name as a stream and handed to
                    // PrepareReportViewer below.
                    if (!ReportsManager.GetReportStream(theReportName, out theReportStream, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    System.DateTime? oggi;
                    oggi = null;
                    // The footer date comes from the database server through the same transaction,
                    // not from the local clock. If the call leaves oggi null, oggi.Value throws
                    // and the catch turns that into a failure.
                    if (!SqlServerDriver.GetServerDate(out oggi, theSqlTransactionUsed, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // ToShortDateString formats with the current thread culture, so the footer
                    // text depends on the culture of the process.
                    var stringaApieDiPagina = "Documento prodotto il " + oggi.Value.ToShortDateString();

                    // Starts as null and is passed by ref so that PrepareReportViewer can supply
                    // the configured viewer used for rendering.
                    Microsoft.Reporting.WinForms.ReportViewer theReportViewer = null;


                    var theParameters = new List<Microsoft.Reporting.WinForms.ReportParameter>();

                    // Report parameters are passed as strings, so each hide flag is sent as the
                    // literal "true" or "false".
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_INDIRIZZI", nascondiSub_Ind ? "true" : "false"));
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_RAPPLAVORO", nascondiSub_RappLav ? "true" : "false"));
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_EVENTI", nascondiSub_EventiCont ? "true" : "false"));
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_COMUNMASSIVE", nascondiSub_ComunMass ? "true" : "false"));
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_RILEVAZIONI", nascondiSub_RilCont ? "true" : "false"));
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_PROTOCOLLI", nascondiSub_ProtCont ? "true" : "false"));
                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("NASCONDI_TRATTAMENTI", nascondiSub_Trattamenti ? "true" : "false"));

                    theParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("STRINGAPIEDIPAGINA", stringaApieDiPagina));

                    if (!ReportsManager.PrepareReportViewer(theReportStream, theParameters, theReportDataSources, ref theReportViewer, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Renders the prepared viewer as PDF; the resulting bytes become
                    // theDocumentData returned to the caller.
                    if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, theReportViewer,
                        out theDocumentData, out theErrorMessage)){
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The commit comes only after rendering, so a transaction opened here stays
                    // open across every read and the report build.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(theSqlTransactionUsed);
                }
                catch (System.Exception)
                {
                    // Only a transaction created in this method is rolled back; one supplied by
                    // the caller is left untouched.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(theSqlTransactionUsed);
                    // The original exception is rethrown, so the outer catch reports the real
                    // cause.
                    throw;
                }
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                // The document is cleared on any failure, so a false result always comes with null
                // data.
                theDocumentData = null;
                return false;
            }
        }

        /// <summary>
        /// Restituisce l'elenco degli account non bloccati del contatto
        /// </summary>
        /// <param name="theAccounts">Lista degli account</param>
        /// <param name="theErrorMessage">Il messaggio d'errore</param>
        /// <returns>True se la lettura è riuscita, senno false</returns>
        public bool TELNEREX_GetAccounts(out List<ACCN> theAccounts, out ErrorMessage theErrorMessage)
        {
            // Reads all ACCN rows linked to this contact through IDCONTUT_UID, without a
            // transaction, and keeps only those whose DATABLOC_DTC is null; an account with any
            // value there is left out. An empty read gives an empty list, not null.
            try
            {
                var theDataTable = new DataTable();

                var theModuleTable = new ACCN();
                if (!theModuleTable.Read(new ParentReference(this, "IDCONTUT_UID"), theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theAccounts = new List<ACCN>();

                foreach (DataRow item in theDataTable.Rows)
                {
                    // theModuleTable is reused as the per-row variable. A new object is created
                    // each time because the list keeps a reference to every account it adds.
                    theModuleTable = new ACCN();
                    theModuleTable.LoadFromDataRow(item);

                    if (theModuleTable.DATABLOC_DTC == null)
                        theAccounts.Add(theModuleTable);

                }


                theErrorMessage = null;
                return true;
            }
            catch (Exception Error)
            {
                theErrorMessage = new ErrorMessage(Error);
                theAccounts = null;
                return false;
            }

        }

        /// <summary>
        /// Restituisce l'elenco delle aziende del gruppo
        /// </summary>
        /// <param name="theGroupId">Identificativo gruppo</param>
        /// <param name="theCompanies">Lista contatti di tipo azienda</param>
        /// <param name="theErrorMessage">Errore</param>
        /// <returns></returns>
        public bool TELNEREX_GetCompanies(string theGroupId, bool theIncludiPartecipate, out List<CONT> theCompanies, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Lettura contatti
                var theDataTable = new DataTable();

                // theIncludiPartecipate selects which of two group queries runs. Both take this
                // contact's ID_RGD and theGroupId, run without a transaction, and their results
                // are handled the same way below.
                if (!theIncludiPartecipate)
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETCONTACTCOMPANIESBYGROUP() { INPUT_ID_CONTATTO = { Value = this.ID_RGD }, INPUT_ID_GRUPPO = { Value = theGroupId } },
                                                         out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETCONTACTCOMPANIESBYGROUPHOLD() { INPUT_ID_CONTATTO = { Value = this.ID_RGD }, INPUT_ID_GRUPPO = { Value = theGroupId } },
                                                         out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Carica i dati
                theCompanies = new List<CONT>();

                // Each row becomes a new CONT through LoadFromDataRow with no filtering, so the
                // list mirrors the query's rows and their order, and is empty when nothing
                // matches.
                foreach (DataRow dataRow in theDataTable.Rows)
                {
                    CONT theCompany = new CONT();
                    theCompany.LoadFromDataRow(dataRow);

                    theCompanies.Add(theCompany);
                }

                // Ok!
                theErrorMessage = null;
                return true;
            }
            catch (Exception Error)
            {
                theErrorMessage = new ErrorMessage(Error);
                theCompanies = null;
                return false;
            }
        }

        /// <summary>
        /// Restituisce lo username suggerito per il contatto
        /// </summary>
        /// <param name="theIdTipoContatto">Tipo di contatto da usare per il calcolo dello username</param>
        /// <param name="theSuggestedUsername">Username calcolato</param>
        /// <param name="theErrorMessage">Errore</param>
        /// <returns></returns>
        public bool TELNEREX_GetSuggestedUsername(string theIdTipoContatto, out string theSuggestedUsername, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Lettura contatti
                var theDataTable = new DataTable();
                // Runs without a transaction; the query receives this contact's ID_RGD and
                // theIdTipoContatto.
                if (!SqlServerDriver.ReadCustomTable(new GETSUGGESTEDUSERNAME() { INPUT_ID_CONTATTO = { Value = this.ID_RGD }, INPUT_ID_TIPOCONTATTO = { Value = theIdTipoContatto } },
                                                     out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Carica i dati
                if (theDataTable.Rows.Count == 1)
                {
                    // A username is produced only when the result has exactly one row, and it is
                    // taken from that row's first column. Zero rows or several rows both give null
                    // while still returning true, so callers must check the value and not just the
                    // return.
                    theSuggestedUsername = theDataTable.Rows[0][0].ToString();
                }
                else
                {
                    theSuggestedUsername = null;
                }
                // Ok!
                theErrorMessage = null;
                return true;
            }
            catch (Exception Error)
            {
                theErrorMessage = new ErrorMessage(Error);
                theSuggestedUsername = null;
                return false;
            }
        }

        public bool TELNEREX_GetEmailByType(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theIdTipoContatto, out string theEmail, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Uses the same ownership pattern as the report method: a null argument makes this
                // method open, commit and roll back its own transaction.
                var theSqlTransactionUsed = theSqlTransaction;
                if (theSqlTransaction == null)
                    theSqlTransactionUsed = SqlServerDriver.GetTransaction();
                try
                {
                    // Lettura contatti
                    var theDataTable = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(new GETEMAILBYTYPE() {  INPUT_ID_CONTATTO = { Value = this.ID_RGD }, INPUT_ID_TIPOCONTATTO = { Value = theIdTipoContatto } },
                                                         theSqlTransactionUsed, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Carica i dati
                    if (theDataTable.Rows.Count == 1)
                    {
                        // As with the suggested username, exactly one row is required. Zero rows
                        // or several rows leave theEmail null and the result true.
                        theEmail = theDataTable.Rows[0][0].ToString();
                    }
                    else
                    {
                        theEmail = null;
                    }

                    // Ok!
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(theSqlTransactionUsed);
                }
                catch (System.Exception exc55)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(theSqlTransactionUsed);
                    // The exception continues to the outer catch, which turns it into the error
                    // result with theEmail null.
                    throw exc55;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception Error)
            {
                theErrorMessage = new ErrorMessage(Error);
                theEmail = null;
                return false;
            }
        }

        /// <summary>
        /// Restituisce la lista dei rapporti lavoro visibili
        /// </summary>
        /// <param name="theCompanyId">Identificativo dell'azienda di riferimento</param>
        /// <param name="theRapportiLavoro">Elenco dei rapporti di lavoro</param>
        /// <param name="theErrorMessage">Eventuale errore</param>
        /// <returns></returns>
        public bool TELNEREX_GetRapportiLavoroVisibili(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCompanyId, out List<RAPP> theRapportiLavoro, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same transaction ownership rule: a transaction is created here only when the
                // argument is null.
                var theSqlTransactionUsed = theSqlTransaction;
                if (theSqlTransaction == null)
                    theSqlTransactionUsed = SqlServerDriver.GetTransaction();
                try
                {
                    var theDataTable = new DataTable();
                    // INPUT_ID_SESSIONE comes from TELNEREXSessionId. When ID_RGD is null, a newly
                    // generated GUID string is sent instead, so the contact parameter is never
                    // null, for example on a contact not yet stored.
                    if (!SqlServerDriver.ReadCustomTable(new GETRAPPORTILAVBYRUOLIACCOUNT() { INPUT_ID_SESSIONE = { Value = TELNEREXSessionId }, INPUT_ID_AZIENDA = { Value = theCompanyId }, INPUT_ID_CONTATTO = { Value = ID_RGD == null ? Guid.NewGuid().ToString() : ID_RGD } },
                                                         theSqlTransactionUsed, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theRapportiLavoro = new List<RAPP>();

                    // Each row is loaded into a new RAPP. The list holds whatever the query
                    // returns and is empty when nothing matches.
                    foreach (DataRow dataRow in theDataTable.Rows)
                    {
                        RAPP theRapportoLavoro = new RAPP();
                        theRapportoLavoro.LoadFromDataRow(dataRow);

                        theRapportiLavoro.Add(theRapportoLavoro);
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(theSqlTransactionUsed);
                }
                catch (System.Exception exc35)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(theSqlTransactionUsed);
                    throw exc35;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theRapportiLavoro = null;
                return false;
            }
        }

        /// <summary>
        /// Verifica se vi sono anagrafiche incomplete all'interno del CRM
        /// </summary>
        /// <param name="theCompanyId">Id aziendale di riferimento</param>
        /// <param name="theNumeroAnagraficheIncomplete">Numero di anagrafiche incomplete</param>
        /// <param name="theNumeroAnagraficheInutilizzate">Numero di anagrafiche inutilizzate</param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREX_GetPresenzaAnagraficheCRMIncomplete(string theCompanyId, out int theNumeroAnagraficheIncomplete, out int theNumeroAnagraficheInutilizzate, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Runs two independent counting queries without a transaction, both filtered by
                // theCompanyId and the same fixed username. Only the first query also receives the
                // session id and two fixed contact codes.
                var theDataTable_TotaleAnagraficheIncomplete = new DataTable();

                // Controlla anagrafiche incomplete
                if (!SqlServerDriver.ReadCustomTable(new GETPRESENZAANAGRINCOMPLETECRM() { INPUT_ID_SESSIONE = { Value = TELNEREXSessionId }, INPUT_ID_AZIENDA = { Value = theCompanyId }, INPUT_USERNAME = { Value = "beltevan.crm" }, INPUT_CODICECONTATTOMOBILE = { Value = "APCEL1" }, INPUT_CODICECONTATTOEMAIL = { Value = "APEML1" } },
                                                     out theDataTable_TotaleAnagraficheIncomplete, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                var theDataTable_TotaleAnagraficheNonUtilizzate = new DataTable();

                // Controlla anagrafiche non utilizzate e da riutilizzare
                if (!SqlServerDriver.ReadCustomTable(new GETPRESENZAANAGRINUTILIZZCRM() { INPUT_ID_AZIENDA = { Value = theCompanyId }, INPUT_USERNAME = { Value = "beltevan.crm" } },
                                                     out theDataTable_TotaleAnagraficheNonUtilizzate, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Each count is the first column of the first row, cast to int by unboxing. A
                // missing row, or a column that is not Int32, throws, and the catch then returns
                // false with both counts at zero.
                theNumeroAnagraficheIncomplete = (int)theDataTable_TotaleAnagraficheIncomplete.Rows[0][0];
                theNumeroAnagraficheInutilizzate = (int)theDataTable_TotaleAnagraficheNonUtilizzate.Rows[0][0];

                return true;

            }

            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theNumeroAnagraficheIncomplete = 0;
                theNumeroAnagraficheInutilizzate = 0;
                return false;
            }

        }

        /// <summary>
        /// Effettua le verifiche di completamento dei contatti sulla Base la configurazione della sede.
        /// Verifica se il contatto rispetta i requisiti di completo e assegna lo stato o de-assegna lo stato.
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theNeedReload"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREX_ImpostaStatoCompletamento(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Starts false but is read only after TELNEREX_VerificaRequisitiCompletamento has
                // set it.
                var theConteggioCompletamentoIsOK = false;
                ErrorMessage theErrorMessageLoc = null;

                string theProfiloCompletamento = null;
                // The profile comes from a parameter chosen by TIPO_TXC. A null profile skips
                // every check below, leaves the status as it is and still returns true.
                if (!TELNEREX_GetProfiloCompletamento(theSqlTransaction, out theProfiloCompletamento, out theErrorMessageLoc))
                {
                    throw new ErrorMessageException(theErrorMessageLoc);
                }

                if (theProfiloCompletamento != null)
                {

                    // The transaction is passed through unchanged, so with a null argument these
                    // reads and the status change run without a transaction opened here.
                    if (!TELNEREX_VerificaRequisitiCompletamento(theSqlTransaction, theProfiloCompletamento, out theConteggioCompletamentoIsOK, out theErrorMessageLoc))
                    {
                        throw new ErrorMessageException(theErrorMessageLoc);
                    }

                    // Controlla il numero di mezzi di contatto se il requisito completamento contatto include email

                    // Controlla il numero di rapporti di lavoro se il requisito completamento contatto include rapporti di lavoro

                    // Se il risultato del controllo del numero di mezzi di contato e numero di rapporti lavoro è superiore alla parametria di completamento allora il contatto diventa contatto completo

                    if (theConteggioCompletamentoIsOK)
                    {
                        // The status is written only when it differs from the target, so a
                        // repeated call on an unchanged contact performs no write and leaves
                        // theNeedReload untouched. For example, a passing check on a contact
                        // already at COMPL does nothing, while on a contact at INCOM it sets COMPL
                        // and flags a reload.
                        if (this.GetNativeStatusCode() != "COMPL")
                        {
                            if (SetNativeStatus("COMPL", theSqlTransaction, null, null, out theErrorMessageLoc) != BoundEntity.SetNativeStatusResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessageLoc);
                            }
                            else
                            {
                                // theNeedReload is only ever set to true and never reset. The
                                // caller supplies its starting value and can collect several calls
                                // into one flag.
                                theNeedReload = true;
                            }
                        }

                    }
                    else
                    {
                        // When the requirements fail, any status other than INCOM is replaced, not
                        // only COMPL.
                        if (this.GetNativeStatusCode() != "INCOM")
                        {
                            if (this.SetNativeStatus("INCOM", theSqlTransaction, null, null, out theErrorMessageLoc) != BoundEntity.SetNativeStatusResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessageLoc);
                            }
                            else
                            {
                                theNeedReload = true;
                            }
                        }
                    }
                }

                theErrorMessage = null;
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Restituisce la stringa di configurazione del profilo di completamento in base al tipo di contatto
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theProfiloCompletamento"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREX_GetProfiloCompletamento(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theProfiloCompletamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                // theErrorMessage is set to null up front, so the success path needs no assignment
                // at the end.
                theErrorMessage = null;
                ErrorMessage theErrorLoc = null;

                // Ottieni i parametri specifici della sede
                if (this.TIPO_TXC == "P")
                {
                    // TIPO_TXC "P" reads the person profile parameter; every other value,
                    // including "A" and null, reads the company parameter. Whatever
                    // StaticGetValore yields is passed through unchanged.
                    if (!PARM.StaticGetValore(theSqlTransaction, "SEG_PROFILOANAGRAFICHEPERSONACOMPLETE", out theProfiloCompletamento, out theErrorLoc))
                    {
                        throw new ErrorMessageException(theErrorLoc);
                    }
                }
                else
                {
                    if (!PARM.StaticGetValore(theSqlTransaction, "SEG_PROFILOANAGRAFICHEAZIENDACOMPLETE", out theProfiloCompletamento, out theErrorLoc))
                    {
                        throw new ErrorMessageException(theErrorLoc);
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theProfiloCompletamento = null;
                return false;
            }
        }

        /// <summary>
        /// Verifica se un contatto rispetta i requisiti per essere valido
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theProfiloCompletamento"></param>
        /// <param name="theRequisitiRispettati"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREX_VerificaRequisitiCompletamento(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theProfiloCompletamento, out bool theRequisitiRispettati, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                ErrorMessage theErrorLoc = null;

                // A null profile means no requirement, so the contact counts as compliant without
                // any query.
                if (theProfiloCompletamento == null)
                {
                    theRequisitiRispettati = true;
                    return true;
                }

                // Controlla se nel profilo di completamento cè la E
                if (theProfiloCompletamento.ToUpper().Contains("E"))
                {
                    // The letter test is case-insensitive through ToUpper and matches anywhere in
                    // the string. For example, "re" triggers both the E check here and the R check
                    // below, while a profile containing neither letter returns true without any
                    // query.
                    DataTable theDataTable = null;
                    // The query takes this contact's ID_RGD and a fixed list of two codes
                    // separated by a semicolon. The first cell of the first row is cast to bool,
                    // and false means this requirement failed.
                    if (!SqlServerDriver.ReadCustomTable(new VERIFICAALMENOUNCONTATTO() { INPUT_CONTID = { Value = ID_RGD }, INPUT_MEZZO = { Value = "EML;PEC" } },
                                                     theSqlTransaction, out theDataTable, out theErrorLoc))
                    {
                        throw new ErrorMessageException(theErrorLoc);
                    }

                    // Se non ha rispettato la condizione termina con false
                    if ((bool)theDataTable.Rows[0][0] == false)
                    {
                        // A failed requirement still counts as a successful check: the method
                        // returns true with theRequisitiRispettati false, and the R query is
                        // skipped.
                        theRequisitiRispettati = false;
                        return true;
                    }
                }

                // Controlla se nel profilo di completamento cè la R
                if (theProfiloCompletamento.ToUpper().Contains("R"))
                {
                    DataTable theDataTable = null;
                    // The R check uses the same pattern and is reached only when the E check
                    // passed or was not requested.
                    if (!SqlServerDriver.ReadCustomTable(new VERIFICAALMENOUNRAPPORTO() { INPUT_CONTID = { Value = ID_RGD } },
                                                     theSqlTransaction, out theDataTable, out theErrorLoc))
                    {
                        throw new ErrorMessageException(theErrorLoc);
                    }

                    // Se non ha rispettato la condizione termina con false
                    if ((bool)theDataTable.Rows[0][0] == false)
                    {
                        theRequisitiRispettati = false;
                        return true;
                    }
                }

                // Se tutti i requisiti sono stati rispettati termina con true
                theRequisitiRispettati = true;
                return true;
            }
            catch (Exception ex)
            {
                // An empty result throws on Rows[0] and also ends here, so the caller gets an
                // error instead of a failed requirement.
                theErrorMessage = new ErrorMessage(ex);
                theRequisitiRispettati = false;
                return false;
            }
        }

        #endregion

        #region > View Classes <

        /// <summary>
        /// Presets TIPO_TXC to "P", so instances pass the report's type check and use the person
        /// completion profile.
        /// </summary>
        public class CONTP : CONT
        {
            public CONTP()
            {
                TIPO_TXC = "P";
            }
        }

        /// <summary>
        /// Presets TIPO_TXC to "A", which takes the non-"P" branches: the report refuses these
        /// instances and the company completion profile is used.
        /// </summary>
        public class CONTA : CONT
        {
            public CONTA()
            {
                TIPO_TXC = "A";
            }
        }

        #endregion
    }
}
