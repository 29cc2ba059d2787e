using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Holder is an Agent with an added holderRole attribute. AgentType, AgentName, AgentIDs,
    /// RelevantDocuments and MoreInfo come from Agent.
    /// </summary>
    public class Holder : Agent
    {
        /// <summary>
        /// object value for the preservation holder
        /// </summary>
        private string ourHolderRole = null;

        /// <summary>
        /// HolderRole maps to the sincro:holderRole attribute. It is always written, even when
        /// null.
        /// </summary>
        public string HolderRole
        {
            set { ourHolderRole = value; }
            get { return ourHolderRole; }
        }

        /// <summary>
        /// Metodo che popola una struttura dati a partire da un nodo xml in input
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml</param>
        /// <param name="theHolder">Oggetto di destinazione</param>
        /// <param name="theErrorMessage">Stringa binaria contenente l'errore durante la creazione del nodo</param>
        /// <returns>Ritorna True in caso di successo, False in caso di fallimento</returns>
        internal static bool Create(XmlNode theXmlNode, out Holder theHolder, out string theErrorMessage)
        {
            // Errors, including missing required attributes, become a false return with the
            // exception message and theHolder null.
            try
            {
                // agentType and holderRole are read without presence checks. If either attribute
                // is missing, the exception is caught and Create returns false.
                theErrorMessage = null;
                // Verifico la presenza dell'attributo agent type
                string tempAgentType = theXmlNode.Attributes["sincro:agentType"].Value;
                // Verifico la presenza dell'attributo holder role
                string tempHolderRole = theXmlNode.Attributes["sincro:holderRole"].Value;
                // Leggo i nodi figli
                XmlNodeList theChildNodes = theXmlNode.ChildNodes;
                XmlNode tempAgentName = null;
                List<XmlNode> tempAgentIDs = null;
                List<XmlNode> tempRelevantDocuments = null;
                XmlNode tempMoreInfo = null;
                // Leggo tutti i nodi e li smisto nei relativi dati temporanei
                foreach (XmlNode tempNode in theChildNodes)
                {
                    // Verifico il tipo del nodo
                    switch (tempNode.NodeType)
                    {
                        // Node element
                        case XmlNodeType.Element:
                            {
                                // AgentName
                                if (tempNode.Name == "sincro:AgentName")
                                {
                                    tempAgentName = tempNode;
                                }
                                // AgentID
                                if (tempNode.Name == "sincro:AgentID")
                                {
                                    // AgentID nodes are collected in document order, lazily. With
                                    // none present, AgentIDs stays null.
                                    if (tempAgentIDs == null)
                                        tempAgentIDs = new List<XmlNode>();
                                    tempAgentIDs.Add(tempNode);
                                }
                                // RelevantDocument
                                if (tempNode.Name == "sincro:RelevantDocument")
                                {
                                    if (tempRelevantDocuments == null)
                                        tempRelevantDocuments = new List<XmlNode>();
                                    tempRelevantDocuments.Add(tempNode);
                                }
                                // Only the last MoreInfo is kept if the element is repeated, and
                                // the same holds for AgentName.
                                if (tempNode.Name == "sincro:MoreInfo")
                                {
                                    tempMoreInfo = tempNode;
                                }
                                break;
                            }
                    }
                }
                // Inizializzo agentname
                AgentName tempAgentNameValue = null;
                // AgentName.Create is called even when no AgentName element exists. Its handling
                // of a null node decides whether the holder fails.
                if (!AgentName.Create(tempAgentName, out tempAgentNameValue, out theErrorMessage))
                {
                    theHolder = null;
                    return false;
                }
                // Inizializzo agentid
                List<AgentID> tempAgentIDValue = null;
                // The Count check is redundant with lazy creation, but it guarantees AgentIDs is
                // either null or non-empty.
                if (tempAgentIDs != null && tempAgentIDs.Count > 0)
                {
                    tempAgentIDValue = new List<AgentID>();
                    foreach (XmlNode theNode in tempAgentIDs)
                    {
                        AgentID tempIDValue = null;
                        if (!AgentID.Create(theNode, out tempIDValue, out theErrorMessage))
                        {
                            theHolder = null;
                            return false;
                        }
                        tempAgentIDValue.Add(tempIDValue);
                    }
                }
                // Inizializzo il tempRelevantDocumentsValue
                List<RelevantDocument> tempRelevantDocumentsValue = new List<RelevantDocument>();
                foreach (XmlNode tempNode in tempRelevantDocuments ?? new List<XmlNode>())
                {
                    RelevantDocument tempRelevantDocument = null;
                    if (!RelevantDocument.Create(tempNode, out tempRelevantDocument, out theErrorMessage))
                    {
                        theHolder = null;
                        return false;
                    }
                    tempRelevantDocumentsValue.Add(tempRelevantDocument);
                }
                // Inizializzo moreinfo
                MoreInfo tempMoreInfoValue = null;
                if (tempMoreInfo != null)
                {
                    if (!MoreInfo.Create(tempMoreInfo, out tempMoreInfoValue, out theErrorMessage))
                    {
                        theHolder = null;
                        return false;
                    }
                }
                // Popolo l'oggetto finale
                theHolder = new Holder();
                theHolder.AgentType = tempAgentType;
                theHolder.HolderRole = tempHolderRole;
                theHolder.AgentName = tempAgentNameValue;
                theHolder.AgentIDs = tempAgentIDValue;
                theHolder.RelevantDocuments = tempRelevantDocumentsValue;
                theHolder.MoreInfo = tempMoreInfoValue;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = Ex.Message;
                theHolder = null;
                return false;
            }
        }

        /// <summary>
        /// CreateNode follows the same convention: false plus a message on failure, never an
        /// exception.
        /// </summary>
        internal bool CreateNode(XmlDocument xmlDocument, out XmlNode xmlNode, out string errorMessage)
        {
            try
            {
                errorMessage = null;
                // Creo l'elemento holder
                xmlNode = xmlDocument.CreateElement("sincro", "Holder", "http://www.uni.com/U3011/sincro-v2/");
                // Creo l'elemento AgentName
                XmlNode tempNodeAgentName = null;
                // AgentName is required on output, because it is dereferenced without a null
                // check.
                if (!this.AgentName.CreateNode(xmlDocument, out tempNodeAgentName, out errorMessage))
                {
                    xmlDocument = null;
                    return false;
                }
                // Creo la lista di nodi di ognuno degli AgentID sulla base degli oggetti
                List<XmlNode> tempNodeAgentIDs = new List<XmlNode>();
                // AgentIDs may be null and then nothing is written. RelevantDocuments, by
                // contrast, is iterated directly.
                if (AgentIDs != null)
                {
                    foreach (AgentID tempAgentID in AgentIDs)
                    {
                        XmlNode tempNodeAgentID = null;
                        // Se c'è stato errore, segnalo
                        if (!tempAgentID.CreateNode(xmlDocument, out tempNodeAgentID, out errorMessage))
                        {
                            xmlDocument = null;
                            return false;
                        }
                        tempNodeAgentIDs.Add(tempNodeAgentID);
                    }
                }
                // Lista di nodi di ogni Relevant document presente sulla base degli oggetti
                List<XmlNode> tempNodeRelevantDocument = new List<XmlNode>();
                foreach (RelevantDocument tempDocument  in RelevantDocuments)
                {
                    XmlNode tempNodeDocument = null;
                    // Se c'è stato errore, segnalo
                    if (!tempDocument.CreateNode(xmlDocument, out tempNodeDocument, out errorMessage))
                    {
                        xmlDocument = null;
                        return false;
                    }
                    tempNodeRelevantDocument.Add(tempNodeDocument);
                }
                // Creo l'elemento More info sulla base dell'oggetto
                XmlNode tempNodeMoreInfo = null;
                // Se c'è stato errore segnalo, ma solo se MoreInfo è definito
                if (MoreInfo != null)
                {
                    if (!MoreInfo.CreateNode(xmlDocument, out tempNodeMoreInfo, out errorMessage))
                    {
                        xmlDocument = null;
                        return false;
                    }
                }
                // Verifico l'attributo agentType
                XmlAttribute tempAgentType = xmlDocument.CreateAttribute("sincro", "agentType", "http://www.uni.com/U3011/sincro-v2/");
                // Both attributes are always appended, even when their values are null.
                tempAgentType.Value = AgentType;
                xmlNode.Attributes.Append(tempAgentType);
                // Verifico l'attributo holderRole
                XmlAttribute tempName = xmlDocument.CreateAttribute("sincro", "holderRole", "http://www.uni.com/U3011/sincro-v2/");
                tempName.Value = HolderRole;
                xmlNode.Attributes.Append(tempName);

                // Aggiungo tutti i nodi al nodo principale. MoreInfo alla fine se esiste
                // Output order is AgentName, then the AgentIDs, the RelevantDocuments, and
                // MoreInfo last. Create accepts any order, so reading does not depend on this.
                xmlNode.AppendChild(tempNodeAgentName);
                if (AgentIDs != null)
                {
                    foreach (XmlNode tempNodeAgentID in tempNodeAgentIDs)
                    {
                        xmlNode.AppendChild(tempNodeAgentID);
                    }
                }
                foreach (XmlNode tempNode in tempNodeRelevantDocument)
                {
                    xmlNode.AppendChild(tempNode);
                }
                if (MoreInfo!=null)
                {
                    xmlNode.AppendChild(tempNodeMoreInfo);
                }
                return true;
            }
            catch (Exception Ex)
            {
                errorMessage = Ex.Message;
                xmlNode = null;
                return false;
            }
        }
    }
}
