/*
 * Converts a sincro:PIndexSource element to and from an object with a derivation attribute and ID,
 * Path and Hash children. Create reads the attribute, collects the three children by qualified
 * name, and passes ID and Hash to Identifier.Create and Hash.Create, keeping Path as plain text.
 * CreateNode builds all three children first, then appends them in the order ID, Path, Hash. Any
 * failure comes back as false, with a message and a null result.
 */
using System;
using System.Linq;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    public class PIndexSource
    {
        /// <summary>
        /// Effectively required: Identifier.Create reads InnerText of a null node, catches the
        /// exception and returns false, so an element without sincro:ID fails to parse.
        /// </summary>
        private Identifier ourIdentifier;

        private string ourPath;

        private Hash ourHash;

        private string ourDerivation;

        public Identifier Identifier { get => ourIdentifier; set => ourIdentifier = value; }
        public string Path { get => ourPath; set => ourPath = value; }
        public Hash Hash { get => ourHash; set => ourHash = value; }
        public string Derivation { get => ourDerivation; set => ourDerivation = value; }

        /// <summary>
        /// Crea un oggetto di tipo PIndexSource da un Nodo Xml sincro:PIndexSource.
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml di tipo sincro:PIndexSource</param>
        /// <param name="thePIndexSource">In uscita: Oggetto PIndexSource.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(XmlNode theXmlNode, out PIndexSource thePIndexSource, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                thePIndexSource = new PIndexSource();

                // Required attribute; if it is missing, .Value throws and the catch below reports
                // it.
                string myDerivation = theXmlNode.Attributes["sincro:derivation"].Value;

                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myIdentifierNode = null;
                XmlNode myPathNode = null;
                XmlNode myHashNode = null;
                foreach (XmlNode myChildNode in myChildNodes)
                {
                    // Text, whitespace and comment nodes are skipped; when a child name repeats,
                    // the last element with that name wins.
                    if (myChildNode.NodeType == XmlNodeType.Element)
                    {
                        if (myChildNode.Name == "sincro:ID") { myIdentifierNode = myChildNode; }
                        else if (myChildNode.Name == "sincro:Path") { myPathNode = myChildNode; }
                        else if (myChildNode.Name == "sincro:Hash") { myHashNode = myChildNode; }
                    }
                }

                Identifier myIdentifier = null;
                if (!Identifier.Create(myIdentifierNode, out myIdentifier, out theErrorMessage)) { thePIndexSource = null; return false; }

                string myPath = null;
                // Path is optional: an absent element gives null, while an empty sincro:Path
                // element gives an empty string.
                if (myPathNode != null) { myPath = myPathNode.InnerText; }

                Hash myHash = null;
                if (!Hash.Create(myHashNode, out myHash, out theErrorMessage)) { thePIndexSource = null; return false; }

                // Fields are assigned only after every nested parse has succeeded.
                thePIndexSource.Derivation = myDerivation;
                thePIndexSource.Identifier = myIdentifier;
                thePIndexSource.Path = myPath;
                thePIndexSource.Hash = myHash;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                thePIndexSource = null;
                return false;
            }
        }

        /// <summary>
        /// Crea un nodo Xml di tipo sincro:PIndexSource a partire dall'oggetto this.
        /// </summary>
        /// <param name="theXmlDocument">Documento Xml sul quale viene creato il nodo.</param>
        /// <param name="theXmlNode">In uscita: Nodo Xml di tipo sincro:PIndexSource.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlNode = theXmlDocument.CreateElement("sincro", "PIndexSource", "http://www.uni.com/U3011/sincro-v2/");
                XmlAttribute myAttribute = theXmlDocument.CreateAttribute("sincro", "derivation", "http://www.uni.com/U3011/sincro-v2/");
                myAttribute.Value = Derivation;
                theXmlNode.Attributes.Append(myAttribute);

                Identifier myIdentifier = this.Identifier;
                XmlNode myIdentifierNode = null;
                if (!myIdentifier.CreateNode(theXmlDocument, out myIdentifierNode, out theErrorMessage)) { theXmlDocument = null; return false; }

                // The Path element is always written. Example: with Path null, an empty
                // sincro:Path is emitted, and reading it back sets Path to "" rather than null.
                XmlNode myPathNode = theXmlDocument.CreateElement("sincro", "Path", "http://www.uni.com/U3011/sincro-v2/");
                if (Path != null && Path != "") { myPathNode.InnerText = Path; }

                Hash myHash = this.Hash;
                XmlNode myHashNode = null;
                // A null Identifier or Hash throws NullReferenceException at its CreateNode call,
                // and the catch turns that into a false return.
                if (!myHash.CreateNode(theXmlDocument, out myHashNode, out theErrorMessage)) { theXmlDocument = null; return false; }

                // The children are attached only after all three exist, in the order ID, Path,
                // Hash.
                theXmlNode.AppendChild(myIdentifierNode);
                theXmlNode.AppendChild(myPathNode);
                theXmlNode.AppendChild(myHashNode);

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
