/*
 * Converts an invoice model to and from a FatturaElettronica XML document and checks it in two
 * ways. GetXml walks the header and body model objects in schema order and builds an XmlDocument
 * node by node. It can also render HTML through GetHtmlStringFromXmlDocument and
 * TransformXMLToHTML, which pick an embedded XSLT stylesheet from the model's format and document
 * type. GetFatturaFromXml goes the other way: it queries the document with XPath, throws on
 * missing required nodes, and replaces the model's sections one by one as each section passes its
 * checks. ValidazioneLogica gathers business-rule messages about the model into one string, and
 * the static ValidazioneFormale checks an XmlDocument against embedded schemas. The public methods
 * report failure as false plus a message instead of letting exceptions reach the caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Xml.Xsl;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Globalization;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Holds one invoice as a tree of model objects. Every property starts null, so the tree must
    /// be filled by hand or by GetFatturaFromXml before GetXml or ValidazioneLogica is called. Both
    /// of those read many sub-objects without a null check and turn the resulting exception into a
    /// false return.
    /// </summary>
    public class Fattura
    {
        /// <summary>
        /// Transmission data. GetXml reads its FormatoTrasmissione before anything else, so a null
        /// here fails while the checkpoint is still 0. GetFatturaFromXml always assigns a fresh
        /// instance, with IdTrasmittente and ContattiTrasmittente already created.
        /// </summary>
        public DatiTrasmissione DatiTrasmissione { get; set; } = null;
        /// <summary>
        /// Seller. For GetXml it must be non-null together with DatiAnagraficiCedente, its
        /// IdFiscaleIVA and Anagrafica, and Sede, IscrizioneREA and ContattiCedente, because each
        /// of these is dereferenced at least once without a test.
        /// </summary>
        public CedentePrestatore CedentePrestatore { get; set; } = null;
        /// <summary>
        /// Buyer. GetXml also dereferences its DatiAnagrafici, DatiAnagrafici.IdFiscaleIVA,
        /// DatiAnagrafici.Anagrafica and Sede without checks, so all of them must be set, even when
        /// the buyer is identified only by CodiceFiscale.
        /// </summary>
        public CessionarioCommittente CessionarioCommittente { get; set; } = null;
        /// <summary>
        /// Optional third party. When it is null, GetXml writes no
        /// TerzoIntermediarioOSoggettoEmittente block and also skips SoggettoEmittente.
        /// GetFatturaFromXml resets it to null unless the XML contains its DatiAnagrafici.
        /// </summary>
        public TerzoIntermediarioOSoggettoEmittente TerzoIntermediarioOSoggettoEmittente { get; set; } = null;
        /// <summary>
        /// Plain text copied into the SoggettoEmittente element. Both when writing and when
        /// reading, it only counts when a third party is present.
        /// </summary>
        public string SoggettoEmittente { get; set; } = null;

        /// <summary>
        /// General document data. GetXml and ValidazioneLogica read
        /// DatiGenerali.DatiGeneraliDocumento directly, and the HTML stylesheet choice reads it for
        /// every format except PubblicaAmministrazione, so both levels are normally required.
        /// </summary>
        public DatiGenerali DatiGenerali { get; set; } = null;
        /// <summary>
        /// Goods and services. Its ListaDettaglioLinee and ListaDatiRiepilogo lists are iterated
        /// without null tests by GetXml, and ValidazioneLogica iterates ListaDatiRiepilogo, so each
        /// list must exist, even if empty.
        /// </summary>
        public DatiBeniServizi DatiBeniServizi { get; set; } = null;

        /// <summary>
        /// Optional payment data. Null means no DatiPagamento elements are written. Otherwise each
        /// entry becomes one DatiPagamento element, in list order, after DatiBeniServizi. After a
        /// successful GetFatturaFromXml this is a list, empty when the XML has no DatiPagamento.
        /// </summary>
        public List<DatiPagamento> ListaDatiPagamento { get; set; } = null;

        /// <summary>
        /// Optional attachments, written as the last children of the body. GetFatturaFromXml always
        /// leaves a list here after success, empty when the XML has none, and null if it fails
        /// before that point after resetting it.
        /// </summary>
        public List<Allegati> ListaAllegati { get; set; } = null;

        /// <summary>
        /// Shared emptiness test for the writer. Null and "" count as not filled and every other
        /// string counts as filled, so a value made only of spaces is still written. Example: " "
        /// returns true, "" returns false.
        /// </summary>
        private bool StringaCompilata(string theStringa)
        {
            if (theStringa == null || theStringa == "")
                return false;
            return true;
        }

        /// <summary>
        /// Builds the XML only, without HTML. Returns false with a message on any failure;
        /// `theXmlDocument` is null in that case.
        /// </summary>
        public bool GetXml(out XmlDocument theXmlDocument, out string theErrorMessage)
        {
            // Exists only to satisfy the out parameter of the full overload. With theGenerateHtml
            // false it stays null and is discarded.
            string theHtmlString = null;
            // Delegates to the full overload, so the same checkpoints, the same "(Dopo checkpoint
            // N)" suffix and the same null document on failure apply here.
            return GetXml(false, out theHtmlString, out theXmlDocument, out theErrorMessage);
        }
        /// <summary>
        /// Serialises this model into a FatturaElettronica document in schema element order. Every
        /// required sub-object (DatiTrasmissione, ContattiTrasmittente, CedentePrestatore with its
        /// DatiAnagraficiCedente, Anagrafica, Sede, IscrizioneREA, ContattiCedente,
        /// CessionarioCommittente, DatiGenerali, DatiBeniServizi) must be non-null. A null one
        /// throws and comes back as false with a checkpoint. Optional elements are written only
        /// when filled, so empty elements are never emitted for them.
        /// </summary>
        public bool GetXml(bool theGenerateHtml, out string theHtmlString, out XmlDocument theXmlDocument, out string theErrorMessage)
        {
            // The catch block reports the value of `checkpoint` at the moment of failure. Set it
            // before each risky step so the reported number points to the block that threw.
            int checkpoint = 0;
            // Everything below runs inside a single try. Any exception, including a
            // NullReferenceException from a missing model object, becomes a false return with the
            // last checkpoint in the message, and is never passed to the caller.
            try
            {
                // The document is created before the first model access, so it is the instance
                // later filled by LoadXml and the appends. On failure the catch replaces it with
                // null anyway.
                theXmlDocument = new XmlDocument();

                // Set early so the out parameter has a defined value on the success path when no
                // HTML is requested.
                theHtmlString = null;

                //1:Inizializzazione Xml
                string theVersioneFattura = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiTrasmissione.ConvertiFormatoTrasmissione(this.DatiTrasmissione.FormatoTrasmissione.Value);
                // A failure in the format conversion just above still reports checkpoint 0, for
                // example when DatiTrasmissione is null or FormatoTrasmissione has no value.
                checkpoint = 10;
                // The root is built as text so that the `p:` prefix, the namespace declarations
                // and `xsi:schemaLocation` are fixed in one place. Children added later with
                // `CreateElement(name)` have no namespace. That keeps them unqualified under the
                // prefixed root.
                string theXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                // The converted version text goes straight into the versione attribute. The same
                // string is written again as FormatoTrasmissione further down, so the attribute
                // and that element always carry identical text.
                theXmlString = theXmlString + "<p:FatturaElettronica" +
                                             " xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"" +
                                             " xmlns:p=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2\"" +
                                             " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" +
                                             " versione=\"" + theVersioneFattura + "\"" +
                                             " xsi:schemaLocation=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2 http://www.fatturapa.gov.it/export/fatturazione/sdi/fatturapa/v1.2/Schema_del_file_xml_FatturaPA_versione_1.2.xsd\"" +
                                             ">" + "</p:FatturaElettronica>";
                // LoadXml gives the new document this single empty root. DocumentElement then
                // points at it, and the header and body are appended to it later.
                theXmlDocument.LoadXml(theXmlString);

                checkpoint = 20;
                // Element order inside each parent follows the schema sequence, and the schema
                // validation rejects a different order. So each `AppendChild` must stay in the
                // position it has now.
                XmlNode theFatturaHeader = theXmlDocument.CreateElement("FatturaElettronicaHeader");
                // The header is appended before the body, which is only created once the whole
                // header is complete. Both are direct children of the prefixed root.
                theXmlDocument.DocumentElement.AppendChild(theFatturaHeader);

                //2:DatiTrasmissione
                checkpoint = 21;
                // DatiTrasmissione is the first header child. Its children follow in this order:
                // IdTrasmittente, ProgressivoInvio, FormatoTrasmissione, CodiceDestinatario, then
                // optional ContattiTrasmittente and PECDestinatario.
                XmlNode theDatiTrasmissione = theXmlDocument.CreateElement("DatiTrasmissione");
                theFatturaHeader.AppendChild(theDatiTrasmissione);
                checkpoint = 22;
                // IdTrasmittente and both of its children are always written. A null
                // IdTrasmittente object throws while reading IdPaese, and the message then reports
                // checkpoint 23.
                XmlNode theIdTrasmittente = theXmlDocument.CreateElement("IdTrasmittente");
                theDatiTrasmissione.AppendChild(theIdTrasmittente);
                checkpoint = 23;
                XmlNode theIdPaese = theXmlDocument.CreateElement("IdPaese");
                // IdPaese is copied as given. A null or empty value is not rejected here and
                // simply produces an empty IdPaese element.
                theIdPaese.InnerText = this.DatiTrasmissione.IdTrasmittente.IdPaese;
                theIdTrasmittente.AppendChild(theIdPaese);
                checkpoint = 24;
                XmlNode theIdCodice = theXmlDocument.CreateElement("IdCodice");
                theIdCodice.InnerText = this.DatiTrasmissione.IdTrasmittente.IdCodice;
                theIdTrasmittente.AppendChild(theIdCodice);

                checkpoint = 30;
                XmlNode theProgressivoInvio = theXmlDocument.CreateElement("ProgressivoInvio");
                // ProgressivoInvio is copied as given, with no padding, trimming or length check.
                theProgressivoInvio.InnerText = this.DatiTrasmissione.ProgressivoInvio;
                theDatiTrasmissione.AppendChild(theProgressivoInvio);

                checkpoint = 31;
                XmlNode theFormatoTrasmissione = theXmlDocument.CreateElement("FormatoTrasmissione");
                // Reuses the version string computed at the start rather than converting
                // FormatoTrasmissione a second time.
                theFormatoTrasmissione.InnerText = theVersioneFattura;
                theDatiTrasmissione.AppendChild(theFormatoTrasmissione);

                checkpoint = 32;
                XmlNode theCodiceDestinatario = theXmlDocument.CreateElement("CodiceDestinatario");
                // CodiceDestinatario is always written, even when null. Its exact text also
                // decides a few steps below whether PECDestinatario appears at all.
                theCodiceDestinatario.InnerText = this.DatiTrasmissione.CodiceDestinatario;
                theDatiTrasmissione.AppendChild(theCodiceDestinatario);

                checkpoint = 40;
                // ContattiTrasmittente is written only when at least one of Telefono or Email is
                // filled. This avoids an empty container. The check reads ContattiTrasmittente, so
                // that object must exist even when both are empty.
                if (this.StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Telefono) || this.StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Email))
                {
                    // The container is appended first and its children afterwards, so Telefono
                    // always comes before Email inside it.
                    XmlNode theContattiTrasmittente = theXmlDocument.CreateElement("ContattiTrasmittente");
                    theDatiTrasmissione.AppendChild(theContattiTrasmittente);

                    // The node is created even when it stays unused. Only the filled fields are
                    // appended, so the output never holds an empty Telefono.
                    XmlNode theTelefono = theXmlDocument.CreateElement("Telefono");
                    if (this.StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Telefono))
                    {
                        theTelefono.InnerText = this.DatiTrasmissione.ContattiTrasmittente.Telefono;
                        theContattiTrasmittente.AppendChild(theTelefono);
                    }

                    // Email is tested on its own. A container with only Email, only Telefono, or
                    // both is possible, but never one with neither, because of the outer test.
                    checkpoint = 41;
                    XmlNode theEmail = theXmlDocument.CreateElement("Email");
                    if (this.StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Email))
                    {
                        theEmail.InnerText = this.DatiTrasmissione.ContattiTrasmittente.Email;
                        theContattiTrasmittente.AppendChild(theEmail);
                    }

                    checkpoint = 42;
                }

                checkpoint = 50;
                // PECDestinatario is written only with the code "0000000" and a filled PEC. With
                // any other CodiceDestinatario a PEC in the model is silently dropped.
                if (this.DatiTrasmissione.CodiceDestinatario == "0000000" && this.StringaCompilata(this.DatiTrasmissione.PECDestinatario))
                {
                    // PECDestinatario is the last child of DatiTrasmissione, after any
                    // ContattiTrasmittente.
                    XmlNode thePECDestinatario = theXmlDocument.CreateElement("PECDestinatario");
                    thePECDestinatario.InnerText = this.DatiTrasmissione.PECDestinatario;
                    theDatiTrasmissione.AppendChild(thePECDestinatario);
                }

                //2:CedentePrestatore
                checkpoint = 60;
                // The seller block follows DatiTrasmissione. Its children are DatiAnagrafici,
                // Sede, optional StabileOrganizzazione, optional IscrizioneREA, optional Contatti
                // and optional RiferimentoAmministrazione, in that order.
                XmlNode theCedentePrestatore = theXmlDocument.CreateElement("CedentePrestatore");
                theFatturaHeader.AppendChild(theCedentePrestatore);

                checkpoint = 61;
                // DatiAnagrafici of the seller holds IdFiscaleIVA, optional CodiceFiscale,
                // Anagrafica, optional Albo fields and RegimeFiscale, in that order.
                XmlNode theDatiAnagrafici = theXmlDocument.CreateElement("DatiAnagrafici");
                theCedentePrestatore.AppendChild(theDatiAnagrafici);

                checkpoint = 62;
                // For the seller IdFiscaleIVA is always written. For the buyer and the third party
                // it is an alternative to CodiceFiscale. A null IdFiscaleIVA object throws here
                // and reports checkpoint 63.
                XmlNode theIdFiscaleIVA = theXmlDocument.CreateElement("IdFiscaleIVA");
                theDatiAnagrafici.AppendChild(theIdFiscaleIVA);

                checkpoint = 63;
                // The seller's IdPaese is written as given, with no length or case check.
                // ValidazioneLogica only tests that it is not null.
                XmlNode theIdPaeseCedente = theXmlDocument.CreateElement("IdPaese");
                theIdPaeseCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese;
                theIdFiscaleIVA.AppendChild(theIdPaeseCedente);

                checkpoint = 64;
                XmlNode theIdCodiceCedente = theXmlDocument.CreateElement("IdCodice");
                theIdCodiceCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice;
                theIdFiscaleIVA.AppendChild(theIdCodiceCedente);

                checkpoint = 70;
                // CodiceFiscale of the seller is optional here. It is written only when it is a
                // non-empty string, and it sits after IdFiscaleIVA.
                if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale))
                {
                    // When present, CodiceFiscale sits between IdFiscaleIVA and Anagrafica, so it
                    // must be appended after the IdFiscaleIVA block and before Anagrafica.
                    XmlNode theCodiceFiscaleCedente = theXmlDocument.CreateElement("CodiceFiscale");
                    theCodiceFiscaleCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale;
                    theDatiAnagrafici.AppendChild(theCodiceFiscaleCedente);
                    checkpoint = 71;
                }

                // Anagrafica is always created for the seller. DatiAnagraficiCedente.Anagrafica
                // must be non-null; otherwise the Denominazione test just below throws and reports
                // checkpoint 70 or 71.
                XmlNode theAnagraficaCedente = theXmlDocument.CreateElement("Anagrafica");
                theDatiAnagrafici.AppendChild(theAnagraficaCedente);

                // Denominazione and Nome/Cognome are alternatives. When Denominazione is filled,
                // Nome, Cognome and Titolo are ignored even if set. Otherwise Nome and Cognome are
                // written as they are, null included, which gives empty elements.
                if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione))
                {
                    // The name text is copied unchanged. No length limit is enforced while
                    // writing.
                    XmlNode theDenominazioneCedente = theXmlDocument.CreateElement("Denominazione");
                    theDenominazioneCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione;
                    theAnagraficaCedente.AppendChild(theDenominazioneCedente);

                    checkpoint = 72;
                }
                else
                {
                    XmlNode theNomeCedente = theXmlDocument.CreateElement("Nome");
                    theNomeCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome;
                    theAnagraficaCedente.AppendChild(theNomeCedente);

                    checkpoint = 73;

                    XmlNode theCognomeCedente = theXmlDocument.CreateElement("Cognome");
                    theCognomeCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome;
                    theAnagraficaCedente.AppendChild(theCognomeCedente);

                    checkpoint = 74;
                    // Titolo exists only in the Nome/Cognome branch and only when filled, so it
                    // follows Cognome.
                    if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo))
                    {
                        XmlNode theTitoloCedente = theXmlDocument.CreateElement("Titolo");
                        theTitoloCedente.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo;
                        theAnagraficaCedente.AppendChild(theTitoloCedente);

                        checkpoint = 75;
                    }
                }

                checkpoint = 80;
                // CodEORI goes inside Anagrafica after either the Denominazione or the
                // Nome/Cognome/Titolo branch. Both branches share this step.
                if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI))
                {
                    XmlNode theCodEORI = theXmlDocument.CreateElement("CodEORI");
                    theCodEORI.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI;
                    theAnagraficaCedente.AppendChild(theCodEORI);

                    checkpoint = 81;
                }

                // ProvinciaAlbo, NumeroIscrizioneAlbo and DataIscrizioneAlbo are written only when
                // AlboProfessionale is filled. Without it they are dropped even if set.
                if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale))
                {
                    // AlboProfessionale follows Anagrafica inside DatiAnagrafici and comes before
                    // RegimeFiscale.
                    XmlNode theAlboProfessionale = theXmlDocument.CreateElement("AlboProfessionale");
                    theAlboProfessionale.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale;
                    theDatiAnagrafici.AppendChild(theAlboProfessionale);

                    checkpoint = 82;

                    // The three Albo details are tested one by one, so any subset of them can be
                    // written after AlboProfessionale.
                    if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo))
                    {
                        XmlNode theProvinciaAlbo = theXmlDocument.CreateElement("ProvinciaAlbo");
                        theProvinciaAlbo.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo;
                        theDatiAnagrafici.AppendChild(theProvinciaAlbo);

                        checkpoint = 83;
                    }

                    if (this.StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo))
                    {
                        XmlNode theNumeroIscrizioneAlbo = theXmlDocument.CreateElement("NumeroIscrizioneAlbo");
                        theNumeroIscrizioneAlbo.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo;
                        theDatiAnagrafici.AppendChild(theNumeroIscrizioneAlbo);

                        checkpoint = 84;
                    }

                    // DataIscrizioneAlbo is a nullable date. Only a present value is formatted.
                    if (this.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo != null)
                    {
                        XmlNode theDataIscrizioneAlbo = theXmlDocument.CreateElement("DataIscrizioneAlbo");
                        // Dates use the fixed "yyyy-MM-dd" pattern, as the schema requires.
                        // Example: 5 March 2019 becomes "2019-03-05".
                        theDataIscrizioneAlbo.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo.Value.ToString("yyyy-MM-dd");
                        theDatiAnagrafici.AppendChild(theDataIscrizioneAlbo);

                        checkpoint = 85;
                    }
                }

                // RegimeFiscale is the last child of DatiAnagrafici and is always written, after
                // any Albo fields.
                XmlNode theRegimeFiscale = theXmlDocument.CreateElement("RegimeFiscale");
                // `RegimeFiscale.Value` throws when RegimeFiscale is null. The method then returns
                // false after checkpoint 85 or an earlier one.
                theRegimeFiscale.InnerText = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiRegimeFiscale(this.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale.Value);
                theDatiAnagrafici.AppendChild(theRegimeFiscale);

                checkpoint = 90;
                // The seller's Sede is required. Its properties are read without a null test on
                // Sede, so a null Sede throws while reading Indirizzo and reports checkpoint 91.
                XmlNode theSedeCedente = theXmlDocument.CreateElement("Sede");
                theCedentePrestatore.AppendChild(theSedeCedente);

                checkpoint = 91;
                XmlNode theIndirizzoCedente = theXmlDocument.CreateElement("Indirizzo");
                // Indirizzo, CAP and Comune are written as given, even when null or empty. Only
                // NumeroCivico and Provincia are optional in the seller's Sede.
                theIndirizzoCedente.InnerText = this.CedentePrestatore.Sede.Indirizzo;
                theSedeCedente.AppendChild(theIndirizzoCedente);

                checkpoint = 92;
                // A NumeroCivico of "" is left out, while a value such as "12" is written between
                // Indirizzo and CAP.
                if (this.StringaCompilata(this.CedentePrestatore.Sede.NumeroCivico))
                {
                    XmlNode theNumeroCivicoCedente = theXmlDocument.CreateElement("NumeroCivico");
                    theNumeroCivicoCedente.InnerText = this.CedentePrestatore.Sede.NumeroCivico;
                    theSedeCedente.AppendChild(theNumeroCivicoCedente);

                    checkpoint = 93;
                }

                checkpoint = 100;
                XmlNode theCAPCedente = theXmlDocument.CreateElement("CAP");
                theCAPCedente.InnerText = this.CedentePrestatore.Sede.CAP;
                theSedeCedente.AppendChild(theCAPCedente);

                checkpoint = 101;
                XmlNode theComuneCedente = theXmlDocument.CreateElement("Comune");
                theComuneCedente.InnerText = this.CedentePrestatore.Sede.Comune;
                theSedeCedente.AppendChild(theComuneCedente);

                checkpoint = 102;
                // Provincia is written only for an Italian seat, that is Nazione exactly "IT"
                // (case-sensitive). For any other country it is left out even if set.
                if (this.CedentePrestatore.Sede.Nazione == "IT")
                {
                    // Inside this branch Provincia is written as given, so an Italian seat without
                    // a Provincia gets an empty Provincia element.
                    XmlNode theProvinciaCedente = theXmlDocument.CreateElement("Provincia");
                    theProvinciaCedente.InnerText = this.CedentePrestatore.Sede.Provincia;
                    theSedeCedente.AppendChild(theProvinciaCedente);

                    checkpoint = 103;
                }

                // Nazione is always written. A null Nazione is not equal to "IT", so it also omits
                // Provincia above and lets StabileOrganizzazione through below.
                XmlNode theNazioneCedente = theXmlDocument.CreateElement("Nazione");
                theNazioneCedente.InnerText = this.CedentePrestatore.Sede.Nazione;
                theSedeCedente.AppendChild(theNazioneCedente);

                checkpoint = 110;
                // StabileOrganizzazione is written only for a non-Italian seller that has one. An
                // Italian seller's StabileOrganizzazione is ignored.
                if (this.CedentePrestatore.Sede.Nazione != "IT" && this.CedentePrestatore.StabileOrganizzazione != null)
                {
                    // The permanent establishment mirrors Sede: Indirizzo, optional NumeroCivico,
                    // CAP, Comune, optional Provincia, then Nazione.
                    XmlNode theStabileOrganizzazione = theXmlDocument.CreateElement("StabileOrganizzazione");
                    theCedentePrestatore.AppendChild(theStabileOrganizzazione);

                    checkpoint = 111;
                    // Indirizzo of the establishment is written as given, even when null.
                    XmlNode theIndirizzoStabileOrganizzazione = theXmlDocument.CreateElement("Indirizzo");
                    theIndirizzoStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Indirizzo;
                    theStabileOrganizzazione.AppendChild(theIndirizzoStabileOrganizzazione);

                    checkpoint = 112;
                    if (this.StringaCompilata(this.CedentePrestatore.StabileOrganizzazione.NumeroCivico))
                    {
                        XmlNode theNumeroCivicoStabileOrganizazione = theXmlDocument.CreateElement("NumeroCivico");
                        theNumeroCivicoStabileOrganizazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.NumeroCivico;
                        theStabileOrganizzazione.AppendChild(theNumeroCivicoStabileOrganizazione);
                    }

                    checkpoint = 120;
                    XmlNode theCAPStabileOrganizzazione = theXmlDocument.CreateElement("CAP");
                    theCAPStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.CAP;
                    theStabileOrganizzazione.AppendChild(theCAPStabileOrganizzazione);

                    checkpoint = 121;
                    XmlNode theComuneStabileOrganizazione = theXmlDocument.CreateElement("Comune");
                    theComuneStabileOrganizazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Comune;
                    theStabileOrganizzazione.AppendChild(theComuneStabileOrganizazione);

                    checkpoint = 122;
                    // Here, unlike the seller's Sede, Provincia depends only on being filled and
                    // not on the country.
                    if (this.StringaCompilata(this.CedentePrestatore.StabileOrganizzazione.Provincia))
                    {
                        XmlNode theProvinciaStabileOrganizzazione = theXmlDocument.CreateElement("Provincia");
                        theProvinciaStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Provincia;
                        theStabileOrganizzazione.AppendChild(theProvinciaStabileOrganizzazione);

                        checkpoint = 123;
                    }

                    XmlNode theNazioneStabileOrganizazioneCedente = theXmlDocument.CreateElement("Nazione");
                    theNazioneStabileOrganizazioneCedente.InnerText = this.CedentePrestatore.StabileOrganizzazione.Nazione;
                    theStabileOrganizzazione.AppendChild(theNazioneStabileOrganizazioneCedente);

                    checkpoint = 130;
                }

                checkpoint = 140;
                // The whole IscrizioneREA block depends on NumeroREA alone. Ufficio is written as
                // it is, even when empty. `StatoLiquidazione.Value` is required here and throws if
                // null.
                if (this.StringaCompilata(this.CedentePrestatore.IscrizioneREA.NumeroREA))
                {
                    // Reaching this block required a non-null IscrizioneREA object. An absent
                    // object throws in the NumeroREA test and reports checkpoint 140, so it must
                    // exist even for a seller without REA data.
                    XmlNode theIscrizioneREA = theXmlDocument.CreateElement("IscrizioneREA");
                    theCedentePrestatore.AppendChild(theIscrizioneREA);

                    checkpoint = 150;
                    XmlNode theUfficio = theXmlDocument.CreateElement("Ufficio");
                    theUfficio.InnerText = this.CedentePrestatore.IscrizioneREA.Ufficio;
                    theIscrizioneREA.AppendChild(theUfficio);

                    checkpoint = 151;
                    // NumeroREA already passed StringaCompilata in the enclosing test, so it is
                    // never empty here.
                    XmlNode theNumeroREA = theXmlDocument.CreateElement("NumeroREA");
                    theNumeroREA.InnerText = this.CedentePrestatore.IscrizioneREA.NumeroREA;
                    theIscrizioneREA.AppendChild(theNumeroREA);

                    // A CapitaleSociale of zero is treated as absent and not written.
                    if (this.CedentePrestatore.IscrizioneREA.CapitaleSociale != null && this.CedentePrestatore.IscrizioneREA.CapitaleSociale != 0)
                    {
                        XmlNode theCapitaleSociale = theXmlDocument.CreateElement("CapitaleSociale");
                        // "0.00" always gives two decimals. The decimal separator follows the
                        // current culture, so a comma is turned into the dot the XML expects.
                        // Example: 10000 becomes "10000.00", not "10000,00", on an Italian
                        // culture.
                        theCapitaleSociale.InnerText = (this.CedentePrestatore.IscrizioneREA.CapitaleSociale.Value).ToString("0.00").Replace(",", ".");
                        theIscrizioneREA.AppendChild(theCapitaleSociale);

                        checkpoint = 152;
                    }

                    // SocioUnico is nullable. ConvertiSocioUnico turns the model value into its
                    // XML text only when a value is set.
                    if (this.CedentePrestatore.IscrizioneREA.SocioUnico != null)
                    {
                        XmlNode theSocioUnico = theXmlDocument.CreateElement("SocioUnico");
                        theSocioUnico.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.IscrizioneREA.ConvertiSocioUnico(this.CedentePrestatore.IscrizioneREA.SocioUnico.Value);
                        theIscrizioneREA.AppendChild(theSocioUnico);

                        checkpoint = 153;
                    }

                    // StatoLiquidazione is always the last child of IscrizioneREA, after any
                    // CapitaleSociale and SocioUnico.
                    XmlNode theStatoLiquidazione = theXmlDocument.CreateElement("StatoLiquidazione");
                    theStatoLiquidazione.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.IscrizioneREA.ConvertiStatoLiquidazione(this.CedentePrestatore.IscrizioneREA.StatoLiquidazione.Value);
                    theIscrizioneREA.AppendChild(theStatoLiquidazione);

                    checkpoint = 154;
                }

                checkpoint = 160;
                // Contatti is written only when at least one of Telefono, Fax or Email is filled,
                // and then only the filled children.
                if (this.StringaCompilata(this.CedentePrestatore.ContattiCedente.Telefono)
                       || this.StringaCompilata(this.CedentePrestatore.ContattiCedente.Fax)
                           || this.StringaCompilata(this.CedentePrestatore.ContattiCedente.Email))
                {
                    // ContattiCedente must be non-null even when all three fields are empty,
                    // because the test above reads it. A null object throws there and reports
                    // checkpoint 160.
                    XmlNode theContatti = theXmlDocument.CreateElement("Contatti");
                    theCedentePrestatore.AppendChild(theContatti);

                    if (this.StringaCompilata(this.CedentePrestatore.ContattiCedente.Telefono))
                    {
                        XmlNode theTelefono = theXmlDocument.CreateElement("Telefono");
                        // Telefono, Fax and Email are appended in that fixed order, each only when
                        // filled.
                        theTelefono.InnerText = this.CedentePrestatore.ContattiCedente.Telefono;
                        theContatti.AppendChild(theTelefono);
                    }
                    checkpoint = 161;

                    if (this.StringaCompilata(this.CedentePrestatore.ContattiCedente.Fax))
                    {
                        XmlNode theFax = theXmlDocument.CreateElement("Fax");
                        theFax.InnerText = this.CedentePrestatore.ContattiCedente.Fax;
                        theContatti.AppendChild(theFax);
                    }
                    checkpoint = 162;

                    if (this.StringaCompilata(this.CedentePrestatore.ContattiCedente.Email))
                    {
                        XmlNode theEmail = theXmlDocument.CreateElement("Email");
                        theEmail.InnerText = this.CedentePrestatore.ContattiCedente.Email;
                        theContatti.AppendChild(theEmail);
                    }
                    checkpoint = 163;
                }

                checkpoint = 170;
                // RiferimentoAmministrazione is the last child of the seller, after Contatti.
                if (this.StringaCompilata(this.CedentePrestatore.RiferimentoAmministrazione))
                {
                    XmlNode theRiferimentoAmministrazione = theXmlDocument.CreateElement("RiferimentoAmministrazione");
                    theRiferimentoAmministrazione.InnerText = this.CedentePrestatore.RiferimentoAmministrazione;
                    theCedentePrestatore.AppendChild(theRiferimentoAmministrazione);
                }

                //4:CessionarioCommittente
                checkpoint = 180;
                // The buyer block follows the seller. It holds DatiAnagrafici and then Sede; no
                // contacts or establishment are written for the buyer.
                XmlNode theCessionarioCommittente = theXmlDocument.CreateElement("CessionarioCommittente");
                theFatturaHeader.AppendChild(theCessionarioCommittente);

                checkpoint = 181;
                XmlNode theDatiAnagraficiCess = theXmlDocument.CreateElement("DatiAnagrafici");
                theCessionarioCommittente.AppendChild(theDatiAnagraficiCess);

                // The test that follows reads DatiAnagrafici.IdFiscaleIVA.IdCodice, so the
                // IdFiscaleIVA object must exist even for a buyer known only by CodiceFiscale. A
                // null one throws and reports checkpoint 182.
                checkpoint = 182;
                // IdFiscaleIVA and CodiceFiscale are written as alternatives, never both. A filled
                // IdCodice wins, and then CodiceFiscale is dropped even if set. With no IdCodice,
                // CodiceFiscale is written even when null.
                if (this.StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice))
                {
                    XmlNode theIdFiscaleIVACess = theXmlDocument.CreateElement("IdFiscaleIVA");
                    theDatiAnagraficiCess.AppendChild(theIdFiscaleIVACess);

                    checkpoint = 183;
                    XmlNode theIdPaeseCess = theXmlDocument.CreateElement("IdPaese");
                    // Only IdCodice decides the branch. IdPaese is written as given, so a filled
                    // IdCodice with an empty IdPaese still gives an empty IdPaese element.
                    theIdPaeseCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                    theIdFiscaleIVACess.AppendChild(theIdPaeseCess);

                    checkpoint = 184;
                    XmlNode theIdCodiceCess = theXmlDocument.CreateElement("IdCodice");
                    theIdCodiceCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                    theIdFiscaleIVACess.AppendChild(theIdCodiceCess);

                    checkpoint = 185;
                }
                else
                {
                    XmlNode theCodiceFiscaleCess = theXmlDocument.CreateElement("CodiceFiscale");
                    theCodiceFiscaleCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
                    theDatiAnagraficiCess.AppendChild(theCodiceFiscaleCess);

                    checkpoint = 186;
                }

                checkpoint = 190;
                // The buyer's Anagrafica follows the same rule as the seller's: Denominazione
                // alone, or Nome and Cognome with an optional Titolo.
                XmlNode theAnagraficaCess = theXmlDocument.CreateElement("Anagrafica");
                theDatiAnagraficiCess.AppendChild(theAnagraficaCess);

                checkpoint = 191;
                if (this.StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione))
                {
                    // The buyer's Denominazione is copied unchanged, with no length check.
                    XmlNode theDenominazioneCess = theXmlDocument.CreateElement("Denominazione");
                    theDenominazioneCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione;
                    theAnagraficaCess.AppendChild(theDenominazioneCess);

                    checkpoint = 192;
                }
                else
                {
                    // In this branch Nome and Cognome are written without a StringaCompilata test,
                    // so null values give empty elements.
                    XmlNode theNomeCess = theXmlDocument.CreateElement("Nome");
                    theNomeCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome;
                    theAnagraficaCess.AppendChild(theNomeCess);

                    XmlNode theCognomeCess = theXmlDocument.CreateElement("Cognome");
                    theCognomeCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome;
                    theAnagraficaCess.AppendChild(theCognomeCess);

                    checkpoint = 193;
                    if (this.StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo))
                    {
                        XmlNode theTitoloCess = theXmlDocument.CreateElement("Titolo");
                        theTitoloCess.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo;
                        theAnagraficaCess.AppendChild(theTitoloCess);

                        checkpoint = 194;
                    }
                }

                // CodEORI is appended after either branch, as for the seller, and stays the last
                // child of Anagrafica.
                if (this.StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI))
                {
                    XmlNode theCodEORI = theXmlDocument.CreateElement("CodEORI");
                    theCodEORI.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI;
                    theAnagraficaCess.AppendChild(theCodEORI);

                    checkpoint = 195;
                }

                checkpoint = 200;
                // The buyer's Sede has the same children as the seller's. Here Provincia is
                // written whenever filled, whatever the country.
                XmlNode theSedeCess = theXmlDocument.CreateElement("Sede");
                theCessionarioCommittente.AppendChild(theSedeCess);

                checkpoint = 201;
                XmlNode theIndirizzoCess = theXmlDocument.CreateElement("Indirizzo");
                // Indirizzo, CAP, Comune and Nazione of the buyer are written as given, null
                // included.
                theIndirizzoCess.InnerText = this.CessionarioCommittente.Sede.Indirizzo;
                theSedeCess.AppendChild(theIndirizzoCess);

                checkpoint = 210;
                // This is the same test as StringaCompilata: only a non-empty NumeroCivico is
                // written.
                if (this.CessionarioCommittente.Sede.NumeroCivico != null && this.CessionarioCommittente.Sede.NumeroCivico != "")
                {
                    // A NumeroCivico of "" is left out, while "5" is written between Indirizzo and
                    // CAP.
                    XmlNode theNumeroCivicoCess = theXmlDocument.CreateElement("NumeroCivico");
                    theNumeroCivicoCess.InnerText = this.CessionarioCommittente.Sede.NumeroCivico;
                    theSedeCess.AppendChild(theNumeroCivicoCess);
                }

                checkpoint = 211;
                XmlNode theCAPCess = theXmlDocument.CreateElement("CAP");
                theCAPCess.InnerText = this.CessionarioCommittente.Sede.CAP;
                theSedeCess.AppendChild(theCAPCess);

                checkpoint = 212;
                XmlNode theComuneCess = theXmlDocument.CreateElement("Comune");
                theComuneCess.InnerText = this.CessionarioCommittente.Sede.Comune;
                theSedeCess.AppendChild(theComuneCess);

                checkpoint = 213;
                // Provincia of the buyer is written only when filled.
                if (this.StringaCompilata(this.CessionarioCommittente.Sede.Provincia))
                {
                    XmlNode theProvinciaCess = theXmlDocument.CreateElement("Provincia");
                    theProvinciaCess.InnerText = this.CessionarioCommittente.Sede.Provincia;
                    theSedeCess.AppendChild(theProvinciaCess);
                }

                checkpoint = 214;
                XmlNode theNazioneCess = theXmlDocument.CreateElement("Nazione");
                // Nazione of the buyer is always written. GetFatturaFromXml fills it from IdPaese
                // or "IT" when the XML lacks it, so a model read back from XML has a value here.
                theNazioneCess.InnerText = this.CessionarioCommittente.Sede.Nazione;
                theSedeCess.AppendChild(theNazioneCess);

                checkpoint = 220;

                //5:TerzoIntermediarioOSoggettoEmittente
                checkpoint = 222;
                // SoggettoEmittente is written only together with
                // TerzoIntermediarioOSoggettoEmittente. Setting only SoggettoEmittente produces
                // nothing.
                bool ciSaranoTerzi = false;
                // Only the object reference decides. Its DatiAnagrafici, IdFiscaleIVA and
                // Anagrafica are then read without checks and must be non-null; a missing one
                // throws and reports checkpoint 222.
                if (this.TerzoIntermediarioOSoggettoEmittente != null)
                {
                    ciSaranoTerzi = true;
                    // Appended after CessionarioCommittente and before SoggettoEmittente,
                    // following the header order.
                    XmlNode theTerzoIntermediarioOSoggettoEmittente = theXmlDocument.CreateElement("TerzoIntermediarioOSoggettoEmittente");
                    theFatturaHeader.AppendChild(theTerzoIntermediarioOSoggettoEmittente);

                    // The third party's DatiAnagrafici mirrors the buyer's: an identity element
                    // first, then Anagrafica.
                    XmlNode theDatiAnagraficiTerzo = theXmlDocument.CreateElement("DatiAnagrafici");
                    theTerzoIntermediarioOSoggettoEmittente.AppendChild(theDatiAnagraficiTerzo);

                    // Like the buyer, the third party gets either IdFiscaleIVA (when IdCodice is
                    // filled) or CodiceFiscale, never both.
                    if (this.StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice))
                    {
                        XmlNode theIdFiscaleIVATerzo = theXmlDocument.CreateElement("IdFiscaleIVA");
                        theDatiAnagraficiTerzo.AppendChild(theIdFiscaleIVATerzo);

                        XmlNode theIdPaeseTerzo = theXmlDocument.CreateElement("IdPaese");
                        theIdPaeseTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
                        theIdFiscaleIVATerzo.AppendChild(theIdPaeseTerzo);

                        XmlNode theIdCodiceTerzo = theXmlDocument.CreateElement("IdCodice");
                        theIdCodiceTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
                        theIdFiscaleIVATerzo.AppendChild(theIdCodiceTerzo);
                    }
                    else
                    {
                        // With no IdCodice, CodiceFiscale is written even when null, exactly as
                        // for the buyer.
                        XmlNode theCodiceFiscaleTerzo = theXmlDocument.CreateElement("CodiceFiscale");
                        theCodiceFiscaleTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale;
                        theDatiAnagraficiTerzo.AppendChild(theCodiceFiscaleTerzo);
                    }

                    checkpoint = 223;
                    XmlNode theAnagraficaTerzo = theXmlDocument.CreateElement("Anagrafica");
                    theDatiAnagraficiTerzo.AppendChild(theAnagraficaTerzo);

                    if (this.StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione))
                    {
                        // The third party uses the same Denominazione versus Nome/Cognome/Titolo
                        // rule as the seller and buyer.
                        XmlNode theDenominazioneTerzo = theXmlDocument.CreateElement("Denominazione");
                        theDenominazioneTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione;
                        theAnagraficaTerzo.AppendChild(theDenominazioneTerzo);
                    }
                    else
                    {
                        XmlNode theNomeTerzo = theXmlDocument.CreateElement("Nome");
                        theNomeTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Nome;
                        theAnagraficaTerzo.AppendChild(theNomeTerzo);

                        XmlNode theCognomeTerzo = theXmlDocument.CreateElement("Cognome");
                        theCognomeTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Cognome;
                        theAnagraficaTerzo.AppendChild(theCognomeTerzo);

                        if (this.StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Titolo))
                        {
                            XmlNode theTitoloTerzo = theXmlDocument.CreateElement("Titolo");
                            theTitoloTerzo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Titolo;
                            theAnagraficaTerzo.AppendChild(theTitoloTerzo);
                        }
                    }

                    if (this.StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.CodEORI))
                    {
                        XmlNode theCodEORI = theXmlDocument.CreateElement("CodEORI");
                        theCodEORI.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.CodEORI;
                        theAnagraficaTerzo.AppendChild(theCodEORI);
                    }

                    checkpoint = 224;
                }

                //6:Soggetto emittente
                if (ciSaranoTerzi == true && StringaCompilata(this.SoggettoEmittente))
                {
                    // SoggettoEmittente is the last header child, after the third-party block.
                    XmlNode theSoggettoEmittente = theXmlDocument.CreateElement("SoggettoEmittente");
                    theSoggettoEmittente.InnerText = this.SoggettoEmittente;
                    theFatturaHeader.AppendChild(theSoggettoEmittente);
                }

                checkpoint = 225;

                //7_1:DatiGenerali
                XmlNode theFatturaBody = theXmlDocument.CreateElement("FatturaElettronicaBody");
                // The body starts only after the whole header is built. Its children are
                // DatiGenerali, DatiBeniServizi, then any DatiPagamento and any Allegati, in that
                // order.
                theXmlDocument.DocumentElement.AppendChild(theFatturaBody);

                checkpoint = 230;
                // DatiGenerali holds DatiGeneraliDocumento first, then DatiOrdineAcquisto blocks,
                // DatiFattureCollegate blocks and an optional FatturaPrincipale.
                XmlNode theDatiGeneraliFatturaBody = theXmlDocument.CreateElement("DatiGenerali");
                theFatturaBody.AppendChild(theDatiGeneraliFatturaBody);

                //7_1_1:DatiGeneraliDocumento
                checkpoint = 240;
                // DatiGeneraliDocumento always gets TipoDocumento, Divisa, Data and Numero. The
                // other children are optional and come after Numero.
                XmlNode theDatiGeneraliDocumento = theXmlDocument.CreateElement("DatiGeneraliDocumento");
                theDatiGeneraliFatturaBody.AppendChild(theDatiGeneraliDocumento);

                XmlNode theTipoDocumento = theXmlDocument.CreateElement("TipoDocumento");
                // TipoDocumento goes through ConvertiTipoDocumento, so the XML holds whatever text
                // that method returns for the model value. A null DatiGenerali or
                // DatiGeneraliDocumento throws here and reports checkpoint 240.
                theTipoDocumento.InnerText = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiTipoDocumento(this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento);
                theDatiGeneraliDocumento.AppendChild(theTipoDocumento);

                checkpoint = 241;
                XmlNode theDivisa = theXmlDocument.CreateElement("Divisa");
                // `ToString()` of Divisa gives the value's name as text. The XML therefore holds
                // exactly that name.
                theDivisa.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Divisa.ToString();
                theDatiGeneraliDocumento.AppendChild(theDivisa);

                checkpoint = 242;
                XmlNode theData = theXmlDocument.CreateElement("Data");
                // Data is formatted directly, with no null test. It always yields a ten-character
                // date such as "2019-03-05".
                theData.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Data.ToString("yyyy-MM-dd");
                theDatiGeneraliDocumento.AppendChild(theData);

                checkpoint = 243;
                XmlNode theNumero = theXmlDocument.CreateElement("Numero");
                // Numero is copied as given, even when null.
                theNumero.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Numero;
                theDatiGeneraliDocumento.AppendChild(theNumero);

                checkpoint = 244;
                // A null DatiBollo skips the whole stamp-duty block.
                if (this.DatiGenerali.DatiGeneraliDocumento.DatiBollo != null)
                {
                    // DatiBollo is written only when at least one of BolloVirtuale or ImportoBollo
                    // is set. An ImportoBollo of 0 counts as absent.
                    if (this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale != null || this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo != 0)
                    {
                        // The DatiBollo container is appended only after the inner test, so an
                        // all-empty DatiBollo object produces nothing.
                        XmlNode theDatiBollo = theXmlDocument.CreateElement("DatiBollo");
                        theDatiGeneraliDocumento.AppendChild(theDatiBollo);

                        if (this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale != null)
                        {
                            XmlNode theBolloVirtuale = theXmlDocument.CreateElement("BolloVirtuale");
                            // BolloVirtuale is tested only against null, so "" still produces an
                            // empty BolloVirtuale element.
                            theBolloVirtuale.InnerText = this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale;
                            theDatiBollo.AppendChild(theBolloVirtuale);
                        }

                        if (this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo != 0)
                        {
                            XmlNode theImportoBollo = theXmlDocument.CreateElement("ImportoBollo");
                            // Here there is no fixed format, so the decimals depend on the stored
                            // value. The comma is swapped for a dot only to undo a comma-decimal
                            // culture.
                            theImportoBollo.InnerText = this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo.ToString().Replace(",", ".");
                            theDatiBollo.AppendChild(theImportoBollo);
                        }
                    }
                }

                checkpoint = 245;
                // ImportoTotaleDocumento is optional; null omits it.
                if (this.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento != null)
                {
                    XmlNode theImportoTotaleDocumento = theXmlDocument.CreateElement("ImportoTotaleDocumento");
                    // ImportoTotaleDocumento and Arrotondamento are written with the value's own
                    // scale. Only the separator is normalised, and there is no forced two-decimal
                    // format.
                    theImportoTotaleDocumento.InnerText = this.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento.ToString().Replace(",", ".");
                    theDatiGeneraliDocumento.AppendChild(theImportoTotaleDocumento);
                }

                checkpoint = 246;
                if (this.DatiGenerali.DatiGeneraliDocumento.Arrotondamento != null)
                {
                    // The document-level Arrotondamento is optional; null omits it.
                    XmlNode theArrotondamento = theXmlDocument.CreateElement("Arrotondamento");
                    theArrotondamento.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Arrotondamento.ToString().Replace(",", ".");
                    theDatiGeneraliDocumento.AppendChild(theArrotondamento);
                }

                checkpoint = 247;
                if (this.DatiGenerali.DatiGeneraliDocumento.Causali != null)
                {
                    // Each entry of Causali becomes one Causale element, in list order, after
                    // Arrotondamento and before Art73.
                    foreach (string causale in this.DatiGenerali.DatiGeneraliDocumento.Causali)
                    {
                        string strCausale = causale;
                        // Each Causale is cut to its first 200 characters. Longer text is
                        // truncated, not split over further Causale elements. Example: a
                        // 250-character reason keeps characters 0 to 199.
                        if (strCausale.Length > 200)
                        {
                            strCausale = strCausale.Substring(0, 200);
                        }

                        // Each Causale element takes the text after any shortening above.
                        XmlNode theCausale = theXmlDocument.CreateElement("Causale");
                        theCausale.InnerText = strCausale;
                        theDatiGeneraliDocumento.AppendChild(theCausale);
                    }
                }

                checkpoint = 248;
                // Art73 is the last child of DatiGeneraliDocumento and is written only when
                // filled.
                if (this.StringaCompilata(this.DatiGenerali.DatiGeneraliDocumento.Art73))
                {
                    XmlNode theArt73 = theXmlDocument.CreateElement("Art73");
                    theArt73.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Art73;
                    theDatiGeneraliDocumento.AppendChild(theArt73);
                }

                checkpoint = 250;
                if (this.DatiGenerali.ListaDatiOrdineAcquisto != null)
                {
                    // Each list entry is written from its own fields: line references first, then
                    // IdDocumento, then the optional codes.
                    foreach (DatiDocumentiCorrelati datiOrdine in this.DatiGenerali.ListaDatiOrdineAcquisto)
                    {
                        XmlNode theDatiOrdineAcquisto = theXmlDocument.CreateElement("DatiOrdineAcquisto");
                        // DatiOrdineAcquisto blocks go under DatiGenerali, after
                        // DatiGeneraliDocumento. One block is written per list entry, in list
                        // order.
                        theDatiGeneraliFatturaBody.AppendChild(theDatiOrdineAcquisto);

                        checkpoint = 270;
                        // A null list of line references writes none. Otherwise each non-zero
                        // entry becomes one RiferimentoNumeroLinea, placed before IdDocumento.
                        if (datiOrdine.ListaRiferimentoNumeroLinea != null)
                        {
                            foreach (int numeroLinea in datiOrdine.ListaRiferimentoNumeroLinea)
                            {
                                // A line reference of 0 is skipped. Zero is treated as "no line"
                                // and never written.
                                if (numeroLinea != 0)
                                {
                                    XmlNode theRiferimentoNumeroLinea = theXmlDocument.CreateElement("RiferimentoNumeroLinea");
                                    // The line number is written with plain integer formatting, so
                                    // 3 becomes "3".
                                    theRiferimentoNumeroLinea.InnerText = numeroLinea.ToString();
                                    theDatiOrdineAcquisto.AppendChild(theRiferimentoNumeroLinea);

                                    checkpoint = 271;
                                }
                            }
                        }

                        checkpoint = 272;
                        XmlNode theIdDocumento = theXmlDocument.CreateElement("IdDocumento");
                        // IdDocumento is written even when null. Data, NumItem, CUP, CIG and
                        // CodiceCommessaConvenzione are written only when non-null. An empty
                        // string is still written for those.
                        theIdDocumento.InnerText = datiOrdine.IdDocumento;
                        theDatiOrdineAcquisto.AppendChild(theIdDocumento);

                        checkpoint = 273;
                        // Data is nullable, so only a present value is formatted.
                        if (datiOrdine.Data != null)
                        {
                            XmlNode theDataOrdine = theXmlDocument.CreateElement("Data");
                            theDataOrdine.InnerText = datiOrdine.Data.Value.ToString("yyyy-MM-dd");
                            theDatiOrdineAcquisto.AppendChild(theDataOrdine);

                            checkpoint = 274;
                        }

                        if (datiOrdine.NumItem != null)
                        {
                            XmlNode theNumItem = theXmlDocument.CreateElement("NumItem");
                            theNumItem.InnerText = datiOrdine.NumItem;
                            theDatiOrdineAcquisto.AppendChild(theNumItem);

                            checkpoint = 275;
                        }

                        // CodiceCommessaConvenzione is written before CodiceCUP and CodiceCIG,
                        // following the schema order.
                        if (datiOrdine.CodiceCommessaConvenzione != null)
                        {
                            XmlNode theCodiceCommessaConvenzione = theXmlDocument.CreateElement("CodiceCommessaConvenzione");
                            theCodiceCommessaConvenzione.InnerText = datiOrdine.CodiceCommessaConvenzione;
                            theDatiOrdineAcquisto.AppendChild(theCodiceCommessaConvenzione);

                            checkpoint = 276;
                        }

                        if (datiOrdine.CodiceCUP != null)
                        {
                            XmlNode theCodiceCUP = theXmlDocument.CreateElement("CodiceCUP");
                            theCodiceCUP.InnerText = datiOrdine.CodiceCUP;
                            theDatiOrdineAcquisto.AppendChild(theCodiceCUP);

                            checkpoint = 277;
                        }

                        if (datiOrdine.CodiceCIG != null)
                        {
                            XmlNode theCodiceCIG = theXmlDocument.CreateElement("CodiceCIG");
                            theCodiceCIG.InnerText = datiOrdine.CodiceCIG;
                            theDatiOrdineAcquisto.AppendChild(theCodiceCIG);

                            checkpoint = 278;
                        }
                    }
                }

                checkpoint = 290;
                if (this.DatiGenerali.ListaDatiFattureCollegate != null)
                {
                    // DatiFattureCollegate blocks repeat the DatiOrdineAcquisto logic for the
                    // linked invoices. All of them come after every DatiOrdineAcquisto block.
                    foreach (DatiDocumentiCorrelati datiFatture in this.DatiGenerali.ListaDatiFattureCollegate)
                    {
                        XmlNode theDatiFattureCollegate = theXmlDocument.CreateElement("DatiFattureCollegate");
                        theDatiGeneraliFatturaBody.AppendChild(theDatiFattureCollegate);

                        checkpoint = 310;
                        if (datiFatture.ListaRiferimentoNumeroLinea != null)
                        {
                            foreach (int numeroLinea in datiFatture.ListaRiferimentoNumeroLinea)
                            {
                                if (numeroLinea != 0)
                                {
                                    XmlNode theRiferimentoNumeroLinea = theXmlDocument.CreateElement("RiferimentoNumeroLinea");
                                    theRiferimentoNumeroLinea.InnerText = numeroLinea.ToString();
                                    theDatiFattureCollegate.AppendChild(theRiferimentoNumeroLinea);

                                    checkpoint = 311;
                                }
                            }
                        }

                        checkpoint = 312;
                        XmlNode theIdDocumento = theXmlDocument.CreateElement("IdDocumento");
                        // IdDocumento of a linked invoice is written even when null, as it is for
                        // purchase orders.
                        theIdDocumento.InnerText = datiFatture.IdDocumento;
                        theDatiFattureCollegate.AppendChild(theIdDocumento);

                        checkpoint = 313;
                        if (datiFatture.Data != null)
                        {
                            XmlNode theDataFattura = theXmlDocument.CreateElement("Data");
                            // The linked invoice date is formatted "yyyy-MM-dd" only when present.
                            theDataFattura.InnerText = datiFatture.Data.Value.ToString("yyyy-MM-dd");
                            theDatiFattureCollegate.AppendChild(theDataFattura);

                            checkpoint = 314;
                        }

                        if (datiFatture.NumItem != null)
                        {
                            XmlNode theNumItem = theXmlDocument.CreateElement("NumItem");
                            theNumItem.InnerText = datiFatture.NumItem;
                            theDatiFattureCollegate.AppendChild(theNumItem);

                            checkpoint = 315;
                        }

                        if (datiFatture.CodiceCommessaConvenzione != null)
                        {
                            XmlNode theCodiceCommessaConvenzione = theXmlDocument.CreateElement("CodiceCommessaConvenzione");
                            theCodiceCommessaConvenzione.InnerText = datiFatture.CodiceCommessaConvenzione;
                            theDatiFattureCollegate.AppendChild(theCodiceCommessaConvenzione);

                            checkpoint = 316;
                        }

                        if (datiFatture.CodiceCUP != null)
                        {
                            XmlNode theCodiceCUP = theXmlDocument.CreateElement("CodiceCUP");
                            theCodiceCUP.InnerText = datiFatture.CodiceCUP;
                            theDatiFattureCollegate.AppendChild(theCodiceCUP);

                            checkpoint = 317;
                        }

                        if (datiFatture.CodiceCIG != null)
                        {
                            XmlNode theCodiceCIG = theXmlDocument.CreateElement("CodiceCIG");
                            theCodiceCIG.InnerText = datiFatture.CodiceCIG;
                            theDatiFattureCollegate.AppendChild(theCodiceCIG);

                            checkpoint = 318;
                        }

                        checkpoint = 320;
                    }
                }

                checkpoint = 330;
                // FatturaPrincipale is filled in but added to the body only when both number and
                // date are present. If either is missing the element is left out entirely.
                if (this.DatiGenerali.FatturaPrincipale != null)
                {
                    // FatturaPrincipale is built detached from the tree and only attached later,
                    // after both of its children are checked.
                    XmlNode theFatturaPrincipale = theXmlDocument.CreateElement("FatturaPrincipale");
                    checkpoint = 350;

                    bool primoControlloFattura = false;
                    bool secondoControlloFattura = false;
                    if (this.DatiGenerali.FatturaPrincipale.NumeroFatturaPrincipale != null)
                    {
                        XmlNode theNumeroFatturaPrincipale = theXmlDocument.CreateElement("NumeroFatturaPrincipale");
                        theNumeroFatturaPrincipale.InnerText = this.DatiGenerali.FatturaPrincipale.NumeroFatturaPrincipale;
                        theFatturaPrincipale.AppendChild(theNumeroFatturaPrincipale);
                        primoControlloFattura = true;
                        checkpoint = 351;
                    }

                    if (this.DatiGenerali.FatturaPrincipale.DataFatturaPrincipale != null)
                    {
                        XmlNode theDataFatturaPrincipale = theXmlDocument.CreateElement("DataFatturaPrincipale");
                        theDataFatturaPrincipale.InnerText = this.DatiGenerali.FatturaPrincipale.DataFatturaPrincipale.ToString("yyyy-MM-dd");
                        theFatturaPrincipale.AppendChild(theDataFatturaPrincipale);
                        secondoControlloFattura = true;
                    }
                    checkpoint = 352;
                    // `&` evaluates both flags. Both must be true for the element to be attached.
                    if (primoControlloFattura & secondoControlloFattura)
                    {
                        theDatiGeneraliFatturaBody.AppendChild(theFatturaPrincipale);
                    }

                    checkpoint = 360;
                }

                // DatiBeniServizi follows DatiGenerali in the body. All lines are written first,
                // then all summaries.
                XmlNode theDatiBeniServizi = theXmlDocument.CreateElement("DatiBeniServizi");
                theFatturaBody.AppendChild(theDatiBeniServizi);

                //8:DatiBeniServizi
                checkpoint = 390;
                // ListaDettaglioLinee and ListaDatiRiepilogo are iterated without a null check, so
                // both must be non-null. Each may be empty, which gives no DettaglioLinee or
                // DatiRiepilogo.
                foreach (DettaglioLinee dettaglioLinea in this.DatiBeniServizi.ListaDettaglioLinee)
                {
                    // One DettaglioLinee element per list entry, in list order. The list order,
                    // not NumeroLinea, decides the sequence in the XML.
                    XmlNode theDettaglioLinee = theXmlDocument.CreateElement("DettaglioLinee");
                    theDatiBeniServizi.AppendChild(theDettaglioLinee);

                    checkpoint = 400;
                    //8_2:DettaglioLinee
                    XmlNode theNumeroLinea = theXmlDocument.CreateElement("NumeroLinea");
                    // NumeroLinea is written with plain integer formatting, so 1 becomes "1". It
                    // is taken from the model and not derived from the position in the list.
                    theNumeroLinea.InnerText = dettaglioLinea.NumeroLinea.ToString();
                    theDettaglioLinee.AppendChild(theNumeroLinea);

                    checkpoint = 401;
                    if (dettaglioLinea.ListaCodiciArticolo != null)
                    {
                        // Each CodiceArticolo writes CodiceTipo and then CodiceValore as given,
                        // even when null.
                        foreach (CodiceArticolo datiArticolo in dettaglioLinea.ListaCodiciArticolo)
                        {
                            XmlNode theCodiceArticolo = theXmlDocument.CreateElement("CodiceArticolo");
                            theDettaglioLinee.AppendChild(theCodiceArticolo);

                            checkpoint = 402;
                            XmlNode theCodiceTipo = theXmlDocument.CreateElement("CodiceTipo");
                            theCodiceTipo.InnerText = datiArticolo.CodiceTipo;
                            theCodiceArticolo.AppendChild(theCodiceTipo);

                            checkpoint = 403;
                            XmlNode theCodiceValore = theXmlDocument.CreateElement("CodiceValore");
                            theCodiceValore.InnerText = datiArticolo.CodiceValore;
                            theCodiceArticolo.AppendChild(theCodiceValore);

                            checkpoint = 404;
                        }
                    }

                    checkpoint = 410;
                    XmlNode theDescrizione = theXmlDocument.CreateElement("Descrizione");
                    // Descrizione is always written as given, even when null.
                    theDescrizione.InnerText = dettaglioLinea.Descrizione;
                    theDettaglioLinee.AppendChild(theDescrizione);

                    checkpoint = 411;
                    // A Quantita of 0 is treated as absent. Then UnitaMisura is also left out,
                    // even when filled.
                    if (dettaglioLinea.Quantita != 0)
                    {
                        XmlNode theQuantita = theXmlDocument.CreateElement("Quantita");
                        // Quantita gets two decimals with a dot: 3 becomes "3.00" and 2.5 becomes
                        // "2.50".
                        theQuantita.InnerText = dettaglioLinea.Quantita.ToString("0.00").Replace(",", ".");
                        theDettaglioLinee.AppendChild(theQuantita);

                        checkpoint = 412;
                        if (this.StringaCompilata(dettaglioLinea.UnitaMisura))
                        {
                            XmlNode theUnitaMisura = theXmlDocument.CreateElement("UnitaMisura");
                            theUnitaMisura.InnerText = dettaglioLinea.UnitaMisura;
                            theDettaglioLinee.AppendChild(theUnitaMisura);
                        }

                        checkpoint = 413;
                    }

                    // The period is written only when both dates are present. A single start or
                    // end date is dropped.
                    if (dettaglioLinea.DataInizioPeriodo != null && dettaglioLinea.DataFinePeriodo != null)
                    {
                        // Both period dates use the same "yyyy-MM-dd" pattern as the other dates.
                        XmlNode theDataInizioPeriodo = theXmlDocument.CreateElement("DataInizioPeriodo");
                        theDataInizioPeriodo.InnerText = dettaglioLinea.DataInizioPeriodo.Value.ToString("yyyy-MM-dd");
                        theDettaglioLinee.AppendChild(theDataInizioPeriodo);

                        checkpoint = 414;
                        XmlNode theDataFinePeriodo = theXmlDocument.CreateElement("DataFinePeriodo");
                        theDataFinePeriodo.InnerText = dettaglioLinea.DataFinePeriodo.Value.ToString("yyyy-MM-dd");
                        theDettaglioLinee.AppendChild(theDataFinePeriodo);

                        checkpoint = 415;
                    }

                    checkpoint = 420;
                    XmlNode thePrezzoUnitario = theXmlDocument.CreateElement("PrezzoUnitario");
                    // PrezzoUnitario is always written with two decimals. Example: 12.5 becomes
                    // "12.50"; 1.234 is rounded to "1.23".
                    thePrezzoUnitario.InnerText = dettaglioLinea.PrezzoUnitario.ToString("0.00").Replace(",", ".");
                    theDettaglioLinee.AppendChild(thePrezzoUnitario);

                    checkpoint = 421;
                    if (dettaglioLinea.ListaScontiMaggiorazioni != null)
                    {
                        // Discounts and surcharges come after PrezzoUnitario and before
                        // PrezzoTotale, one block per entry in list order.
                        foreach (ScontoMaggiorazione scontoMaggiorazione in dettaglioLinea.ListaScontiMaggiorazioni)
                        {
                            XmlNode theScontoMaggiorazione = theXmlDocument.CreateElement("ScontoMaggiorazione");
                            theDettaglioLinee.AppendChild(theScontoMaggiorazione);

                            checkpoint = 422;
                            XmlNode theTipo = theXmlDocument.CreateElement("Tipo");
                            // Tipo, Percentuale and Importo are always written for each discount
                            // or surcharge. A zero value appears as "0.00".
                            theTipo.InnerText = ScontoMaggiorazione.ConvertiTipo(scontoMaggiorazione.Tipo);
                            theScontoMaggiorazione.AppendChild(theTipo);

                            checkpoint = 423;
                            XmlNode thePercentuale = theXmlDocument.CreateElement("Percentuale");
                            // A percentage of 10 becomes "10.00".
                            thePercentuale.InnerText = scontoMaggiorazione.Percentuale.ToString("0.00").Replace(",", ".");
                            theScontoMaggiorazione.AppendChild(thePercentuale);

                            checkpoint = 424;
                            // An amount of 5 becomes "5.00"; the comma-to-dot swap undoes a
                            // comma-decimal culture.
                            XmlNode theImporto = theXmlDocument.CreateElement("Importo");
                            theImporto.InnerText = scontoMaggiorazione.Importo.ToString("0.00").Replace(",", ".");
                            theScontoMaggiorazione.AppendChild(theImporto);

                            checkpoint = 425;
                        }
                    }

                    checkpoint = 430;
                    XmlNode thePrezzoTotale = theXmlDocument.CreateElement("PrezzoTotale");
                    // PrezzoTotale keeps the value's own scale, unlike PrezzoUnitario. Example:
                    // 12.5m gives "12.5".
                    thePrezzoTotale.InnerText = dettaglioLinea.PrezzoTotale.ToString().Replace(",", ".");
                    theDettaglioLinee.AppendChild(thePrezzoTotale);

                    checkpoint = 431;
                    XmlNode theAliquotaIVADettagliLinee = theXmlDocument.CreateElement("AliquotaIVA");
                    // AliquotaIVA is always written with two decimals, so 22 becomes "22.00" and 0
                    // becomes "0.00".
                    theAliquotaIVADettagliLinee.InnerText = dettaglioLinea.AliquotaIVA.ToString("0.00").Replace(",", ".");
                    theDettaglioLinee.AppendChild(theAliquotaIVADettagliLinee);

                    checkpoint = 432;
                    if (this.StringaCompilata(dettaglioLinea.Ritenuta))
                    {
                        XmlNode theRitenuta = theXmlDocument.CreateElement("Ritenuta");
                        // Ritenuta is copied as text when filled; no conversion is applied.
                        theRitenuta.InnerText = dettaglioLinea.Ritenuta;
                        theDettaglioLinee.AppendChild(theRitenuta);

                        checkpoint = 433;
                    }

                    // Natura is written only when set. The checks on reading require Natura to be
                    // present in both lines and summary, or in neither.
                    if (dettaglioLinea.Natura != null)
                    {
                        // ConvertiNatura maps the model value to the XML code.
                        XmlNode theNatura = theXmlDocument.CreateElement("Natura");
                        theNatura.InnerText = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(dettaglioLinea.Natura);
                        theDettaglioLinee.AppendChild(theNatura);

                        checkpoint = 434;
                    }

                    // The line-level RiferimentoAmministrazione comes after Natura and before
                    // AltriDatiGestionali.
                    if (this.StringaCompilata(dettaglioLinea.RiferimentoAmministrazione))
                    {
                        XmlNode theRiferimentoAmministrazione = theXmlDocument.CreateElement("RiferimentoAmministrazione");
                        theRiferimentoAmministrazione.InnerText = dettaglioLinea.RiferimentoAmministrazione;
                        theDettaglioLinee.AppendChild(theRiferimentoAmministrazione);

                        checkpoint = 435;
                    }

                    checkpoint = 440;
                    if (dettaglioLinea.ListaAltriDatiGestionali != null)
                    {
                        // Each AltriDatiGestionali writes TipoDato as given, then only the filled
                        // references, in the order text, number, date.
                        foreach (AltriDatiGestionali altriDatiGestionali in dettaglioLinea.ListaAltriDatiGestionali)
                        {
                            XmlNode theAltriDatiGestionali = theXmlDocument.CreateElement("AltriDatiGestionali");
                            theDettaglioLinee.AppendChild(theAltriDatiGestionali);

                            checkpoint = 441;
                            XmlNode theTipoDato = theXmlDocument.CreateElement("TipoDato");
                            theTipoDato.InnerText = altriDatiGestionali.TipoDato;
                            theAltriDatiGestionali.AppendChild(theTipoDato);

                            checkpoint = 442;
                            if (this.StringaCompilata(altriDatiGestionali.RiferimentoTesto))
                            {
                                XmlNode theRiferimentoTesto = theXmlDocument.CreateElement("RiferimentoTesto");
                                theRiferimentoTesto.InnerText = altriDatiGestionali.RiferimentoTesto;
                                theAltriDatiGestionali.AppendChild(theRiferimentoTesto);

                                checkpoint = 443;
                            }

                            if (altriDatiGestionali.RiferimentoNumero != null)
                            {
                                XmlNode theRiferimentoNumero = theXmlDocument.CreateElement("RiferimentoNumero");
                                // RiferimentoNumero is nullable; a value of 7 becomes "7.00".
                                theRiferimentoNumero.InnerText = altriDatiGestionali.RiferimentoNumero.Value.ToString("0.00").Replace(",", ".");
                                theAltriDatiGestionali.AppendChild(theRiferimentoNumero);

                                checkpoint = 444;
                            }

                            if (altriDatiGestionali.RiferimentoData != null)
                            {
                                XmlNode theRiferimentoData = theXmlDocument.CreateElement("RiferimentoData");
                                // RiferimentoData is written only when present, with the same date
                                // pattern.
                                theRiferimentoData.InnerText = altriDatiGestionali.RiferimentoData.Value.ToString("yyyy-MM-dd");
                                theAltriDatiGestionali.AppendChild(theRiferimentoData);

                                checkpoint = 445;
                            }
                        }
                    }

                    checkpoint = 450;
                }

                // Summaries are written after every line. A null ListaDatiRiepilogo throws here
                // and reports checkpoint 450, or 390 when there are no lines.
                foreach (DatiRiepilogo datiRiepilogo in this.DatiBeniServizi.ListaDatiRiepilogo)
                {
                    XmlNode theDatiRiepilogo = theXmlDocument.CreateElement("DatiRiepilogo");
                    theDatiBeniServizi.AppendChild(theDatiRiepilogo);

                    checkpoint = 470;

                    // All child nodes are created up front. Only those whose value is present are
                    // appended, so unused nodes are simply discarded.
                    XmlNode theAliquotaIVA = theXmlDocument.CreateElement("AliquotaIVA");
                    XmlNode theNatura = theXmlDocument.CreateElement("Natura");
                    XmlNode theSpeseAccessorie = theXmlDocument.CreateElement("SpeseAccessorie");
                    XmlNode theArrotondamento = theXmlDocument.CreateElement("Arrotondamento");
                    XmlNode theImponibileImporto = theXmlDocument.CreateElement("ImponibileImporto");
                    XmlNode theImposta = theXmlDocument.CreateElement("Imposta");
                    XmlNode theEsigibilitaIVA = theXmlDocument.CreateElement("EsigibilitaIVA");
                    XmlNode theRiferimentoNormativo = theXmlDocument.CreateElement("RiferimentoNormativo");

                    checkpoint = 471;
                    // The summary AliquotaIVA is always written with two decimals, so 22 becomes
                    // "22.00".
                    theAliquotaIVA.InnerText = datiRiepilogo.AliquotaIVA.ToString("0.00").Replace(",", ".");
                    theDatiRiepilogo.AppendChild(theAliquotaIVA);

                    checkpoint = 472;
                    if (datiRiepilogo.Natura != null)
                    {
                        // Natura goes through the same ConvertiNatura used for the lines.
                        theNatura.InnerText = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(datiRiepilogo.Natura);
                        theDatiRiepilogo.AppendChild(theNatura);
                    }

                    checkpoint = 473;
                    if (datiRiepilogo.SpeseAccessorie != null)
                    {
                        // SpeseAccessorie is optional and keeps its own scale, so 1.5 becomes
                        // "1.5".
                        theSpeseAccessorie.InnerText = datiRiepilogo.SpeseAccessorie.ToString().Replace(",", ".");
                        theDatiRiepilogo.AppendChild(theSpeseAccessorie);

                        checkpoint = 474;
                    }

                    if (datiRiepilogo.Arrotondamento != null)
                    {
                        // The summary Arrotondamento keeps its own scale as well.
                        theArrotondamento.InnerText = datiRiepilogo.Arrotondamento.ToString().Replace(",", ".");
                        theDatiRiepilogo.AppendChild(theArrotondamento);

                        checkpoint = 474;
                    }

                    // ImponibileImporto keeps the value's own scale. Imposta is forced to two
                    // decimals.
                    theImponibileImporto.InnerText = datiRiepilogo.ImponibileImporto.ToString().Replace(",", ".");
                    // ImponibileImporto is always written, even when zero.
                    theDatiRiepilogo.AppendChild(theImponibileImporto);

                    checkpoint = 475;
                    // Imposta is always written; 22.0 becomes "22.00".
                    theImposta.InnerText = datiRiepilogo.Imposta.ToString("0.00").Replace(",", ".");
                    theDatiRiepilogo.AppendChild(theImposta);

                    checkpoint = 476;
                    if (datiRiepilogo.TipoEsigibilitaIVA != null)
                    {
                        // EsigibilitaIVA is written only when TipoEsigibilitaIVA is set, converted
                        // by ConvertiEsigibilitaIVA.
                        theEsigibilitaIVA.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.ConvertiEsigibilitaIVA(datiRiepilogo.TipoEsigibilitaIVA);
                        theDatiRiepilogo.AppendChild(theEsigibilitaIVA);

                        checkpoint = 477;
                    }

                    if (this.StringaCompilata(datiRiepilogo.RiferimentoNormativo))
                    {
                        // RiferimentoNormativo is the last summary child and is written only when
                        // filled.
                        theRiferimentoNormativo.InnerText = datiRiepilogo.RiferimentoNormativo;
                        theDatiRiepilogo.AppendChild(theRiferimentoNormativo);

                        checkpoint = 478;
                    }

                    checkpoint = 490;
                }

                //10:DatiPagamento
                if (this.ListaDatiPagamento != null)
                {
                    checkpoint = 510;
                    // Each entry becomes one DatiPagamento element after DatiBeniServizi.
                    foreach (DatiPagamento datiPagamento in this.ListaDatiPagamento)
                    {
                        XmlNode theDatiPagamento = theXmlDocument.CreateElement("DatiPagamento");
                        theFatturaBody.AppendChild(theDatiPagamento);

                        checkpoint = 511;
                        XmlNode theCondizioniPagamento = theXmlDocument.CreateElement("CondizioniPagamento");
                        // CondizioniPagamento is always written, converted from the model value by
                        // ConvertiCondizioniPagamento.
                        theCondizioniPagamento.InnerText = DatiPagamento.ConvertiCondizioniPagamento(datiPagamento.CondizionePagamento);
                        theDatiPagamento.AppendChild(theCondizioniPagamento);

                        checkpoint = 512;
                        // A DatiPagamento without DettagliPagamento produces only
                        // CondizioniPagamento.
                        if (datiPagamento.DettagliPagamento != null)
                        {
                            //11:DettaglioPagamento
                            XmlNode theDettaglioPagamento = theXmlDocument.CreateElement("DettaglioPagamento");
                            // At most one DettaglioPagamento is written per DatiPagamento, since
                            // the model holds a single DettagliPagamento object.
                            theDatiPagamento.AppendChild(theDettaglioPagamento);

                            checkpoint = 513;
                            // Beneficiario is the first child of DettaglioPagamento and is written
                            // only when filled.
                            if (this.StringaCompilata(datiPagamento.DettagliPagamento.Beneficiario))
                            {
                                XmlNode theBeneficiario = theXmlDocument.CreateElement("Beneficiario");
                                theBeneficiario.InnerText = datiPagamento.DettagliPagamento.Beneficiario;
                                theDettaglioPagamento.AppendChild(theBeneficiario);

                                checkpoint = 514;
                            }

                            XmlNode theModalitaPagamento = theXmlDocument.CreateElement("ModalitaPagamento");
                            // `ModalitaPagamento.Value` throws when it is null. The method then
                            // fails after checkpoint 514 or 513.
                            theModalitaPagamento.InnerText = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiModalitaPagamenti(datiPagamento.DettagliPagamento.ModalitaPagamento.Value);
                            theDettaglioPagamento.AppendChild(theModalitaPagamento);

                            checkpoint = 515;

                            // The reference date is optional, and GiorniTerminiPagamento is only
                            // considered inside this branch.
                            if (datiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento != null)
                            {
                                XmlNode theDataRiferimentoTerminiPag = theXmlDocument.CreateElement("DataRiferimentoTerminiPagamento");
                                theDataRiferimentoTerminiPag.InnerText = datiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento.Value.ToString("yyyy-MM-dd");
                                theDettaglioPagamento.AppendChild(theDataRiferimentoTerminiPag);

                                checkpoint = 516;

                                // GiorniTerminiPagamento is written only after a reference date.
                                // It is always written for cash, even as 0, and otherwise only
                                // when not zero.
                                if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Contanti
                                    || datiPagamento.DettagliPagamento.GiorniTerminiPagamento != 0)
                                {
                                    XmlNode theGiorniTerminiPagamento = theXmlDocument.CreateElement("GiorniTerminiPagamento");
                                    // The day term is written as an integer: 30 becomes "30", and
                                    // for cash 0 becomes "0".
                                    theGiorniTerminiPagamento.InnerText = datiPagamento.DettagliPagamento.GiorniTerminiPagamento.ToString();
                                    theDettaglioPagamento.AppendChild(theGiorniTerminiPagamento);

                                    checkpoint = 517;
                                }
                            }

                            checkpoint = 520;
                            if (datiPagamento.DettagliPagamento.DataScadenzaPagamento != null)
                            {
                                XmlNode theDataScadPagamento = theXmlDocument.CreateElement("DataScadenzaPagamento");
                                // The due date uses "yyyy-MM-dd" and is written only when present.
                                theDataScadPagamento.InnerText = datiPagamento.DettagliPagamento.DataScadenzaPagamento.Value.ToString("yyyy-MM-dd");
                                theDettaglioPagamento.AppendChild(theDataScadPagamento);

                                checkpoint = 521;
                            }

                            XmlNode theImportoPagamento = theXmlDocument.CreateElement("ImportoPagamento");
                            // ImportoPagamento is always written with its own scale, so 100.5
                            // becomes "100.5".
                            theImportoPagamento.InnerText = datiPagamento.DettagliPagamento.ImportoPagamento.ToString().Replace(",", ".");
                            theDettaglioPagamento.AppendChild(theImportoPagamento);

                            checkpoint = 522;
                            // CodiceUfficioPostale is written only for DomiciliazionePostale. For
                            // other modes it is dropped even when set.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale
                                && datiPagamento.DettagliPagamento.CodiceUfficioPostale != null)
                            {
                                // The element is named CodUfficioPostale; GetFatturaFromXml
                                // accepts this name as well as CodiceUfficioPostale.
                                XmlNode theCodiceUfficioPostale = theXmlDocument.CreateElement("CodUfficioPostale");
                                theCodiceUfficioPostale.InnerText = datiPagamento.DettagliPagamento.CodiceUfficioPostale;
                                theDettaglioPagamento.AppendChild(theCodiceUfficioPostale);
                            }

                            checkpoint = 530;
                            // The quietanzante fields are written only for
                            // ContantiPressoTesoreria, so they are ignored for every other mode.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria
                                && datiPagamento.DettagliPagamento.CognomeQuietanzante != null)
                            {
                                XmlNode theCognomeQuietanzante = theXmlDocument.CreateElement("CognomeQuietanzante");
                                // Each quietanzante field is tested separately, so any subset of
                                // surname, name, fiscal code and title can appear.
                                theCognomeQuietanzante.InnerText = datiPagamento.DettagliPagamento.CognomeQuietanzante;
                                theDettaglioPagamento.AppendChild(theCognomeQuietanzante);

                                checkpoint = 531;
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria
                                && datiPagamento.DettagliPagamento.NomeQuietanzante != null)
                            {
                                XmlNode theNomeQuietanzante = theXmlDocument.CreateElement("NomeQuietanzante");
                                theNomeQuietanzante.InnerText = datiPagamento.DettagliPagamento.NomeQuietanzante;
                                theDettaglioPagamento.AppendChild(theNomeQuietanzante);

                                checkpoint = 532;
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria
                                && datiPagamento.DettagliPagamento.CFQuietanzante != null)
                            {
                                XmlNode theCFQuietanzante = theXmlDocument.CreateElement("CFQuietanzante");
                                // The fiscal code of the quietanzante is upper-cased on output.
                                theCFQuietanzante.InnerText = datiPagamento.DettagliPagamento.CFQuietanzante.ToUpper();
                                theDettaglioPagamento.AppendChild(theCFQuietanzante);

                                checkpoint = 533;
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.ContantiPressoTesoreria
                                && datiPagamento.DettagliPagamento.TitoloQuietanzante != null)
                            {
                                XmlNode theTitoloQuietanzante = theXmlDocument.CreateElement("TitoloQuietanzante");
                                theTitoloQuietanzante.InnerText = datiPagamento.DettagliPagamento.TitoloQuietanzante;
                                theDettaglioPagamento.AppendChild(theTitoloQuietanzante);

                                checkpoint = 534;
                            }

                            checkpoint = 540;
                            // IstitutoFinanziario, IBAN, ABI, CAB and BIC are written only for
                            // these bank-based modes, in that schema order. For any other mode
                            // they are dropped.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B
                                )
                            {
                                // The same twelve-mode list guards IstitutoFinanziario, IBAN, ABI,
                                // CAB and BIC. A change to the set of bank modes must be repeated
                                // in all five copies and in the matching list in
                                // ValidazioneLogica.
                                if (datiPagamento.DettagliPagamento.IstitutoFinanziario != null)
                                {
                                    XmlNode theIstitutoFinanziario = theXmlDocument.CreateElement("IstitutoFinanziario");
                                    theIstitutoFinanziario.InnerText = datiPagamento.DettagliPagamento.IstitutoFinanziario;
                                    theDettaglioPagamento.AppendChild(theIstitutoFinanziario);

                                    checkpoint = 541;
                                }
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B
                                )
                            {
                                // IBAN is tested only against null, so "" still gives an empty
                                // IBAN element.
                                if (datiPagamento.DettagliPagamento.IBAN != null)
                                {
                                    XmlNode theIBAN = theXmlDocument.CreateElement("IBAN");
                                    theIBAN.InnerText = datiPagamento.DettagliPagamento.IBAN;
                                    theDettaglioPagamento.AppendChild(theIBAN);

                                    checkpoint = 542;
                                }
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B
                                )
                            {
                                // ABI follows IBAN and is written when not null.
                                if (datiPagamento.DettagliPagamento.ABI != null)
                                {
                                    XmlNode theABI = theXmlDocument.CreateElement("ABI");
                                    theABI.InnerText = datiPagamento.DettagliPagamento.ABI;
                                    theDettaglioPagamento.AppendChild(theABI);

                                    checkpoint = 543;
                                }
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B
                                )
                            {
                                // CAB follows ABI and is written when not null.
                                if (datiPagamento.DettagliPagamento.CAB != null)
                                {
                                    XmlNode theCAB = theXmlDocument.CreateElement("CAB");
                                    theCAB.InnerText = datiPagamento.DettagliPagamento.CAB;
                                    theDettaglioPagamento.AppendChild(theCAB);

                                    checkpoint = 544;
                                }
                            }

                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Bonifico ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.BollettinoBancario ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RID ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDutenze ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.RIDveloce ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.Riba ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.DomiciliazionePostale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebit ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti.SEPADirectDebitB2B
                                )
                            {
                                // BIC is the last bank field and is written when not null.
                                if (datiPagamento.DettagliPagamento.BIC != null)
                                {
                                    XmlNode theBIC = theXmlDocument.CreateElement("BIC");
                                    theBIC.InnerText = datiPagamento.DettagliPagamento.BIC;
                                    theDettaglioPagamento.AppendChild(theBIC);

                                    checkpoint = 545;
                                }
                            }

                            checkpoint = 550;
                            // A penalty of 0 counts as absent. Note that the XML element name has
                            // no accent, while the model property has one.
                            if (datiPagamento.DettagliPagamento.PenalitàPagamentiRitardati != 0)
                            {
                                XmlNode thePenalitaPagamentiRitardati = theXmlDocument.CreateElement("PenalitaPagamentiRitardati");
                                // The penalty keeps its own scale with a dot, so 2.5 becomes
                                // "2.5".
                                thePenalitaPagamentiRitardati.InnerText = datiPagamento.DettagliPagamento.PenalitàPagamentiRitardati.ToString().Replace(",", ".");
                                theDettaglioPagamento.AppendChild(thePenalitaPagamentiRitardati);

                                checkpoint = 551;
                            }

                            if (datiPagamento.DettagliPagamento.DataDecorrenzaPenale != null)
                            {
                                // The penalty start date is independent of the penalty amount and
                                // is written whenever present.
                                XmlNode theDataDecorrenzaPenale = theXmlDocument.CreateElement("DataDecorrenzaPenale");
                                theDataDecorrenzaPenale.InnerText = datiPagamento.DettagliPagamento.DataDecorrenzaPenale.Value.ToString("yyyy-MM-dd");
                                theDettaglioPagamento.AppendChild(theDataDecorrenzaPenale);

                                checkpoint = 552;
                            }

                            if (this.StringaCompilata(datiPagamento.DettagliPagamento.CodicePagamento))
                            {
                                // CodicePagamento is the last child of DettaglioPagamento.
                                XmlNode theCodicePagamento = theXmlDocument.CreateElement("CodicePagamento");
                                theCodicePagamento.InnerText = datiPagamento.DettagliPagamento.CodicePagamento;
                                theDettaglioPagamento.AppendChild(theCodicePagamento);

                                checkpoint = 553;
                            }

                            checkpoint = 560;
                        }
                    }
                }

                if (this.ListaAllegati != null)
                {
                    checkpoint = 580;
                    // Attachments come last in the body, one Allegati element per entry, in list
                    // order.
                    foreach (Allegati allegati in this.ListaAllegati)
                    {
                        XmlNode theAllegati = theXmlDocument.CreateElement("Allegati");
                        theFatturaBody.AppendChild(theAllegati);

                        checkpoint = 581;
                        XmlNode theNomeAttachment = theXmlDocument.CreateElement("NomeAttachment");
                        // NomeAttachment is always written, even when null.
                        theNomeAttachment.InnerText = allegati.NomeAttachment;
                        theAllegati.AppendChild(theNomeAttachment);

                        checkpoint = 582;
                        // AlgoritmoCompressione, FormatoAttachment and DescrizioneAttachment are
                        // tested only against null, so "" gives empty elements.
                        if (allegati.AlgoritmoCompressione != null)
                        {
                            XmlNode theAlgortimoCompressione = theXmlDocument.CreateElement("AlgoritmoCompressione");
                            theAlgortimoCompressione.InnerText = allegati.AlgoritmoCompressione;
                            theAllegati.AppendChild(theAlgortimoCompressione);

                            checkpoint = 583;
                        }

                        if (allegati.FormatoAttachment != null)
                        {
                            XmlNode theFormatoAttachment = theXmlDocument.CreateElement("FormatoAttachment");
                            theFormatoAttachment.InnerText = allegati.FormatoAttachment;
                            theAllegati.AppendChild(theFormatoAttachment);

                            checkpoint = 584;
                        }

                        if (allegati.DescrizioneAttachment != null)
                        {
                            XmlNode theDescrizioneAttachment = theXmlDocument.CreateElement("DescrizioneAttachment");
                            theDescrizioneAttachment.InnerText = allegati.DescrizioneAttachment;
                            theAllegati.AppendChild(theDescrizioneAttachment);

                            checkpoint = 585;
                        }

                        // A null byte array writes no Attachment element; an empty array gives an
                        // empty element.
                        if (allegati.Attachment != null)
                        {
                            XmlNode theAttachment = theXmlDocument.CreateElement("Attachment");
                            // Attachment bytes are Base64-encoded into the element text.
                            theAttachment.InnerText = Convert.ToBase64String(allegati.Attachment);
                            theAllegati.AppendChild(theAttachment);

                            checkpoint = 586;
                        }
                    }
                    checkpoint = 600;
                }

                // HTML is produced from the finished document. A transformation failure is
                // rethrown so the whole call returns false and drops the XML too.
                if (theGenerateHtml)
                {
                    // GetHtmlStringFromXmlDocument picks its stylesheet from this object's fields
                    // and transforms the document just built.
                    if (!this.GetHtmlStringFromXmlDocument(theXmlDocument, out theHtmlString, out theErrorMessage))
                    {
                        throw new Exception(theErrorMessage);
                    }
                }

                checkpoint = 700;
                // On success the message is the empty string, not null.
                theErrorMessage = "";
                // The document, and the HTML when requested, reach the caller only on this path.
                return true;
            }

            catch (Exception ex)
            {
                // On failure both outputs are nulled, so callers never get a half-built document.
                theXmlDocument = null;
                theHtmlString = null;
                // The message carries the last checkpoint reached, so a failure can be traced to
                // the block between that checkpoint and the next. Checkpoint numbers are only
                // markers; they need not be unique or in order.
                theErrorMessage = (string)(ex.Message + " (Dopo checkpoint " + checkpoint.ToString() + ")");

                return false;
            }
        }

        /// <summary>
        /// Fills this object from a FatturaElettronica document. Each section is checked first and
        /// then read, so a missing required node throws before that section's model object is
        /// replaced. Sections read earlier stay assigned when a later one fails. Queries use
        /// unprefixed names, so they match header and body elements that are in no namespace, as
        /// this class writes them.
        /// </summary>
        public bool GetFatturaFromXml(XmlDocument theXmlDocument, out string theErrorMessage)
        {
            // Unlike GetXml, success leaves this null rather than "".
            theErrorMessage = null;
            int checkpoint = 0;
            // Every check below throws on failure, and the catch at the end turns that into false
            // with a message, so a malformed document never raises an exception to the caller.
            try
            {
                // `//` finds the first matching node anywhere, so with several bodies only the
                // first FatturaElettronicaBody is used.
                XmlNode theFatturaHeader = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader");
                // Header and body are both required. Their absence throws while the checkpoint is
                // still 0.
                XmlNode theFatturaBody = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody");

                if (theFatturaHeader == null)
                    throw new Exception("Nodo 'FatturaElettronicaHeader' mancante");

                if (theFatturaBody == null)
                    throw new Exception("Nodo 'FatturaElettronicaBody' mancante");

                checkpoint = 10;
                // Every query restarts from the whole document with "//", so each path picks the
                // first match found anywhere, not necessarily under one particular header.
                XmlNode theDatiTrasmissione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione");
                XmlNode theCedentePrestatore = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore");
                XmlNode theCessionarioCommittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente");
                // The container node is fetched, but only its DatiAnagrafici decides further down
                // whether a third party is read.
                XmlNode theTerzoIntermediarioOSoggettoEmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente");
                XmlNode theTerzoIntermediarioOSoggettoEmittenteDatiAnagrafici = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici");

                XmlNode theSoggettoEmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/SoggettoEmittente");

                XmlNode theDatiGenerali = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali");
                XmlNode theDatiBeniServizi = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiBeniServizi");
                // SelectNodes returns a list for DatiPagamento and Allegati, empty when there are
                // none.
                XmlNodeList theListaOccorrenzeDatiPagamento = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiPagamento");
                XmlNodeList theListaOccorrenzeAllegati = theXmlDocument.SelectNodes("//FatturaElettronicaBody/Allegati");

                // These five sections are required; TerzoIntermediarioOSoggettoEmittente,
                // SoggettoEmittente, DatiPagamento and Allegati are optional.
                if (theDatiTrasmissione == null)
                    throw new Exception("Nodo 'DatiTrasmissione' mancante");

                if (theCedentePrestatore == null)
                    throw new Exception("Nodo 'CedentePrestatore' mancante");

                if (theCessionarioCommittente == null)
                    throw new Exception("Nodo 'CessionarioCommittente' mancante");

                if (theDatiGenerali == null)
                    throw new Exception("Nodo 'DatiGenerali' mancante");

                if (theDatiBeniServizi == null)
                    throw new Exception("Nodo 'DatiBeniServizi' mancante");

                checkpoint = 20;
                XmlNode theIdTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/IdTrasmittente");
                XmlNode theProgressivoInvio = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ProgressivoInvio");
                XmlNode theFormatoTrasmissione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/FormatoTrasmissione");
                XmlNode theCodiceDestinatario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/CodiceDestinatario");
                XmlNode thePECDestinatario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/PECDestinatario");
                XmlNode theContattiTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ContattiTrasmittente");

                checkpoint = 30;
                // IdTrasmittente must exist. Its IdPaese and IdCodice are checked separately at
                // checkpoint 50.
                if (theIdTrasmittente == null)
                    throw new Exception("Nodo 'IdTrasmittente' mancante");

                if (theProgressivoInvio == null)
                    throw new Exception("Nodo 'ProgressivoInvio' mancante");
                else if (theProgressivoInvio.InnerText == null || theProgressivoInvio.InnerText == "")
                    throw new Exception("Valore del Nodo 'ProgressivoInvio' mancante");

                // FormatoTrasmissione must be non-empty text. Its conversion to the model value
                // happens only after all transmission checks pass.
                if (theFormatoTrasmissione == null)
                    throw new Exception("Nodo 'FormatoTrasmissione' mancante");
                else if (theFormatoTrasmissione.InnerText == null || theFormatoTrasmissione.InnerText == "")
                    throw new Exception("Valore del Nodo 'FormatoTrasmissione' mancante");

                if (theCodiceDestinatario == null)
                    throw new Exception("Nodo 'CodiceDestinatario' mancante");
                else if (theCodiceDestinatario.InnerText == null || theCodiceDestinatario.InnerText == "")
                    throw new Exception("Valore del Nodo 'CodiceDestinatario' mancante");

                checkpoint = 40;
                XmlNode theIdPaeseTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/IdTrasmittente/IdPaese");
                XmlNode theIdCodiceTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/IdTrasmittente/IdCodice");

                XmlNode theTelefono = null;
                XmlNode theEmail = null;

                // Contacts are looked up only when their container exists; otherwise both stay
                // null and nothing is read.
                if (theContattiTrasmittente != null)
                {
                    theTelefono = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ContattiTrasmittente/Telefono");
                    theEmail = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ContattiTrasmittente/Email");
                }

                checkpoint = 50;
                if (theIdPaeseTrasmittente == null)
                    throw new Exception("Nodo 'IdTrasmittente/IdPaese' mancante");

                else if (theIdPaeseTrasmittente.InnerText == null || theIdPaeseTrasmittente.InnerText == "")
                    throw new Exception("Valore del Nodo 'IdTrasmittente/IdPaese' mancante");

                if (theIdCodiceTrasmittente == null)
                    throw new Exception("Nodo 'IdTrasmittente/IdCodice' mancante");
                else if (theIdCodiceTrasmittente.InnerText == null || theIdCodiceTrasmittente.InnerText == "")
                    throw new Exception("Valore del Nodo 'IdTrasmittente/IdCodice' mancante");

                checkpoint = 60;
                // Fresh objects replace whatever the instance held before. PECDestinatario and
                // contacts stay null when absent or empty.
                this.DatiTrasmissione = new DatiTrasmissione();
                // ContattiTrasmittente is always created, even without contacts in the XML,
                // because GetXml reads it without a null check.
                this.DatiTrasmissione.IdTrasmittente = new IdTrasmittente();
                this.DatiTrasmissione.ContattiTrasmittente = new ContattiTrasmittente();

                checkpoint = 70;
                // All required transmission values were checked above, so these assignments copy
                // non-empty text.
                this.DatiTrasmissione.IdTrasmittente.IdPaese = theIdPaeseTrasmittente.InnerText;
                this.DatiTrasmissione.IdTrasmittente.IdCodice = theIdCodiceTrasmittente.InnerText;
                this.DatiTrasmissione.ProgressivoInvio = theProgressivoInvio.InnerText;
                // The format text goes through ConvertiStringaFormatoTrasmissione. Any exception
                // it throws returns false and reports checkpoint 70.
                this.DatiTrasmissione.FormatoTrasmissione = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiTrasmissione.ConvertiStringaFormatoTrasmissione(theFormatoTrasmissione.InnerText);
                this.DatiTrasmissione.CodiceDestinatario = theCodiceDestinatario.InnerText;

                checkpoint = 80;
                // PECDestinatario is read whatever CodiceDestinatario holds, while GetXml writes
                // it back only when CodiceDestinatario is "0000000".
                if (thePECDestinatario != null)
                {
                    // `&` evaluates both sides. That is harmless here because InnerText is never
                    // null for an element.
                    if (thePECDestinatario.InnerText != null & thePECDestinatario.InnerText != "")
                    {
                        this.DatiTrasmissione.PECDestinatario = thePECDestinatario.InnerText;
                    }
                }

                if (theTelefono != null)
                {
                    if (theTelefono.InnerText != null & theTelefono.InnerText != "")
                    {
                        this.DatiTrasmissione.ContattiTrasmittente.Telefono = theTelefono.InnerText;
                    }
                }

                if (theEmail != null)
                {
                    if (theEmail.InnerText != null & theEmail.InnerText != "")
                    {
                        this.DatiTrasmissione.ContattiTrasmittente.Email = theEmail.InnerText;
                    }
                }

                checkpoint = 90;
                XmlNode theDatiAnagraficiCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici");
                XmlNode theSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede");
                XmlNode theStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione");
                XmlNode theIscrizioneREA = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA");
                XmlNode theContattiCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti");
                XmlNode theRiferimentoAmministrazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/RiferimentoAmministrazione");

                checkpoint = 100;
                // DatiAnagrafici and Sede are required for the seller; StabileOrganizzazione,
                // IscrizioneREA, Contatti and RiferimentoAmministrazione are optional.
                if (theDatiAnagraficiCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici' mancante");

                if (theSedeCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/Sede' mancante");

                checkpoint = 110;
                XmlNode theIdFiscaleIVACedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/IdFiscaleIVA");
                XmlNode theIdPaeseCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese");
                XmlNode theIdCodiceCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdCodice");
                XmlNode theCodiceFiscaleCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/CodiceFiscale");
                XmlNode theAnagraficaCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica");
                XmlNode theDenominazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Denominazione");
                XmlNode theNomeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Nome");
                XmlNode theCognomeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Cognome");
                XmlNode theTitoloCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Titolo");
                XmlNode theCodEORICedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/CodEORI");
                XmlNode theAlboProfessionaleCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/AlboProfessionale");
                XmlNode theProvinciaAlboCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/ProvinciaAlbo");
                XmlNode theNumeroIscrizioneAlboCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/NumeroIscrizioneAlbo");
                XmlNode theDataIscrizioneAlboCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/DataIscrizioneAlbo");
                XmlNode theRegimeFiscaleCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/RegimeFiscale");

                checkpoint = 120;
                // The seller must have IdFiscaleIVA with non-empty IdPaese and IdCodice. A
                // CodiceFiscale alone does not satisfy this check.
                if (theIdFiscaleIVACedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA' mancante");

                if (theIdPaeseCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");
                else if (theIdPaeseCedente.InnerText == null || theIdPaeseCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");

                if (theIdCodiceCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante");
                else if (theIdCodiceCedente.InnerText == null || theIdCodiceCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante");

                checkpoint = 130;
                if (theAnagraficaCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica' mancante");

                // At least one of Denominazione, Nome or Cognome must exist. When Denominazione is
                // present, Nome and Cognome are not checked or read.
                if ((theDenominazioneCedente == null) && (theNomeCedente == null) && (theCognomeCedente == null))
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Denominazione' oppure '/Nome e /Cognome' mancante");

                // With Denominazione present, Nome and Cognome are neither checked nor read.
                if (theDenominazioneCedente != null)
                {
                    // Only null is rejected for Denominazione, and InnerText is never null, so an
                    // empty Denominazione passes. It is then left unset at 1839.
                    if (theDenominazioneCedente.InnerText == null)
                        throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Denominazione' mancante");
                }
                else if (theNomeCedente != null)
                {
                    // A present Nome must be non-empty.
                    if (theNomeCedente.InnerText == null || theNomeCedente.InnerText == "")
                        throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Nome' mancante");
                }

                // Cognome is checked independently of Nome, so Nome without Cognome, or Cognome
                // without Nome, passes as long as the present one is non-empty.
                if (theDenominazioneCedente == null && theCognomeCedente != null)
                {
                    if (theCognomeCedente.InnerText == null || theCognomeCedente.InnerText == "")
                        throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Cognome' mancante");
                }

                // RegimeFiscale is required and must be non-empty.
                if (theRegimeFiscaleCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");
                else if (theRegimeFiscaleCedente.InnerText == null || theRegimeFiscaleCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/RegimeFiscale' mancante");

                checkpoint = 140;
                XmlNode theIndirizzoSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Indirizzo");
                XmlNode theNumeroCivicoSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/NumeroCivico");
                XmlNode theCAPSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/CAP");
                XmlNode theComuneSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Comune");
                XmlNode theProvinciaSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Provincia");
                XmlNode theNazioneSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Nazione");

                checkpoint = 150;
                // Indirizzo, CAP, Comune and Nazione of the seat must be present and non-empty;
                // NumeroCivico and Provincia are optional.
                if (theIndirizzoSedeCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/Sede/Indirizzo' mancante");
                else if (theIndirizzoSedeCedente.InnerText == null || theIndirizzoSedeCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/Indirizzo' mancante");

                if (theCAPSedeCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/Sede/CAP' mancante");
                else if (theCAPSedeCedente.InnerText == null || theCAPSedeCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/CAP' mancante");

                checkpoint = 160;
                if (theComuneSedeCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/Sede/Comune' mancante");
                else if (theComuneSedeCedente.InnerText == null || theComuneSedeCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/Comune' mancante");

                if (theNazioneSedeCedente == null)
                    throw new Exception("Nodo 'CedentePrestatore/Sede/Nazione' mancante");
                else if (theNazioneSedeCedente.InnerText == null || theNazioneSedeCedente.InnerText == "")
                    throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/Nazione' mancante");

                checkpoint = 170;
                // These are queried unconditionally but only used when the StabileOrganizzazione
                // container exists.
                XmlNode theUfficioStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Indirizzo");
                XmlNode theNumeroCivicoStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/NumeroCivico");
                XmlNode theCAPStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/CAP");
                XmlNode theComuneStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Comune");
                XmlNode theProvinciaStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Provincia");
                XmlNode theNazioneStabileOrganizzazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Nazione");

                checkpoint = 180;
                // A non-Italian seller must have StabileOrganizzazione. The comparison is
                // case-sensitive against "IT".
                if (theNazioneSedeCedente.InnerText != "IT" && theStabileOrganizzazione == null)
                    throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione' mancante");

                // When a StabileOrganizzazione is present, whatever the country, it needs
                // non-empty Indirizzo, CAP, Comune and Nazione.
                if (theStabileOrganizzazione != null)
                {
                    if (theUfficioStabileOrganizzazione == null)
                        throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/Indirizzo' mancante");
                    else if (theUfficioStabileOrganizzazione.InnerText == null || theUfficioStabileOrganizzazione.InnerText == "")
                        throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/Indirizzo' mancante");

                    if (theCAPStabileOrganizzazione == null)
                        throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/CAP' mancante");
                    else if (theCAPStabileOrganizzazione.InnerText == null || theCAPStabileOrganizzazione.InnerText == "")
                        throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/CAP' mancante");

                    checkpoint = 190;
                    if (theComuneStabileOrganizzazione == null)
                        throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/Comune' mancante");
                    else if (theComuneStabileOrganizzazione.InnerText == null || theComuneStabileOrganizzazione.InnerText == "")
                        throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/Comune' mancante");

                    if (theNazioneStabileOrganizzazione == null)
                        throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/Nazione' mancante");
                    else if (theNazioneStabileOrganizzazione.InnerText == null || theNazioneStabileOrganizzazione.InnerText == "")
                        throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/Nazione' mancante");
                }

                checkpoint = 200;
                XmlNode theUfficioREA = null;
                XmlNode theNumeroREAPIVA = null;
                XmlNode theCapitaleSocialeCedente = null;
                XmlNode theSocioUnicoCedente = null;
                XmlNode theStatoLiquidazione = null;
                // REA children are looked up only when the container exists; otherwise all five
                // stay null.
                if (theIscrizioneREA != null)
                {
                    theUfficioREA = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/Ufficio");
                    theNumeroREAPIVA = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/NumeroREA");
                    theCapitaleSocialeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/CapitaleSociale");
                    theSocioUnicoCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/SocioUnico");
                    theStatoLiquidazione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/StatoLiquidazione");
                }

                checkpoint = 210;
                XmlNode theTelefonoCedente = null;
                XmlNode theFaxCedente = null;
                XmlNode theEmailCedente = null;
                if (theContattiCedente != null)
                {
                    theTelefonoCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti/Telefono");
                    theFaxCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti/Fax");
                    theEmailCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti/Email");
                }

                checkpoint = 220;
                // The seller section is replaced only now, after every seller check has passed.
                // DatiTrasmissione already holds the new data at this point.
                this.CedentePrestatore = new CedentePrestatore();
                this.CedentePrestatore.DatiAnagraficiCedente = new DatiAnagraficiCedente();
                this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA = new IdFiscaleIVA();
                this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica = new Anagrafica();
                this.CedentePrestatore.Sede = new Sede();
                // StabileOrganizzazione, IscrizioneREA and ContattiCedente are always created,
                // even when absent from the XML. Writing the model back relies on IscrizioneREA
                // and ContattiCedente being non-null.
                this.CedentePrestatore.StabileOrganizzazione = new StabileOrganizzazione();
                this.CedentePrestatore.IscrizioneREA = new IscrizioneREA();
                this.CedentePrestatore.ContattiCedente = new ContattiCedente();

                checkpoint = 240;
                this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese = theIdPaeseCedente.InnerText;
                this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice = theIdCodiceCedente.InnerText;

                checkpoint = 245;
                if (theCodiceFiscaleCedente != null)
                {
                    if (theCodiceFiscaleCedente.InnerText != null && theCodiceFiscaleCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale = theCodiceFiscaleCedente.InnerText;
                    }
                }

                // Denominazione is set only when non-empty. When the Denominazione node exists,
                // Nome, Cognome and Titolo are skipped even if present.
                if (theDenominazioneCedente != null)
                {
                    if (theDenominazioneCedente.InnerText != null && theDenominazioneCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione = theDenominazioneCedente.InnerText;
                    }
                }

                if (theDenominazioneCedente == null)
                {
                    if (theNomeCedente != null && theNomeCedente.InnerText != null && theNomeCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome = theNomeCedente.InnerText;
                    }
                }

                if (theDenominazioneCedente == null)
                {
                    if (theCognomeCedente != null && theCognomeCedente.InnerText != null && theCognomeCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome = theCognomeCedente.InnerText;
                    }
                }

                if (theDenominazioneCedente == null)
                {
                    if (theTitoloCedente != null && theTitoloCedente.InnerText != null && theTitoloCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo = theTitoloCedente.InnerText;
                    }
                }

                if (theCodEORICedente != null)
                {
                    if (theCodEORICedente.InnerText != null && theCodEORICedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI = theCodEORICedente.InnerText;
                    }
                }

                if (theAlboProfessionaleCedente != null)
                {
                    if (theAlboProfessionaleCedente.InnerText != null && theAlboProfessionaleCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale = theAlboProfessionaleCedente.InnerText;
                    }
                }

                if (theProvinciaAlboCedente != null)
                {
                    if (theProvinciaAlboCedente.InnerText != null && theProvinciaAlboCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo = theProvinciaAlboCedente.InnerText;
                    }
                }

                if (theNumeroIscrizioneAlboCedente != null)
                {
                    if (theNumeroIscrizioneAlboCedente.InnerText != null && theNumeroIscrizioneAlboCedente.InnerText != "")
                    {
                        this.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo = theNumeroIscrizioneAlboCedente.InnerText;
                    }
                }

                if (theDataIscrizioneAlboCedente != null)
                {
                    if (theDataIscrizioneAlboCedente.InnerText != null && theDataIscrizioneAlboCedente.InnerText != "")
                    {
                        // Convert.ToDateTime parses with the current culture. An ISO "yyyy-MM-dd"
                        // value such as "2019-03-05" reads as 5 March 2019 on common cultures.
                        this.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo = Convert.ToDateTime(theDataIscrizioneAlboCedente.InnerText);
                    }
                }

                checkpoint = 255;
                // RegimeFiscale text is converted by ConvertiStringaRegimeFiscale. Any exception
                // there returns false and reports checkpoint 255.
                this.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaRegimeFiscale(theRegimeFiscaleCedente.InnerText);

                checkpoint = 260;
                this.CedentePrestatore.Sede.Indirizzo = theIndirizzoSedeCedente.InnerText;

                if (theNumeroCivicoSedeCedente != null)
                {
                    if (theNumeroCivicoSedeCedente.InnerText != null && theNumeroCivicoSedeCedente.InnerText != "")
                    {
                        this.CedentePrestatore.Sede.NumeroCivico = theNumeroCivicoSedeCedente.InnerText;
                    }
                }

                // CAP and Comune were checked non-empty and are copied directly.
                this.CedentePrestatore.Sede.CAP = theCAPSedeCedente.InnerText;
                this.CedentePrestatore.Sede.Comune = theComuneSedeCedente.InnerText;

                // Provincia is taken even when empty, so an empty element gives "" instead of
                // null.
                if (theProvinciaSedeCedente != null)
                {
                    this.CedentePrestatore.Sede.Provincia = theProvinciaSedeCedente.InnerText;
                }

                this.CedentePrestatore.Sede.Nazione = theNazioneSedeCedente.InnerText;

                checkpoint = 270;
                if (theStabileOrganizzazione != null)
                {
                    // Indirizzo of the establishment was validated because the container is
                    // present, so it is copied directly.
                    this.CedentePrestatore.StabileOrganizzazione.Indirizzo = theUfficioStabileOrganizzazione.InnerText;

                    if (theNumeroCivicoStabileOrganizzazione != null)
                    {
                        if (theNumeroCivicoStabileOrganizzazione.InnerText != null && theNumeroCivicoStabileOrganizzazione.InnerText != "")
                        {
                            this.CedentePrestatore.StabileOrganizzazione.NumeroCivico = theNumeroCivicoStabileOrganizzazione.InnerText;
                        }
                    }

                    this.CedentePrestatore.StabileOrganizzazione.CAP = theCAPStabileOrganizzazione.InnerText;
                    this.CedentePrestatore.StabileOrganizzazione.Comune = theComuneStabileOrganizzazione.InnerText;

                    if (theProvinciaStabileOrganizzazione != null)
                        this.CedentePrestatore.StabileOrganizzazione.Provincia = theProvinciaStabileOrganizzazione.InnerText;

                    this.CedentePrestatore.StabileOrganizzazione.Nazione = theNazioneStabileOrganizzazione.InnerText;

                    checkpoint = 280;
                }

                checkpoint = 290;
                // REA values are set only when non-empty. With no IscrizioneREA in the XML, all
                // stay at the new object's defaults.
                if (theUfficioREA != null && theUfficioREA.InnerText != null && theUfficioREA.InnerText != "")
                {
                    this.CedentePrestatore.IscrizioneREA.Ufficio = theUfficioREA.InnerText;
                }

                if (theNumeroREAPIVA != null && theNumeroREAPIVA.InnerText != null && theNumeroREAPIVA.InnerText != "")
                {
                    this.CedentePrestatore.IscrizioneREA.NumeroREA = theNumeroREAPIVA.InnerText;
                }

                if (theCapitaleSocialeCedente != null)
                {
                    if (theCapitaleSocialeCedente.InnerText != null && theCapitaleSocialeCedente.InnerText != "")
                    {
                        // The XML dot decimal is read with the invariant culture, whatever the
                        // current one. Example: "1500.50" gives 1500.50.
                        this.CedentePrestatore.IscrizioneREA.CapitaleSociale = Convert.ToDecimal(theCapitaleSocialeCedente.InnerText, CultureInfo.InvariantCulture);
                    }
                }

                if (theSocioUnicoCedente != null)
                {
                    if (theSocioUnicoCedente.InnerText != null && theSocioUnicoCedente.InnerText != "")
                    {
                        // SocioUnico and StatoLiquidazione texts go through their own converters.
                        // An exception there returns false and reports checkpoint 290.
                        this.CedentePrestatore.IscrizioneREA.SocioUnico = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.IscrizioneREA.ConvertiStringaSocioUnico(theSocioUnicoCedente.InnerText);
                    }
                }

                if (theStatoLiquidazione != null)
                {
                    if (theStatoLiquidazione.InnerText != null && theStatoLiquidazione.InnerText != "")
                    {
                        this.CedentePrestatore.IscrizioneREA.StatoLiquidazione = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.IscrizioneREA.ConvertiStringaStatoLiquidazione(theStatoLiquidazione.InnerText);
                    }
                }

                checkpoint = 300;
                if (theTelefonoCedente != null)
                {
                    if (theTelefonoCedente.InnerText != null && theTelefonoCedente.InnerText != "")
                    {
                        this.CedentePrestatore.ContattiCedente.Telefono = theTelefonoCedente.InnerText;
                    }
                }

                if (theFaxCedente != null)
                {
                    if (theFaxCedente.InnerText != null && theFaxCedente.InnerText != "")
                    {
                        this.CedentePrestatore.ContattiCedente.Fax = theFaxCedente.InnerText;
                    }
                }

                if (theEmailCedente != null)
                {
                    if (theEmailCedente.InnerText != null && theEmailCedente.InnerText != "")
                    {
                        this.CedentePrestatore.ContattiCedente.Email = theEmailCedente.InnerText;
                    }
                }

                checkpoint = 310;
                if (theRiferimentoAmministrazioneCedente != null)
                {
                    if (theRiferimentoAmministrazioneCedente.InnerText != null && theRiferimentoAmministrazioneCedente.InnerText != "")
                    {
                        this.CedentePrestatore.RiferimentoAmministrazione = theRiferimentoAmministrazioneCedente.InnerText;
                    }
                    checkpoint = 315;
                }

                checkpoint = 320;
                XmlNode theDatiAnagraficiCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici");
                XmlNode theSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede");

                checkpoint = 330;
                if (theDatiAnagraficiCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici' mancante");

                if (theSedeCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/Sede' mancante");

                checkpoint = 340;
                XmlNode theIdFiscaleIVAcess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA");
                XmlNode theCodiceFiscaleCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/CodiceFiscale");
                XmlNode theAnagraficaCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica");

                checkpoint = 350;
                // The buyer needs at least one of IdFiscaleIVA or CodiceFiscale. Either is enough,
                // and both may be present.
                if (theIdFiscaleIVAcess == null && theCodiceFiscaleCess == null)
                    throw new Exception("Nodi 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA' e ''CessionarioCommittente/DatiAnagrafici/CodiceFiscale'' entrambi mancanti");

                if (theAnagraficaCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica' mancante");

                XmlNode theIdPaeseCess = null;
                XmlNode theIdCodiceCess = null;

                if (theIdFiscaleIVAcess != null)
                {
                    theIdPaeseCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdPaese");
                    theIdCodiceCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdCodice");
                }

                if (theIdFiscaleIVAcess != null)
                {
                    if (theIdPaeseCess == null)
                        throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");
                    else if (theIdPaeseCess.InnerText == null || theIdPaeseCess.InnerText == "")
                        throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");

                    if (theIdCodiceCess == null)
                        throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante");
                    else if (theIdCodiceCess.InnerText == null || theIdCodiceCess.InnerText == "")
                        throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante");
                }

                checkpoint = 360;
                XmlNode theDenominazioneCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Denominazione");
                XmlNode theNomeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Nome");
                XmlNode theCognomeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Cognome");
                XmlNode theTitoloCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Titolo");
                XmlNode theCodEORICess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/CodEORI");

                checkpoint = 370;
                if (theDenominazioneCess == null && theNomeCess == null && theCognomeCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Denominazione' oppure '/Nome e /Cognome' mancante");

                if (theDenominazioneCess != null)
                {
                    if (theDenominazioneCess.InnerText == null)
                        throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Denominazione' mancante");
                }
                else if (theNomeCess != null)
                {
                    if (theNomeCess.InnerText == null || theNomeCess.InnerText == "")
                        throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Nome' mancante");
                }

                if (theDenominazioneCess == null && theCognomeCess != null)
                {
                    if (theCognomeCess.InnerText == null || theCognomeCess.InnerText == "")
                        throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Cognome' mancante");
                }

                checkpoint = 380;
                XmlNode theUfficioSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Indirizzo");
                XmlNode theNumeroCivicoSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/NumeroCivico");
                XmlNode theCAPSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/CAP");
                XmlNode theComuneSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Comune");
                XmlNode theProvinciaSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Provincia");
                XmlNode theNazioneSedeCess = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Nazione");

                checkpoint = 390;
                // Indirizzo, CAP and Comune are required for the buyer. Nazione is not, because a
                // fallback is applied when it is read.
                if (theUfficioSedeCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/Sede/Indirizzo' mancante");
                else if (theUfficioSedeCess.InnerText == null || theUfficioSedeCess.InnerText == "")
                    throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/Indirizzo' mancante");

                if (theCAPSedeCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/Sede/CAP' mancante");
                else if (theCAPSedeCess.InnerText == null || theCAPSedeCess.InnerText == "")
                    throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/CAP' mancante");

                if (theComuneSedeCess == null)
                    throw new Exception("Nodo 'CessionarioCommittente/Sede/Comune' mancante");
                else if (theComuneSedeCess.InnerText == null || theComuneSedeCess.InnerText == "")
                    throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/Comune' mancante");

                checkpoint = 400;
                // The buyer section is replaced only after its checks; the seller has already been
                // replaced.
                this.CessionarioCommittente = new CessionarioCommittente();
                this.CessionarioCommittente.DatiAnagrafici = new DatiAnagrafici();
                this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA = new IdFiscaleIVA();
                this.CessionarioCommittente.DatiAnagrafici.Anagrafica = new Anagrafica();
                this.CessionarioCommittente.Sede = new Sede();

                checkpoint = 410;
                if (theIdFiscaleIVAcess != null)
                {
                    if (theIdPaeseCess != null)
                    {
                        if (theIdPaeseCess.InnerText != null && theIdPaeseCess.InnerText != "")
                            this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese = theIdPaeseCess.InnerText;
                    }

                    if (theIdCodiceCess != null)
                    {
                        if (theIdCodiceCess.InnerText != null && theIdCodiceCess.InnerText != "")
                            this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice = theIdCodiceCess.InnerText;
                    }
                }

                // Both IdFiscaleIVA and CodiceFiscale are read when present, but GetXml writes
                // back only one of them, preferring IdFiscaleIVA when IdCodice is filled.
                if (theCodiceFiscaleCess != null)
                {
                    if (theCodiceFiscaleCess.InnerText != null && theCodiceFiscaleCess.InnerText != "")
                        this.CessionarioCommittente.DatiAnagrafici.CodiceFiscale = theCodiceFiscaleCess.InnerText;
                }

                checkpoint = 420;
                if (theDenominazioneCess != null)
                {
                    if (theDenominazioneCess.InnerText != null && theDenominazioneCess.InnerText != "")
                        this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione = theDenominazioneCess.InnerText;
                }

                if (theDenominazioneCess == null)
                {
                    if (theNomeCess != null)
                    {
                        if (theNomeCess.InnerText != null && theNomeCess.InnerText != "")
                            this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome = theNomeCess.InnerText;
                    }
                }

                if (theDenominazioneCess == null)
                {
                    if (theCognomeCess != null)
                    {
                        if (theCognomeCess.InnerText != null && theCognomeCess.InnerText != "")
                            this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome = theCognomeCess.InnerText;
                    }
                }

                if (theDenominazioneCess == null)
                {
                    if (theTitoloCess != null)
                    {
                        if (theTitoloCess.InnerText != null && theTitoloCess.InnerText != "")
                            this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo = theTitoloCess.InnerText;
                    }
                }

                if (theCodEORICess != null)
                {
                    if (theCodEORICess.InnerText != null && theCodEORICess.InnerText != "")
                        this.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI = theCodEORICess.InnerText;
                }

                checkpoint = 430;
                this.CessionarioCommittente.Sede.Indirizzo = theUfficioSedeCess.InnerText;

                if (theNumeroCivicoSedeCess != null)
                {
                    if (theNumeroCivicoSedeCess.InnerText != null && theNumeroCivicoSedeCess.InnerText != "")
                        this.CessionarioCommittente.Sede.NumeroCivico = theNumeroCivicoSedeCess.InnerText;
                }

                this.CessionarioCommittente.Sede.CAP = theCAPSedeCess.InnerText;
                this.CessionarioCommittente.Sede.Comune = theComuneSedeCess.InnerText;

                if (theProvinciaSedeCess != null)
                {
                    if (theProvinciaSedeCess.InnerText != null && theProvinciaSedeCess.InnerText != "")
                        this.CessionarioCommittente.Sede.Provincia = theProvinciaSedeCess.InnerText;
                }

                // When Nazione is absent or empty, it falls back to the IdPaese of the buyer's
                // IdFiscaleIVA, and then to "IT". Example: no Nazione and IdPaese "DE" gives "DE".
                if ((theNazioneSedeCess == null) || ((theNazioneSedeCess != null) && (theNazioneSedeCess.InnerText == null || theNazioneSedeCess.InnerText == "")))
                {
                    if ((theIdPaeseCess == null) || ((theIdPaeseCess != null) && (theIdPaeseCess.InnerText == null || theIdPaeseCess.InnerText == "")))
                        this.CessionarioCommittente.Sede.Nazione = "IT";
                    else
                        this.CessionarioCommittente.Sede.Nazione = theIdPaeseCess.InnerText;
                }
                else
                {
                    this.CessionarioCommittente.Sede.Nazione = theNazioneSedeCess.InnerText;
                }
                checkpoint = 440;

                checkpoint = 445;
                bool ciSaranoTerzi = false;
                // Cleared before the checks, so a failure inside the third-party block leaves it
                // null rather than holding the previous value.
                this.TerzoIntermediarioOSoggettoEmittente = null;
                // The third party is read only when its DatiAnagrafici exists. SoggettoEmittente
                // is read only in that case too, mirroring the rule used when writing.
                if (theTerzoIntermediarioOSoggettoEmittenteDatiAnagrafici != null)
                {
                    ciSaranoTerzi = true;
                    XmlNode theIdFiscaleIVATerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA");
                    XmlNode theCodiceFiscaleTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/CodiceFiscale");
                    XmlNode theAnagraficaTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica");

                    if (theIdFiscaleIVATerzo == null && theCodiceFiscaleTerzo == null)
                        throw new Exception("Nodi 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA' e ''TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/CodiceFiscale'' entrambi mancanti");

                    if (theAnagraficaTerzo == null)
                        throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica' mancante");

                    XmlNode theIdPaeseTerzo = null;
                    XmlNode theIdCodiceTerzo = null;
                    if (theIdFiscaleIVATerzo != null)
                    {
                        theIdPaeseTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdPaese");
                        theIdCodiceTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdCodice");
                    }

                    // When present, IdFiscaleIVA of the third party needs both a non-empty IdPaese
                    // and a non-empty IdCodice.
                    if (theIdFiscaleIVATerzo != null)
                    {
                        if (theIdPaeseTerzo == null)
                            throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");
                        else if (theIdPaeseTerzo.InnerText == null || theIdPaeseTerzo.InnerText == "")
                            throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante");

                        if (theIdCodiceTerzo == null)
                            throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante");
                        else if (theIdCodiceTerzo.InnerText == null || theIdCodiceTerzo.InnerText == "")
                            throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante");
                    }

                    XmlNode theDenominazioneTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Denominazione");
                    XmlNode theNomeTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Nome");
                    XmlNode theCognomeTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Cognome");
                    XmlNode theTitoloTerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Titolo");
                    XmlNode theCodEORITerzo = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/CodEORI");

                    if (theDenominazioneTerzo == null && theNomeTerzo == null && theCognomeTerzo == null)
                        throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Denominazione' oppure '/Nome e /Cognome' mancante");

                    if (theDenominazioneTerzo != null)
                    {
                        if (theDenominazioneTerzo.InnerText == null)
                            throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Denominazione' mancante");
                    }
                    else
                    {
                        if (theNomeTerzo != null)
                        {
                            if (theNomeTerzo.InnerText == null || theNomeTerzo.InnerText == "")
                                throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Nome' mancante");
                        }
                    }

                    if (theDenominazioneTerzo == null)
                    {
                        if (theCognomeTerzo != null)
                        {
                            if (theCognomeTerzo.InnerText == null || theCognomeTerzo.InnerText == "")
                                throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Cognome' mancante");
                        }
                    }

                    checkpoint = 450;
                    this.TerzoIntermediarioOSoggettoEmittente = new TerzoIntermediarioOSoggettoEmittente();
                    this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici = new DatiAnagrafici();
                    this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA = new IdFiscaleIVA();
                    this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica = new Anagrafica();

                    if (theIdFiscaleIVATerzo != null)
                    {
                        if (theIdPaeseTerzo != null)
                        {
                            if (theIdPaeseTerzo.InnerText != null && theIdPaeseTerzo.InnerText != "")
                                this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdPaese = theIdPaeseTerzo.InnerText;
                        }

                        if (theIdCodiceTerzo != null)
                        {
                            if (theIdCodiceTerzo.InnerText != null && theIdCodiceTerzo.InnerText != "")
                                this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice = theIdCodiceTerzo.InnerText;
                        }
                    }

                    if (theCodiceFiscaleTerzo != null)
                    {
                        if (theCodiceFiscaleTerzo.InnerText != null && theCodiceFiscaleTerzo.InnerText != "")
                            this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale = theCodiceFiscaleTerzo.InnerText;
                    }

                    checkpoint = 452;
                    if (theDenominazioneTerzo != null)
                    {
                        if (theDenominazioneTerzo.InnerText != null && theDenominazioneTerzo.InnerText != "")
                            this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione = theDenominazioneTerzo.InnerText;
                    }

                    if (theDenominazioneTerzo == null)
                    {
                        if (theNomeTerzo != null)
                        {
                            if (theNomeTerzo.InnerText != null && theNomeTerzo.InnerText != "")
                                this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Nome = theNomeTerzo.InnerText;
                        }
                    }

                    if (theDenominazioneTerzo == null)
                    {
                        if (theCognomeTerzo != null)
                        {
                            if (theCognomeTerzo.InnerText != null && theCognomeTerzo.InnerText != "")
                                this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Cognome = theCognomeTerzo.InnerText;
                        }
                    }

                    if (theDenominazioneTerzo == null)
                    {
                        if (theTitoloTerzo != null)
                        {
                            if (theTitoloTerzo.InnerText != null && theTitoloTerzo.InnerText != "")
                                this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Titolo = theTitoloTerzo.InnerText;
                        }
                    }

                    if (theCodEORITerzo != null)
                    {
                        if (theCodEORITerzo.InnerText != null && theCodEORITerzo.InnerText != "")
                            this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.CodEORI = theCodEORITerzo.InnerText;
                    }
                }

                // SoggettoEmittente takes the element text unchanged, an empty one included.
                // Without a third party it is not read.
                if (ciSaranoTerzi == true && theSoggettoEmittente != null)
                {
                    this.SoggettoEmittente = theSoggettoEmittente.InnerText;
                }

                checkpoint = 455;
                XmlNode theDatiGeneraliDocumento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento");
                XmlNodeList theDatiOrdineAcquistoXML = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiOrdineAcquisto");
                XmlNodeList theDatiFattureCollegate = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiFattureCollegate");
                XmlNode theFatturaPrincipale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/FatturaPrincipale");

                checkpoint = 460;
                if (theDatiGeneraliDocumento == null)
                    throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento' mancante");

                checkpoint = 470;
                XmlNode theTipoDocumentoXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/TipoDocumento");
                XmlNode theDivisaXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Divisa");
                XmlNode theDataXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Data");
                XmlNode theNumeroXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Numero");
                XmlNode theDatiBolloXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiBollo");
                XmlNode theBolloVirtualeXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiBollo/BolloVirtuale");
                XmlNode theImportoBolloXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiBollo/ImportoBollo");
                XmlNode theImportoTotaleDocumentoXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/ImportoTotaleDocumento");
                XmlNode theArrotondamentoXML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Arrotondamento");
                XmlNode theArt73XML = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Art73");
                XmlNodeList theCausaleXML = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Causale");
                // Only the first DatiRitenuta is considered. DatiCassaPrevidenziale may repeat and
                // is read as a list.
                XmlNode theDatiRitenuta = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiRitenuta");
                XmlNodeList theListaDatiCassaPrevidenziale = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale");

                checkpoint = 480;
                if (theTipoDocumentoXML == null)
                    throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/TipoDocumento' mancante");
                else if (theTipoDocumentoXML.InnerText == null || theTipoDocumentoXML.InnerText == "")
                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/TipoDocumento' mancante");

                if (theDivisaXML == null)
                    throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/Divisa' mancante");
                else if (theDivisaXML.InnerText == null || theDivisaXML.InnerText == "")
                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/Divisa' mancante");

                if (theDataXML == null)
                    throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/Data' mancante");
                else if (theDataXML.InnerText == null || theDataXML.InnerText == "")
                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/Data' mancante");

                if (theNumeroXML == null)
                    throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/Numero' mancante");
                else if (theNumeroXML.InnerText == null || theNumeroXML.InnerText == "")
                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/Numero' mancante");

                // A DatiBollo element needs a non-empty BolloVirtuale; ImportoBollo is optional.
                if (theDatiBolloXML != null)
                {
                    if (theBolloVirtualeXML == null)
                        throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiBollo/BolloVirtuale' mancante");
                    else if (theBolloVirtualeXML.InnerText == null || theBolloVirtualeXML.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiBollo/BolloVirtuale' mancante");
                }

                checkpoint = 490;
                // SelectNodes never returns null, so this test always passes. An empty list simply
                // means no iterations.
                if (theDatiOrdineAcquistoXML != null)
                {
                    checkpoint = 500;
                    // Every block is validated before any of them is read into the model.
                    foreach (XmlNode theDatiOrdineAcquistoNodo in theDatiOrdineAcquistoXML)
                    {
                        bool controlloIdDocumento = false;
                        // Only direct children named IdDocumento count. A block without a
                        // non-empty IdDocumento is rejected.
                        foreach (XmlNode theDatiOrdine in theDatiOrdineAcquistoNodo.ChildNodes)
                        {
                            if (theDatiOrdine.Name == "IdDocumento")
                            {
                                if (theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                                {
                                    controlloIdDocumento = true;
                                }
                                checkpoint = 510;
                            }
                        }

                        if (controlloIdDocumento == false)
                        {
                            throw new Exception("Nodo oppure il suo Valore 'DatiGenerali/DatiOrdineAcquisto/IdDocumento' mancante");
                        }
                        checkpoint = 511;
                    }
                }

                checkpoint = 520;
                if (theDatiFattureCollegate != null)
                {
                    checkpoint = 540;
                    foreach (XmlNode theDatiFatture in theDatiFattureCollegate)
                    {
                        bool controlloIdDocumento = false;
                        foreach (XmlNode theDatiFattura in theDatiFatture.ChildNodes)
                        {
                            if (theDatiFattura.Name == "IdDocumento")
                            {
                                if (theDatiFattura.InnerText != null && theDatiFattura.InnerText != "")
                                {
                                    controlloIdDocumento = true;
                                }
                                checkpoint = 550;
                            }
                        }

                        if (controlloIdDocumento == false)
                        {
                            throw new Exception("Nodo oppure il suo Valore 'DatiGenerali/DatiFattureCollegate/IdDocumento' mancante");
                        }
                        checkpoint = 551;
                    }
                }

                checkpoint = 560;
                XmlNode theNumeroFatturaPrincipale = null;
                XmlNode theDataFatturaPrincipale = null;

                checkpoint = 580;
                if (theFatturaPrincipale != null)
                {
                    theNumeroFatturaPrincipale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/FatturaPrincipale/NumeroFatturaPrincipale");
                    theDataFatturaPrincipale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/FatturaPrincipale/DataFatturaPrincipale");
                }

                // A present FatturaPrincipale needs both a non-empty number and a non-empty date.
                if (theFatturaPrincipale != null)
                {
                    if (theNumeroFatturaPrincipale == null)
                        throw new Exception("Nodo 'DatiGenerali/FatturaPrincipale/NumeroFatturaPrincipale' mancante");
                    else if (theNumeroFatturaPrincipale.InnerText == null || theNumeroFatturaPrincipale.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/FatturaPrincipale/NumeroFatturaPrincipale' mancante");
                }

                if (theFatturaPrincipale != null)
                {
                    if (theDataFatturaPrincipale == null)
                        throw new Exception("Nodo 'DatiGenerali/FatturaPrincipale/DataFatturaPrincipale' mancante");
                    else if (theDataFatturaPrincipale.InnerText == null || theDataFatturaPrincipale.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/FatturaPrincipale/DataFatturaPrincipale' mancante");
                }
                checkpoint = 585;

                checkpoint = 590;
                XmlNode theTipoRitenuta = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/TipoRitenuta");
                XmlNode theImportoRitenuta = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/ImportoRitenuta");
                XmlNode theAliquotaRitenuta = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/AliquotaRitenuta");
                XmlNode theCausalePagamento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/CausalePagamento");

                // When DatiRitenuta exists, all four of its children must be non-empty.
                if (theDatiRitenuta != null)
                {
                    if (theTipoRitenuta == null)
                        throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/TipoRitenuta' mancante");
                    else if (theTipoRitenuta.InnerText == null || theTipoRitenuta.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/TipoRitenuta' mancante");

                    if (theImportoRitenuta == null)
                        throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/ImportoRitenuta' mancante");
                    else if (theImportoRitenuta.InnerText == null || theImportoRitenuta.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/ImportoRitenuta' mancante");

                    if (theAliquotaRitenuta == null)
                        throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/AliquotaRitenuta' mancante");
                    else if (theAliquotaRitenuta.InnerText == null || theAliquotaRitenuta.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/AliquotaRitenuta' mancante");

                    if (theCausalePagamento == null)
                        throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/CausalePagamento' mancante");
                    else if (theCausalePagamento.InnerText == null || theCausalePagamento.InnerText == "")
                        throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiRitenuta/CausalePagamento' mancante");
                }
                checkpoint = 591;

                checkpoint = 592;
                if (theListaDatiCassaPrevidenziale != null)
                {
                    foreach (XmlNode theNodoDatiCassaPrevidenziale in theListaDatiCassaPrevidenziale)
                    {
                        XmlNode theTipoCassa = null;
                        XmlNode theAliquotaCassa = null;
                        XmlNode theImportoCassa = null;
                        XmlNode theAliquotaIVA = null;

                        // Each DatiCassaPrevidenziale needs non-empty TipoCassa, AlCassa,
                        // ImportoContributoCassa and AliquotaIVA. The other known children, when
                        // present, must not be empty.
                        foreach (XmlNode theDatoCassaPrevidenziale in theNodoDatiCassaPrevidenziale.ChildNodes)
                        {
                            if (theDatoCassaPrevidenziale.Name == "TipoCassa")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/TipoCassa' mancante");

                                theTipoCassa = theDatoCassaPrevidenziale;
                            }
                            else if (theDatoCassaPrevidenziale.Name == "AlCassa")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/AlCassa' mancante");

                                theAliquotaCassa = theDatoCassaPrevidenziale;
                            }
                            else if (theDatoCassaPrevidenziale.Name == "ImportoContributoCassa")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/ImportoContributoCassa' mancante");

                                theImportoCassa = theDatoCassaPrevidenziale;
                            }
                            else if (theDatoCassaPrevidenziale.Name == "AliquotaIVA")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/AliquotaIVA' mancante");

                                theAliquotaIVA = theDatoCassaPrevidenziale;
                            }
                            else if (theDatoCassaPrevidenziale.Name == "ImponibileCassa")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/ImponibileCassa' mancante");
                            }
                            else if (theDatoCassaPrevidenziale.Name == "Ritenuta")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/Ritenuta' mancante");
                            }
                            else if (theDatoCassaPrevidenziale.Name == "Natura")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/Natura' mancante");
                            }
                            else if (theDatoCassaPrevidenziale.Name == "RiferimentoAmministrazione")
                            {
                                if (theDatoCassaPrevidenziale.InnerText == null || theDatoCassaPrevidenziale.InnerText == "")
                                    throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/RiferimentoAmministrazione' mancante");
                            }
                        }

                        if (theTipoCassa == null)
                            throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/TipoCassa' mancante");

                        if (theAliquotaCassa == null)
                            throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/AlCassa' mancante");

                        if (theImportoCassa == null)
                            throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/ImportoContributoCassa' mancante");

                        if (theAliquotaIVA == null)
                            throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiCassaPrevidenziale/AliquotaIVA' mancante");

                    }
                }
                checkpoint = 593;

                // The DatiGenerali section is replaced only after all its checks have passed.
                this.DatiGenerali = new DatiGenerali();
                this.DatiGenerali.DatiGeneraliDocumento = new DatiGeneraliDocumento();
                // DatiBollo and DatiRitenuta objects are created only when their XML element
                // exists, so they stay null otherwise.
                if (theDatiBolloXML != null)
                {
                    this.DatiGenerali.DatiGeneraliDocumento.DatiBollo = new DatiBollo();
                }

                if (theDatiRitenuta != null)
                {
                    this.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta = new DatiRitenuta();
                }

                // SelectNodes returns an empty list rather than null. So the list is always
                // created, and ListaDatiPagamento and ListaAllegati below are never null after a
                // successful read either.
                if (theListaDatiCassaPrevidenziale != null)
                {
                    this.DatiGenerali.DatiGeneraliDocumento.ListaDatiCassaPrevidenziale = new List<DatiCassaPrevidenziale>();
                }

                checkpoint = 600;
                // The required values were checked non-empty, so a failed conversion here comes
                // from the text itself and reports checkpoint 600.
                this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaTipoDocumento(theTipoDocumentoXML.InnerText);
                this.DatiGenerali.DatiGeneraliDocumento.Divisa = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiGeneraliDocumento.ConvertiStringaDivisa(theDivisaXML.InnerText);
                // Convert.ToDateTime uses the current culture, as for the Albo date.
                this.DatiGenerali.DatiGeneraliDocumento.Data = Convert.ToDateTime(theDataXML.InnerText);
                this.DatiGenerali.DatiGeneraliDocumento.Numero = theNumeroXML.InnerText;

                // Causali is always created, possibly empty. Empty Causale elements are skipped.
                if (theCausaleXML != null)
                {
                    this.DatiGenerali.DatiGeneraliDocumento.Causali = new List<string> { };
                }

                checkpoint = 610;
                if (theDatiBolloXML != null)
                {
                    // BolloVirtuale was checked non-empty above.
                    this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale = theBolloVirtualeXML.InnerText;

                    if (theImportoBolloXML != null)
                    {
                        // ImportoBollo is parsed with the invariant culture; an empty ImportoBollo
                        // element throws here and reports checkpoint 610.
                        this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo = Convert.ToDecimal(theImportoBolloXML.InnerText, CultureInfo.InvariantCulture);
                    }
                }

                if (theImportoTotaleDocumentoXML != null)
                {
                    if (theImportoTotaleDocumentoXML.InnerText != null && theImportoTotaleDocumentoXML.InnerText != "")
                    {
                        this.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento = Convert.ToDecimal(theImportoTotaleDocumentoXML.InnerText, CultureInfo.InvariantCulture);
                    }
                }

                if (theArrotondamentoXML != null)
                {
                    if (theArrotondamentoXML.InnerText != null && theArrotondamentoXML.InnerText != "")
                    {
                        this.DatiGenerali.DatiGeneraliDocumento.Arrotondamento = Convert.ToDecimal(theArrotondamentoXML.InnerText, CultureInfo.InvariantCulture);
                    }
                }

                if (theCausaleXML != null)
                {
                    foreach (XmlNode causale in theCausaleXML)
                    {
                        if (causale.InnerText != null && causale.InnerText != "")
                        {
                            this.DatiGenerali.DatiGeneraliDocumento.Causali.Add(causale.InnerText);
                        }
                    }
                }

                if (theArt73XML != null)
                {
                    if (theArt73XML.InnerText != null && theArt73XML.InnerText != "")
                    {
                        this.DatiGenerali.DatiGeneraliDocumento.Art73 = theArt73XML.InnerText;
                    }
                }

                checkpoint = 620;
                if (theDatiOrdineAcquistoXML != null)
                {
                    checkpoint = 640;
                    // The list is created even with no DatiOrdineAcquisto elements, so after a
                    // read it is empty rather than null.
                    this.DatiGenerali.ListaDatiOrdineAcquisto = new List<DatiDocumentiCorrelati>();

                    foreach (XmlNode theDatiOrdineAcquistoNodo in theDatiOrdineAcquistoXML)
                    {
                        DatiDocumentiCorrelati datiOrdineAcquistoObject = new DatiDocumentiCorrelati();
                        List<int> theRiferimentoNumeroLinea = null;
                        // Children are matched by exact name; unknown children are ignored.
                        foreach (XmlNode theDatiOrdine in theDatiOrdineAcquistoNodo.ChildNodes)
                        {
                            if (theDatiOrdine.Name == "RiferimentoNumeroLinea" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                if (theRiferimentoNumeroLinea == null)
                                {
                                    theRiferimentoNumeroLinea = new List<int> { };
                                }
                                // Convert.ToInt32 throws on a non-integer line number, so the read
                                // fails with the current checkpoint.
                                theRiferimentoNumeroLinea.Add(Convert.ToInt32(theDatiOrdine.InnerText));
                            }

                            if (theDatiOrdine.Name == "IdDocumento" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiOrdineAcquistoObject.IdDocumento = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "Data" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiOrdineAcquistoObject.Data = Convert.ToDateTime(theDatiOrdine.InnerText);
                            }

                            if (theDatiOrdine.Name == "NumItem" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiOrdineAcquistoObject.NumItem = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "CodiceCommessaConvenzione" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiOrdineAcquistoObject.CodiceCommessaConvenzione = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "CodiceCUP" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiOrdineAcquistoObject.CodiceCUP = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "CodiceCIG" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiOrdineAcquistoObject.CodiceCIG = theDatiOrdine.InnerText;
                            }

                            checkpoint = 650;
                        }

                        // The line list stays null when the block has no RiferimentoNumeroLinea,
                        // matching how GetXml skips a null list.
                        if (theRiferimentoNumeroLinea != null)
                        {
                            datiOrdineAcquistoObject.ListaRiferimentoNumeroLinea = theRiferimentoNumeroLinea;
                        }
                        this.DatiGenerali.ListaDatiOrdineAcquisto.Add(datiOrdineAcquistoObject);
                        checkpoint = 655;
                    }
                }

                checkpoint = 660;
                if (theDatiFattureCollegate != null)
                {
                    checkpoint = 680;
                    this.DatiGenerali.ListaDatiFattureCollegate = new List<DatiDocumentiCorrelati>();

                    foreach (XmlNode theDatiFattureCollegateXML in theDatiFattureCollegate)
                    {
                        DatiDocumentiCorrelati datiFattureCollegateObject = new DatiDocumentiCorrelati();
                        List<int> theRiferimentoNumeroLinea = null;
                        foreach (XmlNode theDatiOrdine in theDatiFattureCollegateXML.ChildNodes)
                        {
                            if (theDatiOrdine.Name == "RiferimentoNumeroLinea" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                if (theRiferimentoNumeroLinea == null)
                                {
                                    theRiferimentoNumeroLinea = new List<int> { };
                                }
                                theRiferimentoNumeroLinea.Add(Convert.ToInt32(theDatiOrdine.InnerText));
                            }

                            if (theDatiOrdine.Name == "IdDocumento" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiFattureCollegateObject.IdDocumento = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "Data" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiFattureCollegateObject.Data = Convert.ToDateTime(theDatiOrdine.InnerText);
                            }

                            if (theDatiOrdine.Name == "NumItem" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiFattureCollegateObject.NumItem = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "CodiceCommessaConvenzione" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiFattureCollegateObject.CodiceCommessaConvenzione = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "CodiceCUP" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiFattureCollegateObject.CodiceCUP = theDatiOrdine.InnerText;
                            }

                            if (theDatiOrdine.Name == "CodiceCIG" && theDatiOrdine.InnerText != null && theDatiOrdine.InnerText != "")
                            {
                                datiFattureCollegateObject.CodiceCIG = theDatiOrdine.InnerText;
                            }

                            checkpoint = 690;
                        }

                        if (theRiferimentoNumeroLinea != null)
                        {
                            datiFattureCollegateObject.ListaRiferimentoNumeroLinea = theRiferimentoNumeroLinea;
                        }
                        this.DatiGenerali.ListaDatiFattureCollegate.Add(datiFattureCollegateObject);
                        checkpoint = 695;
                    }
                }

                checkpoint = 700;
                if (theFatturaPrincipale != null)
                {
                    // Both children were checked when the FatturaPrincipale node is present, so
                    // the number and date are normally set here.
                    this.DatiGenerali.FatturaPrincipale = new FatturaPrincipale();

                    if (theNumeroFatturaPrincipale != null)
                    {
                        if (theNumeroFatturaPrincipale.InnerText != null && theNumeroFatturaPrincipale.InnerText != "")
                        {
                            this.DatiGenerali.FatturaPrincipale.NumeroFatturaPrincipale = theNumeroFatturaPrincipale.InnerText;
                        }
                    }

                    if (theDataFatturaPrincipale != null)
                    {
                        if (theDataFatturaPrincipale.InnerText != null && theDataFatturaPrincipale.InnerText != "")
                        {
                            this.DatiGenerali.FatturaPrincipale.DataFatturaPrincipale = Convert.ToDateTime(theDataFatturaPrincipale.InnerText);
                        }
                    }
                }

                checkpoint = 750;
                checkpoint = 760;
                if (theDatiRitenuta != null)
                {
                    // All four values were checked non-empty earlier. The two decimals are parsed
                    // with the invariant culture.
                    this.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.TipoRitenuta = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRitenuta.ConvertiStringaTipoRitenuta(theTipoRitenuta.InnerText);
                    this.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.ImportoRitenuta = Convert.ToDecimal(theImportoRitenuta.InnerText, CultureInfo.InvariantCulture);
                    this.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.AliquotaRitenuta = Convert.ToDecimal(theAliquotaRitenuta.InnerText, CultureInfo.InvariantCulture);
                    this.DatiGenerali.DatiGeneraliDocumento.DatiRitenuta.CausalePagamento = theCausalePagamento.InnerText;
                }
                checkpoint = 765;

                checkpoint = 770;
                // This loop runs once per DatiCassaPrevidenziale node, possibly zero times.
                if (this.DatiGenerali.DatiGeneraliDocumento.ListaDatiCassaPrevidenziale != null)
                {
                    foreach (XmlNode theNodoDatiCassaPrevidenziale in theListaDatiCassaPrevidenziale)
                    {
                        DatiCassaPrevidenziale datiCassaPrevidenziale = new DatiCassaPrevidenziale();
                        foreach (XmlNode theDatoCassaPrevidenziale in theNodoDatiCassaPrevidenziale.ChildNodes)
                        {
                            if (theDatoCassaPrevidenziale.Name == "TipoCassa")
                            {
                                datiCassaPrevidenziale.TipoCassa = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiCassaPrevidenziale.ConvertiStringaTipoCassa(theDatoCassaPrevidenziale.InnerText);
                            }

                            if (theDatoCassaPrevidenziale.Name == "AlCassa")
                            {
                                datiCassaPrevidenziale.AlCassa = Convert.ToDecimal(theDatoCassaPrevidenziale.InnerText, CultureInfo.InvariantCulture);
                            }

                            if (theDatoCassaPrevidenziale.Name == "ImportoContributoCassa")
                            {
                                datiCassaPrevidenziale.ImportoContributoCassa = Convert.ToDecimal(theDatoCassaPrevidenziale.InnerText, CultureInfo.InvariantCulture);
                            }

                            if (theDatoCassaPrevidenziale.Name == "AliquotaIVA")
                            {
                                datiCassaPrevidenziale.AliquotaIVA = Convert.ToDecimal(theDatoCassaPrevidenziale.InnerText, CultureInfo.InvariantCulture);
                            }

                            if (theDatoCassaPrevidenziale.Name == "ImponibileCassa")
                            {
                                datiCassaPrevidenziale.ImponibileCassa = Convert.ToDecimal(theDatoCassaPrevidenziale.InnerText, CultureInfo.InvariantCulture);
                            }

                            if (theDatoCassaPrevidenziale.Name == "Ritenuta")
                            {
                                datiCassaPrevidenziale.Ritenuta = theDatoCassaPrevidenziale.InnerText;
                            }

                            if (theDatoCassaPrevidenziale.Name == "Natura")
                            {
                                datiCassaPrevidenziale.Natura = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaNatura(theDatoCassaPrevidenziale.InnerText);
                            }

                            if (theDatoCassaPrevidenziale.Name == "RiferimentoAmministrazione")
                            {
                                datiCassaPrevidenziale.RiferimentoAmministrazione = theDatoCassaPrevidenziale.InnerText;
                            }
                        }
                        this.DatiGenerali.DatiGeneraliDocumento.ListaDatiCassaPrevidenziale.Add(datiCassaPrevidenziale);
                    }
                }
                checkpoint = 775;

                XmlNodeList theDettagliLinee = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiBeniServizi/DettaglioLinee");
                XmlNodeList theDatiRiepilogo = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiBeniServizi/DatiRiepilogo");

                checkpoint = 800;
                if (theDettagliLinee == null)
                    throw new Exception("Nodo 'DatiBeniServizi/DettaglioLinee' mancante");

                if (theDatiRiepilogo == null)
                    throw new Exception("Nodo 'DatiBeniServizi/DatiRiepilogo' mancante");

                checkpoint = 810;
                // Tracks whether any line has a Natura. Together with naturaControllo2 it enforces
                // "Natura in lines and in summary, or in neither".
                bool naturaControllo1 = false;

                checkpoint = 820;
                // The first pass over the lines only validates. The model is built in a second
                // pass, after the summaries are validated too.
                foreach (XmlNode dettagliLinea in theDettagliLinee)
                {
                    bool numeroLineaControllo = false;
                    bool descrizioneControllo = false;
                    bool prezzoUnitarioControllo = false;
                    bool prezzoTotaleControllo = false;
                    bool aliquotaIVAControllo = false;

                    checkpoint = 830;
                    foreach (XmlNode dettaglioLinea in dettagliLinea.ChildNodes)
                    {
                        checkpoint = 840;
                        if (dettaglioLinea.Name == "Natura")
                        {
                            if (dettaglioLinea.InnerText != null && dettaglioLinea.InnerText != "")
                            {
                                naturaControllo1 = true;
                            }
                        }

                        // Each required line field must appear with non-empty text. The flags are
                        // reset for every line.
                        if (dettaglioLinea.Name == "NumeroLinea")
                        {
                            if (dettaglioLinea.InnerText != null && dettaglioLinea.InnerText != "")
                            {
                                numeroLineaControllo = true;
                            }
                        }

                        if (dettaglioLinea.Name == "Descrizione")
                        {
                            if (dettaglioLinea.InnerText != null && dettaglioLinea.InnerText != "")
                            {
                                descrizioneControllo = true;
                            }
                        }

                        if (dettaglioLinea.Name == "PrezzoUnitario")
                        {
                            if (dettaglioLinea.InnerText != null && dettaglioLinea.InnerText != "")
                            {
                                prezzoUnitarioControllo = true;
                            }
                        }

                        if (dettaglioLinea.Name == "PrezzoTotale")
                        {
                            if (dettaglioLinea.InnerText != null && dettaglioLinea.InnerText != "")
                            {
                                prezzoTotaleControllo = true;
                            }
                        }

                        if (dettaglioLinea.Name == "AliquotaIVA")
                        {
                            if (dettaglioLinea.InnerText != null && dettaglioLinea.InnerText != "")
                            {
                                aliquotaIVAControllo = true;
                            }
                        }

                        checkpoint = 850;
                        if (dettaglioLinea.Name == "ScontoMaggiorazione")
                        {
                            bool tipoControllo = false;
                            bool percentualeControllo = false;
                            bool importoControllo = false;
                            bool percentualeTest = false;
                            bool importoTest = false;

                            // Tipo is mandatory. Percentuale and Importo are optional, but if
                            // present they must not be empty.
                            foreach (XmlNode scontoMaggiorazione in dettaglioLinea.ChildNodes)
                            {
                                if (scontoMaggiorazione.Name == "Tipo")
                                {
                                    if (scontoMaggiorazione.InnerText != null && scontoMaggiorazione.InnerText != "")
                                    {
                                        tipoControllo = true;
                                    }
                                }

                                if (scontoMaggiorazione.Name == "Percentuale")
                                {
                                    percentualeTest = true;
                                    
                                    if (scontoMaggiorazione.InnerText != null && scontoMaggiorazione.InnerText != "")
                                    {
                                        percentualeControllo = true;
                                    }
                                }

                                if (scontoMaggiorazione.Name == "Importo")
                                {
                                    importoTest = true;
                                    
                                    if (scontoMaggiorazione.InnerText != null && scontoMaggiorazione.InnerText != "")
                                    {
                                        importoControllo = true;
                                    }
                                }
                            }

                            if (tipoControllo == false)
                            {
                                throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/ScontoMaggiorazione/Tipo' mancanti");
                            }

                            if (percentualeTest == true && percentualeControllo == false)
                            {
                                throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/ScontoMaggiorazione/Percentuale' mancante");
                            }

                            if (importoTest == true && importoControllo == false)
                            {
                                throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/ScontoMaggiorazione/Importo' mancante");
                            }
                        }

                        checkpoint = 860;
                        // Each CodiceArticolo needs non-empty CodiceTipo and CodiceValore.
                        if (dettaglioLinea.Name == "CodiceArticolo")
                        {
                            bool codiceTipoControllo = false;
                            bool codiceValoreControllo = false;

                            foreach (XmlNode codiceArticolo in dettaglioLinea.ChildNodes)
                            {
                                if (codiceArticolo.Name == "CodiceTipo")
                                {
                                    if (codiceArticolo.InnerText != null && codiceArticolo.InnerText != "")
                                    {
                                        codiceTipoControllo = true;
                                    }
                                }

                                if (codiceArticolo.Name == "CodiceValore")
                                {
                                    if (codiceArticolo.InnerText != null && codiceArticolo.InnerText != "")
                                    {
                                        codiceValoreControllo = true;
                                    }
                                }
                            }

                            if (codiceTipoControllo == false)
                            {
                                throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/CodiceArticolo/CodiceTipo' mancante");
                            }

                            if (codiceValoreControllo == false)
                            {
                                throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/CodiceArticolo/CodiceValore' mancante");
                            }
                        }

                        checkpoint = 870;
                        // TipoDato is mandatory. Each reference, when present, must not be empty.
                        if (dettaglioLinea.Name == "AltriDatiGestionali")
                        {
                            bool tipoDatoControllo = false;
                            bool riferimentoTestoControllo = false;
                            bool riferimentoNumeroControllo = false;
                            bool riferimentoDataControllo = false;
                            bool riferimentoTestoTest = false;
                            bool riferimentoNumeroTest = false;
                            bool riferimentoDataTest = false;

                            foreach (XmlNode altriDatiGestionali in dettaglioLinea.ChildNodes)
                            {
                                if (altriDatiGestionali.Name == "TipoDato")
                                {
                                    if (altriDatiGestionali.InnerText != null && altriDatiGestionali.InnerText != "")
                                    {
                                        tipoDatoControllo = true;
                                    }
                                }

                                if (altriDatiGestionali.Name == "RiferimentoTesto")
                                {
                                    riferimentoTestoTest = true;
                                    
                                    if (altriDatiGestionali.InnerText != null && altriDatiGestionali.InnerText != "")
                                    {
                                        riferimentoTestoControllo = true;
                                    }
                                }

                                if (altriDatiGestionali.Name == "RiferimentoNumero")
                                {
                                    riferimentoNumeroTest = true;
                                    
                                    if (altriDatiGestionali.InnerText != null && altriDatiGestionali.InnerText != "")
                                    {
                                        riferimentoNumeroControllo = true;
                                    }
                                }

                                if (altriDatiGestionali.Name == "RiferimentoData")
                                {
                                    riferimentoDataTest = true;
                                    
                                    if (altriDatiGestionali.InnerText != null && altriDatiGestionali.InnerText != "")
                                    {
                                        riferimentoDataControllo = true;
                                    }
                                }
                            }

                            if (tipoDatoControllo == false)
                            {
                                throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/TipoDato' mancanti");
                            }

                            if (riferimentoTestoTest == true && riferimentoTestoControllo == false)
                            {
                                throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/RiferimentoTesto' mancante");
                            }

                            if (riferimentoNumeroTest == true && riferimentoNumeroControllo == false)
                            {
                                throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/RiferimentoNumero' mancante");
                            }

                            if (riferimentoDataTest == true && riferimentoDataControllo == false)
                            {
                                throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/RiferimentoData' mancante");
                            }
                        }

                        checkpoint = 880;
                    }

                    checkpoint = 890;
                    if (numeroLineaControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/NumeroLinea' mancante");
                    }

                    if (descrizioneControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/Descrizione' mancante");
                    }

                    if (prezzoUnitarioControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/PrezzoUnitario' mancante");
                    }

                    if (prezzoTotaleControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/PrezzoTotale' mancante");
                    }

                    if (aliquotaIVAControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/AliquotaIVA' mancante");
                    }
                }
                checkpoint = 900;

                bool naturaControllo2 = false;

                checkpoint = 920;
                // Each summary needs non-empty AliquotaIVA, ImponibileImporto and Imposta; Natura
                // is only tracked here.
                foreach (XmlNode datoRiepilogo in theDatiRiepilogo)
                {
                    bool aliquotaIVAControllo = false;
                    bool imponibileImportoControllo = false;
                    bool impostaControllo = false;

                    checkpoint = 930;
                    foreach (XmlNode datiRiepilogo in datoRiepilogo.ChildNodes)
                    {
                        checkpoint = 940;
                        if (datiRiepilogo.Name == "Natura")
                        {
                            if (datiRiepilogo.InnerText != null && datiRiepilogo.InnerText != "")
                            {
                                naturaControllo2 = true;
                            }
                        }

                        if (datiRiepilogo.Name == "AliquotaIVA")
                        {
                            if (datiRiepilogo.InnerText != null && datiRiepilogo.InnerText != "")
                            {
                                aliquotaIVAControllo = true;
                            }
                        }

                        if (datiRiepilogo.Name == "ImponibileImporto")
                        {
                            if (datiRiepilogo.InnerText != null && datiRiepilogo.InnerText != "")
                            {
                                imponibileImportoControllo = true;
                            }
                        }

                        if (datiRiepilogo.Name == "Imposta")
                        {
                            if (datiRiepilogo.InnerText != null && datiRiepilogo.InnerText != "")
                            {
                                impostaControllo = true;
                            }
                        }
                    }

                    checkpoint = 950;
                    if (aliquotaIVAControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DatiRiepilogo/AliquotaIVA' mancante");
                    }

                    if (imponibileImportoControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DatiRiepilogo/ImponibileImporto' mancante");
                    }

                    if (impostaControllo == false)
                    {
                        throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DatiRiepilogo/Imposta' mancante");
                    }
                }

                // Fails when exactly one side has Natura. Example: a line with Natura but no
                // summary with Natura is rejected; both having it, or neither, is accepted.
                if ((naturaControllo1 == true && naturaControllo2 == false) || (naturaControllo1 == false && naturaControllo2 == true))
                {
                    throw new Exception("Nodo oppure Valore del campo 'Natura' in 'DatiBeniServizi/DatiRiepilogo/Natura' oppure 'DatiBeniServizi/DettaglioLinee/Natura' mancante");
                }

                checkpoint = 960;
                // DatiBeniServizi is replaced only after all line and summary checks have passed.
                this.DatiBeniServizi = new DatiBeniServizi();
                this.DatiBeniServizi.ListaDettaglioLinee = new List<DettaglioLinee> { };
                this.DatiBeniServizi.ListaDatiRiepilogo = new List<DatiRiepilogo> { };

                checkpoint = 1000;
                // Second pass: each DettaglioLinee node becomes one model line, in document order.
                foreach (XmlNode dettagliLinea in theDettagliLinee)
                {
                    checkpoint = 1050;
                    DettaglioLinee dettaglioLinea = new DettaglioLinee();
                    // These lists stay null unless at least one child of that kind exists. This
                    // matches how writing skips a null list.
                    dettaglioLinea.ListaScontiMaggiorazioni = null;
                    dettaglioLinea.ListaCodiciArticolo = null;
                    dettaglioLinea.ListaAltriDatiGestionali = null;

                    foreach (XmlNode dettaglioLineaCella in dettagliLinea.ChildNodes)
                    {

                        checkpoint = 1060;
                        if (dettaglioLineaCella.Name == "NumeroLinea")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                // NumeroLinea is parsed with Convert.ToInt32. Non-integer text
                                // throws and reports checkpoint 1060.
                                dettaglioLinea.NumeroLinea = Convert.ToInt32(dettaglioLineaCella.InnerText);
                            }
                        }

                        if (dettaglioLineaCella.Name == "Descrizione")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.Descrizione = dettaglioLineaCella.InnerText;
                            }
                        }

                        if (dettaglioLineaCella.Name == "Quantita")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                // Quantita is parsed with the invariant culture, so "2.50" gives
                                // 2.50.
                                dettaglioLinea.Quantita = Convert.ToDecimal(dettaglioLineaCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (dettaglioLineaCella.Name == "UnitaMisura")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.UnitaMisura = dettaglioLineaCella.InnerText;
                            }
                        }

                        if (dettaglioLineaCella.Name == "DataInizioPeriodo")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.DataInizioPeriodo = Convert.ToDateTime(dettaglioLineaCella.InnerText);
                            }
                        }

                        if (dettaglioLineaCella.Name == "DataFinePeriodo")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.DataFinePeriodo = Convert.ToDateTime(dettaglioLineaCella.InnerText);
                            }
                        }

                        if (dettaglioLineaCella.Name == "PrezzoUnitario")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.PrezzoUnitario = Convert.ToDecimal(dettaglioLineaCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (dettaglioLineaCella.Name == "PrezzoTotale")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.PrezzoTotale = Convert.ToDecimal(dettaglioLineaCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (dettaglioLineaCella.Name == "AliquotaIVA")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.AliquotaIVA = Convert.ToDecimal(dettaglioLineaCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (dettaglioLineaCella.Name == "Ritenuta")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.Ritenuta = dettaglioLineaCella.InnerText;
                            }
                        }

                        if (dettaglioLineaCella.Name == "Natura")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.Natura = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaNatura(dettaglioLineaCella.InnerText);
                            }
                        }

                        if (dettaglioLineaCella.Name == "RiferimentoAmministrazione")
                        {
                            if (dettaglioLineaCella.InnerText != null && dettaglioLineaCella.InnerText != "")
                            {
                                dettaglioLinea.RiferimentoAmministrazione = dettaglioLineaCella.InnerText;
                            }
                        }

                        checkpoint = 1080;
                        if (dettaglioLineaCella.Name == "ScontoMaggiorazione")
                        {
                            if (dettaglioLinea.ListaScontiMaggiorazioni == null)
                            {
                                dettaglioLinea.ListaScontiMaggiorazioni = new List<ScontoMaggiorazione> { };
                            }

                            ScontoMaggiorazione scontiMaggiorazioni = new ScontoMaggiorazione();

                            foreach (XmlNode scontoMaggiorazione in dettaglioLineaCella.ChildNodes)
                            {
                                // Children are read without emptiness tests here, because the
                                // validation pass already rejected empty Tipo, Percentuale and
                                // Importo.
                                if (scontoMaggiorazione.Name == "Tipo")
                                {
                                    scontiMaggiorazioni.Tipo = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.ScontoMaggiorazione.ConvertiStringaTipo(scontoMaggiorazione.InnerText);
                                }

                                if (scontoMaggiorazione.Name == "Percentuale")
                                {
                                    scontiMaggiorazioni.Percentuale = Convert.ToDecimal(scontoMaggiorazione.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (scontoMaggiorazione.Name == "Importo")
                                {
                                    scontiMaggiorazioni.Importo = Convert.ToDecimal(scontoMaggiorazione.InnerText, CultureInfo.InvariantCulture);
                                }
                            }

                            dettaglioLinea.ListaScontiMaggiorazioni.Add(scontiMaggiorazioni);
                        }

                        checkpoint = 1090;
                        if (dettaglioLineaCella.Name == "CodiceArticolo")
                        {
                            if (dettaglioLinea.ListaCodiciArticolo == null)
                            {
                                dettaglioLinea.ListaCodiciArticolo = new List<CodiceArticolo> { };
                            }

                            CodiceArticolo datoArticolo = new CodiceArticolo();

                            foreach (XmlNode codiceArticolo in dettaglioLineaCella.ChildNodes)
                            {
                                if (codiceArticolo.Name == "CodiceTipo")
                                {
                                    datoArticolo.CodiceTipo = codiceArticolo.InnerText;
                                }

                                if (codiceArticolo.Name == "CodiceValore")
                                {
                                    datoArticolo.CodiceValore = codiceArticolo.InnerText;
                                }
                            }

                            dettaglioLinea.ListaCodiciArticolo.Add(datoArticolo);
                        }

                        checkpoint = 1100;
                        if (dettaglioLineaCella.Name == "AltriDatiGestionali")
                        {
                            if (dettaglioLinea.ListaAltriDatiGestionali == null)
                            {
                                dettaglioLinea.ListaAltriDatiGestionali = new List<AltriDatiGestionali>();
                            }

                            AltriDatiGestionali datoAltriDatiGestionali = new AltriDatiGestionali();

                            foreach (XmlNode altriDatiGestionali in dettaglioLineaCella.ChildNodes)
                            {
                                // Empty RiferimentoTesto, RiferimentoNumero and RiferimentoData
                                // were rejected during validation, so the conversions here receive
                                // text.
                                if (altriDatiGestionali.Name == "TipoDato")
                                {
                                    datoAltriDatiGestionali.TipoDato = altriDatiGestionali.InnerText;
                                }

                                if (altriDatiGestionali.Name == "RiferimentoTesto")
                                {
                                    datoAltriDatiGestionali.RiferimentoTesto = altriDatiGestionali.InnerText;
                                }

                                if (altriDatiGestionali.Name == "RiferimentoNumero")
                                {
                                    datoAltriDatiGestionali.RiferimentoNumero = Convert.ToDecimal(altriDatiGestionali.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (altriDatiGestionali.Name == "RiferimentoData")
                                {
                                    datoAltriDatiGestionali.RiferimentoData = Convert.ToDateTime(altriDatiGestionali.InnerText);
                                }
                            }

                            dettaglioLinea.ListaAltriDatiGestionali.Add(datoAltriDatiGestionali);
                        }
                        checkpoint = 1110;
                    }
                    this.DatiBeniServizi.ListaDettaglioLinee.Add(dettaglioLinea);
                    checkpoint = 1120;
                }

                checkpoint = 1150;
                foreach (XmlNode datoRiepilogo in theDatiRiepilogo)
                {
                    checkpoint = 1200;
                    DatiRiepilogo datiRiepilogo = new DatiRiepilogo();
                    foreach (XmlNode datoRiepilogoCella in datoRiepilogo.ChildNodes)
                    {
                        checkpoint = 1210;
                        if (datoRiepilogoCella.Name == "AliquotaIVA")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.AliquotaIVA = Convert.ToDecimal(datoRiepilogoCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (datoRiepilogoCella.Name == "Natura")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.Natura = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaNatura(datoRiepilogoCella.InnerText);
                            }
                        }

                        if (datoRiepilogoCella.Name == "SpeseAccessorie")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.SpeseAccessorie = Convert.ToDecimal(datoRiepilogoCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (datoRiepilogoCella.Name == "Arrotondamento")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.Arrotondamento = Convert.ToDecimal(datoRiepilogoCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (datoRiepilogoCella.Name == "ImponibileImporto")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.ImponibileImporto = Convert.ToDecimal(datoRiepilogoCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (datoRiepilogoCella.Name == "Imposta")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.Imposta = Convert.ToDecimal(datoRiepilogoCella.InnerText, CultureInfo.InvariantCulture);
                            }
                        }

                        if (datoRiepilogoCella.Name == "EsigibilitaIVA")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.TipoEsigibilitaIVA = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo.ConvertiStringaEsigibilitaIVA(datoRiepilogoCella.InnerText);
                            }
                        }

                        if (datoRiepilogoCella.Name == "RiferimentoNormativo")
                        {
                            if (datoRiepilogoCella.InnerText != null && datoRiepilogoCella.InnerText != "")
                            {
                                datiRiepilogo.RiferimentoNormativo = datoRiepilogoCella.InnerText;
                            }
                        }

                        checkpoint = 1220;
                    }

                    this.DatiBeniServizi.ListaDatiRiepilogo.Add(datiRiepilogo);

                    checkpoint = 1230;
                }

                checkpoint = 1300;
                if (theListaOccorrenzeDatiPagamento != null)
                {
                    checkpoint = 1350;
                    // Each DatiPagamento is validated before any of them is read.
                    foreach (XmlNode theDatiPagamento in theListaOccorrenzeDatiPagamento)
                    {
                        checkpoint = 1355;
                        XmlNode theDatiPagamentoCondizioniPagamento = null;
                        XmlNode theDatiPagamentoDettaglioPagamento = null;
                        bool theControlloCondizioniPagamento = false;

                        foreach (XmlNode theDatoPagamentoXML in theDatiPagamento.ChildNodes)
                        {
                            checkpoint = 1360;
                            if (theDatoPagamentoXML.Name == "CondizioniPagamento")
                            {
                                theDatiPagamentoCondizioniPagamento = theDatoPagamentoXML;
                                if (theDatoPagamentoXML.InnerText != null && theDatoPagamentoXML.InnerText != "")
                                    theControlloCondizioniPagamento = true;
                            }

                            if (theDatoPagamentoXML.Name == "DettaglioPagamento")
                            {
                                theDatiPagamentoDettaglioPagamento = theDatoPagamentoXML;
                            }
                        }

                        checkpoint = 1370;
                        if (theDatiPagamentoCondizioniPagamento == null)
                            throw new Exception("Nodo 'DatiPagamento/CondizioniPagamento' mancante");

                        if (theControlloCondizioniPagamento == false)
                            throw new Exception("Valore del Nodo 'DatiPagamento/CondizioniPagamento' mancante");

                        // Every DatiPagamento needs a DettaglioPagamento. When several exist, only
                        // the last one found is checked.
                        if (theDatiPagamentoDettaglioPagamento == null)
                            throw new Exception("Nodo 'DatiPagamento/DettaglioPagamento' mancante");

                        {
                            bool theControlloModalitaPagamento = false;
                            {
                                bool theControlloImportoPagamento = false;

                                // ModalitaPagamento and ImportoPagamento must be non-empty; the
                                // other payment fields are optional.
                                foreach (XmlNode theDettaglioPagamentoXML in theDatiPagamentoDettaglioPagamento.ChildNodes)
                                {
                                    if (theDettaglioPagamentoXML.Name == "ModalitaPagamento")
                                    {
                                        if (theDettaglioPagamentoXML.InnerText != null && theDettaglioPagamentoXML.InnerText != "")
                                            theControlloModalitaPagamento = true;
                                    }

                                    if (theDettaglioPagamentoXML.Name == "ImportoPagamento")
                                    {
                                        if (theDettaglioPagamentoXML.InnerText != null && theDettaglioPagamentoXML.InnerText != "")
                                            theControlloImportoPagamento = true;
                                    }
                                }

                                if (theControlloModalitaPagamento == false)
                                    throw new Exception("Nodo oppure il suo Valore 'DatiPagamento/DettaglioPagamento/ModalitaPagamento' mancante");

                                if (theControlloImportoPagamento == false)
                                    throw new Exception("Nodo oppure il suo Valore 'DatiPagamento/DettaglioPagamento/ImportoPagamento' mancante");

                                checkpoint = 1380;
                            }
                        }
                    }
                }

                checkpoint = 1400;
                // Reset first, so the previous list never survives a read.
                this.ListaDatiPagamento = null;
                if (theListaOccorrenzeDatiPagamento != null)
                {
                    this.ListaDatiPagamento = new List<DatiPagamento> { };
                }

                checkpoint = 1450;
                if (this.ListaDatiPagamento != null)
                {
                    checkpoint = 1455;
                    foreach (XmlNode theDatiPagamento in theListaOccorrenzeDatiPagamento)
                    {
                        checkpoint = 1460;
                        DatiPagamento datiPagamentoObject = new DatiPagamento();
                        // Every DettaglioPagamento child found in the block fills this same
                        // object. With several DettaglioPagamento elements, later values overwrite
                        // earlier ones.
                        datiPagamentoObject.DettagliPagamento = new DettaglioPagamento();
                        foreach (XmlNode theDatiPagamentoXML in theDatiPagamento.ChildNodes)
                        {
                            checkpoint = 1465;
                            if (theDatiPagamentoXML.Name == "CondizioniPagamento")
                            {
                                if (theDatiPagamentoXML.InnerText != null && theDatiPagamentoXML.InnerText != "")
                                    datiPagamentoObject.CondizionePagamento = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiPagamento.ConvertiStringaCondizioniPagamento(theDatiPagamentoXML.InnerText);
                            }
                            checkpoint = 1470;

                            if (theDatiPagamentoXML.Name == "DettaglioPagamento")
                            {
                                foreach (XmlNode theDatiDettaglioPagamentoXML in theDatiPagamentoXML.ChildNodes)
                                {
                                    if (theDatiDettaglioPagamentoXML.Name == "Beneficiario")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.Beneficiario = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "ModalitaPagamento")
                                    {
                                        // The mode text goes through
                                        // ConvertiStringaModalitaPagamenti. GetXml later needs a
                                        // value here.
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.ModalitaPagamento = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiStringaModalitaPagamenti(theDatiDettaglioPagamentoXML.InnerText);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "DataRiferimentoTerminiPagamento")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.DataRiferimentoTerminiPagamento = Convert.ToDateTime(theDatiDettaglioPagamentoXML.InnerText);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "GiorniTerminiPagamento")
                                    {
                                        // GiorniTerminiPagamento is parsed as an integer with
                                        // Convert.ToInt32.
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.GiorniTerminiPagamento = Convert.ToInt32(theDatiDettaglioPagamentoXML.InnerText);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "DataScadenzaPagamento")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.DataScadenzaPagamento = Convert.ToDateTime(theDatiDettaglioPagamentoXML.InnerText);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "ImportoPagamento")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.ImportoPagamento = Convert.ToDecimal(theDatiDettaglioPagamentoXML.InnerText, CultureInfo.InvariantCulture);
                                    }

                                    // Both element names fill the same CodiceUfficioPostale
                                    // property.
                                    if (theDatiDettaglioPagamentoXML.Name == "CodUfficioPostale" || theDatiDettaglioPagamentoXML.Name == "CodiceUfficioPostale")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.CodiceUfficioPostale = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "CognomeQuietanzante")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.CognomeQuietanzante = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "NomeQuietanzante")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.NomeQuietanzante = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "CFQuietanzante")
                                    {
                                        // CFQuietanzante is kept as read; GetXml upper-cases it
                                        // only on output.
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.CFQuietanzante = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "TitoloQuietanzante")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.TitoloQuietanzante = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "IstitutoFinanziario")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.IstitutoFinanziario = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "IBAN")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.IBAN = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "ABI")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.ABI = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "CAB")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.CAB = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "BIC")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.BIC = theDatiDettaglioPagamentoXML.InnerText;
                                    }

                                    // ScontoPagamentoAnticipato and DataLimitePagamentoAnticipato
                                    // are read into the model like the other optional fields.
                                    if (theDatiDettaglioPagamentoXML.Name == "ScontoPagamentoAnticipato")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.ScontoPagamentoAnticipato = Convert.ToDecimal(theDatiDettaglioPagamentoXML.InnerText, CultureInfo.InvariantCulture);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "DataLimitePagamentoAnticipato")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.DataLimitePagamentoAnticipato = Convert.ToDateTime(theDatiDettaglioPagamentoXML.InnerText);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "PenalitaPagamentiRitardati")
                                    {
                                        // The XML element name has no accent; it fills the
                                        // accented model property.
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.PenalitàPagamentiRitardati = Convert.ToDecimal(theDatiDettaglioPagamentoXML.InnerText, CultureInfo.InvariantCulture);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "DataDecorrenzaPenale")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.DataDecorrenzaPenale = Convert.ToDateTime(theDatiDettaglioPagamentoXML.InnerText);
                                    }

                                    if (theDatiDettaglioPagamentoXML.Name == "CodicePagamento")
                                    {
                                        if (theDatiDettaglioPagamentoXML.InnerText != null && theDatiDettaglioPagamentoXML.InnerText != "")
                                            datiPagamentoObject.DettagliPagamento.CodicePagamento = theDatiDettaglioPagamentoXML.InnerText;
                                    }
                                }
                                checkpoint = 1475;
                            }
                            checkpoint = 1480;
                        }
                        this.ListaDatiPagamento.Add(datiPagamentoObject);
                        checkpoint = 1490;
                    }
                }

                checkpoint = 1500;
                if (theListaOccorrenzeAllegati != null)
                {
                    checkpoint = 1550;
                    foreach (XmlNode theAllegato in theListaOccorrenzeAllegati)
                    {
                        checkpoint = 1555;
                        XmlNode theAllegatiNomeAttachment = null;
                        XmlNode theAllegatiAttachment = null;
                        bool theControlloNomeAttachment = false;
                        bool theControlloAttachment = false;

                        foreach (XmlNode theDatoAllegatoXML in theAllegato.ChildNodes)
                        {
                            checkpoint = 1560;
                            if (theDatoAllegatoXML.Name == "NomeAttachment")
                            {
                                theAllegatiNomeAttachment = theDatoAllegatoXML;
                                if (theDatoAllegatoXML.InnerText != null && theDatoAllegatoXML.InnerText != "")
                                    theControlloNomeAttachment = true;
                            }

                            if (theDatoAllegatoXML.Name == "Attachment")
                            {
                                theAllegatiAttachment = theDatoAllegatoXML;
                                if (theDatoAllegatoXML.InnerText != null && theDatoAllegatoXML.InnerText != "")
                                    theControlloAttachment = true;
                            }

                            checkpoint = 1565;
                        }

                        // Every attachment must have non-empty NomeAttachment and Attachment.
                        if (theAllegatiNomeAttachment == null)
                            throw new Exception("Nodo 'Allegati/NomeAttachment' mancante");

                        if (theControlloNomeAttachment == false)
                            throw new Exception("Valore del Nodo 'Allegati/NomeAttachment' mancante");

                        if (theAllegatiAttachment == null)
                            throw new Exception("Nodo 'Allegati/Attachment' mancante");

                        if (theControlloAttachment == false)
                            throw new Exception("Valore del Nodo 'Allegati/Attachment' mancante");

                        checkpoint = 1570;
                    }
                }

                checkpoint = 1600;
                // Reset first, as for the payment list.
                this.ListaAllegati = null;
                if (theListaOccorrenzeAllegati != null)
                {
                    this.ListaAllegati = new List<Allegati> { };
                }

                checkpoint = 1650;
                if (this.ListaAllegati != null)
                {
                    checkpoint = 1660;
                    foreach (XmlNode theAllegati in theListaOccorrenzeAllegati)
                    {
                        checkpoint = 1670;
                        Allegati datiAllegatiObject = new Allegati();
                        foreach (XmlNode theDatiAllegatoXML in theAllegati.ChildNodes)
                        {
                            checkpoint = 1680;
                            if (theDatiAllegatoXML.Name == "NomeAttachment")
                            {
                                if (theDatiAllegatoXML.InnerText != null && theDatiAllegatoXML.InnerText != "")
                                    datiAllegatiObject.NomeAttachment = theDatiAllegatoXML.InnerText;
                            }

                            if (theDatiAllegatoXML.Name == "AlgoritmoCompressione")
                            {
                                if (theDatiAllegatoXML.InnerText != null && theDatiAllegatoXML.InnerText != "")
                                    datiAllegatiObject.AlgoritmoCompressione = theDatiAllegatoXML.InnerText;
                            }

                            if (theDatiAllegatoXML.Name == "FormatoAttachment")
                            {
                                if (theDatiAllegatoXML.InnerText != null && theDatiAllegatoXML.InnerText != "")
                                    datiAllegatiObject.FormatoAttachment = theDatiAllegatoXML.InnerText;
                            }

                            if (theDatiAllegatoXML.Name == "DescrizioneAttachment")
                            {
                                if (theDatiAllegatoXML.InnerText != null && theDatiAllegatoXML.InnerText != "")
                                    datiAllegatiObject.DescrizioneAttachment = theDatiAllegatoXML.InnerText;
                            }

                            if (theDatiAllegatoXML.Name == "Attachment")
                            {
                                if (theDatiAllegatoXML.InnerText != null && theDatiAllegatoXML.InnerText != "")
                                    datiAllegatiObject.Attachment = Convert.FromBase64String(theDatiAllegatoXML.InnerText);
                            }
                            checkpoint = 1685;
                        }
                        this.ListaAllegati.Add(datiAllegatiObject);
                        checkpoint = 1690;
                    }
                }

                checkpoint = 1700;
                // On success theErrorMessage keeps the null set at the start.
                return true;
            }

            catch (Exception ex)
            {
                // The message carries the last checkpoint reached. Every failed step, including
                // the explicit "mancante" checks, comes out here as false plus text, never as an
                // exception to the caller.
                theErrorMessage = (string)(ex.Message + " (Dopo checkpoint " + checkpoint.ToString() + ")");

                return false;
            }
        }

        /// <summary>
        /// Trasformando la fattura in un apposito documento Html, si ha la possibilità di poter vedere la fattura
        /// in un modo molto più comprensibile visto che il documento Xml è solo uno strumento utile per l'invio della fattura
        /// (cosa comprensibile visto che il file Xml è formattato per poter essere letto solo da apposite macchine).
        /// </summary>
        /// <param name="theXmlDocument"></param>
        /// <param name="theHtmlString"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool GetHtmlStringFromXmlDocument(XmlDocument theXmlDocument, out string theHtmlString, out string theErrorMessage)
        {
            try
            {
                // Both outputs are set first, so they have defined values on every path.
                theErrorMessage = null;
                theHtmlString = null;

                // The stylesheet is picked from this object's own fields, not from theXmlDocument,
                // so the model and the document must describe the same invoice.
                string theXslt = null;
                // DatiTrasmissione and, for non-PA formats, DatiGenerali.DatiGeneraliDocumento
                // must be set. A null one throws and returns false.
                if (this.DatiTrasmissione.FormatoTrasmissione == Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiTrasmissione.FormatiTrasmissione.PubblicaAmministrazione)
                {
                    // GetManifestResourceStream returns null for an unknown name. The StreamReader
                    // then throws and the method returns false.
                    using (Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Schemas.Foglio_di_stile_fatturaPA_v1.2.1.xslt"))
                    {
                        using (StreamReader streamReader = new StreamReader(input))
                        {
                            theXslt = streamReader.ReadToEnd();
                        }
                    }
                }
                else if (this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento == Documento.Tipo.TD07
                    || this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento == Documento.Tipo.TD08
                    || this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento == Documento.Tipo.TD09)
                {
                    // TD07, TD08 and TD09 use the simplified-invoice stylesheet, but only when the
                    // format is not PubblicaAmministrazione, because that test comes first.
                    using (Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Schemas.fatturasemplificata_v1.0.xslt"))
                    {
                        using (StreamReader streamReader = new StreamReader(input))
                        {
                            theXslt = streamReader.ReadToEnd();
                        }
                    }
                }
                else
                {
                    // Every other case uses the ordinary-invoice stylesheet.
                    using (Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Schemas.Foglio_di_stile_fatturaordinaria_v1.2.1.xslt"))
                    {
                        using (StreamReader streamReader = new StreamReader(input))
                        {
                            theXslt = streamReader.ReadToEnd();
                        }
                    }
                }
                // theXslt is always set by one of the three branches when no exception occurs.
                if (theXslt != null)
                {
                    // The document is serialised to text with OuterXml and parsed again by the
                    // transform.
                    if (!this.TransformXMLToHTML(theXmlDocument.OuterXml, theXslt, out theHtmlString, out theErrorMessage))
                    {
                        // The transform's message is rethrown, so the catch returns it with a null
                        // HTML string.
                        throw new Exception(theErrorMessage);
                    }
                }
                return true;
            }

            catch (Exception ex)
            {
                // Unlike GetXml, no checkpoint is added to the message.
                theErrorMessage = ex.Message;
                theHtmlString = null;

                return false;
            }
        }
        /// <summary>
        /// Compiles the stylesheet and applies it to the XML text. Returns false with the reason
        /// when loading or transforming fails.
        /// </summary>
        private bool TransformXMLToHTML(string theInputXml, string theXsltString, out string theHtmlString, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The compiled transform is built on every call; nothing is cached between
                // invoices.
                XslCompiledTransform transformXsl = new XslCompiledTransform();
                using (StringReader streamReader = new StringReader(theXsltString))
                {
                    using (var rd = XmlReader.Create(streamReader))
                    {
                        // Load compiles the stylesheet. A malformed stylesheet throws here and is
                        // reported with the suffix below.
                        transformXsl.Load(rd);
                    }
                }

                StringWriter stringHtmlWriter = new StringWriter();
                using (XmlReader oReader = XmlReader.Create(new StringReader(theInputXml)))
                {
                    // No argument list is passed, so the stylesheet runs with its default
                    // parameters.
                    transformXsl.Transform(oReader, null, stringHtmlWriter);
                }

                // The whole HTML text is held in memory and returned as one string.
                theHtmlString = stringHtmlWriter.ToString();

                return true;
            }
            catch (Exception ex)
            {
                // The suffix marks the failure as coming from the transformation step.
                theErrorMessage = ex.Message + " (Error when Transform XML to HTML) ";
                theHtmlString = null;
                return false;
            }
        }

        /// <summary>
        /// Questa funzione effettua dei controlli per poter accertarsi che la fattura che si invierà sarà
        /// corretta dal punto di vista formale (rispetto a tutti i controlli impostati sulla struttura della pagina xml).
        /// </summary>
        /// <param name="theValidationError"></param>
        /// <returns></returns>
        public bool ValidazioneLogica(out string theValidationError)
        {
            try
            {
                // Messages are appended to this string, each ending with "\r\n". An empty string
                // after a true return means no rule was broken.
                theValidationError = "";

                // A null DatiTrasmissione skips this check instead of failing.
                if (this.DatiTrasmissione != null)
                {
                    if (this.DatiTrasmissione.FormatoTrasmissione == null)
                    {
                        theValidationError = theValidationError + "Formato di Trasmissione: E' obbligatorio definire il Formato di Trasmissione ('FPA12' oppure 'FPR12')." + "\r\n";
                    }
                }

                // The seller's DatiAnagraficiCedente is dereferenced here before its own null
                // check below. It must therefore be non-null.
                if (this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA != null)
                {
                    if (this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice == null)
                    {
                        // For TD17, TD18 and TD19 the message offers the fiscal code as an
                        // alternative to the VAT number. Both branches still report the same
                        // missing IdCodice.
                        if (this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento.ToString() == "TD17" ||
                            this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento.ToString() == "TD18" ||
                            this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento.ToString() == "TD19")

                        {
                            // The comparison uses the enum names as text, so TipoDocumento values
                            // must keep the names TD17, TD18 and TD19.
                            theValidationError = theValidationError + "Identità Fiscale: E' obbligatorio valorizzare il campo Partita IVA o in alternativa il campo Codice Fiscale del Cedente/Prestatore." + "\r\n";
                        }
                        else
                        {
                            theValidationError = theValidationError + "Identità Fiscale: E' obbligatorio valorizzare il campo Partita IVA del Cedente/Prestatore." + "\r\n";
                        }
                    }

                    if (this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese == null)
                    {
                        theValidationError = theValidationError + "Identità Fiscale: E' obbligatorio valorizzare il campo ID Paese del Cedente/Prestatore." + "\r\n";
                    }
                }

                // DatiAnagraficiCedente was already dereferenced above, so this test only guards
                // RegimeFiscale.
                if (this.CedentePrestatore.DatiAnagraficiCedente != null)
                {
                    if (this.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale == null)
                    {
                        theValidationError = theValidationError + "Regime Fiscale: E' obbligatorio identificare il Regime Fiscale del Cedente/Prestatore che rappresenta una informazione indispensabile per il calcolo della base imponibile." + "\r\n";
                    }
                }

                if (this.CedentePrestatore.Sede != null)
                {
                    // A null Indirizzo is reported. An empty one passes, since only null and
                    // length are tested.
                    if (this.CedentePrestatore.Sede.Indirizzo == null)
                    {
                        theValidationError = theValidationError + "Sede del Cedente/Prestatore: Indirizzo non valorizzato." + "\r\n";
                    }
                    else
                    {
                        // Up to 60 characters pass; 61 is reported.
                        if (this.CedentePrestatore.Sede.Indirizzo.Length > 60)
                        {
                            theValidationError = theValidationError + "Sede del Cedente/Prestatore: l'Indirizzo non può essere più lungo di 60 caratteri." + "\r\n";
                        }
                    }

                    if (this.CedentePrestatore.Sede.CAP == null)
                    {
                        theValidationError = theValidationError + "Sede del Cedente/Prestatore: CAP non valorizzato." + "\r\n";
                    }
                    else
                    {
                        // The CAP must be exactly 5 characters. Example: "0012" or "001234" are
                        // reported.
                        if (this.CedentePrestatore.Sede.CAP.Length != 5)
                        {
                           theValidationError = theValidationError + "Sede del Cedente/Prestatore: il CAP deve avere una lunghezza di 5 caratteri." + "\r\n";
                        }
                    }

                    if (this.CedentePrestatore.Sede.Comune == null)
                    {
                        theValidationError = theValidationError + "Sede del Cedente/Prestatore: Comune non valorizzato." + "\r\n";
                    }
                    else
                    {
                        if (this.CedentePrestatore.Sede.Comune.Length > 60)
                        {
                            theValidationError = theValidationError + "Sede del Cedente/Prestatore: il Comune non può essere più lungo di 60 caratteri." + "\r\n";
                        }
                    }

                    if (this.CedentePrestatore.Sede.Nazione == null)
                    {
                        theValidationError = theValidationError + "Sede del Cedente/Prestatore: Nazione non valorizzata (ID Paese)." + "\r\n";
                    }
                    else
                    {
                        // Nazione must be exactly two characters: "IT" passes, "ITA" is reported.
                        if (this.CedentePrestatore.Sede.Nazione.Length != 2)
                        {
                            theValidationError = theValidationError + "Sede del Cedente/Prestatore: La Nazione (ID Paese) deve essere di 2 caratteri." + "\r\n";
                        }
                    }
                }
                else
                {
                    theValidationError = theValidationError + "Sede del Cedente/Prestatore non valorizzata." + "\r\n";
                }

                // CessionarioCommittente itself must be non-null; only its Sede is tested.
                if (this.CessionarioCommittente.Sede != null)
                {
                    if (this.CessionarioCommittente.Sede.Indirizzo == null)
                    {
                        theValidationError = theValidationError + "Sede del Cessionario/Committente: Indirizzo non valorizzato." + "\r\n";
                    }
                    else
                    {
                        if (this.CessionarioCommittente.Sede.Indirizzo.Length > 60)
                        {
                            theValidationError = theValidationError + "Sede del Cessionario/Committente: l'Indirizzo non può essere più lungo di 60 caratteri." + "\r\n";
                        }
                    }

                    if (this.CessionarioCommittente.Sede.CAP == null)
                    {
                        theValidationError = theValidationError + "Sede del Cessionario/Committente: CAP non valorizzato." + "\r\n";
                    }
                    else
                    {
                        if (this.CessionarioCommittente.Sede.CAP.Length != 5)
                        {
                            theValidationError = theValidationError + "Sede del Cessionario/Committente: il CAP deve avere una lunghezza di 5 caratteri." + "\r\n";
                        }
                    }

                    if (this.CessionarioCommittente.Sede.Comune == null)
                    {
                        theValidationError = theValidationError + "Sede del Cessionario/Committente: Comune non valorizzato." + "\r\n";
                    }
                    else
                    {
                        if (this.CessionarioCommittente.Sede.Comune.Length > 60)
                        {
                            theValidationError = theValidationError + "Sede del Cessionario/Committente: il Comune non può essere più lungo di 60 caratteri." + "\r\n";
                        }
                    }

                    if (this.CessionarioCommittente.Sede.Nazione == null)
                    {
                        theValidationError = theValidationError + "Sede del Cessionario/Committente: Nazione non valorizzata (ID Paese)." + "\r\n";
                    }
                    else
                    {
                        if (this.CessionarioCommittente.Sede.Nazione.Length != 2)
                        {
                            theValidationError = theValidationError + "Sede del Cessionario/Committente: La Nazione (ID Paese) deve essere di 2 caratteri." + "\r\n";
                        }
                    }
                }
                else
                {
                    theValidationError = theValidationError + "Sede del Cessionario/Committente non valorizzata." + "\r\n";
                }

                // DatiGenerali must be non-null. An absent linked-invoice list skips the date
                // check.
                if (this.DatiGenerali.ListaDatiFattureCollegate != null)
                {
                    foreach (DatiDocumentiCorrelati datiFattura in this.DatiGenerali.ListaDatiFattureCollegate)
                    {
                        // Only for TD04 documents, a linked invoice dated after this document is
                        // reported.
                        if (this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento == Documento.Tipo.TD04)
                        {
                            if (datiFattura.Data != null)
                            {
                                // A linked date of 10 March against a document date of 5 March is
                                // reported; the same day is not.
                                if (datiFattura.Data > this.DatiGenerali.DatiGeneraliDocumento.Data)
                                {
                                    theValidationError = theValidationError + "Data Fattura collegata: La data della fattura collegata non deve essere successiva alla data della Nota di Credito." + "\r\n";
                                }
                            }
                        }
                    }
                }

                // A null ListaDatiRiepilogo throws here, and the catch then returns false.
                foreach (DatiRiepilogo datiRiepilogo in this.DatiBeniServizi.ListaDatiRiepilogo)
                {
                    // A summary with Natura needs RiferimentoNormativo. A summary without Natura
                    // needs EsigibilitaIVA.
                    if (datiRiepilogo.Natura != null)
                    {
                        if (datiRiepilogo.RiferimentoNormativo == null)
                        {
                            theValidationError = theValidationError + "Riferimento Normativo: E' obbligatorio definire un Riferimento Normativo se si valorizza la Natura del Bene." + "\r\n";
                        }
                    }
                    else
                    {
                        if (datiRiepilogo.TipoEsigibilitaIVA == null)
                        {
                            theValidationError = theValidationError + "Esigibilità IVA: E' obbligatorio definire il regime di esigibilità dell’IVA quando si è nel campo delle operazioni imponibili." + "\r\n";
                        }
                    }
                }

                if (this.ListaDatiPagamento != null)
                {
                    foreach (DatiPagamento datiPagamento in this.ListaDatiPagamento)
                    {
                        if (datiPagamento.DettagliPagamento != null)
                        {
                            // A missing payment mode is reported, and the other mode-dependent
                            // checks still run with a null mode.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == null)
                            {
                                theValidationError = theValidationError + "Modalità di Pagamento: il campo deve contenere uno dei valori codificati presenti nella lista associata." + "\r\n";
                            }

                            // A non-zero day term needs a reference date. With a date, cash
                            // payments must keep the term at 0.
                            if (datiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento == null && datiPagamento.DettagliPagamento.GiorniTerminiPagamento != 0)
                            {
                                // A non-zero day term without a reference date is reported, for
                                // example 30 days with no date.
                                theValidationError = theValidationError + "Giorni Termini Pagamento: Non è possibile definire un Termine di Giorni per il Pagamento se non si valorizza la Data di Riferimento." + "\r\n";
                            }
                            else
                            {
                                if (datiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento != null
                                    && datiPagamento.DettagliPagamento.GiorniTerminiPagamento != 0
                                    && datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Contanti)
                                {
                                    theValidationError = theValidationError + "Giorni Termini Pagamento: Non è possibile definire un Termine di Giorni per il Pagamento diverso da Zero per i pagamenti a vista (Contanti)." + "\r\n";
                                }
                            }

                            // Only instalment payments require a due date.
                            if (datiPagamento.CondizionePagamento == DatiPagamento.CondizioniPagamento.PagamentoRate)
                            {
                                if (datiPagamento.DettagliPagamento.DataScadenzaPagamento == null)
                                {
                                    theValidationError = theValidationError + "Data Scadenza Pagamento: E' obbligatorio definire una Data di Scadenza per il Pagamento a Rate." + "\r\n";
                                }
                            }

                            // CodiceUfficioPostale is allowed only for DomiciliazionePostale, and
                            // required for it.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento != Documento.ModalitaPagamenti.DomiciliazionePostale
                                && datiPagamento.DettagliPagamento.CodiceUfficioPostale != null)
                            {
                                theValidationError = theValidationError + "Codice Ufficio Postale: Non è possibile definire un Codice Ufficio Postale per la Modalità di Pagamento selezionata." + "\r\n";
                            }
                            else
                            {
                                if (datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale
                                    && datiPagamento.DettagliPagamento.CodiceUfficioPostale == null)
                                {
                                    theValidationError = theValidationError + "Codice Ufficio Postale: E' obbligatorio definire un Codice Ufficio Postale per la Modalità di Pagamento selezionata." + "\r\n";
                                }
                            }

                            // ContantiPressoTesoreria needs the surname, name and fiscal code of
                            // the quietanzante, while Titolo stays optional. Any other mode must
                            // leave all four null.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.ContantiPressoTesoreria)
                            {
                                if (datiPagamento.DettagliPagamento.CognomeQuietanzante == null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: E' obbligatorio definire il Cognome del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.NomeQuietanzante == null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: E' obbligatorio definire il Nome del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.CFQuietanzante == null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: E' obbligatorio definire il Codice Fiscale del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }
                            }
                            else
                            {
                                if (datiPagamento.DettagliPagamento.CognomeQuietanzante != null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Cognome del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.NomeQuietanzante != null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Nome del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.CFQuietanzante != null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Codice Fiscale del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.TitoloQuietanzante != null)
                                {
                                    theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Titolo del Quietanzante per la Modalità di Pagamento selezionata." + "\r\n";
                                }
                            }

                            // Bank-based modes need IstitutoFinanziario and either IBAN or ABI,
                            // plus CAB when ABI stands in for IBAN. All other modes must leave
                            // these bank fields empty. For those other modes BIC must be empty
                            // too.
                            if (datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
                                datiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B
                                )
                            {
                                // For a bank-based mode IstitutoFinanziario must be set.
                                if (datiPagamento.DettagliPagamento.IstitutoFinanziario == null)
                                {
                                    theValidationError = theValidationError + "Istituto Finanziario: E' obbligatorio definire l'Istituto Finanziario per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.IBAN == null && datiPagamento.DettagliPagamento.ABI == null)
                                {
                                    theValidationError = theValidationError + "IBAN e ABI: E' obbligatorio definire l'IBAN o il codice ABI per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                // IBAN null with ABI set and CAB null is reported. When IBAN is
                                // set, neither ABI nor CAB is needed.
                                if (datiPagamento.DettagliPagamento.IBAN == null && datiPagamento.DettagliPagamento.ABI != null && datiPagamento.DettagliPagamento.CAB == null)
                                {
                                    theValidationError = theValidationError + "CAB: E' obbligatorio definire il codice CAB per la Modalità di Pagamento selezionata." + "\r\n";
                                }
                            }
                            else
                            {
                                if (datiPagamento.DettagliPagamento.IstitutoFinanziario != null)
                                {
                                    theValidationError = theValidationError + "Istituto Finanziario: Non è possibile definire l'Istituto Finanziario per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.IBAN != null)
                                {
                                    theValidationError = theValidationError + "IBAN: Non è possibile definire l'IBAN per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.CAB != null)
                                {
                                    theValidationError = theValidationError + "CAB: Non è possibile definire il codice CAB per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.ABI != null)
                                {
                                    theValidationError = theValidationError + "ABI: Non è possibile definire il codice ABI per la Modalità di Pagamento selezionata." + "\r\n";
                                }

                                if (datiPagamento.DettagliPagamento.BIC != null)
                                {
                                    theValidationError = theValidationError + "BIC/SWIFT: Non è possibile definire il codice BIC/SWIFT per la Modalità di Pagamento selezionata." + "\r\n";
                                }
                            }
                        }
                    }
                }

                // True only means the checks ran. Callers must inspect theValidationError for
                // problems.
                return true;
            }

            catch (Exception)
            {
                // Any exception, such as a null section read above, discards the messages gathered
                // so far.
                theValidationError = null;

                return false;
            }
        }

        /// <summary>
        /// Validates the document against the embedded FatturaPA and XML Signature schemas. The
        /// return value says whether validation could run; theValidationSuccess holds the result.
        /// On setup failure it returns false, with success false and a null error.
        /// </summary>
        public static bool ValidazioneFormale(XmlDocument theXmlDocument, out bool theValidationSuccess, out string theValidationError)
        {
            try
            {
                // Both schemas are embedded resources read by name. A missing one gives a null
                // stream, XmlReader.Create then throws, and the method returns false.
                using (Stream streamXsd = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Schemas.FATTURAPA_SCHEMA_V_1_2_1.xsd"))
                {
                    using (Stream streamXmlXsd = Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2_1.Schemas.WW3ORG_2000_09_XMLDSIG.xsd"))
                    {
                        XmlReader rdXsd = XmlReader.Create(streamXsd);
                        XmlReader rdXmlXsd = XmlReader.Create(streamXmlXsd);

                        // Each schema is registered under its target namespace.
                        XmlSchemaSet oSchemaSet = new XmlSchemaSet();
                        // The xmldsig schema is added too because the FatturaPA schema refers to
                        // the signature namespace declared on the root.
                        oSchemaSet.Add("http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", rdXsd);
                        oSchemaSet.Add("http://www.w3.org/2000/09/xmldsig#", rdXmlXsd);

                        // The outcome and its message come from Utility.ValidateXml; this method
                        // only prepares the schema set.
                        theValidationSuccess = Utility.ValidateXml(theXmlDocument, oSchemaSet, out theValidationError);
                    }
                }

                return true;
            }

            catch (Exception)
            {
                // A setup failure leaves success false and the error null, which callers can tell
                // apart from a document that failed validation.
                theValidationSuccess = false;
                theValidationError = null;

                return false;
            }
        }
    }
}
