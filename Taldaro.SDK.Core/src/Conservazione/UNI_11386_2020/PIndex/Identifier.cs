using System;
using System.Linq;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Maps a sincro:ID element: the element text is the identifier and the sincro:scheme attribute
    /// names the scheme it belongs to.
    /// </summary>
    public class Identifier
    {
        /// <summary>
        /// A new object defaults to the "local" scheme, but Create always overwrites it with the
        /// attribute value.
        /// </summary>
        private string ourScheme = "local";
        private string ourID;

        public string ID { get => ourID; set => ourID = value; }
        public string Scheme { get => ourScheme; set => ourScheme = value; }

        /// <summary>
        /// Crea un oggetto di tipo Identifier da un Nodo Xml sincro:Identifier.
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml di tipo sincro:Identifier</param>
        /// <param name="theIdentifier">In uscita: Oggetto Identifier.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(XmlNode theXmlNode, out Identifier theIdentifier, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theIdentifier = new Identifier();

                string myValue = theXmlNode.InnerText;
                // The scheme attribute is required here; when it is missing the indexer returns
                // null, the dereference throws, and the catch turns that into a false return with
                // the exception message.
                string myScheme = theXmlNode.Attributes["sincro:scheme"].Value;

                theIdentifier.ID = myValue;
                theIdentifier.Scheme = myScheme;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theIdentifier = null;
                return false;
            }
        }

        /// <summary>
        /// Crea un nodo Xml di tipo sincro:Identifier a partire dall'oggetto this.
        /// </summary>
        /// <param name="theXmlDocument">Documento Xml sul quale viene creato il nodo.</param>
        /// <param name="theXmlNode">In uscita: Nodo Xml di tipo sincro:Identifier.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The element is written as sincro:ID rather than sincro:Identifier, which is the
                // name PIndexSource looks for when reading.
                theXmlNode = theXmlDocument.CreateElement("sincro", "ID", "http://www.uni.com/U3011/sincro-v2/");
                XmlAttribute myAttribute = theXmlDocument.CreateAttribute("sincro", "scheme", "http://www.uni.com/U3011/sincro-v2/");
                myAttribute.Value = Scheme;
                // The scheme attribute is always written, even when Scheme is null, so the output
                // mirrors the reader's requirement for the attribute.
                theXmlNode.Attributes.Append(myAttribute);

                theXmlNode.InnerText = ID;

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
