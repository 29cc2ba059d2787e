/*
 * Imports one purchase electronic invoice from a parsed XML document into the accounting tables,
 * together with its stored files. StaticImportaFatturaDaFileXml runs a fixed sequence of steps. It
 * checks the version and document type, loads the company tax profile, looks for an existing
 * invoice with the same number, date and seller VAT code, checks the buyer against the profile,
 * and finds or creates the seller's contact and supplier. CreaFatturaPassivaFromFatturaDll then
 * writes the invoice header and its child rows in one transaction, using the mapping helpers for
 * fiscal regime, payment method and discount percentages. Afterwards the XML, an HTML rendering,
 * an optional signed p7m and any embedded attachments are saved as files and linked to the
 * invoice. In quiet mode, every blocking check returns true with theScartata set instead of an
 * error message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
namespace Beltevan.SDK.Core.Modules.CNT.Classes {
    
    
    /// <summary>
    /// Holds the static import logic for version 1.2.1 invoices. The class derives from
    /// BoundEntity, but every member shown is static, so no instance state is shared between calls.
    /// </summary>
    public class FPAS_V_1_2_1 : BoundEntity {
        
        /// <summary>
        /// Imports one electronic invoice from its parsed XML. It returns false with
        /// theErrorMessage for a blocking problem.
        /// </summary>
        public static bool StaticImportaFatturaDaFileXml(SqlTransaction theSqlTransaction, Taldaro.SDK.Core.Fattura_PA.Documento.Versione theVersione, Taldaro.SDK.Core.Fattura_PA.Documento.Tipo theTipo, System.Xml.XmlDocument theXmlDocument, string theXmlFileName, byte[] theFileP7m, bool theQuietImport, out bool theDuplicata, out bool theScartata, out ErrorMessage theErrorMessage) {
            // theDuplicata is set before the try, so every return path has it assigned, including
            // the catch. A duplicate found later sets it to true before returning. The three
            // outcomes are: true with theScartata false means imported or nothing to do; true with
            // theScartata true means quietly skipped; false means failed, with theErrorMessage
            // set.
            theDuplicata = false;

            // Every exception raised inside, including the ErrorMessageException instances thrown
            // after helper failures, ends in the catch at the bottom. There it becomes a false
            // result with the exception wrapped in theErrorMessage.
            try {
                // theErrorMessage starts as null. The out parameters of later reads and creates
                // overwrite it, so on a successful run it holds whatever the last of those calls
                // left.
                theErrorMessage = null;
                // Receives the parser's diagnostic text. It is used only to build the exception
                // message when GetFatturaFromXml fails.
                string xmlLogFattura = null;
                // Ends up as the invoice that the files and attachments are linked to. Either the
                // duplicate check fills it with a reused invoice that has no XML, or
                // CreaFatturaPassivaFromFatturaDll fills it with a newly created one.
                FPAS theFatturaPassiva = null;
                // Builds the HTML file name by swapping the last three characters of the XML name,
                // so "invoice.xml" becomes "invoice.html". This assumes the name ends in a
                // three-letter extension.
                string theFileNomeOriginale = theXmlFileName.Remove(theXmlFileName.Length - 3) + "html";
                // As written, only the FSM10 version is rejected here. Every other version
                // continues.
                if (theVersione != Taldaro.SDK.Core.Fattura_PA.Documento.Versione.FPR12 && theVersione != Taldaro.SDK.Core.Fattura_PA.Documento.Versione.FPA12 && theVersione == Taldaro.SDK.Core.Fattura_PA.Documento.Versione.FSM10) {
                    // Every rejection in this method has the same two-way shape. In quiet mode it
                    // returns true with theScartata set, so a batch caller can skip the file and
                    // continue. Otherwise it returns false with a LogicalViolation message and
                    // theScartata false.
                    if (theQuietImport) {
                        theScartata = true;
                        return true;
                    }
                    else {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. Versione del Documento 'Fattura Semplificata'. La Versione non è compatibile con il Sistema. Immettere i dati della Fattura manualmente.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        theScartata = false;
                        return false;
                    }
                }

                // Only the document types in this list are imported. Any other type is rejected
                // before the XML is parsed.
                if (theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD01 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD02 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD03 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD04 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD05 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD06 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD07 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD08 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD16 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD17 && theTipo != Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD18) {
                    // Eleven document types are accepted: TD01 to TD08, TD16, TD17 and TD18. A
                    // file whose type is outside this set is rejected here, before any database
                    // read.
                    if (theQuietImport) {
                        theScartata = true;
                        return true;
                    }
                    else {
                        // The message embeds the readable description that InfoTipoDocumento
                        // returns for the rejected type, so the user sees which type was found.
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. Il Tipo di Documento rilevato (" + Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(theTipo) + ") non è compatibile con il sistema. Immettere i dati della Fattura manualmente.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        theScartata = false;
                        return false;
                    }

                }

                // When no XML document is passed, every parsing and storing step is skipped.
                // Control falls straight to the success return with theScartata false, and nothing
                // is written.
                if (theXmlDocument != null) {
                    #region Fattura

                    // The parser object fills itself from the XML. A false result is turned into
                    // an exception carrying the parser log, and the outer catch reports it as a
                    // failed import.
                    Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Fattura theFattura = new Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Fattura();
                    if (!theFattura.GetFatturaFromXml(theXmlDocument, out xmlLogFattura))
                        throw new Exception("Funzione 'GetFatturaFromXml': " + xmlLogFattura);

                    #endregion Fattura

                    #region Intestazione Fiscale

                    // Reads the active company tax profile rows inside the caller's transaction.
                    // Only the row count and the id column are used here.
                    DataTable theINFSDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.INTESTAZIONEFISCALEATTIVA(), theSqlTransaction, out theINFSDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    INFS theIntestazioneFactory = null;
                    // The company's tax profile is required. If there is exactly one row, it is
                    // loaded. With more than one row, theIntestazioneFactory stays null and the
                    // invoice falls into the "not defined" rejection further down.
                    if (theINFSDataTable.Rows.Count == 0) {
                        // Zero rows means no profile is configured. The import cannot check the
                        // buyer, so it stops with a configuration message.
                        if (theQuietImport) {
                            theScartata = true;
                            return true;
                        }
                        else {
                            theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. E' necessario prima configurare nelle Impostazioni il Cedente/Prestatore in Intestazione Fiscale.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            theScartata = false;
                            return false;
                        }
                    }
                    else if (theINFSDataTable.Rows.Count == 1) {
                        theIntestazioneFactory = new INFS();
                        // Only the id is taken from the query row. Read then loads the full
                        // profile record, whose VAT and tax code fields are compared with the
                        // buyer further down.
                        theIntestazioneFactory.ID_RGD = theINFSDataTable.Rows[0]["ID_______RGD"].ToString();
                        if (!theIntestazioneFactory.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    #endregion Intestazione Fiscale

                    #region Verifica 'Fattura già presente'

                    // These three values are the key for the duplicate search. The same seller VAT
                    // code is reused later to find the supplier's contact.
                    string theNumero = theFattura.DatiGenerali.DatiGeneraliDocumento.Numero;
                    // The invoice date comes from the parsed text through Convert.ToDateTime. An
                    // unparsable date throws here and ends in the outer catch as a failed import.
                    DateTime theData = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);
                    string theFornitorePIVA = theFattura.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice;

                    DataTable theTable = null;
                    // Searches for stored purchase invoices that have the same number, date and
                    // supplier VAT code. This call takes no transaction argument, unlike the other
                    // reads in this method.
                    if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETFATTURAPASSIVABYNUMANDDATA()
                    {
                        INPUT_NUMERO_FATTURA =
                        {
                            Value = theNumero,
                        },
                        INPUT_DATA_FATTURA =
                        {
                            Value = theData,
                        },
                        INPUT_IVA_FORNITORE =
                        {
                            Value = theFornitorePIVA,
                        },
                    }, out theTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // An existing invoice with no XML file is reused. isNew then skips creation,
                    // and only the files and attachments below are attached to it.
                    bool isNew = false;
                    // One match that already has an XML is a duplicate. Two or more matches are
                    // always treated as duplicates.
                    if (theTable.Rows.Count == 1) {
                        // The single matching row is loaded into an FPAS so its XML pointer can be
                        // inspected.
                        FPAS theUploadedFattura = new FPAS();
                        theUploadedFattura.LoadFromDataRow(theTable.Rows[0]);

                        // IDPAXML_UID is the pointer to a stored XML file. Null means the invoice
                        // was entered without one, so this import can attach its files to the
                        // existing record instead of creating a new invoice.
                        if (theUploadedFattura.IDPAXML_UID == null) {
                            // La Fattura è già presente ma senza file XML associato
                            isNew = true;
                            theFatturaPassiva = theUploadedFattura;
                        }
                        else {
                            theDuplicata = true;
                            if (theQuietImport) {
                                theScartata = true;
                                return true;
                            }
                            else {
                                theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. E' stata trovata almeno una Fattura avente lo stesso Numero e Data.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                theScartata = false;
                                return false;
                            }
                        }
                    }
                    else if (theTable.Rows.Count > 1) {
                        // Several matches cannot be resolved to one record, so the file is flagged
                        // as a duplicate whether or not those invoices have XML attached.
                        theDuplicata = true;
                        if (theQuietImport) {
                            theScartata = true;
                            return true;
                        }
                        else {
                            theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. E' stata trovata almeno una Fattura avente lo stesso Numero e Data.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            theScartata = false;
                            return false;
                        }
                    }

                    #endregion Verifica 'Fattura già presente'

                    #region Crea Fattura Passiva

                    // For a reused invoice, isNew is true, so the buyer check, the supplier lookup
                    // and the creation steps are all skipped. Only the file and attachment steps
                    // run for it.
                    if (!isNew) {
                        if (theIntestazioneFactory != null) {
                            #region Valorizza dati cliente da Intestazione Fiscale

                            // The profile's VAT code and tax code are the company's own
                            // identifiers. The buyer on the invoice must match one of them.
                            string theIntestazioneFactoryIVA = theIntestazioneFactory.IDFISIVA_IVA;
                            string theIntestazioneFactoryCFS = theIntestazioneFactory.IDCODFIS_CFS;

                            // The buyer's identifiers as printed on the invoice. The tax code may
                            // be null when the buyer is identified only by VAT number.
                            string theCedenteCommittenteIVA = theFattura.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                            string theCedenteCommittenteCFS = theFattura.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                            // The buyer is checked by tax code, ignoring case, when the invoice
                            // carries one. Otherwise it is checked by VAT number, which must then
                            // be set in the company profile.
                            if (theCedenteCommittenteCFS != null) {
                                // Both sides are lower-cased before comparing, so for example
                                // "abc1" and "ABC1" count as equal. When the invoice has a tax
                                // code, the profile's tax code is dereferenced too, so if it is
                                // null the call throws and the import fails through the outer
                                // catch.
                                if (theCedenteCommittenteCFS.ToLower() != theIntestazioneFactoryCFS.ToLower()) {
                                    if (theQuietImport) {
                                        theScartata = true;
                                        return true;
                                    }
                                    else {
                                        theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. Il Codice Fiscale del Cessionario/Committente in Intestazione Fiscale non corrisponde al Codice Fiscale del Cessionario/Committente della Fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        theScartata = false;
                                        return false;
                                    }
                                }
                            }
                            else {
                                // The VAT path is used only when the invoice buyer has no tax
                                // code, and it needs a VAT value in the profile to compare
                                // against.
                                if (theIntestazioneFactoryIVA == null) {
                                    if (theQuietImport) {
                                        theScartata = true;
                                        return true;
                                    }
                                    else {
                                        theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. La Partita IVA del Cessionario/Committente in Intestazione Fiscale non è stata valorizzata. Prima di poter importare da file XML inpostare il valore corretto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        theScartata = false;
                                        return false;
                                    }
                                }

                                // Same case-insensitive comparison on VAT codes. A mismatch means
                                // the invoice was addressed to another buyer and is rejected.
                                if (theCedenteCommittenteIVA.ToLower() != theIntestazioneFactoryIVA.ToLower()) {
                                    if (theQuietImport) {
                                        theScartata = true;
                                        return true;
                                    }
                                    else {
                                        theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. La Partita IVA del Cessionario/Committente in Intestazione Fiscale non corrisponde alla Partita IVA del Cessionario/Committente della Fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        theScartata = false;
                                        return false;
                                    }
                                }
                            }

                            #endregion Valorizza dati cliente da Intestazione Fiscale

                            #region Ricerca o Crea Contatto/Fornitore se Partita IVA presente in fattura

                            // Both stay null unless the seller has a VAT code. The creation step
                            // below runs only when both are set.
                            CONT theCONT = null;
                            FORN theFORN = null;
                            // The supplier is found by VAT number. With no match, a contact and
                            // supplier are created from the seller data. With one contact, its
                            // single supplier is used, or one is created. Several contacts, or
                            // several suppliers for one contact, reject the file.
                            if (theFornitorePIVA != null) {
                                // Looks up contacts by the seller VAT code inside the caller's
                                // transaction. The number of rows decides the branch: none, one,
                                // or several.
                                DataTable theCONTTable = null;
                                if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.CNT.Queries.GETCONTATTOBYPARTITAIVA()
                                {
                                    INPUT_PARTITA_IVA =
                                    {
                                        Value = theFornitorePIVA
                                    },
                                }, theSqlTransaction, out theCONTTable, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                if (theCONTTable.Rows.Count == 0) {
                                    CONT theCreatedCONT = null;
                                    // Builds and saves a new contact from the seller block. A
                                    // false result is rethrown, so the outer catch reports the
                                    // contact error.
                                    if (!ComponiContattoDaCedentePrestatore(theFattura.CedentePrestatore, out theCreatedCONT, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                    
                                    if (theCreatedCONT != null) {
                                        // The new supplier record points to the contact through
                                        // IDCONTAT_UID and is marked active. ID_RGD is null so
                                        // that Create assigns a new id.
                                        FORN theCreatedFORN = new FORN()
                                        {
                                            ID_RGD = null,
                                            IDCONTAT_UID = theCreatedCONT.ID_RGD,
                                            ATTIVO_SNG = true,
                                        };
                                        if (theFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale != null)
                                            theCreatedFORN.REGIMEFS_TXC = GetRegimeFiscale(theFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);

                                        // The supplier is saved first, so that the internal code
                                        // can be fetched and then written back with a second
                                        // update.
                                        if (theCreatedFORN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                            throw new ErrorMessageException(theErrorMessage);

                                        // Fetches the internal supplier code that belongs to the
                                        // record just created. It is only available after Create,
                                        // which is why a second write is needed.
                                        Int64 theCreatedFORNCDIN = 0;
                                        if (!theCreatedFORN.GetLastCodiceFornitoreInterno(out theCreatedFORNCDIN, out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        // Writes the internal code onto the supplier.
                                        // CreaFatturaPassivaFromFatturaDll later copies
                                        // FORNCDIN_ING onto the invoice header, so this update
                                        // must happen first.
                                        theCreatedFORN.FORNCDIN_ING = theCreatedFORNCDIN;
                                        if (theCreatedFORN.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                            throw new ErrorMessageException(theErrorMessage);

                                        theFORN = theCreatedFORN;
                                        theCONT = theCreatedCONT;
                                    }
                                }
                                else if (theCONTTable.Rows.Count == 1) {
                                    // The single contact that matches the VAT code is reused as
                                    // is. Its details are not refreshed from the invoice.
                                    CONT theLoadedCONT = new CONT();
                                    theLoadedCONT.LoadFromDataRow(theCONTTable.Rows[0]);
                                    theCONT = theLoadedCONT;

                                    // theDummyFORN only issues the read. The suppliers linked to
                                    // the contact are returned in theFORNTable, and their count
                                    // decides the branch below.
                                    DataTable theFORNTable = new DataTable();
                                    FORN theDummyFORN = new FORN();
                                    if (!theDummyFORN.Read(new ParentReference(theLoadedCONT, "IDCONTAT_UID"), theFORNTable, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    if (theFORNTable.Rows.Count == 1) {
                                        FORN theLoadedFORN = new FORN();
                                        theLoadedFORN.LoadFromDataRow(theFORNTable.Rows[0]);
                                        theFORN = theLoadedFORN;
                                    }
                                    else if (theFORNTable.Rows.Count == 0) {
                                        // The contact exists but has no supplier yet. One is
                                        // created with the same create, fetch-code and update
                                        // sequence as for a brand-new contact.
                                        FORN theCreatedFORN = new FORN()
                                        {
                                            ID_RGD = null,
                                            IDCONTAT_UID = theCONT.ID_RGD,
                                            ATTIVO_SNG = true,
                                        };
                                        if (theFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale != null)
                                            theCreatedFORN.REGIMEFS_TXC = GetRegimeFiscale(theFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);

                                        if (theCreatedFORN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                            throw new ErrorMessageException(theErrorMessage);

                                        Int64 theCreatedFORNCDIN = 0;
                                        if (!theCreatedFORN.GetLastCodiceFornitoreInterno(out theCreatedFORNCDIN, out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        theCreatedFORN.FORNCDIN_ING = theCreatedFORNCDIN;
                                        if (theCreatedFORN.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                            throw new ErrorMessageException(theErrorMessage);

                                        theFORN = theCreatedFORN;
                                    }
                                    else {
                                        // More than one supplier for the same contact gives no
                                        // single supplier to book the invoice to, so the file is
                                        // rejected.
                                        if (theQuietImport) {
                                            theScartata = true;
                                            return true;
                                        }
                                        else {
                                            theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. E' stato trovato più di un Fornitore in Contabilità associato allo stesso Contatto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                            theScartata = false;
                                            return false;
                                        }
                                    }
                                }
                                else {
                                    // Several contacts share the seller VAT code. The message
                                    // shows the VAT value read from the first returned row.
                                    if (theQuietImport) {
                                        theScartata = true;
                                        return true;
                                    }
                                    else {
                                        theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. La Partita IVA del Cedente/Prestatore della Fattura corrisponde alla Partita IVA di più di un Contatto in Beltevan [" + theCONTTable.Rows[0]["IVAPART__IVA"].ToString() + "].", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        theScartata = false;
                                        return false;
                                    }
                                }
                            }

                            #endregion Ricerca o Crea Contatto/Fornitore se Partita IVA presente in fattura

                            // The invoice is created only when both a contact and a supplier were
                            // resolved, meaning the invoice had a seller VAT number.
                            if (theCONT != null && theFORN != null) {
                                // Uses the caller's transaction when one is given. Otherwise it
                                // opens its own, and only that one is committed or rolled back
                                // here.
                                SqlTransaction theTransaction = theSqlTransaction;
                                // When the caller passes no transaction, this method opens one,
                                // and it alone commits or rolls it back. A caller-owned
                                // transaction is only used, never ended here.
                                if (theSqlTransaction == null)
                                    theTransaction = SqlServerDriver.GetTransaction();

                                try {
                                    #region Fattura Passiva

                                    // Writes the header and all child rows. On failure
                                    // theFatturaPassiva comes back null and the error is rethrown
                                    // into the catch below.
                                    if (!CreaFatturaPassivaFromFatturaDll(theTransaction, theFattura, theFORN, out theFatturaPassiva, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    #endregion Fattura Passiva

                                    #region Pubblicazione HTML

                                    // Runs the publishing step for the new invoice in the same
                                    // transaction, so a failure here also undoes the invoice rows
                                    // when the transaction is owned here.
                                    if (!theFatturaPassiva.PubblicaFatturaPdf(theTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    #endregion Pubblicazione HTML

                                    // Commit happens only after both creation and publishing
                                    // succeed, and only for a transaction opened by this method.
                                    if (theSqlTransaction == null)
                                        SqlServerDriver.CommitTransaction(theTransaction);
                                }
                                catch {
                                    // The rollback is skipped when the caller owns the
                                    // transaction; the caller then decides.
                                    if (theSqlTransaction == null)
                                        SqlServerDriver.RollbackTransaction(theTransaction);

                                    // The error is rethrown with the message left by the failing
                                    // call. The outer catch then wraps it into the method's false
                                    // result.
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                        else {
                            // Reached when the profile query returned more than one row, because
                            // zero rows already returned earlier. No single profile can be chosen.
                            if (theQuietImport) {
                                theScartata = true;
                                return true;
                            }
                            else {
                                theErrorMessage = new ErrorMessage("Impossibile importare la Fattura dal file XML. Non è stata definita l'Intestazione Fiscale nelle Impostazioni di Beltevan.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                theScartata = false;
                                return false;
                            }
                        }
                    }

                    #endregion Crea Fattura Passiva

                    #region Rappresentazione HTML Fattura

                    // Filled by the HTML rendering step below. theError carries the rendering
                    // failure text, which is thrown as a plain exception.
                    string theHtml = null;
                    string theError = null;
                    // The HTML is rendered from the full XML document, and both are stored as
                    // UTF-8 bytes.
                    if (!theFattura.GetHtmlStringFromXmlDocument(theXmlDocument, out theHtml, out theError))
                        throw new Exception(theError);

                    // Stores the exact markup of the parsed document as UTF-8. For a signed file,
                    // the original signed bytes are stored separately as the p7m.
                    byte[] theXmlBytes = System.Text.Encoding.UTF8.GetBytes(theXmlDocument.OuterXml);
                    byte[] theHtmlBytes = System.Text.Encoding.UTF8.GetBytes(theHtml);

                    // Taken from the reused or newly created invoice. Calling .Value requires that
                    // date to be set.
                    DateTime? theFatturaPassivaData = theFatturaPassiva.DATA_DTC;
                    // The XML file is stored under the name the caller passed in, dated with the
                    // invoice date.
                    Beltevan.SDK.Core.Modules.DMS.Classes.FILE theCreatedFILEXML = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
                    // Files are stamped with the invoice date, so DATA_DTC must be set on
                    // theFatturaPassiva at this point.
                    if (!theCreatedFILEXML.Create(theXmlBytes, theXmlFileName, theFatturaPassivaData.Value, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The HTML copy uses the name derived at the start by replacing the extension.
                    Beltevan.SDK.Core.Modules.DMS.Classes.FILE theCreatedFILEHTML = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
                    if (!theCreatedFILEHTML.Create(theHtmlBytes, theFileNomeOriginale, theFatturaPassivaData.Value, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    #endregion Rappresentazione HTML Fattura

                    #region File Pointers

                    // Prepare builds a file pointer that ties the stored XML file to the invoice
                    // under the IDPAXML__UID field name. Its id is written onto the invoice in the
                    // final update.
                    Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theCreateFPTRXML = null;
                    if (!Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.Prepare(
                        null,
                        theFatturaPassiva,
                        "IDPAXML__UID",
                        theCreatedFILEXML.ID_RGD,
                        out theCreateFPTRXML,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Same pointer preparation for the HTML file, under the IDPAHTML_UID field
                    // name.
                    Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theCreateFPTRHTML = null;
                    if (!Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.Prepare(
                        null,
                        theFatturaPassiva,
                        "IDPAHTML_UID",
                        theCreatedFILEHTML.ID_RGD,
                        out theCreateFPTRHTML,
                        out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The signed original is kept only when the caller supplies its bytes. The
                    // stored name appends ".p7m" to the XML name, so "invoice.xml" becomes
                    // "invoice.xml.p7m".
                    if (theFileP7m != null) {
                        Beltevan.SDK.Core.Modules.DMS.Classes.FILE theCreatedFILEP7M = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
                        if (!theCreatedFILEP7M.Create(theFileP7m, theXmlFileName + ".p7m", theFatturaPassivaData.Value, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theCreateFPTRP7M = null;
                        if (!Beltevan.SDK.Core.Modules.DMS.Classes.FPTR.Prepare(
                            null,
                            theFatturaPassiva,
                            "IDPAP7M__UID",
                            theCreatedFILEP7M.ID_RGD,
                            out theCreateFPTRP7M,
                            out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // The p7m pointer id is set before the shared update below, so it is saved
                        // together with the XML and HTML pointer ids.
                        theFatturaPassiva.IDPAP7M_UID = theCreateFPTRP7M.ID_RGD;
                    }

                    // The file pointer ids are saved with one update at the end, after the XML,
                    // HTML and optional signed p7m are all stored. A reused invoice is treated the
                    // same way.
                    theFatturaPassiva.IDPAXML_UID = theCreateFPTRXML.ID_RGD;
                    theFatturaPassiva.IDPAHTML_UID = theCreateFPTRHTML.ID_RGD;
                    // Saves the pointer ids on the invoice. This Update takes no transaction
                    // argument, like the file and pointer creation calls above.
                    if (theFatturaPassiva.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    #endregion File Pointers

                    #region Allegati

                    // Each embedded attachment becomes a file linked to the invoice under the
                    // "PAFP" role. An empty description is stored as null.
                    if (theFattura.ListaAllegati != null) {
                        // The loop runs once per attachment in the parsed list. Each attachment's
                        // bytes, name and optional description are copied into a new file and a
                        // pointer.
                        foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Allegati theAllegato in theFattura.ListaAllegati) {
                            byte[] theAttachment = theAllegato.Attachment;
                            string theAllegatoFileName = theAllegato.NomeAttachment;
                            // Attachments carry no date of their own here, so they are stamped
                            // with the invoice date, like the main files.
                            DateTime theAllegatoFileData = theFatturaPassivaData.Value;
                            string theAllegatoNote = null;
                            if (theAllegato.DescrizioneAttachment != null && theAllegato.DescrizioneAttachment != "")
                                theAllegatoNote = theAllegato.DescrizioneAttachment;

                            Beltevan.SDK.Core.Modules.DMS.Classes.FILE theCreatedAllegatoFile = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
                            if (!theCreatedAllegatoFile.Create(theAttachment, theAllegatoFileName, theAllegatoFileData, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // This pointer is built by hand rather than through Prepare.
                            // CMPONOME_TXC is null, so it is not bound to an invoice field, and
                            // INDEX_ING is 0 for every attachment. IDENTITY_UID links it to the
                            // invoice.
                            Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theAllegatoFPTR = new Beltevan.SDK.Core.Modules.DMS.Classes.FPTR()
                            {
                                ID_RGD = null,
                                INDEX_ING = 0,
                                NOTE_TXG = theAllegatoNote,
                                CMPONOME_TXC = null,
                                IDFILE_UID = theCreatedAllegatoFile.ID_RGD,
                                IDENTITY_UID = theFatturaPassiva.ID_RGD,
                                RUOLO_TXC = "PAFP",
                            };
                            if (theAllegatoFPTR.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    #endregion Allegati
                }

                // Reached after a full import, after a reuse that only attached files, and when no
                // XML document was given.
                theScartata = false;
                return true;
            }
            catch (Exception theException) {
                // The caught exception becomes the error message. theDuplicata keeps whatever
                // value it had when the failure happened.
                theErrorMessage = new ErrorMessage(theException);
                theScartata = false;
                return false;
            }
        }

        /// <summary>
        /// Creates the purchase invoice header and all its child rows inside theSqlTransaction. On
        /// any failure it returns false, sets theFatturaPassiva to null and puts the error in
        /// theErrorMessage. Rows already written stay in the transaction, so the caller must roll
        /// back.
        /// </summary>
        private static bool CreaFatturaPassivaFromFatturaDll(SqlTransaction theSqlTransaction, Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Fattura theFattura, FORN theFornitore, out FPAS theFatturaPassiva, out ErrorMessage theErrorMessage) {
            // Every failure below throws. The single catch at the end turns it into false, a null
            // invoice and the error, while any rows already created stay in the transaction.
            try {
                theErrorMessage = null;
                // The header object is filled field by field from the parsed invoice. It is
                // created in the database only after all header fields are set.
                theFatturaPassiva = new FPAS();
                List<string> xmlLogFattura = new List<string>(); //Contiene le informazioni relative alle verifiche fatte sul file di caricamento

                // A null ID_RGD and REGDATA_DTR let Create assign the id and registration data.
                // CARICXML_SNG marks the invoice as loaded from an XML file.
                theFatturaPassiva.ID_RGD = null;
                theFatturaPassiva.REGDATA_DTR = null;
                theFatturaPassiva.CARICXML_SNG = true;
                // The parsed document type is converted to the stored code by the parser library's
                // helper.
                theFatturaPassiva.TIPODOCM_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiTipoDocumento(theFattura.DatiGenerali.DatiGeneraliDocumento.TipoDocumento);
                theFatturaPassiva.NUMERO_TXG = theFattura.DatiGenerali.DatiGeneraliDocumento.Numero;
                theFatturaPassiva.DATA_DTC = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);
                // Only the exact text "SI" counts as true. Any other value, including lowercase,
                // is stored as false.
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.Art73 != null && theFattura.DatiGenerali.DatiGeneraliDocumento.Art73 == "SI")
                    theFatturaPassiva.ART73_SNG = true;
                else
                    theFatturaPassiva.ART73_SNG = false;

                // The stamp flags are written only when present. With stamp data but the virtual
                // flag not "SI", BOLLOVIR keeps the default of a new FPAS.
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo != null) {
                    if (theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale != null && theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale == "SI")
                        theFatturaPassiva.BOLLOVIR_SNG = true;

                    // A stamp amount of zero is not written, so BOLLOIMP_IMP keeps its default on
                    // a new FPAS, like BOLLOVIR_SNG above.
                    if (theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo != 0)
                        theFatturaPassiva.BOLLOIMP_IMP = theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo;
                }
                else {
                    // Without stamp data, both stamp fields are written explicitly as false and 0.
                    theFatturaPassiva.BOLLOVIR_SNG = false;
                    theFatturaPassiva.BOLLOIMP_IMP = 0;
                }
                // Each reason is cut to 200 characters, and reasons are joined with CRLF with no
                // trailing separator. Two reasons of 250 and 10 characters give 200 + 2 + 10 = 212
                // characters.
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.Causali != null) {
                    // The counter tells the loop when it is on the last reason, so the CRLF
                    // separator goes only between reasons.
                    Int32 theCausaleCounter = 0;
                    string theTmpCausale = "";
                    foreach (string theCausale in theFattura.DatiGenerali.DatiGeneraliDocumento.Causali) {
                        theCausaleCounter++;
                        string theCausaleString = theCausale;
                        if (theCausaleString.Length > 200) {
                            theCausaleString = theCausaleString.Substring(0, 200);
                        }
                        theTmpCausale += theCausaleString;
                        if (theCausaleCounter < theFattura.DatiGenerali.DatiGeneraliDocumento.Causali.Count)
                            theTmpCausale += "\r\n";
                    }
                    // An empty reasons list still sets the field, to an empty string rather than
                    // null.
                    theFatturaPassiva.CAUSALE_TXX = theTmpCausale;
                }

                // The withholding type, amount, rate and payment reason are copied only when the
                // withholding block exists. Otherwise these fields are left untouched.
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta != null) {
                    theFatturaPassiva.DRTTIPO_TXC = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRitenuta.ConvertiTipoRitenuta(theFattura.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.TipoRitenuta);
                    theFatturaPassiva.DRTIMPOR_NMC = theFattura.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.ImportoRitenuta;
                    theFatturaPassiva.DRTALIVA_NMC = theFattura.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.AliquotaRitenuta;
                    theFatturaPassiva.DRTCAUPG_TXC = theFattura.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.CausalePagamento;
                }

                // Links the invoice to the supplier resolved or created by the caller.
                theFatturaPassiva.FORNID_UID = theFornitore.ID_RGD;

                // A company name is used when present. Otherwise the name is surname, a space,
                // then first name. If both parts are null, the result is a single space.
                string theCedentePrestatoreDenominazione = null;
                if (theFattura.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione != null) {
                    theCedentePrestatoreDenominazione = theFattura.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione;
                }
                else {
                    theCedentePrestatoreDenominazione = theFattura.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome + " " + theFattura.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome;
                }

                // Same naming rule for the buyer. For example, surname "Surname" and name "Name"
                // give "Surname Name".
                string theCessionarioCommittenteDenominazione = null;
                if (theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione != null) {
                    theCessionarioCommittenteDenominazione = theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione;
                }
                else {
                    theCessionarioCommittenteDenominazione = theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome + " " + theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome;
                }

                // The supplier's code and internal code come from the supplier record. The
                // internal code was set by the caller's update for a newly created supplier.
                theFatturaPassiva.FORNCODI_TXG = theFornitore.FORNCODI_TXG;
                theFatturaPassiva.FORNCDIN_ING = theFornitore.FORNCDIN_ING;
                theFatturaPassiva.FORNNOME_TXG = theCedentePrestatoreDenominazione;
                // The supplier VAT code and country are read without a null check on IdFiscaleIVA,
                // so the seller block must carry a VAT identifier here. The caller only reaches
                // this method when one was present.
                theFatturaPassiva.FORNPIVA_IVA = theFattura.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice;
                theFatturaPassiva.FORNIDPS_TXC = theFattura.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese;
                theFatturaPassiva.FORNCFIS_CFS = theFattura.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale;
                // The registered office address is copied to the invoice header. The contact
                // record may instead hold a permanent establishment address.
                theFatturaPassiva.FORNINDI_IND = theFattura.CedentePrestatore.Sede.Indirizzo;
                theFatturaPassiva.FORNCITT_CIT = theFattura.CedentePrestatore.Sede.Comune;
                theFatturaPassiva.FORNPROV_TXC = theFattura.CedentePrestatore.Sede.Provincia;
                theFatturaPassiva.FORNCAP_CAP = theFattura.CedentePrestatore.Sede.CAP;
                theFatturaPassiva.FORNNAZI_NZE = theFattura.CedentePrestatore.Sede.Nazione;
                // A missing or unmapped fiscal regime stores null.
                theFatturaPassiva.FORNREGF_TXC = GetRegimeFiscale(theFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);
                // The email, phone and fax fields are copied only when the contacts block exists.
                // Each may still be null inside it.
                if (theFattura.CedentePrestatore.ContattiCedente != null) {
                    theFatturaPassiva.FORNMAIL_EML = theFattura.CedentePrestatore.ContattiCedente.Email;
                    theFatturaPassiva.FORNTELE_TEL = theFattura.CedentePrestatore.ContattiCedente.Telefono;
                    theFatturaPassiva.FORNTFAX_FAX = theFattura.CedentePrestatore.ContattiCedente.Fax;
                }
                // The buyer's name, VAT identifier, tax code and address are copied as printed on
                // the invoice.
                theFatturaPassiva.CLIENOME_TXG = theCessionarioCommittenteDenominazione;
                theFatturaPassiva.CLIEIDPS_TXC = theFattura.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                theFatturaPassiva.CLIEPIVA_IVA = theFattura.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                theFatturaPassiva.CLIECFIS_CFS = theFattura.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                // The recipient code and recipient PEC address come from the transmission data,
                // not from the buyer block.
                theFatturaPassiva.CLIECDES_TXC = theFattura.DatiTrasmissione.CodiceDestinatario;
                theFatturaPassiva.CLIEPEC_EML = theFattura.DatiTrasmissione.PECDestinatario;
                theFatturaPassiva.CLIEINDI_IND = theFattura.CessionarioCommittente.Sede.Indirizzo;
                theFatturaPassiva.CLIECITT_CIT = theFattura.CessionarioCommittente.Sede.Comune;
                theFatturaPassiva.CLIEPROV_TXC = theFattura.CessionarioCommittente.Sede.Provincia;
                theFatturaPassiva.CLIECAP_CAP = theFattura.CessionarioCommittente.Sede.CAP;
                theFatturaPassiva.CLIENAZI_TXC = theFattura.CessionarioCommittente.Sede.Nazione;

                // The issuing-party code is copied only when the third-party block exists. The
                // block's personal data are each copied only when present.
                bool theSoggettoEmittentePresente = false;
                if (theFattura.TerzoIntermediarioOSoggettoEmittente != null) {
                    theSoggettoEmittentePresente = true;
                    // A third-party block without personal data still sets the presence flag, so
                    // SOGGEMIT_TXC is copied even though no TISE fields are filled.
                    if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici != null) {
                        string theTISENOME_TXG = null;
                        if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione != null) {
                            theTISENOME_TXG = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione;
                        }
                        else {
                            // Same name rule as for seller and buyer when the third party has no
                            // company name.
                            theTISENOME_TXG = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Cognome + " " + theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Nome;
                        }
                        theFatturaPassiva.TISENOME_TXG = theTISENOME_TXG;

                        // The third party's VAT country and code are stored only when its VAT
                        // identifier exists.
                        if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA != null) {
                            theFatturaPassiva.TISEIDPS_TXC = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                            theFatturaPassiva.TISEPIVA_IVA = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                        }

                        if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale != null) {
                            theFatturaPassiva.TISECFIS_CFS = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale;
                        }
                    }
                }

                if (theSoggettoEmittentePresente) {
                    theFatturaPassiva.SOGGEMIT_TXC = theFattura.SoggettoEmittente;
                }

                // The header must be created first, because every line, summary, payment and
                // pension row below takes its id as a foreign key.
                if (theFatturaPassiva.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                #region Righe Fattura Passiva

                // Each detail line becomes one FPRG row. The loop reads the detail list without a
                // null check, so the parser must supply a list.
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DettaglioLinee theDettaglioLinea in theFattura.DatiBeniServizi.ListaDettaglioLinee) {
                    FPRG theFatturaPassivaRiga = new FPRG();
                    theFatturaPassivaRiga.ID_RGD = null;
                    theFatturaPassivaRiga.REGDATA_DTR = null;
                    // FPASID_UID ties the line to the header just created. It is also the column
                    // used later to read these lines back for order references.
                    theFatturaPassivaRiga.FPASID_UID = theFatturaPassiva.ID_RGD;

                    // The VAT nature code is converted only when present. Otherwise it stays unset
                    // on the line.
                    if (theDettaglioLinea.Natura != null)
                        theFatturaPassivaRiga.NATURALN_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(theDettaglioLinea.Natura);

                    theFatturaPassivaRiga.RIFAMMIN_TXC = theDettaglioLinea.RiferimentoAmministrazione;
                    // Exactly "SI" marks the line as subject to withholding. Any other value, or
                    // null, gives false.
                    theFatturaPassivaRiga.RITACCON_SNG = theDettaglioLinea.Ritenuta == "SI" ? true : false;
                    theFatturaPassivaRiga.UNMISURA_TXC = theDettaglioLinea.UnitaMisura;
                    // The line number from the XML is stored as given. Order references match on
                    // this value later.
                    theFatturaPassivaRiga.NUMERO_ING = theDettaglioLinea.NumeroLinea;
                    theFatturaPassivaRiga.ARTDESCR_TXG = theDettaglioLinea.Descrizione;
                    // The unit price is stored as the net unit amount. It is also the base that
                    // GetScontiMaggiorazioni turns discount amounts into percentages against.
                    theFatturaPassivaRiga.IMPUNNET_NMC = theDettaglioLinea.PrezzoUnitario;

                    // Article codes are joined with single spaces, and empty values are skipped.
                    // The field is set to "" only when a list exists, so it stays null otherwise.
                    if (theDettaglioLinea.ListaCodiciArticolo != null) {
                        theFatturaPassivaRiga.ARTCODIC_TXG = "";
                        foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.CodiceArticolo theCodiceArticolo in theDettaglioLinea.ListaCodiciArticolo) {
                            // For example, codes "A1", "" and "B2" give "A1 B2". The empty value
                            // is skipped, and the space is added only once something is already in
                            // the field.
                            if (theCodiceArticolo.CodiceValore != null && theCodiceArticolo.CodiceValore != "")
                                theFatturaPassivaRiga.ARTCODIC_TXG += (theFatturaPassivaRiga.ARTCODIC_TXG != "" ? " " : "") + theCodiceArticolo.CodiceValore;
                        }
                    }

                    // Text, number and date references are each put on their own line, with dates
                    // written as dd/MM/yyyy. A separator is added only when something is already
                    // in the field, so there is no leading blank line.
                    if (theDettaglioLinea.ListaAltriDatiGestionali != null) {
                        theFatturaPassivaRiga.DATIGEST_TXX = "";
                        foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.AltriDatiGestionali theAltroDatoGestionale in theDettaglioLinea.ListaAltriDatiGestionali) {
                            // For example, a text "ref" followed by a number 5 gives "ref", CRLF,
                            // "5". A later date would be appended on a third line.
                            if (theAltroDatoGestionale.RiferimentoTesto != null && theAltroDatoGestionale.RiferimentoTesto != "")
                                theFatturaPassivaRiga.DATIGEST_TXX += (theFatturaPassivaRiga.DATIGEST_TXX != "" ? "\r\n" : "") + theAltroDatoGestionale.RiferimentoTesto;
                            if (theAltroDatoGestionale.RiferimentoNumero != null)
                                theFatturaPassivaRiga.DATIGEST_TXX += (theFatturaPassivaRiga.DATIGEST_TXX != "" ? "\r\n" : "") + theAltroDatoGestionale.RiferimentoNumero;
                            if (theAltroDatoGestionale.RiferimentoData != null)
                                theFatturaPassivaRiga.DATIGEST_TXX += (theFatturaPassivaRiga.DATIGEST_TXX != "" ? "\r\n" : "") + theAltroDatoGestionale.RiferimentoData.Value.ToString("dd/MM/yyyy");
                        }
                    }

                    // The period is stored only when both start and end are present. A lone start
                    // or end date is dropped.
                    if (theDettaglioLinea.DataInizioPeriodo != null && theDettaglioLinea.DataFinePeriodo != null) {
                        // Both period dates are converted with Convert.ToDateTime, so the line
                        // keeps a full reference period or none at all.
                        theFatturaPassivaRiga.DATAINRF_DTC = Convert.ToDateTime(theDettaglioLinea.DataInizioPeriodo);
                        theFatturaPassivaRiga.DATAFNRF_DTC = Convert.ToDateTime(theDettaglioLinea.DataFinePeriodo);
                    }

                    // A quantity of zero is stored as 1, so that a line with only a price keeps a
                    // usable quantity.
                    if (theDettaglioLinea.Quantita == 0)
                        theFatturaPassivaRiga.QUANTITA_NMC = 1;
                    else
                        theFatturaPassivaRiga.QUANTITA_NMC = theDettaglioLinea.Quantita;

                    // The VAT code is looked up from the rate inside the same transaction. A
                    // failed lookup aborts the whole invoice.
                    theFatturaPassivaRiga.RATEOIVA_ALI = theDettaglioLinea.AliquotaIVA;

                    string theCodiceIVA = null;
                    // Resolves the VAT code for the rate inside the same transaction. Every line
                    // needs one, because a false result throws and aborts the invoice.
                    if (!FACI.GetCodiceIVAFromAliquota(theSqlTransaction, theFatturaPassivaRiga.RATEOIVA_ALI, out theCodiceIVA, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theFatturaPassivaRiga.CODICIVA_TXG = theCodiceIVA;

                    // Without a discount list, the six percentage fields keep their defaults on a
                    // new FPRG.
                    if (theDettaglioLinea.ListaScontiMaggiorazioni != null) {
                        decimal theSconto1, theSconto2, theSconto3;
                        theSconto1 = theSconto2 = theSconto3 = 0;
                        decimal theMaggiorazione1, theMaggiorazione2, theMaggiorazione3;
                        theMaggiorazione1 = theMaggiorazione2 = theMaggiorazione3 = 0;

                        // Up to three entries are converted into percentages of the unit price,
                        // slotted by their position in the list.
                        GetScontiMaggiorazioni(
                            theFatturaPassivaRiga.IMPUNNET_NMC, 
                            theDettaglioLinea.ListaScontiMaggiorazioni, 
                            out theSconto1, 
                            out theSconto2, 
                            out theSconto3, 
                            out theMaggiorazione1,
                            out theMaggiorazione2,
                            out theMaggiorazione3);

                        theFatturaPassivaRiga.SCONTO1_ALI = theSconto1;
                        theFatturaPassivaRiga.SCONTO2_ALI = theSconto2;
                        theFatturaPassivaRiga.SCONTO3_ALI = theSconto3;
                        theFatturaPassivaRiga.MAGGIOR1_ALI = theMaggiorazione1;
                        theFatturaPassivaRiga.MAGGIOR2_ALI = theMaggiorazione2;
                        theFatturaPassivaRiga.MAGGIOR3_ALI = theMaggiorazione3;
                    }

                    // Each line is saved as soon as it is built, so all lines exist before the
                    // order-reference step reads them back.
                    if (theFatturaPassivaRiga.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                #endregion Righe Fattura Passiva

                #region Riepilogo Fattura Passiva

                // One FPDR summary row per VAT rate block, linked to the header through
                // IDFPAS_UID.
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo theDatiRiepilogo in theFattura.DatiBeniServizi.ListaDatiRiepilogo) {
                    FPDR theFatturaPassivaDatiRiepilogo = new FPDR();
                    theFatturaPassivaDatiRiepilogo.ID_RGD = null;
                    theFatturaPassivaDatiRiepilogo.IDFPAS_UID = theFatturaPassiva.ID_RGD;
                    // VAT chargeability and nature are converted to stored codes by the parser
                    // library's helpers. The nature is converted without the null check used for
                    // lines.
                    theFatturaPassivaDatiRiepilogo.ESIGIVA_TXC = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.ConvertiEsigibilitaIVA(theDatiRiepilogo.TipoEsigibilitaIVA);
                    theFatturaPassivaDatiRiepilogo.NATURA_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(theDatiRiepilogo.Natura);
                    theFatturaPassivaDatiRiepilogo.RIFNORMA_TXC = theDatiRiepilogo.RiferimentoNormativo;
                    theFatturaPassivaDatiRiepilogo.IMPONIB_IMP = theDatiRiepilogo.ImponibileImporto;

                    // Missing accessory expenses and rounding are both stored as 0 rather than
                    // null.
                    if (theDatiRiepilogo.SpeseAccessorie != null)
                        theFatturaPassivaDatiRiepilogo.SPESEACC_IMP = (decimal)theDatiRiepilogo.SpeseAccessorie;
                    else
                        theFatturaPassivaDatiRiepilogo.SPESEACC_IMP = 0;

                    if (theDatiRiepilogo.Arrotondamento != null)
                        theFatturaPassivaDatiRiepilogo.ARROTOND_IMP = (decimal)theDatiRiepilogo.Arrotondamento;
                    else
                        theFatturaPassivaDatiRiepilogo.ARROTOND_IMP = 0;

                    theFatturaPassivaDatiRiepilogo.IVA_ALI = theDatiRiepilogo.AliquotaIVA;
                    theFatturaPassivaDatiRiepilogo.IMPOSTA_IMP = theDatiRiepilogo.Imposta;
                    // A failed summary create aborts the whole invoice through the catch.
                    if (theFatturaPassivaDatiRiepilogo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                #endregion Riepilogo Fattura Passiva

                #region Dati Pagamento Fattura Passiva

                // Without payment data, one payment row is made for the whole invoice, due on the
                // invoice date. Its amount is the sum of taxable amount, rounding and tax over the
                // summary rows. For example, 100 + 0.01 + 22 gives 122.01. Accessory expenses are
                // not added.
                if (theFattura.ListaDatiPagamento == null || theFattura.ListaDatiPagamento != null && theFattura.ListaDatiPagamento.Count == 0) {
                    FPRT theFatturaPassivaPagamenti = new FPRT();
                    theFatturaPassivaPagamenti.ID_RGD = null;
                    theFatturaPassivaPagamenti.REGDATA_DTR = null;
                    theFatturaPassivaPagamenti.FPASID_UID = theFatturaPassiva.ID_RGD;
                    // The single payment row falls due on the invoice date itself.
                    theFatturaPassivaPagamenti.DATA_DTC = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);

                    decimal theImportoFatturaPassiva = 0;
                    // Summary rows without a rounding value contribute only the taxable amount
                    // plus the tax. For example, 100 + 22 gives 122.
                    foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo theDatiRiepilogo in theFattura.DatiBeniServizi.ListaDatiRiepilogo) {
                        if (theDatiRiepilogo.Arrotondamento != null) {
                            theImportoFatturaPassiva = theImportoFatturaPassiva + (theDatiRiepilogo.ImponibileImporto + (decimal)theDatiRiepilogo.Arrotondamento + theDatiRiepilogo.Imposta);
                        }
                        else {
                            theImportoFatturaPassiva = theImportoFatturaPassiva + (theDatiRiepilogo.ImponibileImporto + theDatiRiepilogo.Imposta);
                        }                        
                    }

                    // The computed total becomes the one payment amount. No payment method or bank
                    // data is set on this row.
                    theFatturaPassivaPagamenti.IMPORTO_IMP = theImportoFatturaPassiva;

                    if (theFatturaPassivaPagamenti.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }
                else {
                    // Each payment block gives one FPRT row built from its DettagliPagamento
                    // object. The early-payment, penalty and terms fields are copied unchanged,
                    // nulls included.
                    foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiPagamento theDatoPagamento in theFattura.ListaDatiPagamento) {
                        FPRT theFatturaPassivaPagamenti = new FPRT();
                        theFatturaPassivaPagamenti.ID_RGD = null;
                        theFatturaPassivaPagamenti.REGDATA_DTR = null;
                        theFatturaPassivaPagamenti.FPASID_UID = theFatturaPassiva.ID_RGD;

                        // Each payment falls due on its due date, or on the invoice date when the
                        // due date is missing.
                        if (theDatoPagamento.DettagliPagamento.DataScadenzaPagamento != null)
                            theFatturaPassivaPagamenti.DATA_DTC = (DateTime)theDatoPagamento.DettagliPagamento.DataScadenzaPagamento;
                        else
                            theFatturaPassivaPagamenti.DATA_DTC = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);

                        // The amount is taken as stated in the XML. It is not checked against the
                        // invoice total.
                        theFatturaPassivaPagamenti.IMPORTO_IMP = theDatoPagamento.DettagliPagamento.ImportoPagamento;
                        // ModalitaPagamento is read with .Value, so each payment detail is
                        // expected to carry a payment method. An unmapped method gives a null
                        // code.
                        theFatturaPassivaPagamenti.MODPAGAM_TXC = GetModalitaPagamenti(theDatoPagamento.DettagliPagamento.ModalitaPagamento.Value);
                        // The beneficiary, receipt-signer and bank details are copied one to one
                        // from the payment detail.
                        theFatturaPassivaPagamenti.BENEFIC_TXC = theDatoPagamento.DettagliPagamento.Beneficiario;
                        theFatturaPassivaPagamenti.QUICOGN_COG = theDatoPagamento.DettagliPagamento.CognomeQuietanzante;
                        theFatturaPassivaPagamenti.QUINOME_NOM = theDatoPagamento.DettagliPagamento.NomeQuietanzante;
                        theFatturaPassivaPagamenti.QUITITOL_TXC = theDatoPagamento.DettagliPagamento.TitoloQuietanzante;
                        theFatturaPassivaPagamenti.QUICODFS_CFS = theDatoPagamento.DettagliPagamento.CFQuietanzante;
                        theFatturaPassivaPagamenti.CODPAGAM_TXC = theDatoPagamento.DettagliPagamento.CodicePagamento;
                        theFatturaPassivaPagamenti.CODUFFPS_TXC = theDatoPagamento.DettagliPagamento.CodiceUfficioPostale;
                        theFatturaPassivaPagamenti.ISTFINAN_TXC = theDatoPagamento.DettagliPagamento.IstitutoFinanziario;
                        theFatturaPassivaPagamenti.IBAN_IBA = theDatoPagamento.DettagliPagamento.IBAN;
                        theFatturaPassivaPagamenti.BIC_TXC = theDatoPagamento.DettagliPagamento.BIC;
                        theFatturaPassivaPagamenti.ANTDTLIM_DTC = theDatoPagamento.DettagliPagamento.DataLimitePagamentoAnticipato;
                        theFatturaPassivaPagamenti.ANTSCONT_IMP = theDatoPagamento.DettagliPagamento.ScontoPagamentoAnticipato;
                        theFatturaPassivaPagamenti.PENDTDEC_DTC = theDatoPagamento.DettagliPagamento.DataDecorrenzaPenale;
                        theFatturaPassivaPagamenti.PENIMPOR_IMP = theDatoPagamento.DettagliPagamento.PenalitàPagamentiRitardati;
                        theFatturaPassivaPagamenti.TERDTRIF_DTC = theDatoPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento;
                        theFatturaPassivaPagamenti.TERGIORN_ING = theDatoPagamento.DettagliPagamento.GiorniTerminiPagamento;

                        if (theFatturaPassivaPagamenti.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                #endregion Dati Pagamento Fattura Passiva

                #region Riferimenti Fattura - Ordine

                // Maps an invoice line number (as text) to a lower-cased order id. The key "0"
                // stands for an order that covers the whole invoice. The list stays null when the
                // invoice has no purchase-order references, and the update step below is skipped.
                SortedList theNumeroId = null;
                // The loop reads the purchase-order list without a null check, so the parser must
                // supply at least an empty list.
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiDocumentiCorrelati theDatiOrdineAcquisto in theFattura.DatiGenerali.ListaDatiOrdineAcquisto) {
                    if (theNumeroId == null)
                        theNumeroId = new SortedList();

                    // The order id is lower-cased when stored, so for example "ORD-A" is saved as
                    // "ord-a".
                    string theRiferimentoOrdine = theDatiOrdineAcquisto.IdDocumento;
                    List<string> theRigheRefErenziateOrdine = new List<string>();
                    if (theDatiOrdineAcquisto.ListaRiferimentoNumeroLinea != null) {
                        foreach (Int32 theRigheRiferite in theDatiOrdineAcquisto.ListaRiferimentoNumeroLinea) {
                            // Line numbers become strings so they can share keys with "0".
                            // SortedList orders keys as text, so "0" comes first and "10" sorts
                            // before "2".
                            theRigheRefErenziateOrdine.Add(theRigheRiferite.ToString());
                        }
                    }

                    // An order with no line numbers claims the whole invoice. A second such order
                    // is logged, and the whole mapping is dropped, so no line gets any order
                    // reference.
                    if (theRigheRefErenziateOrdine.Count == 0) {
                        if (!theNumeroId.ContainsKey("0")) {
                            theNumeroId.Add("0", theRiferimentoOrdine.ToLower());
                        }
                        else {
                            xmlLogFattura.Add("Sono stati trovati più Ordini riferiti a tutte le Righe della Fattura.");
                            if (theNumeroId != null)
                                theNumeroId = null;
                            break;
                        }
                    }
                    else {
                        // If two orders claim the same line, the conflict is logged and all
                        // references are discarded, not just the conflicting one. The outer break
                        // below is needed, because the inner break only leaves this loop.
                        foreach (string theRiga in theRigheRefErenziateOrdine) {
                            if (!theNumeroId.ContainsKey(theRiga))
                                theNumeroId.Add(theRiga, theRiferimentoOrdine.ToLower());
                            else {
                                xmlLogFattura.Add("Sono stati trovati più Ordini riferiti alla stessa Riga della Fattura (N. " + theRiga + ")");
                                if (theNumeroId != null)
                                    theNumeroId = null;
                                break;
                            }
                        }

                        // Leaves the outer loop once a conflict has cleared the mapping, so later
                        // orders cannot rebuild a partial mapping.
                        if (theNumeroId == null)
                            break;
                    }
                }

                // Reads back the lines just created in this transaction, so the order references
                // are written onto the stored rows with their real ids.
                if (theNumeroId != null) {
                    // triggerFprg only issues the read. The lines come back in theLockTable inside
                    // the same transaction, so the rows created above are visible.
                    FPRG triggerFprg = new FPRG();
                    DataTable theLockTable = new DataTable();
                    if (!triggerFprg.Read(new ParentReference(theFatturaPassiva, "FPASID___UID"), theLockTable, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DictionaryEntry theEntry in theNumeroId) {
                        string theRigaKey = theEntry.Key.ToString();
                        string theOrdineValue = theEntry.Value.ToString();

                        // Row key "0" means the order applies to every line. "0 = 0" is true for
                        // every row, so all lines match. Any other key matches only lines whose
                        // NUMERO equals it. The key is pasted into the filter expression, which
                        // only works because the keys are built from integers.
                        DataRow[] theLinee = theLockTable.Select("NUMERO___ING = " + theRigaKey + " OR " + theRigaKey + " = 0");
                        // A numbered reference must hit exactly one line. Zero or several matches
                        // are logged rather than thrown, so the import still succeeds and those
                        // lines stay without an order reference.
                        if (theRigaKey != "0" && theLinee.Length > 1) {
                            xmlLogFattura.Add("La Riga della Fattura con Numero di Linea " + theRigaKey + " è presente più di una volta nella numerazione delle Righe.");
                        }
                        else if (theRigaKey != "0" && theLinee.Length == 0) {
                            xmlLogFattura.Add("La Riga della Fattura con Numero di Linea " + theRigaKey + " non è presente nella numerazione delle Righe a fronte di un Riferimento ad un Ordine (N. " + theOrdineValue + ")");
                        }
                        else {
                            // For key "0" every line read back is updated. For a numbered key
                            // exactly one line is updated here.
                            foreach (DataRow theRow in theLinee) {
                                FPRG theUpdateFPRG = new FPRG();
                                // Each row is loaded again from the table read earlier, and only
                                // RIFORDIN_TXG is changed. UpdateRaw then writes that row back
                                // inside the transaction.
                                theUpdateFPRG.LoadFromDataRow(theRow);
                                theUpdateFPRG.RIFORDIN_TXG = theOrdineValue;
                                if (theUpdateFPRG.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                }

                #endregion Riferimenti Fattura - Ordine

                #region Cassa Previdenziale

                // One FPCP row per pension-fund block, linked to the header. The list is read
                // without a null check, like the other lists in this method.
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiCassaPrevidenziale theCassaPrevidenziale in theFattura.DatiGenerali.DatiGeneraliDocumento.ListaDatiCassaPrevidenziale) {
                    // Exactly "SI" sets the withholding flag. A missing taxable amount for the
                    // fund is stored as 0, and the other values are copied or converted directly.
                    FPCP theFatturaPassivaCassaPrevidenziale = new FPCP()
                    {
                        ID_RGD = null,
                        TIPO_TXC = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiCassaPrevidenziale.ConvertiTipoCassa(theCassaPrevidenziale.TipoCassa),
                        RITENUTA_SNG = theCassaPrevidenziale.Ritenuta == "SI" ? true : false,
                        ALCASSA_NMC = theCassaPrevidenziale.AlCassa,
                        ALIQIVA_NMC = theCassaPrevidenziale.AliquotaIVA,
                        IMPCONTR_NMC = theCassaPrevidenziale.ImportoContributoCassa,
                        IMPONCAS_NMC = !theCassaPrevidenziale.ImponibileCassa.HasValue ? 0 : theCassaPrevidenziale.ImponibileCassa.Value,
                        NATURABN_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(theCassaPrevidenziale.Natura),
                        RIFAMMIN_TXC = theCassaPrevidenziale.RiferimentoAmministrazione,
                        IDFPAS_UID = theFatturaPassiva.ID_RGD
                    };

                    // A failed pension-fund create aborts the invoice like every other child row.
                    if (theFatturaPassivaCassaPrevidenziale.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                #endregion Cassa Previdenziale

                #region Log XML

                // Re-reads the header so that the log is appended to the stored row, including any
                // values set while saving.
                if (!theFatturaPassiva.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Order-reference problems collected above are saved with the invoice rather than
                // failing the import.
                if (!theFatturaPassiva.AggiungiXmlLogFattura(theSqlTransaction, xmlLogFattura, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                #endregion Log XML

                // On success, theFatturaPassiva is the header as re-read from the database, with
                // its id and the log applied.
                return true;
            }
            catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                // The out invoice is cleared so callers cannot use a partly built header. Rows
                // written before the failure stay in the transaction until the caller rolls it
                // back.
                theFatturaPassiva = null;
                return false;
            }
        }

        /// <summary>
        /// Builds and saves a contact from the seller data. A non-empty company name makes it type
        /// "A". Otherwise it is type "P", with surname, name, title and EORI code.
        /// </summary>
        private static bool ComponiContattoDaCedentePrestatore(Taldaro.SDK.Core.Fattura_PA.V_1_2_1.CedentePrestatore theCedentePrestatore, out CONT theCONT, out ErrorMessage theErrorMessage) {
            try {
                theErrorMessage = null;
                // A null id and registration data let Create assign them when the contact is saved
                // at the end.
                theCONT = new CONT()
                {
                    ID_RGD = null,
                    REGDATA_DTR = null,
                };

                // Here an empty company name counts as absent, so a seller with "" is stored as a
                // person. The invoice header instead tests the name only for null.
                if (theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione != null && theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione != "") {
                    theCONT.AZNDNOME_DNM = theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione;
                    theCONT.TIPO_TXC = "A";
                }
                else {
                    // Surname and name are copied even when null. Title and EORI code are copied
                    // only when non-empty.
                    theCONT.PERSCOGN_COG = theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome;
                    theCONT.PERSNOME_NOM = theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome;
                    if (theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo != null && theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo != "")
                        theCONT.PERSTITL_TXG = theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo;
                    if (theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI != null && theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI != "")
                        theCONT.CODEORI_TXC = theCedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI;

                    theCONT.TIPO_TXC = "P";
                }

                // The VAT country and code are copied without a null check. The caller only gets
                // here after finding a non-null seller VAT code.
                theCONT.IDPAESE_TXC = theCedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese;
                theCONT.IVAPART_IVA = theCedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice;
                // An empty tax code is not stored, so the field keeps its default.
                if (theCedentePrestatore.DatiAnagraficiCedente.CodiceFiscale != null && theCedentePrestatore.DatiAnagraficiCedente.CodiceFiscale != "")
                    theCONT.CODFISC_CFS = theCedentePrestatore.DatiAnagraficiCedente.CodiceFiscale;

                // A permanent establishment address, when given, takes precedence over the
                // registered office.
                if (theCedentePrestatore.StabileOrganizzazione != null && theCedentePrestatore.StabileOrganizzazione.Indirizzo != null) {
                    // The address, CAP, city and country all come from the same block, so the
                    // establishment and office data are never mixed in one contact.
                    theCONT.INDIR1_IND = theCedentePrestatore.StabileOrganizzazione.Indirizzo;
                    theCONT.CAP1_CAP = theCedentePrestatore.StabileOrganizzazione.CAP;
                    theCONT.CITTA1_CIT = theCedentePrestatore.StabileOrganizzazione.Comune;
                    theCONT.NAZIONE1_NZE = theCedentePrestatore.StabileOrganizzazione.Nazione;
                }
                else {
                    theCONT.INDIR1_IND = theCedentePrestatore.Sede.Indirizzo;
                    theCONT.CAP1_CAP = theCedentePrestatore.Sede.CAP;
                    theCONT.CITTA1_CIT = theCedentePrestatore.Sede.Comune;
                    theCONT.NAZIONE1_NZE = theCedentePrestatore.Sede.Nazione;
                }

                // The REA number is stored only when the registration block and its number are
                // both present.
                if (theCedentePrestatore.IscrizioneREA != null && theCedentePrestatore.IscrizioneREA.NumeroREA != null) {
                    theCONT.REA_REA = theCedentePrestatore.IscrizioneREA.NumeroREA;
                }

                // Each contact channel is copied only when present. Otherwise the new contact
                // keeps its defaults.
                if (theCedentePrestatore.ContattiCedente != null) {
                    if (theCedentePrestatore.ContattiCedente.Email != null)
                        theCONT.EMAIL1_EML = theCedentePrestatore.ContattiCedente.Email;
                    if (theCedentePrestatore.ContattiCedente.Telefono != null)
                        theCONT.TELEF1_TEL = theCedentePrestatore.ContattiCedente.Telefono;
                    if (theCedentePrestatore.ContattiCedente.Fax != null)
                        theCONT.FAX1_FAX = theCedentePrestatore.ContattiCedente.Fax;
                }

                // The contact is saved without a transaction argument, on its own and apart from
                // the invoice transaction.
                if (theCONT.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException) {
                theErrorMessage = new ErrorMessage(theException);
                // On failure the contact is returned as null. The caller throws the error and
                // never uses the contact.
                theCONT = null;
                return false;
            }
        }

        /// <summary>
        /// Maps the fiscal regime to its RF code. A null or unmapped value gives null.
        /// </summary>
        private static string GetRegimeFiscale(Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali? theRegimeFiscale) {
            // A null regime returns null without entering the switch. The mapped codes skip RF03.
            if (theRegimeFiscale != null) {
                // Each regime maps to a fixed code. For example, Ordinario gives "RF01" and
                // Forfettario gives "RF19".
                switch (theRegimeFiscale) {
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Ordinario:
                        return "RF01";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.ContribuentiMinimi:
                        return "RF02";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgricolturaAttivitàConnessePesca:
                        return "RF04";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.VenditaSaliTabacchi:
                        return "RF05";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.CommercioFiammiferi:
                        return "RF06";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Editoria:
                        return "RF07";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.GestioneServiziTelefoniaPubblica:
                        return "RF08";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta:
                        return "RF09";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IntrattenimentiGiochiAltreAttività:
                        return "RF10";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgenzieViaggiTurismo:
                        return "RF11";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Agriturismo:
                        return "RF12";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.VenditeDomicilio:
                        return "RF13";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione:
                        return "RF14";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione:
                        return "RF15";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IVAperCassaPA:
                        return "RF16";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IVAperCassa:
                        return "RF17";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Altro:
                        return "RF18";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Forfettario:
                        return "RF19";
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the payment method to its MP code. An unmapped value gives null.
        /// </summary>
        private static string GetModalitaPagamenti(Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti theModalitaPagamento) {
            // The parameter is not nullable, so the caller unwraps the payment method first.
            // Twenty-three values map to "MP01" through "MP23", in the order listed.
            switch (theModalitaPagamento) { 
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Contanti:
                    return "MP01";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Assegno:
                    return "MP02";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.AssegnoCircolare:
                    return "MP03";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria:
                    return "MP04";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico:
                    return "MP05";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.VagliaCambiario:
                    return "MP06";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario:
                    return "MP07";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.CartaDiPagamento:
                    return "MP08";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID:
                    return "MP09";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze:
                    return "MP10";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce:
                    return "MP11";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba:
                    return "MP12";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.MAV:
                    return "MP13";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.QuietanzaErarioStato:
                    return "MP14";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale:
                    return "MP15";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria:
                    return "MP16";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale:
                    return "MP17";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoCCPostale:
                    return "MP18";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit:
                    return "MP19";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE:
                    return "MP20";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B:
                    return "MP21";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse:
                    return "MP22";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.PagpPA:
                    return "MP23";

            }
            // Reached for any value with no case, and it stores a null payment-method code.
            return null;
        }

        /// <summary>
        /// Turns up to three discount/surcharge entries into percentages stored as SCONTO1-3 and
        /// MAGGIOR1-3. Entries past the third are ignored. An entry whose type is neither "SC" nor
        /// "MG" still uses up its slot.
        /// </summary>
        private static void GetScontiMaggiorazioni(decimal theImportoUnitario, List<Taldaro.SDK.Core.Fattura_PA.V_1_2_1.ScontoMaggiorazione> theListScontiMaggiorazioni, out decimal theSconto1, out decimal theSconto2, out decimal theSconto3, out decimal theMaggiorazione1, out decimal theMaggiorazione2, out decimal theMaggiorazione3) {
            // All six outputs start at 0, so unused slots and unrecognized types store 0.
            theSconto1 = 0;
            theSconto2 = 0;
            theSconto3 = 0;
            theMaggiorazione1 = 0;
            theMaggiorazione2 = 0;
            theMaggiorazione3 = 0;

            // theResiduo is the running amount that discounts have taken off the unit price so
            // far; surcharges subtract from it. For example, with a unit price of 100, a first
            // discount of 10 leaves theResiduo at 10, and a second 5% discount adds 90 / 100 * 5 =
            // 4.5, giving 14.5.
            decimal theResiduo = 0;

            // The counter counts every entry, recognized or not. The position of an entry, not its
            // type, picks which numbered slot it fills.
            Int32 theCounter = 0;
            foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.ScontoMaggiorazione theScontoMaggiorazione in theListScontiMaggiorazioni) {
                theCounter++;
                if (theCounter > 3)
                    break;

                // The parser helper gives the type as a string. Only "SC" (discount) and "MG"
                // (surcharge) are acted on.
                string theTipo = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.ScontoMaggiorazione.ConvertiTipo(theScontoMaggiorazione.Tipo);
                // For example, a list of MG 5% then SC 10% gives MAGGIOR1 = 5 and SCONTO2 = 10,
                // while SCONTO1 and MAGGIOR2 stay 0.
                switch (theCounter) {
                    case 1: {
                            // Math.Abs makes the sign of an amount irrelevant. For example, -10
                            // and 10 give the same percentage.
                            if (theTipo == "SC") {
                                // An amount wins over a percentage. The amount is turned into a
                                // percentage of the current base: 10 on a price of 100 gives 10 /
                                // 100 * 100 = 10%. When both are zero, the slot stays 0.
                                if (theScontoMaggiorazione.Importo != 0)
                                    theSconto1 = Math.Abs(theScontoMaggiorazione.Importo) / (theImportoUnitario + theResiduo) * 100;
                                else if (theScontoMaggiorazione.Percentuale != 0)
                                    theSconto1 = theScontoMaggiorazione.Percentuale;

                                // The first step applies its percentage to the full unit price,
                                // because theResiduo is still 0 here.
                                theResiduo += ((theImportoUnitario / 100) * theSconto1);
                            }
                            else if (theTipo == "MG") {
                                // In the first slot theResiduo is 0, so the amount is divided by
                                // the full unit price. For example, a surcharge of 5 on a price of
                                // 100 gives 5%.
                                if (theScontoMaggiorazione.Importo != 0)
                                    theMaggiorazione1 = Math.Abs(theScontoMaggiorazione.Importo) / (theImportoUnitario - theResiduo) * 100;
                                else if (theScontoMaggiorazione.Percentuale != 0)
                                    theMaggiorazione1 = theScontoMaggiorazione.Percentuale;

                                // A surcharge lowers theResiduo, which raises the base that the
                                // next percentage is taken from.
                                theResiduo -= ((theImportoUnitario / 100) * theMaggiorazione1);
                            }

                            // Each case ends after its own slot. The next loop pass handles the
                            // next entry.
                            break;
                        }
                    case 2: {
                            if (theTipo == "SC") {
                                // The amount is a share of the price left after earlier steps. For
                                // example, with a price of 100 after a 10% first discount,
                                // theResiduo is 10, so an amount of 9 gives 9 / 90 * 100 = 10%.
                                if (theScontoMaggiorazione.Importo != 0)
                                    theSconto2 = Math.Abs(theScontoMaggiorazione.Importo) / (theImportoUnitario - theResiduo) * 100;
                                else if (theScontoMaggiorazione.Percentuale != 0)
                                    theSconto2 = theScontoMaggiorazione.Percentuale;

                                // Cascading discount: the second percentage applies to what
                                // remains after the first, not to the original price.
                                theResiduo += ((theImportoUnitario - theResiduo) / 100) * theSconto2;
                            }
                            else if (theTipo == "MG") {
                                // When the earlier steps have reduced the base to exactly zero and
                                // an amount is given, the decimal division throws.
                                // CreaFatturaPassivaFromFatturaDll catches this and fails the
                                // invoice.
                                if (theScontoMaggiorazione.Importo != 0)
                                    theMaggiorazione2 = Math.Abs(theScontoMaggiorazione.Importo) / (theImportoUnitario - theResiduo) * 100;
                                else if (theScontoMaggiorazione.Percentuale != 0)
                                    theMaggiorazione2 = theScontoMaggiorazione.Percentuale;

                                // For example, with a price of 100 after a 10% first discount,
                                // theResiduo is 10. A 5% surcharge then subtracts 90 / 100 * 5 =
                                // 4.5, leaving 5.5.
                                theResiduo -= ((theImportoUnitario - theResiduo) / 100) * theMaggiorazione2;
                            }
                            
                            break;
                        }
                    case 3: {
                            // The third slot does not update theResiduo, because no later step
                            // reads it.
                            if (theTipo == "SC") {
                                // The third slot uses the same remaining base. For example, with a
                                // price of 100, a first discount of 10% and a second of 10%,
                                // theResiduo is 19, so an amount of 8.1 gives 8.1 / 81 * 100 =
                                // 10%.
                                if (theScontoMaggiorazione.Importo != 0)
                                    theSconto3 = Math.Abs(theScontoMaggiorazione.Importo) / (theImportoUnitario - theResiduo) * 100;
                                else if (theScontoMaggiorazione.Percentuale != 0)
                                    theSconto3 = theScontoMaggiorazione.Percentuale;
                            }
                            else if (theTipo == "MG") {
                                // A third-position surcharge amount is also measured against the
                                // price left after the first two steps.
                                if (theScontoMaggiorazione.Importo != 0)
                                    theMaggiorazione3 = Math.Abs(theScontoMaggiorazione.Importo) / (theImportoUnitario - theResiduo) * 100;
                                else if (theScontoMaggiorazione.Percentuale != 0)
                                    theMaggiorazione3 = theScontoMaggiorazione.Percentuale;
                            }
                            
                            break;
                        }
                
                }
            }
        }
    }
}
