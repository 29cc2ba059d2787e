/*
 * Imports a version 1.2 electronic invoice from its XML document into the purchase-invoice
 * records. It checks the invoice first, then writes the header, rows, VAT summaries, payment
 * installments and file links. StaticImportaFatturaDaFileXml is the entry point. It rejects
 * unsupported versions and types, parses the XML, and checks the fiscal header, duplicates and the
 * buyer's identity. It then finds or creates the supplier contact through
 * ComponiContattoDaCedentePrestatore and calls CreaFatturaPassivaFromFatturaDll inside a
 * transaction. Afterwards it stores the XML, its HTML rendering, an optional P7M file and each
 * attachment, and links them to the new invoice. The three bool methods catch every exception and
 * report failure as a false result plus an ErrorMessage out parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Holds only static import logic. Inheriting BoundEntity is what lets the unqualified
    /// ParentReference and the CreateResult and UpdateResult values resolve inside these methods.
    /// </summary>
    public class FPAS_V_1_2 : BoundEntity
    {
        #region Static method (Class factory)

        /// <summary>
        /// Returns true when a TD01 invoice is imported (or when its XML document is null), and
        /// false with theErrorMessage set otherwise. theSqlTransaction may be null: the
        /// invoice-creation step then opens, commits or rolls back its own transaction.
        /// theDuplicata is true only when the duplicate check matched. theFileP7m is optional and
        /// is stored only when not null. Exceptions raised anywhere inside are caught at the bottom
        /// and turned into a false result.
        /// </summary>
        public static bool StaticImportaFatturaDaFileXml(SqlTransaction theSqlTransaction,
                                                         Taldaro.SDK.Core.Fattura_PA.Documento.Versione theVersione,
                                                         Taldaro.SDK.Core.Fattura_PA.Documento.Tipo theTipo,
                                                         XmlDocument theXmlDocument,
                                                         string theXmlFileName,
                                                         byte[] theFileP7m,
                                                         out bool theDuplicata,
                                                         out ErrorMessage theErrorMessage)
        {
            // Assigned before the try block so that the out parameter is set on every exit,
            // including the catch path where only theErrorMessage is rebuilt.
            theDuplicata = false;

            try
            {
                theErrorMessage = null;
                string lErrorMessage = null;

                FPAS lFPAS = null;

                String lFileNameXML = theXmlFileName;
                // Replaces the last three characters of the XML file name with "html", so
                // "invoice.xml" becomes "invoice.html". A name shorter than three characters makes
                // Remove throw, which the outer catch turns into a false result.
                String lFileNameHTML = lFileNameXML.Remove(lFileNameXML.Length - 3) + "html";

                // The simplified-invoice version is refused before the type switch, so no parsing
                // or database access happens for it.
                if (theVersione == Taldaro.SDK.Core.Fattura_PA.Documento.Versione.FSM10)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. Versione del Documento 'Fattura Semplificata'. La Versione non è compatibile con il Sistema. Immettere i dati della Fattura manualmente.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Only ordinary invoices (TD01) are imported.
                // Every other type falls through to the incompatibility message. If the XML
                // document is null for an accepted type, the method returns true without importing
                // anything.
                switch (theTipo)
                {
                    case Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD01:
                        if (theXmlDocument != null)
                        {
                            /* Lettura della Fattura */

                            Taldaro.SDK.Core.Fattura_PA.V_1_2.Fattura lFattura = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Fattura();
                            // The parse error text is thrown as a plain Exception, so the caller
                            // receives it wrapped in the ErrorMessage built by the outer catch
                            // rather than as a LogicalViolation.
                            if (!lFattura.GetFatturaFromXml(theXmlDocument, out lErrorMessage))
                            {
                                throw new Exception("Funzione 'GetFatturaFromXml': " + lErrorMessage);
                            }

                            /* Recupero dell'Intestazione Fiscale */

                            DataTable lDataTableIntestazioneFiscale = null;

                            // The row count of the active fiscal header decides the path. Zero
                            // rows stop the import here. Exactly one row loads an INFS. More than
                            // one row leaves lINFS null, which later leads to the "Intestazione
                            // Fiscale not defined" message in the else branch further down.
                            if (!SqlServerDriver.ReadCustomTable(new INTESTAZIONEFISCALEATTIVA(),
                                                                 theSqlTransaction,
                                                                 out lDataTableIntestazioneFiscale,
                                                                 out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            INFS lINFS = null;

                            if (lDataTableIntestazioneFiscale.Rows.Count == 0)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. E' necessario prima configurare nelle Impostazioni il Cedente/Prestatore in Intestazione Fiscale.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                            else if (lDataTableIntestazioneFiscale.Rows.Count == 1)
                            {
                                lINFS = new INFS();
                                // The stored record id is read from the ID_______RGD column and
                                // then used by Read to fill the remaining INFS fields.
                                lINFS.ID_RGD = lDataTableIntestazioneFiscale.Rows[0]["ID_______RGD"].ToString();
                                if (!lINFS.Read(out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                            }

                            /* Verifica della duplicata */

                            String lNumero = lFattura.DatiGenerali.DatiGeneraliDocumento.Numero;
                            // Invoice number, invoice date and the supplier's VAT code together
                            // form the duplicate key. The cast reaches IdFiscaleIVA, which is
                            // accessed through the version 1.2 DatiAnagrafici type.
                            DateTime lData = Convert.ToDateTime(lFattura.DatiGenerali.DatiGeneraliDocumento.Data);
                            String lIdFiscaleIVA_Fornitore = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)lFattura.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdCodice;

                            DataTable lDataTable = null;
                            // A single matching row is enough to flag a duplicate. The out flag is
                            // set so that callers can tell this case apart from other
                            // LogicalViolation failures.
                            if (!SqlServerDriver.ReadCustomTable(new GETFATTURAPASSIVABYNUMANDDATA()
                            {
                                INPUT_NUMERO_FATTURA = { Value = lNumero },
                                INPUT_DATA_FATTURA = { Value = lData },
                                INPUT_IVA_FORNITORE = { Value = lIdFiscaleIVA_Fornitore }
                            },
                                                                 out lDataTable,
                                                                 out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (lDataTable.Rows.Count > 0)
                            {
                                theDuplicata = true;
                                theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. E' stata trovata almeno una Fattura avente lo stesso Numero e Data.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }

                            // Checks that the invoice is addressed to the configured buyer, and
                            // only then resolves the supplier. Without a loaded INFS the import
                            // stops in the matching else branch.
                            if (lINFS != null)
                            {
                                /* Recupero dell'Intestazione Fiscale */

                                String lCedentePrestatoreIvaCodice = lINFS.IDFISIVA_IVA;
                                String lCedentePrestatoreCodiceFiscale = lINFS.IDCODFIS_CFS;

                                String lVending_ShippedIvaCodice = lFattura.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                                String lVending_ShippedCodiceFiscale = lFattura.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;

                                // The fiscal code takes priority. When the invoice carries one,
                                // only it is compared, ignoring case, so "ab12" in the invoice
                                // matches "AB12" in the header. The VAT check runs only when the
                                // invoice has no fiscal code.
                                if (lVending_ShippedCodiceFiscale != null)
                                {
                                    if (lVending_ShippedCodiceFiscale.ToLower() != lCedentePrestatoreCodiceFiscale.ToLower())
                                    {
                                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. Il Codice Fiscale del Cessionario/Committente in Intestazione Fiscale non corrisponde al Codice Fiscale del Cessionario/Committente della Fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        return false;
                                    }
                                }
                                else
                                {
                                    // When the invoice has no buyer fiscal code, the header's VAT
                                    // code must be set, because it becomes the only thing left to
                                    // compare.
                                    if (lCedentePrestatoreIvaCodice == null)
                                    {
                                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. La Partita IVA del Cessionario/Committente in Intestazione Fiscale non è stata valorizzata. Prima di poter importare da file XML inpostare il valore corretto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        return false;
                                    }
                                    else
                                    {
                                        if (lVending_ShippedIvaCodice.ToLower() != lCedentePrestatoreIvaCodice.ToLower())
                                        {
                                            theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. La Partita IVA del Cessionario/Committente in Intestazione Fiscale non corrisponde alla Partita IVA del Cessionario/Committente della Fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                            return false;
                                        }
                                    }
                                }

                                CONT lCONT = null;
                                FORN lFORN = null;

                                // The supplier is looked up by VAT code. When the invoice has no
                                // supplier VAT code, lCONT and lFORN stay null and the
                                // invoice-creation block below is skipped.
                                if (lIdFiscaleIVA_Fornitore != null)
                                {
                                    DataTable lDataTableCONT = null;
                                    if (!SqlServerDriver.ReadCustomTable(new GETCONTATTOBYPARTITAIVA()
                                    {
                                        INPUT_PARTITA_IVA = { Value = lIdFiscaleIVA_Fornitore }
                                    },
                                                                         theSqlTransaction,
                                                                         out lDataTableCONT,
                                                                         out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    // No contact has this VAT code. A contact is built from the
                                    // supplier data, and a supplier record linked to it is created
                                    // right after.
                                    if (lDataTableCONT.Rows.Count == 0)
                                    {
                                        CONT lNewCONT = null;

                                        if (!ComponiContattoDaCedentePrestatore(lFattura.CedentePrestatore,
                                                                                out lNewCONT,
                                                                                out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        if (lNewCONT != null)
                                        {
                                            /* Nuovo Contatto creato: va creato anche il Fornitore associato */

                                            FORN lNewFORN = new FORN();

                                            // A null ID_RGD lets Create assign the key. The
                                            // supplier starts active, and its tax regime is copied
                                            // only when the invoice states one.
                                            lNewFORN.ID_RGD = null;
                                            lNewFORN.IDCONTAT_UID = lNewCONT.ID_RGD;
                                            lNewFORN.ATTIVO_SNG = true;
                                            if (lFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale.HasValue)
                                                lNewFORN.REGIMEFS_TXC = GetRegimeFiscale(lFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);

                                            if (lNewFORN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                throw new ErrorMessageException(theErrorMessage);

                                            // The internal supplier code is fetched only after
                                            // Create succeeds, and is then saved with a second
                                            // Update call. A failure at either step throws and
                                            // aborts the import.
                                            Int64 lNewCodiceFornitoreInterno = 0;
                                            if (!lNewFORN.GetLastCodiceFornitoreInterno(out lNewCodiceFornitoreInterno, out theErrorMessage))
                                                throw new ErrorMessageException(theErrorMessage);

                                            lNewFORN.FORNCDIN_ING = lNewCodiceFornitoreInterno;
                                            if (lNewFORN.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                                throw new ErrorMessageException(theErrorMessage);

                                            lFORN = lNewFORN;
                                            lCONT = lNewCONT;
                                        }
                                    }
                                    else if (lDataTableCONT.Rows.Count == 1)
                                    {
                                        // Exactly one contact matches. It is loaded from the query
                                        // row, and its linked suppliers are read through the
                                        // IDCONTAT_UID parent reference.
                                        CONT lExistingCONT = new CONT();
                                        lExistingCONT.LoadFromDataRow(lDataTableCONT.Rows[0]);

                                        lCONT = lExistingCONT;

                                        DataTable lDataTableFORN = new DataTable();

                                        FORN lExistingFORN = new FORN();
                                        if (!lExistingFORN.Read(new BoundEntity.ParentReference(lExistingCONT, "IDCONTAT_UID"),
                                                               lDataTableFORN,
                                                               out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        // One linked supplier is reused as is. None triggers the
                                        // same create, fetch-code and update sequence used for a
                                        // new contact. More than one stops the import.
                                        if (lDataTableFORN.Rows.Count == 1)
                                        {
                                            lExistingFORN = new FORN();
                                            lExistingFORN.LoadFromDataRow(lDataTableFORN.Rows[0]);
                                            lFORN = lExistingFORN;
                                        }
                                        else if (lDataTableFORN.Rows.Count == 0)
                                        {
                                            /* Esiste il Contatto ma non esiste il Fornitore associato: va creato */

                                            FORN lNewFORN = new FORN();

                                            lNewFORN.ID_RGD = null;
                                            lNewFORN.IDCONTAT_UID = lCONT.ID_RGD;
                                            lNewFORN.ATTIVO_SNG = true;
                                            if (lFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale.HasValue)
                                                lNewFORN.REGIMEFS_TXC = GetRegimeFiscale(lFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);

                                            if (lNewFORN.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                                throw new ErrorMessageException(theErrorMessage);

                                            Int64 lNewCodiceFornitoreInterno = 0;
                                            if (!lNewFORN.GetLastCodiceFornitoreInterno(out lNewCodiceFornitoreInterno, out theErrorMessage))
                                                throw new ErrorMessageException(theErrorMessage);

                                            lNewFORN.FORNCDIN_ING = lNewCodiceFornitoreInterno;
                                            if (lNewFORN.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                                throw new ErrorMessageException(theErrorMessage);

                                            lFORN = lNewFORN;
                                        }
                                        else
                                        {
                                            theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. E' stato trovato più di un Fornitore in Contabilità associato allo stesso Contatto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Several contacts share the supplier's VAT code, so the
                                        // import cannot pick one and stops.
                                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. La Partita IVA del Cedente/Prestatore della Fattura corrisponde alla Partita IVA di più di un Contatto in Beltevan.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                        return false;
                                    }
                                }

                                // The invoice is written only when both a contact and a supplier
                                // were resolved.
                                if (lCONT != null && lFORN != null)
                                {
                                    SqlTransaction lSqlTransaction = theSqlTransaction;

                                    // With no caller transaction, a new one is opened so that the
                                    // header, rows and PDF publication commit or roll back
                                    // together.
                                    if (theSqlTransaction == null)
                                    {
                                        lSqlTransaction = SqlServerDriver.GetTransaction();
                                    }

                                    try
                                    {
                                        /* Creazione della Fattura in Beltevan */

                                        if (!CreaFatturaPassivaFromFatturaDll(lSqlTransaction,
                                                                              lFattura,
                                                                              lFORN,
                                                                              out lFPAS,
                                                                              out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        // Runs after CreaFatturaPassivaFromFatturaDll has stored
                                        // and re-read the invoice, and uses the same transaction.
                                        if (!lFPAS.PubblicaFatturaPdf(lSqlTransaction,
                                                                      out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        // The transaction is committed only when this method
                                        // opened it. A caller-supplied transaction is left for the
                                        // caller to finish.
                                        if (theSqlTransaction == null)
                                        {
                                            SqlServerDriver.CommitTransaction(lSqlTransaction);
                                        }
                                    }
                                    catch
                                    {
                                        // The transaction is rolled back only when this method
                                        // opened it. The exception is then rethrown so that the
                                        // outer catch returns false.
                                        if (theSqlTransaction == null)
                                        {
                                            SqlServerDriver.RollbackTransaction(lSqlTransaction);
                                        }

                                        throw new ErrorMessageException(theErrorMessage);
                                    }
                                }
                            }
                            else
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. Non è stata definita l'Intestazione Fiscale nelle Impostazioni di Beltevan.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }

                            /* Salvataggio del file xml e dell'html */

                            String lHtmlErrorMessage = null;
                            String lHTML = null;
                            // The HTML rendering of the same XML document is generated and stored
                            // next to the XML.
                            if (!lFattura.GetHtmlStringFromXmlDocument(theXmlDocument, out lHTML, out lHtmlErrorMessage))
                                throw new Exception(lHtmlErrorMessage);

                            // Both the XML and the HTML are stored as UTF-8 bytes. The XML bytes
                            // come from OuterXml, not from the original file content.
                            byte[] lByteXML = UTF8Encoding.UTF8.GetBytes(theXmlDocument.OuterXml);
                            byte[] lByteHtml = UTF8Encoding.UTF8.GetBytes(lHTML);

                            // The invoice date saved on the FPAS record is used as the reference
                            // date for every file stored below, including the attachments.
                            DateTime? lDataRiferimentoDocumento = lFPAS.DATA_DTC;

                            FILE lFileXML = new FILE();
                            if (!lFileXML.Create(lByteXML,
                                                 lFileNameXML,
                                                 lDataRiferimentoDocumento.Value,
                                                 out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            FILE lFileHTML = new FILE();
                            if (!lFileHTML.Create(lByteHtml,
                                                  lFileNameHTML,
                                                  lDataRiferimentoDocumento.Value,
                                                  out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            FPTR lFPTRFileXML = null;
                            // Each stored file is linked to the invoice through an FPTR prepared
                            // for a specific column name. The resulting link id is written back
                            // onto the FPAS below.
                            if (!FPTR.Prepare(null /* SqlTransaction */,
                                              lFPAS,
                                              "IDPAXML__UID",
                                              lFileXML.ID_RGD,
                                              out lFPTRFileXML,
                                              out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            FPTR lFPTRFileHTML = null;
                            if (!FPTR.Prepare(null /* SqlTransaction */,
                                              lFPAS,
                                              "IDPAHTML_UID",
                                              lFileHTML.ID_RGD,
                                              out lFPTRFileHTML,
                                              out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // The signed P7M file is optional. Its name appends ".p7m" to the full
                            // XML name, so "invoice.xml" gives "invoice.xml.p7m".
                            if (theFileP7m != null)
                            {
                                FILE lFilePdfP7M = new FILE();
                                if (!lFilePdfP7M.Create(theFileP7m,
                                                        theXmlFileName + ".p7m",
                                                        lDataRiferimentoDocumento.Value,
                                                        out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                FPTR lFPTRPdfP7M = null;
                                if (!FPTR.Prepare(null /* SqlTransaction */,
                                                  lFPAS,
                                                  "IDPAP7M__UID",
                                                  lFilePdfP7M.ID_RGD,
                                                  out lFPTRPdfP7M,
                                                  out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                /* Aggiornamento della FPAS */

                                lFPAS.IDPAP7M_UID = lFPTRPdfP7M.ID_RGD;
                            }

                            /* Aggiornamento della FPAS */

                            lFPAS.IDPAXML_UID = lFPTRFileXML.ID_RGD;
                            lFPAS.IDPAHTML_UID = lFPTRFileHTML.ID_RGD;
                            // One Update persists the XML and HTML link ids, plus the P7M link id
                            // when that file was given.
                            if (lFPAS.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            // Each attachment embedded in the invoice becomes a FILE linked to the
                            // invoice by an FPTR with role "PAFP" and index 0. The attachment's
                            // description is kept as the link note.
                            if (lFattura.ListaAllegati != null)
                            {
                                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati lAllegati in lFattura.ListaAllegati)
                                {
                                    Byte[] lFileToBeStored = lAllegati.Attachment;
                                    String lFileName = lAllegati.NomeAttachment;
                                    DateTime lDocumentDate = lDataRiferimentoDocumento.Value;
                                    String lNote = null;
                                    // An empty description is stored as a null note rather than as
                                    // an empty string.
                                    if (lAllegati.DescrizioneAttachment != null && lAllegati.DescrizioneAttachment != "")
                                        lNote = lAllegati.DescrizioneAttachment;

                                    FILE lFileAllegato = new FILE();
                                    if (!lFileAllegato.Create(lFileToBeStored,
                                                              lFileName,
                                                              lDocumentDate,
                                                              out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    // The link row ties the new FILE to the FPAS through
                                    // IDFILE_UID and IDENTITY_UID. A null ID_RGD lets Create
                                    // assign its key.
                                    FPTR lFPTRFileAllegato = new FPTR()
                                    {
                                        ID_RGD = null,
                                        INDEX_ING = 0,
                                        NOTE_TXG = lNote,
                                        CMPONOME_TXC = null,
                                        IDFILE_UID = lFileAllegato.ID_RGD,
                                        IDENTITY_UID = lFPAS.ID_RGD,
                                        RUOLO_TXC = "PAFP"
                                    };

                                    if (lFPTRFileAllegato.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                        return true;
                }

                // Every document type other than TD01 reaches this message, which names the
                // detected type.
                theErrorMessage = new ErrorMessage("Attenzione! Impossibile importare la Fattura dal file XML. Il Tipo di Documento rilevato (" + Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(theTipo) + ") non è compatibile con il sistema. Immettere i dati della Fattura manualmente.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                return false;
            }
            catch (Exception exc)
            {
                // Any exception from the steps above, including ErrorMessageException, is wrapped
                // in a new ErrorMessage, and the method returns false.
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Builds the FPAS header from the parsed invoice and creates it. It then creates one FPRG
        /// per line, one FPDR per VAT summary and FPRT installments, and stamps purchase-order
        /// references onto the rows. All writes use theSqlTransaction. The record is re-read before
        /// being returned. On failure it returns false with theFatturaPassiva set to null.
        /// </summary>
        private static bool CreaFatturaPassivaFromFatturaDll(SqlTransaction theSqlTransaction, Taldaro.SDK.Core.Fattura_PA.V_1_2.Fattura theFattura, FORN theFornitore, out FPAS theFatturaPassiva, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                FPAS lFPAS = new FPAS();
                // The out parameter is assigned at once so that it is set on every path before the
                // catch resets it.
                theFatturaPassiva = lFPAS;
                
                lFPAS.ID_RGD = null;
                lFPAS.REGDATA_DTR = null;

                // Set to true on every record created by this method.
                lFPAS.CARICXML_SNG = true;
                lFPAS.TIPODOCM_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiTipoDocumento(theFattura.DatiGenerali.DatiGeneraliDocumento.TipoDocumento);
                lFPAS.NUMERO_TXG = theFattura.DatiGenerali.DatiGeneraliDocumento.Numero;
                // The invoice date is converted once here. StaticImportaFatturaDaFileXml later
                // reads it back as the reference date for the stored files.
                lFPAS.DATA_DTC = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);

                /* Art. 73 */
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.Art73 != null && theFattura.DatiGenerali.DatiGeneraliDocumento.Art73 == "SI")
                {
                    // The Art73 flag is true only for the exact string "SI". A null or any other
                    // value gives false.
                    lFPAS.ART73_SNG = true;
                }
                else
                {
                    lFPAS.ART73_SNG = false;
                }

                /* Dati Bollo */
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo != null)
                {
                    // The virtual-stamp flag is set only for "SI" and otherwise left as it is. The
                    // stamp amount is copied whenever DatiBollo exists.
                    if (theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale != null && theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale == "SI")
                    {
                        lFPAS.BOLLOVIR_SNG = true;
                    }
                    lFPAS.BOLLOIMP_IMP = theFattura.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo;
                }
                else
                {
                    // Without stamp data, both stamp fields are written as false and 0.
                    lFPAS.BOLLOVIR_SNG = false;
                    lFPAS.BOLLOIMP_IMP = 0;
                }

                /* Causale(i) */
                if (theFattura.DatiGenerali.DatiGeneraliDocumento.Causali != null)
                {
                    // Joins all reasons with newlines, with no newline after the last one. Each
                    // reason is first cut to 200 characters. For example, reasons "A" and a
                    // 250-character "B..." give "A", a newline, then the first 200 characters of
                    // "B...".
                    int lCausaliIndex = 0;
                    String lCausali = "";
                    foreach (String lCausale in theFattura.DatiGenerali.DatiGeneraliDocumento.Causali)
                    {
                        lCausaliIndex++;

                        // causali
                        String lSanitizedCausale = lCausale;
                        if (lSanitizedCausale.Length > 200)
                            lSanitizedCausale = lSanitizedCausale.Substring(0, 200);

                        lCausali = lCausali + lSanitizedCausale;
                        // The index is compared with the list count so that the separator goes
                        // only between reasons.
                        if (lCausaliIndex < theFattura.DatiGenerali.DatiGeneraliDocumento.Causali.Count)
                            lCausali = lCausali + Environment.NewLine;
                    }
                    lFPAS.CAUSALE_TXX = lCausali;
                }

                // The new invoice points to the resolved supplier's record id. The supplier's
                // codes are copied further down.
                lFPAS.FORNID_UID = theFornitore.ID_RGD;

                String lCedPrestatoreDenom = null;
                // The supplier's name is the company name when present, otherwise surname, a space
                // and first name. With both parts null the result is a single space.
                if (((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Denominazione != null)
                {
                    lCedPrestatoreDenom = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Denominazione;
                }
                else
                {
                    lCedPrestatoreDenom = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Cognome + " " + ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Nome;
                }

                String lCesCommitDescr = null;
                // The buyer's name follows the same rule: company name first, otherwise surname
                // and first name joined by a space.
                if (theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione != null)
                {
                    lCesCommitDescr = theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione;
                }
                else
                {
                    lCesCommitDescr = theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome + " " + theFattura.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome;
                }

                /* Fornitore/Cedente Prestatore */

                lFPAS.FORNCODI_TXG = theFornitore.FORNCODI_TXG;
                // The supplier's code and internal code come from the FORN record, while its name,
                // tax ids and address come from the invoice itself.
                lFPAS.FORNCDIN_ING = theFornitore.FORNCDIN_ING;
                lFPAS.FORNNOME_TXG = lCedPrestatoreDenom;
                lFPAS.FORNPIVA_IVA = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdCodice;
                lFPAS.FORNIDPS_TXC = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdPaese;
                lFPAS.FORNCFIS_CFS = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theFattura.CedentePrestatore.DatiAnagraficiCedente).CodiceFiscale;
                lFPAS.FORNINDI_IND = theFattura.CedentePrestatore.Sede.Indirizzo;
                lFPAS.FORNCITT_CIT = theFattura.CedentePrestatore.Sede.Comune;
                lFPAS.FORNPROV_TXC = theFattura.CedentePrestatore.Sede.Provincia;
                lFPAS.FORNCAP_CAP = theFattura.CedentePrestatore.Sede.CAP;
                lFPAS.FORNNAZI_NZE = theFattura.CedentePrestatore.Sede.Nazione;
                // Null when the invoice has no tax regime or an unmapped one.
                lFPAS.FORNREGF_TXC = GetRegimeFiscale(theFattura.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);

                /* Contatti */
                if (theFattura.CedentePrestatore.ContattiCedente != null)
                {
                    // Email, phone and fax are copied only when the supplier's contact block
                    // exists. Otherwise they stay unset.
                    lFPAS.FORNMAIL_EML = theFattura.CedentePrestatore.ContattiCedente.Email;
                    lFPAS.FORNTELE_TEL = theFattura.CedentePrestatore.ContattiCedente.Telefono;
                    lFPAS.FORNTFAX_FAX = theFattura.CedentePrestatore.ContattiCedente.Fax;
                }

                /* Invianti/Acquirenti */
                lFPAS.CLIENOME_TXG = lCesCommitDescr;
                // The buyer's VAT country, VAT code and fiscal code come straight from the
                // invoice.
                lFPAS.CLIEIDPS_TXC = theFattura.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                lFPAS.CLIEPIVA_IVA = theFattura.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                lFPAS.CLIECFIS_CFS = theFattura.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;

                /* Indirizzi Telematici */
                lFPAS.CLIECDES_TXC = theFattura.DatiTrasmissione.CodiceDestinatario;
                // The recipient code and certified email come from the transmission data, not from
                // the buyer block.
                lFPAS.CLIEPEC_EML = theFattura.DatiTrasmissione.PECDestinatario;

                /* Sede */
                lFPAS.CLIEINDI_IND = theFattura.CessionarioCommittente.Sede.Indirizzo;
                lFPAS.CLIECITT_CIT = theFattura.CessionarioCommittente.Sede.Comune;
                lFPAS.CLIEPROV_TXC = theFattura.CessionarioCommittente.Sede.Provincia;
                lFPAS.CLIECAP_CAP = theFattura.CessionarioCommittente.Sede.CAP;
                lFPAS.CLIENAZI_TXC = theFattura.CessionarioCommittente.Sede.Nazione;

                /* Terzo Intermediario o soggetto emittente */
                if (theFattura.TerzoIntermediarioOSoggettoEmittente != null && theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici != null)
                {
                    // The third-party issuer is recorded only when it has personal data. Its name
                    // follows the same company-or-surname-and-name rule, and its tax ids are
                    // copied only when present.
                    String lTISEAnag = null;

                    if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione != null)
                    {
                        lTISEAnag = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione;
                    }
                    else
                    {
                        lTISEAnag = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Cognome + " " + theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Nome;
                    }
                    lFPAS.TISENOME_TXG = lTISEAnag;

                    if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA != null)
                    {
                        lFPAS.TISEIDPS_TXC = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                        lFPAS.TISEPIVA_IVA = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                    }
                    if (theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale != null)
                    {
                        lFPAS.TISECFIS_CFS = theFattura.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale;
                    }
                }

                // The header must be created first, because its generated ID_RGD becomes the
                // parent key for every row, summary and installment below.
                if (lFPAS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // Righe
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.DettaglioLinee lLinea in theFattura.DatiBeniServizi.ListaDettaglioLinee)
                {
                    // One FPRG is created per invoice line. A null ID_RGD lets Create assign the
                    // key.
                    FPRG lFPRG = new FPRG();

                    lFPRG.ID_RGD = null;
                    lFPRG.REGDATA_DTR = null;

                    lFPRG.FPASID_UID = lFPAS.ID_RGD;

                    // The VAT nature code is converted only when the line states one. Otherwise
                    // the field stays unset.
                    if (lLinea.Natura != null)
                        lFPRG.NATURALN_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(lLinea.Natura);

                    lFPRG.RIFAMMIN_TXC = lLinea.RiferimentoAmministrazione;
                    // Withholding is true only for the exact string "SI".
                    lFPRG.RITACCON_SNG = lLinea.Ritenuta == "SI" ? true : false;
                    lFPRG.UNMISURA_TXC = lLinea.UnitaMisura;
                    lFPRG.NUMERO_ING = lLinea.NumeroLinea;
                    lFPRG.ARTDESCR_TXG = lLinea.Descrizione;
                    // The unit price is stored as is. It is also the base that
                    // GetScontiMaggiorazioni uses to turn amounts into percentages.
                    lFPRG.IMPUNNET_NMC = lLinea.PrezzoUnitario;

                    // Codici Articoli
                    if (lLinea.ListaCodiciArticolo != null)
                    {
                        // Joins the non-empty article code values with single spaces. For example,
                        // codes "X1", "" and "Y2" give "X1 Y2". Once the list exists the field
                        // starts as an empty string, so a list with only empty values still stores
                        // "".
                        lFPRG.ARTCODIC_TXG = "";
                        foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.CodiceArticolo lCodiceArticolo in lLinea.ListaCodiciArticolo)
                        {
                            if (lCodiceArticolo.CodiceValore != null && lCodiceArticolo.CodiceValore != "")
                                lFPRG.ARTCODIC_TXG = lFPRG.ARTCODIC_TXG + (lFPRG.ARTCODIC_TXG != "" ? " " : "") + lCodiceArticolo.CodiceValore;
                        }
                    }

                    // DatiGestionali
                    if (lLinea.ListaAltriDatiGestionali != null)
                    {
                        // Each management data entry adds its text, number and date (as
                        // dd/MM/yyyy) in that order. Parts are separated by newlines, and null or
                        // empty parts are skipped.
                        lFPRG.DATIGEST_TXX = "";
                        foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.AltriDatiGestionali lAltriDati in lLinea.ListaAltriDatiGestionali)
                        {
                            if (lAltriDati.RiferimentoTesto != null && lAltriDati.RiferimentoTesto != "")
                                lFPRG.DATIGEST_TXX = lFPRG.DATIGEST_TXX + (lFPRG.DATIGEST_TXX != "" ? Environment.NewLine : "") + lAltriDati.RiferimentoTesto;
                            if (lAltriDati.RiferimentoNumero != null)
                                lFPRG.DATIGEST_TXX = lFPRG.DATIGEST_TXX + (lFPRG.DATIGEST_TXX != "" ? Environment.NewLine : "") + lAltriDati.RiferimentoNumero.ToString();
                            if (lAltriDati.RiferimentoData != null)
                                lFPRG.DATIGEST_TXX = lFPRG.DATIGEST_TXX + (lFPRG.DATIGEST_TXX != "" ? Environment.NewLine : "") + lAltriDati.RiferimentoData.Value.ToString("dd/MM/yyyy");
                        }
                    }

                    // Periodo
                    if (lLinea.DataInizioPeriodo != null && lLinea.DataFinePeriodo != null)
                    {
                        // The reference period is stored only when both start and end dates exist.
                        // A single date is ignored.
                        lFPRG.DATAINRF_DTC = Convert.ToDateTime(lLinea.DataInizioPeriodo);
                        lFPRG.DATAFNRF_DTC = Convert.ToDateTime(lLinea.DataFinePeriodo);
                    }

                    // A quantity of 0 is stored as 1. Any other value is copied unchanged.
                    if (lLinea.Quantita == 0)
                        lFPRG.QUANTITA_NMC = 1;
                    else
                        lFPRG.QUANTITA_NMC = lLinea.Quantita;
                    lFPRG.RATEOIVA_ALI = lLinea.AliquotaIVA;

                    String lCodiceIVA = null;
                    // The VAT rate is mapped to an internal VAT code within the same transaction.
                    // A lookup failure aborts the whole invoice.
                    if (!FACI.GetCodiceIVAFromAliquota(theSqlTransaction, lFPRG.RATEOIVA_ALI, out lCodiceIVA, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    lFPRG.CODICIVA_TXG = lCodiceIVA;

                    // ScontiMaggiorazioni
                    if (lLinea.ListaScontiMaggiorazioni != null)
                    {
                        decimal lSconto1 = 0, lSconto2 = 0, lSconto3 = 0, lMaggiorazione1 = 0, lMaggiorazione2 = 0, lMaggiorazione3 = 0;
                        // Converts up to three discount or surcharge entries into percentages
                        // relative to the unit price. Without a list, all six fields keep their
                        // defaults.
                        GetScontiMaggiorazioni(lFPRG.IMPUNNET_NMC,
                                               lLinea.ListaScontiMaggiorazioni,
                                               out lSconto1,
                                               out lSconto2,
                                               out lSconto3,
                                               out lMaggiorazione1,
                                               out lMaggiorazione2,
                                               out lMaggiorazione3);
                        lFPRG.SCONTO1_ALI = lSconto1;
                        lFPRG.SCONTO2_ALI = lSconto2;
                        lFPRG.SCONTO3_ALI = lSconto3;
                        lFPRG.MAGGIOR1_ALI = lMaggiorazione1;
                        lFPRG.MAGGIOR2_ALI = lMaggiorazione2;
                        lFPRG.MAGGIOR3_ALI = lMaggiorazione3;
                    }

                    if (lFPRG.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Riepilogo
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo lRiepilogo in theFattura.DatiBeniServizi.ListaDatiRiepilogo)
                {
                    // One FPDR is created per VAT summary. Missing ancillary charges and rounding
                    // are stored as 0.
                    FPDR lFPDR = new FPDR();

                    lFPDR.ID_RGD = null;
                    lFPDR.IDFPAS_UID = lFPAS.ID_RGD;

                    lFPDR.ESIGIVA_TXC = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo.ConvertiEsigibilitaIVA(lRiepilogo.TipoEsigibilitaIVA);
                    // Unlike on the lines, the nature code is converted here without a null check.
                    lFPDR.NATURA_TXC = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(lRiepilogo.Natura);
                    lFPDR.RIFNORMA_TXC = lRiepilogo.RiferimentoNormativo;
                    lFPDR.IMPONIB_IMP = lRiepilogo.ImponibileImporto;
                    if (lRiepilogo.SpeseAccessorie.HasValue)
                        lFPDR.SPESEACC_IMP = (decimal)lRiepilogo.SpeseAccessorie;
                    else
                        lFPDR.SPESEACC_IMP = 0;
                    if (lRiepilogo.Arrotondamento.HasValue)
                        lFPDR.ARROTOND_IMP = (decimal)lRiepilogo.Arrotondamento;
                    else
                        lFPDR.ARROTOND_IMP = 0;
                    lFPDR.IVA_ALI = lRiepilogo.AliquotaIVA;
                    lFPDR.IMPOSTA_IMP = lRiepilogo.Imposta;

                    if (lFPDR.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Paga
                if ((theFattura.ListaDatiPagamento == null) ||
                    (theFattura.ListaDatiPagamento != null && theFattura.ListaDatiPagamento.Count == 0))
                {
                    // With no payment data, one installment is created, due on the invoice date,
                    // for the total of all summaries.
                    FPRT lFPRT = new FPRT();
                    lFPRT.ID_RGD = null;
                    lFPRT.REGDATA_DTR = null;
                    lFPRT.FPASID_UID = lFPAS.ID_RGD;
                    lFPRT.DATA_DTC = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);
                    decimal lImporto = 0;
                    // Adds the taxable amount, the rounding when present and the tax of each
                    // summary. For example, summaries 100 + 22 and 50 + 0 with rounding 0.01 give
                    // 172.01.
                    foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo lRiepilogo in theFattura.DatiBeniServizi.ListaDatiRiepilogo)
                    {
                        if (lRiepilogo.Arrotondamento.HasValue)
                            lImporto = lImporto + lRiepilogo.ImponibileImporto + (decimal)lRiepilogo.Arrotondamento + lRiepilogo.Imposta;
                        else
                            lImporto = lImporto + lRiepilogo.ImponibileImporto + lRiepilogo.Imposta;
                    }
                    lFPRT.IMPORTO_IMP = lImporto;

                    if (lFPRT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }
                else
                {
                    // Otherwise one FPRT is created per payment entry, copying the payment details
                    // field by field.
                    foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento lPagamento in theFattura.ListaDatiPagamento)
                    {
                        FPRT lFPRT = new FPRT();

                        lFPRT.ID_RGD = null;
                        lFPRT.REGDATA_DTR = null;

                        lFPRT.FPASID_UID = lFPAS.ID_RGD;

                        // The due date falls back to the invoice date when the entry has none.
                        if (lPagamento.DettagliPagamento.DataScadenzaPagamento != null)
                            lFPRT.DATA_DTC = (DateTime)lPagamento.DettagliPagamento.DataScadenzaPagamento;
                        else
                            lFPRT.DATA_DTC = Convert.ToDateTime(theFattura.DatiGenerali.DatiGeneraliDocumento.Data);

                        lFPRT.IMPORTO_IMP = lPagamento.DettagliPagamento.ImportoPagamento;
                        // Value is read from the nullable payment mode. A missing mode throws, and
                        // the catch returns false. An unmapped mode gives null.
                        lFPRT.MODPAGAM_TXC = GetModalitaPagamenti(lPagamento.DettagliPagamento.ModalitaPagamento.Value);
                        lFPRT.BENEFIC_TXC = lPagamento.DettagliPagamento.Beneficiario;
                        lFPRT.QUICOGN_COG = lPagamento.DettagliPagamento.CognomeQuietanzante;
                        lFPRT.QUINOME_NOM = lPagamento.DettagliPagamento.NomeQuietanzante;
                        lFPRT.QUITITOL_TXC = lPagamento.DettagliPagamento.TitoloQuietanzante;
                        lFPRT.QUICODFS_CFS = lPagamento.DettagliPagamento.CFQuietanzante;
                        lFPRT.CODPAGAM_TXC = lPagamento.DettagliPagamento.CodicePagamento;
                        lFPRT.CODUFFPS_TXC = lPagamento.DettagliPagamento.CodiceUfficioPostale;
                        lFPRT.ISTFINAN_TXC = lPagamento.DettagliPagamento.IstitutoFinanziario;
                        lFPRT.IBAN_IBA = lPagamento.DettagliPagamento.IBAN;
                        lFPRT.BIC_TXC = lPagamento.DettagliPagamento.BIC;
                        lFPRT.ANTDTLIM_DTC = lPagamento.DettagliPagamento.DataLimitePagamentoAnticipato;
                        lFPRT.ANTSCONT_IMP = lPagamento.DettagliPagamento.ScontoPagamentoAnticipato;
                        lFPRT.PENDTDEC_DTC = lPagamento.DettagliPagamento.DataDecorrenzaPenale;
                        lFPRT.PENIMPOR_IMP = lPagamento.DettagliPagamento.PenalitàPagamentiRitardati;
                        lFPRT.TERDTRIF_DTC = lPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento;
                        lFPRT.TERGIORN_ING = lPagamento.DettagliPagamento.GiorniTerminiPagamento;

                        if (lFPRT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Ordini
                SortedList lSortedList = null;
                // Maps line numbers as strings to purchase-order ids in lower case, and "0" stands
                // for an order covering every line. The list is created only when at least one
                // order exists, so an invoice without orders skips the stamping step.
                foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiDocumentiCorrelati lOrdineAcquisto in theFattura.DatiGenerali.ListaDatiOrdineAcquisto)
                {
                    if (lSortedList == null)
                        lSortedList = new SortedList();

                    String lIdDocumento = lOrdineAcquisto.IdDocumento;
                    List<String> lRiferimentiNumeroLinea = new List<String>();
                    if (lOrdineAcquisto.ListaRiferimentoNumeroLinea.Count > 0)
                    {
                        foreach (int lRiferimentoNumeroLinea in lOrdineAcquisto.ListaRiferimentoNumeroLinea)
                        {
                            lRiferimentiNumeroLinea.Add(lRiferimentoNumeroLinea.ToString());
                        }
                    }

                    // An order without line references is stored under "0". A second such order
                    // ends the method with false.
                    if (lRiferimentiNumeroLinea.Count == 0)
                    {
                        if (!lSortedList.ContainsKey("0"))
                        {
                            lSortedList.Add("0", lIdDocumento.ToLower());
                            continue;
                        }
                        else
                        {
                            theErrorMessage = new ErrorMessage("Sono stati trovati più Ordini riferiti a tutte le Righe della Fattura.");
                            return false;
                        }
                    }
                    else
                    {
                        // Each referenced line may point to only one order. A repeated line number
                        // ends the method with false. A false return makes the caller throw, so
                        // rows already inserted are rolled back when the caller owns the
                        // transaction.
                        foreach (String lNumero in lRiferimentiNumeroLinea)
                        {
                            if (!lSortedList.ContainsKey(lNumero))
                            {
                                lSortedList.Add(lNumero, lIdDocumento.ToLower());
                            }
                            else
                            {
                                theErrorMessage = new ErrorMessage("Sono stati trovati più Ordini riferiti alla stessa Riga della Fattura (N. " + lNumero + ")");
                                return false;
                            }
                        }
                    }
                }

                if (lSortedList != null)
                {
                    FPRG lFPRG = new FPRG();
                    DataTable lDataTable = new DataTable();

                    // Reads back the rows just inserted for this header, inside the same
                    // transaction, so that they are visible before commit.
                    if (!lFPRG.Read(new ParentReference(lFPAS, "FPASID___UID"),
                                    lDataTable,
                                    theSqlTransaction,
                                    out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DictionaryEntry lEntry in lSortedList)
                    {
                        // key = num, val = order
                        String lNumero = lEntry.Key.ToString();
                        String lOrdine = lEntry.Value.ToString();

                        DataRow[] lRecords = lDataTable.Select("NUMERO___ING = " + lNumero + " OR " + lNumero + " = 0");

                        // A specific line number must match exactly one stored row. Zero matches
                        // or several matches stop the method with false. The all-lines key skips
                        // this check.
                        if (lNumero != "0" && lRecords.Length > 1)
                        {
                            theErrorMessage = new ErrorMessage("La Riga della Fattura con Numero di Linea " + lNumero + " è presente più di una volta nella numerazione delle Righe.");
                            return false;
                        }
                        else if (lNumero != "0" && lRecords.Length == 0)
                        {
                            theErrorMessage = new ErrorMessage("La Riga della Fattura con Numero di Linea " + lNumero + " non è presente nella numerazione delle Righe a fronte di un Riferimento ad un'Ordine (N. " + lOrdine + ")");
                            return false;
                        }

                        foreach (DataRow lRecord in lRecords)
                        {
                            FPRG lFPRGSaved = new FPRG();

                            lFPRGSaved.LoadFromDataRow(lRecord);
                            lFPRGSaved.RIFORDIN_TXG = lOrdine;

                            // UpdateRaw writes the order reference onto each matched row within
                            // the transaction.
                            if (lFPRGSaved.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                // The header is re-read inside the transaction before it is returned to the
                // caller.
                if (!lFPAS.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theFatturaPassiva = lFPAS;
                return true;
            }
            catch (Exception exc)
            {
                // Any failure, including from GetScontiMaggiorazioni or the lookups, ends here
                // with a false result and a null invoice.
                theErrorMessage = new ErrorMessage(exc);
                theFatturaPassiva = null;
                return false;
            }
        }

        /// <summary>
        /// Builds and creates a CONT from the supplier block of the invoice. On success theCONT
        /// holds the created contact. On failure it is null and theErrorMessage describes the
        /// exception.
        /// </summary>
        private static bool ComponiContattoDaCedentePrestatore(Taldaro.SDK.Core.Fattura_PA.V_1_2.CedentePrestatore theCedentePrestatore, out CONT theCONT, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theCONT = new CONT();
                
                theCONT.ID_RGD = null;
                theCONT.REGDATA_DTR = null;

                // A non-empty company name makes a company contact of type "A". Otherwise a person
                // of type "P" is built from surname and first name, with title and EORI code added
                // only when non-empty.
                if (((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Denominazione != null && ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Denominazione != "")
                {
                    theCONT.AZNDNOME_DNM = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Denominazione;
                    theCONT.TIPO_TXC = "A";
                }
                else
                {
                    theCONT.PERSCOGN_COG = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Cognome;
                    theCONT.PERSNOME_NOM = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Nome;
                    
                    if (((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Titolo != null && ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Titolo != "")
                        theCONT.PERSTITL_TXG = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.Titolo;
                    
                    if (((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.CodEORI != null && ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.CodEORI != "")
                        theCONT.CODEORI_TXC = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).Anagrafica.CodEORI;
                    
                    theCONT.TIPO_TXC = "P";
                }

                // The VAT country and code are always copied. The fiscal code is copied only when
                // non-empty.
                theCONT.IDPAESE_TXC = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdPaese;
                theCONT.IVAPART_IVA = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdCodice;
                
                if (((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).CodiceFiscale != null && ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).CodiceFiscale != "")
                    theCONT.CODFISC_CFS = ((Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici)theCedentePrestatore.DatiAnagraficiCedente).CodiceFiscale;
                
                // The address comes from the permanent establishment when it has a street address,
                // otherwise from the registered office. Postcode, town and country follow the same
                // choice.
                if (theCedentePrestatore.StabileOrganizzazione != null && theCedentePrestatore.StabileOrganizzazione.Indirizzo != null)
                {
                    theCONT.INDIR1_IND = theCedentePrestatore.StabileOrganizzazione.Indirizzo;
                    theCONT.CAP1_CAP = theCedentePrestatore.StabileOrganizzazione.CAP;
                    theCONT.CITTA1_CIT = theCedentePrestatore.StabileOrganizzazione.Comune;
                    theCONT.NAZIONE1_NZE = theCedentePrestatore.StabileOrganizzazione.Nazione;
                }
                else
                {
                    theCONT.INDIR1_IND = theCedentePrestatore.Sede.Indirizzo;
                    theCONT.CAP1_CAP = theCedentePrestatore.Sede.CAP;
                    theCONT.CITTA1_CIT = theCedentePrestatore.Sede.Comune;
                    theCONT.NAZIONE1_NZE = theCedentePrestatore.Sede.Nazione;
                }

                /* Iscrizione REA */
                if (theCedentePrestatore.IscrizioneREA != null && theCedentePrestatore.IscrizioneREA.NumeroREA != null)
                    theCONT.REA_REA = theCedentePrestatore.IscrizioneREA.NumeroREA;

                /* Contatti */
                if (theCedentePrestatore.ContattiCedente != null)
                {
                    // Each contact channel is copied only when present in the invoice, so absent
                    // values leave the contact fields unset.
                    if (theCedentePrestatore.ContattiCedente.Email != null)
                        theCONT.EMAIL1_EML = theCedentePrestatore.ContattiCedente.Email;
                    if (theCedentePrestatore.ContattiCedente.Telefono != null)
                        theCONT.TELEF1_TEL = theCedentePrestatore.ContattiCedente.Telefono;
                    if (theCedentePrestatore.ContattiCedente.Fax != null)
                        theCONT.FAX1_FAX = theCedentePrestatore.ContattiCedente.Fax;
                }

                // A failed Create throws, and the catch returns false with a null contact.
                if (theCONT.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theCONT = null;
                return false;
            }
        }

        /// <summary>
        /// Translates the nullable tax-regime enum to its code string, one fixed string per member.
        /// A null argument or a member not listed returns null.
        /// </summary>
        private static String GetRegimeFiscale(Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali? theRegimeFiscale)
        {
            if (theRegimeFiscale.HasValue)
            {
                // Switching on the nullable value matches each case against the enum constant once
                // HasValue has been checked.
                switch (theRegimeFiscale)
                {
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Ordinario: return "RF01";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.ContribuentiMinimi: return "RF02";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.NuoveIniziativeProduttive: return "RF03";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgricolturaAttivitàConnessePesca: return "RF04";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.VenditaSaliTabacchi: return "RF05";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.CommercioFiammiferi: return "RF06";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Editoria: return "RF07";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.GestioneServiziTelefoniaPubblica: return "RF08";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta: return "RF09";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IntrattenimentiGiochiAltreAttività: return "RF10";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgenzieViaggiTurismo: return "RF11";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Agriturismo: return "RF12";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.VenditeDomicilio: return "RF13";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione: return "RF14";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione: return "RF15";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IVAperCassaPA: return "RF16";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IVAperCassa: return "RF17";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Altro: return "RF18";
                    case Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Forfettario: return "RF19";
                }
            }
            return null;
        }

        /// <summary>
        /// Translates a payment-mode enum value to its code string, one fixed string per member.
        /// Any value not listed falls to the default and returns null.
        /// </summary>
        private static String GetModalitaPagamenti(Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti theModalitaPagamento)
        {
            switch (theModalitaPagamento)
            {
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Contanti: return "MP01";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Assegno: return "MP02";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.AssegnoCircolare: return "MP03";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria: return "MP04";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico: return "MP05";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.VagliaCambiario: return "MP06";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario: return "MP07";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.CartaDiPagamento: return "MP08";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID: return "MP09";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze: return "MP10";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce: return "MP11";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba: return "MP12";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.MAV: return "MP13";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.QuietanzaErarioStato: return "MP14";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale: return "MP15";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria: return "MP16";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale: return "MP17";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoCCPostale: return "MP18";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit: return "MP19";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE: return "MP20";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B: return "MP21";
                case Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse: return "MP22";

                default: return null;
            }
        }

        /// <summary>
        /// Turns the first three discount ("SC") or surcharge ("MG") entries of a line into
        /// percentages. Each entry is given either as an amount or as a percentage. An amount is
        /// divided by the unit price adjusted by earlier entries, so it becomes a percentage of
        /// what is left at that point. Example with price 100: SC 10% gives Sconto1 10 and a
        /// running value of 10. Then an SC amount of 9 gives 9 / (100 - 10) × 100 = 10. A zero unit
        /// price with an amount entry divides by zero.
        /// </summary>
        private static void GetScontiMaggiorazioni(decimal theImportoUnitario, List<Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione> theListScontiMaggiorazioni, out decimal theSconto1, out decimal theSconto2, out decimal theSconto3, out decimal theMaggiorazione1, out decimal theMaggiorazione2, out decimal theMaggiorazione3)
        {
            theSconto1 = 0;
            theSconto2 = 0;
            theSconto3 = 0;
            theMaggiorazione1 = 0;
            theMaggiorazione2 = 0;
            theMaggiorazione3 = 0;

            // Running adjustment. Discounts add to it and surcharges subtract from it, so the
            // price base at any step is the unit price minus this value.
            decimal lValoreCorrente = 0;

            int lIndex = 0;
            foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione lScontiMaggiorazioni in theListScontiMaggiorazioni)
            {
                lIndex++;
                // Entries after the third are ignored. An entry whose type is neither SC nor MG
                // still uses up its position and leaves that position's fields at 0.
                if (lIndex > 3)
                    break;

                // The type is compared as its converted code string, "SC" or "MG".
                String lTipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.ConvertiTipo(lScontiMaggiorazioni.Tipo);

                switch (lIndex)
                {
                    case 1:

                        if (lTipo == "SC")
                        {
                            if (lScontiMaggiorazioni.Importo != 0)
                            {
                                // The amount takes priority over the percentage. When both are 0,
                                // the field stays 0 and the running value does not change. Before
                                // the first entry the running value is 0, so the base here is just
                                // the unit price.
                                theSconto1 = (Math.Abs(lScontiMaggiorazioni.Importo) / (theImportoUnitario + lValoreCorrente)) * 100;
                            }
                            else if (lScontiMaggiorazioni.Percentuale != 0)
                            {
                                theSconto1 = lScontiMaggiorazioni.Percentuale;
                            }
                            // The first discount is taken from the full unit price. For example,
                            // 10% of 100 adds 10 to the running value.
                            lValoreCorrente += ((theImportoUnitario / 100) * theSconto1);
                        }
                        else if (lTipo == "MG")
                        {
                            if (lScontiMaggiorazioni.Importo != 0)
                            {
                                // A first surcharge amount is measured against the unit price. For
                                // example, 5 on a price of 50 gives 10%.
                                theMaggiorazione1 = (Math.Abs(lScontiMaggiorazioni.Importo) / (theImportoUnitario - lValoreCorrente)) * 100;
                            }
                            else if (lScontiMaggiorazioni.Percentuale != 0)
                            {
                                theMaggiorazione1 = lScontiMaggiorazioni.Percentuale;
                            }
                            // A surcharge makes the running value negative, raising the base for
                            // later entries. For example, 10% of 50 sets it to -5, so a later
                            // amount is divided by 55.
                            lValoreCorrente -= ((theImportoUnitario / 100) * theMaggiorazione1);
                        }
                        break;

                    case 2:

                        if (lTipo == "SC")
                        {
                            if (lScontiMaggiorazioni.Importo != 0)
                            {
                                // The second discount amount is measured against what remains
                                // after the first entry. For example, 11 with price 50 and running
                                // value -5 gives 11 / 55 × 100 = 20.
                                theSconto2 = (Math.Abs(lScontiMaggiorazioni.Importo) / (theImportoUnitario - lValoreCorrente)) * 100;
                            }
                            else if (lScontiMaggiorazioni.Percentuale != 0)
                            {
                                theSconto2 = lScontiMaggiorazioni.Percentuale;
                            }
                            // The running value grows by the new percentage of the remaining base.
                            // In that example 20% of 55 adds 11, giving 6.
                            lValoreCorrente += (((theImportoUnitario - lValoreCorrente) / 100) * theSconto2);
                        }
                        else if (lTipo == "MG")
                        {
                            if (lScontiMaggiorazioni.Importo != 0)
                            {
                                // A second surcharge amount uses the same remaining base, unit
                                // price minus running value, and then lowers the running value by
                                // its share of that base.
                                theMaggiorazione2 = (Math.Abs(lScontiMaggiorazioni.Importo) / (theImportoUnitario - lValoreCorrente)) * 100;
                            }
                            else if (lScontiMaggiorazioni.Percentuale != 0)
                            {
                                theMaggiorazione2 = lScontiMaggiorazioni.Percentuale;
                            }
                            lValoreCorrente -= (((theImportoUnitario - lValoreCorrente) / 100) * theMaggiorazione2);
                        }
                        break;

                    // The third entry uses the base left by the first two, but it does not update
                    // the running value, since no later entry reads it.
                    case 3:

                        if (lTipo == "SC")
                        {
                            if (lScontiMaggiorazioni.Importo != 0)
                            {
                                theSconto3 = (Math.Abs(lScontiMaggiorazioni.Importo) / (theImportoUnitario - lValoreCorrente)) * 100;
                            }
                            else if (lScontiMaggiorazioni.Percentuale != 0)
                            {
                                theSconto3 = lScontiMaggiorazioni.Percentuale;
                            }
                        }
                        else if (lTipo == "MG")
                        {
                            if (lScontiMaggiorazioni.Importo != 0)
                            {
                                theMaggiorazione3 = (Math.Abs(lScontiMaggiorazioni.Importo) / (theImportoUnitario - lValoreCorrente)) * 100;
                            }
                            else if (lScontiMaggiorazioni.Percentuale != 0)
                            {
                                theMaggiorazione3 = lScontiMaggiorazioni.Percentuale;
                            }
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
