/*
 * Reads an AuthorizedSigner element into this object through Create and writes it back out through
 * CreateNode, handing each child element to its own type's Create or CreateNode. Create scans the
 * element's children once and sorts them by qualified name. It then parses the required AgentName,
 * the AgentIDs, the RelevantDocuments and the optional MoreInfo in that order, and stops at the
 * first child that fails. CreateNode builds every child node first, then adds the attributes and
 * appends the children. Both methods report failure as false plus a message, and they turn thrown
 * exceptions into that same result.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe con modello dati per l'elemento AuthorizedSigner:<br/>
    /// - Container.PreservationDescriptionInformation.Agents.AuthorizedSigner<br/>
    /// </summary>
    public class AuthorizedSigner : Agent
    {

        /// <summary>
        /// Backing field for SignerRole: null when the signerRole attribute was absent on read, and
        /// CreateNode then leaves that attribute out on write.
        /// </summary>
        private string ourSignerRole;

        public string SignerRole { get { return ourSignerRole; } set { ourSignerRole = value; } }

        /// <summary>
        /// agentType is required: a missing attribute throws NullReferenceException, which the
        /// catch turns into false. For repeated AgentName or MoreInfo children the last one wins,
        /// while every AgentID and RelevantDocument is kept in document order.
        /// </summary>
        internal static bool Create(
            XmlNode theXmlNode,
            out AuthorizedSigner theAuthorizedSigner,
            out string theErrorMessage)
        {
            try
            {
                // Cleared first so a successful parse returns a null message; on failure each
                // child's Create overwrites it with that child's own message.
                theErrorMessage = null;
                // Attributes are looked up by qualified name, so the prefix must be exactly
                // "sincro"; the same namespace bound to another prefix is not found.
                string anAgentType = theXmlNode.Attributes[@"sincro:agentType"].Value;
                string aSignerRole = null;
                // signerRole is optional, so this null check avoids an exception and leaves
                // aSignerRole null when the attribute is missing.
                if (theXmlNode.Attributes[@"sincro:signerRole"] != null)
                {
                    aSignerRole = theXmlNode.Attributes[@"sincro:signerRole"].Value;
                }
                XmlNodeList theChildrenXmlNode = theXmlNode.ChildNodes;
                XmlNode anAgentNameXmlNode = null;
                List<XmlNode> theAgentIDsXmlNode = null;
                List<XmlNode> theRelevantDocumentsXmlNode = null;
                XmlNode theMoreInfoXmlNode = null;
                // Text, whitespace and comment nodes are skipped, and unknown element names are
                // ignored without error; for children AgentName, AgentID, AgentID, MoreInfo this
                // yields one name node, a list of two ID nodes and one MoreInfo node.
                foreach (XmlNode anXmlNodeChild in theChildrenXmlNode)
                {
                    if (anXmlNodeChild.NodeType == XmlNodeType.Element)
                    {
                        if (anXmlNodeChild.Name == @"sincro:AgentName")
                        {
                            anAgentNameXmlNode = anXmlNodeChild;
                        }
                        else if (anXmlNodeChild.Name == @"sincro:AgentID")
                        {
                            // The list is created only on the first AgentID, so a null list means
                            // no AgentID element was seen.
                            if (theAgentIDsXmlNode == null)
                            {
                                theAgentIDsXmlNode = new List<XmlNode>();
                            }
                            theAgentIDsXmlNode.Add(anXmlNodeChild);
                        }
                        else if (anXmlNodeChild.Name == @"sincro:RelevantDocument")
                        {
                            if (theRelevantDocumentsXmlNode == null)
                            {
                                theRelevantDocumentsXmlNode = new List<XmlNode>();
                            }
                            theRelevantDocumentsXmlNode.Add(anXmlNodeChild);
                        }
                        else if (anXmlNodeChild.Name == @"sincro:MoreInfo")
                        {
                            theMoreInfoXmlNode = anXmlNodeChild;
                        }
                    }
                }
                // Obbligatori
                AgentName theAgentName = null;
                // A missing AgentName passes null to AgentName.Create, which fails, so the whole
                // signer is rejected.
                if (!AgentName.Create(anAgentNameXmlNode, out theAgentName, out theErrorMessage))
                {
                    theAuthorizedSigner = null;
                    return false;
                }
                // Facoltativi
                List<AgentID> theAgentIDs = null;
                // AgentIDs stays null, not empty, when the node has no AgentID children, which
                // overrides the empty list from Agent.
                if (theAgentIDsXmlNode != null && theAgentIDsXmlNode.Count > 0)
                {
                    theAgentIDs = new List<AgentID>();
                    // AgentIDs are parsed in document order; the first one that fails aborts the
                    // whole signer and discards those already parsed.
                    foreach (XmlNode anAgentIDXmlNode in theAgentIDsXmlNode)
                    {
                        AgentID theAgentID = null;
                        if (!AgentID.Create(
                            anAgentIDXmlNode,
                            out theAgentID,
                            out theErrorMessage))
                        {
                            theAuthorizedSigner = null;
                            return false;
                        }
                        theAgentIDs.Add(theAgentID);
                    }
                }
                // RelevantDocuments is always a list here, empty when there are none, unlike
                // AgentIDs.
                List<RelevantDocument> theRelevantDocuments = new List<RelevantDocument>();
                if (theRelevantDocumentsXmlNode != null)
                {
                    // Each RelevantDocument is parsed in document order, and any one failing
                    // rejects the signer with that document's error message.
                    foreach (XmlNode theRelevantDocumentXmlNode in theRelevantDocumentsXmlNode)
                    {
                        RelevantDocument theRelevantDocument = null;
                        if (!RelevantDocument.Create(
                            theRelevantDocumentXmlNode,
                            out theRelevantDocument,
                            out theErrorMessage))
                        {
                            theAuthorizedSigner = null;
                            return false;
                        }
                        theRelevantDocuments.Add(theRelevantDocument);
                    }
                }
                MoreInfo theMoreInfo = null;
                // The short-circuit calls MoreInfo.Create only when a MoreInfo element was found;
                // otherwise theMoreInfo stays null and is not an error.
                if (theMoreInfoXmlNode != null && !MoreInfo.Create(theMoreInfoXmlNode, out theMoreInfo, out theErrorMessage))
                {
                    theAuthorizedSigner = null;
                    return false;
                }

                // The object is built only after every child has parsed, so a failure never
                // returns a partly filled signer.
                theAuthorizedSigner = new AuthorizedSigner();

                // The parsed values are copied to the new object only here, after every child has
                // succeeded.
                theAuthorizedSigner.AgentType = anAgentType;
                theAuthorizedSigner.SignerRole = aSignerRole;
                theAuthorizedSigner.AgentName = theAgentName;
                theAuthorizedSigner.AgentIDs = theAgentIDs;
                theAuthorizedSigner.RelevantDocuments = theRelevantDocuments;
                theAuthorizedSigner.MoreInfo = theMoreInfo;

                return true;
            }
            catch (Exception e)
            {
                // The exception text, such as the one from a missing agentType, becomes the error
                // message, and the out object is null.
                theErrorMessage = e.Message;
                theAuthorizedSigner = null;
                return false;
            }

        }

        /// <summary>
        /// Every child node is built before any of them is appended, so a failure returns before
        /// the element is filled. The output order is attributes, then AgentIDs, AgentName,
        /// RelevantDocuments and MoreInfo. A null AgentName or RelevantDocuments list throws and is
        /// caught.
        /// </summary>
        internal bool CreateNode(
           XmlDocument theXmlDocument,
           out XmlNode theXmlNode,
           out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // The element uses the "sincro" prefix with the namespace URI, so its qualified
                // names match the strings that Create compares against and the output can be read
                // back.
                theXmlNode = theXmlDocument.CreateElement(
                "sincro",
                "AuthorizedSigner",
                "http://www.uni.com/U3011/sincro-v2/");

                XmlNode theAgentNameXmlNode = null;
                // Children are serialized into local nodes before anything is appended, and
                // AgentName comes first because it is required.
                if (!this.AgentName.CreateNode(theXmlDocument, out theAgentNameXmlNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                // This list stays empty when AgentIDs is null, so the later append loop adds
                // nothing in that case.
                List<XmlNode> theAgentIDsXmlNodes = new List<XmlNode>();
                if (AgentIDs != null)
                {
                    foreach (AgentID theAgentID in AgentIDs)
                    {
                        XmlNode theAgentIDXmlNode = null;
                        if (!theAgentID.CreateNode(
                            theXmlDocument,
                            out theAgentIDXmlNode,
                            out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }
                        theAgentIDsXmlNodes.Add(theAgentIDXmlNode);
                    }
                }
                List<XmlNode> theRelevantDocumentsXmlNodes = new List<XmlNode>();
                // Each RelevantDocument becomes a node in list order, which keeps the order Create
                // read them in.
                foreach (RelevantDocument theRelevantDocument in RelevantDocuments)
                {

                    XmlNode theRelevantDocumentXmlNode = null;
                    if (!theRelevantDocument.CreateNode(
                        theXmlDocument,
                        out theRelevantDocumentXmlNode,
                        out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theRelevantDocumentsXmlNodes.Add(theRelevantDocumentXmlNode);
                }
                XmlNode theMoreInfoXmlNode = null;
                // MoreInfo.CreateNode runs only when MoreInfo is set; otherwise theMoreInfoXmlNode
                // stays null and is not appended.
                if (MoreInfo != null && !MoreInfo.CreateNode(
                    theXmlDocument,
                    out theMoreInfoXmlNode,
                    out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                // Attributes use the same prefix and namespace as the element, which matches the
                // "sincro:agentType" lookup in Create.
                XmlAttribute anAttrAgentType = theXmlDocument.CreateAttribute(
                    "sincro",
                    "agentType",
                    "http://www.uni.com/U3011/sincro-v2/");
                // agentType is always written, even when AgentType is null, which then gives an
                // empty attribute.
                anAttrAgentType.Value = AgentType;
                theXmlNode.Attributes.Append(anAttrAgentType);
                // The signerRole attribute is always created, but it is appended only when
                // SignerRole is non-null, so a null role writes no attribute and Create reads that
                // back as null.
                XmlAttribute anAttrSignerRole = theXmlDocument.CreateAttribute(
                    "sincro",
                    "signerRole",
                    "http://www.uni.com/U3011/sincro-v2/");
                if (SignerRole != null)
                {
                    anAttrSignerRole.Value = SignerRole;
                    theXmlNode.Attributes.Append(anAttrSignerRole);
                }
                // AgentName comes before the AgentIDs, as the schema's sequence has them.
                theXmlNode.AppendChild(theAgentNameXmlNode);
                // When AgentIDs is null the node list is empty anyway, so this check only skips an
                // empty loop.
                if (AgentIDs != null)
                {
                    foreach (XmlNode theAgentIDXmlNode in theAgentIDsXmlNodes)
                    {
                        theXmlNode.AppendChild(theAgentIDXmlNode);
                    }
                }
                // An empty RelevantDocuments list writes no elements, and Create turns that back
                // into an empty list.
                foreach (XmlNode theRelevantDocumentXmlNode in theRelevantDocumentsXmlNodes)
                {
                    theXmlNode.AppendChild(theRelevantDocumentXmlNode);
                }
                // This matches the earlier null check, so only a node that was actually built gets
                // appended.
                if (MoreInfo != null)
                {
                    theXmlNode.AppendChild(theMoreInfoXmlNode);
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions thrown while building the nodes, such as from a null AgentName or
                // RelevantDocuments, end up here and return false with the exception's message.
                theErrorMessage = e.Message;
                theXmlNode = null;
                return false;
            }
        }

    }
}
