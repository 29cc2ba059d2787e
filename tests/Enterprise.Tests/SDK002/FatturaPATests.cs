/*
 * Exercises the FatturaPA invoice classes of two standard versions end to end. A fixed 1.2.1
 * invoice is built in code, written to XML, checked against the schema and parsed back. The same
 * XML then feeds the 1.2 classes, the HTML rendering, the recognition of the received standard and
 * a refused invoice. Fattura121 and Xml121 give each test a freshly built object and document, so
 * edits made in one test do not reach another. Tests run under Italian culture, set in the
 * constructor, and one switches to English to show that amounts parse the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using Taldaro.SDK.Core.Fattura_PA;
using Xunit;
using F121 = Taldaro.SDK.Core.Fattura_PA.V_1_2_1;
using F12 = Taldaro.SDK.Core.Fattura_PA.V_1_2;

namespace Enterprise.Tests.SDK002
{
    public class FatturaPATests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test of this class starts by setting
        /// it-IT, whose decimal separator is a comma, whatever an earlier test left on the thread.
        /// </summary>
        public FatturaPATests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        /// <summary>
        /// The amounts agree with each other: 2.5 hours at 50 give the line total 125.00, 22% of
        /// 125.00 is the tax 27.50, and 125.00 + 27.50 is both the document total and the payment
        /// amount 152.50. Tests that need another case edit the XML written from this object rather
        /// than the object itself.
        /// </summary>
        static F121.Fattura Fattura121()
        {
            var aCedente = new F121.DatiAnagraficiCedente { IdFiscaleIVA = new F121.IdFiscaleIVA { IdPaese = "IT", IdCodice = "01234567890" }, Anagrafica = new F121.Anagrafica { Denominazione = "Alfa Srl" }, RegimeFiscale = Documento.RegimiFiscali.Ordinario };
            return new F121.Fattura
            {
                DatiTrasmissione = new F121.DatiTrasmissione { IdTrasmittente = new F121.IdTrasmittente { IdPaese = "IT", IdCodice = "01234567890" }, ProgressivoInvio = "00001", CodiceDestinatario = "ABC1234", ContattiTrasmittente = new F121.ContattiTrasmittente(), FormatoTrasmissione = F121.DatiTrasmissione.FormatiTrasmissione.SoggettoPrivato },
                CedentePrestatore = new F121.CedentePrestatore { DatiAnagraficiCedente = aCedente, IscrizioneREA = new F121.IscrizioneREA(), ContattiCedente = new F121.ContattiCedente(), StabileOrganizzazione = new F121.StabileOrganizzazione(), Sede = new F121.Sede { Indirizzo = "Via Roma", NumeroCivico = "1", CAP = "20100", Comune = "Milano", Provincia = "MI", Nazione = "IT" } },
                CessionarioCommittente = new F121.CessionarioCommittente { DatiAnagrafici = new F121.DatiAnagrafici { IdFiscaleIVA = new F121.IdFiscaleIVA(), CodiceFiscale = "RSSMRA80A01F205X", Anagrafica = new F121.Anagrafica { Nome = "Mario", Cognome = "Rossi" } }, Sede = new F121.Sede { Indirizzo = "Via Po", CAP = "10100", Comune = "Torino", Provincia = "TO", Nazione = "IT" } },
                DatiGenerali = new F121.DatiGenerali { DatiGeneraliDocumento = new F121.DatiGeneraliDocumento { TipoDocumento = Documento.Tipo.TD01, Data = new DateTime(2024, 3, 15), Numero = "FT-7", ImportoTotaleDocumento = 152.50m, Causali = new List<string> { "Vendita" } } },
                DatiBeniServizi = new F121.DatiBeniServizi
                {
                    ListaDettaglioLinee = new List<F121.DettaglioLinee> { new F121.DettaglioLinee { NumeroLinea = 1, Descrizione = "Consulenza", Quantita = 2.5m, UnitaMisura = "ore", PrezzoUnitario = 50m, PrezzoTotale = 125.00m, AliquotaIVA = 22m } },
                    ListaDatiRiepilogo = new List<F121.DatiRiepilogo> { new F121.DatiRiepilogo { AliquotaIVA = 22m, ImponibileImporto = 125.00m, Imposta = 27.50m, TipoEsigibilitaIVA = F121.DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaImmediata } }
                },
                ListaDatiPagamento = new List<F121.DatiPagamento> { new F121.DatiPagamento { CondizionePagamento = F121.DatiPagamento.CondizioniPagamento.PagamentoCompleto, DettagliPagamento = new F121.DettaglioPagamento { ModalitaPagamento = Documento.ModalitaPagamenti.Bonifico, DataScadenzaPagamento = new DateTime(2024, 4, 15), ImportoPagamento = 152.50m, IstitutoFinanziario = "Banca", IBAN = "IT60X0542811101000000123456", PenalitàPagamentiRitardati = 5.25m } } }
            };
        }

        /// <summary>
        /// Fails the test with the writer's error text when GetXml reports false, so callers only
        /// get a document from a successful write.
        /// </summary>
        static XmlDocument Xml121(F121.Fattura theFattura)
        {
            Assert.True(theFattura.GetXml(out XmlDocument aXml, out string anError), anError);
            return aXml;
        }

        /// <summary>
        /// Picks the 1.2.1 or the 1.2 schema check by theV121. The first assert only proves the
        /// check ran, and the second that the document passed, showing anError when it did not.
        /// </summary>
        static void AssertValid(XmlDocument theXml, bool theV121)
        {
            bool aDone = theV121 ? F121.Fattura.ValidazioneFormale(theXml, out bool aValid, out string anError) : F12.Fattura.ValidazioneFormale(theXml, out aValid, out anError);
            Assert.True(aDone);
            Assert.True(aValid, anError);
        }

        [Fact]
        public void Invoice121IsWrittenValidatedAndReadBack()
        {
            F121.Fattura aFattura = Fattura121();
            // The logical check must both succeed and leave an empty message, so a message
            // returned alongside success would also fail the test.
            Assert.True(aFattura.ValidazioneLogica(out string aLogic), aLogic);
            Assert.Equal("", aLogic);
            XmlDocument aXml = Xml121(aFattura);
            AssertValid(aXml, true);

            // Reads into a new object, so every value asserted below came through the XML and not
            // from aFattura.
            var aRead = new F121.Fattura();
            Assert.True(aRead.GetFatturaFromXml(aXml, out string anError), anError);
            Assert.Equal("Alfa Srl", aRead.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione);
            Assert.Equal("Rossi", aRead.CessionarioCommittente.DatiAnagrafici.Anagrafica.Cognome);
            Assert.Equal("FT-7", aRead.DatiGenerali.DatiGeneraliDocumento.Numero);
            Assert.Equal(new DateTime(2024, 3, 15), aRead.DatiGenerali.DatiGeneraliDocumento.Data);
            Assert.Equal(152.50m, aRead.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento);
            F121.DettaglioLinee aLine = aRead.DatiBeniServizi.ListaDettaglioLinee[0];
            // Quantity and amounts are compared as decimals, so a culture-dependent parse of 2.5
            // under it-IT would show up here.
            Assert.Equal(("Consulenza", 2.5m, 125m, 22m), (aLine.Descrizione, aLine.Quantita, aLine.PrezzoTotale, aLine.AliquotaIVA));
            Assert.Equal(27.50m, aRead.DatiBeniServizi.ListaDatiRiepilogo[0].Imposta);
            F121.DettaglioPagamento aPay = aRead.ListaDatiPagamento[0].DettagliPagamento;
            // The cast gives the expected value the same nullable type as ModalitaPagamento, so
            // Assert.Equal compares values of the same type.
            Assert.Equal((Documento.ModalitaPagamenti?)Documento.ModalitaPagamenti.Bonifico, aPay.ModalitaPagamento);
            Assert.Equal((152.50m, 5.25m), (aPay.ImportoPagamento, aPay.PenalitàPagamentiRitardati));
        }

        [Fact]
        public void Invoice12IsWrittenValidatedAndReadBack()
        {
            // No 1.2 invoice is built by hand: the 1.2 classes read the 1.2.1 document, which also
            // shows that one version's XML loads into the other version's classes.
            var aFattura = new F12.Fattura();
            Assert.True(aFattura.GetFatturaFromXml(Xml121(Fattura121()), out string anError), anError);
            // Changing the number proves that the document written below came from this object and
            // was not passed through unchanged.
            aFattura.DatiGenerali.DatiGeneraliDocumento.Numero = "FT-12";
            Assert.True(aFattura.GetXml(out XmlDocument aXml, out anError), anError);
            // Validated against the 1.2 schema, not the 1.2.1 one.
            AssertValid(aXml, false);

            var aRead = new F12.Fattura();
            Assert.True(aRead.GetFatturaFromXml(aXml, out anError), anError);
            Assert.Equal("FT-12", aRead.DatiGenerali.DatiGeneraliDocumento.Numero);
            Assert.Equal("Alfa Srl", aRead.CedentePrestatore.DatiAnagraficiCedente.Anagrafica.Denominazione);
            Assert.Equal(2.5m, aRead.DatiBeniServizi.ListaDettaglioLinee[0].Quantita);
            Assert.Equal(152.50m, aRead.ListaDatiPagamento[0].DettagliPagamento.ImportoPagamento);
        }

        [Fact]
        public void AmountsAreReadAlikeOnAnEnglishMachine()
        {
            // The XML is written while the culture is still it-IT and then read under en-US, where
            // the decimal separator is a dot. Equal amounts from both versions' readers show that
            // parsing does not follow the thread's culture.
            XmlDocument aXml = Xml121(Fattura121());
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var aRead12 = new F12.Fattura();
            Assert.True(aRead12.GetFatturaFromXml(aXml, out string anError), anError);
            var aRead121 = new F121.Fattura();
            Assert.True(aRead121.GetFatturaFromXml(aXml, out anError), anError);
            Assert.Equal(2.5m, aRead12.DatiBeniServizi.ListaDettaglioLinee[0].Quantita);
            Assert.Equal(152.50m, aRead12.ListaDatiPagamento[0].DettagliPagamento.ImportoPagamento);
            Assert.Equal(2.5m, aRead121.DatiBeniServizi.ListaDettaglioLinee[0].Quantita);
            Assert.Equal(152.50m, aRead121.ListaDatiPagamento[0].DettagliPagamento.ImportoPagamento);
        }

        [Fact]
        public void InvoiceIsRenderedAsHtml()
        {
            F121.Fattura aFattura = Fattura121();
            // The overload taking true also returns an HTML rendering. The asserts only check that
            // it holds a table with the seller's name and the line description.
            Assert.True(aFattura.GetXml(true, out string aHtml, out XmlDocument aXml, out string anError), anError);
            Assert.Contains("Consulenza", aHtml);
            Assert.Contains("Alfa Srl", aHtml);
            Assert.Contains("<table", aHtml);
        }

        /// <summary>
        /// The expected standard depends on both the date and the document type. TD01 maps to
        /// V_1_2_1 only at the latest date and to V_1_2 at the two earlier ones, while TD16 at the
        /// same date as the last TD01 case maps to V_1_2_1. Every case expects version FPR12, and
        /// the type read back must match ConvertiStringaTipoDocumento of the string that was
        /// written.
        /// </summary>
        [Theory]
        [InlineData("2024-03-15", "TD01", Documento.Standard.V_1_2_1)]
        [InlineData("2020-09-30", "TD01", Documento.Standard.V_1_2)]
        [InlineData("2020-11-15", "TD01", Documento.Standard.V_1_2)]
        [InlineData("2020-11-15", "TD16", Documento.Standard.V_1_2_1)]
        public void ReceivedInvoiceIsRecognisedWithItsStandard(string theData, string theTipo, Documento.Standard theStandard)
        {
            XmlDocument aXml = Xml121(Fattura121());
            // Only these two nodes change, so each case differs from the valid base document by
            // its date and type alone.
            aXml.SelectSingleNode("//DatiGeneraliDocumento/Data").InnerText = theData;
            aXml.SelectSingleNode("//DatiGeneraliDocumento/TipoDocumento").InnerText = theTipo;
            Assert.True(Documento.IsInvoiceDocument(aXml));
            Assert.True(new Documento().GetInfo(aXml, out Documento.Standard aStandard, out Documento.Versione aVersion, out Documento.Tipo aTipo, out string anError), anError);
            Assert.Equal((theStandard, Documento.Versione.FPR12, Documento.ConvertiStringaTipoDocumento(theTipo)), (aStandard, aVersion, aTipo));
        }

        [Fact]
        public void InvalidInvoiceIsRefusedWithAMessage()
        {
            XmlDocument aXml = Xml121(Fattura121());
            // With an empty Numero the document fails the check. ValidazioneFormale still returns
            // true because the check itself ran; the outcome is carried in aValid and anError.
            aXml.SelectSingleNode("//DatiGeneraliDocumento/Numero").InnerText = "";
            Assert.True(F121.Fattura.ValidazioneFormale(aXml, out bool aValid, out string anError));
            Assert.False(aValid);
            Assert.Contains("Numero", anError);
        }
    }
}
