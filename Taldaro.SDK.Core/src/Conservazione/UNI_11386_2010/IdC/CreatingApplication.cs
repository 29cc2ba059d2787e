/*
 * Maps a sincro:CreatingApplication element, made of Name, Version and Producer child elements
 * holding plain text, to and from a CreatingApplication object. Create finds the three children in
 * one pass over the element and copies their text. CreateNode builds three new children in a fixed
 * order and fills their text from the properties. Failures in either direction come back as false
 * with an error message.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class CreatingApplication
    {
        private string ourProducer;
        private string ourName;
        private string ourVersion;

        ///<remarks/>
        public string Producer
        {
            get
            {
                return ourProducer;
            }

            set
            {
                ourProducer = value;
            }
        }


        ///<remarks/>
        public string Name
        {
            get
            {
                return ourName;
            }

            set
            {
                ourName = value;
            }
        }


        ///<remarks/>
        public string Version
        {
            get
            {
                return ourVersion;
            }

            set
            {
                ourVersion = value;
            }
        }

        internal static bool Create(XmlNode theXmlNode, out CreatingApplication theCreatingApplication, out string theErrorMessage)
        {
            try
            {
                //create CreatingApplication
                theErrorMessage = null;
                theCreatingApplication = new CreatingApplication();

                //-----------ChildNodes-----  
                
                XmlNodeList lstNodes = theXmlNode.ChildNodes;              

                XmlNode oNodeName = null;
                XmlNode oNodeVersion= null;
                XmlNode oNodeProducer = null;
                

                // Matching is by qualified name with the sincro prefix. Unrecognised children are
                // skipped, a repeated child keeps its last occurrence, and children may appear in
                // any order.
                foreach (XmlNode oNode in lstNodes)
                {
                    if (oNode.NodeType == XmlNodeType.Element)
                    {
                        if (oNode.Name == "sincro:Name")
                        {
                            oNodeName = oNode;
                        }
                        else if (oNode.Name == "sincro:Version")
                        {
                            oNodeVersion = oNode;
                        }
                        else if (oNode.Name == "sincro:Producer")
                        {
                            oNodeProducer = oNode;
                        }
                    }
                }

                // All three children are required: a missing one leaves its variable null, reading
                // InnerText then throws, and the catch returns false with theCreatingApplication
                // null. InnerText joins all descendant text, so nested markup is flattened.
                string strName = oNodeName.InnerText;
                string strVersion = oNodeVersion.InnerText;
                string strProducer = oNodeProducer.InnerText;



                //All ok, Create CreatingApplication
                theCreatingApplication.Name = strName;
                theCreatingApplication.Version = strVersion;
                theCreatingApplication.Producer = strProducer;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theCreatingApplication = null;

                return false;
            }
        }

        /// <summary>
        /// Always emits all three children, whatever their values.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "CreatingApplication", "http://www.uni.com/U3011/sincro/");

                // The children are created up front and appended as Name, Version, Producer, so
                // the output order is fixed even when the input had another order.
                XmlNode oNodeName = theXmlDocument.CreateElement("sincro", "Name", "http://www.uni.com/U3011/sincro/");
                XmlNode oNodeVersion = theXmlDocument.CreateElement("sincro", "Version", "http://www.uni.com/U3011/sincro/");
                XmlNode oNodeProducer = theXmlDocument.CreateElement("sincro", "Producer", "http://www.uni.com/U3011/sincro/");

                oNodeName.InnerText = Name;
                oNodeVersion.InnerText = Version;
                oNodeProducer.InnerText = Producer;
               
                //Append node
                theXmlNode.AppendChild(oNodeName);
                theXmlNode.AppendChild(oNodeVersion);
                theXmlNode.AppendChild(oNodeProducer);
                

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
