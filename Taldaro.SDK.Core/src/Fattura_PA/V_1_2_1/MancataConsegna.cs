/*
 * Fills an object from a failed-delivery notice held in an XML document. GetMancataConsegnaFromXml
 * reads one value per step in a fixed order, stores it in the matching property, and throws when a
 * required element is absent. The catch turns any exception into false with a message naming the
 * checkpoint reached. Properties set before the failing step keep their new values, so a false
 * result can leave the object partly filled.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    /// <summary>
    /// Classe con modello dati per gli elementi DatiMancataConsegna
    /// </summary>
    public class MancataConsegna
    {
        public string IdentificativoSdI { get; set; }
        public string NomeFile { get; set; }
        public string Hash { get; set; }
        public DateTime DataOraRicezione { get; set; }
        public DateTime DataMessaADisposizione { get; set; }
        public string Descrizione { get; set; }
        public string MessageId { get; set; }
        public string Note { get; set; }

        public bool GetMancataConsegnaFromXml(XmlDocument theXmlDocument, out string theErrorMessage)
        {
            theErrorMessage = null;
            // Holds the number of the step in progress; it is set before each lookup so that the
            // message identifies which value failed.
            int aCheckPointData = 0;
            try
            {
                aCheckPointData = 1;
                // Each path searches the whole document and takes the first match in document
                // order; unprefixed names match only elements that are in no namespace.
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
                    // DateTime.Parse uses the current culture and throws on text it cannot read.
                    // That exception is caught like a missing element, so a bad date at step 4
                    // also returns false with checkpoint 4.
                    DateTime aDataOraRicezione = DateTime.Parse(anXmlNodeDataOraRicezione.InnerText);
                    DataOraRicezione = aDataOraRicezione;
                }
                else
                {
                    throw new Exception(@"Valore 'DataOraRicezione' mancante");
                }

                aCheckPointData = 5;
                XmlNode anXmlNodeDataMessaADisposizione = theXmlDocument.SelectSingleNode("//DataMessaADisposizione");
                if (anXmlNodeDataMessaADisposizione != null)
                {
                    DateTime aDataMessaADisposizione = DateTime.Parse(anXmlNodeDataMessaADisposizione.InnerText);
                    DataMessaADisposizione = aDataMessaADisposizione;
                }
                else
                {
                    throw new Exception(@"Valore 'DataMessaADisposizione' mancante");
                }

                aCheckPointData = 6;
                // Matches the first Descrizione element anywhere in the document, whichever parent
                // it sits under.
                XmlNode anXmlNodeDescrizione = theXmlDocument.SelectSingleNode("//Descrizione");
                if (anXmlNodeDescrizione != null)
                {
                    Descrizione = anXmlNodeDescrizione.InnerText;
                }
                else
                {
                    throw new Exception(@"Valore 'Descrizione' mancante");
                }

                aCheckPointData = 7;
                XmlNode anXmlNodeMessageId = theXmlDocument.SelectSingleNode("//MessageId");
                if (anXmlNodeMessageId != null)
                {
                    MessageId = anXmlNodeMessageId.InnerText;
                }
                else
                {
                    throw new Exception(@"Valore 'MessageId' mancante");
                }

                aCheckPointData = 8;
                // Note is the only optional value: when it is absent, the property keeps whatever
                // it held and no error is raised.
                XmlNode anXmlNodeNote = theXmlDocument.SelectSingleNode("//Note");
                if (anXmlNodeNote != null)
                {
                    Note = anXmlNodeNote.InnerText;
                }

                aCheckPointData = 9;
                // On success the message becomes an empty string, replacing the null set at entry.
                theErrorMessage = @"";
                return true;
            }
            catch (Exception e)
            {
                // Example: a document without Hash fails at step 3 and yields "Valore 'Hash'
                // mancante (Dopo checkpoint 3)".
                theErrorMessage = e.Message + " (Dopo checkpoint " + aCheckPointData.ToString() + ")";
                return false;
            }

        }

    }
}
