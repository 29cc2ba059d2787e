using System;
using System.Linq;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Struttura del tag hash
    /// </summary>
    public class Hash
    {
        /// <summary>
        /// Stringa binaria object contenente il valore del tag Hash
        /// </summary>
        private string ourValue;
        /// <summary>
        /// Proprietà che rappresenta il valore del tag hash
        /// </summary>
        public string Value
        {
            // Value is the element text, typically the digest as written in the index. It is
            // copied as-is, with no trimming or format check.
            set { ourValue = value; }
            get { return ourValue; }
        }
        /// <summary>
        /// Valore facoltativo dell'attributo CanonicalXML
        /// </summary>
        private Boolean? ourCanonicalXML = null;
        /// <summary>
        /// Proprietà che rappresenta il valore dell'attributo hash CanonicalXML
        /// </summary>
        public Boolean? CanonicalXML
        {
            // CanonicalXML is three-state. Null means the attribute is absent, and true or false
            // are written as those literal words.
            set { ourCanonicalXML = value; }
            get { return ourCanonicalXML; }
        }
        /// <summary>
        /// Stringa binaria object contenente il valore dell'attributo hash function
        /// </summary>
        private string ourHashFunction = null;
        /// <summary>
        /// Proprietà che rappresenta il valore dell'attributo hash function
        /// </summary>
        public string HashFunction
        {
            set { ourHashFunction = value; }
            get { return ourHashFunction; }
        }
        /// <summary>
        /// Metodo che popola una struttura dati a partire da un nodo xml in input
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theHash">Oggetto di destinazione</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        public static bool Create(XmlNode theXmlNode, out Hash theHash, out string theErrorMessage)
        {
            // Failures, including a null node or a missing hashFunction, come back as false with
            // the exception message and theHash null.
            try
            {
                theErrorMessage = null;
                theHash = new Hash();
                // Leggo i valori dei tag e degli attributi
                string tempValue = theXmlNode.InnerText; 

                // hashFunction is read without a presence check. When the attribute is missing the
                // resulting exception is caught and Create returns false, so in practice it is
                // required on input.
                string tempHashFunction =theXmlNode.Attributes["sincro:hashFunction"].Value;

                string tempCanonicalXML = null;
                // canonicalXML is optional and is checked for presence before reading.
                if (theXmlNode.Attributes["sincro:canonicalXML"] != null)
                {
                    tempCanonicalXML = theXmlNode.Attributes["sincro:canonicalXML"].Value;
                }

                theHash.Value = tempValue;
                theHash.HashFunction = tempHashFunction;

                // Converto il valore string facoltativo booleano di CanonicalXML
                theHash.CanonicalXML = null;
                // Only the exact lowercase strings "true" and "false" map to a value. Anything
                // else, such as "True" or "1", leaves CanonicalXML null.
                if (tempCanonicalXML == "true")
                {
                    theHash.CanonicalXML = true;
                }
                if (tempCanonicalXML == "false")
                {
                    theHash.CanonicalXML = false;
                }

                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theHash = null;
                return false;
            }
        }
        /// <summary>
        /// Metodo che imposta TheXmlNode con un nodo xml generato a partire dai valori delle strutture di questo oggetto.
        /// </summary>
        /// <param name="theXmlDocument">Struttura di tipo XmlDocument dove verrà creato il nuovo nodo</param>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "Hash", "http://www.uni.com/U3011/sincro-v2/");
                // Emetto l'attributo con l'hash function
                XmlAttribute tempHashFunctionAttribute = theXmlDocument.CreateAttribute("sincro", "hashFunction", "http://www.uni.com/U3011/sincro-v2/");
                tempHashFunctionAttribute.Value = HashFunction;
                // hashFunction is always written, even when HashFunction is null, so Create can
                // read it back.
                theXmlNode.Attributes.Append(tempHashFunctionAttribute);
                // Emetto l'attributo con l'attributo facoltativo boleano cannonicalXML
                XmlAttribute tempCanonicalXMLAttribute = theXmlDocument.CreateAttribute("sincro", "canonicalXML", "http://www.uni.com/U3011/sincro-v2/");
                // canonicalXML is written only when it has a value. Null omits it, which
                // round-trips with Create leaving it null.
                if (CanonicalXML != null)
                { 
                    if (CanonicalXML == true)
                    {
                        tempCanonicalXMLAttribute.Value = "true";
                    }
                    if (CanonicalXML == false)
                    {
                        tempCanonicalXMLAttribute.Value = "false";
                    }
                    theXmlNode.Attributes.Append(tempCanonicalXMLAttribute);
                }
                // Emetto il valore del tag                
                theXmlNode.InnerText = Value;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theXmlNode = null;
                return false;
            }
        }
    }
}
