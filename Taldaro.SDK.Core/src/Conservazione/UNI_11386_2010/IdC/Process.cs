/*
 * Maps the sincro:Process element: a list of Agent entries, a TimeReference, and optional
 * LawAndRegulations and MoreInfo parts. Create sorts the children by name in one pass, then builds
 * each part through its own factory, calling the optional factories only when their node exists.
 * The Process itself is assembled only after every part has succeeded. CreateNode serializes every
 * part first and only then appends them in the fixed order Agents, TimeReference,
 * LawAndRegulations, MoreInfo. Any nested failure or exception ends the call with false and an
 * error message.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{

    public class Process
    {

        /// <summary>
        /// Agents starts as an empty list and TimeReference as a new instance, so a fresh Process
        /// can be serialized without setting them. LawAndRegulations and MoreInfo default to null
        /// and are then omitted.
        /// </summary>
        private List<Agent> ourAgents = new List<Agent>();
        private TimeReference ourTimeReference = new TimeReference();
        private LawAndRegulations ourLawAndRegulations;
        private MoreInfo ourMoreInfo;

        public List<Agent> Agents
        {
            get { return ourAgents; }
            set { ourAgents = value; }
        }

        public TimeReference TimeReference
        {
            get { return ourTimeReference; }
            set { ourTimeReference = value; }
        }

        public LawAndRegulations LawAndRegulations
        {
            get { return ourLawAndRegulations; }
            set { ourLawAndRegulations = value; }
        }

        public MoreInfo MoreInfo
        {
            get { return ourMoreInfo; }
            set { ourMoreInfo = value; }
        }

        /// <summary>
        /// Returns true and a complete Process, or false with theProcess null and the message of
        /// the failing step.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out Process theProcess, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                // Created lazily on the first Agent child, so it stays null when the element has
                // none.
                List<XmlNode> myAgentNodeList = null;
                XmlNode myTimeReferenceNode = null;
                XmlNode myLawAndRegulationsNode = null;
                XmlNode myMoreInfoNode = null;
                // Only element children are matched, and unknown names are ignored. For the
                // single-valued parts, a repeated element replaces the earlier one, while every
                // Agent is kept in document order.
                foreach (XmlNode myXmlNode in myChildNodes)
                {
                    if (myXmlNode.NodeType == XmlNodeType.Element)
                    {
                        if (myXmlNode.Name == "sincro:Agent")
                        {
                            if (myAgentNodeList == null)
                            {
                                myAgentNodeList = new List<XmlNode>();
                            }
                            myAgentNodeList.Add(myXmlNode);
                        }
                        else if(myXmlNode.Name == "sincro:TimeReference")
                        {
                            myTimeReferenceNode = myXmlNode;
                        }
                        else if(myXmlNode.Name == "sincro:LawAndRegulations")
                        {
                            myLawAndRegulationsNode = myXmlNode;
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
                List<Agent> myAgents = new List<Agent>();
                // At least one Agent is needed. With none, the list above is null, the foreach
                // throws, and the catch returns false with the exception's message.
                foreach (XmlNode myAgentNode in myAgentNodeList)
                {
                    Agent myAgent = null;
                    if(!Agent.Create(myAgentNode, out myAgent, out theErrorMessage))
                    {
                        theProcess = null;
                        return false;
                    }
                    myAgents.Add(myAgent);
                }
                TimeReference myTimeReference = null;
                // myTimeReferenceNode can be null here; whether that is accepted is up to
                // TimeReference.Create.
                if (!TimeReference.Create(myTimeReferenceNode, out myTimeReference, out theErrorMessage))
                {
                    theProcess = null;
                    return false;
                }
                // LawAndRegulations and MoreInfo are parsed only when present, and stay null
                // otherwise.
                LawAndRegulations myLawAndRegulations = null;
                if(myLawAndRegulationsNode != null)
                {
                    if (!LawAndRegulations.Create(myLawAndRegulationsNode, out myLawAndRegulations, out theErrorMessage))
                    {
                        theProcess = null;
                        return false;
                    }
                }
                MoreInfo myMoreInfo = null;
                if (myMoreInfoNode != null)
                {
                    if (!MoreInfo.Create(myMoreInfoNode, out myMoreInfo, out theErrorMessage))
                    {
                        theProcess = null;
                        return false;
                    }
                }
                theProcess = new Process();
                theProcess.Agents = myAgents;
                theProcess.TimeReference = myTimeReference;
                theProcess.LawAndRegulations = myLawAndRegulations;
                theProcess.MoreInfo = myMoreInfo;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theProcess = null;
                return false;
            }
        }


        /// <summary>
        /// Agents and TimeReference must be non-null, since both are dereferenced. An empty Agents
        /// list simply writes no Agent elements.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "Process", "http://www.uni.com/U3011/sincro/");
                // Each agent's node is collected first, so if any agent fails, nothing has been
                // appended yet.
                List<XmlNode> myAgentXmlNodeList = new List<XmlNode>();
                foreach (Agent myAgent in this.Agents)
                {
                    XmlNode myAgentXmlNode = null;
                    if (!myAgent.CreateNode(theXmlDocument, out myAgentXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    myAgentXmlNodeList.Add(myAgentXmlNode);
                }
                TimeReference myTimeReference = this.TimeReference;
                XmlNode myTimeReferenceXmlNode = null;
                if (!myTimeReference.CreateNode(theXmlDocument, out myTimeReferenceXmlNode, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }
                XmlNode myLawAndRegulationsXmlNode = null;
                if (this.LawAndRegulations != null)
                {
                    if (!this.LawAndRegulations.CreateNode(theXmlDocument, out myLawAndRegulationsXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }
                XmlNode myMoreInfoXmlNode = null;
                if (this.MoreInfo != null)
                {
                    if (!this.MoreInfo.CreateNode(theXmlDocument, out myMoreInfoXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }
                // Appending only after all serialization fixes the child order, regardless of the
                // order in which the parts were built.
                foreach(XmlNode myAgentXmlNode in myAgentXmlNodeList)
                {
                    theXmlNode.AppendChild(myAgentXmlNode);
                }
                theXmlNode.AppendChild(myTimeReferenceXmlNode);
                if (this.LawAndRegulations != null)
                {
                    theXmlNode.AppendChild(myLawAndRegulationsXmlNode);
                }
                if (this.MoreInfo != null)
                {
                    theXmlNode.AppendChild(myMoreInfoXmlNode);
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
