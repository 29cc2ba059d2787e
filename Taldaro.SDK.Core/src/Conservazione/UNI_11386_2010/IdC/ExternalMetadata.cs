/*
 * Reads and writes the sincro:ExternalMetadata element, one of the IMetaData forms a MoreInfo can
 * carry. Create collects the relevant child elements in one pass and then builds each part through
 * that part's own Create factory. ID and Hash are always passed on, while PreviousHash and
 * MoreInfo are passed only when present. Encoding, extension and format come from optional
 * attributes. CreateNode serializes every nested part before appending the fixed children, then
 * adds each attribute only when its property is non-null.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class ExternalMetadata: IMetaData
    {

        /// <summary>
        /// Encoding, extension and format map to sincro attributes of the same names. Null means
        /// the attribute is absent, and a null value is not written.
        /// </summary>
        private string ourEncoding;
        private string ourExtension;
        private string ourFormat;
        private Identifier ourIdentifier;
        /// <summary>
        /// Text of the sincro:Path child. It is read as-is, and written as an empty element when
        /// null or empty.
        /// </summary>
        private string ourPath;
        private Hash ourHash;
        private PreviousHash ourPreviousHash;
        private MoreInfo ourMoreInfo;

        public string Encoding
        {
            get { return ourEncoding; }
            set { ourEncoding = value; }
        }

        public string Extension
        {
            get { return ourExtension; }
            set { ourExtension = value; }
        }

        public string Format
        {
            get { return ourFormat; }
            set { ourFormat = value; }
        }

        public Identifier Identifier
        {
            get { return ourIdentifier; }
            set { ourIdentifier = value; }
        }

        public string Path
        {
            get { return ourPath; }
            set { ourPath = value; }
        }

        public Hash Hash
        {
            get { return ourHash; }
            set { ourHash = value; }
        }

        public PreviousHash PreviousHash
        {
            get { return ourPreviousHash; }
            set { ourPreviousHash = value; }
        }

        /// <summary>
        /// MoreInfo can itself hold an ExternalMetadata, so Create and CreateNode of the two
        /// classes recurse into each other for nested metadata.
        /// </summary>
        public MoreInfo MoreInfo
        {
            get { return ourMoreInfo; }
            set { ourMoreInfo = value; }
        }

        /// <summary>
        /// On success returns true and a fully populated object. On failure the out object is null
        /// and theErrorMessage explains why. The object is only built after every part has parsed,
        /// so a partial result is never handed back.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out ExternalMetadata theExternalMetadata, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myIDNode = null;
                XmlNode myPathNode = null;
                XmlNode myHashNode = null;
                XmlNode myPreviousHashNode = null;
                XmlNode myMoreInfoNode = null;
                // Only element nodes are matched, so text and comments between children are
                // skipped. If a name repeats, the last occurrence wins because the loop never
                // breaks.
                foreach (XmlNode myXmlNode in myChildNodes)
                {
                    if (myXmlNode.NodeType == XmlNodeType.Element)
                    {
                        if (myXmlNode.Name == "sincro:ID")
                        {
                            myIDNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:Path")
                        {
                            myPathNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:Hash")
                        {
                            myHashNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:PreviousHash")
                        {
                            myPreviousHashNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:MoreInfo")
                        {
                            myMoreInfoNode = myXmlNode;
                        }
                        else
                        {
                            // Faccio niente
                        }
                    }
                }
                Identifier myIdentifier = null;
                // myIDNode may still be null here. Whether a missing ID is accepted is decided by
                // Identifier.Create, and the same holds for Hash and Hash.Create below.
                if (!Identifier.Create(myIDNode, out myIdentifier, out theErrorMessage))
                {
                    theExternalMetadata = null;
                    return false;
                }
                String myPath = null;
                // Path is optional on input: with no sincro:Path child it stays null.
                if (myPathNode != null)
                {
                    myPath = myPathNode.InnerText;
                }
                Hash myHash = null;
                if (!Hash.Create(myHashNode, out myHash, out theErrorMessage))
                {
                    theExternalMetadata = null;
                    return false;
                }
                PreviousHash myPreviousHash = null;
                if (myPreviousHashNode != null)
                {
                    if (!PreviousHash.Create(myPreviousHashNode, out myPreviousHash, out theErrorMessage))
                    {
                        theExternalMetadata = null;
                        return false;
                    }
                }
                MoreInfo myMoreInfo = null;
                if (myMoreInfoNode != null)
                {
                    if (!MoreInfo.Create(myMoreInfoNode, out myMoreInfo, out theErrorMessage))
                    {
                        theExternalMetadata = null;
                        return false;
                    }
                }
                String myEncoding = null;
                // The attribute indexer by qualified name yields null when the attribute is
                // absent, hence the check before reading Value.
                if (theXmlNode.Attributes["sincro:encoding"] != null)
                {
                    myEncoding = theXmlNode.Attributes["sincro:encoding"].Value;
                }
                String myExtension = null;
                if (theXmlNode.Attributes["sincro:extension"] != null)
                {
                    myExtension = theXmlNode.Attributes["sincro:extension"].Value;
                }
                String myFormat = null;
                if (theXmlNode.Attributes["sincro:format"] != null)
                {
                    myFormat = theXmlNode.Attributes["sincro:format"].Value;
                }
                theExternalMetadata = new ExternalMetadata();
                theExternalMetadata.Encoding = myEncoding;
                theExternalMetadata.Extension = myExtension;
                theExternalMetadata.Format = myFormat;
                theExternalMetadata.Identifier = myIdentifier;
                theExternalMetadata.Path = myPath;
                theExternalMetadata.Hash = myHash;
                theExternalMetadata.PreviousHash = myPreviousHash;
                theExternalMetadata.MoreInfo = myMoreInfo;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theExternalMetadata = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Identifier and Hash must be set. Calling CreateNode on a null one throws, and the catch
        /// turns that into a false return carrying the exception message.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "ExternalMetadata", "http://www.uni.com/U3011/sincro/");
                Identifier myIdentifier = this.Identifier;
                XmlNode myIdentifierXmlNode = null;
                // A failure in the identifier's serialization returns false before any child has
                // been appended.
                if (!myIdentifier.CreateNode(theXmlDocument, out myIdentifierXmlNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                // The Path element is always emitted, even when empty. Reading such a document
                // back gives a Path node with empty inner text, so Create yields "" rather than
                // null.
                XmlNode myPathXmlNode = theXmlDocument.CreateElement("sincro", "Path", "http://www.uni.com/U3011/sincro/");
                if (Path != null && Path != "")
                {
                    myPathXmlNode.InnerText = Path;
                }
                Hash myHash = this.Hash;
                XmlNode myHashXmlNode = null;
                if (!myHash.CreateNode(theXmlDocument, out myHashXmlNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                XmlNode myPreviousHashXmlNode = null;
                if (this.PreviousHash != null)
                {
                    if (!this.PreviousHash.CreateNode(theXmlDocument, out myPreviousHashXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }
                XmlNode myMoreInfoXmlNode = null;
                if(this.MoreInfo != null)
                {
                    if (!this.MoreInfo.CreateNode(theXmlDocument, out myMoreInfoXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(myMoreInfoXmlNode);
                }
                // The fixed children go in the order ID, Path, Hash, followed by the optional
                // PreviousHash.
                theXmlNode.AppendChild(myIdentifierXmlNode);
                theXmlNode.AppendChild(myPathXmlNode);
                theXmlNode.AppendChild(myHashXmlNode);
                if(myPreviousHashXmlNode != null)
                {
                    theXmlNode.AppendChild(myPreviousHashXmlNode);
                }
                // The MoreInfo node ends up as the last child, after any PreviousHash.
                if (myMoreInfoXmlNode != null)
                {
                    theXmlNode.AppendChild(myMoreInfoXmlNode);
                }
                // Each attribute is created up front but appended only when its property is
                // non-null. An empty string is therefore still written as an empty attribute,
                // while null is omitted.
                XmlAttribute myEncoding = theXmlDocument.CreateAttribute("sincro", "encoding", "http://www.uni.com/U3011/sincro/");
                myEncoding.Value = this.Encoding;
                if(this.Encoding != null)
                {
                    theXmlNode.Attributes.Append(myEncoding);
                }
                XmlAttribute myExtension = theXmlDocument.CreateAttribute("sincro", "extension", "http://www.uni.com/U3011/sincro/");
                myExtension.Value = this.Extension;
                if (this.Extension != null)
                {
                    theXmlNode.Attributes.Append(myExtension);
                }
                XmlAttribute myFormat = theXmlDocument.CreateAttribute("sincro", "format", "http://www.uni.com/U3011/sincro/");
                myFormat.Value = this.Format;
                if (this.Format != null)
                {
                    theXmlNode.Attributes.Append(myFormat);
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
