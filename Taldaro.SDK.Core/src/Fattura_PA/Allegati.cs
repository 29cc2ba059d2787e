/*
 * Plain data classes that hold the parts of an invoice tree. Each class keeps private backing
 * fields behind get/set properties that store values as given, with no checks. Objects nest by
 * reference: CedentePrestatore holds DatiAnagraficiCedente and ContattiCedente, DatiGenerali holds
 * DatiGeneraliDocumento, and that holds DatiBollo. Some classes also have static converters that
 * turn their nested enums into short string codes, turn codes back into enums, or give an Italian
 * label. On unknown input, the DatiGeneraliDocumento and DatiPagamento converters throw
 * NotImplementedException, while the DatiRiepilogo and DatiTrasmissione converters return null.
 */
using System;
using System.Xml.Serialization;

namespace Taldaro.SDK.Core.Fattura_PA
{
	namespace V_1_2
	{
		/// <summary>
		/// Text fields about one attachment, plus its raw content. Every member starts as null
		/// until it is assigned.
		/// </summary>
		public class Allegati {
			private string nomeAttachmentField;
			private string algoritmoCompressioneField;
			private string formatoAttachmentField;
			private string descrizioneAttachmentField;

			/// <summary>
			/// Leaves every field null, so no member is filled in at construction.
			/// </summary>
			public Allegati()
			{
			}

			public string NomeAttachment {
				get {
					return nomeAttachmentField;
				}
				set {
					nomeAttachmentField = value;
				}
			}

			public string AlgoritmoCompressione {
				get {
					return algoritmoCompressioneField;
				}
				set {
					algoritmoCompressioneField = value;
				}
			}

			public string FormatoAttachment {
				get {
					return formatoAttachmentField;
				}
				set {
					formatoAttachmentField = value;
				}
			}

			public string DescrizioneAttachment {
				get {
					return descrizioneAttachmentField;
				}
				set {
					descrizioneAttachmentField = value;
				}
			}

			/// <summary>
			/// Arrays are reference types, so this stores the caller's array itself. Changes the
			/// caller makes to that array later are visible here.
			/// </summary>
			public byte[] Attachment { get; set; }
		}
		
		/// <summary>
		/// The number and the date are nullable, so "not given" (null) stays distinct from 0 or
		/// DateTime.MinValue.
		/// </summary>
		public class AltriDatiGestionali {
			private string tipoDatoField;
			private string riferimentoTestoField;
			private decimal? riferimentoNumeroField;
			private DateTime? riferimentoDataField;

			public string TipoDato {
				get {
					return tipoDatoField;
				}
				set {
					tipoDatoField = value;
				}
			}

			public string RiferimentoTesto {
				get {
					return riferimentoTestoField;
				}
				set {
					riferimentoTestoField = value;
				}
			}

			public decimal? RiferimentoNumero {
				get {
					return riferimentoNumeroField;
				}
				set {
					riferimentoNumeroField = value;
				}
			}

			public DateTime? RiferimentoData {
				get {
					return riferimentoDataField;
				}
				set {
					riferimentoDataField = value;
				}
			}
		}
		
		/// <summary>
		/// Every nested object starts as null and the setters accept null, so code that walks this
		/// tree must null-check each level before reading from it.
		/// </summary>
		public class CedentePrestatore {
			private DatiAnagraficiCedente datiAnagraficiCedenteField;
			private Sede sedeField;
			private StabileOrganizzazione stabileOrganizzazioneField;
			private IscrizioneREA iscrizioneREAField;
			private ContattiCedente contattiCedenteField;
			private string riferimentoAmministrazioneField;

			public DatiAnagraficiCedente DatiAnagraficiCedente {
				get {
					return datiAnagraficiCedenteField;
				}
				set {
					datiAnagraficiCedenteField = value;
				}
			}

			public Sede Sede {
				get {
					return sedeField;
				}
				set {
					sedeField = value;
				}
			}

			public StabileOrganizzazione StabileOrganizzazione {
				get {
					return stabileOrganizzazioneField;
				}
				set {
					stabileOrganizzazioneField = value;
				}
			}

			public IscrizioneREA IscrizioneREA {
				get {
					return iscrizioneREAField;
				}
				set {
					iscrizioneREAField = value;
				}
			}

			public ContattiCedente ContattiCedente {
				get {
					return contattiCedenteField;
				}
				set {
					contattiCedenteField = value;
				}
			}

			public string RiferimentoAmministrazione {
				get {
					return riferimentoAmministrazioneField;
				}
				set {
					riferimentoAmministrazioneField = value;
				}
			}
		}
		
		/// <summary>
		/// Uses the base DatiAnagrafici, while CedentePrestatore uses the derived
		/// DatiAnagraficiCedente. A DatiAnagraficiCedente instance can still be assigned here
		/// through inheritance.
		/// </summary>
		public class CessionarioCommittente {
			private DatiAnagrafici datiAnagraficiField;
			private Sede sedeField;
			
			public DatiAnagrafici DatiAnagrafici {
				get {
					return datiAnagraficiField;
				}
				set {
					datiAnagraficiField = value;
				}
			}

			public Sede Sede {
				get {
					return sedeField;
				}
				set {
					sedeField = value;
				}
			}
		}
		
		public class CodiceArticolo {
			private string codiceTipoField;
			private string codiceValoreField;

			public string CodiceTipo {
				get {
					return codiceTipoField;
				}
				set {
					codiceTipoField = value;
				}
			}

			public string CodiceValore {
				get {
					return codiceValoreField;
				}
				set {
					codiceValoreField = value;
				}
			}
		}
		
		public class ContattiCedente {
			private string telefonoField;
			private string faxField;
			private string emailField;

			public string Telefono {
				get {
					return telefonoField;
				}
				set {
					telefonoField = value;
				}
			}

			public string Fax {
				get {
					return faxField;
				}
				set {
					faxField = value;
				}
			}

			public string Email {
				get {
					return emailField;
				}
				set {
					emailField = value;
				}
			}
		}
		
		public class ContattiTrasmittente {
			private string telefonoField;
			private string emailField;
			
			public string Telefono {
				get {
					return telefonoField;
				}
				set {
					telefonoField = value;
				}
			}

			public string Email {
				get {
					return emailField;
				}
				set {
					emailField = value;
				}
			}
		}
		
		/// <summary>
		/// Base class for party data. Its three members are inherited unchanged by
		/// DatiAnagraficiCedente.
		/// </summary>
		public class DatiAnagrafici {
			private IdFiscaleIVA idFiscaleIVAField;
			private string codiceFiscaleField;
			private Anagrafica anagraficaField;

			public IdFiscaleIVA IdFiscaleIVA {
				get {
					return idFiscaleIVAField;
				}
				set {
					idFiscaleIVAField = value;
				}
			}

			public string CodiceFiscale {
				get {
					return codiceFiscaleField;
				}
				set {
					codiceFiscaleField = value;
				}
			}

			public Anagrafica Anagrafica {
				get {
					return anagraficaField;
				}
				set {
					anagraficaField = value;
				}
			}
		}
		
		/// <summary>
		/// Adds register and tax-regime fields on top of the inherited IdFiscaleIVA, CodiceFiscale
		/// and Anagrafica members.
		/// </summary>
		public class DatiAnagraficiCedente : DatiAnagrafici {
			private string alboProfessionaleField;
			private string provinciaAlboField;
			private string numeroIscrizioneAlboField;
			private DateTime? dataIscrizioneAlboField;
			/// <summary>
			/// Nullable, so leaving RegimeFiscale unset reads back as null rather than as a default
			/// member of Documento.RegimiFiscali.
			/// </summary>
			private Documento.RegimiFiscali? regimeFiscaleField;

			public string AlboProfessionale {
				get {
					return alboProfessionaleField;
				}
				set {
					alboProfessionaleField = value;
				}
			}

			public string ProvinciaAlbo {
				get {
					return provinciaAlboField;
				}
				set {
					provinciaAlboField = value;
				}
			}

			public string NumeroIscrizioneAlbo {
				get {
					return numeroIscrizioneAlboField;
				}
				set {
					numeroIscrizioneAlboField = value;
				}
			}

			public DateTime? DataIscrizioneAlbo {
				get {
					return dataIscrizioneAlboField;
				}
				set {
					dataIscrizioneAlboField = value;
				}
			}

			public Documento.RegimiFiscali? RegimeFiscale {
				get {
					return regimeFiscaleField;
				}
				set {
					regimeFiscaleField = value;
				}
			}
		}
		
		/// <summary>
		/// Both lists start as null. Assign a new list before adding lines or summaries, or Add
		/// will throw NullReferenceException.
		/// </summary>
		public class DatiBeniServizi {
			private System.Collections.Generic.List<DettaglioLinee> listaDettaglioLineeField;
			private System.Collections.Generic.List<DatiRiepilogo> listaDatiRiepilogoField;
			
			public System.Collections.Generic.List<DettaglioLinee> ListaDettaglioLinee {
				get {
					return listaDettaglioLineeField;
				}
				set {
					listaDettaglioLineeField = value;
				}
			}

			public System.Collections.Generic.List<DatiRiepilogo> ListaDatiRiepilogo {
				get {
					return listaDatiRiepilogoField;
				}
				set {
					listaDatiRiepilogoField = value;
				}
			}
		}
		
		public class DatiBollo {
			private string bolloVirtualeField;
			/// <summary>
			/// Not nullable, so an unset amount reads as 0 and cannot be told apart from an
			/// explicit zero.
			/// </summary>
			private decimal importoBolloField;

			public string BolloVirtuale {
				get {
					return bolloVirtualeField;
				}
				set {
					bolloVirtualeField = value;
				}
			}

			public decimal ImportoBollo {
				get {
					return importoBolloField;
				}
				set {
					importoBolloField = value;
				}
			}
		}
		
		public class DatiGenerali {
			private DatiGeneraliDocumento datiGeneraliDocumentoField;
			/// <summary>
			/// Purchase-order references and linked-invoice references share the element type
			/// DatiDocumentiCorrelati. Only the property they sit in tells them apart.
			/// </summary>
			private System.Collections.Generic.List<DatiDocumentiCorrelati> listaDatiOrdineAcquistoField;
			private System.Collections.Generic.List<DatiDocumentiCorrelati> listaDatiFattureCollegateField;
			private FatturaPrincipale fatturaPrincipaleField;
			
			public DatiGeneraliDocumento DatiGeneraliDocumento {
				get {
					return datiGeneraliDocumentoField;
				}
				set {
					datiGeneraliDocumentoField = value;
				}
			}

			public System.Collections.Generic.List<DatiDocumentiCorrelati> ListaDatiOrdineAcquisto {
				get {
					return listaDatiOrdineAcquistoField;
				}
				set {
					listaDatiOrdineAcquistoField = value;
				}
			}

			public System.Collections.Generic.List<DatiDocumentiCorrelati> ListaDatiFattureCollegate {
				get {
					return listaDatiFattureCollegateField;
				}
				set {
					listaDatiFattureCollegateField = value;
				}
			}

			public FatturaPrincipale FatturaPrincipale {
				get {
					return fatturaPrincipaleField;
				}
				set {
					fatturaPrincipaleField = value;
				}
			}
		}
		
		public class DatiGeneraliDocumento {
			/// <summary>
			/// EUR is the only member and therefore the zero value, so a new DatiGeneraliDocumento
			/// already reports Divisa as EUR.
			/// </summary>
			public enum Divise {
				EUR
			}
			
			/// <summary>
			/// Not nullable, so an unset TipoDocumento reads as the zero value of Documento.Tipo.
			/// </summary>
			private Documento.Tipo tipoDocumentoField;
			private Divise divisaField;
			/// <summary>
			/// Not nullable, so a document whose date was never set reports DateTime.MinValue.
			/// </summary>
			private DateTime dataField;
			private string numeroField;
			private DatiBollo datiBolloField;
			/// <summary>
			/// Nullable, so a total or rounding that was never given stays null and is not confused
			/// with 0.
			/// </summary>
			private decimal? importoTotaleDocumentoField;
			private decimal? arrotondamentoField;
			/// <summary>
			/// Starts as null. Assign a list before adding reason lines.
			/// </summary>
			private System.Collections.Generic.List<string> causaliField;
			private string art73Field;
			
			public Documento.Tipo TipoDocumento {
				get {
					return tipoDocumentoField;
				}
				set {
					tipoDocumentoField = value;
				}
			}

			public Divise Divisa {
				get {
					return divisaField;
				}
				set {
					divisaField = value;
				}
			}

			public DateTime Data {
				get {
					return dataField;
				}
				set {
					dataField = value;
				}
			}

			public string Numero {
				get {
					return numeroField;
				}
				set {
					numeroField = value;
				}
			}

			public DatiBollo DatiBollo {
				get {
					return datiBolloField;
				}
				set {
					datiBolloField = value;
				}
			}

			public decimal? ImportoTotaleDocumento {
				get {
					return importoTotaleDocumentoField;
				}
				set {
					importoTotaleDocumentoField = value;
				}
			}

			public decimal? Arrotondamento {
				get {
					return arrotondamentoField;
				}
				set {
					arrotondamentoField = value;
				}
			}

			public System.Collections.Generic.List<string> Causali {
				get {
					return causaliField;
				}
				set {
					causaliField = value;
				}
			}

			public string Art73 {
				get {
					return art73Field;
				}
				set {
					art73Field = value;
				}
			}

			/// <summary>
			/// String equality here is exact and case-sensitive. "EUR" gives Divise.EUR, while
			/// "eur", " EUR", null or any other text throws NotImplementedException, so callers
			/// parsing external data must catch or pre-check.
			/// </summary>
			public static Divise ConvertiStringaDivisa(string theDivisa)
			{
				if (theDivisa == "EUR")
				{
					return Divise.EUR;
				}
				else
				{
					throw new NotImplementedException();
				}
			}
		}
		
		public class DatiPagamento {
			/// <summary>
			/// The members map in order to the codes TP01, TP02 and TP03 in the converters below.
			/// </summary>
			public enum CondizioniPagamento
			{
				PagamentoRate,
				PagamentoCompleto,
				Anticipo
			}
			
			/// <summary>
			/// Not nullable, so it defaults to PagamentoRate, the first member, when never
			/// assigned.
			/// </summary>
			private CondizioniPagamento condizionePagamentoField;
			/// <summary>
			/// A single DettaglioPagamento object, not a list, so this class holds one payment
			/// detail.
			/// </summary>
			private DettaglioPagamento dettagliPagamentoField;

			public CondizioniPagamento CondizionePagamento {
				get {
					return condizionePagamentoField;
				}
				set {
					condizionePagamentoField = value;
				}
			}
			
			public DettaglioPagamento DettagliPagamento {
				get {
					return dettagliPagamentoField;
				}
				set {
					dettagliPagamentoField = value;
				}
			}

			/// <summary>
			/// Maps each declared member to its fixed code, for example Anticipo gives "TP03". The
			/// default branch is reached only by a cast value outside the three members, such as
			/// (CondizioniPagamento)7, and throws.
			/// </summary>
			public static string ConvertiCondizioniPagamento(CondizioniPagamento theCondizionePagamento)
			{
				switch (theCondizionePagamento)
				{
					case CondizioniPagamento.PagamentoRate:
						return "TP01";
					case CondizioniPagamento.PagamentoCompleto:
						return "TP02";
					case CondizioniPagamento.Anticipo:
						return "TP03";
					default:
						throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Inverse of ConvertiCondizioniPagamento: "TP02" gives PagamentoCompleto, and each of
			/// the three codes round-trips unchanged. Matching is case-sensitive, so "tp02", an
			/// empty string or null all throw NotImplementedException.
			/// </summary>
			public static CondizioniPagamento ConvertiStringaCondizioniPagamento(string theCondizionePagamento)
			{
				switch (theCondizionePagamento)
				{
					case "TP01":
						return CondizioniPagamento.PagamentoRate;
					case "TP02":
						return CondizioniPagamento.PagamentoCompleto;
					case "TP03":
						return CondizioniPagamento.Anticipo;
					default:
						throw new NotImplementedException();
				}
			}

			/// <summary>
			/// Gives an Italian display label for each member. Out-of-range cast values throw, the
			/// same as in ConvertiCondizioniPagamento.
			/// </summary>
			public static string InfoCondizioniPagamento(CondizioniPagamento theCondizionePagamento)
			{
				switch (theCondizionePagamento)
				{
					case CondizioniPagamento.PagamentoRate:
						return "Pagamento a rate";
					case CondizioniPagamento.PagamentoCompleto:
						return "Pagamento completo";
					case CondizioniPagamento.Anticipo:
						return "Anticipo";
					default:
						throw new NotImplementedException();
				}
			}
		}
		
		public class DatiRiepilogo {
			/// <summary>
			/// Not nullable, so an unset rate reads as 0 and cannot be told apart from an explicit
			/// 0% rate.
			/// </summary>
			private decimal aliquotaIVAField;
			/// <summary>
			/// Nullable, so a line with no Natura set reads back as null.
			/// </summary>
			private Documento.Nature? naturaField;
			private decimal? speseAccessorieField;
			private decimal? arrotondamentoField;
			/// <summary>
			/// Taxable amount and tax are both non-nullable and default to 0 when unset.
			/// </summary>
			private decimal imponibileImportoField;
			private decimal impostaField;
			private EsigibilitaIVA? tipoEsigibilitaIVAField;
			private string riferimentoNormativoField;

			/// <summary>
			/// The members map to the one-letter codes I, D and S in the converters below.
			/// </summary>
			public enum EsigibilitaIVA
			{
				IVAaEsigibilitaImmediata,
				IVAaEsigibilitaDifferita,
				ScissionePagamenti
			}

			public decimal AliquotaIVA {
				get {
					return aliquotaIVAField;
				}
				set {
					aliquotaIVAField = value;
				}
			}

			public Documento.Nature? Natura {
				get {
					return naturaField;
				}
				set {
					naturaField = value;
				}
			}

			public decimal? SpeseAccessorie {
				get {
					return speseAccessorieField;
				}
				set {
					speseAccessorieField = value;
				}
			}

			public decimal? Arrotondamento {
				get {
					return arrotondamentoField;
				}
				set {
					arrotondamentoField = value;
				}
			}

			public decimal ImponibileImporto {
				get {
					return imponibileImportoField;
				}
				set {
					imponibileImportoField = value;
				}
			}

			public decimal Imposta {
				get {
					return impostaField;
				}
				set {
					impostaField = value;
				}
			}

			public EsigibilitaIVA? TipoEsigibilitaIVA {
				get {
					return tipoEsigibilitaIVAField;
				}
				set {
					tipoEsigibilitaIVAField = value;
				}
			}

			public string RiferimentoNormativo {
				get {
					return riferimentoNormativoField;
				}
				set {
					riferimentoNormativoField = value;
				}
			}

			/// <summary>
			/// Null input returns null. A cast value outside the three members also falls through
			/// the switch and returns null instead of throwing. For example, ScissionePagamenti
			/// gives "S" and IVAaEsigibilitaDifferita gives "D".
			/// </summary>
			public static string ConvertiEsigibilitaIVA(EsigibilitaIVA? theEsigibilitaIVA)
			{
				if (theEsigibilitaIVA != null)
				{
					switch (theEsigibilitaIVA)
					{
						case EsigibilitaIVA.IVAaEsigibilitaImmediata:
							return "I";
						case EsigibilitaIVA.IVAaEsigibilitaDifferita:
							return "D";
						case EsigibilitaIVA.ScissionePagamenti:
							return "S";
					}
				}
				
				return null;
			}

			/// <summary>
			/// Inverse of ConvertiEsigibilitaIVA with a case-sensitive match. "S" gives
			/// ScissionePagamenti, but "s", "X", an empty string and null all give null, so a
			/// missing code and an unrecognised code produce the same result.
			/// </summary>
			public static EsigibilitaIVA? ConvertiStringaEsigibilitaIVA(string theEsigibilitaIVA)
			{
				switch (theEsigibilitaIVA)
				{
					case "I":
						return EsigibilitaIVA.IVAaEsigibilitaImmediata;
					case "D":
						return EsigibilitaIVA.IVAaEsigibilitaDifferita;
					case "S":
						return EsigibilitaIVA.ScissionePagamenti;
					default:
						return null;
				}
			}

			/// <summary>
			/// Gives an Italian label for display. Null or an out-of-range value returns null, as
			/// in ConvertiEsigibilitaIVA.
			/// </summary>
			public static string InfoEsigibilitaIVA(EsigibilitaIVA? theEsigibilitaIVA)
			{
				if (theEsigibilitaIVA != null)
				{
					switch (theEsigibilitaIVA)
					{
						case EsigibilitaIVA.IVAaEsigibilitaImmediata:
							return "IVA ad esigibilità immediata";
						case EsigibilitaIVA.IVAaEsigibilitaDifferita:
							return "IVA ad esigibilità differita";
						case EsigibilitaIVA.ScissionePagamenti:
							return "Scissione dei pagamenti";
					}
				}

				return null;
			}
		}
		
		/// <summary>
		/// Transmission header data, plus converters between the format enum and its string codes.
		/// </summary>
		public class DatiTrasmissione {
			public enum FormatiTrasmissione
			{
				PubblicaAmministrazione,
				SoggettoPrivato
			}
			
			private IdTrasmittente idTrasmittenteField;
			private string progressivoInvioField;
			private string codiceDestinatarioField;
			private ContattiTrasmittente contattiTrasmittenteField;
			private string pECDestinatarioField;
			/// <summary>
			/// Nullable, so an unset format stays null. ConvertiFormatoTrasmissione takes a
			/// non-nullable argument, so callers must check HasValue before passing it.
			/// </summary>
			private FormatiTrasmissione? formatoTrasmissioneField;

			public IdTrasmittente IdTrasmittente {
				get {
					return idTrasmittenteField;
				}
				set {
					idTrasmittenteField = value;
				}
			}

			public string ProgressivoInvio {
				get {
					return progressivoInvioField;
				}
				set {
					progressivoInvioField = value;
				}
			}

			public string CodiceDestinatario {
				get {
					return codiceDestinatarioField;
				}
				set {
					codiceDestinatarioField = value;
				}
			}

			public ContattiTrasmittente ContattiTrasmittente {
				get {
					return contattiTrasmittenteField;
				}
				set {
					contattiTrasmittenteField = value;
				}
			}

			public string PECDestinatario {
				get {
					return pECDestinatarioField;
				}
				set {
					pECDestinatarioField = value;
				}
			}

			public FormatiTrasmissione? FormatoTrasmissione {
				get {
					return formatoTrasmissioneField;
				}
				set {
					formatoTrasmissioneField = value;
				}
			}

			/// <summary>
			/// PubblicaAmministrazione gives "FPA12" and SoggettoPrivato gives "FPR12". A cast
			/// value outside these two returns null instead of throwing, unlike the DatiPagamento
			/// converters.
			/// </summary>
			public static string ConvertiFormatoTrasmissione(FormatiTrasmissione theFormatoTrasmissione)
			{
				switch (theFormatoTrasmissione)
				{
					case FormatiTrasmissione.PubblicaAmministrazione:
						return "FPA12";
					case FormatiTrasmissione.SoggettoPrivato:
						return "FPR12";
					default:
						return null;
				}
			}

			/// <summary>
			/// Inverse mapping with a case-sensitive match. "FPR12" gives SoggettoPrivato, while
			/// "fpr12", unknown codes and null give null, and that null can be stored directly in
			/// FormatoTrasmissione.
			/// </summary>
			public static FormatiTrasmissione? ConvertiStringaFormatoTrasmissione(string theFormatoTrasmissione)
			{
				switch (theFormatoTrasmissione)
				{
					case "FPA12":
						return FormatiTrasmissione.PubblicaAmministrazione;
					case "FPR12":
						return FormatiTrasmissione.SoggettoPrivato;
					default:
						return null;
				}
			}
		}
	}
}
