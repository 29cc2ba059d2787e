/*
 * Keeps the inner markup of an EmbeddedMetadata element as a raw string and implements IMetaData.
 * Create copies the element's inner XML without interpreting it. CreateNode parses that string
 * back into the children of a new element, so nested content of any kind passes through as text.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe con modello dati per l'elemento EmbeddedMetadata:<br/>
    /// - Container.PreservationDescriptionInformation.EmbeddedMetadata<br/>
    /// </summary>
    public class EmbeddedMetadata : IMetaData
    {
        private string ourEmbeddedMetadataInfo;

        public string EmbeddedMetadataInfo { get { return ourEmbeddedMetadataInfo; } set { ourEmbeddedMetadataInfo = value; } }


        internal static bool Create(
            XmlNode theXmlNode,
            out EmbeddedMetadata theEmbeddedMetadata,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theEmbeddedMetadata = new EmbeddedMetadata();
                string anEmbeddedMetadataInfo = null;
                // A null node is allowed here; it gives a null string with a true result.
                if (theXmlNode != null)
                {
                    anEmbeddedMetadataInfo = theXmlNode.InnerXml.ToString();
                }
                theEmbeddedMetadata.EmbeddedMetadataInfo = anEmbeddedMetadataInfo;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theEmbeddedMetadata = null;
                return false;
            }

        }

        internal bool CreateNode(
            XmlDocument theXmlDocument,
            out XmlNode theXmlNode,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement(
                "sincro",
                "EmbeddedMetadata",
                "http://www.uni.com/U3011/sincro-v2/");
                // Setting InnerXml parses the string as a fragment in the context of the new
                // element; malformed markup throws, and the catch reports it as false with the
                // message.
                theXmlNode.InnerXml = EmbeddedMetadataInfo;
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
