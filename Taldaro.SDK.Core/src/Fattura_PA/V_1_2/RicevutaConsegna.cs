/*
 * Reads a delivery receipt from an XML document into this object's properties, one XPath lookup
 * per field in a fixed order. Every lookup searches the whole document and takes the first match's
 * InnerText. All fields except DestinatarioDescrizione are required, and a missing one throws an
 * exception caught inside the method. Failures come back as false plus a message in
 * theErrorMessage tagged with the checkpoint reached, never as an exception. Fields are assigned
 * as they are read, so a failed call leaves a partly filled object.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class RicevutaConsegna
    {
        #region Properties
        public string IdentificativoSdI { get; set; }
        public string NomeFile { get; set; }
        public string Hash { get; set; }
        public DateTime DataOraRicezione { get; set; }
        public DateTime DataOraConsegna { get; set; }
        public string DestinatarioCodice { get; set; }
        public string DestinatarioDescrizione { get; set; }
        public string MessageId { get; set; }
        #endregion

        #region Metodi
        /// <summary>
        /// On success it returns true and sets theErrorMessage to an empty string. Element names
        /// carry no prefix, so they match only elements outside any XML namespace. For example, a
        /// receipt whose Destinatario has no Codice child fails with "Valore 'Codice Destinatario'
        /// mancante (Dopo checkpoint 6)" after the five earlier fields are set.
        /// </summary>
        public bool GetRicevutaConsegnaFromXml(XmlDocument theXmlDocument, out string theErrorMessage)
        {
            theErrorMessage = null;
            // Updated before each step, so the reported number is the step that failed. A null
            // document fails at 1 through a NullReferenceException.
            int thisCheckPoint = 0;

            try
            {
                thisCheckPoint = 1;
                XmlNode xmlnIdentificativoSdI = theXmlDocument.SelectSingleNode("//IdentificativoSdI");
                if (xmlnIdentificativoSdI != null)
                {
                    IdentificativoSdI = xmlnIdentificativoSdI.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'IdentificativoSdI' mancante");
                }

                thisCheckPoint = 2;
                XmlNode xmlnNomeFile = theXmlDocument.SelectSingleNode("//NomeFile");
                if (xmlnNomeFile != null)
                {
                    NomeFile = xmlnNomeFile.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'NomeFile' mancante");
                }

                thisCheckPoint = 3;
                XmlNode xmlnHash = theXmlDocument.SelectSingleNode("//Hash");
                if (xmlnHash != null)
                {
                    Hash = xmlnHash.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'Hash' mancante");
                }

                thisCheckPoint = 4;
                XmlNode xmlnDataOraRicezione = theXmlDocument.SelectSingleNode("//DataOraRicezione");
                if (xmlnDataOraRicezione != null)
                {
                    // A date text that DateTime.Parse cannot read throws FormatException, caught
                    // below and reported with checkpoint 4 (5 for DataOraConsegna).
                    DateTime Var_DataOraRicezione = DateTime.Parse(xmlnDataOraRicezione.InnerText);
                    DataOraRicezione = Var_DataOraRicezione;
                }
                else
                {
                    throw new Exception("Valore 'DataOraRicezione' mancante");
                }

                thisCheckPoint = 5;
                XmlNode xmlnDataOraConsegna = theXmlDocument.SelectSingleNode("//DataOraConsegna");
                if (xmlnDataOraConsegna != null)
                {
                    DateTime Var_DataOraConsegna = DateTime.Parse(xmlnDataOraConsegna.InnerText);
                    DataOraConsegna = Var_DataOraConsegna;
                }
                else
                {
                    throw new Exception("Valore 'DataOraConsegna' mancante");
                }

                thisCheckPoint = 6;
                // Restricted to a Codice child of a Destinatario element, so Codice elements
                // elsewhere in the document are not picked up.
                XmlNode xmlnDestinatarioCodice = theXmlDocument.SelectSingleNode("//Destinatario/Codice");
                if (xmlnDestinatarioCodice != null)
                {
                    DestinatarioCodice = xmlnDestinatarioCodice.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'Codice Destinatario' mancante");
                }

                thisCheckPoint = 7;
                // Optional: when absent, the property keeps its previous value, which is null on a
                // new instance.
                XmlNode xmlnDestinatarioDescrizione = theXmlDocument.SelectSingleNode("//Destinatario/Descrizione");
                if (xmlnDestinatarioDescrizione != null)
                {
                    DestinatarioDescrizione = xmlnDestinatarioDescrizione.InnerText;
                }

                thisCheckPoint = 8;
                XmlNode xmlnMessageId = theXmlDocument.SelectSingleNode("//MessageId");
                if (xmlnMessageId != null)
                {
                    MessageId = xmlnMessageId.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'MessageId' mancante");
                }

                thisCheckPoint = 9;
                theErrorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = ex.Message + " (Dopo checkpoint " + thisCheckPoint.ToString() + ")";
                return false;
            }
        }
        #endregion
    }
}
