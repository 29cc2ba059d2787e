/*
 * Imports FatturaPA files through the first site's account, then reads the database directly to
 * check what each import made: a contact, a supplier, a passive invoice with its lines, and a
 * stored PDF. Invoice builds the XML from a supplier VAT number, name, number, date and tax code.
 * Number gives each run a fresh invoice number, so the Single reads find only this run's rows.
 * Each test ends by importing a file that must be refused: either the same number and date again,
 * or a Cessionario tax code that differs from the site's fiscal header.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SiteForms
{
    /// <summary>
    /// A supplier's FatturaPA file imported from "Importa fattura" (CNT_TOOL1, FPAS.ImportaFatturaDaFileXmlP7m) on the
    /// first site, whose fiscal header (the seed's) is the invoices' Cessionario/Committente.
    /// </summary>
    [Collection("Database")]
    public class InvoiceImportTests : IClassFixture<FirstSite>
    {
        /// <summary>
        /// The answer Import gives on success; the tests compare the whole answer with it, so any
        /// other message fails the assertion and shows that message.
        /// </summary>
        private const string IMPORTED = "Fattura importata con successo!";
        private readonly FirstSite ourSite;

        public InvoiceImportTests(FirstSite theSite)
        {
            // xUnit may run each test instance on any thread, so the Italian culture is set here.
            // The expected line strings such as "4,00" are formatted on this thread and depend on
            // its comma decimal separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourSite = theSite;
        }

        /// <summary>A FatturaPA invoice (TD01, two lines at 22%, total 244.00) from the supplier given to the tax code given.</summary>
        private static string Invoice(string theSupplierVat, string theSupplierName, string theNumber, string theDate, string theTaxCode) =>
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<p:FatturaElettronica versione=\"FPR12\" xmlns:p=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2\"><FatturaElettronicaHeader>" +
            "<DatiTrasmissione><IdTrasmittente><IdPaese>IT</IdPaese><IdCodice>" + theSupplierVat + "</IdCodice></IdTrasmittente><ProgressivoInvio>00001</ProgressivoInvio>" +
            "<FormatoTrasmissione>FPR12</FormatoTrasmissione><CodiceDestinatario>0000000</CodiceDestinatario></DatiTrasmissione>" +
            "<CedentePrestatore><DatiAnagrafici><IdFiscaleIVA><IdPaese>IT</IdPaese><IdCodice>" + theSupplierVat + "</IdCodice></IdFiscaleIVA>" +
            "<Anagrafica><Denominazione>" + theSupplierName + "</Denominazione></Anagrafica><RegimeFiscale>RF01</RegimeFiscale></DatiAnagrafici>" +
            "<Sede><Indirizzo>Via Dante 3</Indirizzo><CAP>40121</CAP><Comune>Bologna</Comune><Provincia>BO</Provincia><Nazione>IT</Nazione></Sede></CedentePrestatore>" +
            "<CessionarioCommittente><DatiAnagrafici><CodiceFiscale>" + theTaxCode + "</CodiceFiscale><Anagrafica><Nome>Mario</Nome><Cognome>Rossi</Cognome></Anagrafica></DatiAnagrafici>" +
            "<Sede><Indirizzo>Via Po</Indirizzo><CAP>10100</CAP><Comune>Torino</Comune><Provincia>TO</Provincia><Nazione>IT</Nazione></Sede></CessionarioCommittente>" +
            "</FatturaElettronicaHeader><FatturaElettronicaBody><DatiGenerali><DatiGeneraliDocumento><TipoDocumento>TD01</TipoDocumento><Divisa>EUR</Divisa>" +
            "<Data>" + theDate + "</Data><Numero>" + theNumber + "</Numero><ImportoTotaleDocumento>244.00</ImportoTotaleDocumento></DatiGeneraliDocumento></DatiGenerali>" +
            "<DatiBeniServizi><DettaglioLinee><NumeroLinea>1</NumeroLinea><Descrizione>Toner</Descrizione><Quantita>4.00</Quantita><PrezzoUnitario>30.00</PrezzoUnitario>" +
            "<PrezzoTotale>120.00</PrezzoTotale><AliquotaIVA>22.00</AliquotaIVA></DettaglioLinee><DettaglioLinee><NumeroLinea>2</NumeroLinea><Descrizione>Assistenza</Descrizione>" +
            "<Quantita>1.00</Quantita><PrezzoUnitario>80.00</PrezzoUnitario><PrezzoTotale>80.00</PrezzoTotale><AliquotaIVA>22.00</AliquotaIVA></DettaglioLinee>" +
            "<DatiRiepilogo><AliquotaIVA>22.00</AliquotaIVA><ImponibileImporto>200.00</ImponibileImporto><Imposta>44.00</Imposta></DatiRiepilogo></DatiBeniServizi>" +
            "</FatturaElettronicaBody></p:FatturaElettronica>";

        /// <summary>A number of this run (the database may hold earlier runs' invoices).</summary>
        private static string Number() => "F" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        [Fact]
        public void AnUnknownSuppliersInvoice_MakesItsContactSupplierAndPassiveInvoiceWithItsPdf_AndTheSameFileIsRefused()
        {
            // Next has an exclusive upper bound, so it gives a nine-digit number from 100000000 to
            // 999999998. Appending "01" makes an eleven-digit VAT number, e.g. 123456789 becomes
            // 12345678901, which is unlikely to belong to any existing contact, so the supplier is
            // unknown to the site.
            string aVat = new Random().Next(100000000, 999999999) + "01";
            string aNumber = Number();
            string anInvoice = Invoice(aVat, "Forniture Bianchi Srl", aNumber, "2024-05-20", "RSSMRA80A01F205X");
            // The file name is IT, then the VAT number, then a sequence. The import reports both
            // success and refusal as a message string instead of throwing.
            Assert.Equal(IMPORTED, ourSite.Account.Import("IT" + aVat + "_00001.xml", anInvoice));

            // Single fails unless exactly one contact has this VAT number, so the import must have
            // created one contact and no duplicate.
            DataRow aContact = Db.Read("SELECT ID_______RGD, TIPO_____TXC, AZNDNOME_DNM, CITTA1___CIT FROM MDL_SEG_CONT WHERE IVAPART__IVA = @IVA", "@IVA", aVat).Rows.Cast<DataRow>().Single();
            // Type A and the city taken from the supplier's Sede show that the contact was filled
            // from the CedentePrestatore block.
            Assert.Equal("A|Forniture Bianchi Srl|Bologna", aContact["TIPO_____TXC"] + "|" + aContact["AZNDNOME_DNM"] + "|" + aContact["CITTA1___CIT"]);
            // The supplier is linked to the new contact; RF01 comes from the invoice's
            // RegimeFiscale.
            DataRow aSupplier = Db.Read("SELECT ID_______RGD, ATTIVO___SNG, REGIMEFS_TXC FROM MDL_CNT_FORN WHERE IDCONTAT_UID = @C", "@C", aContact["ID_______RGD"]).Rows.Cast<DataRow>().Single();
            Assert.Equal("True|RF01", aSupplier["ATTIVO___SNG"] + "|" + aSupplier["REGIMEFS_TXC"]);
            DataRow aPassive = Db.Read("SELECT ID_______RGD, NUMERO___TXG, DATA_____DTC, IMPTOTAL_IMP, DOCFILID_FLG FROM MDL_CNT_FPAS WHERE FORNID___UID = @F", "@F", aSupplier["ID_______RGD"]).Rows.Cast<DataRow>().Single();
            Assert.Equal(aNumber, aPassive["NUMERO___TXG"]);
            Assert.Equal(new DateTime(2024, 5, 20), aPassive["DATA_____DTC"]);
            // 244 is the ImportoTotaleDocumento: lines of 120 and 80 give a taxable 200, plus 44
            // VAT at 22%.
            Assert.Equal(244m, (decimal)aPassive["IMPTOTAL_IMP"]);
            // Lines come back ordered by their number. Decimals are formatted with "0.00" in the
            // it-IT culture, so 4 becomes "4,00" and 120 becomes "120,00"; the line number and the
            // description use plain ToString.
            Assert.Equal(new[] { "1|Toner|4,00|120,00", "2|Assistenza|1,00|80,00" },
                Db.Read("SELECT NUMERO___ING, ARTDESCR_TXG, QUANTITA_NMC, IMPONTOT_IMP FROM MDL_CNT_FPRG WHERE FPASID___UID = @F ORDER BY NUMERO___ING", "@F", aPassive["ID_______RGD"])
                    .Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => v is decimal ? ((decimal)v).ToString("0.00") : v.ToString()))));

            // its PDF: the file of its DOCFILID_FLG field, stored by the site
            DataRow aFile = Db.Read("SELECT FILE_.ID_______RGD, FILE_.NOME_____TXG FROM SYS_DMS_FPTR FPTR INNER JOIN SYS_DMS_FILE FILE_ ON FILE_.ID_______RGD = FPTR.IDFILE___UID " +
                "WHERE FPTR.ID_______RGD = @P AND FPTR.CMPONOME_TXC = 'DOCFILID_FLG'", "@P", aPassive["DOCFILID_FLG"]).Rows.Cast<DataRow>().Single();
            // The expected name is the supplier's name in capitals with underscores, cut here to
            // 20 characters, so the 21-character name loses its last letter. The date as year,
            // month and day and then the invoice number follow.
            Assert.Equal("FORNITURE_BIANCHI_SR_20240520_" + aNumber + ".pdf", aFile["NOME_____TXG"]);
            // The site stores the file under its folder in files/localhost, named by the
            // lower-cased file id. Code page 1252 maps each byte to one character, so the PDF
            // header and uncompressed text can be searched as a string.
            string aPdf = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(Path.Combine(ourSite.Folder, "files", "localhost", aFile["ID_______RGD"].ToString().ToLower())));
            Assert.StartsWith("%PDF", aPdf);
            // The second line's description must appear in the bytes, which shows that the PDF was
            // rendered from this invoice's content.
            Assert.Contains("Assistenza", aPdf);

            // The identical file is imported a second time and refused, because an invoice with
            // the same number and date already exists.
            Assert.Equal("Impossibile importare la Fattura dal file XML. E' stata trovata almeno una Fattura avente lo stesso Numero e Data.",
                ourSite.Account.Import("IT" + aVat + "_00001.xml", anInvoice));
            // Exactly one row still has this number, so the refused import wrote nothing.
            Assert.Single(Db.Read("SELECT ID_______RGD FROM MDL_CNT_FPAS WHERE NUMERO___TXG = @N", "@N", aNumber).Rows);
        }

        [Fact]
        public void TheCompanysInvoice_GoesToItsSupplierAndShowsInTheAccountsList_OneToAnotherTaxCodeIsRefused()
        {
            // A 1.2 invoice (dated before October 2020: FPAS_V_1_2) from the VAT number of the seed's company, which has a supplier record.
            string aNumber = Number();
            // Because this VAT number already has a contact and a supplier, the import reuses them
            // instead of creating new ones.
            Assert.Equal(IMPORTED, ourSite.Account.Import("IT12345678903_00001.xml", Invoice("12345678903", "Azienda Esempio S.r.l.", aNumber, "2019-06-10", "RSSMRA80A01F205X")));
            // The invoice points at the seeded supplier's fixed id, compared upper-cased because
            // the reader may return the Guid in lower case.
            Assert.Equal("5EED0033-0000-0000-0000-000000000004", Db.Read("SELECT FORNID___UID FROM MDL_CNT_FPAS WHERE NUMERO___TXG = @N", "@N", aNumber).Rows.Cast<DataRow>().Single()[0].ToString().ToUpper());
            // Still one contact for this VAT number: the import made no duplicate.
            Assert.Single(Db.Read("SELECT ID_______RGD FROM MDL_SEG_CONT WHERE IVAPART__IVA = '12345678903'").Rows);
            // In the account's passive-invoice list, cell 1 is the number and cell 6 the total,
            // which the site formats as 244,00.
            Assert.Contains(aNumber + " 244,00", ourSite.Account.Page("CNT", "FPAST_datalist").Select(r => r[1] + " " + r[6]));

            string anOther = Number();
            // Same supplier and a new number, but the Cessionario tax code differs from the one in
            // the site's fiscal header, so the import is refused.
            Assert.Equal("Impossibile importare la Fattura dal file XML. Il Codice Fiscale del Cessionario/Committente in Intestazione Fiscale non corrisponde al Codice Fiscale del Cessionario/Committente della Fattura.",
                ourSite.Account.Import("IT12345678903_00002.xml", Invoice("12345678903", "Azienda Esempio S.r.l.", anOther, "2024-05-20", "VRDGPP80A01L219K")));
            // No invoice with the refused number was stored.
            Assert.Empty(Db.Read("SELECT ID_______RGD FROM MDL_CNT_FPAS WHERE NUMERO___TXG = @N", "@N", anOther).Rows);
        }
    }
}
