/*
 * Maps the sincro:NameAndSurname element, with its FirstName and LastName children, to and from an
 * object implementing IName, so an AgentName can hold a personal name. Errors are reported as a
 * false return plus a message rather than as exceptions.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class NameAndSurname: IName
    {

        private string ourFirstName;
        private string ourLastName;

        /// <summary>
        /// FirstName and LastName hold the text of the matching sincro child elements.
        /// </summary>
        public string FirstName
        {
            get { return ourFirstName; }
            set { ourFirstName = value; }
        }

        public string LastName
        {
            get { return ourLastName; }
            set { ourLastName = value; }
        }

        /// <summary>
        /// On success returns true with both names as read, including any whitespace inside the
        /// elements' text. On failure theNameAndSurname is null and theErrorMessage holds the
        /// exception text.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out NameAndSurname theNameAndSurname, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theNameAndSurname = new NameAndSurname();
                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myFirstNameNode = null;
                XmlNode myLastNameNode = null;
                // Only element children are considered. If a name repeats, the later one wins
                // because the loop does not break.
                foreach (XmlNode myXmlNode in myChildNodes)
                {
                    if (myXmlNode.NodeType == XmlNodeType.Element)
                    {
                        if (myXmlNode.Name == "sincro:FirstName")
                        {
                            myFirstNameNode = myXmlNode;
                        }
                        else if (myXmlNode.Name == "sincro:LastName")
                        {
                            myLastNameNode = myXmlNode;
                        }
                        else
                        {
                            // Faccio niente
                        }
                    }
                }
                // Both children are required. A missing one leaves its node null, InnerText then
                // throws, and the catch returns false with the exception's message.
                String myFirstName = null;
                myFirstName = myFirstNameNode.InnerText;
                String myLastName = null;
                myLastName = myLastNameNode.InnerText;
                theNameAndSurname = new NameAndSurname();
                theNameAndSurname.FirstName = myFirstName;
                theNameAndSurname.LastName = myLastName;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theNameAndSurname = null;
                return false;
            }
        }

        /// <summary>
        /// Writes FirstName before LastName, the same pair of children that Create expects to read.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "NameAndSurname", "http://www.uni.com/U3011/sincro/");
                XmlNode myFirstName = theXmlDocument.CreateElement("sincro", "FirstName", "http://www.uni.com/U3011/sincro/");
                myFirstName.InnerText = this.FirstName;
                XmlNode myLastName = theXmlDocument.CreateElement("sincro", "LastName", "http://www.uni.com/U3011/sincro/");
                myLastName.InnerText = this.LastName;
                theXmlNode.AppendChild(myFirstName);
                theXmlNode.AppendChild(myLastName);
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
