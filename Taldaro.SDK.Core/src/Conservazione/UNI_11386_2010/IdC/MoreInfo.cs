/*
 * Wraps a required XMLScheme attribute plus one metadata element, either EmbeddedMetadata or
 * ExternalMetadata, held through the IMetaData interface. Create picks the first such child and
 * delegates its parsing to the matching class. CreateNode chooses which child to write from the
 * runtime type of MetaData. Errors from nested factories are passed up unchanged, and any
 * exception becomes a false return with its message.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class MoreInfo
    {

        private string ourXMLScheme;
        /// <summary>
        /// Either an EmbeddedMetadata or an ExternalMetadata. Other IMetaData types, and null,
        /// produce no child on output.
        /// </summary>
        private IMetaData ourMetaData;

        public string XMLScheme
        {
            get { return ourXMLScheme; }
            set { ourXMLScheme = value; }
        }

        public IMetaData MetaData
        {
            get { return ourMetaData; }
            set { ourMetaData = value; }
        }

        /// <summary>
        /// Returns true with XMLScheme and MetaData filled, or false with theMoreInfo set to null.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out MoreInfo theMoreInfo, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theMoreInfo = new MoreInfo();
                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myEmbeddedMetaDataNode = null;
                XmlNode myExternalMetaDataNode = null;
                // Stops at the first child with either name, so only one node is set and the
                // earlier one wins. Text nodes never match, because their Name is "#text".
                foreach (XmlNode myXmlNode in myChildNodes)
                {
                    if (myXmlNode.Name == "sincro:EmbeddedMetadata")
                    {
                        myEmbeddedMetaDataNode = myXmlNode;
                        break;
                    }
                    else if (myXmlNode.Name == "sincro:ExternalMetadata")
                    {
                        myExternalMetaDataNode = myXmlNode;
                        break;
                    }
                    else
                    {
                        // Faccio niente
                    }
                }
                // The XMLScheme attribute is required. If it is absent, the indexer returns null,
                // reading Value throws, and the catch makes the call return false.
                String myXMLScheme = theXmlNode.Attributes["sincro:XMLScheme"].Value;
                IMetaData myMetaData = null;
                // With no metadata child, the call still succeeds, with MetaData left null.
                if(myEmbeddedMetaDataNode != null)
                {
                    EmbeddedMetadata myEmbeddedMetadata = null;
                    if (!EmbeddedMetadata.Create(myEmbeddedMetaDataNode, out myEmbeddedMetadata, out theErrorMessage))
                    {
                        theMoreInfo = null;
                        return false;
                    }
                    myMetaData = myEmbeddedMetadata;
                }
                else if(myExternalMetaDataNode != null)
                {
                    ExternalMetadata myExternalMetadata = null;
                    if (!ExternalMetadata.Create(myExternalMetaDataNode, out myExternalMetadata, out theErrorMessage))
                    {
                        theMoreInfo = null;
                        return false;
                    }
                    myMetaData = myExternalMetadata;
                }
                theMoreInfo.XMLScheme = myXMLScheme;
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
        /// If the metadata child fails to serialize, the nested error message is returned along
        /// with false.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "MoreInfo", "http://www.uni.com/U3011/sincro/");
                // XMLScheme is appended unconditionally, unlike the optional attributes in the
                // sibling classes.
                XmlAttribute myXMLScheme = theXmlDocument.CreateAttribute("sincro", "XMLScheme", "http://www.uni.com/U3011/sincro/");
                myXMLScheme.Value = this.XMLScheme;
                theXmlNode.Attributes.Append(myXMLScheme);
                // Two separate type tests pick the child; at most one matches, since the two
                // metadata classes are distinct.
                if (this.MetaData is EmbeddedMetadata)
                {
                    EmbeddedMetadata myEmbeddedMetadata = (EmbeddedMetadata) this.MetaData;
                    XmlNode myEmbeddedMetadataXmlNode = null;
                    if (!myEmbeddedMetadata.CreateNode(theXmlDocument, out myEmbeddedMetadataXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(myEmbeddedMetadataXmlNode);
                }
                if (this.MetaData is ExternalMetadata)
                {
                    ExternalMetadata myExternalMetadata = (ExternalMetadata) this.MetaData;
                    XmlNode myExternalMetadataXmlNode = null;
                    if (!myExternalMetadata.CreateNode(theXmlDocument, out myExternalMetadataXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(myExternalMetadataXmlNode);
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
