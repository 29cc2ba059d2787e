using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Implementazione del tag ExternalMetadata interno al tag IMetadata
    /// </summary>
    public class ExternalMetadata:IMetaData
    {
         /// <summary>
         /// Unlike File, Encoding has no default. Null means the attribute is omitted.
         /// </summary>
         private string ourEncoding = null;
        /// <summary>
        /// Proprietà che rappresenta il valore dell'attributo xml encoding
        /// </summary>
        public string Encoding
        {
            set { ourEncoding = value; }
            get { return ourEncoding; }
        }
        private string ourExtension = null;
        /// <summary>
        /// Proprietà che rappresenta il valore dell'attributo xml extension
        /// </summary>
        public string Extension
        {
            set { ourExtension = value; }
            get { return ourExtension; }
        }

        /// <summary>
        /// Identifier and Hash start null, but CreateNode dereferences both, so they must be set
        /// before writing.
        /// </summary>
        private Identifier ourIdentifier = null;
        public Identifier Identifier
        {
            set { ourIdentifier= value; }
            get { return ourIdentifier; }
        }

        private string ourPath = null;
        public string Path
        {
            set { ourPath = value; }
            get { return ourPath; }
        }

        /// <summary>
        /// Hash is required on both sides. Create fails without a Hash element, and CreateNode
        /// needs a non-null Hash.
        /// </summary>
        private Hash ourHash = null;
        public Hash Hash
        {
            set { ourHash = value; }
            get { return ourHash; }
        }

        private MoreInfo ourMoreInfo = null;
        public MoreInfo MoreInfo
        {
            set { ourMoreInfo = value; }
            get { return ourMoreInfo; }
        }
        /// <summary>
        /// Metodo che popola una struttura dati a partire da un nodo xml in input
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theExternalMetadata">Oggetto di destinazione</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        public static bool Create(XmlNode theXmlNode, out ExternalMetadata theExternalMetadata, out string theErrorMessage)
        {
            // Failures come back as false with the exception message and theExternalMetadata null,
            // never thrown.
            try
            {
                theErrorMessage = null;
                // Leggo i nodi figli
                XmlNodeList theExternalMetadataNodes = theXmlNode.ChildNodes;
                // Temporaneo per identificatori
                XmlNode tempID = null;
                // For each child the last occurrence wins if repeated. None of these children is
                // collected as a list.
                XmlNode tempPath = null;
                XmlNode tempHash = null;
                XmlNode tempMoreInfo = null;

                // Leggo tutti i nodi e li smisto nei relativi associativi variabili temporanee
                foreach (XmlNode tempNode in theExternalMetadataNodes)
                {
                    // Verifico l'identificatore
                    switch (tempNode.NodeType)
                    {
                        // Node element
                        case XmlNodeType.Element:
                            {
                                // ID
                                if (tempNode.Name == "sincro:ID")
                                {
                                    tempID = tempNode;
                                }
                                // Path
                                if (tempNode.Name == "sincro:Path")
                                {
                                    tempPath = tempNode;
                                }
                                // Hash
                                if (tempNode.Name == "sincro:Hash")
                                {
                                    tempHash = tempNode;
                                }
                                // MoreInfo
                                if (tempNode.Name == "sincro:MoreInfo")
                                {
                                    tempMoreInfo = tempNode;
                                }
                                // Matching is on the "sincro"-prefixed name. Non-element nodes are
                                // ignored.
                                break;
                            }
                    }
                }
                // Inizializzo la struttura ID e se ha fatto errore esco segnalandolo
                Identifier tempIdentifier = null;
                // Identifier.Create is called even when no ID element was found. Its handling of
                // null decides the outcome.
                if (!Identifier.Create(tempID, out tempIdentifier, out theErrorMessage))
                {
                    theExternalMetadata = null;
                    return false;
                }
                // Leggo il path
                string tempStringPath = null;
                if (tempPath != null)
                {
                    tempStringPath = tempPath.InnerText;
                }
                // Inizializzo la struttura Hash e se ha fatto errore esco segnalandolo
                Hash tempHashValue = null;
                // Hash.Create is called even without a Hash element. It reads the node directly,
                // so a missing Hash makes this call fail with that message.
                if (!Hash.Create(tempHash, out tempHashValue, out theErrorMessage))
                {
                    theExternalMetadata = null;
                    return false;
                }
                // Inizializzo la struttura MoreInfo e se ha fatto errore esco segnalandolo
                MoreInfo tempMoreInfoValue = null;
                if (tempMoreInfo != null)
                {
                    if (!MoreInfo.Create(tempMoreInfo, out tempMoreInfoValue, out theErrorMessage))
                    {
                        theExternalMetadata = null;
                        return false;
                    }
                }
                // Verifico la presenza dell'attributo encoding
                string tempEncoding = null;
                // Encoding and extension are optional attributes, looked up by prefixed name. When
                // absent they stay null.
                if (theXmlNode.Attributes["sincro:encoding"] != null)
                {
                    tempEncoding = theXmlNode.Attributes["sincro:encoding"].Value;
                }
                // Verifico la presenza dell'attributo extension
                string tempExternsion = null;
                if (theXmlNode.Attributes["sincro:extension"] != null)
                {
                    tempExternsion = theXmlNode.Attributes["sincro:extension"].Value;
                }
                // Popolo l'oggetto finale
                theExternalMetadata = new ExternalMetadata();
                theExternalMetadata.Encoding = tempEncoding;
                theExternalMetadata.Extension = tempExternsion;
                theExternalMetadata.Identifier = tempIdentifier;
                theExternalMetadata.Path = tempStringPath;
                theExternalMetadata.Hash = tempHashValue;
                theExternalMetadata.MoreInfo = tempMoreInfoValue;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theExternalMetadata = null;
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
                // Inizializzo il messaggio stringa binaria di errore
                theErrorMessage = null;
                // Creo l'elemento ExternalMetadata
                theXmlNode = theXmlDocument.CreateElement("sincro", "ExternalMetadata", "http://www.uni.com/U3011/sincro-v2/");
                // Creo l'elemento ID sulla base dell'oggetto
                Identifier tempID = Identifier;
                XmlNode tempNodeID = null;
                // Se c'è stato errore, segnalo
                if (!tempID.CreateNode(theXmlDocument, out tempNodeID,out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                // Creo l'elemento Path se presente
                XmlNode tempNodePath = theXmlDocument.CreateElement("sincro", "Path", "http://www.uni.com/U3011/sincro-v2/");
                if (Path != null && Path != "")
                {
                    tempNodePath.InnerText= Path;
                }
                // Creo l'elemento Hash sulla base dell'oggetto
                Hash tempHash = Hash;
                XmlNode tempNodeHash = null;
                // Se c'è stato errore, segnalo
                if (!tempHash.CreateNode(theXmlDocument, out tempNodeHash, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                // Creo l'elemento More info sulla base dell'oggetto
                XmlNode tempNodeMoreInfo = null;
                // Se c'è stato errore segnalo, ma solo se MoreInfo è definito
                if (this.MoreInfo!=null)
                {
                    if (!MoreInfo.CreateNode(theXmlDocument, out tempNodeMoreInfo, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }
                // Aggiungo tutti i nodi al nodo principale. MoreInfo e Path alla fine se esistono
                theXmlNode.AppendChild(tempNodeID);
                theXmlNode.AppendChild(tempNodePath);
                theXmlNode.AppendChild(tempNodeHash);
                //Aggiungo il moreinfo solo se definito
                if (MoreInfo != null)
                {
                    theXmlNode.AppendChild(tempNodeMoreInfo);
                }
                // Verifico l'attributo encoding
                XmlAttribute tempEncoding = theXmlDocument.CreateAttribute("sincro", "encoding", "http://www.uni.com/U3011/sincro-v2/");
                // Attributes are appended only when non-null. An empty string is still written.
                tempEncoding.Value = Encoding;
                if (Encoding != null)
                {
                    theXmlNode.Attributes.Append(tempEncoding);
                }
                // Verifico l'attributo extension
                XmlAttribute tempExtension = theXmlDocument.CreateAttribute("sincro", "extension", "http://www.uni.com/U3011/sincro-v2/");
                tempExtension.Value = Extension;
                if (Extension != null)
                {
                    theXmlNode.Attributes.Append(tempExtension);
                }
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
