/*
 * Maps a sincro:AgentName XML element to and from an object whose single Name holds either a
 * NameAndSurname or a FormalName behind the IName interface. Create reads the element's children
 * and hands the chosen one to that type's own factory. CreateNode works the other way, choosing
 * the child element to write from the runtime type of Name. Both methods report failure through a
 * false return and an error message instead of throwing, and a failure inside a nested factory is
 * passed straight up.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class AgentName
    {

        /// <summary>
        /// Holds either a NameAndSurname or a FormalName. CreateNode writes a child only for those
        /// two types, so any other IName, or null, yields an empty AgentName element.
        /// </summary>
        private IName ourName;

        public IName Name
        {
            get { return ourName; }
            set { ourName = value; }
        }
        
        /// <summary>
        /// On success returns true with a filled AgentName. On any failure theAgentName is null and
        /// theErrorMessage holds either the nested factory's message or the caught exception's
        /// text.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out AgentName theAgentName, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theAgentName = new AgentName();
                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myNameAndSurname = null;
                XmlNode myFormalName = null;
                // The loop stops at the first child that matches either name, so at most one of
                // the two nodes is set. The earlier one in document order wins, and a later
                // alternative is ignored.
                foreach (XmlNode myXmlNode in myChildNodes)
                {
                    if (myXmlNode.Name == "sincro:NameAndSurname")
                    {
                        myNameAndSurname = myXmlNode;
                        break;
                    }
                    else if (myXmlNode.Name == "sincro:FormalName")
                    {
                        myFormalName = myXmlNode;
                        break;
                    }
                    else
                    {
                        // Faccio niente
                    }
                }
                // With neither child present, Name stays null and the call still returns true.
                IName myName = null;
                if (myNameAndSurname != null)
                {
                    NameAndSurname myNameAndSurnameObject = null;
                    if(!NameAndSurname.Create(myNameAndSurname, out myNameAndSurnameObject, out theErrorMessage))
                    {
                        theAgentName = null;
                        return false;
                    }
                    myName = (IName)myNameAndSurnameObject;
                }
                else if(myFormalName != null)
                {
                    FormalName myFormalNameObject = null;
                    if (!FormalName.Create(myFormalName, out myFormalNameObject, out theErrorMessage))
                    {
                        theAgentName = null;
                        return false;
                    }
                    myName = (IName)myFormalNameObject;
                }
                theAgentName.Name = myName;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theAgentName = null;
                return false;
            }
        }

        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "AgentName", "http://www.uni.com/U3011/sincro/");
                // The two type tests are separate, so an IName that is neither class adds no
                // child.
                if(Name is NameAndSurname)
                {
                    NameAndSurname myNameAndSurname = (NameAndSurname)this.Name;
                    XmlNode myNameAndSurnameXmlNode = null;
                    if (!myNameAndSurname.CreateNode(theXmlDocument, out myNameAndSurnameXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(myNameAndSurnameXmlNode);
                }
                if (Name is FormalName)
                {
                    FormalName myFormalName = (FormalName)this.Name;
                    XmlNode myFormalNameXmlNode = null;
                    if (!myFormalName.CreateNode(theXmlDocument, out myFormalNameXmlNode, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }
                    theXmlNode.AppendChild(myFormalNameXmlNode);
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
