/*
 * Converts the CreatingApplication element, which names the producing software by Name, Version
 * and Producer, to and from an object holding three strings. Create collects the three child
 * elements from a parsed node and copies their text. CreateNode builds a new detached element with
 * the three children. Failures are reported by a false return and an error message, with the out
 * object set to null.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe con modello dati per l'elemento CreatingApplication<br/>
    /// - Container.PreservationDescriptionInformation.CreatingApplication<br/>
    /// </summary>
    public class CreatingApplication
    {
        private string ourProducer = null;
        private string ourName = null;
        private string ourVersion = null;

        public string Producer { get { return ourProducer; } set { ourProducer = value; } }
        public string Name { get { return ourName; } set { ourName = value; } }
        public string Version { get { return ourVersion; } set { ourVersion = value; } }

        internal static bool Create(
            XmlNode theXmlNode,
            out CreatingApplication theCreatingApplication,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theCreatingApplication = new CreatingApplication();
                XmlNodeList anXmlNodeList = theXmlNode.ChildNodes;
                XmlNode anXmlNodeName = null;
                XmlNode anXmlNodeVersion = null;
                XmlNode anXmlNodeProducer = null;
                // Only element children are considered, which skips whitespace, comments and text.
                // Children are matched by prefixed name, and if a name repeats, the last
                // occurrence wins because the loop does not stop early.
                foreach (XmlNode anXmlNode in anXmlNodeList)
                {
                    if (anXmlNode.NodeType == XmlNodeType.Element)
                    {
                        if (anXmlNode.Name == "sincro:Name")
                        {
                            anXmlNodeName = anXmlNode;
                        }
                        else if (anXmlNode.Name == "sincro:Version")
                        {
                            anXmlNodeVersion = anXmlNode;
                        }
                        else if (anXmlNode.Name == "sincro:Producer")
                        {
                            anXmlNodeProducer = anXmlNode;
                        }
                    }
                }
                // All three children are required: if any one is missing, its node variable is
                // still null, the InnerText access throws, and the catch turns that into false
                // with the exception text.
                string aName = anXmlNodeName.InnerText;
                string aVersion = anXmlNodeVersion.InnerText;
                string aProducer = anXmlNodeProducer.InnerText;
                theCreatingApplication.Name = aName;
                theCreatingApplication.Version = aVersion;
                theCreatingApplication.Producer = aProducer;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theCreatingApplication = null;
                return false;
            }
        }

        /// <summary>
        /// The returned node belongs to the given document but is not attached; the caller places
        /// it.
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
                "CreatingApplication",
                "http://www.uni.com/U3011/sincro-v2/");
                XmlNode theXmlNode1 = theXmlDocument.CreateElement(
                "sincro",
                "Name",
                "http://www.uni.com/U3011/sincro-v2/");
                XmlNode theXmlNode2 = theXmlDocument.CreateElement(
                "sincro",
                "Version",
                "http://www.uni.com/U3011/sincro-v2/");
                XmlNode theXmlNode3 = theXmlDocument.CreateElement(
                "sincro",
                "Producer",
                "http://www.uni.com/U3011/sincro-v2/");
                // All three children are always created and appended, so none is left out even
                // when its property is null.
                theXmlNode1.InnerText = Name;
                theXmlNode2.InnerText = Version;
                theXmlNode3.InnerText = Producer;
                // Children are always written in the order Name, Version, Producer, whatever order
                // the source element used.
                theXmlNode.AppendChild(theXmlNode1);
                theXmlNode.AppendChild(theXmlNode2);
                theXmlNode.AppendChild(theXmlNode3);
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
