/*
 * Maps a sincro:Submitter element of the v2 namespace to and from a Submitter. This Agent subtype
 * carries an agentType attribute, a mandatory name, optional identifiers, relevant documents and
 * optional extra information. Create reads the attribute first and sorts the children by qualified
 * name in a single pass. It then hands each child to its type's Create in the order name,
 * identifiers, documents, extra info, stopping at the first failure. CreateNode builds all child
 * nodes in that same order before attaching any, adds agentType and appends the children in order.
 * Errors come back as false with a message.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{

    public class Submitter : Agent
    {
        /// <summary>
        /// Returns true with a populated Submitter, or false with theSubmitter null and the failing
        /// step's message; exceptions are caught and reported the same way.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out Submitter theSubmitter, out string theErrorMessage)
        {
            try
            {
                //create Agent
                theErrorMessage = null;

                //-----------attributes-----
                string strAgentType = theXmlNode.Attributes["sincro:agentType"].Value;

                //-----------ChildNodes-----  

                XmlNodeList lstNodes = theXmlNode.ChildNodes;

                XmlNode oNodeAgentName = null;
                List<XmlNode> oNodesAgentIDs = null;
                List<XmlNode> oNodesRelevantDocument = null;
                XmlNode oNodeMoreInfo = null;


                // Only element children with the sincro prefix are recognised. AgentID and
                // RelevantDocument may repeat and are collected in document order, while a
                // repeated AgentName or MoreInfo keeps the last one.
                foreach (XmlNode oNode in lstNodes)
                {
                    if (oNode.NodeType == XmlNodeType.Element)
                    {
                        if (oNode.Name == "sincro:AgentName")
                        {
                            oNodeAgentName = oNode;
                        }
                        else if (oNode.Name == "sincro:AgentID")
                        {
                            if (oNodesAgentIDs == null)
                            {
                                oNodesAgentIDs = new List<XmlNode>();
                            }

                            oNodesAgentIDs.Add(oNode);
                        }
                        else if (oNode.Name == "sincro:RelevantDocument")
                        {
                            if (oNodesRelevantDocument == null)
                            {
                                oNodesRelevantDocument = new List<XmlNode>();
                            }

                            oNodesRelevantDocument.Add(oNode);
                        }
                        else if (oNode.Name == "sincro:MoreInfo")
                        {
                            oNodeMoreInfo = oNode;
                        }
                    }
                }


                //mandatory AgentName
                AgentName AgentName = null;
                // The name node is passed even when none was found, which leaves a missing name to
                // AgentName.Create.
                if (!AgentName.Create(oNodeAgentName, out AgentName, out theErrorMessage))
                {
                    theSubmitter = null;
                    return false;
                }

                //optional AgentIDs
                List<AgentID> lstAgentIDs = null;
                // With no AgentID children, lstAgentIDs stays null rather than becoming empty.
                if (oNodesAgentIDs != null && oNodesAgentIDs.Count > 0)
                {
                    lstAgentIDs = new List<AgentID>();
                    foreach (XmlNode oNodeAgentID in oNodesAgentIDs)
                    {
                        AgentID AgentID = null;
                        if (!AgentID.Create(oNodeAgentID, out AgentID, out theErrorMessage))
                        {
                            theSubmitter = null;
                            return false;
                        }

                        lstAgentIDs.Add(AgentID);
                    }
                }

                //mandatory RelevantDocument
                List<RelevantDocument> lstRelevantDocument = new List<RelevantDocument>();
                // RelevantDocument is required: with no such children oNodesRelevantDocument is
                // null, iterating it throws, and the catch returns false. Example: two
                // RelevantDocument children give a two-item list in document order.
                foreach (XmlNode oNodeRelevantDocument in oNodesRelevantDocument)
                {
                    RelevantDocument RelevantDocument = null;
                    if (!RelevantDocument.Create(oNodeRelevantDocument, out RelevantDocument, out theErrorMessage))
                    {
                        theSubmitter = null;
                        return false;
                    }

                    lstRelevantDocument.Add(RelevantDocument);
                }

                //optional MoreInfo
                MoreInfo MoreInfo = null;
                if (oNodeMoreInfo != null)
                {
                    if (!MoreInfo.Create(oNodeMoreInfo, out MoreInfo, out theErrorMessage))
                    {
                        theSubmitter = null;
                        return false;
                    }
                }


                //All ok, Create Agent
                theSubmitter = new Submitter();

                // agentType is kept as raw text, not parsed into an enum. A missing attribute has
                // already failed the method when it was first read, before any child was examined.
                theSubmitter.AgentType = strAgentType;
                theSubmitter.AgentName = AgentName;
                theSubmitter.AgentIDs = lstAgentIDs;
                theSubmitter.RelevantDocuments = lstRelevantDocument;
                theSubmitter.MoreInfo = MoreInfo;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theSubmitter = null;

                return false;
            }
        }


        /// <summary>
        /// Returns a detached element for the caller to append, or false on the first child that
        /// fails or on any exception.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "Submitter", "http://www.uni.com/U3011/sincro-v2/");

                //mandatory AgentName
                XmlNode oNodeAgentName = null;
                if (!AgentName.CreateNode(theXmlDocument, out oNodeAgentName, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //optional AgentIDs
                List<XmlNode> lstNodesAgentIDs = new List<XmlNode>();
                if (AgentIDs != null)
                {
                    foreach (AgentID AgentID in AgentIDs)
                    {
                        XmlNode oNodeAgentID = null;
                        if (!AgentID.CreateNode(theXmlDocument, out oNodeAgentID, out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }

                        lstNodesAgentIDs.Add(oNodeAgentID);
                    }
                }

                //mandatory RelevantDocument
                List<XmlNode> lstNodesRelevantDocuments = new List<XmlNode>();
                // RelevantDocuments is not null-checked, so a Submitter without that list ends in
                // an exception and a false result; an empty list is accepted and writes no
                // documents.
                foreach (RelevantDocument RelevantDocument in RelevantDocuments)
                {
                    XmlNode oNodeRelevantDocument = null;
                    if (!RelevantDocument.CreateNode(theXmlDocument, out oNodeRelevantDocument, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }

                    lstNodesRelevantDocuments.Add(oNodeRelevantDocument);
                }

                //optional MoreInfo
                XmlNode oNodeMoreInfo = null;
                if (MoreInfo != null)
                {
                    if (!MoreInfo.CreateNode(theXmlDocument, out oNodeMoreInfo, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }


                //Attribute
                XmlAttribute oAttrAgentType = theXmlDocument.CreateAttribute("sincro", "agentType", "http://www.uni.com/U3011/sincro-v2/");
                // agentType is always attached, with whatever text AgentType holds.
                oAttrAgentType.Value = AgentType;

                
                //Append Attributes
                theXmlNode.Attributes.Append(oAttrAgentType);

                //Append child nodes
                theXmlNode.AppendChild(oNodeAgentName);

                // Children are appended in name, identifiers, documents, MoreInfo order, whatever
                // order Create read them in.
                if (AgentIDs != null)
                {
                    foreach (XmlNode oNodeAgentID in lstNodesAgentIDs)
                    {
                        theXmlNode.AppendChild(oNodeAgentID);
                    }
                }

                foreach (XmlNode oNodeRelevantDocument in lstNodesRelevantDocuments)
                    theXmlNode.AppendChild(oNodeRelevantDocument);

                if (this.MoreInfo != null)
                    theXmlNode.AppendChild(oNodeMoreInfo);

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theXmlNode = null;

                return false;
            }
        }

    }

}
