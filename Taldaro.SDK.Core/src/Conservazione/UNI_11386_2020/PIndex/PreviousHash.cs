using System;
using System.Linq;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Hash of an earlier index: the digest value, the function used, the related index, and an
    /// optional flag for canonical XML.
    /// </summary>
    public class PreviousHash
    {
        private string ourValue;
        private bool? ourCanonicalXML;
        /// <summary>
        /// New objects default to SHA-256, but Create replaces this with the required function
        /// attribute.
        /// </summary>
        private string ourFunction = "SHA-256";
        private string ourRelatedPIndex;

        public string Value { get => ourValue; set => ourValue = value; }
        public bool? CanonicalXML { get => ourCanonicalXML; set => ourCanonicalXML = value; }
        public string Function { get => ourFunction; set => ourFunction = value; }
        public string RelatedPIndex { get => ourRelatedPIndex; set => ourRelatedPIndex = value; }

        /// <summary>
        /// Crea un oggetto di tipo PreviousHash da un Nodo Xml sincro:PreviousHash.
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml di tipo sincro:PreviousHash</param>
        /// <param name="thePreviousHash">In uscita: Oggetto PreviousHash.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(XmlNode theXmlNode, out PreviousHash thePreviousHash, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                thePreviousHash = new PreviousHash();
                string myValue = theXmlNode.InnerText;
                string myCanonicalXML = null;
                // canonicalXML is optional; the value is compared to the exact strings "true" and
                // "false", so any other spelling, such as "1", leaves the flag null.
                if (theXmlNode.Attributes["sincro:canonicalXML"] != null) { myCanonicalXML = theXmlNode.Attributes["sincro:canonicalXML"].Value; }
                // function and relatedPIndex are both required; when either is missing the method
                // throws and returns false.
                string myFunction = theXmlNode.Attributes["sincro:function"].Value;
                string myRelatedPIndex = theXmlNode.Attributes["sincro:relatedPIndex"].Value;

                thePreviousHash.Value = myValue;
                thePreviousHash.CanonicalXML = null;
                if (myCanonicalXML == "true") { thePreviousHash.CanonicalXML = true; }
                if (myCanonicalXML == "false") { thePreviousHash.CanonicalXML = false; }
                thePreviousHash.Function = myFunction;
                thePreviousHash.RelatedPIndex = myRelatedPIndex;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                thePreviousHash = null;
                return false;
            }
        }

        /// <summary>
        /// Crea un nodo Xml di tipo sincro:PreviousHash a partire dall'oggetto this.
        /// </summary>
        /// <param name="theXmlDocument">Documento Xml sul quale viene creato il nodo.</param>
        /// <param name="theXmlNode">In uscita: Nodo Xml di tipo sincro:PreviousHash.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlNode = theXmlDocument.CreateElement("sincro", "PreviousHash", "http://www.uni.com/U3011/sincro-v2/");
                XmlAttribute myFunctionAttribute = theXmlDocument.CreateAttribute("sincro", "function", "http://www.uni.com/U3011/sincro-v2/");
                myFunctionAttribute.Value = Function;
                theXmlNode.Attributes.Append(myFunctionAttribute);
                XmlAttribute myCanonicalXMLAttribute = theXmlDocument.CreateAttribute("sincro", "canonicalXML", "http://www.uni.com/U3011/sincro-v2/");
                // A null CanonicalXML omits the attribute, which keeps the three states from
                // reading apart: true, false and not specified.
                if (CanonicalXML != null)
                {
                    if (CanonicalXML == true) { myCanonicalXMLAttribute.Value = "true"; }
                    else if (CanonicalXML == false) { myCanonicalXMLAttribute.Value = "false"; }
                    theXmlNode.Attributes.Append(myCanonicalXMLAttribute);
                }
                XmlAttribute myRelatedPIndexAttribute = theXmlDocument.CreateAttribute("sincro", "relatedPIndex", "http://www.uni.com/U3011/sincro-v2/");
                myRelatedPIndexAttribute.Value = RelatedPIndex;
                theXmlNode.Attributes.Append(myRelatedPIndexAttribute);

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
