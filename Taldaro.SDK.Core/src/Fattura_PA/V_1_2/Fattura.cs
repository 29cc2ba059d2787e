/*
 * Maps an invoice between an object graph and a FatturaPA 1.2 XML document in both directions, and
 * checks it in two ways. The public properties are the shared state: GetXml only reads them,
 * walking the header and then the body and appending elements in the fixed order the format
 * expects. GetFatturaFromXml first finds and checks each section's nodes by XPath, and only then
 * overwrites the matching property with newly built objects. Both methods record progress in an
 * integer checkpoint that is added to any error message, and neither lets an exception escape.
 * HTML output runs the finished document through an embedded XSLT chosen by the transmission
 * format, so DatiTrasmissione must be set first; ValidazioneLogica reads the same properties for
 * business rules, while the static ValidazioneFormale looks only at a document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{	
    /// <summary>
    /// Invoice model for the 1.2 format. GetXml serialises the properties into a new document,
    /// GetFatturaFromXml replaces the properties with data read from a document, ValidazioneLogica
    /// applies business rules to the properties, and ValidazioneFormale checks a document against
    /// the bundled schema.
    /// </summary>
    public class Fattura
    {
		/// <summary>
		/// GetXml reads FormatoTrasmissione from this object as its very first step, and
		/// GetHtmlStringFromXmlDocument reads it again to pick a stylesheet, so it must be set
		/// before either runs. GetFatturaFromXml replaces it with a new object as soon as the
		/// transmission checks pass.
		/// </summary>
		public DatiTrasmissione DatiTrasmissione { get; set; }
		/// <summary>
		/// GetXml dereferences DatiAnagraficiCedente with its IdFiscaleIVA and Anagrafica, plus
		/// Sede, IscrizioneREA and ContattiCedente, with no null test. All of them must exist even
		/// when their optional content is empty, and GetFatturaFromXml always creates every one of
		/// these sub-objects.
		/// </summary>
		public CedentePrestatore CedentePrestatore { get; set; }
		/// <summary>
		/// For GetXml, DatiAnagrafici with its IdFiscaleIVA and Anagrafica, and Sede, must all be
		/// non-null. Which identifier is written depends only on whether IdFiscaleIVA.IdCodice is
		/// filled.
		/// </summary>
		public CessionarioCommittente CessionarioCommittente { get; set; }
		/// <summary>
		/// The only header section that may be null: GetXml then leaves out the element, and
		/// GetFatturaFromXml sets it to null whenever the document has no DatiAnagrafici under this
		/// section.
		/// </summary>
		public TerzoIntermediarioOSoggettoEmittente TerzoIntermediarioOSoggettoEmittente { get; set; }
		/// <summary>
		/// DatiGeneraliDocumento must be set for both GetXml and ValidazioneLogica.
		/// ListaDatiOrdineAcquisto, ListaDatiFattureCollegate and FatturaPrincipale may be null and
		/// are then left out.
		/// </summary>
		public DatiGenerali DatiGenerali { get; set; }
		/// <summary>
		/// GetXml enumerates both ListaDettaglioLinee and ListaDatiRiepilogo with no null test, and
		/// ValidazioneLogica enumerates the summaries too, so both lists must exist. The code here
		/// accepts empty lists.
		/// </summary>
		public DatiBeniServizi DatiBeniServizi { get; set; }
		/// <summary>
		/// Null and empty both produce no DatiPagamento element. After GetFatturaFromXml succeeds
		/// this is always a list, empty when the document has no payments.
		/// </summary>
		public List<DatiPagamento> ListaDatiPagamento { get; set; }
		/// <summary>
		/// Handled like ListaDatiPagamento: null or empty writes nothing, and a successful read
		/// always leaves a list here.
		/// </summary>
		public List<Allegati> ListaAllegati { get; set; }


		// ========= FUNZIONI DI SUPPORTO =========

		private bool StringaCompilata(string theStringa)
		{
			// A string counts as filled when it is neither null nor empty; a string of blanks
			// counts as filled and is written as is.
			if ((theStringa != null) && (theStringa != "")) { return true; } else { return false; }
		}

		// ========= FUNZIONE PER CREARE UN FILE XML DA ZERO =========
		public bool GetXml(out XmlDocument theXmlDocument, out string theErrorMessage)
		{
			// Overload without HTML: the HTML output is discarded and always comes back null.
			string htmlString = null;
			// Passing false skips the transform entirely, so this overload never touches the
			// embedded stylesheets and cannot fail on them.
			return GetXml(false, out htmlString, out theXmlDocument, out theErrorMessage);
		}
		// overload della funzione precedente che restituisce anche il documento HTML
		public bool GetXml(bool theGenerateHtml, out string theHtmlString, out XmlDocument theXmlDocument, out string theErrorMessage)
        {
			// Records the last step reached, so the error text says how far the build got. Values
			// only grow along the code path, and some steps share a value, so a number points to a
			// region rather than to a single line.
			int errorCheckPoint = 0;

			// Any exception inside the build is caught and turned into a false return plus a
			// message; callers never see the exception itself.
			try
			{
				// inizializza XML document e stringa 
				theXmlDocument = new XmlDocument();
				// Null unless HTML is requested and produced at the end.
				theHtmlString = null;

				// Reading .Value on FormatoTrasmissione throws when it is null, so a missing
				// format fails at checkpoint 0, before any element exists.
				string versioneFormato = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiTrasmissione.ConvertiFormatoTrasmissione(this.DatiTrasmissione.FormatoTrasmissione.Value);
				// The reported value is the last one set before the exception. For example, a null
				// IdTrasmittente throws while IdPaese is read, and the message then ends with
				// "(Dopo checkpoint 23)".
				errorCheckPoint = 10;

				// The root is loaded from text so that the prefixed root, its namespace
				// declarations and the schemaLocation attribute exist in one step. Every child
				// below is made with CreateElement without a namespace, so all children are
				// unqualified elements under the prefixed root.
				string xmlElementiRadice = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
				// Only the root carries the p prefix. Because its children are created without a
				// namespace, XPath queries with plain element names, as in GetFatturaFromXml, find
				// them.
				xmlElementiRadice = xmlElementiRadice + "<" + "p:FatturaElettronica";
				xmlElementiRadice = xmlElementiRadice + " xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"";
				// The invoice namespace bound to p here is the same one ValidazioneFormale
				// registers its main schema under, so the schema set can match this root.
				xmlElementiRadice = xmlElementiRadice + " xmlns:p=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2\"";
				// The xsi prefix is declared because the schemaLocation attribute added below
				// needs it.
				xmlElementiRadice = xmlElementiRadice + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";
				// The same converted code goes into the versione attribute and into
				// FormatoTrasmissione below, so the two always match.
				xmlElementiRadice = xmlElementiRadice + " versione=\"" + versioneFormato + "\""; // codice formato della fattura in trasmissione
				// The attribute value is a namespace, then a space, then a schema location, which
				// is the pairing the XML Schema instance attribute expects.
				xmlElementiRadice = xmlElementiRadice + " xsi:schemaLocation=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2 http://www.fatturapa.gov.it/export/fatturazione/sdi/fatturapa/v1.2/Schema_del_file_xml_FatturaPA_versione_1.2.xsd\"";
				xmlElementiRadice = xmlElementiRadice + ">";
				xmlElementiRadice = xmlElementiRadice + "</" + "p:FatturaElettronica" + ">";

				// LoadXml replaces any content the new document had; the root is the only node at
				// this point.
				theXmlDocument.LoadXml(xmlElementiRadice);
				errorCheckPoint = 20;

				// intestazione
				XmlNode FatturaElettronicaHeader = theXmlDocument.CreateElement("FatturaElettronicaHeader");
				// The header becomes the root's first child. The body is appended only after the
				// whole header is built, which keeps the two in that order.
				theXmlDocument.DocumentElement.AppendChild(FatturaElettronicaHeader);

				// trasmissione
				errorCheckPoint = 21;
				XmlNode DatiTrasmissione = theXmlDocument.CreateElement("DatiTrasmissione");
				// Transmission data is the header's first child. CedentePrestatore,
				// CessionarioCommittente and the optional third party follow it, in the order they
				// are appended below.
				FatturaElettronicaHeader.AppendChild(DatiTrasmissione);
				errorCheckPoint = 22;
				// IdTrasmittente has no optional path: the container and both of its children are
				// always written, so the IdTrasmittente object must be non-null.
				XmlNode IdTrasmittente = theXmlDocument.CreateElement("IdTrasmittente");
				DatiTrasmissione.AppendChild(IdTrasmittente);
				errorCheckPoint = 23;
				XmlNode IdTrasmittenteIdPaese = theXmlDocument.CreateElement("IdPaese");
				// Values are copied as is, with no trimming or length check; a null value leaves
				// the element empty.
				IdTrasmittenteIdPaese.InnerText = this.DatiTrasmissione.IdTrasmittente.IdPaese;
				IdTrasmittente.AppendChild(IdTrasmittenteIdPaese);
				errorCheckPoint = 24;
				// IdCodice follows IdPaese inside IdTrasmittente. Swapping the two appends would
				// change the element order.
				XmlNode IdTrasmittenteIdCodice = theXmlDocument.CreateElement("IdCodice");
				IdTrasmittenteIdCodice.InnerText = this.DatiTrasmissione.IdTrasmittente.IdCodice;
				IdTrasmittente.AppendChild(IdTrasmittenteIdCodice);
				errorCheckPoint = 30;
				XmlNode ProgressivoInvio = theXmlDocument.CreateElement("ProgressivoInvio");
				// ProgressivoInvio is copied unchanged. No sequence number is generated or checked
				// here, so the caller supplies it.
				ProgressivoInvio.InnerText = this.DatiTrasmissione.ProgressivoInvio;
				DatiTrasmissione.AppendChild(ProgressivoInvio);
				errorCheckPoint = 31;
				XmlNode FormatoTrasmissione = theXmlDocument.CreateElement("FormatoTrasmissione");
				// The text comes from versioneFormato rather than from a second conversion, so
				// this element and the root's versione attribute always carry the same code.
				FormatoTrasmissione.InnerText = versioneFormato;
				DatiTrasmissione.AppendChild(FormatoTrasmissione);
				errorCheckPoint = 32;
				XmlNode CodiceDestinatario = theXmlDocument.CreateElement("CodiceDestinatario");
				// Always written. The same string is compared below to decide whether
				// PECDestinatario is emitted.
				CodiceDestinatario.InnerText = this.DatiTrasmissione.CodiceDestinatario;
				DatiTrasmissione.AppendChild(CodiceDestinatario);

				// ContattiTrasmittente must itself be non-null, because Telefono is read on it
				// before the test. GetFatturaFromXml always creates this object.
				errorCheckPoint = 40;
				// bisogna comporre Telefono e/o Email
				if (StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Telefono) || StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Email))
				{
					XmlNode ContattiTrasmittente = theXmlDocument.CreateElement("ContattiTrasmittente");
					// The container is appended before its children, and the outer test makes sure
					// at least one child is filled, so it never stays empty. Telefono comes before
					// Email when both are set.
					DatiTrasmissione.AppendChild(ContattiTrasmittente);
					// Both child nodes are created every time but appended only when their value
					// is filled; an unappended node is simply dropped.
					XmlNode Telefono = theXmlDocument.CreateElement("Telefono");
					if (StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Telefono))
					{
						Telefono.InnerText = this.DatiTrasmissione.ContattiTrasmittente.Telefono;
						ContattiTrasmittente.AppendChild(Telefono);
					}
					errorCheckPoint = 41;
					XmlNode Email = theXmlDocument.CreateElement("Email");
					if (StringaCompilata(this.DatiTrasmissione.ContattiTrasmittente.Email))
					{
						Email.InnerText = this.DatiTrasmissione.ContattiTrasmittente.Email;
						ContattiTrasmittente.AppendChild(Email);
					}
					errorCheckPoint = 42;
				}

				errorCheckPoint = 50;
				// PECDestinatario is written only when CodiceDestinatario is exactly seven zeros
				// and a PEC address is given. With any other code the PEC value is ignored even if
				// set.
				if ((this.DatiTrasmissione.CodiceDestinatario == "0000000") && (StringaCompilata(this.DatiTrasmissione.PECDestinatario)))
				{
					// PECDestinatario ends up after ContattiTrasmittente, as the last child of
					// DatiTrasmissione.
					XmlNode PECDestinatario = theXmlDocument.CreateElement("PECDestinatario");
					PECDestinatario.InnerText = this.DatiTrasmissione.PECDestinatario;
					DatiTrasmissione.AppendChild(PECDestinatario);
				}

				// cedente/prestatore
				errorCheckPoint = 60;
				// CedentePrestatore follows DatiTrasmissione as the header's second child.
				XmlNode CedentePrestatore = theXmlDocument.CreateElement("CedentePrestatore");
				FatturaElettronicaHeader.AppendChild(CedentePrestatore);
				errorCheckPoint = 61;
				XmlNode DatiAnagraficiCedente = theXmlDocument.CreateElement("DatiAnagrafici");
				CedentePrestatore.AppendChild(DatiAnagraficiCedente);
				errorCheckPoint = 62;
				// The seller always gets IdFiscaleIVA and, unlike the buyer, has no CodiceFiscale
				// alternative, so its IdFiscaleIVA object must be non-null.
				XmlNode IdFiscaleIVA = theXmlDocument.CreateElement("IdFiscaleIVA");
				DatiAnagraficiCedente.AppendChild(IdFiscaleIVA);
				errorCheckPoint = 63;
				XmlNode IdFiscaleIVAIdPaese = theXmlDocument.CreateElement("IdPaese");
				IdFiscaleIVAIdPaese.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese;
				IdFiscaleIVA.AppendChild(IdFiscaleIVAIdPaese);
				errorCheckPoint = 64;
				XmlNode IdFiscaleIVAIdCodice = theXmlDocument.CreateElement("IdCodice");
				IdFiscaleIVAIdCodice.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice;
				IdFiscaleIVA.AppendChild(IdFiscaleIVAIdCodice);

				errorCheckPoint = 70;
				// CodiceFiscale is optional for the seller. When present, it sits between
				// IdFiscaleIVA and Anagrafica.
				if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale))
				{
					XmlNode CodiceFiscale = theXmlDocument.CreateElement("CodiceFiscale");
					CodiceFiscale.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale;
					DatiAnagraficiCedente.AppendChild(CodiceFiscale);
					errorCheckPoint = 71;
				}

				// Anagrafica is appended before its children are known; one of the two branches
				// below always gives it content.
				XmlNode AnagraficaCedente = theXmlDocument.CreateElement("Anagrafica");
				DatiAnagraficiCedente.AppendChild(AnagraficaCedente);

				// bisogna comporre EITHER Denominazione OR Nome e Cognome
				if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione))
				{
					// A filled Denominazione wins: Nome, Cognome and Titolo are then ignored even
					// when set, so the two name forms are never written together.
					XmlNode Denominazione = theXmlDocument.CreateElement("Denominazione");
					Denominazione.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione;
					AnagraficaCedente.AppendChild(Denominazione);
					errorCheckPoint = 72;
                }
                else
                {
					// In this branch Nome and Cognome are written even when empty; a null value
					// produces an empty element.
					XmlNode Nome = theXmlDocument.CreateElement("Nome");
					Nome.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome;
					AnagraficaCedente.AppendChild(Nome);
					errorCheckPoint = 73;
					XmlNode Cognome = theXmlDocument.CreateElement("Cognome");
					Cognome.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome;
					AnagraficaCedente.AppendChild(Cognome);
					errorCheckPoint = 74;

					// Titolo exists only in the person branch, after Cognome.
					if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo))
					{
						XmlNode Titolo = theXmlDocument.CreateElement("Titolo");
						Titolo.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo;
						AnagraficaCedente.AppendChild(Titolo);
						errorCheckPoint = 75;
					}
				}
				
				errorCheckPoint = 80;
				// CodEORI goes inside Anagrafica after whichever name branch ran, so it always
				// follows the name fields.
				if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI))
				{
					XmlNode CodEORI = theXmlDocument.CreateElement("CodEORI");
					CodEORI.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI;
					AnagraficaCedente.AppendChild(CodEORI);
					errorCheckPoint = 81;
				}
				// ProvinciaAlbo, NumeroIscrizioneAlbo and DataIscrizioneAlbo are written only
				// inside this block, so they are dropped when AlboProfessionale is empty.
				if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale))
				{
					// AlboProfessionale and its three companions are children of DatiAnagrafici,
					// not of Anagrafica, and they come after Anagrafica.
					XmlNode AlboProfessionale = theXmlDocument.CreateElement("AlboProfessionale");
					AlboProfessionale.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale;
					DatiAnagraficiCedente.AppendChild(AlboProfessionale);
					errorCheckPoint = 82;

					if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo))
					{
						XmlNode ProvinciaAlbo = theXmlDocument.CreateElement("ProvinciaAlbo");
						// Once AlboProfessionale is filled, ProvinciaAlbo, NumeroIscrizioneAlbo
						// and DataIscrizioneAlbo each depend only on their own value, and they
						// keep this order.
						ProvinciaAlbo.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo;
						DatiAnagraficiCedente.AppendChild(ProvinciaAlbo);
						errorCheckPoint = 83;
					}
					if (StringaCompilata(this.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo))
					{
						XmlNode NumeroIscrizioneAlbo = theXmlDocument.CreateElement("NumeroIscrizioneAlbo");
						NumeroIscrizioneAlbo.InnerText = this.CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo;
						DatiAnagraficiCedente.AppendChild(NumeroIscrizioneAlbo);
						errorCheckPoint = 84;
					}
					// DataIscrizioneAlbo is nullable, and the cast below runs only after this null
					// test.
					if (this.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo != null)
					{
						XmlNode DataIscrizioneAlbo = theXmlDocument.CreateElement("DataIscrizioneAlbo");
						// Dates are always written as yyyy-MM-dd with no time part, e.g.
						// 2019-03-05.
						DataIscrizioneAlbo.InnerText = ((DateTime)this.CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo).ToString("yyyy-MM-dd");
						DatiAnagraficiCedente.AppendChild(DataIscrizioneAlbo);
						errorCheckPoint = 85;
					}
				}

				// RegimeFiscale is appended after the optional Albo fields and is always written.
				// The cast means a null RegimeFiscale throws here.
				XmlNode RegimeFiscale = theXmlDocument.CreateElement("RegimeFiscale");
				RegimeFiscale.InnerText = Documento.ConvertiRegimeFiscale((Documento.RegimiFiscali) this.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale);
				// RegimeFiscale is the last child of DatiAnagrafici, whether or not the Albo block
				// was written.
				DatiAnagraficiCedente.AppendChild(RegimeFiscale);

				errorCheckPoint = 90;
				XmlNode SedeCedente = theXmlDocument.CreateElement("Sede");
				// Sede always follows DatiAnagrafici. Indirizzo, CAP, Comune and Nazione are
				// written unconditionally, so null values give empty elements rather than missing
				// ones.
				CedentePrestatore.AppendChild(SedeCedente);
				errorCheckPoint = 91;
				XmlNode IndirizzoCedente = theXmlDocument.CreateElement("Indirizzo");
				IndirizzoCedente.InnerText = this.CedentePrestatore.Sede.Indirizzo;
				SedeCedente.AppendChild(IndirizzoCedente);
				errorCheckPoint = 92;

				// NumeroCivico is optional. When filled, it sits between Indirizzo and CAP.
				if (StringaCompilata(this.CedentePrestatore.Sede.NumeroCivico))
				{
					XmlNode NumeroCivico = theXmlDocument.CreateElement("NumeroCivico");
					NumeroCivico.InnerText = this.CedentePrestatore.Sede.NumeroCivico;
					SedeCedente.AppendChild(NumeroCivico);
					errorCheckPoint = 93;
				}

				errorCheckPoint = 100;
				XmlNode CAP = theXmlDocument.CreateElement("CAP");
				// CAP is copied as text, with no length or digit check.
				CAP.InnerText = this.CedentePrestatore.Sede.CAP;
				SedeCedente.AppendChild(CAP);
				errorCheckPoint = 101;
				XmlNode Comune = theXmlDocument.CreateElement("Comune");
				Comune.InnerText = this.CedentePrestatore.Sede.Comune;
				SedeCedente.AppendChild(Comune);
				errorCheckPoint = 102;
				
				// Provincia is written for the seat only when Nazione is exactly "IT"
				// (case-sensitive); a foreign seat never carries a province.
				if (this.CedentePrestatore.Sede.Nazione == "IT")
				{
					// When Nazione equals "IT", the element is written even if Provincia is null
					// or empty, which gives an empty element.
					XmlNode Provincia = theXmlDocument.CreateElement("Provincia");
					Provincia.InnerText = this.CedentePrestatore.Sede.Provincia;
					SedeCedente.AppendChild(Provincia);
					errorCheckPoint = 103;
				}

				XmlNode Nazione = theXmlDocument.CreateElement("Nazione");
				// Nazione is written last in Sede, after the optional Provincia.
				Nazione.InnerText = this.CedentePrestatore.Sede.Nazione;
				SedeCedente.AppendChild(Nazione);

				errorCheckPoint = 110;
				// A seat outside "IT" always produces StabileOrganizzazione, so the
				// StabileOrganizzazione property must be set in that case or this line throws.
				if (this.CedentePrestatore.Sede.Nazione != "IT")
				{
					XmlNode StabileOrganizzazione = theXmlDocument.CreateElement("StabileOrganizzazione");
					// StabileOrganizzazione follows Sede. Once the block exists, its Indirizzo,
					// CAP, Comune and Nazione are always written, whatever their values.
					CedentePrestatore.AppendChild(StabileOrganizzazione);
					errorCheckPoint = 111;
					XmlNode IndirizzoStabileOrganizzazione = theXmlDocument.CreateElement("Indirizzo");
					IndirizzoStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Indirizzo;
					StabileOrganizzazione.AppendChild(IndirizzoStabileOrganizzazione);
					errorCheckPoint = 112;

					if (StringaCompilata(this.CedentePrestatore.StabileOrganizzazione.NumeroCivico))
					{
						XmlNode NumeroCivicoStabileOrganizzazione = theXmlDocument.CreateElement("NumeroCivico");
						NumeroCivicoStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.NumeroCivico;
						StabileOrganizzazione.AppendChild(NumeroCivicoStabileOrganizzazione);
					}

					errorCheckPoint = 120;
					XmlNode CAPStabileOrganizzazione = theXmlDocument.CreateElement("CAP");
					CAPStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.CAP;
					StabileOrganizzazione.AppendChild(CAPStabileOrganizzazione);
					errorCheckPoint = 121;
					XmlNode ComuneStabileOrganizzazione = theXmlDocument.CreateElement("Comune");
					ComuneStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Comune;
					StabileOrganizzazione.AppendChild(ComuneStabileOrganizzazione);
					errorCheckPoint = 122;

					// Provincia of the permanent establishment is optional and is written only
					// when filled.
					if (StringaCompilata(this.CedentePrestatore.StabileOrganizzazione.Provincia))
					{
						XmlNode ProvinciaStabileOrganizzazione = theXmlDocument.CreateElement("Provincia");
						ProvinciaStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Provincia;
						StabileOrganizzazione.AppendChild(ProvinciaStabileOrganizzazione);
						errorCheckPoint = 123;
					}

					XmlNode NazioneStabileOrganizzazione = theXmlDocument.CreateElement("Nazione");
					// The establishment's Nazione is copied as is and is never compared with "IT".
					// Its Provincia rule therefore differs from the seat's: it depends only on the
					// value being filled.
					NazioneStabileOrganizzazione.InnerText = this.CedentePrestatore.StabileOrganizzazione.Nazione;
					StabileOrganizzazione.AppendChild(NazioneStabileOrganizzazione);
					errorCheckPoint = 130;
				}

				// The IscrizioneREA object must be non-null even for sellers without REA data,
				// because NumeroREA is read on it before the test.
				errorCheckPoint = 140;
				// The whole IscrizioneREA block depends on NumeroREA. Without it Ufficio,
				// CapitaleSociale, SocioUnico and StatoLiquidazione are all skipped.
				if (StringaCompilata(this.CedentePrestatore.IscrizioneREA.NumeroREA))
				{
					XmlNode IscrizioneREA = theXmlDocument.CreateElement("IscrizioneREA");
					// IscrizioneREA follows StabileOrganizzazione, or Sede when there is no
					// establishment.
					CedentePrestatore.AppendChild(IscrizioneREA);
					errorCheckPoint = 150;
					XmlNode UfficioIscrizioneREA = theXmlDocument.CreateElement("Ufficio");
					// Ufficio is written even when empty once the block exists.
					UfficioIscrizioneREA.InnerText = this.CedentePrestatore.IscrizioneREA.Ufficio;
					IscrizioneREA.AppendChild(UfficioIscrizioneREA);
					errorCheckPoint = 151;
					XmlNode NumeroREA = theXmlDocument.CreateElement("NumeroREA");
					// NumeroREA follows Ufficio. It is also the value that decided whether this
					// block exists at all.
					NumeroREA.InnerText = this.CedentePrestatore.IscrizioneREA.NumeroREA;
					IscrizioneREA.AppendChild(NumeroREA);

					// A zero capital is treated like a missing one and omitted.
					if (this.CedentePrestatore.IscrizioneREA.CapitaleSociale != null && this.CedentePrestatore.IscrizioneREA.CapitaleSociale != 0)
					{
						XmlNode CapitaleSociale = theXmlDocument.CreateElement("CapitaleSociale");
						// The "0.00" format fixes two decimals, and the comma replace turns a
						// comma decimal separator into the dot the XML needs, e.g. 1500 ->
						// "1500.00" and 10000.5 -> "10000.50".
						CapitaleSociale.InnerText = ((decimal)this.CedentePrestatore.IscrizioneREA.CapitaleSociale).ToString("0.00").Replace(",", ".");
						// CapitaleSociale, when written, sits between NumeroREA and SocioUnico.
						IscrizioneREA.AppendChild(CapitaleSociale);
						errorCheckPoint = 152;
					}
					if (this.CedentePrestatore.IscrizioneREA.SocioUnico != null)
					{
						XmlNode SocioUnico = theXmlDocument.CreateElement("SocioUnico");
						// The type name is written in full because the local XmlNode named
						// IscrizioneREA hides the simple name inside this block.
						SocioUnico.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.ConvertiSocioUnico(this.CedentePrestatore.IscrizioneREA.SocioUnico.Value);
						IscrizioneREA.AppendChild(SocioUnico);
						errorCheckPoint = 153;
					}
					XmlNode StatoLiquidazione = theXmlDocument.CreateElement("StatoLiquidazione");
					// StatoLiquidazione is mandatory once the REA block is written; .Value throws
					// when it is null.
					StatoLiquidazione.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2.IscrizioneREA.ConvertiStatoLiquidazione(this.CedentePrestatore.IscrizioneREA.StatoLiquidazione.Value);
					IscrizioneREA.AppendChild(StatoLiquidazione);
					errorCheckPoint = 154;
				}

				// ContattiCedente must be non-null, since all three values are read on it in the
				// test.
				errorCheckPoint = 160;
				// Contatti is emitted only when at least one of phone, fax or email is filled,
				// with each child appended only when filled.
				if (StringaCompilata(this.CedentePrestatore.ContattiCedente.Telefono) || StringaCompilata(this.CedentePrestatore.ContattiCedente.Fax) || StringaCompilata(this.CedentePrestatore.ContattiCedente.Email))
				{
					
					XmlNode ContattiCedente = theXmlDocument.CreateElement("Contatti");
					// Contatti comes after IscrizioneREA, with Telefono, Fax and Email in that
					// order.
					CedentePrestatore.AppendChild(ContattiCedente);
					if (StringaCompilata(this.CedentePrestatore.ContattiCedente.Telefono))
					{
						XmlNode Telefono = theXmlDocument.CreateElement("Telefono");
						Telefono.InnerText = this.CedentePrestatore.ContattiCedente.Telefono;
						ContattiCedente.AppendChild(Telefono);
					}
					errorCheckPoint = 161;
					
					if (StringaCompilata(this.CedentePrestatore.ContattiCedente.Fax))
					{
						XmlNode Fax = theXmlDocument.CreateElement("Fax");
						Fax.InnerText = this.CedentePrestatore.ContattiCedente.Fax;
						ContattiCedente.AppendChild(Fax);
					}
					errorCheckPoint = 162;
					
					if (StringaCompilata(this.CedentePrestatore.ContattiCedente.Email))
					{
						XmlNode Email = theXmlDocument.CreateElement("Email");
						Email.InnerText = this.CedentePrestatore.ContattiCedente.Email;
						ContattiCedente.AppendChild(Email);
					}
					errorCheckPoint = 163;
				}

				errorCheckPoint = 170;
				// RiferimentoAmministrazione is the last child of CedentePrestatore.
				if (StringaCompilata(this.CedentePrestatore.RiferimentoAmministrazione))
				{
					XmlNode RiferimentoAmministrazioneCedente = theXmlDocument.CreateElement("RiferimentoAmministrazione");
					// The value is copied as is. Only null and empty strings keep the element out.
					RiferimentoAmministrazioneCedente.InnerText = this.CedentePrestatore.RiferimentoAmministrazione;
					CedentePrestatore.AppendChild(RiferimentoAmministrazioneCedente);
				}

				// cessionario/committente
				errorCheckPoint = 180;
				XmlNode CessionarioCommittente = theXmlDocument.CreateElement("CessionarioCommittente");
				// CessionarioCommittente follows the seller as the header's third child.
				FatturaElettronicaHeader.AppendChild(CessionarioCommittente);
				errorCheckPoint = 181;
				XmlNode DatiAnagraficiCessionario = theXmlDocument.CreateElement("DatiAnagrafici");
				CessionarioCommittente.AppendChild(DatiAnagraficiCessionario);
				errorCheckPoint = 182;

				// bisogna comporre il nodo
				// EITHER "IdFiscaleIVA"/"IdCodice"
				// OR ALTERNATIVAMENTE "CodiceFiscale" 
				if (StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice))
				{
					// The choice rests on IdCodice alone. IdPaese is written even when empty, and
					// a filled CodiceFiscale is dropped whenever IdCodice is filled, so here the
					// buyer never carries both identifiers.
					XmlNode IdFiscaleIVACessionario = theXmlDocument.CreateElement("IdFiscaleIVA");
					DatiAnagraficiCessionario.AppendChild(IdFiscaleIVACessionario);
					errorCheckPoint = 183;
					XmlNode IdFiscaleIVACessionarioIdPaese = theXmlDocument.CreateElement("IdPaese");
					IdFiscaleIVACessionarioIdPaese.InnerText = this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
					IdFiscaleIVACessionario.AppendChild(IdFiscaleIVACessionarioIdPaese);
					errorCheckPoint = 184;
					XmlNode IdFiscaleIVACessionarioIdCodice = theXmlDocument.CreateElement("IdCodice");
					IdFiscaleIVACessionarioIdCodice.InnerText = this.CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
					IdFiscaleIVACessionario.AppendChild(IdFiscaleIVACessionarioIdCodice);
					errorCheckPoint = 185;
				}
				else
				{
					XmlNode CodiceFiscale = theXmlDocument.CreateElement("CodiceFiscale");
					// In this branch CodiceFiscale is written without a fill check, so an empty
					// value still produces the element.
					CodiceFiscale.InnerText = this.CessionarioCommittente.DatiAnagrafici.CodiceFiscale;
					DatiAnagraficiCessionario.AppendChild(CodiceFiscale);
					errorCheckPoint = 186;
				}

				errorCheckPoint = 190;
				XmlNode AnagraficaCessionario = theXmlDocument.CreateElement("Anagrafica");
				// Anagrafica follows whichever identifier branch ran, so it always comes after
				// IdFiscaleIVA or CodiceFiscale.
				DatiAnagraficiCessionario.AppendChild(AnagraficaCessionario);
				errorCheckPoint = 191;


				// bisogna comporre EITHER Denominazione OR Nome e Cognome
				if (StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione))
				{
					XmlNode Denominazione = theXmlDocument.CreateElement("Denominazione");
					// As for the seller, a filled Denominazione suppresses Nome, Cognome and
					// Titolo.
					Denominazione.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione;
					AnagraficaCessionario.AppendChild(Denominazione);
					errorCheckPoint = 192;
				}
				else
				{
					XmlNode Nome = theXmlDocument.CreateElement("Nome");
					Nome.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome;
					AnagraficaCessionario.AppendChild(Nome);
					XmlNode Cognome = theXmlDocument.CreateElement("Cognome");
					Cognome.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome;
					AnagraficaCessionario.AppendChild(Cognome);
					errorCheckPoint = 193;

					if (StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo))
					{
						XmlNode Titolo = theXmlDocument.CreateElement("Titolo");
						Titolo.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo;
						AnagraficaCessionario.AppendChild(Titolo);
						errorCheckPoint = 194;
					}
				}

				// CodEORI is written for the buyer after the name fields, whichever branch ran.
				if (StringaCompilata(this.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI))
				{
					XmlNode CodEORI = theXmlDocument.CreateElement("CodEORI");
					CodEORI.InnerText = this.CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI;
					AnagraficaCessionario.AppendChild(CodEORI);
					errorCheckPoint = 195;
				}

				errorCheckPoint = 200;
				XmlNode SedeCessionario = theXmlDocument.CreateElement("Sede");
				// The buyer's Sede always holds Indirizzo, CAP, Comune and Nazione. Unlike the
				// seller's, its Provincia depends only on being filled, not on Nazione.
				CessionarioCommittente.AppendChild(SedeCessionario);
				errorCheckPoint = 201;
				XmlNode IndirizzoCessionario = theXmlDocument.CreateElement("Indirizzo");
				IndirizzoCessionario.InnerText = this.CessionarioCommittente.Sede.Indirizzo;
				SedeCessionario.AppendChild(IndirizzoCessionario);

				errorCheckPoint = 210;
				// Same test as StringaCompilata, written out inline.
				if ((this.CessionarioCommittente.Sede.NumeroCivico != null) && (this.CessionarioCommittente.Sede.NumeroCivico != ""))
				{
					XmlNode NumeroCivico = theXmlDocument.CreateElement("NumeroCivico");
					NumeroCivico.InnerText = this.CessionarioCommittente.Sede.NumeroCivico;
					SedeCessionario.AppendChild(NumeroCivico);
				}

				errorCheckPoint = 211;
				XmlNode CAPCessionario = theXmlDocument.CreateElement("CAP");
				CAPCessionario.InnerText = this.CessionarioCommittente.Sede.CAP;
				SedeCessionario.AppendChild(CAPCessionario);
				errorCheckPoint = 212;
				XmlNode ComuneCessionario = theXmlDocument.CreateElement("Comune");
				ComuneCessionario.InnerText = this.CessionarioCommittente.Sede.Comune;
				SedeCessionario.AppendChild(ComuneCessionario);
				errorCheckPoint = 213;
				// Provincia of the buyer is written only when filled; Nazione is always written,
				// and a null value gives an empty element.
				if (StringaCompilata(this.CessionarioCommittente.Sede.Provincia))
				{
					XmlNode ProvinciaCessionario = theXmlDocument.CreateElement("Provincia");
					ProvinciaCessionario.InnerText = this.CessionarioCommittente.Sede.Provincia;
					SedeCessionario.AppendChild(ProvinciaCessionario);
				}
				errorCheckPoint = 214;
				XmlNode NazioneCessionario = theXmlDocument.CreateElement("Nazione");
				NazioneCessionario.InnerText = this.CessionarioCommittente.Sede.Nazione;
				SedeCessionario.AppendChild(NazioneCessionario);

				// Checkpoints 220 and 222 are set back to back, so any failure in the third-party
				// block before its identifiers are done reports 222.
				errorCheckPoint = 220;
				// ATTENZIONE:
				// NON INVIARE il nodo StabileOrganizzazione del Cessionario Committente!!!

				// Terzo intermediario o soggetto emittente, che possono emettere fatture per conto del
				// cedente /prestatore, diversi dal cedente/prestatore
				errorCheckPoint = 222;
				// The third-party block is optional; a null property means the whole element is
				// left out.
				if (this.TerzoIntermediarioOSoggettoEmittente != null)
				{
					// When present, the third party is the header's last child and holds only
					// DatiAnagrafici. Its identifier and name rules repeat the buyer's.
					XmlNode TerzoIntermediarioOSoggettoEmittente = theXmlDocument.CreateElement("TerzoIntermediarioOSoggettoEmittente");
					FatturaElettronicaHeader.AppendChild(TerzoIntermediarioOSoggettoEmittente);
					XmlNode DatiAnagraficiTerzoIntermediario = theXmlDocument.CreateElement("DatiAnagrafici");
					TerzoIntermediarioOSoggettoEmittente.AppendChild(DatiAnagraficiTerzoIntermediario);

					// bisogna comporre il nodo
					// EITHER "IdFiscaleIVA"/"IdCodice"
					// OR ALTERNATIVAMENTE "CodiceFiscale" 
					if (StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice))
					{
						// As for the buyer, a filled IdCodice selects IdFiscaleIVA and suppresses
						// CodiceFiscale.
						XmlNode IdFiscaleIVATerzoIntermediario = theXmlDocument.CreateElement("IdFiscaleIVA");
						DatiAnagraficiTerzoIntermediario.AppendChild(IdFiscaleIVATerzoIntermediario);
						XmlNode IdFiscaleIVATerzoIntermediarioIdPaese = theXmlDocument.CreateElement("IdPaese");
						IdFiscaleIVATerzoIntermediarioIdPaese.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdPaese;
						IdFiscaleIVATerzoIntermediario.AppendChild(IdFiscaleIVATerzoIntermediarioIdPaese);
						XmlNode IdFiscaleIVATerzoIntermediarioIdCodice = theXmlDocument.CreateElement("IdCodice");
						IdFiscaleIVATerzoIntermediarioIdCodice.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice;
						IdFiscaleIVATerzoIntermediario.AppendChild(IdFiscaleIVATerzoIntermediarioIdCodice);
					}
					else
					{
						XmlNode CodiceFiscale = theXmlDocument.CreateElement("CodiceFiscale");
						CodiceFiscale.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale;
						DatiAnagraficiTerzoIntermediario.AppendChild(CodiceFiscale);
					}
					// Failures in the Anagrafica part of the third party report 223, since no
					// further checkpoint is set until the block ends.
					errorCheckPoint = 223;

					XmlNode AnagraficaTerzoIntermediario = theXmlDocument.CreateElement("Anagrafica");
					DatiAnagraficiTerzoIntermediario.AppendChild(AnagraficaTerzoIntermediario);

					// bisogna comporre EITHER Denominazione OR Nome e Cognome
					if (StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione))
					{
						XmlNode Denominazione = theXmlDocument.CreateElement("Denominazione");
						Denominazione.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione;
						AnagraficaTerzoIntermediario.AppendChild(Denominazione);
					}
					else
					{
						XmlNode Nome = theXmlDocument.CreateElement("Nome");
						Nome.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Nome;
						AnagraficaTerzoIntermediario.AppendChild(Nome);
						XmlNode Cognome = theXmlDocument.CreateElement("Cognome");
						Cognome.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Cognome;
						AnagraficaTerzoIntermediario.AppendChild(Cognome);

						if (StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Titolo))
						{
							XmlNode Titolo = theXmlDocument.CreateElement("Titolo");
							Titolo.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Titolo;
							AnagraficaTerzoIntermediario.AppendChild(Titolo);
						}
					}
					
					if (StringaCompilata(this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.CodEORI))
					{
						XmlNode CodEORI = theXmlDocument.CreateElement("CodEORI");
						CodEORI.InnerText = this.TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.CodEORI;
						AnagraficaTerzoIntermediario.AppendChild(CodEORI);
					}

					errorCheckPoint = 224;
				}

				errorCheckPoint = 225;
				// The body comes after the complete header, as the root's second child.
				XmlNode FatturaElettronicaBody = theXmlDocument.CreateElement("FatturaElettronicaBody");
				// The body is appended only after the full header, so it is the root's second and
				// last child.
				theXmlDocument.DocumentElement.AppendChild(FatturaElettronicaBody);


				errorCheckPoint = 230;
				// dati generali
				XmlNode DatiGeneraliDocumento = theXmlDocument.CreateElement("DatiGenerali");
				FatturaElettronicaBody.AppendChild(DatiGeneraliDocumento);

				errorCheckPoint = 240;
				XmlNode DatiGenerali = theXmlDocument.CreateElement("DatiGeneraliDocumento");
				// The inner element is the first child of the outer one, so document data comes
				// before every order and linked-invoice block.
				DatiGeneraliDocumento.AppendChild(DatiGenerali);
				XmlNode TipoDocumento = theXmlDocument.CreateElement("TipoDocumento");
				// The document type is converted to its code through
				// Documento.ConvertiTipoDocumento.
				TipoDocumento.InnerText = Documento.ConvertiTipoDocumento(this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento);
				// TipoDocumento is the first child of the inner element and is always written.
				DatiGenerali.AppendChild(TipoDocumento);

				errorCheckPoint = 241;
				// valuta in Valuta Modello 3 indipendentemente dalla valuta ufficiale del paese
				XmlNode Divisa = theXmlDocument.CreateElement("Divisa");
				// The currency is written as the enum member name, so the member names of Divise
				// are themselves the codes that appear in the XML.
				Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiGeneraliDocumento.Divise stringaDivisa = this.DatiGenerali.DatiGeneraliDocumento.Divisa;
				Divisa.InnerText = stringaDivisa.ToString();
				DatiGenerali.AppendChild(Divisa);
				errorCheckPoint = 242;

				XmlNode Data = theXmlDocument.CreateElement("Data");
				// Data is a non-nullable date here and is always written.
				Data.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Data.ToString("yyyy-MM-dd");
				// Data follows Divisa. Only the date part is kept, so any time of day on the
				// property is lost.
				DatiGenerali.AppendChild(Data);

				errorCheckPoint = 243;
				XmlNode Numero = theXmlDocument.CreateElement("Numero");
				// Numero is copied unchanged; a null value gives an empty element.
				string datoNumeroDocumento = this.DatiGenerali.DatiGeneraliDocumento.Numero;
				Numero.InnerText = datoNumeroDocumento; // invio documento testata XML
				DatiGenerali.AppendChild(Numero);

				errorCheckPoint = 244;
                // DatiBollo is written only when the object exists, BolloVirtuale is set and
                // ImportoBollo is not zero. Both children are then always written together.
                if ((this.DatiGenerali.DatiGeneraliDocumento.DatiBollo != null) && (this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale != null) && (this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo != 0))
                {
					XmlNode DatiBollo = theXmlDocument.CreateElement("DatiBollo");
					DatiGenerali.AppendChild(DatiBollo);
					XmlNode BolloVirtuale = theXmlDocument.CreateElement("BolloVirtuale");
					XmlNode ImportoBollo = theXmlDocument.CreateElement("ImportoBollo");
					// BolloVirtuale is copied as is. The outer test only requires it to be
					// non-null, so an empty string still passes.
					BolloVirtuale.InnerText = this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale;
					// ToString without a format keeps the decimal's own scale, e.g. 2m -> "2" and
					// 2.00m -> "2.00"; only the separator is changed.
					ImportoBollo.InnerText = this.DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo.ToString().Replace(",", ".");
					DatiBollo.AppendChild(BolloVirtuale);
					// BolloVirtuale is appended before ImportoBollo, whatever the order in which
					// their texts were set.
					DatiBollo.AppendChild(ImportoBollo);
				}

				errorCheckPoint = 245;
				// Written only when set; the value keeps the scale it was given, as for
				// ImportoBollo.
				if (this.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento != null)
				{
					XmlNode ImportoTotaleDocumento = theXmlDocument.CreateElement("ImportoTotaleDocumento");
					// For example, 122.00m gives "122.00" and 122m gives "122". ToString uses the
					// current culture, which is why the separator is replaced.
					ImportoTotaleDocumento.InnerText = this.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento.ToString().Replace(",", ".");
					DatiGenerali.AppendChild(ImportoTotaleDocumento);
				}

				errorCheckPoint = 246;
				if (this.DatiGenerali.DatiGeneraliDocumento.Arrotondamento != null)
				{
					XmlNode Arrotondamento = theXmlDocument.CreateElement("Arrotondamento");
					// Arrotondamento may be negative, e.g. -0.01m gives "-0.01". Like
					// ImportoTotaleDocumento, it keeps its own scale.
					Arrotondamento.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Arrotondamento.ToString().Replace(",", ".");
					DatiGenerali.AppendChild(Arrotondamento);
				}

				errorCheckPoint = 247;
				// Null and empty lists both produce no Causale element.
				if (this.DatiGenerali.DatiGeneraliDocumento.Causali != null) {
					// One Causale element per list entry, in list order. A null entry would throw
					// on Length.
					foreach (string theCausale in this.DatiGenerali.DatiGeneraliDocumento.Causali) { 
						String newCausale = theCausale;
						// Each Causale is cut to its first 200 characters, e.g. a 250-character
						// text keeps characters 0 to 199. Longer text is not split over several
						// elements.
						if (newCausale.Length > 200) { newCausale = newCausale.Substring(0, 200); } // limite massimo 200 caratteri
						XmlNode Causale = theXmlDocument.CreateElement("Causale");
						Causale.InnerText = newCausale;
						// Causale elements come after Arrotondamento and before Art73, one per
						// list entry.
						DatiGenerali.AppendChild(Causale); 
					} }

                errorCheckPoint = 248;
				// Art73 is written only when filled, after all Causale elements.
				if (StringaCompilata(this.DatiGenerali.DatiGeneraliDocumento.Art73))
				{
					XmlNode Art73 = theXmlDocument.CreateElement("Art73");
					Art73.InnerText = this.DatiGenerali.DatiGeneraliDocumento.Art73;
					DatiGenerali.AppendChild(Art73);
				}

				// ordini di acquisto
				errorCheckPoint = 250;
				// Null and empty lists both leave out DatiOrdineAcquisto.
				if (this.DatiGenerali.ListaDatiOrdineAcquisto != null)
				{
					// One DatiOrdineAcquisto element per entry, appended to the outer DatiGenerali
					// after DatiGeneraliDocumento.
					foreach (DatiDocumentiCorrelati theDatiOrdineAcquisto in this.DatiGenerali.ListaDatiOrdineAcquisto)
					{
						XmlNode DatiOrdineAcquisto = theXmlDocument.CreateElement("DatiOrdineAcquisto");
						DatiGeneraliDocumento.AppendChild(DatiOrdineAcquisto);
						
						errorCheckPoint = 270;
                        if (theDatiOrdineAcquisto.ListaRiferimentoNumeroLinea != null)
                        {
							// Line references are written first in each block, in list order,
							// ahead of IdDocumento.
							foreach (int theRiferimentoNumeroLinea in theDatiOrdineAcquisto.ListaRiferimentoNumeroLinea)
							{
								// A zero line number means no reference and is skipped, so a list
								// of zeros produces no RiferimentoNumeroLinea at all.
								if (theRiferimentoNumeroLinea != 0)
								{
									XmlNode RiferimentoNumeroLinea = theXmlDocument.CreateElement("RiferimentoNumeroLinea");
									// The int is written with ToString, e.g. 3 gives "3". Negative
									// numbers pass the zero test and are written too.
									RiferimentoNumeroLinea.InnerText = theRiferimentoNumeroLinea.ToString();
									DatiOrdineAcquisto.AppendChild(RiferimentoNumeroLinea);
									errorCheckPoint = 271;
								} 
							}
						}
						errorCheckPoint = 272;
						XmlNode IdDocumento = theXmlDocument.CreateElement("IdDocumento");
						// IdDocumento is always written; a null value gives an empty element.
						IdDocumento.InnerText = theDatiOrdineAcquisto.IdDocumento;
						DatiOrdineAcquisto.AppendChild(IdDocumento);
						errorCheckPoint = 273;
						// Data is nullable. When it is null, the block goes straight from
						// IdDocumento to the optional codes.
						if (theDatiOrdineAcquisto.Data != null)
						{
							XmlNode DataOrdineAcquisto = theXmlDocument.CreateElement("Data");
							// The order date keeps only its date part, like every other date here.
							DataOrdineAcquisto.InnerText = ((DateTime)theDatiOrdineAcquisto.Data).ToString("yyyy-MM-dd");
							DatiOrdineAcquisto.AppendChild(DataOrdineAcquisto);
							errorCheckPoint = 274;
						}						
						// The optional fields below are tested only for null, so an empty string
						// still produces an empty element.
						if (theDatiOrdineAcquisto.NumItem != null)
						{
							XmlNode NumItem = theXmlDocument.CreateElement("NumItem");
							NumItem.InnerText = theDatiOrdineAcquisto.NumItem;
							DatiOrdineAcquisto.AppendChild(NumItem);
							errorCheckPoint = 275;
						}
						// NumItem, CodiceCommessaConvenzione, CodiceCUP and CodiceCIG follow in
						// that fixed order, each only when non-null.
						if (theDatiOrdineAcquisto.CodiceCommessaConvenzione != null)
						{
							XmlNode CodiceCommessaConvenzione = theXmlDocument.CreateElement("CodiceCommessaConvenzione");
							CodiceCommessaConvenzione.InnerText = theDatiOrdineAcquisto.CodiceCommessaConvenzione;
							DatiOrdineAcquisto.AppendChild(CodiceCommessaConvenzione);
							errorCheckPoint = 276;
						}
						if (theDatiOrdineAcquisto.CodiceCUP != null)
						{
							XmlNode CodiceCUP = theXmlDocument.CreateElement("CodiceCUP");
							CodiceCUP.InnerText = theDatiOrdineAcquisto.CodiceCUP;
							DatiOrdineAcquisto.AppendChild(CodiceCUP);
							errorCheckPoint = 277;
						}
						if (theDatiOrdineAcquisto.CodiceCIG != null)
						{
							XmlNode CodiceCIG = theXmlDocument.CreateElement("CodiceCIG");
							CodiceCIG.InnerText = theDatiOrdineAcquisto.CodiceCIG;
							DatiOrdineAcquisto.AppendChild(CodiceCIG);
							errorCheckPoint = 278;
						}
					}
				}

				errorCheckPoint = 290;
				// fatture correlate
				if (this.DatiGenerali.ListaDatiFattureCollegate != null)
				{
					// Linked invoices follow every order block and use the same layout and rules
					// as the orders.
					foreach (DatiDocumentiCorrelati theDatiFattureCollegate in this.DatiGenerali.ListaDatiFattureCollegate)
					{
						XmlNode DatiFattureCollegate = theXmlDocument.CreateElement("DatiFattureCollegate");
						// Linked invoices are appended to the outer element after every
						// DatiOrdineAcquisto, so the two kinds never interleave.
						DatiGeneraliDocumento.AppendChild(DatiFattureCollegate);
						
						errorCheckPoint = 310;
                        if (theDatiFattureCollegate.ListaRiferimentoNumeroLinea != null)
                        {
							foreach (int theRiferimentoNumeroLinea in theDatiFattureCollegate.ListaRiferimentoNumeroLinea)
							{
								if (theRiferimentoNumeroLinea != 0)
								{
									XmlNode RiferimentoNumeroLinea = theXmlDocument.CreateElement("RiferimentoNumeroLinea");
									RiferimentoNumeroLinea.InnerText = theRiferimentoNumeroLinea.ToString();
									DatiFattureCollegate.AppendChild(RiferimentoNumeroLinea);
									errorCheckPoint = 311;
								} 
							}
						}
						errorCheckPoint = 312;
						{
							// The extra braces only open a scope. The children and their rules
							// match the order block above.
							XmlNode IdDocumento = theXmlDocument.CreateElement("IdDocumento");
							IdDocumento.InnerText = theDatiFattureCollegate.IdDocumento;
							DatiFattureCollegate.AppendChild(IdDocumento);
							errorCheckPoint = 313;
							if (theDatiFattureCollegate.Data != null)
							{
								XmlNode DataFattureCollegate = theXmlDocument.CreateElement("Data");
								DataFattureCollegate.InnerText = ((DateTime)theDatiFattureCollegate.Data).ToString("yyyy-MM-dd");
								DatiFattureCollegate.AppendChild(DataFattureCollegate);
								errorCheckPoint = 314;
							}
							if (theDatiFattureCollegate.NumItem != null)
							{
								XmlNode NumItem = theXmlDocument.CreateElement("NumItem");
								NumItem.InnerText = theDatiFattureCollegate.NumItem;
								DatiFattureCollegate.AppendChild(NumItem);
								errorCheckPoint = 315;
							}
							if (theDatiFattureCollegate.CodiceCommessaConvenzione != null)
							{
								XmlNode CodiceCommessaConvenzione = theXmlDocument.CreateElement("CodiceCommessaConvenzione");
								CodiceCommessaConvenzione.InnerText = theDatiFattureCollegate.CodiceCommessaConvenzione;
								DatiFattureCollegate.AppendChild(CodiceCommessaConvenzione);
								errorCheckPoint = 316;
							}
							if (theDatiFattureCollegate.CodiceCUP != null)
							{
								XmlNode CodiceCUP = theXmlDocument.CreateElement("CodiceCUP");
								CodiceCUP.InnerText = theDatiFattureCollegate.CodiceCUP;
								DatiFattureCollegate.AppendChild(CodiceCUP);
								errorCheckPoint = 317;
							}
							if (theDatiFattureCollegate.CodiceCIG != null)
							{
								XmlNode CodiceCIG = theXmlDocument.CreateElement("CodiceCIG");
								CodiceCIG.InnerText = theDatiFattureCollegate.CodiceCIG;
								DatiFattureCollegate.AppendChild(CodiceCIG);
								errorCheckPoint = 318;
							}
							errorCheckPoint = 320; 
						}
					}
				}

				errorCheckPoint = 330;
				// FatturaPrincipale is built in memory but appended only when
				// NumeroFatturaPrincipale is not null. The date is always written into it because
				// DataFatturaPrincipale is not nullable.
				if (this.DatiGenerali.FatturaPrincipale != null)
				{
					// FatturaPrincipale, when appended, follows every linked invoice as the last
					// child of the outer element.
					XmlNode FatturaPrincipale = theXmlDocument.CreateElement("FatturaPrincipale");

					errorCheckPoint = 350;
					// ok records whether NumeroFatturaPrincipale was appended; pk records the
					// date, which is appended unconditionally.
					bool ok = false;
					bool pk = false;

					if (this.DatiGenerali.FatturaPrincipale.NumeroFatturaPrincipale != null)
					{
						XmlNode NumeroFatturaPrincipale = theXmlDocument.CreateElement("NumeroFatturaPrincipale");
						// NumeroFatturaPrincipale is tested only for null, so an empty string
						// still produces both the element and the block.
						NumeroFatturaPrincipale.InnerText = this.DatiGenerali.FatturaPrincipale.NumeroFatturaPrincipale;
						FatturaPrincipale.AppendChild(NumeroFatturaPrincipale);
						ok = true;
						errorCheckPoint = 351;
					}

					XmlNode DataFatturaPrincipale = theXmlDocument.CreateElement("DataFatturaPrincipale");
					// DataFatturaPrincipale cannot be null, so an unset value is written as the
					// formatted default DateTime.
					DataFatturaPrincipale.InnerText = this.DatiGenerali.FatturaPrincipale.DataFatturaPrincipale.ToString("yyyy-MM-dd");
					FatturaPrincipale.AppendChild(DataFatturaPrincipale);
					pk = true;
					errorCheckPoint = 352;

					// pk is always true when this test is reached, so the outcome depends on ok
					// alone.
					if ((ok == true) && (pk == true))
					{ DatiGeneraliDocumento.AppendChild(FatturaPrincipale); }

					errorCheckPoint = 360;
				}
				
				// dati Beni Servizi
				XmlNode DatiBeniServizi = theXmlDocument.CreateElement("DatiBeniServizi");
				// DatiBeniServizi follows DatiGenerali as the body's second child. Inside it,
				// lines come before summaries.
				FatturaElettronicaBody.AppendChild(DatiBeniServizi);

				// A null ListaDettaglioLinee throws on the foreach and is reported after
				// checkpoint 390. An empty list produces DatiBeniServizi with no lines.
				errorCheckPoint = 390;
				// dettaglio linee
				foreach (DettaglioLinee theDettaglioLinee in this.DatiBeniServizi.ListaDettaglioLinee)
				{
					XmlNode DettaglioLinee = theXmlDocument.CreateElement("DettaglioLinee");
					DatiBeniServizi.AppendChild(DettaglioLinee);

					errorCheckPoint = 400;
					XmlNode NumeroLinea = theXmlDocument.CreateElement("NumeroLinea");
					// NumeroLinea is written exactly as stored; line numbers are not renumbered or
					// checked for order here.
					NumeroLinea.InnerText = theDettaglioLinee.NumeroLinea.ToString();
					// NumeroLinea is the first child of each line, before any CodiceArticolo.
					DettaglioLinee.AppendChild(NumeroLinea);

					errorCheckPoint = 401;
					// Null or empty leaves out CodiceArticolo; otherwise each entry gives one
					// element, in list order.
					if (theDettaglioLinee.ListaCodiciArticolo != null)
					{
						// Each CodiceArticolo always has both CodiceTipo and CodiceValore, even
						// when a value is null.
						foreach (CodiceArticolo theCodiceArticolo in theDettaglioLinee.ListaCodiciArticolo)
						{
							XmlNode CodiceArticolo = theXmlDocument.CreateElement("CodiceArticolo");
							DettaglioLinee.AppendChild(CodiceArticolo);
							errorCheckPoint = 402;
							XmlNode CodiceTipo = theXmlDocument.CreateElement("CodiceTipo");
							CodiceTipo.InnerText = theCodiceArticolo.CodiceTipo;
							CodiceArticolo.AppendChild(CodiceTipo);
							errorCheckPoint = 403;
							XmlNode CodiceValore = theXmlDocument.CreateElement("CodiceValore");
							CodiceValore.InnerText = theCodiceArticolo.CodiceValore;
							CodiceArticolo.AppendChild(CodiceValore);
							errorCheckPoint = 404;
						}
					}

					errorCheckPoint = 410;
					XmlNode Descrizione = theXmlDocument.CreateElement("Descrizione");
					// Descrizione is always written and, unlike Causale, is not cut to any length.
					Descrizione.InnerText = theDettaglioLinee.Descrizione;
					DettaglioLinee.AppendChild(Descrizione);

					errorCheckPoint = 411;
					// A zero quantity means no quantity: Quantita and UnitaMisura are then both
					// left out, even if a unit is set.
					if (theDettaglioLinee.Quantita != 0)
					{
						XmlNode Quantita = theXmlDocument.CreateElement("Quantita");
						// Two decimals, dot separator, e.g. 3 -> "3.00" and 1.234 -> "1.23".
						Quantita.InnerText = ((decimal)theDettaglioLinee.Quantita).ToString("0.00").Replace(",", ".");
						DettaglioLinee.AppendChild(Quantita);

						errorCheckPoint = 412;
						// UnitaMisura is checked only inside the quantity block, so it always
						// follows Quantita directly.
						if (StringaCompilata(theDettaglioLinee.UnitaMisura))
						{
							XmlNode UnitaMisura = theXmlDocument.CreateElement("UnitaMisura");
							UnitaMisura.InnerText = theDettaglioLinee.UnitaMisura;
							DettaglioLinee.AppendChild(UnitaMisura);
						}
						errorCheckPoint = 413;
					}

					// The period dates are written only as a pair; a start date without an end
					// date, or the reverse, produces neither.
					if ((theDettaglioLinee.DataInizioPeriodo != null) && (theDettaglioLinee.DataFinePeriodo != null))
					{
						// The start date comes before the end date in the element order.
						XmlNode DataInizioPeriodo = theXmlDocument.CreateElement("DataInizioPeriodo");
						DataInizioPeriodo.InnerText = ((DateTime)theDettaglioLinee.DataInizioPeriodo).ToString("yyyy-MM-dd");
						DettaglioLinee.AppendChild(DataInizioPeriodo);
						errorCheckPoint = 414;
						XmlNode DataFinePeriodo = theXmlDocument.CreateElement("DataFinePeriodo");
						DataFinePeriodo.InnerText = ((DateTime)theDettaglioLinee.DataFinePeriodo).ToString("yyyy-MM-dd");
						DettaglioLinee.AppendChild(DataFinePeriodo);
						errorCheckPoint = 415;
					}

					errorCheckPoint = 420;
					XmlNode PrezzoUnitario = theXmlDocument.CreateElement("PrezzoUnitario");
					// PrezzoUnitario is always written, with two decimals, e.g. 12.5 -> "12.50".
					PrezzoUnitario.InnerText = ((decimal)theDettaglioLinee.PrezzoUnitario).ToString("0.00").Replace(",", ".");
					DettaglioLinee.AppendChild(PrezzoUnitario);
					errorCheckPoint = 421;
					// Null or empty leaves out ScontoMaggiorazione. Each entry sits between
					// PrezzoUnitario and PrezzoTotale.
					if (theDettaglioLinee.ListaScontiMaggiorazioni != null)
					{
						// Each ScontoMaggiorazione always writes Tipo; Percentuale and Importo
						// are written only when set, with two decimals on the numbers.
						foreach (ScontoMaggiorazione theScontoMaggiorazione in theDettaglioLinee.ListaScontiMaggiorazioni)
						{
							XmlNode ScontoMaggiorazione = theXmlDocument.CreateElement("ScontoMaggiorazione");
							DettaglioLinee.AppendChild(ScontoMaggiorazione);
							errorCheckPoint = 422;
							XmlNode Tipo = theXmlDocument.CreateElement("Tipo");
							// The type is written in full because the local XmlNode named
							// ScontoMaggiorazione hides the type name in this loop.
							Tipo.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2.ScontoMaggiorazione.ConvertiTipo(theScontoMaggiorazione.Tipo);
							ScontoMaggiorazione.AppendChild(Tipo);
							errorCheckPoint = 423;
							if (theScontoMaggiorazione.Percentuale != null)
							{
								XmlNode Percentuale = theXmlDocument.CreateElement("Percentuale");
								// For example, 10.5 gives "10.50". An Importo on the same entry is
								// formatted the same way.
								Percentuale.InnerText = ((decimal)theScontoMaggiorazione.Percentuale).ToString("0.00").Replace(",", ".");
								ScontoMaggiorazione.AppendChild(Percentuale);
							}
							errorCheckPoint = 424;
							if (theScontoMaggiorazione.Importo != null)
							{
								XmlNode Importo = theXmlDocument.CreateElement("Importo");
								Importo.InnerText = ((decimal)theScontoMaggiorazione.Importo).ToString("0.00").Replace(",", ".");
								ScontoMaggiorazione.AppendChild(Importo);
							}
							errorCheckPoint = 425;
						}
					}

					errorCheckPoint = 430;
					XmlNode PrezzoTotale = theXmlDocument.CreateElement("PrezzoTotale");
					// PrezzoTotale keeps the decimal's own scale instead of being forced to two
					// digits, e.g. 25.125m stays "25.125".
					PrezzoTotale.InnerText = theDettaglioLinee.PrezzoTotale.ToString().Replace(",", ".");
					DettaglioLinee.AppendChild(PrezzoTotale);
					errorCheckPoint = 431;
					XmlNode AliquotaIVA = theXmlDocument.CreateElement("AliquotaIVA");
					// AliquotaIVA is always written with two decimals, e.g. 22 -> "22.00" and 0 ->
					// "0.00".
					AliquotaIVA.InnerText = ((decimal)theDettaglioLinee.AliquotaIVA).ToString("0.00").Replace(",", ".");
					DettaglioLinee.AppendChild(AliquotaIVA);
					errorCheckPoint = 432;
					// Ritenuta is a string, copied as is and written only when filled. It follows
					// AliquotaIVA.
					if (StringaCompilata(theDettaglioLinee.Ritenuta))
					{
						XmlNode Ritenuta = theXmlDocument.CreateElement("Ritenuta");
						Ritenuta.InnerText = theDettaglioLinee.Ritenuta;
						DettaglioLinee.AppendChild(Ritenuta);
						errorCheckPoint = 433;
					}
					// Natura is written only when set, through Documento.ConvertiNatura.
					if (theDettaglioLinee.Natura != null)
					{
						XmlNode Natura = theXmlDocument.CreateElement("Natura");
						// Natura sits after AliquotaIVA and Ritenuta. On reading,
						// GetFatturaFromXml requires Natura in both the lines and the summaries,
						// or in neither.
						Natura.InnerText = Documento.ConvertiNatura(theDettaglioLinee.Natura);
						DettaglioLinee.AppendChild(Natura);
						errorCheckPoint = 434;
					}
					if (StringaCompilata(theDettaglioLinee.RiferimentoAmministrazione))
					{
						XmlNode RiferimentoAmministrazione = theXmlDocument.CreateElement("RiferimentoAmministrazione");
						// The line's RiferimentoAmministrazione is copied as is and comes before
						// any AltriDatiGestionali.
						RiferimentoAmministrazione.InnerText = theDettaglioLinee.RiferimentoAmministrazione;
						DettaglioLinee.AppendChild(RiferimentoAmministrazione);
						errorCheckPoint = 435;
					}

					errorCheckPoint = 440;
					if (theDettaglioLinee.ListaAltriDatiGestionali != null)
					{
						// AltriDatiGestionali always writes TipoDato; the three Riferimento values
						// are written only when set.
						foreach (AltriDatiGestionali theAltriDatiGestionali in theDettaglioLinee.ListaAltriDatiGestionali)
						{
							XmlNode AltriDatiGestionali = theXmlDocument.CreateElement("AltriDatiGestionali");
							DettaglioLinee.AppendChild(AltriDatiGestionali);
							errorCheckPoint = 441;
							XmlNode TipoDato = theXmlDocument.CreateElement("TipoDato");
							// TipoDato has no fill check, so a null value gives an empty element.
							TipoDato.InnerText = theAltriDatiGestionali.TipoDato;
							AltriDatiGestionali.AppendChild(TipoDato);
							errorCheckPoint = 442;
							if (StringaCompilata(theAltriDatiGestionali.RiferimentoTesto))
							{
								XmlNode RiferimentoTesto = theXmlDocument.CreateElement("RiferimentoTesto");
								RiferimentoTesto.InnerText = theAltriDatiGestionali.RiferimentoTesto;
								// RiferimentoTesto is tested with StringaCompilata, while
								// RiferimentoNumero and RiferimentoData below only need to be
								// non-null.
								AltriDatiGestionali.AppendChild(RiferimentoTesto);
								errorCheckPoint = 443;
							}
							if (theAltriDatiGestionali.RiferimentoNumero != null)
							{
								XmlNode RiferimentoNumero = theXmlDocument.CreateElement("RiferimentoNumero");
								// RiferimentoNumero is written with two decimals, e.g. 7 ->
								// "7.00".
								RiferimentoNumero.InnerText = ((decimal)theAltriDatiGestionali.RiferimentoNumero).ToString("0.00").Replace(",", ".");
								AltriDatiGestionali.AppendChild(RiferimentoNumero);
								errorCheckPoint = 444;
							}
							if (theAltriDatiGestionali.RiferimentoData != null)
							{
								XmlNode RiferimentoData = theXmlDocument.CreateElement("RiferimentoData");
								// RiferimentoData, like the other dates, loses any time of day.
								RiferimentoData.InnerText = ((DateTime)theAltriDatiGestionali.RiferimentoData).ToString("yyyy-MM-dd");
								AltriDatiGestionali.AppendChild(RiferimentoData);
								errorCheckPoint = 445;
							}
						}
					}
					errorCheckPoint = 450;
				}

				// dati riepilogo
				foreach (DatiRiepilogo theDatiRiepilogo in this.DatiBeniServizi.ListaDatiRiepilogo)
				{
					// One DatiRiepilogo per entry, all after every DettaglioLinee. A null
					// ListaDatiRiepilogo throws on the foreach.
					XmlNode DatiRiepilogoBeneServizio = theXmlDocument.CreateElement("DatiRiepilogo");
					DatiBeniServizi.AppendChild(DatiRiepilogoBeneServizio);

					// codici da utilizzarsi per specificare le aliquote applicate, codificati secondo le 
					// specifiche tecniche; se l'aliquota è al 10% per le prestazioni alberghiere, 
					// inserire 10
					errorCheckPoint = 470;
					// All child nodes are created up front, but only the ones that get appended
					// below reach the document; the mandatory ones are AliquotaIVA,
					// ImponibileImporto and Imposta.
					XmlNode AliquotaIVA = theXmlDocument.CreateElement("AliquotaIVA");
					XmlNode Natura = theXmlDocument.CreateElement("Natura");
					XmlNode SpeseAccessorie = theXmlDocument.CreateElement("SpeseAccessorie");
					XmlNode Arrotondamento = theXmlDocument.CreateElement("Arrotondamento");
					XmlNode ImponibileImporto = theXmlDocument.CreateElement("ImponibileImporto");
					XmlNode Imposta = theXmlDocument.CreateElement("Imposta");
					XmlNode EsigibilitaIVA = theXmlDocument.CreateElement("EsigibilitaIVA");
					XmlNode RiferimentoNormativo = theXmlDocument.CreateElement("RiferimentoNormativo");

					errorCheckPoint = 471;
					// AliquotaIVA comes first in each summary and is always written with two
					// decimals, e.g. 10 gives "10.00".
					AliquotaIVA.InnerText = ((decimal)theDatiRiepilogo.AliquotaIVA).ToString("0.00").Replace(",", ".");
					DatiRiepilogoBeneServizio.AppendChild(AliquotaIVA);

					errorCheckPoint = 472;
					if (theDatiRiepilogo.Natura != null)
					{ 
						// Natura follows AliquotaIVA in the summary and is converted the same way
						// as on the lines.
						Natura.InnerText = Documento.ConvertiNatura(theDatiRiepilogo.Natura);
						DatiRiepilogoBeneServizio.AppendChild(Natura);
					}

					errorCheckPoint = 473;
					if (theDatiRiepilogo.SpeseAccessorie != null)
					{
						// SpeseAccessorie and Arrotondamento keep their own scale, unlike
						// AliquotaIVA and Imposta, which are forced to two decimals.
						SpeseAccessorie.InnerText = ((decimal)theDatiRiepilogo.SpeseAccessorie).ToString().Replace(",", ".");
						// For example, 1.5m gives "1.5" and 1.50m gives "1.50".
						DatiRiepilogoBeneServizio.AppendChild(SpeseAccessorie);
						errorCheckPoint = 474;
					}

					if (theDatiRiepilogo.Arrotondamento != null)
					{
						// A zero Arrotondamento is still written, since only null is tested, e.g.
						// 0m gives "0".
						Arrotondamento.InnerText = ((decimal)theDatiRiepilogo.Arrotondamento).ToString().Replace(",", ".");
						DatiRiepilogoBeneServizio.AppendChild(Arrotondamento);
						// Checkpoint 474 is reused, so a failure after either optional amount
						// reports the same value.
						errorCheckPoint = 474;
					}

					// ImponibileImporto is not formatted, so it keeps the scale it was given, e.g.
					// 100m -> "100".
					ImponibileImporto.InnerText = theDatiRiepilogo.ImponibileImporto.ToString().Replace(",", ".");
					DatiRiepilogoBeneServizio.AppendChild(ImponibileImporto);
					errorCheckPoint = 475;

					// Imposta is always two decimals, e.g. 22 -> "22.00".
					Imposta.InnerText = ((decimal)theDatiRiepilogo.Imposta).ToString("0.00").Replace(",", ".");
					DatiRiepilogoBeneServizio.AppendChild(Imposta);
					errorCheckPoint = 476;

					// EsigibilitaIVA is written only when set, converted through
					// DatiRiepilogo.ConvertiEsigibilitaIVA.
					if (theDatiRiepilogo.TipoEsigibilitaIVA != null)
					{
						EsigibilitaIVA.InnerText = DatiRiepilogo.ConvertiEsigibilitaIVA(theDatiRiepilogo.TipoEsigibilitaIVA);
						// EsigibilitaIVA follows Imposta, and RiferimentoNormativo closes the
						// summary.
						DatiRiepilogoBeneServizio.AppendChild(EsigibilitaIVA);
						errorCheckPoint = 477;
					}

					if (StringaCompilata(theDatiRiepilogo.RiferimentoNormativo))
					{
						RiferimentoNormativo.InnerText = theDatiRiepilogo.RiferimentoNormativo;
						DatiRiepilogoBeneServizio.AppendChild(RiferimentoNormativo);
						errorCheckPoint = 478;
					}

					errorCheckPoint = 490;
				}

				// dati pagamento
				if (ListaDatiPagamento != null)
				{    
					errorCheckPoint = 510;
					// Each payment becomes its own DatiPagamento under the body, after
					// DatiBeniServizi and before any Allegati.
					foreach (DatiPagamento theDatiPagamento in this.ListaDatiPagamento)
					{
						XmlNode DatiPagamento = theXmlDocument.CreateElement("DatiPagamento");
						// Each DatiPagamento is appended to the body after DatiBeniServizi.
						FatturaElettronicaBody.AppendChild(DatiPagamento);

						errorCheckPoint = 511;
						XmlNode CondizioniPagamento = theXmlDocument.CreateElement("CondizioniPagamento");
						// The type is written in full because the local XmlNode named
						// DatiPagamento hides the type name in this loop. CondizioniPagamento is
						// always the first child.
						CondizioniPagamento.InnerText = Taldaro.SDK.Core.Fattura_PA.V_1_2.DatiPagamento.ConvertiCondizioniPagamento(theDatiPagamento.CondizionePagamento);
						DatiPagamento.AppendChild(CondizioniPagamento);

						errorCheckPoint = 512;
						// A payment without DettagliPagamento produces CondizioniPagamento only.
						if (theDatiPagamento.DettagliPagamento != null)
						{

							XmlNode DettaglioPagamento = theXmlDocument.CreateElement("DettaglioPagamento");
							// DettagliPagamento is a single object, so here each DatiPagamento
							// gets at most one DettaglioPagamento.
							DatiPagamento.AppendChild(DettaglioPagamento);
							errorCheckPoint = 513;

							{
								if (StringaCompilata(theDatiPagamento.DettagliPagamento.Beneficiario))
								{
									XmlNode Beneficiario = theXmlDocument.CreateElement("Beneficiario");
									Beneficiario.InnerText = theDatiPagamento.DettagliPagamento.Beneficiario;
									// Beneficiario, when filled, is the first child, ahead of the
									// mandatory ModalitaPagamento.
									DettaglioPagamento.AppendChild(Beneficiario);
									errorCheckPoint = 514;
								}

								XmlNode ModalitaPagamento = theXmlDocument.CreateElement("ModalitaPagamento");
								// The cast requires ModalitaPagamento to be set; a null value
								// throws and fails the build.
								ModalitaPagamento.InnerText = Documento.ConvertiModalitaPagamenti((Documento.ModalitaPagamenti) theDatiPagamento.DettagliPagamento.ModalitaPagamento);
								// ModalitaPagamento comes right after the optional Beneficiario.
								DettaglioPagamento.AppendChild(ModalitaPagamento);
								errorCheckPoint = 515;

								// controllo del dato opzionale DataRiferimentoTerminiPagamento
								XmlNode DataRiferimentoTerminiPagamento;
								// The reference date is written only when set, and it also gates
								// GiorniTerminiPagamento below.
								if (theDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento != null)
								{
									DataRiferimentoTerminiPagamento = theXmlDocument.CreateElement("DataRiferimentoTerminiPagamento");
									DataRiferimentoTerminiPagamento.InnerText = ((DateTime)theDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento).ToString("yyyy-MM-dd");
									DettaglioPagamento.AppendChild(DataRiferimentoTerminiPagamento);
									errorCheckPoint = 516;
								}

								// controllo del dato opzionale GiorniTerminiPagamento:
								// DATA RIFERIMENTO TERMINI PAGAMENTO inserita e MODALITA' PAGAMENTO "Contanti" oppure GIORNI TERMINI PAGAMENTO non nulli
								if ((theDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento != null) && (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Contanti || (theDatiPagamento.DettagliPagamento.ModalitaPagamento != Documento.ModalitaPagamenti.Contanti && theDatiPagamento.DettagliPagamento.GiorniTerminiPagamento != 0)))
								{
									// Traced through the test: Bonifico with a reference date and
									// 30 days gives "30"; Bonifico with a date and 0 days gives
									// nothing; Contanti with a date writes the number even when it
									// is 0. Without a reference date, no GiorniTerminiPagamento is
									// written.
									XmlNode GiorniTerminiPagamento = theXmlDocument.CreateElement("GiorniTerminiPagamento");
									GiorniTerminiPagamento.InnerText = theDatiPagamento.DettagliPagamento.GiorniTerminiPagamento.ToString();
									DettaglioPagamento.AppendChild(GiorniTerminiPagamento);
									errorCheckPoint = 517;
								}
								errorCheckPoint = 520;

								// controllo dato DataScadenzaPagamento (valido solamente per i pagamenti a rate)
								if (theDatiPagamento.DettagliPagamento.DataScadenzaPagamento != null)
								{
									// DataScadenzaPagamento is written whenever it is set,
									// whatever the payment condition.
									XmlNode DataScadenzaPagamento = theXmlDocument.CreateElement("DataScadenzaPagamento");
									DataScadenzaPagamento.InnerText = ((DateTime)theDatiPagamento.DettagliPagamento.DataScadenzaPagamento).ToString("yyyy-MM-dd");
									DettaglioPagamento.AppendChild(DataScadenzaPagamento);
									errorCheckPoint = 521;
								}

								XmlNode ImportoPagamento = theXmlDocument.CreateElement("ImportoPagamento");
								// ImportoPagamento is always written and keeps its scale, e.g.
								// 500.5m gives "500.5".
								ImportoPagamento.InnerText = theDatiPagamento.DettagliPagamento.ImportoPagamento.ToString().Replace(",", ".");
								DettaglioPagamento.AppendChild(ImportoPagamento);
								errorCheckPoint = 522;

								// controllo del dato opzionale CodiceUfficioPostale
								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale && theDatiPagamento.DettagliPagamento.CodiceUfficioPostale != null)
								{
									// The element is named CodUfficioPostale while the property is
									// CodiceUfficioPostale, and the reader accepts both names. The
									// code is written only for DomiciliazionePostale.
									XmlNode CodiceUfficioPostale = theXmlDocument.CreateElement("CodUfficioPostale");
									CodiceUfficioPostale.InnerText = theDatiPagamento.DettagliPagamento.CodiceUfficioPostale;
									DettaglioPagamento.AppendChild(CodiceUfficioPostale);
								}
								errorCheckPoint = 530;

								// controllo dei dati opzionali che formano il blocco "QuietanzantePagamento":
								// il dato obbligatorio per l'esistenza del blocco è il dato "CognomeQuietanzante"
								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.ContantiPressoTesoreria)
								{
									// The receipt-signer fields are written only for
									// ContantiPressoTesoreria, and for any other method values set
									// on the object are silently dropped. Each field is tested for
									// null only.
									if (theDatiPagamento.DettagliPagamento.CognomeQuietanzante != null)
									{
										XmlNode CognomeQuietanzante = theXmlDocument.CreateElement("CognomeQuietanzante");
										CognomeQuietanzante.InnerText = theDatiPagamento.DettagliPagamento.CognomeQuietanzante;
										DettaglioPagamento.AppendChild(CognomeQuietanzante);
										errorCheckPoint = 531;
									}
									if (theDatiPagamento.DettagliPagamento.NomeQuietanzante != null)
									{
										XmlNode NomeQuietanzante = theXmlDocument.CreateElement("NomeQuietanzante");
										NomeQuietanzante.InnerText = theDatiPagamento.DettagliPagamento.NomeQuietanzante;
										DettaglioPagamento.AppendChild(NomeQuietanzante);
										errorCheckPoint = 532;
									}
									if (theDatiPagamento.DettagliPagamento.CFQuietanzante != null)
									{
										XmlNode CodiceFiscaleQuietanzante = theXmlDocument.CreateElement("CFQuietanzante");
										// The fiscal code of the quietanzante is upper-cased
										// before writing, e.g. "rssmra" -> "RSSMRA".
										CodiceFiscaleQuietanzante.InnerText = theDatiPagamento.DettagliPagamento.CFQuietanzante.ToUpper();
										DettaglioPagamento.AppendChild(CodiceFiscaleQuietanzante);
										errorCheckPoint = 533;
									}
									if (theDatiPagamento.DettagliPagamento.TitoloQuietanzante != null)
									{
										XmlNode TitoloQuietanzante = theXmlDocument.CreateElement("TitoloQuietanzante");
										TitoloQuietanzante.InnerText = theDatiPagamento.DettagliPagamento.TitoloQuietanzante;
										DettaglioPagamento.AppendChild(TitoloQuietanzante);
										errorCheckPoint = 534;
									}
								}

								errorCheckPoint = 540;
								// controllo dei dati opzionali che formano il blocco "Dati Finanziari":
								// attenzione perchè esiste la possibilità di riscossione sia "per conto"
								// dell'Erario "che" per il Pubblico Ufficiale emittente la fattura;
								// stiamo parlando del dato xml "ModalitaPagamento" (v. Sezione 8.4 fascicolo
								// Codifiche delle Modalità di Pagamento della specifica formale)
								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B)
								{
									// controllo del dato opzionale IstitutoFinanziario
									if (theDatiPagamento.DettagliPagamento.IstitutoFinanziario != null)
									{
										// The same twelve-method list guards IstitutoFinanziario,
										// IBAN, ABI, CAB and BIC in turn, and ValidazioneLogica
										// uses it too. The separate blocks fix the element order.
										// For any other method these values are not written.
										XmlNode IstitutoFinanziario = theXmlDocument.CreateElement("IstitutoFinanziario");
										IstitutoFinanziario.InnerText = theDatiPagamento.DettagliPagamento.IstitutoFinanziario;
										DettaglioPagamento.AppendChild(IstitutoFinanziario);
										errorCheckPoint = 541;
									}
								}

								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B)
								{
									// controllo del dato opzionale IBAN
									if (theDatiPagamento.DettagliPagamento.IBAN != null)
									{
										XmlNode IBAN = theXmlDocument.CreateElement("IBAN");
										// IBAN is copied as is, with no format check, and is
										// tested only for null.
										IBAN.InnerText = theDatiPagamento.DettagliPagamento.IBAN;
										DettaglioPagamento.AppendChild(IBAN);
										errorCheckPoint = 542;
									}
								}

								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B)
								{
									// controllo del dato opzionale ABI
									if (theDatiPagamento.DettagliPagamento.ABI != null)
									{
										XmlNode ABI = theXmlDocument.CreateElement("ABI");
										// ABI comes before CAB, and CAB before BIC, because the
										// blocks run in that order.
										ABI.InnerText = theDatiPagamento.DettagliPagamento.ABI;
										DettaglioPagamento.AppendChild(ABI);
										errorCheckPoint = 543;
									}
								}

								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B)
								{
									// controllo del dato opzionale CAB
									if (theDatiPagamento.DettagliPagamento.CAB != null)
									{
										XmlNode CAB = theXmlDocument.CreateElement("CAB");
										CAB.InnerText = theDatiPagamento.DettagliPagamento.CAB;
										DettaglioPagamento.AppendChild(CAB);
										errorCheckPoint = 544;
									}
								}

								if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
									theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B)
								{
									if (theDatiPagamento.DettagliPagamento.BIC != null)
									{
										XmlNode BIC = theXmlDocument.CreateElement("BIC");
										BIC.InnerText = theDatiPagamento.DettagliPagamento.BIC;
										// BIC is the last of the bank fields. Like the others, it
										// is written only for the twelve listed methods.
										DettaglioPagamento.AppendChild(BIC);
										errorCheckPoint = 545;
									}
								}
								errorCheckPoint = 550;

								// controllo dei dati opzionali che formano il blocco "Penale":
								// il dato obbligatorio per l'esistenza del blocco e' il dato "PenalitàRitardoPagamenti"
								// e non si utilizza una percentuale ma un Importo di Penale
								if (theDatiPagamento.DettagliPagamento.PenalitàPagamentiRitardati != 0)
								{
									// The element name has no accent, while the property is
									// PenalitàPagamentiRitardati. The reader maps the plain name
									// back to the accented property.
									XmlNode PenalitaPagamentiRitardati = theXmlDocument.CreateElement("PenalitaPagamentiRitardati");
									// A zero penalty is left out. Other amounts keep their scale,
									// e.g. 25m gives "25".
									PenalitaPagamentiRitardati.InnerText = theDatiPagamento.DettagliPagamento.PenalitàPagamentiRitardati.ToString().Replace(",", ".");
									DettaglioPagamento.AppendChild(PenalitaPagamentiRitardati);
									errorCheckPoint = 551;
								}
								// DataDecorrenzaPenale is written when set, whether or not a
								// penalty amount is present.
								if (theDatiPagamento.DettagliPagamento.DataDecorrenzaPenale != null)
								{
									XmlNode DataDecorrenzaPenale = theXmlDocument.CreateElement("DataDecorrenzaPenale");
									DataDecorrenzaPenale.InnerText = ((DateTime)theDatiPagamento.DettagliPagamento.DataDecorrenzaPenale).ToString("yyyy-MM-dd");
									DettaglioPagamento.AppendChild(DataDecorrenzaPenale);
									errorCheckPoint = 552;
								}

								// controllo del dato opzionale CodicePagamento
								if (StringaCompilata(theDatiPagamento.DettagliPagamento.CodicePagamento))
								{
									// CodicePagamento is the last child written in
									// DettaglioPagamento.
									XmlNode CodicePagamento = theXmlDocument.CreateElement("CodicePagamento");
									CodicePagamento.InnerText = theDatiPagamento.DettagliPagamento.CodicePagamento;
									DettaglioPagamento.AppendChild(CodicePagamento);
									errorCheckPoint = 553;
								}
							}
							errorCheckPoint = 560;
						}
					}
				}

				// controllo dei dati LISTA ALLEGATI; il dato sezionale "ListaAllegati" è OPZIONALE, quindi bisogna fare il controllo per la sua esistenza
				if (ListaAllegati != null)
				{
					errorCheckPoint = 580;
					foreach (Allegati theAllegati in this.ListaAllegati)
					{
						XmlNode Allegati = theXmlDocument.CreateElement("Allegati");
						// Each attachment is its own Allegati element under the body, after all
						// payments.
						FatturaElettronicaBody.AppendChild(Allegati);
						errorCheckPoint = 581;
						XmlNode NomeAttachment = theXmlDocument.CreateElement("NomeAttachment");
						// NomeAttachment is always written; a null name gives an empty element.
						NomeAttachment.InnerText = theAllegati.NomeAttachment;
						Allegati.AppendChild(NomeAttachment);
						errorCheckPoint = 582;
						if (theAllegati.AlgoritmoCompressione != null)
						{
							XmlNode AlgoritmoCompressione = theXmlDocument.CreateElement("AlgoritmoCompressione");
							// The optional attachment fields are tested only for null, so empty
							// strings still give empty elements. They follow NomeAttachment in a
							// fixed order.
							AlgoritmoCompressione.InnerText = theAllegati.AlgoritmoCompressione;
							Allegati.AppendChild(AlgoritmoCompressione);
							errorCheckPoint = 583;
						}
						if (theAllegati.FormatoAttachment != null)
						{
							XmlNode FormatoAttachment = theXmlDocument.CreateElement("FormatoAttachment");
							FormatoAttachment.InnerText = theAllegati.FormatoAttachment;
							Allegati.AppendChild(FormatoAttachment);
							errorCheckPoint = 584;
						}
						if (theAllegati.DescrizioneAttachment != null)
						{
							XmlNode DescrizioneAttachment = theXmlDocument.CreateElement("DescrizioneAttachment");
							DescrizioneAttachment.InnerText = theAllegati.DescrizioneAttachment;
							Allegati.AppendChild(DescrizioneAttachment);
							errorCheckPoint = 585;
						}
						if (theAllegati.Attachment != null)
						{
							XmlNode Attachment = theXmlDocument.CreateElement("Attachment");
							// The attachment bytes are written as Base64 text.
							Attachment.InnerText = Convert.ToBase64String(theAllegati.Attachment);
							// Attachment closes each Allegati. A null byte array leaves it out.
							Allegati.AppendChild(Attachment);
							errorCheckPoint = 586;
						}
					}
					errorCheckPoint = 600;
				}

				// genera una stringa HTML (solo se richiesto)
				if ((theGenerateHtml == true) && (GetHtmlStringFromXmlDocument(theXmlDocument, out theHtmlString, out theErrorMessage) == false))
				{
					// A failed transform is rethrown, so the catch below discards the document
					// already built as well. The transform reads this.DatiTrasmissione to choose
					// the stylesheet.
					throw new System.Exception(theErrorMessage);
				}

				errorCheckPoint = 700;
				// pulisce il messaggio di errore e ritorna il successo
				theErrorMessage = "";
				// On success theErrorMessage is an empty string, and theHtmlString is null unless
				// HTML was requested.
				return true;
			}
			catch (System.Exception ex)
			{
				// On failure neither a partial document nor HTML is returned.
				theXmlDocument = null;
				theHtmlString = null;
				// The message joins the exception text and the last checkpoint, e.g. a null
				// ListaDettaglioLinee gives "<exception text> (Dopo checkpoint 390)".
				theErrorMessage = ex.Message + " (Dopo checkpoint " + errorCheckPoint.ToString() + ")";
				return false;
			}
		}
		// ========= FUNZIONE PER CREARE UN OGGETTO FATTURA DA UN FILE XML =========
		public bool GetFatturaFromXml(XmlDocument theXmlDocument, out string theErrorMessage)
        {
			// Properties are replaced one section at a time, each right after its own checks pass.
			// A failure part way through leaves earlier sections already replaced and later ones
			// unchanged.
			theErrorMessage = null;
			int errorCheckPoint = 0;

			try
			{
				// controllo dei dati comuni ad ogni tipo di fattura
				XmlNode FatturaElettronicaHeader = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader");
				XmlNode FatturaElettronicaBody = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody");
				if (FatturaElettronicaHeader == null) { throw new Exception("Nodo 'FatturaElettronicaHeader' mancante"); }
				// Both main nodes are required before anything else is read. Here only the body's
				// presence is checked; its parts are checked further down.
				if (FatturaElettronicaBody == null) { throw new Exception("Nodo 'FatturaElettronicaBody' mancante"); }
				errorCheckPoint = 10;
				XmlNode XmlDatiTrasmissione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione");
				XmlNode XmlCedentePrestatore = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore");
				XmlNode XmlCessionarioCommittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente");
				// The third party is located through its DatiAnagrafici, so a
				// TerzoIntermediarioOSoggettoEmittente element without that child is treated as
				// absent.
				XmlNode XmlDatiAnagraficiTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici"); // è OPZIONALE
				XmlNode XmlDatiGenerali = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali");
				XmlNode XmlDatiBeniServizi = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiBeniServizi");
				// SelectNodes returns an empty list rather than null when nothing matches, so the
				// null tests on these lists below take the branch that builds an empty list.
				XmlNodeList XmlListaDatiPagamento = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiPagamento"); 
				XmlNodeList XmlListaAllegati = theXmlDocument.SelectNodes("//FatturaElettronicaBody/Allegati"); // è OPZIONALE
				if (XmlDatiTrasmissione == null) { throw new Exception("Nodo 'DatiTrasmissione' mancante"); }
				if (XmlCedentePrestatore == null) { throw new Exception("Nodo 'CedentePrestatore' mancante"); }
				if (XmlCessionarioCommittente == null) { throw new Exception("Nodo 'CessionarioCommittente' mancante"); }
				if (XmlDatiGenerali == null) { throw new Exception("Nodo 'DatiGenerali' mancante"); }
				// These five section checks run before any property is touched.
				if (XmlDatiBeniServizi == null) { throw new Exception("Nodo 'DatiBeniServizi' mancante"); }

				errorCheckPoint = 20;
				// Every XPath here starts again from the document with //, so when elements repeat
				// only the first match of each path counts.
				XmlNode XmlIdTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/IdTrasmittente");
				XmlNode XmlProgressivoInvio = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ProgressivoInvio");
				XmlNode XmlFormatoTrasmissione = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/FormatoTrasmissione");
				XmlNode XmlCodiceDestinatario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/CodiceDestinatario");
				XmlNode XmlPECDestinatario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/PECDestinatario"); // è OPZIONALE
				XmlNode XmlContattiTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ContattiTrasmittente"); // è OPZIONALE

				errorCheckPoint = 30;
				// Each required node is checked for presence and then for non-empty text, with its
				// own message, before any value is copied.
				if (XmlIdTrasmittente == null) { throw new Exception("Nodo 'IdTrasmittente' mancante"); }
				if (XmlProgressivoInvio == null) { throw new Exception("Nodo 'ProgressivoInvio' mancante"); }
				if (XmlProgressivoInvio.InnerText == null || XmlProgressivoInvio.InnerText == "") { throw new Exception("Valore del Nodo 'ProgressivoInvio' mancante"); }
				if (XmlFormatoTrasmissione == null) { throw new Exception("Nodo 'FormatoTrasmissione' mancante"); }
				if (XmlFormatoTrasmissione.InnerText == null || XmlFormatoTrasmissione.InnerText == "") { throw new Exception("Valore del Nodo 'FormatoTrasmissione' mancante"); }
				if (XmlCodiceDestinatario == null) { throw new Exception("Nodo 'CodiceDestinatario' mancante"); }
				// All required transmission values are checked before anything is assigned.
				if (XmlCodiceDestinatario.InnerText == null || XmlCodiceDestinatario.InnerText == "") { throw new Exception("Valore del Nodo 'CodiceDestinatario' mancante"); }

				errorCheckPoint = 40;
				XmlNode XmlIdTrasmittenteIdPaese = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/IdTrasmittente/IdPaese");
				XmlNode XmlIdTrasmittenteIdCodice = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/IdTrasmittente/IdCodice");
				XmlNode XmlTelefonoTrasmittente = null;
				XmlNode XmlEmailTrasmittente = null;
				// Contact children are looked up only when the container exists. Otherwise both
				// stay null and the copies below are skipped.
				if (XmlContattiTrasmittente != null)
                {
					XmlTelefonoTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ContattiTrasmittente/Telefono");
					XmlEmailTrasmittente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/DatiTrasmissione/ContattiTrasmittente/Email");
				}

				errorCheckPoint = 50;
				if (XmlIdTrasmittenteIdPaese == null) { throw new Exception("Nodo 'IdTrasmittente/IdPaese' mancante"); }
				if (XmlIdTrasmittenteIdPaese.InnerText == null || XmlIdTrasmittenteIdPaese.InnerText == "") { throw new Exception("Valore del Nodo 'IdTrasmittente/IdPaese' mancante"); }
				if (XmlIdTrasmittenteIdCodice == null) { throw new Exception("Nodo 'IdTrasmittente/IdCodice' mancante"); }
				// Both parts of IdTrasmittente need non-empty text. For example, an empty IdPaese
				// fails here with its own message.
				if (XmlIdTrasmittenteIdCodice.InnerText == null || XmlIdTrasmittenteIdCodice.InnerText == "") { throw new Exception("Valore del Nodo 'IdTrasmittente/IdCodice' mancante"); }

				// lettura dati Trasmittente
				errorCheckPoint = 60;
				// Checks come first and assignment second, so the transmission section is only
				// replaced after all its checks pass.
				DatiTrasmissione = new DatiTrasmissione();
				DatiTrasmissione.IdTrasmittente = new IdTrasmittente();
				// ContattiTrasmittente is always created, even when the document has none, so a
				// later GetXml finds a non-null object to test.
				DatiTrasmissione.ContattiTrasmittente = new ContattiTrasmittente();

				errorCheckPoint = 70;
				DatiTrasmissione.IdTrasmittente.IdPaese = XmlIdTrasmittenteIdPaese.InnerText;
				DatiTrasmissione.IdTrasmittente.IdCodice = XmlIdTrasmittenteIdCodice.InnerText;
				// Required values are copied directly, since they were checked for non-empty text
				// above.
				DatiTrasmissione.ProgressivoInvio = XmlProgressivoInvio.InnerText;
				// The format code is mapped back to the enum through
				// ConvertiStringaFormatoTrasmissione; an unknown code fails wherever that
				// conversion fails.
				DatiTrasmissione.FormatoTrasmissione = DatiTrasmissione.ConvertiStringaFormatoTrasmissione(XmlFormatoTrasmissione.InnerText);
				// CodiceDestinatario is stored as read. Later its value decides in GetXml whether
				// PECDestinatario is written back.
				DatiTrasmissione.CodiceDestinatario = XmlCodiceDestinatario.InnerText;
				
				errorCheckPoint = 80;
				// Optional values are copied only when non-empty, so an empty element reads back
				// as null rather than "".
				if (XmlPECDestinatario != null && XmlPECDestinatario.InnerText != null && XmlPECDestinatario.InnerText != "") { DatiTrasmissione.PECDestinatario = XmlPECDestinatario.InnerText; } // è OPZIONALE
				if (XmlTelefonoTrasmittente != null && XmlTelefonoTrasmittente.InnerText != null && XmlTelefonoTrasmittente.InnerText != "") { DatiTrasmissione.ContattiTrasmittente.Telefono = XmlTelefonoTrasmittente.InnerText; }
				if (XmlEmailTrasmittente != null && XmlEmailTrasmittente.InnerText != null && XmlEmailTrasmittente.InnerText != "") { DatiTrasmissione.ContattiTrasmittente.Email = XmlEmailTrasmittente.InnerText; }
				
				// lettura dati Cedente/Prestatore
				errorCheckPoint = 90;
				XmlNode XmlDatiAnagraficiCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici");
				XmlNode XmlSedeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede");
				XmlNode XmlStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione"); // è OPZIONALE
				XmlNode XmlIscrizioneREACedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA");
				XmlNode XmlContattiCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti");
				// RiferimentoAmministrazione is optional and is copied only when its text is
				// non-empty.
				XmlNode XmlRiferimentoAmministrazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/RiferimentoAmministrazione");

				errorCheckPoint = 100;
				if (XmlDatiAnagraficiCedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici' mancante"); }
				// Only DatiAnagrafici and Sede are required for the seller. StabileOrganizzazione,
				// IscrizioneREA, Contatti and RiferimentoAmministrazione may be missing.
				if (XmlSedeCedente == null) { throw new Exception("Nodo 'CedentePrestatore/Sede' mancante"); }

				errorCheckPoint = 110;
				XmlNode XmlIdFiscaleIVACedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/IdFiscaleIVA");
				XmlNode XmlIdPaeseCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese");
				XmlNode XmlIdCodiceCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdCodice");

				// CodiceFiscale is optional for the seller, whose IdFiscaleIVA is mandatory.
				XmlNode XmlCodiceFiscaleCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/CodiceFiscale"); // è OPZIONALE
				
				XmlNode XmlAnagraficaCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica");
				XmlNode XmlDenominazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Denominazione");
				XmlNode XmlNomeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Nome");
				XmlNode XmlCognomeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Cognome");
				XmlNode XmlTitoloCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/Titolo");
				XmlNode XmlCodEORICedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/Anagrafica/CodEORI");
                
				// The Albo fields are looked up independently. On reading, ProvinciaAlbo and the
				// rest are copied even without AlboProfessionale, although GetXml writes them back
				// only with it.
				XmlNode XmlAlboProfessionaleCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/AlboProfessionale");
				XmlNode XmlProvinciaAlboCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/ProvinciaAlbo");
				XmlNode XmlNumeroIscrizioneAlboCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/NumeroIscrizioneAlbo");
				XmlNode XmlDataIscrizioneAlboCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/DataIscrizioneAlbo");

				// RegimeFiscale is mandatory and is checked below before it is converted.
				XmlNode XmlRegimeFiscaleCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici/RegimeFiscale");

                errorCheckPoint = 120;
                if (XmlIdFiscaleIVACedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA' mancante"); }
				if (XmlIdPaeseCedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante"); }
				if (XmlIdPaeseCedente.InnerText == null || XmlIdPaeseCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante"); }
				if (XmlIdCodiceCedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante"); }
				// The seller's IdFiscaleIVA must exist with both parts non-empty; there is no
				// CodiceFiscale-only path.
				if (XmlIdCodiceCedente.InnerText == null || XmlIdCodiceCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante"); }

				errorCheckPoint = 130;
				if (XmlAnagraficaCedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica' mancante"); }
				// At least one of Denominazione, Nome or Cognome must exist. An existing
				// Denominazione only needs non-null text, so an empty Denominazione passes this
				// check.
				if (XmlDenominazioneCedente == null && XmlNomeCedente == null && XmlCognomeCedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Denominazione' oppure '/Nome e /Cognome' mancante"); }
				if (XmlDenominazioneCedente != null && XmlDenominazioneCedente.InnerText == null) { throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Denominazione' mancante"); }
				// Without Denominazione, a Nome or Cognome that exists must not be empty; a
				// missing one is still accepted.
				if (XmlDenominazioneCedente == null && XmlNomeCedente != null) { if (XmlNomeCedente.InnerText == null || XmlNomeCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Nome' mancante"); } }
				if (XmlDenominazioneCedente == null && XmlCognomeCedente != null) { if (XmlCognomeCedente.InnerText == null || XmlCognomeCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/Anagrafica/Cognome' mancante"); } }
				// RegimeFiscale must exist and be non-empty; the code itself is converted later.
				if (XmlRegimeFiscaleCedente == null) { throw new Exception("Nodo 'CedentePrestatore/DatiAnagrafici/RegimeFiscale' mancante"); }
				if (XmlRegimeFiscaleCedente.InnerText == null || XmlRegimeFiscaleCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/DatiAnagrafici/RegimeFiscale' mancante"); }

				errorCheckPoint = 140;
				XmlNode XmlIndirizzoCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Indirizzo");
				XmlNode XmlNumeroCivicoCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/NumeroCivico");
				XmlNode XmlCAPCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/CAP");
				XmlNode XmlComuneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Comune");
				XmlNode XmlProvinciaCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Provincia");
				XmlNode XmlNazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Sede/Nazione");

				errorCheckPoint = 150;
				if (XmlIndirizzoCedente == null) { throw new Exception("Nodo 'CedentePrestatore/Sede/Indirizzo' mancante"); }
				if (XmlIndirizzoCedente.InnerText == null || XmlIndirizzoCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/Indirizzo' mancante"); }
				if (XmlCAPCedente == null) { throw new Exception("Nodo 'CedentePrestatore/Sede/CAP' mancante"); }
				// Indirizzo, CAP, Comune and Nazione are required for the seat, while NumeroCivico
				// and Provincia are optional.
				if (XmlCAPCedente.InnerText == null || XmlCAPCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/CAP' mancante"); }

				errorCheckPoint = 160;
				if (XmlComuneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/Sede/Comune' mancante"); }
				if (XmlComuneCedente.InnerText == null || XmlComuneCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/Comune' mancante"); }
				if (XmlNazioneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/Sede/Nazione' mancante"); }
				if (XmlNazioneCedente.InnerText == null || XmlNazioneCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/Sede/Nazione' mancante"); }

				errorCheckPoint = 170;
				XmlNode XmlIndirizzoStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Indirizzo");
				XmlNode XmlNumeroCivicoStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/NumeroCivico");
				XmlNode XmlCAPStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/CAP");
				XmlNode XmlComuneStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Comune");
				XmlNode XmlProvinciaStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Provincia");
				XmlNode XmlNazioneStabileOrganizzazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/StabileOrganizzazione/Nazione");

				errorCheckPoint = 180;
				// A seat outside "IT" requires StabileOrganizzazione. When the element exists, its
				// Indirizzo, CAP, Comune and Nazione are required whatever the country.
				if (XmlNazioneCedente.InnerText != "IT" && XmlStabileOrganizzazioneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione' mancante"); }
				// Whenever the establishment exists, its fields are checked, even when Nazione is
				// "IT".
				if (XmlStabileOrganizzazioneCedente != null)
				{
					if (XmlIndirizzoStabileOrganizzazioneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/Indirizzo' mancante"); }
					if (XmlIndirizzoStabileOrganizzazioneCedente.InnerText == null || XmlIndirizzoStabileOrganizzazioneCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/Indirizzo' mancante"); }
					if (XmlCAPStabileOrganizzazioneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/CAP' mancante"); }
					if (XmlCAPStabileOrganizzazioneCedente.InnerText == null || XmlCAPStabileOrganizzazioneCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/CAP' mancante"); }

					errorCheckPoint = 190;
					if (XmlComuneStabileOrganizzazioneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/Comune' mancante"); }
					if (XmlComuneStabileOrganizzazioneCedente.InnerText == null || XmlComuneStabileOrganizzazioneCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/Comune' mancante"); }
					if (XmlNazioneStabileOrganizzazioneCedente == null) { throw new Exception("Nodo 'CedentePrestatore/StabileOrganizzazione/Nazione' mancante"); }
					// The establishment's Provincia and NumeroCivico remain optional.
					if (XmlNazioneStabileOrganizzazioneCedente.InnerText == null || XmlNazioneStabileOrganizzazioneCedente.InnerText == "") { throw new Exception("Valore del Nodo 'CedentePrestatore/StabileOrganizzazione/Nazione' mancante"); }
				}

				errorCheckPoint = 200;
				XmlNode XmlUfficioIscrizioneREACedente = null;
				XmlNode XmlNumeroREACedente = null;
				XmlNode XmlCapitaleSocialeCedente = null;
				XmlNode XmlSocioUnicoCedente = null;
				XmlNode XmlStatoLiquidazioneCedente = null;
				// REA children are looked up only when the container exists. None of them is
				// required, so an empty IscrizioneREA is accepted here.
				if (XmlIscrizioneREACedente != null)
				{
					XmlUfficioIscrizioneREACedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/Ufficio");
					XmlNumeroREACedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/NumeroREA");
					XmlCapitaleSocialeCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/CapitaleSociale");
					XmlSocioUnicoCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/SocioUnico");
					XmlStatoLiquidazioneCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/IscrizioneREA/StatoLiquidazione");
				}

				errorCheckPoint = 210;
				XmlNode XmlTelefonoCedente = null;
				XmlNode XmlFaxCedente = null;
				XmlNode XmlEmailCedente = null;
				// The seller's contacts follow the same pattern: children are looked up only under
				// an existing Contatti.
				if (XmlContattiCedente != null)
				{
					XmlTelefonoCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti/Telefono");
					XmlFaxCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti/Fax");
					XmlEmailCedente = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CedentePrestatore/Contatti/Email");
				}

				errorCheckPoint = 220;
				// Sub-objects are always created, even for optional sections that are absent, so
				// later code finds empty objects instead of nulls.
				CedentePrestatore = new CedentePrestatore();
				// dati anagrafici
				CedentePrestatore.DatiAnagraficiCedente = new DatiAnagraficiCedente();
				// IdFiscaleIVA and Anagrafica are created before copying, so the assignments below
				// never hit null.
				CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA = new IdFiscaleIVA();
				CedentePrestatore.DatiAnagraficiCedente.Anagrafica = new Anagrafica();
				// indirizzo
				CedentePrestatore.Sede = new Sede();
				// StabileOrganizzazione is an empty object when the document has none.
				CedentePrestatore.StabileOrganizzazione = new StabileOrganizzazione();
				// iscrizione REA
				CedentePrestatore.IscrizioneREA = new IscrizioneREA();
				// contatti
				CedentePrestatore.ContattiCedente = new ContattiCedente();

				// lettura dati Anagrafici del Cedente/Prestatore
				errorCheckPoint = 240;
				CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdPaese = XmlIdPaeseCedente.InnerText;
				// Both parts of IdFiscaleIVA are copied unconditionally, since they were checked
				// non-empty above.
				CedentePrestatore.DatiAnagraficiCedente.IdFiscaleIVA.IdCodice = XmlIdCodiceCedente.InnerText;

				errorCheckPoint = 245;
				if (XmlCodiceFiscaleCedente != null && XmlCodiceFiscaleCedente.InnerText != null && XmlCodiceFiscaleCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.CodiceFiscale = XmlCodiceFiscaleCedente.InnerText; }
				// Nome, Cognome and Titolo are read only when Denominazione is absent, mirroring
				// the choice GetXml makes when writing.
				if (XmlDenominazioneCedente != null && XmlDenominazioneCedente.InnerText != null && XmlDenominazioneCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione = XmlDenominazioneCedente.InnerText; }
				// When Denominazione is present, even empty, Nome, Cognome and Titolo are skipped,
				// so an empty Denominazione leaves every name field null.
				if (XmlDenominazioneCedente == null && XmlNomeCedente != null && XmlNomeCedente.InnerText != null && XmlNomeCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Nome = XmlNomeCedente.InnerText; }
				if (XmlDenominazioneCedente == null && XmlCognomeCedente != null && XmlCognomeCedente.InnerText != null && XmlCognomeCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Cognome = XmlCognomeCedente.InnerText; }
				if (XmlDenominazioneCedente == null && XmlTitoloCedente != null && XmlTitoloCedente.InnerText != null && XmlTitoloCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Titolo = XmlTitoloCedente.InnerText; }
				// CodEORI is copied whichever naming form is used.
				if (XmlCodEORICedente != null && XmlCodEORICedente.InnerText != null && XmlCodEORICedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.Anagrafica.CodEORI = XmlCodEORICedente.InnerText; }

				// The Albo text fields follow the general rule: copied only when non-empty, left
				// null otherwise.
				if (XmlAlboProfessionaleCedente != null && XmlAlboProfessionaleCedente.InnerText != null && XmlAlboProfessionaleCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.AlboProfessionale = XmlAlboProfessionaleCedente.InnerText; }
				if (XmlProvinciaAlboCedente != null && XmlProvinciaAlboCedente.InnerText != null && XmlProvinciaAlboCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.ProvinciaAlbo = XmlProvinciaAlboCedente.InnerText; }
				if (XmlNumeroIscrizioneAlboCedente != null && XmlNumeroIscrizioneAlboCedente.InnerText != null && XmlNumeroIscrizioneAlboCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.NumeroIscrizioneAlbo = XmlNumeroIscrizioneAlboCedente.InnerText; }
				// Convert.ToDateTime parses with the current culture; the yyyy-MM-dd form the
				// writer produces is read as a date.
				if (XmlDataIscrizioneAlboCedente != null && XmlDataIscrizioneAlboCedente.InnerText != null && XmlDataIscrizioneAlboCedente.InnerText != "") { CedentePrestatore.DatiAnagraficiCedente.DataIscrizioneAlbo = Convert.ToDateTime(XmlDataIscrizioneAlboCedente.InnerText); }

				// The regime code goes back to the enum through
				// Documento.ConvertiStringaRegimeFiscale; an unknown code fails wherever that
				// conversion fails.
				errorCheckPoint = 255;
				// il regime fiscale è un dato obbligatorio
				CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale = Documento.ConvertiStringaRegimeFiscale(XmlRegimeFiscaleCedente.InnerText);

				// lettura dati Indirizzo del Cedente/Prestatore
				errorCheckPoint = 260;
				CedentePrestatore.Sede.Indirizzo = XmlIndirizzoCedente.InnerText;
				// NumeroCivico is optional. Indirizzo, CAP and Comune around it were checked
				// non-empty.
				if (XmlNumeroCivicoCedente != null && XmlNumeroCivicoCedente.InnerText != null && XmlNumeroCivicoCedente.InnerText != "") { CedentePrestatore.Sede.NumeroCivico = XmlNumeroCivicoCedente.InnerText; }
				CedentePrestatore.Sede.CAP = XmlCAPCedente.InnerText;
				CedentePrestatore.Sede.Comune = XmlComuneCedente.InnerText;
				// Provincia is copied when the element exists, even if its text is empty.
				if (XmlProvinciaCedente != null) { CedentePrestatore.Sede.Provincia = XmlProvinciaCedente.InnerText; }
				// Nazione is stored as read. GetXml compares it with "IT" case-sensitively, so a
				// lower-case "it" would be handled as foreign on writing.
				CedentePrestatore.Sede.Nazione = XmlNazioneCedente.InnerText;

				// lettura dati Stabile dell'Organizzazione del Cedente/Prestatore
				errorCheckPoint = 270;
				// Runs only when the element exists; otherwise StabileOrganizzazione stays an
				// empty object, which GetXml reads only when Nazione is not "IT".
				if (XmlStabileOrganizzazioneCedente != null)
				{
					CedentePrestatore.StabileOrganizzazione.Indirizzo = XmlIndirizzoStabileOrganizzazioneCedente.InnerText;
					if (XmlNumeroCivicoStabileOrganizzazioneCedente != null && XmlNumeroCivicoStabileOrganizzazioneCedente.InnerText != null && XmlNumeroCivicoStabileOrganizzazioneCedente.InnerText != "") { CedentePrestatore.StabileOrganizzazione.NumeroCivico = XmlNumeroCivicoStabileOrganizzazioneCedente.InnerText; }
					CedentePrestatore.StabileOrganizzazione.CAP = XmlCAPStabileOrganizzazioneCedente.InnerText;
					CedentePrestatore.StabileOrganizzazione.Comune = XmlComuneStabileOrganizzazioneCedente.InnerText;
					// The establishment's Provincia is copied whenever the element exists, even
					// with empty text, like the seat's Provincia.
					if (XmlProvinciaStabileOrganizzazioneCedente != null) { CedentePrestatore.StabileOrganizzazione.Provincia = XmlProvinciaStabileOrganizzazioneCedente.InnerText; }
					CedentePrestatore.StabileOrganizzazione.Nazione = XmlNazioneStabileOrganizzazioneCedente.InnerText;
					errorCheckPoint = 280;
				}

				// lettura dati IscrizioneREA del Cedente/Prestatore
				errorCheckPoint = 290;
				// Each REA child is copied only when non-empty, so an absent block leaves every
				// field of the new IscrizioneREA at its default.
				if (XmlIscrizioneREACedente != null)
				{
					if (XmlUfficioIscrizioneREACedente != null && XmlUfficioIscrizioneREACedente.InnerText != null && XmlUfficioIscrizioneREACedente.InnerText != "")
					{ CedentePrestatore.IscrizioneREA.Ufficio = XmlUfficioIscrizioneREACedente.InnerText; }
					if (XmlNumeroREACedente != null && XmlNumeroREACedente.InnerText != null && XmlNumeroREACedente.InnerText != "")
					{ CedentePrestatore.IscrizioneREA.NumeroREA = XmlNumeroREACedente.InnerText; }
					// The invariant culture treats the dot as the decimal separator on any
					// machine, matching the "1500.00" form that GetXml writes.
					if (XmlCapitaleSocialeCedente != null && XmlCapitaleSocialeCedente.InnerText != null && XmlCapitaleSocialeCedente.InnerText != "")
					{ CedentePrestatore.IscrizioneREA.CapitaleSociale = Convert.ToDecimal(XmlCapitaleSocialeCedente.InnerText, CultureInfo.InvariantCulture); }
					// SocioUnico and StatoLiquidazione go back to their enums through
					// IscrizioneREA's converters.
					if (XmlSocioUnicoCedente != null && XmlSocioUnicoCedente.InnerText != null && XmlSocioUnicoCedente.InnerText != "")
					{ CedentePrestatore.IscrizioneREA.SocioUnico = IscrizioneREA.ConvertiStringaSocioUnico(XmlSocioUnicoCedente.InnerText); }
					if (XmlStatoLiquidazioneCedente != null && XmlStatoLiquidazioneCedente.InnerText != null && XmlStatoLiquidazioneCedente.InnerText != "")
					{ CedentePrestatore.IscrizioneREA.StatoLiquidazione = IscrizioneREA.ConvertiStringaStatoLiquidazione(XmlStatoLiquidazioneCedente.InnerText); }
				}

				// lettura dati Contatti del Cedente/Prestatore
				errorCheckPoint = 300;
				if (XmlContattiCedente != null)
				{
					if (XmlTelefonoCedente != null && XmlTelefonoCedente.InnerText != null && XmlTelefonoCedente.InnerText != "") { CedentePrestatore.ContattiCedente.Telefono = XmlTelefonoCedente.InnerText; }
					if (XmlFaxCedente != null && XmlFaxCedente.InnerText != null && XmlFaxCedente.InnerText != "") { CedentePrestatore.ContattiCedente.Fax = XmlFaxCedente.InnerText; }
					// Only non-empty contact values are copied; an empty Email element leaves
					// Email null.
					if (XmlEmailCedente != null && XmlEmailCedente.InnerText != null && XmlEmailCedente.InnerText != "") { CedentePrestatore.ContattiCedente.Email = XmlEmailCedente.InnerText; }
				}
				errorCheckPoint = 310;
				if (XmlRiferimentoAmministrazioneCedente != null)
				{
					// An empty RiferimentoAmministrazione element leaves the property null.
					if (XmlRiferimentoAmministrazioneCedente.InnerText != null &&  XmlRiferimentoAmministrazioneCedente.InnerText != "")
					{ CedentePrestatore.RiferimentoAmministrazione = XmlRiferimentoAmministrazioneCedente.InnerText; }
					errorCheckPoint = 315;
				}

				errorCheckPoint = 320;
				// controllo dei dati comuni ad ogni tipo di fattura
				XmlNode XmlDatiAnagraficiCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici");
				// The buyer's DatiAnagrafici and Sede are both mandatory.
				XmlNode XmlSedeCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede");

				errorCheckPoint = 330;
				if (XmlDatiAnagraficiCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici' mancante"); }
				if (XmlSedeCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/Sede' mancante"); }
				
				errorCheckPoint = 340;
				XmlNode XmlIdFiscaleIVACessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA");
				XmlNode XmlCodiceFiscaleCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/CodiceFiscale");
				XmlNode XmlAnagraficaCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica");

				errorCheckPoint = 350;
				// The buyer needs IdFiscaleIVA or CodiceFiscale, either one or both.
				if (XmlIdFiscaleIVACessionario == null && XmlCodiceFiscaleCessionario == null) { throw new Exception("Nodi 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA' e ''CessionarioCommittente/DatiAnagrafici/CodiceFiscale'' entrambi mancanti"); }
				// Anagrafica is mandatory for the buyer, as it is for the seller.
				if (XmlAnagraficaCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica' mancante"); }

				XmlNode XmlIdPaeseCessionario = null;
				XmlNode XmlIdCodiceCessionario = null;
				// The IdFiscaleIVA children are looked up only when the container exists, so the
				// checks below can test them directly.
				if (XmlIdFiscaleIVACessionario != null)
				{
					XmlIdPaeseCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdPaese");
					XmlIdCodiceCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdCodice");
				}
				if (XmlIdFiscaleIVACessionario != null)
				{
					// When IdFiscaleIVA exists, both IdPaese and IdCodice are required and must be
					// non-empty.
					if (XmlIdPaeseCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante"); }
					if (XmlIdPaeseCessionario.InnerText == null || XmlIdPaeseCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante"); }
					if (XmlIdCodiceCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante"); }
					if (XmlIdCodiceCessionario.InnerText == null || XmlIdCodiceCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante"); }
				}

				errorCheckPoint = 360;
				XmlNode XmlDenominazioneCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Denominazione");
				XmlNode XmlNomeCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Nome");
				XmlNode XmlCognomeCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Cognome");
				XmlNode XmlTitoloCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/Titolo");
				XmlNode XmlCodEORICessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici/Anagrafica/CodEORI");

				errorCheckPoint = 370;
				if (XmlDenominazioneCessionario == null && XmlNomeCessionario == null && XmlCognomeCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Denominazione' oppure '/Nome e /Cognome' mancante"); }
				if (XmlDenominazioneCessionario != null && XmlDenominazioneCessionario.InnerText == null) { throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Denominazione' mancante"); }
				if (XmlDenominazioneCessionario == null && XmlNomeCessionario != null) { if (XmlNomeCessionario.InnerText == null || XmlNomeCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Nome' mancante"); } }
				// The naming rules match the seller's: an existing Denominazione needs only
				// non-null text, while a Nome or Cognome that is present must be non-empty.
				if (XmlDenominazioneCessionario == null && XmlCognomeCessionario != null) { if (XmlCognomeCessionario.InnerText == null || XmlCognomeCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/DatiAnagrafici/Anagrafica/Cognome' mancante"); } }
				
				errorCheckPoint = 380;
				XmlNode XmlIndirizzoCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Indirizzo");
				XmlNode XmlNumeroCivicoCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/NumeroCivico");
				XmlNode XmlCAPCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/CAP");
				XmlNode XmlComuneCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Comune");
				XmlNode XmlProvinciaCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Provincia");
				XmlNode XmlNazioneCessionario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/CessionarioCommittente/Sede/Nazione");

				errorCheckPoint = 390;
				if (XmlIndirizzoCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/Sede/Indirizzo' mancante"); }
				if (XmlIndirizzoCessionario.InnerText == null || XmlIndirizzoCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/Indirizzo' mancante"); }
				if (XmlCAPCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/Sede/CAP' mancante"); }
				if (XmlCAPCessionario.InnerText == null || XmlCAPCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/CAP' mancante"); }
				if (XmlComuneCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/Sede/Comune' mancante"); }
				if (XmlComuneCessionario.InnerText == null || XmlComuneCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/Comune' mancante"); }
				if (XmlNazioneCessionario == null) { throw new Exception("Nodo 'CessionarioCommittente/Sede/Nazione' mancante"); }
				// All four address fields are mandatory for the buyer, while NumeroCivico and
				// Provincia are optional.
				if (XmlNazioneCessionario.InnerText == null || XmlNazioneCessionario.InnerText == "") { throw new Exception("Valore del Nodo 'CessionarioCommittente/Sede/Nazione' mancante"); }
				
				errorCheckPoint = 400;
				CessionarioCommittente = new CessionarioCommittente();
				CessionarioCommittente.DatiAnagrafici = new DatiAnagrafici();
				CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA = new IdFiscaleIVA();
				CessionarioCommittente.DatiAnagrafici.Anagrafica = new Anagrafica();
				// The buyer gets a new object graph only now, after all of its checks.
				CessionarioCommittente.Sede = new Sede();

				// lettura dati Anagrafici del Cessionario/Committente
				errorCheckPoint = 410;
				if (XmlIdFiscaleIVACessionario != null)
				{
					if (XmlIdPaeseCessionario != null && XmlIdPaeseCessionario.InnerText != null && XmlIdPaeseCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdPaese = XmlIdPaeseCessionario.InnerText; }
					// When both IdFiscaleIVA and CodiceFiscale are present, both are stored,
					// although GetXml later writes only IdFiscaleIVA when IdCodice is filled.
					if (XmlIdCodiceCessionario != null && XmlIdCodiceCessionario.InnerText != null && XmlIdCodiceCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.IdFiscaleIVA.IdCodice = XmlIdCodiceCessionario.InnerText; }
				}
				// CodiceFiscale is copied on its own test, independent of IdFiscaleIVA.
				if (XmlCodiceFiscaleCessionario != null && XmlCodiceFiscaleCessionario.InnerText != null && XmlCodiceFiscaleCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.CodiceFiscale = XmlCodiceFiscaleCessionario.InnerText; }

				errorCheckPoint = 420;
				// The naming rule matches the seller's: person fields are read only when
				// Denominazione is absent.
				if (XmlDenominazioneCessionario != null && XmlDenominazioneCessionario.InnerText != null && XmlDenominazioneCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.Anagrafica.Denominazione = XmlDenominazioneCessionario.InnerText; }
				if (XmlDenominazioneCessionario == null && XmlNomeCessionario != null && XmlNomeCessionario.InnerText != null && XmlNomeCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.Anagrafica.Nome = XmlNomeCessionario.InnerText; }
				if (XmlDenominazioneCessionario == null && XmlCognomeCessionario != null && XmlCognomeCessionario.InnerText != null && XmlCognomeCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome = XmlCognomeCessionario.InnerText; }
				if (XmlDenominazioneCessionario == null && XmlTitoloCessionario != null && XmlTitoloCessionario.InnerText != null && XmlTitoloCessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.Anagrafica.Titolo = XmlTitoloCessionario.InnerText; }
				if (XmlCodEORICessionario != null && XmlCodEORICessionario.InnerText != null && XmlCodEORICessionario.InnerText != "") { CessionarioCommittente.DatiAnagrafici.Anagrafica.CodEORI = XmlCodEORICessionario.InnerText; }

				// lettura dati Indirizzo del Cessionario/Committente
				errorCheckPoint = 430;
				CessionarioCommittente.Sede.Indirizzo = XmlIndirizzoCessionario.InnerText;
				if (XmlNumeroCivicoCessionario != null && XmlNumeroCivicoCessionario.InnerText != null && XmlNumeroCivicoCessionario.InnerText != "") { CessionarioCommittente.Sede.NumeroCivico = XmlNumeroCivicoCessionario.InnerText; }
				CessionarioCommittente.Sede.CAP = XmlCAPCessionario.InnerText;
				CessionarioCommittente.Sede.Comune = XmlComuneCessionario.InnerText;
				// The buyer's Provincia is copied only when its text is non-empty, unlike the
				// seller's, which needs only the element.
				if (XmlProvinciaCessionario != null && XmlProvinciaCessionario.InnerText != null && XmlProvinciaCessionario.InnerText != "") { CessionarioCommittente.Sede.Provincia = XmlProvinciaCessionario.InnerText; }
				CessionarioCommittente.Sede.Nazione = XmlNazioneCessionario.InnerText;

				// NON LEGGIAMO il nodo StabileOrganizzazione del Cessionario Committente

				// lettura dati Terzo Intermediario
				errorCheckPoint = 440;
				// bisogna comporre il nodo
				// EITHER "IdFiscaleIVA"/"IdCodice"
				// OR ALTERNATIVAMENTE "CodiceFiscale" 
				errorCheckPoint = 445;
				// The third-party section is read only when its DatiAnagrafici exists and follows
				// the same rules as the buyer. When it is absent the property is set to null.
				TerzoIntermediarioOSoggettoEmittente = null;
				// The third party gets the same two-step handling as the buyer: checks first, then
				// a new object.
				if (XmlDatiAnagraficiTerzoIntermediario != null)
				{
					XmlNode XmlIdFiscaleIVATerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA");
					XmlNode XmlCodiceFiscale = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/CodiceFiscale");
					XmlNode XmlAnagraficaTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica");

					// At least one identifier is required, and Anagrafica is mandatory.
					if (XmlIdFiscaleIVATerzoIntermediario == null && XmlCodiceFiscale == null) { throw new Exception("Nodi 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA' e ''TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/CodiceFiscale'' entrambi mancanti"); }
					if (XmlAnagraficaTerzoIntermediario == null) { throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica' mancante"); }

					XmlNode XmlIdPaeseTerzoIntermediario = null;
					XmlNode XmlIdCodiceTerzoIntermediario = null;
					if (XmlIdFiscaleIVATerzoIntermediario != null)
					{
						XmlIdPaeseTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdPaese");
						XmlIdCodiceTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdCodice");
					}
					// This check is separate from the lookup but has the same condition, so when
					// the container exists both parts must be non-empty.
					if (XmlIdFiscaleIVATerzoIntermediario != null)
					{
						if (XmlIdPaeseTerzoIntermediario == null) { throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante"); }
						if (XmlIdPaeseTerzoIntermediario.InnerText == null || XmlIdPaeseTerzoIntermediario.InnerText == "") { throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdPaese' mancante"); }
						if (XmlIdCodiceTerzoIntermediario == null) { throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante"); }
						if (XmlIdCodiceTerzoIntermediario.InnerText == null || XmlIdCodiceTerzoIntermediario.InnerText == "") { throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/IdFiscaleIVA/IdCodice' mancante"); }
					}
					XmlNode XmlDenominazioneTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Denominazione");
					XmlNode XmlNomeTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Nome");
					XmlNode XmlCognomeTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Cognome");
					XmlNode XmlTitoloTerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Titolo");
					XmlNode XmlCodEORITerzoIntermediario = theXmlDocument.SelectSingleNode("//FatturaElettronicaHeader/TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/CodEORI");
					// The name rules mirror the buyer's.
					if (XmlDenominazioneTerzoIntermediario == null && XmlNomeTerzoIntermediario == null && XmlCognomeTerzoIntermediario == null) { throw new Exception("Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Denominazione' oppure '/Nome e /Cognome' mancante"); }
					if (XmlDenominazioneTerzoIntermediario != null && XmlDenominazioneTerzoIntermediario.InnerText == null) { throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Denominazione' mancante"); }
					if (XmlDenominazioneTerzoIntermediario == null && XmlNomeTerzoIntermediario != null) { if (XmlNomeTerzoIntermediario.InnerText == null || XmlNomeTerzoIntermediario.InnerText == "") { throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Nome' mancante"); } }
					if (XmlDenominazioneTerzoIntermediario == null && XmlCognomeTerzoIntermediario != null) { if (XmlCognomeTerzoIntermediario.InnerText == null || XmlCognomeTerzoIntermediario.InnerText == "") { throw new Exception("Valore del Nodo 'TerzoIntermediarioOSoggettoEmittente/DatiAnagrafici/Anagrafica/Cognome' mancante"); } }

					errorCheckPoint = 450;
					// Created only after all third-party checks pass; until then the property is
					// still null from the reset above.
					TerzoIntermediarioOSoggettoEmittente = new TerzoIntermediarioOSoggettoEmittente();
					TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici = new DatiAnagrafici();
					TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA = new IdFiscaleIVA();
					TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica = new Anagrafica();
					// lettura dati Anagrafici del Terzo Intermediario (soggetto emittente)
					if (XmlIdFiscaleIVATerzoIntermediario != null)
					{
						if (XmlIdPaeseTerzoIntermediario != null && XmlIdPaeseTerzoIntermediario.InnerText != null && XmlIdPaeseTerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdPaese = XmlIdPaeseTerzoIntermediario.InnerText; }
						if (XmlIdCodiceTerzoIntermediario != null && XmlIdCodiceTerzoIntermediario.InnerText != null && XmlIdCodiceTerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.IdFiscaleIVA.IdCodice = XmlIdCodiceTerzoIntermediario.InnerText; }
					}
					// CodiceFiscale is stored whether or not IdFiscaleIVA is present.
					if (XmlCodiceFiscale != null && XmlCodiceFiscale.InnerText != null && XmlCodiceFiscale.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.CodiceFiscale = XmlCodiceFiscale.InnerText; }
					errorCheckPoint = 452;
					if (XmlDenominazioneTerzoIntermediario != null && XmlDenominazioneTerzoIntermediario.InnerText != null && XmlDenominazioneTerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Denominazione = XmlDenominazioneTerzoIntermediario.InnerText; }
					if (XmlDenominazioneTerzoIntermediario == null && XmlNomeTerzoIntermediario != null && XmlNomeTerzoIntermediario.InnerText != null && XmlNomeTerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Nome = XmlNomeTerzoIntermediario.InnerText; }
					if (XmlDenominazioneTerzoIntermediario == null && XmlCognomeTerzoIntermediario != null && XmlCognomeTerzoIntermediario.InnerText != null && XmlCognomeTerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Cognome = XmlCognomeTerzoIntermediario.InnerText; }
					if (XmlDenominazioneTerzoIntermediario == null && XmlTitoloTerzoIntermediario != null && XmlTitoloTerzoIntermediario.InnerText != null && XmlTitoloTerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.Titolo = XmlTitoloTerzoIntermediario.InnerText; }
					if (XmlCodEORITerzoIntermediario != null && XmlCodEORITerzoIntermediario.InnerText != null && XmlCodEORITerzoIntermediario.InnerText != "") { TerzoIntermediarioOSoggettoEmittente.DatiAnagrafici.Anagrafica.CodEORI = XmlCodEORITerzoIntermediario.InnerText; }
				}

				// controllo dei dati comuni ad ogni tipo di fattura
				errorCheckPoint = 455;
				// Orders and linked invoices are searched under DatiGenerali, beside
				// DatiGeneraliDocumento, matching where GetXml appends them.
				XmlNode XmlDatiGeneraliDocumento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento");
				XmlNodeList XmlListaDatiOrdineAcquisto = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiOrdineAcquisto");
				XmlNodeList XmlListaDatiFattureCollegate = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiFattureCollegate");
				XmlNode XmlFatturaPrincipale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/FatturaPrincipale");

				errorCheckPoint = 460;
				// DatiGeneraliDocumento is the only mandatory part of DatiGenerali.
				if (XmlDatiGeneraliDocumento == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento' mancante"); }
				
				errorCheckPoint = 470;
				XmlNode XmlTipoDocumento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/TipoDocumento");
				XmlNode XmlDivisa = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Divisa");
				XmlNode XmlData = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Data");
				XmlNode XmlNumero = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Numero");
				XmlNode XmlDatiBollo = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiBollo");
				// BolloVirtuale and ImportoBollo are looked up even without DatiBollo, but they
				// are used only when DatiBollo exists.
				XmlNode XmlBolloVirtuale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiBollo/BolloVirtuale");
				XmlNode XmlImportoBollo = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/DatiBollo/ImportoBollo");
				XmlNode XmlImportoTotaleDocumento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/ImportoTotaleDocumento");
				XmlNode XmlArrotondamento = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Arrotondamento");
				XmlNode XmlArt73 = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Art73");
				XmlNodeList XmlListaCausali = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiGenerali/DatiGeneraliDocumento/Causale"); // è OPZIONALE

				errorCheckPoint = 480;
				if (XmlTipoDocumento == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/TipoDocumento' mancante"); }
				if (XmlTipoDocumento.InnerText == null || XmlTipoDocumento.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/TipoDocumento' mancante"); }
				if (XmlDivisa == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/Divisa' mancante"); }
				if (XmlDivisa.InnerText == null || XmlDivisa.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/Divisa' mancante"); }
				if (XmlData == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/Data' mancante"); }
				if (XmlData.InnerText == null || XmlData.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/Data' mancante"); }
				if (XmlNumero == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/Numero' mancante"); }
				// TipoDocumento, Divisa, Data and Numero must each exist with non-empty text.
				if (XmlNumero.InnerText == null || XmlNumero.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/Numero' mancante"); }

				// DatiBollo is optional, but once present both BolloVirtuale and ImportoBollo must
				// be non-empty.
				if (XmlDatiBollo != null)
				{
					if (XmlBolloVirtuale == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiBollo/BolloVirtuale' mancante"); }
					if (XmlBolloVirtuale.InnerText == null || XmlBolloVirtuale.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiBollo/BolloVirtuale' mancante"); }
					if (XmlImportoBollo == null) { throw new Exception("Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiBollo/ImportoBollo' mancante"); }
					if (XmlImportoBollo.InnerText == null || XmlImportoBollo.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/DatiGeneraliDocumento/DatiBollo/ImportoBollo' mancante"); }
				}

				errorCheckPoint = 490;
				// SelectNodes gives a list here, so this test passes and the loop simply does not
				// run when there are no orders.
				if (XmlListaDatiOrdineAcquisto != null)
				{
					errorCheckPoint = 500;
					// Each order block is checked on its own children, so every block needs its
					// own non-empty IdDocumento; a document-wide XPath would not tell the blocks
					// apart.
					foreach (XmlNode theDatiOrdineAcquisto in XmlListaDatiOrdineAcquisto)
					{
						// ok is reset for each block, so one block's IdDocumento cannot satisfy
						// another.
						bool ok = false;
						foreach (XmlNode theDocument in theDatiOrdineAcquisto.ChildNodes)
						{
							// A block with several IdDocumento children passes when any one of
							// them is non-empty.
							if (theDocument.Name == "IdDocumento") { if (theDocument.InnerText != null && theDocument.InnerText != "") { ok = true; }
								errorCheckPoint = 510;
							}
						}
						// Failing blocks get one fixed message; the block's position is not part
						// of it.
						if (!ok) { throw new Exception("Nodo oppure il suo Valore 'DatiGenerali/DatiOrdineAcquisto/IdDocumento' mancante"); }
						errorCheckPoint = 511;
					}
				}

				errorCheckPoint = 520;
				if (XmlListaDatiFattureCollegate != null)
				{
					errorCheckPoint = 540;
					// Linked invoices follow the same per-block IdDocumento rule as orders.
					foreach (XmlNode theDatiFattureCollegate in XmlListaDatiFattureCollegate)
					{
						bool ok = false;
						foreach (XmlNode theDocument in theDatiFattureCollegate.ChildNodes)
						{
							if (theDocument.Name == "IdDocumento") { if (theDocument.InnerText != null && theDocument.InnerText != "") { ok = true; }
								errorCheckPoint = 550;
							}
						}
						if (!ok) { throw new Exception("Nodo oppure il suo Valore 'DatiGenerali/DatiFattureCollegate/IdDocumento' mancante"); }
						errorCheckPoint = 551;
					}
				}

				errorCheckPoint = 560;

				XmlNode XmlNumeroFatturaPrincipale = null;
				XmlNode XmlDataFatturaPrincipale = null;
				errorCheckPoint = 580;
				// Children of FatturaPrincipale are looked up only when it exists; both are then
				// required and must be non-empty.
				if (XmlFatturaPrincipale != null)
				{
					XmlNumeroFatturaPrincipale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/FatturaPrincipale/NumeroFatturaPrincipale");
					XmlDataFatturaPrincipale = theXmlDocument.SelectSingleNode("//FatturaElettronicaBody/DatiGenerali/FatturaPrincipale/DataFatturaPrincipale");
				}
				// When FatturaPrincipale exists, both its number and its date are required and
				// must be non-empty.
				if (XmlFatturaPrincipale != null && XmlNumeroFatturaPrincipale == null) { throw new Exception("Nodo 'DatiGenerali/FatturaPrincipale/NumeroFatturaPrincipale' mancante"); }
				if (XmlFatturaPrincipale != null && XmlNumeroFatturaPrincipale != null) { if (XmlNumeroFatturaPrincipale.InnerText == null || XmlNumeroFatturaPrincipale.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/FatturaPrincipale/NumeroFatturaPrincipale' mancante"); } }
				if (XmlFatturaPrincipale != null && XmlDataFatturaPrincipale == null) { throw new Exception("Nodo 'DatiGenerali/FatturaPrincipale/DataFatturaPrincipale' mancante"); }
				if (XmlFatturaPrincipale != null && XmlDataFatturaPrincipale != null) { if (XmlDataFatturaPrincipale.InnerText == null || XmlDataFatturaPrincipale.InnerText == "") { throw new Exception("Valore del Nodo 'DatiGenerali/FatturaPrincipale/DataFatturaPrincipale' mancante"); } }

				errorCheckPoint = 590;
				// DatiGenerali is rebuilt only now, after every one of its checks has passed.
				DatiGenerali = new DatiGenerali();
				DatiGenerali.DatiGeneraliDocumento = new DatiGeneraliDocumento();
				// DatiBollo stays null when the document has none, which matches GetXml's null
				// test for that object.
				if (XmlDatiBollo != null)
				{ DatiGenerali.DatiGeneraliDocumento.DatiBollo = new DatiBollo(); }

				errorCheckPoint = 600;
				// Document type and currency go back to enums through their converters; an unknown
				// code fails wherever the converter fails.
				DatiGenerali.DatiGeneraliDocumento.TipoDocumento = Documento.ConvertiStringaTipoDocumento(XmlTipoDocumento.InnerText);
				DatiGenerali.DatiGeneraliDocumento.Divisa = DatiGeneraliDocumento.ConvertiStringaDivisa(XmlDivisa.InnerText);
				// Convert.ToDateTime uses the current culture, unlike the amounts, which are
				// parsed with the invariant culture.
				DatiGenerali.DatiGeneraliDocumento.Data = Convert.ToDateTime(XmlData.InnerText);
				DatiGenerali.DatiGeneraliDocumento.Numero = XmlNumero.InnerText;
				// Causali becomes an empty list rather than null when there are no Causale
				// elements, because SelectNodes returns an empty list.
				if (XmlListaCausali != null) { DatiGenerali.DatiGeneraliDocumento.Causali = new List<string>(); }

				errorCheckPoint = 610;
				// The invariant culture reads ImportoBollo with a dot separator, e.g. "2.00"
				// becomes 2.00m.
				if (XmlDatiBollo != null)
				{
					DatiGenerali.DatiGeneraliDocumento.DatiBollo.BolloVirtuale = XmlBolloVirtuale.InnerText;
					// ImportoBollo is required here because the DatiBollo check above demanded it.
					DatiGenerali.DatiGeneraliDocumento.DatiBollo.ImportoBollo = Convert.ToDecimal(XmlImportoBollo.InnerText, CultureInfo.InvariantCulture);
				}
				// The optional totals are stored only for non-empty text and otherwise stay null.
				if (XmlImportoTotaleDocumento != null && XmlImportoTotaleDocumento.InnerText != null && XmlImportoTotaleDocumento.InnerText != "") { DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento = Convert.ToDecimal(XmlImportoTotaleDocumento.InnerText, CultureInfo.InvariantCulture); }
				if (XmlArrotondamento != null && XmlArrotondamento.InnerText != null && XmlArrotondamento.InnerText != "") { DatiGenerali.DatiGeneraliDocumento.Arrotondamento = Convert.ToDecimal(XmlArrotondamento.InnerText, CultureInfo.InvariantCulture); }
				// Empty Causale elements are skipped, so the list can hold fewer entries than the
				// document has elements.
				if (XmlListaCausali != null) { foreach (XmlNode theCausaleNode in XmlListaCausali) { if (theCausaleNode.InnerText != null && theCausaleNode.InnerText != "") { DatiGenerali.DatiGeneraliDocumento.Causali.Add(theCausaleNode.InnerText); } } }
				// Art73 is copied only when non-empty.
				if (XmlArt73 != null && XmlArt73.InnerText != null && XmlArt73.InnerText != "") { DatiGenerali.DatiGeneraliDocumento.Art73 = XmlArt73.InnerText; }

				errorCheckPoint = 620;
				if (XmlListaDatiOrdineAcquisto != null)
				{
					errorCheckPoint = 640;
					// The list is always created, so after reading ListaDatiOrdineAcquisto is
					// empty rather than null when there are no orders.
					DatiGenerali.ListaDatiOrdineAcquisto = new List<DatiDocumentiCorrelati>();
					foreach (XmlNode theDatiOrdineAcquisto in XmlListaDatiOrdineAcquisto)
					{
						DatiDocumentiCorrelati theDatiOrdineAcquistoDaAggiungere = new DatiDocumentiCorrelati();
						List<int> theListaRiferimentoNumeroLinea = null;
						// Children are matched by name in document order. When a name repeats, a
						// later value overwrites an earlier one, except for line references, which
						// accumulate.
						foreach (XmlNode theDocumento in theDatiOrdineAcquisto.ChildNodes)
						{
							// Line references are collected in document order. The list is created
							// only on the first one found, so a block without references keeps a
							// null list.
							if (theDocumento.Name == "RiferimentoNumeroLinea") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { if (theListaRiferimentoNumeroLinea == null) { theListaRiferimentoNumeroLinea = new List<int>(); } theListaRiferimentoNumeroLinea.Add(Convert.ToInt32(theDocumento.InnerText)); } }
							// This block's IdDocumento was already checked non-empty by the
							// validation loop above.
							if (theDocumento.Name == "IdDocumento") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiOrdineAcquistoDaAggiungere.IdDocumento = theDocumento.InnerText; } }
							// Order dates use Convert.ToDateTime with the current culture, like
							// the other dates.
							if (theDocumento.Name == "Data") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiOrdineAcquistoDaAggiungere.Data = Convert.ToDateTime(theDocumento.InnerText); } }
							if (theDocumento.Name == "NumItem") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiOrdineAcquistoDaAggiungere.NumItem = theDocumento.InnerText; } }
							if (theDocumento.Name == "CodiceCommessaConvenzione") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiOrdineAcquistoDaAggiungere.CodiceCommessaConvenzione = theDocumento.InnerText; } }
							if (theDocumento.Name == "CodiceCUP") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiOrdineAcquistoDaAggiungere.CodiceCUP = theDocumento.InnerText; } }
							if (theDocumento.Name == "CodiceCIG") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiOrdineAcquistoDaAggiungere.CodiceCIG = theDocumento.InnerText; } }
							errorCheckPoint = 650;
						}
						// Assigned only when references were found; otherwise
						// ListaRiferimentoNumeroLinea keeps whatever value a new
						// DatiDocumentiCorrelati gives it.
						if (theListaRiferimentoNumeroLinea != null) { theDatiOrdineAcquistoDaAggiungere.ListaRiferimentoNumeroLinea = theListaRiferimentoNumeroLinea; }
						// Blocks are added in document order.
						DatiGenerali.ListaDatiOrdineAcquisto.Add(theDatiOrdineAcquistoDaAggiungere);
						errorCheckPoint = 655;
					}
				}

				errorCheckPoint = 660;
				if (XmlListaDatiFattureCollegate != null)
				{
					errorCheckPoint = 680;
					// Same handling as the orders above, into the linked-invoice list.
					DatiGenerali.ListaDatiFattureCollegate = new List<DatiDocumentiCorrelati>();
					foreach (XmlNode theDatiFattureCollegate in XmlListaDatiFattureCollegate)
					{
						DatiDocumentiCorrelati theDatiFattureCollegateDaAggiungere = new DatiDocumentiCorrelati();
						List<int> theListaRiferimentoNumeroLinea = null;
						foreach (XmlNode theDocumento in theDatiFattureCollegate.ChildNodes)
						{
							// Convert.ToInt32 fails on a non-numeric line reference, which fails
							// the whole read.
							if (theDocumento.Name == "RiferimentoNumeroLinea") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { if (theListaRiferimentoNumeroLinea == null) { theListaRiferimentoNumeroLinea = new List<int>(); } theListaRiferimentoNumeroLinea.Add(Convert.ToInt32(theDocumento.InnerText)); } }
							if (theDocumento.Name == "IdDocumento") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiFattureCollegateDaAggiungere.IdDocumento = theDocumento.InnerText; } }
							if (theDocumento.Name == "Data") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiFattureCollegateDaAggiungere.Data = Convert.ToDateTime(theDocumento.InnerText); } }
							if (theDocumento.Name == "NumItem") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiFattureCollegateDaAggiungere.NumItem = theDocumento.InnerText; } }
							if (theDocumento.Name == "CodiceCommessaConvenzione") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiFattureCollegateDaAggiungere.CodiceCommessaConvenzione = theDocumento.InnerText; } }
							if (theDocumento.Name == "CodiceCUP") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiFattureCollegateDaAggiungere.CodiceCUP = theDocumento.InnerText; } }
							if (theDocumento.Name == "CodiceCIG") { if (theDocumento.InnerText != null && theDocumento.InnerText != "") { theDatiFattureCollegateDaAggiungere.CodiceCIG = theDocumento.InnerText; } }
							errorCheckPoint = 690;
						}
						if (theListaRiferimentoNumeroLinea != null) { theDatiFattureCollegateDaAggiungere.ListaRiferimentoNumeroLinea = theListaRiferimentoNumeroLinea; }
						DatiGenerali.ListaDatiFattureCollegate.Add(theDatiFattureCollegateDaAggiungere);
						errorCheckPoint = 695;
					}
				}

				errorCheckPoint = 700;
				if (XmlFatturaPrincipale != null)
				{
					// Both values were checked non-empty above, so both are set whenever
					// FatturaPrincipale exists.
					DatiGenerali.FatturaPrincipale = new FatturaPrincipale();
					if (XmlNumeroFatturaPrincipale != null && XmlNumeroFatturaPrincipale.InnerText != null && XmlNumeroFatturaPrincipale.InnerText != "") { DatiGenerali.FatturaPrincipale.NumeroFatturaPrincipale = XmlNumeroFatturaPrincipale.InnerText; }
					if (XmlDataFatturaPrincipale != null && XmlDataFatturaPrincipale.InnerText != null && XmlDataFatturaPrincipale.InnerText != "") { DatiGenerali.FatturaPrincipale.DataFatturaPrincipale = Convert.ToDateTime(XmlDataFatturaPrincipale.InnerText); }
				}

				// controllo dei dati comuni ad ogni tipo di fattura
				errorCheckPoint = 750;
				XmlNodeList XmlListaDettaglioLinee = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiBeniServizi/DettaglioLinee");
				// Summaries are listed in document order, like the lines.
				XmlNodeList XmlListaDatiRiepilogo = theXmlDocument.SelectNodes("//FatturaElettronicaBody/DatiBeniServizi/DatiRiepilogo");

				errorCheckPoint = 800;
				// SelectNodes does not return null, so these two tests never throw; an invoice
				// with no lines or no summaries gets past them.
				if (XmlListaDettaglioLinee == null) { throw new Exception("Nodo 'DatiBeniServizi/DettaglioLinee' mancante"); }
				if (XmlListaDatiRiepilogo == null) { throw new Exception("Nodo 'DatiBeniServizi/DatiRiepilogo' mancante"); }

				errorCheckPoint = 810;
				// Tracks whether any detail line has a Natura, across all lines; it is compared
				// with the summaries further down.
				bool nodoNaturaDettaglioLineeCompilato = false;
				errorCheckPoint = 820;
				// Lines are checked in a separate first pass, so a bad line fails the read before
				// DatiBeniServizi is replaced.
				foreach (XmlNode theXmlDettaglioLinee in XmlListaDettaglioLinee)
				{
					// These flags are reset for each line, so each line must carry all five values
					// itself.
					bool nodoNumeroLineaCompilato = false;
					bool nodoDescrizioneCompilato = false;
					bool nodoPrezzoUnitarioCompilato = false;
					bool nodoPrezzoTotaleCompilato = false;
					bool nodoAliquotaIVACompilato = false;
					errorCheckPoint = 830;
					foreach (XmlNode theXmlNode in theXmlDettaglioLinee.ChildNodes)
					{
						errorCheckPoint = 840;
						// A non-empty Natura on any line sets the document-wide flag.
						if (theXmlNode.Name == "Natura") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoNaturaDettaglioLineeCompilato = true; } }
						if (theXmlNode.Name == "NumeroLinea") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoNumeroLineaCompilato = true; } }
						if (theXmlNode.Name == "Descrizione") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoDescrizioneCompilato = true; } }
						if (theXmlNode.Name == "PrezzoUnitario") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoPrezzoUnitarioCompilato = true; } }
						if (theXmlNode.Name == "PrezzoTotale") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoPrezzoTotaleCompilato = true; } }
						if (theXmlNode.Name == "AliquotaIVA") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoAliquotaIVACompilato = true; } }
						errorCheckPoint = 850;
						// Each ScontoMaggiorazione is checked on its own children.
						if (theXmlNode.Name == "ScontoMaggiorazione") 
						{ 
							bool nodoTipoCompilato = false;
							bool nodoPercentualeCompilato = false;
							bool nodoImportoCompilato = false;
							bool percentualePresente = false;
							bool importoPresente = false;

							// Only Tipo is mandatory. Percentuale and Importo may be missing, but
							// one that is present must not be empty.
							foreach (XmlNode theXmlNode2 in theXmlNode.ChildNodes)
							{
								// For example, a discount with a filled Tipo and an empty Importo
								// element fails, while the same discount with no Importo element
								// at all passes.
								if (theXmlNode2.Name == "Tipo") { if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoTipoCompilato = true; } }
								if (theXmlNode2.Name == "Percentuale") { percentualePresente = true; if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoPercentualeCompilato = true; } }
								if (theXmlNode2.Name == "Importo") { importoPresente = true; if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoImportoCompilato = true; } }
							}

							if (!nodoTipoCompilato) { throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/ScontoMaggiorazione/Tipo' mancanti"); }
							if (percentualePresente && !nodoPercentualeCompilato) { throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/ScontoMaggiorazione/Percentuale' mancante"); }
							if (importoPresente && !nodoImportoCompilato) { throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/ScontoMaggiorazione/Importo' mancante"); }
						}
						errorCheckPoint = 860;
						// CodiceArticolo needs both CodiceTipo and CodiceValore non-empty; it has
						// no optional child.
						if (theXmlNode.Name == "CodiceArticolo")
						{
							bool nodoCodiceTipoCompilato = false;
							bool nodoCodiceValoreCompilato = false;
							
							foreach (XmlNode theXmlNode2 in theXmlNode.ChildNodes)
							{
								if (theXmlNode2.Name == "CodiceTipo") { if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoCodiceTipoCompilato = true; } }
								if (theXmlNode2.Name == "CodiceValore") { if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoCodiceValoreCompilato = true; } }
							}

							if (!nodoCodiceTipoCompilato) { throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/CodiceArticolo/CodiceTipo' mancante"); }
							if (!nodoCodiceValoreCompilato) { throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/CodiceArticolo/CodiceValore' mancante"); }
						}
						errorCheckPoint = 870;
						// AltriDatiGestionali applies the same "present, then non-empty" rule to
						// its three Riferimento values.
						if (theXmlNode.Name == "AltriDatiGestionali") 
						{ 
							bool nodoTipoCompilato = false;
							bool nodoRiferimentoTestoCompilato = false;
							bool nodoRiferimentoNumeroCompilato = false;
							bool nodoRiferimentoDataCompilato = false;
							bool riferimentoTestoPresente = false;
							bool riferimentoNumeroPresente = false;
							bool riferimentoDataPresente = false;

							// Only TipoDato is mandatory. Each Riferimento value may be missing,
							// but one that is present must not be empty.
							foreach (XmlNode theXmlNode2 in theXmlNode.ChildNodes)
							{
								if (theXmlNode2.Name == "TipoDato") { if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoTipoCompilato = true; } }
								if (theXmlNode2.Name == "RiferimentoTesto") { riferimentoTestoPresente = true; if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoRiferimentoTestoCompilato = true; } }
								if (theXmlNode2.Name == "RiferimentoNumero") { riferimentoNumeroPresente = true; if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoRiferimentoNumeroCompilato = true; } }
								if (theXmlNode2.Name == "RiferimentoData") { riferimentoDataPresente = true; if (theXmlNode2.InnerText != null && theXmlNode2.InnerText != "") { nodoRiferimentoDataCompilato = true; } }
							}

							if (!nodoTipoCompilato) { throw new Exception("Nodo oppure Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/TipoDato' mancanti"); }
							if (riferimentoTestoPresente && !nodoRiferimentoTestoCompilato) { throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/RiferimentoTesto' mancante"); }
							if (riferimentoNumeroPresente && !nodoRiferimentoNumeroCompilato) { throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/RiferimentoNumero' mancante"); }
							if (riferimentoDataPresente && !nodoRiferimentoDataCompilato) { throw new Exception("Valore 'DatiBeniServizi/DettaglioLinee/AltriDatiGestionali/RiferimentoData' mancante"); }
						}
						errorCheckPoint = 880;
					}

					errorCheckPoint = 890;
					// Every detail line needs non-empty NumeroLinea, Descrizione, PrezzoUnitario,
					// PrezzoTotale and AliquotaIVA.
					if (!nodoNumeroLineaCompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/NumeroLinea' mancante"); }
					if (!nodoDescrizioneCompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/Descrizione' mancante"); }
					if (!nodoPrezzoUnitarioCompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/PrezzoUnitario' mancante"); }
					if (!nodoPrezzoTotaleCompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/PrezzoTotale' mancante"); }
					if (!nodoAliquotaIVACompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DettaglioLinee/AliquotaIVA' mancante"); }
				}

				errorCheckPoint = 900;
				// Set when any summary has a non-empty Natura. It is compared with the line flag
				// after all summaries are checked.
				bool nodoNaturaDatiRiepilogoCompilato = false;
				errorCheckPoint = 920;
				// Every summary is checked before any is stored.
				foreach (XmlNode theXmlDatiRiepilogo in XmlListaDatiRiepilogo)
				{
					bool nodoAliquotaIVACompilato = false;
					bool nodoImponibileImportoCompilato = false;
					bool nodoImpostaCompilato = false;

					errorCheckPoint = 930;
					foreach (XmlNode theXmlNode in theXmlDatiRiepilogo.ChildNodes)
					{
						errorCheckPoint = 940;
						// Natura is optional for each summary; only its overall presence is
						// compared with the lines.
						if (theXmlNode.Name == "Natura") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoNaturaDatiRiepilogoCompilato = true; } }
						if (theXmlNode.Name == "AliquotaIVA") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoAliquotaIVACompilato = true; } }
						if (theXmlNode.Name == "ImponibileImporto") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoImponibileImportoCompilato = true; } }
						if (theXmlNode.Name == "Imposta") { if (theXmlNode.InnerText != null && theXmlNode.InnerText != "") { nodoImpostaCompilato = true; } }
					}

					errorCheckPoint = 950;
					// Every summary needs non-empty AliquotaIVA, ImponibileImporto and Imposta.
					if (!nodoAliquotaIVACompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DatiRiepilogo/AliquotaIVA' mancante"); }
					if (!nodoImponibileImportoCompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DatiRiepilogo/ImponibileImporto' mancante"); }
					if (!nodoImpostaCompilato) { throw new Exception("Nodo oppure il suo Valore 'DatiBeniServizi/DatiRiepilogo/Imposta' mancante"); }
				}

				// Natura has to appear in both the detail lines and the summaries, or in neither.
				// A Natura on one side only is rejected. The check is document-wide, not per rate.
				if ((nodoNaturaDettaglioLineeCompilato == true && nodoNaturaDatiRiepilogoCompilato == false) ||
					(nodoNaturaDettaglioLineeCompilato == false && nodoNaturaDatiRiepilogoCompilato == true))
				{
					// For example, a line with Natura and no summary with Natura fails here, while
					// a document with no Natura anywhere passes.
					throw new Exception("Nodo oppure Valore del campo 'Natura' in 'DatiBeniServizi/DatiRiepilogo/Natura' oppure 'DatiBeniServizi/DettaglioLinee/Natura' mancante");
				}

				errorCheckPoint = 960;
				// DatiBeniServizi is replaced only after every line and summary check has passed.
				DatiBeniServizi = new DatiBeniServizi();
				DatiBeniServizi.ListaDettaglioLinee = new List<DettaglioLinee>();
				DatiBeniServizi.ListaDatiRiepilogo = new List<DatiRiepilogo>();

				errorCheckPoint = 1000;
				foreach (XmlNode theXmlNode in XmlListaDettaglioLinee)
				{
                    errorCheckPoint = 1050;
                    // Each line starts from a new object, so values absent from the document keep
                    // the type's defaults.
                    DettaglioLinee theDettaglioLinee = new DettaglioLinee();
					// The three sub-lists stay null when a line has no such children, the same
					// convention GetXml uses for optional lists.
					theDettaglioLinee.ListaScontiMaggiorazioni = null;
					theDettaglioLinee.ListaCodiciArticolo = null;
					theDettaglioLinee.ListaAltriDatiGestionali = null;

					foreach (XmlNode theDatoDettaglio in theXmlNode.ChildNodes)
					{
						errorCheckPoint = 1060;
						// Convert.ToInt32 fails on non-numeric text, which fails the read after
						// checkpoint 1060.
						if (theDatoDettaglio.Name == "NumeroLinea") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.NumeroLinea = Convert.ToInt32(theDatoDettaglio.InnerText); } }
						if (theDatoDettaglio.Name == "Descrizione") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.Descrizione = theDatoDettaglio.InnerText; } }
						// Amounts are parsed with the invariant culture, so "3.00" reads as 3.00m
						// on any machine.
						if (theDatoDettaglio.Name == "Quantita") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.Quantita = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "UnitaMisura") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.UnitaMisura = theDatoDettaglio.InnerText; } }
						if (theDatoDettaglio.Name == "DataInizioPeriodo") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.DataInizioPeriodo = Convert.ToDateTime(theDatoDettaglio.InnerText); } }
						if (theDatoDettaglio.Name == "DataFinePeriodo") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.DataFinePeriodo = Convert.ToDateTime(theDatoDettaglio.InnerText); } }
						if (theDatoDettaglio.Name == "PrezzoUnitario") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.PrezzoUnitario = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "PrezzoTotale") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.PrezzoTotale = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "AliquotaIVA") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.AliquotaIVA = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "Ritenuta") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.Ritenuta = theDatoDettaglio.InnerText; } }
						// Natura goes back to its enum through Documento.ConvertiStringaNatura.
						if (theDatoDettaglio.Name == "Natura") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.Natura = Documento.ConvertiStringaNatura(theDatoDettaglio.InnerText); } }
						if (theDatoDettaglio.Name == "RiferimentoAmministrazione") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDettaglioLinee.RiferimentoAmministrazione = theDatoDettaglio.InnerText; } }
						errorCheckPoint = 1080;
						if (theDatoDettaglio.Name == "ScontoMaggiorazione")
						{
							// The list is created on the first discount, so a line without
							// discounts keeps a null list, as GetXml expects for optional lists.
							if (theDettaglioLinee.ListaScontiMaggiorazioni == null) { theDettaglioLinee.ListaScontiMaggiorazioni = new List<ScontoMaggiorazione>(); }
							ScontoMaggiorazione theScontoMaggiorazione = new ScontoMaggiorazione();
							foreach (XmlNode theScontoMaggiorazioneNode in theDatoDettaglio.ChildNodes)
							{
								// These children are converted without an empty check; the
								// validation pass above has already rejected empty values that are
								// present.
								if (theScontoMaggiorazioneNode.Name == "Tipo") { theScontoMaggiorazione.Tipo = ScontoMaggiorazione.ConvertiStringaTipo(theScontoMaggiorazioneNode.InnerText); }
								// Percentuale and Importo are set only when their elements exist,
								// so a missing one stays null.
								if (theScontoMaggiorazioneNode.Name == "Percentuale") { theScontoMaggiorazione.Percentuale = Convert.ToDecimal(theScontoMaggiorazioneNode.InnerText, CultureInfo.InvariantCulture); }
								if (theScontoMaggiorazioneNode.Name == "Importo") { theScontoMaggiorazione.Importo = Convert.ToDecimal(theScontoMaggiorazioneNode.InnerText, CultureInfo.InvariantCulture); }
							}
							theDettaglioLinee.ListaScontiMaggiorazioni.Add(theScontoMaggiorazione);
						}
						errorCheckPoint = 1090;
						if (theDatoDettaglio.Name == "CodiceArticolo")
						{
							// CodiceArticolo uses the same lazy creation and keeps document order.
							if (theDettaglioLinee.ListaCodiciArticolo == null) { theDettaglioLinee.ListaCodiciArticolo = new List<CodiceArticolo>(); }
							CodiceArticolo theCodiceArticolo = new CodiceArticolo();
							foreach (XmlNode theCodiceArticoloNode in theDatoDettaglio.ChildNodes)
							{
								// CodiceTipo and CodiceValore are copied without a fill check
								// because the validation pass already required both.
								if (theCodiceArticoloNode.Name == "CodiceTipo") { theCodiceArticolo.CodiceTipo = theCodiceArticoloNode.InnerText; }
								if (theCodiceArticoloNode.Name == "CodiceValore") { theCodiceArticolo.CodiceValore = theCodiceArticoloNode.InnerText; }
							}
							theDettaglioLinee.ListaCodiciArticolo.Add(theCodiceArticolo);
						}
						errorCheckPoint = 1100;
						if (theDatoDettaglio.Name == "AltriDatiGestionali")
						{
							// AltriDatiGestionali uses the same lazy creation.
							if (theDettaglioLinee.ListaAltriDatiGestionali == null) { theDettaglioLinee.ListaAltriDatiGestionali = new List<AltriDatiGestionali>(); }
							AltriDatiGestionali theAltriDatiGestionali = new AltriDatiGestionali();
							foreach (XmlNode theAltriDatiGestionaliNode in theDatoDettaglio.ChildNodes)
							{
								if (theAltriDatiGestionaliNode.Name == "TipoDato") { theAltriDatiGestionali.TipoDato = theAltriDatiGestionaliNode.InnerText; }
								if (theAltriDatiGestionaliNode.Name == "RiferimentoTesto") { theAltriDatiGestionali.RiferimentoTesto = theAltriDatiGestionaliNode.InnerText; }
								// RiferimentoNumero is parsed with the invariant culture, and
								// RiferimentoData with the current one, like the other dates.
								if (theAltriDatiGestionaliNode.Name == "RiferimentoNumero") { theAltriDatiGestionali.RiferimentoNumero = Convert.ToDecimal(theAltriDatiGestionaliNode.InnerText, CultureInfo.InvariantCulture); }
								if (theAltriDatiGestionaliNode.Name == "RiferimentoData") { theAltriDatiGestionali.RiferimentoData = Convert.ToDateTime(theAltriDatiGestionaliNode.InnerText); }
							}
							theDettaglioLinee.ListaAltriDatiGestionali.Add(theAltriDatiGestionali);
						}
						errorCheckPoint = 1110;
					}

					// Lines are kept in document order, not sorted by NumeroLinea.
					DatiBeniServizi.ListaDettaglioLinee.Add(theDettaglioLinee);
					// Checkpoint 1120 marks a fully built line.
					errorCheckPoint = 1120;
				}

				errorCheckPoint = 1150;
				foreach (XmlNode theXmlNode in XmlListaDatiRiepilogo)
				{
					errorCheckPoint = 1200;
					// Each summary starts from a new object and is filled by name, in document
					// order.
					DatiRiepilogo theDatiRiepilogoDaAggiungere = new DatiRiepilogo();
					foreach (XmlNode theDatoDettaglio in theXmlNode.ChildNodes)
					{
						errorCheckPoint = 1210;
						// AliquotaIVA, ImponibileImporto and Imposta were all required non-empty
						// above.
						if (theDatoDettaglio.Name == "AliquotaIVA") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.AliquotaIVA = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "Natura") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.Natura = Documento.ConvertiStringaNatura(theDatoDettaglio.InnerText); } }
						if (theDatoDettaglio.Name == "SpeseAccessorie") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.SpeseAccessorie = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "Arrotondamento") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.Arrotondamento = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "ImponibileImporto") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.ImponibileImporto = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						if (theDatoDettaglio.Name == "Imposta") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.Imposta = Convert.ToDecimal(theDatoDettaglio.InnerText, CultureInfo.InvariantCulture); } }
						// EsigibilitaIVA goes back through
						// DatiRiepilogo.ConvertiStringaEsigibilitaIVA into TipoEsigibilitaIVA.
						if (theDatoDettaglio.Name == "EsigibilitaIVA") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.TipoEsigibilitaIVA = DatiRiepilogo.ConvertiStringaEsigibilitaIVA(theDatoDettaglio.InnerText); } }
						if (theDatoDettaglio.Name == "RiferimentoNormativo") { if (theDatoDettaglio.InnerText != null && theDatoDettaglio.InnerText != "") { theDatiRiepilogoDaAggiungere.RiferimentoNormativo = theDatoDettaglio.InnerText; } }
						errorCheckPoint = 1220;
					}
					// Summaries are kept in document order.
					DatiBeniServizi.ListaDatiRiepilogo.Add(theDatiRiepilogoDaAggiungere);
					errorCheckPoint = 1230;
				}

				errorCheckPoint = 1300;
				// Always true, since SelectNodes returns a list; with no payments the loop does
				// not run.
				if (XmlListaDatiPagamento != null)
				{
					errorCheckPoint = 1350;
					foreach (XmlNode theDatiPagamentoNode in XmlListaDatiPagamento)
					{
						errorCheckPoint = 1355;
						// These are reset for each DatiPagamento, so each one is checked on its
						// own children.
						XmlNode theNodoCondizioniPagamento = null;
						XmlNode theNodoDettaglioPagamento = null;
						bool nodoCondizioniPagamentoCompilato = false;

						foreach (XmlNode theDatoDatiPagamento in theDatiPagamentoNode.ChildNodes)
						{
							errorCheckPoint = 1360;
							// When CondizioniPagamento repeats, the last node is kept, but any
							// non-empty one sets the flag.
							if (theDatoDatiPagamento.Name == "CondizioniPagamento") { theNodoCondizioniPagamento = theDatoDatiPagamento; if (theDatoDatiPagamento.InnerText != null && theDatoDatiPagamento.InnerText != "") { nodoCondizioniPagamentoCompilato = true; } }
							// Each match overwrites the variable, so with several
							// DettaglioPagamento children the checks below run on the last one.
							if (theDatoDatiPagamento.Name == "DettaglioPagamento") { theNodoDettaglioPagamento = theDatoDatiPagamento; }
						}

						errorCheckPoint = 1370;
						// Each DatiPagamento needs a non-empty CondizioniPagamento and a
						// DettaglioPagamento. Within it ModalitaPagamento and ImportoPagamento
						// must be non-empty, checked on the first DettaglioPagamento found.
						if (theNodoCondizioniPagamento == null) { throw new Exception("Nodo 'DatiPagamento/CondizioniPagamento' mancante"); }
						// CondizioniPagamento must exist and be non-empty.
						if (nodoCondizioniPagamentoCompilato == false) { throw new Exception("Valore del Nodo 'DatiPagamento/CondizioniPagamento' mancante"); }
						// DettaglioPagamento is mandatory here.
						if (theNodoDettaglioPagamento == null) { throw new Exception("Nodo 'DatiPagamento/DettaglioPagamento' mancante"); }
						
						bool nodoModalitaPagamentoCompilato = false;
						bool nodoImportoPagamentoCompilato = false;
						// ModalitaPagamento and ImportoPagamento are the only mandatory values in
						// DettaglioPagamento.
						foreach (XmlNode theDatoDettaglioPagamento in theNodoDettaglioPagamento.ChildNodes)
						{
							if (theDatoDettaglioPagamento.Name == "ModalitaPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { nodoModalitaPagamentoCompilato = true; } }
							if (theDatoDettaglioPagamento.Name == "ImportoPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { nodoImportoPagamentoCompilato = true; } }
						}

						if (nodoModalitaPagamentoCompilato == false) { throw new Exception("Nodo oppure il suo Valore 'DatiPagamento/DettaglioPagamento/ModalitaPagamento' mancante"); }
						if (nodoImportoPagamentoCompilato == false) { throw new Exception("Nodo oppure il suo Valore 'DatiPagamento/DettaglioPagamento/ImportoPagamento' mancante"); }
						errorCheckPoint = 1380;
					}
				}

				errorCheckPoint = 1400;
				// Reset first so that no payments from an earlier state survive; with the empty
				// list from SelectNodes the result is an empty list.
				ListaDatiPagamento = null;
				// An empty list is created even when there are no payment nodes.
				if (XmlListaDatiPagamento != null) { ListaDatiPagamento = new List<DatiPagamento>(); }

				errorCheckPoint = 1450;
				if (ListaDatiPagamento != null)
				{
					errorCheckPoint = 1455;
					// The loop runs a second time over the same nodes, now building objects.
					foreach (XmlNode theDatiPagamentoNode in XmlListaDatiPagamento)
					{
						errorCheckPoint = 1460;
						DatiPagamento theDatiPagamento = new DatiPagamento();
						// DettagliPagamento is created before any child is read, so the
						// assignments below never hit null.
						theDatiPagamento.DettagliPagamento = new DettaglioPagamento();
						// When several DettaglioPagamento children exist, their values are all
						// written into the one DettagliPagamento object, so a later child
						// overwrites the fields of an earlier one.
						foreach (XmlNode theDatoDatiPagamento in theDatiPagamentoNode.ChildNodes)
						{
							errorCheckPoint = 1465;
							// CondizioniPagamento goes back to its enum through
							// DatiPagamento.ConvertiStringaCondizioniPagamento.
							if (theDatoDatiPagamento.Name == "CondizioniPagamento") { if (theDatoDatiPagamento.InnerText != null && theDatoDatiPagamento.InnerText != "") { theDatiPagamento.CondizionePagamento = DatiPagamento.ConvertiStringaCondizioniPagamento(theDatoDatiPagamento.InnerText); } }
                            
							errorCheckPoint = 1470;
							if (theDatoDatiPagamento.Name == "DettaglioPagamento") 
							{
								foreach (XmlNode theDatoDettaglioPagamento in theDatoDatiPagamento.ChildNodes)
								{
									if (theDatoDettaglioPagamento.Name == "Beneficiario") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.Beneficiario = theDatoDettaglioPagamento.InnerText; } }
									// ModalitaPagamento goes back to its enum through
									// Documento.ConvertiStringaModalitaPagamenti.
									if (theDatoDettaglioPagamento.Name == "ModalitaPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.ModalitaPagamento = Documento.ConvertiStringaModalitaPagamenti(theDatoDettaglioPagamento.InnerText); } }
									if (theDatoDettaglioPagamento.Name == "DataRiferimentoTerminiPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento = Convert.ToDateTime(theDatoDettaglioPagamento.InnerText); } }
									// GiorniTerminiPagamento is parsed as an int; a missing
									// element leaves the property at its default.
									if (theDatoDettaglioPagamento.Name == "GiorniTerminiPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.GiorniTerminiPagamento = Convert.ToInt32(theDatoDettaglioPagamento.InnerText); } }
									if (theDatoDettaglioPagamento.Name == "DataScadenzaPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.DataScadenzaPagamento = Convert.ToDateTime(theDatoDettaglioPagamento.InnerText); } }
									if (theDatoDettaglioPagamento.Name == "ImportoPagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.ImportoPagamento = Convert.ToDecimal(theDatoDettaglioPagamento.InnerText, CultureInfo.InvariantCulture); } }
									// Both element names are accepted, so the CodUfficioPostale
									// that GetXml writes is read back into CodiceUfficioPostale.
									if (theDatoDettaglioPagamento.Name == "CodUfficioPostale" || theDatoDettaglioPagamento.Name == "CodiceUfficioPostale") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.CodiceUfficioPostale = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "CognomeQuietanzante") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.CognomeQuietanzante = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "NomeQuietanzante") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.NomeQuietanzante = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "CFQuietanzante") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.CFQuietanzante = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "TitoloQuietanzante") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.TitoloQuietanzante = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "IstitutoFinanziario") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.IstitutoFinanziario = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "IBAN") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.IBAN = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "ABI") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.ABI = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "CAB") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.CAB = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "BIC") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.BIC = theDatoDettaglioPagamento.InnerText; } }
									if (theDatoDettaglioPagamento.Name == "ScontoPagamentoAnticipato") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.ScontoPagamentoAnticipato = Convert.ToDecimal(theDatoDettaglioPagamento.InnerText, CultureInfo.InvariantCulture); } }
									if (theDatoDettaglioPagamento.Name == "DataLimitePagamentoAnticipato") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.DataLimitePagamentoAnticipato = Convert.ToDateTime(theDatoDettaglioPagamento.InnerText); } }
									// The plain element name maps to the accented property name.
									if (theDatoDettaglioPagamento.Name == "PenalitaPagamentiRitardati") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.PenalitàPagamentiRitardati = Convert.ToDecimal(theDatoDettaglioPagamento.InnerText, CultureInfo.InvariantCulture); } }
									if (theDatoDettaglioPagamento.Name == "DataDecorrenzaPenale") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.DataDecorrenzaPenale = Convert.ToDateTime(theDatoDettaglioPagamento.InnerText); } }
									if (theDatoDettaglioPagamento.Name == "CodicePagamento") { if (theDatoDettaglioPagamento.InnerText != null && theDatoDettaglioPagamento.InnerText != "") { theDatiPagamento.DettagliPagamento.CodicePagamento = theDatoDettaglioPagamento.InnerText; } }
								}
								errorCheckPoint = 1475;
							}
							errorCheckPoint = 1480;
						}
						// Payments are kept in document order.
						ListaDatiPagamento.Add(theDatiPagamento);
						errorCheckPoint = 1490;
					}
				}
				
				errorCheckPoint = 1500;
				// Always true, as for payments.
				if (XmlListaAllegati != null)
				{
					errorCheckPoint = 1550;
					foreach (XmlNode theAllegatiNode in XmlListaAllegati)
					{
						errorCheckPoint = 1555;
						XmlNode theNodoNomeAttachment = null;
						XmlNode theNodoAttachment = null;
						bool nodoNomeAttachmentCompilato = false;
						bool nodoAttachmentCompilato = false;

						foreach (XmlNode theDatoAllegati in theAllegatiNode.ChildNodes)
						{
							errorCheckPoint = 1560;
							if (theDatoAllegati.Name == "NomeAttachment") { theNodoNomeAttachment = theDatoAllegati; if (theDatoAllegati.InnerText != null && theDatoAllegati.InnerText != "") { nodoNomeAttachmentCompilato = true; } }
							if (theDatoAllegati.Name == "Attachment") { theNodoAttachment = theDatoAllegati; if (theDatoAllegati.InnerText != null && theDatoAllegati.InnerText != "") { nodoAttachmentCompilato = true; } }
							errorCheckPoint = 1565;
						}

						// Each attachment needs a non-empty NomeAttachment and Attachment.
						if (theNodoNomeAttachment == null) { throw new Exception("Nodo 'Allegati/NomeAttachment' mancante"); }
						// NomeAttachment must exist and be non-empty.
						if (nodoNomeAttachmentCompilato == false) { throw new Exception("Valore del Nodo 'Allegati/NomeAttachment' mancante"); }
						if (theNodoAttachment == null) { throw new Exception("Nodo 'Allegati/Attachment' mancante"); }
						// Attachment must exist and be non-empty.
						if (nodoAttachmentCompilato == false) { throw new Exception("Valore del Nodo 'Allegati/Attachment' mancante"); }
						errorCheckPoint = 1570;
					}
				}

				errorCheckPoint = 1600;
				// Reset, as for payments; the result is an empty list when there are no
				// attachments.
				ListaAllegati = null;
				// Created even when there are no attachments, so a successful read leaves an empty
				// list.
				if (XmlListaAllegati != null) { ListaAllegati = new List<Allegati>(); }

				errorCheckPoint = 1650;
				if (ListaAllegati != null)
				{
					errorCheckPoint = 1660;
					foreach (XmlNode theAllegatiNode in XmlListaAllegati)
					{
						errorCheckPoint = 1670;
						// Each attachment starts from a new object; optional text fields stay null
						// unless filled.
						Allegati theAllegati = new Allegati();
						foreach (XmlNode theAllegatiDato in theAllegatiNode.ChildNodes)
						{
							errorCheckPoint = 1680;
							if (theAllegatiDato.Name == "NomeAttachment") { if (theAllegatiDato.InnerText != null && theAllegatiDato.InnerText != "") { theAllegati.NomeAttachment = theAllegatiDato.InnerText; } }
							if (theAllegatiDato.Name == "AlgoritmoCompressione") { if (theAllegatiDato.InnerText != null && theAllegatiDato.InnerText != "") { theAllegati.AlgoritmoCompressione = theAllegatiDato.InnerText; } }
							if (theAllegatiDato.Name == "FormatoAttachment") { if (theAllegatiDato.InnerText != null && theAllegatiDato.InnerText != "") { theAllegati.FormatoAttachment = theAllegatiDato.InnerText; } }
							if (theAllegatiDato.Name == "DescrizioneAttachment") { if (theAllegatiDato.InnerText != null && theAllegatiDato.InnerText != "") { theAllegati.DescrizioneAttachment = theAllegatiDato.InnerText; } }
							// Attachment text is decoded from Base64; text that is not valid
							// Base64 throws and fails the whole read.
							if (theAllegatiDato.Name == "Attachment") { if (theAllegatiDato.InnerText != null && theAllegatiDato.InnerText != "") { theAllegati.Attachment = Convert.FromBase64String(theAllegatiDato.InnerText); } }
							errorCheckPoint = 1685;
						}
						// Attachments are kept in document order.
						ListaAllegati.Add(theAllegati);
						errorCheckPoint = 1690;
					}
				}

				errorCheckPoint = 1700;
				// Success leaves theErrorMessage null, not empty; GetXml uses "" instead.
				return true;
			}
			catch (System.Exception ex)
			{
				// theErrorMessage gets the exception text and the last checkpoint, and the method
				// returns false. Properties replaced before the failure are not restored.
				theErrorMessage = ex.Message + " (Dopo checkpoint " + errorCheckPoint.ToString() + ")";
				return false;
			}
		}
		// ========= FUNZIONE PER OTTENERE UN DOCUMENTO HTML A PARTIRE DA UN ELEMENTO XMLDOCUMENT =========
		public bool GetHtmlStringFromXmlDocument(XmlDocument theXmlDocument, out string theHtmlString, out string theErrorMessage)
        {
            try
			{
				// Both outputs are cleared first, so every path leaves them assigned.
				theErrorMessage = null;
				theHtmlString = null;

				// Holds the whole stylesheet text, as read from the assembly's embedded resources.
				string theFileXSLT = null;
				// The stylesheet for public administration is used for the PubblicaAmministrazione
				// format; every other value, null included, gets the stylesheet for ordinary
				// invoices.
				if (DatiTrasmissione.FormatoTrasmissione == DatiTrasmissione.FormatiTrasmissione.PubblicaAmministrazione)
				{
					// GetManifestResourceStream returns null when the resource name does not match
					// the embedded name; the StreamReader then throws and the method returns
					// false.
					using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2.Schemas.Foglio_Di_Stile_FatturaPA_V_1_2_1.xslt"))
					{
						// The stylesheet is read from the resource stream into a string; both the
						// reader and the stream are disposed when the using blocks end.
						using (StreamReader reader = new StreamReader(stream)) { theFileXSLT = reader.ReadToEnd(); }
					}
				} else
                {
					// The ordinary-invoice stylesheet is loaded the same way; only the resource
					// name differs.
					using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2.Schemas.Foglio_Di_Stile_Fattura_Ordinaria_V_1_2_1.xslt"))
					{
						using (StreamReader reader = new StreamReader(stream)) { theFileXSLT = reader.ReadToEnd(); }
					}
				}

				// theFileXSLT is null only if reading produced nothing, and then the method
				// returns true with a null HTML string.
				if (theFileXSLT != null)
				{
					// The document is passed as serialised text, so the transform sees exactly
					// what OuterXml produces.
					if (TransformXMLToHTML(theXmlDocument.OuterXml, theFileXSLT, out theHtmlString, out theErrorMessage) == false)
					{ throw new Exception(theErrorMessage); }
				}

				// Returns true with theErrorMessage null and theHtmlString holding the transform
				// output.
				return true;
			}
			catch (Exception ex)
			{
				// Transform errors are rethrown above and caught here, so theErrorMessage carries
				// the text built by TransformXMLToHTML.
				theErrorMessage = ex.Message;
				theHtmlString = null;
				return false;
			}
		}
		/// <summary>
		/// Loads the XSLT from a string and applies it to the XML text; the output is the raw
		/// result of the transform.
		/// </summary>
		private bool TransformXMLToHTML(string theInputXml, string theXsltString, out string theHtmlString, out string theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// A new XslCompiledTransform is built on every call.
				System.Xml.Xsl.XslCompiledTransform xslt = new System.Xml.Xsl.XslCompiledTransform();

				// The stylesheet is compiled on every call; nothing is cached between calls.
				using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(theXsltString)))
				{ xslt.Load(reader); }

				// The output goes into a StringWriter, so the whole result is held in memory.
				StringWriter outStringWriter = new StringWriter();

				// XmlReader parses the input text again; the XmlDocument given to
				// GetHtmlStringFromXmlDocument is not used directly.
				using (System.Xml.XmlReader inputReader = System.Xml.XmlReader.Create(new StringReader(theInputXml)))
				{
					// No argument list is passed, so the stylesheet runs with its parameter
					// defaults.
					xslt.Transform(inputReader, null, outStringWriter);
				}

				// The HTML is whatever the stylesheet produces, returned unchanged.
				theHtmlString = outStringWriter.ToString();

				return true;
			}
			catch (System.Exception ex)
			{
				// The message is marked so a transform failure can be told apart from other
				// errors.
				theErrorMessage = ex.Message + " (Error when Transform XML to HTML) ";
				// On failure theHtmlString is null and the message carries the marker suffix.
				theHtmlString = null;
				return false;
			}
		}
		// ========= FUNZIONI DI VALIDAZIONE XML SETTORIALE (ANALISI LOGICA NEL DETTAGLIO, BUSINESS RULES) =========
		public bool ValidazioneLogica(out string theValidationError)
		{
			// questa funzione valida i dati della fattura secondo le regole di business
			try
			{
				// Starts empty; each failed rule appends a message followed by a newline.
				theValidationError = "";

				// analisi generale dei dati
				if (this.DatiTrasmissione != null)
				{
					// A null DatiTrasmissione skips this check instead of being reported.
					if (this.DatiTrasmissione.FormatoTrasmissione == null)
					{ theValidationError = theValidationError + "Formato di Trasmissione: E' obbligatorio definire il Formato di Trasmissione ('FPA12' oppure 'FPR12')." + Environment.NewLine; }
				}
				// CedentePrestatore itself must not be null here; only its sub-objects are tested.
				if (this.CedentePrestatore.DatiAnagraficiCedente != null)
                {
					// RegimeFiscale is nullable, and only its absence is reported; its value is
					// not compared with anything.
					if (this.CedentePrestatore.DatiAnagraficiCedente.RegimeFiscale == null)
					{ theValidationError = theValidationError + "Regime Fiscale: E' obbligatorio identificare il Regime Fiscale del Cedente/Prestatore che rappresenta una informazione indispensabile per il calcolo della base imponibile." + Environment.NewLine; }
				}
				// An IscrizioneREA that exists but is empty, as GetFatturaFromXml leaves it when
				// the document has no REA block, also gets this message, since StatoLiquidazione
				// is then null.
				if (this.CedentePrestatore.IscrizioneREA != null)
				{
					if (this.CedentePrestatore.IscrizioneREA.StatoLiquidazione == null)
					{ theValidationError = theValidationError + "Stato di Liquidazione: E' obbligatorio identificare lo Stato di Liquidazione della Società se si vuole dare evidenza dei dati di Iscrizione REA." + Environment.NewLine; }
				}
				// The linked-invoice date rule applies only when TipoDocumento is set.
				// DatiGenerali and DatiGeneraliDocumento must be non-null, or the method fails.
				if (this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento != null)
                {
					// controlli delle date che riguardano Doc.Corr. di tipo "IdFattureCollegata" nel caso di Nota di Credito
					if (this.DatiGenerali.ListaDatiFattureCollegate != null)
					{
						// Each linked invoice is compared on its own, so several later dates add
						// several messages. Only a strictly later date is reported; an equal date
						// is not.
						foreach (DatiDocumentiCorrelati theDatiFattureCollegate in this.DatiGenerali.ListaDatiFattureCollegate)
						{
							// la data Fattura collegata non deve essere successiva alla data della Nota di Credito
							if (this.DatiGenerali.DatiGeneraliDocumento.TipoDocumento == Documento.Tipo.TD04 && theDatiFattureCollegate.Data != null && theDatiFattureCollegate.Data > this.DatiGenerali.DatiGeneraliDocumento.Data)
							{ theValidationError = theValidationError + "Data Fattura collegata: La data della fattura collegata non deve essere successiva alla data della Nota di Credito." + Environment.NewLine; }
						}
					}
				}
				// obbligatorietà del Riferimento Normativo (se assente) nella sezione dei Dati Riepilogo
				foreach (DatiRiepilogo theDatiRiepilogo in this.DatiBeniServizi.ListaDatiRiepilogo)
				{
					// Riferimento Normativo mancante e Natura compilata
					if (theDatiRiepilogo.Natura != null && theDatiRiepilogo.RiferimentoNormativo == null)
					{
						// Only null counts as missing here, so an empty RiferimentoNormativo
						// passes, although GetXml then leaves the element out.
						theValidationError = theValidationError + "Riferimento Normativo: E' obbligatorio definire un Riferimento Normativo se si valorizza la Natura del Bene." + Environment.NewLine;
					}
					// Natura mancante e campo "esigibilita'" mancante
					if (theDatiRiepilogo.Natura == null && theDatiRiepilogo.TipoEsigibilitaIVA == null)
					{
						// A summary with neither Natura nor TipoEsigibilitaIVA is reported. When
						// Natura is set, a missing esigibilità is not checked.
						theValidationError = theValidationError + "Esigibilità IVA: E' obbligatorio definire il regime di esigibilità dell’IVA quando si è nel campo delle operazioni imponibili." + Environment.NewLine;
					}
				}

                // A null list skips every payment rule.
                if (ListaDatiPagamento != null)
                {
					// Each payment adds its own messages, so the same problem repeated across
					// payments repeats the messages.
					foreach (DatiPagamento theDatiPagamento in ListaDatiPagamento)
                    {
						// Payments without DettagliPagamento are not checked at all.
						if (theDatiPagamento.DettagliPagamento != null)
                        {
							// CONTROLLO DEI DATI RELATIVI AL PAGAMENTO

							// Modalita pagamento
							if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == null)
							{ theValidationError = theValidationError + "Modalità di Pagamento: il campo deve contenere uno dei valori codificati presenti nella lista associata." + Environment.NewLine; }

							// campo Giorni termini pagamento dipendente da campo Data Rif.Termini Pagamento
							if (theDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento == null && theDatiPagamento.DettagliPagamento.GiorniTerminiPagamento != 0)
							{ theValidationError = theValidationError + "Giorni Termini Pagamento: Non è possibile definire un Termine di Giorni per il Pagamento se non si valorizza la Data di Riferimento." + Environment.NewLine; }
							else if (theDatiPagamento.DettagliPagamento.DataRiferimentoTerminiPagamento != null && theDatiPagamento.DettagliPagamento.GiorniTerminiPagamento != 0 && theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Contanti)
							{ theValidationError = theValidationError + "Giorni Termini Pagamento: Non è possibile definire un Termine di Giorni per il Pagamento diverso da Zero per i pagamenti a vista (Contanti)." + Environment.NewLine; }
							
							// campo data scadenza pagamento obbligatorio nel caso di pagamenti a rate
							if (theDatiPagamento.CondizionePagamento == DatiPagamento.CondizioniPagamento.PagamentoRate && theDatiPagamento.DettagliPagamento.DataScadenzaPagamento == null)
							{ theValidationError = theValidationError + "Data Scadenza Pagamento: E' obbligatorio definire una Data di Scadenza per il Pagamento a Rate." + Environment.NewLine; }

							// CodiceUfficioPostale
							if (theDatiPagamento.DettagliPagamento.ModalitaPagamento != Documento.ModalitaPagamenti.DomiciliazionePostale && theDatiPagamento.DettagliPagamento.CodiceUfficioPostale != null)
							{ theValidationError = theValidationError + "Codice Ufficio Postale: Non è possibile definire un Codice Ufficio Postale per la Modalità di Pagamento selezionata." + Environment.NewLine; }
							else if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale && theDatiPagamento.DettagliPagamento.CodiceUfficioPostale == null)
							{ theValidationError = theValidationError + "Codice Ufficio Postale: E' obbligatorio definire un Codice Ufficio Postale per la Modalità di Pagamento selezionata." + Environment.NewLine; }

							// QuietanzantePagamento
							if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.ContantiPressoTesoreria)
							{
								// For ContantiPressoTesoreria the surname, name and fiscal code
								// are all required, while Titolo stays optional. Each missing one
								// adds a separate message.
								if (theDatiPagamento.DettagliPagamento.CognomeQuietanzante == null) { theValidationError = theValidationError + "Cognome Quietanzante: E' obbligatorio definire il Cognome del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.NomeQuietanzante == null) { theValidationError = theValidationError + "Cognome Quietanzante: E' obbligatorio definire il Nome del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.CFQuietanzante == null) { theValidationError = theValidationError + "Cognome Quietanzante: E' obbligatorio definire il Codice Fiscale del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
							}
							else
							{
								// For every other method, each of the four signer fields that is
								// non-null is reported, in line with GetXml, which drops them.
								if (theDatiPagamento.DettagliPagamento.CognomeQuietanzante != null) { theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Cognome del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.NomeQuietanzante != null) { theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Nome del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.CFQuietanzante != null) { theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Codice Fiscale del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.TitoloQuietanzante != null) { theValidationError = theValidationError + "Cognome Quietanzante: Non è possibile definire il Titolo del Quietanzante per la Modalità di Pagamento selezionata." + Environment.NewLine; }
							}

							// Dati Finanziari
							if (theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Bonifico ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.BollettinoBancario ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RID ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDutenze ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.RIDveloce ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.Riba ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.GirocontoSuContiDiContabilitaSpeciale ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazioneBancaria ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.DomiciliazionePostale ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebit ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitCORE ||
								theDatiPagamento.DettagliPagamento.ModalitaPagamento == Documento.ModalitaPagamenti.SEPADirectDebitB2B)
                            {
								// For the twelve bank-based methods IstitutoFinanziario is
								// required, and then either IBAN, or ABI together with CAB.
								if (theDatiPagamento.DettagliPagamento.IstitutoFinanziario == null) { theValidationError = theValidationError + "Istituto Finanziario: E' obbligatorio definire l'Istituto Finanziario per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.IBAN == null && theDatiPagamento.DettagliPagamento.ABI == null) { theValidationError = theValidationError + "IBAN e ABI: E' obbligatorio definire l'IBAN o il codice ABI per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								// Traced: IBAN null, ABI set and CAB null gives the CAB message; a
								// set IBAN makes ABI and CAB optional; IBAN and ABI both null
								// gives only the IBAN/ABI message.
								if (theDatiPagamento.DettagliPagamento.IBAN == null && theDatiPagamento.DettagliPagamento.ABI != null && theDatiPagamento.DettagliPagamento.CAB == null) { theValidationError = theValidationError + "CAB: E' obbligatorio definire il codice CAB per la Modalità di Pagamento selezionata." + Environment.NewLine; }
                            }
							else
                            {
								// For any other method, each bank field that is set is reported
								// with its own message.
								if (theDatiPagamento.DettagliPagamento.IstitutoFinanziario != null) { theValidationError = theValidationError + "Istituto Finanziario: Non è possibile definire l'Istituto Finanziario per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.IBAN != null) { theValidationError = theValidationError + "IBAN: Non è possibile definire l'IBAN per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.CAB != null) { theValidationError = theValidationError + "CAB: Non è possibile definire il codice CAB per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.ABI != null) { theValidationError = theValidationError + "ABI: Non è possibile definire il codice ABI per la Modalità di Pagamento selezionata." + Environment.NewLine; }
								if (theDatiPagamento.DettagliPagamento.BIC != null) { theValidationError = theValidationError + "BIC/SWIFT: Non è possibile definire il codice BIC/SWIFT per la Modalità di Pagamento selezionata." + Environment.NewLine; }
							}
						}
                    }
                }

				// Returning true only means the rules ran; the invoice passed only if
				// theValidationError is still empty.
				return true;
			}
			catch (System.Exception)
			{
				theValidationError = null;
				// A null section such as CedentePrestatore or DatiBeniServizi throws and ends up
				// here, which gives false with a null message instead of partial results.
				return false;
			}
		}
		/// <summary>
		/// Checks the document against the embedded schemas. The return value only says whether the
		/// check ran; the outcome is in theValidationSuccess, with the details in
		/// theValidationError.
		/// </summary>
		public static bool ValidazioneFormale(XmlDocument theXmlDocument, out bool theValidationSuccess, out string theValidationError)
		{
			// questa funzione valida il documento XML usando lo schema XSD
			try
			{
				// fonti per XSD
				// <a href="https://code.google.com/archive/p/open-fatturapa/downloads">Google Documentation</a>
				// <a href="http://www.w3.org/2000/09/xmldsig#/">W3.ORG</a>

				using (Stream theStreamZipXsd = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2.Schemas.FATTURAPA_SCHEMA_V_1_2.xsd"))
				{
					// Both schemas are embedded resources; a wrong name gives a null stream,
					// XmlReader.Create throws, and the method returns false.
					using (Stream theStreamWw3OrgXsd = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Taldaro.SDK.Core.Fattura_PA.V_1_2.Schemas.WW3ORG_2000_09_XMLDSIG.xsd"))
					{
						// Two readers are created over the two resource streams and passed to the
						// schema set below.
						XmlReader theXmlReaderFatturaPAXsd = XmlReader.Create(theStreamZipXsd);
						XmlReader theXmlReaderw3XsdXsd = XmlReader.Create(theStreamWw3OrgXsd);
						// A new schema set is built on every call; nothing is cached between
						// calls.
						System.Xml.Schema.XmlSchemaSet theXmlSchemaSet = new System.Xml.Schema.XmlSchemaSet();
						// The first argument is the target namespace each schema is registered
						// under; it matches the namespaces declared on the root that GetXml
						// writes.
						theXmlSchemaSet.Add("http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2", theXmlReaderFatturaPAXsd);
						// The signature schema is registered next to the main one, under the
						// namespace the root that GetXml writes declares for the ds prefix.
						theXmlSchemaSet.Add("http://www.w3.org/2000/09/xmldsig#", theXmlReaderw3XsdXsd);
						// The actual check is delegated to Utility.ValidateXml with the loaded
						// schema set.
						theValidationSuccess = Utility.ValidateXml(theXmlDocument, theXmlSchemaSet, out theValidationError);
					}
				}
				// The outcome from Utility.ValidateXml is passed through unchanged in
				// theValidationSuccess and theValidationError.
				return true;
			}
			catch (System.Exception)
			{
				// On an exception the document is reported as not valid and the error text is
				// null, so callers cannot tell a schema failure from a loading failure by the
				// text.
				theValidationSuccess = false;
				theValidationError = null;
				return false;
			}
		}
    }
}
