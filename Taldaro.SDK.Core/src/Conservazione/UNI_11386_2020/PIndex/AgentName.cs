/*
 * Wraps the agent name, which is either a name and surname or a formal name, behind the IName
 * interface. Create scans the children of an AgentName element and hands the parsing to
 * NameAndSurname.Create or FormalName.Create. CreateNode checks the runtime type of Name, hands
 * the work to that class's CreateNode and appends the result. Errors from these calls are passed
 * up unchanged through the same message parameter.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe con modello dati per l'elemento AgentName:<br/>
    /// - Container.PreservationDescriptionInformation.Agents.Agent.AgentName<br/>
    /// - Container.PreservationDescriptionInformation.Agents.ResponsibleIdentity.AgentName<br/>
    /// - Container.PreservationDescriptionInformation.Agents.RelatedAgent.AgentName<br/>
    /// - Container.PreservationDescriptionInformation.Agents.AuthorizedSigner.AgentName<br/>
    /// </summary>
    public class AgentName
    {
        private IName ourName = null;

        /// <summary>
        /// Obbligatorio
        /// </summary>
        public IName Name { get { return ourName; } set { ourName = value; } }

        internal static bool Create(
            XmlNode theXmlNode,
            out AgentName theAgentName,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Created before parsing and reset to null on every failure path, so a false
                // result never comes with a partial object.
                theAgentName = new AgentName();
                XmlNodeList aChildNodeList = theXmlNode.ChildNodes;
                XmlNode anXmlNodeNameAndSurname = null;
                XmlNode anXmlNodeFormalName = null;
                // The loop stops at the first child of either kind, so when both are present only
                // the earlier one is used; for example, a FormalName followed by a NameAndSurname
                // yields a FormalName.
                foreach (XmlNode aChildNode in aChildNodeList)
                {
                    if (aChildNode.Name == @"sincro:NameAndSurname")
                    {
                        anXmlNodeNameAndSurname = aChildNode;
                        break;
                    }
                    else if (aChildNode.Name == @"sincro:FormalName")
                    {
                        anXmlNodeFormalName = aChildNode;
                        break;
                    }
                }
                // When neither child is found, Name stays null and the method still returns true,
                // so an empty AgentName element is accepted.
                IName aName = null;
                if (anXmlNodeNameAndSurname != null)
                {
                    NameAndSurname aNameAndSurname = null;
                    // On failure the child call has already filled theErrorMessage, so that
                    // message is returned as it is.
                    if (!NameAndSurname.Create(anXmlNodeNameAndSurname, out aNameAndSurname, out theErrorMessage))
                    {
                        theAgentName = null;
                        return false;
                    }
                    aName = aNameAndSurname;
                }
                else if (anXmlNodeFormalName != null)
                {
                    FormalName aFormalName = null;
                    if (!FormalName.Create(anXmlNodeFormalName, out aFormalName, out theErrorMessage))
                    {
                        theAgentName = null;
                        return false;
                    }
                    aName = aFormalName;
                }
                theAgentName.Name = aName;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theAgentName = null;
                return false;
            }

        }

        /// <summary>
        /// Only NameAndSurname and FormalName are written; if Name is null or another IName type,
        /// an AgentName element with no children is returned with true.
        /// </summary>
        internal bool CreateNode(
            XmlDocument theXmlDocument,
            out XmlNode theXmlNode,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement(
                "sincro",
                "AgentName",
                "http://www.uni.com/U3011/sincro-v2/");
                if (Name is NameAndSurname)
                {
                    NameAndSurname aNameAndSurname = (NameAndSurname)Name;
                    XmlNode anXmlNodeNameAndSurname = null;
                    // If the child cannot be built, its message is returned with false and nothing
                    // is appended.
                    if (!aNameAndSurname.CreateNode(theXmlDocument, out anXmlNodeNameAndSurname, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(anXmlNodeNameAndSurname);
                }
                else if (Name is FormalName)
                {
                    FormalName aFormalName = (FormalName)Name;
                    XmlNode anXmlNodeFormalName = null;
                    if (!aFormalName.CreateNode(theXmlDocument, out anXmlNodeFormalName, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(anXmlNodeFormalName);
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
