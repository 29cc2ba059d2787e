using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Implementazione del tag formalName
    /// </summary>
    public class FormalName : IName
    {
        /// <summary>
        /// Valore della stringa binaria object che rappresenta il valore del tag FormalName
        /// </summary>
        private string ourValue = null;
        /// <summary>
        /// Proprietà che rappresenta il tag Value
        /// </summary>
        public string Value
        {
            set { ourValue = value; }
            get { return ourValue; }
        }
        /// <summary>
        /// Metodo che popola una struttura dati a partire da un nodo xml in input
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theFormalName">Oggetto di destinazione</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        public static bool Create(XmlNode theXmlNode, out FormalName theFormalName, out string theErrorMessage)
        {
            // A null node is accepted. Value stays null and true is returned, so an absent
            // FormalName element is not an error.
            try
            {
                theErrorMessage = null;
                // The object is created before reading. On an exception it is replaced with null,
                // so callers never get a half-set instance with false.
                theFormalName = new FormalName();

                // Leggo il testo del nodo se presente
                string tempText = null;
                if (theXmlNode != null)
                {
                    // InnerText joins all descendant text, so any child markup inside FormalName
                    // is flattened into a single string.
                    tempText = theXmlNode.InnerText;
                }
                theFormalName.Value = tempText;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theFormalName = null;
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
                // The element is named FormalName in the sincro-v2 namespace with prefix "sincro".
                // Value becomes its whole text content.
                theXmlNode = theXmlDocument.CreateElement("sincro", "FormalName", "http://www.uni.com/U3011/sincro-v2/");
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
