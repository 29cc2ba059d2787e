using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Holds a person's name as separate first and last name parts, read from and written to
    /// sincro:FirstName and sincro:LastName.
    /// </summary>
    public class NameAndSurname : IName
    {
        private string ourFirstName;

        private string ourLastName;

        public string FirstName { get => ourFirstName; set => ourFirstName = value; }
        public string LastName { get => ourLastName; set => ourLastName = value; }

        /// <summary>
        /// Crea un oggetto di tipo NameAndSurname da un Nodo Xml sincro:NameAndSurname.
        /// </summary>
        /// <param name="theXmlNode">Nodo Xml di tipo sincro:NameAndSurname</param>
        /// <param name="theNameAndSurname">In uscita: Oggetto NameAndSurname.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public static bool Create(XmlNode theXmlNode, out NameAndSurname theNameAndSurname, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theNameAndSurname = new NameAndSurname();

                XmlNodeList myChildNodes = theXmlNode.ChildNodes;
                XmlNode myFirstNameNode = null;
                XmlNode myLastNameNode = null;
                // Non-element children such as whitespace and comments are skipped; if a name
                // element appears more than once, the last one wins.
                foreach (XmlNode myChild in myChildNodes)
                {
                    if (myChild.NodeType == XmlNodeType.Element)
                    {
                        if (myChild.Name == "sincro:FirstName") { myFirstNameNode = myChild; }
                        else if (myChild.Name == "sincro:LastName") { myLastNameNode = myChild; }
                    }
                }

                string myFirstName = null;
                // Both parts are required: a missing element leaves its node null, the dereference
                // throws, and the method returns false.
                myFirstName = myFirstNameNode.InnerText;
                string myLastName = null;
                myLastName = myLastNameNode.InnerText;

                // This replaces the instance created at the top of the try, so the earlier
                // allocation is never used.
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
        /// Crea un nodo Xml di tipo sincro:NameAndSurname a partire dall'oggetto this.
        /// </summary>
        /// <param name="theXmlDocument">Documento Xml sul quale viene creato il nodo.</param>
        /// <param name="theXmlNode">In uscita: Nodo Xml di tipo sincro:NameAndSurname.</param>
        /// <param name="theErrorMessage">In uscita: Messaggio di errore in caso di ritorno falso.</param>
        /// <returns>True: Creazione avvenuta con successo.</returns>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theXmlNode = theXmlDocument.CreateElement("sincro", "NameAndSurname", "http://www.uni.com/U3011/sincro-v2/");

                XmlNode myFirstNameNode = theXmlDocument.CreateElement("sincro", "FirstName", "http://www.uni.com/U3011/sincro-v2/");
                myFirstNameNode.InnerText = FirstName;
                XmlNode myLastNameNode = theXmlDocument.CreateElement("sincro", "LastName", "http://www.uni.com/U3011/sincro-v2/");
                myLastNameNode.InnerText = LastName;

                // FirstName is always appended before LastName, which fixes the child order in the
                // output.
                theXmlNode.AppendChild(myFirstNameNode);
                theXmlNode.AppendChild(myLastNameNode);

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
