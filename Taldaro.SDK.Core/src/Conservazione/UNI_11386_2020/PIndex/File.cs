using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe che identifica un singolo file
    /// </summary>
    public class File
    {
        /// <summary>
        /// Valore dell'attributo encoding che contiene la codifica utilizzata per il formato del documento contenuto
        /// </summary>
        private string ourEncoding = "binary";
        /// <summary>
        /// Proprietà che rappresenta il valore dell'attributo xml encoding
        /// </summary>
        public string Encoding
        {
            // A new File starts with Encoding "binary", but Create always assigns the parsed
            // attribute value, so a File read from XML without an encoding attribute ends up with
            // Encoding null and CreateNode then writes no encoding attribute.
            set { ourEncoding = value; }
            get { return ourEncoding; }
        }
        /// <summary>
        /// Valore dell'attributo extension che definisce l'estensione del file
        /// </summary>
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
        /// Valore dell'attributo format che descrive formalmente il formato del documento contenuto 
        /// </summary>
        private string ourFormat = null;
        /// <summary>
        /// Proprietà che rappresenta il valore dell'attributo xml format
        /// </summary>
        public string Format
        {
            set { ourFormat = value; }
            get { return ourFormat; }
        }
        /// <summary>
        /// Proprietà che contiene l'identificativo del file, oggetto di tipo identifier
        /// </summary>
        private Identifier ourID = new Identifier();
        /// <summary>
        /// Proprietà che rappresenta il valore del tag ID
        /// </summary>
        public Identifier ID
        {
            // ID starts as an empty Identifier so that CreateNode, which calls ID.CreateNode with
            // no null check, can run on a freshly constructed File. Setting it to null makes
            // CreateNode return false through its catch, with the exception message.
            set { ourID = value; }
            get { return ourID; }
        }

        /// <summary>
        /// Path is written as the text of the Path element. CreateNode always emits that element,
        /// leaving it empty when Path is null or "".
        /// </summary>
        private string ourPath = null;
        public string Path
        {
            set { ourPath = value; }
            get { return ourPath; }
        }
        /// <summary>
        /// Proprietà che rappresenta il valore del tag hash, oggetto di tipo Hash
        /// </summary>
        private Hash ourHash = new Hash();
        /// <summary>
        /// Hash also starts non-null, because CreateNode calls Hash.CreateNode unconditionally.
        /// </summary>
        public Hash Hash
        {
            set { ourHash = value; }
            get { return ourHash; }
        }
        /// <summary>
        /// Proprietà che rappresenta il valore del tag previous hash, oggetto di tipo PreviousHash
        /// </summary>
        private PreviousHash ourPreviousHash = null;
        /// <summary>
        /// PreviousHash, Relations and MoreInfo are optional. A null value means the element is
        /// neither read nor written.
        /// </summary>
        public PreviousHash PreviousHash
        {
            set { ourPreviousHash = value; }
            get { return ourPreviousHash; }
        }
        /// <summary>
        /// Proprietà che rappresenta la lista di strutture del tag relation, oggetti di tipo Relation
        /// </summary>
        private List<Relation> ourRelations = null;
        /// <summary>
        /// Relations stays null, not empty, when the source has no Relation element. This keeps a
        /// read-then-write round trip from producing anything extra.
        /// </summary>
        public List<Relation> Relations
        {
            set { ourRelations = value; }
            get { return ourRelations; }
        }
        /// <summary>
        /// Proprietà che rappresenta la struttura del tag more info, oggetto di tipo MoreInfo
        /// </summary>
        private MoreInfo ourMoreInfo;
        public MoreInfo MoreInfo
        {
            set { ourMoreInfo = value; }
            get { return ourMoreInfo; }
        }
        /// <summary>
        /// Metodo che popola una struttura dati a partire da un nodo xml in input
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theFile">Oggetto di destinazione</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        internal static bool Create(XmlNode theXmlNode, out File theFile, out string theErrorMessage)
        {
            // Errors never escape as exceptions. Any exception becomes a false return, with
            // theFile null and theErrorMessage set to the exception message.
            try
            {
                theErrorMessage = null;
                // Leggo i nodi figli
                XmlNodeList theFileElements = theXmlNode.ChildNodes;
                // Temporaneo per identificatori
                XmlNode tempID = null;
                // For the single-valued children the last occurrence wins if an element is
                // repeated. Relation is the only repeatable child here, and it keeps document
                // order.
                XmlNode tempPath = null;
                XmlNode tempHash = null;
                XmlNode tempPreviousHash = null;
                List<XmlNode> tempRelations = null;
                XmlNode tempMoreInfo = null;
                // Leggo tutti i nodi e li smisto nei relativi associativi variabili temporanee
                foreach (XmlNode tempNode in theFileElements)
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
                                // PreviousHash
                                if (tempNode.Name == "sincro:PreviousHash")
                                {
                                    tempPreviousHash = tempNode;
                                }
                                // Relation
                                if (tempNode.Name == "sincro:Relation")
                                {
                                    // The list is created lazily, only when the first Relation
                                    // element appears. With no Relation elements the later block
                                    // is skipped and Relations remains null.
                                    if (tempRelations == null)
                                        tempRelations = new List<XmlNode>();
                                    tempRelations.Add(tempNode);
                                }
                                // MoreInfo
                                if (tempNode.Name == "sincro:MoreInfo")
                                {
                                    tempMoreInfo = tempNode;
                                }
                                // Children are matched on the qualified name including the
                                // "sincro" prefix, so the same namespace bound to a different
                                // prefix is not recognised. Text, comment and whitespace nodes are
                                // ignored.
                                break;
                            }
                    }
                }
                // Inizializzo la struttura ID e se ha fatto errore esco segnalandolo
                Identifier tempIdentifier = null;
                // Identifier.Create is called even when no ID element was found. Whatever it does
                // with a null node decides whether this File fails.
                if (!Identifier.Create(tempID, out tempIdentifier, out theErrorMessage))
                {
                    theFile = null;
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
                // Hash.Create is called even without a Hash element. It reads the node's InnerText
                // directly, so a missing Hash ends in its catch and this File fails with that
                // message.
                if (!Hash.Create(tempHash, out tempHashValue, out theErrorMessage))
                {
                    theFile = null;
                    return false;
                }
                // Inizializzo la struttura PreviousHash e se ha fatto errore esco segnalandolo
                PreviousHash tempPreviousHashValue = null;
                // PreviousHash is parsed only when the element exists. When it is absent the
                // property stays null and it is not an error.
                if (tempPreviousHash != null)
                {
                    if (!PreviousHash.Create(tempPreviousHash, out tempPreviousHashValue, out theErrorMessage))
                    {
                        theFile = null;
                        return false;
                    }
                }
                // Inizializzo la lisata di Relation e se ha fatto errore esco segnalandolo
                List<Relation> tempRelationsValue = null;
                // Relations are parsed in document order. The first one that fails aborts the
                // whole File and returns its message.
                if (tempRelations != null)
                {
                    tempRelationsValue = new List<Relation>();
                    foreach (XmlNode tempNode in tempRelations)
                    {
                        Relation tempRelation = null;
                        if (!Relation.Create(tempNode, out tempRelation, out theErrorMessage))
                        {
                            theFile = null;
                            return false;
                        }
                        tempRelationsValue.Add(tempRelation);
                    }
                }
                // Inizializzo la struttura MoreInfo e se ha fatto errore esco segnalandolo
                MoreInfo tempMoreInfoValue = null;
                if (tempMoreInfo != null)
                {
                    if (!MoreInfo.Create(tempMoreInfo, out tempMoreInfoValue, out theErrorMessage))
                    {
                        theFile = null;
                        return false;
                    }
                }
                string tempEncoding = null;
                // Attributes are also looked up by their prefixed name. An absent attribute leaves
                // the value null rather than keeping the constructor defaults.
                if (theXmlNode.Attributes["sincro:encoding"] != null)
                {
                    tempEncoding = theXmlNode.Attributes["sincro:encoding"].Value;
                }

                string tempExtension = null;
                if (theXmlNode.Attributes["sincro:extension"] != null)
                {
                    tempExtension = theXmlNode.Attributes["sincro:extension"].Value;
                }

                string tempFormat = null;
                if (theXmlNode.Attributes["sincro:format"] != null)
                {
                    tempFormat = theXmlNode.Attributes["sincro:format"].Value;
                }

                // Popolo l'oggetto finale
                theFile = new File();
                theFile.Encoding = tempEncoding;
                theFile.Extension = tempExtension;
                theFile.Format = tempFormat;
                theFile.ID = tempIdentifier;
                theFile.Path = tempStringPath;
                theFile.Hash = tempHashValue;
                theFile.PreviousHash = tempPreviousHashValue;
                theFile.Relations = tempRelationsValue;
                theFile.MoreInfo = tempMoreInfoValue;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theFile = null;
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
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            // Same convention as Create: failures come back as false plus a message, never as an
            // exception.
            try
            {
                // Inizializzo il messaggio stringa binaria di errore
                theErrorMessage = null;
                // Creo l'elemento File
                theXmlNode = theXmlDocument.CreateElement("sincro", "File", "http://www.uni.com/U3011/sincro-v2/");
                // Creo l'elemento ID sulla base dell'oggetto
                Identifier tempID = ID;
                XmlNode tempNodeID = null;
                // Se c'è stato errore, segnalo
                if (!tempID.CreateNode(theXmlDocument, out tempNodeID, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                // Creo l'elemento Path se presente
                XmlNode tempNodePath = theXmlDocument.CreateElement("sincro", "Path", "http://www.uni.com/U3011/sincro-v2/");
                if (Path != null && Path != "")
                {
                    tempNodePath.InnerText = Path;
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
                // Creo l'elemento PreviousHash solo se un sotto-nodo è valorizzato
                XmlNode tempNodePreviousHash = null;
                // PreviousHash is written only when set, mirroring Create, which leaves it null
                // when the element is absent.
                if (PreviousHash != null)
                {
                    if (!PreviousHash.CreateNode(theXmlDocument, out tempNodePreviousHash, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }
                // Creo la lista di nodi di ogni Relation presente sulla base degli oggetti
                List<XmlNode> tempNodeRelation = null;
                // A null Relations list writes nothing. An empty list also writes nothing but goes
                // through the loop.
                if (Relations != null)
                {
                    tempNodeRelation = new List<XmlNode>();
                    foreach (Relation tempRelation in Relations)
                    {
                        XmlNode tempNode = null;
                        // Se c'è stato errore, segnalo
                        if (!tempRelation.CreateNode(theXmlDocument, out tempNode, out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }
                        tempNodeRelation.Add(tempNode);
                    }
                }
                // Creo l'elemento More info sulla base dell'oggetto
                XmlNode tempNodeMoreInfo = null;
                // Se c'è stato errore segnalo, ma solo se MoreInfo è definito
                if (MoreInfo != null)
                {
                    if (!MoreInfo.CreateNode(theXmlDocument, out tempNodeMoreInfo, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    // Aggiungo il MoreInfo al nodo principale
                    theXmlNode.AppendChild(tempNodeMoreInfo);
                }

                // Aggiungo tutti i nodi al nodo principale. MoreInfo e Path alla fine se esistono
                theXmlNode.AppendChild(tempNodeID);
                theXmlNode.AppendChild(tempNodePath);
                theXmlNode.AppendChild(tempNodeHash);
                if (tempNodePreviousHash != null)
                {
                    theXmlNode.AppendChild(tempNodePreviousHash);
                }
                //Aggiungo le relation
                if (tempNodeRelation != null)
                {
                    foreach (XmlNode tempRelation in tempNodeRelation)
                    {
                        theXmlNode.AppendChild(tempRelation);
                    }
                }
                //Aggiungo il moreinfo solo se definito
                if (tempNodeMoreInfo != null)
                {
                    // Appending a node that is already a child moves it to the end, so MoreInfo
                    // ends up last even though it was appended earlier.
                    theXmlNode.AppendChild(tempNodeMoreInfo);
                }

                // Verifico l'attributo encoding
                XmlAttribute tempEncoding = theXmlDocument.CreateAttribute("sincro", "encoding", "http://www.uni.com/U3011/sincro-v2/");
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

                // Verifico l'attributo format
                XmlAttribute tempFormat = theXmlDocument.CreateAttribute("sincro", "format", "http://www.uni.com/U3011/sincro-v2/");
                tempFormat.Value = Format;
                if (Format != null)
                {
                    theXmlNode.Attributes.Append(tempFormat);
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
