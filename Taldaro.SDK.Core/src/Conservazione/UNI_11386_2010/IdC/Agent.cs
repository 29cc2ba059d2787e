/*
 * Maps a sincro:Agent XML element to and from an Agent object that holds a type, a role, optional
 * other-role text, a mandatory name, optional identifiers and optional extra information. Create
 * scans the element's children once and sorts them by qualified name. It then passes each child to
 * that type's own Create in the order name, identifiers, extra info. Only after all of these
 * succeed does it read the attributes and build the object. CreateNode goes the other way: it
 * builds every child node first, then adds the role, otherRole and type attributes and appends the
 * children in the same order. Both methods report failure through a false return and an error
 * message rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    #region Agent

    public class Agent
    {
        private AgentTypes ourType;
        /// <summary>
        /// Defaults to PreservationManager for objects built in code; Create always overwrites it
        /// with the parsed role attribute.
        /// </summary>
        private AgentRoles ourRole = AgentRoles.PreservationManager;
        private string ourOtherRole;
        private AgentName ourAgentName;
        /// <summary>
        /// Starts as an empty list, but Create replaces it with null when the element has no
        /// sincro:Agent_ID children, so readers must handle both null and empty.
        /// </summary>
        private List<Agent_ID> ourAgent_IDs = new List<Agent_ID>();
        private MoreInfo ourMoreInfo;

        ///<remarks/>
        public AgentTypes Type
        {
            get
            {
                return ourType;
            }

            set
            {
                ourType = value;
            }
        }


        ///<remarks/>
        public AgentRoles Role
        {
            get
            {
                return ourRole;
            }

            set
            {
                ourRole = value;
            }
        }


        ///<remarks/>
        public string OtherRole
        {
            get
            {
                return ourOtherRole;
            }

            set
            {
                ourOtherRole = value;
            }
        }


        ///<remarks/>
        public AgentName AgentName
        {
            get
            {
                return ourAgentName;
            }

            set
            {
                ourAgentName = value;
            }
        }


        ///<remarks/>
        public List<Agent_ID> Agent_IDs
        {
            get
            {
                return ourAgent_IDs;
            }

            set
            {
                ourAgent_IDs = value;
            }
        }


        ///<remarks/>
        public MoreInfo MoreInfo
        {
            get
            {
                return ourMoreInfo;
            }

            set
            {
                ourMoreInfo = value;
            }
        }

        /// <summary>
        /// CreateNode writes these member names verbatim as the role attribute, and Enum.Parse in
        /// Create needs the attribute text to match one of them exactly.
        /// </summary>
        public enum AgentRoles
        {
            Delegate,
            Operator,
            PreservationManager,
            PublicOfficer,
            OtherRole
        }

        /// <summary>
        /// The lower-case member names are the literal attribute values, and Enum.Parse is called
        /// without ignoreCase, so 'Person' would not parse.
        /// </summary>
        public enum AgentTypes
        {
            person,
            organization
        }



        /// <summary>
        /// Returns true with a populated Agent, or false with theAgent null and theErrorMessage
        /// set. Any exception, including one from a missing attribute, is caught and turned into
        /// that false result.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out Agent theAgent, out string theErrorMessage)
        {
            try
            {
                //create Agent
                theErrorMessage = null;

                //-----------ChildNodes-----  
  
                XmlNodeList lstNodes = theXmlNode.ChildNodes;

                XmlNode oNodeAgentName = null;
                List<XmlNode> oNodesAgent_IDs = null;
                XmlNode oNodeMoreInfo = null;

                // Children are matched on their qualified name, so they are recognised only when
                // written with the sincro prefix. Other elements, text and comments are ignored,
                // and a repeated AgentName or MoreInfo keeps the last one seen.
                foreach (XmlNode oNode in lstNodes)
                {
                    if (oNode.NodeType == XmlNodeType.Element)
                    {
                        if (oNode.Name == "sincro:AgentName")
                        {
                            oNodeAgentName = oNode;
                        }
                        else if (oNode.Name == "sincro:Agent_ID")
                        {
                            if (oNodesAgent_IDs == null)
                            {
                                oNodesAgent_IDs = new List<XmlNode>();
                            }

                            oNodesAgent_IDs.Add(oNode);
                        }
                        else if (oNode.Name == "sincro:MoreInfo")
                        {
                            oNodeMoreInfo = oNode;
                        }
                    }
                }


                //mandatory AgentName
                AgentName AgentName = null;
                // The local variable shares its type's name, so this call resolves to the static
                // AgentName.Create. The name node is passed even when no such child was found,
                // which leaves the null case to that method.
                if (!AgentName.Create(oNodeAgentName, out AgentName, out theErrorMessage))
                {
                    theAgent = null;
                    return false;
                }

                //optional Agent_ID
                List<Agent_ID> lstAgent_IDs = null;
                // With no identifier children, lstAgent_IDs stays null rather than becoming an
                // empty list.
                if (oNodesAgent_IDs != null && oNodesAgent_IDs.Count > 0)
                {
                    lstAgent_IDs = new List<Agent_ID>();
                    foreach (XmlNode oNodeAgent_ID in oNodesAgent_IDs)
                    {
                        Agent_ID Agent_ID = null;
                        // The first identifier that fails aborts the whole parse and discards the
                        // identifiers already built.
                        if (!Agent_ID.Create(oNodeAgent_ID, out Agent_ID, out theErrorMessage))
                        {
                            theAgent = null;
                            return false;
                        }

                        lstAgent_IDs.Add(Agent_ID);
                    }
                }

                //optional MoreInfo
                MoreInfo MoreInfo = null;
                // MoreInfo is parsed only when present; without it the property ends up null.
                if (oNodeMoreInfo != null)
                {
                    if (!MoreInfo.Create(oNodeMoreInfo, out MoreInfo, out theErrorMessage))
                    {
                        theAgent = null;
                        return false;
                    }
                }



                //------------attributes

                ///attribute type
                string strType = null;
                // Each attribute is read only if present; an absent one leaves its string null.
                if (theXmlNode.Attributes["sincro:type"] != null)
                {
                    strType = theXmlNode.Attributes["sincro:type"].Value;
                }

                ///attribute role
                string strRole = null;
                if (theXmlNode.Attributes["sincro:role"] != null)
                {
                    strRole = theXmlNode.Attributes["sincro:role"].Value;
                }

                ///attribute otherRole
                string strOtherRole = null;
                if (theXmlNode.Attributes["sincro:otherRole"] != null)
                {
                    strOtherRole = theXmlNode.Attributes["sincro:otherRole"].Value;
                }



                //All ok, Create Agent
                theAgent = new Agent();
                
                // A null strType or strRole makes Enum.Parse throw, and the catch below turns that
                // into a false result, so type and role are required in practice while otherRole
                // is not. Example: sincro:type='organization' and sincro:role='Operator' parse to
                // AgentTypes.organization and AgentRoles.Operator.
                theAgent.Type = (AgentTypes)Enum.Parse(typeof(AgentTypes), strType);
                theAgent.Role = (AgentRoles)Enum.Parse(typeof(AgentRoles), strRole);
                theAgent.OtherRole = strOtherRole;

                theAgent.AgentName = AgentName;
                theAgent.Agent_IDs = lstAgent_IDs;
                theAgent.MoreInfo = MoreInfo;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theAgent = null;

                return false;
            }
        }

        /// <summary>
        /// Builds a detached sincro:Agent element owned by theXmlDocument; the caller must append
        /// it. The sincro prefix given to CreateElement is what Create later matches on. Returns
        /// false with theErrorMessage on the first child that fails or on any exception.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "Agent", "http://www.uni.com/U3011/sincro/");

                //mandatory AgentName
                XmlNode oNodeAgentName = null;
                // AgentName is not null-checked, so an Agent without a name ends in an exception
                // and a false result.
                if (!this.AgentName.CreateNode(theXmlDocument, out oNodeAgentName, out theErrorMessage))
                {
                    theXmlDocument = null;
                    return false;
                }

                //optional Agent_ID
                List<XmlNode> lstNodesAgent_IDs = new List<XmlNode>();
                // All child nodes are built before anything is attached, so a failing identifier
                // or MoreInfo stops the method before the element gets any children.
                if (Agent_IDs != null)
                {
                    foreach (Agent_ID Agent_ID in Agent_IDs)
                    {
                        XmlNode oNodeAgent_ID = null;
                        if (!Agent_ID.CreateNode(theXmlDocument, out oNodeAgent_ID, out theErrorMessage))
                        {
                            theXmlDocument = null;
                            return false;
                        }

                        lstNodesAgent_IDs.Add(oNodeAgent_ID);
                    }
                }

                //optional MoreInfo
                XmlNode oNodeMoreInfo = null;
                if (this.MoreInfo != null)
                {
                    if (!this.MoreInfo.CreateNode(theXmlDocument, out oNodeMoreInfo, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                }


                //Attribute
                XmlAttribute oAttrAgent_Role = theXmlDocument.CreateAttribute("sincro", "role", "http://www.uni.com/U3011/sincro/");
                // The 'g' format writes the member name, for example PreservationManager, which is
                // what Create parses back.
                oAttrAgent_Role.Value = Enum.Format(typeof(AgentRoles), this.Role, "g");

                XmlAttribute oAttrAgent_OtherRole = theXmlDocument.CreateAttribute("sincro", "otherRole", "http://www.uni.com/U3011/sincro/");
                oAttrAgent_OtherRole.Value = OtherRole;

                XmlAttribute oAttrAgentType = theXmlDocument.CreateAttribute("sincro", "type", "http://www.uni.com/U3011/sincro/");
                oAttrAgentType.Value = Enum.Format(typeof(AgentTypes), this.Type, "g");



                // Append attributes
                theXmlNode.Attributes.Append(oAttrAgent_Role);

                // otherRole is emitted only when set, while role and type are always written, even
                // when left at their enum defaults.
                if (OtherRole != null)
                    theXmlNode.Attributes.Append(oAttrAgent_OtherRole);

                theXmlNode.Attributes.Append(oAttrAgentType);

                // Append node

                theXmlNode.AppendChild(oNodeAgentName);

                // Appending in name, identifiers, MoreInfo order fixes the child order of the
                // output, whatever order Create read them in.
                if (Agent_IDs != null)
                {
                    foreach (XmlNode oNodeAgent_ID in lstNodesAgent_IDs)
                    {
                        theXmlNode.AppendChild(oNodeAgent_ID);
                    }
                }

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

    #endregion
}
