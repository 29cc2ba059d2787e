/*
 * Builds a FatturaPA version 1.2 electronic invoice from a stored active invoice record, then
 * validates it and turns it into an XML document and an HTML string. The main public method reads
 * the customer, the customer's contact, the invoice lines (FARG), the payment rows (FART), the
 * linked invoices and the stored attachments. It fills the transmission, seller, buyer, general,
 * goods and services, payment and attachment sections in that order, then runs logical validation
 * and, when that leaves no error text, XML generation and formal validation. Private helpers map
 * stored code strings to the library's enums, with null for unknown codes. Other helpers group
 * line totals into VAT summary buckets, compute chained discount and surcharge amounts, and render
 * the invoice report to PDF bytes for the optional main attachment. The methods that return bool
 * with an ErrorMessage out parameter throw on any failed step inside try, and the catch turns that
 * into false with the outputs cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Taldaro.Logger.Core;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Taldaro.Licence.Core;
using Beltevan.SDK.Core;
using System.Reflection;
using System.Xml.Schema;
using System.IO;
using System.Web;
using Microsoft.Reporting.WinForms;
using System.Drawing.Drawing2D;

#region Platform

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    #region FATT_V_1_2

    /// <summary>
    /// Derives from BoundEntity, but every member shown here is static, so callers use it as a set
    /// of conversion routines and never need an instance.
    /// </summary>
    public class FATT_V_1_2 : Core.Platform.Data.BoundEntity
    {
        #region Methods

        /// <summary>
        /// Returns true when the invoice object was built and validated without an exception, but a
        /// true result can still carry a non-empty theErroreValidazioneLogica or
        /// theErroreValidazioneFormale; in the first case theXmlDocument and theHtmlString stay
        /// null because XML is never generated. theAllegaDocumentoPrincipale decides whether the
        /// rendered PDF of the invoice is added as the first attachment. On any exception the
        /// method returns false, every out parameter except theErrorMessage is null, and
        /// theErrorMessage wraps the exception.
        /// </summary>
        public static bool StaticGetFatturaPAFronDll(FATT theFATT, bool theAllegaDocumentoPrincipale, out System.Xml.XmlDocument theXmlDocument, out string theHtmlString, out string theErroreValidazioneLogica, out string theErroreValidazioneFormale, out Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Out parameters must be assigned before any return path, and these defaults are
                // what the caller sees for anything the later steps do not overwrite.
                theErrorMessage = null;
                theXmlDocument = null;
                theHtmlString = null;
                theErroreValidazioneLogica = null;
                theErroreValidazioneFormale = null;

                // The document date is read with .Value further down without a null check, so a
                // record with no DATA_DTC raises InvalidOperationException there, which the catch
                // turns into a false result.
                long myProgressivoInvio = theFATT.NUMERO_ING;
                DateTime? myDataDocumento = theFATT.DATA_DTC;
                DateTime? myCedentePrestatoreData = theFATT.CPAPDTIS_DTC;

                // The customer is read only to reach its contact record; a failed Read throws
                // ErrorMessageException carrying the driver's message, and the outer catch wraps
                // it again.
                CUST myCodiceCliente = new CUST();
                myCodiceCliente.ID_RGD = theFATT.CLIENTID_UID;
                if (!myCodiceCliente.Read(out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                // The contact supplies only the buyer's name fields (company name, first name,
                // surname, title); the buyer's tax identifiers and address come from the invoice
                // record itself.
                CONT myContatto = new CONT();
                myContatto.ID_RGD = myCodiceCliente.IDCONTAT_UID;
                if (!myContatto.Read(out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                FARG myFARG = new FARG();
                DataTable myDataTableRigheFattura = new System.Data.DataTable();
                // Loads every line row whose FATTIVID_UID points at this invoice into the table;
                // the same table feeds both the line details and the VAT summary grouping, so both
                // see the same rows.
                if (!myFARG.Read(new Core.Platform.Data.BoundEntity.ParentReference(theFATT, "FATTIVID_UID"), myDataTableRigheFattura, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                FART myFART = new FART();
                DataTable myDataTableRuoli = new System.Data.DataTable();
                // Payment rows for the invoice; how many rows come back decides whether the
                // payment section is a single full payment or a list of instalments.
                if (!myFART.Read(new Core.Platform.Data.BoundEntity.ParentReference(theFATT, "FATTIVID_UID"), myDataTableRuoli, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                Taldaro.SDK.Core.Fattura_PA.V_1_2.Fattura myFatturaPA = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Fattura();

                #region Dati trasmissione

                myFatturaPA.DatiTrasmissione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiTrasmissione();
                myFatturaPA.DatiTrasmissione.IdTrasmittente = new Taldaro.SDK.Core.Fattura_PA.V_1_2.IdTrasmittente();
                myFatturaPA.DatiTrasmissione.ContattiTrasmittente = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ContattiTrasmittente();

                // The transmitter is identified by the seller's country and fiscal code
                // (CPIDCFIS_CFS), not by the VAT number that is used for the seller's own
                // IdFiscaleIVA below.
                myFatturaPA.DatiTrasmissione.IdTrasmittente.IdPaese = theFATT.CPIDPAES_TXC;
                myFatturaPA.DatiTrasmissione.IdTrasmittente.IdCodice = theFATT.CPIDCFIS_CFS;
                // Two-digit year of the document date, a slash, then the invoice number padded to
                // six digits: a year ending in 24 with NUMERO_ING 42 gives "24/000042". A number
                // with more than six digits is written in full, without truncation.
                myFatturaPA.DatiTrasmissione.ProgressivoInvio = myDataDocumento.Value.ToString("yy") + "/" + myProgressivoInvio.ToString("000000");
                // The CLPUBAMM_SNG flag is the only input to the format choice: true selects the
                // public administration format, false the private party format.
                myFatturaPA.DatiTrasmissione.FormatoTrasmissione = (theFATT.CLPUBAMM_SNG) ? Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiTrasmissione.FormatiTrasmissione.PubblicaAmministrazione : Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiTrasmissione.FormatiTrasmissione.SoggettoPrivato;
                // Recipient code and certified e-mail are copied as stored; no check here ensures
                // that at least one is present, which is left to the logical validation at the
                // end.
                myFatturaPA.DatiTrasmissione.CodiceDestinatario = theFATT.CLCODDES_TXC;
                myFatturaPA.DatiTrasmissione.PECDestinatario = theFATT.CLPECDES_EML;
                myFatturaPA.DatiTrasmissione.ContattiTrasmittente.Telefono = theFATT.CPTELEFO_TEL;
                myFatturaPA.DatiTrasmissione.ContattiTrasmittente.Email = theFATT.CPEMAIL_EML;

                #endregion

                #region Cedente / prestatore

                myFatturaPA.CedentePrestatore = new Taldaro.SDK.Core.Fattura_PA.V_1_2.CedentePrestatore();
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagraficiCedente();
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA = new Taldaro.SDK.Core.Fattura_PA.V_1_2.IdFiscaleIVA();
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.Anagrafica = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Anagrafica();
                myFatturaPA.CedentePrestatore.Sede = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Sede();
                myFatturaPA.CedentePrestatore.IscrizioneREA = new Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA();
                myFatturaPA.CedentePrestatore.ContattiCedente = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ContattiCedente();

                // The same CPIDPAES_TXC country code fills the transmitter country, the seller's
                // VAT country and the seller's Sede.Nazione.
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese = theFATT.CPIDPAES_TXC;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice = theFATT.CPIDPIVA_IVA;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale = theFATT.CPIDCFIS_CFS;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione = theFATT.CPDENSOC_DNM;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome = theFATT.CPNOME_NOM;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome = theFATT.CPCOGNOM_COG;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo = theFATT.CPTITOLO_TXC;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI = theFATT.CPCOEORI_TXC;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale = theFATT.CPAPNOME_TXC;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo = theFATT.CPAPPROV_PRV;
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo = theFATT.CPAPNMIS_TXC;
                // Copies the registration date when present and leaves null otherwise, so the
                // optional element can be left out of the generated XML.
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo = (myCedentePrestatoreData.HasValue) ? myCedentePrestatoreData.Value : (DateTime?)null;
                // An unrecognised or null regime code becomes null here rather than throwing; the
                // logical validation at the end is where a missing regime would surface.
                myFatturaPA.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale = GetRegimeFiscale(theFATT.CPREGFIS_TXC);
                myFatturaPA.CedentePrestatore.Sede.Indirizzo = theFATT.CPSEDIND_IND;
                // The street number is not filled separately for the seller; only Indirizzo
                // carries the address text.
                myFatturaPA.CedentePrestatore.Sede.NumeroCivico = null;
                myFatturaPA.CedentePrestatore.Sede.CAP = theFATT.CPSEDCAP_CAP;
                myFatturaPA.CedentePrestatore.Sede.Comune = theFATT.CPSEDCOM_CIT;
                myFatturaPA.CedentePrestatore.Sede.Provincia = theFATT.CPSEDPRO_PRV;
                myFatturaPA.CedentePrestatore.Sede.Nazione = theFATT.CPIDPAES_TXC;
                myFatturaPA.CedentePrestatore.IscrizioneREA.Ufficio = theFATT.CPREAUFF_PRV;
                myFatturaPA.CedentePrestatore.IscrizioneREA.NumeroREA = theFATT.CPREANUM_REA;
                // CapitaleSociale, SocioUnico and StatoLiquidazione are filled independently of
                // each other; SocioUnico and StatoLiquidazione are null for codes other than the
                // two each helper knows.
                myFatturaPA.CedentePrestatore.IscrizioneREA.CapitaleSociale = theFATT.CPCAPSOC_IMP;
                myFatturaPA.CedentePrestatore.IscrizioneREA.SocioUnico = GetSocioUnico(theFATT.CPSOCUNI_TXC);
                myFatturaPA.CedentePrestatore.IscrizioneREA.StatoLiquidazione = GetStatoLiquidazione(theFATT.CPSTALIQ_TXC);
                myFatturaPA.CedentePrestatore.ContattiCedente.Telefono = theFATT.CPTELEFO_TEL;
                myFatturaPA.CedentePrestatore.ContattiCedente.Fax = theFATT.CPFAX_FAX;
                myFatturaPA.CedentePrestatore.ContattiCedente.Email = theFATT.CPEMAIL_EML;
                myFatturaPA.CedentePrestatore.RiferimentoAmministrazione = theFATT.CPRIFAMM_TXC;

                #endregion

                #region Cessionario / committente

                myFatturaPA.CessionarioCommittente = new Taldaro.SDK.Core.Fattura_PA.V_1_2.CessionarioCommittente();
                myFatturaPA.CessionarioCommittente.DatiAnagrafici = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiAnagrafici();
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA = new Taldaro.SDK.Core.Fattura_PA.V_1_2.IdFiscaleIVA();
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.Anagrafica = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Anagrafica();
                myFatturaPA.CessionarioCommittente.Sede = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Sede();

                // Buyer tax identifiers are read from the CL* fields stored on the invoice, while
                // the buyer's name fields come from the contact record.
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese = theFATT.CLIDPAES_TXC;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice = theFATT.CLIEPIVA_IVA;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.CodiceFiscale = theFATT.CLIECFIS_CFS;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione = myContatto.AZNDNOME_DNM;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome = myContatto.PERSNOME_NOM;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome = myContatto.PERSCOGN_COG;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo = myContatto.PERSTITL_TXG;
                myFatturaPA.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI = theFATT.CLCOEORI_TXC;
                myFatturaPA.CessionarioCommittente.Sede.Indirizzo = theFATT.CLIEINDI_IND;
                // As for the seller, the buyer's street number is left null and the whole address
                // stays in Indirizzo.
                myFatturaPA.CessionarioCommittente.Sede.NumeroCivico = null;
                myFatturaPA.CessionarioCommittente.Sede.CAP = theFATT.CLIECAP_CAP;
                myFatturaPA.CessionarioCommittente.Sede.Comune = theFATT.CLIECITT_CIT;
                myFatturaPA.CessionarioCommittente.Sede.Provincia = theFATT.CLIEPROV_TXC;
                myFatturaPA.CessionarioCommittente.Sede.Nazione = theFATT.CLIDPAES_TXC;

                #endregion

                #region Dati Generali

                myFatturaPA.DatiGenerali = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiGenerali();
                myFatturaPA.DatiGenerali.DatiGeneraliDocumento = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiGeneraliDocumento();

                // Starts null so that, when the linked invoice query returns no rows, the section
                // is left out entirely instead of appearing as an empty list.
                myFatturaPA.DatiGenerali.ListaDatiFattureCollegate = null;

                // The stored document type string is converted by the library's own converter, not
                // by one of the helpers below.
                myFatturaPA.DatiGenerali.DatiGeneraliDocumento.TipoDocumento = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaTipoDocumento(theFATT.TIPODOCM_TXC);
                // Currency is fixed to EUR whatever the invoice data says.
                myFatturaPA.DatiGenerali.DatiGeneraliDocumento.Divisa = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiGeneraliDocumento.Divise.EUR;
                myFatturaPA.DatiGenerali.DatiGeneraliDocumento.Data = myDataDocumento.Value;
                // Built with the same yy/000000 pattern as ProgressivoInvio, so the document
                // number and the transmission progressive always match.
                myFatturaPA.DatiGenerali.DatiGeneraliDocumento.Numero = myDataDocumento.Value.ToString("yy") + "/" + myProgressivoInvio.ToString("000000");
                myFatturaPA.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento = theFATT.IMPTOTAL_IMP;

                // A null CAUSALE_TXX leaves Causali null. Otherwise the text is split on line
                // breaks, blank lines are dropped, and each remaining line becomes its own Causale
                // cut to 200 characters: "A\r\n\r\nB" gives ["A", "B"], and a 250-character line
                // keeps its first 200.
                if (theFATT.CAUSALE_TXX != null)
                {
                    myFatturaPA.DatiGenerali.DatiGeneraliDocumento.Causali = new List<string>();
                    foreach (string myCausale in theFATT.CAUSALE_TXX.Split(new String[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string myNuovaCausale = myCausale;
                        if (myNuovaCausale.Length > 200)
                        {
                            myNuovaCausale = myNuovaCausale.Substring(0, 200);
                        }
                        myFatturaPA.DatiGenerali.DatiGeneraliDocumento.Causali.Add(myNuovaCausale);
                    }
                }

                // Lettura fatture attive collegate
                DataTable myListFattureAttiveCollegate = null;
                // Each returned row pairs a referenced invoice number and date with one referenced
                // line number; several rows can name the same invoice.
                if (!Core.Platform.Data.SqlServerDriver.ReadCustomTable(new Core.Modules.CNT.Queries.LISTFATTUREATTIVECOLLEGATE() { INPUT_ID_FATTURA = { Value = theFATT.ID_RGD } }, out myListFattureAttiveCollegate, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);
                if (myListFattureAttiveCollegate.Rows.Count > 0)
                {
                    if (myFatturaPA.DatiGenerali.ListaDatiFattureCollegate == null)
                        myFatturaPA.DatiGenerali.ListaDatiFattureCollegate = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiDocumentiCorrelati>();
                    foreach (DataRow myFatturaRow in myListFattureAttiveCollegate.Rows)
                    {
                        string myFatturaNum = myFatturaRow["FATT_RIF_NUMERO"].ToString();
                        string myFatturaData = myFatturaRow["FATT_RIF_DATA"].ToString();
                        // Convert.ToInt32 on a DBNull line number throws InvalidCastException,
                        // which makes the whole method return false.
                        int myFatturaRigaRif = Convert.ToInt32(myFatturaRow["FARG_RIF_NUMEROLINEA"]);
                        bool myFatturaNumTrovatoEsiste = false;
                        bool myFatturaRigaRifTrovataEsiste = false;
                        Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiDocumentiCorrelati myFatturaTrovata = null;
                        foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiDocumentiCorrelati myFatturaFattureOra in myFatturaPA.DatiGenerali.ListaDatiFattureCollegate)
                        {
                            if (myFatturaFattureOra.IdDocumento == myFatturaNum)
                            {
                                myFatturaNumTrovatoEsiste = true;
                            }
                            // Checks the same condition as the test above, but it is the one that
                            // scans the matching entry's line numbers and remembers that entry
                            // when the current line is not yet listed.
                            if (myFatturaFattureOra.IdDocumento == myFatturaNum)
                            {
                                foreach (int myFatturaRigaOraTrovatoEsiste in myFatturaFattureOra.ListaRiferimentoNumeroLinea)
                                {
                                    if (myFatturaRigaRif == myFatturaRigaOraTrovatoEsiste)
                                    {
                                        myFatturaRigaRifTrovataEsiste = true;
                                    }
                                }
                                if (!myFatturaRigaRifTrovataEsiste)
                                {
                                    myFatturaTrovata = myFatturaFattureOra;
                                }
                            }
                        }
                        if (!myFatturaNumTrovatoEsiste)
                        {
                            Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiDocumentiCorrelati myNuovoDocumentoCorrelato = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiDocumentiCorrelati();
                            myNuovoDocumentoCorrelato.IdDocumento = myFatturaNum;
                            // The date comes from the row value's string form and is parsed back
                            // with the current culture, so both conversions must use the same
                            // culture for the value to survive.
                            myNuovoDocumentoCorrelato.Data = Convert.ToDateTime(myFatturaData);
                            myNuovoDocumentoCorrelato.ListaRiferimentoNumeroLinea = new List<int>();
                            myNuovoDocumentoCorrelato.ListaRiferimentoNumeroLinea.Add(myFatturaRigaRif);
                            myFatturaPA.DatiGenerali.ListaDatiFattureCollegate.Add(myNuovoDocumentoCorrelato);
                        }
                        else
                        {
                            // Reached when the invoice number already exists. The line is appended
                            // only if it was not found, and myFatturaTrovata is set only in that
                            // same case.
                            if (!myFatturaRigaRifTrovataEsiste && myFatturaTrovata != null)
                            {
                                myFatturaTrovata.ListaRiferimentoNumeroLinea.Add(myFatturaRigaRif);
                            }
                        }
                    }
                }

                #endregion

                #region Dati beni e servizi

                myFatturaPA.DatiBeniServizi = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiBeniServizi();
                myFatturaPA.DatiBeniServizi.ListaDettaglioLinee = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.DettaglioLinee>();
                myFatturaPA.DatiBeniServizi.ListaDatiRiepilogo = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo>();
                // Select with an empty filter returns every row, sorted here by NUMLINEA_ING, so
                // the XML lines follow line-number order whatever order the database returned.
                foreach (DataRow myRigaFattura in myDataTableRigheFattura.Select("", "NUMLINEA_ING"))
                {
                    // A fresh FARG per row keeps values from the previous row out of fields the
                    // current row leaves empty.
                    myFARG = new FARG();
                    myFARG.LoadFromDataRow(myRigaFattura);

                    DateTime? myInizioPeriodo = myFARG.DATAINRF_DTC;
                    DateTime? myFinePeriodo = myFARG.DATAFNRF_DTC;

                    Taldaro.SDK.Core.Fattura_PA.V_1_2.DettaglioLinee myNuovoDettaglioLinea = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DettaglioLinee();
                    // NUMLINEA_ING and QUANTITA_ING are converted from their stored types to int
                    // and decimal; a value outside the int range throws OverflowException and ends
                    // the method with false.
                    myNuovoDettaglioLinea.NumeroLinea = Convert.ToInt32(myFARG.NUMLINEA_ING);
                    myNuovoDettaglioLinea.Descrizione = myFARG.CAUSALE_TXG;
                    myNuovoDettaglioLinea.Quantita = Convert.ToDecimal(myFARG.QUANTITA_ING);
                    myNuovoDettaglioLinea.UnitaMisura = myFARG.UNMISURA_TXC;
                    // Same null-preserving pattern as for the seller's registration date: the
                    // optional period dates stay null when the line has none.
                    myNuovoDettaglioLinea.DataInizioPeriodo = (myFARG.DATAINRF_DTC.HasValue) ? myInizioPeriodo.Value : (DateTime?)null;
                    myNuovoDettaglioLinea.DataFinePeriodo = (myFARG.DATAFNRF_DTC.HasValue) ? myFinePeriodo.Value : (DateTime?)null;
                    myNuovoDettaglioLinea.PrezzoUnitario = myFARG.IMPORUNI_IMP;
                    myNuovoDettaglioLinea.ListaScontiMaggiorazioni = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione>();
                    List<Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione> myListScontiMaggiorazioni = null;
                    // Returns a new list, with one entry per positive discount or surcharge
                    // percentage, that replaces the empty list assigned just above.
                    GetListScontiMaggiorazioni(myFARG.IMPORUNI_IMP, myFARG.SCONTO1_ALI, myFARG.SCONTO2_ALI, myFARG.SCONTO3_ALI, myFARG.MAGGIOR1_ALI, myFARG.MAGGIOR2_ALI, myFARG.MAGGIOR3_ALI, out myListScontiMaggiorazioni);
                    myNuovoDettaglioLinea.ListaScontiMaggiorazioni = myListScontiMaggiorazioni;
                    // A line with a non-empty nature code is treated as non-taxable and reports
                    // NONIMTOT_IMP; any other line reports its taxable total IMPONTOT_IMP. The
                    // bucket helper uses the same test, so line totals and summary totals are
                    // drawn from the same column.
                    myNuovoDettaglioLinea.PrezzoTotale = (myFARG.NATURALN_TXC != null && myFARG.NATURALN_TXC != "") ? myFARG.NONIMTOT_IMP : myFARG.IMPONTOT_IMP;
                    myNuovoDettaglioLinea.AliquotaIVA = myFARG.RATEOIVA_ALI;
                    // Only a true withholding flag writes "SI"; false leaves the element null so
                    // it is left out.
                    myNuovoDettaglioLinea.Ritenuta = (myFARG.RITACCON_SNG) ? "SI" : null;
                    // An empty or unknown nature code maps to null, which is what a taxable line
                    // needs.
                    myNuovoDettaglioLinea.Natura = GetTipoNatura(myFARG.NATURALN_TXC);
                    myNuovoDettaglioLinea.RiferimentoAmministrazione = myFARG.RIFAMMIN_TXC;

                    myFatturaPA.DatiBeniServizi.ListaDettaglioLinee.Add(myNuovoDettaglioLinea);
                }

                SortedList mySortedListImponibile;
                SortedList mySortedListNonImponibile;
                // Builds two sorted maps from the same line table, one keyed by rate and
                // chargeability for taxable lines and one keyed by nature and legal reference for
                // non-taxable lines. Each value is the sum of the matching line totals.
                GetSortesListTipoImponibilita(myDataTableRigheFattura, out mySortedListImponibile, out mySortedListNonImponibile);

                // Taxable summaries are added first, in key order, and non-taxable summaries
                // follow in the second loop.
                for (int i = 0; i < mySortedListImponibile.Count; i++)
                {
                    Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo myDatiRiepilogo = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo();
                    decimal myImponibileImporto = (decimal)mySortedListImponibile.GetByIndex(i);
                    // Keys have the form "00022.00|I". Part 0 is parsed back to the rate and part
                    // 1 is the chargeability code. The rate was formatted with the current
                    // culture's decimal separator, and decimal.Parse uses the same culture, so the
                    // round trip holds as long as the culture does not change in between.
                    decimal myAliquotaIVA = decimal.Parse(mySortedListImponibile.GetKey(i).ToString().Split(new char[] { '|' })[0]);
                    // When the line had no chargeability code the key ends in "|", part 1 is the
                    // empty string, and GetEsigibilitaIVA gives null for it.
                    string myEsigibilitaIVA = mySortedListImponibile.GetKey(i).ToString().Split(new char[] { '|' })[1];
                    // Tax is the bucket total times the rate over 100, with no rounding: 1000 at
                    // rate 22 gives 220, and 333.33 at 22 gives 73.3326.
                    decimal myImposta = (myImponibileImporto / 100) * myAliquotaIVA;
                    myDatiRiepilogo.AliquotaIVA = myAliquotaIVA;
                    myDatiRiepilogo.Natura = null;
                    myDatiRiepilogo.ImponibileImporto = myImponibileImporto;
                    myDatiRiepilogo.Imposta = myImposta;
                    myDatiRiepilogo.TipoEsigibilitaIVA = GetEsigibilitaIVA(myEsigibilitaIVA);
                    myDatiRiepilogo.RiferimentoNormativo = null;
                    myFatturaPA.DatiBeniServizi.ListaDatiRiepilogo.Add(myDatiRiepilogo);
                }

                for (int i = 0; i < mySortedListNonImponibile.Count; i++)
                {
                    Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo myDatiRiepilogo = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo();
                    decimal myImponibileImporto = (decimal)mySortedListNonImponibile.GetByIndex(i);
                    decimal myAliquotaIVA = 0;
                    // Keys have the form nature|reference. A null reference was concatenated as
                    // nothing, so part 1 then comes back as an empty string, not null, and
                    // RiferimentoNormativo is set to "".
                    string myNatura = mySortedListNonImponibile.GetKey(i).ToString().Split(new char[] { '|' })[0];
                    string myRifNormativo = mySortedListNonImponibile.GetKey(i).ToString().Split(new char[] { '|' })[1];
                    decimal myImposta = 0;
                    // Non-taxable summaries always carry rate 0, tax 0 and no chargeability; only
                    // the nature and the legal reference tell them apart.
                    myDatiRiepilogo.AliquotaIVA = myAliquotaIVA;
                    myDatiRiepilogo.Natura = GetTipoNatura(myNatura);
                    myDatiRiepilogo.ImponibileImporto = myImponibileImporto;
                    myDatiRiepilogo.Imposta = myImposta;
                    myDatiRiepilogo.TipoEsigibilitaIVA = null;
                    myDatiRiepilogo.RiferimentoNormativo = myRifNormativo;
                    myFatturaPA.DatiBeniServizi.ListaDatiRiepilogo.Add(myDatiRiepilogo);
                }

                #endregion

                #region Dati pagamento

                // Three cases by number of payment rows. No rows give one full-payment entry with
                // no details. One row gives a full payment with the invoice total as amount and no
                // due date. Two or more give one instalment entry per row, ordered by date, each
                // with its own amount and due date.
                myFatturaPA.ListaDatiPagamento = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento>();
                if (myDataTableRuoli.Rows.Count == 0)
                {
                    Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento myNuovoDatoPagamento = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento();
                    // The payment condition is the only field set here; DettagliPagamento stays
                    // null.
                    myNuovoDatoPagamento.CondizionePagamento = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento.CondizioniPagamento.PagamentoCompleto;
                    myFatturaPA.ListaDatiPagamento.Add(myNuovoDatoPagamento);
                }
                else if (myDataTableRuoli.Rows.Count == 1)
                {
                    myFART = new FART();
                    myFART.LoadFromDataRow(myDataTableRuoli.Rows[0]);
                    DateTime? myDecorrenzaPenale = myFART.PENDTDEC_DTC;
                    Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento myNuovoDatoPagamento = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento();
                    myNuovoDatoPagamento.DettagliPagamento = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DettaglioPagamento();
                    myNuovoDatoPagamento.CondizionePagamento = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento.CondizioniPagamento.PagamentoCompleto;
                    myNuovoDatoPagamento.DettagliPagamento.Beneficiario = myFART.BENEFIC_TXC;
                    myNuovoDatoPagamento.DettagliPagamento.ModalitaPagamento = GetModalitaPagamenti(myFART.MODPAGAM_TXC);
                    // GiorniTerminiPagamento goes through Convert.ToInt32, so an out-of-range
                    // stored value ends the method with false.
                    myNuovoDatoPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento = myFART.TERDTRIF_DTC;
                    myNuovoDatoPagamento.DettagliPagamento.GiorniTerminiPagamento = Convert.ToInt32(myFART.TERGIORN_ING);
                    myNuovoDatoPagamento.DettagliPagamento.DataScadenzaPagamento = null;
                    // With a single payment row the amount is the invoice total, not the row's
                    // IMPORTO_IMP, so the two cannot disagree in the output.
                    myNuovoDatoPagamento.DettagliPagamento.ImportoPagamento = theFATT.IMPTOTAL_IMP;
                    myNuovoDatoPagamento.DettagliPagamento.CodiceUfficioPostale = myFART.CODUFFPS_TXC;
                    myNuovoDatoPagamento.DettagliPagamento.CognomeQuietanzante = myFART.QUICOGN_COG;
                    myNuovoDatoPagamento.DettagliPagamento.NomeQuietanzante = myFART.QUINOME_NOM;
                    myNuovoDatoPagamento.DettagliPagamento.CFQuietanzante = myFART.QUICODFS_CFS;
                    myNuovoDatoPagamento.DettagliPagamento.TitoloQuietanzante = myFART.QUITITOL_TXC;
                    myNuovoDatoPagamento.DettagliPagamento.IstitutoFinanziario = myFART.ISTFINAN_TXC;
                    myNuovoDatoPagamento.DettagliPagamento.IBAN = myFART.IBAN_IBA;
                    myNuovoDatoPagamento.DettagliPagamento.BIC = myFART.BIC_TXC;
                    myNuovoDatoPagamento.DettagliPagamento.PenalitàPagamentiRitardati = myFART.PENIMPOR_IMP;
                    myNuovoDatoPagamento.DettagliPagamento.DataDecorrenzaPenale = (myDecorrenzaPenale.HasValue) ? myDecorrenzaPenale.Value : (DateTime?)null;
                    myNuovoDatoPagamento.DettagliPagamento.CodicePagamento = myFART.CODPAGAM_TXC;
                    myFatturaPA.ListaDatiPagamento.Add(myNuovoDatoPagamento);
                }
                else
                {
                    // Ascending sort on the DATA_____DTC column, so instalments appear in due-date
                    // order; the same column fills each instalment's DataScadenzaPagamento.
                    foreach (DataRow myRigaQuota in myDataTableRuoli.Select("", "DATA_____DTC"))
                    {
                        myFART = new FART();
                        myFART.LoadFromDataRow(myRigaQuota);
                        DateTime? myDecorrenzaPenale = myFART.PENDTDEC_DTC;
                        Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento myNuovoDatoPagamento = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento();
                        myNuovoDatoPagamento.DettagliPagamento = new Taldaro.SDK.Core.Fattura_PA.V_1_2.DettaglioPagamento();
                        myNuovoDatoPagamento.CondizionePagamento = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento.CondizioniPagamento.PagamentoRate;
                        myNuovoDatoPagamento.DettagliPagamento.Beneficiario = myFART.BENEFIC_TXC;
                        myNuovoDatoPagamento.DettagliPagamento.ModalitaPagamento = GetModalitaPagamenti(myFART.MODPAGAM_TXC);
                        myNuovoDatoPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento = myFART.TERDTRIF_DTC;
                        myNuovoDatoPagamento.DettagliPagamento.GiorniTerminiPagamento = Convert.ToInt32(myFART.TERGIORN_ING);
                        myNuovoDatoPagamento.DettagliPagamento.DataScadenzaPagamento = myFART.DATA_DTC;
                        myNuovoDatoPagamento.DettagliPagamento.ImportoPagamento = myFART.IMPORTO_IMP;
                        myNuovoDatoPagamento.DettagliPagamento.CodiceUfficioPostale = myFART.CODUFFPS_TXC;
                        myNuovoDatoPagamento.DettagliPagamento.CognomeQuietanzante = myFART.QUICOGN_COG;
                        myNuovoDatoPagamento.DettagliPagamento.NomeQuietanzante = myFART.QUINOME_NOM;
                        myNuovoDatoPagamento.DettagliPagamento.CFQuietanzante = myFART.QUICODFS_CFS;
                        myNuovoDatoPagamento.DettagliPagamento.TitoloQuietanzante = myFART.QUITITOL_TXC;
                        myNuovoDatoPagamento.DettagliPagamento.IstitutoFinanziario = myFART.ISTFINAN_TXC;
                        myNuovoDatoPagamento.DettagliPagamento.IBAN = myFART.IBAN_IBA;
                        myNuovoDatoPagamento.DettagliPagamento.BIC = myFART.BIC_TXC;
                        myNuovoDatoPagamento.DettagliPagamento.PenalitàPagamentiRitardati = myFART.PENIMPOR_IMP;
                        myNuovoDatoPagamento.DettagliPagamento.DataDecorrenzaPenale = (myDecorrenzaPenale.HasValue) ? myDecorrenzaPenale.Value : (DateTime?)null;
                        myNuovoDatoPagamento.DettagliPagamento.CodicePagamento = myFART.CODPAGAM_TXC;
                        myFatturaPA.ListaDatiPagamento.Add(myNuovoDatoPagamento);
                    }
                }

                #endregion

                #region Allegati

                // Starts null so the attachment section is left out when neither the PDF nor
                // stored files are added.
                myFatturaPA.ListaAllegati = null;

                DataTable myDataTableAllegatiFattura = null;

                // The stored attachments are queried before the PDF is rendered, but in the list
                // the PDF (when requested) comes first and the stored files follow.
                if (!Core.Platform.Data.SqlServerDriver.ReadCustomTable(new Core.Modules.CNT.Queries.LISTALLEGATIFATTURAPA() { INPUT_ID_IDENTITY = { Value = theFATT.ID_RGD } }, out myDataTableAllegatiFattura, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                if (theAllegaDocumentoPrincipale)
                {
                    // The list is created before the PDF bytes are known, so a request that yields
                    // no bytes, with no stored files either, leaves an empty list rather than
                    // null.
                    if (myFatturaPA.ListaAllegati == null)
                        myFatturaPA.ListaAllegati = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati>();
                    byte[] myByteFatturaPDF = null;
                    // A rendering failure aborts the whole conversion through the outer catch;
                    // null bytes on success only skip the attachment.
                    if (!GetBytesFatturaPdf(theFATT, out myByteFatturaPDF, out theErrorMessage))
                        throw new Core.Platform.ErrorMessageException(theErrorMessage);
                    if (myByteFatturaPDF != null)
                    {
                        Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati myNuovoAllegato = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati();
                        // File name is FTV_, the four-digit year, an underscore and the number
                        // padded to five digits: number 42 gives "FTV_<yyyy>_00042.pdf". Each of
                        // the three padded forms of the number (six, five and four digits) is used
                        // in a different place.
                        myNuovoAllegato.NomeAttachment = "FTV_" + myDataDocumento.Value.ToString("yyyy") + "_" + myProgressivoInvio.ToString("00000") + ".pdf";
                        myNuovoAllegato.FormatoAttachment = "PDF";
                        // The description pairs the two-digit year and the number padded to four
                        // digits with the culture-formatted short date, joined by " del ".
                        myNuovoAllegato.DescrizioneAttachment = myDataDocumento.Value.ToString("yy") + "/" + myProgressivoInvio.ToString("0000") + " del " + myDataDocumento.Value.ToShortDateString();
                        myNuovoAllegato.Attachment = myByteFatturaPDF;
                        myFatturaPA.ListaAllegati.Add(myNuovoAllegato);
                    }
                }

                if (myDataTableAllegatiFattura.Rows.Count > 0)
                {
                    if (myFatturaPA.ListaAllegati == null)
                        myFatturaPA.ListaAllegati = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati>();
                    foreach (DataRow myRowQAllegato in myDataTableAllegatiFattura.Rows)
                    {
                        // Each row links the invoice to a stored FILE through IDFILE_UID. The file
                        // record is read for its name and then opened to get its bytes, and a
                        // failure at either step aborts the method.
                        FPTR myFptr = new FPTR();
                        myFptr.LoadFromDataRow(myRowQAllegato);
                        FILE myFilePTR = new FILE();
                        myFilePTR.ID_RGD = myFptr.IDFILE_UID;
                        if (!myFilePTR.Read(out theErrorMessage))
                            throw new Core.Platform.ErrorMessageException(theErrorMessage);
                        byte[] myFileAllegatoBytes = null;
                        if (!myFilePTR.Open(out myFileAllegatoBytes, out theErrorMessage))
                            throw new Core.Platform.ErrorMessageException(theErrorMessage);
                        string myDescrizione = null;
                        // The note becomes the description only when present; with no note
                        // DescrizioneAttachment is not assigned.
                        if (myFptr.NOTE_TXG != null)
                            myDescrizione = myFptr.NOTE_TXG;
                        Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati myNuovoAllegato = new Taldaro.SDK.Core.Fattura_PA.V_1_2.Allegati();
                        myNuovoAllegato.NomeAttachment = myFilePTR.NOME_TXG;
                        // The format is always the last three characters of the file name in upper
                        // case, so "contratto.pdf" gives "PDF". A file name shorter than three
                        // characters makes Substring throw, and the method then returns false.
                        myNuovoAllegato.FormatoAttachment = myFilePTR.NOME_TXG.Substring(myFilePTR.NOME_TXG.Length - 3).ToUpper();
                        if (myDescrizione != null)
                            myNuovoAllegato.DescrizioneAttachment = myDescrizione;
                        myNuovoAllegato.Attachment = myFileAllegatoBytes;
                        myFatturaPA.ListaAllegati.Add(myNuovoAllegato);
                    }
                }

                #endregion

                #region Validazione XML

                // Validazione logica
                if (!myFatturaPA.ValidazioneLogica(out theErroreValidazioneLogica))
                    throw new Exception(theErroreValidazioneLogica);

                // XML is produced only when logical validation left no error text. With a
                // non-empty text the method still returns true, and the XML, the HTML and the
                // formal error all stay null.
                if (theErroreValidazioneLogica == null || theErroreValidazioneLogica == "")
                {
                    // Generazione XML
                    string myErrorMessage = null;
                    // Produces both the HTML string and the XML document in one call; its own
                    // error text is kept in a local and only reaches the caller through the thrown
                    // exception.
                    if (!myFatturaPA.GetXml(true, out theHtmlString, out theXmlDocument, out myErrorMessage))
                        throw new Exception(myErrorMessage);

                    // Validazione formale
                    bool myValidationSuccess = false;
                    // The success flag stays local; callers learn the outcome of formal validation
                    // only from whether theErroreValidazioneFormale is empty.
                    if (!Taldaro.SDK.Core.Fattura_PA.V_1_2.Fattura.ValidazioneFormale(theXmlDocument, out myValidationSuccess, out theErroreValidazioneFormale))
                        throw new Exception(theErroreValidazioneFormale);
                }

                #endregion

                return true;
            }
            catch (Exception myException)
            {
                // Every failure path ends here, including ErrorMessageException thrown after a
                // failed read, which is wrapped into a new ErrorMessage. All other outputs are
                // reset, so a false result never comes with partial XML or validation texts.
                theErrorMessage = new Core.Platform.ErrorMessage(myException);
                theXmlDocument = null;
                theHtmlString = null;
                theErroreValidazioneLogica = null;
                theErroreValidazioneFormale = null;
                return false;
            }
        }

        /// <summary>
        /// Renders the invoice report to PDF bytes. Three queries keyed by the invoice ID supply
        /// the header, the payment rows and the line rows. They are bound as report data sources,
        /// the stored CNT_FATTURA_ATTIVA report definition is loaded into a viewer, and the viewer
        /// is rendered as PDF. Any failed step returns false with the error and null bytes.
        /// </summary>
        private static bool GetBytesFatturaPdf(FATT theFATT, out byte[] theBytesFatturaPdf, out Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theBytesFatturaPdf = null;

                DataTable myReportFatt = new DataTable();
                DataTable myReportRate = new DataTable();
                DataTable myReportRighe = new DataTable();

                if (!Core.Platform.Data.SqlServerDriver.ReadCustomTable(new Core.Modules.CNT.Queries.REPORT_FATTURA_ATTIVA() { INPUT_TELNEREX_CNT_FATT_ID = { Value = theFATT.ID_RGD } }, out myReportFatt, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);
                if (!Core.Platform.Data.SqlServerDriver.ReadCustomTable(new Core.Modules.CNT.Queries.REPORT_FATTURA_ATTIVA_RATE() { INPUT_TELNEREX_CNT_FATT_ID = { Value = theFATT.ID_RGD } }, out myReportRate, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);
                if (!Core.Platform.Data.SqlServerDriver.ReadCustomTable(new Core.Modules.CNT.Queries.REPORT_FATTURA_ATTIVA_RIGHE() { INPUT_TELNEREX_CNT_FATT_ID = { Value = theFATT.ID_RGD } }, out myReportRighe, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                // The data source names must match the dataset names declared in the report
                // definition, or the report viewer cannot bind the tables.
                List<ReportDataSource> myReportDatasource = new List<ReportDataSource>();
                myReportDatasource.Add(new ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FATT", myReportFatt));
                myReportDatasource.Add(new ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FART", myReportRate));
                myReportDatasource.Add(new ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FARG", myReportRighe));

                Stream myReportStream = null;
                if (!Core.Platform.ReportsManager.GetReportStream("CNT_FATTURA_ATTIVA", out myReportStream, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);
                ReportViewer myReportViewer = null;
                // The viewer is passed by ref starting from null, so the platform's
                // PrepareReportViewer is what supplies the instance used for rendering below.
                if (!Core.Platform.ReportsManager.PrepareReportViewer(myReportStream, null, myReportDatasource, ref myReportViewer, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                if (!Core.Platform.ReportsManager.GetDocumentFromReportViewer(Core.Platform.ReportsManager.RenderTypes.PDF, myReportViewer, out theBytesFatturaPdf, out theErrorMessage))
                    throw new Core.Platform.ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new Core.Platform.ErrorMessage(myException);
                theBytesFatturaPdf = null;
                return false;
            }
        }

        /// <summary>
        /// Validates an XML document against two XSD schemas embedded as manifest resources, added
        /// to one schema set under their target namespaces. The return value only says whether
        /// validation could run: the outcome is in theValidationSuccess and the details are in
        /// theValidationError. A missing resource makes GetManifestResourceStream return null and
        /// XmlReader.Create throw, which ends in false with the exception message.
        /// </summary>
        public static bool ValidateXmlFatturaPA(System.Xml.XmlDocument theXmlDocument, out bool theValidationSuccess, out string theValidationError)
        {
            try
            {
                using (Stream streamFatturaPASchema = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Core.Modules.CNT.Schemas.FATTURAPA_SCHEMA_V_1_2.xsd"))
                {
                    using (Stream streamW3OrgSchema = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Core.Modules.CNT.Schemas.WW3ORG_2000_09_XMLDSIG.xsd"))
                    {
                        System.Xml.XmlReader schemaFatturaPAReader = System.Xml.XmlReader.Create(streamFatturaPASchema);
                        System.Xml.XmlReader schemaW3OrgReader = System.Xml.XmlReader.Create(streamW3OrgSchema);

                        XmlSchemaSet mySchemaSet = new XmlSchemaSet();
                        mySchemaSet.Add("http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", schemaFatturaPAReader);
                        mySchemaSet.Add("http://www.w3.org/2000/09/xmldsig#", schemaW3OrgReader);
                        // Validation itself is delegated to the shared utility, which fills both
                        // the success flag and the error text.
                        theValidationSuccess = Taldaro.SDK.Core.Utility.ValidateXml(theXmlDocument, mySchemaSet, out theValidationError);
                    }
                }
                return true;
            }
            catch (Exception myException)
            {
                // Unlike the other bool methods here, this one reports a failure as a plain
                // message string, not as an ErrorMessage.
                theValidationError = myException.Message;
                theValidationSuccess = false;
                return false;
            }
        }

        /// <summary>
        /// Maps the stored payment method codes MP01 to MP22 to the library's enum. Matching is
        /// exact and case-sensitive, so "mp05", an empty string or null all give null, and
        /// DettagliPagamento then has no payment method.
        /// </summary>
        private static Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti? GetModalitaPagamenti(string theModalitaPagamento)
        {
            switch (theModalitaPagamento)
            {
                case "MP01":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Contanti;
                case "MP02":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Assegno;
                case "MP03":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.AssegnoCircolare;
                case "MP04":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria;
                case "MP05":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico;
                case "MP06":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.VagliaCambiario;
                case "MP07":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario;
                case "MP08":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.CartaDiPagamento;
                case "MP09":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID;
                case "MP10":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze;
                case "MP11":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce;
                case "MP12":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba;
                case "MP13":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.MAV;
                case "MP14":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.QuietanzaErarioStato;
                case "MP15":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale;
                case "MP16":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria;
                case "MP17":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale;
                case "MP18":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoCCPostale;
                case "MP19":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit;
                case "MP20":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE;
                case "MP21":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B;
                case "MP22":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse;
                default:
                    return null;
            }
        }

        private static Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo.EsigibilitaIVA? GetEsigibilitaIVA(string theEsigibilitaIVA)
        {
            switch (theEsigibilitaIVA)
            {
                case "I":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaImmediata;
                case "D":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaDifferita;
                case "S":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiRiepilogo.EsigibilitaIVA.ScissionePagamenti;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps nature codes N1 to N7 for both invoice lines and non-taxable summaries. Any other
        /// string, for example "N8" or "", gives null, which is how taxable lines end up with no
        /// nature.
        /// </summary>
        private static Taldaro.SDK.Core.Fattura_PA.Documento.Nature? GetTipoNatura(string theNatura)
        {
            switch (theNatura)
            {
                case "N1":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.EscluseExArt15;
                case "N2":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.NonSoggette;
                case "N3":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.NonImponibili;
                case "N4":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.Esenti;
                case "N5":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.RegimeDelMargineIvaNonEsposta;
                case "N6":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.InversioneContabile;
                case "N7":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.Nature.IvaAssoltaAltroStatoUE;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Splits the lines into taxable and non-taxable buckets and sums each bucket. Lines (22,
        /// I, 100), (22, I, 50), (10, I, 30) and (N2, X, 40) give taxable "00010.00|I" = 30 and
        /// "00022.00|I" = 150, and non-taxable "N2|X" = 40. SortedList orders keys as strings, and
        /// zero-padding the rate makes that order numeric: "00004.00" comes before "00010.00",
        /// which comes before "00022.00".
        /// </summary>
        private static void GetSortesListTipoImponibilita(DataTable myDataTableRigheFattura, out SortedList mySortedListImponibile, out SortedList mySortedListNonImponibile)
        {
            mySortedListImponibile = new SortedList();
            mySortedListNonImponibile = new SortedList();

            foreach (DataRow myRigaFattura in myDataTableRigheFattura.Select("", "NUMLINEA_ING"))
            {
                FARG myFARG = new FARG();
                myFARG.LoadFromDataRow(myRigaFattura);

                // Same test as the PrezzoTotale choice in the main method: a null or empty nature
                // code means the line is taxable.
                if (myFARG.NATURALN_TXC == "" || myFARG.NATURALN_TXC == null)
                {
                    decimal myAliquotaIVA = myFARG.RATEOIVA_ALI;
                    // The format keeps two decimals, so rates that differ only beyond the second
                    // decimal fall into the same bucket, and the summary reports the rate as
                    // formatted in the key.
                    string myKey = myAliquotaIVA.ToString("00000.00") + "|" + myFARG.ESIGIVA_TXC;
                    if (!mySortedListImponibile.Contains(myKey))
                    {
                        mySortedListImponibile.Add(myKey, decimal.Zero);
                    }
                    // SortedList stores values as object, so each total is cast back to decimal
                    // before the line amount is added and the result stored again.
                    mySortedListImponibile[myKey] = (decimal)mySortedListImponibile[myKey] + myFARG.IMPONTOT_IMP;
                }
                else
                {
                    // A null RIFNORMA_TXC is concatenated as nothing, so lines with the same
                    // nature and no reference share the key "N2|" (for nature N2).
                    string myKey = myFARG.NATURALN_TXC + "|" + myFARG.RIFNORMA_TXC;
                    if (!mySortedListNonImponibile.Contains(myKey))
                    {
                        mySortedListNonImponibile.Add(myKey, decimal.Zero);
                    }
                    mySortedListNonImponibile[myKey] = (decimal)mySortedListNonImponibile[myKey] + myFARG.NONIMTOT_IMP;
                }
            }
        }

        /// <summary>
        /// Computes discount and surcharge amounts for one unit price and returns them in a fixed
        /// order: discounts 1 to 3, then surcharges 1 to 3, skipping any percentage that is zero or
        /// negative. Discounts chain on the price already reduced by earlier discounts, surcharges
        /// chain on the price raised by earlier surcharges, and the two chains are computed
        /// independently. Price 100 with discounts 10 and 5 and surcharge 10 gives discount amounts
        /// 10 and 4.5 and surcharge amount 10.
        /// </summary>
        private static void GetListScontiMaggiorazioni(decimal thePrezzoUnitario, decimal theSconto1, decimal theSconto2, decimal theSconto3, decimal theMaggiorazione1, decimal theMaggiorazione2, decimal theMaggiorazione3, out List<Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione> myListScontiMaggiorazioni)
        {
            myListScontiMaggiorazioni = new List<Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione>();

            decimal mySomma1 = 0;       // Importo sconto 1
            decimal mySomma2 = 0;       // Importo sconto 2
            decimal mySomma3 = 0;       // Importo sconto 3

            if (theSconto1 > decimal.Zero)
            {
                // The first discount is a plain percentage of the unit price: 10 on 100 gives 10.
                mySomma1 = thePrezzoUnitario / 100 * theSconto1;
            }

            if (theSconto2 > decimal.Zero)
            {
                // The second discount applies to the price after the first: with price 100, first
                // amount 10 and rate 5 it gives 90 / 100 * 5 = 4.5. When the first rate is not
                // positive, mySomma1 is 0 and this becomes a plain percentage of the price.
                mySomma2 = ((thePrezzoUnitario - mySomma1) / 100) * theSconto2;
            }

            if (theSconto3 > decimal.Zero)
            {
                // The third discount applies after both earlier amounts: continuing the example,
                // rate 10 gives (100 - 10 - 4.5) / 100 * 10 = 8.55.
                mySomma3 = ((thePrezzoUnitario - mySomma1 - mySomma2) / 100) * theSconto3;
            }

            decimal mySomma4 = 0;       // Importo maggiorazione 1
            decimal mySomma5 = 0;       // Importo maggiorazione 2
            decimal mySomma6 = 0;       // Importo maggiorazione 3

            if (theMaggiorazione1 > decimal.Zero)
            {
                // Surcharges start again from the original unit price and ignore any discounts:
                // rate 10 on 100 gives 10.
                mySomma4 = thePrezzoUnitario / 100 * theMaggiorazione1;
            }

            if (theMaggiorazione2 > decimal.Zero)
            {
                // Later surcharges grow on the raised price: with price 100, first amount 10 and
                // rate 5 it gives 110 / 100 * 5 = 5.5.
                mySomma5 = ((thePrezzoUnitario + mySomma4) / 100) * theMaggiorazione2;
            }

            if (theMaggiorazione3 > decimal.Zero)
            {
                mySomma6 = ((thePrezzoUnitario + mySomma4 + mySomma5) / 100) * theMaggiorazione3;
            }

            // Entries are added only after all six amounts are computed. The tests repeat the ones
            // above, so each entry carries the amount from the matching chain.
            if (theSconto1 > decimal.Zero)
            {
                Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione myNuovoScontoMaggiorazione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione();
                myNuovoScontoMaggiorazione.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.Tipi.Sconto;
                myNuovoScontoMaggiorazione.Percentuale = theSconto1;
                myNuovoScontoMaggiorazione.Importo = mySomma1;
                myListScontiMaggiorazioni.Add(myNuovoScontoMaggiorazione);
            }

            if (theSconto2 > decimal.Zero)
            {
                Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione myNuovoScontoMaggiorazione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione();
                myNuovoScontoMaggiorazione.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.Tipi.Sconto;
                myNuovoScontoMaggiorazione.Percentuale = theSconto2;
                myNuovoScontoMaggiorazione.Importo = mySomma2;
                myListScontiMaggiorazioni.Add(myNuovoScontoMaggiorazione);
            }

            if (theSconto3 > decimal.Zero)
            {
                Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione myNuovoScontoMaggiorazione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione();
                myNuovoScontoMaggiorazione.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.Tipi.Sconto;
                myNuovoScontoMaggiorazione.Percentuale = theSconto3;
                myNuovoScontoMaggiorazione.Importo = mySomma3;
                myListScontiMaggiorazioni.Add(myNuovoScontoMaggiorazione);
            }

            if (theMaggiorazione1 > decimal.Zero)
            {
                Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione myNuovoScontoMaggiorazione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione();
                myNuovoScontoMaggiorazione.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.Tipi.Maggiorazione;
                myNuovoScontoMaggiorazione.Percentuale = theMaggiorazione1;
                myNuovoScontoMaggiorazione.Importo = mySomma4;
                myListScontiMaggiorazioni.Add(myNuovoScontoMaggiorazione);
            }

            if (theMaggiorazione2 > decimal.Zero)
            {
                Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione myNuovoScontoMaggiorazione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione();
                myNuovoScontoMaggiorazione.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.Tipi.Maggiorazione;
                myNuovoScontoMaggiorazione.Percentuale = theMaggiorazione2;
                myNuovoScontoMaggiorazione.Importo = mySomma5;
                myListScontiMaggiorazioni.Add(myNuovoScontoMaggiorazione);
            }

            if (theMaggiorazione3 > decimal.Zero)
            {
                Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione myNuovoScontoMaggiorazione = new Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione();
                myNuovoScontoMaggiorazione.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.Tipi.Maggiorazione;
                myNuovoScontoMaggiorazione.Percentuale = theMaggiorazione3;
                myNuovoScontoMaggiorazione.Importo = mySomma6;
                myListScontiMaggiorazioni.Add(myNuovoScontoMaggiorazione);
            }
        }

        /// <summary>
        /// Maps SU (single shareholder) and SM (several shareholders) to the library's enum; any
        /// other value, including null, gives null.
        /// </summary>
        private static Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.SociUnici? GetSocioUnico(string theSocioUnico)
        {
            switch (theSocioUnico)
            {
                case "SU":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.SociUnici.SocioUnico;
                case "SM":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.SociUnici.PiuSoci;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps LS (in liquidation) and LN (not in liquidation); any other value gives null.
        /// </summary>
        private static Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.StatiLiquidazione? GetStatoLiquidazione(string theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case "LS":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.StatiLiquidazione.InLiquidazione;
                case "LN":
                    return Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.StatiLiquidazione.NonInLiquidazione;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the regime codes RF01 to RF19 to the library's enum by exact match. Unknown codes
        /// and null give null, which the main method copies into the seller's RegimeFiscale without
        /// raising an error of its own.
        /// </summary>
        private static Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali? GetRegimeFiscale(string theRegimeFiscale)
        {
            switch (theRegimeFiscale)
            {
                case "RF01":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Ordinario;
                case "RF02":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.ContribuentiMinimi;
                case "RF03":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.NuoveIniziativeProduttive;
                case "RF04":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgricolturaAttivitàConnessePesca;
                case "RF05":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.VenditaSaliTabacchi;
                case "RF06":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.CommercioFiammiferi;
                case "RF07":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Editoria;
                case "RF08":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.GestioneServiziTelefoniaPubblica;
                case "RF09":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta;
                case "RF10":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IntrattenimentiGiochiAltreAttività;
                case "RF11":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgenzieViaggiTurismo;
                case "RF12":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Agriturismo;
                case "RF13":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.VenditeDomicilio;
                case "RF14":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione;
                case "RF15":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione;
                case "RF16":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IVAperCassaPA;
                case "RF17":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.IVAperCassa;
                case "RF18":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Altro;
                case "RF19":
                    return Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali.Forfettario;
                default:
                    return null;
            }
        }
        #endregion
    }

    #endregion
}
#endregion
