/*
 * Maps a sincro:MoreInfo element to and from an object holding its xmlSchema attribute and one
 * metadata child, either embedded or external. Create finds the first metadata child, reads the
 * attribute, and passes that child to the matching type's own Create. CreateNode works the other
 * way: it writes the attribute and appends whatever node the stored metadata object produces.
 * Errors from nested parsers or writers come back through the same out message, with a false
 * return.
 */
using System;
using System.Linq;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    public class MoreInfo
    {
        private string ourXMLSchema;
        /// <summary>
        /// Holds an EmbeddedMetadata or an ExternalMetadata instance, or null when the element had
        /// neither; CreateNode picks the child element to write by checking this field's runtime
        /// type.
        /// </summary>
        private IMetaData ourMetaData;

        public string XMLSchema { get => ourXMLSchema; set => ourXMLSchema = value; }
        public IMetaData MetaData { get => ourMetaData; set => ourMetaData = value; }

        /// <summary>
        /// Crea un oggetto di tipo MoreInfo da un Nodo Xml sincro:MoreInfo.
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml di tipo sincro:MoreInfo</param>
        /// <param name="theMoreInfo">In uscita: Oggetto MoreInfo.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(XmlNode theXmlNode, out MoreInfo theMoreInfo, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theMoreInfo = new MoreInfo();

                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myEmbeddedMetadataNode = null;
                XmlNode myExternalMetadataNode = null;

                // The loop stops at the first child with either name, so if both kinds appear only
                // the earlier one in document order is kept.
                foreach (XmlNode myChildNode in myChildNodes)
                {
                    if (myChildNode.Name == "sincro:EmbeddedMetadata")
                    {
                        myEmbeddedMetadataNode = myChildNode;
                        break;
                    }
                    if (myChildNode.Name == "sincro:ExternalMetadata")
                    {
                        myExternalMetadataNode = myChildNode;
                        break;
                    }
                }

                // Required attribute: when it is missing the indexer yields null, .Value throws,
                // and the catch turns that into a false return carrying the exception message.
                string myXMLSchema = theXmlNode.Attributes["sincro:xmlSchema"].Value;
                IMetaData myMetaData = null;

                // Embedded is tested first, but after the break above at most one of the two nodes
                // is non-null. When neither was found, MetaData stays null and the method still
                // returns true.
                if (myEmbeddedMetadataNode != null)
                {
                    EmbeddedMetadata myEmbeddedMetadata = null;
                    // On a nested failure theErrorMessage already holds the nested parser's
                    // message, so it is passed up unchanged.
                    if (!EmbeddedMetadata.Create(myEmbeddedMetadataNode, out myEmbeddedMetadata, out theErrorMessage)) { theMoreInfo = null; return false; }
                    myMetaData = myEmbeddedMetadata;
                }
                else if (myExternalMetadataNode != null)
                {
                    ExternalMetadata myExternalMetadata = null;
                    if (!ExternalMetadata.Create(myExternalMetadataNode, out myExternalMetadata, out theErrorMessage)) { theMoreInfo = null; return false; }
                    myMetaData = myExternalMetadata;
                }

                theMoreInfo.XMLSchema = myXMLSchema;
                theMoreInfo.MetaData = myMetaData;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theMoreInfo = null;
                return false;
            }
        }

        /// <summary>
        /// Crea un nodo Xml di tipo sincro:MoreInfo a partire dall'oggetto this.
        /// </summary>
        /// <param name="theXmlDocument">Documento Xml sul quale viene creato il nodo.</param>
        /// <param name="theXmlNode">In uscita: Nodo Xml di tipo sincro:MoreInfo.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlNode = theXmlDocument.CreateElement("sincro", "MoreInfo", "http://www.uni.com/U3011/sincro-v2/");
                XmlAttribute myAttribute = theXmlDocument.CreateAttribute("sincro", "xmlSchema", "http://www.uni.com/U3011/sincro-v2/");
                myAttribute.Value = XMLSchema;
                theXmlNode.Attributes.Append(myAttribute);

                // A null MetaData, or an IMetaData of any other type, matches neither check, so
                // the element is written with only its xmlSchema attribute.
                if (MetaData is EmbeddedMetadata)
                {
                    EmbeddedMetadata myEmbeddedMetadata = (EmbeddedMetadata)MetaData;
                    XmlNode myNode = null;
                    if (!myEmbeddedMetadata.CreateNode(theXmlDocument, out myNode, out theErrorMessage)) { theXmlDocument = null; return false; }
                    // The child was created on the same document, so it can be appended directly
                    // without importing it.
                    theXmlNode.AppendChild(myNode);
                }
                if (MetaData is ExternalMetadata)
                {
                    ExternalMetadata myExternalMetadata = (ExternalMetadata)MetaData;
                    XmlNode myNode = null;
                    if (!myExternalMetadata.CreateNode(theXmlDocument, out myNode, out theErrorMessage)) { theXmlDocument = null; return false; }
                    theXmlNode.AppendChild(myNode);
                }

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
