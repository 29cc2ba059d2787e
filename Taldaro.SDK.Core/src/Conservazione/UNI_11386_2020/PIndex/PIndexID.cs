using System;
using System.Linq;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Maps a sincro:PIndexID element, whose scheme attribute is optional.
    /// </summary>
    public class PIndexID
    {
        private string ourValue;
        private string ourScheme;

        public string Value { get => ourValue; set => ourValue = value; }
        public string Scheme { get => ourScheme; set => ourScheme = value; }

        /// <summary>
        /// Crea un oggetto di tipo PIndexID da un Nodo Xml sincro:PIndexID.
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml di tipo sincro:PIndexID</param>
        /// <param name="thePIndexID">In uscita: Oggetto PIndexID.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(XmlNode theXmlNode, out PIndexID thePIndexID, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                thePIndexID = new PIndexID();
                string myValue = theXmlNode.InnerText;
                string myScheme = null;
                // A missing scheme attribute leaves Scheme null instead of failing, unlike
                // Identifier, which requires it.
                if (theXmlNode.Attributes["sincro:scheme"] != null) { myScheme = theXmlNode.Attributes["sincro:scheme"].Value; }


                thePIndexID.Value = myValue;
                thePIndexID.Scheme = myScheme;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                thePIndexID = null;
                return false;
            }
        }

        /// <summary>
        /// Crea un nodo Xml di tipo sincro:PIndexID a partire dall'oggetto this.
        /// </summary>
        /// <param name="theXmlDocument">Documento Xml sul quale viene creato il nodo.</param>
        /// <param name="theXmlNode">In uscita: Nodo Xml di tipo sincro:PIndexID.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlNode = theXmlDocument.CreateElement("sincro", "PIndexID", "http://www.uni.com/U3011/sincro-v2/");
                // The attribute is created every time but appended only when Scheme is non-null,
                // so a null scheme omits it entirely. An empty string still writes an empty
                // attribute.
                XmlAttribute myAttribute = theXmlDocument.CreateAttribute("sincro", "scheme", "http://www.uni.com/U3011/sincro-v2/");
                myAttribute.Value = Scheme;
                if (Scheme != null) { theXmlNode.Attributes.Append(myAttribute); }

                theXmlNode.InnerText = Value;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theXmlNode = null;
                return false;
            }
        }
    }
}
