using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Oggetto contenente la struttura delle informazioni del tag FileGroup dello schema PIndex
    /// </summary>
    public class FileGroup
    {
        /// <summary>
        /// Oggetto di tipo identifier per la gestione del tag ID
        /// </summary>
        private Identifier ourID = new Identifier();
        /// <summary>
        /// Proprietà che rappresenta il valore del tag ID
        /// </summary>
        public Identifier ID
        {
            // ID starts as an empty Identifier because CreateNode calls ID.CreateNode without a
            // null check.
            set { ourID = value; }
            get { return ourID; }
        }
        /// <summary>
        /// Valore della stringa binaria contenente il valore del tag label
        /// </summary>
        private string ourLabel = null;
        /// <summary>
        /// Proprietà che rappresenta il valore del tag Label
        /// </summary>
        public string Label
        {
            // Label is written only when non-null. An empty string still produces an empty Label
            // element.
            set { ourLabel = value; }
            get { return ourLabel; }
        }
        /// <summary>
        /// Valore della stringa binaria contenente il valore del tag Description
        /// </summary>
        private string ourDescription = null;
        /// <summary>
        /// Proprietà che rappresenta il valore del tag Description
        /// </summary>
        public string Description
        {
            set { ourDescription = value; }
            get { return ourDescription; }
        }
        /// <summary>
        /// Valore della lista di file contenuti nel gruppo di file
        /// </summary>
        private List<File> ourFiles = new List<File>();
        /// <summary>
        /// Proprietà che rappresenta il valore del tag File
        /// </summary>
        public List<File> Files
        {
            // Files starts as an empty list because CreateNode iterates it without a null check.
            // Assigning null makes CreateNode fail through its catch.
            set { ourFiles = value; }
            get { return ourFiles; }
        }
        /// <summary>
        /// Valore della lista di strutture contenente il valore del tag Relation
        /// </summary>
        private List<Relation> ourRelations = null;
        /// <summary>
        /// Proprietà che rappresenta il valore del tag relation
        /// </summary>
        public List<Relation> Relations
        {
            // Relations and MoreInfo are optional. Null means the element is neither present on
            // input nor written on output.
            set { ourRelations = value; }
            get { return ourRelations; }
        }
        /// <summary>
        /// Oggetto che rappresenta il valore del tag MoreInfo
        /// </summary>
        private MoreInfo ourMoreInfo = null;
        /// <summary>
        /// Proprietà che rappresenta il valore del tag MoreInfo
        /// </summary>
        public MoreInfo MoreInfo
        {
            set { ourMoreInfo = value; }
            get { return ourMoreInfo; }
        }
        /// <summary>
        /// Metodo che popola una struttura dati a partire da un nodo xml in input
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theFileGroup">Oggetto di destinazione</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        internal static bool Create(XmlNode theXmlNode, out FileGroup theFileGroup, out string theErrorMessage)
        {
            // Errors are reported as a false return with theFileGroup null and the exception
            // message, never thrown.
            try
            {
                theErrorMessage = null;
                // Leggo i nodi figli
                XmlNodeList theNodes = theXmlNode.ChildNodes;
                // Temporaneo per lista di file
                XmlNode tempID = null;
                XmlNode tempLabel = null;
                XmlNode tempDescription = null;
                // File and Relation elements are collected in document order. For ID, Label,
                // Description and MoreInfo the last occurrence wins.
                List<XmlNode> tempFiles = null;
                List<XmlNode> tempRelations = null;
                XmlNode tempMoreInfo = null;
                // Leggo tutti i nodi e li smisto nei relativi associativi variabili temporanee
                foreach (XmlNode tempNode in theNodes)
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
                                // Label
                                if (tempNode.Name == "sincro:Label")
                                {
                                    tempLabel = tempNode;
                                }
                                // Description
                                if (tempNode.Name == "sincro:Description")
                                {
                                    tempDescription = tempNode;
                                }
                                // File
                                if (tempNode.Name == "sincro:File")
                                {
                                    // The File list is created lazily on the first File element.
                                    if (tempFiles == null)
                                        tempFiles = new List<XmlNode>();
                                    tempFiles.Add(tempNode);
                                }
                                // Relation
                                if (tempNode.Name == "sincro:Relation")
                                {
                                    if (tempRelations == null)
                                        tempRelations = new List<XmlNode>();
                                    tempRelations.Add(tempNode);
                                }
                                // MoreInfo
                                if (tempNode.Name == "sincro:MoreInfo")
                                {
                                    tempMoreInfo = tempNode;
                                }
                                break;
                            }
                    }
                }
                // Inizializzo il tag identifier e se ha fatto errore ritorno in errore
                Identifier tempIdentifier = null;
                // Identifier.Create receives the ID node even when it is null. Its own handling
                // decides whether the group fails.
                if (!Identifier.Create(tempID, out tempIdentifier, out theErrorMessage))
                {
                    theFileGroup = null;
                    return false;
                }
                // Leggo il label
                string tempLabelValue = null;
                // Label and Description keep null when the element is absent, and "" when it is
                // present but empty.
                if (tempLabel != null)
                {
                    tempLabelValue = tempLabel.InnerText;
                }
                // Leggo il description
                string tempDescriptionValue = null;
                if (tempDescription != null)
                {
                    tempDescriptionValue = tempDescription.InnerText;
                }
                // Leggo la lista di file e popolo la lista risultato
                List<File> tempFilesValue = new List<File>();
                foreach (XmlNode tempNode in tempFiles)
                {
                    File tempFile = null;
                    if (!File.Create(tempNode, out tempFile, out theErrorMessage))
                    {
                        theFileGroup = null;
                        return false;
                    }

                    tempFilesValue.Add(tempFile);
                }
                // Inizializzo la lisata di Relation e se ha fatto errore esco segnalandolo
                List<Relation> tempRelationsValue = null;
                // Relations stays null when there are none, so writing the group back adds no
                // Relation elements.
                if (tempRelations != null)
                {
                    tempRelationsValue = new List<Relation>();
                    foreach (XmlNode tempNode in tempRelations)
                    {
                        Relation tempRelation = null;
                        if (!Relation.Create(tempNode, out tempRelation, out theErrorMessage))
                        {
                            theFileGroup = null;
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
                        theFileGroup = null;
                        return false;
                    }
                }
                // Popolo l'oggetto finale
                theFileGroup = new FileGroup();
                theFileGroup.ID = tempIdentifier;
                theFileGroup.Label = tempLabelValue;
                theFileGroup.Description = tempDescriptionValue;
                theFileGroup.Files = tempFilesValue;
                theFileGroup.Relations = tempRelationsValue;
                theFileGroup.MoreInfo = tempMoreInfoValue;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theFileGroup = null;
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
            try
            {
                // Inizializzo il messaggio stringa binaria di errore
                theErrorMessage = null;
                // Creo l'elemento FileGroup
                theXmlNode = theXmlDocument.CreateElement("sincro", "FileGroup", "http://www.uni.com/U3011/sincro-v2/");
                // Creo l'elemento ID sulla base dell'oggetto
                Identifier tempID = ID;
                XmlNode tempNodeID = null;
                // Se c'è stato errore, segnalo
                if (!tempID.CreateNode(theXmlDocument, out tempNodeID, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                // Creo l'elemento label se presente sulla base dell'oggetto
                XmlNode tempNodeLabel = theXmlDocument.CreateElement("sincro", "Label", "http://www.uni.com/U3011/sincro-v2/");
                if (Label != null)
                {
                    tempNodeLabel.InnerText = Label;
                }
                // Creo l'elemento description se presente sulla base dell'oggetto
                XmlNode tempNodeDescription = null;
                // Description is created only when set, unlike Label, whose element is created
                // eagerly.
                if (Description != null)
                {
                    tempNodeDescription = theXmlDocument.CreateElement("sincro", "Description", "http://www.uni.com/U3011/sincro-v2/");
                    tempNodeDescription.InnerText = Description;
                }
                // Creo la lista degli elementi File sulla base del valore in input
                List<XmlNode> tempNodeFiles = new List<XmlNode>();
                // Files are serialised in list order. The first failure stops the group and its
                // message is passed back.
                foreach (File tempFile in Files)
                {
                    XmlNode tempNodeFile = null;
                    if (!tempFile.CreateNode(theXmlDocument,out tempNodeFile ,out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    tempNodeFiles.Add(tempNodeFile);
                }
                // Creo la lista di nodi di ogni Relation presente sulla base degli oggetti
                List<XmlNode> tempNodeRelation = null;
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
                }
                // Aggiungo tutti i nodi al nodo principale. MoreInfo alla fine se esiste
                theXmlNode.AppendChild(tempNodeID);
                if (Label != null)
                {
                    theXmlNode.AppendChild(tempNodeLabel);
                }
                if (tempNodeDescription != null)
                {
                    theXmlNode.AppendChild(tempNodeDescription);
                }
                foreach (XmlNode tempNode in tempNodeFiles)
                {
                    theXmlNode.AppendChild(tempNode);
                }
                if (tempNodeRelation != null)
                {
                    foreach (XmlNode tempNode in tempNodeRelation)
                    {
                        theXmlNode.AppendChild(tempNode);
                    }
                }
                //Aggiungo il moreinfo solo se definito
                if (MoreInfo != null)
                {
                    theXmlNode.AppendChild(tempNodeMoreInfo);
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
        /// <summary>
        /// Costruttore della classe file group. Inizializza un file group vuoto
        /// </summary>
        public FileGroup()
        {
            
        }
    }
}
