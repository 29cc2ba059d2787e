/*
 * Fills an object from a delivery receipt held in an XML document. GetRicevutaConsegnaFromXml
 * reads eight values in a fixed order, each through one XPath lookup, and throws for any required
 * value that is missing. The catch converts any exception into false with a message naming the
 * checkpoint of the failing step. Values read before a failure stay assigned, so the object may be
 * partly filled when false is returned.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per gli elementi DatiRicevutaConsegna
    /// </summary>
    public class RicevutaConsegna
    {
        public string IdentificativoSdI { get; set; }
        public string NomeFile { get; set; }
        public string Hash { get; set; }
        public DateTime DataOraRicezione { get; set; }
        public DateTime DataOraConsegna { get; set; }
        public string DestinatarioCodice { get; set; }
        public string DestinatarioDescrizione { get; set; }
        public string MessageId { get; set; }

        public bool GetRicevutaConsegnaFromXml(XmlDocument theXmlDocument, out string theErrorMessage)
        {
            theErrorMessage = null;
            // Updated before each lookup, so the number in an error message is the step that
            // failed, from 1 for IdentificativoSdI to 8 for MessageId.
            int aCheckPointData = 0;
            try
            {
                aCheckPointData = 1;
                // Lookups search the whole document and take the first match; unprefixed XPath
                // names match only elements that are in no namespace.
                XmlNode anXmlNodeIdentificativoSdI = theXmlDocument.SelectSingleNode("//IdentificativoSdI");
                if (anXmlNodeIdentificativoSdI != null)
                {
                    IdentificativoSdI = anXmlNodeIdentificativoSdI.InnerText;
                }
                else
                {
                    throw new Exception(@"Valore 'IdentificativoSdI' mancante");
                }

                aCheckPointData = 2;
                XmlNode anXmlNodeNomeFile = theXmlDocument.SelectSingleNode("//NomeFile");
                if (anXmlNodeNomeFile != null)
                {
                    NomeFile = anXmlNodeNomeFile.InnerText;
                }
                else
                {
                    throw new Exception(@"Valore 'NomeFile' mancante");
                }

                aCheckPointData = 3;
                XmlNode anXmlNodeHash = theXmlDocument.SelectSingleNode("//Hash");
                if (anXmlNodeHash != null)
                {
                    Hash = anXmlNodeHash.InnerText;
                }
                else
                {
                    throw new Exception(@"Valore 'Hash' mancante");
                }

                aCheckPointData = 4;
                XmlNode anXmlNodeDataOraRicezione = theXmlDocument.SelectSingleNode("//DataOraRicezione");
                if (anXmlNodeDataOraRicezione != null)
                {
                    // A date the current culture cannot parse throws; the catch handles it like a
                    // missing element and reports checkpoint 4.
                    DateTime aDataOraRicezione = DateTime.Parse(anXmlNodeDataOraRicezione.InnerText);
                    DataOraRicezione = aDataOraRicezione;
                }
                else
                {
                    throw new Exception(@"Valore 'DataOraRicezione' mancante");
                }

                aCheckPointData = 5;
                XmlNode anXmlNodeDataOraConsegna = theXmlDocument.SelectSingleNode("//DataOraConsegna");
                if (anXmlNodeDataOraConsegna != null)
                {
                    DateTime aDataOraConsegna = DateTime.Parse(anXmlNodeDataOraConsegna.InnerText);
                    DataOraConsegna = aDataOraConsegna;
                }
                else
                {
                    throw new Exception(@"Valore 'DataOraConsegna' mancante");
                }

                aCheckPointData = 6;
                // Both recipient values are read only from children of a Destinatario element, so
                // a Codice or Descrizione found elsewhere in the document is ignored.
                XmlNode anXmlNodeDestinatarioCodice = theXmlDocument.SelectSingleNode("//Destinatario/Codice");
                if (anXmlNodeDestinatarioCodice != null)
                {
                    DestinatarioCodice = anXmlNodeDestinatarioCodice.InnerText;
                }
                else
                {
                    // The message calls this value 'Codice Destinatario', which is worded
                    // differently from the element path searched.
                    throw new Exception(@"Valore 'Codice Destinatario' mancante");
                }

                aCheckPointData = 7;
                // The recipient description is optional; if it is absent, the property keeps its
                // previous value and parsing continues to step 8.
                XmlNode anXmlNodeDestinatarioDescrizione = theXmlDocument.SelectSingleNode("//Destinatario/Descrizione");
                if (anXmlNodeDestinatarioDescrizione != null)
                {
                    DestinatarioDescrizione = anXmlNodeDestinatarioDescrizione.InnerText;
                }

                aCheckPointData = 8;
                XmlNode anXmlNodeMessageId = theXmlDocument.SelectSingleNode("//MessageId");
                if (anXmlNodeMessageId != null)
                {
                    MessageId = anXmlNodeMessageId.InnerText;
                }
                else
                {
                    throw new Exception(@"Valore 'MessageId' mancante");
                }

                aCheckPointData = 9;
                // An empty string, not null, is the message on success.
                theErrorMessage = @"";
                return true;
            }
            catch (Exception e)
            {
                // Example: with no DataOraConsegna element, the result is false and the message is
                // "Valore 'DataOraConsegna' mancante (Dopo checkpoint 5)".
                theErrorMessage = e.Message + " (Dopo checkpoint " + aCheckPointData.ToString() + ")";
                return false;
            }

        }

    }
}
