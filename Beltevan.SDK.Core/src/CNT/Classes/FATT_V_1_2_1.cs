/*
 * Builds an Italian FatturaPA electronic invoice (schema version 1.2.1) from a stored sales
 * invoice record, validates it and returns it as XML and HTML. StaticGetFatturaPAFronDll reads the
 * invoice header, customer, contact, optional sezionale, lines, instalments, linked invoices and
 * attachments. It copies them into a Fattura object and uses the private helpers to turn stored
 * codes into enum values, build per-line discount lists and group the VAT summary.
 * GetBytesFatturaPdf renders the invoice report as a PDF that can travel inside the XML as an
 * attachment. ValidateXmlFatturaPA checks a finished document against the embedded XSD schemas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

using Taldaro.SDK.Core;
using Taldaro.SDK.Core.Fattura_PA;
using static Taldaro.SDK.Core.Fattura_PA.Documento;
using Taldaro.SDK.Core.Fattura_PA.V_1_2_1;

using Microsoft.Reporting.WinForms;
using System.Linq;


namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// Every member shown here is static and works on a FATT passed in, so no instance state of
	/// this BoundEntity is read or written.
	/// </summary>
	public class FATT_V_1_2_1 : BoundEntity
	{
        #region [METODI STATICI]

        /// <summary>
        /// Returns true with theXmlDocument and theHtmlString filled once logical and formal
        /// validation have both run; returns false with theErrorMessage set when any read, query,
        /// report or validation step fails. The steps run in a fixed order: load every source
        /// record first, then fill the Fattura tree section by section, then validate logically,
        /// and only after that produce XML and validate it formally. Each read that fails throws
        /// ErrorMessageException carrying the driver's message, so every failure ends in the single
        /// catch at the bottom.
        /// </summary>
        public static bool StaticGetFatturaPAFronDll(FATT theFATT, bool theAllegaDocumentoPrincipale, out XmlDocument theXmlDocument, out string theHtmlString, out string theErroreValidazioneLogica, out string theErroreValidazioneFormale, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region [Codice]

                // Every out parameter is assigned before any step that can throw, because the
                // catch block and the compiler both expect all of them to hold a value on every
                // path.
                theErrorMessage = null;
                theXmlDocument = null;
                theHtmlString = null;
                theErroreValidazioneLogica = null;
                theErroreValidazioneFormale = null;
                long myPrgInvioIng;
                long myNumeroFatturaIng;
                DateTime? myDataFattura;
                DateTime? myDataProtocollo;

                #region [Dati Base Fattura]

                // Progressive send number, invoice number and the two dates are copied into locals
                // because they are reused later for the send number, the document number and the
                // PDF attachment name.
                myPrgInvioIng = theFATT.PRGINVIO_ING;
                myNumeroFatturaIng = theFATT.NUMERO_ING;
                myDataFattura = theFATT.DATA_DTC;
                myDataProtocollo = theFATT.CPAPDTIS_DTC;

                #endregion

                #region [Dati Cliente]

                // The customer record is loaded only to reach its contact id; the customer's
                // fiscal data and address come from fields stored on the invoice itself.
                CUST myCliente = new CUST();
                myCliente.ID_RGD = theFATT.CLIENTID_UID;
                if (!myCliente.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The contact supplies the company name and the person's first name, surname and
                // title for the CessionarioCommittente block.
                CONT myContatto = new CONT();
                myContatto.ID_RGD = myCliente.IDCONTAT_UID;
                if (!myContatto.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                #endregion

                #region [Dati Sezionale]

                // Sezionale (facoltativo)
                SEZN mySezionale = null;
                // A sezionale is loaded only when the invoice references one; when it is null the
                // document number and the PDF name are built without a sezionale code suffix.
                if (theFATT.IDSEZN_UID != null)
                {
                    mySezionale = new SEZN();
                    mySezionale.ID_RGD = theFATT.IDSEZN_UID;
                    if (!mySezionale.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                #endregion

                #region [Righe]

                FARG myRigaFattura = new FARG();
                DataTable myDataTableRigheFattura = new DataTable();
                // Invoice lines are read into a DataTable through the FATTIVID_UID parent link;
                // the same table feeds both the line details and the VAT summary later on.
                if (!myRigaFattura.Read(new ParentReference(theFATT, "FATTIVID_UID"), myDataTableRigheFattura, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                #endregion

                #region [Rate]

                FART myRataFattura = new FART();
                DataTable myDataTableRateFattura = new DataTable();
                // Instalments are read the same way; how many rows come back decides the payment
                // section layout further down.
                if (!myRataFattura.Read(new ParentReference(theFATT, "FATTIVID_UID"), myDataTableRateFattura, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                #endregion

                #region [Riempimento oggetto FatturaElettronica]

                // Each nested object is created before its properties are set, because the
                // assignments below write straight into these child objects.
                Fattura myFatturaElettronica = new Fattura();
                myFatturaElettronica.DatiTrasmissione = new DatiTrasmissione();
                myFatturaElettronica.DatiTrasmissione.IdTrasmittente = new IdTrasmittente();
                myFatturaElettronica.DatiTrasmissione.ContattiTrasmittente = new ContattiTrasmittente();

                myFatturaElettronica.DatiTrasmissione.IdTrasmittente.IdPaese = theFATT.CPIDPAES_TXC;
                myFatturaElettronica.DatiTrasmissione.IdTrasmittente.IdCodice = theFATT.CPIDCFIS_CFS;

                // ProgressivoInvio is the numeric progressive turned into plain text with no
                // padding, so 42 becomes "42".
                myFatturaElettronica.DatiTrasmissione.ProgressivoInvio = myPrgInvioIng.ToString();
                // CLPUBAMM_SNG chooses the transmission format: true gives the public
                // administration format, false the private subject format.
                myFatturaElettronica.DatiTrasmissione.FormatoTrasmissione = theFATT.CLPUBAMM_SNG ? DatiTrasmissione.FormatiTrasmissione.PubblicaAmministrazione : DatiTrasmissione.FormatiTrasmissione.SoggettoPrivato;
                myFatturaElettronica.DatiTrasmissione.CodiceDestinatario = theFATT.CLCODDES_TXC;
                myFatturaElettronica.DatiTrasmissione.PECDestinatario = theFATT.CLPECDES_EML;
                myFatturaElettronica.DatiTrasmissione.ContattiTrasmittente.Telefono = theFATT.CPTELEFO_TEL;
                myFatturaElettronica.DatiTrasmissione.ContattiTrasmittente.Email = theFATT.CPEMAIL_EML;

                myFatturaElettronica.CedentePrestatore = new CedentePrestatore();
                myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente = new DatiAnagraficiCedente();
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA = new IdFiscaleIVA();
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).Anagrafica = new Anagrafica();
                myFatturaElettronica.CedentePrestatore.Sede = new Sede();
                myFatturaElettronica.CedentePrestatore.IscrizioneREA = new IscrizioneREA();
                myFatturaElettronica.CedentePrestatore.ContattiCedente = new ContattiCedente();

                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdPaese = theFATT.CPIDPAES_TXC;
                // For TD17, TD18 and TD19 the VAT id falls back to the tax code when CPIDPIVA_IVA
                // is null; for every other document type the VAT field is copied as it is, null
                // included.
                if (theFATT.TIPODOCM_TXC == "TD17" || theFATT.TIPODOCM_TXC == "TD18" || theFATT.TIPODOCM_TXC == "TD19")
                {
                    // casi di autofattura, nota di credito e di debito
                    ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdCodice = theFATT.CPIDPIVA_IVA != null ? theFATT.CPIDPIVA_IVA : theFATT.CPIDCFIS_CFS;
                }
                else
                {
                    ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).IdFiscaleIVA.IdCodice = theFATT.CPIDPIVA_IVA;
                }
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).CodiceFiscale = theFATT.CPIDCFIS_CFS;
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Denominazione = theFATT.CPDENSOC_DNM;
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Nome = theFATT.CPNOME_NOM;
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Cognome = theFATT.CPCOGNOM_COG;
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.Titolo = theFATT.CPTITOLO_TXC;
                ((DatiAnagrafici)myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente).Anagrafica.CodEORI = theFATT.CPCOEORI_TXC;
                myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale = theFATT.CPAPNOME_TXC;
                myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo = theFATT.CPAPPROV_PRV;
                myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo = theFATT.CPAPNMIS_TXC;
                // DataIscrizioneAlbo takes the CPAPDTIS date that was read into myDataProtocollo
                // at the start.
                myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo = myDataProtocollo;
                // Stored codes such as "RF01" go through GetRegimeFiscale; a code it does not know
                // becomes null.
                myFatturaElettronica.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale = GetRegimeFiscale(theFATT.CPREGFIS_TXC);

                myFatturaElettronica.CedentePrestatore.Sede.Indirizzo = theFATT.CPSEDIND_IND;
                // NumeroCivico is always null here, so the seller's address field carries the
                // whole street address.
                myFatturaElettronica.CedentePrestatore.Sede.NumeroCivico = null;
                myFatturaElettronica.CedentePrestatore.Sede.CAP = theFATT.CPSEDCAP_CAP;
                myFatturaElettronica.CedentePrestatore.Sede.Comune = theFATT.CPSEDCOM_CIT;
                myFatturaElettronica.CedentePrestatore.Sede.Provincia = theFATT.CPSEDPRO_PRV;
                myFatturaElettronica.CedentePrestatore.Sede.Nazione = theFATT.CPIDPAES_TXC;

                myFatturaElettronica.CedentePrestatore.IscrizioneREA.Ufficio = theFATT.CPREAUFF_PRV;
                myFatturaElettronica.CedentePrestatore.IscrizioneREA.NumeroREA = theFATT.CPREANUM_REA;
                myFatturaElettronica.CedentePrestatore.IscrizioneREA.CapitaleSociale = theFATT.CPCAPSOC_IMP;
                // SocioUnico and StatoLiquidazione are mapped from two-letter codes; any other
                // value leaves the field null.
                myFatturaElettronica.CedentePrestatore.IscrizioneREA.SocioUnico = GetSocioUnico(theFATT.CPSOCUNI_TXC);
                myFatturaElettronica.CedentePrestatore.IscrizioneREA.StatoLiquidazione = GetStatoLiquidazione(theFATT.CPSTALIQ_TXC);

                myFatturaElettronica.CedentePrestatore.ContattiCedente.Telefono = theFATT.CPTELEFO_TEL;
                myFatturaElettronica.CedentePrestatore.ContattiCedente.Fax = theFATT.CPFAX_FAX;
                myFatturaElettronica.CedentePrestatore.ContattiCedente.Email = theFATT.CPEMAIL_EML;

                myFatturaElettronica.CedentePrestatore.RiferimentoAmministrazione = theFATT.CPRIFAMM_TXC;

                myFatturaElettronica.CessionarioCommittente = new CessionarioCommittente();
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici = new DatiAnagrafici();
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA = new IdFiscaleIVA();
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.Anagrafica = new Anagrafica();
                myFatturaElettronica.CessionarioCommittente.Sede = new Sede();

                // The buyer's country, VAT id, tax code, EORI code and address come from invoice
                // fields, while the names were taken from the contact above.
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese = theFATT.CLIDPAES_TXC;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice = theFATT.CLIEPIVA_IVA;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.CodiceFiscale = theFATT.CLIECFIS_CFS;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione = myContatto.AZNDNOME_DNM;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome = myContatto.PERSNOME_NOM;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome = myContatto.PERSCOGN_COG;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo = myContatto.PERSTITL_TXG;
                myFatturaElettronica.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI = theFATT.CLCOEORI_TXC;
                myFatturaElettronica.CessionarioCommittente.Sede.Indirizzo = theFATT.CLIEINDI_IND;
                myFatturaElettronica.CessionarioCommittente.Sede.NumeroCivico = null;
                myFatturaElettronica.CessionarioCommittente.Sede.CAP = theFATT.CLIECAP_CAP;
                myFatturaElettronica.CessionarioCommittente.Sede.Comune = theFATT.CLIECITT_CIT;
                myFatturaElettronica.CessionarioCommittente.Sede.Provincia = theFATT.CLIEPROV_TXC;
                myFatturaElettronica.CessionarioCommittente.Sede.Nazione = theFATT.CLIDPAES_TXC;

                myFatturaElettronica.DatiGenerali = new DatiGenerali();
                myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento = new DatiGeneraliDocumento();
                // Starts out null and is created only when the linked-invoice query returns at
                // least one row.
                myFatturaElettronica.DatiGenerali.ListaDatiFattureCollegate = null;
                // The stored TIPODOCM code, for example "TD01", is converted by the library's
                // Documento helper.
                myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.TipoDocumento = Documento.ConvertiStringaTipoDocumento(theFATT.TIPODOCM_TXC);
                myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.Divisa = DatiGeneraliDocumento.Divise.EUR;
                // Reading .Value on a null invoice date throws InvalidOperationException, which
                // the catch at the bottom turns into a false return.
                myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.Data = myDataFattura.Value;
                // The number is the two-digit year, a slash and the invoice number padded to six
                // digits, with "/" and the sezionale code added when there is one; invoice 42
                // becomes "YY/000042" or "YY/000042/A" for sezionale code A.
                if (mySezionale == null)
                {
                    myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.Numero = myDataFattura.Value.ToString("yy") + "/" + myNumeroFatturaIng.ToString("000000");
                }
                else
                {
                    myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.Numero = myDataFattura.Value.ToString("yy") + "/" +
                        myNumeroFatturaIng.ToString("000000") + "/" + mySezionale.CODICE_TXC;
                }
                myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento = theFATT.IMPTOTAL_IMP;

                // The reason text is split into one entry per line on "\n" or "\r\n", and blank
                // lines are dropped.
                if (theFATT.CAUSALE_TXX != null)
                {
                    myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.Causali = new List<string>();
                    string[] myListaCausali = theFATT.CAUSALE_TXX.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string myCausale in myListaCausali)
                    {
                        string myCausaleElaborata = myCausale;
                        // Each reason line is cut to its first 200 characters; longer text is
                        // lost, not carried over into another entry.
                        if (myCausaleElaborata.Length > 200)
                        {
                            myCausaleElaborata = myCausaleElaborata.Substring(0, 200);
                        }
                        myFatturaElettronica.DatiGenerali.DatiGeneraliDocumento.Causali.Add(myCausaleElaborata);
                    }
                }
                DataTable myDataTableFattureCollegate = null;
                // The linked-invoice query returns one row per referenced document and line,
                // giving the document number, its date and the referenced line number.
                if (!SqlServerDriver.ReadCustomTable(new LISTFATTUREATTIVECOLLEGATE() { INPUT_ID_FATTURA = { Value = theFATT.ID_RGD } }, out myDataTableFattureCollegate, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (myDataTableFattureCollegate.Rows.Count > 0)
                {
                    if (myFatturaElettronica.DatiGenerali.ListaDatiFattureCollegate == null)
                    {
                        myFatturaElettronica.DatiGenerali.ListaDatiFattureCollegate = new List<DatiDocumentiCorrelati>();
                    }
                    foreach (DataRow myRow in myDataTableFattureCollegate.Rows)
                    {
                        string myIdDocumento = myRow["FATT_RIF_NUMERO"].ToString();
                        string myDatDocumento = myRow["FATT_RIF_DATA"].ToString();
                        int myNumLinea = Convert.ToInt32(myRow["FARG_RIF_NUMEROLINEA"]);

                        // For each row the loop below works out whether the document is already
                        // listed and whether this line number is already recorded for it.
                        bool myPresenteIdDocumento = false;
                        bool myPresenteIdNumLinea = false;
                        DatiDocumentiCorrelati myDatiDocumentoCorrelati = null;
                        // Entries are created only when no entry with the same IdDocumento exists,
                        // so there is at most one entry per document number and the scan finds it.
                        // If the line number is not yet in that entry, the entry is kept as the
                        // place to add it. Rows (A,1), (A,2), (A,1), (B,3) end up as A with lines
                        // [1,2] and B with line [3].
                        foreach (DatiDocumentiCorrelati myDocCollegato in myFatturaElettronica.DatiGenerali.ListaDatiFattureCollegate)
                        {
                            if (myDocCollegato.IdDocumento == myIdDocumento)
                            {
                                myPresenteIdDocumento = true;
                            }

                            if (myDocCollegato.IdDocumento == myIdDocumento)
                            {
                                foreach (int myRiferNumLinea in myDocCollegato.ListaRiferimentoNumeroLinea)
                                {
                                    if (myNumLinea == myRiferNumLinea)
                                    {
                                        myPresenteIdNumLinea = true;
                                    }
                                }

                                if (!myPresenteIdNumLinea)
                                {
                                    myDatiDocumentoCorrelati = myDocCollegato;
                                }
                            }
                        }

                        // The date comes from the row's text form through Convert.ToDateTime, so
                        // it is parsed with the current culture's date format.
                        if (!myPresenteIdDocumento)
                        {
                            //insert idDocumento, dataDocumento, NumLinea in ListaRiferimentoNumeroLinea
                            DatiDocumentiCorrelati myDatiNuovaFatturaCollegata = new DatiDocumentiCorrelati();
                            myDatiNuovaFatturaCollegata.IdDocumento = myIdDocumento;
                            myDatiNuovaFatturaCollegata.Data = Convert.ToDateTime(myDatDocumento);
                            myDatiNuovaFatturaCollegata.ListaRiferimentoNumeroLinea = new List<int>();
                            myDatiNuovaFatturaCollegata.ListaRiferimentoNumeroLinea.Add(myNumLinea);

                            myFatturaElettronica.DatiGenerali.ListaDatiFattureCollegate.Add(myDatiNuovaFatturaCollegata);
                        }
                        else if (!myPresenteIdNumLinea && myDatiDocumentoCorrelati != null)
                        {
                            //Insert NumLinea in ListaRiferimentoNumeroLinea
                            myDatiDocumentoCorrelati.ListaRiferimentoNumeroLinea.Add(myNumLinea);
                        }
                    } // fine for fatture collegate
                }

                myFatturaElettronica.DatiBeniServizi = new DatiBeniServizi();
                myFatturaElettronica.DatiBeniServizi.ListaDettaglioLinee = new List<DettaglioLinee>();
                myFatturaElettronica.DatiBeniServizi.ListaDatiRiepilogo = new List<DatiRiepilogo>();
                // Lines are emitted sorted by NUMLINEA_ING ascending, whatever order the DataTable
                // returned them in.
                foreach (DataRow myRow in myDataTableRigheFattura.Select("", "NUMLINEA_ING"))
                {
                    myRigaFattura = new FARG();
                    myRigaFattura.LoadFromDataRow(myRow);

                    DateTime? myDataInRf = myRigaFattura.DATAINRF_DTC;
                    DettaglioLinee myDettaglioLinee = new DettaglioLinee();
                    // Line number and quantity are stored as other numeric types and converted; a
                    // quantity with a fractional part keeps it through Convert.ToDecimal.
                    myDettaglioLinee.NumeroLinea = Convert.ToInt32(myRigaFattura.NUMLINEA_ING);
                    myDettaglioLinee.Descrizione = myRigaFattura.CAUSALE_TXG;
                    myDettaglioLinee.Quantita = Convert.ToDecimal(myRigaFattura.QUANTITA_ING);
                    myDettaglioLinee.UnitaMisura = myRigaFattura.UNMISURA_TXC;
                    // Period start and end dates are copied only when present and stay null
                    // otherwise.
                    myDettaglioLinee.DataInizioPeriodo = myRigaFattura.DATAINRF_DTC.HasValue ? myDataInRf.Value : (DateTime?)null;
                    myDettaglioLinee.DataFinePeriodo = myRigaFattura.DATAFNRF_DTC.HasValue ? myRigaFattura.DATAFNRF_DTC.Value : (DateTime?)null;
                    myDettaglioLinee.PrezzoUnitario = myRigaFattura.IMPORUNI_IMP;
                    myDettaglioLinee.ListaScontiMaggiorazioni = new List<ScontoMaggiorazione>();
                    List<ScontoMaggiorazione> myListScontiMaggiorazioni = null;
                    // Builds the discount and surcharge entries from the unit price and the six
                    // percentages; a percentage of zero or less adds no entry, so a line with none
                    // gets an empty list.
                    GetListScontiMaggiorazioni(myRigaFattura.IMPORUNI_IMP, myRigaFattura.SCONTO1_ALI, myRigaFattura.SCONTO2_ALI, myRigaFattura.SCONTO3_ALI, myRigaFattura.MAGGIOR1_ALI,
                        myRigaFattura.MAGGIOR2_ALI, myRigaFattura.MAGGIOR3_ALI, out myListScontiMaggiorazioni);
                    myDettaglioLinee.ListaScontiMaggiorazioni = myListScontiMaggiorazioni;
                    // Lines with a Natura code report their non-taxable total; lines without one
                    // report the taxable total.
                    myDettaglioLinee.PrezzoTotale = !String.IsNullOrEmpty(myRigaFattura.NATURALN_TXC) ? myRigaFattura.NONIMTOT_IMP : myRigaFattura.IMPONTOT_IMP;
                    myDettaglioLinee.AliquotaIVA = myRigaFattura.RATEOIVA_ALI;
                    // Ritenuta is the text "SI" when the withholding flag is set and null
                    // otherwise.
                    myDettaglioLinee.Ritenuta = myRigaFattura.RITACCON_SNG ? "SI" : null;
                    myDettaglioLinee.Natura = GetTipoNatura(myRigaFattura.NATURALN_TXC);
                    myDettaglioLinee.RiferimentoAmministrazione = myRigaFattura.RIFAMMIN_TXC;
                    myFatturaElettronica.DatiBeniServizi.ListaDettaglioLinee.Add(myDettaglioLinee);
                }

                SortedList mySortedListImponibile;
                SortedList mySortedListNonImponibile;

                // Groups the lines into two sorted lists: taxable totals keyed by rate and VAT
                // payability, and non-taxable totals keyed by Natura and legal reference.
                GetSortesListTipoImponibilita(myDataTableRigheFattura, out mySortedListImponibile, out mySortedListNonImponibile);

                for (int myI = 0; myI < mySortedListImponibile.Count; myI++)
                {
                    DatiRiepilogo myDatiRiepilogo = new DatiRiepilogo();
                    decimal myImponibile = (decimal)mySortedListImponibile.GetByIndex(myI);
                    // The key is the rate written as "00000.00" plus "|" plus the payability code;
                    // "00022.00|I" gives rate 22 and code "I". Writing and parsing both use the
                    // current culture, so the decimal separator matches.
                    decimal myAliquotaIVA = Decimal.Parse(mySortedListImponibile.GetKey(myI).ToString().Split('|')[0]);
                    string myTipoEsegibilitaIVA = mySortedListImponibile.GetKey(myI).ToString().Split('|')[1];
                    // Tax is imponibile divided by 100 and then multiplied by the rate, with no
                    // rounding: 1000 at 22 gives 220, and 333.33 at 22 gives 73.3326.
                    decimal myImposta = (myImponibile / 100) * myAliquotaIVA;

                    myDatiRiepilogo.AliquotaIVA = myAliquotaIVA;
                    myDatiRiepilogo.Natura = null;
                    myDatiRiepilogo.ImponibileImporto = myImponibile;
                    myDatiRiepilogo.Imposta = myImposta;
                    myDatiRiepilogo.TipoEsigibilitaIVA = GetEsigibilitaIVA(myTipoEsegibilitaIVA);
                    myDatiRiepilogo.RiferimentoNormativo = null;
                    myFatturaElettronica.DatiBeniServizi.ListaDatiRiepilogo.Add(myDatiRiepilogo);
                }

                // Each Natura and reference pair gives one summary row with rate 0 and tax 0, a
                // Natura value and the legal reference text, and no payability.
                for (int myI = 0; myI < mySortedListNonImponibile.Count; myI++)
                {
                    DatiRiepilogo myDatiRiepilogo = new DatiRiepilogo();
                    decimal myImponibile = (decimal)mySortedListNonImponibile.GetByIndex(myI);
                    decimal myAliquotaIVA = 0;
                    decimal myImposta = 0;
                    // The key splits at its first "|" into the Natura code and the reference; a
                    // reference that itself contains "|" is cut at that character.
                    string myNatura = mySortedListNonImponibile.GetKey(myI).ToString().Split('|')[0];
                    string myRiferNormativo = mySortedListNonImponibile.GetKey(myI).ToString().Split('|')[1];

                    myDatiRiepilogo.AliquotaIVA = myAliquotaIVA;
                    myDatiRiepilogo.Natura = GetTipoNatura(myNatura);
                    myDatiRiepilogo.ImponibileImporto = myImponibile;
                    myDatiRiepilogo.Imposta = myImposta;
                    myDatiRiepilogo.TipoEsigibilitaIVA = null;
                    myDatiRiepilogo.RiferimentoNormativo = myRiferNormativo;
                    myFatturaElettronica.DatiBeniServizi.ListaDatiRiepilogo.Add(myDatiRiepilogo);
                }

                myFatturaElettronica.ListaDatiPagamento = new List<DatiPagamento>();
                // With no instalments a single PagamentoCompleto entry is added, with no payment
                // details.
                if (myDataTableRateFattura.Rows.Count == 0)
                {
                    DatiPagamento myDatiPagamento = new DatiPagamento();
                    myDatiPagamento.CondizionePagamento = DatiPagamento.CondizioniPagamento.PagamentoCompleto;
                    myFatturaElettronica.ListaDatiPagamento.Add(myDatiPagamento);
                }
                else if (myDataTableRateFattura.Rows.Count == 1)
                {
                    // Exactly one instalment gives a PagamentoCompleto entry carrying that
                    // instalment's bank, term and payee details.
                    myRataFattura = new FART();
                    myRataFattura.LoadFromDataRow(myDataTableRateFattura.Rows[0]);
                    DateTime? myDataDecorrenzaPena = myRataFattura.PENDTDEC_DTC;
                    DatiPagamento myDatiPagamento = new DatiPagamento();
                    myDatiPagamento.DettagliPagamento = new DettaglioPagamento();
                    myDatiPagamento.CondizionePagamento = DatiPagamento.CondizioniPagamento.PagamentoCompleto;
                    myDatiPagamento.DettagliPagamento.Beneficiario = myRataFattura.BENEFIC_TXC;
                    myDatiPagamento.DettagliPagamento.ModalitaPagamento = GetModalitaPagamenti(myRataFattura.MODPAGAM_TXC);
                    myDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento = myRataFattura.TERDTRIF_DTC;
                    myDatiPagamento.DettagliPagamento.GiorniTerminiPagamento = Convert.ToInt32(myRataFattura.TERGIORN_ING);
                    myDatiPagamento.DettagliPagamento.DataScadenzaPagamento = myRataFattura.DATA_DTC;
                    // The single-instalment amount is the invoice total IMPTOTAL, not the
                    // instalment's own IMPORTO, so the two always agree in the XML.
                    myDatiPagamento.DettagliPagamento.ImportoPagamento = theFATT.IMPTOTAL_IMP;
                    myDatiPagamento.DettagliPagamento.CodiceUfficioPostale = myRataFattura.CODUFFPS_TXC;
                    myDatiPagamento.DettagliPagamento.CognomeQuietanzante = myRataFattura.QUICOGN_COG;
                    myDatiPagamento.DettagliPagamento.NomeQuietanzante = myRataFattura.QUINOME_NOM;
                    myDatiPagamento.DettagliPagamento.CFQuietanzante = myRataFattura.QUICODFS_CFS;
                    myDatiPagamento.DettagliPagamento.TitoloQuietanzante = myRataFattura.QUITITOL_TXC;
                    myDatiPagamento.DettagliPagamento.IstitutoFinanziario = myRataFattura.ISTFINAN_TXC;
                    myDatiPagamento.DettagliPagamento.IBAN = myRataFattura.IBAN_IBA;
                    myDatiPagamento.DettagliPagamento.BIC = myRataFattura.BIC_TXC;
                    myDatiPagamento.DettagliPagamento.PenalitàPagamentiRitardati = myRataFattura.PENIMPOR_IMP;
                    myDatiPagamento.DettagliPagamento.DataDecorrenzaPenale = myRataFattura.PENDTDEC_DTC.HasValue ? myDataDecorrenzaPena.Value : (DateTime?)null;
                    myDatiPagamento.DettagliPagamento.CodicePagamento = myRataFattura.CODPAGAM_TXC;
                    myFatturaElettronica.ListaDatiPagamento.Add(myDatiPagamento);
                }
                else //caso di rate multiple
                {
                    // Two or more instalments each give a PagamentoRate entry, ordered by the
                    // DATA_____DTC column ascending.
                    foreach (DataRow myRow in myDataTableRateFattura.Select("", "DATA_____DTC"))
                    {
                        myRataFattura = new FART();
                        myRataFattura.LoadFromDataRow(myRow);
                        DateTime? myDataDecorrenzaPena = myRataFattura.PENDTDEC_DTC;
                        DatiPagamento myDatiPagamento = new DatiPagamento();
                        myDatiPagamento.DettagliPagamento = new DettaglioPagamento();
                        myDatiPagamento.CondizionePagamento = DatiPagamento.CondizioniPagamento.PagamentoRate;
                        myDatiPagamento.DettagliPagamento.Beneficiario = myRataFattura.BENEFIC_TXC;
                        myDatiPagamento.DettagliPagamento.ModalitaPagamento = GetModalitaPagamenti(myRataFattura.MODPAGAM_TXC);
                        myDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento = myRataFattura.TERDTRIF_DTC;
                        myDatiPagamento.DettagliPagamento.GiorniTerminiPagamento = Convert.ToInt32(myRataFattura.TERGIORN_ING);
                        myDatiPagamento.DettagliPagamento.DataScadenzaPagamento = myRataFattura.DATA_DTC;
                        // Here each entry carries the instalment's own amount, so the amounts add
                        // up to the invoice total only if the stored instalments do.
                        myDatiPagamento.DettagliPagamento.ImportoPagamento = myRataFattura.IMPORTO_IMP;
                        myDatiPagamento.DettagliPagamento.CodiceUfficioPostale = myRataFattura.CODUFFPS_TXC;
                        myDatiPagamento.DettagliPagamento.CognomeQuietanzante = myRataFattura.QUICOGN_COG;
                        myDatiPagamento.DettagliPagamento.NomeQuietanzante = myRataFattura.QUINOME_NOM;
                        myDatiPagamento.DettagliPagamento.CFQuietanzante = myRataFattura.QUICODFS_CFS;
                        myDatiPagamento.DettagliPagamento.TitoloQuietanzante = myRataFattura.QUITITOL_TXC;
                        myDatiPagamento.DettagliPagamento.IstitutoFinanziario = myRataFattura.ISTFINAN_TXC;
                        myDatiPagamento.DettagliPagamento.IBAN = myRataFattura.IBAN_IBA;
                        myDatiPagamento.DettagliPagamento.BIC = myRataFattura.BIC_TXC;
                        myDatiPagamento.DettagliPagamento.PenalitàPagamentiRitardati = myRataFattura.PENIMPOR_IMP;
                        myDatiPagamento.DettagliPagamento.DataDecorrenzaPenale = myRataFattura.PENDTDEC_DTC.HasValue ? myDataDecorrenzaPena.Value : (DateTime?)null;
                        myDatiPagamento.DettagliPagamento.CodicePagamento = myRataFattura.CODPAGAM_TXC;
                        myFatturaElettronica.ListaDatiPagamento.Add(myDatiPagamento);
                    }
                }

                // The list stays null unless the main PDF or at least one stored attachment is
                // added below.
                myFatturaElettronica.ListaAllegati = null;
                DataTable myDataTableAllegati = null;
                // The attachment query runs before the PDF is rendered, so a query failure stops
                // the method before the report is built.
                if (!SqlServerDriver.ReadCustomTable(new LISTALLEGATIFATTURAPA() { INPUT_ID_IDENTITY = { Value = theFATT.ID_RGD } }, out myDataTableAllegati, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // When requested, the rendered invoice PDF goes into the list ahead of the stored
                // attachments.
                if (theAllegaDocumentoPrincipale)
                {
                    if (myFatturaElettronica.ListaAllegati == null)
                    {
                        myFatturaElettronica.ListaAllegati = new List<Allegati>();
                    }
                    Byte[] myBufferFatturaPdf = null;
                    if (!GetBytesFatturaPdf(theFATT, out myBufferFatturaPdf, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A null PDF buffer after a successful render adds no attachment, and no error
                    // is raised.
                    if (myBufferFatturaPdf != null)
                    {
                        Allegati myFatturaPdfAllegato = new Allegati();
                        if (mySezionale == null)
                        {
                            // The name uses the four-digit year and the six-digit number, for
                            // example "FTV_YYYY_000042.pdf", or "FTV_YYYY_000042_A.pdf" with
                            // sezionale A. The description repeats the document number followed by
                            // " del " and the short date in the current culture.
                            myFatturaPdfAllegato.NomeAttachment = "FTV_" + myDataFattura.Value.ToString("yyyy") + "_" + myNumeroFatturaIng.ToString("000000") + ".pdf";
                            myFatturaPdfAllegato.DescrizioneAttachment = myDataFattura.Value.ToString("yy") + "/" + myNumeroFatturaIng.ToString("000000") + " del " + myDataFattura.Value.ToShortDateString();
                        }
                        else
                        {
                            myFatturaPdfAllegato.NomeAttachment = "FTV_" + myDataFattura.Value.ToString("yyyy") + "_" + myNumeroFatturaIng.ToString("000000") + "_" + mySezionale.CODICE_TXC + ".pdf";
                            myFatturaPdfAllegato.DescrizioneAttachment = myDataFattura.Value.ToString("yy") + "/" + myNumeroFatturaIng.ToString("000000") + "/" + mySezionale.CODICE_TXC + " del " + myDataFattura.Value.ToShortDateString();
                        }
                        myFatturaPdfAllegato.FormatoAttachment = "PDF";
                        myFatturaPdfAllegato.Attachment = myBufferFatturaPdf;
                        myFatturaElettronica.ListaAllegati.Add(myFatturaPdfAllegato);
                    }
                }

                // Each row is a protocol record linking the invoice to a stored file; the file is
                // read and then opened to get its bytes.
                if (myDataTableAllegati.Rows.Count > 0)
                {
                    if (myFatturaElettronica.ListaAllegati == null)
                    {
                        myFatturaElettronica.ListaAllegati = new List<Allegati>();
                    }
                    foreach (DataRow myRow in myDataTableAllegati.Rows)
                    {
                        // The protocol row provides the file id and the optional note that becomes
                        // the attachment description.
                        FPTR myProtocolloFileFattura = new FPTR();
                        myProtocolloFileFattura.LoadFromDataRow(myRow);

                        FILE myFileAllegato = new FILE();
                        myFileAllegato.ID_RGD = myProtocolloFileFattura.IDFILE_UID;
                        if (!myFileAllegato.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        Byte[] myBufferAllegato = null;
                        // Open fills the buffer with the file content; a failure stops the whole
                        // invoice build.
                        if (!myFileAllegato.Open(out myBufferAllegato, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        string myNoteAllegato = null;
                        if (myProtocolloFileFattura.NOTE_TXG != null)
                        {
                            myNoteAllegato = myProtocolloFileFattura.NOTE_TXG;
                        }

                        Allegati myFatturaAllegato = new Allegati();
                        myFatturaAllegato.NomeAttachment = myFileAllegato.NOME_TXG;
                        // The format is the last three characters of the file name in upper case,
                        // so "contratto.pdf" gives "PDF".
                        myFatturaAllegato.FormatoAttachment = myFileAllegato.NOME_TXG.Substring(myFileAllegato.NOME_TXG.Length - 3).ToUpper();
                        if (myNoteAllegato != null)
                        {
                            myFatturaAllegato.DescrizioneAttachment = myNoteAllegato;
                        }
                        myFatturaAllegato.Attachment = myBufferAllegato;
                        myFatturaElettronica.ListaAllegati.Add(myFatturaAllegato);
                    }
                }
                #endregion

                #region [Validazione Logica]

                // Logical validation runs on the object tree before any XML exists; when it fails,
                // its message is thrown and reaches the caller through the catch.
                if (!myFatturaElettronica.ValidazioneLogica(out theErroreValidazioneLogica))
                {
                    throw new Exception(theErroreValidazioneLogica);
                }

                // XML is produced only when the logical check left no error text.
                if (theErroreValidazioneLogica == null || theErroreValidazioneLogica == "")
                {
                    string myErroreGetXml = null;
                    // GetXml fills both the HTML string and the XmlDocument that become the
                    // method's outputs.
                    if (!myFatturaElettronica.GetXml(true, out theHtmlString, out theXmlDocument, out myErroreGetXml))
                    {
                        throw new Exception(myErroreGetXml);
                    }

                    #region [Validazione Formale]

                    bool myXMLFormalmenteValido = false;
                    // The generated XML is then checked by the library's formal validation; if
                    // that call returns false, its error text is thrown.
                    if (!Fattura.ValidazioneFormale(theXmlDocument, out myXMLFormalmenteValido, out theErroreValidazioneFormale))
                    {
                        throw new Exception(theErroreValidazioneFormale);
                    }
                    #endregion
                }

                #endregion

                // The XML, the HTML and any formal validation message stay in the out parameters
                // for the caller.
                return true;

                #endregion
            }
            catch (Exception myException)
            {
                // Every exception, including the wrapped ErrorMessageException, becomes an
                // ErrorMessage, and all other outputs are cleared so a false return never leaves a
                // partly built document behind.
                theErrorMessage = new ErrorMessage(myException);
                theXmlDocument = null;
                theHtmlString = null;
                theErroreValidazioneLogica = null;
                theErroreValidazioneFormale = null;
                return false;
            }
        }



        /// <summary>
        /// Renders the CNT_FATTURA_ATTIVA report as PDF bytes from three queries keyed on the
        /// invoice id. Returns false with theErrorMessage set, and null bytes, on any failure.
        /// </summary>
        private static bool GetBytesFatturaPdf(FATT theFATT, out Byte[] theBytesFatturaPdf, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region [Codice]

                theErrorMessage = null;
                theBytesFatturaPdf = null;

                #region [Query]

                // Header, instalment and line data come from separate report queries, each
                // filtered by the same invoice id.
                DataTable myDataTableInfoDocumento = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_ATTIVA() { INPUT_TELNEREX_CNT_FATT_ID = { Value = theFATT.ID_RGD } }, out myDataTableInfoDocumento, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable myDataTableRate = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_ATTIVA_RATE() { INPUT_TELNEREX_CNT_FATT_ID = { Value = theFATT.ID_RGD } }, out myDataTableRate, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable myDataTableRighe = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_ATTIVA_RIGHE() { INPUT_TELNEREX_CNT_FATT_ID = { Value = theFATT.ID_RGD } }, out myDataTableRighe, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                #endregion

                #region [Report]

                // The data source names must match the dataset names defined inside the report, or
                // the report cannot bind to these tables.
                List<ReportDataSource> myListReportDataSource = new List<ReportDataSource>();
                myListReportDataSource.Add(new ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FATT", myDataTableInfoDocumento));
                myListReportDataSource.Add(new ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FART", myDataTableRate));
                myListReportDataSource.Add(new ReportDataSource("MDL_CNT_FATTURA_ATTIVA_FARG", myDataTableRighe));

                System.IO.Stream myStreamReport = null;
                // Loads the report definition stream by name; the stream then goes to
                // PrepareReportViewer.
                if (!ReportsManager.GetReportStream("CNT_FATTURA_ATTIVA", out myStreamReport, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                ReportViewer theReportViewer = null;
                // No report parameters are passed (null); the viewer is created through the ref
                // argument and then rendered.
                if (!ReportsManager.PrepareReportViewer(myStreamReport, null, myListReportDataSource, ref theReportViewer, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The viewer is rendered to PDF straight into the out byte array.
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, theReportViewer, out theBytesFatturaPdf, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                #endregion

                return true;

                #endregion
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);
                theBytesFatturaPdf = null;
                return false;
            }
        }

        /// <summary>
        /// Checks an XmlDocument against the FatturaPA 1.2.1 XSD and the XML digital signature XSD,
        /// both read from embedded resources. Returning true means the check ran; the verdict is in
        /// theValidationSuccess and any message in theValidationError. Returning false means an
        /// exception stopped the check, and its message is returned.
        /// </summary>
        public static bool ValidateXmlFatturaPA(XmlDocument theXmlDocument, out bool theValidationSuccess, out string theValidationError)
        {
            try
            {
                #region [Codice]

                // Costruisce stream per FatturaPA
                using (Stream myFatturaPaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Core.Modules.CNT.Schemas.FATTURAPA_SCHEMA_V_1_2_1.xsd"))
                {
                    // Costruisce stream per XmlDig
                    using (Stream myXmlDigStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Core.Modules.CNT.Schemas.WW3ORG_2000_09_XMLDSIG.xsd"))
                    {
                        // Crea xml readers
                        XmlReader myFatturaPaXml = XmlReader.Create(myFatturaPaStream);
                        // If either resource name is absent from the assembly,
                        // GetManifestResourceStream returns null and XmlReader.Create throws, so
                        // the method returns false.
                        XmlReader myXmlDigXml = XmlReader.Create(myXmlDigStream);

                        // Crea insieme di schemi	
                        XmlSchemaSet mySchemaSet = new XmlSchemaSet();
                        // Each schema is registered under its own target namespace; the second
                        // supplies the XML digital signature types alongside the invoice schema.
                        mySchemaSet.Add("http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", myFatturaPaXml);
                        mySchemaSet.Add("http://www.w3.org/2000/09/xmldsig#", myXmlDigXml);

                        // Effettua validazione
                        theValidationSuccess = Taldaro.SDK.Core.Utility.ValidateXml(theXmlDocument, mySchemaSet, out theValidationError);
                    }
                }

                // Reached whether or not the document passed; callers must look at
                // theValidationSuccess to learn the result.
                return true;

                #endregion
            }
            catch (Exception mException)
            {
                // Only the exception message is kept, and the document counts as not valid.
                theValidationError = mException.Message;
                theValidationSuccess = false;
                return false;
            }

        }

        #endregion

        #region [METODI PRIVATI]

        /// <summary>
        /// Maps the stored payment method codes "MP01" to "MP23" to the library enum. Matching is
        /// exact and case-sensitive; null or any other code returns null.
        /// </summary>
        private static ModalitaPagamenti? GetModalitaPagamenti(string theModalitaPagamento)
        {
            switch (theModalitaPagamento)
            {
                case "MP01":
                    return ModalitaPagamenti.Contanti;
                case "MP02":
                    return ModalitaPagamenti.Assegno;
                case "MP03":
                    return ModalitaPagamenti.AssegnoCircolare;
                case "MP04":
                    return ModalitaPagamenti.ContantiPressoTesoreria;
                case "MP05":
                    return ModalitaPagamenti.Bonifico;
                case "MP06":
                    return ModalitaPagamenti.VagliaCambiario;
                case "MP07":
                    return ModalitaPagamenti.BollettinoBancario;
                case "MP08":
                    return ModalitaPagamenti.CartaDiPagamento;
                case "MP09":
                    return ModalitaPagamenti.RID;
                case "MP10":
                    return ModalitaPagamenti.RIDutenze;
                case "MP11":
                    return ModalitaPagamenti.RIDveloce;
                case "MP12":
                    return ModalitaPagamenti.Riba;
                case "MP13":
                    return ModalitaPagamenti.MAV;
                case "MP14":
                    return ModalitaPagamenti.QuietanzaErarioStato;
                case "MP15":
                    return ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale;
                case "MP16":
                    return ModalitaPagamenti.DomiciliazioneBancaria;
                case "MP17":
                    return ModalitaPagamenti.DomiciliazionePostale;
                case "MP18":
                    return ModalitaPagamenti.BollettinoCCPostale;
                case "MP19":
                    return ModalitaPagamenti.SEPADirectDebit;
                case "MP20":
                    return ModalitaPagamenti.SEPADirectDebitCORE;
                case "MP21":
                    return ModalitaPagamenti.SEPADirectDebitB2B;
                case "MP22":
                    return ModalitaPagamenti.TrattenutaSuSommeGiaRiscosse;
                case "MP23":
                    return ModalitaPagamenti.PagpPA;
                // A null result leaves ModalitaPagamento unset for that instalment instead of
                // raising an error.
                default:
                    return null;
            }

        }

        /// <summary>
        /// Maps "I", "D" and "S" to immediate, deferred and split VAT payability; any other value,
        /// null included, returns null.
        /// </summary>
        private static DatiRiepilogo.EsigibilitaIVA? GetEsigibilitaIVA(string theEsigibilitaIVA)
        {
            switch (theEsigibilitaIVA)
            {
                case "I":
                    return DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaImmediata;
                case "D":
                    return DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaDifferita;
                case "S":
                    return DatiRiepilogo.EsigibilitaIVA.ScissionePagamenti;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps Natura codes to the enum. Only N1, N4, N5, N7 and the subdivided N2.x, N3.x and
        /// N6.x forms are known, so an undivided code such as "N2" or "N3" returns null like any
        /// unknown value.
        /// </summary>
        private static Nature? GetTipoNatura(string theNatura)
        {
            switch (theNatura)
            {
                case "N1":
                    return Nature.EscluseExArt15;
                case "N2.1":
                    return Nature.NonSoggetteAdIva;
                case "N2.2":
                    return Nature.NonSoggetteAltriCasi;
                case "N3.1":
                    return Nature.NonImponibiliEsportazioni;
                case "N3.2":
                    return Nature.NonImponibiliCessioniIntracomunitarie;
                case "N3.3":
                    return Nature.NonImponibiliCessioniSanMarino;
                case "N3.4":
                    return Nature.NonImponibiliAssimilateCessioniEsportazione;
                case "N3.5":
                    return Nature.NonImponibiliASeguitoDichiarazioniIntento;
                case "N3.6":
                    return Nature.NonImponibiliAltreOperazioniNoPlafond;
                case "N4":
                    return Nature.Esenti;
                case "N5":
                    return Nature.RegimeDelMargineIvaNonEsposta;
                case "N6.1":
                    return Nature.InversioneContabileCessioneRottami;
                case "N6.2":
                    return Nature.InversioneContabileCessioneOroArgento;
                case "N6.3":
                    return Nature.InversioneContabileSubappaltoEdile;
                case "N6.4":
                    return Nature.InversioneContabileCessioneFabbricati;
                case "N6.5":
                    return Nature.InversioneContabileCessioneTelefoniCellulari;
                case "N6.6":
                    return Nature.InversioneContabileCessioneProdottiElettronici;
                case "N6.7":
                    return Nature.InversioneContabilePrestazioniCompartoEdile;
                case "N6.8":
                    return Nature.InversioneContabileOperazioniSettoreEnergetico;
                case "N6.9":
                    return Nature.InversioneContabileAltriCasi;
                case "N7":
                    return Nature.IvaAssoltaAltroStatoUE;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sums line totals into two SortedLists in a single pass over the lines. Lines with no
        /// Natura add IMPONTOT_IMP under a rate and payability key; lines with a Natura add
        /// NONIMTOT_IMP under a Natura and reference key. Both lists hold boxed decimals and start
        /// empty, so a table with no lines gives two empty lists.
        /// </summary>
        private static void GetSortesListTipoImponibilita(DataTable myDataTableRigheFattura, out SortedList mySortedListImponibile, out SortedList mySortedListNonImponibile)
        {
            mySortedListImponibile = new SortedList();
            mySortedListNonImponibile = new SortedList();

            foreach (DataRow myRow in myDataTableRigheFattura.Select("", "NUMLINEA_ING"))
            {
                FARG myRigaFattura = new FARG();
                myRigaFattura.LoadFromDataRow(myRow);
                if (String.IsNullOrEmpty(myRigaFattura.NATURALN_TXC))
                {
                    decimal myTempValueAliquotaIva = myRigaFattura.RATEOIVA_ALI;
                    // The rate is zero-padded to five integer digits so that ordinal string order
                    // matches numeric order: "00004.00" sorts before "00022.00", while "4.00"
                    // would sort after "22.00".
                    string mySortedKey = myTempValueAliquotaIva.ToString("00000.00") + "|" + myRigaFattura.ESIGIVA_TXC;
                    if (!mySortedListImponibile.Contains(mySortedKey))
                    {
                        mySortedListImponibile.Add(mySortedKey, 0m);
                    }
                    // The first line seen for a key seeds it with 0m, so every total is a plain
                    // decimal sum; lines at 22% "I" with 100 and 50 give 150 under "00022.00|I".
                    mySortedListImponibile[mySortedKey] = (decimal)mySortedListImponibile[mySortedKey] + myRigaFattura.IMPONTOT_IMP;
                }
                else
                {
                    // A null legal reference joins as an empty string, so "N4" with no reference
                    // gives the key "N4|".
                    string mySortedKey = myRigaFattura.NATURALN_TXC + "|" + myRigaFattura.RIFNORMA_TXC;
                    if (!mySortedListNonImponibile.Contains(mySortedKey))
                    {
                        mySortedListNonImponibile.Add(mySortedKey, 0m);
                    }
                    mySortedListNonImponibile[mySortedKey] = (decimal)mySortedListNonImponibile[mySortedKey] + myRigaFattura.NONIMTOT_IMP;
                }
            }
        }

        /// <summary>
        /// Discounts are applied in cascade on the unit price: each one takes its percentage of the
        /// price left after the earlier discounts. Surcharges cascade the other way, on the price
        /// raised by the earlier surcharges. Amounts are not rounded. Entries are added with all
        /// discounts first, then all surcharges, each only when its percentage is above zero.
        /// </summary>
        private static void GetListScontiMaggiorazioni(decimal thePrezzoUnitario, decimal theSconto1, decimal theSconto2, decimal theSconto3, decimal theMaggiorazione1,
            decimal theMaggiorazione2, decimal theMaggiorazione3, out List<ScontoMaggiorazione> myListScontiMaggiorazioni)
        {
            myListScontiMaggiorazioni = new List<ScontoMaggiorazione>();

            // SCONTI
            decimal mySconto1;
            decimal mySconto2;
            decimal mySconto3;
            mySconto1 = mySconto2 = mySconto3 = 0;
            if (theSconto1 > 0)
            {
                // With price 100 and discounts 10, 5 and 2: the first is 10, the second is 5% of
                // 90 = 4.5, and the third is 2% of 85.5 = 1.71.
                mySconto1 = (thePrezzoUnitario / 100) * theSconto1;
            }

            if (theSconto2 > 0)
            {
                // If the first discount is zero, mySconto1 stays 0 and the second discount works
                // on the full price.
                mySconto2 = ((thePrezzoUnitario - mySconto1) / 100) * theSconto2;
            }

            if (theSconto3 > 0)
            {
                mySconto3 = ((thePrezzoUnitario - mySconto1 - mySconto2) / 100) * theSconto3;
            }

            // MAGGIORAZIONI
            decimal myMaggiorazione1;
            decimal myMaggiorazione2;
            decimal myMaggiorazione3;
            myMaggiorazione1 = myMaggiorazione2 = myMaggiorazione3 = 0;
            if (theMaggiorazione1 > 0)
            {
                // Surcharges start from the base price and do not take discounts into account:
                // price 100 with surcharge 10 gives 10.
                myMaggiorazione1 = (thePrezzoUnitario / 100) * theMaggiorazione1;
            }

            if (theMaggiorazione2 > 0)
            {
                // A second surcharge of 5 on price 100 after a first of 10 works on 110, giving
                // 5.5.
                myMaggiorazione2 = ((thePrezzoUnitario + myMaggiorazione1) / 100) * theMaggiorazione2;
            }

            if (theMaggiorazione3 > 0)
            {
                myMaggiorazione3 = ((thePrezzoUnitario + myMaggiorazione1 + myMaggiorazione2) / 100) * theMaggiorazione3;
            }

            // SCONTI
            if (theSconto1 > 0)
            {
                // Each entry stores the original percentage together with the computed amount, so
                // both travel to the line detail.
                ScontoMaggiorazione mySconto = new ScontoMaggiorazione();
                mySconto.Tipo = ScontoMaggiorazione.Tipi.Sconto;
                mySconto.Percentuale = theSconto1;
                mySconto.Importo = mySconto1;
                myListScontiMaggiorazioni.Add(mySconto);
            }

            if (theSconto2 > 0)
            {
                ScontoMaggiorazione mySconto = new ScontoMaggiorazione();
                mySconto.Tipo = ScontoMaggiorazione.Tipi.Sconto;
                mySconto.Percentuale = theSconto2;
                mySconto.Importo = mySconto2;
                myListScontiMaggiorazioni.Add(mySconto);
            }

            if (theSconto3 > 0)
            {
                ScontoMaggiorazione mySconto = new ScontoMaggiorazione();
                mySconto.Tipo = ScontoMaggiorazione.Tipi.Sconto;
                mySconto.Percentuale = theSconto3;
                mySconto.Importo = mySconto3;
                myListScontiMaggiorazioni.Add(mySconto);
            }

            // MAGGIORAZIONI
            if (theMaggiorazione1 > 0)
            {
                ScontoMaggiorazione myMaggiorazione = new ScontoMaggiorazione();
                myMaggiorazione.Tipo = ScontoMaggiorazione.Tipi.Maggiorazione;
                myMaggiorazione.Percentuale = theMaggiorazione1;
                myMaggiorazione.Importo = myMaggiorazione1;
                myListScontiMaggiorazioni.Add(myMaggiorazione);
            }

            if (theMaggiorazione2 > 0)
            {
                ScontoMaggiorazione myMaggiorazione = new ScontoMaggiorazione();
                myMaggiorazione.Tipo = ScontoMaggiorazione.Tipi.Maggiorazione;
                myMaggiorazione.Percentuale = theMaggiorazione2;
                myMaggiorazione.Importo = myMaggiorazione2;
                myListScontiMaggiorazioni.Add(myMaggiorazione);
            }

            if (theMaggiorazione3 > 0)
            {
                ScontoMaggiorazione myMaggiorazione = new ScontoMaggiorazione();
                myMaggiorazione.Tipo = ScontoMaggiorazione.Tipi.Maggiorazione;
                myMaggiorazione.Percentuale = theMaggiorazione3;
                myMaggiorazione.Importo = myMaggiorazione3;
                myListScontiMaggiorazioni.Add(myMaggiorazione);
            }
        }

        /// <summary>
        /// "SU" maps to single member and "SM" to several members; any other value, null included,
        /// returns null.
        /// </summary>
        private static IscrizioneREA.SociUnici? GetSocioUnico(string theSocioUnico)
        {
            switch (theSocioUnico)
            {
                case "SU":
                    return IscrizioneREA.SociUnici.SocioUnico;
                case "SM":
                    return IscrizioneREA.SociUnici.PiuSoci;
                default:
                    return null;
            }
        }

        /// <summary>
        /// "LS" maps to in liquidation and "LN" to not in liquidation; any other value returns
        /// null.
        /// </summary>
        private static IscrizioneREA.StatiLiquidazione? GetStatoLiquidazione(string theStatoLiquidazione)
        {
            switch (theStatoLiquidazione)
            {
                case "LS":
                    return IscrizioneREA.StatiLiquidazione.InLiquidazione;
                case "LN":
                    return IscrizioneREA.StatiLiquidazione.NonInLiquidazione;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps tax regime codes "RF01" to "RF19" to the enum with exact, case-sensitive matching;
        /// null or any other code returns null.
        /// </summary>
        private static RegimiFiscali? GetRegimeFiscale(string theRegimeFiscale)
        {
            switch (theRegimeFiscale)
            {
                case "RF01":
                    return RegimiFiscali.Ordinario;
                case "RF02":
                    return RegimiFiscali.ContribuentiMinimi;
                case "RF03":
                    return RegimiFiscali.NuoveIniziativeProduttive;
                case "RF04":
                    return RegimiFiscali.AgricolturaAttivitàConnessePesca;
                case "RF05":
                    return RegimiFiscali.VenditaSaliTabacchi;
                case "RF06":
                    return RegimiFiscali.CommercioFiammiferi;
                case "RF07":
                    return RegimiFiscali.Editoria;
                case "RF08":
                    return RegimiFiscali.GestioneServiziTelefoniaPubblica;
                case "RF09":
                    return RegimiFiscali.RivenditaDocumentiTrasportoPubblicoSosta;
                case "RF10":
                    return RegimiFiscali.IntrattenimentiGiochiAltreAttività;
                case "RF11":
                    return RegimiFiscali.AgenzieViaggiTurismo;
                case "RF12":
                    return RegimiFiscali.Agriturismo;
                case "RF13":
                    return RegimiFiscali.VenditeDomicilio;
                case "RF14":
                    return RegimiFiscali.RivenditaBeniUsatiOggettiArteAntiquariatoCollezione;
                case "RF15":
                    return RegimiFiscali.AgenzieVenditeAstaOggettiArteAntiquariatoCollezione;
                case "RF16":
                    return RegimiFiscali.IVAperCassaPA;
                case "RF17":
                    return RegimiFiscali.IVAperCassa;
                case "RF18":
                    return RegimiFiscali.Altro;
                case "RF19":
                    return RegimiFiscali.Forfettario;
                default:
                    return null;
            }
        }
        #endregion
    }
}
