/*
 * Exercises three parts of the SDK in turn. First it builds a 1.2.1 invoice in memory, turns it
 * into XML, and saves, validates and renders that XML. Then it loads the invoice file named on the
 * command line, finds its standard and parses it with the matching reader. Last it builds a
 * preservation index that lists the saved invoice with its SHA-256 hash, writes the index and
 * parses it back. Each SDK call reports failure through a false return and an error string, and
 * the program then stops with exit code 1. The saved invoice file links the first and third parts,
 * because the index hashes its bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

using Taldaro.SDK.Core.Fattura_PA;
using Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex;
using F121 = Taldaro.SDK.Core.Fattura_PA.V_1_2_1;
using F12 = Taldaro.SDK.Core.Fattura_PA.V_1_2;
using File = System.IO.File;
using IndexFile = Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex.File;

namespace EInvoiceExample
{
    /// <summary>
    /// Builds a FatturaPA 1.2.1 invoice, writes its XML beside the program, validates it and renders
    /// its HTML; reads the received invoice file given on the command line; writes a preservation
    /// index (PIndex) of the written invoice and reads it back. Usage: EInvoiceExample.exe invoice.xml
    /// </summary>
    public static class Program
    {
        public static int Main(string[] theArguments)
        {
            // The one argument is the received invoice; the invoice built here is written beside
            // the program instead.
            if (theArguments.Length != 1) { Console.WriteLine("Usage: EInvoiceExample.exe invoice.xml"); return 1; }
            // The library parses numbers and dates with the Italian culture it was written for.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string aFolder = AppDomain.CurrentDomain.BaseDirectory;
            string anError;

            // 1. A 1.2.1 invoice from a few values: written, validated, rendered.
            F121.Fattura aFattura = new F121.Fattura
            {
                DatiTrasmissione = new F121.DatiTrasmissione { IdTrasmittente = new F121.IdTrasmittente { IdPaese = "IT", IdCodice = "01234567890" }, ProgressivoInvio = "00001", CodiceDestinatario = "0000000", ContattiTrasmittente = new F121.ContattiTrasmittente(), FormatoTrasmissione = F121.DatiTrasmissione.FormatiTrasmissione.SoggettoPrivato },
                CedentePrestatore = new F121.CedentePrestatore { DatiAnagraficiCedente = new F121.DatiAnagraficiCedente { IdFiscaleIVA = new F121.IdFiscaleIVA { IdPaese = "IT", IdCodice = "01234567890" }, Anagrafica = new F121.Anagrafica { Denominazione = "Alfa Srl" }, RegimeFiscale = Documento.RegimiFiscali.Ordinario }, IscrizioneREA = new F121.IscrizioneREA(), ContattiCedente = new F121.ContattiCedente(), StabileOrganizzazione = new F121.StabileOrganizzazione(), Sede = new F121.Sede { Indirizzo = "Via Roma", NumeroCivico = "1", CAP = "20100", Comune = "Milano", Provincia = "MI", Nazione = "IT" } },
                CessionarioCommittente = new F121.CessionarioCommittente { DatiAnagrafici = new F121.DatiAnagrafici { IdFiscaleIVA = new F121.IdFiscaleIVA(), CodiceFiscale = "RSSMRA80A01F205X", Anagrafica = new F121.Anagrafica { Nome = "Mario", Cognome = "Rossi" } }, Sede = new F121.Sede { Indirizzo = "Via Po", CAP = "10100", Comune = "Torino", Provincia = "TO", Nazione = "IT" } },
                DatiGenerali = new F121.DatiGenerali { DatiGeneraliDocumento = new F121.DatiGeneraliDocumento { TipoDocumento = Documento.Tipo.TD01, Data = new DateTime(2024, 3, 15), Numero = "FT-7", ImportoTotaleDocumento = 152.50m } },
                DatiBeniServizi = new F121.DatiBeniServizi
                {
                    ListaDettaglioLinee = new List<F121.DettaglioLinee> { new F121.DettaglioLinee { NumeroLinea = 1, Descrizione = "Consulenza", Quantita = 2.5m, PrezzoUnitario = 50m, PrezzoTotale = 125.00m, AliquotaIVA = 22m } },
                    ListaDatiRiepilogo = new List<F121.DatiRiepilogo> { new F121.DatiRiepilogo { AliquotaIVA = 22m, ImponibileImporto = 125.00m, Imposta = 27.50m } }
                }
            };
            // The figures above agree: the line is 2.5 × 50 = 125.00, which is also the summary
            // taxable amount; 22% of 125.00 gives 27.50 of tax, and 125.00 + 27.50 = 152.50 is the
            // document total.
            XmlDocument aXml;
            if (!aFattura.GetXml(out aXml, out anError)) { Console.WriteLine("GetXml failed: " + anError); return 1; }
            // The name repeats as literals the transmitter country, code and sending number set
            // above, so changing those values does not change the file name.
            string anInvoiceFile = Path.Combine(aFolder, "IT01234567890_00001.xml");
            aXml.Save(anInvoiceFile);
            Console.WriteLine("Invoice written: " + anInvoiceFile);

            bool aValid;
            // The return value says whether the check could run, and aValid whether the XML
            // conforms; this code prints anError as the list of faults only when aValid is false.
            if (!F121.Fattura.ValidazioneFormale(aXml, out aValid, out anError)) { Console.WriteLine("ValidazioneFormale failed: " + anError); return 1; }
            Console.WriteLine("Schema validation: " + (aValid ? "valid" : "not valid: " + anError));

            string aHtml;
            // The HTML comes from the XmlDocument just produced, so it shows what was saved.
            if (!aFattura.GetHtmlStringFromXmlDocument(aXml, out aHtml, out anError)) { Console.WriteLine("HTML failed: " + anError); return 1; }
            string anHtmlFile = Path.ChangeExtension(anInvoiceFile, ".html");
            File.WriteAllText(anHtmlFile, aHtml);
            Console.WriteLine("HTML rendered: " + anHtmlFile + " (" + aHtml.Length + " characters)");

            // 2. The received invoice file.
            XmlDocument aReceived = new XmlDocument();
            // Load throws on a missing file or malformed XML, and nothing here catches it.
            aReceived.Load(theArguments[0]);
            // The check is only printed; GetInfo below still runs on a document it rejects.
            Console.WriteLine("Received " + theArguments[0] + ": invoice document " + Documento.IsInvoiceDocument(aReceived));
            Documento.Standard aStandard;
            Documento.Versione aVersione;
            Documento.Tipo aTipo;
            if (!new Documento().GetInfo(aReceived, out aStandard, out aVersione, out aTipo, out anError)) { Console.WriteLine("GetInfo failed: " + anError); return 1; }
            string aNumero;
            decimal? aTotale;
            // Any standard other than 1.2.1 goes to the 1.2 reader, not only 1.2 itself.
            if (aStandard == Documento.Standard.V_1_2_1)
            {
                F121.Fattura aRead = new F121.Fattura();
                if (!aRead.GetFatturaFromXml(aReceived, out anError)) { Console.WriteLine("GetFatturaFromXml failed: " + anError); return 1; }
                aNumero = aRead.DatiGenerali.DatiGeneraliDocumento.Numero;
                // The total is nullable; when it is null the concatenation below prints nothing in
                // its place.
                aTotale = aRead.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento;
            }
            else
            {
                F12.Fattura aRead = new F12.Fattura();
                if (!aRead.GetFatturaFromXml(aReceived, out anError)) { Console.WriteLine("GetFatturaFromXml failed: " + anError); return 1; }
                aNumero = aRead.DatiGenerali.DatiGeneraliDocumento.Numero;
                aTotale = aRead.DatiGenerali.DatiGeneraliDocumento.ImportoTotaleDocumento;
            }
            Console.WriteLine("  standard " + aStandard + ", version " + aVersione + ", type " + Documento.ConvertiTipoDocumento(aTipo) + " (" + Documento.InfoTipoDocumento(aTipo) + "), number " + aNumero + ", total " + aTotale);

            // 3. A preservation index of the written invoice, written and read back.
            PIndex anIndex = new PIndex();
            anIndex.SelfDescription.ID = new Identifier { ID = "PIndex-2024-001" };
            anIndex.SelfDescription.CreatingApplication = new CreatingApplication { Name = "EInvoiceExample", Version = "1.0", Producer = "Alfa Srl" };
            anIndex.PVolume.ID = new Identifier { ID = "PVolume-2024-001" };
            anIndex.PVolume.Description = "Fatture 2024";
            FileGroup aGroup = new FileGroup { ID = new Identifier { ID = "Fatture" }, Description = "Fatture emesse" };
            // The hash is taken over the bytes saved above, so any later change to the invoice
            // file makes it disagree with the index.
            using (SHA256 aSha = SHA256.Create())
            {
                // BitConverter gives pairs such as "AB-0F"; dropping the dashes and lowering the
                // case gives "ab0f", so a 32-byte SHA-256 digest becomes 64 hex characters.
                string aHash = BitConverter.ToString(aSha.ComputeHash(File.ReadAllBytes(anInvoiceFile))).Replace("-", "").ToLowerInvariant();
                // Only the file name goes into the path, not the folder; the SHA-256 label must
                // match the algorithm used to compute aHash.
                aGroup.Files.Add(new IndexFile { ID = new Identifier { ID = "FT-7" }, Path = "file:///" + Path.GetFileName(anInvoiceFile), Format = "application/xml", Hash = new Hash { Value = aHash, HashFunction = "SHA-256" } });
            }
            anIndex.FileGroups.Add(aGroup);
            anIndex.Process.Submitter = new Submitter { AgentType = "legal person", AgentName = new AgentName { Name = new FormalName { Value = "Alfa Srl" } } };
            anIndex.Process.Submitter.RelevantDocuments.Add(new RelevantDocument { Value = "Manuale di conservazione" });
            Holder aHolder = new Holder { AgentType = "legal person", HolderRole = "PreservationManager", AgentName = new AgentName { Name = new FormalName { Value = "Alfa Srl" } } };
            aHolder.RelevantDocuments.Add(new RelevantDocument { Value = "Manuale di conservazione" });
            anIndex.Process.Holders.Add(aHolder);
            anIndex.Process.AuthorizedSigners.Add(new AuthorizedSigner { AgentType = "natural person", AgentName = new AgentName { Name = new NameAndSurname { FirstName = "Mario", LastName = "Bianchi" } } });
            anIndex.Process.TimeReference = new TimeReference { Time = new TimeInfo { AttachedTimeStamp = false, Value = "2024-03-15T10:00:00" } };

            XmlDocument anIndexXml;
            // ToXml builds the document in memory; it is then saved and parsed back from the file
            // by PIndex.Create, so the read-back goes through the disk.
            if (!anIndex.ToXml(out anIndexXml, out anError)) { Console.WriteLine("PIndex.ToXml failed: " + anError); return 1; }
            string anIndexFile = Path.Combine(aFolder, "PIndex.xml");
            anIndexXml.Save(anIndexFile);
            Console.WriteLine("PIndex written: " + anIndexFile);

            PIndex anIndexRead;
            if (!PIndex.Create(anIndexFile, out anIndexRead, out anError)) { Console.WriteLine("PIndex.Create failed: " + anError); return 1; }
            // Indexing at 0 relies on the index read back holding the one group with one file
            // written above.
            IndexFile aFileRead = anIndexRead.FileGroups[0].Files[0];
            // The cast to FormalName holds because the submitter was written with one; an index
            // whose submitter has a NameAndSurname would make it throw InvalidCastException.
            Console.WriteLine("PIndex read back: " + anIndexRead.SelfDescription.ID.ID + ", volume " + anIndexRead.PVolume.ID.ID
                + ", file " + aFileRead.Path + " " + aFileRead.Hash.HashFunction + " " + aFileRead.Hash.Value
                + ", submitter " + ((FormalName)anIndexRead.Process.Submitter.AgentName.Name).Value);
            return 0;
        }
    }
}
