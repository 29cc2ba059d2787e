/*
 * Reads a delivery-failure notice from an XML document into this object's properties, using one
 * XPath lookup per field. Each lookup searches the whole document with "//" and takes the first
 * matching element's InnerText. Every field except Note is required, and a missing one throws an
 * exception that is caught inside the method. No exception escapes: the method returns false and
 * puts the message, tagged with the checkpoint reached, in theErrorMessage. Properties are filled
 * as it goes, so a failed read can leave earlier fields set and later ones untouched.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    public class MancataConsegna
    {
        #region Properties
        public string IdentificativoSdI { get; set; }
        public string NomeFile { get; set; }
        public string Hash { get; set; }
        public DateTime DataOraRicezione { get; set; }
        public DateTime DataMessaADisposizione { get; set; }
        public string Descrizione { get; set; }
        public string MessageId { get; set; }
        public string Note { get; set; }
        #endregion

        #region Metodi
        /// <summary>
        /// Returns true with theErrorMessage set to an empty string on success, and false with a
        /// message on any failure. The unprefixed names match only elements that are in no XML
        /// namespace. For example, a document lacking Hash fails at step 3 and yields "Valore
        /// 'Hash' mancante (Dopo checkpoint 3)", with IdentificativoSdI and NomeFile already
        /// assigned.
        /// </summary>
        public bool GetMancataConsegnaFromXml(XmlDocument theXmlDocument, out string theErrorMessage)
        {
            theErrorMessage = null;
            // Set before each step, so on failure it names the step that threw rather than the
            // last one that passed. A null document fails at 1 with a NullReferenceException.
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
                    // A text that DateTime.Parse cannot read throws FormatException, which the
                    // same catch reports with checkpoint 4 (5 for DataMessaADisposizione).
                    DateTime Var_DataOraRicezione = DateTime.Parse(xmlnDataOraRicezione.InnerText);
                    DataOraRicezione = Var_DataOraRicezione;
                }
                else
                {
                    throw new Exception("Valore 'DataOraRicezione' mancante");
                }

                thisCheckPoint = 5;
                XmlNode xmlnDataMessaADisposizione = theXmlDocument.SelectSingleNode("//DataMessaADisposizione");
                if (xmlnDataMessaADisposizione != null)
                {
                    DateTime Var_DataMessaADisposizione = DateTime.Parse(xmlnDataMessaADisposizione.InnerText);
                    DataMessaADisposizione = Var_DataMessaADisposizione;
                }
                else
                {
                    throw new Exception("Valore 'DataMessaADisposizione' mancante");
                }

                thisCheckPoint = 6;
                // '//Descrizione' matches the first Descrizione element anywhere in the document,
                // whatever its parent.
                XmlNode xmlnDescrizione = theXmlDocument.SelectSingleNode("//Descrizione");
                if (xmlnDescrizione != null)
                {
                    Descrizione = xmlnDescrizione.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'Descrizione' mancante");
                }

                thisCheckPoint = 7;
                XmlNode xmlnMessageId = theXmlDocument.SelectSingleNode("//MessageId");
                if (xmlnMessageId != null)
                {
                    MessageId = xmlnMessageId.InnerText;
                }
                else
                {
                    throw new Exception("Valore 'MessageId' mancante");
                }

                thisCheckPoint = 8;
                // Note is optional: when it is absent the property keeps whatever value it had,
                // which is null on a fresh instance.
                XmlNode xmlnNote = theXmlDocument.SelectSingleNode("//Note");
                if (xmlnNote != null)
                {
                    Note = xmlnNote.InnerText;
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
